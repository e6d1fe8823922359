/*
 * Lists plants from the local SQLite store filtered by SuchKlasse and prepares reprints of plant
 * labels. DatenAnzeigen fills PflanzenReihe, resets BV to its first tab and hides the reprint
 * button. CheckBox_CheckChanged fills eins, and the reprint handler reads eins to fill the number
 * page BV.PageNummern before showing it on a print page.
 */
using System.Collections.ObjectModel;
using System.Text.Json;

namespace LANTATO;

public partial class ÜbersichtRestPage : ContentView
{
    public ÜbersichtRestPage()
    {
        InitializeComponent();
    }

    public void DatenAnzeigen()
    {
        DatenAnzeigenHelfer();

        BV.TC.SelectedIndex = 0;

        BV.DatenAnzeigen();

        ButtonErneutDrucken.IsVisible = false;
    }

    private void DatenAnzeigenHelfer()
    {
        PflanzenReihe.Clear();

        // The filter is replaced by a fresh one when its stored count no longer equals Zutrimmen +
        // Troken + Geerntet.
        if (SuchKlasse.AnzahlAlt != SuchKlasse.Zutrimmen + SuchKlasse.Troken + SuchKlasse.Geerntet)
            SuchKlasse = new();

        var dbk = DependencyService.Get<IDependencyServiceSQLiteKonnektor>();

        var ising = dbk.SQLiteGetItemsByFilter(SuchKlasse);

        if (CheckBoxBlüte.IsChecked)
            for (int i = 0; i < ising.Count; i++)
            {
                // With the Blüte box checked, only items whose room has a Pflanzen value from 0 to
                // 3 are kept.
                var m = (from d in Raume where d.Pflanzen>= 0 && d.Pflanzen <4 && ising[i].RaumId == d.Id select d).FirstOrDefault();

                if (m is null)
                {
                    ising.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the next item from being skipped, since
                    // it moves into index i.
                    i--;
                }
            }

        foreach (var item in ising)
            PflanzenReihe.Add(item);
    }

    /// <summary>
    /// Holds the entries the reprint reads; only the last entry is used.
    /// </summary>
    ObservableCollection<(int index, int? einnummernohneparent, int? id, string? hashdata, DateTime datum, string? datumsortierungsverzerrung)> eins = new();
    public void CheckBox_CheckChanged(object sender, EventArgs e)
    {
        DateTime dt = new DateTime();

        // Each change replaces the list with one entry holding index 0, nulls and a default
        // DateTime.
        eins.Clear();

        eins.Add
            ((0,
            null,
            null,
            null,
            dt,
            null));
    }

    private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
    {
        var mpp = DependencyService.Get<IDependencyServiceScreenConnektor>();

        var (printpage, scale) = mpp.Get(Guid.NewGuid(), CheckBoxBlüte.IsChecked);

        // The main grid stays hidden while the print page is built and prompted, and is shown
        // again afterwards.
        GridHaupt.IsVisible = false;

        var n = BV.PageNummern;

        printpage.Children.Clear();

        printpage.BackgroundColor = (Color)Application.Current.Resources["Weiß"];

        n.EasyReload(scale, false, Darstellungsmodi.nichts);
        n.Darstellen = Darstellungsmodi.mitDrucken;
        n.MacReload(scale, true, Darstellungsmodi.mitDrucken);
        n.WindowsReload(scale, true, Darstellungsmodi.mitDrucken);

        // For the entry added by CheckBox_CheckChanged, null + "" makes Pflanzennummer "", and Id
        // and Hashdata become null.
        if (eins.Any())
        {
            n.Pflanzennummer = eins[eins.Count - 1].einnummernohneparent + "";
            n.Gewuchsstandort.Items[n.Gewuchsstandort.Items.Count - 1].Id = eins[eins.Count - 1].id;
            n.Gewuchsstandort.Items[n.Gewuchsstandort.Items.Count - 1].Hashdata = eins[eins.Count - 1].hashdata;
            n.Gewuchsstandort.Bezeichnung = n.Gewuchsstandort.Items[n.Gewuchsstandort.Items.Count - 1].Hashdata;
            n.Gewuchsstandort.Items[n.Gewuchsstandort.Items.Count - 1].Bezeichnung = n.Gewuchsstandort.Items[n.Gewuchsstandort.Items.Count - 1].Hashdata;

            App.Status_Ausgabe.Sortierung.Datum = eins[eins.Count - 1].datumsortierungsverzerrung;
        }
        else
        {
            // With eins empty, harvest is switched off and the number is "Blüte" only when the
            // Blüte box is checked.
            n.CheckBoxErnteChanged(false);

            if (CheckBoxBlüte.IsChecked)
                n.Pflanzennummer = "Blüte";
        }

        // Both calls act on the page that MultiLabelButtons currently shows.
        n.MultiLabelButtons.Seiten[n.MultiLabelButtons.Aktuelle].Zurück();
        n.MultiLabelButtons.Seiten[n.MultiLabelButtons.Aktuelle].Einstellungen(false, 0);

        n.ShowsSwitch.IsToggled = CheckBoxBlüte.IsChecked;

        printpage.Children.Add(n);

        mpp.DisplayPrompt("Pflanzennummer", printpage);

        GridHaupt.IsVisible = true;
    }
}
