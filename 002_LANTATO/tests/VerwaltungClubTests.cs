/*
 * UI tests for the club data page. They write fake image files into the program's data folder and
 * pick them by answering the file picker. Then they save or cancel and compare the club row in the
 * database with what was entered.
 */
namespace LANTATO.Tests;

public class VerwaltungClubTests : IClassFixture<Programm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungClubTests(Programm p)
    {
        P = p;
        P.Bereit();
    }

    /// <summary>
    /// Writes a file of exactly größe bytes into P.Daten and returns its path.
    /// </summary>
    string Bild(string name, int größe)
    {
        // A PNG signature followed by filler: the page checks the name and the size only.
        string pfad = Path.Combine(P.Daten, name);
        var bytes = new byte[größe];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }.CopyTo(bytes, 0);
        File.WriteAllBytes(pfad, bytes);
        return pfad;
    }

    [Fact]
    public void ClubdatenUndLogoÄndernSindGespeichertUndBleibenNachAbbrechen()
    {
        string logo = Bild("logo.png", 1000);
        P.Öffne("Mein Club");
        P.Send("type EntryName Blauer Daumen e.V.");
        P.Send("type EntryStraße Hanfweg 1");
        P.Send("type EntryOrt Berlin");
        Assert.Contains("FilePicker: Datei auswählen (.jpg .jpeg .png)", P.Send("tap ButtonLogo"));
        P.Send("answer " + logo);
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        // Cancel reloads the saved data, which still shows the new street.
        Assert.Contains("EntryStraße: \"Hanfweg 1\"", P.Send("tap ButtonAbbrechen"));

        // A LENGTH(logo) of 1000 shows that the whole file was stored.
        Assert.Equal(["Blauer Daumen e.V.", "Hanfweg 1", "Berlin", "1000"], DB.DBC.AbfrageListe("SELECT name, strasse, ort, LENGTH(logo) FROM club")[0]);
    }

    [Fact]
    public void LogoÜber250kBUndLeererNameWerdenAbgewiesen()
    {
        // 250 001 bytes is one byte past 250 000.
        string logo = Bild("gross.png", 250001);
        // Name and logo size before the test. IFNULL turns a missing logo into 0, because CONCAT
        // with a NULL yields NULL.
        string vorher = DB.DBC.AbfrageListe("SELECT CONCAT(name, '/', IFNULL(LENGTH(logo), 0)) FROM club")[0][0];
        P.Öffne("Mein Club");
        P.Send("tap ButtonLogo");
        Assert.Contains("Alert: Hinweis | Die Datei darf nicht größer als 250 kBsein", P.Send("answer " + logo));
        P.Send("answer Okay");
        P.Send("type EntryName \"\"");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        P.Send("tap ButtonAbbrechen");

        Assert.Equal(vorher, DB.DBC.AbfrageListe("SELECT CONCAT(name, '/', IFNULL(LENGTH(logo), 0)) FROM club")[0][0]);
    }
}
