/*
 * Tests the overview of flowers, trim and hash. It lists the available codes with harvest or
 * production date, stock and THC/CBD values, then filters flowers out with CheckBoxBlüte and
 * reprints the label of one selected entry. The box is ticked again at the end, so the list is
 * back to 4 for later tests.
 */
using UIKit;

namespace LANTATO.Tests;

public class ÜbersichtRestTests : IClassFixture<ProgrammMitBetriebsdaten>
{
    readonly ProgrammMitBetriebsdaten P;

    public ÜbersichtRestTests(ProgrammMitBetriebsdaten p) => P = p;

    [Fact]
    public void VerfügbareCodesJeArtUndEtikettNeuDrucken()
    {
        string s = P.Öffne("Übersicht Blüte, Trim & Hasch");
        // The four items are the two flowers, the second trim and the hash; the first trim code is
        // not listed.
        Assert.Contains("BV: 4 items", s);
        Assert.Contains(P.D.Blüten[0] + " | Blüte:  | Sorte Eins (Züchter Eins) | Ernte: | " + DateTime.Today.ToString("dd.MM.yyyy") + " | Bestand: | 15,00 g | THC: | 18,00% | CBD: | 1,00%", s);
        Assert.Contains(P.D.Blüten[1] + " | Blüte:  | Sorte Eins (Züchter Eins)", s);
        Assert.Contains(P.D.Trims[1] + " | Trim:  | Sorte Eins (Züchter Eins) | Ernte: | " + DateTime.Today.ToString("dd.MM.yyyy") + " | Bestand: | 2,00 g", s);
        Assert.Contains(P.D.Hasch + " | Hasch:  | Hasch Eins | Prod.: | " + DateTime.Today.ToString("dd.MM.yyyy") + " | Bestand: | 2,00 g | THC: | 25,00% | CBD: | 2,00%", s);
        Assert.DoesNotContain(P.D.Trims[0], s);

        P.Send("check CheckBoxBlüte");
        // With flowers filtered out, only the trim and the hash remain, which gives 2 items.
        s = P.WaitFor("BV: 2 items");
        Assert.DoesNotContain(P.D.Blüten[0], s);
        Assert.Contains("Alert: Hinweis | Es wurde kein Eintrag aus der Liste ausgewählt", P.Send("tap ButtonErneutDrucken"));
        P.Send("answer Okay");

        int gedruckt = AppDriver.PrintedFiles.Count;
        // Eintrag finds the hash row in NDV.AktuelleView.BV, and one reprint must add exactly one
        // printed file.
        P.Send("select BV " + ProgrammMitBetriebsdaten.Eintrag(s, "NDV.AktuelleView.BV", P.D.Hasch));
        Assert.Contains("Drucker: ", P.Send("tap ButtonErneutDrucken"));
        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);

        P.Send("check CheckBoxBlüte");
        P.WaitFor("BV: 4 items");
    }
}
