/*
 * Tests the room overview. Rooms show their plant count against capacity, and a room must be
 * chosen before moving to cultivation. Choosing Vegetativ lists its 2 plants, one selected plant
 * is reprinted as a PDF, and ButtonZumAnbau then opens Anbau Pflanzen showing Vegetativ and the
 * cutting.
 */
using UIKit;

namespace LANTATO.Tests;

public class ÜbersichtRäumeTests : IClassFixture<ProgrammMitBetriebsdaten>
{
    readonly ProgrammMitBetriebsdaten P;

    public ÜbersichtRäumeTests(ProgrammMitBetriebsdaten p) => P = p;

    [Fact]
    public void RaumWählenPflanzeNeuDruckenUndZumAnbau()
    {
        string s = P.Öffne("Übersicht Räume");
        Assert.Contains("Blüte | Pflanzen: | 0 | von | 50", s);
        Assert.Contains("Trocknung | Pflanzen: | 0 | von | 200", s);
        Assert.Contains("Alert: Hinweis | Es muss erst ein Raum ausgewählt werden", P.Send("tap ButtonZumAnbau"));
        P.Send("answer Okay");

        // The row is found by the text "| Vegetativ |" rather than a fixed index, so the order of
        // the rooms does not matter.
        P.Send("select CollectionViewRäume " + ProgrammMitBetriebsdaten.Eintrag(s, "NDV.AktuelleView.CollectionViewRäume", "| Vegetativ |"));
        s = P.WaitFor("PAV: 2 items");
        Assert.Contains(P.D.Pflanzen[0], s);
        Assert.Contains(P.D.Steckling, s);
        Assert.Contains("Alert: Hinweis | Es wurde keine Pflanze aus der unteren Liste ausgewählt", P.Send("tap ButtonErneutDrucken"));
        P.Send("answer Okay");

        int gedruckt = AppDriver.PrintedFiles.Count;
        P.Send("select PAV " + ProgrammMitBetriebsdaten.Eintrag(s, "NDV.AktuelleView.PAV", P.D.Steckling));
        Assert.Contains("Drucker: ", P.Send("tap ButtonErneutDrucken"));
        Assert.Equal(gedruckt + 1, AppDriver.PrintedFiles.Count);
        // The last printed file is the new label, recognised as a PDF by its %PDF header.
        Assert.StartsWith("%PDF", File.ReadAllText(AppDriver.PrintedFiles[^1]));

        s = P.Send("tap ButtonZumAnbau");
        Assert.Contains("NDV.labelTitel: Anbau Pflanzen", s);
        Assert.Contains("[1] Vegetativ *", s);
        Assert.Contains(P.D.Steckling, s);
    }
}
