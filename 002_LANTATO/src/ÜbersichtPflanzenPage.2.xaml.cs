/*
 * Lists plants and scan results. Loading runs BenutzerInit, which clears the rows and tabs,
 * fetches Pflanzen (an empty list when the service returns null) and registers the scan callback.
 * A scanned code selects the C1 item whose Sorte.Kennzeichnung matches it.
 */
namespace LANTATO;

public partial class ÜbersichtPflanzenPage : ContentView
{
    public ÜbersichtPflanzenPage()
    {
        InitializeComponent();

        ÜPV.ButtonHistorie.Clicked += HistorieButtonClickMethode;
    }

    #region Bearbeitung

    public void BenutzerInit()
    {
        PflanzenReihe.Clear();

        TC.Children.Clear();

        ÜPV.ButtonBearbeiten.Text = Res.PflanzenBearbeiten;

        Pflanzen = TegoAPIService.GetPflanzenListAsync().Result??new();

        ÜPV.ScanAbgeschlossen = ScannAbgeschlossen;
    }

    private void HistorieButtonClickMethode(CannabisStatus cs)
    {
        ÜHV.Anzeigen(cs);
    }

    public void ScannAbgeschlossen(string code)
    {
        var ziel = (
            from i in C1.Items
            where i.Sorte.Kennzeichnung == code
            select i).FirstOrDefault();

        // When no item matches, the current selection is left as it is.
        if (ziel != null)
            C1.SelectedItem = ziel;
    }
        
    #endregion

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        #region Bearbeitung
        BenutzerInit();
        #endregion
    }
}
