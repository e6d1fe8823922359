/*
 * Wraps a WebService so callers can run SQL given as plain strings and get typed results back.
 * Each query method passes its query type and SQL to HelferAbfrage, which starts
 * WebService.Senden, polls the shared WS.Ergebnis until a reply arrives, reports a "0" reply
 * through the optional message callback, and returns the raw text. Select replies are split into
 * rows on '#' and cells on ';'. The other helpers convert between .NET values, the text forms used
 * in SQL (dot decimals, yyyy-MM-dd dates) and the dd.MM.yyyy display form, and pull result column
 * names out of a SELECT statement for table headers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace WebServices
{
    public class DatabaseConnector
    {
        /// <summary>
        /// Every query of this connector goes through this one instance, so each call reads the
        /// Ergebnis left by the most recent Senden.
        /// </summary>
        public WebService WS { get; private set; }

        /// <summary>
        /// German-culture TextInfo, used only by ListToTableHeader for title casing.
        /// </summary>
        private TextInfo TI;

        /// <summary>
        /// Called by HelferAbfrage with WS.ErrorLanguageValue and WS.ErrorExceptionMessage whenever
        /// a reply is "0"; while it is null, failures are not reported.
        /// </summary>
        private Action<string, string> MessageMethod;

        public DatabaseConnector()
        {
            WS = new WebService();
            TI = new CultureInfo("de-DE", false).TextInfo;
        }

        public void SetMessageMethod(Action<string, string> method)
        {
            MessageMethod = method;
        }

        /// <summary>
        /// Sends the SQL as an Update request and succeeds only on the exact reply "1"; any other
        /// text, including the failure reply "0", gives false.
        /// </summary>
        public bool Abfrage(string sql)
        {
            string erg = HelferAbfrage(WebService.AbfrageTyp.Update, sql);
       
            return erg == "1";
        }

        /// <summary>
        /// Sends the SQL as an Insert request and parses the reply as the new id; the failure reply
        /// "0" gives id 0 and false, and a non-numeric reply makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        public bool AbfrageInsert(string sql, out int id)
        {
            string erg = HelferAbfrage(WebService.AbfrageTyp.Insert, sql);
            
            id = Convert.ToInt32(erg);

            return id != 0;
        }

        /// <summary>
        /// Runs a Select and splits the reply into rows on '#' and cells on ';', e.g.
        /// "1;Anna#2;Ben" becomes [["1","Anna"],["2","Ben"]]. A "0" or single-space reply yields an
        /// empty list, so here an empty result and a failure look the same; all cells stay strings.
        /// </summary>
        public List<List<string>> AbfrageListe(string sql)
        {
            string erg = HelferAbfrage(WebService.AbfrageTyp.Select, sql);

            List<List<string>> ergList = new List<List<string>>();
            if (erg != "0" && erg != " ")
            {
                foreach (string s in erg.Split('#'))
                {
                    List<string> inner = new List<string>();
                    inner.AddRange(s.Split(';'));
                    ergList.Add(inner);
                }
            }
            return ergList;
        }

        /// <summary>
        /// Same parsing as the other overload, but the return value tells failure from no rows:
        /// only "0" returns false, while a single-space reply gives an empty list and true.
        /// </summary>
        public bool AbfrageListe(string sql, out List<List<string>> ergList)
        {
            string erg = HelferAbfrage(WebService.AbfrageTyp.Select, sql);
            ergList = new List<List<string>>();

            if (erg != "0" && erg != " ")
            {
                foreach (string s in erg.Split('#'))
                {
                    List<string> inner = new List<string>();
                    inner.AddRange(s.Split(';'));
                    ergList.Add(inner);
                }
            }

            return erg != "0";
        }

        /// <summary>
        /// Because Senden is async void, Task.Wait returns as soon as Senden reaches its first
        /// await, so the polling loop below is what actually waits for the reply. Senden empties
        /// Ergebnis before that first await, which keeps the loop from reading a previous result.
        /// </summary>
        private string HelferAbfrage(WebService.AbfrageTyp abfrageTyp, string sql)
        {
            var task = new Task(() => { WS.Senden(abfrageTyp, sql); });
            task.Start();
            task.Wait();

            // Waits in 100 ms steps, blocking the calling thread until Senden stores a reply or
            // "0".
            while (WS.Ergebnis.Length == 0)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (WS.Ergebnis == "0")
            {
                if (MessageMethod != null)
                {
                    MessageMethod(WS.ErrorLanguageValue, WS.ErrorExceptionMessage);
                }
            }

            return WS.Ergebnis;
        }

        /// <summary>
        /// Returns the names a SELECT statement gives its result columns. Example: "SELECT p.name,
        /// COUNT(x) AS anzahl FROM t" loses its parenthesised group, leaving " p.name, COUNT AS
        /// anzahl ", which splits into " p.name" and " COUNT AS anzahl" and gives ["name",
        /// "anzahl"]. The searches for CASE, END, AS and FROM are case-sensitive, and the first six
        /// characters are taken to be the SELECT keyword.
        /// </summary>
        public List<string> SqlToList(string sql)
        {
            List<string> erg = new List<string>();

            //Case entfernen
            bool isCase = false;
            // Removes each CASE ... END block, commas inside it included, so its parts are not
            // split into separate columns; an AS alias after END survives and names the column.
            do
            {
                isCase = false;
                int pos1 = sql.IndexOf("CASE");
                if (pos1 >= 0)
                {
                    //entspr. end suchen
                    int end = -1;
                    int nextCase = pos1;
                    // For each further CASE found before the current END, the search moves on to
                    // the next END, so a nested block is removed together with its outer one.
                    do
                    {
                        end = sql.IndexOf("END", end + 3);
                        nextCase = sql.IndexOf("CASE", nextCase + 4, end - nextCase);
                    } while (nextCase >= 0);

                    sql = sql.Remove(pos1, end + 3 - pos1);
                    isCase = true;
                }
            } while (isCase);

            //() entfernen
            bool isKlammer = false;
            // Removes parenthesised groups the same way, matching nested parentheses, so commas in
            // function arguments do not split columns.
            do
            {
                isKlammer = false;
                int pos1 = sql.IndexOf("(");
                if (pos1 >= 0)
                {
                    //entspr. end suchen
                    int end = -1;
                    int nextKlammer = pos1;
                    do
                    {
                        end = sql.IndexOf(")", end + 1);
                        nextKlammer = sql.IndexOf("(", nextKlammer + 1, end - nextKlammer);
                    } while (nextKlammer >= 0);

                    sql = sql.Remove(pos1, end + 1 - pos1);
                    isKlammer = true;
                }
            } while (isKlammer);

            // Keeps only the column list between SELECT and the first FROM.
            sql = sql.Substring(6, sql.IndexOf("FROM") - 6);

            string[] tabellen = sql.Split(',');
            for (int i = 0; i < tabellen.Length; i++)
            {
                // An alias after AS wins; otherwise a table prefix before '.' is dropped, and a
                // plain name is only trimmed.
                int pos = tabellen[i].IndexOf("AS");
                if (pos > 0)
                {
                    tabellen[i] = tabellen[i].Substring(pos + 2);
                }
                else 
                {
                    if (tabellen[i].IndexOf('.') > 0)
                    {
                        tabellen[i] = tabellen[i].Split('.')[1];
                    }
                }
                tabellen[i] = tabellen[i].Trim();
            }
            erg.AddRange(tabellen);

            return erg;
        }
        /// <summary>
        /// Title-cases each name with the German TextInfo and drops apostrophes, e.g. "kunden name"
        /// becomes "Kunden Name"; words written fully in capitals stay unchanged, as ToTitleCase
        /// treats them as acronyms.
        /// </summary>
        public List<string> ListToTableHeader(List<string> list)
        {
            List<string> header = new List<string>();
            foreach (string s in list)
            {
                header.Add(TI.ToTitleCase(s).Replace("'", ""));
            }

            return header;
        }
        /// <summary>
        /// Copies two columns of every row into parallel lists, so ids[k] and value[k] come from
        /// the same row; every row must contain both indexes.
        /// </summary>
        public void GetDataAsList(List<List<string>> list, int indexID, int indexValue, out List<string> ids, out List<string> value)
        {
            ids = new List<string>();
            value = new List<string>();

            foreach(List<string> inner in list)
            {
                ids.Add(inner[indexID]);
                value.Add(inner[indexValue]);
            }
        }

        /// <summary>
        /// Joins the chosen columns of each row with a separator between each pair, so cols needs
        /// one entry more than c. Example: cols {1, 2}, c {'-'} and row ["7","A","B"] give "A - B"
        /// and id "7"; the id is always taken from column 0.
        /// </summary>
        public List<string> CombineCols(List<List<string>> list, int[] cols, char[] c, out List<string> ids)
        {
            List<string> value = new List<string>();
            ids = new List<string>();

            foreach (List<string> inner in list)
            {
                string colText = "";
                for (int i = 0; i < c.Length; i++)
                {
                    colText += inner[cols[i]] + " " + c[i] + " ";
                }
                colText += inner[cols[c.Length]];

                value.Add(colText);
                ids.Add(inner[0]);
            }

            return value;
        }
        public List<string> CombineCols(List<List<string>> list, int[] cols, char[] c)
        {
            return CombineCols(list, cols, c, out _);
        }

        /// <summary>
        /// Formats with the current culture, then turns a decimal comma into a dot, e.g. 1.5 under
        /// de-DE gives "1,5" and then "1.5".
        /// </summary>
        public string DoubleToDBDecimal(double d)
        {
            return d.ToString().Replace(',', '.');
        }
        public string DoubleToDBDecimal(decimal d)
        {
            return d.ToString().Replace(',', '.');
        }
        /// <summary>
        /// Null, blank and the literal text NULL all become the SQL keyword NULL, so the result can
        /// be placed into SQL unquoted; any other text only has commas replaced by dots.
        /// </summary>
        public string DoubleToDBDecimal(string d)
        {
            if (d == null)
            {
                return "NULL";
            }
            if (d.Trim().Length == 0)
            {
                return "NULL";
            }
            if (d == "NULL")
            {
                return "NULL";
            }
            return d.Replace(',', '.');
        }
        public string DoubleToDBDecimal(object d)
        {
            return d.ToString()?.Replace(',', '.') ?? "";
        }

        /// <summary>
        /// ISO date order as used in SQL date literals.
        /// </summary>
        public string DateTimeToDBDate(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Pads month and day to two digits, e.g. 3 becomes "03"; the year is not padded.
        /// </summary>
        public string DateTimeToDBDate(int y, int m, int d)
        {
            return y.ToString() + "-" + m.ToString("00") + "-" + d.ToString("00");
        }

        /// <summary>
        /// Without time, the clock part is fixed to midnight.
        /// </summary>
        public string DateTimeToDBDateTime(DateTime dt, bool time)
        {
            if (!time)
            {
                return dt.ToString("yyyy-MM-dd") + " 00:00:00";
            }
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }
        public string DateTimeToDBDateTime(int y, int m, int d)
        {
            return y.ToString() + "-" + m.ToString("00") + "-" + d.ToString("00") + " 00:00:00";
        }

        /// <summary>
        /// Parses "yyyy-MM-dd HH:mm:ss". A value without a space is passed to DBDateToDate, the
        /// only path that can set warLeer; a malformed value with a time part returns DateTime.Now
        /// with warLeer false.
        /// </summary>
        public DateTime DBDateToDateTime(string date, out bool warLeer)
        {
            warLeer = false;

            string[] datumUndZeit = date.Split(' ');
            string[] date1 = datumUndZeit[0].Split('-');
            if (datumUndZeit.Length > 1)
            {
                string[] date2 = datumUndZeit[1].Split(':');
                if (date1.Length != 3 || date2.Length != 3)
                {
                    return DateTime.Now;
                }
                return new DateTime(
                    Convert.ToInt32(date1[0]), Convert.ToInt32(date1[1]), Convert.ToInt32(date1[2]),
                    Convert.ToInt32(date2[0]), Convert.ToInt32(date2[1]), Convert.ToInt32(date2[2]));
            }
            return DBDateToDate(date, out warLeer);
        }
        /// <summary>
        /// Any time part after the space is ignored. Text that does not split into three dash
        /// parts, such as an empty string, sets warLeer and returns today at midnight; non-numeric
        /// parts make Convert.ToInt32 throw.
        /// </summary>
        public DateTime DBDateToDate(string date, out bool warLeer)
        {
            warLeer = false;

            string[] datumUndZeit = date.Split(' ');

            string[] date1 = datumUndZeit[0].Split('-');
            if (date1.Length != 3)
            {
                warLeer = true;
                return DateTime.Today;
            }
            return new DateTime(
                Convert.ToInt32(date1[0]), Convert.ToInt32(date1[1]), Convert.ToInt32(date1[2]));
        }
        /// <summary>
        /// Reorders the three dash parts into dd.MM.yyyy without parsing them, so each part keeps
        /// its own digits; anything else shows "-".
        /// </summary>
        public string DBDateToDateString(string date)
        {
            string[] date1 = date.Split('-');
            if (date1.Length != 3)
            {
                return "-";
            }
            return date1[2] + "." + date1[1] + "." + date1[0];
        }
        /// <summary>
        /// Needs both a date and a time part and shows them to the minute; a date alone or a
        /// malformed value shows "-".
        /// </summary>
        public string DBDateToDateTimeString(string date)
        {
            string[] datumUndZeit = date.Split(' ');
            string[] date1 = datumUndZeit[0].Split('-');
            if (datumUndZeit.Length > 1)
            {
                string[] date2 = datumUndZeit[1].Split(':');
                if (date1.Length != 3 || date2.Length != 3)
                {
                    return "-";
                }
                DateTime dt = new DateTime(
                    Convert.ToInt32(date1[0]), Convert.ToInt32(date1[1]), Convert.ToInt32(date1[2]),
                    Convert.ToInt32(date2[0]), Convert.ToInt32(date2[1]), Convert.ToInt32(date2[2]));
                return dt.ToString("dd.MM.yyyy HH:mm");
            }
            return "-";
        }
        /// <summary>
        /// Attaches a colon-separated hh:mm:ss time to today's date; text without a colon gives the
        /// current moment.
        /// </summary>
        public DateTime DBTimeToDateTime(string date)
        {
            string[] time = date.Split(':');
            if (time.Length > 1)
            {
                DateTime today = DateTime.Now;
                return new DateTime(today.Year, today.Month, today.Day, 
                    Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), Convert.ToInt32(time[2]));
            }
            return DateTime.Now;
        }
        /// <summary>
        /// Parses the dd.MM.yyyy display form, ignoring anything after a space; a value that does
        /// not split into three parts gives the current moment.
        /// </summary>
        public DateTime StringDateToDate(string date)
        {
            string[] datumUndZeit = date.Split(' ');
            string[] dt = datumUndZeit[0].Split('.');
            if (dt.Length != 3)
            {
                return DateTime.Now;
            }
            return new DateTime(Convert.ToInt32(dt[2]), Convert.ToInt32(dt[1]), Convert.ToInt32(dt[0]));
        }
        /// <summary>
        /// Requires three colon parts but keeps only hours and minutes, setting seconds to 0;
        /// otherwise returns new DateTime(1, 1, 1), equal to DateTime.MinValue, as the marker for
        /// no time.
        /// </summary>
        public DateTime StringTimeToDateTime(string date)
        {
            string[] dt = date.Split(':');
            DateTime today = DateTime.Now;
            if (dt.Length != 3)
            {
                return new DateTime(1, 1, 1);
            }
            return new DateTime(today.Year, today.Month, today.Day, Convert.ToInt32(dt[0]), Convert.ToInt32(dt[1]), 0);
        }
        /// <summary>
        /// Expects "dd.MM.yyyy HH:mm:ss" with a space between date and time; malformed parts give
        /// DateTime.MinValue.
        /// </summary>
        public DateTime StringDateTimeToDateTime(string date)
        {
            string[] dt = date.Split(' ');
            string[] d = dt[0].Split('.');
            string[] t = dt[1].Split(':');
            if (d.Length != 3 || t.Length != 3)
            {
                return new DateTime(1, 1, 1);
            }
            return new DateTime(Convert.ToInt32(d[2]), Convert.ToInt32(d[1]), Convert.ToInt32(d[0]), Convert.ToInt32(t[0]), Convert.ToInt32(t[1]), Convert.ToInt32(t[2]));
        }
        /// <summary>
        /// Reorders dd.MM.yyyy into yyyy-MM-dd as text only, without checking; the input must have
        /// three dot parts.
        /// </summary>
        public string StringDateToDBDate(string date)
        {
            string[] datumUndZeit = date.Split(' ');
            string[] d = datumUndZeit[0].Split('.');
            return d[2]+"-"+d[1]+"-"+d[0];
        }
        /// <summary>
        /// Same reordering for date and time; the input needs a time part after a space, with three
        /// colon parts.
        /// </summary>
        public string StringDateTimeToDBDateTime(string date)
        {
            string[] datumUndZeit = date.Split(' ');
            string[] d = datumUndZeit[0].Split('.');
            string[] t = datumUndZeit[1].Split(':');
            return d[2] + "-" + d[1] + "-" + d[0] + " " + t[0] + ":" + t[1] + ":" + t[2];
        }
    }
}
