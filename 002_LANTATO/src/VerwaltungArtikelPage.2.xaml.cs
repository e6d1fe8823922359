/*
 * Edits articles. A picker lists the existing articles, and choosing one copies its name, active
 * flag and colours into the form. Save sends the form as one article list through PostArtikel,
 * carrying the selected article's id, while New sends it without an id. An empty result string
 * means success and resets the form. The missing-rights code instead disables Save, enables New
 * and shows the server's reason. The picker's items are handed over through
 * gs.Auswahl.artikelAnzeige, which ContentView_Loaded takes once and then clears.
 */
using Plugin.Maui.Audio;


namespace LANTATO;

public partial class VerwaltungArtikelPage : ContentView
{
    #region Konstruktor
    public VerwaltungArtikelPage()
	{
		InitializeComponent();

        EntryName.Text = "";
        CheckBoxAktiv.IsChecked = true;

        CollectionViewFarben.SetzeArtikelFarben(new FarbeArtikel());
        // New starts disabled; in this view only the missing-rights branch of Speichern enables
        // it.
        ButtonNeu.IsEnabled = false;
    }
    #endregion

    #region Allgemeine Methoden
    private void Zurücksetzen()
    {
        // When picker index 1 is selected, the cached outgoing list is cleared and reloaded. The
        // fresh list for that index is parked in gs.Auswahl.artikelAnzeige for the next Loaded to
        // pick up.
        if (PickerSorte.SelectedIndex == 1)
        {
            // Array löschen und Picker aktualisieren
            gb.artikel.ArrayLöschen((int)Artikel.Sorte.Ausgang);
            ArtikelListe al = new();
            al.Beladen();
            gs.Auswahl.artikelAnzeige = al.Artikel![PickerSorte.SelectedIndex].ToArray();
        }

        EntryName.Text = "";
        PickerSorte.SelectedIndex = -1;
        CheckBoxAktiv.IsChecked = true;
        CollectionViewFarben.SetzeArtikelFarben(new FarbeArtikel());

        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;
    }
    private void Speichern(bool neu)
    {
        // An update needs a selected article, and both paths need a non-empty name, which is
        // trimmed below.
        if ((neu || PickerSorte.SelectedIndex >= 0) && EntryName.Text != null && EntryName.Text.Length > 0)
        {
            string? s;
            Artikel a = new()
            {
                name = EntryName.Text!.Trim(),
                aktiv = CheckBoxAktiv.IsChecked,
                farben = CollectionViewFarben.GetArtikelFarben()
            };

            // Only an update carries the id of the article selected in the picker.
            if (!neu)
                a.id = (int)(PickerSorte.SelectedItem as Artikel)!.id!;

            PostArtikel pa = new();
            (s, pa.artikelZurück) = pa.SendePostArtikel(new ArtikelListe
            {
                artikel = [a]
            }, neu);

            // An empty string is the success case, so the form is cleared and the picker
            // deselected.
            if (s.Length == 0)
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);
                Zurücksetzen();
                ErrorMessage.ErrorMessageAnzeigen(null);
            }
            else if (s.Equals(MFehlercode.keineRechte))
            {
                // In the missing-rights case s is replaced by a text that includes the server's
                // reason, so the check below always shows it.
                PickerSorte.SelectedIndex = -1;
                ButtonSpeichern.IsEnabled = false;
                ButtonNeu.IsEnabled = true;
                s = Localization.KeineRechte + Localization.Zeile + (pa.artikelZurück!.grund ?? "");
            }

            if (s.Length > 0)
                ErrorMessage.ErrorMessageAnzeigen(s);
        }
        else
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe1);
    }
    #endregion

    #region SelectedIndexChanged
    private void PickerSorte_SelectedIndexChanged(object sender, EventArgs e)
    {
        // This also returns when a reset sets the index to -1 and SelectedItem becomes null.
        if (PickerSorte.SelectedItem is not Artikel a)
            return;

        EntryName.Text = a.name;
        CheckBoxAktiv.IsChecked = a.aktiv;
        CollectionViewFarben.SetzeArtikelFarben(a.farben!);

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

    #region OnLoad
    private void ContentView_Loaded(object sender, EventArgs e)
    {
        if (gs.Auswahl.artikelAnzeige != null)
        {
            // The hand-over is one-shot: clearing it keeps a later load from reusing a stale list.
            PickerSorte.ItemsSource = gs.Auswahl.artikelAnzeige;
            gs.Auswahl.artikelAnzeige = null;
        }
    }
    #endregion
}
