using System.Collections.ObjectModel;

namespace LANTATO;
public partial class EinstellungenPage : ContentView
{
	AppShell MainInstance;
	Datenbank DB;

	public EinstellungenPage()
	{
		MainInstance = AppShell.Instance;
		DB = MainInstance.DB;
		InitializeComponent();

		ButtonSpeichern.BindingContext = MainInstance.BindingEinstellungen;
		Loaded += ContentView_Loaded;
	}

	private void DatenAnzeigen()
	{
		Einstellungen einst = MainInstance.Einst;
		EntryCannabisTag.Text = einst.MaxCannabisTag.ToString();
		EntryCannabisMonat18.Text = einst.MaxCannabisMonat18.ToString();
		EntryCannabisMonat21.Text = einst.MaxCannabisMonat21.ToString();
		EntryCannabisTHC.Text = einst.MaxTHC18.ToString();
		EntrySamen.Text = einst.MaxSamenMonat.ToString();
		EntrySteckling.Text = einst.MaxStecklingMonat.ToString();
		EntrySaSt.Text = einst.MaxSamenStecklingMonat.ToString();
		// "3" (not pre-ticked at the hand-out) has no box, so then none is checked.
		CheckBoxDruckenNie.IsChecked = einst.DruckBeipack == Datenbank.DruckBeipackNie;
		CheckBoxDruckenJa.IsChecked = einst.DruckBeipack == Datenbank.DruckBeipackJa;
		CheckBoxDruckenImmer.IsChecked = einst.DruckBeipack == Datenbank.DruckBeipackImmer;
		EntryMHD.Text = einst.MHD.ToString();
		// The picker index is the design; a design without an entry in DesignAufbau selects nothing.
		PickerDruckTrim.SelectedIndex = (int)einst.DruckTrim;
		PickerDruckBlüte.SelectedIndex = (int)einst.DruckBlüte;
		PickerDruckHasch.SelectedIndex = (int)einst.DruckHasch;
		PickerDruckCannabis.SelectedIndex = (int)einst.DruckCannabis;
		EntryStrompreis.Text = einst.Strompreis.ToString();
		EntryFilterÜbersicht.Text = einst.FilterMonat.ToString();
	}

	private DruckCode.Design HoleDesign(MyPicker picker, string name)
	{
		if (picker.SelectedIndex < 0)
			throw new Exception("Das Feld Designwahl " + name + " ist nicht ausgefüllt.");
		return (DruckCode.Design)picker.SelectedIndex;
	}

	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		try
		{
			Einstellungen einst = MainInstance.Einst;
			// Nie is checked before Ja, then Immer. With none checked the stored value stays.
			string druckBeipack = CheckBoxDruckenNie.IsChecked ? Datenbank.DruckBeipackNie :
								CheckBoxDruckenJa.IsChecked ? Datenbank.DruckBeipackJa :
								CheckBoxDruckenImmer.IsChecked ? Datenbank.DruckBeipackImmer : einst.DruckBeipack;
			// If a design picker is empty, nothing is saved.
			DruckCode.Design druckTrim = HoleDesign(PickerDruckTrim, "Trim");
			DruckCode.Design druckBlüte = HoleDesign(PickerDruckBlüte, "Blüte");
			DruckCode.Design druckHasch = HoleDesign(PickerDruckHasch, "Hasch");
			DruckCode.Design druckCannabis = HoleDesign(PickerDruckCannabis, "Cannabis");

			// Unparseable input falls back to defaults: 12 months, filter 10, THC 20, seeds and
			// cuttings 100; the electricity price keeps its old value. Parsing follows the current
			// culture.
			int mhd = int.TryParse(EntryMHD.Text, out var v) ? v : 12;
			double strompreis = double.TryParse(EntryStrompreis.Text, out var d) ? d : einst.Strompreis;
			int filter = int.TryParse(EntryFilterÜbersicht.Text, out v) ? v : 10;
			int thc = int.TryParse(EntryCannabisTHC.Text, out v) ? v : 20;
			int samen = int.TryParse(EntrySamen.Text, out v) ? v : 100;
			int steckling = int.TryParse(EntrySteckling.Text, out v) ? v : 100;
			int saSt = int.TryParse(EntrySaSt.Text, out v) ? v : 100;

			// The limits change only when all three fields contain a digit; otherwise the old
			// values stay.
			int tag = einst.MaxCannabisTag, monat18 = einst.MaxCannabisMonat18, monat21 = einst.MaxCannabisMonat21;
			if (EntryCannabisTag.Text.Any(Char.IsDigit) &&
				EntryCannabisMonat18.Text.Any(Char.IsDigit) &&
				EntryCannabisMonat21.Text.Any(Char.IsDigit))
			{
				// Text like "25g" passes the digit check, but Convert then throws, and so does a
				// day value outside 0–255.
				tag = Convert.ToByte(EntryCannabisTag.Text); monat18 = Convert.ToInt16(EntryCannabisMonat18.Text); monat21 = Convert.ToInt16(EntryCannabisMonat21.Text);
			}

			if (DB.ÄndernEinstellungen(tag, monat18, monat21, thc, steckling, samen, saSt, druckBeipack, einst.InfoBeipack, strompreis, mhd, filter,
				druckCannabis.ToString(), druckBlüte.ToString(), druckTrim.ToString(), druckHasch.ToString()))
			{
				// Reloads AppShell.Einst, which every page reads.
				MainInstance.HoleEinstellungen();

				DatenAnzeigen();

				// The confirmation shows only when the Save button itself is the sender.
				if (sender == ButtonSpeichern)
					MainInstance.AnzeigeNachrichtLang("Alle Einstellungen wurden gespeichert", false);
			}
			else
			{
				MainInstance.AnzeigeNachrichtLang("Speichern ist fehlgeschlagen", false);
			}
		}
		catch (Exception ex)
		{
			MainInstance.AnzeigeNachrichtLang(ex.Message, false);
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
			DruckCode.Design design = HoleDesign(PickerDruckTrim, "Trim");

			// Sample label in the Trim design, stamped with today's date. "Kein Druck" prints
			// nothing, as in DruckAbschluss.
			if (design != DruckCode.Design.KeinDruck)
				MainInstance.DruckenCode.DC.DruckenCode(design, new List<DruckInhalt>() { new DruckInhalt() {
					Barcode = PickerDruckTrim.Text(),
					ArtikelName = "hier steht später der Text",
					ArtikelZusatz = "(Trim)",
					Datumstext = "Ausdruck:",
					Datum = DateTime.Today.ToString("dd.MM.yyyy") } });
		}
		catch (Exception ex)
		{
			MainInstance.AnzeigeNachrichtLang(ex.Message, false);
		}
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		// One shared list for all four pickers, in the order of DesignAufbau. It must be assigned
		// before DatenAnzeigen so the stored designs can be selected.
		var druckauswahl = new ObservableCollection<string>(MainInstance.DruckenCode.DC.DesignAufbau.Values.Select(x => x.Anzeigetext));

		PickerDruckTrim.ItemsSource = druckauswahl;
		PickerDruckBlüte.ItemsSource = druckauswahl;
		PickerDruckHasch.ItemsSource = druckauswahl;
		PickerDruckCannabis.ItemsSource = druckauswahl;

		DatenAnzeigen();
	}
}
