/*
 * Filters the plant overview by room, article, date range and harvest state, and fills the pickers
 * and sub-views with the result. Each filter control calls DatenFiltern, which starts
 * DatenFilternHelfer on a worker unless AktualisierungLaeuftFlag is set. Init and
 * ButtonAktualisieren start the helper directly and load data. The helper builds Filterwerte from
 * the controls, calls FZV.Filtern and applies the result through the dispatcher. History clicks
 * from FZV are passed on through ButtonClickMethode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace LANTATO;

public partial class ÜbersichtPflanzenView : ContentView
{
    /// <summary>
    /// Set to true at the start of each run and never cleared in this class, so DatenFiltern starts
    /// nothing until the flag is cleared elsewhere.
    /// </summary>
    internal static bool AktualisierungLaeuftFlag;

    public event EventHandler<SelectionChangedEventArgs>? SelectionChangedMethode;
    /// <summary>
    /// Raises SelectionChangedMethode with this view as the sender instead of the original control.
    /// </summary>
    protected virtual void SelectionChanged(object? sender, SelectionChangedEventArgs e) => SelectionChangedMethode?.Invoke(this, e);

    public event Action<CannabisStatus>? ButtonClickMethode;

    public ÜbersichtPflanzenView()
	{
		InitializeComponent();
	}

    public void Init()
    {
        FZV.HistorieClickMethode += HistorieButtonClickMethode;

        KeyValuePair<string, int> kvp = (KeyValuePair<string, int>)CSListen.Lagerliste.Ausgeben(0);
        PickerRaum.ItemsSource = CSListen.Lagerliste._list;
        // With no room chosen yet, index 1 is selected.
        PickerRaum.SelectedIndex = PickerRaum.SelectedIndex == -1 ? 1 : PickerRaum.SelectedIndex;

        int index = Setups.Liste.FindIndex(s => s.Setup == "Zeitstempel");
        Setup s = Setups.Liste[index];
        // Both dates start at the value of the Zeitstempel setup, which must be in Setups.Liste
        // because the found index is used directly.
        DateVon.Date = DateBis.Date = Convert.ToDateTime(s.Wert);
        Setups.Liste[index] = s;

        AktualisierungLaeuftFlag = true;
        Task.Factory.StartNew(() => { DatenFilternHelfer(true); });
    }

    public void ButtonAktualisieren()
    {
        // Skips the flag check; the button is disabled only after DatenFilternHelfer returns,
        // because that dispatch is queued afterwards.
        Task.Factory.StartNew(() => { DatenFilternHelfer(true); Application.Current?.Dispatcher.Dispatch(() => ButtonErneutDrucken.IsEnabled = false); });
    }

    private void DatenFiltern(bool datenLaden = false)
    {
        //  falls eine Aktualisierung eh schon am laufen ist
        if (!AktualisierungLaeuftFlag)
        {
            Task.Factory.StartNew(() => { DatenFilternHelfer(datenLaden); });
        }
    }

    private void DatenFilternHelfer(bool datenLaden)
    {
        Application.Current?.Dispatcher.Dispatch(() =>
            {
                ActivityIndicator1.IsRunning = ActivityIndicator1.IsVisible = true;
            });

        AktualisierungLaeuftFlag = true;
        //  Flag-Reset in CSListen

        Filterwerte fw = new()
        {
            Arten = [],
            AnzeigeRaum = PickerRaum.SelectedIndex == -1 ? "" : PickerRaum.Items[(int)PickerRaum.SelectedIndex],
            Artikel = PickerArtikel.SelectedIndex == -1 ? "Status Alle" : PickerArtikel.Items[PickerArtikel.SelectedIndex],
            AnzeigeArtikel = PickerArtikel.SelectedIndex == -1 ? "" : PickerArtikel.Items[PickerArtikel.SelectedIndex],
            DatumVon = DateVon.Date,
            DatumBis = DateBis.Date.AddDays(1)
        };

        if ((bool)CheckBoxNichtGeernet.IsChecked)
        {
            fw.Arten.Add("NichtGeerntet");
        }
        if ((bool)CheckBoxGeernet.IsChecked)
        {
            fw.Arten.Add("Geerntet");
        }

        // Without an article choice, Artikel is "Status Alle" and AnzeigeArtikel stays empty. The
        // upper date is midnight after the chosen end day, so an end date of the 5th gives a bound
        // on the 6th. If both checkboxes are unchecked, Arten stays empty.
        Daten d = FZV.Filtern(fw, datenLaden);

        // The controls are changed on the UI thread, before the indicator is hidden below.
        Application.Current?.Dispatcher.Dispatch(() =>
            {
                PickerRaum.ItemsSource = d.Raumliste;
                PickerArtikel.ItemsSource = d.Artikelliste;

                PAV.AktualisiereListe(d.Vorgabeliste);

                HV.Zuürcksetzen();

                // die getroffene Auswahl ueberbruecken (aufgrund Neustart)
                if (PickerRaum.SelectedIndex != -1)
                {
                    // The handler is detached while the index is restored from the result, so the
                    // restore starts no further filter run; IndexOf gives -1 for a missing name,
                    // which clears the choice.
                    EventHandler handler = PickerRaum_SelectedIndexChanged;
                    PickerRaum.SelectedIndexChanged -= handler;
                    PickerRaum.SelectedIndex = d.Raumliste.IndexOf(d.AnzeigeRaum);
                    PickerRaum.SelectedIndexChanged += handler;
                }

                if (PickerArtikel.SelectedIndex != -1)
                {
                    EventHandler handler = PickerArtikel_SelectedIndexChanged;
                    PickerArtikel.SelectedIndexChanged -= handler;
                    PickerArtikel.SelectedIndex = d.Artikelliste.IndexOf(d.AnzeigeArtikel);
                    PickerArtikel.SelectedIndexChanged += handler;
                }
            });

        Application.Current?.Dispatcher.Dispatch(() =>
            {
                ActivityIndicator1.IsRunning = ActivityIndicator1.IsVisible = false;
            });
    }


    private void Date_DateSelected(object sender, DateChangedEventArgs e)
    {
        DatenFiltern(false);
    }

    private void CheckBox_CheckChanged(object sender, EventArgs e)
    {
        DatenFiltern(false);
    }

    private void PickerArtikel_SelectedIndexChanged(object? sender, EventArgs e)
    {
        DatenFiltern(false);
    }

    private void PickerRaum_SelectedIndexChanged(object? sender, EventArgs e)
    {
        DatenFiltern(false);
    }

    /// <summary>
    /// Forwards the plant from FZV to the subscribers of ButtonClickMethode.
    /// </summary>
    private void HistorieButtonClickMethode(CannabisStatus cs)
    {
        ButtonClickMethode?.Invoke(cs);
    }

    private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
    {

    }
}
