namespace LANTATO.Tests;

public class VerfügbarkeitTests : IClassFixture<Programm>
{
    readonly Programm P;
    readonly Datenbank DB = new() { PersonID = "1" };

    public VerfügbarkeitTests(Programm p)
    {
        P = p;
        P.Bereit();
    }

    [Fact]
    public void BlütenUndHaschMitTHCOderCBDSortiertUndHaftungsausschluss()
    {
        var blüten = DB.HinzuBlüte("1", [10, 5, 4]);
        Assert.True(DB.ÄndernBlüte(blüten[0], 18, 1));
        Assert.True(DB.ÄndernBlüte(blüten[1], 12, 0));
        string hasch = DB.HinzuHasch("Afghane", 3, []);
        Assert.True(DB.ÄndernHasch(hasch, 25, 2));
        Assert.True(DB.DBC.Abfrage("UPDATE hasch SET produktionsdatum = '2020-01-01'"));
        P.Öffne("Startseite");
        P.Send("tap ButtonMenü 13");

        string bildschirm = P.Öffne("Verfügbarkeit");
        Assert.Contains("BV: 3 items", bildschirm);
        Assert.Contains("BV [0]: Code: | " + hasch + " | Hasch:  | Afghane | Prod.: | 01.01.2020 | Bestand: | 3,00 g | THC: | 25,00% | CBD: | 2,00%", bildschirm);
        // Both flowers have the same name, so their order is open.
        Assert.Contains("]: Code: | " + blüten[0] + " | Blüte:  | Sorte Eins (Züchter Eins) |", bildschirm);
        Assert.DoesNotContain(blüten[2], bildschirm);

        P.Send("pick PickerSortierung 7");
        Assert.Contains("PickerSortierung: [0] Name (aufsteigend), [1] Name (absteigend), [2] THC (aufsteigend), [3] THC (absteigend), [4] CBD (aufsteigend), [5] CBD (absteigend), [6] Datum (aufsteigend), [7] Datum (absteigend) *",
            P.WaitFor("BV [2]: Code: | " + hasch));
        P.Send("check CheckBoxBlüte");
        Assert.Contains("BV [0]: Code: | " + hasch, P.WaitFor("BV: 1 items"));

        Assert.Contains("Browser: https://disclaimer-site.example/haftungsausschuss-datenschutzerklaerung/", P.Send("tap ButtonHaftung"));
    }
}
