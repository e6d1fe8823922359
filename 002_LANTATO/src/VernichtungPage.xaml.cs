/*
 * Collects AktionDetails entries in AL.Liste from four sources and hands the whole list to
 * DB.Vernichtung: scanned codes, the current selection in the PAVX and BVX list views, a Sorte
 * from PickerSorten, and a material from PickerMaterial. Code-based entries go through ScannHinzu,
 * which also records each code in GewählteCodes so that a code is added only once.
 * ButtonAbschluss_Clicked checks the entered quantities against stock and, on success, empties the
 * list and reloads the source lists through DatenAnzeigen.
 */
using CommunityToolkit.Maui.Views;

namespace LANTATO;

public partial class VernichtungPage : ContentView
{
    AppShell MainInstance;
    MainPage MP;
    Datenbank DB;
    /// <summary>
    /// Holds exactly the codes of the code-based entries in AL.Liste. It is the duplicate check in
    /// ScannHinzu and is cleared together with AL.Liste after a successful Abschluss.
    /// </summary>
    List<string> GewählteCodes = new List<string>();
    AktionsListe AL = new AktionsListe();
    CannabisStatusListe CSCanna = new CannabisStatusListe();
    BestandListe BLBTH = new BestandListe();
    /// <summary>
    /// These two list objects are given to PAVX and BVX in the constructor. ScannHinzu reads them
    /// as the current selection when it is called without scans.
    /// </summary>
    List<object> SelectedItemsCanna = new List<object>();
    List<object> SelectedItemsBTH = new List<object>();

    bool UserInteraktion;

    public VernichtungPage()
    {
        MainInstance = AppShell.Instance;
        MP = MainPage.Instance;
        // DB is taken from the shell rather than created here, so this page and the shell work on
        // the same database object.
        DB = MainInstance.DB;
        InitializeComponent();

        PickerSorten.ItemsSource = MainInstance.ArtikelNamenVermehrung;
        PickerMaterial.ItemsSource = MainInstance.MaterialNamenBestandsverwaltung;
        PAVX.Init(CSCanna, SelectionMode.Multiple, false);
        PAVX.SelectedItems = SelectedItemsCanna;
        BVX.Init(BLBTH, SelectionMode.Multiple);
        BVX.SelectedItems = SelectedItemsBTH;
        ALX.ALListe = AL.Liste;
        ALX.CodeListe = GewählteCodes;
        // Titles and views are paired by position, so tab index 2 is ALX, the action list that
        // TabWechsel(2) switches to.
        TC.Init(new List<string>() { "Pflanzen", "Blüte, Trim & Hasch", "Liste" }, new List<View>() { GridPAV, GridBV, ALX });

        UserInteraktion = true;
    }



    /**************************** Anzeigen, Scann abgeschlossen und Abschluss *************************************************/
    #region ...

    public void DatenAnzeigen()
    {
        // The spinner is started through the main thread, because DatenAnzeigen may be called from
        // a non-UI context, such as after Abschluss.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ActivityIndicator1.IsRunning = true;
        });

        new Thread(() =>
        {
            DatenAnzeigenHelfer();
        }).Start();
    }

    /// <summary>
    /// Although it runs on the worker thread from DatenAnzeigen, all of its work is posted back to
    /// the main thread. This is because CSCanna and BLBTH back the PAVX and BVX views.
    /// </summary>
    private void DatenAnzeigenHelfer()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CSCanna.Liste.Clear();
            BLBTH.Liste.Clear();
            // Keeps plants that are still in a room, plus plants with no room that are marked
            // CannabisVernichtungVorgemerkt.
            foreach (CannabisStatus cs in MainInstance.CSL_Räume.Liste.Where(x => x.AktuellerRaum != Datenbank.KEIN_RAUM || x.Vernichtet == Datenbank.CannabisVernichtungVorgemerkt))
            {
                CSCanna.Liste.Add(cs);
            }
            // Only stock entries with a positive Menge are offered, sorted by Titel.
            foreach (Bestand b in MainInstance.BL.Liste.Where(x => x.Menge > 0).OrderBy(x => x.Titel))
            {
                BLBTH.Liste.Add(b);
            }
            ActivityIndicator1.IsRunning = false;
        });
    }

    /// <summary>
    /// Callback given to ScannerPopup in ButtonScan_Clicked; a null popup adds nothing.
    /// </summary>
    private void ScannAbgeschlossen(ScannerPopup sp)
    {
        if (sp != null)
        {
            ScannHinzu(sp.SL.Liste);
        }
    }

    /// <summary>
    /// An empty code is ignored, and so is a null result from VerarbeitungCode. A single hit is
    /// wrapped in a one-item collection, so it takes the same path as a popup scan.
    /// </summary>
    public void ScannAbgeschlossen(string code)
    {
        if (code.Length > 0)
        {
            Scann scann = MainInstance.VerarbeitungCode(code, true, true, true, true, true, true, 0, "");
            if (scann != null)
            {
                ScannHinzu(new System.Collections.ObjectModel.ObservableCollection<Scann>() { scann });
            }
        }
    }

    /// <summary>
    /// With a non-null scannListe, the scans are used. With null, tabCanna chooses between the
    /// selected plants and the selected stock entries. The six lists are filled in step, so index c
    /// describes the same item in each.
    /// </summary>
    private void ScannHinzu(System.Collections.ObjectModel.ObservableCollection<Scann> scannListe, bool tabCanna = false)
    {
        List<string> code = new List<string>();
        List<string> artikelID = new List<string>();
        List<string> label = new List<string>();
        List<string> anzeige = new List<string>();
        List<double> bestand = new List<double>();
        List<bool> gramm = new List<bool>();

        if (scannListe != null)
        {
            foreach (Scann s in scannListe)
            {
                code.Add(s.Code);
                artikelID.Add(s.ArtikelID);
                // The first character of the code decides the label, the suffix, and whether the
                // quantity is counted in grams or pieces.
                string codeArt = s.Code.Substring(0, 1);
                label.Add((codeArt == Datenbank.ArtikelArtHasch) ? "Titel:" : "Sorte:");
                string artZusatz = "";
                switch (codeArt)
                {
                    case Datenbank.ArtikelArtHasch: artZusatz = "(Hasch)"; gramm.Add(true); break;
                    case Datenbank.ArtikelArtBlüte: artZusatz = "(Blüte)"; gramm.Add(true); break;
                    case Datenbank.ArtikelArtTrim: artZusatz = "(Trim)"; gramm.Add(true); break;
                    case Datenbank.ArtikelArtCannabis: artZusatz = "(Pflanze)"; gramm.Add(false); break;
                }
                anzeige.Add(s.ArtikelName + " " + artZusatz);
                bestand.Add(s.Bestand);
            }
        }
        else
        {
            if (tabCanna)
            {
                foreach (CannabisStatus cs in SelectedItemsCanna)
                {
                    code.Add(cs.Code);
                    artikelID.Add(cs.ArtikelID);
                    label.Add("Sorte:");
                    gramm.Add(true);
                    anzeige.Add(cs.ArtikelName + " (Pflanze)");
                    // A Bestand of -1 means there is no stock limit. EinheitMenge1 then has no
                    // "von ..." part, and the stock check in ButtonAbschluss_Clicked skips the
                    // entry.
                    bestand.Add(-1);
                }
            }
            else
            {
                foreach (Bestand b in SelectedItemsBTH)
                {
                    code.Add(b.Code);
                    artikelID.Add("");
                    string codeArt = b.Code.Substring(0, 1);
                    label.Add((codeArt == Datenbank.ArtikelArtHasch) ? "Titel:" : "Sorte:");
                    string artZusatz = "";
                    switch (codeArt)
                    {
                        case Datenbank.ArtikelArtHasch: artZusatz = "(Hasch)"; gramm.Add(true); break;
                        case Datenbank.ArtikelArtBlüte: artZusatz = "(Blüte)"; gramm.Add(true); break;
                        case Datenbank.ArtikelArtTrim: artZusatz = "(Trim)"; gramm.Add(true); break;
                        case Datenbank.ArtikelArtCannabis: artZusatz = "(Pflanze)"; gramm.Add(false); break;
                    }
                    anzeige.Add(b.Titel + " " + artZusatz);
                    bestand.Add(b.Menge);
                }
            }
        }

        if (code.Count > 0)
        {
            bool hinweis = false;
            for (int c = 0; c < code.Count; c++)
            {
                string co = code[c];
                // Codes already in GewählteCodes are skipped, and one short notice is shown for
                // all of them after the loop.
                if (GewählteCodes.IndexOf(co) < 0)
                {
                    GewählteCodes.Add(co);
                    AL.Liste.Add(new AktionDetails()
                    {
                        ArtikelID = artikelID[c],
                        LabelArtikel = label[c],
                        ArtikelName = anzeige[c],
                        Code = co,
                        CodeAnzeige = true,
                        THCAnzeige = false,
                        EinheitMenge1 = ((bestand[c] >= 0) ? ("von " + bestand[c].ToString(gramm[c] ? "N2" : "N0") + " ") : "") + (gramm[c] ? "g" : "Stk") +
                            ((bestand[c] >= 0) ? "" : " (0g => für Vernichtung vormerken"),
                        Menge1Verfügbar = true,
                        Bestand1 = bestand[c]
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
            // The view switches to the list tab whenever any code was supplied, even if all of
            // them were duplicates.
            TC.TabWechsel(2);
        }
    }

    /// <summary>
    /// PickerSorten lists two rows per article: even indexes are seeds and odd indexes are
    /// cuttings. For example, index 5 gives ArtikelDaten[2] with samen false, so the entry is
    /// Stecklinge.
    /// </summary>
    private void HinzuSorte()
    {
        int i = PickerSorten.SelectedIndex;
        if (i >= 0)
        {
            bool samen = (i % 2 == 0);
            List<string> Daten = MainInstance.ArtikelDaten[i / 2];
            string id = Daten[DB.IndexArtikelID];
            // Convert.ToInt32 on the stored text throws if a stock value is not a whole number.
            double bes1 = Convert.ToInt32(Daten[DB.IndexArtikelBestandSamenF]);
            double bes2 = Convert.ToInt32(Daten[DB.IndexArtikelBestandSamenR]);
            double bes3 = Convert.ToInt32(Daten[DB.IndexArtikelBestandSamenA]);
            double bes4 = Convert.ToInt32(Daten[DB.IndexArtikelBestandSteckling]);
            // An entry counts as a duplicate only for the same id and the same kind, so both seeds
            // and cuttings of one Sorte can be in the list.
            if (AL.Liste.FirstOrDefault(x => x.ArtikelID == id && ((x.Menge4Verfügbar == !samen) && (x.IstMaterial == false) && (x.CodeAnzeige == false))) == null)
            {
                AL.Liste.Add(new AktionDetails()
                {
                    ArtikelID = id,
                    LabelArtikel = "Sorte:",
                    ArtikelName = Daten[DB.IndexArtikelSorte] + (samen ? " (Samen)" : " (Stecklinge)"),
                    Code = "",
                    CodeAnzeige = false,
                    IstSteckling = !samen,
                    LabelMenge1 = "Samen (Feminin)",
                    LabelMenge2 = "Samen (Regulär)",
                    LabelMenge3 = "Samen (Auto)",
                    LabelMenge4 = "Stecklinge",
                    EinheitMenge1 = "von " + bes1.ToString() + " Stk",
                    EinheitMenge2 = "von " + bes2.ToString() + " Stk",
                    EinheitMenge3 = "von " + bes3.ToString() + " Stk",
                    EinheitMenge4 = "von " + bes4.ToString() + " Stk",
                    Menge1Verfügbar = samen,
                    Menge2Verfügbar = samen,
                    Menge3Verfügbar = samen,
                    Menge4Verfügbar = !samen,
                    Bestand1 = bes1,
                    Bestand2 = bes2,
                    Bestand3 = bes3,
                    Bestand4 = bes4
                });
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Diese Sorte wurde schon hinzugefügt", false);
            }
        }
    }

    private void HinzuMaterial()
    {
        int i = PickerMaterial.SelectedIndex;
        if (i >= 0)
        {
            List<string> Daten = MainInstance.MaterialDatenBestandsverwaltung[i];
            string id = Daten[DB.IndexMaterialID];
            // The stock text is parsed as a double and then rounded to int. For example, 2.4
            // becomes 2, and 2.5 becomes 2, because Convert.ToInt32 rounds ties to even.
            int bes1 = Convert.ToInt32(MainInstance.TextToDouble(Daten[DB.IndexMaterialBestand], 0));
            if (AL.Liste.FirstOrDefault(x => x.ArtikelID == id && x.IstMaterial == true && x.CodeAnzeige == false) == null)
            {
                AL.Liste.Add(new AktionDetails()
                {
                    ArtikelID = id,
                    LabelArtikel = "Bezeichnung:",
                    ArtikelName = Daten[DB.IndexMaterialName],
                    Code = "",
                    CodeAnzeige = false,
                    IstMaterial = true,
                    LabelMenge1 = "Anzahl",
                    EinheitMenge1 = "von " + bes1.ToString() + " " + MainInstance.EinheitNamen[MainInstance.EinheitenIDs.IndexOf(Daten[DB.IndexMaterialBestandEinheitID]) + 1],
                    Menge1Verfügbar = true,
                    Bestand1 = bes1
                });
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Dieses Material wurde schon hinzugefügt", false);
            }
        }
    }

    #endregion

    /**************************** Events ****************************************************************************/
    #region ...

    private async void ButtonScan_Clicked(object sender, EventArgs e)
    {
        // ScannAbgeschlossen is passed as the completion callback; scanned items arrive through
        // sp.SL.Liste.
        ScannerPopup sp = new ScannerPopup(true, true, true, true, true, true, true, 0, this.Width, this.Height, ScannAbgeschlossen);
        await MP.ShowPopupAsync(sp);
    }

    private void ButtonHinzuCode1_Clicked(object sender, EventArgs e)
    {
        // Adds the current plant selection from the PAVX tab.
        ScannHinzu(null, true);
    }

    private void ButtonHinzuCode2_Clicked(object sender, EventArgs e)
    {
        // Adds the current stock selection from the BVX tab.
        ScannHinzu(null, false);
    }


    private void ButtonHinzuSorte_Clicked(object sender, EventArgs e)
    {
        HinzuSorte();
        // The view switches to the list tab even if HinzuSorte added nothing.
        TC.TabWechsel(2);
    }

    private void ButtonHinzuMaterial_Clicked(object sender, EventArgs e)
    {
        HinzuMaterial();
        TC.TabWechsel(2);
    }

    private void ButtonAbschluss_Clicked(object sender, EventArgs e)
    {
        if (AL.Liste.Count == 0)
        {
            MainInstance.AnzeigeNachrichtLang("Die Liste ist leer. Bitte Codes scannen und/oder Samen/Steckling und/oder Material hinzufügen", false);
        }
        else
        {
            // Überschreitung der Bestände prüfen
            bool überBestand = false;
            // Entries with a negative Bestand1, meaning selected plants, are left out of the
            // check. For example, a Menge1 of 15 against a Bestand1 of 12.5 stops the whole
            // Abschluss.
            foreach (AktionDetails ad in AL.Liste.Where(x => x.Bestand1 >= 0))
            {
                if ((ad.Menge1 > ad.Bestand1) || (ad.Menge2 > ad.Bestand2) || (ad.Menge3 > ad.Bestand3) || (ad.Menge4 > ad.Bestand4))
                {
                    überBestand = true;
                }
            }
            string nachr = "";
            if (überBestand)
            {
                nachr += "Bei mindestens einer Mengeneingabe wurde der Bestand überschritten\n";
            }

            // falls Meldung, Abbruch
            if (nachr.Length > 0)
            {
                MainInstance.AnzeigeNachrichtLang(nachr, false);
                return;
            }

            // If any code-based entry is a plant, costs are updated for every room with today's
            // date before DB.Vernichtung runs.
            if (AL.Liste.Count(x => x.Code.Length > 0 && x.Code.Substring(0, 1) == Datenbank.ArtikelArtCannabis) > 0)
            {
                foreach (List<string> Raum in DB.HolenRäume())
                {
                    DB.AktualisierungKosten(Raum[DB.IndexRaumID], DateTime.Today);
                }
            }
            // ToList passes a copy of the list. On failure, AL.Liste and GewählteCodes stay
            // unchanged, so the same list can be submitted again.
            if (DB.Vernichtung(AL.Liste.ToList(), false, true))
            {
                // Both collections are cleared together, so the duplicate check stays in step with
                // the list.
                GewählteCodes.Clear();
                AL.Liste.Clear();
                MainInstance.AktualisierenAlles(true, false);
                MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
                DatenAnzeigen();
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Abschließen ist fehlgeschlagen", false);
            }
        }
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // The source lists are loaded and the pickers reset only when both lists are empty, for
        // example on first display. Later Loaded events keep the current data.
        if ((CSCanna.Liste.Count == 0) && (BLBTH.Liste.Count == 0))
        {
            PickerSorten.Zurücksetzen(true);
            PickerMaterial.Zurücksetzen(true);
            DatenAnzeigen();
        }
    }

    #endregion
}
