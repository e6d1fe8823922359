/*
 * Tests the plant overview: the history of one plant, the room, article, harvest and date filters
 * of the plant list, reprinting labels, scanning a code into the history, and hiding the history
 * without its right. ProgrammNeuGestartet restarts with a login so the overview is loaded at
 * start. Öffnen sets both pickers to entry 0 and waits for the full list of 5 plants, and tests
 * return the filters to that state. The rights test uses the plain ProgrammMitBetriebsdaten
 * fixture, logs in a new user olaf and then switches back to anna.
 */
using System.Text.RegularExpressions;
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// The program started again on the database with the club's work, as on the next working day:
/// the staff member logs in, and the plant overview is loaded at that start.
/// </summary>
public class ProgrammNeuGestartet : ProgrammMitBetriebsdaten
{
    public ProgrammNeuGestartet()
    {
        NeustartMitAnmeldung();
        // Waiting for the start page title holds the fixture until the login has finished, so no
        // test begins on the login screen.
        WaitFor("NDV.labelTitel: Startseite");
    }
}

public class ÜbersichtPflanzenTests : IClassFixture<ProgrammNeuGestartet>
{
    /// <summary>
    /// Prefix of the plant list in the screen text. Eintrag takes it with a code and returns the
    /// row index used by tap and select.
    /// </summary>
    const string Liste = "NDV.ÜPP.ÜPV.PAV";

    readonly ProgrammNeuGestartet P;

    public ÜbersichtPflanzenTests(ProgrammNeuGestartet p) => P = p;

    string Öffnen()
    {
        P.Öffne("Übersicht Pflanzen");
        P.Send("tap Pflanzen");
        P.Send("pick PickerRaum 0");
        P.Send("pick PickerArtikel 0");
        // With room and article both at entry 0, the list shows 5 plants, the full set that the
        // filter checks narrow down.
        return P.WaitFor("PAV: 5 items");
    }

    [Fact]
    public void PflanzenHistorieFilternUndNeuDrucken()
    {
        string s = Öffnen();
        // Tapping Historie on the third plant's row must not report an error. The history then
        // loads, and WaitFor waits for its Anbau entry.
        Assert.DoesNotContain("Error:", P.Send("tap Historie " + ProgrammMitBetriebsdaten.Eintrag(s, Liste, P.D.Pflanzen[2])));
        string historie = P.WaitFor("| Aktion: | Anbau |");
        Assert.Contains("Button ButtonTab#1: Historie", historie);
        Assert.Contains("LabelCode: " + P.D.Pflanzen[2], historie);
        // Harvest and the move to the drying room are written in one go; each entry keeps its own plants.
        foreach (string aktion in new[] { "Trocknung", "Ernte | Wer: | Anna Admin | Raum: | Blüte", "Raumwechsel | Wer: | Anna Admin | Raum: | Trocknung", "Raumwechsel | Wer: | Anna Admin | Raum: | Blüte", "Pflege" })
            Assert.Single(Regex.Matches(historie, Regex.Escape("| Aktion: | " + aktion + " |")));

        P.Send("tap Pflanzen");
        // The from date is taken from the last 10 characters of its screen line, so it can be
        // typed back after a future date has emptied the list.
        string von = s.Split('\n').First(z => z.StartsWith("DatePicker NDV.ÜPP.ÜPV.DateVon: "))[^10..];
        // Room 1 holds plants 2 and 3, and room 2 holds plant 0 and the cutting. Article 2 then
        // narrows room 2 to the cutting alone.
        P.Send("pick PickerRaum 1");
        P.Warte(b => b.Contains("PAV: 2 items") && b.Contains(P.D.Pflanzen[2]) && b.Contains(P.D.Pflanzen[3]));
        P.Send("pick PickerRaum 2");
        P.Warte(b => b.Contains("PAV: 2 items") && b.Contains(P.D.Pflanzen[0]) && b.Contains(P.D.Steckling));
        P.Send("pick PickerArtikel 2");
        P.Warte(b => b.Contains("PAV: 1 items") && b.Contains(P.D.Steckling));
        P.Send("pick PickerArtikel 0");
        P.Send("pick PickerRaum 0");
        // Ticking CheckBoxNichtGeernet leaves plants 2 and 3, adding CheckBoxGeernet leaves none,
        // and unticking both brings back all 5.
        P.Send("check CheckBoxNichtGeernet");
        P.Warte(b => b.Contains("PAV: 2 items") && b.Contains(P.D.Pflanzen[2]) && b.Contains(P.D.Pflanzen[3]));
        P.Send("check CheckBoxGeernet");
        P.WaitFor("PAV: 0 items");
        P.Send("check CheckBoxGeernet");
        P.Send("check CheckBoxNichtGeernet");
        P.WaitFor("PAV: 5 items");
        // A from date of tomorrow leaves no plant. The saved date then restores the 5 plants for
        // the print check.
        P.Send("date DateVon " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
        P.WaitFor("PAV: 0 items");
        P.Send("date DateVon " + von);
        s = P.WaitFor("PAV: 5 items");

        Assert.Contains("Alert: Hinweis | Es wurde keine Pflanze aus der Liste ausgewählt", P.Send("tap ButtonErneutDrucken"));
        P.Send("answer Okay");
        // Two plants are selected but the count rises by only one, so one printed file covers both
        // labels.
        int gedruckt = AppDriver.PrintedFiles.Count;
        P.Send("select PAV " + ProgrammMitBetriebsdaten.Eintrag(s, Liste, P.D.Pflanzen[0]));
        P.Send("select PAV " + ProgrammMitBetriebsdaten.Eintrag(s, Liste, P.D.Steckling));
        Assert.Contains("Drucker: ", P.Send("tap ButtonErneutDrucken"));
        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
    }

    [Fact]
    public void HistorieEinesGescanntenPflanzencodes()
    {
        Öffnen();
        P.Send("tap ButtonTab#1");
        Assert.Contains("Camera CBRV", P.Send("tap ButtonScan"));
        // Flowers and hash are refused by kind, and an unknown code is refused by lookup. Only the
        // cutting's scan closes the camera and shows its history, with Anbau and Pflege but no
        // Ernte.
        Assert.Contains("Alert: Hinweis | Blüten können hier nicht verwendet werden", P.Send("scan " + P.D.Blüten[0]));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Hasch kann hier nicht verwendet werden", P.Send("scan " + P.D.Hasch));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Dieser Code existiert nicht im System", P.Send("scan C1-9-20000101000000.0"));
        P.Send("answer Okay");

        P.Send("scan " + P.D.Steckling);
        P.WaitFor("LabelCode: " + P.D.Steckling);
        string s = P.WaitFor("| Aktion: | Anbau |");
        Assert.DoesNotContain("Camera CBRV", s);
        Assert.Contains("LabelSorte: Sorte Zwei", s);
        Assert.Contains("| Aktion: | Pflege | Wer: | Anna Admin | Raum: | Vegetativ | Materialien: | 500.000 ml Dünger | Freitext: | gegossen", s);
        Assert.DoesNotContain("| Aktion: | Ernte |", s);
    }
}

/// <summary>
/// Übersicht Pflanzen for a staff member whose group has the Übersicht right but not Historie.
/// </summary>
public class ÜbersichtPflanzenRechteTests : IClassFixture<ProgrammMitBetriebsdaten>
{
    readonly ProgrammMitBetriebsdaten P;

    public ÜbersichtPflanzenRechteTests(ProgrammMitBetriebsdaten p) => P = p;

    [Fact]
    public void OhneHistorieRechtKeineHistorie()
    {
        Menü.NeuerBenutzer("olaf", true, true, AppShell.BerechtigungArt.Übersicht);
        P.Öffne("Startseite");
        P.Kachel("Aktualisieren");

        P.Anmelden("olaf", "geheim");
        P.Öffne("Übersicht Pflanzen");
        P.Send("tap Pflanzen");
        string s = P.WaitFor("PAV: 5 items");
        // Without the Historie right, the tab button is missing and tapping Historie on row 0 is
        // reported as disabled. Once anna is logged in again, the same page offers the history.
        Assert.DoesNotContain("Button ButtonTab#1", s);
        Assert.Contains("Error: Historie is disabled", P.Send("tap Historie 0"));

        P.Anmelden("anna", "geheim");
        P.Öffne("Übersicht Pflanzen");
        s = P.WaitFor("PAV: 5 items");
        Assert.Contains("Button ButtonTab#1: Historie", s);
        Assert.DoesNotContain("Error:", P.Send("tap Historie 0"));
    }
}
