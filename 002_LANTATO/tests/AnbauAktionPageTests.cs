/*
 * End-to-end tests of the grow actions page. They drive Programm with text commands such as pick,
 * tap, type, select and scan, and check the returned screen text with Assert.Contains. Data are
 * arranged and verified directly through the program's Datenbank: Anbau creates plants, adds stock
 * and runs SQL whose rows come back as lists of strings. The shared Programm fixture is prepared
 * only the first time this class receives a given instance, tracked by the static bereit. Printed
 * labels are read back from AppDriver.PrintedFiles through Etikett.Codes.
 */
using System.Text.RegularExpressions;
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// Anbau Pflanzen (AnbauAktionPage): a room, then an action; plants from the room's list or the
/// scanner. Each test makes its own plants, so the tests do not depend on each other's order.
/// Rooms of the seed rows: 1 Vegetativ, 2 Blüte, 3 Trocknung; strain 1 from the first run.
/// </summary>
public class AnbauAktionPageTests : IClassFixture<Programm>
{
    readonly Programm P;
    /// <summary>
    /// Static because xUnit constructs the class anew for every test; it remembers which fixture
    /// has already been logged in and stocked.
    /// </summary>
    static Programm bereit;

    public AnbauAktionPageTests(Programm p)
    {
        P = p;
        // Only the first test with a given fixture logs in and adds stock; later ones skip this.
        if (bereit != p)
        {
            P.Angemeldet();
            Anbau.Bestand();
            bereit = p;
        }
    }

    [Fact]
    public void AnbauSetztSamenUndStecklingeUndDrucktJePflanzeEinEtikett()
    {
        // Stocks of feminized, regular and auto seeds and of cuttings for strain 1, read before
        // the action.
        var vorher = Anbau.Abfrage("SELECT bestand_samen_feminin, bestand_samen_regular, bestand_samen_auto, bestand_steckling FROM artikel WHERE id = 1")[0];
        // The highest code so far, or 'C' on an empty table; new plants are those whose codes sort
        // above it.
        string letzter = Anbau.Abfrage("SELECT IFNULL(MAX(code), 'C') FROM cannabis")[0][0];
        // Remembered so that exactly one new print file can be expected.
        int gedruckt = AppDriver.PrintedFiles.Count;
        Anbau.Seite(P, 1, 1);
        P.Send("pick PickerArtikel 1");
        P.Send("tap ButtonHinzuArtikel");
        // Types 1 into row 0 of each of the four amount fields.
        P.Send("type Entry1 0 1");
        P.Send("type Entry1#1 0 1");
        P.Send("type Entry1#2 0 1");
        P.Send("type Entry1#3 0 1");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        var pflanzen = Anbau.Abfrage($"SELECT code, art, raum_id FROM cannabis, cannabis_has_raum WHERE code = cannabis_code AND code > '{letzter}' ORDER BY code");
        // One plant per field, marked F, R, A and "-" for the cutting, all placed in room 1.
        Assert.Equal(["F", "R", "A", "-"], pflanzen.Select(z => z[1]));
        Assert.All(pflanzen, z => Assert.Equal("1", z[2]));
        var nachher = Anbau.Abfrage("SELECT bestand_samen_feminin, bestand_samen_regular, bestand_samen_auto, bestand_steckling FROM artikel WHERE id = 1")[0];
        // Each seed stock falls by one, for example 20 to 19, while the cutting stock must stay as
        // it was.
        Assert.Equal(vorher.Take(3).Select(x => int.Parse(x) - 1), nachher.Take(3).Select(int.Parse));
        Assert.Equal(vorher[3], nachher[3]);

        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
        var etiketten = Etikett.Codes(AppDriver.PrintedFiles[^1]);
        // One label per new plant, in code order, each with format QR_CODE and Komponenten 3.
        Assert.Equal(pflanzen.Select(z => z[0]), etiketten.Select(e => e.Text));
        Assert.All(etiketten, e => Assert.Equal(("QR_CODE", 3), (e.Format, e.Komponenten)));
    }

    [Fact]
    public void PflegeBuchtMaterialUndFreitextAufDieGewähltenPflanzen()
    {
        var codes = Anbau.Pflanzen("1", 2);
        Anbau.Seite(P, 1, 2);
        Anbau.Wähle(P, "PAVX", codes);
        // Two selected plants become two rows in MVXScan.
        Assert.Contains("MVXScan: 2 items", P.Send("tap ButtonHinzuCode"));
        P.Send("pick PickerArtikel 1");
        P.Send("tap ButtonHinzuArtikel");
        P.Send("type Entry1 0 100");
        // The fourth tab holds EditorX for the free text.
        P.Send("tap ButtonTab#3");
        P.Send("type EditorX gegossen");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // 100 ml at 10 € per l on each plant; the stock of 2 l less 0,1 l
        Assert.All(codes, c => Assert.Equal("1.0000", Anbau.Abfrage($"SELECT kosten_material FROM cannabis WHERE code = '{c}'")[0][0]));
        // DISTINCT collapses the joined rows to one: action, free text and amount.
        Assert.Equal("Pflege|gegossen|100.000", string.Join("|", Anbau.Abfrage($"SELECT DISTINCT aktion, freitext, tagebuch_has_material.anzahl FROM tagebuch, tagebuch_has_material, tagebuch_has_cannabis WHERE datum = tagebuch_has_material.tagebuch_datum AND datum = tagebuch_has_cannabis.tagebuch_datum AND cannabis_code = '{codes[0]}'")[0]));
        // 2 l stock less 100 ml gives 1.9 l.
        Assert.Equal("1.900", Anbau.Abfrage("SELECT bestand FROM material WHERE name = 'Dünger'")[0][0]);
    }

    [Fact]
    public void UmwandlungMachtAusDemStecklingEinePflanze()
    {
        var steckling = Anbau.Pflanzen("1", 1, steckling: true);
        var pflanze = Anbau.Pflanzen("1", 1);
        string bestand = Anbau.Abfrage("SELECT bestand_steckling FROM artikel WHERE id = 1")[0][0];
        string bildschirm = Anbau.Seite(P, 1, 3);
        // The conversion list shows the cutting but not the ordinary plant.
        Assert.Contains(steckling[0], bildschirm);
        Assert.DoesNotContain(pflanze[0], bildschirm);
        Anbau.Wähle(P, "PAVX", steckling);
        P.Send("tap ButtonHinzuCode");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Converting one cutting takes one from the cutting stock.
        Assert.Equal(int.Parse(bestand) - 1, int.Parse(Anbau.Abfrage("SELECT bestand_steckling FROM artikel WHERE id = 1")[0][0]));
        Assert.Single(Anbau.Abfrage($"SELECT DISTINCT datum FROM tagebuch, tagebuch_has_cannabis WHERE datum = tagebuch_datum AND aktion = 'Umwandlung' AND cannabis_code = '{steckling[0]}'"));
        // Once converted, the cutting drops out of the conversion list.
        Assert.DoesNotContain(steckling[0], Anbau.Seite(P, 1, 3));
    }

    [Fact]
    public void ZweiteUmwandlungDesselbenStecklingsLässtDiePflanzenlistenStehen()
    {
        var steckling = Anbau.Pflanzen("1", 1, steckling: true);
        // The same cutting is scanned and converted twice in a row.
        for (int i = 0; i < 2; i++)
        {
            Anbau.Seite(P, 1, 3);
            Anbau.Scanne(P, steckling[0]);
            Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));
        }

        // After both runs the cutting is still listed under action 6.
        Assert.Contains(steckling[0], Anbau.Seite(P, 1, 6));
    }

    [Fact]
    public void RaumwechselHoltDiePflanzenAusDemAnderenRaum()
    {
        var codes = Anbau.Pflanzen("1", 2);
        Anbau.Seite(P, 2, 3);
        // Picking the other room lists its plants in the reply.
        Assert.Contains(codes[1], P.Send("pick PickerAndererRaum 1"));
        Anbau.Wähle(P, "PAVX", codes);
        P.Send("tap ButtonHinzuCode");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Both plants now belong to room 2, and the diary entry of the move records room 2.
        Assert.All(codes, c => Assert.Equal("2", Anbau.Abfrage($"SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code = '{c}'")[0][0]));
        Assert.Equal("2", Anbau.Abfrage($"SELECT raum_id FROM tagebuch, tagebuch_has_cannabis WHERE datum = tagebuch_datum AND aktion = 'Raumwechsel' AND cannabis_code = '{codes[0]}'")[0][0]);
    }

    [Fact]
    public void ErnteBringtDiePflanzenInDenTrocknungsraumUndBuchtDenAbfall()
    {
        var codes = Anbau.Pflanzen("2", 2);
        // Harvest offers only the drying room as the target, marked with "*".
        Assert.Contains("PickerAndererRaum: [0] Bitte auswählen, [1] Trocknung *", Anbau.Seite(P, 2, 4));
        Anbau.Wähle(P, "PAVX", codes);
        P.Send("tap ButtonHinzuCode");
        // Finds the row of the first plant in MVXScan and types 5 into it, stored as weight 5.00.
        P.Send("type Entry1 " + Anbau.Zeile(P.Send("show"), "MVXScan", codes[0]) + " 5");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        foreach (var c in codes)
        {
            var z = Anbau.Abfrage($"SELECT erntedatum IS NOT NULL, vernichtet, raum_id FROM cannabis, cannabis_has_raum WHERE code = cannabis_code AND code = '{c}'")[0];
            // Harvested, not destroyed, and in room 3.
            Assert.Equal(["1", "0", "3"], z);
        }
        Assert.Equal("5.00", Anbau.Abfrage($"SELECT gewicht FROM warenausgang_has_artikel WHERE cannabis_code = '{codes[0]}'")[0][0]);
        // Harvest is booked in room 2 and the move in room 3.
        Assert.Equal(["Ernte|2", "Raumwechsel|3"], Anbau.Abfrage($"SELECT aktion, raum_id FROM tagebuch, tagebuch_has_cannabis WHERE datum = tagebuch_datum AND aktion IN ('Ernte', 'Raumwechsel') AND cannabis_code = '{codes[1]}' ORDER BY aktion").Select(z => string.Join("|", z)));
        Assert.Contains(codes[0], Anbau.Seite(P, 3, 2));
        P.Öffne("Startseite");
        // Opening menu tile 13 after the harvest must not show an exception.
        Assert.DoesNotContain("Exception", P.Send("tap ButtonMenü 13"));
    }

    [Fact]
    public void ErnteZweierStecklingeDerselbenSorteWandeltBeideUm()
    {
        var stecklinge = Anbau.Pflanzen("2", 2, steckling: true);
        Anbau.Seite(P, 2, 4);
        foreach (var c in stecklinge)
            Anbau.Scanne(P, c);
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Each of the two cuttings gets exactly one Umwandlung entry.
        Assert.All(stecklinge, c => Assert.Single(Anbau.Abfrage($"SELECT DISTINCT datum FROM tagebuch, tagebuch_has_cannabis WHERE datum = tagebuch_datum AND aktion = 'Umwandlung' AND cannabis_code = '{c}'")));
    }

    [Fact]
    public void TrocknungErgibtBlütenJePflanzeUndEinenTrimCodeMitEtiketten()
    {
        var codes = Anbau.Pflanzen("3", 2, geerntet: true);
        int gedruckt = AppDriver.PrintedFiles.Count;
        Anbau.Seite(P, 3, 2);
        Anbau.Wähle(P, "PAVX", codes);
        string bildschirm = P.Send("tap ButtonHinzuCode");
        // Row indexes are read from the screen because the list order is not fixed.
        int zeile0 = Anbau.Zeile(bildschirm, "MVXScan", codes[0]), zeile1 = Anbau.Zeile(bildschirm, "MVXScan", codes[1]);
        P.Send($"type Entry1 {zeile0} 10");
        P.Send($"type Entry1#2 {zeile0} 1");
        P.Send($"type Entry1 {zeile1} 20");
        P.Send("check CheckBoxBlüteZusammen");
        // Typed total 30 shared by two plants gives the expected trim weight of 15.00 each.
        P.Send("type EntryGesamt 30");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        var blüten = Anbau.Abfrage($"SELECT cannabis_code, bluete_code, erntegewicht FROM cannabis_has_bluete WHERE cannabis_code IN ('{codes[0]}', '{codes[1]}') ORDER BY cannabis_code");
        Assert.Equal(["10.00", "20.00"], blüten.Select(z => z[2]));
        var trim = Anbau.Abfrage($"SELECT trim_code, erntegewicht FROM cannabis_has_trim WHERE cannabis_code IN ('{codes[0]}', '{codes[1]}')");
        // Both plants share a single trim code.
        Assert.Single(trim.Select(z => z[0]).Distinct());
        Assert.All(trim, z => Assert.Equal("15.00", z[1]));
        // Dried plants leave every room but keep their row in cannabis with vernichtet 0.
        Assert.Empty(Anbau.Abfrage($"SELECT cannabis_code FROM cannabis_has_raum WHERE cannabis_code IN ('{codes[0]}', '{codes[1]}')"));
        Assert.Equal(["0", codes[0]], Anbau.Abfrage($"SELECT vernichtet, code FROM cannabis WHERE code = '{codes[0]}'")[0]);

        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
        // Labels list the bloom codes in plant order, then the trim code.
        Assert.Equal(blüten.Select(z => z[1]).Append(trim[0][0]), Etikett.Codes(AppDriver.PrintedFiles[^1]).Select(e => e.Text));
    }

    [Fact]
    public void StecklingeErzeugenErhöhtDenStecklingsbestand()
    {
        var codes = Anbau.Pflanzen("1", 1);
        string bestand = Anbau.Abfrage("SELECT bestand_steckling FROM artikel WHERE id = 1")[0][0];
        Anbau.Seite(P, 1, 5);
        Anbau.Wähle(P, "PAVX", codes);
        P.Send("tap ButtonHinzuCode");
        P.Send("type Entry1 0 3");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Three cuttings made from one plant add 3 to the cutting stock and are recorded in the
        // diary.
        Assert.Equal(int.Parse(bestand) + 3, int.Parse(Anbau.Abfrage("SELECT bestand_steckling FROM artikel WHERE id = 1")[0][0]));
        Assert.Equal("3", Anbau.Abfrage($"SELECT anzahl FROM tagebuch, tagebuch_has_cannabis WHERE datum = tagebuch_datum AND aktion = 'StecklingErzeugen' AND cannabis_code = '{codes[0]}'")[0][0]);
    }

    [Fact]
    public void VernichtenPerScannerBuchtDenWarenausgang()
    {
        var codes = Anbau.Pflanzen("1", 1);
        Anbau.Seite(P, 1, 6);
        Anbau.Scanne(P, codes[0]);
        P.Send("tap ButtonTab#1");
        P.Send("type Entry1 0 2");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Destroying sets vernichtet to 2 and books 2.00 as goods issue marked as destruction.
        Assert.Equal("2", Anbau.Abfrage($"SELECT vernichtet FROM cannabis WHERE code = '{codes[0]}'")[0][0]);
        Assert.Equal("2.00|1", string.Join("|", Anbau.Abfrage($"SELECT gewicht, vernichtung FROM warenausgang_has_artikel, warenausgang WHERE warenausgang_datum = datum AND cannabis_code = '{codes[0]}'")[0]));
    }

    [Fact]
    public void KontrolleMeldetLeereListeZuKleineSummeUndÜberschrittenenBestand()
    {
        Anbau.Seite(P, 1, 1);
        // Checks in order: empty list, sum below 1, a value over stock (9999), then adding the
        // same strain again.
        Assert.Contains("Alert: Hinweis | Die Liste darf nicht leer. Bitte Sorte: auswählen und hinzufügen.", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("pick PickerArtikel 1");
        P.Send("tap ButtonHinzuArtikel");
        Assert.Contains("Alert: Hinweis | Die Summe der Menge darf nicht kleiner sein als 1 sein", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("type Entry1#3 0 9999");
        Assert.Contains("Alert: Hinweis | Mindestens ein Wert in der Liste übersteigt den Bestand", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Diese Sorte wurde schon hinzugefügt", P.Send("tap ButtonHinzuArtikel"));
        P.Send("answer Okay");
    }

    [Fact]
    public void PflegeOhneMaterialUndOhneTextVerlangtEinesVonBeiden()
    {
        // The page as after a start, with its editor never used.
        P.NeustartMitAnmeldung();
        // Waits for the start page title before opening the action page.
        P.WaitFor("NDV.labelTitel: Startseite");
        Anbau.Seite(P, 1, 2);
        string bildschirm = P.Send("tap ButtonAktion");
        Assert.Contains("Alert: Hinweis | Bitte Material: auswählen und hinzufügen.", bildschirm);
        Assert.Contains("Oder einen freien Text eintragen.", bildschirm);
        P.Send("answer Okay");
    }

    [Fact]
    public void KontrolleMeldetDoppeltenCodeWertgrenzenUndFehlendenRaum()
    {
        var codes = Anbau.Pflanzen("2", 1);
        Anbau.Seite(P, 2, 4);
        Anbau.Wähle(P, "PAVX", codes);
        P.Send("tap ButtonHinzuCode");
        P.Send("tap ButtonTab#0");
        // The already listed plant is refused with a toast.
        Assert.Contains("Toast: Mind. 1 Code ist schon in der Liste", P.Send("tap ButtonHinzuCode"));
        P.Send("type Entry1 0 -1");
        // −1 with no drying room selected reports the missing room first, then the value range
        // once a room is picked.
        P.Send("pick PickerAndererRaum 0");
        Assert.Contains("Alert: Hinweis | Es wurde kein Raum für die Trocknung ausgewählt", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("pick PickerAndererRaum 1");
        Assert.Contains("Alert: Hinweis | Mindestens ein Wert ist zu klein oder zu groß", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        // Removing the only row leaves the list empty, which the action then reports.
        Assert.Contains("MVXScan: 0 items", P.Send("tap ButtonEntfernen 0"));
        Assert.Contains("Alert: Hinweis | Es wurde keine Codes gescannt", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
    }
}

/// <summary>
/// Test data through the program's own Datenbank calls, and the steps the grow tests share.
/// </summary>
static class Anbau
{
    /// <summary>
    /// Read from the running shell on each access.
    /// </summary>
    static Datenbank DB => AppShell.Instance.DB;

    public static List<List<string>> Abfrage(string sql) => DB.DBC.AbfrageListe(sql);

    /// <summary>Seeds and cuttings of strain 1 and a care material with stock (2 l at 10 € per l, used in ml).</summary>
    public static void Bestand()
    {
        // Adds 20 of each seed kind, then 20 cuttings.
        Assert.True(DB.BestandsänderungSamen("1", 20, 20, 20));
        Assert.True(DB.BestandsänderungSteckling("1", 20));
        Assert.True(DB.HinzuMaterial("1", "Dünger", "", "1", true, 2, "2", 10, "2", 0, true, out _));
        Aktualisieren();
    }

    /// <summary>What the "Aktualisieren" tile does: the program re-reads its lists.</summary>
    public static void Aktualisieren() => AppDriver.OnMainThread(() => AppShell.Instance.AktualisierenAlles(false, false));

    /// <summary>
    /// New plants of strain 1 in a room, with their diary entry as Anbau writes it. Codes carry the second they are made in, so no other code
    /// of the same kind is made in that second.
    /// </summary>
    public static string[] Pflanzen(string raum, int anzahl, bool steckling = false, bool geerntet = false)
    {
        // Waiting before and after keeps these codes out of any second used by another call.
        NächsteSekunde();
        // With steckling all anzahl go in the last count slot, otherwise in the first of the four.
        var codes = steckling ? DB.HinzuCannabis("1", anzahl, 0, 0, 0, anzahl) : DB.HinzuCannabis("1", anzahl, anzahl, 0, 0, 0);
        foreach (var c in codes)
        {
            Assert.True(DB.HinzuRaumCannabis(c, raum));
            if (geerntet)
                Assert.True(DB.ErnteCannabis(c));
        }
        Assert.True(DB.HinzuTagebuch("Anbau", raum, codes, null, "", null, true));
        NächsteSekunde();
        Aktualisieren();
        return codes.ToArray();
    }

    /// <summary>
    /// At 250 ms past the second this sleeps 760 ms, landing 10 ms into the next second.
    /// </summary>
    public static void NächsteSekunde() => Thread.Sleep(1010 - DateTime.Now.Millisecond);

    /// <summary>Anbau Pflanzen from the menu, a room and an action (picker positions).</summary>
    public static string Seite(Programm p, int raum, int aktion)
    {
        p.Öffne("Anbau Pflanzen");
        p.Send("pick PickerRaum " + raum);
        return p.Send("pick PickerAktion " + aktion);
    }

    public static void Wähle(Programm p, string liste, IEnumerable<string> codes)
    {
        foreach (var c in codes)
            p.Send($"select {liste} {Zeile(p.Send("show"), liste, c)}");
    }

    public static int Zeile(string bildschirm, string liste, string code) =>
        int.Parse(Regex.Match(bildschirm, $@"{liste} \[(\d+)\]: Code: \|[^\n]*{Regex.Escape(code)}").Groups[1].Value);

    public static void Scanne(Programm p, string code)
    {
        p.Send("tap ButtonScannen");
        // The scan reply must confirm the code was added.
        Assert.Contains($"Code {code} hinzugefügt", p.Send("scan " + code));
        p.Send("tap ButtonOK");
    }
}
