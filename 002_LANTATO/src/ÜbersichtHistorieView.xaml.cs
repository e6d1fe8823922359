/*
 * Shows the stored history for a cannabis code. A code comes from a status object, from the
 * scanner popup's callback or as a plain string. The header labels are filled first, then
 * HistorieAnzeigen clears HL.Liste and reloads it from the database. HL.Liste is the list the
 * collection view shows: it is unbound while the list is cleared and refilled, then bound again.
 */
namespace LANTATO;

using CommunityToolkit.Maui.Views;

public partial class ÜbersichtHistorieView : ContentView
{
    AppShell MainInstance;

    public HistorieListe HL = new HistorieListe();

    Datenbank DB;

    public ÜbersichtHistorieView()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;

        InitializeComponent();

        HV.BindingContext = MainInstance.Hintergrund;
    }

    public void Zuürcksetzen()
    {
        
    }

    public void HistorieAnzeigen(CannabisStatus cs)
    {
        LabelCode.Text = cs.Code;
        LabelSorte.Text = cs.ArtikelName;
        LabelZüchter.Text = cs.ZüchterName;
        HistorieAnzeigen(cs.Code);
    }


    public void HistorieAnzeigen(string code)
    {
        ActivityIndicator1.IsRunning = true;
        // The items source stays unbound until HistorieAnzeigenHelfer has refilled HL.Liste and
        // binds it again.
        CollectionViewListe.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = null });
        HL.Liste.Clear();

        // The thread only waits 10 ms and queues the load back onto the main thread. So the method
        // returns while the indicator is running, and the load itself still runs on the UI thread.
        Thread t = new Thread(() =>
        {
            Thread.Sleep(10);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                HistorieAnzeigenHelfer(code);

                ActivityIndicator1.IsRunning = false;

            });
        });
        t.Start();
    }

    void HistorieAnzeigenHelfer(string code)
    {
        var daten = DB.HoleHistorieCannabis(code);

        List<Historie> historien = MainInstance.ErstelleHistorie(daten, false);

        foreach (Historie historie in historien)
        {
            HL.Liste.Add(historie);
        }

        CollectionViewListe.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = HL.Liste });
    }

    void ScannAbgeschlossen(ScannerPopup sp)
    {
        if (sp != null)
        {
            HL.Liste.Clear();

            // Only the first scanned code and the first status entry are used.
            string code = sp.GescannteCodes[0];

            LabelCode.Text = code;
            LabelSorte.Text = sp.SL.Liste[0].ArtikelName;
            LabelZüchter.Text = sp.SL.Liste[0].ZüchterName;

            // The labels are set for any code, but history is loaded only when the first character
            // matches Datenbank.ArtikelArtCannabis.
            if (code.Substring(0, 1) == Datenbank.ArtikelArtCannabis)
            {
                HistorieAnzeigen(code);
            }
        }
    }

    public void ScannAbgeschlossen(string code)
    {
        // An empty code is ignored, which also keeps Substring(0, 1) from running on it.
        if (code.Length > 0)
        {
            Scann scann = null;

            // Only codes starting with "C" (plants and cuttings) are looked up; any other prefix
            // only shows the refusal message.
            if (code.Substring(0, 1) == Datenbank.ArtikelArtCannabis)
            {
                scann = MainInstance.VerarbeitungCode(code, false, true, true, false, false, false, 0, "");
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Blüten, Trim & Hasch können hier nicht verwendet werden", false);                
            }


            // With a refused prefix, scann stays null, so the labels and list keep their previous
            // content.
            if (scann != null)
            {
                HL.Liste.Clear();

                LabelCode.Text = code;
                LabelSorte.Text = scann.ArtikelName;
                LabelZüchter.Text = scann.ZüchterName;

                if (code.Substring(0, 1) == Datenbank.ArtikelArtCannabis)
                {
                    HistorieAnzeigen(code);
                }
            }
        }
    }

    async void ButtonScan_Clicked(object sender, EventArgs e)
    {
        // The popup reports its result through the ScannerPopup overload of ScannAbgeschlossen and
        // gets this view's Width and Height.
        ScannerPopup sp = new ScannerPopup(false, false, true, true, false, false, false, 0, Width, Height, ScannAbgeschlossen);
        await MainInstance.MP.ShowPopupAsync(sp);
    }
}
