/*
 * Runs Datenbank and its DatabaseConnector against a database that is reset for each test: the
 * constructor rebuilds schema and seed rows through Dienste before creating the Datenbank. The
 * tests cover the first-run writes and the login check, the ids returned by inserts, the boolean
 * results of queries that match no rows or fail, and the refusal of a licence key.
 */
namespace LANTATO.Tests;

/// <summary>
/// Datenbank and DatabaseConnector against the web service stand-in, without a licence key.
/// </summary>
public class DatenbankTests
{
    readonly Datenbank DB;

    public DatenbankTests()
    {
        Dienste.NeueDatenbank();
        DB = new Datenbank();
    }

    [Fact]
    public void ErsterStartSchreibtGrunddatenUndErlaubtDieAnmeldung()
    {
        // A reset database holds no club, person, breeder or variety, so the basic data count as
        // incomplete until the inserts below have run.
        Assert.False(DB.GrunddatenVollständig());

        Assert.True(DB.HinzuClub("Grüner Daumen e.V."));
        Assert.True(DB.HinzuPersonErster("Anna", "Admin", new DateTime(1990, 1, 2), "anna", "0CC175B9C0F1B6A831C399E269772661", out int personID));
        Assert.True(DB.HinzuGruppePerson(personID.ToString(), ["1"]));
        Assert.True(DB.HinzuZüchter("Züchter #1; Test", "", "", "", "", "", out int züchterID));
        Assert.True(DB.HinzuArtikel(züchterID.ToString(), "Sorte 1", true, null, out int artikelID));

        Assert.True(DB.GrunddatenVollständig());
        Assert.True(DB.KontrolleLogin("anna", "0CC175B9C0F1B6A831C399E269772661", out string id, out bool aktiv));
        Assert.Equal(personID.ToString(), id);
        Assert.True(aktiv);
        Assert.False(DB.KontrolleLogin("anna", "falsch", out _, out _));
        // The breeder name comes back changed: "#" is stored as "№" and ";" as ",".
        Assert.Equal("Züchter №1, Test", DB.DBC.AbfrageListe("SELECT name FROM zuechter")[0][0]);
    }

    [Fact]
    public void EinfügenGibtDieNeueIdZurück()
    {
        Assert.True(DB.HinzuZüchter("Eins", "", "", "", "", "", out int id1));
        Assert.True(DB.HinzuZüchter("Zwei", "", "", "", "", "", out int id2));

        Assert.True(id1 > 0);
        // Consecutive inserts give consecutive ids, so the second id is the first plus one.
        Assert.Equal(id1 + 1, id2);
    }

    [Fact]
    public void AntwortenOhneZeilenUndBeiFehlern()
    {
        Assert.True(DB.DBC.Abfrage("UPDATE zuechter SET name = 'x' WHERE id = -1"));
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM zuechter WHERE id = -1"));
        Assert.False(DB.DBC.Abfrage("UPDATE gibtsnicht SET x = 1"));
        Assert.False(DB.DBC.AbfrageListe("SELECT x FROM gibtsnicht", out _));
    }

    [Fact]
    public void JederLizenzschlüsselWirdAbgelehnt()
    {
        Assert.False(DB.DBC.WS.ÜberprüfeCode("LANTATO-1234-5678"));
        Assert.Equal("", DB.DBC.WS.Code);
    }
}
