/*
 * UI tests for the strain page. They send text commands to a running, logged-in program that every
 * test of the class shares. The constructor opens menu entry 14 through the hamburger menu. Each
 * test then reads the returned screen text and checks the rows it wrote with direct queries
 * through Sorte. The page keeps its state between tests, so each test ends by undoing what it left
 * set, such as the active checkbox or the breeder picker.
 */
namespace LANTATO.Tests;

public class VerwaltungArtikelTests : IClassFixture<AngemeldetesProgramm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungArtikelTests(AngemeldetesProgramm p)
    {
        P = p;
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 14");
    }

    /// <summary>
    /// Returns the breeder id, active flag and colour of the first strain with exactly that name.
    /// Indexing [0] fails the test when no row matches.
    /// </summary>
    List<string> Sorte(string name) => DB.DBC.AbfrageListe("SELECT zuechter_id, aktiv, farbe FROM artikel WHERE sorte = '" + name + "'")[0];

    [Fact]
    public void SorteMitZüchterUndFarbeAnlegenUndÄndern()
    {
        P.Send("type EntryName Sorte Zwei");
        P.Send("pick PickerZüchter 1");
        P.Send("select CollectionViewFarben 3");
        string bildschirm = P.Send("tap ButtonNeu");
        Assert.Contains("Toast: Gespeichert", bildschirm);
        Assert.Contains("[2] Sorte Zwei (Züchter Eins)", bildschirm);
        // The colour from item 3 is stored as a hex string, and the breeder from picker item 1 is
        // stored as id 1.
        Assert.Equal(["1", "1", "8BC34A"], Sorte("Sorte Zwei"));

        // A colour tapped for one strain is not kept for the next one, after saving or choosing it.
        P.Send("pick PickerSorte 1");
        P.Send("type EntryName Sorte Eins A");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        Assert.Equal("", Sorte("Sorte Eins A")[2]);
        P.Send("pick PickerSorte 1");
        P.Send("select CollectionViewFarben 5");
        P.Send("pick PickerSorte 2");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        // Colour 5 was picked while strain 1 was loaded, and then strain 2 was picked. Strain 2
        // keeps the colour stored for it earlier.
        Assert.Equal("8BC34A", Sorte("Sorte Zwei")[2]);

        bildschirm = P.Send("pick PickerSorte 2");
        Assert.Contains("EntryName: \"Sorte Zwei\"", bildschirm);
        Assert.Contains("PickerZüchter: [0] Bitte auswählen, [1] Züchter Eins *", bildschirm);
        P.Send("type EntryName Sorte Zwei B");
        // Unchecks active, which is stored below as "0". Colour item 0 then stores an empty
        // colour.
        P.Send("check CheckBoxAktiv");
        P.Send("select CollectionViewFarben 0");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        Assert.Equal(["1", "0", ""], Sorte("Sorte Zwei B"));
        // Checks active again so the next test finds the box as it was.
        P.Send("check CheckBoxAktiv");
    }

    [Fact]
    public void NameUndZüchterSindPflicht()
    {
        Assert.Contains("Alert: Hinweis | Es wurde keine Sorte ausgewählt.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        P.Send("type EntryName Ohne Züchter");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        // Clears the name, so only the breeder is set for the second attempt.
        P.Send("type EntryName \"\"");
        P.Send("pick PickerZüchter 1");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM artikel WHERE sorte IN ('', 'Ohne Züchter')"));
        // Goes back to item 0 so no breeder stays selected for later tests.
        P.Send("pick PickerZüchter 0");
    }
}
