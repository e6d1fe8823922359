/*
 * Shows the room list from MainInstance.RSL.Liste; choosing a room stores its ID and name, then
 * fills PAV with CSL_Räume entries whose AktuellerRaum equals that name. The reprint button sends
 * only the first selected PAV entry to DruckenHinzuQR and then calls DruckAbschluss. The
 * cultivation button passes the stored room ID to WechselZuAnbau.
 */
using PdfSharpCore.Pdf.Content.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANTATO;

public partial class ÜbersichtRäumePage : ContentView
{
    AppShell MainInstance;
    Datenbank DB;

    /// <summary>
    /// Empty until a room is chosen; ButtonZumAnbau_Clicked treats length 0 as no selection.
    /// </summary>
    private string GewählteRaumID = "";
    private string GewählteRaumName = "";

    public ÜbersichtRäumePage()
	{
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;

		InitializeComponent();

        CollectionViewRäume.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = MainInstance.RSL.Liste });

        PAV.Init(null, SelectionMode.Single, false);

        GridHaupt.BindingContext = MainInstance.BindingÜbersicht;
    }

    private void CollectionViewRäume_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null selection is ignored, so the previously stored room ID and name stay in place.
        if (CollectionViewRäume.SelectedItem != null)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ActivityIndicator1.IsRunning = true;
            });
            RaumStatus RS = CollectionViewRäume.SelectedItem as RaumStatus;
            GewählteRaumID = RS.RaumID;
            GewählteRaumName = RS.RaumName;
            new Thread(() =>
            {
                DatenLaden();
            }).Start();                
        }
    }

    private void DatenLaden()
    {
        // The filtering itself runs on the main thread, and the spinner started on selection stops
        // only after PAV has been updated.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Plants are matched to the room by name, not by RaumID.
            PAV.AktualisiereListe(MainInstance.CSL_Räume.Liste.Where(x => x.AktuellerRaum == GewählteRaumName));
            ActivityIndicator1.IsRunning = false;
        });
    }

    private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
    {
        List<CannabisStatus> auswahl = PAV.HoleAuswahl();
        if (auswahl.Count == 0)
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde keine Pflanze aus der unteren Liste ausgewählt", false);
            return;
        }
        // Any further selected plants are not printed.
        var Erste = auswahl[0];
        MainInstance.DruckenHinzuQR(new DruckInhalt() {Barcode = Erste.Code, ArtikelName = Erste.ArtikelName, Züchter = Erste.ZüchterName,Datum = Erste.AnbauDatum}, false);        
        MainInstance.DruckAbschluss();
    }

    private void ButtonZumAnbau_Clicked(object sender, EventArgs e)
    {
        if (GewählteRaumID.Length > 0)
        {
            MainInstance.WechselZuAnbau(GewählteRaumID);
        }
        else
        {
            MainInstance.AnzeigeNachrichtLang("Es muss erst ein Raum ausgewählt werden", false);
        }
    }
}
