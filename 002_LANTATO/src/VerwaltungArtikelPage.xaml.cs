/*
 * Edits articles (name, breeder, active flag, colour). Choosing an article in PickerSorte copies
 * its stored row into the form and records its ID in GewählteID. The save button then updates that
 * article, while the new button inserts one from the same fields. Both go through Speichern, which
 * checks required fields, writes through the shared Datenbank and refreshes the shell's management
 * data.
 */
using CommunityToolkit.Maui.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANTATO;

public partial class VerwaltungArtikelPage : ContentView
{
	private AppShell MainInstance;
	private Datenbank DB;

	/// <summary>
	/// The pickers and the colour list read their sources from the shared AppShell instance, so all
	/// views using those lists see the same data.
	/// </summary>
	public VerwaltungArtikelPage()
	{
		MainInstance = AppShell.Instance;
		DB = MainInstance.DB;

		InitializeComponent();
		PickerSorte.ItemsSource = MainInstance.ArtikelNamen;
		PickerZüchter.ItemsSource = MainInstance.ZüchterNamen;
		CollectionViewFarben.SetBinding(ItemsView.ItemsSourceProperty, new Binding { Source = MainInstance.FarbenDiagramm });
		GridHaupt.BindingContext = MainInstance.BindingVerwaltungArtikel;
	}

    /// <summary>
    /// Empty means no article is loaded, and the save button then refuses to update.
    /// </summary>
    private string GewählteID = "";

	private void Zurücksetzen()
	{
		GewählteID = "";
		EntryName.Text = "";
		CollectionViewFarben.SelectedItem = null;
		PickerZüchter.Zurücksetzen(false);
    }

    /// <summary>
    /// neu chooses insert (true) or update of GewählteID (false).
    /// </summary>
    private void Speichern(bool neu)
    {
		var Vollständig = MainInstance.KontrollePflichtfelder(new List<View>()
		{
			EntryName,
            PickerZüchter,
        });

        if (Vollständig)
        {
            bool Erfolgreich = true;
            // The breeder picker's index is used as a position in ZüchterIDs, so that list must
            // line up with ZüchterNamen.
            string ZüchterID = MainInstance.ZüchterIDs[PickerZüchter.SelectedIndex];

            FarbeAuswahl GewählteFarbe = null;
            // An explicit list selection wins; otherwise the entry marked Gewählt is used, and
            // with neither, Farbe stays null.
            if (CollectionViewFarben.SelectedItem != null)
            {
                GewählteFarbe = CollectionViewFarben.SelectedItem as FarbeAuswahl;
            }
            else
            {
                GewählteFarbe = MainInstance.FarbenDiagramm.FirstOrDefault(x => x.Gewählt == true);
            }

            string Farbe = GewählteFarbe?.Hex;

            if (neu)
            {
                Erfolgreich = DB.HinzuArtikel(ZüchterID, EntryName.Text, CheckBoxAktiv.IsChecked, Farbe, out _);
            }
            else
            {
                Erfolgreich = DB.ÄndernArtikel(GewählteID, ZüchterID, EntryName.Text, CheckBoxAktiv.IsChecked, Farbe);
            }

            if (Erfolgreich == true)
            {
                MainInstance.AnzeigeNachrichtKurz("Gespeichert");
                MainInstance.AktualisiereVerwaltung(true);

                // With no article selected, the form is cleared here; otherwise PickerSorte's own
                // Zurücksetzen is called.
                if (PickerSorte.SelectedIndex == -1)
                {
                    Zurücksetzen();
                }
                else
                {
                    PickerSorte.Zurücksetzen(false);

                }
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen. Bitte erneut versuchen.");
            }
        }
    }

    private void PickerSorte_SelectedIndexChanged(object sender, EventArgs e)
    {
        int Index = PickerSorte.SelectedIndex;

        if (Index >= 0)
        {
            // ArtikelDaten is read at the picker's index, so it must be in the same order as
            // ArtikelNamen.
            var Daten = MainInstance.ArtikelDaten[Index];
            GewählteID = Daten[DB.IndexArtikelID];
            EntryName.Text = Daten[DB.IndexArtikelSorte];
            // IndexOf gives -1 when the stored breeder ID is not in ZüchterIDs, leaving the
            // breeder picker unselected.
            PickerZüchter.SelectedIndex = MainInstance.ZüchterIDs.IndexOf(Daten[DB.IndexArtikelZID]);
            CheckBoxAktiv.IsChecked = Daten[DB.IndexArtikelAktiv] == "1";
            CollectionViewFarben.SelectedItem = null;

            string gespeicherteFarbe = Daten[DB.IndexArtikelFarbe];
            foreach (var item in MainInstance.FarbenDiagramm.Where(x => x.Gewählt = true))
            {
                item.Gewählt = false;
            }
            // An empty stored colour, or one with no matching Hex, marks the first FarbenDiagramm
            // entry instead.
            if (gespeicherteFarbe.Length > 0)
            {
                var Treffer = MainInstance.FarbenDiagramm.FirstOrDefault(x => x.Hex == gespeicherteFarbe);
                if (Treffer != null)
                {
                    Treffer.Gewählt = true;
                }
                else
                {
                    MainInstance.FarbenDiagramm[0].Gewählt = true;
                }
            }
            else
            {
                MainInstance.FarbenDiagramm[0].Gewählt = true;
            }
        }
        else
        {
            Zurücksetzen();
        }
    }

    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
		if (GewählteID.Length > 0)
		{
			Speichern(false);
		}
		else
		{
            MainInstance.AnzeigeNachrichtLang("Es wurde keine Sorte ausgewählt.");
		}
    }

    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        // Inserts even when an article is loaded, so an existing article's fields can serve as a
        // template for a new one.
        Speichern(true);
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        if (PickerSorte.SelectedIndex < 0)
        {
            PickerSorte.Zurücksetzen(true);
        }

        if (PickerZüchter.SelectedIndex < 0)
        {
            PickerZüchter.Zurücksetzen(true);
        }
    }
}
