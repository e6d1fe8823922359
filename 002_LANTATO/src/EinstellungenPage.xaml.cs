using LANTATO.DruckCode;

namespace LANTATO;
public partial class EinstellungenPage : ContentView
{
	public EinstellungenPage()
	{
		InitializeComponent();

		Loaded += ContentView_Loaded;
	}

	private void DatenAnzeigen()
	{
		EntryCannabisTag.Text = Helfer.Cannabis.Begrenzung.Tag.ToString();
		EntryCannabisMonat18.Text = Helfer.Cannabis.Begrenzung.Monat18.ToString();
		EntryCannabisMonat21.Text = Helfer.Cannabis.Begrenzung.Monat21.ToString();
		// Always shows two decimals with a comma, e.g. 20 becomes "20,00".
		EntryCannabisTHC.Text = Helfer.THCLimit.ToString("0.00").Replace('.', ',');
		EntrySamen.Text = Helfer.Samen.ToString();
		EntrySteckling.Text = Helfer.Steckling.ToString();
		EntrySaSt.Text = Helfer.SaSt.ToString();
		CheckBoxDruckenNie.IsChecked = Einstellung.FZVDruckNFA == Einstellung.DruckAuswahl.Nie;
		CheckBoxDruckenJa.IsChecked = Einstellung.FZVDruckNFA == Einstellung.DruckAuswahl.Abfrage;
		CheckBoxDruckenImmer.IsChecked = Einstellung.FZVDruckNFA == Einstellung.DruckAuswahl.Immer;
		EntryMHD.Text = Helfer.MHD.ToString();
		DatenAnzeigenHelfer(PickerDruckTrim, Einstellung.FZVDesignNFA);
		DatenAnzeigenHelfer(PickerDruckBlüte, Einstellung.FZVDesignBlüte);
		DatenAnzeigenHelfer(PickerDruckHasch, Einstellung.FZVDesignHasch);
		DatenAnzeigenHelfer(PickerDruckCannabis, Einstellung.FZVDesignCannabis);
		EntryStrompreis.Text = Einstellung.Aktueller_Strompreis?.ToString() ?? "";
		EntryFilterÜbersicht.Text = Helfer.FilterÜbersicht.ToString();
	}
	private void DatenAnzeigenHelfer(MyPicker picker, Design design)
	{
		// First throws when the stored design is not among the items, compared with ==. A null
		// ItemsSource leaves the selection null.
		picker.SelectedItem = picker.ItemsSource?.OfType<Design>().First(d => d == design);
	}

	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		try
		{
			// Nie is checked before Abfrage. Immer is the fallback when neither of the first two
			// is checked.
			Einstellung.FZVDruckNFA = CheckBoxDruckenNie.IsChecked ? Einstellung.DruckAuswahl.Nie :
									CheckBoxDruckenJa.IsChecked ? Einstellung.DruckAuswahl.Abfrage : Einstellung.DruckAuswahl.Immer;
			// If a design picker is empty, the print mode above is already changed in memory. All
			// later settings and the database save are skipped.
			Einstellung.FZVDesignNFA = PickerDruckTrim.SelectedItem as Design ?? throw new Exception("Das Feld Designwahl Trim ist nicht ausgefüllt.");
			Einstellung.FZVDesignBlüte = PickerDruckBlüte.SelectedItem as Design ?? throw new Exception("Das Feld Designwahl Blüte ist nicht ausgefüllt.");
			Einstellung.FZVDesignHasch = PickerDruckHasch.SelectedItem as Design ?? throw new Exception("Das Feld Designwahl Hasch ist nicht ausgefüllt.");
			Einstellung.FZVDesignCannabis = PickerDruckCannabis.SelectedItem as Design ?? throw new Exception("Das Feld Designwahl Cannabis ist nicht ausgefüllt.");

			// Unparseable input falls back to defaults: 12 months, filter 10, THC 20,
			// compensations 100. Parsing follows the current culture.
			Einstellung.MHDMonat = int.TryParse(EntryMHD.Text, out var v) ? v : 12;
			Einstellung.Aktueller_Strompreis = decimal.TryParse(EntryStrompreis.Text, out var _) ? decimal.Parse(EntryStrompreis.Text) : null;
			Einstellung.FilterÜbersicht = int.TryParse(EntryFilterÜbersicht.Text, out v) ? v : 10;
			// The Helfer copies are updated so DatenAnzeigen shows the new values.
			Helfer.FilterÜbersicht = Einstellung.FilterÜbersicht;
			Helfer.MHD = Einstellung.MHDMonat;
			Einstellung.THCGrenze = decimal.TryParse(EntryCannabisTHC.Text, out var _) ? decimal.Parse(EntryCannabisTHC.Text) : 20;
			Einstellung.SamenKompensation = int.TryParse(EntrySamen.Text, out v) ? v : 100;
			Einstellung.StecklingKompensation = int.TryParse(EntrySteckling.Text, out v) ? v : 100;
			Einstellung.SaStKompensation = int.TryParse(EntrySaSt.Text, out v) ? v : 100;

			// The limits change only when all three fields contain a digit; otherwise the old
			// value stays.
			if (EntryCannabisTag.Text.Any(Char.IsDigit) &&
				EntryCannabisMonat18.Text.Any(Char.IsDigit) &&
				EntryCannabisMonat21.Text.Any(Char.IsDigit))
			{
				// Text like "25g" passes the digit check, but Convert then throws, and so does a
				// day value outside 0–255. The result is stored as "day:18:21", e.g. "25:50:30".
				var birds = Convert.ToByte(EntryCannabisTag.Text); var lift18 = Convert.ToInt16(EntryCannabisMonat18.Text); var lift21 = Convert.ToInt16(EntryCannabisMonat21.Text);
				Einstellung.CannabisEinschränkungen = birds + ":" + lift18 + ":" + lift21;
			}

			MySQL.Einstellungen_Aktualisieren(Einstellung.Daten);

			DatenAnzeigen();

			this.ContentAktualisieren(PageView.Einstellung);

			// The confirmation shows only when the Save button itself is the sender.
			if (sender is Button button && button == ButtonSpeichern)
				Shw.DisplayAlert("Aktualisierung", "Alle Einstellungen wurden gespeichert", "OK", "", this);
		}
		catch (Exception ex)
		{
			Shw.DisplayAlert(ErrorMessage: ex, @this: this);
		}
	}

	private void ButtonAbbrechen_Clicked(object sender, EventArgs e)
	{
		DatenAnzeigen();
	}
	private void ButtonAusdruck_Clicked(object sender, EventArgs e)
	{
		try
		{
			var design = PickerDruckTrim.SelectedItem as Design ?? throw new Exception("Das Feld Designwahl Trim ist nicht ausgefüllt.");

			// Preview with placeholder text in the Trim design, stamped with today's date.
			Druck druck = new(
					text: "hier steht später der Text",
					druckname: design.Name,
					design: design,
					druckFZV: "Ausdruck: " + Datum.Heute(true));
			druck.Vorschau();
		}
		catch (Exception ex)
		{
			Shw.DisplayAlert(ErrorMessage: ex, @this: this);
		}
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		// One shared array for all four pickers. It must be assigned before DatenAnzeigen so the
		// stored designs can be selected.
		var druckauswahl = MySQL.Design_Auslesen().OfType<Design>().ToArray();

		PickerDruckTrim.ItemsSource = druckauswahl;
		PickerDruckBlüte.ItemsSource = druckauswahl;
		PickerDruckHasch.ItemsSource = druckauswahl;
		PickerDruckCannabis.ItemsSource = druckauswahl;

		DatenAnzeigen();
	}
}
