/*
 * Shows the history of one plant, found by scanning or from a given code. A code goes through
 * FZV.CodeBestimmung, which calls back HistorieAnzeigenHelfer to look it up in the plant list and
 * show the result on the UI thread. With a plant, the scan controls are hidden and the list shows
 * its history. Without one, they reappear and the list is emptied.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace LANTATO;

public partial class ÜbersichtHistorieView : ContentView
{
    public ÜbersichtHistorieView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Does the same as showing no plant, and also tells FZV that the history is hidden.
    /// </summary>
    public void Zuürcksetzen()
    {
        LabelZüchter.IsVisible = true;
        LabelSorte.IsVisible = true;
        LabelCode.IsVisible = true;
        ButtonScan.IsVisible = true;
        CollectionViewListe.ItemsSource = null;
        FZV.HistorieVersteckt();
    }

    public void HistorieAnzeigen(CannabisStatus? cs)
    {
        if (cs == null)
        {
            LabelZüchter.IsVisible = true;
            LabelSorte.IsVisible = true;
            LabelCode.IsVisible = true;
            ButtonScan.IsVisible = true;
            CollectionViewListe.ItemsSource = null;
        }
        else
        {
            LabelZüchter.IsVisible = false;
            LabelSorte.IsVisible = false;
            LabelCode.IsVisible = false;
            ButtonScan.IsVisible = false;
            CollectionViewListe.ItemsSource = cs.Historie;
            FZV.HistorieAnzeigen(cs);
        }
    }

    public void HistorieAnzeigen(string code)
    {
        FZV.CodeBestimmung(HistorieAnzeigenHelfer, code);
    }

    private void HistorieAnzeigenHelfer(string code)
    {
        CannabisStatus cs = CSListen.GebeCSListeDatei(CSListen.AktuelleDateiPfade.Pflanzenliste).Suche(code);

        // Suche signals no match with Code "-1", which is turned into null here. The lookup may run
        // on a worker, so the controls are changed on the UI thread.
        MainThread.BeginInvokeOnMainThread(() => HistorieAnzeigen(cs.Code == "-1" ? null : cs));
    }


    private void ScannAbgeschlossen(ScannerPopup sp)
    {
        // The handler detaches itself first, so each subscription runs it only once.
        sp.ScannAbgeschlossen -= ScannAbgeschlossen;

        ActivityIndicator1.IsVisible = true;
        ActivityIndicator1.IsRunning = true;

        // The lookup runs on a worker thread while the busy indicator shows; only the first scan
        // result is used.
        Task.Factory.StartNew(() =>
        {
            HistorieAnzeigen(sp.Ergebnis[0]);

            MainThread.BeginInvokeOnMainThread(() => ActivityIndicator1.IsVisible = ActivityIndicator1.IsRunning = false);
        });

    }

    public void ScannAbgeschlossen(string code)    // ohne Datei-Eintrag
    {
        ActivityIndicator1.IsVisible = true;
        ActivityIndicator1.IsRunning = true;

        Task.Factory.StartNew(() =>
        {
            // Null, empty and "-2" count as no code, so nothing is looked up and the indicator is
            // simply hidden.
            if (code != null && code != "" && code != "-2")
                FZV.CodeBestimmung(HistorieAnzeigenHelfer, code);

            MainThread.BeginInvokeOnMainThread(() => ActivityIndicator1.IsVisible = ActivityIndicator1.IsRunning = false);
        });
    }

    private void ButtonScan_Clicked(object sender, EventArgs e)
    {
        // The scanner opens on any page other than GestionPage, and on GestionPage only while
        // LaeuftEsNoch is below 2; after the popup is shown, that counter is set back to 0.
        if ((Appwide.AktPage is GestionPage gp && gp._GestionView.LaeuftEsNoch < 2) ||  !(Appwide.AktPage is GestionPage))
        {
            ScannerPopup sp = new();
            sp.ScannAbgeschlossen += ScannAbgeschlossen;
            // Outside GestionPage, the reader is limited to QR and EAN-13 codes.
            if (Appwide.AktPage is not GestionPage)
                sp.BarCodeReader.Options = new ZXing.Net.Maui.BarcodeReaderOptions
                {
                    Formats = ZXing.Net.Maui.BarcodeFormat.QrCode |
                                                            ZXing.Net.Maui.BarcodeFormat.Ean13,
                };

            Appwide.AktPage.ShowPopup(sp);

            if (Appwide.AktPage is GestionPage)
            {
                GestionPage page = (GestionPage)Appwide.AktPage;
                page._GestionView.LaeuftEsNoch = 0;
        }
    }   }
}
