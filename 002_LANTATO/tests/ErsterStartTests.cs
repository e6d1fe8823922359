/*
 * Checks the first start. One class lets the fixture's login run the whole first start, then reads
 * back from the database the club, the person with their group, and the breeder with their
 * variety. The other class fills the first-start form wrongly step by step, checks each refusal,
 * and confirms that nothing was written.
 */
namespace LANTATO.Tests;

public class ErsterStartTests : IClassFixture<Programm>
{
    readonly Programm P;

    public ErsterStartTests(Programm p) => P = p;

    [Fact]
    public void ErsterStartLegtVereinMitarbeiterZüchterUndSorteAnUndMeldetAn()
    {
        // The start page's first tile, "Anbau", shows that the first start and the login reached
        // the start page.
        Assert.Contains("Label LabelMenü#0: Anbau", P.Angemeldet());

        var db = new Datenbank();
        Assert.Equal("Grüner Daumen e.V.", db.DBC.AbfrageListe("SELECT name FROM club")[0][0]);
        Assert.Equal(["Anna", "Admin", "1990-01-02", "anna", Menü.Md5Geheim, "1"],
            db.DBC.AbfrageListe("SELECT vorname, nachname, DATE_FORMAT(geburtsdatum, '%Y-%m-%d'), anmeldung, passwort, gruppe_id FROM person, gruppe_has_person WHERE person_id = id")[0]);
        Assert.Equal(["Züchter Eins", "Sorte Eins"], db.DBC.AbfrageListe("SELECT name, sorte FROM zuechter, artikel WHERE zuechter_id = zuechter.id")[0]);
    }
}

public class ErsterStartPrüfungenTests : IClassFixture<Programm>
{
    readonly Programm P;

    public ErsterStartPrüfungenTests(Programm p) => P = p;

    [Fact]
    public void LeeresFeldFalscheWiederholungUndUnter18WerdenAbgewiesen()
    {
        P.HinterLizenz();
        P.Send("type EntryVerein Grüner Daumen e.V.");
        P.Send("type EntryVorname Bea");
        P.Send("type EntryNachname Jung");
        P.Send("type EntryAnmeldung bea");
        P.Send("type EntryNeu1 geheim");
        P.Send("type EntryNeu2 anders");
        P.Send("type EntryZüchter Züchter Eins");
        // EntrySorte is still empty, so the mandatory-field check refuses before the password
        // repeat is compared.
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap Speichern"));
        P.Send("answer Okay");

        P.Send("type EntrySorte Sorte Eins");
        Assert.Contains("Alert: Hinweis | Passwort wurde nicht richtig wiederholt", P.Send("tap Speichern"));
        P.Send("answer Okay");

        P.Send("type EntryNeu2 geheim");
        // A birth date one day short of 18 years is refused, and after the alert the form stays
        // open with its entries.
        P.Send("date DateGeburt " + DateTime.Today.AddYears(-18).AddDays(1).ToString("yyyy-MM-dd"));
        Assert.Contains("Alert: Hinweis | Das Mitglied muss mind. 18 Jahre alt sein", P.Send("tap Speichern"));
        Assert.Contains("Entry EntrySorte", P.Send("answer Okay"));

        // Three refusals in a row left the basic data incomplete and the person table empty.
        Assert.False(new Datenbank().GrunddatenVollständig());
        Assert.Empty(new Datenbank().DBC.AbfrageListe("SELECT id FROM person"));
    }
}
