using InTheHand.Net.Sockets;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Metrics;
using System.Text.Json;
using LANTATO;

namespace LANTATO;
public partial class StatistikPage_Desktop : ContentView
{
    /// <summary>
    /// The tabs are filled in VorbereitungTabs, not here.
    /// </summary>
    public StatistikPage_Desktop()
    {
        InitializeComponent();
    }

    void VorbereitungTabs()
    {
        // Animation is off only while the tab contents are assigned, and it is switched back on
        // afterwards.
        UraniumTabs.IsAnimated = false;

        UraniumTabs.TabItems[0].Content = _ImageStatistik_Desktop;
        // Tab 3 shows the shared DatenMACPage.Instance, not a fresh page.
        UraniumTabs.TabItems[3].Content = DatenMACPage.Instance;

        UraniumTabs.IsAnimated = true;
    }

    void Aktualisieren(Aktualisierung akt, bool filter)
    {
    }

    /// <summary>
    /// Resets every filter control. A changed SelectedIndex raises the matching
    /// SelectedIndexChanged handler below, which writes back to App.Status_Ausgabe and calls
    /// Aktualisieren.
    /// </summary>
    void Filtern()
    {
        PickerSorte.SelectedIndex = 0;
        PickerJahr.SelectedIndex = 0;

        CheckBoxAbgeschlossen.IsChecked = false;

        CheckBoxGeerntet.IsChecked = false;
        CheckBoxNichtGeerntet.IsChecked = false;

        // The date range is taken from the stored state, not reset to a fixed value.
        DateVon.Date = App.Status_Ausgabe.Date.VonDatum10;
        DateBis.Date = App.Status_Ausgabe.Date.BisDatum10;
    }

    void Sortieren()
    {
        PickerSortierung.SelectedIndex = 0;
    }

    void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
    {
        App.Status_Ausgabe.Filter.Rate = PickerArt.SelectedIndex;

        Aktualisieren(Aktualisierung.Anzeige, true);
    }

    void ButtonAktualisieren_Clicked(object sender, EventArgs e)
    {
        Aktualisieren(Aktualisierung.Nichts, true);
    }

    private void CheckBox_CheckChanged(object sender, EventArgs e)
    {
        App.Status_Ausgabe.Filter.Geerntet = CheckBoxGeerntet.IsChecked;

        Aktualisieren(Aktualisierung.Anzeige, true);
    }

    private void PickerSorte_SelectedIndexChanged(object sender, EventArgs e)
    {
        App.Status_Ausgabe.Filter.Sorte = PickerSorte.SelectedIndex;
        
        Aktualisieren(Aktualisierung.Anzeige, true);
    }

    private void PickerSortierung_SelectedIndexChanged(object sender, EventArgs e)
    {
        App.Status_Ausgabe.Sortierung.Parent = PickerSortierung.SelectedIndex;

        Aktualisieren(Aktualisierung.Anzeige, true);
    }

    private void Date_DateSelected(object sender, DateChangedEventArgs e)
    {
        App.Status_Ausgabe.Date.VonDatum10 = DateVon.Date;
        App.Status_Ausgabe.Date.BisDatum10 = DateBis.Date;

        Aktualisieren(Aktualisierung.Anzeige, true);
    }

    private void PickerJahr_SelectedIndexChanged(object sender, EventArgs e)
    {
        PPEA.JahrGewähltEvent(sender, e);
    }


    void ButtonAktion_Clicked(object sender, EventArgs e)
    {
        PPEA.AktionClicked(sender, e);
    }
    private void ButtonDataGrid_Clicked(object sender, EventArgs e)
    {
        // If "ScreenOn" was never stored, the screen is kept on.
        DeviceDisplay.Current.KeepScreenOn = Preferences.Default.Get("ScreenOn", true);

        // Progress starts from zero before a full reload that skips filtering.
        ProgressBar.Progress = 0;
        Aktualisieren(Aktualisierung.Neu, false);
    }

    /// <summary>
    /// The numeric values 0 to 2 are fixed explicitly.
    /// </summary>
    public enum Aktualisierung
    {
        Nichts = 0,
        Anzeige = 1,
        Neu = 2
    }
}
