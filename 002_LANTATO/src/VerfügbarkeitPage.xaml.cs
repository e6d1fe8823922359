/*
 * Shows a filtered, sorted view of the stock entries from the shell's list. The constructor fills
 * the sort picker and sets UserInteraktion last, so change events raised during setup don't
 * trigger a reload. A checkbox or picker change starts the spinner and runs DatenAnzeigen on a new
 * thread. DatenAnzeigen filters and sorts, then posts the list update and the spinner stop back to
 * the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANTATO;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VerfügbarkeitPage : ContentView
{
	/// <summary>
	/// Points to the most recently constructed page.
	/// </summary>
	public static VerfügbarkeitPage Instance;
	AppShell MainInstance;
	Datenbank DB;

	public VerfügbarkeitPage()
	{
		Instance = this;
		MainInstance = AppShell.Instance;
		DB = MainInstance.DB;
		InitializeComponent();

		PickerSortierung.Items.Add("Name (aufsteigend)");
		PickerSortierung.Items.Add("Name (absteigend)");
		PickerSortierung.Items.Add("THC (aufsteigend)");
		PickerSortierung.Items.Add("THC (absteigend)");
		PickerSortierung.Items.Add("CBD (aufsteigend)");
		PickerSortierung.Items.Add("CBD (absteigend)");
		PickerSortierung.Items.Add("Datum (aufsteigend)");
		PickerSortierung.Items.Add("Datum (absteigend)");
		PickerSortierung.Items.Add("Menge (aufsteigend)");
		PickerSortierung.Items.Add("Menge (absteigend)");
		PickerSortierung.Zurücksetzen(true);

		BV.Init(null, SelectionMode.None);

		UserInteraktion = true;
	}

	public void DatenAnzeigen()
	{
		// Keeps Hasch or Blüte entries only when the matching checkbox is ticked. An entry with
		// both THC and CBD at zero is hidden even when its kind is selected.
		IEnumerable<Bestand> liste = from x in MainInstance.BL.Liste where
						(CheckBoxHasch.IsChecked && (x.Art == AppShell.BestandArt.Hasch && (x.THC > 0 || x.CBD > 0)))
						||
						(CheckBoxBlüte.IsChecked && (x.Art == AppShell.BestandArt.Blüte && (x.THC > 0 || x.CBD > 0)))
							 select x;

		// Indices follow the picker items added in the constructor: even indices sort ascending,
		// odd ones descending. Any other index, such as -1, keeps the filtered order.
		switch (PickerSortierung.SelectedIndex)
		{
			case 0:
				liste = liste.OrderBy(x => x.Titel);
				break;
			case 1:
				liste = liste.OrderByDescending(x => x.Titel);
				break;
			case 2:
				liste = liste.OrderBy(x => x.THC);
				break;
			case 3:
				liste = liste.OrderByDescending(x => x.THC);
				break;
			case 4:
				liste = liste.OrderBy(x => x.CBD);
				break;
			case 5:
				liste = liste.OrderByDescending(x => x.CBD);
				break;
			case 6:
				liste = liste.OrderBy(x => x.Datum);
				break;
			case 7:
				liste = liste.OrderByDescending(x => x.Datum);
				break;
			case 8:
				liste = liste.OrderBy(x => x.Menge);
				break;
			case 9:
				liste = liste.OrderByDescending(x => x.Menge);
				break;
		}

		// The list update is queued before the spinner stop, so the spinner ends after the new
		// list is set.
		MainThread.BeginInvokeOnMainThread(() =>
		{
			BV.AktualisiereListe(liste);
		});

		MainThread.BeginInvokeOnMainThread(() =>
		{
			ActivityIndicator1.IsRunning = false;
		});
	}

	bool UserInteraktion;
	private void PickerSortierung_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (UserInteraktion)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				ActivityIndicator1.IsRunning = true;
			});
			new System.Threading.Thread(new System.Threading.ThreadStart(() =>
			{
				DatenAnzeigen();
			})).Start();
		}
	}

	private void CheckBox_CheckChanged(object sender, EventArgs e)
	{
		if (UserInteraktion)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				ActivityIndicator1.IsRunning = true;
			});
			new System.Threading.Thread(new System.Threading.ThreadStart(() =>
			{
				DatenAnzeigen();
			})).Start();
		}
	}

	private async void ButtonHaftung_Clicked(object sender, EventArgs e)
	{
		Button b = sender as Button;
		// The clicked button's ClassId is used as the address opened in the system's preferred
		// browser.
		await Browser.Default.OpenAsync(b.ClassId, BrowserLaunchMode.SystemPreferred);
	}

	private void ContentView_Loaded(object sender, EventArgs e)
	{
		// Runs on the calling thread, unlike the event handlers, which start a new thread.
		DatenAnzeigen();
	}
}
