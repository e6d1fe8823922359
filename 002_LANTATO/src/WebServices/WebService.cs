/*
 * Sends SQL requests as form posts to a web endpoint and keeps the latest reply in Ergebnis, which
 * callers poll because Senden is async void. Both the access code and the SQL are scrambled with
 * Verschlüsselung before sending, and the reply is unscrambled with Entschlüsselung, which
 * reverses the same steps using the same Algo list. ÜberprüfeCode runs the same send-and-poll
 * cycle to test a code against the server.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace WebServices
{
    public class WebService
    {
        /// <summary>
        /// Default endpoint, used only when the WEB_SERVICE environment variable is not set.
        /// </summary>
        private const string WEB_SERVICE = "https://service.example/WebService.php";

        public enum AbfrageTyp
        {
            Select,
            Insert,
            Update,
            Delete,
        }

        /// <summary>
        /// One static HttpClient shared by all instances.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Sent with every request; ÜberprüfeCode sets it and empties it again when the server
        /// rejects it.
        /// </summary>
        public string Code = "";
        /// <summary>
        /// Empty while a request is pending, "0" after a failed or rejected request, otherwise the
        /// unscrambled reply text.
        /// </summary>
        public string Ergebnis { get; private set; } = "";
        public string ErrorLanguageValue { get; private set; } = "";
        public string ErrorExceptionMessage { get; private set; } = "";
        /// <summary>
        /// Block sizes cycled through by both scrambling methods; Verschlüsselung and
        /// Entschlüsselung must use the same list to undo each other.
        /// </summary>
        private readonly List<int> Algo = new List<int> { 1, 1, 1, 1, 1, 1 };

        public WebService() { }

        /// <summary>
        /// Stores the code first, because Senden sends Code with the request, then runs a test
        /// query; any reply other than "0" counts as accepted.
        /// </summary>
        public bool ÜberprüfeCode(string code)
        {
            Code = code;

            var task = new Task(() => { Senden(AbfrageTyp.Select, "SELECT max_cannabis_tag FROM einstellungen"); });
            task.Start();
            task.Wait();

            while (Ergebnis.Length == 0)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (Ergebnis != "0")
            {
                return true;
            }
            else
            {
                Code = "";
                return false;
            }
        }

        /// <summary>
        /// Resets the result fields before its first await, then posts and stores the unscrambled
        /// reply; a non-OK status or any exception sets Ergebnis to "0", so pollers see a value
        /// instead of an empty field.
        /// </summary>
        public async void Senden(AbfrageTyp abfrageTyp, string sql)
        {
            Ergebnis = "";
            ErrorLanguageValue = "ErrorSQL";
            ErrorExceptionMessage = "";

            // Position of the value in the enum: Select 0, Insert 1, Update 2, Delete 3.
            int typ = Array.IndexOf(Enum.GetValues(abfrageTyp.GetType()), abfrageTyp);

            // Keeps '#' and ';' out of the SQL text, the characters used in replies to separate
            // rows and cells.
            sql = sql.Replace('#', '№');
            sql = sql.Replace(';', ',');

            var values = new Dictionary<string, string>
            {
              { "code", Verschlüsselung(Algo, Code) },
              { "typ", typ + "" },
              { "sql", typ == 4 ? "" : Verschlüsselung(Algo, sql) }
            };

            var content = new FormUrlEncodedContent(values);

            string erg = "";
            try
            {
                var response = await client.PostAsync(Environment.GetEnvironmentVariable("WEB_SERVICE") ?? WEB_SERVICE, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    erg = await response.Content.ReadAsStringAsync();
                    Ergebnis = Entschlüsselung(Algo, erg);
                }
                else
                {
                    Ergebnis = "0";
                }
            }
            catch (Exception)
            {
                Ergebnis = "0";
            }
        }

        /// <summary>
        /// Works in two steps. First each block of algoNummer characters is rotated right by one,
        /// so its last character moves to the front, with block sizes taken from algo in turn; a
        /// tail shorter than the current block is copied unchanged.
        /// </summary>
        private string Verschlüsselung(List<int> algo, string s)
        {
            char[] chars = s.ToCharArray();
            int length = chars.Length;
            char[] erg = new char[length];
            List<char> erg2 = new List<char>();

            int algoPos = 0;
            int algoNummer = algo[algoPos];

            for (int i = 0; i < chars.Length;)
            {
                if (i + algoNummer <= chars.Length)
                {
                    for (int j = 0; j < algoNummer - 1; j++)
                    {
                        erg[i + j + 1] = chars[i + j];
                    }
                    erg[i] = chars[i + algoNummer - 1];

                    i += algoNummer;
                    algoPos++;
                    if (algoPos >= algo.Count)
                    {
                        algoPos = 0;
                    }
                    algoNummer = algo[algoPos];
                }
                else
                {
                    erg[i] = chars[i];
                    i++;
                }
            }

            // Then the second half and the first half are interleaved, e.g. "abcde" becomes
            // "cadbe"; for an odd length the last character stays at the end.
            for (int i = 0; i < (length / 2); i++)
            {
                erg2.Add(erg[i + (length / 2)]);
                erg2.Add(erg[i]);
            }
            if ((length % 2) == 1)
            {
                erg2.Add(erg[length - 1]);
            }

            return new string(erg2.ToArray());
        }

        /// <summary>
        /// Undoes Verschlüsselung in reverse order: odd positions are read first, then even ones,
        /// so "cadbe" becomes "abcde" again.
        /// </summary>
        private string Entschlüsselung(List<int> algo, string s)
        {
            char[] chars = s.ToCharArray();

            List<char> erg2 = new List<char>();
            char[] erg = new char[chars.Length];

            int algoPos = 0;
            int algoNummer = algo[algoPos];

            for (int i = 1; i < chars.Length; i += 2)
            {
                erg2.Add(chars[i]);
            }
            for (int i = 0; i < chars.Length; i += 2)
            {
                erg2.Add(chars[i]);
            }

            // Rotates each block left by one to undo the right rotation, with the same cycling of
            // block sizes and the same unchanged tail.
            for (int i = 0; i < erg2.Count;)
            {
                if (i + algoNummer <= erg2.Count)
                {
                    for (int j = 1; j < algoNummer; j++)
                    {
                        erg[i + j - 1] = erg2[i + j];
                    }
                    erg[i + algoNummer - 1] = erg2[i];

                    i += algoNummer;
                    algoPos++;
                    if (algoPos >= algo.Count)
                    {
                        algoPos = 0;
                    }
                    algoNummer = algo[algoPos];
                }
                else
                {
                    erg[i] = erg2[i];
                    i++;
                }
            }

            return new string(erg);
        }
    }
}
