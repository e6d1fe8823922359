/*
 * Acts as the application's central hub: one instance, published through Instance, owns the
 * database object and the lookup lists, pick lists, permission flags, stock lists, status lists
 * and chart data that the pages bind to. The constructor builds the fixed tables (actions, icons,
 * chart colours), chooses file paths and fonts for the platform, and creates the statistics
 * containers on Windows and MacOS only. Init then loads the lookup data and runs a full refresh.
 * BenutzerInit must follow once DB.PersonID is set and PersonenDaten and MenüpunkteButtons are
 * filled, because it turns the user's group permissions into action lists, menu states and
 * bindings. The Hole… and Aktualisiere… methods each clear and refill their collections in place,
 * so bound views see the new content. Helpers cover scanned-code lookup, the code print queue, a
 * Bluetooth serial scanner, the key/value parameter file, file picking, theme, sounds and hex
 * conversion.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore.Themes;
using LiveChartsCore.VisualElements;
using Plugin.Maui.Audio;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using SkiaSharp;
using Syncfusion.Maui.NavigationDrawer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LANTATO
{
    /// <summary>
    /// Not a MAUI Shell subclass here but a plain class whose single instance is reached through
    /// the static Instance property, so pages and helpers share one set of collections rather than
    /// each loading their own.
    /// </summary>
    public class AppShell
    {
        public const string VERSION = "1.0.8";
		/// <summary>
		/// Default captions for the read (R) and write (W) options in the permission descriptions
		/// below; entries that need other wording give their own text instead.
		/// </summary>
		private const string R_Text = "Einsehen";
        private const string W_Text = "Verwenden";

        #region oeffentlicheKonstante
        /// <summary>
        /// Separator between key and value in the parameter file: LeseParameter splits each line on
        /// it and SchreibeParameter joins key and value with it.
        /// </summary>
        public const char TRENNER_DATEI = ':';
        /// <summary>
        /// Keys of the parameter file lines; LeseParameter matches the part before the first
        /// separator against them exactly.
        /// </summary>
        private const string LIZENZ = "Lizenz";
        private const string BENUTZER = "Benutzername";
        private const string PASSWORT = "Passwort";
        private const string HINTERGRUND = "Hintergrund";
        /// <summary>
        /// Byte limit checked in DateiLaden against the loaded file length; MAX_LOGO_SIZE_TEXT is
        /// only display text and has to be changed along with this number.
        /// </summary>
        public const int MAX_LOGO_SIZE = 250000;
        public const string MAX_LOGO_SIZE_TEXT = "250 kB";

		/// <summary>
		/// Placeholder put at index 0 of most pick lists, so a name list is one entry longer than
		/// its ID list and name index i + 1 belongs to ID index i, the offset HoleStatistikPflanze
		/// and HoleStatistikBlüte rely on.
		/// </summary>
		public const string AUSWÄHLEN = "Bitte auswählen";
		/// <summary>
		/// Notice texts shown where a feature is not yet available.
		/// </summary>
		public const string ZUKUNFT_STAT = "Weitere Statistiken werden zu einem späteren Zeitpunkt hinzugefügt";
        public const string ZUKUNFT_KB = "Die erweiterte Kostenberechnung wird zu einem späteren Zeitpunkt freigeschaltet.";
        public const string ZUKUNFT_MAT = "Die Verwendung des Materialbestand erfolgt zu einem späteren Zeitpunkt";
        public const string ZUKUNFT_2 = "Diese Funktion wird beim Release freigeschaltet.";
        public const string ZUKUNFT_BEI = "Der Ausdruck von Beipackzetteln wird erst zum Release freigeschaltet.";
        #endregion oeffentlicheKonstante

        /// <summary>
        /// Set in the constructor; if more than one AppShell is created, the most recent one is the
        /// one all callers reach.
        /// </summary>
        public static AppShell Instance { get; private set; }
        /// <summary>
        /// Derived once in the constructor from DeviceInfo.Platform and used throughout to choose
        /// paths, fonts, dispatching and whether statistics exist.
        /// </summary>
        public BS AktuellesBS {  get; private set; }
        /// <summary>
        /// Static and true only when the device idiom is Desktop; set in the constructor.
        /// </summary>
        public static bool IstDesktop { get; private set; } = false;
        public Datenbank DB { get; private set; }
        public MainPage MP { get; private set; }
        /// <summary>
        /// Two print helpers built in the constructor over separate PDF files under Root: one for
        /// codes and one for package inserts.
        /// </summary>
        public Druck DruckenCode { get; private set; }
        public Druck DruckenBeipack { get; private set; }

        /// <summary>
        /// Kept in step with the applied theme by both ÄndereTheme overloads; read when colouring
        /// empty required fields and when picking the pie chart title colour.
        /// </summary>
        public bool DarkMode { get; private set; }
        public bool DarkModeWindowsSystem { get; private set; }
        #region Statistik
        /// <summary>
        /// Statistics containers exist only on Windows and MacOS; on Android and iOS they stay
        /// null, which is why every caller that refreshes statistics first checks AktuellesBS.
        /// </summary>
        public UraniumStatistik StatistikLeer { get; private set;}
        public UraniumStatistik StatistikRaum { get; private set; }
        public UraniumStatistik StatistikPflanzen { get; private set; }
        public UraniumStatistik StatistikBlüte { get; private set; }
        public UraniumStatistik StatistikHasch { get; private set; }
        public UraniumStatistik StatistikTätigkeit { get; private set; }
        public UraniumStatistik StatistikVerkauf { get; private set; }
        /// <summary>
        /// Date ranges stored by the Aktualisiere… and HoleCannabisStatusÜbersicht overloads so
        /// parameterless refreshes can reuse the last chosen range.
        /// </summary>
        private DateTime BestandStart;
        private DateTime BestandEnde;
        private DateTime ÜbersichtStart;
        private DateTime ÜbersichtEnde;
        private DateTime StatistikStart;
        /// <summary>
        /// Stored as the day after the chosen end date; choosing 10.03 as end stores 11.03 00:00,
        /// and that value is what the statistics queries receive as the upper bound.
        /// </summary>
        private DateTime StatistikEnde;
        /// <summary>
        /// Year for the activity tables, set by AktualisiereStatistik(int) and reused by the
        /// parameterless refresh.
        /// </summary>
        private int StatistikJahr;
        #endregion Statistik

        #region baueAutomatischMenü
        /// <summary>
        /// Anzahl der Spalten, die automatisch erstellt werden sollen (AnbauHomePage) im Querformat
        /// </summary>
        private int SpaltenAnzahl;
        /// <summary>
        /// Breite jeder einzelnen Spalte in %
        /// </summary>
        private double SpaltenBreite;
        #endregion baueAutomatischMenü

        #region Eigenschaften
        /// <summary>
        /// Club logo decoded by HoleClub from the hex text in the club row; stays null when that
        /// row has no logo column.
        /// </summary>
        public ImageSource Logo { get; set; }
        #region BildAllgemein
        /// <summary>
        /// FensterHöhe is set in the constructor to three quarters of the display height in
        /// device-independent units.
        /// </summary>
        public double FensterBreite { get; private set; }
        public double FensterHöhe { get; private set; }
        /// <summary>
        /// Icons keyed by the action name as text, because history and status rows deliver the
        /// action as text; every action text those rows return must be a key here or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public Dictionary<String, ImageSource> AktionIcon { get; private set; } = new Dictionary<String, ImageSource>();
        /// <summary>
        /// Fixed description of every permission: display name, explanation, and captions for the
        /// read and write options; an entry that sets only W leaves R unset, and Bestand also sets
        /// ReadWrite to false.
        /// </summary>
        public Dictionary<BerechtigungArt, BerechtigungBeschreibung> BerechtigungBeschreibung { get; private set; } = new Dictionary<BerechtigungArt, BerechtigungBeschreibung>()
        {
            { BerechtigungArt.Anbau_Anbau, new BerechtigungBeschreibung { Name = "Anbau Pflanzen", Beschreibung = "Es können neue Pflanzen angelegt werden inkl. Ausdruck Codes", W = W_Text} },
            { BerechtigungArt.Anbau_Pflege, new BerechtigungBeschreibung { Name = "Interaktion Pflanzen", Beschreibung = "Pflanzen können geflegt werden. Des Weiteren kann der Raum gewechselt werden und eine Umwandlung von Steckling zu Nicht-Steckling ist möglich.", W = W_Text} },
            { BerechtigungArt.Anbau_Ernte, new BerechtigungBeschreibung { Name = "Ernte", Beschreibung = "Pflanzen können geernte werden inkl. Angabe von Abfallmenge. Des Weiteren können Steckling von der Pflanze erzeugt werden.", W = W_Text} },
            { BerechtigungArt.Anbau_Trocknung, new BerechtigungBeschreibung { Name = "Trocknung", Beschreibung = "Abschließen der Trocknung und Anlegen von Blüten & Trim inkl. Ausdruck Codes", W = W_Text} },
            { BerechtigungArt.THC, new BerechtigungBeschreibung { Name = "THC & CBD Wert eintragen", Beschreibung = "Der THC & CBD Wert können für Blüten & Hasch eingegeben werden", W = W_Text} },
            { BerechtigungArt.Verarbeitung, new BerechtigungBeschreibung { Name = "Verarbeitung", Beschreibung = "Verarbeitung von Blüten und/oder Trim zu Hasch inkl. Ausdruck Codes", W = W_Text} },
            { BerechtigungArt.Vernichtung, new BerechtigungBeschreibung { Name = "Vernichtung", Beschreibung = "Vernichten von Blüten, Trim, Hasch usw.", W = W_Text} },
            { BerechtigungArt.Historie, new BerechtigungBeschreibung { Name = "Historie Pflanze", Beschreibung = "Einsehen der Historie von einzelnen Pflanzen nach dem Scannen vom Code", R = R_Text} },
            { BerechtigungArt.Übersicht, new BerechtigungBeschreibung { Name = "Übersicht Pflanzen", Beschreibung = "Übersicht aller Pflanzen inkl. letzte Aktion. Hier können Codes erneut gedruck werden", R = R_Text, W = "Drucken"} },
            { BerechtigungArt.Warenausgang, new BerechtigungBeschreibung { Name = "Warenausgang", Beschreibung = "Abgabe", R = "an Mitglieder", W = "an Nicht-Mitglieder"} },
            { BerechtigungArt.Wareneingang, new BerechtigungBeschreibung { Name = "Wareneingang", Beschreibung = "Annahme von Samen und Steckling", W = W_Text} },
            { BerechtigungArt.Transport, new BerechtigungBeschreibung { Name = "Transport", Beschreibung = "Transport", W = W_Text} },
            { BerechtigungArt.Bestand, new BerechtigungBeschreibung { Name = "Bestand", Beschreibung = "Einsehen des Bestandes", R = "Cannabis", W = "Material", ReadWrite = false} },
            { BerechtigungArt.Verw_Artikel, new BerechtigungBeschreibung { Name = "Verwaltung Artikel", Beschreibung = "Verwalten von Cannabis (= Pflanze, Samen, Steckling)", R = R_Text, W = W_Text} },
            { BerechtigungArt.Verw_Material, new BerechtigungBeschreibung { Name = "Verwaltung Material", Beschreibung = "Verwalten von Verbrauchsmaterial & Elektrogeräte", R = R_Text, W = W_Text} },
            { BerechtigungArt.Verw_Raum, new BerechtigungBeschreibung { Name = "Verwaltung Räume", Beschreibung = "Verwalten von Räumen inkl. Kosten", R = R_Text, W = W_Text} },
            { BerechtigungArt.Verw_Züchter, new BerechtigungBeschreibung { Name = "Verwaltung Züchter", Beschreibung = "Verwalten von Züchter", R = R_Text, W = W_Text} },
            { BerechtigungArt.Verw_Club, new BerechtigungBeschreibung { Name = "Verwaltung Club", Beschreibung = "Verwalten der Daten zum Club. Clubdaten sind immer einsehbar.", W = W_Text} },
            { BerechtigungArt.Verw_Personen, new BerechtigungBeschreibung { Name = "Verwaltung Personen", Beschreibung = "Verwalten von Mitgliedern, Angestellte und Nicht-Mitglieder", R = R_Text, W = W_Text} },
            { BerechtigungArt.Verw_Berechtigung, new BerechtigungBeschreibung { Name = "Verwaltung Berechtigungen", Beschreibung = "Verwalten der Berechtigungen und Gruppen", R = R_Text, W = W_Text} },
            { BerechtigungArt.Berichte, new BerechtigungBeschreibung { Name = "Berichte", Beschreibung = "Berichte erstellen (nur Windows & MacOS)", W = W_Text} },
            { BerechtigungArt.Statistik, new BerechtigungBeschreibung { Name = "Statistik", Beschreibung = "Einsehen von Statistiken (nur Windows & MacOS)", W = W_Text} },
            { BerechtigungArt.Einstellungen, new BerechtigungBeschreibung { Name = "Verwaltung Einstellungen", Beschreibung = "Verwalten der globalen Einstellungen", R = R_Text, W = W_Text} },
		};
        /// <summary>
        /// Filled in the constructor for all three BestandArt members, since HoleBestand indexes it
        /// for every stock row.
        /// </summary>
        public Dictionary<BestandArt, ImageSource> BestandArtIcon { get; private set; } = new Dictionary<BestandArt, ImageSource>();
        #endregion BildAllgemein
        /// <summary>
        /// Filled from the first settings row by HoleEinstellungen, which runs at the start of
        /// every full refresh.
        /// </summary>
        public Einstellungen Einst { get; private set; } = new Einstellungen();
        private MethodenOS MethOS = new MethodenOS();
        public Scanner SC { get; private set; } = new Scanner();
        /// <summary>
        /// Embedded resource names of the font; the constructor switches the public PfadFont to the
        /// Windows variant on Windows and the Android variant on Android and iOS, while MacOS keeps
        /// the default.
        /// </summary>
        private static string PfadFontWindows = "LANTATO.Platforms.Windows.Printing.OpenSans-Regular-Emb.ttf";
        private static string PfadFontAndroid = "LANTATO.Platforms.Android.Resources.OpenSans-Regular-Emb.ttf";
        public static string PfadFont = "LANTATO.Resources.Fonts.OpenSans-Regular.ttf";
        /// <summary>
        /// Copies of the saved login, set by LeseParameter and the two-argument SchreibeParameter,
        /// cleared by LöscheParameter and written back by the parameterless SchreibeParameter.
        /// </summary>
        private string Benutzer = "";
        private string Passwort = "";
        public Hintergrundbild Hintergrund { get; set; } = new Hintergrundbild();
        /// <summary>
        /// Colour choices for articles in the charts: the constructor puts a transparent entry with
        /// Hex null and Gewählt true first, then the MaterialDesign500 colours, then FluentDesign
        /// without its last four.
        /// </summary>
        public List<FarbeAuswahl> FarbenDiagramm { get; set; } = new List<FarbeAuswahl>();
        public Color FarbeTransparent = Color.FromArgb("00FFFFFF");
        /// <summary>
        /// Background colours for required fields left empty, chosen by DarkMode in
        /// KontrollePflichtfelder; FarbeTransparent resets filled fields.
        /// </summary>
        public Color FarbeHellNIO = Color.FromArgb("FFB6C1"); // Light Pink
        public Color FarbeDunkelNIO = Color.FromArgb("6E2E3F"); // Burgundy Red
        public Color DiagTextSchlechtLight = Color.FromArgb("FF0000"); // Rot
        public Color DiagTextSchlechtDark = Color.FromArgb("FFB6C1"); // Light Pink
        public Color DiagTextGutLight = Color.FromArgb("000000"); // Schwarz
        public Color DiagTextGutDark = Color.FromArgb("FFFFFF"); // Weiß

        /// <summary>
        /// Action definitions sorted by Reihenfolge in the constructor; BenutzerInit walks them in
        /// that order, so the action pick lists follow the same order.
        /// </summary>
        public List<AktionsArt> AktionsArten {  get; private set; } = new List<AktionsArt>();
        #region Anbau
        /// <summary>
        /// Action name lists keyed "1", "2" and "3", rebuilt per user in BenutzerInit; each starts
        /// with the placeholder and contains only actions whose permission the user may write.
        /// </summary>
        public Dictionary<string, ObservableCollection<string>> AktionsNamenCannabis { get; private set; } = new Dictionary<string, ObservableCollection<string>>();
        public ObservableCollection<string> AktionsNamenBlüteHasch { get; private set; } = new ObservableCollection<string>();
        #endregion Anbau
        /// <summary>
        /// EinheitenIDs runs parallel to Einheiten, while EinheitNamen has the placeholder in front
        /// and is therefore one entry longer.
        /// </summary>
        public List<string> EinheitenIDs { get; private set; } = new List<string>();
        public List<Einheit> Einheiten {  get; private set; } = new List<Einheit>();
        public ObservableCollection<string> EinheitNamen { get; private set; } = new ObservableCollection<string>();

        #region Verwaltung
        #region Züchter
        /// <summary>
        /// ZüchterIDs and ZüchterDaten run parallel to the database rows; ZüchterNamen is offset by
        /// the placeholder, and ZüchterAktivNamen holds only active breeders, so its positions do
        /// not line up with the IDs.
        /// </summary>
        public List<string> ZüchterIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> ZüchterNamen { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ZüchterAktivNamen { get; private set; } = new ObservableCollection<string>();
        public List<List<string>> ZüchterDaten { get; private set; } = new List<List<string>>();
        #endregion Züchter
        #region Artikel
        /// <summary>
        /// Article lists rebuilt by HoleArtikel; ArtikelNamen is offset by one against ArtikelIDs
        /// and ArtikelDaten, while ArtikelNamenFilter starts with "Alle" instead of the
        /// placeholder.
        /// </summary>
        public List<string> ArtikelIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> ArtikelNamen { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ArtikelNamenFilter { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ArtikelNamenVermehrung { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> ArtikelAktivNamen { get; private set; } = new ObservableCollection<string>();
        public List<List<string>> ArtikelDaten { get; private set; } = new List<List<string>>();
        #endregion Artikel
        #region Material
        /// <summary>
        /// Material lists are split by material kind, with keys "1" and "2" created in the
        /// constructor; HoleMaterial indexes these dictionaries by the kind column, so any other
        /// kind value throws.
        /// </summary>
        public Dictionary<string, List<string>> MaterialIDs { get; private set; } = new Dictionary<string, List<string>>();
        public Dictionary<string, ObservableCollection<string>> MaterialNamen { get; private set; } = new Dictionary<string, ObservableCollection<string>>();
        public Dictionary<string, ObservableCollection<string>> MaterialAktivNamen { get; private set; } = new Dictionary<string, ObservableCollection<string>>();
        public ObservableCollection<string> MaterialNamenAlle { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// Only materials that are active and flagged for stock keeping; the name list has the
        /// placeholder in front, the data list does not.
        /// </summary>
        public ObservableCollection<string> MaterialNamenBestandsverwaltung { get; private set; } = new ObservableCollection<string>();
        public Dictionary<string, List<List<string>>> MaterialDaten { get; private set; } = new Dictionary<string, List<List<string>>>();
        public List<List<string>> MaterialDatenBestandsverwaltung { get; private set; } = new List<List<string>>();
        #endregion Material
        #region Räume
        /// <summary>
        /// Room lists rebuilt by HoleRäume; RäumeNamenFilter starts with "Alle" and "Ohne Raum", so
        /// its room names are offset by two against RäumeIDs.
        /// </summary>
        public List<string> RaumArtIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> RaumArtText { get; private set; } = new ObservableCollection<string>();
        public List<string> RäumeIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> RäumeNamen { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> RäumeNamenVerarbeitung { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> RäumeNamenFilter { get; private set; } = new ObservableCollection<string>();
        public List<List<string>> RäumeDaten { get; private set; } = new List<List<string>>();
        /// <summary>
        /// Material rows per room id; a room without any material has no key at all, so readers
        /// must use TryGetValue.
        /// </summary>
        public Dictionary<string, List<List<string>>> RäumeMaterial { get; private set; } = new Dictionary<string, List<List<string>>>();
        /// <summary>
        /// Per room id a two-element array of plant count and maximum, zero after HoleRäume and
        /// filled by HoleRaumAuslastung.
        /// </summary>
        public Dictionary<string, double[]> RäumeAuslastung { get; private set; } = new Dictionary<string, double[]>();
        #endregion Räume
        #region Bestand
        /// <summary>
        /// Stock lists for the stock pages: BL mixes flowers, trim and hashish, BAL holds
        /// per-article counts, BHL holds hashish only and BML holds material.
        /// </summary>
        public BestandListe BL { get; private set; } = new BestandListe();
        public BestandArtikelListe BAL { get; private set; } = new BestandArtikelListe();
        public BestandHaschListe BHL { get; private set; } = new BestandHaschListe();
        public BestandMaterialListe BML { get; private set; } = new BestandMaterialListe();
        public ObservableCollection<ISeries> DiagrammBestandWerte { get; private set; } = new ObservableCollection<ISeries>();
        public ObservableCollection<Axis> DiagrammBestandAchseX { get; private set; } = new ObservableCollection<Axis>();
        public ObservableCollection<Axis> DiagrammBestandAchseY { get; private set; } = new ObservableCollection<Axis>();
        #endregion Bestand
        #endregion Verwaltung
        #region Cannabis
        /// <summary>
        /// Two plant status lists built the same way: CSL_Übersicht from plants in the stored
        /// overview date range, CSL_Räume from the overview query called with true.
        /// </summary>
        public CannabisStatusListe CSL_Übersicht { get; private set; } = new CannabisStatusListe();
        public CannabisStatusListe CSL_Räume { get; private set; } = new CannabisStatusListe();
        #region Luftfeuchtigkeit
        /// <summary>
        /// One entry per room, created with "0" counts by HoleRäume and then given its figures by
        /// HoleRaumAuslastung.
        /// </summary>
        public RaumStatusListe RSL { get; private set; } = new RaumStatusListe();
        #endregion Luftfeuchtigkeit
        #endregion Cannabis
        #region Person
        /// <summary>
        /// Person lists; only person kinds "1" and "2" get entries in the three Login dictionaries,
        /// which are keyed by login name and hold the stored password column, the person id and the
        /// active flag.
        /// </summary>
        public List<string> PersonArtIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> PersonArtText { get; private set; } = new ObservableCollection<string>();
        public List<string> MitgliederIDs { get; private set; } = new List<string>();
        public List<string> PersonenIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> MitgliederNamen { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> PersonenNamen { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// Sales recipients: placeholder, then "Freie Abgabe", then every person other than the
        /// logged-in user.
        /// </summary>
        public ObservableCollection<string> PersonenNamenFrei { get; private set; } = new ObservableCollection<string>();
        public List<List<string>> MitgliederDaten { get; private set; } = new List<List<string>>();
        public List<List<string>> PersonenDaten { get; private set; } = new List<List<string>>();
        public Dictionary<string, string> LoginDaten { get; private set; } = new Dictionary<string, string>();
        public Dictionary<string, string> LoginIDs { get; private set; } = new Dictionary<string, string>();
        public Dictionary<string, bool> LoginAktiv {  get; private set; } = new Dictionary<string, bool>();
        #endregion Person
        #region Verwaltung
        /// <summary>
        /// Club row as loaded, with the logo column removed by HoleClub once it has been decoded.
        /// </summary>
        public List<string> ClubDaten { get; private set; } = new List<string>();
        #region Berechtigungen & Gruppen
        public List<string> GruppenIDs { get; private set; } = new List<string>();
        public ObservableCollection<string> GruppenNamen { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// Effective permissions of the logged-in user, merged over all their groups by
        /// BenutzerInit.
        /// </summary>
        public Dictionary<BerechtigungArt, Berechtigung> AktuelleBerechtigungen { get; private set; } = new Dictionary<BerechtigungArt, Berechtigung>();
        #endregion Berechtigung & Gruppen
        #endregion Verwaltung
        #region MenüsDynamisch
        /// <summary>
        /// Permission flags bound by the individual administration and overview views; BenutzerInit
        /// sets them from AktuelleBerechtigungen.
        /// </summary>
        public BerechtigungBinding BindingVerwaltungArtikel { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungMaterial { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungRäume { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungZüchter { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungClub { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungPersonen { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingVerwaltungBerechtigung { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingÜbersicht { get; private set; } = new BerechtigungBinding();
        public BerechtigungBinding BindingEinstellungen { get; private set; } = new BerechtigungBinding();
        /// <summary>
        /// Menu entries supplied from outside this class; BenutzerInit enables or disables the
        /// buttons and removes disabled pages from the navigation drawer list.
        /// </summary>
        public MenüViewListe MenüpunkteNavDrawer { get; set; } = new MenüViewListe();
        public List<MenüView> MenüpunkteButtons { get; set; } = new List<MenüView>();
        #endregion MenüsDynamisch
        #region Audio
        /// <summary>
        /// Sound file and volume per Sounds member; every member needs an entry in both
        /// dictionaries or SoundAbspielen throws.
        /// </summary>
        private Dictionary<Sounds, string> SoundFiles = new Dictionary<Sounds, string>()
        {
            { Sounds.ScannerBeep, "store_scanner_beep.mp3" },
            { Sounds.BeepGood, "beep_good.wav" },
            { Sounds.BeepBad, "beep_bad.ogg" },
        };
        Dictionary<Sounds, double> SoundVolume = new Dictionary<Sounds, double>()
        {
            { Sounds.ScannerBeep, 0.4 },
            { Sounds.BeepGood, 1 },
            { Sounds.BeepBad, 0.2 },
        };
        #endregion Audio
        #endregion Eigenschaften

        /// <summary>
        /// File paths set in the constructor under the platform's Root directory.
        /// </summary>
        private string PfadParameter = "";
        private string PfadDruckCodePDF = "";
        private string PfadDruckBeipackPDF = "";
        private string Root = "";
        /// <summary>
        /// Queue of code labels filled by DruckenHinzuQR and printed and emptied by DruckAbschluss.
        /// </summary>
        private List<DruckInhalt> InhalteDrucken = new List<DruckInhalt>();
        /// <summary>
        /// Token source for toasts; cancellationToken is never assigned in this class, so
        /// DateiSpeichern passes the default token, which never requests cancellation.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        CancellationToken cancellationToken;
        /// <summary>
        /// Open scanner connection and its stream, set by BluetoothVerbinden when not testing and
        /// used by BluetoothLesen and BluetoothTrennen.
        /// </summary>
        BluetoothClient? ActualClient;
        NetworkStream? BluetoothStream;
        /// <summary>
        /// Builds only in-memory tables and paths plus the database object; nothing is loaded from
        /// the database until Init runs.
        /// </summary>
        public AppShell(MainPage hauptseite)
        {
            // Published first so that code reached from the following construction steps can
            // already use AppShell.Instance.
            Instance = this;
            DB = new Datenbank();
            MP = hauptseite;

            #region AktionIcon

            // Each action gives its order, required permission, which code kinds may be scanned,
            // Geerntet as the harvest filter passed on to VerarbeitungCode (0 means any, 1 only
            // harvested, -1 only not harvested), and the minimum and maximum quantities its page
            // enforces.
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Anbau, Reihenfolge = 5, Name = "Anbau", BenötigteBerechtigung = BerechtigungArt.Anbau_Anbau, AuswahlListe = true, DruckQR = true, RaumAuswahl = true, ArtikelArt = ArtikelArt.Cannabis, 
                MinMenge1 = 0, MinMenge2 = 0, MinMenge3 = 0, MinMenge4 = 0, MinSumme = 1});
            AktionIcon.Add(AktionArt.Anbau.ToString(), ImageSource.FromFile("setzling.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Pflege, Reihenfolge = 10, Name = "Pflege", BenötigteBerechtigung = BerechtigungArt.Anbau_Pflege, AuswahlListe = true, Freitext = true, ScanFunktion = true,
                ErlaubtScanCannabis = true, ErlaubtScanSteckling = true, Geerntet = -1, ArtikelArt = ArtikelArt.Verbrauch, MinMenge1 = 0.01});
            AktionIcon.Add(AktionArt.Pflege.ToString(), ImageSource.FromFile("giesskanne.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Umwandlung, Name = "Umwandlung Steckling -> Pflanze", Reihenfolge = 11, BenötigteBerechtigung = BerechtigungArt.Anbau_Pflege,
                AuswahlListe = false, ScanFunktion = true, ErlaubtScanCannabis = false, ErlaubtScanSteckling = true, Geerntet = -1});
            AktionIcon.Add(AktionArt.Umwandlung.ToString(), ImageSource.FromFile("setzling.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Raumwechsel, Name = "Raumwechsel", Reihenfolge = 12, BenötigteBerechtigung = BerechtigungArt.Anbau_Pflege, ScanFunktion = true, RaumAuswahl = true,
                ErlaubtScanCannabis = true, ErlaubtScanSteckling = true, Geerntet = 0});
            AktionIcon.Add(AktionArt.Raumwechsel.ToString(), ImageSource.FromFile("tur.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Ernte, Reihenfolge = 20, Name = "Ernte", BenötigteBerechtigung = BerechtigungArt.Anbau_Ernte, ScanFunktion = true, RaumAuswahl = true,
                ErlaubtScanCannabis = true, ErlaubtScanSteckling = true, Geerntet = -1, MinMenge1 = 0});
            AktionIcon.Add(AktionArt.Ernte.ToString(), ImageSource.FromFile("ernte.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Trocknung, Reihenfolge = 22, Name = "Trocknung abschließen", BenötigteBerechtigung = BerechtigungArt.Anbau_Trocknung, ScanFunktion = true, DruckQR = true,
                ErlaubtScanCannabis = true, Geerntet = 1, MinMenge1 = 0.01, MinMenge2 = 0.01, MinMenge3 = 0});
            AktionIcon.Add(AktionArt.Trocknung.ToString(), ImageSource.FromFile("warm.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.StecklingErzeugen, Reihenfolge = 25, Name = "Stecklinge erzeugen", BenötigteBerechtigung = BerechtigungArt.Anbau_Ernte, AuswahlListe = false, ScanFunktion = true,
                ErlaubtScanCannabis = true, ErlaubtScanSteckling = true, Geerntet = -1, MinMenge1 = 1});
            AktionIcon.Add(AktionArt.StecklingErzeugen.ToString(), ImageSource.FromFile("reagenzglas.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Verarbeitung, Name = "Hasch Herstellung", Reihenfolge = 30, BenötigteBerechtigung = BerechtigungArt.Verarbeitung, ScanFunktion = true, DruckQR = true,
                ErlaubtScanBlüte = true, ErlaubtScanTrim = true, MinMenge1 = 0.01});
            AktionIcon.Add(AktionArt.Verarbeitung.ToString(), ImageSource.FromFile("maschine_drucken.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.THC_CBD, Reihenfolge = 35, Name = "THC & CBD festlegen", BenötigteBerechtigung = BerechtigungArt.THC, ScanFunktion = true, ErlaubtScanBlüte = true, ErlaubtScanHasch = true, MinMenge1 = 0, MinMenge2 = 0, MaxMenge1 = 100, MaxMenge2 = 100});
            AktionIcon.Add(AktionArt.THC_CBD.ToString(), ImageSource.FromFile("reagenzglas.png"));
            AktionsArten.Add(new AktionsArt { AktionArt = AktionArt.Vernichtung, Reihenfolge = 99, Name = "Vernichten", BenötigteBerechtigung = BerechtigungArt.Vernichtung, ScanFunktion = true,
                ErlaubtScanCannabis = true, ErlaubtScanSteckling = true, ErlaubtScanBlüte = true, ErlaubtScanTrim = true, ErlaubtScanHasch = true, Geerntet = 0, MinMenge1 = 0.01});
            AktionIcon.Add(AktionArt.Vernichtung.ToString(), ImageSource.FromFile("papierkorb.png"));
            // Transport gets an icon but no action definition, so it never appears in the action
            // pick lists; the icon serves history and status rows that name this action.
            AktionIcon.Add(AktionArt.Transport.ToString(), ImageSource.FromFile("lieferung.png"));
            #endregion AktionIcon
            // Resulting order: Anbau 5, Pflege 10, Umwandlung 11, Raumwechsel 12, Ernte 20,
            // Trocknung 22, StecklingErzeugen 25, Verarbeitung 30, THC_CBD 35, Vernichtung 99.
            AktionsArten = AktionsArten.OrderBy(x => x.Reihenfolge).ToList();

            #region BestandIcon
            BestandArtIcon.Add(BestandArt.Blüte, ImageSource.FromFile("knospe.png"));
            BestandArtIcon.Add(BestandArt.Trim, ImageSource.FromFile("cannabis.png"));
            BestandArtIcon.Add(BestandArt.Hasch, ImageSource.FromFile("hasch.png"));
            #endregion BestandIcon

            #region Diagramm
            // Transparent first entry with Hex null stands for "no colour chosen"; the statistics
            // look up article colours by Hex, and an article whose colour matches no entry gets a
            // null paint and keeps the chart's default fill.
            FarbenDiagramm.Add(new FarbeAuswahl(LiveChartsCore.Drawing.LvcColor.FromArgb(0, 0, 0, 0)) { Gewählt=true, Hex=null});
            foreach (LiveChartsCore.Drawing.LvcColor c in ColorPalletes.MaterialDesign500)
            {
                FarbenDiagramm.Add(new FarbeAuswahl(c));
            }
            // Takes every FluentDesign colour except the last four.
            for (int i = 0; i < ColorPalletes.FluentDesign.Length - 4; i++)
            {
                FarbenDiagramm.Add(new FarbeAuswahl(ColorPalletes.FluentDesign[i]));
            }
            #endregion Diagramm

            #region Sonstiges
            // Creates the material collections for kinds "1" and "2" once; HoleMaterial only
            // clears and refills them, so these keys must exist before the first refresh.
            for (int i = 1; i <= 2; i++)
            {
                string s = i.ToString();
                MaterialIDs.Add(s, new List<string>());
                MaterialNamen.Add(s, new ObservableCollection<string>());
                MaterialAktivNamen.Add(s, new ObservableCollection<string>());
                MaterialDaten.Add(s, new List<List<string>>());
            }

            // Pixels divided by density gives device-independent units; a 2160 px display at
            // density 1.5 gives 1440, of which three quarters is 1080.
            FensterHöhe = DeviceDisplay.Current.MainDisplayInfo.Height / DeviceDisplay.Current.MainDisplayInfo.Density * 0.75;
            IstDesktop = DeviceInfo.Idiom == DeviceIdiom.Desktop;
            // Platforms other than WinUI, Android and iOS all fall through to MacOS.
            AktuellesBS = DeviceInfo.Platform == DevicePlatform.WinUI ? BS.Windows : DeviceInfo.Platform == DevicePlatform.Android ? BS.Android : DeviceInfo.Platform == DevicePlatform.iOS ? BS.iOS : BS.MacOS;
            if (AktuellesBS == BS.Windows)
            {
                // On Windows the app data directory is used directly and created if missing, and
                // the Windows font resource is selected.
                string verzeichnis = FileSystem.Current.AppDataDirectory;
                DirectoryInfo dir = new DirectoryInfo(verzeichnis);
                if (!dir.Exists)
                    dir.Create();
                Root = verzeichnis;
                PfadFont = PfadFontWindows;
            }
            else if(AktuellesBS== BS.MacOS)
            {
                // On MacOS files go to a subfolder "CSC" inside the app data directory, created if
                // missing.
                string verzeichnis = System.IO.Path.Combine(FileSystem.Current.AppDataDirectory, "CSC");
                DirectoryInfo dir = new DirectoryInfo(verzeichnis);
                if (!dir.Exists)
                    dir.Create();
                Root = verzeichnis;
            }
            else if(AktuellesBS== BS.Android)
            {
                // Android and iOS both use the Android font resource.
                Root = FileSystem.Current.AppDataDirectory;
                PfadFont = PfadFontAndroid;
            }
            else // iOS
            {
                Root = FileSystem.Current.AppDataDirectory;
                PfadFont = PfadFontAndroid;
            }
            // Parameter file and both print PDFs live directly under Root.
            PfadParameter = Path.Combine(Root, "Parameter.txt");
            PfadDruckCodePDF = Path.Combine(Root, "Code.pdf");
            PfadDruckBeipackPDF = Path.Combine(Root, "Beipack.pdf");
            DruckenCode = new Druck(PfadDruckCodePDF, true);
            DruckenBeipack = new Druck(PfadDruckBeipackPDF, false);

            #region MenüeAutomatischErstellen
            // Menu columns per row by idiom: 5 on desktop, 3 on tablet, 2 on phone; SpaltenBreite
            // is the star weight of one column, for example 100 / 3 ≈ 33.3.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop)
            {
                SpaltenAnzahl = 5;
            }
            else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                SpaltenAnzahl = 3;
            }
            else if(DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            {
                SpaltenAnzahl = 2;
            }
            SpaltenBreite = 100d / SpaltenAnzahl;
            #endregion MenüeAutomatischErstellen
            #endregion Sonstiges

            #region StatistikErstellen
            // Only Windows and MacOS get statistics; StatistikLeer is created but not initialised
            // with a kind.
            if(AktuellesBS == BS.Windows || AktuellesBS == BS.MacOS)
            {
                StatistikLeer = new UraniumStatistik();
                StatistikRaum = new UraniumStatistik();
                StatistikPflanzen = new UraniumStatistik();
                StatistikBlüte = new UraniumStatistik();
                StatistikHasch = new UraniumStatistik();
                StatistikTätigkeit = new UraniumStatistik();
                StatistikVerkauf = new UraniumStatistik();

                StatistikRaum.Init(StatistikArt.Raum);
                StatistikPflanzen.Init(StatistikArt.Pflanzen);
                StatistikBlüte.Init(StatistikArt.Blüten);
                StatistikHasch.Init(StatistikArt.Hasch);
                StatistikTätigkeit.Init(StatistikArt.Tätigkeiten);
                StatistikVerkauf.Init(StatistikArt.Verkauf);
            }
            #endregion StatistikErstellen
        }

        /// <summary>
        /// Loads the lookup data once and runs the first full refresh; units, person kinds and room
        /// kinds are appended without clearing, so calling Init a second time duplicates them.
        /// </summary>
        public void Init()
        {
            #region Initalisierung
            // Units and room kinds get the placeholder in front; person kinds do not, so
            // PersonArtText lines up index for index with PersonArtIDs.
            Einheiten = DB.HoleEinheit();
            EinheitNamen.Add(AUSWÄHLEN);
            foreach (Einheit e in Einheiten)
            {
                EinheitenIDs.Add(e.ID);
                EinheitNamen.Add(e.Text);
            }

            List<List<string>> daten = DB.HolePersonArt();
            foreach (List<string> d in daten)
            {
                PersonArtIDs.Add(d[DB.IndexArtID]);
                PersonArtText.Add(d[DB.IndexArtText]);
            }

            RaumArtText.Add(AUSWÄHLEN);
            daten = DB.HoleRaumArt();
            foreach(List<string> d in daten)
            {
                RaumArtIDs.Add(d[DB.IndexRaumArtID]);
                RaumArtText.Add(d[DB.IndexRaumArtName]);
            }

            // Runs before the date range is built because it loads the settings, and the next line
            // reads Einst.FilterMonat; the false arguments skip the date-dependent refresh and the
            // club data.
            AktualisierenAlles(false, false);
            // Overview range is the last FilterMonat months up to today; with FilterMonat 3 on
            // 15.06 it starts 15.03 and, after the one-day shift, ends 16.06 00:00.
            HoleCannabisStatusÜbersicht(DateTime.Today.AddMonths(Einst.FilterMonat * -1), DateTime.Today);
            if (AktuellesBS == BS.Windows || AktuellesBS == BS.MacOS)
            {
                // Room statistics have no date range; the other statistics get the same month
                // window as the overview and the activity tables get the current year.
                HoleStatistikRaum();
                AktualisiereStatistik(DateTime.Today.AddMonths(Einst.FilterMonat * -1), DateTime.Today);
                AktualisiereStatistik(DateTime.Today.Year);
            }
            #endregion Initalisierung
        }

        /// <summary>
        /// Rebuilds everything that depends on the logged-in user; DB.PersonID must be set and
        /// PersonenDaten and MenüpunkteButtons filled before it is called.
        /// </summary>
        public void BenutzerInit()
        {

            #region Berechtigungsvergabe
            // A user in several groups gets the OR of all grants per permission: group A with R=1,
            // W=0 and group B with R=0, W=1 give R and W both true; a permission name that is not
            // a BerechtigungArt member makes Enum.Parse throw.
            AktuelleBerechtigungen.Clear();
            List<List<string>> daten = DB.HolenBerechtigungByBenutzer(DB.PersonID);
            foreach (List<string> b in daten)
            {
                BerechtigungArt art = (BerechtigungArt)Enum.Parse(typeof(BerechtigungArt), b[DB.IndexGruppenBerechtigungArt]);
                if (AktuelleBerechtigungen.TryGetValue(art, out Berechtigung vorhanden))
                {
                    vorhanden.R = vorhanden.R || b[DB.IndexGruppenBerechtigungR] == "1";
                    vorhanden.W = vorhanden.W || b[DB.IndexGruppenBerechtigungW] == "1";
                }
                else
                {
                    AktuelleBerechtigungen.Add(art, new Berechtigung() { R = b[DB.IndexGruppenBerechtigungR] == "1", W = b[DB.IndexGruppenBerechtigungW] == "1" });
                }

            }

            // The three stage lists and the flower/hashish list are recreated on every call, each
            // starting with the placeholder, so switching users leaves no actions from the
            // previous one.
            AktionsNamenCannabis.Clear();
            AktionsNamenBlüteHasch.Clear();
            AktionsNamenCannabis.Add("1", new ObservableCollection<string>());
            AktionsNamenCannabis.Add("2", new ObservableCollection<string>());
            AktionsNamenCannabis.Add("3", new ObservableCollection<string>());
            foreach (var x in AktionsNamenCannabis.Keys) { AktionsNamenCannabis[x].Add(AUSWÄHLEN); }
            AktionsNamenBlüteHasch.Add(AUSWÄHLEN);
            // Only the write grant of an action's permission counts; read alone adds nothing to
            // the action lists.
            foreach (AktionsArt action in AktionsArten)
            {
                if (AktuelleBerechtigungen.TryGetValue(action.BenötigteBerechtigung, out Berechtigung vorhanden) && vorhanden.W)
                {
                    // Vernichtung goes into all three stage lists and the flower/hashish list.
                    if(action.AktionArt == AktionArt.Vernichtung)
                    {
                        foreach (var x in AktionsNamenCannabis.Keys)
                        {
                            AktionsNamenCannabis[x].Add(action.Name);
                        }
                        AktionsNamenBlüteHasch.Add(action.Name);
                    }
                    else if(action.AktionArt == AktionArt.Verarbeitung || action.AktionArt == AktionArt.THC_CBD)
                    {
                        AktionsNamenBlüteHasch.Add(action.Name);
                    }
                    else if (action.AktionArt == AktionArt.Anbau)
                    {
                        AktionsNamenCannabis["1"].Add(action.Name);
                    }
                    else if (action.AktionArt == AktionArt.Ernte)
                    {
                        AktionsNamenCannabis["2"].Add(action.Name);
                    }
                    else if (action.AktionArt == AktionArt.Trocknung)
                    {
                        AktionsNamenCannabis["3"].Add(action.Name);
                    }
                    else
                    {
                        // Raumwechsel is offered in every stage; the remaining plant actions
                        // (Pflege, Umwandlung, StecklingErzeugen) go into stages "1" and "2" only.
                        if (action.AktionArt == AktionArt.Raumwechsel)
                        {
                            foreach (var x in AktionsNamenCannabis.Keys)
                            {
                                AktionsNamenCannabis[x].Add(action.Name);
                            }
                        }
                        else
                        {
                            AktionsNamenCannabis["1"].Add(action.Name);
                            AktionsNamenCannabis["2"].Add(action.Name);
                        }
                    }
                }
            }


            #region Verkauf
            // Rebuilt here because it leaves out the logged-in user, who is only known now.
            PersonenVerkauf();
            #endregion Verkauf

            #region Init MenüDynamisch & Binding
            // Each page button is enabled when the user has read or write on at least one of the
            // permissions listed for its page type; a disabled page is also removed from the
            // navigation drawer, and page types not listed here keep their current state.
            foreach(MenüView m in MenüpunkteButtons.Where(x=>x.Seite != null || x.Seitenart != null))
            {
                // A button either holds a created page or only its type; both cases map to the
                // same permission list.
                Type typ = m.Seite != null ? m.Seite.GetType() : m.Seitenart;
                List<BerechtigungArt> art = new List<BerechtigungArt>();
                if (typ == typeof(AnbauAktionPage))
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Anbau_Anbau, BerechtigungArt.Anbau_Pflege, BerechtigungArt.Anbau_Ernte, BerechtigungArt.Anbau_Trocknung, BerechtigungArt.Vernichtung };
                }
                else if (typ == typeof(AnbauBlüteHashPage))
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.THC, BerechtigungArt.Verarbeitung, BerechtigungArt.Vernichtung };
                }
				else if (typeof(ÜbersichtRäumePage) == typ)
				{
					art = new List<BerechtigungArt>() { BerechtigungArt.Übersicht };
				}
				else if (typeof(ÜbersichtPflanzenPage) == typ)
				{
					art = new List<BerechtigungArt>() { BerechtigungArt.Übersicht, BerechtigungArt.Historie };
				}
				else if (typeof(ÜbersichtRestPage) == typ)
				{
					art = new List<BerechtigungArt>() { BerechtigungArt.Übersicht };
				}
				else if (typeof(WareneingangPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Wareneingang };
                }
                else if (typeof(WarenausgangPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Warenausgang };
                }
                else if (typeof(TransportPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Transport };
                }
                else if (typeof(VernichtungPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Vernichtung };
                }
                else if (typeof(LagerArtikelPage) == typ || typeof(LagerHaschPage) == typ || typeof(LagerMaterialPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Bestand };
                }
                else if (typeof(VerwaltungArtikelPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Artikel };
                }
                else if (typeof(VerwaltungMaterialPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Material };
                }
                else if (typeof(VerwaltungRäumePage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Raum };
                }
                else if (typeof(VerwaltungZüchterPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Züchter };
                }
                else if (typeof(VerwaltungPersonenPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Personen };
                }
                else if (typeof(VerwaltungBerechtigungPage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Verw_Berechtigung };
                }
				else if (typeof(EinstellungenPage) == typ)
				{
					art = new List<BerechtigungArt>() { BerechtigungArt.Einstellungen };
				}
				else if (typeof(StatistikPage_Desktop) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Statistik };
                }
                else if (typeof(BerichtePage) == typ)
                {
                    art = new List<BerechtigungArt>() { BerechtigungArt.Berichte };
                }
                if (art.Count > 0)
                {
                    InitHelfer(m, art);
                    if (!m.IsEnabled)
                    {
                        MenüpunkteNavDrawer.Liste.Remove(m);
                    }
                }
            }
            // Runs after the page buttons so their IsEnabled is final: a parent menu without its
            // own page is enabled only if at least one submenu is.
            foreach (MenüView m in MenüpunkteButtons.Where(x => x.Seite == null && x.Seitenart == null && x.Untermenüs.Count > 0))
            {
                InitHelfer(m);
            }

            #region Bindings erstellen (für die einzelnen Sichten)
            InitHelfer(BindingVerwaltungArtikel, BerechtigungArt.Verw_Artikel);
            InitHelfer(BindingVerwaltungMaterial, BerechtigungArt.Verw_Material);
            InitHelfer(BindingVerwaltungRäume, BerechtigungArt.Verw_Raum);
            InitHelfer(BindingVerwaltungZüchter, BerechtigungArt.Verw_Züchter);
            InitHelfer(BindingVerwaltungClub, BerechtigungArt.Verw_Club);
            InitHelfer(BindingVerwaltungPersonen, BerechtigungArt.Verw_Personen);
			InitHelfer(BindingVerwaltungBerechtigung, BerechtigungArt.Verw_Berechtigung);
			InitHelfer(BindingEinstellungen, BerechtigungArt.Einstellungen);
			// For the overview binding, Übersicht controls Änderbar and Historie controls the
			// history button; the special flag copies the state of the button that holds an
			// ÜbersichtPflanzenPage, and First throws if no such button exists.
			InitHelfer(BindingÜbersicht, new List<BerechtigungArt>() { BerechtigungArt.Übersicht, BerechtigungArt.Historie }, MenüpunkteButtons.Where(x => x.Seite != null && x.Seite.GetType() == typeof(ÜbersichtPflanzenPage)).First().IsEnabled);
            #endregion Bindings erstellen (für die einzelnen Sichten)
            #endregion Init MenüDynamisch & Binding
            #endregion Berechtigungsvergabe

            #region Einstellungen
            // Applies the theme stored for the logged-in user; the user's id must be in
            // PersonenIDs, otherwise the index is -1 and the list access throws.
            int index = PersonenIDs.IndexOf(DB.PersonID);
            ÄndereTheme(PersonenDaten[index][DB.IndexPersonThema]);
            #endregion Einstellungen
        }

        /// <summary>
        /// Lays menu items row by row into a grid with SpaltenAnzahl columns; with 7 items and 3
        /// columns they fill rows 0, 1 and 2 as 3, 3 and 1 items.
        /// </summary>
        public void ErstellungMenü(Grid grid, List<MenüView> menüs, bool spaltenErstellen = true)
        {
            int zeile = 0;
            int spalte = 0;
			// Pass false when the grid already has its columns, otherwise a second call adds
			// another set.
			if (spaltenErstellen)
			{
				for (int i = 0; i < SpaltenAnzahl; i++)
				{
					grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(SpaltenBreite, GridUnitType.Star)));
				}
			}
            
            foreach (MenüView mv in menüs)
            {
                // A new auto-height row is added only when a row starts, that is when the column
                // index is back at 0.
                if (spalte == 0) { grid.RowDefinitions.Add(new RowDefinition(new GridLength(1, GridUnitType.Auto))); }
                grid.Add(mv,spalte,zeile);
                spalte++;
                if (spalte >= SpaltenAnzahl)
                {
                    spalte = 0;
                    zeile++;
                }
            }
        }

        #region Berechtigungsvergabe
        /// <summary>
        /// Overloads that turn AktuelleBerechtigungen into UI flags; a permission absent for the
        /// user always yields false.
        /// </summary>
        private void InitHelfer(BerechtigungBinding bb, BerechtigungArt art)
        {
            // Änderbar is the write grant only; read alone leaves the view read-only.
            bb.Änderbar = false;
            if (AktuelleBerechtigungen.TryGetValue(art, out Berechtigung vorhanden))
            {
                bb.Änderbar = vorhanden.W;
            }
        }

        /// <summary>
        /// Needs at least two entries: the first gives Änderbar from its write grant, the second
        /// gives Historie when read or write is granted.
        /// </summary>
        private void InitHelfer(BerechtigungBinding bb, List<BerechtigungArt> arten, bool sonder)
        {
            bb.Änderbar = false;
            bb.Historie = false;
            if (AktuelleBerechtigungen.TryGetValue(arten[0], out Berechtigung vorhanden1))
            {
                bb.Änderbar = vorhanden1.W;
            }
            if (AktuelleBerechtigungen.TryGetValue(arten[1], out Berechtigung vorhanden2))
            {
                bb.Historie = vorhanden2.R || vorhanden2.W;
            }
            bb.Sonderfall = sonder;
        }

        /// <summary>
        /// Sets a read and a write menu entry from one permission; the flags are computed here but
        /// applied on the main thread, so the change shows up asynchronously.
        /// </summary>
        private void InitHelfer(MenüView mvR, MenüView mvW, BerechtigungArt art)
        {
            bool verfügbarR = false;
            bool verfügbarW = false;
            if (AktuelleBerechtigungen.TryGetValue(art, out Berechtigung vorhanden))
            {
                verfügbarR = vorhanden.R;
                verfügbarW = vorhanden.W;
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                mvR.IsEnabled = verfügbarR;
                mvW.IsEnabled = verfügbarW;
            });
        }

        /// <summary>
        /// Enables the entry as soon as one listed permission has read or write, and stops checking
        /// at the first hit.
        /// </summary>
        private void InitHelfer(MenüView mv, List<BerechtigungArt> arten)
        {
            bool verfügbar = false;
            foreach(BerechtigungArt art in arten)
            {
                if (AktuelleBerechtigungen.TryGetValue(art, out Berechtigung vorhanden))
                {
                    if(vorhanden.R || vorhanden.W)
                    {
                        verfügbar = true;
                        break;
                    }
                }
            }
            mv.IsEnabled = verfügbar;
        }

        /// <summary>
        /// A parent menu is only as available as its children: one enabled submenu enables it.
        /// </summary>
        private void InitHelfer(MenüView menü)
        {
            bool aktiv = false;
            foreach(MenüView m in menü.Untermenüs)
            {
                if (m.IsEnabled)
                {
                    aktiv = true;
                    break;
                }
            }
            menü.IsEnabled = aktiv;
        }
		#endregion Berechtigungsvergabe

		/// <summary>
		/// Runs the action on the UI thread, through the application dispatcher on Windows and
		/// through MainThread on every other platform.
		/// </summary>
		public void MainThreadAufruf(Action methode)
		{
			if (AktuellesBS == BS.Windows)
			{
				Microsoft.Maui.Controls.Application.Current.Dispatcher.Dispatch(methode);
			}
			else
			{
				MainThread.BeginInvokeOnMainThread(methode);
			}
		}

		#region WerteUpdaten
		/// <summary>
		/// Full reload: settings first, so later steps see current values, then administration
		/// data, stock and room status; mitZeiten also reloads the date-bound overview and, on
		/// desktop platforms, all statistics using the last stored ranges.
		/// </summary>
		public void AktualisierenAlles(bool mitZeiten, bool alles)
        {
            HoleEinstellungen();
            AktualisiereVerwaltung(alles);
            HoleBestand();
            HoleCannabisStatusRäume();
            if (mitZeiten)
            {
                HoleCannabisStatusÜbersicht();
                if (AktuellesBS == BS.Windows || AktuellesBS == BS.MacOS)
                {
                    AktualisiereStatistik();
                }
            }
        }

        /// <summary>
        /// Order matters: persons before PersonenVerkauf, which reads PersonenDaten, and rooms
        /// before HoleRaumAuslastung, which writes into the entries HoleRäume creates; the club row
        /// is reloaded only when alles is true.
        /// </summary>
        public void AktualisiereVerwaltung(bool alles=true)
        {
            HoleGruppe();
            HolePersonen();
            if (alles)
            {
                HoleClub();
            }
            PersonenVerkauf();
            HoleZüchter();
            HoleArtikel();
            HoleMaterial();
            HoleRäume();
            HoleRaumAuslastung();
        }

        /// <summary>
        /// After stock changes reloads articles, material and stock, then asks the two stock pages
        /// to redraw if they exist.
        /// </summary>
        public void AktualisierenBestand()
        {
            HoleArtikel();
            HoleMaterial();
            HoleBestand();
            ÜbersichtRestPage.Instance?.DatenAnzeigen();
            WarenausgangPage.Instance?.DatenAnzeigen();
        }

        /// <summary>
        /// Stores the new range (end shifted one day) and reloads the four date-bound statistics;
        /// room and activity statistics are not touched.
        /// </summary>
        public void AktualisiereStatistik(DateTime start, DateTime ende)
        {
            StatistikStart = start;
            StatistikEnde = ende.AddDays(1);
            HoleStatistikPflanze();
            HoleStatistikBlüte();
            HoleStatistikHasch();
            HoleStatistikVerkauf();
        }

        /// <summary>
        /// Activity tables are per year, so only they are reloaded.
        /// </summary>
        public void AktualisiereStatistik(int jahr)
        {
            StatistikJahr = jahr;
            HoleStatistikTätigkeiten();
        }

        /// <summary>
        /// Reloads every statistic with the ranges and year stored earlier.
        /// </summary>
        public void AktualisiereStatistik()
        {
            #region Raum
            HoleStatistikRaum();
            #endregion Raum

            #region Pflanzen
            HoleStatistikPflanze();
            #endregion Pflanzen

            #region Blüte
            HoleStatistikBlüte();
            #endregion Blüte

            #region Hasch
            HoleStatistikHasch();
            #endregion Hasch

            #region Tätigkeiten
            HoleStatistikTätigkeiten();
            #endregion Tätigkeiten

            #region Verkauf
            HoleStatistikVerkauf();
            #endregion Verkauf
        }
		#endregion WerteUpdaten
		#region WerteHolen
		/// <summary>
		/// Takes the first settings row; Convert.ToInt32 and Enum.Parse throw on a malformed or
		/// missing value.
		/// </summary>
		public void HoleEinstellungen()
        {
            List<string> daten = DB.HolenEinstellungen()[0];
            Einst.MaxCannabisTag = Convert.ToInt32(daten[DB.IndexEinstellungenMax_cannabis_tag]);
            Einst.MaxCannabisMonat18 = Convert.ToInt32(daten[DB.IndexEinstellungenMax_cannabis_monat_18]);
            Einst.MaxCannabisMonat21 = Convert.ToInt32(daten[DB.IndexEinstellungenMax_cannabis_monat_21]);
            Einst.MaxTHC18 = Convert.ToInt32(daten[DB.IndexEinstellungenMax_thc_18]);
            Einst.MaxSamenMonat = Convert.ToInt32(daten[DB.IndexEinstellungenMax_samen_monat]);
            Einst.MaxStecklingMonat = Convert.ToInt32(daten[DB.IndexEinstellungenMax_steckling_monat]);
            Einst.MaxSamenStecklingMonat = Convert.ToInt32(daten[DB.IndexEinstellungenMax_sam_setz_monat]);
            // The dot in the stored number is turned into a comma before parsing with the current
            // culture, so "0.35" is parsed as "0,35".
            Einst.Strompreis = Convert.ToDouble(daten[DB.IndexEinstellungenStrompreis].Replace('.', ','));
            Einst.MHD = Convert.ToInt32(daten[DB.IndexEinstellungenMHD]);
            Einst.DruckBeipack = daten[DB.IndexEinstellungenDruckBeipack];
            Einst.InfoBeipack = daten[DB.IndexEinstellungenInfoBeipack];
            Einst.FilterMonat = Convert.ToInt32(daten[DB.IndexEinstellungenFilterMonat]);
            Einst.DruckCannabis = (DruckCode.Design)Enum.Parse(typeof(DruckCode.Design), daten[DB.IndexEinstellungenDruckCannabis]);
            Einst.DruckBlüte = (DruckCode.Design)Enum.Parse(typeof(DruckCode.Design), daten[DB.IndexEinstellungenDruckBlüte]);
            Einst.DruckTrim = (DruckCode.Design)Enum.Parse(typeof(DruckCode.Design), daten[DB.IndexEinstellungenDruckTrim]);
            Einst.DruckHasch = (DruckCode.Design)Enum.Parse(typeof(DruckCode.Design), daten[DB.IndexEinstellungenDruckHasch]);

            // The shelf-life months are handed to the database object as well.
            DB.MonateMHD = Einst.MHD;
        }

        /// <summary>
        /// Clears and refills the breeder lists in place so bound pickers keep their references; a
        /// breeder appears in the active list only if its active column is exactly "1".
        /// </summary>
        public void HoleZüchter()
        {
            ZüchterIDs.Clear();
            ZüchterNamen.Clear();
            ZüchterAktivNamen.Clear();
            ZüchterDaten = DB.HolenZüchter();

            ZüchterNamen.Add(AUSWÄHLEN);
            ZüchterAktivNamen.Add(AUSWÄHLEN);
            foreach (List<string> row in ZüchterDaten)
            {
                string id = row[DB.IndexZüchterID];
                string name = row[DB.IndexZüchterName];
                ZüchterIDs.Add(id);
                ZüchterNamen.Add(name);
                if (row[DB.IndexZüchterAktiv] == "1")
                    ZüchterAktivNamen.Add(name);
            }
        }

        /// <summary>
        /// Display name is "Sorte (Züchter)"; every active article adds two entries to
        /// ArtikelNamenVermehrung, the name followed by " - Samen" and the name followed by " -
        /// Stecklinge", so that list's positions do not line up with ArtikelIDs.
        /// </summary>
        public void HoleArtikel()
        {
            ArtikelIDs.Clear();
            ArtikelNamen.Clear();
            ArtikelNamenFilter.Clear();
            ArtikelNamenVermehrung.Clear();
            ArtikelAktivNamen.Clear();

            ArtikelNamen.Add(AUSWÄHLEN);
            ArtikelAktivNamen.Add(AUSWÄHLEN);
            ArtikelNamenVermehrung.Add(AUSWÄHLEN);
            ArtikelNamenFilter.Add("Alle");
            ArtikelDaten = DB.HolenArtikel();
            foreach(List<string> row in ArtikelDaten)
            {
                string id = row[DB.IndexArtikelID];
                string name = row[DB.IndexArtikelSorte] + " (" + row[DB.IndexArtikelZüchter] + ")";
                ArtikelIDs.Add(id);
                ArtikelNamen.Add(name);
                ArtikelNamenFilter.Add(name);
                if(row[DB.IndexArtikelAktiv]=="1")
                {
                    ArtikelAktivNamen.Add(name);
                    ArtikelNamenVermehrung.Add(name + " - Samen");
                    ArtikelNamenVermehrung.Add(name + " - Stecklinge");
                }
            }
        }

        /// <summary>
        /// Empties both kinds, gives each name list its placeholder, then sorts every row into its
        /// kind; MaterialNamenAlle lists all materials of both kinds.
        /// </summary>
        public void HoleMaterial()
        {
            MaterialNamenAlle.Clear();
            MaterialNamenBestandsverwaltung.Clear();
            MaterialDatenBestandsverwaltung.Clear();
            foreach (string i in MaterialIDs.Keys)
            {
                MaterialIDs[i].Clear();
                MaterialNamen[i].Clear();
                MaterialDaten[i].Clear();
                MaterialAktivNamen[i].Clear();
                MaterialNamen[i].Add(AUSWÄHLEN);
                MaterialAktivNamen[i].Add(AUSWÄHLEN);
            }
            MaterialNamenAlle.Add(AUSWÄHLEN);
            MaterialNamenBestandsverwaltung.Add(AUSWÄHLEN);
            List<List<string>> daten = DB.HolenMaterial();
            foreach (List<string> row in daten)
            {
                string id = row[DB.IndexMaterialID];
                string art = row[DB.IndexMaterialArtID];
                string name = row[DB.IndexMaterialName];
                MaterialIDs[art].Add(id);
                MaterialNamen[art].Add(name);
                MaterialDaten[art].Add(row);
                MaterialNamenAlle.Add(name);
                // A material reaches the stock-keeping lists only if it is both active and flagged
                // for stock keeping.
                if (row[DB.IndexMaterialAktiv] == "1")
                {
                    MaterialAktivNamen[art].Add(name);
                    if (row[DB.IndexMaterialBestandVerwaltung] == "1")
                    {
                        MaterialNamenBestandsverwaltung.Add(name);
                        MaterialDatenBestandsverwaltung.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds all room collections and resets RäumeAuslastung and RSL to zero for every room;
        /// HoleRaumAuslastung has to follow to fill in the figures.
        /// </summary>
        public void HoleRäume()
        {
            RäumeIDs.Clear();
            RäumeNamen.Clear();
            RäumeNamenVerarbeitung.Clear();
            RäumeNamenFilter.Clear();
            RäumeDaten.Clear();
            RäumeMaterial.Clear();
            RäumeAuslastung.Clear();
            RSL.Liste.Clear();
            RäumeNamen.Add(AUSWÄHLEN);
            RäumeNamenVerarbeitung.Add(AUSWÄHLEN);
            RäumeNamenFilter.Add("Alle");
            RäumeNamenFilter.Add("Ohne Raum");
            RäumeDaten = DB.HolenRäume();
            foreach (List<string> row in RäumeDaten)
            {
                string id = row[DB.IndexRaumID];
                string name = row[DB.IndexRaumName];
                string art = row[DB.IndexRaumAID];
                RäumeIDs.Add(id);
                RäumeNamen.Add(name);
                RäumeNamenFilter.Add(name);
                RäumeAuslastung.Add(id, new double[2]);
                RSL.Liste.Add(new RaumStatus() {RaumID = id, RaumName = name, Maximum = "0", Pflanzen = "0" });
                // Only rooms of kind "3" are offered in the processing room list.
                if (art == "3")
                {
                    RäumeNamenVerarbeitung.Add(name);
                }
            }
            // Groups material rows by room id, creating the list on the first row of a room.
            List<List<string>> raumMaterialien = DB.HolenRaumMaterialien();
            foreach (List<string> row in raumMaterialien)
            {
                string id = row[DB.IndexRaumMaterialRID];
                if (RäumeMaterial.TryGetValue(id, out List<List<string>>? liste))
                {
                    RäumeMaterial[id].Add(row);
                }
                else
                {
                    RäumeMaterial.Add(id, new List<List<string>>() { row });
                }
            }
        }

        /// <summary>
        /// Writes plant count and maximum into the entries HoleRäume created; a room id missing
        /// from RSL makes First throw.
        /// </summary>
        public void HoleRaumAuslastung()
        {
            List<List<string>> daten = DB.HolenRaumAuslastung();
            foreach (List<string> row in daten)
            {
                string id = row[DB.IndexRaumAuslastungID];

                double pflanzen = Convert.ToDouble(row[DB.IndexRaumAuslastungPflanzen].Replace('.', ','));
                double max = Convert.ToDouble(row[DB.IndexRaumAuslastungMaximum].Replace('.', ','));
                RäumeAuslastung[id] = new double[] { pflanzen, max };
                RaumStatus rs = RSL.Liste.First(x => x.RaumID == id);
                // Shown without decimals, so 12.6 becomes "13".
                rs.Pflanzen = pflanzen.ToString("F0");
                rs.Maximum = max.ToString("F0");
            }
        }

        /// <summary>
        /// Routes a scanned code by its first character to the matching lookup, shows a message and
        /// returns null when that kind is not allowed or unknown, then applies the harvest filter;
        /// code must not be empty or Substring throws.
        /// </summary>
        public Scann VerarbeitungCode(string code, bool nurVerfügbare, bool erlaubtSteckling, bool erlaubtCannabis, bool erlaubtBlüte, bool erlaubtTrim, bool erlaubtHasch, int geerntet = 0, string raumID = "")
        {
            Scann? scann = null;
            switch (code.Substring(0, 1))
            {
                case Datenbank.ArtikelArtCannabis:
                    if (erlaubtCannabis || erlaubtSteckling)
                    {
                        scann = VerarbeitungCannabis(code, nurVerfügbare, erlaubtSteckling, erlaubtCannabis, raumID);
                    }
                    else
                    {
                        AnzeigeNachrichtLang("Cannabis kann hier nicht verwendet werden");
                    }
                    break;
                case Datenbank.ArtikelArtBlüte:
                    if (erlaubtBlüte)
                    {
                        scann = VerarbeitungBlüteTrim(code, true, nurVerfügbare);
                    }
                    else
                    {
                        AnzeigeNachrichtLang("Blüten können hier nicht verwendet werden");
                    }
                    break;
                case Datenbank.ArtikelArtTrim:
                    if (erlaubtTrim)
                    {
                        scann = VerarbeitungBlüteTrim(code, false, nurVerfügbare);
                    }
                    else
                    {
                        AnzeigeNachrichtLang("Trim kann hier nicht verwendet werden");
                    }
                    break;
                case Datenbank.ArtikelArtHasch:
                    if (erlaubtHasch)
                    {
                        scann = VerarbeitungHasch(code, nurVerfügbare);
                    }
                    else
                    {
                        AnzeigeNachrichtLang("Hasch kann hier nicht verwendet werden");
                    }
                    break;
                default:
                    AnzeigeNachrichtLang("Dieser Code existiert nicht im System");
                    break;
            }
            // Harvest filter: geerntet -1 with a harvested plant fails the check (true != false),
            // 1 with an unharvested plant fails likewise, 0 skips the check; rows without a
            // harvest flag, such as flowers and hashish, are read as not harvested.
            if (geerntet != 0 && scann != null && scann.Geerntet != (geerntet == 1))
            {
                AnzeigeNachrichtLang("Es können nur " + (geerntet == 1 ? "geerntete" : "nicht geerntete") + " Pflanzen verwendet werden");
                return null;
            }
            return scann;
        }

        /// <summary>
        /// Checks in order: code known, still available when only available items are allowed,
        /// cutting or plant allowed, and same room when raumID is given; the first failing check
        /// shows its message and returns null.
        /// </summary>
        private Scann VerarbeitungCannabis(string code, bool nurVerfügbare, bool erlaubtSteckling, bool erlaubtCannabis, string raumID)
        {
            List<string> daten = DB.HolenCannabis(code);
            if (daten == null)
            {
                AnzeigeNachrichtLang("Dieser Code existiert nicht im System");
            }
            else
            {
                if (nurVerfügbare && daten[DB.IndexCannabisVerfügbar] == "0")
                {
                    AnzeigeNachrichtLang("Das Cannabis kann nicht mehr verwendet werden, da es schon verarbeitet wurde");
                    return null;
                }
                // An article kind of "-" marks a cutting; that same test sets IstSteckling on the
                // result.
                if (!erlaubtSteckling && daten[DB.IndexCannabisArt] == "-")
                {
                    AnzeigeNachrichtLang("Es können keine Steckling verwendet werden");
                    return null;
                }
                if (!erlaubtCannabis && daten[DB.IndexCannabisArt] != "-")
                {
                    AnzeigeNachrichtLang("Es können nur Steckling verwendet werden");
                    return null;
                }
                if (raumID.Length > 0 && raumID != daten[DB.IndexCannabisRaumID])
                {
                    AnzeigeNachrichtLang("Diese Pflanze befindet sich im Raum \"" + daten[DB.IndexCannabisRaumName] + "\" und kann somit hier nicht verwendet werden.");
                    return null;
                }
                // A plant counts as harvested as soon as its harvest date text is non-empty.
                string ernte = DB.DBC.DBDateToDateString(daten[DB.IndexCannabisErnte]);
                return new Scann() { Code = code, ArtikelID = daten[DB.IndexCannabisArtikelID], ArtikelName = daten[DB.IndexCannabisArtikelName], ZüchterName = daten[DB.IndexCannabisZüchterName], RaumID = daten[DB.IndexCannabisRaumID], IstSteckling = daten[DB.IndexCannabisArt] == "-", Geerntet = daten[DB.IndexCannabisErnte].Length > 0, Erntedatum = ernte, MHD = "" };
            }
            return null;
        }

        /// <summary>
        /// Shared lookup for flowers and trim, selecting the query and column indexes by the blüte
        /// flag; trim gets "-" as shelf-life date and keeps THC and CBD at their default.
        /// </summary>
        private Scann VerarbeitungBlüteTrim(string code, bool blüte, bool nurVerfügbare)
        {
            List<string> daten = blüte ? DB.HolenBlüten(code) : DB.HolenTrim(code);
            if (daten == null)
            {
                AnzeigeNachrichtLang("Dieser Code existiert nicht im System");
            }
            else
            {
                if(nurVerfügbare)
                {
                    // Rest weight 0 or below means the item is used up and is rejected when only
                    // available items are allowed.
                    if (Convert.ToDouble(daten[blüte ? DB.IndexBlueteRestgewicht : DB.IndexTrimRestgewicht].Replace('.', ',')) <= 0)
                    {
                        AnzeigeNachrichtLang("Der Bestand zum Code ist leer");
                        return null;
                    }
                }
                string ernte = DB.DBC.DBDateToDateString(daten[blüte ? DB.IndexBlueteDatum : DB.IndexTrimDatum]);
                string mhd = blüte ? DB.DBC.DBDateToDateString(daten[DB.IndexBlueteMhd]) : "-";
                Scann s = new();
                s.Code = code;
                s.ArtikelID = daten[blüte ? DB.IndexBlueteArtikelID : DB.IndexTrimArtikelID];
                s.ArtikelName = daten[blüte ? DB.IndexBlueteArtikelName : DB.IndexTrimArtikelName];
                s.Bestand = Convert.ToDouble(daten[blüte ? DB.IndexBlueteRestgewicht : DB.IndexTrimRestgewicht].Replace('.', ','));
                s.Erntedatum = ernte;
                s.MHD = mhd;
                if (blüte)
                {
                    string txtTHC = daten[DB.IndexBlueteTHC];
                    string txtCBD = daten[DB.IndexBlueteCBD];
                    // An empty THC or CBD value reads as 0.
                    s.THC = txtTHC.Length > 0 ? Convert.ToDouble(txtTHC.Replace('.', ',')) : 0;
                    s.CBD = txtCBD.Length > 0 ? Convert.ToDouble(txtCBD.Replace('.', ',')) : 0;
                }
                return s;
            }
            return null;
        }

        /// <summary>
        /// Hashish has no article id, so ArtikelID is empty and the title serves as name; its
        /// production date is passed on as Erntedatum.
        /// </summary>
        private Scann VerarbeitungHasch(string code, bool nurVerfügbare)
        {
            List<string> daten = DB.HolenHasch(code);
            if (daten == null)
            {
                AnzeigeNachrichtLang("Dieser Code existiert nicht im System");
            }
            else
            {
                if(nurVerfügbare)
                {
                    if (Convert.ToDouble(daten[DB.IndexHaschRestgewicht].Replace('.', ',')) <= 0)
                    {
                        AnzeigeNachrichtLang("Der Bestand zum Code ist leer");
                        return null;
                    }
                }
                string produktion = DB.DBC.DBDateToDateString(daten[DB.IndexHaschDatum]);
                string mhd = DB.DBC.DBDateToDateString(daten[DB.IndexHaschMhd]);
                string txtTHC = daten[DB.IndexHaschTHC];
                string txtCBD = daten[DB.IndexHaschCBD];
                return new Scann() { Code = code, ArtikelID = "", ArtikelName = daten[DB.IndexHaschTitel], Bestand = Convert.ToDouble(daten[DB.IndexHaschRestgewicht].Replace('.', ',')), THC = txtTHC.Length > 0 ? Convert.ToDouble(txtTHC.Replace('.', ',')) : 0, CBD = txtCBD.Length > 0 ? Convert.ToDouble(txtCBD.Replace('.', ',')) : 0, Erntedatum = produktion, MHD = mhd };
            }
            return null;
        }

        /// <summary>
        /// Reloads all persons and, for kinds "1" and "2", the login tables; the first person with
        /// a given login name wins, every later one is collected and reported once at the end.
        /// </summary>
        public void HolePersonen()
		{
            String mehrfacheAnmeldungen = "";
			PersonenIDs.Clear();
			PersonenNamen.Clear();
			PersonenDaten.Clear();
			LoginDaten.Clear();
            LoginIDs.Clear();
            LoginAktiv.Clear();
            PersonenNamen.Add(AUSWÄHLEN);
            PersonenDaten = DB.HolenPerson();
            foreach (List<string> row in PersonenDaten)
            {
				string id = row[DB.IndexPersonID];
				string vollerName = row[DB.IndexPersonVorname] + " " + row[DB.IndexPersonNachname];
				PersonenIDs.Add(id);
				PersonenNamen.Add(vollerName);
				string art = row[DB.IndexPersonArtID];
                if (art == "1" || art == "2")
                {
                    string anmeldung = row[DB.IndexPersonAnmeldung];
                    // TryAdd fails for a login already taken: two rows with login "abc" keep the
                    // first and append "abc ; " to the report text.
                    if (LoginDaten.TryAdd(anmeldung, row[DB.IndexPersonPasswort]))
                    {
                        LoginIDs.Add(anmeldung, id);
                        LoginAktiv.Add(anmeldung, row[DB.IndexPersonAktiv] == "1");
                    }
                    else
                    {
                        mehrfacheAnmeldungen += anmeldung + " ; ";
                    }
                }
            }
            if(mehrfacheAnmeldungen.Length > 0)
            {
                AnzeigeNachrichtLang("ACHTUNG" + Environment.NewLine + "Folgende Benutzernamen gibt es mehrfach:" + Environment.NewLine + mehrfacheAnmeldungen + Environment.NewLine + Environment.NewLine + "Dies sollte so schnell wie möglich geändert werden, da diese Benutzer sich nicht anmelden können.");
            }
        }

        /// <summary>
        /// Recipient lists for sales, leaving out the logged-in person; "Freie Abgabe" sits at
        /// index 1 of PersonenNamenFrei and only kind "1" counts as member.
        /// </summary>
        private void PersonenVerkauf()
        {
            MitgliederIDs.Clear();
            MitgliederNamen.Clear();
            MitgliederDaten.Clear();
            PersonenNamenFrei.Clear();
            MitgliederNamen.Add(AUSWÄHLEN);
            PersonenNamenFrei.Add(AUSWÄHLEN);
            PersonenNamenFrei.Add("Freie Abgabe");
            foreach(List<string> p in PersonenDaten)
            {
                string id = p[DB.IndexPersonID];
                if(id != DB.PersonID)
                {
                    string name = p[DB.IndexPersonVorname] + " " + p[DB.IndexPersonNachname];
                    PersonenNamenFrei.Add(name);
                    if (p[DB.IndexPersonArtID] == "1")
                    {
                        MitgliederDaten.Add(p);
                        MitgliederIDs.Add(id);
                        MitgliederNamen.Add(name);
                    }
                }
            }
        }
        /// <param name="ab21">Gibt an, ob die Person älter als 21 Jahre ist, kein Zusatztest bzgl. Geburtstag benötigt wird</param>
        public void HolePersonEinkaufDiagramm(string personID, DateTime geburt, bool mitglied, out bool ab21, out double MaxCannabisMonat, out double CannabisTag, out double CannabisMonat, out int SamenMonat, out int StecklingMonat,  out GaugeDiagramm diagramm)
        {
            MaxCannabisMonat = 0;
            CannabisTag = 0;
            CannabisMonat = 0;
            SamenMonat = 0;
            StecklingMonat = 0;
            ab21 = KontrolleAlter(geburt, 21);
            if (personID.Length > 0)
            {
                DB.HolePersonMenge(personID, out CannabisTag, out CannabisMonat, out SamenMonat, out StecklingMonat);
                if (mitglied)
                {
                    // Non-members keep MaxCannabisMonat at 0.
                    MaxCannabisMonat = ab21 ? Einst.MaxCannabisMonat21 : Einst.MaxCannabisMonat18;
                }
                diagramm = new GaugeDiagramm();
                List<GaugeElement> werte = new List<GaugeElement>();
                if (mitglied)
                {
                    werte.Add(new GaugeElement() { Wert = CannabisTag, Max = Einst.MaxCannabisTag, Name = "Tag", Einheit = "g" });
                    werte.Add(new GaugeElement() { Wert = CannabisMonat, Max = MaxCannabisMonat, Name = "Monat", Einheit = "g" });
                }
                werte.Add(new GaugeElement() { Wert = SamenMonat, Max = Einst.MaxSamenMonat, Name = "Samen", Einheit = " Stk." });
                werte.Add(new GaugeElement() { Wert = StecklingMonat, Max = Einst.MaxStecklingMonat, Name = "Stecklinge", Einheit = " Stk." });
                // The combined gauge counts only when both kinds were taken: 2 seeds and 3
                // cuttings give 5, but 2 seeds and 0 cuttings give 0.
                werte.Add(new GaugeElement() { Wert = (StecklingMonat > 0 && SamenMonat > 0 ? StecklingMonat + SamenMonat : 0), Max = Einst.MaxSamenStecklingMonat, Name = "Samen + Stecklinge", Einheit = " Stk." });
                diagramm.ErstelleSeries(werte);
            }
            else
            {
                CannabisTag = 0;
                CannabisMonat = 0;
                SamenMonat = 0;
                StecklingMonat = 0;
                diagramm = new GaugeDiagramm();
            }
        }

        /// <summary>
        /// Compares years, then months, then days against today: born 15.06.2003 with minimum 21 is
        /// false on 14.06.2024 and true on 15.06.2024.
        /// </summary>
        public bool KontrolleAlter(DateTime geburt, int minAlter)
        {
            bool alterErreicht = false;
            DateTime jetzt = DateTime.Today;
            int diff = jetzt.Year - geburt.Year;
            if (diff > minAlter)
            {
                alterErreicht = true;
            }
            else if (diff < minAlter)
            {
                alterErreicht = false;
            }
            else
            {
                diff = jetzt.Month - geburt.Month;
                if (diff > 0)
                {
                    alterErreicht = true;
                }
                else if (diff < 0)
                {
                    alterErreicht = false;
                }
                else
                {
                    if (jetzt.Day - geburt.Day >= 0)
                    {
                        alterErreicht = true;
                    }
                    else
                    {
                        alterErreicht = false;
                    }
                }
            }
            return alterErreicht;
        }

        /// <summary>
        /// Decodes the logo, then removes its column, so fields that came after the logo in the
        /// club row move down by one index in ClubDaten.
        /// </summary>
        public void HoleClub()
        {
            ClubDaten = DB.HolenClub();
            if (ClubDaten.Count > DB.IndexClubLogo)
            {
                Logo = HexToBild(ClubDaten[DB.IndexClubLogo]);
                ClubDaten.RemoveAt(DB.IndexClubLogo);
            }
        }

        /// <summary>
        /// Group IDs and names, the names with the placeholder in front.
        /// </summary>
        public void HoleGruppe()
        {
            GruppenIDs.Clear();
            GruppenNamen.Clear();
            GruppenNamen.Add(AUSWÄHLEN);
            List<List<string>> daten = DB.HolenGruppe();
            foreach(List<string> d in daten)
            {
                GruppenIDs.Add(d[DB.IndexGruppeID]);
                GruppenNamen.Add(d[DB.IndexGruppeText]);
            }
        }

        /// <summary>
        /// Rebuilds all four stock lists from one database call; hashish is added both to BHL and
        /// to the mixed list BL.
        /// </summary>
        public void HoleBestand()
        {
            BL.Liste.Clear();
            BAL.Liste.Clear();
            BHL.Liste.Clear();
            BML.Liste.Clear();
            DB.HolenBestand(out List<List<string>> artikel, out List<List<string>> blüte, out List<List<string>> trim, out List<List<string>> hasch, out List<List<string>> material);

            foreach (List<string> d in artikel)
            {
                double can = TextToDouble(d[DB.IndexBestandArtikelCannabis]);
                double blu = TextToDouble(d[DB.IndexBestandArtikelBlüte]);
                double tri = TextToDouble(d[DB.IndexBestandArtikelTrim]);
                // Counts are shown with " Stück"; an empty cutting-plant count is shown as 0.
                BAL.Liste.Add(new BestandArtikel() { Sorte = d[DB.IndexBestandArtikelSorte], Züchter = d[DB.IndexBestandArtikelZüchter], SamenF = d[DB.IndexBestandArtikelSamenF] + " Stück", SamenR = d[DB.IndexBestandArtikelSamenR] + " Stück", SamenA = d[DB.IndexBestandArtikelSamenA] + " Stück", Steckling = d[DB.IndexBestandArtikelSteckling] + " Stück", Cannabis = d[DB.IndexBestandArtikelCannabis] + " Stück", CannabisSteckling = (d[DB.IndexBestandArtikelCannabisSteckling].Length > 0 ? d[DB.IndexBestandArtikelCannabisSteckling] : "0") + " Stück", Blüte = blu.ToString("N2") + " g", Trim = tri.ToString("N2") + " g" });
            }

            foreach (List<string> d in hasch)
            {
                string sorte = d[DB.IndexBestandHaschTitel];
                string erntedatum = DB.DBC.DBDateToDateString(d[DB.IndexBestandHaschDatum]);
                string mhd = DB.DBC.DBDateToDateString(d[DB.IndexBestandHaschMHD]);
                double menge = TextToDouble(d[DB.IndexBestandHaschGewicht]);
                double thc = TextToDouble(d[DB.IndexBestandHaschTHC]);
                double cbd = TextToDouble(d[DB.IndexBestandHaschCBD]);
                BHL.Liste.Add(new BestandHasch() { Titel = sorte, Datum = erntedatum, Menge = menge.ToString() + " g", THC_Text = thc.ToString() + "%", CBD_Text = cbd.ToString() + "%" });
                this.BL.Liste.Add(new Bestand() { Art = BestandArt.Hasch, Icon = BestandArtIcon[BestandArt.Hasch], Code = d[DB.IndexBestandHaschCode], Name = sorte, Züchter = "", LabelTitel = "Hasch: ", Titel = sorte, Datum = DB.DBC.DBDateToDate(d[DB.IndexBestandHaschDatum], out bool ok), LabelDatum = "Prod.:", Datumstext = erntedatum, MHD = mhd, Menge = menge, Mengentext = menge.ToString("N2") + " g", THC = thc, THC_Text = thc.ToString("N2") + "%", CBD = cbd, CBD_Text = cbd.ToString("N2") + "%" });
            }
            foreach (List<string> d in blüte)
            {
                string sorte = d[DB.IndexBestandBlüteSorte];
                string züchter = d[DB.IndexBestandBlüteZüchter];
                string erntedatum = DB.DBC.DBDateToDateString(d[DB.IndexBestandBlüteDatum]);
                string mhd = DB.DBC.DBDateToDateString(d[DB.IndexBestandBlüteMHD]);
                double menge = TextToDouble(d[DB.IndexBestandBlüteGewicht]);
                double thc = TextToDouble(d[DB.IndexBestandBlüteTHC]);
                double cbd = TextToDouble(d[DB.IndexBestandBlüteCBD]);
                this.BL.Liste.Add(new Bestand() { Art = BestandArt.Blüte, Icon = BestandArtIcon[BestandArt.Blüte], Code = d[DB.IndexBestandBlüteCode], Name = sorte, Züchter = züchter, VorgängerCode = d[DB.IndexBestandBlüteVorgänger], LabelTitel = "Blüte: ", Titel = sorte + " (" + züchter+ ")", Datum = DB.DBC.DBDateToDate(d[DB.IndexBestandBlüteDatum], out bool ok), LabelDatum = "Ernte:", Datumstext = erntedatum, MHD = mhd, Menge = menge, Mengentext = menge.ToString("N2") + " g", THC = thc, THC_Text = thc.ToString("N2") + "%", CBD = cbd, CBD_Text = cbd.ToString("N2") + "%" });
            }
            foreach (List<string> d in trim)
            {
                string sorte = d[DB.IndexBestandTrimSorte];
                string züchter = d[DB.IndexBestandTrimZüchter];
                string erntedatum = DB.DBC.DBDateToDateString(d[DB.IndexBestandTrimDatum]);
                double menge = TextToDouble(d[DB.IndexBestandTrimGewicht]);
                // Trim has no shelf life, THC or CBD, so those fields show "-"; its date is
                // converted from the formatted date text rather than from the raw column.
                this.BL.Liste.Add(new Bestand() { Art = BestandArt.Trim, Icon = BestandArtIcon[BestandArt.Trim], Code = d[DB.IndexBestandTrimCode], Name = sorte, Züchter = züchter, VorgängerCode = d[DB.IndexBestandTrimVorgänger], LabelTitel = "Trim: ", Titel = sorte + " (" + züchter + ")", Datum = DB.DBC.DBDateToDate(erntedatum, out bool ok), LabelDatum = "Ernte:", Datumstext = erntedatum, MHD = "-", Menge = menge, Mengentext = menge.ToString("N2") + " g", THC = 0, THC_Text = "-", CBD = 0, CBD_Text = "-" });
            }

            foreach (List<string> d in material)
            {
                string art = d[DB.IndexBestandMaterialArtID];
                double menge = TextToDouble(d[DB.IndexBestandMaterialBestand]);
                // Material kind "2" shows whole numbers, usage and wattage; other kinds show three
                // decimals and hide usage and wattage.
                this.BML.Liste.Add(new BestandMaterial() { Art = d[DB.IndexBestandMaterialArt], Name = d[DB.IndexBestandMaterialName], Nummer = d[DB.IndexBestandMaterialNummer], Bestand = menge.ToString((art == "2" ? "N0" : "N3")) + " " + d[DB.IndexBestandMaterialEinheit], InVerwendung = TextToDouble(d[DB.IndexBestandMaterialVerwendet]).ToString("N0") + " " + d[DB.IndexBestandMaterialEinheit], AnzeigeVerwendung = art == "2", Strom = d[DB.IndexBestandMaterialStrom] + " Watt", AnzeigeStrom = art == "2" });
            }
        }

        /// <summary>
        /// Reloads both plant status lists, the overview using its stored date range.
        /// </summary>
        public void HoleCannabisStatus()
        {
            HoleCannabisStatusRäume();
            HoleCannabisStatusÜbersicht();
        }

        /// <summary>
        /// Stores the range with the end shifted one day, as for the statistics, then reloads the
        /// overview list.
        /// </summary>
        public void HoleCannabisStatusÜbersicht(DateTime start, DateTime ende)
        {
            ÜbersichtStart = start;
            ÜbersichtEnde = ende.AddDays(1);
            HoleCannabisStatusÜbersicht();
        }

        public void HoleCannabisStatusÜbersicht()
        {
            HoleCannabisStatus(DB.HoleÜbersichtPflanzen(ÜbersichtStart, ÜbersichtEnde), CSL_Übersicht);
        }

        public void HoleCannabisStatusRäume()
        {
            HoleCannabisStatus(DB.HoleÜbersichtPflanzen(true), CSL_Räume);
        }

        /// <summary>
        /// Fills one status list; the last-action column holds four fields separated by '|'
        /// (action, date-time, person, room), and the action text must be an AktionIcon key.
        /// </summary>
        private void HoleCannabisStatus(List<List<string>> daten, CannabisStatusListe csl)
        {
            csl.Liste.Clear();
            foreach (List<string> d in daten)
            {
                string[] letzte = d[DB.IndexÜbersichtPflanzenLetzte].Split('|');
                string ernte = d[DB.IndexÜbersichtPflanzenErnte];
                string vernichtet = d[DB.IndexÜbersichtPflanzenVernichtet];
                string aktuellerRaum = "";
                // Vernichtet "0" shows the current room, "1" a note that destruction is pending
                // and "2" a note that it is destroyed; any other value leaves the room empty.
                if (vernichtet == "0")
                {
                    aktuellerRaum = d[DB.IndexÜbersichtPflanzenRaum];
                }
                else if (vernichtet == "1")
                {
                    aktuellerRaum = "- (zum Vernichten vorgemerkt)";
                }
                else if (vernichtet == "2")
                {
                    aktuellerRaum = "- (Vernichtet)";
                }
                csl.Liste.Add(new CannabisStatus() { Code = d[DB.IndexÜbersichtPflanzenCode], ArtikelID = d[DB.IndexÜbersichtPflanzenArtikelID], ArtikelName = d[DB.IndexÜbersichtPflanzenArtikelSorte], ZüchterName = d[DB.IndexÜbersichtPflanzenArtikelZüchter], AnbauDatum = DB.DBC.DBDateToDateString(d[DB.IndexÜbersichtPflanzenAnbau]), ErnteDatum = DB.DBC.DBDateToDateString(ernte), Geerntet = ernte.Length > 0, Vernichtet = vernichtet, AktuellerRaum = aktuellerRaum, IstSteckling = d[DB.IndexÜbersichtPflanzenSteckling] == "1", ErntemengeBlüte = Convert.ToDouble(d[DB.IndexÜbersichtPflanzenBlüte].Replace('.', ',')), ErntemengeTrim = Convert.ToDouble(d[DB.IndexÜbersichtPflanzenTrim].Replace('.', ',')), LetzteAktion = letzte[0], LetztesDatum = DB.DBC.DBDateToDateTimeString(letzte[1]), LetztePerson = letzte[2], LetzterRaum = letzte[3], Icon = AktionIcon[letzte[0]], ButtonAnzeigen = true, ButtonVerfügbar = BindingÜbersicht.Historie, ButtonText="Historie" });
            }
        }

        /// <summary>
        /// Fills a bound collection in place; material names separated by commas are put on
        /// separate lines with &lt;br/&gt; for HTML display, and mitAnz appends the count as for
        /// example "3x".
        /// </summary>
        public void ErstelleHistorie(ObservableCollection<Historie> hl, List<List<string>> daten, bool mitAnz)
        {
            hl.Clear();
            foreach (List<string> d in daten)
            {
                string aktion = d[DB.IndexHistorieAktion];
                Historie h = new Historie() { Datum = DB.DBC.DBDateToDateTimeString(d[DB.IndexHistorieDatum]), Aktion = aktion, Person = d[DB.IndexHistoriePerson], Raum = d[DB.IndexHistorieRaum], Verbrauchsmaterialien = d[DB.IndexHistorieMaterial].Replace(",", "<br/>"), Freitext = d[DB.IndexHistorieFreitext], Icon = AktionIcon[aktion] };
                if (mitAnz)
                {
                    h.Anzahl = d[DB.IndexHistorieAnzahl] + "x";
                }
                hl.Add(h);
            }
        }

        /// <summary>
        /// Same row mapping as the overload above, but returned as a new list instead of filling a
        /// bound collection.
        /// </summary>
        public List<Historie> ErstelleHistorie(List<List<string>> daten, bool mitAnz)
        {
            List<Historie> hl_Ergebnis = new List<Historie>();
            foreach (List<string> d in daten)
            {
                string aktion = d[DB.IndexHistorieAktion];
                Historie h = new Historie() { Datum = DB.DBC.DBDateToDateTimeString(d[DB.IndexHistorieDatum]), Aktion = aktion, Person = d[DB.IndexHistoriePerson], Raum = d[DB.IndexHistorieRaum], Verbrauchsmaterialien = d[DB.IndexHistorieMaterial].Replace(",", "<br/>"), Freitext = d[DB.IndexHistorieFreitext], Icon = AktionIcon[aktion] };
                if (mitAnz)
                {
                    h.Anzahl = d[DB.IndexHistorieAnzahl] + "x";
                }
                hl_Ergebnis.Add(h);
            }
            return hl_Ergebnis;
        }

        /// <summary>
        /// Appends one entry per sale, building an HTML list with headed sections for hashish,
        /// flowers and seeds/cuttings separated by blank lines; the buyer name is shown only when
        /// no personID filter is given.
        /// </summary>
        public void HoleVerkäufe(ObservableCollection<Statistik> stat, DateTime start, DateTime ende, string personID)
        {
            List<List<string>> daten = DB.HolenStatistikVerkauf(start, ende, personID);
            foreach (List<string> s in daten)
            {
                DateTime datum;
                string ausgabe = "";
                string hasch = s[DB.IndexStatistikVerkaufListeH];
                string blüte = s[DB.IndexStatistikVerkaufListeB];
                string samen = s[DB.IndexStatistikVerkaufListeS];
                datum = DB.DBC.DBDateToDateTime(s[DB.IndexStatistikVerkaufListeDatum], out bool ok_d);
                if (hasch.Length > 0)
                {
                    ausgabe += "<b><u>Hasch:</u></b><br/>" + hasch;
                }
                if (blüte.Length > 0)
                {
                    if (ausgabe.Length > 0)
                    {
                        ausgabe += "<br/><br/>";
                    }
                    ausgabe += "<b><u>Blüten:</u></b><br/>" + blüte;
                }
                if (samen.Length > 0)
                {
                    if (ausgabe.Length > 0)
                    {
                        ausgabe += "<br/><br/>";
                    }
                    ausgabe += "<b><u>Samen/Stecklinge:</u></b><br/>" + samen;
                }
                // Commas in all sections become line breaks here, so items "A,B" under flowers
                // show on two lines.
                stat.Add(new Statistik() { ID = "", Datum = datum, Datumstext = datum.ToString("dd.MM.yyyy"), DatumAnzeigen = true, Name = s[DB.IndexStatistikVerkaufListeKäuferName], LabelName = "Mitgenommen von:", NameAnzeigen = personID.Length == 0, Züchter = s[DB.IndexStatistikVerkaufListeVerkäuferName], LabelZüchter = "Abgegeben von:", ZüchterAnzeigen = true, LabelZusatzLang = "Liste:", ZusatzLang = ausgabe.Replace(",", "<br/>") + "<br/>", ZusatzLangAnzeigen = true });
            }
        }

        /// <summary>
        /// Concatenates the results of the two period queries, first the one called with true, then
        /// the one with false.
        /// </summary>
        public List<List<string>> HoleVerkäufe(DateTime start, DateTime ende)
        {
            List<List<string>> daten = new List<List<string>>();
            daten.AddRange(DB.HolenStatistikVerkauf(start, ende, true));
            daten.AddRange(DB.HolenStatistikVerkauf(start, ende, false));
            return daten;
        }

        /// <summary>
        /// Rebuilds the room statistic: daily cost is fix times the electricity price plus further
        /// costs, for example 2.4 × 0.35 + 1.00 = 1.84 €, and occupancy is plants × 100 / maximum,
        /// so 6 of 8 plants give 75 %.
        /// </summary>
        public void HoleStatistikRaum()
        {
            StatistikRaum.Leeren();
            StatistikListe liste = StatistikRaum.SLL;
            StatistikListe diagL = StatistikRaum.DiagL;
            StatistikListe diagZ = StatistikRaum.DiagZ;
            List<double> werteKosten = new();
            List<double> werteAuslastung = new();
            List<string> werteRäume = new();
            double höchstePreis = 0;

            foreach (List<string> l in DB.HolenStatistikRaum())
            {
                string name = l[DB.IndexStatistikRaumName];
                double fix = Convert.ToDouble(l[DB.IndexStatistikRaumFix].Replace('.', ','));
                double kosten = Convert.ToDouble(l[DB.IndexStatistikRaumWeitere].Replace('.', ','));
                double kostenMat = fix * Einst.Strompreis + kosten;
                int max = (int)Convert.ToDouble(l[DB.IndexStatistikRaumMaximum].Replace('.', ','));
                int pflanzen = (int)Convert.ToDouble(l[DB.IndexStatistikRaumPflanzen].Replace('.', ','));
                werteAuslastung.Add(pflanzen * 100.0 / max);
                liste.OriginalListe.Add(new Statistik() { Name = name, LabelName = "Name:", Maximum = max, PflanzenWert = pflanzen, LabelZusatz1 = "Pflanzen:", Zusatz1 = pflanzen.ToString() + " von " + max.ToString(), Zusatz1Anzeigen = true, KostenTextSumme = kostenMat.ToString("N2") + " €", KostenWertSumme = kostenMat, KostenLabelSumme = "Fixe Kosten:", KostenSummeAnzeigen = true });
                werteKosten.Add(kostenMat);
                werteRäume.Add(name);
                if (kostenMat > höchstePreis)
                    höchstePreis = kostenMat;
            }

            // Cost and occupancy charts share the room names as X labels in the same order as the
            // values.
            diagL.DiagrammWerte.Add(new ColumnSeries<double>() { Values = werteKosten });
            diagZ.DiagrammWerte.Add(new ColumnSeries<double>() { Values = werteAuslastung });

            diagL.DiagrammAchseX.Add(new Axis() { Name = "Name Raum", Labels = werteRäume });
            diagZ.DiagrammAchseX.Add(new Axis() { Name = "Name Raum", Labels = werteRäume });

            diagL.DiagrammAchseY.Add(new Axis() { Name = "Kosten pro Tag [€]" });
            diagZ.DiagrammAchseY.Add(new Axis() { Name = "Auslasung [%]" });

            StatistikRaum.Filtern("", true, true, true, false);
        }

        /// <summary>
        /// Rebuilds the per-plant cost statistic: per-plant costs in the list chart, average cost
        /// of completed plants per article, and two pies by cost kind and by article.
        /// </summary>
        public void HoleStatistikPflanze()
        {
            StatistikPflanzen.Leeren();
            StatistikListe liste = StatistikPflanzen.SLL;
            StatistikListe diagL = StatistikPflanzen.DiagL;
            StatistikListe diagZ = StatistikPflanzen.DiagZ;
            StatistikListe diagKreis = StatistikPflanzen.DiagKreis;
            List<string> art = new();
            Dictionary<string, List<double>> wP = new();
            Dictionary<string, KreisElement> wK = new();
            double wKM = 0, wKR = 0;
            List<KreisElement> kK = new();
            double höchstePreis = 0;
            // Prepares one slot per known article; ArtikelNamen[i + 1] skips the placeholder, and
            // replacing " (" with a newline turns "Sorte (Züchter)" into a two-line label.
            for (int i = 0; i < ArtikelIDs.Count; i++)
            {
                string sId = ArtikelIDs[i];
                string sName = ArtikelNamen[i + 1].Replace(" (", Environment.NewLine).Replace(")", "");
                FarbeAuswahl fa = FarbenDiagramm.FirstOrDefault(x => x.Hex == ArtikelDaten[i][DB.IndexArtikelFarbe]);
                wP.Add(sId, new List<double>());
                art.Add(sName);
                wK.Add(sId, new KreisElement() { Wert = 0, Name = sName, Farbe = fa?.Paint });
            }

            List<List<string>> daten = DB.HolenStatistikPflanze(StatistikStart, StatistikEnde);
            foreach (List<string> s in daten)
            {
                string ID = s[DB.IndexStatistikPflanzeArtikelID];
                string name = s[DB.IndexStatistikPflanzeSorte];
                string züchter = s[DB.IndexStatistikPflanzeZüchter];
                string code = s[DB.IndexStatistikPflanzeCode];
                string vernichtet = s[DB.IndexStatistikPflanzeVernichtet];
                // A plant counts as completed when flagged so or when its destruction state is
                // anything other than "0".
                bool abgeschlossen = s[DB.IndexStatistikPflanzeAbgeschlossen] == "1" || vernichtet != "0";
                string kostenUpdate = s[DB.IndexStatistikPflanzeKostenUpdate];
                // Costs are rounded to cents away from zero, so 2.125 becomes 2.13; an empty value
                // counts as 0.
                double kostenMat = s[DB.IndexStatistikPflanzeKostenMat].Length > 0 ? Math.Round(Convert.ToDouble(s[DB.IndexStatistikPflanzeKostenMat].Replace('.', ',')), 2, MidpointRounding.AwayFromZero) : 0;
                double kostenRaum = s[DB.IndexStatistikPflanzeKostenRaum].Length > 0 ? Math.Round(Convert.ToDouble(s[DB.IndexStatistikPflanzeKostenRaum].Replace('.', ',')), 2, MidpointRounding.AwayFromZero) : 0;
                double kosten = Math.Round(kostenMat + kostenRaum, 2, MidpointRounding.AwayFromZero);
                // Open plants show the date of the last cost update after the room cost; wK[ID]
                // throws if a row's article id is not among ArtikelIDs.
                liste.OriginalListe.Add(new Statistik() { ID = ID, Name = name, LabelName = "Sorte:", Züchter = züchter, LabelZüchter = "Züchter:", ZüchterAnzeigen = true, Farbe = wK[ID].Farbe, Code = code, CodeAnzeigen = true, Anbau = s[DB.IndexStatistikPflanzeAnbau], Ernte = s[DB.IndexStatistikPflanzeErnte].Length > 0 ? s[DB.IndexStatistikPflanzeErnte] : "-", Abgeschlossen = abgeschlossen, AbgeschlossenText = abgeschlossen ? (vernichtet == "0" ? "Ja" : "Vernichtet") : "Nein", AbgeschlossenAnzeigen = true, KostenWertSumme = kosten, KostenWertMat = kostenMat, KostenWertRaum = kostenRaum, KostenTextSumme = kosten.ToString("N2") + " €", KostenTextMat = kostenMat.ToString("N2") + " €", KostenTextRaum = kostenRaum.ToString("N2") + " €" + (abgeschlossen ? "" : (" (Stand: " + kostenUpdate + ")")), KostenLabelSumme = "Kosten Gesamt:", KostenEinzelAnzeigen = true, KostenSummeAnzeigen = true });
                diagL.LabelX.Add(name);
                wKM += kostenMat;
                wKR += kostenRaum;
                wK[ID].Wert += kostenMat + kostenRaum;
                if (kosten > höchstePreis)
                    höchstePreis = kosten;
                if (abgeschlossen)
                {
                    // Only completed plants enter the per-article average, so running costs of
                    // open plants do not lower it.
                    wP[ID].Add(kosten);
                }
            }
            List<Statistik> sK = new();
            foreach (string sK1 in wK.Keys)
            {
                // Average per article; an article without completed plants gets 0, for example
                // costs 10 and 14 give 12.
                double wert = wP[sK1].Count > 0 ? (wP[sK1].Sum() / wP[sK1].Count) : 0;
                sK.Add(new Statistik() { Name = wK[sK1].Name, KostenWertSumme = wert, Farbe = wK[sK1].Farbe });
            }

            ListeZuBalkenSorteDiagramm(liste, diagL);
            ListeZuBalkenCodeDiagramm(sK, diagZ);

            diagL.DiagrammAchseX.Add(new Axis() { Name = "Sorte", Labels = diagL.LabelX, LabelsRotation = -90 });
            diagZ.DiagrammAchseX.Add(new Axis() { Name = "Sorte", Labels = art });
            diagL.DiagrammAchseY.Add(new Axis() { Name = "Kosten pro Pflanze [€]" });
            diagZ.DiagrammAchseY.Add(new Axis() { Name = "Ø Kosten pro Sorte [€]" });

            kK.Add(new KreisElement() { Wert = wKM, Name = "Materialkosten", Anzeige = wKM.ToString("N2") + " €", Tooltip = wKM.ToString("N2") + " €" });
            kK.Add(new KreisElement() { Wert = wKR, Name = "Raumkosten", Anzeige = wKR.ToString("N2") + " €", Tooltip = wKR.ToString("N2") + " €" });
            foreach (KreisElement k in wK.Values)
            {
                k.Anzeige = k.Wert.ToString("N2") + " €";
                k.Tooltip = k.Wert.ToString("N2") + " €";
            }
            // Pie segments with value 0 are left out by ErstelleKreis.
            diagKreis.TitelKreis1 = this.ErstelleKreis(diagKreis.WerteKreis1, kK, "nach Kostenart");
            diagKreis.TitelKreis2 = this.ErstelleKreis(diagKreis.WerteKreis2, wK.Values.ToList(), "nach Sorte");

            StatistikPflanzen.Filtern("", true, true, true, false);
        }

        /// <summary>
        /// Rebuilds the flower statistic: cost per gram per harvest and average per article; 30.00
        /// € over 120 g from 4 plants gives 0.25 €/g and 30 g per plant.
        /// </summary>
        public void HoleStatistikBlüte()
        {
            StatistikBlüte.Leeren();
            StatistikListe liste = StatistikBlüte.SLL;
            StatistikListe diagL = StatistikBlüte.DiagL;
            StatistikListe diagZ = StatistikBlüte.DiagZ;
            List<string> art = new();
            Dictionary<string, List<double>> wP = new();
            Dictionary<string, SolidColorPaint> farblich = new();
            Dictionary<string, KreisElement> wK = new();
            double höchstePreis = 0;
            for (int i = 0; i < ArtikelIDs.Count; i++)
            {
                string sId = ArtikelIDs[i];
                string sName = ArtikelNamen[i + 1].Replace(" (", Environment.NewLine).Replace(")", "");
                wP.Add(sId, new List<double>());
                art.Add(sName);
                FarbeAuswahl fa = FarbenDiagramm.FirstOrDefault(x => x.Hex == ArtikelDaten[i][DB.IndexArtikelFarbe]);
                wK.Add(sId, new KreisElement() { Wert = 0, Name = sName, Farbe = fa?.Paint });
            }

            List<List<string>> daten = DB.HolenStatistikBlüte(StatistikStart, StatistikEnde);
            foreach (List<string> s in daten)
            {
                string ID = s[DB.IndexStatistikBlüteArtikelID];
                string name = s[DB.IndexStatistikBlüteSorte];
                string züchter = s[DB.IndexStatistikBlüteZüchter];
                string code = s[DB.IndexStatistikBlüteCode];
                double kosten = s[DB.IndexStatistikBlüteKosten].Length > 0 ? Math.Round(Convert.ToDouble(s[DB.IndexStatistikBlüteKosten].Replace('.', ',')), 2, MidpointRounding.AwayFromZero) : 0;
                double gewicht = s[DB.IndexStatistikBlüteGewicht].Length > 0 ? Convert.ToDouble(s[DB.IndexStatistikBlüteGewicht].Replace('.', ',')) : 0;
                int pflanzen = Convert.ToInt32(s[DB.IndexStatistikBlütePflanzen]);
                kosten = Math.Round(kosten / gewicht, 2, MidpointRounding.AwayFromZero);
                double gewichtPflanze = Math.Round(gewicht / pflanzen, 2, MidpointRounding.AwayFromZero);
                liste.OriginalListe.Add(new Statistik() { ID = ID, Name = name, LabelName = "Sorte:", Züchter = züchter, LabelZüchter = "Züchter:", ZüchterAnzeigen = true, Code = code, CodeAnzeigen = true, Farbe = wK[ID].Farbe, GewichtText = gewicht.ToString("N2") + " g", LabelGewicht = "Erntegewicht:", GewichtAnzeigen = true, LabelZusatz1 = "Pflanzen:", Zusatz1 = pflanzen.ToString(), Zusatz1Anzeigen = true, LabelZusatz2 = "Ertrag:", Zusatz2 = "Ø " + gewichtPflanze.ToString("N2") + " g/Pflanze", Zusatz2Anzeigen = true, GewichtWert = gewicht, KostenTextSumme = kosten.ToString("N2") + " €/g", KostenWertSumme = kosten, KostenLabelSumme = "Kosten:", KostenSummeAnzeigen = true });
                diagL.LabelX.Add(name);
                wP[ID].Add(kosten);
                if (kosten > höchstePreis)
                    höchstePreis = kosten;
            }

            List<Statistik> sK = new();
            foreach (string sK1 in wK.Keys)
            {
                double wert = wP[sK1].Count > 0 ? (wP[sK1].Sum() / wP[sK1].Count) : 0;
                sK.Add(new Statistik() { Name = wK[sK1].Name, KostenWertSumme = wert, Farbe = wK[sK1].Farbe });
            }

            ListeZuBalkenSorteDiagramm(liste, diagL);
            ListeZuBalkenCodeDiagramm(sK, diagZ);

            diagL.DiagrammAchseX.Add(new Axis() { Name = "Sorte", Labels = diagL.LabelX, LabelsRotation = -90 });
            diagZ.DiagrammAchseX.Add(new Axis() { Name = "Sorte", Labels = art });

            diagL.DiagrammAchseY.Add(new Axis() { Name = "Kosten pro Blüte [€/g]" });
            diagZ.DiagrammAchseY.Add(new Axis() { Name = "Ø Kosten pro Blüte [€/g]" });

            StatistikBlüte.Filtern("", true, true, true, false);
        }

        /// <summary>
        /// Hashish cost per gram is the rounded flower plus trim cost divided by the weight: 12 € +
        /// 3 € over 5 g gives 3.00 €/g.
        /// </summary>
        public void HoleStatistikHasch()
        {
            StatistikHasch.Leeren();
            StatistikListe liste = StatistikHasch.SLL;
            StatistikListe diagL = StatistikHasch.DiagL;
            double höchstePreis = 0;

            List<List<string>> daten = DB.HolenStatistikHasch(StatistikStart, StatistikEnde);
            foreach (List<string> s in daten)
            {
                string titel = s[DB.IndexStatistikHaschTitel];
                string code = s[DB.IndexStatistikHaschCode];
                DateTime datum = DB.DBC.DBDateToDateTime(s[DB.IndexStatistikHaschDatum], out bool ok_d);
                double kostenBlüten = s[DB.IndexStatistikHaschKostenB].Length > 0 ? Math.Round(Convert.ToDouble(s[DB.IndexStatistikHaschKostenB].Replace('.', ',')), 2, MidpointRounding.AwayFromZero) : 0;
                double kostenTrim = s[DB.IndexStatistikHaschKostenT].Length > 0 ? Math.Round(Convert.ToDouble(s[DB.IndexStatistikHaschKostenT].Replace('.', ',')), 2, MidpointRounding.AwayFromZero) : 0;
                double gewicht = s[DB.IndexStatistikHaschGewicht].Length > 0 ? Convert.ToDouble(s[DB.IndexStatistikHaschGewicht].Replace('.', ',')) : 0;
                double gewBlüte = s[DB.IndexStatistikHaschBlüte].Length > 0 ? Convert.ToDouble(s[DB.IndexStatistikHaschBlüte].Replace('.', ',')) : 0;
                double gewTrim = s[DB.IndexStatistikHaschTrim].Length > 0 ? Convert.ToDouble(s[DB.IndexStatistikHaschTrim].Replace('.', ',')) : 0;
                double kosten = Math.Round((kostenBlüten + kostenTrim) / gewicht, 2, MidpointRounding.AwayFromZero);
                liste.OriginalListe.Add(new Statistik() { ID = "", Name = titel, LabelName = "Titel:", Code = code, CodeAnzeigen = true, Datum = datum, Produktion = datum.ToString("dd.MM.yyyy"), ProduktionAnzeigen = true, GewichtText = gewicht.ToString("N2") + " g", LabelGewicht = "Erntegewicht:", GewichtAnzeigen = true, LabelZusatz1 = "Blüten:", Zusatz1 = gewBlüte.ToString("N2") + " g", Zusatz1Anzeigen = true, LabelZusatz2 = "Trim:", Zusatz2 = gewTrim.ToString("N2") + " g", Zusatz2Anzeigen = true, GewichtWert = gewicht, KostenTextSumme = kosten.ToString("N2") + " €/g", KostenWertSumme = kosten, KostenLabelSumme = "Kosten:", KostenSummeAnzeigen = true });
                diagL.LabelX.Add(titel);
                if (kosten > höchstePreis)
                    höchstePreis = kosten;
            }

            ListeZuBalkenSorteDiagramm(liste, diagL);

            diagL.DiagrammAchseX.Add(new Axis() { Name = "Titel", Labels = diagL.LabelX, LabelsRotation = -90 });
            diagL.DiagrammAchseY.Add(new Axis() { Name = "Kosten pro Hasch [€/g]" });
            StatistikHasch.Filtern("", true, true, true, false);
        }

        #region Tätigkeiten
        /// <summary>
        /// Fills two yearly tables, per person-activity and per action; each row has twelve month
        /// columns stored consecutively from the January index onward.
        /// </summary>
        public void HoleStatistikTätigkeiten()
        {
            StatistikTätigkeit.Leeren();
            StatistikListe l1 = StatistikTätigkeit.Tabelle1;
            StatistikListe l2 = StatistikTätigkeit.Tabelle2;

            List<List<string>> daten = DB.HolenStatistikTätigkeit(StatistikJahr);
            foreach (List<string> s in daten)
            {
                Tätigkeiten h = new Tätigkeiten { ID = s[DB.IndexStatistikTätigkeitID], Name = s[DB.IndexStatistikTätigkeitName], Jan = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan]), Feb = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 1]), Mar = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 2]), Apr = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 3]), Mai = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 4]), Jun = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 5]), Jul = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 6]), Aug = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 7]), Sep = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 8]), Okt = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 9]), Nov = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 10]), Dez = Convert.ToInt32(s[DB.IndexStatistikTätigkeitJan + 11]) };
                h.Rechnen();
                l1.Tabelle.Add(h);
            }

            daten = DB.HolenStatistikAktion(StatistikJahr);
            foreach (List<string> s in daten)
            {
                Tätigkeiten h = new Tätigkeiten { ID = s[DB.IndexStatistikAktionID], Name = s[DB.IndexStatistikAktionName], Jan = Convert.ToInt32(s[DB.IndexStatistikAktionJan]), Feb = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 1]), Mar = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 2]), Apr = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 3]), Mai = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 4]), Jun = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 5]), Jul = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 6]), Aug = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 7]), Sep = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 8]), Okt = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 9]), Nov = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 10]), Dez = Convert.ToInt32(s[DB.IndexStatistikAktionJan + 11]) };
                h.Rechnen();
                l2.Tabelle.Add(h);
            }
        }
        #endregion Tätigkeiten

        /// <summary>
        /// Rebuilds the sales statistic: the HTML list of sales plus monthly lines of sold grams
        /// for hashish and flowers over the stored range.
        /// </summary>
        public void HoleStatistikVerkauf()
        {
            StatistikVerkauf.Leeren();
            StatistikListe liste = StatistikVerkauf.SLL;
            StatistikListe diagZ = StatistikVerkauf.DiagZ;

            HoleVerkäufe(liste.OriginalListe, StatistikStart, StatistikEnde, "");
            List<List<string>> daten = HoleVerkäufe(StatistikStart, StatistikEnde);
            Dictionary<string, int> zeitraum = new Dictionary<string, int>();
            ObservableCollection<double> werteH = new ObservableCollection<double>();
            ObservableCollection<double> werteB = new ObservableCollection<double>();
            int index=0;
            // One bucket per month from the start in steps of one month: start 15.01 and stored
            // end 01.04 give 01, 02 and 03 before the step to 15.04 passes the end.
            for (DateTime d = StatistikStart; d <= StatistikEnde; d = d.AddMonths(1))
            {
                string monat = d.ToString("MM.yyyy");
                diagZ.LabelX.Add(monat);
                zeitraum.Add(monat, index);
                werteH.Add(0);
                werteB.Add(0);
                index++;
            }
            // The end month gets its own bucket if the monthly steps missed it, as 04 in the
            // example above.
            if (!zeitraum.TryGetValue(StatistikEnde.ToString("MM.yyyy"), out int iE))
            {
                string monatE = StatistikEnde.ToString("MM.yyyy");
                diagZ.LabelX.Add(monatE);
                zeitraum.Add(monatE, index);
                werteH.Add(0);
                werteB.Add(0);
            }

            //Indexes
            //0=Datum
            //1=Typ (H=Hasch oder B=Blüte)
            //2=Gewicht
            foreach (List<string> s in daten)
            {
                // The date column has to match a bucket key in MM.yyyy form or the dictionary
                // lookup throws; type "H" counts as hashish and every other value as flowers.
                string datum = s[DB.IndexStatistikVerkaufZeitraumDatum];
                double gew = TextToDouble(s[DB.IndexStatistikVerkaufZeitraumGewicht]);
                if(s[DB.IndexStatistikVerkaufZeitraumTyp] == "H")
                {
                    werteH[zeitraum[datum]]+= gew;
                }
                else
                {
                    werteB[zeitraum[datum]]+= gew;
                }
            }

            ListeZuLinienDiagramm(werteH, "Hasch", diagZ);
            ListeZuLinienDiagramm(werteB, "Blüte", diagZ);

            diagZ.DiagrammAchseX.Add(new Axis() { Name = "Monat/Jahr", Labels = diagZ.LabelX, LabelsRotation = -90 });

            diagZ.DiagrammAchseY.Add(new Axis() { Name = "Verkauf [g]" });
            StatistikVerkauf.Filtern("", true, true, true, false);
        }

        /// <summary>
        /// One bar per visible list entry at its index with total cost as height; the tooltip adds
        /// the material and room split when KostenEinzelAnzeigen is set, and the bar takes the
        /// entry's colour when it has one.
        /// </summary>
        public void ListeZuBalkenSorteDiagramm(StatistikListe liste, StatistikListe diagramm)
        {
            diagramm.DiagrammWerte.Add(new ColumnSeries<Statistik>()
            {
                Values = liste.Liste,
                DataLabelsFormatter = point => point.Model?.Name ?? "",
                YToolTipLabelFormatter = (point) => "Sorte: " + point.Model?.Name + Environment.NewLine + "Kosten: " + point.Model?.KostenWertSumme.ToString("N2") + " € " + (point.Model?.KostenEinzelAnzeigen == true ? (Environment.NewLine + "davon: " + Environment.NewLine + "= Materialkosten: " + point.Model?.KostenWertMat.ToString("N2") + " € " + Environment.NewLine + "+ Raumkosten: " + point.Model?.KostenWertRaum.ToString("N2") + " € ") : ""),
                Mapping = (Statistik x, int index) => new Coordinate(index, x.KostenWertSumme)
            }.OnPointMeasured(point =>
            {
                if (point.Visual != null)
                {
                    if (point.Model?.Farbe != null)
                    {
                        point.Visual.Fill = point.Model.Farbe;
                    }
                }
            }));
        }

        /// <summary>
        /// Bars for the per-article averages, labelled by Code and coloured per entry like the list
        /// bars.
        /// </summary>
        private void ListeZuBalkenCodeDiagramm(List<Statistik> liste, StatistikListe diagramm)
        {
            diagramm.DiagrammWerte.Add(new ColumnSeries<Statistik>()
            {
                Values = liste,
                DataLabelsFormatter = point => point.Model?.Code ?? "",
                YToolTipLabelFormatter = (point) => "Code: " + point.Model?.Code + Environment.NewLine + "Kosten: " + point.Model?.KostenWertSumme.ToString("N2") + " € ",
                Mapping = (Statistik x, int index) => new Coordinate(index, x.KostenWertSumme)
            }.OnPointMeasured(point =>
            {
                if (point.Visual != null)
                {
                    if (point.Model?.Farbe != null)
                    {
                        point.Visual.Fill = point.Model.Farbe;
                    }
                }
            }));
        }

        private void ListeZuLinienDiagramm(ObservableCollection<double> liste, string name, StatistikListe diagramm)
        {
            diagramm.DiagrammWerte.Add(new LineSeries<double>() { Name = name, Values = liste });
        }

        /// <summary>
        /// Adds one pie series per element with a positive value, so zero segments and their legend
        /// entries disappear; the title colour follows DarkMode at the time of the call.
        /// </summary>
        private LabelVisual ErstelleKreis(ObservableCollection<ISeries> kreis, List<KreisElement> werte, string titelText)
        {
            foreach (var k in werte)
            {
                if (k.Wert > 0)
                {
                    kreis.Add(new PieSeries<KreisElement>
                    {
                        Values = new ObservableCollection<KreisElement>() { k },
                        Name = k.Name,
                        DataLabelsFormatter = point => point.Model?.Anzeige ?? "",
                        ToolTipLabelFormatter = point => point.Model?.Tooltip ?? "",
                        DataLabelsPaint = new SolidColorPaint(SKColors.White),
                        DataLabelsSize = 20,
                        Mapping = (KreisElement x, int index) => new Coordinate(index, x.Wert)
                    }.OnPointMeasured(point =>
                    {
                        if (point.Visual != null)
                        {
                            if (point.Model?.Farbe != null)
                            {
                                point.Visual.Fill = point.Model.Farbe;
                            }
                        }
                    }));
                }
            }

            return new LabelVisual
            {
                Text = titelText,
                TextSize = 28,
                Padding = new LiveChartsCore.Drawing.Padding(15),
                Paint = new SolidColorPaint(DarkMode ? SKColors.White : SKColors.Black)
            };
        }

        #endregion WerteHolen

        /// <summary>
        /// Copies the grid's direct children and checks them; controls nested in inner layouts are
        /// not visited.
        /// </summary>
        public bool KontrollePflichtfelder(Grid grid)
        {
            List<View> controls = new();
            foreach (View view in grid.Children)
            {
                controls.Add(view);
            }
            return KontrollePflichtfelder(controls);
        }

        /// <summary>
        /// Checks every view without stopping at the first failure, so all empty required fields
        /// get coloured; only entries, editors and pickers count, and the message is shown once.
        /// </summary>
        public bool KontrollePflichtfelder(List<View> views)
        {
            bool ok = true;
            foreach (View view in views)
            {
                bool meckern = false;
                bool wert = true;
                if (view is Entry)
                {
                    Entry eingabefeld = (Entry)view;
                    if (eingabefeld.Text == null)
                    {
                        wert = false;
                    }
                    else if (eingabefeld.Text.Length == 0)
                    {
                        wert = false;
                    }
                    meckern = true;
                }
                else if (view is MyPicker)
                {
                    if ((view as MyPicker).SelectedIndex < 0)
                    {
                        wert = false;
                    }
                    meckern = true;
                }
                else if (view is Microsoft.Maui.Controls.Picker)
                {
                    if ((view as Microsoft.Maui.Controls.Picker).SelectedIndex < 0)
                    {
                        wert = false;
                    }
                    meckern = true;
                }
                else if (view is Editor) //Editor == Mehrzeilig
                {
                    Editor ed = (Editor)view;
                    if (ed.Text == null)
                    {
                        wert = false;
                    }
                    else if (ed.Text.Length == 0)
                    {
                        wert = false;
                    }
                    meckern = true;
                }
                // Filled fields are reset to transparent, so a second check clears earlier marks.
                if (meckern)
                {
                    view.BackgroundColor = !wert ? (DarkMode ? FarbeDunkelNIO : FarbeHellNIO) : FarbeTransparent;
                }
                if (ok && !wert)
                {
                    ok = false;
                }
            }
            if (!ok)
            {
                AnzeigeNachrichtLang("Es wurden nicht alle Pflichtfelder ausgefüllt");
            }
            return ok;
        }

        /// <summary>
        /// Null or empty text returns standard; any other text must be a whole number or
        /// Convert.ToInt32 throws a FormatException.
        /// </summary>
        public int TextToInt(Entry entry, int standard = 0)
        {
            if (entry.Text == null)
            {
                return standard;
            }
            else if (entry.Text.Length > 0)
            {
                return Convert.ToInt32(entry.Text);
            }
            return standard;
        }

        public int TextToInt(MyNumericEntry entry, int standard = 0)
        {
            if (entry.Text == null)
            {
                return standard;
            }
            else if (entry.Text.Length > 0)
            {
                return Convert.ToInt32(entry.Text);
            }
            return standard;
        }

        public int TextToInt(UraniumUI.Material.Controls.TextField entry, int standard = 0)
        {
            if (entry.Text == null)
            {
                return standard;
            }
            else if (entry.Text.Length > 0)
            {
                return Convert.ToInt32(entry.Text);
            }
            return standard;
        }

        public double TextToDouble(Entry entry, double standard = 0)
        {
            if (entry.Text == null)
            {
                return standard;
            }
            else if (entry.Text.Length > 0)
            {
                return Convert.ToDouble(entry.Text.Replace('.', ','));
            }
            return standard;
        }

        public double TextToDouble(MyNumericEntry entry, double standard = 0)
        {
            if (entry.Text == null)
            {
                return standard;
            }
            else if (entry.Text.Length > 0)
            {
                return Convert.ToDouble(entry.Text.Replace('.', ','));
            }
            return standard;
        }

        /// <summary>
        /// Same conversion for raw strings as used for database values; null or empty gives
        /// standard.
        /// </summary>
        public double TextToDouble(string s, double standard = 0)
        {
            if (s == null)
            {
                return standard;
            }
            else if (s.Length > 0)
            {
                return Convert.ToDouble(s.Replace('.', ','));
            }
            return standard;
        }

        /// <summary>
        /// Does nothing unless the grow page exists; otherwise it selects the room there and opens
        /// that page through its menu button, if one is found.
        /// </summary>
        public void WechselZuAnbau(string raumID)
        {
            if (AnbauAktionPage.Instance != null)
            {
                AnbauAktionPage.Instance.WechselZuRaum(raumID);
                MenüView mv = MenüpunkteButtons.FirstOrDefault(x => x.Seite != null && x.Seite.GetType() == typeof(AnbauAktionPage));
                if(mv != null)
                {
                    mv.Aufruf(false);
                }
            }
        }

        #region Nachricht / Toast
        /// <summary>
        /// Short toast with text size 14.
        /// </summary>
        public void AnzeigeNachrichtKurz(string text)
        {
            var toast = Toast.Make(text, ToastDuration.Short, 14);
            toast.Show(cancellationTokenSource.Token);
        }

        /// <summary>
        /// Fire-and-forget alert: callers continue at once; on iOS with popup set, a background
        /// thread waits one second before the alert is shown on the main thread, while every other
        /// case shows it on the main thread directly.
        /// </summary>
        public async void AnzeigeNachrichtLang(string text, bool popup = false)
        {
            if (popup && AktuellesBS == BS.iOS)
            {
                System.Threading.Thread t = new System.Threading.Thread(async delegate ()
                {
                    System.Threading.Thread.Sleep(1000);
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await MP.DisplayAlert("Hinweis", text, "Okay");
                    });
                });
                t.Start();
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    await MP.DisplayAlert("Hinweis", text, "Okay");
                });
            }
        }
        /// <summary>
        /// True when the user picks "Ja", false for "Nein".
        /// </summary>
        public async Task<bool> AnzeigeFrage(string frage)
        {
            return await MP.DisplayAlert("Frage", frage, "Ja", "Nein");
        }
		#endregion Nachricht / Toast

		/// <summary>
		/// Lets the user pick one device and returns its name and 64-bit address, or null when
		/// nothing is picked.
		/// </summary>
		public async Task<BluetoothGerät> BluetoothGeräteAnzeigen()
        {
            BluetoothDevicePicker picker = new BluetoothDevicePicker();
            BluetoothDeviceInfo? info = await picker.PickSingleDeviceAsync();
            if(info != null)
            {
                return new BluetoothGerät() { Name = info.DeviceName, Adresse = info.DeviceAddress.ToUInt64() };
            }
            return null;
        }

        /// <summary>
        /// Opens an RFCOMM serial port connection; a test connects and closes again, a real
        /// connection keeps client and stream for BluetoothLesen; any exception yields false.
        /// </summary>
        public bool BluetoothVerbinden(BluetoothGerät device, bool isTest)
        {
            try
            {
                BluetoothClient btc = new BluetoothClient();
                BluetoothAddress address = new BluetoothAddress(device.Adresse);
                btc.Connect(address, BluetoothService.SerialPort);
                if (btc.Connected)
                {
                    if(isTest)
                    {
                        btc.Close();
                    }
                    else
                    {
                        ActualClient = btc;
                        BluetoothStream = ActualClient.GetStream();
                    }
                    return true;
                }
                return false;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes stream and client when a connection was opened; the fields keep their references.
        /// </summary>
        public void BluetoothTrennen()
        {
            if(ActualClient != null)
            {
                BluetoothStream.Close();
                ActualClient.Close();
            }
        }

        /// <returns>-2=keine Verbindung hergestellt; -1=Verbindung beim Lesen verloren; 0=nichts gelesen; 1=steht in reading</returns>
        public int BluetoothLesen(out string reading)
        {
            reading = "";
            if (ActualClient != null)
            {
                byte[] data = new byte[1024];
                if (ActualClient.Connected)
                {
                    if (BluetoothStream.DataAvailable)
                    {
                        int len = BluetoothStream.Read(data, 0, data.Length);
                        reading = Encoding.ASCII.GetString(data, 0, len);
                        if (reading.Length > 0)
                            reading = reading.Replace("\r\n", "");
                        return reading.Length > 0 ? 1 : 0;
                    }
                    return 0;
                }
                return -1;
            }
            return -2;
        }

        /// <summary>
        /// Adds a label to the print queue, setting kind and date caption from the code's first
        /// character; an unknown first character leaves both empty.
        /// </summary>
        public void DruckenHinzuQR(DruckInhalt d, bool istSteckling = false)
        {
            string art = "";
            string datum = "";
            switch (d.Barcode.Substring(0, 1))
            {
                case Datenbank.ArtikelArtCannabis:
                    art = istSteckling ? "(Steckling)" : "(Samen)";
                    datum = "Anbau:";
                    break;
                case Datenbank.ArtikelArtBlüte:
                    art = "(Blüte)";
                    datum = "Ernte:";
                    break;
                case Datenbank.ArtikelArtTrim:
                    art = "(Trim)";
                    datum = "Ernte:";
                    break;
                case Datenbank.ArtikelArtHasch:
                    art = "(Hasch)";
                    datum = "Prod.:";
                    break;
            }
            d.ArtikelZusatz = art;
            d.Datumstext = datum;
            InhalteDrucken.Add(d);
        }

        /// <summary>
        /// Prints the whole queue in the design configured for the kind of the first queued code
        /// and empties the queue even when that design is KeinDruck.
        /// </summary>
        public void DruckAbschluss()
        {
            if (InhalteDrucken.Count > 0)
            {
                DruckCode.Design d = DruckCode.Design.KeinDruck;
                switch (InhalteDrucken[0].Barcode.Substring(0, 1))
                {
                    case Datenbank.ArtikelArtCannabis:
                        d = Einst.DruckCannabis;
                        break;
                    case Datenbank.ArtikelArtBlüte:
                        d = Einst.DruckBlüte;
                        break;
                    case Datenbank.ArtikelArtTrim:
                        d = Einst.DruckTrim;
                        break;
                    case Datenbank.ArtikelArtHasch:
                        d = Einst.DruckHasch;
                        break;
                }
                if (d != DruckCode.Design.KeinDruck)
                {
                    DruckenCode.DC.DruckenCode(d, InhalteDrucken);
                }
                InhalteDrucken.Clear();
            }
        }

        /// <summary>
        /// Reads key:value lines; the background keeps everything after "Hintergrund:", so a path
        /// with its own colons such as a drive letter stays whole, while other keys take only the
        /// part up to the next colon; returns whether a licence was found.
        /// </summary>
        public bool LeseParameter(out string lizenz, out string anmeldung, out string pw)
        {
            lizenz = "";
            anmeldung = "";
            pw = "";
            if (File.Exists(PfadParameter))
            {
                using (StreamReader sr = new StreamReader(PfadParameter))
                {
                    while (!sr.EndOfStream)
                    {
                        string zeile = sr.ReadLine();
                        if (zeile.Length > 0)
                        {
                            string[] daten = zeile.Split(TRENNER_DATEI);
                            switch (daten[0])
                            {
                                case LIZENZ:
                                    lizenz = daten[1];
                                    break;
                                case BENUTZER:
                                    anmeldung = daten[1];
                                    Benutzer = daten[1];
                                    break;
                                case PASSWORT:
                                    pw = daten[1];
                                    Passwort = daten[1];
                                    break;
                                case HINTERGRUND:
                                    Hintergrund.Pfad = zeile.Replace("Hintergrund:", "");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // The background image is loaded whenever the file exists, even with an empty
                // path.
                Hintergrund.LadeBild();
            }
            return lizenz.Length > 0;
        }
        /// <summary>
        /// Speichert Lizenz + Benutzer + Passwort + Hintergrund
        /// </summary>
        public void SchreibeParameter(string benutzer, string pw)
        {
            Benutzer = benutzer;
            Passwort = pw;
            using (StreamWriter sw = new StreamWriter(PfadParameter))
            {
                sw.WriteLine(LIZENZ + TRENNER_DATEI + DB.DBC.WS.Code);
                sw.WriteLine(BENUTZER + TRENNER_DATEI + Benutzer);
                sw.WriteLine(PASSWORT + TRENNER_DATEI + Passwort);
                sw.WriteLine(HINTERGRUND + TRENNER_DATEI + Hintergrund.Pfad);
                sw.Close();
            }
        }

        /// <summary>
        /// Same layout, but with the stored login and the background path trimmed.
        /// </summary>
        public void SchreibeParameter()
        {
            using (StreamWriter sw = new StreamWriter(PfadParameter))
            {
                sw.WriteLine(LIZENZ + TRENNER_DATEI + DB.DBC.WS.Code);
                sw.WriteLine(BENUTZER + TRENNER_DATEI + Benutzer);
                sw.WriteLine(PASSWORT + TRENNER_DATEI + Passwort);
                sw.WriteLine(HINTERGRUND + TRENNER_DATEI + Hintergrund.Pfad.Trim());
                sw.Close();
            }
        }

        /// <summary>
        /// Lines now start with the separator, so their key is empty and LeseParameter ignores
        /// them; after this the file yields no licence, login or password and LeseParameter returns
        /// false, while the background is kept.
        /// </summary>
        public void LöscheParameter()
        {
            Benutzer = "";
            Passwort = "";
            using (StreamWriter sw = new StreamWriter(PfadParameter))
            {
                sw.WriteLine(TRENNER_DATEI + DB.DBC.WS.Code);
                sw.WriteLine(TRENNER_DATEI + Benutzer);
                sw.WriteLine(TRENNER_DATEI + Passwort);
                sw.WriteLine(HINTERGRUND + TRENNER_DATEI + Hintergrund.Pfad);
                sw.Close();
            }
        }

        #region Image
        /// <summary>
        /// Lädt einen Pfad, braucht man für das Hintergrundbild :(
        /// </summary>
        /// <returns></returns>
        public async Task<Datei?> BildLaden(bool maxBeachten)
        {
            List<string> suffixe = new List<string>();
            suffixe.AddRange(new[] { ".jpg", ".jpeg" });
            suffixe.AddRange(new[] { ".png" });
            return await DateiLaden(suffixe, maxBeachten, true);
        }

        /// <summary>
        /// Lädt eine Datei, braucht man für die Selbstauskunft :(
        /// </summary>
        /// <returns></returns>
        public async Task<Datei?> SelbstauskunftLaden()
        {
            List<string> suffixe = new List<string>();
            suffixe.AddRange(new[] { ".jpg", ".jpeg" });
            suffixe.AddRange(new[] { ".png" });
            suffixe.AddRange(new[] { ".pdf" });
            return await DateiLaden(suffixe, true, false);
        }

        /// <summary>
        /// Returns null only when an exception occurs; a cancelled pick, a wrong extension or a
        /// file over the limit return an empty Datei, so callers check PfadDatei.
        /// </summary>
        private async Task<Datei?> DateiLaden(List<string> dateitypen, bool maxBeachten, bool bild)
        {
            Datei d = new Datei();
            try
            {
                var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, dateitypen },
                    { DevicePlatform.Android, dateitypen },
                    { DevicePlatform.WinUI, dateitypen },
                    { DevicePlatform.macOS, dateitypen }
                });
                PickOptions options = new()
                {
                    FileTypes = fileTypes,
                };
                FileResult f = await FilePicker.Default.PickAsync(options);
                // The extension is checked again because picker filters differ by platform.
                if (f != null && KontrolleDateityp(dateitypen, f.FileName))
                {
                    byte[] arr = File.ReadAllBytes(f.FullPath);
                    if (!maxBeachten || arr.Length <= MAX_LOGO_SIZE)
                    {
                        d.PfadDatei = f.FullPath;
                        if (bild)
                        {
                            // The ImageSource reads from a copy of the bytes, so the file itself
                            // is not held open.
                            d.Img = ImageSource.FromStream(() => new MemoryStream(arr));
                        }
                    }
                    else
                    {
                        AnzeigeNachrichtLang("Die Datei darf nicht größer als 250 kBsein");
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return d;
        }

        /// <summary>
        /// Case-insensitive suffix test, so ".PNG" passes for ".png".
        /// </summary>
        private bool KontrolleDateityp(List<string> dateitypen, string datei)
        {
            foreach (string suffix in dateitypen)
            {
                if (datei.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lets the user pick where to save the stream and returns the chosen path, or null when
        /// saving fails or is cancelled.
        /// </summary>
        public async Task<Datei?> DateiSpeichern(string dateiName, Stream stream)
        {
            FileSaverResult result = await FileSaver.Default.SaveAsync(dateiName, stream, cancellationToken);
            if (result != null && result.IsSuccessful)
            {
                return new Datei() { PfadDatei = result.FilePath };
            }
            return null;
        }
        #endregion Image

        #region Theme
        public string HoleThemenName()
        {
            // Returns the AppTheme name ("Unspecified", "Light" or "Dark"), the same form
            // ÄndereTheme(string) and IstThemaDunkel parse back.
            return Microsoft.Maui.Controls.Application.Current.UserAppTheme.ToString();
        }

        public bool IstThemaDunkel(string thema)
        {
            // Text that is not an AppTheme name counts as not dark.
            if (Enum.TryParse(typeof(AppTheme), thema, out object t))
            {
                AppTheme appThema = (AppTheme)t;
                return appThema == AppTheme.Dark;
            }
            return false;
        }

        public void ÄndereTheme(bool dunkel)
        {
            DarkMode = dunkel;
            Microsoft.Maui.Controls.Application.Current.UserAppTheme = dunkel ? AppTheme.Dark : AppTheme.Light;
        }

        /// <summary>
        /// Text that does not parse leaves theme and DarkMode unchanged; "Unspecified" sets
        /// DarkMode to false whatever the system uses.
        /// </summary>
        public void ÄndereTheme(string thema)
        {
            if(Enum.TryParse(typeof(AppTheme), thema, out object t))
            {
                AppTheme appThema = (AppTheme)t;
                Microsoft.Maui.Controls.Application.Current.UserAppTheme = appThema;
                DarkMode = appThema == AppTheme.Dark;
            }
        }
        #endregion Theme

        #region Audio
        /// <summary>
        /// Opens the packaged sound file on every call and plays it at the volume from SoundVolume;
        /// async void, so callers do not wait for playback.
        /// </summary>
        public async void SoundAbspielen(Sounds sound)
        {
            string datei = SoundFiles[sound];
            IAudioManager manager = AudioManager.Current;
            Stream stream = await FileSystem.OpenAppPackageFileAsync(datei);
            IAudioPlayer player = manager.CreatePlayer(stream);
            player.Volume = SoundVolume[sound];
            player.Play();
        }
        #endregion Audio

        #region Hilfsmethoden
        /// <summary>
        /// Empty text or no bytes give null; the stream is created only when the image is loaded,
        /// so the try block covers only creating the ImageSource.
        /// </summary>
        public ImageSource HexToBild(string hex)
        {
            if (hex.Length == 0)
            {
                return null;
            }
            byte[] arr = StringToByteArray(hex);
            if (arr.Length == 0)
            {
                return null;
            }
            try
            {
                return ImageSource.FromStream(() => new MemoryStream(arr));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Two hex digits per byte, so "0a1b" gives 0x0A and 0x1B; with an odd length the last
        /// digit is dropped, and a non-hex digit makes Convert.ToByte throw.
        /// </summary>
        public byte[] StringToByteArray(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            int index = 0;
            for (int i = 0; i < bytes.Length * 2; i += 2)
            {
                bytes[index] = Convert.ToByte(hex.Substring(i, 2), 16);
                index++;
            }
            return bytes;
        }

        /// <summary>
        /// Lower-case hex without separators, the form StringToByteArray reads back.
        /// </summary>
        public string DateiToHex(string pfad)
        {
            return BitConverter.ToString(File.ReadAllBytes(pfad)).Replace("-", "").ToLower();
        }

        /// <summary>
        /// Upper-case 32-character hex digest of the ASCII bytes, where non-ASCII characters become
        /// '?'; an empty input gives an empty text instead of a hash.
        /// </summary>
        public string CreateMD5(string input)
        {
            if (input.Length == 0)
            {
                return "";
            }
            using (MD5 md5 = MD5.Create())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(input);
                return Convert.ToHexString(md5.ComputeHash(bytes));
            }
        }
        #endregion Hilfsmethoden

		/// <summary>
		/// Kinds of stock in the mixed list, each with its icon in BestandArtIcon.
		/// </summary>
		public enum BestandArt
		{
			Blüte,
			Trim,
			Hasch,
		}

		/// <summary>
		/// Member names double as keys of AktionIcon and must match the action texts the database
		/// returns, so renaming a member breaks icon lookups.
		/// </summary>
		public enum AktionArt
        {
            /// <summary>
            /// Neuer Steckling/Samen setzen
            /// </summary>
            Anbau,
            /// <summary>
            /// Cannabis gießen/düngen
            /// </summary>
            Pflege,
            /// <summary>
            /// Raumwechsel
            /// </summary>
            Raumwechsel,
            /// <summary>
            /// Aktion um die Pflanzen zu ernten
            /// </summary>
            Ernte,
            /// <summary>
            /// Aktion um die Trocknung abzuschließen, Erzeugung der ersten Blüten/Trim
            /// </summary>
            Trocknung,
            /// <summary>
            /// Hasch-Herstellung
            /// </summary>
            Verarbeitung,
            /// <summary>
            /// Abfall
            /// </summary>
            Vernichtung,
            StecklingErzeugen,
            /// <summary>
            /// Umwandlung von Steckling zu Nicht-Steckling
            /// </summary>
            Umwandlung,
            THC_CBD,
            Transport,
        }

        public enum ArtikelArt
        {
            Keine,
            Cannabis,
            Hasch,
            Blüte,
            Trim,
            Samen,
            Stecklinge,
            Verbrauch,
            Elektro,
        }

        /// <summary>
        /// Platform as derived in the constructor; anything not Windows, Android or iOS is treated
        /// as MacOS.
        /// </summary>
        public enum BS
        {
            Windows,
            Android,
            iOS,
            MacOS,
        }

        /// <summary>
        /// Names are parsed from the database text with Enum.Parse in BenutzerInit, so a renamed or
        /// missing member throws there.
        /// </summary>
        public enum BerechtigungArt
        {
            Anbau_Anbau,
            Anbau_Pflege,
            Anbau_Ernte,
            Anbau_Trocknung,
            /// <summary>
            /// Eintrag THC/CBD
            /// </summary>
            THC,
            /// <summary>
            /// Hasch-Herstellung eigentlich zu Anbau zählend aber mit eigenständigem Menü
            /// </summary>
            Verarbeitung,
            Vernichtung,
            /// <summary>
            /// Historie Übersicht
            /// </summary>
            Historie,
            /// <summary>
            /// Übersicht Pflanzen
            /// </summary>
            Übersicht,
            Warenausgang,
            /// <summary>
            /// Annahme Samen, Steckling
            /// </summary>
            Wareneingang,
            Transport,
            Bestand,
            Verw_Artikel,
            Verw_Material,
            Verw_Raum,
            Verw_Züchter,
            Verw_Club,
            Verw_Personen,
            Verw_Berechtigung,
            Einstellungen,
            Berichte,
            Statistik,
        }

        public enum BerechtigungsArt
        {
            Berechtigung,
            Lesen,
            Schreiben,
        }

        public static class Parameter
        {
            public const string PersonID = "";
        }

        /// <summary>
        /// Every member needs a file in SoundFiles and a volume in SoundVolume.
        /// </summary>
        public enum Sounds
        {
            ScannerBeep,
            BeepGood,
            BeepBad,
        }
    }
}
