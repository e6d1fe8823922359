using System;
using System.Net;
using System.Net.Sockets;

namespace LANTATO
{
    public class FTPConnector
    {
        private const string FTP_SERVER = "updates.example";
        private const string FTP_USER = "<FTP_USER>";
        private const string FTP_PW = "<FTP_PASSWORD>";
        private const string VERSION_DATEI = "Version.txt";

        public bool UpdateVerfügbar(string aktuelleVersion)
        {
            try
            {
                var webClient = new WebClient();
                webClient.Credentials = new NetworkCredential(FTP_USER, FTP_PW);
                string versionOnServer = webClient.DownloadString($"ftp://{Environment.GetEnvironmentVariable("FTP_SERVER") ?? FTP_SERVER}/{VERSION_DATEI}");

                // Compared as versions part by part, so "1.0.8" is older than "2.0"; whitespace around
                // the numbers is allowed. Text that is no version throws and ends up as false.
                return Version.Parse(aktuelleVersion) < Version.Parse(versionOnServer);
            }
            catch (Exception)
            {
                // Network, login and parse failures all report no update.
                return false;
            }
        }
    }
}
