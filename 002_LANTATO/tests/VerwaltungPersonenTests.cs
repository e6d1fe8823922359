/*
 * UI tests for the person page. They cover the member and login fields, the group list and the
 * self-disclosure upload and download, and check the results against the person and
 * gruppe_has_person tables. VerwaltungPersonenTests opens menu entry 17 in its constructor. Its
 * input-checks test resets the person picker at its end. VerwaltungPersonenGrenzenTests gets its
 * own fixture instance and navigates inside its test. It inserts members directly into the
 * database and then refreshes the app's data from the start page.
 */
using System.Text.RegularExpressions;

namespace LANTATO.Tests;

public class VerwaltungPersonenTests : IClassFixture<AngemeldetesProgramm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungPersonenTests(AngemeldetesProgramm p)
    {
        P = p;
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 17");
    }

    /// <summary>The position of the person in PickerPerson.</summary>
    string Person(string name) => Regex.Match(P.Send("show"), @"\[(\d+)\] " + name + @"\b").Groups[1].Value;

    /// <summary>
    /// Returns the first row of the query and fails the test when there is none.
    /// </summary>
    List<string> Zeile(string sql) => DB.DBC.AbfrageListe(sql)[0];

    [Fact]
    public void MitgliedUndNichtmitgliedAnlegenUndÄndern()
    {
        P.Send("type EntryVorname Bernd");
        P.Send("type EntryNachname Berg");
        P.Send("date DateGeburt 1995-05-05");
        P.Send("type AV.EntryAnmeldung bernd");
        P.Send("type AV.EntryPasswort1 pw1");
        P.Send("type AV.EntryPasswort2 pw1");
        P.Send("pick PickerGruppe 1");
        // ButtonHinzu adds the picked group to the list, shown at index 0, before the person is
        // saved.
        Assert.Contains("CollectionViewListe [0]: Gruppe: | Admin", P.Send("tap ButtonHinzu"));
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonNeu"));
        string id = Zeile("SELECT id FROM person WHERE vorname = 'Bernd'")[0];
        // With PickerArt untouched, the person is saved with art_id 1. The stored password is a
        // 32-digit hex hash string, not pw1 itself.
        Assert.Equal(["1", "1", "1995-05-05", "bernd", "6E41B2A40D4B468E72F9C010F750921E"], Zeile("SELECT art_id, aktiv, geburtsdatum, anmeldung, passwort FROM person WHERE id = " + id));
        Assert.Equal("1", Zeile("SELECT gruppe_id FROM gruppe_has_person WHERE person_id = " + id)[0]);

        P.Send("type EntryVorname Dora");
        P.Send("type EntryNachname Gast");
        P.Send("date DateGeburt 1980-01-01");
        // Picker item 2 hides the login fields. The person is then stored with art_id 3 and no
        // login.
        Assert.DoesNotContain("AV.EntryAnmeldung", P.Send("pick PickerArt 2"));
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonNeu"));
        Assert.Equal(["3", ""], Zeile("SELECT art_id, anmeldung FROM person WHERE vorname = 'Dora'"));

        string bildschirm = P.Send("pick PickerPerson " + Person("Bernd Berg"));
        Assert.Contains("AV.EntryAnmeldung: \"bernd\"", bildschirm);
        P.Send("type EntryOrt Berlin");
        // Toggles active off, which is stored below as "0".
        P.Send("check CheckBoxAktiv");
        Assert.Contains("CollectionViewListe: 0 items", P.Send("tap ButtonEntfernen 0"));
        // Once the last group is removed, saving asks first, and Ja saves the person without
        // groups.
        Assert.Contains("Alert: Frage | Dieser Person wurde keine Gruppe zugwiesen.", P.Send("tap ButtonSpeichern"));
        Assert.Contains("Toast: Gespeichert", P.Send("answer Ja"));
        // The password hash is unchanged by the edit.
        Assert.Equal(["Berlin", "0", "6E41B2A40D4B468E72F9C010F750921E"], Zeile("SELECT ort, aktiv, passwort FROM person WHERE id = " + id));
        Assert.Empty(DB.DBC.AbfrageListe("SELECT gruppe_id FROM gruppe_has_person WHERE person_id = " + id));
    }

    [Fact]
    public void SelbstauskunftHochladenUndHerunterladen()
    {
        // Unique temp names keep separate runs from colliding, and the finally block removes all
        // three files.
        string bild = Path.Combine(Path.GetTempPath(), "auskunft-" + Guid.NewGuid().ToString("N") + ".png");
        string gross = Path.ChangeExtension(bild, ".pdf"), text = Path.ChangeExtension(bild, ".txt");
        File.WriteAllBytes(bild, [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3]);
        // 300 000 zero bytes, which is above the size limit named in the alert.
        File.WriteAllBytes(gross, new byte[300_000]);
        // A .txt file, whose type the picker does not list.
        File.WriteAllText(text, "Auskunft");
        try
        {
            string anna = Person("Anna Admin");
            P.Send("pick PickerPerson " + anna);
            Assert.Contains("FilePicker: Datei auswählen (.jpg .jpeg .png .pdf)", P.Send("tap ButtonSelbstauskunftUpload"));
            P.Send("answer " + bild);
            Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
            // The blob is stored byte for byte, and dateityp is png.
            Assert.Equal(["png", "89504E470D0A1A0A010203"], Zeile("SELECT dateityp, HEX(selbstauskunft) FROM person WHERE vorname = 'Anna'"));

            string bildschirm = P.Send("pick PickerPerson " + anna);
            Assert.Contains("LabelSelbstauskunft: Eine Selbstauskunft wurde hochgeladen.", bildschirm);
            Assert.Contains("ButtonSelbstauskunftUpload: Selbstauskunft ersetzen", bildschirm);
            bildschirm = P.Send("tap ButtonSelbstauskunftDownload");
            Assert.Contains("Alert: Hinweis | Download abgeschlossen", bildschirm);
            // Takes the path of the downloaded file from the alert text. Its name is built from
            // the person's first and last name.
            string datei = Regex.Match(bildschirm, @"Gespeichert: (.*Selbstauskunft_Anna_Admin\.png)").Groups[1].Value;
            Assert.Equal(File.ReadAllBytes(bild), File.ReadAllBytes(datei));
            P.Send("answer Okay");

            // Too large, another type and a cancelled picker keep the stored file.
            P.Send("tap ButtonSelbstauskunftUpload");
            Assert.Contains("Alert: Hinweis | Die Datei darf nicht größer als 250 kBsein", P.Send("answer " + gross));
            P.Send("answer Okay");
            P.Send("tap ButtonSelbstauskunftUpload");
            // A type that is not allowed, and a cancelled picker after it, must not raise an
            // exception. The final save shows that the stored file is kept.
            Assert.DoesNotContain("Exception", P.Send("answer " + text));
            P.Send("tap ButtonSelbstauskunftUpload");
            // Answering without a path cancels the picker.
            Assert.DoesNotContain("Exception", P.Send("answer"));
            Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
            Assert.Equal(["png", "89504E470D0A1A0A010203"], Zeile("SELECT dateityp, HEX(selbstauskunft) FROM person WHERE vorname = 'Anna'"));
        }
        finally
        {
            File.Delete(bild);
            File.Delete(gross);
            File.Delete(text);
        }
    }

    [Fact]
    public void NamenAlterUndAnmeldungWerdenGeprüft()
    {
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        P.Send("type EntryVorname Carla");
        P.Send("type EntryNachname Jung");
        // The birth date is one day short of 18 years.
        P.Send("date DateGeburt " + DateTime.Today.AddYears(-18).AddDays(1).ToString("yyyy-MM-dd"));
        Assert.Contains("Alert: Hinweis | Person ist keine 18 Jahre alt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");

        P.Send("date DateGeburt 2000-01-01");
        // Item 1 is a member, and a member needs the login fields.
        P.Send("pick PickerArt 1");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        P.Send("type AV.EntryAnmeldung anna");
        P.Send("type AV.EntryPasswort1 a");
        P.Send("type AV.EntryPasswort2 b");
        // anna already exists and the repeated password differs, so one alert lists both problems.
        string bildschirm = P.Send("tap ButtonNeu");
        Assert.Contains("Passwort wurde nicht richtig wiederholt.", bildschirm);
        Assert.Contains("Dieser Anmeldename existiert schon.", bildschirm);
        P.Send("answer Okay");

        P.Send("type AV.EntryAnmeldung carla");
        P.Send("type AV.EntryPasswort2 a");
        Assert.Contains("Alert: Frage | Dieser Person wurde keine Gruppe zugwiesen.", P.Send("tap ButtonNeu"));
        // Nein cancels the save, so no Carla is written.
        P.Send("answer Nein");
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM person WHERE vorname = 'Carla'"));
        // Loading a person and then item 0 empties the form for later tests.
        P.Send("pick PickerPerson " + Person("Anna Admin"));
        P.Send("pick PickerPerson 0");
    }
}

/// <summary>
/// The member rules that change the club for the tests after them: a club without an active admin
/// member, and one with more than 500 active members.
/// </summary>
public class VerwaltungPersonenGrenzenTests : IClassFixture<AngemeldetesProgramm>
{
    readonly Programm P;

    /// <summary>
    /// The constructor does no navigation; the test opens the page itself.
    /// </summary>
    public VerwaltungPersonenGrenzenTests(AngemeldetesProgramm p) => P = p;

    /// <summary>
    /// Fills in a member with a login and the Admin group (item 1) without saving.
    /// </summary>
    void NeuesMitglied()
    {
        P.Send("type EntryVorname Bernd");
        P.Send("type EntryNachname Berg");
        P.Send("date DateGeburt 1995-05-05");
        P.Send("type AV.EntryAnmeldung bernd");
        P.Send("type AV.EntryPasswort1 pw1");
        P.Send("type AV.EntryPasswort2 pw1");
        P.Send("pick PickerGruppe 1");
        P.Send("tap ButtonHinzu");
    }

    [Fact]
    public void OhneAktivenAdminUndÜber500MitgliedernWirdKeinMitgliedGespeichert()
    {
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 17");
        // Removes the group of the first listed person, then saves after confirming.
        P.Send("pick PickerPerson 1");
        P.Send("tap ButtonEntfernen 0");
        P.Send("tap ButtonSpeichern");
        Assert.Contains("Toast: Gespeichert", P.Send("answer Ja"));
        NeuesMitglied();
        // After that save, saving a new member is refused with the admin alert.
        Assert.Contains("Alert: Hinweis | Es muss sich mindestens ein aktives Mitglied in der \"Admin\"-Gruppe befinden", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");

        var db = new Datenbank();
        // A single INSERT adds 500 rows with logins m1 to m500, all with art_id 1.
        Assert.True(db.DBC.Abfrage("INSERT INTO person (art_id, vorname, nachname, geburtsdatum, anmeldung) VALUES "
            + string.Join(", ", Enumerable.Range(1, 500).Select(i => "(1, 'M', 'M" + i + "', '1990-01-01', 'm" + i + "')"))));
        // "Aktualisieren" on the start page loads the new members.
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 0");
        P.Send("tap ButtonMenü 13");
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 17");
        NeuesMitglied();
        // With the 500 added members the count passes 500, so the save is refused.
        Assert.Contains("Alert: Hinweis | Die Anzahl der aktiven Mitglieder übersteigt 500", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        // Neither refused save wrote a person named Bernd.
        Assert.Empty(db.DBC.AbfrageListe("SELECT id FROM person WHERE vorname = 'Bernd'"));
    }
}
