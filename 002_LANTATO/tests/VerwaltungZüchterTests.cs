/*
 * Drives the breeder administration page through text commands and checks both the screen text
 * that Send returns and the rows in table zuechter. The fixture is shared by the three tests, but
 * xUnit builds a new instance for each test, so the constructor opens the menu and chooses entry
 * 16 before every test. Each test therefore returns the fields it touched to their empty state,
 * with PickerZüchter 0 or an emptied EntryOrt, so the next test starts on a blank form.
 */
namespace LANTATO.Tests;

public class VerwaltungZüchterTests : IClassFixture<AngemeldetesProgramm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungZüchterTests(AngemeldetesProgramm p)
    {
        P = p;
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 16");
    }

    [Fact]
    public void ZüchterAnlegenUndÄndern()
    {
        P.Send("type EntryName Züchter Zwei");
        P.Send("type EntryOrt Amsterdam");
        P.Send("type EntryLand NL");
        string bildschirm = P.Send("tap ButtonNeu");
        Assert.Contains("Toast: Gespeichert", bildschirm);
        Assert.Contains("[2] Züchter Zwei", bildschirm);

        // Index 2 is the breeder just created, the same one listed as "[2] Züchter Zwei" after
        // ButtonNeu.
        P.Send("pick PickerZüchter 2");
        P.Send("type EntryPLZ 1011");
        P.Send("type EditorInfo Gute Genetik");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        // The empty first value is strasse, which was never typed. The row is read from the
        // database, so the check does not depend on what the page shows.
        Assert.Equal(["", "1011", "Amsterdam", "NL", "Gute Genetik"], DB.DBC.AbfrageListe("SELECT strasse, plz, ort, land, info FROM zuechter WHERE name = 'Züchter Zwei'")[0]);
        Assert.Contains("EditorInfo: \"Gute Genetik\"", P.Send("pick PickerZüchter 2"));
        P.Send("pick PickerZüchter 0");
    }

    [Fact]
    public void MitNurDemZüchterrechtIstDieSeiteÄnderbar()
    {
        // The new user has only the Verw_Züchter right, so the first menu button is disabled, yet
        // saving must still work. Logging in as anna again at the end returns the shared fixture
        // to its usual user.
        Menü.NeuerBenutzer("zora", true, true, AppShell.BerechtigungArt.Verw_Züchter);
        P.Anmelden("zora", "geheim");
        P.WaitFor("Button ButtonMenü#0:  [disabled]");

        P.Öffne("Verwaltung Züchter");
        P.Send("type EntryName Züchterei Zora");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonNeu"));
        Assert.Single(DB.DBC.AbfrageListe("SELECT id FROM zuechter WHERE name = 'Züchterei Zora'"));

        P.Anmelden("anna", "geheim");
        P.WaitFor("NDV.labelTitel: Startseite");
    }

    [Fact]
    public void NameIstPflicht()
    {
        // With no breeder picked, ButtonSpeichern is refused before any field check. ButtonNeu
        // with only EntryOrt filled is refused for the missing name, and the query confirms that
        // no row was written.
        Assert.Contains("Alert: Hinweis | Es wurde kein Züchter ausgewählt.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        P.Send("type EntryOrt Utrecht");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM zuechter WHERE ort = 'Utrecht'"));
        P.Send("type EntryOrt \"\"");
    }
}
