/*
 * Lets a user record a cultivation action for the cannabis plants in one room. Choosing a room
 * loads that room's action names and plants. Choosing an action rebuilds the visible controls
 * through Anzeige and the tab control from TcTexte/TcViews. Entries are then collected in two
 * lists: ALPicker, filled from the sort or material picker, and ALScan, filled from scanned codes
 * or selected plants, where AusgewählteCodes blocks duplicate codes. Plant loading starts on a new
 * thread but posts its list changes back to the main thread. Every call to Anzeige empties both
 * entry lists, so switching the action discards the entries already added.
 */
using System.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Maui.Core.Extensions;
using SkiaSharp;

namespace LANTATO;

public partial class AnbauAktionPage : ContentView
{
    /// <summary>
    /// Set to the page most recently constructed, so code outside the view can reach it, for
    /// example through the public ScannAbgeschlossen(string).
    /// </summary>
    public static AnbauAktionPage Instance;

    private AppShell MainInstance;
    private MainPage MP;

    private Datenbank DB;
    /// <summary>
    /// The action chosen before the current one. It is reset to null whenever the room changes, and
    /// AktionAusgewählt uses it to undo the stecklinge-only list or the other-room list that the
    /// previous action left in CSLPflanzen.
    /// </summary>
    private AktionsArt LetzteAA;
    /// <summary>
    /// UserInteraktion is false while a plant load is pending and true once the main-thread part
    /// has finished. WarPopup is passed to AnzeigeNachrichtLang in HinzuCode and then set back to
    /// false.
    /// </summary>
    private bool WarPopup, UserInteraktion;

    /// <summary>
    /// For each action kind, TcTexte holds tab titles and TcViews holds tab views as parallel
    /// lists: the title at index i belongs to the view at index i. AktionAusgewählt indexes both
    /// with the chosen kind, so only the kinds registered in the constructor can be handed to
    /// TC.Init.
    /// </summary>
    private Dictionary<AppShell.AktionArt, List<string>> TcTexte = new();
    private Dictionary<AppShell.AktionArt, List<View>> TcViews = new();

    /// <summary>
    /// CSLPflanzen is the plant list shown in PAVX. SelectedItemsCS is the selection list handed to
    /// PAVX. HinzuCode reads plants from it, and every loader clears it.
    /// </summary>
    private CannabisStatusListe CSLPflanzen = new CannabisStatusListe();
    private List<object> SelectedItemsCS = new List<object>();
    /// <summary>
    /// ALScan backs MVXScan and ALPicker backs MVXSorMat. AusgewählteCodes mirrors the codes
    /// already in ALScan and is the duplicate check in HinzuCode.
    /// </summary>
    private AktionsListe ALScan = new AktionsListe(), ALPicker = new AktionsListe();
    private List<string> AusgewählteCodes = new List<string>();

    /// <summary>
    /// AktuelleRaumName is also the filter key for plants, because CSL_Räume entries are matched by
    /// room name. AndererRaumID is the room handed to code verification during a Raumwechsel.
    /// </summary>
    private string AktuelleRaumID = "", AktuelleRaumName = "", AktuelleRaumArtID = "", AndererRaumID = "";

    public AnbauAktionPage()
    {
        Instance = this;

        MainInstance = AppShell.Instance;
        MP = MainPage.Instance;

        // Dereferences AppShell.Instance, so the shell must exist before this view is built.
        DB = MainInstance.DB;

        InitializeComponent();

        PickerRaum.ItemsSource = MainInstance.RäumeNamen;

        PAVX.Init(CSLPflanzen, SelectionMode.Multiple, false);
        // PAVX gets SelectedItemsCS itself, so the same list instance is what HinzuCode iterates
        // later.
        PAVX.SelectedItems = SelectedItemsCS;

        MVXSorMat.ALListe = ALPicker.Liste;
        // The picker list shows no codes, unlike MVXScan, which is given AusgewählteCodes.
        MVXSorMat.CodeListe = null;

        MVXScan.ALListe = ALScan.Liste;
        MVXScan.CodeListe = AusgewählteCodes;


        // Anbau gets two tabs and Pflege gets four. Every other registered kind shows the plant
        // grid plus the scanned-code list.
        TcTexte.Add(AppShell.AktionArt.Anbau, new() { "Pflanzen im Raum", "Sorte" });
        TcViews.Add(AppShell.AktionArt.Anbau, new() { GridPAV, MVXSorMat });

        TcTexte.Add(AppShell.AktionArt.Pflege, new() { "Pflanzen im Raum", "Gescannte/Gewählte Codes", "Material", "Freitext" });
        TcViews.Add(AppShell.AktionArt.Pflege, new() { GridPAV, MVXScan, MVXSorMat, EditorX });
        
        TcTexte.Add(AppShell.AktionArt.Umwandlung, new() { "Pflanzen im anderen Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.Umwandlung, new() { GridPAV, MVXScan });

        TcTexte.Add(AppShell.AktionArt.Raumwechsel, new() { "Pflanzen im anderen Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.Raumwechsel, new() { GridPAV, MVXScan });

        TcTexte.Add(AppShell.AktionArt.Ernte, new() { "Pflanzen im Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.Ernte, new() { GridPAV, MVXScan });

        TcTexte.Add(AppShell.AktionArt.Trocknung, new() { "Pflanzen im Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.Trocknung, new() { GridPAV, MVXScan });

        TcTexte.Add(AppShell.AktionArt.StecklingErzeugen, new() { "Pflanzen im Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.StecklingErzeugen, new() { GridPAV, MVXScan });

        TcTexte.Add(AppShell.AktionArt.Vernichtung, new() { "Pflanzen im Raum", "Gescannte/Gewählte Codes" });
        TcViews.Add(AppShell.AktionArt.Vernichtung, new() { GridPAV, MVXScan });

        // Applies whatever room is selected at construction. Anzeige with no arguments then hides
        // all action controls and disables ButtonAktion.
        RaumAusgewählt();
        Anzeige();
    }

    /// <summary>
    /// Matches the action by its displayed name, not by its position in the list. Returns null when
    /// nothing is selected or when no entry in AktionsArten has that name.
    /// </summary>
    private AktionsArt HoleAktionsArt()
    {
        if (PickerAktion.SelectedIndex >= 0)
            return MainInstance.AktionsArten.FirstOrDefault(x => x.Name == PickerAktion.Text());

        return null;
    }

    /// <summary>
    /// Handles three cases. With a selected room, it fills the room fields and loads the room's
    /// plants. With no selection after a room was set, it hides the action controls and clears the
    /// room. With no selection and no room set before, it does nothing.
    /// </summary>
    private void RaumAusgewählt()
    {
        var gewählterIndex = PickerRaum.SelectedIndex;

        if (gewählterIndex >= 0)
        {
            LetzteAA = null;

            HoriAnzahlPflanzen.IsVisible = true;
            PickerAktion.IsVisible = true;
            LabelAktion.IsVisible = true;
            LabelAnzahl.IsVisible = true;

            // The picker index is used directly in RäumeIDs and RäumeDaten, so both must be in the
            // same order as RäumeNamen, the picker's source.
            AktuelleRaumID = MainInstance.RäumeIDs[gewählterIndex];
            AktuelleRaumName = PickerRaum.Text();
            AktuelleRaumArtID = MainInstance.RäumeDaten[gewählterIndex][DB.IndexRaumAID];

            // Which actions are offered depends on the room type, for example a different action
            // list for a processing room than for a growing room, keyed by AktuelleRaumArtID.
            PickerAktion.ItemsSource = MainInstance.AktionsNamenCannabis[AktuelleRaumArtID];

            DatenLadenAktuellerRaum();
        }
        else if (AktuelleRaumName.Length > 0)
        {
            LetzteAA = null;

            PickerAktion.Zurücksetzen(false);

            HoriAnzahlPflanzen.IsVisible = false;
            PickerAktion.IsVisible = false;
            LabelAktion.IsVisible = false;
            LabelAnzahl.IsVisible = false;

            AktuelleRaumName = "";
            // The ID and name are cleared before loading, so the plant count is skipped and the
            // list filter uses the empty name.
            AktuelleRaumID = "";

            DatenLadenAktuellerRaum(false, true);
        }
    }

    private void AktionAusgewählt()
    {
        // Each new action starts with an empty sort/material choice, because the picker's source
        // may change below.
        PickerArtikel.Zurücksetzen(false);

        if (LetzteAA != null)
        {
            // Umwandlung left only stecklinge in the list, and Raumwechsel may have listed another
            // room. Both are replaced by all plants of the current room, without refreshing the
            // display that is rebuilt below.
            if (LetzteAA.AktionArt == AppShell.AktionArt.Umwandlung || LetzteAA.AktionArt == AppShell.AktionArt.Raumwechsel)
                DatenLadenAktuellerRaum(false, false);
        }

        var gewählteAA = HoleAktionsArt();

        if (gewählteAA != null)
        {
            // Actions that print QR codes get a print caption. All others get the action kind
            // followed by "abschließen", for example "Ernte abschließen".
            ButtonAktion.Text = gewählteAA.DruckQR ? "QR-Codes drucken" : gewählteAA.AktionArt.ToString() + " abschließen";

            if (gewählteAA.AktionArt == AppShell.AktionArt.Umwandlung)
                DatenLadenAktuellerRaum(true, false);

            if (gewählteAA.ArtikelArt == AppShell.ArtikelArt.Cannabis)
            {
                LabelArtikel.Text = "Sorte:";
                PickerArtikel.ItemsSource = MainInstance.ArtikelAktivNamen;
            }
            else if (gewählteAA.ArtikelArt == AppShell.ArtikelArt.Verbrauch)
            {
                LabelArtikel.Text = "Material:";
                // Materials come from the "1" group of MaterialAktivNamen, the same key
                // HinzuVerbrauchsmaterial uses for its lookups.
                PickerArtikel.ItemsSource = MainInstance.MaterialAktivNamen["1"];
            }
            else
                LabelArtikel.Text = "";

            if (gewählteAA.AktionArt == AppShell.AktionArt.Raumwechsel)
            {
                LabelAndererRaum.Text = "Aus Raum:";
                // The other-room list leaves out the current room, compared by name.
                PickerAndererRaum.ItemsSource = MainInstance.RäumeNamen.Where(x => x != AktuelleRaumName).ToObservableCollection();
            }
            else if (gewählteAA.AktionArt == AppShell.AktionArt.Ernte)
            {
                LabelAndererRaum.Text = "Verarb.-Raum:";
                PickerAndererRaum.ItemsSource = MainInstance.RäumeNamenVerarbeitung;

                // When the processing-room list has exactly two entries, the first one is
                // preselected.
                if (MainInstance.RäumeNamenVerarbeitung.Count == 2)
                    PickerAndererRaum.SelectedIndex = 0;
            }
            // LabelGesamt is only written for Trocknung and is not reset for other actions.
            if (gewählteAA.AktionArt == AppShell.AktionArt.Trocknung)
                LabelGesamt.Text = "Gesamtmenge Trim: ";

            // abschluss is true, so ButtonAktion is enabled and keeps the caption set above. The
            // other flags map action properties onto Anzeige's parameters in order.
            Anzeige(true, gewählteAA.ArtikelArt == AppShell.ArtikelArt.Cannabis, gewählteAA.ArtikelArt == AppShell.ArtikelArt.Verbrauch, gewählteAA.ScanFunktion,
                gewählteAA.DruckQR, gewählteAA.AktionArt == AppShell.AktionArt.Trocknung, gewählteAA.AktionArt == AppShell.AktionArt.Ernte,
                gewählteAA.AktionArt == AppShell.AktionArt.Vernichtung, gewählteAA.AktionArt == AppShell.AktionArt.Raumwechsel, gewählteAA.Freitext);

            // Stored only after the display is rebuilt, so the next call can undo this action's
            // plant list.
            LetzteAA = gewählteAA;

            TC.Init(TcTexte[gewählteAA.AktionArt], TcViews[gewählteAA.AktionArt]);
        }
        else
            Anzeige();
    }

    /// <summary>
    /// The spinner and the room count are set right away. The list refill is posted to the main
    /// thread from a new thread, so it runs after the current handler returns.
    /// </summary>
    private void DatenLadenAktuellerRaum(bool nurStecklinge = false, bool anzeigeAktualisieren = true)
    {
        UserInteraktion = false;

        MainThread.BeginInvokeOnMainThread(() =>
        {
            ActivityIndicator1.IsRunning = true;
        });

        // The count is the first value in the room's RäumeAuslastung entry, formatted without
        // decimals, so 12.0 shows as "12". It is skipped when no room ID is set.
        if (AktuelleRaumID.Length > 0)
            LabelAnzahl.Text = MainInstance.RäumeAuslastung[AktuelleRaumID][0].ToString("F0");

        // The helper only posts work to the main thread, so the thread itself does no list work.
        new Thread(() => DatenLadenAktuellerRaumHelfer(nurStecklinge, anzeigeAktualisieren)).Start();
    }

    private void DatenLadenAktuellerRaumHelfer(bool nurStecklinge, bool anzeigeAktualisieren)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CSLPflanzen.Liste.Clear();

            // Keeps plants whose current room equals AktuelleRaumName, read when the posted action
            // runs. With nurStecklinge set, non-stecklinge are also dropped.
            foreach (var cs in MainInstance.CSL_Räume.Liste.Where(x => x.AktuellerRaum == AktuelleRaumName && (nurStecklinge ? x.IstSteckling : true)))
                CSLPflanzen.Liste.Add(cs);

            // The selection is cleared because the previously selected plants may no longer be in
            // the refilled list.
            SelectedItemsCS.Clear();

            ActivityIndicator1.IsRunning = false;

            // AktionAusgewählt passes false here so this delayed refresh does not wipe out the
            // controls it has just configured.
            if (anzeigeAktualisieren)
                Anzeige();

            UserInteraktion = true;
        });
    }

    /// <summary>
    /// Lists the plants of the given room in place of the current room's plants. It does not update
    /// the count, refresh the display or change UserInteraktion.
    /// </summary>
    private void DatenLadenAndererRaum(string andererRaumName)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CSLPflanzen.Liste.Clear();

            foreach (var cs in MainInstance.CSL_Räume.Liste.Where(x => x.AktuellerRaum == andererRaumName))
                CSLPflanzen.Liste.Add(cs);

            SelectedItemsCS.Clear();

            ActivityIndicator1.IsRunning = false;
        });
    }

    /// <summary>
    /// All parameters default to false, so a bare call hides every action-specific control and
    /// disables ButtonAktion.
    /// </summary>
    private void Anzeige(bool abschluss = false, bool artikel = false, bool material = false, bool scan = false, bool druckQR = false,
        bool istTrocknung = false, bool istErnte = false, bool vernichtung = false, bool raumwechsel = false, bool freitext = false)
    {
        // All entries and codes collected for the previous action are discarded on every call.
        ALScan.Liste.Clear();
        ALPicker.Liste.Clear();
        AusgewählteCodes.Clear();

        LabelArtikel.IsVisible = artikel || material;
        PickerArtikel.IsVisible = artikel || material;
        ButtonHinzuArtikel.IsVisible = artikel || material;
        ImageHinzuArtikel.IsVisible = artikel || material;

        LabelAndererRaum.IsVisible = raumwechsel || istErnte;
        PickerAndererRaum.IsVisible = raumwechsel || istErnte;

        // Scanning stays disabled during a room change even when the action allows scans. The scan
        // hint and add-code controls still follow scan alone.
        ButtonScannen.IsEnabled = !raumwechsel && scan;
        LabelScannHinweis.IsVisible = scan;
        ButtonHinzuCode.IsVisible = scan;
        ImageHinzuCode.IsVisible = scan;

        HoriInfoTrocknung.IsVisible = istTrocknung;
        CheckBoxBlüteZusammen.IsVisible = istTrocknung;
        CheckBoxTrimZusammen.IsVisible = istTrocknung;
        HoriGesamt.IsVisible = istTrocknung;

        // With abschluss set, the caption chosen by AktionAusgewählt is kept. Otherwise it is
        // blanked together with disabling the button.
        if (!abschluss)
            ButtonAktion.Text = "";

        ButtonAktion.IsEnabled = abschluss;

        // These three lists are hidden on every call, whatever the flags say.
        MVXScan.IsVisible = false;
        MVXSorMat.IsVisible = false;
        EditorX.IsVisible = false;
    }

    private void HinzuSorte(int index)
    {
        // Assumes ArtikelNamen has one more leading entry than ArtikelDaten. A name at position 3
        // maps to data row 2.
        var arrayIndex = MainInstance.ArtikelNamen.IndexOf(PickerArtikel.Text()) - 1;
        var data = MainInstance.ArtikelDaten[arrayIndex];

        var artikelID = data[DB.IndexArtikelID];

        // Stock fields are stored as text and converted with Convert.ToInt32: "12" becomes 12 and
        // null becomes 0, while non-numeric text throws.
        var anzahlSamenF = Convert.ToInt32(data[DB.IndexArtikelBestandSamenF]);
        var anzahlSamenR = Convert.ToInt32(data[DB.IndexArtikelBestandSamenR]);
        var anzahlSamenA = Convert.ToInt32(data[DB.IndexArtikelBestandSamenA]);
        var anzahlSteckling = Convert.ToInt32(data[DB.IndexArtikelBestandSteckling]);

        // A sort is added at most once, compared by ArtikelID. A repeat only shows a message.
        if (ALPicker.Liste.FirstOrDefault(x => x.ArtikelID == artikelID) == null)
        {
            // One quantity slot per origin: feminized, regular and auto seeds, then stecklinge.
            // Each slot carries its stock in a Bestand field and as text, for example "von 5 Stk".
            ALPicker.Liste.Add(new AktionDetails
            {
                ArtikelID = artikelID,
                ArtikelName = data[DB.IndexArtikelSorte],
                ArtikelZüchter = data[DB.IndexArtikelZüchter],
                LabelArtikel = "Sorte:",
                CodeAnzeige = false,
                LabelMenge1 = "aus Samen (Feminin):",
                LabelMenge2 = "aus Samen (Regulär):",
                LabelMenge3 = "aus Samen (Auto):",
                LabelMenge4 = "aus Stecklinge:",
                EinheitMenge1 = "von " + anzahlSamenF.ToString() + " Stk",
                EinheitMenge2 = "von " + anzahlSamenR.ToString() + " Stk",
                EinheitMenge3 = "von " + anzahlSamenA.ToString() + " Stk",
                EinheitMenge4 = "von " + anzahlSteckling.ToString() + " Stk",
                Menge1Verfügbar = true,
                Menge2Verfügbar = true,
                Menge3Verfügbar = true,
                Menge4Verfügbar = true,
                Bestand1 = anzahlSamenF,
                Bestand2 = anzahlSamenR,
                Bestand3 = anzahlSamenA,
                Bestand4 = anzahlSteckling
            });
        }
        else
            MainInstance.AnzeigeNachrichtLang("Diese Sorte wurde schon hinzugefügt", false);
    }

    private void HinzuVerbrauchsmaterial(int index)
    {
        // Uses the same one-entry offset between names and data as HinzuSorte, within material
        // group "1".
        var arrayIndex = MainInstance.MaterialNamen["1"].IndexOf(PickerArtikel.Text()) - 1;
        var data = MainInstance.MaterialDaten["1"][arrayIndex];

        var artikelID = data[DB.IndexMaterialID];

        if (ALPicker.Liste.FirstOrDefault(x => x.ArtikelID == artikelID) == null)
        {
            var arbeitEinheitID = data[DB.IndexMaterialArbeitEinheitID];
            var bestandEinheitID = data[DB.IndexMaterialBestandEinheitID];
            // Stock tracking is on only when the flag field is exactly "1".
            var istBestandsführung = data[DB.IndexMaterialBestandVerwaltung] == "1";

            // Without stock tracking, this initial value stays and the unit text leaves out the
            // "von …" part.
            var bestand = 9999999.0;

            if (istBestandsführung)
            {
                //Umrechnung, um evtl Gewichtseinheit für Arbeit- und Bestandeinheit anzugleichen
                var einheitenMultiplikator = DB.EinheitenMultiplikator(arbeitEinheitID, bestandEinheitID);
                // The stored stock is scaled into the work unit. For example, a stored 2 with a
                // multiplier of 1000 gives a bestand of 2000.
                bestand = MainInstance.TextToDouble(data[DB.IndexMaterialBestand], 0) * einheitenMultiplikator;
            }

            ALPicker.Liste.Add(new AktionDetails
            {
                ArtikelID = artikelID,
                ArtikelName = data[DB.IndexMaterialName],
                LabelArtikel = "Material:",
                CodeAnzeige = false,
                LabelMenge1 = "Menge:",
                Bestand1 = bestand,
                EinheitMenge1 = (istBestandsführung ? " von " + bestand.ToString("N2") + " " : "") + MainInstance.Einheiten.First(x => x.ID == arbeitEinheitID).Text,
                EinheitID1 = arbeitEinheitID,
                Menge1Verfügbar = true
            });
        }
        else
            MainInstance.AnzeigeNachrichtLang("Dieses Verbrauchsmaterial wurde schon hinzugefügt", false);
    }

    private void ScannAbgeschlossen(ScannerPopup sp)
    {
        // A null popup adds nothing. Otherwise its whole scan list goes through HinzuCode.
        if (sp != null)
            HinzuCode(sp.SL.Liste);
    }

    /// <summary>
    /// Entry point for a single code. Empty codes are ignored, and without a selected action only a
    /// message is shown.
    /// </summary>
    public void ScannAbgeschlossen(string code)
    {
        if (code.Length > 0)
        {
            var aa = HoleAktionsArt();

            if (aa != null)
            {
                // The code is checked against the action's allowed item kinds and its harvest
                // requirement. The room checked is AndererRaumID for Raumwechsel and the current
                // room otherwise. A null result means the code is rejected and nothing is added.
                var scann = MainInstance.VerarbeitungCode(code, true, aa.ErlaubtScanSteckling, aa.ErlaubtScanCannabis,
                    aa.ErlaubtScanBlüte, aa.ErlaubtScanTrim, aa.ErlaubtScanHasch,
                    aa.Geerntet, aa.AktionArt == AppShell.AktionArt.Raumwechsel ? AndererRaumID : AktuelleRaumID);

                if (scann != null)
                    HinzuCode(new ObservableCollection<Scann> { scann });
            }
            else
                MainInstance.AnzeigeNachrichtLang("Bitte erst eine Aktion auswählen", false);
        }
    }

    /// <summary>
    /// Takes codes either from scan results or, when the list is null, from the selected plants. It
    /// collects them into parallel lists by index, then adds one AktionDetails per new code, shaped
    /// by the action kind.
    /// </summary>
    private void HinzuCode(ObservableCollection<Scann> scannListe)
    {
        var aa = HoleAktionsArt();

        if (aa != null)
        {
            var warDa = false;
            var warFalsch = false;

            List<string> codes = new List<string>();
            List<string> artikelIDs = new List<string>();
            List<string> artikelNamen = new List<string>();
            List<string> artikelZüchter = new List<string>();
            List<double> bestände = new List<double>();
            List<bool> istSteckling = new List<bool>();

            if (scannListe != null)
            {
                foreach (var scann in scannListe)
                {
                    codes.Add(scann.Code);
                    artikelIDs.Add(scann.ArtikelID);
                    artikelNamen.Add(scann.ArtikelName);
                    artikelZüchter.Add(scann.ZüchterName);
                    bestände.Add(scann.Bestand);
                    istSteckling.Add(scann.IstSteckling);
                }
            }
            else
            {
                foreach (var cs in SelectedItemsCS)
                {
                    // aa.Geerntet selects the allowed plants: 0 accepts all, 1 only harvested
                    // plants, -1 only unharvested ones. For example, with 1 an unharvested plant
                    // is skipped and sets warFalsch. Any other value rejects every plant.
                    if (aa.Geerntet == 0 || (((cs as CannabisStatus).Geerntet && aa.Geerntet == 1) || (!(cs as CannabisStatus).Geerntet && aa.Geerntet == -1)))                       
                    {
                        codes.Add((cs as CannabisStatus).Code);
                        artikelIDs.Add((cs as CannabisStatus).ArtikelID);
                        artikelNamen.Add((cs as CannabisStatus).ArtikelName);
                        artikelZüchter.Add((cs as CannabisStatus).ZüchterName);
                        // Plants taken from the selection carry no stock and are never marked as
                        // stecklinge, unlike scan results.
                        bestände.Add(0);
                        istSteckling.Add(false);
                    }
                    else
                        warFalsch = true;
                }
            }

            for (int i = 0; i < codes.Count; i++)
            {
                var code = codes[i];

                // Codes already collected are skipped and only flagged, so the rest of the batch
                // is still added.
                if (AusgewählteCodes.IndexOf(code) < 0)
                {
                    AusgewählteCodes.Add(code);

                    AktionDetails ad = new AktionDetails
                    {
                        Code = code,
                        ArtikelID = artikelIDs[i],
                        ArtikelName = artikelNamen[i],
                        ArtikelZüchter = artikelZüchter[i],
                        Bestand1 = bestände[i],
                        IstSteckling = istSteckling[i]
                    };

                    if (aa.AktionArt == AppShell.AktionArt.Pflege || aa.AktionArt == AppShell.AktionArt.Raumwechsel || aa.AktionArt == AppShell.AktionArt.Umwandlung)
                    {
                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.Verarbeitung)
                    {
                        var labelMenge = "";

                        // The first character of the code gives the item kind and so the quantity
                        // label. A code matching neither case leaves the label empty.
                        switch (ad.Code.Substring(0, 1))
                        {
                            case Datenbank.ArtikelArtTrim:
                                labelMenge = "Trim:";
                                break;
                            case Datenbank.ArtikelArtBlüte:
                                labelMenge = "Blüten:";
                                break;
                        }

                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                        ad.LabelMenge1 = labelMenge;
                        // The stock is shown with double's default formatting, for example "von
                        // 12.5 g".
                        ad.EinheitMenge1 = "von " + ad.Bestand1.ToString() + " g";
                        ad.Menge1Verfügbar = true;
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.Vernichtung)
                    {
                        var labelMenge = "";

                        // Here four item kinds are distinguished. A plain cannabis code records
                        // its quantity as Abfall.
                        switch (code.Substring(0, 1))
                        {
                            case Datenbank.ArtikelArtCannabis:
                                labelMenge = "Abfall:";
                                break;
                            case Datenbank.ArtikelArtTrim:
                                labelMenge = "Trim:";
                                break;
                            case Datenbank.ArtikelArtHasch:
                                labelMenge = "Hasch:";
                                break;
                            case Datenbank.ArtikelArtBlüte:
                                labelMenge = "Blüten:";
                                break;
                        }

                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                        ad.LabelMenge1 = labelMenge;
                        ad.EinheitMenge1 = "g";
                        ad.Menge1Verfügbar = true;
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.StecklingErzeugen)
                    {
                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                        ad.LabelMenge1 = "Anzahl:";
                        ad.EinheitMenge1 = "Stück";
                        ad.Menge1Verfügbar = true;
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.Ernte)
                    {
                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                        ad.LabelMenge1 = "Abfall:";
                        ad.EinheitMenge1 = "g";
                        ad.Menge1Verfügbar = true;
                    }
                    else
                    {
                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:";
                        ad.LabelMenge1 = "Blüten:";
                        ad.EinheitMenge1 = "g";
                        ad.Menge1Verfügbar = true;
                        ad.LabelMenge2 = "Trim:";
                        ad.EinheitMenge2 = "g";
                        ad.Menge2Verfügbar = true;
                        ad.LabelMenge3 = "Abfall:";
                        ad.EinheitMenge3 = "g";
                        ad.Menge3Verfügbar = true;
                    }

                    ALScan.Liste.Add(ad);
                }
                else
                    warDa = true;
            }

            // One short message covers any number of duplicates in the batch.
            if (warDa)
                MainInstance.AnzeigeNachrichtKurz("Mind. 1 Code ist schon in der Liste");

            if (warFalsch)
            {
                // The text follows aa.Geerntet: 1 names harvested plants, any other value names
                // unharvested ones.
                MainInstance.AnzeigeNachrichtLang("Es können nur " + (aa.Geerntet == 1 ? "geerntete" : "nicht geerntete") + " Pflanzen verwendet werden", WarPopup);

                WarPopup = false;
            }
        }
    }
}
