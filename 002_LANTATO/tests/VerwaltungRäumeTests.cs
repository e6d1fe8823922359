/*
 * UI tests for the room page, run on a MitGerät fixture that logs in and saves the device LED 600
 * once for the whole class. Rooms are filled in either through RKEinfach or, in extended mode,
 * through RKErweitert, where devices are added with counts and hours. ButtonKosten shows the daily
 * cost, and saves are checked against the raum and raum_has_material tables. Each test ends by
 * picking room 0, sometimes after picking another room, to clear the form for the next test.
 */
namespace LANTATO.Tests;

public class VerwaltungRäumeTests : IClassFixture<VerwaltungRäumeTests.MitGerät>
{
    /// <summary>
    /// Logged in after the first run, with the electrical device "LED 600" (4 in stock, 600 W) saved
    /// on the material page.
    /// </summary>
    public class MitGerät : Programm
    {
        /// <summary>
        /// xUnit builds this fixture once per test class, so every test here sees the same device
        /// and the same stock.
        /// </summary>
        public MitGerät()
        {
            Angemeldet();
            Send("tap NDV.ButtonHamburger");
            Send("select NDV.CollectionViewMenü 15");
            Send("type EntryName LED 600");
            Send("pick PickerArt 2");
            Send("pick PickerArbeit 1");
            Send("type EntryBestand 4");
            Send("type EntryStrom 600");
            Send("tap ButtonNeu");
        }
    }

    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungRäumeTests(MitGerät p)
    {
        P = p;
        P.Send("tap NDV.ButtonHamburger");
        // Menu entry 13 opens the rooms page.
        P.Send("select NDV.CollectionViewMenü 13");
    }

    [Fact]
    public void RaumAusLeeremFormularAnlegenUndMitElektrogerätenÄndern()
    {
        P.Send("type EntryName Mutterraum");
        P.Send("pick PickerArt 1");
        P.Send("type EntryMaximum 20");
        P.Send("type RKEinfach.EntryBeleuchtungStrom 600");
        P.Send("type RKEinfach.EntryBeleuchtungDauer 12");
        P.Send("type EntryWeiteres 1,5");
        string bildschirm = P.Send("tap ButtonKosten");
        // 600 W for 12 h is 7.2 kWh, which is 2.16 € at 30 Cent. Adding the 1.50 € from Weiteres
        // gives 3,66 €.
        Assert.Contains("LabelKostenTag: 3,66 €", bildschirm);
        Assert.Contains("LabelStrompreis: Strom: 30 Cent/kWh", bildschirm);

        bildschirm = P.Send("tap ButtonNeu");

        Assert.Contains("Toast: Gespeichert", bildschirm);
        // Three rooms existed before, so the new one is item 4.
        Assert.Contains("[4] Mutterraum", bildschirm);
        Assert.Equal(["1", "20", "12.00", "600.00", "1.50"], DB.DBC.AbfrageListe("SELECT raumart_id, maximum, beleuchtungsdauer, beleuchtungsstrom, weiteres FROM raum WHERE name = 'Mutterraum'")[0]);

        // Erweitert without a device saves no devices.
        P.Send("pick PickerRaum 4");
        P.Send("check CheckBoxErweitert");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));

        P.Send("pick PickerRaum 4");
        P.Send("check CheckBoxErweitert");
        P.Send("pick RKErweitert.PickerArtikel 1");
        // The new row starts at a count of 0 out of the 4 LED 600 in stock.
        Assert.Contains("LED 600 | Anzahl: | \"0\" | von | 4 | verfügbaren", P.Send("tap RKErweitert.ButtonHinzu"));
        P.Send("type Entry1#0 0 3");
        P.Send("type Entry1#1 0 12");
        // 3 × 600 W × 12 h is 21.6 kWh, which is 6.48 € at 30 Cent. With the 1.50 € from Weiteres
        // that makes 7,98 €, so the simple lighting's 2.16 € no longer counts.
        Assert.Contains("LabelKostenTag: 7,98 €", P.Send("tap ButtonKosten"));

        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        Assert.Equal(["3", "12.00"], DB.DBC.AbfrageListe("SELECT anzahl, dauer FROM raum_has_material, raum WHERE raum.id = raum_id AND name = 'Mutterraum'")[0]);
        // Reloading the room shows the stored count.
        Assert.Contains("LED 600 | Anzahl: | \"3\" | von | 4 | verfügbaren", P.Send("pick PickerRaum 4"));
        P.Send("pick PickerRaum 0");
    }

    [Fact]
    public void ZuLangerNameMitElektrogerätWirdNichtGespeichert()
    {
        // The name has 101 characters, so the save below fails with the generic alert.
        P.Send("type EntryName " + new string('R', 101));
        P.Send("pick PickerArt 1");
        P.Send("check CheckBoxErweitert");
        P.Send("pick RKErweitert.PickerArtikel 1");
        P.Send("tap RKErweitert.ButtonHinzu");
        P.Send("type Entry1#0 0 1");
        P.Send("type Entry1#1 0 12");

        Assert.Contains("Alert: Hinweis | Speichern fehlgeschlagen. Bitte erneut versuchen.", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        // No device rows are left without a room after the failed save.
        Assert.Empty(DB.DBC.AbfrageListe("SELECT anzahl FROM raum_has_material WHERE raum_id NOT IN (SELECT id FROM raum)"));
        P.Send("pick PickerRaum 1");
        // Picking a room and then item 0 clears the form.
        P.Send("pick PickerRaum 0");
    }

    [Fact]
    public void PflichtfelderRaumartenUndGeräteWerdenGeprüft()
    {
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Es wurde kein Raum ausgewählt.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");

        // Trocknung is the only room of its type.
        P.Send("pick PickerRaum 3");
        // Moving Trocknung to type 1 would leave its own type without a room.
        P.Send("pick PickerArt 1");
        Assert.Contains("Alert: Hinweis | Speichern nicht möglich. Jede Raumart benötigt mindestens einen Raum.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        Assert.Equal("3", DB.DBC.AbfrageListe("SELECT raumart_id FROM raum WHERE name = 'Trocknung'")[0][0]);

        P.Send("pick PickerRaum 2");
        P.Send("check CheckBoxErweitert");
        P.Send("pick RKErweitert.PickerArtikel 1");
        P.Send("tap RKErweitert.ButtonHinzu");
        // Asks for 5 devices while only 4 are in stock.
        P.Send("type Entry1#0 0 5");
        P.Send("type Entry1#1 0 12");
        const string zuViele = "Alert: Hinweis | In der Liste mit den Elektrogeräten ist mind. 1x Stunden <= 0, 1x Anzahl <= 0 oder es gibt nicht genügend verfügbare Geräte";
        Assert.Contains(zuViele, P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        P.Send("type Entry1#0 0 1");
        // A count of 1 with 0 hours hits the same check.
        P.Send("type Entry1#1 0 0");
        Assert.Contains(zuViele, P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        // Neither refused save stored any devices for room 2.
        Assert.Empty(DB.DBC.AbfrageListe("SELECT anzahl FROM raum_has_material WHERE raum_id = 2"));
        P.Send("pick PickerRaum 0");
    }
}
