/*
 * Checks the stock pages Lager Sorten, Lager Hasch and Lager Material against the data written by
 * the ProgrammMitBetriebsdaten fixture. Each row is matched as the screen shows it, with "|"
 * between label and value.
 */
namespace LANTATO.Tests;

public class LagerTests : IClassFixture<ProgrammMitBetriebsdaten>
{
    readonly ProgrammMitBetriebsdaten P;

    public LagerTests(ProgrammMitBetriebsdaten p) => P = p;

    [Fact]
    public void LagerSortenZeigtSamenStecklingePflanzenBlütenUndTrim()
    {
        string s = P.Öffne("Lager Sorten");
        // Weights show two decimals with a comma, and pieces show as "Stück". The "► davon" lines
        // give the part of the line above, here the plants grown from cuttings.
        Assert.Contains("Sorte: | Sorte Eins | Züchter: | Züchter Eins | Samen Feminin: | 6 Stück | Samen Regulär: | 0 Stück | Samen Auto: | 0 Stück | Stecklinge: | 0 Stück | Pflanzen (im Anbau): | 1 Stück | ► davon Stecklinge: | 0 Stück | Blüten: | 30,00 g | Trim: | 2,00 g", s);
        Assert.Contains("Sorte: | Sorte Zwei | Züchter: | Züchter Eins | Samen Feminin: | 0 Stück | Samen Regulär: | 0 Stück | Samen Auto: | 0 Stück | Stecklinge: | 2 Stück | Pflanzen (im Anbau): | 1 Stück | ► davon Stecklinge: | 1 Stück | Blüten: | 0,00 g | Trim: | 0,00 g", s);
    }

    [Fact]
    public void LagerHaschZeigtDieChargen()
    {
        Assert.Contains("Titel: | Hasch Eins | Produktion: | " + DateTime.Today.ToString("dd.MM.yyyy") + " | Bestand: | 2 g | THC: | 25% | CBD: | 2%", P.Öffne("Lager Hasch"));
    }

    [Fact]
    public void LagerMaterialZeigtBestandUndVerwendung()
    {
        string s = P.Öffne("Lager Material");
        Assert.Contains("Art: | Verbrauchsmaterial | Bezeichnung: | Dünger | Artikelnummer: | D-1 | Bestand: | 1,500 l", s);
        // Electrical items also show their wattage and how many pieces are in use.
        Assert.Contains("Art: | Elektrogerät | Bezeichnung: | Lampe | Artikelnummer: | L-1 | Stromverbrauch: | 600.00 Watt | Bestand: | 4 Stück | ► davon in Verwendung: | 2 Stück", s);
    }
}
