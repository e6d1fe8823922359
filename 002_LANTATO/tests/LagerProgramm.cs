using System.Text.RegularExpressions;

namespace LANTATO.Tests;

/// <summary>
/// The program after the first run, with stock for the goods pages written through the program's
/// own Datenbank calls (as planting, harvest, drying, hash making and the THC entry write it), then
/// started again with anna logging in, so the pages load the stock as on a working day.
/// </summary>
public class LagerProgramm : Programm
{
    public readonly Datenbank DB = new Datenbank { PersonID = "1", MonateMHD = 12 };
    /// <summary>[0..2] im Raum Vegetativ, [3] im Raum Blüte, [4] geerntet und getrocknet</summary>
    public readonly List<string> Pflanzen;
    public readonly string BlüteHoch, BlüteNiedrig, BlüteOhneWerte, BlüteLeer, Trim, Hasch;
    public readonly string Max, Olga, Jana, Nina;

    public LagerProgramm()
    {
        Angemeldet();
        Pflanzen = DB.HinzuCannabis("1", 5, 5, 0, 0, 0);
        DB.HinzuTagebuch("Anbau", "1", Pflanzen);
        for (int i = 0; i < 4; i++)
            DB.HinzuRaumCannabis(Pflanzen[i], i < 3 ? "1" : "2");
        DB.ErnteCannabis(Pflanzen[4]);
        var blüten = DB.HinzuBlüte("1", [20, 30, 5, 0]);
        (BlüteHoch, BlüteNiedrig, BlüteOhneWerte, BlüteLeer) = (blüten[0], blüten[1], blüten[2], blüten[3]);
        var trim = DB.HinzuTrim("1", [6]);
        Trim = trim[0];
        DB.TrocknungCannabis([Pflanzen[4]], blüten, [55], trim, [6]);
        DB.ÄndernBlüte(BlüteHoch, 15, 1);
        DB.ÄndernBlüte(BlüteNiedrig, 8, 0.5);
        DB.ÄndernBlüte(BlüteLeer, 5, 0);
        Hasch = DB.HinzuHasch("Hasch Eins", 10, [new AktionDetails { Code = BlüteHoch, Menge1 = 2 }]);
        DB.ÄndernHasch(Hasch, 20, 2);
        DB.BestandsänderungSamen("1", 10, 5, 2);
        DB.BestandsänderungSteckling("1", 8);
        DB.HinzuMaterial("1", "Dünger", "D-1", "1", true, 5, "2", 1, "2", 0, true, out _);
        Max = Person("1", "Max", "Mitglied", new DateTime(1980, 5, 1), "max");
        Olga = Person("1", "Olga", "Ohnesorg", new DateTime(1975, 8, 9), "olga");
        Jana = Person("1", "Jana", "Jung", DateTime.Today.AddYears(-19), "jana");
        Nina = Person("3", "Nina", "Nichtmitglied", new DateTime(1985, 3, 3), null);
        VorDemNeustart();

        NeustartMitAnmeldung();
        WaitFor("NDV.labelTitel: Startseite");
    }

    protected virtual void VorDemNeustart()
    {
    }

    string Person(string art, string vorname, string nachname, DateTime geburt, string anmeldung)
    {
        DB.HinzuPerson(art, vorname, nachname, "", "", "", "", "", geburt, out int id);
        if (anmeldung != null)
            DB.ÄndernPerson(id.ToString(), true, anmeldung, "");
        return id.ToString();
    }

    /// <summary>Opens a page from the drawer menu by its entry.</summary>
    public string Seite(string eintrag)
    {
        string menü = Send("tap NDV.ButtonHamburger");
        return Send("select NDV.CollectionViewMenü " + Zeile(menü, "NDV.CollectionViewMenü", eintrag));
    }

    /// <summary>The index of the first item of the list that shows the text.</summary>
    public static int Zeile(string bildschirm, string liste, string text)
    {
        foreach (Match m in Regex.Matches(bildschirm, @"^CollectionView \S*" + Regex.Escape(liste) + @" \[(\d+)\]: (.*)$", RegexOptions.Multiline))
            if (m.Groups[2].Value.Contains(text))
                return int.Parse(m.Groups[1].Value);
        throw new Xunit.Sdk.XunitException($"\"{text}\" steht nicht in {liste}:\n{bildschirm}");
    }

    /// <summary>The index of the picker item that shows the text.</summary>
    public static int Eintrag(string bildschirm, string picker, string text)
    {
        string zeile = Regex.Match(bildschirm, @"^Picker \S*" + Regex.Escape(picker) + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;
        var m = Regex.Match(zeile, @"\[(\d+)\] " + Regex.Escape(text));
        return m.Success ? int.Parse(m.Groups[1].Value) : throw new Xunit.Sdk.XunitException($"\"{text}\" steht nicht in {picker}:\n{bildschirm}");
    }

    public string Wähle(string picker, string text) => Send("pick " + picker + " " + Eintrag(Send("show"), picker, text));

    /// <summary>Types the amount into the field of the list item that shows the text.</summary>
    public string Menge(string liste, string text, string menge, string feld = "Entry1") =>
        Send("type " + feld + " " + Zeile(Send("show"), liste, text) + " " + menge);

    public List<List<string>> Abfrage(string sql) => DB.DBC.AbfrageListe(sql);

    public string Wert(string sql) => DB.DBC.AbfrageListe(sql)[0][0];
}
