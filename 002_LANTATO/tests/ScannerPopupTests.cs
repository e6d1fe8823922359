namespace LANTATO.Tests;

/// <summary>
/// The camera: ScannerPopup, opened by a page's scan button, reads what the platform is told
/// ("scan CODE"); AppShell.VerarbeitungCode checks each code. The plants and the flower are written
/// through the program's own Datenbank calls.
/// </summary>
public class ScannerPopupTests : IClassFixture<Programm>
{
    readonly Programm P;
    /// <summary>[0], [1] in "Vegetativ"; [2] harvested, in "Vegetativ"; [3] cutting in "Blüte"; [4] dried (processed).</summary>
    static List<string> Pflanzen;
    /// <summary>A flower with no stock left.</summary>
    static string BlüteLeer;

    public ScannerPopupTests(Programm p)
    {
        P = p;
        // The constructor runs for each test, but the setup runs only once on the shared program.
        // The codes are kept in statics for the later tests.
        if (!P.Send("show").Contains("Entry EntryLizenzschlüssel"))
            return;
        P.Angemeldet();
        UIKit.AppDriver.OnMainThread(() =>
        {
            var db = AppShell.Instance.DB;
            Pflanzen = db.HinzuCannabis("1", 5, 3, 0, 0, 0);
            db.HinzuTagebuch("Anbau", "1", Pflanzen);
            foreach (string c in Pflanzen.Take(3))
                db.HinzuRaumCannabis(c, "1");
            // Room "2" is the one the alerts call "Blüte".
            db.HinzuRaumCannabis(Pflanzen[3], "2");
            db.ErnteCannabis(Pflanzen[2]);
            BlüteLeer = db.HinzuBlüte("1", [0])[0];
            // Pflanzen[4] is dried into BlüteLeer with amount 0, which leaves that flower with no
            // stock.
            db.TrocknungCannabis([Pflanzen[4]], [BlüteLeer], [0], db.HinzuTrim("1", [0]), [0]);
        });
    }

    string Öffnen(int menü, string knopf)
    {
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü " + menü);
        return P.Send("tap " + knopf);
    }

    [Fact]
    public void KameraCodesKommenÜberDasPopupAufDieSeiteEinZweiterScanEntferntDenCode()
    {
        // Drawer entry 9 is the Vernichten page, which collects several codes.
        Assert.Contains("== ScannerPopup (popup over MainPage) ==", Öffnen(9, "ButtonScan"));

        string s = P.Send("scan " + Pflanzen[0]);
        Assert.Contains("Label LabelLetzter: Code " + Pflanzen[0] + " hinzugefügt", s);
        Assert.Contains("Label LabelAnzahl: Anzahl gescannter Code: 1", s);
        Assert.Contains("Anzahl gescannter Code: 2", P.Send("scan " + Pflanzen[1]));
        // Scanning a code already in the list removes it instead of adding it twice.
        s = P.Send("scan " + Pflanzen[0]);
        Assert.Contains("Label LabelLetzter: Code " + Pflanzen[0] + " entfernt", s);
        Assert.Contains("Label LabelAnzahl: Anzahl gescannter Code: 1", s);
        Assert.DoesNotContain("Exception", s);

        s = P.Send("tap ButtonOK");
        Assert.Contains("Label NDV.labelTitel: Vernichten", s);
        Assert.Contains(Pflanzen[1] + " | Sorte Eins (Pflanze)", s);
        Assert.DoesNotContain(Pflanzen[0], s);
    }

    [Fact]
    public void EinzelmodusSchließtNachDemErstenAngenommenenCode()
    {
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 4");
        P.Send("tap Historie");
        Assert.Contains("== ScannerPopup", P.Send("tap ButtonScan"));

        // In single mode a rejected code keeps the popup open. The first accepted code closes it
        // and opens that code's history.
        string s = P.Send("scan " + BlüteLeer);
        Assert.Contains("== ScannerPopup", s);
        Assert.Contains("Alert: Hinweis | Blüten können hier nicht verwendet werden", s);
        P.Send("answer Okay");

        s = P.Send("scan " + Pflanzen[1]);
        Assert.Contains("== MainPage ==", s);
        Assert.Contains("Label NDV.ÜPP.ÜHV.LabelCode: " + Pflanzen[1], s);
        Assert.Contains("Aktion: | Anbau | Wer: | Anna Admin", s);
    }

    [Fact]
    public void PrüfungenMeldenUnbekannteVerarbeiteteLeereUndUnpassendeCodes()
    {
        Öffnen(9, "ButtonScan");
        // This is a well-formed EAN-13 that is not in the database.
        Assert.Contains("Alert: Hinweis | Dieser Code existiert nicht im System", P.Send("scan 4006381333931"));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Das Cannabis kann nicht mehr verwendet werden, da es schon verarbeitet wurde", P.Send("scan " + Pflanzen[4]));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Der Bestand zum Code ist leer", P.Send("scan " + BlüteLeer));
        // Rejected codes are not counted.
        Assert.Contains("Anzahl gescannter Code: 0", P.Send("answer Okay"));
        P.Send("back");

        // Anbau Pflanzen, room "Vegetativ": Pflege, then Umwandlung Steckling -> Pflanze
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 1");
        // Room 1 is "Vegetativ", action 2 is Pflege and action 3 is the cutting conversion.
        P.Send("pick PickerRaum 1");
        P.Send("pick PickerAktion 2");
        P.Send("tap ButtonScannen");
        Assert.Contains("Alert: Hinweis | Es können nur nicht geerntete Pflanzen verwendet werden", P.Send("scan " + Pflanzen[2]));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Diese Pflanze befindet sich im Raum \"Blüte\" und kann somit hier nicht verwendet werden.", P.Send("scan " + Pflanzen[3]));
        P.Send("answer Okay");
        P.Send("back");
        P.Send("pick PickerAktion 3");
        P.Send("tap ButtonScannen");
        // Pflanzen[1] is a plant, not a cutting.
        Assert.Contains("Alert: Hinweis | Es können nur Steckling verwendet werden", P.Send("scan " + Pflanzen[1]));
        Assert.Contains("Anzahl gescannter Code: 0", P.Send("answer Okay"));
        P.Send("back");
    }
}
