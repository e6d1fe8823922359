/*
 * Tests the goods-out page: hand-outs to members, non-members and free hand-out, the order in
 * which the page reports its checks, and the checks on scanned codes. WarenausgangProgramm lowers
 * the month maxima before the restart, so the day limit of 25 g and the month limits of 20 g and
 * 15 g can each be hit with a single hand-out. The helpers move stock codes from tab 0 into the
 * list on tab 1 and add a variety by its art. Results are read back from the screen text and by
 * SQL. Because the fixture is shared, tests toggle the check boxes back at the end.
 */
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// The club's month maxima lie below the day maximum (20 g from 21, 15 g for 18 to 20), so each
/// month check is reached with today's hand-out alone.
/// </summary>
public class WarenausgangProgramm : LagerProgramm
{
    /// <summary>
    /// Only the two month columns change. Their values 20 and 15 reappear in the alerts "21 von
    /// 20g" and "16 von 15g" below.
    /// </summary>
    protected override void VorDemNeustart() =>
        DB.DBC.Abfrage("UPDATE einstellungen SET max_cannabis_monat_21 = 20, max_cannabis_monat_18 = 15");
}

public class WarenausgangTests : IClassFixture<WarenausgangProgramm>
{
    readonly WarenausgangProgramm P;

    public WarenausgangTests(WarenausgangProgramm p) => P = p;

    /// <summary>
    /// Parses with the invariant culture, so a dot is read as the decimal mark whatever the
    /// machine's culture. This lets the differences of 1.5 and 2 compare exactly.
    /// </summary>
    double Rest(string tabelle, string code) =>
        double.Parse(P.Wert("SELECT restgewicht FROM " + tabelle + " WHERE code = '" + code + "'"), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Joins female seed stock and cutting stock into one string such as "10/4". A single Equal can
    /// then check that only the first part dropped by one.
    /// </summary>
    string Samen() => P.Wert("SELECT CONCAT(bestand_samen_feminin, '/', bestand_steckling) FROM artikel WHERE id = 1");

    /// <summary>Selects the stock items with these codes, adds them to the list and unselects them.</summary>
    string AusDemBestand(params string[] codes)
    {
        string bestand = P.Send("tap ButtonTab 0");
        // Row indices are looked up once in the tab 0 text and reused for the second round of
        // select, which unselects the same rows. This relies on the rows keeping their positions
        // after ButtonHinzuCode.
        var zeilen = codes.Select(code => LagerProgramm.Zeile(bestand, "BVX", code)).ToList();
        zeilen.ForEach(i => P.Send("select BVX " + i));
        string bildschirm = P.Send("tap ButtonHinzuCode");
        // An alert can appear here, for example for codes above the THC limit for members under
        // 21. It is dismissed, and the screen text including the alert is returned so the caller
        // can check it.
        if (bildschirm.Contains("Alert:"))
            P.Send("answer Okay");
        P.Send("tap ButtonTab 0");
        zeilen.ForEach(i => P.Send("select BVX " + i));
        P.Send("tap ButtonTab 1");
        return bildschirm;
    }

    string Sorte(string art)
    {
        // The picker entry is built as variety, breeder and art, for example "Sorte Eins (Züchter
        // Eins) - Samen". The screen after ButtonHinzuSorte is returned so callers can find rows
        // in ALX.
        P.Wähle("PickerSorten", "Sorte Eins (Züchter Eins) - " + art);
        return P.Send("tap ButtonHinzuSorte");
    }

    [Fact]
    public void AbgabeAnMitgliedSenktDenBestandUndDrucktDenBeipackzettel()
    {
        // Stock is read before the hand-out so the checks after ButtonAbschluss can expect exactly
        // the entered 1,5 g and 2 g less.
        double hasch = Rest("hasch", P.Hasch), blüte = Rest("bluete", P.BlüteNiedrig);
        P.Seite("Warenausgang");
        string bildschirm = P.Wähle("PickerMitglied", "Max Mitglied");
        Assert.Contains("Label NDV.WP.Chart1.LabelTag: 0 von 25g Tag", bildschirm);
        Assert.Contains("Label NDV.WP.Chart1.LabelMonat: 0 von 20g Monat", bildschirm);
        Assert.Contains("Label NDV.WP.Chart1.LabelSamen1: 0 von 7 Stk. Samen", bildschirm);
        AusDemBestand(P.Hasch, P.BlüteNiedrig);
        Sorte("Samen");
        P.Menge("ALX", P.Hasch, "1,5");
        P.Menge("ALX", P.BlüteNiedrig, "2");
        P.Menge("ALX", "(Samen)", "1");
        // Counting the printed files first lets Skip(gedruckt) isolate the single leaflet printed
        // by this hand-out.
        int gedruckt = AppDriver.PrintedFiles.Count;
        string samen = Samen();

        bildschirm = P.Send("tap ButtonAbschluss");

        Assert.Contains("Toast: Erfolgreich", bildschirm);
        Assert.Contains("ALX: 0 items", bildschirm);
        Assert.Equal(hasch - 1.5, Rest("hasch", P.Hasch));
        Assert.Equal(blüte - 2, Rest("bluete", P.BlüteNiedrig));
        Assert.Equal(int.Parse(samen.Split('/')[0]) - 1 + "/" + samen.Split('/')[1], Samen());
        // Three article rows join for Max, one for each list entry: hash, flower and seeds.
        Assert.Equal("3", P.Wert("SELECT COUNT(*) FROM warenausgang, warenausgang_has_artikel WHERE warenausgang_datum = datum AND person2_id = " + P.Max));
        string beipack = Assert.Single(AppDriver.PrintedFiles.Skip(gedruckt));
        Assert.EndsWith("Beipack.pdf", beipack);
        Assert.StartsWith("%PDF", File.ReadAllText(beipack));
    }

    [Fact]
    public void NichtmitgliederUndFreieAbgabeErhaltenNurSamenUndStecklinge()
    {
        P.Seite("Warenausgang");
        // In non-member mode, scanning and code entry are hidden, so only varieties can be added,
        // and the person picker offers "[1] Freie Abgabe".
        string bildschirm = P.Send("check CheckBoxNichtMitglied");
        Assert.DoesNotContain("ButtonScan", bildschirm);
        Assert.DoesNotContain("ButtonHinzuCode", bildschirm);
        Assert.Contains("[1] Freie Abgabe", bildschirm);
        // The box toggles leaflet printing. The printed-file count stays unchanged after both
        // hand-outs, and the box is toggled again at the end to restore the shared state.
        P.Send("check CheckBoxDruckBeipack");
        int gedruckt = AppDriver.PrintedFiles.Count;

        P.Wähle("PickerPerson", "Nina Nichtmitglied");
        Sorte("Stecklinge");
        P.Menge("ALX", "(Stecklinge)", "1");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAbschluss"));
        P.Wähle("PickerPerson", "Freie Abgabe");
        Sorte("Samen");
        P.Menge("ALX", "(Samen)", "1");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAbschluss"));

        // The art column gives the kind: "-" for the cutting given to Nina and "F" for the female
        // seed of the free hand-out. The free hand-out has no person2_id, and vernichtung = 0
        // separates it from other rows without a person.
        Assert.Equal("-", P.Wert("SELECT art FROM warenausgang, warenausgang_has_artikel WHERE warenausgang_datum = datum AND person2_id = " + P.Nina));
        Assert.Equal("F", P.Wert("SELECT art FROM warenausgang, warenausgang_has_artikel WHERE warenausgang_datum = datum AND person2_id IS NULL AND vernichtung = 0"));
        Assert.Equal(gedruckt, AppDriver.PrintedFiles.Count);
        P.Send("check CheckBoxDruckBeipack");
        P.Send("check CheckBoxMitglied");
    }

    [Fact]
    public void PrüfungenMeldenInIhrerReihenfolge()
    {
        P.Seite("Warenausgang");
        // With an empty list, the empty-list alert comes first. Once a variety has been added, the
        // missing recipient is reported next.
        Assert.Contains("Alert: Hinweis | Die Liste ist leer. Bitte Codes scannen und/oder Samen/Steckling hinzufügen", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        Sorte("Samen");
        Assert.Contains("Alert: Hinweis | Es wurde kein Abnehmer ausgewählt", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");

        P.Wähle("PickerMitglied", "Olga Ohnesorg");
        AusDemBestand(P.BlüteNiedrig);
        string liste = Sorte("Stecklinge");
        // The row indices of the three list entries are found once and then address Entry1 for
        // each row in the loop.
        int zs = LagerProgramm.Zeile(liste, "ALX", "(Samen)"), zb = LagerProgramm.Zeile(liste, "ALX", P.BlüteNiedrig), zst = LagerProgramm.Zeile(liste, "ALX", "(Stecklinge)");
        (string samen, string blüte, string stecklinge, string meldung)[] fälle =
        [
            ("99", "1", "0", "Bei mindestens einer Mengeneingabe wurde der Bestand überschritten"),
            ("0", "26", "0", "Die Abgabe der Cannabismenge würde das Tagesmaximum überschreitet (26 von 25g)"),
            ("0", "21", "0", "Die Abgabe der Cannabismenge würde das Monatsmaximum überschreitet (21 von 20g)"),
            ("8", "1", "0", "Die Abgabe der Samenmenge würde das Monatsmaximum überschreitet (8 von 7)"),
            ("3", "1", "6", "Die Abgabe der Stecklingsmenge würde das Monatsmaximum überschreitet (6 von 5)"),
            ("3", "1", "3", "Die Abgabe der Stecklings- & Samenmenge würde das Gesamtmonatsmaximum überschreitet (6 von 5)"),
            ("3", "0", "1", "Mindestens eine eingegebene Menge ist kleiner oder gleich 0"),
        ];
        // Each case sets all three amounts, so nothing carries over from the previous case. For
        // example, case three has 21 g, under the day's 25 g but over the month's 20 g. Case two
        // has zero seeds and cuttings yet expects the day-maximum alert, so the zero check comes
        // after the maxima.
        foreach (var f in fälle)
        {
            P.Send($"type Entry1 {zs} {f.samen}");
            P.Send($"type Entry1 {zb} {f.blüte}");
            P.Send($"type Entry1 {zst} {f.stecklinge}");
            Assert.Contains("Alert: Hinweis | " + f.meldung, P.Send("tap ButtonAbschluss"));
            P.Send("answer Okay");
        }

        // The flower row stays when the member changes. For Jana the month limit is 15 g, the
        // value set in max_cannabis_monat_18, so 16 g is refused.
        P.Wähle("PickerMitglied", "Jana Jung");
        P.Menge("ALX", P.BlüteNiedrig, "16");
        Assert.Contains("Alert: Hinweis | Die Abgabe der Cannabismenge würde das Monatsmaximum überschreitet (16 von 15g)", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        // BlüteHoch is refused for Jana with the under-21 THC alert. Added while Olga is chosen,
        // it is removed again when Jana is picked, and the alert reports the one removed code.
        Assert.Contains("Bei mindestens 1 Code übersteigt der THC-Wert das zulässige Maximum für Person unter 21 Jahren.  => diese Codes sind nicht verkaufbar", AusDemBestand(P.BlüteHoch));
        P.Wähle("PickerMitglied", "Olga Ohnesorg");
        Assert.Contains(P.BlüteHoch, AusDemBestand(P.BlüteHoch));
        Assert.Contains("Alert: Hinweis | Es wurden 1 Codes entfernt, da diese den maximal zulässige THC-Wert für Person unter 21 Jahren überschreiten", P.Wähle("PickerMitglied", "Jana Jung"));
        P.Send("answer Okay");

        // None of the refused attempts may have stored a hand-out for Olga or Jana.
        Assert.Empty(P.Abfrage("SELECT lfd_nr FROM warenausgang WHERE person2_id IN (" + P.Olga + "," + P.Jana + ")"));
        P.Send("check CheckBoxNichtMitglied");
        P.Send("check CheckBoxMitglied");
    }

    [Fact]
    public void GescannteCodesWerdenVorDerListeGeprüft()
    {
        P.Seite("Warenausgang");
        P.Wähle("PickerMitglied", "Olga Ohnesorg");
        P.Send("tap ButtonScan");
        // An unknown code and an empty stock are refused at the moment of scanning. A code without
        // THC/CBD values is still counted (2 scanned, together with the hash) and is refused only
        // when ButtonOK moves the codes, leaving one item in the list.
        Assert.Contains("Alert: Hinweis | Dieser Code existiert nicht im System", P.Send("scan X-1"));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Der Bestand zum Code ist leer", P.Send("scan " + P.BlüteLeer));
        P.Send("answer Okay");
        P.Send("scan " + P.BlüteOhneWerte);
        Assert.Contains("LabelAnzahl: Anzahl gescannter Code: 2", P.Send("scan " + P.Hasch));

        Assert.Contains("Bei mindestens 1 Code fehlen die THC oder CBD Werte.  => diese Codes sind nicht verkaufbar", P.Send("tap ButtonOK"));
        P.Send("answer Okay");
        string liste = P.Send("tap ButtonTab 1");
        Assert.Contains("ALX: 1 items", liste);
        Assert.Contains(P.Hasch, liste);
        P.Send("check CheckBoxNichtMitglied");
        P.Send("check CheckBoxMitglied");
    }
}
