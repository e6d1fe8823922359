/*
 * Lets the user pick an action for flower, trim and hash stock: processing into hash, entering
 * THC/CBD values, or destruction. The user then collects stock codes by scanning or by picking
 * from a list, and completes the action. Choosing an action goes through WechselAktion and
 * DatenLaden, which clear everything collected so far and reload the matching stock into BL. Scans
 * and selections pass through HinzuCode, which turns each new code into an AktionDetails row in
 * ALScan and records it in AusgewählteCodes. ButtonAktion then runs the matching Abschluss method,
 * which validates through Kontrolle, writes to the database and reloads the page.
 */
using System.Collections.ObjectModel;
using System;
using ZXing;
using CommunityToolkit.Maui.Views;
using System.ComponentModel.Design;
using Microsoft.VisualBasic;
using System.Text.Json;
using System.Threading;
using static LANTATO.AppShell;

namespace LANTATO;

public partial class AnbauBlüteHashPage : ContentView
{
    /// <summary>
    /// Stock shown in BVX, filled from the global stock list by DatenLaden.
    /// </summary>
    BestandListe BL = new BestandListe();
    /// <summary>
    /// BVX, MVX and this page share these list instances. They are only ever cleared, never
    /// replaced, so the views stay attached. AusgewählteCodes mirrors the codes in ALScan and is
    /// used to reject duplicates.
    /// </summary>
    List<object> SelectedItemsBV = new List<object>(); AktionsListe ALScan = new AktionsListe(); List<string> AusgewählteCodes = new List<string>();
    AppShell MainInstance; MainPage MP; Datenbank DB;
    bool WarPopup;
    public AnbauBlüteHashPage()
    {
        // Reads the shared instances before the controls are built, so the shell and main page
        // must already exist.
        MainInstance = AppShell.Instance; MP = MainPage.Instance; DB = MainInstance.DB;

        InitializeComponent();
        BVX.Init(BL, Microsoft.Maui.Controls.SelectionMode.Multiple);
        BVX.SelectedItems = SelectedItemsBV;
        MVX.ALListe = ALScan.Liste;
        MVX.CodeListe = AusgewählteCodes;

        // Tab 0 shows available stock and tab 1 the collected detail rows; ButtonHinzuCode_Clicked
        // switches to tab 1.
        TC.Init(new List<string> { "Verfügbare Codes", "Gescannte/Gewählte Codes" }, new List<View> { GridBV, MVX});

        HV.BindingContext = MainInstance.Hintergrund;
        PickerAktion.ItemsSource = MainInstance.AktionsNamenBlüteHasch;
    }

    /// <summary>
    /// Finds the action kind whose Name equals the picker text; returns null when nothing is
    /// selected or no name matches.
    /// </summary>
    AktionsArt HoleAktionsArt()
    {
        if (PickerAktion.SelectedIndex >= 0)
            return MainInstance.AktionsArten.FirstOrDefault(x => x.Name == PickerAktion.Text());
        return null;
    }

    void WechselAktion()
    {
        AktionsArt aa = HoleAktionsArt();
        if (aa != null)
        {
            // Shows "QR-Codes drucken" when the action prints QR codes, otherwise the action kind
            // followed by " abschließen".
            ButtonAktion.Text = aa.DruckQR ? "QR-Codes drucken" : aa.AktionArt.ToString() + " abschließen";
            if(aa.AktionArt == AppShell.AktionArt.Verarbeitung)
            {
                LabelGesamt.Text = "Produzierte Menge: ";
                EntryName.Text = ""; EntryGesamt.Text = "";
            }
            // Passing abschluss true loads stock and enables the action button; the three flags
            // choose which stock kinds are listed.
            DatenLaden(true, aa.AktionArt == AppShell.AktionArt.Verarbeitung, aa.AktionArt == AppShell.AktionArt.THC_CBD, aa.AktionArt == AppShell.AktionArt.Vernichtung);
        }
        else
            DatenLaden();
    }

    void DatenLaden(bool abschluss = false, bool verarbeitung = false, bool thc = false, bool vernichtung = false)
    {
        // Clearing here means that switching actions discards every code collected so far.
        ALScan.Liste.Clear(); AusgewählteCodes.Clear(); SelectedItemsBV.Clear();
        BL.Liste.Clear();
        // The hash name and produced amount fields only appear for processing.
        HoriGesamt.IsVisible = verarbeitung;
        LabelName.IsVisible = verarbeitung; EntryName.IsVisible = verarbeitung;
        if (!abschluss)
            ButtonAktion.Text = "";
        else
        {
            ActivityIndicator1.IsRunning = true;
            // The worker thread hands all its work straight back to the main thread, so the
            // filtering runs on the UI thread and the indicator stops inside that callback.
            Thread t = new Thread(() =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Keeps items with an amount above zero. Flower is kept for any of the three
                    // kinds, trim for processing or destruction, and hash for THC/CBD or
                    // destruction; for example, THC/CBD lists flower and hash but no trim.
                    foreach (Bestand b in MainInstance.BL.Liste.Where(x =>
                    x.Menge > 0 && (((verarbeitung || thc || vernichtung) && x.Art == AppShell.BestandArt.Blüte) ||
                    ((verarbeitung || vernichtung) && x.Art == AppShell.BestandArt.Trim) ||
                    ((thc || vernichtung) && x.Art == AppShell.BestandArt.Hasch))))
                        BL.Liste.Add(b);
                    ActivityIndicator1.IsRunning = false;
                });
            });
            t.Start();
        }
        // The action button is usable only while an action is selected.
        ButtonAktion.IsEnabled = abschluss;
    }

    /// <summary>
    /// Adds the popup's collected scans; a null popup adds nothing.
    /// </summary>
    void ScannAbgeschlossen(ScannerPopup sp)
    {
        if (sp != null)
            HinzuCode(sp.SL.Liste);
    }

    /// <summary>
    /// Empty codes are ignored. Without a selected action the user is told to pick one first.
    /// </summary>
    public void ScannAbgeschlossen(string code)
    {
        if (code.Length > 0)
        {
            AktionsArt aa = HoleAktionsArt();
            if (aa != null)
            {
                // VerarbeitungCode receives the action's permissions for flower, trim and hash
                // scans; a null result adds nothing.
                Scann s = MainInstance.VerarbeitungCode(code, true, false, false, aa.ErlaubtScanBlüte, aa.ErlaubtScanTrim, aa.ErlaubtScanHasch);
                if (s != null)
                    HinzuCode(new ObservableCollection<Scann> { s });
            }
            else
                MainInstance.AnzeigeNachrichtLang("Bitte erst eine Aktion auswählen");
        }
    }

    /// <summary>
    /// Builds parallel lists either from the given scans or, when scannListe is null, from the rows
    /// selected in BVX. Selected rows get an empty article ID and are never marked as seedlings.
    /// </summary>
    void HinzuCode(ObservableCollection<Scann> scannListe)
    {
        bool warVorhanden = false;
        List<string> codes = new List<string>(); List<string> ids = new List<string>(); List<string> artNamen = new List<string>();
        List<string> zNamen = new List<string>(); List<double> mengen = new List<double>(); List<bool> steckling = new List<bool>();
        if (scannListe != null)
            foreach (Scann s in scannListe)
            {
                codes.Add(s.Code); ids.Add(s.ArtikelID); artNamen.Add(s.ArtikelName); zNamen.Add(s.ZüchterName); mengen.Add(s.Bestand); steckling.Add(s.IstSteckling);
            }
        else
            foreach (Bestand b in SelectedItemsBV)
            {
                codes.Add(b.Code); ids.Add(""); artNamen.Add(b.Titel); zNamen.Add(b.Züchter); mengen.Add(b.Menge); steckling.Add(false);
            }
        AktionsArt aa = HoleAktionsArt();
        // With no action selected, nothing is added and no message appears.
        if (aa != null)
            for (int i = 0; i < codes.Count; i++)
            {
                string code = codes[i];
                // Duplicate codes are skipped; one short message follows the loop however many
                // were skipped.
                if (AusgewählteCodes.IndexOf(code) < 0)
                {
                    AusgewählteCodes.Add(code);

                    AktionDetails ad = new AktionDetails { Code = code, ArtikelID = ids[i], ArtikelName = artNamen[i], ArtikelZüchter = zNamen[i], Bestand1 = mengen[i], IstSteckling = steckling[i] };
                    if (aa.AktionArt == AppShell.AktionArt.Verarbeitung)
                    {
                        // The first character of a code is its kind prefix, matched against the
                        // Datenbank constants. An unknown prefix leaves the label empty.
                        string labelMenge = ad.Code.Substring(0, 1) == Datenbank.ArtikelArtTrim ? "Trim:" : ad.Code.Substring(0, 1) == Datenbank.ArtikelArtBlüte ? "Blüten:" : "";
                        ad.CodeAnzeige = true;
                        // The unit text shows the available amount, e.g. Bestand1 12.5 gives "von
                        // 12.5 g" in the current culture's format.
                        ad.LabelArtikel = "Sorte:"; ad.LabelMenge1 = labelMenge; ad.EinheitMenge1 = "von " + ad.Bestand1.ToString() + " g"; ad.Menge1Verfügbar = true;
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.THC_CBD)
                    {
                        string labelArtikel = ad.Code.Substring(0, 1) == Datenbank.ArtikelArtBlüte ? "Sorte:" : ad.Code.Substring(0, 1) == Datenbank.ArtikelArtHasch ? "Titel:" : "";
                        ad.CodeAnzeige = true;
                        // Menge1 holds THC percent and Menge2 CBD percent; AbschlussThcCbd reads
                        // them back.
                        ad.LabelArtikel = labelArtikel; ad.LabelMenge1 = "THC"; ad.EinheitMenge1 = "%"; ad.Menge1Verfügbar = true;
                        ad.LabelMenge2 = "CBD"; ad.EinheitMenge2 = "%"; ad.Menge2Verfügbar = true;
                    }
                    else if (aa.AktionArt == AppShell.AktionArt.Vernichtung)
                    {
                        // Destruction also accepts the Cannabis prefix, labelled as waste.
                        string labelMenge = code.Substring(0, 1) == Datenbank.ArtikelArtCannabis ? "Abfall:" : code.Substring(0, 1) == Datenbank.ArtikelArtTrim ? "Trim:" : code.Substring(0, 1) == Datenbank.ArtikelArtHasch ? "Hasch:" : code.Substring(0, 1) == Datenbank.ArtikelArtBlüte ? "Blüten:" : "";
                        ad.CodeAnzeige = true;
                        ad.LabelArtikel = "Sorte:"; ad.LabelMenge1 = labelMenge; ad.EinheitMenge1 = "von " + ad.Bestand1.ToString() + " g"; ad.Menge1Verfügbar = true;
                    }

                    ALScan.Liste.Add(ad);
                }
                else
                    warVorhanden = true;
            }
        if (warVorhanden)
            MainInstance.AnzeigeNachrichtKurz("Mind. 1 Code ist schon in der Liste");
    }

    /// <summary>
    /// Codes of the current detail rows, in list order.
    /// </summary>
    List<string> GescannteCodes()
    {
        List<string> s = new List<string>();
        foreach(AktionDetails ad in ALScan.Liste)
            s.Add(ad.Code);
        return s;
    }

    /// <summary>
    /// Returns 1 on success, 0 when HinzuHasch gives no code, and -1 when validation fails or input
    /// is missing. The caller shows an extra message only for 0.
    /// </summary>
    int AbschlussVerarbeitung(AktionsArt aa)
    {
        if (Kontrolle(aa, true))
        {
            double menge = MainInstance.TextToDouble(EntryGesamt);
            string name = EntryName.Text;
            // Both a positive amount and a name are required; the message names each missing one.
            if (menge > 0 && name.Length > 0)
            {
                string haschCode = DB.HinzuHasch(name, menge, ALScan.Liste.ToList());
                if (haschCode != null)
                {
                    // Queues one QR label for the new hash code, with today's date as dd.MM.yyyy,
                    // then finishes the print job.
                    MainInstance.DruckenHinzuQR(new DruckInhalt { Barcode = haschCode, ArtikelName = name, Datum = DateTime.Today.ToString("dd.MM.yyyy") }, false);
                    MainInstance.DruckAbschluss();
                    return 1;
                }
                else
                    return 0;
            }
            else
                MainInstance.AnzeigeNachrichtLang((menge <= 0 ? "Produzierte Menge wurde nicht eingetragen\n" : "") + (name.Length == 0 ? "Der Name für das Hasch fehlt" : ""));
        }
        return -1;
    }

    /// <summary>
    /// No stock check here. Each row is written by its prefix: flower and hash rows are updated and
    /// other prefixes are skipped. The method returns 1 once validation passes.
    /// </summary>
    int AbschlussThcCbd(AktionsArt aa)
    {
        if (Kontrolle(aa))
        {
            foreach(AktionDetails ad in ALScan.Liste)
            {
                string präfix = ad.Code.Substring(0, 1);
                if (präfix == Datenbank.ArtikelArtBlüte)
                    DB.ÄndernBlüte(ad.Code, ad.Menge1, ad.Menge2);
                else if (präfix == Datenbank.ArtikelArtHasch)
                    DB.ÄndernHasch(ad.Code, ad.Menge1, ad.Menge2);
            }
            return 1;
        }
        return -1;
    }

    int AbschlussVernichtung(AktionsArt aa)
    {
        // Rows are ordered by kind prefix before DB.Vernichtung; its bool result becomes 1 or 0.
        if (Kontrolle(aa, true))
            return DB.Vernichtung(ALScan.Liste.OrderBy(x => x.Code.Substring(0, 1)).ToList(), false, true) ? 1 : 0;
        return -1;
    }

    bool Kontrolle(AktionsArt aa, bool kontrolleBestand = false)
    {
        // An empty list is rejected only for actions that use scanning.
        if (ALScan.Liste.Count == 0 && aa.ScanFunktion)
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde keine Codes gescannt");
            return false;
        }

        // Status -1 means a value is outside the min/max bounds, 1 means a value exceeds stock
        // (when checked), and -2 means the total is below MinSumme. Any other status passes.
        var status = ALScan.KontrolleListe(kontrolleBestand, aa.MinMenge1, aa.MinMenge2, aa.MinMenge3, aa.MinMenge4, aa.MinSumme, aa.MaxMenge1, aa.MaxMenge2, aa.MaxMenge3, aa.MaxMenge4, true);
        if (status == -1)
            MainInstance.AnzeigeNachrichtLang("Mindestens ein Wert ist zu klein oder zu groß\n" +
                "Wert 1 darf nicht kleiner sein als " + aa.MinMenge1.ToString() + " und nicht größer als " + aa.MaxMenge1.ToString() + " sein\n" +
                "Wert 2 darf nicht kleiner sein als " + aa.MinMenge2.ToString() + " und nicht größer als " + aa.MaxMenge2.ToString() + " sein\n" +
                "Wert 3 darf nicht kleiner sein als " + aa.MinMenge3.ToString() + " und nicht größer als " + aa.MaxMenge3.ToString() + " sein\n" +
                "Wert 4 darf nicht kleiner sein als " + aa.MinMenge4.ToString() + " und nicht größer als " + aa.MaxMenge4.ToString() + " sein\n");
        else if (status == 1)
            MainInstance.AnzeigeNachrichtLang("Mindestens ein Wert in der Liste übersteigt den Bestand");
        else if (status == -2)
            MainInstance.AnzeigeNachrichtLang("Die Summe der Menge darf nicht kleiner sein als " + aa.MinSumme.ToString() + " sein");
        else
            return true;
        return false;
    }

    void PickerAktion_SelectedIndexChanged(object sender, EventArgs e)
    {
        WechselAktion();
    }

    async void ButtonScannen_Clicked(object sender, EventArgs e)
    {
        AktionsArt aa = HoleAktionsArt();
        if (aa != null)
        {
            WarPopup = true;
            // The popup is sized to this view and calls ScannAbgeschlossen when it finishes;
            // nothing happens without an action.
            ScannerPopup sp = new ScannerPopup(true, true, aa, Width, Height, ScannAbgeschlossen);
            await MP.ShowPopupAsync(sp);
        }
    }

    void ButtonHinzuCode_Clicked(object sender, EventArgs e)
    {
        // Adds the rows selected in the stock list, then shows the collected rows.
        HinzuCode(null);
        TC.TabWechsel(1);
    }

    void ButtonAktion_Clicked(object sender, EventArgs e)
    {
        AktionsArt aa = HoleAktionsArt();
        if (aa != null)
        {
            int r = -1;
            if (aa.AktionArt == AppShell.AktionArt.Verarbeitung)
                r = AbschlussVerarbeitung(aa);
            else if (aa.AktionArt == AppShell.AktionArt.THC_CBD)
                r = AbschlussThcCbd(aa);
            else if (aa.AktionArt == AppShell.AktionArt.Vernichtung)
                r = AbschlussVernichtung(aa);

            // After success the global stock is refreshed first, so that WechselAktion reloads
            // current amounts and clears the collected rows. For -1, the messages were already
            // shown during validation.
            if (r == 1)
            {
                MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
                MainInstance.AktualisierenBestand();
                WechselAktion();
            }
            else if (r == 0)
                MainInstance.AnzeigeNachrichtLang("Aktion konnte nicht abgeschlossen werden. Bitte erneut abschließen.");
        }
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // The picker is reset only when no action is selected yet.
        if (PickerAktion.SelectedIndex < 0)
            PickerAktion.Zurücksetzen(false);
    }
}
