/*
 * Lists the entries of MainInstance.BL.Liste whose Art matches a checked Hasch, Blüte or Trim box,
 * sorted by Titel, and reprints a label for one selected entry. Each checkbox change reruns
 * DatenAnzeigen, which starts the activity indicator and refreshes the list through a background
 * thread.
 */
using UraniumUI.Material.Controls;

namespace LANTATO;

public partial class ÜbersichtRestPage : ContentView
{
    public static ÜbersichtRestPage? Instance;
    private AppShell? MainInstance;

    public ÜbersichtRestPage()
	{
        Instance = this;
        // AppShell.Instance is read only once, here, so it must already be set; if it is null, the
        // later MainInstance calls throw.
        MainInstance = AppShell.Instance;
        InitializeComponent();
        BV.Init(null, SelectionMode.Single);
        DatenAnzeigen();
    }

    public void DatenAnzeigen()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ActivityIndicator1.IsRunning = true;
        });

        Thread thr = new Thread(DatenAnzeigenHelfer);
        thr.Start();
    }

    /// <summary>
    /// This thread only queues work: the Where and OrderBy run on the main thread inside the first
    /// queued action.
    /// </summary>
    private void DatenAnzeigenHelfer()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // With no box checked, no entry passes the filter, so an empty sequence is passed on.
            BV.AktualisiereListe(MainInstance.BL.Liste.Where(x => 
            (CheckBoxHasch.IsChecked && x.Art == AppShell.BestandArt.Hasch) || 
            (CheckBoxBlüte.IsChecked && x.Art == AppShell.BestandArt.Blüte) ||
            (CheckBoxTrim.IsChecked && x.Art == AppShell.BestandArt.Trim))
            .OrderBy(x => x.Titel));
        });

        MainThread.BeginInvokeOnMainThread(() =>
        {
            ActivityIndicator1.IsRunning = false;
        });
    }

    public void CheckBox_CheckChanged(object sender, EventArgs e)
    {
        DatenAnzeigen();
    }

    private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
    {
        List<Bestand> auswahl = BV.HoleAuswahl();

        if (auswahl.Count == 0)
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde kein Eintrag aus der Liste ausgewählt", false);
            return;
        }
        else
        {
            // Only the first entry of the selection is used.
            Bestand b = auswahl[0];
            MainInstance.DruckenHinzuQR(new DruckInhalt() { Barcode = b.Code, ArtikelName = b.Name, Datum = b.Datumstext, BarcodeVorgänger = b.VorgängerCode }, false);
            MainInstance.DruckAbschluss();
        }
    }

}
