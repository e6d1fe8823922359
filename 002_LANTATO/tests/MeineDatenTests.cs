/*
 * Tests the "Meine Daten" page on the shared first-start program, with a separate Datenbank acting
 * as person 1 to prepare and read back rows. ÖffneMitAltemPasswort sets the login back to anna
 * with the MD5 of "geheim", so each test starts from the same password. The tests cover own data,
 * theme, login and background surviving a restart; the day and month limits with purchases
 * filtered by date; and the refusal of a mismatched repeat or a taken login name.
 */
using System.Reflection;
using UIKit;

namespace LANTATO.Tests;

public class MeineDatenTests : IClassFixture<Programm>
{
    readonly Programm P;
    readonly Datenbank DB = new() { PersonID = "1" };

    public MeineDatenTests(Programm p)
    {
        P = p;
        P.Bereit();
    }

    /// <summary>Anmeldung anna/geheim again in the database, then the program's own refresh and the page's reload.</summary>
    string ÖffneMitAltemPasswort()
    {
        Assert.True(DB.ÄndernPerson("1", true, "anna", AppShell.Instance.CreateMD5("geheim")));
        P.Öffne("Startseite");
        P.Send("tap ButtonMenü 13");
        P.Öffne("Meine Daten");
        return P.Send("tap ButtonAbbrechen");
    }

    [Fact]
    public void EigeneDatenAnmeldungThemaUndHintergrundbildBleibenNachNeustart()
    {
        string bild = Path.Combine(P.Daten, "hintergrund.png");
        // The eight bytes are the PNG file signature. No image content follows, and the test only
        // follows the file's path.
        File.WriteAllBytes(bild, [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        ÖffneMitAltemPasswort();
        P.Send("type EntryStraße Gartenweg 2");
        P.Send("type EntryOrt Köln");
        Assert.Contains("SwitchThema: on", P.Send("check SwitchThema"));
        // Typing the right old password fills the login field with the current name.
        Assert.Contains("AV.EntryAnmeldung: \"anna\"\n", P.Send("type AV.EntryPasswortAlt geheim"));
        P.Send("type AV.EntryAnmeldung anna2");
        P.Send("type AV.EntryPasswort1 neu");
        P.Send("type AV.EntryPasswort2 neu");
        Assert.Contains("FilePicker: Datei auswählen (.jpg .jpeg .png)", P.Send("tap ButtonHintergrundbild"));
        Assert.Contains("Toast: Hintergrundbild wurde festgelegt.", P.Send("answer " + bild));
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        P.Send("type EntryTelefon 0301234");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));

        Assert.Equal(["anna2", AppShell.Instance.CreateMD5("neu"), "Gartenweg 2", "Köln", "0301234", "Dark"],
            DB.DBC.AbfrageListe("SELECT anmeldung, passwort, strasse, ort, telefon, thema FROM person WHERE id = 1")[0]);
        // The background path is kept outside the database, as a "Hintergrund:" line in
        // CSC/Parameter.txt under the data folder.
        Assert.Contains("Hintergrund:" + bild, File.ReadAllLines(Path.Combine(P.Daten, "CSC", "Parameter.txt")));

        P.NeustartMitAnmeldung("anna2", "neu");
        P.WaitFor("NDV.labelTitel: Startseite");
        // The background view is a private field of the drawer view, so reflection reaches it, and
        // its image source is read on the main thread.
        var hv = (HintergrundView)typeof(NavDrawerView).GetField("HV", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainPage.Instance.NDV);
        Assert.Equal(bild, AppDriver.OnMainThread(() => (hv.Bild as FileImageSource)?.File));
        Assert.Contains("SwitchThema: on", P.Öffne("Meine Daten"));
    }

    [Fact]
    public void TagesUndMonatsgrenzenUndEigeneEinkäufeImZeitraum()
    {
        string code = DB.HinzuBlüte("1", [5])[0];
        Assert.True(DB.ÄndernBlüte(code, 18, 1));
        Assert.True(DB.Verkauf([new AktionDetails { ArtikelID = "1", Code = code, Menge1 = 2 }], "1"));

        P.Öffne("Meine Daten");
        string bildschirm = P.Send("tap ButtonAbbrechen");
        // The 2 g sale counts against the day total and the month total alike.
        Assert.Contains("KDV.LabelTag: 2 von 25g Tag", bildschirm);
        Assert.Contains("KDV.LabelMonat: 2 von 50g Monat", bildschirm);
        Assert.Contains("KDV.LabelSamen1: 0 von 7 Stk. Samen", bildschirm);
        bildschirm = P.Send("tap ButtonTab 1");
        Assert.Contains("SVX: 1 items", bildschirm);
        Assert.Contains("| Anna Admin | <b><u>Blüten:</u></b><br/>2.00g von Sorte Eins (Züchter Eins) (" + code + ")", bildschirm);
        // An end date of yesterday hides today's purchase and today shows it again, so the end day
        // itself is included.
        Assert.Contains("SVX: 0 items", P.Send("date DatePickerEnde " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd")));
        Assert.Contains("SVX: 1 items", P.Send("date DatePickerEnde " + DateTime.Today.ToString("yyyy-MM-dd")));
        P.Send("tap ButtonTab 0");
    }

    [Fact]
    public void AnmeldungNurMitAltemPasswortWiederholtUndEindeutig()
    {
        Assert.True(DB.HinzuPerson("2", "Bert", "Belegt", "", "", "", "", "", new DateTime(1985, 5, 5), out int bertID));
        Assert.True(DB.ÄndernPerson(bertID.ToString(), true, "bert", AppShell.Instance.CreateMD5("pw")));
        ÖffneMitAltemPasswort();
        // While the old password is wrong, the new-password fields stay disabled.
        Assert.Contains("AV.EntryPasswort1: \"\" [disabled]", P.Send("type AV.EntryPasswortAlt falsch"));
        P.Send("type AV.EntryPasswortAlt geheim");
        P.Send("type AV.EntryAnmeldung bert");
        P.Send("type AV.EntryPasswort1 neu");
        P.Send("type AV.EntryPasswort2 anders");
        // Both faults come in one alert. Line breaks are turned into spaces so the two sentences
        // match as one string.
        Assert.Contains("Alert: Hinweis | Passwort wurde nicht richtig wiederholt. Dieser Anmeldename existiert schon.", P.Send("tap ButtonSpeichern").Replace("\n ", " ").Replace(Environment.NewLine, " "));
        P.Send("answer Okay");
        P.Send("tap ButtonAbbrechen");

        // The login is still anna with the old hash, so nothing was stored.
        Assert.Equal(["anna", AppShell.Instance.CreateMD5("geheim")], DB.DBC.AbfrageListe("SELECT anmeldung, passwort FROM person WHERE id = 1")[0]);
    }
}
