/*
 * Records transports of plants out of a chosen room. Picking a room clears the collected codes and
 * lists that room's plants. Codes then come from the scanner popup, a single scanned code, or a
 * multi-selection in that list. ScannHinzu adds each new code to GewählteCodes and to the action
 * list together and warns about duplicates. Finishing writes one Transport diary entry with the
 * room, the codes and the destination text, then reloads plant status and both lists; the month
 * and year pickers choose which transports fill the history tab.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Views;

namespace LANTATO;

public partial class TransportPage : ContentView
{
    AppShell MainInstance;
    MainPage MP;
    Datenbank DB;
    /// <summary>
    /// Kept in step with AL.Liste: one entry per added code; ALX is given this same list instance.
    /// </summary>
    List<string> GewählteCodes = new List<string>();
    /// <summary>
    /// Its list is handed to ALX, so entries added here appear in the "Gescannte/Gewählte Codes"
    /// tab.
    /// </summary>
    AktionsListe AL = new AktionsListe();
    CannabisStatusListe CSCanna = new CannabisStatusListe();
    /// <summary>
    /// Filled in place by ErstelleHistorie and shown by HVX through the same instance.
    /// </summary>
    ObservableCollection<Historie> Transporte = new ObservableCollection<Historie>();
    /// <summary>
    /// Empty until a room is picked; while empty, PflanzenAnzeigen lists no plants.
    /// </summary>
    string AktuelleRaumID = "";

    /// <summary>
    /// False while the constructor sets picker indexes, so the SelectedIndexChanged handlers do
    /// nothing before setup is complete.
    /// </summary>
    bool UserInteraktion;

    public TransportPage()
    {
        MainInstance = AppShell.Instance;
        MP = MainPage.Instance;
        DB = MainInstance.DB;
        InitializeComponent();

        PickerRaum.ItemsSource = MainInstance.RäumeNamen;
        PAVX.Init(CSCanna, SelectionMode.Multiple, false);
        ALX.ALListe = AL.Liste;
        ALX.CodeListe = GewählteCodes;
        HVX.HistorieListe = Transporte;
        // Months are shown by name, years from 2023 as in the reports; both start on today.
        PickerMonat.ItemsSource = new ObservableCollection<string>(Enumerable.Range(1, 12).Select(m => new DateTime(2000, m, 1).ToString("MMMM")));
        // For current year Y this yields Y − 2022 entries from 2023 to Y, and index Y − 2023 below
        // selects the last one.
        PickerJahr.ItemsSource = new ObservableCollection<string>(Enumerable.Range(2023, DateTime.Today.Year - 2022).Select(j => j.ToString()));
        PickerMonat.SelectedIndex = DateTime.Today.Month - 1;
        PickerJahr.SelectedIndex = DateTime.Today.Year - 2023;
        // The order of names and views fixes the tab indexes 0, 1 and 2 that TabWechsel uses.
        TC.Init(new List<string>() { "Pflanzen im Raum", "Gescannte/Gewählte Codes", "Transporte" }, new List<View>() { GridPAV, ALX, GridTransporte });

        UserInteraktion = true;
    }

    /**************************** Anzeigen, Scann abgeschlossen und Abschluss *************************************************/
    #region ...

    private void PflanzenAnzeigen()
    {
        // Cleared and refilled in place so PAVX keeps showing the same list instance.
        CSCanna.Liste.Clear();
        if (AktuelleRaumID.Length > 0)
        {
            // Matches plants by the room's displayed name against AktuellerRaum, not by its ID.
            foreach (CannabisStatus cs in MainInstance.CSL_Räume.Liste.Where(x => x.AktuellerRaum == PickerRaum.Text()))
            {
                CSCanna.Liste.Add(cs);
            }
        }
    }

    private void TransporteAnzeigen()
    {
        // The month goes in 1-based, so index 0 is sent as "1".
        MainInstance.ErstelleHistorie(Transporte, DB.HoleHistorieAktion(AppShell.AktionArt.Transport.ToString(), (PickerMonat.SelectedIndex + 1).ToString(), PickerJahr.Text()), true);
    }

    private void ScannAbgeschlossen(ScannerPopup sp)
    {
        // A null popup adds nothing; otherwise every scan collected in its list is passed on.
        if (sp != null)
        {
            ScannHinzu(sp.SL.Liste);
        }
    }

    public void ScannAbgeschlossen(string code)
    {
        // An empty code is ignored. Only plants of the chosen room are accepted.
        if (code.Length > 0 && MainInstance.KontrollePflichtfelder(new List<View>() { PickerRaum }))
        {
            Scann scann = MainInstance.VerarbeitungCode(code, true, true, true, false, false, false, 0, AktuelleRaumID);
            // A null result means the code was not accepted and nothing is added.
            if (scann != null)
            {
                ScannHinzu(new List<Scann>() { scann });
            }
        }
    }

    private void ScannHinzu(IEnumerable<Scann> scannListe)
    {
        bool hinweis = false;
        foreach (Scann s in scannListe)
        {
            // Duplicates are detected by code string; a repeated code only sets the warning flag.
            if (GewählteCodes.IndexOf(s.Code) < 0)
            {
                GewählteCodes.Add(s.Code);
                AL.Liste.Add(new AktionDetails()
                {
                    ArtikelID = s.ArtikelID,
                    LabelArtikel = "Sorte:",
                    ArtikelName = s.ArtikelName + " (Pflanze)",
                    Code = s.Code,
                    CodeAnzeige = true
                });
            }
            else
            {
                hinweis = true;
            }
        }
        if (hinweis)
        {
            MainInstance.AnzeigeNachrichtKurz("Mind. 1 Code ist schon in der Liste");
        }
        // Tab 1 is "Gescannte/Gewählte Codes", as ordered in TC.Init.
        TC.TabWechsel(1);
    }

    #endregion

    /**************************** Events ****************************************************************************/
    #region ...

    private void PickerRaum_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Every code in the list must come from the room that is written with the transport.
        if (!UserInteraktion)
            return;
        AL.Liste.Clear();
        GewählteCodes.Clear();
        // Picker positions map to RäumeIDs at the same index; no selection (−1) gives an empty ID.
        AktuelleRaumID = PickerRaum.SelectedIndex >= 0 ? MainInstance.RäumeIDs[PickerRaum.SelectedIndex] : "";
        PflanzenAnzeigen();
        // Shows the new room's plants right away.
        TC.TabWechsel(0);
    }

    private void PickerMonatJahr_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
        {
            TransporteAnzeigen();
        }
    }

    private async void ButtonScan_Clicked(object sender, EventArgs e)
    {
        if (MainInstance.KontrollePflichtfelder(new List<View>() { PickerRaum }))
        {
            // The popup gets this view's size, the chosen room ID and ScannAbgeschlossen as its
            // callback.
            ScannerPopup sp = new ScannerPopup(true, true, new AktionsArt() { ErlaubtScanCannabis = true, ErlaubtScanSteckling = true }, this.Width, this.Height, ScannAbgeschlossen, AktuelleRaumID);
            await MP.ShowPopupAsync(sp);
        }
    }

    private void ButtonHinzuCode_Clicked(object sender, EventArgs e)
    {
        // Turns the selected plants into Scann objects carrying code, article ID and name, so they
        // pass the same duplicate check as scans.
        ScannHinzu(PAVX.HoleAuswahl().Select(cs => new Scann() { Code = cs.Code, ArtikelID = cs.ArtikelID, ArtikelName = cs.ArtikelName }));
    }

    private void ButtonAbschluss_Clicked(object sender, EventArgs e)
    {
        // Checked before the mandatory fields so an empty list gets its own message.
        if (AL.Liste.Count == 0)
        {
            MainInstance.AnzeigeNachrichtLang("Die Liste ist leer. Bitte Codes scannen oder aus der Liste auswählen", false);
        }
        else if (MainInstance.KontrollePflichtfelder(new List<View>() { PickerRaum, EntryZiel }))
        {
            // The transport is one diary entry of the chosen room with the destination as its
            // free text. The list is cleared only on success.
            if (DB.HinzuTagebuch(AppShell.AktionArt.Transport.ToString(), AktuelleRaumID, GewählteCodes.ToList(), null, EntryZiel.Text))
            {
                AL.Liste.Clear();
                GewählteCodes.Clear();
                EntryZiel.Text = "";
                // Re-reads the shared status list before the plant list is rebuilt from it.
                MainInstance.HoleCannabisStatus();
                MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
                PflanzenAnzeigen();
                TransporteAnzeigen();
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Abschließen ist fehlgeschlagen", false);
            }
        }
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Fills both lists once the view is loaded.
        PflanzenAnzeigen();
        TransporteAnzeigen();
    }

    #endregion
}
