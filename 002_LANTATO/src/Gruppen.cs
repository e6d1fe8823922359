/*
 * Defines the data carriers for the app's lists, actions, stock, history, settings and tab views,
 * plus one validation routine. The list wrappers share one pattern: a private ObservableCollection
 * exposed as Liste, whose setter swaps the whole collection and raises PropertyChanged for
 * "Liste", while adding or removing items is announced by the collection itself. AktionsListe adds
 * KontrolleListe, which checks each AktionDetails row's four quantities against caller-given
 * bounds and stock and reports the first failure as an integer code. FarbeAuswahl converts one
 * chart colour into several colour types, and UraniumNode builds a small tree from a report
 * summary.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using UraniumUI;

namespace LANTATO
{
    /// <summary>
    /// Kind holds a nested Einheit object next to the KindID string; nothing in this class keeps
    /// the two in step.
    /// </summary>
    public class Einheit
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public string KindID { get; set; }
        public string Multi { get; set; }
        public string Gruppe { get; set; }
        public Einheit Kind { get; set; }
    }

    /// <summary>
    /// Describes one action type: its order, required permission, which input features it enables,
    /// which item kinds may be scanned, and quantity bounds.
    /// </summary>
    public class AktionsArt
    {
        public AppShell.AktionArt AktionArt { get; set; }
        public int Reihenfolge { get; set; }
        public string? Name { get; set; }
        public AppShell.BerechtigungArt BenötigteBerechtigung { get; set; }
        public bool AuswahlListe { get; set; }
        public bool ScanFunktion { get; set; }
        public bool Freitext { get; set; }
        public bool DruckQR { get; set; }
        public bool RaumAuswahl {  get; set; }
        public bool ErlaubtScanCannabis { get; set; }
        public bool ErlaubtScanSteckling { get; set; }
        public bool ErlaubtScanBlüte { get; set; }
        public bool ErlaubtScanTrim { get; set; }
        public bool ErlaubtScanHasch { get; set; }
        public int Geerntet { get; set; }

        public AppShell.ArtikelArt ArtikelArt { get; set; }
        /// <summary>
        /// Minima default to 0 and the maxima below default to 99999, so an instance whose bounds
        /// are never set allows 0 to 99999 for each of the four quantities.
        /// </summary>
        public double MinMenge1 { get; set; }
        public double MinMenge2 { get; set; }
        public double MinMenge3 { get; set; }
        public double MinMenge4 { get; set; }
        public double MinSumme { get; set; }
        public double MaxMenge1 { get; set; } = 99999d;
        public double MaxMenge2 { get; set; } = 99999d;
        public double MaxMenge3 { get; set; } = 99999d;
        public double MaxMenge4 { get; set; } = 99999d;
    }

    /// <summary>
    /// Settings record with integer limits, two text fields, a price as double and one
    /// DruckCode.Design per print target.
    /// </summary>
    public class Einstellungen
    {
        public int MaxCannabisTag { get; set; }
        public int MaxCannabisMonat18 { get; set; }
        public int MaxCannabisMonat21 { get; set; }
        public int MaxTHC18 { get; set; }
        public int MaxSamenMonat { get; set; }
        public int MaxStecklingMonat { get; set; }
        public int MaxSamenStecklingMonat { get; set; }
        public string DruckBeipack { get; set; }
        public string InfoBeipack { get; set; }
        public double Strompreis { get; set; }
        public int MHD { get; set; }
        public int FilterMonat { get; set; }

        public DruckCode.Design DruckCannabis { get; set; }
        public DruckCode.Design DruckBlüte { get; set; }
        public DruckCode.Design DruckTrim { get; set; }
        public DruckCode.Design DruckHasch { get; set; }
    }

    public class BluetoothGerät
    {
        public string Name { get; set; }
        public ulong Adresse { get; set; }
    }

    public class Datei
    {
        public ImageSource? Img { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a Datei without a path never holds null here; Img may
        /// still be null.
        /// </summary>
        public string PfadDatei { get; set; } = "";
    }

    #region  Listen

    /// <summary>
    /// Only replacing Liste as a whole raises PropertyChanged; changes inside the collection are
    /// reported by the ObservableCollection's own CollectionChanged event.
    /// </summary>
    public class GruppenListe : INotifyPropertyChanged
    {
        private ObservableCollection<Gruppen> MeineListe = new ObservableCollection<Gruppen>();
        public ObservableCollection<Gruppen> Liste
        {
            get => MeineListe;
            // There is no equality check: assigning the same collection again still raises the
            // event.
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class Gruppen
    {
        public string? GruppeID { get; set; }
        public string? GruppeText { get; set; }
    }

    /// <summary>
    /// Same wrapper pattern as GruppenListe, holding Scann rows.
    /// </summary>
    public class ScannListe : INotifyPropertyChanged
    {
        private ObservableCollection<Scann> MeineListe = new ObservableCollection<Scann>();
        public ObservableCollection<Scann> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Several text fields start as empty strings rather than null; Geerntet starts true, unlike
    /// the other bool IstSteckling, and RaumID is non-nullable with an empty default.
    /// </summary>
    public class Scann
    {
        public string? ArtikelID { get; set; }
        public string? ArtikelName { get; set; }
        public string? ZüchterName { get; set; } = "";
        public string? Code { get; set; }
        public bool IstSteckling { get; set; }
        public string? Erntedatum { get; set; } = "";
        public string? MHD { get; set; } = "";
        public double Bestand { get; set; }
        public bool Geerntet { get; set; } = true;
        public double THC { get; set; }
        public double CBD { get; set; }
        public string RaumID { get; set; } = "";
    }
    #endregion

    #region Neue Version Aktion 


    /// <summary>
    /// Wraps AktionDetails rows in the same pattern and adds the quantity check KontrolleListe.
    /// </summary>
    public class AktionsListe : INotifyPropertyChanged
    {
        private ObservableCollection<AktionDetails> MeineListe = new ObservableCollection<AktionDetails>();

        public ObservableCollection<AktionDetails> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Mengen prüfen
        /// </summary>
        public int KontrolleListe(bool kontrolleBestand, double min1, double min2, double min3, double min4, double minSumme, double max1, double max2, double max3, double max4, bool kontrolleMenge2 = true)
        {
            // Walks the rows in order and returns at the first failed check: -1 when an available
            // quantity lies outside its min/max, 1 when kontrolleBestand is set and an available
            // quantity exceeds its stock, -2 when the row's sum is below minSumme, and 0 only when
            // every row passes, which includes an empty list. Within a row the checks run for
            // quantity 1, 2, 3 and 4, with the range test before the stock test and the sum last,
            // so a row with both a range and a sum problem reports -1.
            foreach (AktionDetails zeile in MeineListe)
            {
                // The sum adds all four quantities whether or not they are marked available.
                // Example: Menge1=2, Menge2=0.5 and the others 0 give summe 2.5; with minSumme=3
                // and all single checks passing, the row returns -2.
                double summe = zeile.Menge1 + zeile.Menge2 + zeile.Menge3 + zeile.Menge4;
                // Bounds are inclusive, so a quantity equal to min1 or max1 passes. Example:
                // min1=1, max1=5, Menge1=5 passes, while Menge1=0.5 returns -1. The single |
                // evaluates both comparisons and gives the same result as ||.
                if (zeile.Menge1Verfügbar)
                {
                    if (zeile.Menge1 < min1 | zeile.Menge1 > max1) return -1; // Minimum unterschritten oder Maximum überschritten
                }
                // Stock is checked only when the caller asks for it, and only for an available
                // quantity; a quantity equal to its stock passes.
                if (kontrolleBestand)
                    if (zeile.Menge1Verfügbar & zeile.Menge1 > zeile.Bestand1) return 1; // übersteigt Bestand 
                // With kontrolleMenge2 false, both the range test and the stock test for the
                // second quantity are skipped, though Menge2 still counts in the sum.
                if (zeile.Menge2Verfügbar)
                {
                    if (kontrolleMenge2)
                        if (zeile.Menge2 < min2 | zeile.Menge2 > max2) return -1; // Minimum unterschritten oder Maximum überschritten
                }
                // The stock test for the second quantity runs only when both flags are true.
                if (kontrolleBestand)
                    if (kontrolleMenge2)
                    {
                        if (zeile.Menge2Verfügbar & zeile.Menge2 > zeile.Bestand2) return 1; // übersteigt Bestand 
                    }
                if (zeile.Menge3Verfügbar)
                {
                    if (zeile.Menge3 < min3 | zeile.Menge3 > max3) return -1; // Minimum unterschritten oder Maximum überschritten
                }
                if (kontrolleBestand)
                    if (zeile.Menge3Verfügbar & zeile.Menge3 > zeile.Bestand3) return 1; // übersteigt Bestand 
                if (zeile.Menge4Verfügbar)
                {
                    if (zeile.Menge4 < min4 | zeile.Menge4 > max4) return -1; // Minimum unterschritten oder Maximum überschritten
                }
                if (kontrolleBestand)
                    if (zeile.Menge4Verfügbar & zeile.Menge4 > zeile.Bestand4) return 1; // übersteigt Bestand
                // Reached only after all four quantity checks of this row have passed; failing
                // here stops the loop, so later rows are not examined.
                if (summe < minSumme) return -2; // Gesamtminimum
            }
            // Reached when the loop finishes without returning, including when MeineListe is
            // empty.
            return 0; // OK
        }

    }

    /// <summary>
    /// One row of an action with four parallel quantity slots. Each slot has a stock value
    /// (Bestand), an entered value (Menge), a label, a unit text, a unit ID and an availability
    /// flag, which KontrolleListe reads to decide whether that slot is checked.
    /// </summary>
    public class AktionDetails
    {
        public string? ArtikelID { get; set; }
        public string? ArtikelName { get; set; }
        public string? ArtikelZüchter { get; set; } = "";
        public string? LabelArtikel { get; set; }
        public bool CodeAnzeige { get; set; } = false;
        public string? Ernte { get; set; } = "";
        public string? MHD { get; set; } = "";
        public string? Code { get; set; } = "";
        /// <summary>
        /// LabelCode starts with the text "Code:", while LabelArtikel and the quantity labels start
        /// null.
        /// </summary>
        public string? LabelCode { get; set; } = "Code:";
        public bool IstSteckling { get; set; }
        public bool IstMaterial { get; set; }
        public double THC { get; set; }
        public double CBD { get; set; }
        public string? TextTHC { get; set; } = "";
        public string? TextCBD { get; set; } = "";
        public bool THCAnzeige { get; set; }
        public double Bestand1 { get; set; }
        public double Bestand2 { get; set; }
        public double Bestand3 { get; set; }
        public double Bestand4 { get; set; }
        public double Menge1 { get; set; }
        public double Menge2 { get; set; }
        public double Menge3 { get; set; }
        public double Menge4 { get; set; }
        public string? LabelMenge1 { get; set; }
        public string? LabelMenge2 { get; set; }
        public string? LabelMenge3 { get; set; }
        public string? LabelMenge4 { get; set; }
        public string? EinheitMenge1 { get; set; }
        public string? EinheitMenge2 { get; set; }
        public string? EinheitMenge3 { get; set; }
        public string? EinheitMenge4 { get; set; }
        public bool Menge1Verfügbar { get; set; }
        public bool Menge2Verfügbar { get; set; }
        public bool Menge3Verfügbar { get; set; }
        public bool Menge4Verfügbar { get; set; }
        public string? EinheitID1 { get; set; }
        public string? EinheitID2 { get; set; }
        public string? EinheitID3 { get; set; }
        public string? EinheitID4 { get; set; }
    }

    /// <summary>
    /// Same wrapper pattern, for Historie rows.
    /// </summary>
    public class HistorieListe : INotifyPropertyChanged
    {
        private ObservableCollection<Historie> MeineListe = new ObservableCollection<Historie>();
        public ObservableCollection<Historie> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Anzahl and Datum are held as strings rather than numbers or dates; Icon is the only non-text
    /// field.
    /// </summary>
    public class Historie
    {
        public string? Anzahl { get; set; }
        public string? Datum { get; set; }
        public string? Aktion { get; set; }
        public string? Person { get; set; }
        public string? Raum { get; set; }
        public string? Verbrauchsmaterialien { get; set; }
        public string? Freitext { get; set; }
        public ImageSource? Icon { get; set; }
    }

    /// <summary>
    /// Same wrapper pattern, for CannabisStatus rows.
    /// </summary>
    public class CannabisStatusListe : INotifyPropertyChanged
    {
        private ObservableCollection<CannabisStatus> MeineListe = new ObservableCollection<CannabisStatus>();
        public ObservableCollection<CannabisStatus> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Vernichtet is a string defaulting to "0", not a bool; ZüchterName and ButtonText default to
    /// empty strings, and the other texts default to null.
    /// </summary>
    public class CannabisStatus
    {
        public string? ArtikelID { get; set; }
        public string? ArtikelName { get; set; }
        public string? ZüchterName { get; set; } = "";
        public string? Code { get; set; }
        public string? AnbauDatum { get; set; }
        public string? ErnteDatum { get; set; }
        public bool Geerntet { get; set; }
        public string? Vernichtet { get; set; } = "0";
        public string? AktuellerRaum { get; set; }
        public string? LetztesDatum { get; set; }
        public string? LetzteAktion { get; set; }
        public string? LetztePerson { get; set; }
        public string? LetzterRaum { get; set; }
        public ImageSource? Icon { get; set; }
        public bool IstSteckling { get; set; }
        public double ErntemengeBlüte { get; set; }
        public double ErntemengeTrim { get; set; }
        public bool ButtonAnzeigen { get; set; }
        public bool ButtonVerfügbar { get; set; }
        public string? ButtonText { get; set; } = "";
    }

    public class RaumStatusListe : INotifyPropertyChanged
    {
        private ObservableCollection<RaumStatus> MeineListe = new ObservableCollection<RaumStatus>();
        public ObservableCollection<RaumStatus> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Maximum and Pflanzen are stored as strings, so comparing them as numbers requires parsing
    /// them first.
    /// </summary>
    public class RaumStatus
    {
        public string? RaumID { get; set; }
        public string? RaumName { get; set; }
        public string? Maximum { get; set; }
        public string? Pflanzen { get; set; }
    }

    public class ElektrogeräteListe : INotifyPropertyChanged
    {
        private ObservableCollection<Elektrogerät> MeineListe = new ObservableCollection<Elektrogerät>(); 
        public ObservableCollection<Elektrogerät> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Strom is text, while Stunden, Anzahl and Verfügbar are numbers; AnzeigeVerfügbar starts
    /// true.
    /// </summary>
    public class Elektrogerät
    {
        public string ArtikelID { get; set; }
        public string ArtikelName { get; set; } 
        public string Strom { get; set; } 
        public double Stunden { get; set; }
        public int Anzahl { get; set; }
        public int Verfügbar { get; set; }
        public bool AnzeigeVerfügbar { get; set; } = true;
    }

    public class BestandArtikelListe : INotifyPropertyChanged
    {
        private ObservableCollection<BestandArtikel> MeineListe = new ObservableCollection<BestandArtikel>();
        public ObservableCollection<BestandArtikel> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Every column, including each per-kind stock column, is a string.
    /// </summary>
    public class BestandArtikel
    {
        public string Sorte { get; set; }
        public string Züchter { get; set; }
        public string SamenF { get; set; }
        public string SamenR { get; set; }
        public string SamenA { get; set; }
        public string Steckling { get; set; }
        public string Cannabis { get; set; }
        public string CannabisSteckling { get; set; }
        public string Blüte { get; set; }
        public string Trim { get; set; }
    }

    public class BestandHaschListe : INotifyPropertyChanged
    {
        private ObservableCollection<BestandHasch> MeineListe = new ObservableCollection<BestandHasch>();
        public ObservableCollection<BestandHasch> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Menge, THC and CBD are stored as text here, unlike the double values in Bestand.
    /// </summary>
    public class BestandHasch
    {
        public string Titel { get; set; }
        public string Datum { get; set; }
        public string Menge { get; set; }
        public string THC_Text { get; set; }
        public string CBD_Text { get; set; }
    }

    public class BestandMaterialListe : INotifyPropertyChanged
    {
        private ObservableCollection<BestandMaterial> MeineListe = new ObservableCollection<BestandMaterial>();
        public ObservableCollection<BestandMaterial> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
    /// <summary>
    /// AnzeigeVerwendung and AnzeigeStrom default to false beside their text columns InVerwendung
    /// and Strom.
    /// </summary>
    public class BestandMaterial
    {
        public string Art { get; set; }
        public string Name { get; set; }
        public string Nummer { get; set; }
        public string Bestand { get; set; }
        public string InVerwendung { get; set; }
        public bool AnzeigeVerwendung { get; set; }
        public string Strom { get; set; }
        public bool AnzeigeStrom {  get; set; }
    }

    public class BestandListe : INotifyPropertyChanged
    {
        private ObservableCollection<Bestand> MeineListe = new ObservableCollection<Bestand>();
        public ObservableCollection<Bestand> Liste
        {
            get => MeineListe;
            set
            {
                MeineListe = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Liste"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Carries display text and raw values for the same data: Datumstext beside Datum, Mengentext
    /// beside Menge, and THC_Text and CBD_Text beside THC and CBD. Setting one value of a pair does
    /// not update the other.
    /// </summary>
    public class Bestand
    {
        public AppShell.BestandArt Art { get; set; }
        public ImageSource? Icon { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? LabelTitel { get; set; }
        public string? Titel { get; set; }
        public string? LabelDatum { get; set; }
        public string? Datumstext { get; set; }
        public DateTime Datum { get; set; }
        public string? MHD { get; set; }
        public string? Mengentext { get; set; }
        public double Menge { get; set; }
        public string? THC_Text { get; set; }
        public string? CBD_Text { get; set; }
        public double THC { get; set; }
        public double CBD { get; set; }
        public string? Züchter { get; set; } = "";
        public string? VorgängerCode { get; set; } = "";
    }

    /// <summary>
    /// Klasse für die Farbauswahl
    /// </summary>
    public class FarbeAuswahl : INotifyPropertyChanged
    {
        private bool MeinGewählt;
        public Color Farbe { get; set; }
        public SkiaSharp.SKColor SK { get; set; }
        public LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint Paint { get; set; }
        public LiveChartsCore.Drawing.LvcColor LVC { get; set; }
        public string Hex { get; set; }

        /// <summary>
        /// The only property of this class that raises PropertyChanged, so a binding to it follows
        /// changes; the colour properties are set in the constructor and give no notice.
        /// </summary>
        public bool Gewählt
        {
            get => MeinGewählt;
            set
            {
                MeinGewählt = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Gewählt"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Builds every colour form from the same four channels of c, so all of them describe one
        /// colour: SK and Farbe are built from R, G, B and A, Paint from SK, and Hex from Farbe's
        /// hex text.
        /// </summary>
        public FarbeAuswahl(LiveChartsCore.Drawing.LvcColor c)
        {
            LVC = c;
            SK = new SkiaSharp.SKColor(c.R, c.G, c.B, c.A);
            Farbe = new Color(c.R, c.G, c.B, c.A);
            Paint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SK);
            // Replace removes every '#', so Hex holds only the hex digits.
            Hex = Farbe.ToHex().Replace("#", "");
        }
    }


    /// <summary>
    /// Tabs is created once; items are added or removed in place, and the property raises no change
    /// notice if it is replaced.
    /// </summary>
    public class UraniumTabListe : UraniumBindableObject
    {

        public ObservableCollection<UraniumTab> Tabs { get; set; } = new ObservableCollection<UraniumTab>();

    }


    /// <summary>
    /// Each collection (CS, BV, AL, HL) has a matching Anzeige flag next to it.
    /// </summary>
    public class UraniumTab : UraniumBindableObject, INotifyPropertyChanged
    {
        private bool MeinAnzeigeButton;
        public ObservableCollection<CannabisStatus> CS { get; set; }
        public List<object> SelectedItemsCS { get; set; }
        public bool AnzeigeCS { get; set; }
        public ObservableCollection<Bestand> BV { get; set; }
        public List<object> SelectedItemsBV { get; set; }
        public bool AnzeigeBV { get; set; }
        public ObservableCollection<AktionDetails> AL { get; set; }
        public List<string> CodeListe { get; set; }
        public bool AnzeigeAL { get; set; }
        public ObservableCollection<Historie> HL { get; set; }
        public bool AnzeigeHL { get; set; }
        /// <summary>
        /// The only property here that raises PropertyChanged; changes to the other flags or
        /// collections after binding are not announced.
        /// </summary>
        public bool AnzeigeButton
        {
            get => MeinAnzeigeButton;
            set
            {
                MeinAnzeigeButton = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AnzeigeButton"));
            }

        }
        public bool AnzeigeFreitext { get; set; }
        public string Freitext { get; set; } = "";

        public string Titel { get; set; } = "XYZ";
        /// <summary>
        /// Returns Titel, so wherever the tab is turned into text its title shows; Titel defaults
        /// to "XYZ".
        /// </summary>
        public override string ToString()
        {
            return Titel;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class UraniumMeineDatenListe : UraniumBindableObject
    {

        public ObservableCollection<UraniumMeineDaten> Tabs { get; set; } = new ObservableCollection<UraniumMeineDaten>();

    }


    /// <summary>
    /// Start and Ende hold a date range beside the Statistik list; ToString returns Titel, as in
    /// UraniumTab.
    /// </summary>
    public class UraniumMeineDaten : UraniumBindableObject, INotifyPropertyChanged
    {
        public bool AnzeigeChart { get; set; }
        public ObservableCollection<Statistik> Liste { get; set; }
        public DateTime Start { get; set; }
        public DateTime Ende { get; set; }

        public bool AnzeigeListe { get; set; }
        public string Titel { get; set; } = "XYZ";
        public override string ToString()
        {
            return Titel;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Root holder: Nodes are the top-level entries of the tree, and each entry carries its own
    /// Children.
    /// </summary>
    public class UraniumNodeModel : BindableObject
    {
        public ObservableCollection<UraniumNode> Nodes { get; set; } = new ObservableCollection<UraniumNode>();
    }

    public class UraniumNode : UraniumBindableObject
    {
        public string? Name { get; set; }
        public ObservableCollection<UraniumNode> Children { get; set; } = new ObservableCollection<UraniumNode>();
        /// <summary>
        /// Leaf node: it sets only the name and keeps an empty Children collection.
        /// </summary>
        public UraniumNode(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Turns a report summary into a two-level branch. The node is named after bz.Titel and
        /// gets six leaf children in a fixed order: THC, CBD, then the Produziert, Abgegeben,
        /// Vernichtet and Bestand values, each joined with its label text. Example: if
        /// bz.Produziert prints as 12, that child is named "12 produziert".
        /// </summary>
        public UraniumNode(BerichtZusammenfasung bz)
        {
            Name = bz.Titel;
            Children.Add(new UraniumNode("THC: " + bz.THC_Text));
            Children.Add(new UraniumNode("CBD: " + bz.CBD_Text));
            Children.Add(new UraniumNode(bz.Produziert + " produziert"));
            Children.Add(new UraniumNode(bz.Abgegeben + " abgegeben"));
            Children.Add(new UraniumNode(bz.Vernichtet + " vernichtet"));
            Children.Add(new UraniumNode(bz.Bestand + " Jahresendbestand"));
        
        }
    }
}
#endregion
