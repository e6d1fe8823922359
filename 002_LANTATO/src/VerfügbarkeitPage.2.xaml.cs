/*
 * Options for the availability list. Both check boxes and the sort picker mirror fields of
 * Einstellung, and every change writes Einstellung.Daten back through
 * MySQL.Einstellungen_Aktualisieren. On load the picker gets its five choices, the stored values
 * are shown, and the activity indicator is started.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class VerfügbarkeitPage : ContentView
{
	public VerfügbarkeitPage()
	{
		InitializeComponent();

		Loaded += ContentView_Loaded;
	}

	public void DatenAnzeigen()
	{
		// Read first: setting CheckBoxHasch saves both boxes before CheckBoxBlüte is loaded.
		bool produktion = Einstellung.FZVProduktion;
		CheckBoxHasch.IsChecked = Einstellung.FZVHasch;
		CheckBoxBlüte.IsChecked = produktion;
		// Stored sort values start at 1, so 1 selects "1 Tag" (index 0) and 5 selects "Alt". A
		// stored 0 gives index -1, which selects nothing.
		PickerSortierung.SelectedIndex = Einstellung.FZVSortierung - 1;
	}

	private void PickerSortierung_SelectedIndexChanged(object sender, EventArgs e)
	{
		// With no selection the index is -1, so 0 is stored.
		Einstellung.FZVSortierung = PickerSortierung.SelectedIndex + 1;
		MySQL.Einstellungen_Aktualisieren(Einstellung.Daten);
	}

	private void CheckBox_CheckChanged(object sender, EventArgs e)
	{
		Einstellung.FZVHasch = CheckBoxHasch.IsChecked;
		Einstellung.FZVProduktion = CheckBoxBlüte.IsChecked;
		MySQL.Einstellungen_Aktualisieren(Einstellung.Daten);
	}

	private async void ButtonHaftung_Clicked(object sender, EventArgs e)
	{
		var text = $"Ich habe die von mir bei dem Projekt Canna Assistent erstellten Verfügbarkeitsliste ausgedruckt und den Kundinnnen ausgehändigt.{Environment.NewLine}Mir ist bekannt, dass ich ab diesem Zeitpunkt für sämtliche weitere Verwendung der von mir verwalteten Daten verantwortlich bin.";
		var answer = await Shw.DisplayAlert("Verwaltungshaftung", text, "Verstanden", "", this);

		// Only confirming the dialog sets the flag; otherwise it keeps its old value.
		if (answer)
			Einstellung.FZVhaftung = true;
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		var sortierungen = new ObservableCollection<string>
		{
			"1 Tag",
			"1 Woche",
			"2 Wochen",
			"1 Monat",
			"Alt"
		};

		// The choices are assigned only on the first load, so later loads keep the same list.
		if (PickerSortierung.ItemsSource is null)
			PickerSortierung.ItemsSource = sortierungen;

		DatenAnzeigen();

		// Later loads still refresh the data but leave the indicator alone once it runs.
		if (ActivityIndicator1.IsRunning)
			return;

		ActivityIndicator1.IsRunning = true;
	}
}
