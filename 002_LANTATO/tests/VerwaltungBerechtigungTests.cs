/*
 * UI tests for the permission page. They run on a shared program that Bereit prepares before each
 * test. Groups are edited through the name entry, taps on the Einsehen, Verwenden and Material
 * cells of a row, and the two save buttons. The outcome is read from the screen and from the
 * gruppe and permission tables. The first test then gives a new person that group through direct
 * Datenbank calls. It logs in as that person to check the menu and the read-only pages that
 * follow, and then logs back in as anna.
 */
namespace LANTATO.Tests;

public class VerwaltungBerechtigungTests : IClassFixture<Programm>
{
    readonly Programm P;
    readonly Datenbank DB = new();

    public VerwaltungBerechtigungTests(Programm p)
    {
        P = p;
        P.Bereit();
    }

    /// <summary>The page keeps its state between tests: choosing a group and then none clears it.</summary>
    string ÖffneBerechtigung()
    {
        P.Öffne("Verwaltung Berechtigung");
        P.Send("pick PickerGruppe 1");
        return P.Send("pick PickerGruppe 0");
    }

    [Fact]
    public void GruppeAnlegenUndÄndernBestimmtMenüUndRechteBeimNächstenAnmelden()
    {
        ÖffneBerechtigung();
        P.Send("type EntryName Lager");
        // Tapping only Verwenden also ticks Einsehen, because writing includes reading.
        Assert.Contains("[14]: Verwaltung Material | Verwalten von Verbrauchsmaterial & Elektrogeräte | [x] Einsehen | [x] Verwenden", P.Send("tap Verwenden 14"));
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonNeu"));

        // The group just saved is item 2 in the picker.
        string bildschirm = P.Send("pick PickerGruppe 2");
        Assert.Contains("EntryName: \"Lager\"", bildschirm);
        Assert.Contains("[x] Einsehen | [x] Verwenden", bildschirm);
        P.Send("type EntryName Lagerteam");
        // Row 22 is Einstellungen, as the stored rows below show, and only reading is granted
        // there.
        P.Send("tap Einsehen 22");
        Assert.Contains("[2] Lagerteam", P.Send("tap ButtonSpeichern"));
        string gruppeID = DB.DBC.AbfrageListe("SELECT id FROM gruppe WHERE gruppe = 'Lagerteam'")[0][0];
        // Each row is joined to a "name read write" string and the list is sorted, so the order in
        // which the database returns the rows does not matter.
        Assert.Equal(["Einstellungen 1 0", "Verw_Material 1 1"], DB.HolenBerechtigungByGruppe(gruppeID).Select(z => string.Join(" ", z)).Order());

        Assert.True(DB.HinzuPerson("2", "Bert", "Lager", "", "", "", "", "", new DateTime(1985, 5, 5), out int bertID));
        Assert.True(DB.ÄndernPerson(bertID.ToString(), true, "bert", AppShell.Instance.CreateMD5("pw")));
        Assert.True(DB.HinzuGruppePerson(bertID.ToString(), [gruppeID]));
        // Before switching users, the current login can still save settings. This is the contrast
        // to the disabled button after logging in as bert.
        Assert.Contains("ButtonSpeichern: Speichern\n", P.Öffne("Einstellungen"));
        P.Anmelden("bert", "pw");
        // Waits until the start page is built for bert before opening the menu.
        P.WaitFor("Button ButtonMenü#0:  [disabled]");
        string menü = P.Send("tap NDV.ButtonHamburger");
        Assert.Equal(["Startseite", "Verwaltung Material", "Verfügbarkeit", "Mein Club", "Meine Daten", "Einstellungen", "Scanner verbinden"], Menü.Einträge(menü));
        Assert.Contains("ButtonSpeichern: Speichern [disabled]", P.Wähle(menü, "Einstellungen"));
        bildschirm = P.Öffne("Mein Club");
        Assert.Contains("EntryName: \"Grüner Daumen e.V.\" [disabled]", bildschirm);
        Assert.DoesNotContain("ButtonLogo", bildschirm);

        // Logs back in as anna so later tests run with her rights.
        P.Anmelden("anna", "geheim");
        P.WaitFor("NDV.labelTitel: Startseite");
    }

    [Fact]
    public void AdminIstNurLesbarSchreibenSchließtLesenEinUndOhneAuswahlWirdNichtsÜberschrieben()
    {
        string bildschirm = ÖffneBerechtigung();
        Assert.Contains("[13]: Verwaltung Artikel | Verwalten von Cannabis (= Pflanze, Samen, Steckling) | [ ] Einsehen | [ ] Verwenden", bildschirm);
        Assert.Contains("[13]: Verwaltung Artikel | Verwalten von Cannabis (= Pflanze, Samen, Steckling) | [x] Einsehen | [x] Verwenden", P.Send("tap Verwenden 13"));
        // Untapping Einsehen clears Verwenden as well.
        Assert.Contains("[13]: Verwaltung Artikel | Verwalten von Cannabis (= Pflanze, Samen, Steckling) | [ ] Einsehen | [ ] Verwenden", P.Send("tap Einsehen 13"));
        Assert.Contains("[12]: Bestand | Einsehen des Bestandes | [ ] Cannabis | [x] Material", P.Send("tap Material 12"));

        // Group 1, Admin, loads with both save buttons disabled, so it cannot be changed.
        bildschirm = P.Send("pick PickerGruppe 1");
        Assert.Contains("EntryName: \"Admin\"", bildschirm);
        Assert.Contains("ButtonSpeichern: Aktuelle Gruppe speichern [disabled]", bildschirm);
        Assert.Contains("ButtonNeu: Als neue Gruppe speichern [disabled]", bildschirm);
        P.Send("pick PickerGruppe 0");

        // With no group selected, neither saving the name into an existing group nor saving an
        // empty name as a new group may write anything. The two queries below check both cases.
        P.Send("type EntryName Überschrieben");
        Assert.Contains("Alert: Hinweis | Es wurde keine Gruppe ausgewählt.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        P.Send("type EntryName \"\"");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Equal("Admin", DB.DBC.AbfrageListe("SELECT gruppe FROM gruppe WHERE id = 1")[0][0]);
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM gruppe WHERE gruppe = 'Überschrieben'"));
    }
}
