/*
 * Room administration. Picking a room number clears the form and refills it from
 * MySQL.Raum_Art_Auslesen. Kostenberechnung previews the daily cost in one of two modes, and
 * Speichern builds a Raum from the form and inserts or updates it. The pickers are filled from the
 * database each time the view loads.
 */
using LANTATO.DruckCode;

namespace LANTATO;

public partial class VerwaltungRäumePage : ContentView
{
	public VerwaltungRäumePage()
	{
		InitializeComponent();

		Loaded += ContentView_Loaded;
	}

	private void Speichern(bool neu)
	{
		try
		{
			// A missing room or type throws inside the initializer, so nothing is saved and the
			// message is shown instead. Unparseable wattage becomes null. KostenTag is kept only
			// when the extended box is checked and the text parses as a decimal.
			var raum = new Raum
			{
				Nummer = PickerRaum.SelectedItem as Nummer ?? throw new Exception("Das Feld Raum ist nicht ausgefüllt."),
				Art = PickerArt.SelectedItem as Art ?? throw new Exception("Das Feld Art ist nicht ausgefüllt."),
				Name = EntryName.Text,
				Beschreibung = EditorBeschreibung.Text,
				Wattage = int.TryParse(EntryMaximum.Text, out var v) ? v : null,
				KostenTag = CheckBoxErweitert.IsChecked && decimal.TryParse(EntryWeiteres.Text, out var kt) ? kt : null,
			};

			if (neu)
				MySQL.Raum_Neu(raum);
			else
				MySQL.Raum_Update(raum);

			// The form is cleared after saving, but the room picker keeps its selection.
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
		PickerArt.SelectedItem = null;
		EntryName.Text = "";
		EditorBeschreibung.Text = "";
		CheckBoxEinfach.IsChecked = true;
		LabelStrompreis.Text = "";
		LabelKostenTag.Text = "";
		RKEinfach.IsVisible = false;
		RKErweitert.IsVisible = false;
		EntryMaximum.Text = "";
		EntryWeiteres.Text = "";
	}

	/// <summary>
	/// The extended box is checked first, so it wins when both boxes are checked. With neither
	/// checked, both cost panels are hidden.
	/// </summary>
	public void Kostenberechnung()
	{
		try
		{
			//Erweiterte Berechnung
			if (CheckBoxErweitert.IsChecked)
			{
				RKEinfach.IsVisible = false;
				RKErweitert.IsVisible = true;

				// The "C" format uses the current culture's currency, and unparseable text clears
				// the label.
				LabelKostenTag.Text = decimal.TryParse(EntryWeiteres.Text, out var kosten) ? kosten.ToString("C") : "";
			}
			//Einfache Berechnung
			else if (CheckBoxEinfach.IsChecked)
			{
				RKEinfach.IsVisible = true;
				RKErweitert.IsVisible = false;

				var strompreis = Einstellung.Aktueller_Strompreis;

				LabelStrompreis.Text = strompreis?.ToString() ?? "";
				// The wattage is turned into a full day of use, for example 2000 / 1000 * 24 *
				// 0.30 = 14.40, shown as currency. A missing price or unparseable wattage leaves
				// the label empty.
				LabelKostenTag.Text = strompreis is not null && decimal.TryParse(EntryMaximum.Text, out var watt)
					? (watt / 1000 * 24 * strompreis.Value).ToString("C")
					: "";
			}
			else
			{
				RKEinfach.IsVisible = false;
				RKErweitert.IsVisible = false;
			}
		}
		catch (Exception e)
		{
			Shw.DisplayAlert(ErrorMessage: e, @this: this);
		}
	}

	private void Kostentyp()
	{
		Kostenberechnung();
	}

	private void PickerRaum_SelectedIndexChanged(object sender, EventArgs e)
	{
		Zurücksetzen();

		// When the selection is cleared, the form stays reset.
		if (PickerRaum.SelectedItem is not Nummer nummer)
			return;

		EntryName.Text = nummer.Name;
		EditorBeschreibung.Text = nummer.Beschreibung;

		var raum = MySQL.Raum_Art_Auslesen(nummer);

		PickerArt.SelectedItem = raum.Art;

		// Exactly one mode box is checked: the extended one when a daily cost is stored, and the
		// simple one otherwise.
		CheckBoxEinfach.IsChecked = !(raum.KostenTag is not null);
		CheckBoxErweitert.IsChecked = raum.KostenTag is not null;

		EntryMaximum.Text = raum.Wattage?.ToString();
		EntryWeiteres.Text = raum.KostenTag?.ToString();

		// The preview is recomputed from the values just loaded.
		Kostenberechnung();
	}

	private void CheckBox_Checked(object sender, EventArgs e)
	{
		Kostentyp();
	}

	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		Speichern(false);
	}

	private void ButtonNeu_Clicked(object sender, EventArgs e)
	{
		// A new room is saved only while a room number is selected.
		if (PickerRaum.SelectedItem is Nummer)
			Speichern(true);
	}

	private void ButtonKosten_Clicked(object sender, EventArgs e)
	{
		Kostenberechnung();
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		// Both lists are read again on every load.
		var nummern = MySQL.RaumNummern_Auslesen();

		PickerRaum.ItemsSource = nummern;
		PickerRaum.ItemDisplayBinding = new Binding(nameof(Nummer.Name));

		var arten = MySQL.RaumArten_Auslesen();

		PickerArt.ItemDisplayBinding = new Binding(nameof(Art.Name));
		PickerArt.ItemsSource = arten;
	}
}
