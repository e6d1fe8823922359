/*
 * Lets the user edit an existing material or add a new one. Choosing an entry in PickerMaterial
 * copies its stored row from MainInstance.MaterialDaten into the entries, check boxes and pickers,
 * and the save buttons hand those values back to the Datenbank. The three unit pickers are kept in
 * step by SetzeEinheit, and the UserInteraktion flag stops their change events from reacting to
 * indexes the code sets itself. Speichern checks the mandatory fields, writes the row, may offer
 * to move past entries to a new work unit, then refreshes and clears the form.
 */
namespace LANTATO;

//************************************************************************************************************************
public partial class VerwaltungMaterialPage : ContentView
{
	//-----------------------------------------------------------------------------------
	private AppShell MainInstance;
	private Datenbank DB;

	/// <summary>
	/// ID of the loaded material; empty means none is loaded, which ButtonSpeichern_Clicked treats
	/// as nothing to update.
	/// </summary>
	private string GewählteID = "";
	/// <summary>
	/// Work unit the loaded material had when it was read, kept so Speichern can tell whether the
	/// user picked a different one.
	/// </summary>
	private Einheit AktArbeitEinheit;

	/// <summary>
	/// False while code sets picker indexes, so the unit pickers' handlers skip SetzeEinheit and do
	/// not overwrite each other's loaded values.
	/// </summary>
	private bool UserInteraktion;

	//-----------------------------------------------------------------------------------
	public VerwaltungMaterialPage()
	{
		MainInstance = AppShell.Instance;
		DB = MainInstance.DB;

		InitializeComponent();

		PickerMaterial.ItemsSource = MainInstance.MaterialNamenAlle;
		PickerArt.Items.Add("Bitte auswählen");
		PickerArt.Items.Add("Verbrauchsmaterial");
		PickerArt.Items.Add("Elektrogerät");

		// All three unit pickers share EinheitNamen, so a picker index is also an index into
		// Einheiten and EinheitenIDs, which SetzeEinheitHelfer and Speichern rely on.
		PickerArbeit.ItemsSource = MainInstance.EinheitNamen;
		PickerBestand.ItemsSource = MainInstance.EinheitNamen;
		PickerKosten.ItemsSource = MainInstance.EinheitNamen;

		GridHaupt.BindingContext = MainInstance.BindingVerwaltungMaterial;

		// Only set after the pickers are filled, so index changes during setup are not handled as
		// user choices.
		UserInteraktion = true;
	}

	//-----------------------------------------------------------------------------------
	private void SetzeEinheit(int index)
	{
		// spart if-Anweisungen

		SetzeEinheitHelfer(PickerArbeit, index);
		// The picker that raised the change is passed too; for it index equals its own
		// SelectedIndex, so the helper leaves it unchanged.
		SetzeEinheitHelfer(PickerBestand, index);
		SetzeEinheitHelfer(PickerKosten, index);
	}

	//-----------------------------------------------------------------------------------
	private void SetzeEinheitHelfer(MyPicker picker, int index)
	{
		// -1 means the source picker was cleared; the other pickers keep their units.
		if (index == -1) { return; }

		if (picker.SelectedIndex == -1)
		{
			// noch nichts gewählt
			picker.SelectedIndex = index;
			return;
		}

		if (index != picker.SelectedIndex)
		{
			Einheit eNeu = MainInstance.Einheiten[index];
			Einheit eAkt = MainInstance.Einheiten[picker.SelectedIndex];
			// Units of the same Gruppe are left alone; only a different Gruppe is replaced.
			// Example: work unit set to index 3, Kosten picker at 5: if Einheiten[3].Gruppe equals
			// Einheiten[5].Gruppe, Kosten stays at 5, otherwise it becomes 3.
			if (eNeu.Gruppe != eAkt.Gruppe)
			{
				picker.SelectedIndex = index;
			}
		}
	}

	//-----------------------------------------------------------------------------------
	private void Zurücksetzen()
	{
		// With the ID cleared, a following ButtonSpeichern click refuses to update.
		GewählteID = "";

		EntryName.Text = "";

		EntryBestand.Text = "";
		EntryKosten.Text = "";
		EntryStrom.Text = "";
		EntryNummer.Text = "";
		CheckBoxBestand.IsChecked = true;

		PickerArt.Zurücksetzen(false);
		PickerArbeit.Zurücksetzen(false);
		PickerBestand.Zurücksetzen(false);
		PickerKosten.Zurücksetzen(false);
	}

	//-----------------------------------------------------------------------------------
	private async void Speichern(bool neu)
	{
		// Saving is only attempted when KontrollePflichtfelder accepts all five views; otherwise
		// the method does nothing here.
		List<View> ViewPflichts = new() { EntryName, PickerArt, PickerArbeit, PickerBestand, PickerKosten };

		if (MainInstance.KontrollePflichtfelder(ViewPflichts))
		{
			bool erfolgreich = true;

			// Numbers are read with 0 passed as the fallback value.
			double bestand = MainInstance.TextToDouble(EntryBestand, 0);
			double kosten = MainInstance.TextToDouble(EntryKosten, 0);
			double strom = MainInstance.TextToDouble(EntryStrom, 0);
			string art = "";
			// Picker index 0 maps to art "1" and index 1 to art "2", as when loading. Any other
			// index leaves art empty.
			switch (PickerArt.SelectedIndex)
			{
				case 0:
					art = Datenbank.MaterialArtVerbauch;
					break;
				case 1:
					art = Datenbank.MaterialArtElektro;
					break;
			}

			if (neu)
			{
				// Unit IDs are taken by picker index from EinheitenIDs, which has the same order
				// as the pickers' EinheitNamen.
				erfolgreich = DB.HinzuMaterial(art, EntryName.Text, EntryNummer.Text, MainInstance.EinheitenIDs[PickerArbeit.SelectedIndex], CheckBoxBestand.IsChecked, bestand, MainInstance.EinheitenIDs[PickerBestand.SelectedIndex], kosten, MainInstance.EinheitenIDs[PickerKosten.SelectedIndex], strom, CheckBoxAktiv.IsChecked, out int ID);
			}
			else
			{
				// Ab March 2025 5.3. kamm bei der Verwaltung 'Arbeitseinheit' hinzu.
				// Dabei soll auch nachgefragt werden, ob die Datenbank rückwirkend geändert werden soll.
				// bsp. bisher in [kg] jetzt in [mg]
				string ArbeitEinheitID = MainInstance.EinheitenIDs[PickerArbeit.SelectedIndex];

				erfolgreich = DB.ÄnderMaterial(GewählteID, art, EntryName.Text, EntryNummer.Text, ArbeitEinheitID, CheckBoxBestand.IsChecked, bestand, MainInstance.EinheitenIDs[PickerBestand.SelectedIndex], kosten, MainInstance.EinheitenIDs[PickerKosten.SelectedIndex], strom, CheckBoxAktiv.IsChecked);

				if (erfolgreich)
				{
					var eNeu = MainInstance.Einheiten[PickerArbeit.SelectedIndex];
					// AktArbeitEinheit is filled together with GewählteID when a material is
					// loaded, so it is set on this update path. The question is only asked when
					// the new unit is a different one within the same Gruppe.
					if (eNeu.ID != AktArbeitEinheit.ID && eNeu.Gruppe == AktArbeitEinheit.Gruppe) // am Ende fragen, ob ein anderer Wert für die Arbeitseinheit gewählt wurde
					{
						if (await MainInstance.AnzeigeFrage("Die Arbeitseinheit wurde geändert." + Environment.NewLine +
						"Alle Nutzer sollten die App einmal neustarten bzw. die Daten aktualisieren." + Environment.NewLine + Environment.NewLine +
						"Frage: " + Environment.NewLine + "Soll die Arbeitseinheit rückwirkend für die Einträge der Pflege geändert werden?" + Environment.NewLine +
						"Bitte beachten Sie, dass dieser Vorgang einige Zeit in Anspruch nehmen kann."))
						{
							// Runs after the material row is already written; declining the
							// question leaves the earlier entries unchanged.
							DB.ÄndernEinheit(GewählteID, AktArbeitEinheit.ID, eNeu.ID);
						}
					}
				}
			}

			if (erfolgreich)
			{
				MainInstance.AnzeigeNachrichtKurz("Gespeichert");
				MainInstance.AktualisiereVerwaltung(true);

				// With no material selected the form is cleared directly; otherwise only the
				// material picker is reset here.
				if (PickerMaterial.SelectedIndex == -1)
				{
					Zurücksetzen();
				}
				else
				{
					PickerMaterial.Zurücksetzen(false);
				}
			}
			else
			{
				// The form keeps its values, so the user can retry without retyping.
				MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen. Bitte erneut versuchen.", false);
			}
		}
	}

	//****************** EVENTS ***************************************************************************************
	private void PickerMaterial_SelectedIndexChanged(object sender, EventArgs e)
	{
		int indexAllgemein = PickerMaterial.SelectedIndex;
		if (indexAllgemein >= 0)
		{
			// Blocks the unit pickers' handlers so the stored units load as they are instead of
			// being aligned by SetzeEinheit.
			UserInteraktion = false;

			// Wert wurde bereits gewählt
			string artID = Datenbank.MaterialArtVerbauch;
			// The material picker lists all consumables first, then all electrical devices, so the
			// index is split between the two. Example: with 5 consumables, index 7 becomes index 2
			// in the electrical list.
			if (indexAllgemein >= MainInstance.MaterialIDs[artID].Count) // es gibt nur zwei Arten
			{
				indexAllgemein -= MainInstance.MaterialIDs[artID].Count; // um die Anzahl der 1.Art verringern
				artID = Datenbank.MaterialArtElektro;
			}

			List<string> liste = MainInstance.MaterialDaten[artID][indexAllgemein];

			GewählteID = liste[DB.IndexMaterialID];

			EntryName.Text = liste[DB.IndexMaterialName];
			CheckBoxAktiv.IsChecked = liste[DB.IndexMaterialAktiv] == "1";
			CheckBoxBestand.IsChecked = liste[DB.IndexMaterialBestandVerwaltung] == "1";

			EntryBestand.Text = liste[DB.IndexMaterialBestand];
			EntryKosten.Text = liste[DB.IndexMaterialKosten];
			EntryStrom.Text = liste[DB.IndexMaterialStrom];
			EntryNummer.Text = liste[DB.IndexMaterialNummer];

			int index = MainInstance.EinheitenIDs.IndexOf(liste[DB.IndexMaterialArbeitEinheitID]);
			// Remembered so Speichern can compare it with the unit chosen at save time.
			AktArbeitEinheit = MainInstance.Einheiten[index]; // Änderungen festhalten
			PickerArbeit.SelectedIndex = index;
			PickerBestand.SelectedIndex = MainInstance.EinheitenIDs.IndexOf(liste[DB.IndexMaterialBestandEinheitID]);
			PickerKosten.SelectedIndex = MainInstance.EinheitenIDs.IndexOf(liste[DB.IndexMaterialKostenEinheitID]);

			int indexArt = -1;
			// Maps the stored art ID back to the same picker indexes Speichern uses; an unknown ID
			// leaves PickerArt at -1.
			switch (liste[DB.IndexMaterialArtID])
			{
				case Datenbank.MaterialArtVerbauch:
					indexArt = 0;
					break;
				case Datenbank.MaterialArtElektro:
					indexArt = 1;
					break;
			}
			PickerArt.SelectedIndex = indexArt;

			UserInteraktion = true;
		}
		else
		{
			// A cleared selection (-1) empties the form.
			Zurücksetzen();
		}
	}

	//-----------------------------------------------------------------------------------
	private void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
	{
		int index = PickerArt.SelectedIndex;
		// Only index 1, the electrical device art, shows the power fields.
		LabelStrom.IsVisible = index == 1;
		HoriStrom.IsVisible = LabelStrom.IsVisible;
	}

	//-----------------------------------------------------------------------------------
	private void Bestandsverwaltung(bool aktiv)
	{
		// Enables or disables the stock amount and its unit together.
		EntryBestand.IsEnabled = aktiv;
		PickerBestand.IsEnabled = aktiv;
	}

	//-----------------------------------------------------------------------------------
	private void PickerArbeit_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (UserInteraktion)
		{
			// The flag stays off during SetzeEinheit so the indexes it sets on the other pickers
			// do not start another round.
			UserInteraktion = false;
			SetzeEinheit(PickerArbeit.SelectedIndex);
			UserInteraktion = true;
		}
	}

	//-----------------------------------------------------------------------------------
	private void PickerBestand_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (UserInteraktion)
		{
			UserInteraktion = false;
			SetzeEinheit(PickerBestand.SelectedIndex);
			UserInteraktion = true;
		}
	}

	//-----------------------------------------------------------------------------------
	private void PickerKosten_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (UserInteraktion)
		{
			UserInteraktion = false;
			SetzeEinheit(PickerKosten.SelectedIndex);
			UserInteraktion = true;
		}
	}

	//-----------------------------------------------------------------------------------
	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		// Updating needs a loaded material; ButtonNeu has no such check and always inserts a new
		// record, even while one is loaded.
		if (GewählteID.Length > 0)
		{
			Speichern(false);
		}
		else
		{
			MainInstance.AnzeigeNachrichtLang("Es wurde kein Material ausgewählt.", false);
		}
	}

	//-----------------------------------------------------------------------------------
	private void ButtonNeu_Clicked(object sender, EventArgs e)
	{
		Speichern(true);
	}

	/// <summary>
	/// Each picker still without a selection is reset with true when the view is loaded; pickers
	/// with a selection keep it.
	/// </summary>
	private void ContentView_Loaded(object sender, EventArgs e)
	{
		// der Picker hat es leider nicht hinbekommen, die Texte richtig auszuzeichnen, wenn sie in XAML zugewiesen werden.
		if (PickerMaterial.SelectedIndex < 0)
		{
			PickerMaterial.Zurücksetzen(true);
		}

		if (PickerArt.SelectedIndex < 0)
		{
			PickerArt.Zurücksetzen(true);
		}

		if (PickerBestand.SelectedIndex < 0)
		{
			PickerBestand.Zurücksetzen(true);
		}

		if (PickerKosten.SelectedIndex < 0)
		{
			PickerKosten.Zurücksetzen(true);
		}

		if (PickerArbeit.SelectedIndex < 0)
		{
			PickerArbeit.Zurücksetzen(true);
		}
	}
}
