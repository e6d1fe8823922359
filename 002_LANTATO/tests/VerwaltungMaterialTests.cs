/*
 * UI tests for the material page, run on a shared logged-in program with menu entry 15 open. Each
 * test fills entries and pickers by text command, saves with ButtonNeu or ButtonSpeichern, and
 * checks the material row through Material, whose ten columns are read by index.
 * Verbrauchsmaterial saves a consumable and returns its picker position, and later picks reuse
 * that position to reload it. The unit test also writes a care diary entry through Datenbank, so
 * it can see whether a unit change converts stored amounts.
 */
using System.Collections.ObjectModel;

namespace LANTATO.Tests;

public class VerwaltungMaterialTests : IClassFixture<AngemeldetesProgramm>
{
    readonly Programm P;
    /// <summary>
    /// This Datenbank instance carries PersonID 1, unlike those of the other test classes.
    /// </summary>
    readonly Datenbank DB = new() { PersonID = "1" };

    public VerwaltungMaterialTests(AngemeldetesProgramm p)
    {
        P = p;
        P.Send("tap NDV.ButtonHamburger");
        P.Send("select NDV.CollectionViewMenü 15");
    }

    /// <summary>
    /// The column indexes used below are 3 for the work unit, 4 for stock tracking and 7 for the
    /// cost.
    /// </summary>
    List<string> Material(string name) => DB.DBC.AbfrageListe("SELECT materialart_id, aktiv, nummer, arbeits_einheit_id, bestandsverwaltung, bestand, bestand_einheit_id, kosten, kosten_einheit_id, strom FROM material WHERE name = '" + name + "'")[0];

    /// <summary>Saves a consumable in ml (picker item 4) and returns its position in PickerMaterial.</summary>
    int Verbrauchsmaterial(string name)
    {
        P.Send("type EntryName " + name);
        P.Send("pick PickerArt 1");
        P.Send("pick PickerArbeit 4");
        P.Send("type EntryKosten 0,02");
        string bildschirm = P.Send("tap ButtonNeu");
        Assert.Contains("Toast: Gespeichert", bildschirm);
        // Reads n from the first "[n] name" on the saved screen. The word boundary stops a longer
        // name with the same start from matching, and int.Parse throws when nothing matched.
        return int.Parse(System.Text.RegularExpressions.Regex.Match(bildschirm, @"\[(\d+)\] " + name + @"\b").Groups[1].Value);
    }

    [Fact]
    public void MaterialUndElektrogerätAnlegenUndÄndern()
    {
        P.Send("type EntryName Lüfter");
        P.Send("type EntryNummer L-7");
        P.Send("pick PickerArt 2");
        P.Send("pick PickerArbeit 1");
        P.Send("type EntryBestand 2");
        P.Send("type EntryKosten 40");
        P.Send("type EntryStrom 35");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonNeu"));
        // Picker item 1 of PickerArbeit is stored as unit 5, and because no other unit was picked,
        // the stock and cost units follow it. Stock tracking is on by default. Decimals come back
        // with their column's scale, such as 2.000 and 40.0000.
        Assert.Equal(["2", "1", "L-7", "5", "1", "2.000", "5", "40.0000", "5", "35.00"], Material("Lüfter"));

        int position = Verbrauchsmaterial("Erde");
        // "0,02" is read with a decimal comma and stored as 0.0200. ml is stored as unit 1, and
        // with no number entered the number stays empty.
        Assert.Equal(["1", "1", "", "1", "1", "0.000", "1", "0.0200", "1", "0.00"], Material("Erde"));

        string bildschirm = P.Send("pick PickerMaterial " + position);
        Assert.Contains("EntryName: \"Erde\"", bildschirm);
        Assert.Contains("[1] Verbrauchsmaterial *", bildschirm);
        P.Send("check CheckBoxAktiv");
        P.Send("check CheckBoxBestand");
        P.Send("type EntryBestand 20");
        // Item 5 (l) is in the same group as ml, so only the stock unit changes, to 2, while the
        // work and cost units stay at 1.
        P.Send("pick PickerBestand 5");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        Assert.Equal(["1", "0", "", "1", "0", "20.000", "2", "0.0200", "1", "0.00"], Material("Erde"));

        // "Bestand verwalten" is the loaded material's own.
        P.Send("pick PickerMaterial " + LagerProgramm.Eintrag(P.Send("show"), "PickerMaterial", "Lüfter"));
        P.Send("type EntryKosten 45");
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        // Lüfter still has stock tracking (index 4) after Erde had it cleared, and its new cost is
        // stored.
        Assert.Equal(["1", "45.0000"], Material("Lüfter").Where((_, i) => i is 4 or 7));
        P.Send("pick PickerMaterial " + position);
        Assert.Contains("Toast: Gespeichert", P.Send("tap ButtonSpeichern"));
        // Saving Erde again keeps its own cleared stock-tracking flag.
        Assert.Equal("0", Material("Erde")[4]);
    }

    [Fact]
    public void NeueArbeitseinheitRechnetAltePflegeeinträgeNurAufWunschUm()
    {
        int position = Verbrauchsmaterial("Dünger");
        string id = DB.DBC.AbfrageListe("SELECT id FROM material WHERE name = 'Dünger'")[0][0];
        // A care entry of 500 ml, written as the care action writes it.
        List<string> pflanze = DB.HinzuCannabis("1", 1, 0, 0, 0, 0);
        Assert.True(DB.HinzuTagebuch("Pflege", "1", pflanze, new ObservableCollection<AktionDetails> { new() { ArtikelID = id, Menge1 = 500, EinheitID1 = "1" } }));
        // Local function that returns the care entry's amount and unit as "amount unit".
        string Pflege() => string.Join(" ", DB.DBC.AbfrageListe("SELECT anzahl, einheit_id FROM tagebuch_has_material WHERE material_id = " + id)[0]);

        P.Send("pick PickerMaterial " + position);
        P.Send("pick PickerArbeit 5");
        string bildschirm = P.Send("tap ButtonSpeichern");
        Assert.Contains("Alert: Frage | Die Arbeitseinheit wurde geändert.", bildschirm);
        // Nein keeps the old entries as they are but still saves the new unit 2.
        P.Send("answer Nein");
        Assert.Equal("500.000 1", Pflege());
        Assert.Equal("2", Material("Dünger")[3]);

        P.Send("pick PickerMaterial " + position);
        P.Send("pick PickerArbeit 4");
        P.Send("tap ButtonSpeichern");
        P.Send("answer Ja");
        // Switches back to ml with Ja. The entry is already in ml (unit 1), so 500.000 stays.
        Assert.Equal("500.000 1", Pflege());

        P.Send("pick PickerMaterial " + position);
        P.Send("pick PickerArbeit 5");
        P.Send("tap ButtonSpeichern");
        Assert.Contains("Toast: Gespeichert", P.Send("answer Ja"));
        // Switches to l with Ja, so 500 ml becomes 0.500 in unit 2.
        Assert.Equal("0.500 2", Pflege());

        // A unit of another group asks nothing.
        P.Send("pick PickerMaterial " + position);
        P.Send("pick PickerArbeit 2");
        Assert.DoesNotContain("Alert:", P.Send("tap ButtonSpeichern"));
        Assert.Equal("0.500 2", Pflege());
    }

    [Fact]
    public void PflichtfelderUndEinheitengruppenWerdenGeprüft()
    {
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Contains("Alert: Hinweis | Es wurde kein Material ausgewählt.", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");

        // ml: the other pickers follow; l (same group) leaves them; g (other group) moves them.
        string bildschirm = P.Send("pick PickerArbeit 4");
        Assert.Contains("PickerBestand: [0] Bitte auswählen, [1] Stück, [2] g, [3] kg, [4] ml *, [5] l", bildschirm);
        bildschirm = P.Send("pick PickerBestand 5");
        Assert.Contains("PickerArbeit: [0] Bitte auswählen, [1] Stück, [2] g, [3] kg, [4] ml *, [5] l", bildschirm);
        Assert.Contains("PickerKosten: [0] Bitte auswählen, [1] Stück, [2] g, [3] kg, [4] ml *, [5] l", bildschirm);
        // g in the cost picker leaves the ml group, so the work and stock pickers both move to g.
        bildschirm = P.Send("pick PickerKosten 2");
        Assert.Contains("PickerArbeit: [0] Bitte auswählen, [1] Stück, [2] g *, [3] kg, [4] ml, [5] l", bildschirm);
        Assert.Contains("PickerBestand: [0] Bitte auswählen, [1] Stück, [2] g *, [3] kg, [4] ml, [5] l", bildschirm);

        P.Send("type EntryName Ohne Art");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonNeu"));
        P.Send("answer Okay");
        Assert.Empty(DB.DBC.AbfrageListe("SELECT id FROM material WHERE name = 'Ohne Art'"));
        // Clears the name so the form starts empty for the next test.
        P.Send("type EntryName \"\"");
    }
}
