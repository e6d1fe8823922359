/*
 * Breeder administration. Picking a breeder clears the form and fills it from the selected entry.
 * Speichern builds a Züchter from the fields, calls Neu or Update, and then clears the form. The
 * picker list is read from the database on each load.
 */
namespace LANTATO;

public partial class VerwaltungZüchterPage : ContentView
{
	public VerwaltungZüchterPage()
	{
		InitializeComponent();

		Loaded += ContentView_Loaded;
	}

	private void Speichern(bool neu)
	{
		try
		{
			var zchtr = new Züchter
			{
				Nummer = PickerZüchter.SelectedItem as Nummer,
				Name = EntryName.Text,
				Info = EditorInfo.Text,
				Straße = EntryStraße.Text,
				PLZ = EntryPLZ.Text,
				Ort = EntryOrt.Text,
				Land = EntryLand.Text
			};

			if (neu)
				MySQL.Züchter_Neu(zchtr);
			else
				MySQL.Züchter_Update(zchtr);

			Zurücksetzen();

			ButtonNeu.IsVisible = false;
			ButtonSpeichern.IsVisible = true;
		}
		catch (Exception e)
		{
			Shw.DisplayAlert(ErrorMessage: e, @this: this);
		}
	}

	private void Zurücksetzen()
	{
		EntryName.Text = "";
		EditorInfo.Text = "";
		EntryStraße.Text = "";
		EntryPLZ.Text = "";
		EntryOrt.Text = "";
		EntryLand.Text = "";
	}

	private void PickerZüchter_SelectedIndexChanged(object sender, EventArgs e)
	{
		Zurücksetzen();

		if (PickerZüchter.SelectedItem is not Nummer nummer)
			return;

		// The explicit cast throws unless the item is a ZüchterNNR, so the picker must be filled
		// from ZüchterNummern_Auslesen.
		var znnr = (ZüchterNNR)nummer;

		EntryName.Text = znnr.Name;
		EditorInfo.Text = znnr.Info;
		EntryStraße.Text = znnr.Straße;
		EntryPLZ.Text = znnr.PLZ;
		EntryOrt.Text = znnr.Ort;
		EntryLand.Text = znnr.Land;
	}

	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		Speichern(false);
	}

	private void ButtonNeu_Clicked(object sender, EventArgs e)
	{
		if (PickerZüchter.SelectedItem is Nummer)
			Speichern(true);
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		var nummern = MySQL.ZüchterNummern_Auslesen();

		PickerZüchter.ItemsSource = nummern;
		// Entries are displayed by the Name of ZüchterNNR.
		PickerZüchter.ItemDisplayBinding = new Binding(nameof(ZüchterNNR.Name));
	}
}
