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

                // Dots are removed and the digits compared as one integer, so "1.2.3" becomes 123.
                // Non-numeric text throws and ends up as false.
                return Convert.ToInt32(aktuelleVersion.Replace(".", "")) < Convert.ToInt32(versionOnServer.Replace(".", ""));
            }
            catch (Exception)
            {
                // Network, login and parse failures all report no update.
                return false;
            }
        }
    }
}
