using System.Text.RegularExpressions;

namespace LANTATO.Tests;

/// <summary>
/// The drawer menu and the login, as a user works them: entries by their shown name.
/// </summary>
static class Menü
{
    public const string Md5Geheim = "E8636EA013E682FAF61F56CE1CB1AB5C";

    /// <summary>A staff member who logs in with "geheim", in a group of their own with these rights (R, and W if schreiben).</summary>
    public static void NeuerBenutzer(string anmeldung, bool aktiv, bool schreiben, params AppShell.BerechtigungArt[] rechte)
    {
        var db = new Datenbank();
        Assert.True(db.HinzuPerson("2", anmeldung, "Test", "", "", "", "", "", new DateTime(1985, 5, 5), out int person));
        Assert.True(db.ÄndernPerson(person.ToString(), aktiv, anmeldung, Md5Geheim));
        Assert.True(db.HinzuGruppe("Gruppe " + anmeldung, out int gruppe));
        Assert.True(db.HinzuGruppeBerechtigung(gruppe.ToString(), new(rechte.Select(r => new BerechtigungsAnzeige { Art = r, ErlaubtR = true, ErlaubtW = schreiben }))));
        Assert.True(db.HinzuGruppePerson(person.ToString(), [gruppe.ToString()]));
    }

    /// <summary>The first run on the class's program, once; later tests go on where it stands.</summary>
    public static void Bereit(this Programm p)
    {
        if (p.Send("show").Contains("EntryLizenzschlüssel"))
            p.Angemeldet();
    }

    public static string Öffne(this Programm p, string eintrag) => p.Wähle(p.Send("tap NDV.ButtonHamburger"), eintrag);

    /// <summary>Chooses an entry of the open drawer menu shown on the screen.</summary>
    public static string Wähle(this Programm p, string menü, string eintrag)
    {
        var m = Regex.Match(menü, @"CollectionViewMenü \[(\d+)\]: " + Regex.Escape(eintrag) + @"( \*)?\n");
        Assert.True(m.Success, menü);
        return p.Send("select NDV.CollectionViewMenü " + m.Groups[1].Value);
    }

    public static IEnumerable<string> Einträge(string menü) =>
        Regex.Matches(menü, @"CollectionViewMenü \[\d+\]: (.*?)( \*)?\n").Select(m => m.Groups[1].Value);

    /// <summary>Abmelden on the start page, then the login page with these data.</summary>
    public static string Anmelden(this Programm p, string benutzer, string passwort)
    {
        p.Öffne("Startseite");
        p.Send("tap ButtonMenü 12");
        p.Send("type EntryBenutzer " + benutzer);
        p.Send("type EntryPasswort " + passwort);
        return p.Send("tap Anmelden");
    }
}
