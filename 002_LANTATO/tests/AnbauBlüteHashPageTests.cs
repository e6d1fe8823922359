/*
 * Tests the processing page's three actions: making hash from flower and trim, storing THC and
 * CBD, and destroying stock. Each test first creates fresh stock with Vorrat. It then opens the
 * page with an action through Seite and types a value for each code's row. Finally it reads the
 * database rows back, and for hash it also reads the printed label. The static field bereit means
 * the fixture's login runs once, not once per test.
 */
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// Verarbeitung (AnbauBlüteHashPage): flower, trim and hash codes from the stock list. Each test
/// makes its own codes (Datenbank), so the tests do not depend on each other's order.
/// </summary>
public class AnbauBlüteHashPageTests : IClassFixture<Programm>
{
    readonly Programm P;
    /// <summary>
    /// Static, so it outlives the per-test instances that xUnit creates. It holds the fixture that
    /// has already been logged in.
    /// </summary>
    static Programm bereit;

    public AnbauBlüteHashPageTests(Programm p)
    {
        P = p;
        // This is a reference comparison. A second test on the same fixture skips P.Angemeldet,
        // which would otherwise run again on an already prepared program.
        if (bereit != p)
        {
            P.Angemeldet();
            bereit = p;
        }
    }

    /// <summary>A flower and a trim code of 30 g and a hash code of 2 g, in the program's lists.</summary>
    static (string Blüte, string Trim, string Hasch) Vorrat()
    {
        var db = AppShell.Instance.DB;
        // The inserts sit between NächsteSekunde calls, and Anbau.Aktualisieren follows them, so
        // the page lists already hold the new codes when a test opens them.
        Anbau.NächsteSekunde();
        // HinzuBlüte and HinzuTrim take a list of weights and return one code per weight, so [0]
        // is the only code. HinzuHasch with no sources returns a single code.
        var codes = (db.HinzuBlüte("1", [30])[0], db.HinzuTrim("1", [30])[0], db.HinzuHasch("Vorrat", 2, []));
        Anbau.NächsteSekunde();
        Anbau.Aktualisieren();
        return codes;
    }

    /// <summary>
    /// The action index picks the mode: 1 is hash production, 2 is THC/CBD and 3 is destruction, as
    /// the tests use them. The method returns the screen after the codes are added, so callers can
    /// find each code's row.
    /// </summary>
    string Seite(int aktion, params string[] codes)
    {
        P.Öffne("Verarbeitung");
        P.Send("pick PickerAktion " + aktion);
        P.Send("tap ButtonTab#0");
        Anbau.Wähle(P, "BVX", codes);
        return P.Send("tap ButtonHinzuCode");
    }

    [Fact]
    public void HaschHerstellungVerbrauchtBlütenUndTrimUndDrucktDasEtikett()
    {
        var (b, t, _) = Vorrat();
        int gedruckt = AppDriver.PrintedFiles.Count;
        string bildschirm = Seite(1, b, t);
        // "type Entry1" takes a row index and then a value. The row comes from the code's position
        // in the MVX list, not from the order of the codes.
        P.Send($"type Entry1 {Anbau.Zeile(bildschirm, "MVX", b)} 5");
        P.Send($"type Entry1 {Anbau.Zeile(bildschirm, "MVX", t)} 10");
        P.Send("type EntryName Mein Hasch");
        P.Send("type EntryGesamt 3");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // Expected numbers: flower 30 − 5 = 25, trim 30 − 10 = 20, and the new hash has 3 produced
        // and 3 remaining.
        var hasch = Anbau.Abfrage("SELECT code, produktionsgewicht, restgewicht FROM hasch WHERE titel = 'Mein Hasch'")[0];
        Assert.Equal(["3.00", "3.00"], hasch.Skip(1));
        Assert.Equal("5.00", Anbau.Abfrage($"SELECT gewicht FROM hasch_has_bluete WHERE hasch_code = '{hasch[0]}' AND bluete_code = '{b}'")[0][0]);
        Assert.Equal("10.00", Anbau.Abfrage($"SELECT gewicht FROM hasch_has_trim WHERE hasch_code = '{hasch[0]}' AND trim_code = '{t}'")[0][0]);
        Assert.Equal("25.00", Anbau.Abfrage($"SELECT restgewicht FROM bluete WHERE code = '{b}'")[0][0]);
        Assert.Equal("20.00", Anbau.Abfrage($"SELECT restgewicht FROM trim WHERE code = '{t}'")[0][0]);
        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
        // Exactly one new file was printed, and its label holds one QR code for the new hash code.
        Assert.Equal([("QR_CODE", hasch[0], 3)], Etikett.Codes(AppDriver.PrintedFiles[^1]));
    }

    [Fact]
    public void HaschHerstellungPrüftCodesBestandMengeUndName()
    {
        var (b, _, _) = Vorrat();
        P.Öffne("Verarbeitung");
        P.Send("pick PickerAktion 1");
        // The checks are met one at a time: no codes, then a weight still unset (out of range),
        // then 31 g against 30 g of stock, then the missing amount and name together.
        Assert.Contains("Alert: Hinweis | Es wurde keine Codes gescannt", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("tap ButtonTab#0");
        Anbau.Wähle(P, "BVX", [b]);
        P.Send("tap ButtonHinzuCode");
        Assert.Contains("Alert: Hinweis | Mindestens ein Wert ist zu klein oder zu groß", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("type Entry1 0 31");
        Assert.Contains("Alert: Hinweis | Mindestens ein Wert in der Liste übersteigt den Bestand", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        P.Send("type Entry1 0 30");
        Assert.Contains("Alert: Hinweis | Produzierte Menge wurde nicht eingetragen Der Name für das Hasch fehlt", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        // A zero amount with a name given must report only the missing amount.
        P.Send("type EntryGesamt 0");
        P.Send("type EntryName Ohne Menge");
        string meldung = P.Send("tap ButtonAktion");
        Assert.Contains("Alert: Hinweis | Produzierte Menge wurde nicht eingetragen", meldung);
        Assert.DoesNotContain("Der Name", meldung);
        P.Send("answer Okay");
        // None of the rejected attempts saved a hash.
        Assert.Empty(Anbau.Abfrage("SELECT code FROM hasch WHERE titel = 'Ohne Menge'"));
    }

    [Fact]
    public void ThcUndCbdWerdenZwischen0Und100Gespeichert()
    {
        var (b, _, h) = Vorrat();
        string bildschirm = Seite(2, b, h);
        int zb = Anbau.Zeile(bildschirm, "MVX", b), zh = Anbau.Zeile(bildschirm, "MVX", h);
        // 101 is above the allowed range of 0 to 100.
        P.Send($"type Entry1 {zb} 101");
        Assert.Contains("Alert: Hinweis | Mindestens ein Wert ist zu klein oder zu groß Wert 1 darf nicht kleiner sein als 0 und nicht größer als 100 sein", P.Send("tap ButtonAktion"));
        P.Send("answer Okay");
        // Decimal commas are accepted, and 18,5 is stored as 18.50. Entry1#1 is the row's second
        // value (CBD).
        P.Send($"type Entry1 {zb} 18,5");
        P.Send($"type Entry1#1 {zb} 0,5");
        P.Send($"type Entry1 {zh} 30");
        P.Send($"type Entry1#1 {zh} 1");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        Assert.Equal(["18.50", "0.50"], Anbau.Abfrage($"SELECT thc, cbd FROM bluete WHERE code = '{b}'")[0]);
        Assert.Equal(["30.00", "1.00"], Anbau.Abfrage($"SELECT thc, cbd FROM hasch WHERE code = '{h}'")[0]);
    }

    [Fact]
    public void VernichtenMindertDenRestbestand()
    {
        var (_, t, _) = Vorrat();
        Seite(3, t);
        P.Send("type Entry1 0 4");
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAktion"));

        // 30 g − 4 g destroyed = 26 g.
        Assert.Equal("26.00", Anbau.Abfrage($"SELECT restgewicht FROM trim WHERE code = '{t}'")[0][0]);
        // The goods-out row is joined by date, and vernichtung is 1 for a destruction.
        Assert.Equal("4.00|1", string.Join("|", Anbau.Abfrage($"SELECT gewicht, vernichtung FROM warenausgang_has_artikel, warenausgang WHERE warenausgang_datum = datum AND trim_code = '{t}'")[0]));
    }
}
