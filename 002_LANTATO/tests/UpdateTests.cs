namespace LANTATO.Tests;

/// <summary>
/// The update check after the login (FTPConnector against the FTP stand-in of stubs/dienste.sh,
/// which serves Version.txt from its folder). It runs once a program run, so each case starts the
/// program again and logs in.
/// </summary>
public class UpdateTests : IClassFixture<Programm>
{
    static readonly string VersionTxt = Path.Combine(Environment.GetEnvironmentVariable("LANTATO_FTP_DIR")
        ?? Path.Combine(Environment.GetEnvironmentVariable("LANTATO_DIENSTE") ?? "/tmp/lantato-dienste", "ftp"), "Version.txt");

    readonly Programm P;

    public UpdateTests(Programm p)
    {
        P = p;
        File.WriteAllText(VersionTxt, "1.0.8");
        if (P.Send("show").Contains("Entry EntryLizenzschlüssel"))
            P.Angemeldet();
    }

    [Fact]
    public void NeuereVersionZeigtDasUpdateMitLinkUndSpäterGehtWeiter()
    {
        try
        {
            File.WriteAllText(VersionTxt, "1.0.9");
            string update = P.NeustartMitAnmeldung();
            Assert.Contains("Label: Eine neue Version ist verfügbar.", update);

            Assert.Contains("Browser: https://vereinsportal.example/", P.Send("tap \"Webseite öffnen\""));
            Assert.Contains("Label LabelMenü#0: Anbau", P.Send("tap später"));
        }
        finally
        {
            File.WriteAllText(VersionTxt, "1.0.8");
        }
    }

    [Fact]
    public void HauptversionMitWenigerStellenIstNeuer()
    {
        try
        {
            File.WriteAllText(VersionTxt, "2.0");
            Assert.Contains("Label: Eine neue Version ist verfügbar.", P.NeustartMitAnmeldung());
            P.Send("tap später");
        }
        finally
        {
            File.WriteAllText(VersionTxt, "1.0.8");
        }
    }

    [Fact]
    public void OhneServerOderMitÄltererVersionGehtEsGleichWeiter()
    {
        string server = Environment.GetEnvironmentVariable("FTP_SERVER");
        try
        {
            File.WriteAllText(VersionTxt, "1.0.9");
            Environment.SetEnvironmentVariable("FTP_SERVER", "127.0.0.1:1");
            Assert.Contains("Label NDV.labelTitel: Startseite", P.NeustartMitAnmeldung());

            Environment.SetEnvironmentVariable("FTP_SERVER", server);
            File.WriteAllText(VersionTxt, "1.0.7");
            Assert.Contains("Label NDV.labelTitel: Startseite", P.NeustartMitAnmeldung());
        }
        finally
        {
            Environment.SetEnvironmentVariable("FTP_SERVER", server);
            File.WriteAllText(VersionTxt, "1.0.8");
        }
    }
}
