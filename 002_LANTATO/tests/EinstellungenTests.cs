/*
 * Drives the settings page through the shared Programm fixture and compares the screen with the
 * einstellungen row, read back through a separate Datenbank. The first test saves new limits and
 * print designs, checks the new limits on "Meine Daten", and prints a test label whose PDF page
 * size follows the chosen design. The second checks three things: a blank limit keeps the stored
 * value, "Kein Druck" prints nothing, and cancelling restores what was saved. Bereit in the
 * constructor runs the first start only while the licence page still shows.
 */
using UIKit;

namespace LANTATO.Tests;

public class EinstellungenTests : IClassFixture<Programm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public EinstellungenTests(Programm p)
    {
        P = p;
        P.Bereit();
    }

    /// <summary>
    /// Reads the single settings row in a fixed column order that the asserts index into: [0..3]
    /// holds the day, month-18 and month-21 cannabis limits, and [8] holds mhd.
    /// </summary>
    List<string> Gespeichert() => DB.DBC.AbfrageListe("SELECT max_cannabis_tag, max_cannabis_monat_18, max_cannabis_monat_21, max_thc_18, max_samen_monat, "
        + "max_steckling_monat, max_sam_setz_monat, druck_beipack, mhd, strompreis, filter_uebersicht, druck_cannabis, druck_bluete, druck_trim, druck_hasch FROM einstellungen")[0];

    [Fact]
    public void EinstellungenSpeichernGiltFürAndereSeitenUndTestdruckImGewähltenDesign()
    {
        string bildschirm = P.Öffne("Einstellungen");
        Assert.Contains("EntryCannabisTag: \"25\"", bildschirm);
        Assert.Contains("CheckBoxDruckenJa: (x) Ja (bei der Abgabe abwählbar)", bildschirm);
        Assert.Contains("PickerDruckTrim: [0] Kein Druck, [1] 50x80 mm mit QR-Code *, [2] 50x25 mm mit QR-Code", bildschirm);
        P.Send("type EntryCannabisTag 20");
        P.Send("type EntryCannabisMonat21 40");
        P.Send("type EntryCannabisTHC 12");
        P.Send("type EntrySamen 3");
        P.Send("type EntrySteckling 4");
        P.Send("type EntrySaSt 6");
        P.Send("check CheckBoxDruckenImmer");
        P.Send("pick PickerDruckBlüte 2");
        P.Send("pick PickerDruckHasch 0");
        P.Send("type EntryMHD 6");
        P.Send("type EntryStrompreis 0,45");
        P.Send("type EntryFilterÜbersicht 2");
        Assert.Contains("Alert: Hinweis | Alle Einstellungen wurden gespeichert", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        // Typed values come back in stored form: "0,45" as 0.4500, the checked "immer" box as 1,
        // picker index 2 as QR_50_25 and index 0 as KeinDruck. The month-18 limit keeps 30 because
        // it was not typed.
        Assert.Equal(["20", "30", "40", "12", "3", "4", "6", "1", "6", "0.4500", "2", "QR_50_80", "QR_50_25", "QR_50_80", "KeinDruck"], Gespeichert());

        bildschirm = P.Öffne("Meine Daten");
        Assert.Contains("KDV.LabelTag: 0 von 20g Tag", bildschirm);
        Assert.Contains("KDV.LabelMonat: 0 von 40g Monat", bildschirm);
        Assert.Contains("KDV.LabelSaSt1: 0 von 6 Stk. Samen + Stecklinge", bildschirm);

        P.Öffne("Einstellungen");
        int gedruckt = AppDriver.PrintedFiles.Count;
        P.Send("pick PickerDruckTrim 2");
        Assert.Contains("Drucker:", P.Send("tap ButtonAusdruck"));
        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
        // A MediaBox of 141.732 by 70.866 points is 50 by 25 mm, the size of picker entry 2.
        Assert.Contains("/MediaBox [0 0 141.732 70.866]", File.ReadAllText(AppDriver.PrintedFiles[^1], System.Text.Encoding.Latin1));
    }

    [Fact]
    public void GrenzenOhneZahlBleibenKeinDruckDrucktNichtsUndAbbrechenZeigtDasGespeicherte()
    {
        P.Öffne("Einstellungen");
        P.Send("tap ButtonAbbrechen");
        var vorher = Gespeichert();
        P.Send("type EntryCannabisTag \"\"");
        P.Send("type EntryCannabisMonat18 99");
        P.Send("type EntryMHD 9");
        Assert.Contains("Alert: Hinweis | Alle Einstellungen wurden gespeichert", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        var nachher = Gespeichert();
        Assert.Equal(vorher[0..3], nachher[0..3]);
        Assert.Equal("9", nachher[8]);

        int gedruckt = AppDriver.PrintedFiles.Count;
        P.Send("pick PickerDruckTrim 0");
        P.Send("tap ButtonAusdruck");
        Assert.Equal(gedruckt, AppDriver.PrintedFiles.Count);

        P.Send("type EntryMHD 1");
        Assert.Contains("EntryMHD: \"9\"", P.Send("tap ButtonAbbrechen"));
    }
}
