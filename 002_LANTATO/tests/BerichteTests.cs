/*
 * Tests the yearly report against the data that ProgrammMitBetriebsdaten creates. Aufklappen
 * expands tree nodes one at a time, and Baum reduces the screen to the node labels. Gespeichert
 * polls the driver's messages until the file saver reports a path. The test expands this year's
 * tree, compares it with the expected amounts, and checks that both exported files are PDFs.
 */
using UIKit;

namespace LANTATO.Tests;

public class BerichteTests : IClassFixture<ProgrammMitBetriebsdaten>
{
    readonly ProgrammMitBetriebsdaten P;

    public BerichteTests(ProgrammMitBetriebsdaten p) => P = p;

    /// <summary>
    /// Opens the first closed node of the tree with this name.
    /// </summary>
    string Aufklappen(string knoten)
    {
        var zeilen = P.Send("show").Split('\n');
        // An expander button line comes just before its label, and "▸" marks a closed node. The
        // search starts at 1 because it reads the previous line. First throws if no closed node
        // has that name.
        int i = Enumerable.Range(1, zeilen.Length - 1).First(k => zeilen[k] == "Label: " + knoten && zeilen[k - 1].StartsWith("Button expander#") && zeilen[k - 1].EndsWith("▸"));
        // Splitting "Button expander#n: ▸" at spaces and colons gives the button's name at index
        // 1.
        return P.Send("tap " + zeilen[i - 1].Split(' ', ':')[1]);
    }

    /// <summary>
    /// The names of the tree's shown nodes, one a line.
    /// </summary>
    static string Baum(string bildschirm) =>
        string.Join("\n", bildschirm.Split('\n').Where(z => z.StartsWith("Label: ")).Select(z => z[7..]));

    /// <summary>
    /// The path the file saver showed for this file name.
    /// </summary>
    static string Gespeichert(string datei)
    {
        // 100 tries of 100 ms give about ten seconds before the timeout.
        for (int i = 0; i < 100; i++)
        {
            // Path.GetFileName on the whole message keeps only what follows the last separator, so
            // only the file name is compared.
            string meldung = AppDriver.Messages.FirstOrDefault(m => m.StartsWith("Gespeichert: ") && Path.GetFileName(m) == datei);
            if (meldung != null)
                return meldung["Gespeichert: ".Length..];
            Thread.Sleep(100);
        }
        throw new TimeoutException(datei + " wurde nicht gespeichert");
    }

    [Fact]
    public void JahresberichtAlsBaumUndBeidePdf()
    {
        string heute = DateTime.Today.ToString("dd.MM.yyyy");
        string jahr = DateTime.Today.Year.ToString();
        P.Öffne("Berichtswesen");
        // The year picker's index 0 is 2022, so in 2025 the index is 3.
        P.Send("pick PickerJahr " + (DateTime.Today.Year - 2022));
        P.WaitFor("Label: Bestand Vermehrungsmaterialien");
        // Names that occur twice are expanded twice. Aufklappen opens the first closed match, so
        // the second call reaches the next one.
        foreach (string knoten in new[] { "Bestand Vermehrungsmaterialien", "Hasch", "Blüten", "Abgabe Vermehrungsmaterialien", "Abgabe Cannabis", "Vernichtet", "Angebaut", "Bestand", "Erhalt Vermehrungsmaterialien",
            "Sorte: Sorte Zwei", "Hasch Eins", "Berger, Bernd (1980)", "Berger, Bernd (1980)", heute, heute })
            Aufklappen(knoten);
        string baum = Baum(P.Send("show"));

        Assert.Contains("Erhalt Vermehrungsmaterialien\nSamenbank Nord, Hafenstr. 1, Kiel\nBestand\nCannabis: 32,00 g\nSamen: 6 Stück\nStecklinge: 2 Stück\nAngebaut\nCannabis: 35,00 g\nVernichtet\n", baum);
        Assert.Contains("Abgabe Cannabis\nBerger, Bernd (1980)\n" + heute + "\n", baum);
        // Matches Blüten[0], whose THC is set to 18, with 5 g handed to Bernd. The next line
        // matches the hash, with THC 25 and 1 g handed out.
        Assert.Contains("\n5,00 g (18,00 %)\n", baum);
        Assert.Contains("\n1,00 g (25,00 %)\n", baum);
        Assert.Contains("Abgabe Vermehrungsmaterialien\nBerger, Bernd (1980)\n" + heute + "\n1 Stück Stecklinge\nBlüten\nSorte Eins\nSorte Eins\nHasch\nHasch Eins\n", baum);
        // Hash Eins: 3 g produced − 1 g handed out = 2 g at year end.
        Assert.Contains("3,00 g produziert\n1,00 g abgegeben\n0,00 g vernichtet\n2,00 g Jahresendbestand\n", baum);
        Assert.Contains("Sorte: Sorte Zwei\nSamen: 0 Stück\nStecklinge: 2 Stück", baum);

        P.Send("tap ButtonEvaluation");
        P.Send("tap ButtonNachweis");
        foreach (string datei in new[] { "Bericht_Evalution_" + jahr + ".pdf", "Nachweis_Einhaltung_" + jahr + ".pdf" })
        {
            string pfad = Gespeichert(datei);
            // Each file must start with the PDF header "%PDF".
            Assert.StartsWith("%PDF", File.ReadAllText(pfad));
        }
    }
}
