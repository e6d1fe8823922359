/*
 * Tests the goods-in page: booking seeds and cuttings from a supplier, booking material with stock
 * keeping, and refusing an empty list or a missing supplier. Stock is read before and after, so
 * each check is a difference rather than an absolute value. Tests that switch to material mode
 * tick CheckBoxSamen at the end, and the refusal test removes its row and empties the address.
 * This returns the shared fixture to the seed view with an empty list.
 */
namespace LANTATO.Tests;

public class WareneingangTests : IClassFixture<LagerProgramm>
{
    readonly LagerProgramm P;

    public WareneingangTests(LagerProgramm p) => P = p;

    int Bestand(string spalte) => int.Parse(P.Wert("SELECT " + spalte + " FROM artikel WHERE id = 1"));

    [Fact]
    public void SamenUndStecklingeVomAbgeberErhöhenDenBestand()
    {
        int feminin = Bestand("bestand_samen_feminin"), auto = Bestand("bestand_samen_auto"), stecklinge = Bestand("bestand_steckling");
        P.Seite("Wareneingang");
        // Picker entries 1 and 2 become two list rows. Row 0 gets 3 in Entry1 and 1 in Entry1#2,
        // and row 1 gets 4; the assertions map these to female seeds, auto seeds and cuttings.
        P.Send("pick PickerSorten 1");
        P.Send("tap ButtonHinzu");
        P.Send("pick PickerSorten 2");
        P.Send("tap ButtonHinzu");
        P.Send("type Entry1 0 3");
        P.Send("type Entry1#2 0 1");
        P.Send("type Entry1 1 4");
        P.Send("type EntryAbgeberName Samenbank GmbH");
        P.Send("type EditorAbgeberAnschrift Hauptstr. 1, 12345 Berlin");

        string bildschirm = P.Send("tap ButtonAbschließen");

        Assert.Contains("Toast: Erfolgreich", bildschirm);
        Assert.Contains("MengenViewSorten: 0 items", bildschirm);
        Assert.Equal(feminin + 3, Bestand("bestand_samen_feminin"));
        Assert.Equal(auto + 1, Bestand("bestand_samen_auto"));
        Assert.Equal(stecklinge + 4, Bestand("bestand_steckling"));
        // Ordered by position, the rows are F 3, A 1 and - 4. Supplier name and address are
        // checked only on the first row, and the later rows are compared from the art column on
        // through Skip(2).
        var zeilen = P.Abfrage("SELECT lieferant, adresse, art, anzahl FROM wareneingang, wareneingang_has_vermehrung WHERE wareneingang_datum = datum ORDER BY position");
        Assert.Equal(new[] { "Samenbank GmbH", "Hauptstr. 1, 12345 Berlin", "F", "3" }, zeilen[0]);
        Assert.Equal(new[] { "A", "1" }, zeilen[1].Skip(2));
        Assert.Equal(new[] { "-", "4" }, zeilen[2].Skip(2));
    }

    [Fact]
    public void MaterialMitBestandsverwaltungWirdEingebucht()
    {
        // The amount is typed as "2,5" but read back with the invariant culture, so it must come
        // back exactly 2.5 higher.
        double bestand = double.Parse(P.Wert("SELECT bestand FROM material WHERE name = 'Dünger'"), System.Globalization.CultureInfo.InvariantCulture);
        P.Seite("Wareneingang");
        Assert.Contains("[1] Dünger", P.Send("check CheckBoxMaterial"));
        P.Send("pick PickerMaterial 1");
        // A new material row starts with amount 0 in its unit, l.
        Assert.Contains("Dünger | Menge | \"0\" | l", P.Send("tap ButtonHinzu"));
        P.Send("type Entry1 0 2,5");

        string bildschirm = P.Send("tap ButtonAbschließen");

        Assert.Contains("Toast: Erfolgreich", bildschirm);
        Assert.Equal(bestand + 2.5, double.Parse(P.Wert("SELECT bestand FROM material WHERE name = 'Dünger'"), System.Globalization.CultureInfo.InvariantCulture));
        P.Send("check CheckBoxSamen");
    }

    [Fact]
    public void LeereListeUndFehlenderAbgeberWerdenAbgelehnt()
    {
        P.Seite("Wareneingang");
        // The empty-list message depends on the mode: seeds/cuttings by default, materials once
        // CheckBoxMaterial is ticked.
        Assert.Contains("Alert: Hinweis | Die Liste ist leer. Bitte Samen/Steckling hinzufügen", P.Send("tap ButtonAbschließen"));
        P.Send("answer Okay");
        P.Send("check CheckBoxMaterial");
        Assert.Contains("Alert: Hinweis | Die Liste ist leer. Bitte Materialien/Elektrogeräte hinzufügen", P.Send("tap ButtonAbschließen"));
        P.Send("answer Okay");
        P.Send("check CheckBoxSamen");

        P.Send("pick PickerSorten 1");
        P.Send("tap ButtonHinzu");
        P.Send("type Entry1 0 2");
        P.Send("type EntryAbgeberName Samenbank GmbH");
        P.Send("type EditorAbgeberAnschrift \"\"");
        // A supplier needs both a name and an address. Either one missing alone gives the same
        // alert, and the query shows that nothing with this address was stored.
        Assert.Contains("Alert: Hinweis | Es wurde kein Abgeber eingetragen", P.Send("tap ButtonAbschließen"));
        P.Send("answer Okay");
        P.Send("type EntryAbgeberName \"\"");
        P.Send("type EditorAbgeberAnschrift Hauptstr. 1");
        Assert.Contains("Alert: Hinweis | Es wurde kein Abgeber eingetragen", P.Send("tap ButtonAbschließen"));
        P.Send("answer Okay");

        Assert.Empty(P.Abfrage("SELECT lfd_nr FROM wareneingang WHERE adresse = 'Hauptstr. 1'"));
        P.Send("tap ButtonEntfernen 0");
        P.Send("type EditorAbgeberAnschrift \"\"");
    }
}
