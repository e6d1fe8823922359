/*
 * Holds the data behind statistics pages. Statistik rows pair raw values with display text, labels
 * and visibility flags. StatistikListe represents one tab and bundles a row list, chart series and
 * axes, two further series sets with their LabelVisual titles, a monthly table and history.
 * Tätigkeiten is one table row of monthly counts. Of StatistikListe's properties, only reassigning
 * Liste, Tabelle or the two titles is announced, and the get-only collections are filled and
 * cleared in place. Tätigkeiten.Gesamt matches the month values only after Rechnen has run.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using LiveChartsCore.Drawing;
using System.Collections.ObjectModel;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.VisualElements;

namespace LANTATO
{
    /// <summary>
    /// All strings start empty, so unset text is never null; only NameAnzeigen starts true, and
    /// every other Anzeigen flag starts false.
    /// </summary>
    public class Statistik
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public string LabelName { get; set; } = "";
        public DateTime Datum { get; set; }
        public string Datumstext { get; set; } = "";
        public string Züchter { get; set; } = "";
        public string LabelZüchter { get; set; } = "";
        public string Code { get; set; } = "";
        public string Anbau { get; set; } = "";
        public string Ernte { get; set; } = "";
        public bool Abgeschlossen { get; set; }
        public string AbgeschlossenText { get; set; } = "";
        public string Produktion { get; set; } = "";
        public string GewichtText { get; set; } = "";
        public string LabelGewicht { get; set; } = "";
        public double GewichtWert { get; set; }
        public string LabelZusatz1 { get; set; } = "";
        public string Zusatz1 { get; set; } = "";
        public string LabelZusatz2 { get; set; } = "";
        public string Zusatz2 { get; set; } = "";
        public string LabelZusatzLang { get; set; } = "";
        public string ZusatzLang { get; set; } = "";
        public int Maximum { get; set; }
        public int PflanzenWert { get; set; }
        public double KostenWertSumme { get; set; }
        public double KostenWertMat { get; set; }
        public double KostenWertRaum { get; set; }
        public string KostenTextSumme { get; set; } = "";
        public string KostenTextMat { get; set; } = "";
        public string KostenTextRaum { get; set; } = "";
        public string KostenLabelSumme { get; set; } = "";
        /// <summary>
        /// Farbe has no default and stays null until it is assigned.
        /// </summary>
        public SolidColorPaint Farbe { get; set; }

        public bool DatumAnzeigen { get; set; }
        public bool NameAnzeigen { get; set; } = true;
        public bool ZüchterAnzeigen { get; set; }
        public bool CodeAnzeigen { get; set; }
        public bool AbgeschlossenAnzeigen { get; set; }
        public bool ProduktionAnzeigen { get; set; }
        public bool GewichtAnzeigen { get; set; }
        public bool Zusatz1Anzeigen { get; set; }
        public bool Zusatz2Anzeigen { get; set; }
        public bool ZusatzLangAnzeigen { get; set; }
        public bool KostenEinzelAnzeigen { get; set; }
        public bool KostenSummeAnzeigen { get; set; }
    }

    /// <summary>
    /// One tab of a statistics page; Art decides how it is shown.
    /// </summary>
    public class StatistikListe : BindableObject
    {
        private ObservableCollection<Statistik> MeineListe = new ObservableCollection<Statistik>();
        private ObservableCollection<Tätigkeiten> MeineTabelle = new ObservableCollection<Tätigkeiten>();
        private LabelVisual MeinTitelKreis1;
        private LabelVisual MeinTitelKreis2;

        /// <summary>
        /// Titel and Art are get-only and set only here, so a tab's title and kind cannot change
        /// after construction.
        /// </summary>
        public StatistikListe(string titel, AnzeigeArt art)
        {
            Titel = titel;
            Art = art;
        }

        public string Titel { get; }
        public AnzeigeArt Art { get; }

        public ObservableCollection<Statistik> Liste
        {
            get => MeineListe;
            // OnPropertyChanged with no argument takes the caller's name, so this raises the
            // change for Liste; the setter does not compare old and new values, so reassigning the
            // same collection still notifies.
            set { MeineListe = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// A separate collection from Liste; replacing Liste leaves it untouched.
        /// </summary>
        public ObservableCollection<Statistik> OriginalListe { get; } = new ObservableCollection<Statistik>();
        public ObservableCollection<string> LabelX { get; } = new ObservableCollection<string>();
        public ObservableCollection<ISeries> DiagrammWerte { get; } = new ObservableCollection<ISeries>();
        public ObservableCollection<Axis> DiagrammAchseX { get; } = new ObservableCollection<Axis>();
        public ObservableCollection<Axis> DiagrammAchseY { get; } = new ObservableCollection<Axis>();
        public ObservableCollection<ISeries> WerteKreis1 { get; } = new ObservableCollection<ISeries>();
        public ObservableCollection<ISeries> WerteKreis2 { get; } = new ObservableCollection<ISeries>();
        public LabelVisual TitelKreis1
        {
            get => MeinTitelKreis1;
            set { MeinTitelKreis1 = value; OnPropertyChanged(); }
        }
        public LabelVisual TitelKreis2
        {
            get => MeinTitelKreis2;
            set { MeinTitelKreis2 = value; OnPropertyChanged(); }
        }
        public ObservableCollection<Tätigkeiten> Tabelle
        {
            get => MeineTabelle;
            set { MeineTabelle = value; OnPropertyChanged(); }
        }
        public string TabelleInfoText { get; set; } = "";
        /// <summary>
        /// Get-only like the chart collections, so bindings keep the same instance and contents
        /// change only by adding and removing items.
        /// </summary>
        public ObservableCollection<Historie> Historie { get; } = new ObservableCollection<Historie>();
    }

    /// <summary>
    /// Activities of one person (ID = person id) or one action per month of a year.
    /// </summary>
    public class Tätigkeiten
    {
        public string ID { get; set; } = "";
        public string Name { get; set; } = "";
        public int Jan { get; set; }
        public int Feb { get; set; }
        public int Mar { get; set; }
        public int Apr { get; set; }
        public int Mai { get; set; }
        public int Jun { get; set; }
        public int Jul { get; set; }
        public int Aug { get; set; }
        public int Sep { get; set; }
        public int Okt { get; set; }
        public int Nov { get; set; }
        public int Dez { get; set; }
        /// <summary>
        /// Private setter: only Rechnen writes the total, so it does not follow month changes on
        /// its own.
        /// </summary>
        public int Gesamt { get; private set; }

        /// <summary>
        /// Adds the twelve month counts into Gesamt. Example: Jan 3, Feb 2, Dez 1 and the rest 0
        /// give 6; setting Mar to 4 afterwards leaves Gesamt at 6 until Rechnen runs again.
        /// </summary>
        public void Rechnen()
        {
            Gesamt = Jan + Feb + Mar + Apr + Mai + Jun + Jul + Aug + Sep + Okt + Nov + Dez;
        }
    }
}
