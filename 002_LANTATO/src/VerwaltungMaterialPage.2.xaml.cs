/*
 * Edits materials. A picker of existing materials fills the fields for number, name, kind (Art),
 * power, stock and cost amounts with units, a follow-on work (Arbeit), and the stock and active
 * flags. Two kind properties matter: eigenschaften[0] picks the label of the power field, and
 * eigenschaften[1] picks the unit group for both unit pickers. A group value of 1 hides and locks
 * those pickers. Save builds one Material and posts it through PostMaterial; on success the
 * material list is reloaded and the form is reset. ContentView_Loaded attaches the stock checkbox
 * and cost picker handlers in code.
 */
using CommunityToolkit.Maui.Views;

namespace LANTATO;

public partial class VerwaltungMaterialPage : ContentView
{
    #region Konstruktor
    public VerwaltungMaterialPage()
	{
		InitializeComponent();

        EntryName.Text = "";
        EntryNummer.Text = "";
        EntryStrom.Text = "";
        EntryBestand.Text = "";
        EntryKosten.Text = "";
        PickerArt.SelectedIndex = 0;
        PickerArbeit.SelectedIndex = 0;
        CheckBoxBestand.IsChecked = true;
        CheckBoxAktiv.IsChecked = true;

        // The initial unit lists come from unit group 0.
        SetzeEinheit(index: 0);
        Bestandsverwaltung(aktiv: true);
        ButtonNeu.IsEnabled = false;
    }
    #endregion

    #region Allgemeine Methoden
    private void SetzeEinheit(int index)
    {
        SetzeEinheitHelfer(PickerBestand, index);
        SetzeEinheitHelfer(PickerKosten, index);
    }
    private void SetzeEinheitHelfer(MyPicker picker, int index)
    {
        // For a kind of unit group 1 the picker is hidden and locked to unit
        // gs.einheiten[1].einheiten[1]. Ids are 1-based, so id 3 gives index 2.
        if (PickerArt.SelectedIndex >= 0 && ((Art)PickerArt.SelectedItem).eigenschaften![1] == 1)
        {
            picker.IsVisible = false;
            picker.SelectedIndex = ((Einheit)gs.einheiten![1].einheiten![1]).id - 1;
            picker.IsEnabled = false;
            return;
        }

        // Liste mit korrekten Einheiten erstellen
        List<Einheit> le = [];

        // Only active units are listed. In many-units mode every active unit is kept. Otherwise
        // only units whose standard equals the id of the group's first unit are kept; with a first
        // id of 5, a unit with standard 5 is kept and one with standard 7 is dropped.
        for (int x = 0; x < gs.einheiten![index].einheiten!.Count; ++x)
        {
            Einheit e = ((Einheit)gs.einheiten[index].einheiten![x]);

            if (e.aktiv == true)
            {
                // Wenn Viele-Einheiten-Modus aktiviert ist => Alle Einheiten aufnehmen
                if (gs.ViewCurrent!.VieleEinheitenModus!.IsChecked)
                {
                    le.Add(e);
                }
                else
                {
                    // Wenn die Einheit die Standard-Einheit ist, wird sie aufgenommen
                    if (e.standard!.ToString() == ((Einheit)gs.einheiten![index].einheiten![0]).id.ToString())
                        le.Add(e);
                }
            }
        }

        picker.IsVisible = true;
        picker.ItemsSource = le;
        picker.SelectedIndex = 0;
        picker.IsEnabled = true;
    }
    private void Zurücksetzen()
    {
        // Array löschen und Picker aktualisieren, so a saved material shows as saved
        gb.materialien = new();
        MaterialListe ml = new();
        ml.Beladen();
        PickerMaterial.ItemsSource = ml.materialien;

        // Zurücksetzen
        EntryName.Text = "";
        EntryNummer.Text = "";
        EntryStrom.Text = "";
        EntryBestand.Text = "";
        EntryKosten.Text = "";
        PickerMaterial.SelectedIndex = -1;
        // The kind is reset before SetzeEinheit, because SetzeEinheitHelfer reads the selected
        // kind's group value.
        PickerArt.SelectedIndex = 0;
        PickerArbeit.SelectedIndex = 0;
        CheckBoxBestand.IsChecked = true;
        CheckBoxAktiv.IsChecked = true;

        // Einheiten Picker aktualisieren
        SetzeEinheit(index: 0);

        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;
    }
    private void Speichern(bool neu)
    {
        if ((neu || PickerMaterial.SelectedIndex >= 0) && EntryName.Text != null && EntryName.Text.Length > 0 &&
            PickerArt.SelectedIndex >= 0)
        {
            // Work id 1 counts as no work chosen and stops the save with a message.
            if (((Arbeit)PickerArbeit.SelectedItem!).id == 1)
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.KeineArbeitAusgewählt);
                return;
            }

            string? s;
            Material m = new()
            {
                nummer = EntryNummer.Text?.Trim(),
                name = EntryName.Text!.Trim(),
                art = (Art)PickerArt.SelectedItem!,
                strom = EntryStrom.Text?.Trim(),
                bestandsverwaltung = CheckBoxBestand.IsChecked,
                bestand = PickerBestand.ItemsSource == null ? "" : EntryBestand.Text?.Trim(),
                einheitBestand = PickerBestand.ItemsSource == null ? null : (Einheit)PickerBestand.SelectedItem!,
                artikelFolgen = PickerArbeit.SelectedIndex > 0 ? (Arbeit)PickerArbeit.SelectedItem! : null,
                kosten = PickerKosten.ItemsSource == null ? "" : EntryKosten.Text?.Trim(),
                einheitKosten = PickerKosten.ItemsSource == null ? null : (Einheit)PickerKosten.SelectedItem!,
                aktiv = CheckBoxAktiv.IsChecked,
            };

            if (!neu)
                m.id = (int)(PickerMaterial.SelectedItem as Material)!.id!;

            PostMaterial pm = new();
            (s, pm.materialZurück) = pm.SendePostMaterial(new MaterialListe
            {
                materialien = [m]
            }, neu);

            if (s.Length == 0)
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);
                Zurücksetzen();
                ErrorMessage.ErrorMessageAnzeigen(null);
            }
            else if (s.Equals(MFehlercode.keineRechte))
            {
                PickerMaterial.SelectedIndex = -1;
                ButtonSpeichern.IsEnabled = false;
                ButtonNeu.IsEnabled = true;
                s = Localization.KeineRechte + Localization.Zeile + (pm.materialZurück!.grund ?? "");
            }

            if (s.Length > 0)
                ErrorMessage.ErrorMessageAnzeigen(s);
        }
        else
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe1);
    }
    #endregion

    #region SelectedIndexChanged
    private void PickerMaterial_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PickerMaterial.SelectedItem is not Material m)
            return;

        EntryName.Text = m.name;
        EntryNummer.Text = m.nummer;
        CheckBoxBestand.IsChecked = m.bestandsverwaltung;
        EntryBestand.Text = m.bestand;
        EntryKosten.Text = m.kosten;
        CheckBoxAktiv.IsChecked = m.aktiv;

        // The current work is captured before PickerArbeit is changed below, because the fallback
        // index is derived from it.
        Arbeit arbeit = (Arbeit)PickerArbeit.SelectedItem!;

        // A set ID is used directly as the index; otherwise the 1-based id is shifted, so id 3
        // gives index 2.
        PickerArt.SelectedIndex = m.art.ID == null ? m.art.id - 1 : ((int)(long)m.art.ID);
        EntryStrom.Text = m.strom;
        // For a material with follow-on work, the index is its ID, or id - 1 if ID is null (id 4
        // gives 3). Without follow-on work, it comes from the captured work: id - 1 when its ID is
        // set, otherwise its id, or 1 if that is null.
        PickerArbeit.SelectedIndex = m.artikelFolgen == null ? arbeit.ID == null ? arbeit.id == null ? 1 : arbeit.id : arbeit.id - 1 : m.artikelFolgen.ID == null ? m.artikelFolgen.id - 1 : (int)(long)m.artikelFolgen.ID;
        // The units are assigned after the kind, whose change handler rebuilds the unit lists.
        PickerBestand.SelectedItem = m.einheitBestand;
        PickerKosten.SelectedItem = m.einheitKosten;

        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;
    }
    private void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (PickerArt.SelectedItem != null)
        {
            if (((Art)PickerArt.SelectedItem).eigenschaften![0] == 1)
                LabelStrom.Text = Localization.Verbrauch;
            else
                LabelStrom.Text = Localization.Anschlusswert;

            // The kind's eigenschaften[1] is passed as the index into gs.einheiten.
            SetzeEinheit(((Art)PickerArt.SelectedItem).eigenschaften![1]);
        }
    }
    private void Bestandsverwaltung(bool aktiv)
    {
        if (aktiv)
        {
            // Stock entry and unit are dimmed to 0.3 and disabled when stock tracking is off.
            EntryBestand.Opacity = 1;
            EntryBestand.IsEnabled = true;
            PickerBestand.Opacity = 1;
            PickerBestand.IsEnabled = true;
        }
        else
        {
            EntryBestand.Opacity = 0.3;
            EntryBestand.IsEnabled = false;
            PickerBestand.Opacity = 0.3;
            PickerBestand.IsEnabled = false;
        }
    }
    private void PickerArbeit_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Standard-Auswahl darf nicht ausgewählt werden -> Standard-Auswahl = index 0
        if (PickerArbeit.SelectedIndex == 0)
            PickerArbeit.SelectedIndex = 1;
    }
    private void PickerBestand_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    private void PickerKosten_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    #endregion

    #region OnLoad
    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Each handler is attached after UnRegisterAll is called on the same control, since Loaded
        // can run more than once.
        CheckBoxBestand.UnRegisterAll();
        CheckBoxBestand.ButtonKlickEvent += (sender, e) =>
        {
            // The stock checkbox drives whether the stock fields are enabled.
            Bestandsverwaltung(((CheckBoxView)sender!).IsChecked);
            ((CheckBoxView)sender!).Unfocus();
        };
        PickerKosten.UnRegisterAll();
        PickerKosten.SelectedIndexChanged += (sender, e) =>
        {
            // PickerKosten eigenständig scrollbar machen
            PickerKosten.ScrollToOption((Einheit)PickerKosten.SelectedItem!);
        };
    }
    #endregion

    #region Button
    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        Speichern(false);
    }
    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        Speichern(true);
    }
    #endregion
}
