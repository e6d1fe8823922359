/*
 * Tests the login page. The constructor first brings the shared program back to that page,
 * whatever state the previous test left it in: it passes the licence page through Angemeldet, or
 * logs out through tile 12 on the start page. Parameter reads the saved settings file fresh each
 * time, so tests can see what logging in stores or forgets. Tests that restart the program use
 * HinterLizenz to get past the licence page again.
 */
using UIKit;
using static LANTATO.AppShell;

namespace LANTATO.Tests;

/// <summary>
/// Login, logout, "Angemeldet bleiben" and "Lizenz wechseln". Each test begins on the login page of
/// the club that the first run (staff member anna/geheim) created.
/// </summary>
public class AnmeldungTests : IClassFixture<Programm>
{
    readonly Programm P;

    string Parameter => File.ReadAllText(Path.Combine(P.Daten, "CSC", "Parameter.txt"));

    public AnmeldungTests(Programm p)
    {
        P = p;
        // A screen with the licence key entry means the program still needs its licence and its
        // first login.
        string bildschirm = P.Send("show");
        if (bildschirm.Contains("Entry EntryLizenzschlüssel"))
            bildschirm = P.Angemeldet();
        // The title label only appears once someone is logged in.
        if (bildschirm.Contains("NDV.labelTitel"))
        {
            // The menu's timer (500 ms) sets up the user's rights after the login; logging out
            // before it has run leaves it with no user.
            Thread.Sleep(600);
            // Tile 12, the logout, is on the start page, so menu entry 0 is opened first from any
            // other page.
            if (!bildschirm.Contains("NDV.labelTitel: Startseite"))
            {
                P.Send("tap NDV.ButtonHamburger");
                P.Send("select CollectionViewMenü 0");
            }
            P.Send("tap ButtonMenü 12");
        }
        // Every test can assume the user entry is on screen.
        P.WaitFor("Entry EntryBenutzer");
    }

    /// <summary>
    /// All users share the password geheim. The method returns the screen shown right after
    /// tapping.
    /// </summary>
    string Anmelden(string benutzer, bool bleiben = false)
    {
        P.Send("type EntryBenutzer " + benutzer);
        P.Send("type EntryPasswort geheim");
        if (bleiben)
            P.Send("check CheckBoxBleiben");
        return P.Send("tap Anmelden");
    }

    [Fact]
    public void AnmeldungZeigtDenVereinUndÖffnetDasProgrammMitMenü()
    {
        Assert.Contains("Label LabelVerein: Grüner Daumen e.V.", P.Send("show"));

        Assert.Contains("NDV.labelTitel: Startseite", Anmelden("anna"));
        string menü = P.Send("tap NDV.ButtonHamburger");
        // Anna's full rights give 26 menu entries, and entry 21 is "Meine Daten".
        Assert.Contains("CollectionView NDV.CollectionViewMenü: 26 items", menü);
        Assert.Contains("CollectionView NDV.CollectionViewMenü [17]: Verwaltung Personen", menü);
        Assert.Contains("Label NDV.labelTitel: Meine Daten", P.Send("select CollectionViewMenü 21"));
        Assert.Contains("Entry NDV.AktuelleView.EntryVorname: \"Anna\"", P.Send("show"));
    }

    [Fact]
    public void FalschesPasswortUndGesperrterBenutzerWerdenAbgewiesen()
    {
        // Creates the user "gesperrt", whom the login below rejects as locked.
        Menü.NeuerBenutzer("gesperrt", false, false, BerechtigungArt.Übersicht);

        P.Send("type EntryBenutzer anna");
        P.Send("type EntryPasswort falsch");
        Assert.Contains("Alert: Hinweis | Anmeldedaten sind falsch", P.Send("tap Anmelden"));
        P.Send("answer Okay");

        Assert.Contains("Alert: Hinweis | Dieser Benutzer ist gesperrt", Anmelden("gesperrt"));
        // Dismissing the alert leaves the login page open.
        Assert.Contains("Entry EntryBenutzer", P.Send("answer Okay"));
    }

    [Fact]
    public void AbmeldenVergisstDenBenutzerUndDerNächsteSiehtSeinMenü()
    {
        Anmelden("anna", bleiben: true);
        // "Angemeldet bleiben" stores the user name in the settings file.
        Assert.Contains("Benutzername:anna", Parameter);
        Menü.NeuerBenutzer("bob", true, false, BerechtigungArt.Übersicht, BerechtigungArt.Bestand);
        // Changes the club's data, including the logo value, directly in the database. The call
        // must return true.
        Assert.True(new Datenbank().ÄndernClub("Grüner Daumen e.V.", "", "", "", "", "", "", new DateTime(2020, 1, 1), "89504E470D0A1A0A"));
        // "Aktualisieren": the program learns of the new user and the logo.
        P.Send("tap ButtonMenü 13");

        // Tile 12 logs out, and the login page then shows the club's logo.
        P.Send("tap ButtonMenü 12");
        Assert.Contains("Label LabelVerein: Grüner Daumen e.V.", P.WaitFor("Entry EntryBenutzer"));
        Assert.NotNull(AppDriver.OnMainThread(() => LoginPage.Instance.FindByName<Image>("ImageLogo").Source));
        // Logging out empties the stored user name.
        Assert.Contains("Benutzername:" + Environment.NewLine, Parameter);

        Anmelden("bob");
        // Bob's tiles for areas he has no rights to are disabled, and his drawer has 11 entries
        // instead of 26.
        string start = P.WaitFor("Label LabelMenü#1: Übersicht\nButton ButtonMenü#1: \n");
        Assert.Contains("Label LabelMenü#0: Anbau\nButton ButtonMenü#0:  [disabled]", start);
        Assert.Contains("Label LabelMenü#3: Lager\nButton ButtonMenü#3: \n", start);
        Assert.Contains("Label LabelMenü#4: Verwaltung Cannabis\nButton ButtonMenü#4:  [disabled]", start);
        string menü = P.Send("tap NDV.ButtonHamburger");
        Assert.Contains("CollectionView NDV.CollectionViewMenü: 11 items", menü);
        Assert.Contains("CollectionView NDV.CollectionViewMenü [1]: Übersicht Räume", menü);
        Assert.DoesNotContain("Anbau Pflanzen", menü);
        // Closes the drawer again.
        P.Send("tap NDV.ButtonHamburger");
    }

    [Fact]
    public void AngemeldetBleibenMeldetBeimNächstenStartSelbstAn()
    {
        Anmelden("anna", bleiben: true);
        // With "Angemeldet bleiben", the password is stored as Menü.Md5Geheim.
        Assert.Contains("Benutzername:anna" + Environment.NewLine + "Passwort:" + Menü.Md5Geheim, Parameter);

        P.Neustart();
        P.HinterLizenz();
        Assert.Contains("Label LabelMenü#0: Anbau", P.WaitFor("NDV.labelTitel: Startseite"));
    }

    [Fact]
    public void FalscheGespeicherteAnmeldedatenFührenZurAnmeldung()
    {
        // Dropping the first character and appending "0" keeps the stored password's length but
        // changes its value, so the automatic login must fail.
        File.WriteAllText(Path.Combine(P.Daten, "CSC", "Parameter.txt"), "Lizenz:\nBenutzername:anna\nPasswort:" + Menü.Md5Geheim[1..] + "0\nHintergrund:\n");

        P.Neustart();
        Assert.Contains("Alert: Hinweis | gespeicherte Anmeldedaten sind falsch", P.HinterLizenz());
        Assert.Contains("Entry EntryBenutzer", P.Send("answer Okay"));
    }

    [Fact]
    public void LizenzWechselnFragtUndVergisstDenSchlüssel()
    {
        // A stored licence key is needed, so the test can see whether it is kept or removed.
        File.WriteAllText(Path.Combine(P.Daten, "CSC", "Parameter.txt"), "Lizenz:ABCD-1234\nBenutzername:\nPasswort:\nHintergrund:\n");

        Assert.Contains("Alert: Frage | Lizenz wirklich entfernen?", P.Send("tap \"Lizenz wechseln\""));
        // "Nein" keeps both the login page and the key.
        Assert.Contains("Entry EntryBenutzer", P.Send("answer Nein"));
        Assert.Contains("Lizenz:ABCD-1234", Parameter);

        P.Send("tap \"Lizenz wechseln\"");
        // "Ja" removes the key and returns to the licence page, and HinterLizenz then reaches the
        // login again.
        Assert.Contains("Entry EntryLizenzschlüssel", P.Send("answer Ja"));
        Assert.DoesNotContain("ABCD-1234", Parameter);

        Assert.Contains("Entry EntryBenutzer", P.HinterLizenz());
    }
}
