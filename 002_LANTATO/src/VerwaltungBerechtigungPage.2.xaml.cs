/*
 * Manages permission groups. A picker selects a group and an entry holds its name, while a
 * collection of checkboxes shows the permissions from a GruppenListe bound on Loaded. Other
 * methods read that same list back from CollectionViewListe.ItemsSource. Save sends the group and
 * the list through PostBerechtigung. A group with id 1 is routed to AktivierungSpeichern instead,
 * which sets group activation flags. The read and write checkbox handlers store each toggle in the
 * bound item and can uncheck a paired box by simulating a tap on it.
 */
using CommunityToolkit.Maui.Views;
using UraniumUI.Material.Controls;
using CheckBox = UraniumUI.Material.Controls.CheckBox;

namespace LANTATO;

public partial class VerwaltungBerechtigungPage : ContentView
{
    #region Konstruktor
    public VerwaltungBerechtigungPage()
	{
		InitializeComponent();

        EntryName.Text = "";
        ButtonNeu.IsEnabled = false;
    }
    #endregion

    #region Allgemeine Methoden
    private void AktivierungSpeichern(bool adminGruppe)
    {
        // Nothing is changed unless a group other than picker index 0 is selected. The buttons
        // below are still switched in every case.
        if (PickerGruppe.SelectedIndex > 0)
        {
            GruppenListe gl = (GruppenListe)CollectionViewListe.ItemsSource!;

            foreach (Gruppe g in gl.gruppen!)
            {
                // A group that is already active is left alone and gets an informational message
                // in blue. The admin path uses its own text.
                if (g.aktiv == true)
                {
                    if (!adminGruppe)
                        ErrorMessage.ErrorMessageAnzeigen(Localization.EinstellungNichtVerändert, Color.FromRgba("#2196F3"));
                    else
                        ErrorMessage.ErrorMessageAnzeigen(Localization.AdministratorAktivieren, Color.FromRgba("#2196F3"));
                }
                else
                {
                    g.aktiv = true;

                    // The whole list is posted after each flag is set. A later inactive group
                    // therefore posts again, including the flags set before it.
                    string s = Post.PostDaten<GruppenListe>(PostZiel.BERECHTIGUNG_SPEICHERN, gl);

                    if (s.Length == 0)
                        ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);

                    ErrorMessage.ErrorMessageAnzeigen(s);
                }
            }
        }

        ButtonSpeichern.IsEnabled = false;
        ButtonNeu.IsEnabled = true;
    }
    private void Zurücksetzen()
    {
        // Index 1 replaces the cached group list and reloads the picker from a fresh GruppenListe.
        if (PickerGruppe.SelectedIndex == 1)
        {
            // Array löschen und Picker aktualisieren
            gb.gruppenListe = new();
            GruppenListe gl = new();
            gl.Beladen();
            PickerGruppe.ItemsSource = gl.gruppen;
        }

        EntryName.Text = "";
        PickerGruppe.SelectedIndex = -1;

        // Visible view x and item x are assumed to match. Each row's box is unchecked, its
        // Berechtigung flag is cleared and the row is redrawn.
        for (int x = 0; x < CollectionViewListe.GetVisibleItemsCount(); ++x)
        {
            CheckBoxView cbv = (CheckBoxView)CollectionViewListe.GetVisibleViewByIndex(x)!;

            cbv.IsChecked = false;

            ((Berechtigung)CollectionViewListe.GetItemByIndex(x)!).aktiv = false;
            CollectionViewListe.UpdateView(x);
        }
    }
    private void Speichern(bool neu)
    {
        // An update needs a selected group, and both paths need a non-empty name.
        if ((neu || PickerGruppe.SelectedIndex >= 0) && EntryName.Text != null && EntryName.Text.Length > 0)
        {
            string s;
            Gruppe g = new()
            {
                name = EntryName.Text!.Trim(),
            };

            if (!neu)
                g.id = (PickerGruppe.SelectedItem as Gruppe)!.id;

            GruppenListe gl = (GruppenListe)CollectionViewListe.ItemsSource!;

            // Group id 1 never goes through PostBerechtigung. It only has its activation saved,
            // and the method returns.
            if (g.id == 1)
            {
                AktivierungSpeichern(true);
                return;
            }

            // The call returns the error text and the permissions, and stores the server's reason
            // on the bound list.
            PostBerechtigung pb = new();
            (s, pb.berechtigungen, gl.grund) = pb.SendePostBerechtigung(g, gl, neu);

            // The missing-rights check comes first. Its rewritten s is non-empty, so the success
            // block below is skipped.
            if (s.Equals(MFehlercode.keineRechte))
            {
                PickerGruppe.SelectedIndex = -1;
                ButtonSpeichern.IsEnabled = false;
                ButtonNeu.IsEnabled = true;
                s = Localization.KeineRechte + Localization.Zeile + (gl.grund ?? "");
            }

            if (s.Length == 0)
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);
                Zurücksetzen();
                ErrorMessage.ErrorMessageAnzeigen(null);
            }

            if (s.Length > 0)
                ErrorMessage.ErrorMessageAnzeigen(s);
        }
        else
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe1);
    }
    #endregion

    #region SelectedIndexChanged
    private void PickerGruppe_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A reset sets the index to -1, which raises this event again.
        if (PickerGruppe.SelectedIndex < 0)
            return;

        GruppenListe gl = (GruppenListe)CollectionViewListe.ItemsSource!;

        // The name is read from gl.gruppen at the picker's index, so the picker's order must match
        // that list.
        EntryName.Text = gl.gruppen![PickerGruppe.SelectedIndex].name;

        CollectionViewListe.UpdateView();
        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;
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

    #region CheckBoxView
    private void CheckBoxViewR_ButtonKlickEvent(object sender, EventArgs e)
    {
        // Read boxes pass w = false and write boxes pass w = true, each with the sender's own
        // index.
        CheckBoxViewButtonKlickEvent((CheckBoxView)sender!, false, ((CheckBoxView)sender!).index);
    }
    private void CheckBoxViewW_ButtonKlickEvent(object sender, EventArgs e)
    {
        CheckBoxViewButtonKlickEvent((CheckBoxView)sender!, true, ((CheckBoxView)sender!).index);
    }
    /// <summary>
    /// The toggle is written back into the item before the view refresh. A checked read box sends a
    /// tap to the visible box with index + 2, and a write box to index + 4, when that box is checked,
    /// so it is unchecked. For example, read at 3 taps 5. The tap runs that box's own handler.
    /// </summary>
    private void CheckBoxViewButtonKlickEvent(CheckBox cbvAusgang, bool w, int index)
    {
        cbvAusgang.ToggleCheckBox();

        ((Berechtigung)CollectionViewListe.GetItemByIndex(index)!).aktiv = cbvAusgang.IsChecked;

        CollectionViewListe.UpdateView(index);

        // Checkbox-Lese/Schreibrecht wurde bestätigt -> Andere Checkbox deaktivieren
        if (cbvAusgang.IsChecked)
        {
            int anfang, ende;

            // A write box scans visible positions 1 to index - 1, and a read box scans from index
            // + 1 to the visible count. For example, a write box at 2 checks only position 1,
            // looking for a box whose index is 6.
            if (w)
            {
                anfang = 1;
                ende = index;
            }
            else
            {
                anfang = index + 1;
                ende = CollectionViewListe.GetVisibleItemsCount()!;
            }

            for (int x = anfang; x < ende; ++x)
            {
                CheckBoxView cbv = (CheckBoxView)CollectionViewListe.GetVisibleViewByIndex(x)!;

                int ziel;

                if (w)
                    ziel = 4;
                else
                    ziel = 2;

                if (cbv.index == index + ziel && cbv.IsChecked)
                {
                    // The simulated tap toggles that box off. Because it ends unchecked, its own
                    // handler skips this scan, so the chain stops after one step.
                    cbv.TapGestureRecognizer.SendTapped(null);
                }
            }
        }
    }
    #endregion

    #region OnLoad
    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // alle Grupppendaten und Rechte anzeigen
        GruppenListe gl = new();
        gl.Beladen();
        // The other handlers cast ItemsSource back to GruppenListe, so this binding must be in
        // place before they run.
        CollectionViewListe.ItemsSource = gl;
    }
    #endregion
}
