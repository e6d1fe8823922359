/*
 * Runs an outgoing-goods screen: the user picks a buyer (a member or another person), then builds
 * a sale list. Flower and hash stock is added by scanning or from a selectable stock list, and
 * seed or cutting varieties come from a picker. Choosing a buyer loads their age flag and their
 * daily and monthly purchase totals. These values filter what may be added and limit what may be
 * completed. Completing the sale checks quantities against stock and limits, may print package
 * inserts, and passes the list to DB.Verkauf. Entries live in AL.Liste, and the codes already
 * added live in GewählteCodes, which is also handed to ALX.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace LANTATO
{
    public partial class WarenausgangPage : ContentView
    {
        /// <summary>
        /// Set to the most recently constructed page in the constructor, so outside code reaches
        /// the current instance through it.
        /// </summary>
        public static WarenausgangPage Instance;

        private AppShell MainInstance;
        private MainPage MP;
        private Datenbank DB;
        private Einstellungen Einst;

        /// <summary>
        /// Guards against adding the same stock code twice. The same list object is handed to ALX,
        /// so changes made there are seen here too.
        /// </summary>
        private List<string> GewählteCodes = new List<string>();
        private AktionsListe AL = new AktionsListe();
        /// <summary>
        /// Über21 and the counters below are filled only through the out parameters of
        /// AnzeigeStatus. Until a buyer is chosen they keep their defaults (false, 0), so under-21
        /// THC rules apply before any buyer is selected.
        /// </summary>
        private bool Über21;
        private double MaxCannabisMonat;
        private double CannabisTag;
        private double CannabisMonat;
        private int SamenMonat;
        private int StecklingMonat;
        private BestandListe BL = new BestandListe();
        /// <summary>
        /// Bound to BVX.SelectedItems. ScannHinzu(null) reads the chosen stock rows from it.
        /// </summary>
        private List<object> SelectedItemsBL = new List<object>();
        /// <summary>
        /// Set to true just before the scanner popup opens. It is passed to the warning message in
        /// ScannHinzu, then reset after each non-empty batch.
        /// </summary>
        private bool WarPopup;
        private string KäuferID = "";
        private bool UserInteraktion;

        /// <summary>
        /// Takes shared objects from AppShell and MainPage before building the UI, so those must
        /// already exist. The tab control gets GridBV as tab 0 and the action list ALX as tab 1.
        /// TabWechsel(1) elsewhere relies on this order. The page starts in member mode.
        /// </summary>
        public WarenausgangPage()
        {
            Instance = this;

            this.MainInstance = AppShell.Instance;
            this.MP = MainPage.Instance;
            this.DB = MainInstance.DB;
            this.Einst = MainInstance.Einst;

            InitializeComponent();
            PickerMitglied.ItemsSource = MainInstance.MitgliederNamen;
            PickerPerson.ItemsSource = MainInstance.PersonenNamenFrei;
            PickerSorten.ItemsSource = MainInstance.ArtikelNamenVermehrung;
            this.BVX.Init(BL, SelectionMode.Multiple);
            this.BVX.SelectedItems = this.SelectedItemsBL;
            this.ALX.ALListe = AL.Liste;
            this.ALX.CodeListe = GewählteCodes;
            this.TC.Init(
                new List<string>() { "Blüte & Hasch", "Liste" },
                new List<Microsoft.Maui.Controls.View>() { this.GridBV, this.ALX }
                );

            ModusWechsel(true);
            this.UserInteraktion = true;
        }

        /// <summary>
        /// Starts the spinner on the UI thread, then spins off a worker thread. That thread only
        /// queues DatenAnzeigenHelfer's work back onto the UI thread, so list changes stay on the
        /// main thread.
        /// </summary>
        public void DatenAnzeigen()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.ActivityIndicator1.IsRunning = true;
            });

            new System.Threading.Thread(() =>
            {
                this.DatenAnzeigenHelfer();
            }).Start();
        }

        private void DatenAnzeigenHelfer()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                BL.Liste.Clear();
                // Keeps only hash or flower stock with a THC or CBD value above zero, sorted by
                // title. Entries with both values at zero could not be added later anyway.
                foreach (Bestand b in
                    from x in this.MainInstance.BL.Liste
                    where (x.Art == AppShell.BestandArt.Hasch || x.Art == AppShell.BestandArt.Blüte) &&
                        (x.THC > 0 || x.CBD > 0)
                    orderby x.Titel
                    select x)
                {
                    BL.Liste.Add(b);
                }

                this.ActivityIndicator1.IsRunning = false;
            });
        }

        /// <summary>
        /// Member mode shows the scan and add-code controls, and person mode hides them. The buyer
        /// and both pickers are reset and AL.Liste is emptied. GewählteCodes is not touched here,
        /// so CheckBox_Checked clears it separately.
        /// </summary>
        private void ModusWechsel(bool modusMitglied)
        {
            this.KäuferID = "";
            PickerMitglied.IsVisible = modusMitglied;
            PickerPerson.IsVisible = !modusMitglied;
            ButtonScan.IsVisible = modusMitglied;
            ButtonHinzuCode.IsVisible = modusMitglied;
            ImageHinzuCode.IsVisible = modusMitglied;
            this.PickerMitglied.Zurücksetzen(false);
            this.PickerPerson.Zurücksetzen(false);

            this.AL.Liste.Clear();
        }

        /// <summary>
        /// Callback for the scanner popup. A null popup adds nothing. Otherwise its whole scan list
        /// goes through ScannHinzu.
        /// </summary>
        private void ScannAbgeschlossen(ScannerPopup sp)
        {
            if (sp != null)
                this.ScannHinzu(sp.SL.Liste);
        }

        /// <summary>
        /// Handles a single code. An empty string is ignored, and codes are accepted only while the
        /// member checkbox is checked. A null result from VerarbeitungCode adds nothing.
        /// </summary>
        public void ScannAbgeschlossen(string code)
        {
            if (code.Length > 0)
            {
                if (this.CheckBoxMitglied.IsChecked)
                {
                    Scann sc = MainInstance.VerarbeitungCode(code, true, false, false, true, false, true, 0, "");

                    if (sc != null)
                    {
                        this.ScannHinzu(new ObservableCollection<Scann>() { sc });
                    }
                }
                else
                {
                    this.MainInstance.AnzeigeNachrichtLang("Scannen nur bei Abgabe an Mitgliedern möglich", false);
                }
            }
        }

        /// <summary>
        /// Takes entries from one of two sources: the given scan list, or, when it is null, the
        /// stock rows selected in BVX. Stock rows carry an empty article ID. Both branches fill
        /// parallel lists of equal length, so index i names the same item in every list.
        /// </summary>
        private void ScannHinzu(ObservableCollection<Scann> scannListe)
        {
            List<string> codes = new List<string>();
            List<string> artIDs = new List<string>();
            List<string> labelArtikel = new List<string>();
            List<string> artForm = new List<string>();
            List<string> artZüchter = new List<string>();
            List<double> bestand = new List<double>();
            List<double> thc = new List<double>();
            List<double> cbd = new List<double>();
            List<string> ernte = new List<string>();
            List<string> mhd = new List<string>();

            if (scannListe != null)
            {
                foreach (Scann s in scannListe)
                {
                    codes.Add(s.Code);
                    artIDs.Add(s.ArtikelID);
                    // The first character of the code decides the kind. Anything that is not the
                    // hash marker is labelled as flower. Codes must be non-empty for Substring(0,
                    // 1).
                    string codeArt = s.Code.Substring(0, 1);
                    labelArtikel.Add(codeArt == Datenbank.ArtikelArtHasch ? "Titel:" : "Sorte:");
                    artForm.Add(s.ArtikelName + " " + (codeArt == Datenbank.ArtikelArtHasch ? "(Hasch)" : "(Blüte)"));
                    artZüchter.Add(s.ZüchterName);
                    bestand.Add(s.Bestand);
                    thc.Add(s.THC);
                    cbd.Add(s.CBD);
                    ernte.Add(s.Erntedatum);
                    mhd.Add(s.MHD);
                }
            }
            else
            {
                foreach (Bestand b in this.SelectedItemsBL)
                {
                    codes.Add(b.Code);
                    artIDs.Add("");
                    string codeArt = b.Code.Substring(0, 1);
                    labelArtikel.Add(codeArt == Datenbank.ArtikelArtHasch ? "Titel:" : "Sorte:");
                    artForm.Add(b.Titel + " " + (codeArt == Datenbank.ArtikelArtHasch ? "(Hasch)" : "(Blüte)"));
                    artZüchter.Add(b.Züchter);
                    bestand.Add(b.Menge);
                    thc.Add(b.THC);
                    cbd.Add(b.CBD);
                    ernte.Add(b.Datumstext);
                    mhd.Add(b.MHD);
                }
            }

            if (codes.Count > 0)
            {
                bool warExistent = false;
                bool warDrogeOhneTHCCBD = false;
                bool warZuHohesTHC18 = false;

                // For each code the checks run in order: already listed, no THC and no CBD, then
                // THC over the under-21 cap. Only a code passing all three is added. For example,
                // with Über21 false, MaxTHC18 at 10 and a THC of 12, the code is skipped and
                // warZuHohesTHC18 is set.
                for (int i = 0; i < codes.Count; i++)
                {
                    string code = codes[i];

                    if (this.GewählteCodes.IndexOf(code) < 0)
                    {
                        if (thc[i] <= 0 && cbd[i] <= 0)
                        {
                            warDrogeOhneTHCCBD = true;
                        }
                        else if (!Über21 && thc[i] > Einst.MaxTHC18)
                        {
                            warZuHohesTHC18 = true;
                        }
                        else
                        {
                            this.GewählteCodes.Add(code);
                            // Code entries use only quantity slot 1, in grams, with the current
                            // stock as Bestand1. ButtonAbschluss_Clicked later compares Menge1
                            // against it.
                            this.AL.Liste.Add(new AktionDetails()
                            {
                                ArtikelID = artIDs[i],
                                LabelArtikel = labelArtikel[i],
                                ArtikelName = artForm[i],
                                ArtikelZüchter = artZüchter[i],
                                Code = code,
                                CodeAnzeige = true,
                                THC = thc[i],
                                CBD = cbd[i],
                                TextTHC = thc[i].ToString("F2") + " %",
                                TextCBD = cbd[i].ToString("F2") + " %",
                                THCAnzeige = true,
                                EinheitMenge1 = "von " + bestand[i].ToString("N2") + " g",
                                Menge1Verfügbar = true,
                                Bestand1 = bestand[i],
                                Ernte = ernte[i],
                                MHD = mhd[i]
                            });
                        }
                    }
                    else
                    {
                        warExistent = true;
                    }
                }

                // Problems are collected across the whole batch and reported once. Duplicates get
                // a short note, and the other problems share one long message.
                if (warExistent)
                {
                    this.MainInstance.AnzeigeNachrichtKurz("Mind. 1 Code ist schon in der Liste");
                }

                string warn = "";

                if (warDrogeOhneTHCCBD)
                {
                    warn += "Bei mindestens 1 Code fehlen die THC oder CBD Werte." + Environment.NewLine;
                }

                if (warZuHohesTHC18)
                {
                    warn += "Bei mindestens 1 Code übersteigt der THC-Wert das zulässige Maximum für Person unter 21 Jahren." + Environment.NewLine;
                }

                if (warn.Length > 0)
                {
                    // WarPopup is passed as the second argument, so a batch that came from the
                    // scanner popup is reported differently from a manual one.
                    this.MainInstance.AnzeigeNachrichtLang(warn + Environment.NewLine + "=> diese Codes sind nicht verkaufbar", this.WarPopup);
                }

                this.WarPopup = false;
            }
        }

        /// <summary>
        /// KäuferID must be set before this call because it is passed in. The birth date is read
        /// from the person row at IndexPersonGeburtsdatum. The call writes the age flag, limits and
        /// running totals straight into the fields and returns the gauge data for Chart1.
        /// </summary>
        private void AnzeigeStatus(List<string> daten)
        {
            this.Chart1.IsVisible = true;
            GaugeDiagramm diagramm;
            this.MainInstance.HolePersonEinkaufDiagramm(
                this.KäuferID,
                this.DB.DBC.DBDateToDate(daten[DB.IndexPersonGeburtsdatum], out _),
                this.CheckBoxMitglied.IsChecked,
                out this.Über21,
                out this.MaxCannabisMonat,
                out this.CannabisTag,
                out this.CannabisMonat,
                out this.SamenMonat,
                out this.StecklingMonat,
                out diagramm);

            LabelTHC18.IsVisible = !this.Über21;
            this.Chart1.SetzeWerte(diagramm);
        }

        /// <summary>
        /// PickerSorten holds two entries per article: an even index means seeds and an odd index
        /// means cuttings. Index / 2 gives the article row. For example, index 5 gives article 2
        /// with cuttings, and index 4 gives the same article with seeds.
        /// </summary>
        private void HinzuSorte()
        {
            int index = PickerSorten.SelectedIndex;

            if (index >= 0)
            {
                bool samen = index % 2 == 0;
                var daten = MainInstance.ArtikelDaten[index / 2];
                string id = daten[DB.IndexArtikelID];

                // Stock counts are parsed with Convert.ToInt32, so the stored values must be whole
                // numbers.
                double samenF = Convert.ToInt32(daten[DB.IndexArtikelBestandSamenF]);
                double samenR = Convert.ToInt32(daten[DB.IndexArtikelBestandSamenR]);
                double samenA = Convert.ToInt32(daten[DB.IndexArtikelBestandSamenA]);
                double steckling = Convert.ToInt32(daten[DB.IndexArtikelBestandSteckling]);

                // An entry counts as a duplicate only if it has the same article, the same kind
                // and no code. Comparing Menge4Verfügbar with !samen tells a cutting entry from a
                // seed entry, so one article may appear once as seeds and once as cuttings.
                if (AL.Liste.FirstOrDefault(x => x.ArtikelID == id && x.Menge4Verfügbar == !samen && !x.CodeAnzeige) == null)
                {
                    // Seed entries enable slots 1 to 3 (feminine, regular, auto), and cutting
                    // entries enable only slot 4. All four stock values are stored so the stock
                    // check at completion can compare every slot.
                    AL.Liste.Add(new AktionDetails()
                    {
                        ArtikelID = id,
                        LabelArtikel = "Sorte:",
                        ArtikelName = daten[DB.IndexArtikelSorte] + (samen ? " (Samen)" : " (Stecklinge)"),
                        ArtikelZüchter = daten[DB.IndexArtikelZüchter],
                        Code = "",
                        CodeAnzeige = false,
                        IstSteckling = !samen,
                        LabelMenge1 = "Samen (Feminin)",
                        LabelMenge2 = "Samen (Regulär)",
                        LabelMenge3 = "Samen (Auto)",
                        LabelMenge4 = "Stecklinge",
                        EinheitMenge1 = "von " + samenF.ToString() + " Stk",
                        EinheitMenge2 = "von " + samenR.ToString() + " Stk",
                        EinheitMenge3 = "von " + samenA.ToString() + " Stk",
                        EinheitMenge4 = "von " + steckling.ToString() + " Stk",
                        Menge1Verfügbar = samen,
                        Menge2Verfügbar = samen,
                        Menge3Verfügbar = samen,
                        Menge4Verfügbar = !samen,
                        Bestand1 = samenF,
                        Bestand2 = samenR,
                        Bestand3 = samenA,
                        Bestand4 = steckling,
                    });
                }
                else
                {
                    MainInstance.AnzeigeNachrichtLang("Diese Sorte wurde schon hinzugefügt", false);
                }
            }
        }

        /// <summary>
        /// Changing between member and person mode discards the whole list and the code set,
        /// because the rules that allowed those entries depend on the buyer.
        /// </summary>
        private void CheckBox_Checked(object sender, EventArgs e)
        {
            ModusWechsel(CheckBoxMitglied.IsChecked);
            this.GewählteCodes.Clear();
            AL.Liste.Clear();
        }

        /// <summary>
        /// Under-21 limits are known only after AnzeigeStatus runs. Entries already in the list
        /// with THC above MaxTHC18 are removed afterwards, together with their codes. The loop runs
        /// from the end so RemoveAt does not shift entries not yet visited.
        /// </summary>
        private void PickerMitglied_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = PickerMitglied.SelectedIndex;
            if (index >= 0)
            {
                KäuferID = MainInstance.MitgliederIDs[index];
                this.AnzeigeStatus(MainInstance.MitgliederDaten[index]);

                if (!this.Über21)
                {
                    int anzahlEntfernt = 0;
                    for (int i = this.AL.Liste.Count - 1; i >= 0; i--)
                    {
                        if (this.AL.Liste[i].THC > Einst.MaxTHC18)
                        {
                            this.GewählteCodes.Remove(this.AL.Liste[i].Code);
                            this.AL.Liste.RemoveAt(i);
                            anzahlEntfernt++;
                        }
                    }

                    if (anzahlEntfernt > 0)
                    {
                        this.MainInstance.AnzeigeNachrichtLang("Es wurden " + anzahlEntfernt + " Codes entfernt, da diese den maximal zulässige THC-Wert für Person unter 21 Jahren überschreiten", false);
                    }
                }
            }
            else
            {
                this.KäuferID = "";
                this.Chart1.IsVisible = false;
                this.LabelTHC18.IsVisible = false;
                this.GewählteCodes.Clear();
                this.AL.Liste.Clear();
            }
        }

        private void PickerPerson_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 of this picker counts as no selection. The row is found by looking up the
            // shown text in PersonenNamen and subtracting one. For example, text at position 3
            // there maps to row 2 of PersonenIDs and PersonenDaten. This lets PersonenNamenFrei
            // differ in order from PersonenNamen.
            if (PickerPerson.SelectedIndex >= 1)
            {
                int index = MainInstance.PersonenNamen.IndexOf(PickerPerson.Text()) - 1;
                KäuferID = MainInstance.PersonenIDs[index];
                this.AnzeigeStatus(MainInstance.PersonenDaten[index]);
            }
            else
            {
                this.KäuferID = "";
                this.Chart1.IsVisible = false;
                this.LabelTHC18.IsVisible = false;
                this.GewählteCodes.Clear();
                this.AL.Liste.Clear();
            }
        }

        /// <summary>
        /// WarPopup is set before the popup opens so that the messages from the resulting
        /// ScannHinzu call carry the popup flag. Results come back through the
        /// ScannAbgeschlossen(ScannerPopup) callback.
        /// </summary>
        private async void ButtonScan_Clicked(object sender, EventArgs e)
        {
            WarPopup = true;
            var sp = new ScannerPopup(
            true, true, false, false, true, false, true, 1, Width, Height, ScannAbgeschlossen);

            await this.MP.ShowPopupAsync(sp);
        }

        /// <summary>
        /// Passing null makes ScannHinzu take the rows selected in the stock view. The page then
        /// switches to tab 1, the action list.
        /// </summary>
        private void ButtonHinzuCode_Clicked(object sender, EventArgs e)
        {
            this.ScannHinzu(null);
            this.TC.TabWechsel(1);
        }

        private void ButtonHinzuSorte_Clicked(object sender, EventArgs e)
        {
            this.HinzuSorte();
            this.TC.TabWechsel(1);
        }

        /// <summary>
        /// Refuses an empty list or a missing buyer first. Then one pass over the list builds the
        /// totals: grams of hash and flower, and seeds and cuttings counted on top of this month's
        /// totals. The same pass records any zero quantity and any quantity above its stock.
        /// </summary>
        private void ButtonAbschluss_Clicked(object sender, EventArgs e)
        {
            if (AL.Liste.Count == 0)
            {
                this.MainInstance.AnzeigeNachrichtLang("Die Liste ist leer. Bitte Codes scannen und/oder Samen/Steckling hinzufügen", false);
            }
            else if (PickerMitglied.SelectedIndex < 0 && PickerPerson.SelectedIndex < 0)
            {
                this.MainInstance.AnzeigeNachrichtLang("Es wurde kein Abnehmer ausgewählt", false);
            }
            else
            {
                double ignMenge = 0;
                double samenM = SamenMonat;
                double stecklingM = StecklingMonat;
                bool überBestand = false;
                bool mengenNull = false;

                foreach (AktionDetails ad in AL.Liste)
                {
                    // Entries without a code (seed or cutting varieties) fall to the default case.
                    // For them, Menge4Verfügbar tells cuttings from seeds.
                    string codeArt = ad.Code.Length > 0 ? ad.Code.Substring(0, 1) : "";
                    bool istSamen = !ad.Menge4Verfügbar;
                    switch (codeArt)
                    {
                        case Datenbank.ArtikelArtHasch:
                            ignMenge += ad.Menge1;
                            break;
                        case Datenbank.ArtikelArtBlüte:
                            ignMenge += ad.Menge1;
                            break;
                        default:
                            if (istSamen)
                                samenM += ad.Menge1 + ad.Menge2 + ad.Menge3;
                            else
                                stecklingM += ad.Menge4;
                            break;
                    }

                    // Once a zero or negative quantity is found, the flag stays set for the rest
                    // of the pass.
                    if (!mengenNull)
                    {
                        if (codeArt == Datenbank.ArtikelArtHasch || codeArt == Datenbank.ArtikelArtBlüte)
                            mengenNull = ad.Menge1 <= 0;
                        else if (istSamen)
                            mengenNull = ad.Menge1 + ad.Menge2 + ad.Menge3 <= 0;
                        else
                            mengenNull = ad.Menge4 <= 0;
                    }

                    if (ad.Menge1 > ad.Bestand1 ||
                        ad.Menge2 > ad.Bestand2 ||
                        ad.Menge3 > ad.Bestand3 ||
                        ad.Menge4 > ad.Bestand4)
                    {
                        überBestand = true;
                    }
                }

                string nachr = "";

                // Only the first failing check in this chain is reported, in this order: stock,
                // daily grams, monthly grams, seeds, cuttings, combined, zero quantities. For
                // example, with CannabisTag at 20, 6 g in the list and MaxCannabisTag at 25, the
                // total of 26 is refused as over the daily limit.
                if (überBestand)
                {
                    nachr += "Bei mindestens einer Mengeneingabe wurde der Bestand überschritten\n";
                }
                else if (ignMenge + CannabisTag > Einst.MaxCannabisTag)
                {
                    nachr += "Die Abgabe der Cannabismenge würde das Tagesmaximum überschreitet (" + (ignMenge + CannabisTag) + " von " + Einst.MaxCannabisTag + "g)\n";
                }
                else if (ignMenge + CannabisMonat > MaxCannabisMonat)
                {
                    nachr += "Die Abgabe der Cannabismenge würde das Monatsmaximum überschreitet (" + (ignMenge + CannabisMonat) + " von " + MaxCannabisMonat + "g)\n";
                }
                else if (samenM > Einst.MaxSamenMonat)
                {
                    nachr += "Die Abgabe der Samenmenge würde das Monatsmaximum überschreitet (" + samenM + " von " + Einst.MaxSamenMonat + ")\n";
                }
                else if (stecklingM > Einst.MaxStecklingMonat)
                {
                    nachr += "Die Abgabe der Stecklingsmenge würde das Monatsmaximum überschreitet (" + stecklingM + " von " + Einst.MaxStecklingMonat + ")\n";
                }
                else if (samenM > 0 && stecklingM > 0 && samenM + stecklingM > Einst.MaxSamenStecklingMonat)
                {
                    nachr += "Die Abgabe der Stecklings- & Samenmenge würde das Gesamtmonatsmaximum überschreitet (" + (samenM + stecklingM) + " von " + Einst.MaxSamenStecklingMonat + ")\n";
                }
                else if (mengenNull)
                {
                    nachr += "Mindestens eine eingegebene Menge ist kleiner oder gleich 0\n";
                }

                if (nachr.Length > 0)
                {
                    this.MainInstance.AnzeigeNachrichtLang(nachr, false);
                }
                else
                {
                    // Inserts are printed before the sale is stored, so they are produced even if
                    // Verkauf then fails.
                    if (this.CheckBoxDruckBeipack.IsChecked)
                    {
                        this.MainInstance.DruckenBeipack.DB.ErstelleBeipackzettelHaschBlüte(AL.Liste);
                    }

                    // The list is passed sorted by code. On success the list and the pickers are
                    // reset and stock is refreshed. On failure everything stays in place so the
                    // user can try again.
                    if (this.DB.Verkauf(AL.Liste.OrderBy(x => x.Code).ToList(), this.KäuferID))
                    {
                        this.AL.Liste.Clear();
                        this.PickerMitglied.Zurücksetzen(false);
                        this.PickerPerson.Zurücksetzen(false);

                        this.KäuferID = "";
                        this.MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
                        this.MainInstance.AktualisierenBestand();
                    }
                    else this.MainInstance.AnzeigeNachrichtLang("Abschließen ist fehlgeschlagen", false);
                }
            }
        }

        /// <summary>
        /// Loaded can fire more than once, so a still-empty LabelTHC18 text marks the first load
        /// and the setup runs only then.
        /// </summary>
        private void ContentView_Loaded(object sender, EventArgs e)
        {
            if (this.LabelTHC18.Text == null)
            {
                this.LabelTHC18.Text = "THC darf maximal " + Einst.MaxTHC18 + "% sein.";
                this.LabelTHC18.IsVisible = false;

                // The print checkbox can be changed only when the setting is Ja or Nein. It starts
                // checked for Ja or Immer, so Immer leaves it checked and locked.
                bool änderbar = Einst.DruckBeipack == Datenbank.DruckBeipackJa || Einst.DruckBeipack == Datenbank.DruckBeipackNein;
                this.CheckBoxDruckBeipack.IsEnabled = änderbar;
                this.CheckBoxDruckBeipack.IsDisabled = !änderbar;
                this.CheckBoxDruckBeipack.IsChecked = Einst.DruckBeipack == Datenbank.DruckBeipackJa || Einst.DruckBeipack == Datenbank.DruckBeipackImmer;

                this.PickerMitglied.Zurücksetzen(true);
                this.PickerPerson.Zurücksetzen(true);
                this.PickerSorten.Zurücksetzen(true);
                this.DatenAnzeigen();
            }
        }
    }
}
