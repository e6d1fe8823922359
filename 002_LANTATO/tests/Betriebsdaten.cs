using System.Collections.ObjectModel;
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// The program after the first run, with the club's work of today (Betriebsdaten) in the database
/// and the lists loaded again through the start page's "Aktualisieren".
/// </summary>
public class ProgrammMitBetriebsdaten : Programm
{
    public readonly Betriebsdaten D;

    public ProgrammMitBetriebsdaten()
    {
        Angemeldet();
        D = Betriebsdaten.Anlegen(AppShell.Instance.DB);
        Kachel("Aktualisieren");
    }

    /// <summary>
    /// Taps a tile of the start page by its caption.
    /// </summary>
    public string Kachel(string name)
    {
        string zeile = Send("show").Split('\n').First(z => z.StartsWith("Label LabelMenü#") && z.EndsWith(": " + name));
        return Send("tap ButtonMenü#" + zeile.Split('#', ':')[1]);
    }

    /// <summary>
    /// Opens a page through the drawer menu by its entry's name.
    /// </summary>
    public string Öffne(string eintrag)
    {
        string menü = Send("tap NDV.ButtonHamburger");
        string zeile = menü.Split('\n').First(z => z.StartsWith("CollectionView NDV.CollectionViewMenü [") && z.EndsWith("]: " + eintrag));
        return Send("select NDV.CollectionViewMenü " + zeile.Split('[', ']')[1]);
    }

    /// <summary>
    /// Waits until the screen fulfils bedingung (lists that load on a thread of their own).
    /// </summary>
    public string Warte(Func<string, bool> bedingung)
    {
        for (int i = 0; i < 300; i++)
        {
            string bildschirm = AppDriver.Screen();
            if (bedingung(bildschirm))
                return bildschirm;
            Thread.Sleep(100);
        }
        throw new TimeoutException("Bildschirm:\n" + AppDriver.Screen());
    }

    /// <summary>
    /// Index of the list item that shows text (the first), or -1.
    /// </summary>
    public static int Eintrag(string bildschirm, string liste, string text) =>
        bildschirm.Split('\n').Where(z => z.StartsWith(("CollectionView " + liste).Trim() + " [")).ToList().FindIndex(z => z.Contains(text));

    /// <summary>
    /// Logs out and in again as another user through the login page.
    /// </summary>
    public string Anmelden(string benutzer, string passwort)
    {
        Öffne("Startseite");
        Kachel("Abmelden");
        Send("type EntryBenutzer " + benutzer);
        Send("type EntryPasswort " + passwort);
        Send("tap Anmelden");
        WaitFor("NDV.labelTitel: Startseite");
        // The user's rights are set on the main page's next timer tick (500 ms).
        Thread.Sleep(1500);
        return Send("show");
    }
}

/// <summary>
/// A club's work of today, written through the program's own Datenbank calls in the order its pages
/// make them, by the logged-in staff member: goods in, planting (Sorte Eins from seeds, Sorte Zwei
/// from a cutting), care, room change, harvest, drying, THC, hash, hand-out to a member and a
/// destruction. Each action gets its own second, as the diary is keyed by second and person.
/// </summary>
public class Betriebsdaten
{
    public string SorteZwei, Bernd, Dünger, Lampe;
    /// <summary>Sorte Eins: [0] stays in "Vegetativ", [1] destroyed, [2] and [3] harvested and dried.</summary>
    public List<string> Pflanzen;
    /// <summary>Sorte Zwei, from a cutting, in "Vegetativ".</summary>
    public string Steckling;
    public List<string> Blüten, Trims;
    public string Hasch;

    public static Betriebsdaten Anlegen(Datenbank DB)
    {
        var d = new Betriebsdaten();
        DB.HinzuArtikel("1", "Sorte Zwei", true, null, out int sorte);
        d.SorteZwei = sorte.ToString();
        DB.HinzuPerson("1", "Bernd", "Berger", "Hanfweg 2", "12345", "Grünstadt", "", "", new DateTime(1980, 5, 6), out int bernd);
        d.Bernd = bernd.ToString();
        DB.HinzuMaterial("1", "Dünger", "D-1", "1", true, 2, "2", 10, "2", 0, true, out int dünger);
        d.Dünger = dünger.ToString();
        DB.HinzuMaterial("2", "Lampe", "L-1", "5", true, 4, "5", 0, "5", 600, true, out int lampe);
        d.Lampe = lampe.ToString();
        DB.RaumMaterialHinzu("2", [new Elektrogerät() { ArtikelID = d.Lampe, Anzahl = 2, Stunden = 12 }]);

        DB.Einkauf([new AktionDetails() { ArtikelID = "1", Menge1 = 10 }, new AktionDetails() { ArtikelID = d.SorteZwei, Menge4 = 3 }], "Samenbank Nord", "Hafenstr. 1, Kiel");

        NeueSekunde();
        d.Pflanzen = DB.HinzuCannabis("1", 4, 4, 0, 0, 0);
        d.Steckling = DB.HinzuCannabis(d.SorteZwei, 1, 0, 0, 0, 1)[0];
        var alle = d.Pflanzen.Append(d.Steckling).ToList();
        foreach (string c in alle)
            DB.HinzuRaumCannabis(c, "1");
        DB.BestandsänderungSamen("1", -4, 0, 0);
        DB.HinzuTagebuch("Anbau", "1", alle);

        NeueSekunde();
        var material = new ObservableCollection<AktionDetails>() { new AktionDetails() { ArtikelID = d.Dünger, Menge1 = 500, EinheitID1 = "1" } };
        DB.HinzuTagebuch("Pflege", "1", alle, material, "gegossen");
        DB.AktualisierungKosten(alle, material);
        DB.BestandsänderungMaterial(d.Dünger, -0.5);

        var ernte = d.Pflanzen.GetRange(2, 2);
        NeueSekunde();
        foreach (string c in ernte)
            DB.HinzuRaumCannabis(c, "2");
        DB.HinzuTagebuch("Raumwechsel", "2", ernte);

        NeueSekunde();
        foreach (string c in ernte)
        {
            DB.ErnteCannabis(c);
            DB.HinzuRaumCannabis(c, "3");
        }
        DB.HinzuTagebuch("Ernte", "2", ernte);
        DB.HinzuTagebuch("Raumwechsel", "3", ernte);

        NeueSekunde();
        foreach (string c in ernte)
            DB.EntferneRaumCannabis(c);
        d.Blüten = DB.HinzuBlüte("1", [20, 15]);
        d.Trims = DB.HinzuTrim("1", [5, 4]);
        DB.TrocknungCannabis(ernte, d.Blüten, [20, 15], d.Trims, [5, 4]);
        DB.HinzuTagebuch("Trocknung", "3", ernte);

        DB.ÄndernBlüte(d.Blüten[0], 18, 1);
        DB.ÄndernBlüte(d.Blüten[1], 12, 0.5);
        d.Hasch = DB.HinzuHasch("Hasch Eins", 3, [new AktionDetails() { Code = d.Trims[0], Menge1 = 5 }, new AktionDetails() { Code = d.Trims[1], Menge1 = 2 }]);
        DB.ÄndernHasch(d.Hasch, 25, 2);

        DB.Verkauf([
            new AktionDetails() { ArtikelID = d.SorteZwei, Code = "", Menge4 = 1 },
            new AktionDetails() { ArtikelID = "", Code = d.Blüten[0], Menge1 = 5 },
            new AktionDetails() { ArtikelID = "", Code = d.Hasch, Menge1 = 1 }], d.Bernd);

        NeueSekunde();
        DB.Vernichtung([new AktionDetails() { ArtikelID = "1", Code = d.Pflanzen[1], Menge1 = 8 }], false, true);
        return d;
    }

    /// <summary>
    /// Waits for the next second of the clock.
    /// </summary>
    static void NeueSekunde()
    {
        long sekunde = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        while (DateTime.Now.Ticks / TimeSpan.TicksPerSecond == sekunde)
            Thread.Sleep(20);
    }
}
