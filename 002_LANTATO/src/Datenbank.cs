/*
 * Builds and sends the SQL for breeders, strains, materials, rooms, plants, flower, trim, hash,
 * the diary, stock movements, statistics, yearly reports, persons, groups and settings, all
 * through one DatabaseConnector. The constructor stores the read statements in fields and, for
 * each one, records the positions of its result columns in Index properties, so callers read the
 * returned rows of strings by those positions. Several templates carry placeholders such as
 * #REPLACE1# that the Holen and Hole methods swap for date ranges, codes or IDs before running
 * them. Write methods build INSERT and UPDATE text by concatenation. PersonID and MonateMHD must
 * be set before codes, diary rows or best-before dates are created.
 */
using WebServices;
using LiveChartsCore.Defaults;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using ZXing;

namespace LANTATO
{
    public class Datenbank
    {
        /// <summary>
        /// Created once in the constructor. Every method here sends its SQL through this connector
        /// and formats numbers and dates with its DoubleToDBDecimal and DateTimeToDB* helpers.
        /// </summary>
        public DatabaseConnector DBC { get; private set; }
        /// <summary>
        /// ID of the acting person. It is concatenated unquoted into generated codes
        /// (ErzeugeCodes), diary rows, outbound and inbound records and the self-edit ÄndernPerson
        /// overloads, so it must hold a numeric ID before those calls; empty, it leaves a gap in
        /// the VALUES or WHERE text.
        /// </summary>
        public string PersonID { get; set; }
		/// <summary>
		/// Months added to today for the mhd column when HinzuBlüte and HinzuHasch create rows. At
		/// 0 the best-before date equals the production date.
		/// </summary>
		public int MonateMHD { get; set; }

		/// <summary>
		/// Placeholder tokens embedded in the templates below and swapped with string.Replace
		/// before a query runs. REPLACE1 usually carries a date range, an extra WHERE fragment or a
		/// year; REPLACE2 a cutoff date or a column name; REPLACE3 a literal type letter.
		/// </summary>
		private const string REPLACE1 = "#REPLACE1#";
        private const string REPLACE2 = "#REPLACE2#";
        private const string REPLACE3 = "#REPLACE3#";
        /// <summary>
        /// Used only by SqlHistorieCannabis. COUNT becomes the anz expression and GROUP an optional
        /// GROUP BY clause, so one template serves both the single-plant history and the per-entry
        /// histories.
        /// </summary>
        private const string GROUP = "#GROUP#";
        private const string COUNT = "#COUNT#";

        /// <summary>
        /// Material type IDs as stored in material.materialart_id. The value of MaterialArtElektro
        /// matches the literal 2 that SqlMaterial and SqlBestandMaterial test when summing
        /// installed device counts.
        /// </summary>
        public const string MaterialArtVerbauch = "1";
        public const string MaterialArtElektro = "2";

        /// <summary>
        /// First character of each code that ErzeugeCodes builds. Vernichtung, Verkauf and
        /// HinzuHasch take Substring(0, 1) of a code and compare it with these letters to choose
        /// the linked table and foreign-key column.
        /// </summary>
        public const string ArtikelArtCannabis = "C";
        public const string ArtikelArtBlüte = "B";

        public const string ArtikelArtHasch = "H";

        public const string ArtikelArtTrim = "T";

        /// <summary>
        /// Values written to cannabis.vernichtet. Vernichtung sets 1 for plants handed in with
        /// Menge1 of zero, and 2 for plants booked out with a quantity while the diary flag is on.
        /// </summary>
        public const string CannabisVernichtungVorgemerkt = "1";
        public const string CannabisVernichtet = "2";

        /// <summary>
        /// Letters stored in cannabis.art and in the art column of inbound and outbound rows. '-'
        /// marks a cutting rather than a seed, and many queries test art LIKE '-' or NOT LIKE '-'
        /// to separate the two.
        /// </summary>
        public const string SamenArtFeminin = "F";
        public const string SamenArtRegulär = "R";
        public const string SamenArtAuto = "A";
        public const string SamenArtSteckling = "-";
		/// <summary>
		/// Parallel to SamenArtSpalte: index i pairs a seed-type letter with the artikel stock
		/// column for that type. Vernichtung maps Menge1..Menge4 onto indexes 0..3, so both lists
		/// must keep the order feminin, regulär, auto, steckling.
		/// </summary>
		private readonly List<string> SamenArtReihenfolge = new List<string>() { SamenArtFeminin, SamenArtRegulär, SamenArtAuto, SamenArtSteckling };
        private readonly List<string> SamenArtSpalte = new List<string>() { "bestand_samen_feminin", "bestand_samen_regular", "bestand_samen_auto", "bestand_steckling" };

        /// <summary>
        /// Values of person.art_id. HinzuPersonErster and SqlAdmins write or test the literal 1,
        /// which is the value of PersonArtMitglied.
        /// </summary>
        public const string PersonArtMitglied = "1";
        public const string PersonArtAngestellter = "2";
        public const string PersonArtNichtMitglied = "3";

        /// <summary>
        /// Has the same value as the gruppe_id literal that SqlAdmins filters on.
        /// </summary>
        public const string GruppeAdmin = "1";


        /// <summary>
        /// Room type IDs stored in raum.raumart_id. KontrolleRaumArt reports whether some other
        /// room already uses one of them.
        /// </summary>
        public const string RaumArtVeggie = "1";
        public const string RaumArtBlüte = "2";
        public const string RaumArtVerarbeitung = "3";

        public const string KEIN_RAUM = "-";

        /// <summary>
        /// Codes for the druck_beipack setting. ÄndernEinstellungen stores the chosen one as quoted
        /// text.
        /// </summary>
        public const string DruckBeipackNie = "0";
        public const string DruckBeipackImmer = "1";
        public const string DruckBeipackJa = "2";
        public const string DruckBeipackNein = "3";


        /// <summary>
        /// Unlike the other Index properties, these two come from the integer values of
        /// AppShell.BerechtigungsArt and not from a column lookup in the constructor.
        /// </summary>
        public int IndexGruppenBerechtigungR { get; private set; } = (int)AppShell.BerechtigungsArt.Lesen;
        public int IndexGruppenBerechtigungW { get; private set; } = (int)AppShell.BerechtigungsArt.Schreiben;

        /// <summary>
        /// Each Index property holds the position of one column in the rows returned for the
        /// matching Sql field. The constructor fills them with List.IndexOf, so a renamed or
        /// missing alias leaves -1, and indexing a row with -1 throws ArgumentOutOfRangeException.
        /// </summary>
        public int IndexZüchterID { get; private set; }
        public int IndexZüchterAktiv { get; private set; }
        public int IndexZüchterName { get; private set; }
        public int IndexZüchterStrasse { get; private set; }
        public int IndexZüchterPlz { get; private set; }
        public int IndexZüchterOrt { get; private set; }
        public int IndexZüchterLand { get; private set; }
        public int IndexZüchterInfo { get; private set; }
        
        public int IndexArtikelID { get; private set; }
        public int IndexArtikelZID { get; private set; }
        public int IndexArtikelAktiv { get; private set; }
        public int IndexArtikelSorte { get; private set; }
        public int IndexArtikelFarbe { get; private set; }
        public int IndexArtikelZüchter { get; private set; }
        public int IndexArtikelBestandSamenA { get; private set; }
        public int IndexArtikelBestandSamenR { get; private set; }
        public int IndexArtikelBestandSamenF { get; private set; }
        public int IndexArtikelBestandSteckling { get; private set; }

        public int IndexMaterialArtID { get; private set; }
        public int IndexMaterialID { get; private set; }
        public int IndexMaterialAktiv { get; private set; }
        public int IndexMaterialName { get; private set; }
        public int IndexMaterialNummer { get; private set; }
        public int IndexMaterialStrom { get; private set; }
        public int IndexMaterialArbeitEinheitID { get; private set; }
        public int IndexMaterialKosten { get; private set; }
        public int IndexMaterialKostenEinheitID { get; private set; }
        public int IndexMaterialBestand { get; private set; }
        public int IndexMaterialBestandEinheitID { get; private set; }
        public int IndexMaterialBestandVerwaltung { get; private set; }
        public int IndexMaterialBestandVerwendet { get; private set; }

        public int IndexRaumArtID { get; private set; }
        public int IndexRaumArtName { get; private set; }

        public int IndexRaumID { get; private set; }
        public int IndexRaumAID { get; private set; }
        public int IndexRaumName { get; private set; }
        public int IndexRaumBeschreibung { get; private set; }
        public int IndexRaumMaximum { get; private set; }
        public int IndexRaumBeleuchtungDauer { get; private set; }
        public int IndexRaumBeleuchtungStrom { get; private set; }
        public int IndexRaumZuLuftDauer { get; private set; }
        public int IndexRaumZuLuftStrom { get; private set; }
        public int IndexRaumAbLuftDauer { get; private set; }
        public int IndexRaumAbLuftStrom { get; private set; }
        public int IndexRaumUmLuftDauer { get; private set; }
        public int IndexRaumUmLuftStrom { get; private set; }
        public int IndexRaumWeiteres { get; private set; }

        public int IndexRaumMaterialRID { get; private set; }
        public int IndexRaumMaterialMID { get; private set; }
        public int IndexRaumMaterialAnzahl { get; private set; }
        public int IndexRaumMaterialDauer { get; private set; }

        public int IndexRaumAuslastungID { get; private set; }
        public int IndexRaumAuslastungPflanzen { get; private set; }
        public int IndexRaumAuslastungMaximum { get; private set; }

        /// <summary>
        /// Positions in SqlCannabis rows. IndexCannabisVerfügbar points at the computed v column,
        /// which is 1 while no flower row is linked to the plant.
        /// </summary>
        public int IndexCannabisCode { get; private set; }
        public int IndexCannabisVerfügbar { get; private set; }
        public int IndexCannabisArt { get; private set; }
        public int IndexCannabisArtikelID { get; private set; }
        public int IndexCannabisArtikelName { get; private set; }
        public int IndexCannabisZüchterName { get; private set; }
        public int IndexCannabisAnbau { get; private set; }
        public int IndexCannabisErnte { get; private set; }
        public int IndexCannabisRaumID { get; private set; }
        public int IndexCannabisRaumName { get; private set; }

        public int IndexBlueteCode { get; private set; }
        public int IndexBlueteDatum { get; private set; }
        public int IndexBlueteArtikelID { get; private set; }
        public int IndexBlueteArtikelName { get; private set; }
        public int IndexBlueteTHC { get; private set; }
        public int IndexBlueteCBD { get; private set; }
        public int IndexBlueteMhd { get; private set; }
        public int IndexBlueteErntegewicht { get; private set; }
        public int IndexBlueteRestgewicht { get; private set; }

        public int IndexTrimCode { get; private set; }
        public int IndexTrimDatum { get; private set; }
        public int IndexTrimArtikelID { get; private set; }
        public int IndexTrimArtikelName { get; private set; }
        public int IndexTrimErntegewicht { get; private set; }
        public int IndexTrimRestgewicht { get; private set; }

        public int IndexHaschCode { get; private set; }
        public int IndexHaschTitel { get; private set; }
        public int IndexHaschDatum { get; private set; }
        public int IndexHaschTHC { get; private set; }
        public int IndexHaschCBD { get; private set; }
        public int IndexHaschMhd { get; private set; }
        public int IndexHaschProduktionsgewicht { get; private set; }
        public int IndexHaschRestgewicht { get; private set; }

        /// <summary>
        /// Positions in SqlÜbersichtPflanzen rows. IndexÜbersichtPflanzenLetzte points at a
        /// pipe-separated text of the newest visible diary entry, not at the letzte timestamp
        /// column.
        /// </summary>
        public int IndexÜbersichtPflanzenCode { get; private set; }
        public int IndexÜbersichtPflanzenArtikelID { get; private set; }
        public int IndexÜbersichtPflanzenArtikelSorte { get; private set; }
        public int IndexÜbersichtPflanzenArtikelZüchter { get; private set; }
        public int IndexÜbersichtPflanzenAnbau { get; private set; }
        public int IndexÜbersichtPflanzenErnte { get; private set; }
        public int IndexÜbersichtPflanzenVernichtet { get; private set; }
        public int IndexÜbersichtPflanzenRaum { get; private set; }
        public int IndexÜbersichtPflanzenSteckling { get; private set; }
        public int IndexÜbersichtPflanzenBlüte { get; private set; }
        public int IndexÜbersichtPflanzenTrim { get; private set; }
        public int IndexÜbersichtPflanzenLetzte { get; private set; }

        public int IndexHistorieDatum { get; private set; }
        public int IndexHistorieAktion { get; private set; }
        public int IndexHistoriePerson { get; private set; }
        public int IndexHistorieRaum { get; private set; }
        public int IndexHistorieMaterial { get; private set; }
        public int IndexHistorieFreitext { get; private set; }
        public int IndexHistorieAnzahl { get; private set; }

        public int IndexBestandArtikelSorte { get; private set; }
        public int IndexBestandArtikelZüchter { get; private set; }
        public int IndexBestandArtikelSamenF { get; private set; }
        public int IndexBestandArtikelSamenR { get; private set; }
        public int IndexBestandArtikelSamenA { get; private set; }
        public int IndexBestandArtikelSteckling { get; private set; }
        public int IndexBestandArtikelCannabis { get; private set; }
        public int IndexBestandArtikelCannabisSteckling { get; private set; }
        public int IndexBestandArtikelBlüte { get; private set; }
        public int IndexBestandArtikelTrim { get; private set; }

        public int IndexBestandBlüteCode { get; private set; }
        public int IndexBestandBlüteSorte { get; private set; }
        public int IndexBestandBlüteZüchter { get; private set; }
        public int IndexBestandBlüteVorgänger { get; private set; }
        public int IndexBestandBlüteDatum { get; private set; }
        public int IndexBestandBlüteMHD { get; private set; }
        public int IndexBestandBlüteTHC { get; private set; }
        public int IndexBestandBlüteCBD { get; private set; }
        public int IndexBestandBlüteGewicht { get; private set; }

        public int IndexBestandTrimCode { get; private set; }
        public int IndexBestandTrimSorte { get; private set; }
        public int IndexBestandTrimZüchter { get; private set; }
        public int IndexBestandTrimVorgänger { get; private set; }
        public int IndexBestandTrimDatum { get; private set; }
        public int IndexBestandTrimGewicht { get; private set; }

        public int IndexBestandHaschCode { get; private set; }
        public int IndexBestandHaschTitel { get; private set; }
        public int IndexBestandHaschDatum { get; private set; }
        public int IndexBestandHaschMHD { get; private set; }
        public int IndexBestandHaschGewicht { get; private set; }
        public int IndexBestandHaschTHC { get; private set; }
        public int IndexBestandHaschCBD { get; private set; }

        public int IndexBestandMaterialArtID { get; private set; }
        public int IndexBestandMaterialArt { get; private set; }
        public int IndexBestandMaterialName { get; private set; }
        public int IndexBestandMaterialNummer { get; private set; }
        public int IndexBestandMaterialStrom { get; private set; }
        public int IndexBestandMaterialBestand { get; private set; }
        public int IndexBestandMaterialVerwendet { get; private set; }
        public int IndexBestandMaterialEinheit { get; private set; }

        public int IndexStatistikRaumName { get; private set; }
        public int IndexStatistikRaumMaximum { get; private set; }
        public int IndexStatistikRaumWeitere { get; private set; }
        public int IndexStatistikRaumFix { get; private set; }
        public int IndexStatistikRaumPflanzen { get; private set; }

        public int IndexStatistikPflanzeArtikelID { get; private set; }
        public int IndexStatistikPflanzeCode { get; private set; }
        public int IndexStatistikPflanzeSorte { get; private set; }
        public int IndexStatistikPflanzeZüchter { get; private set; }
        public int IndexStatistikPflanzeAnbau { get; private set; }
        public int IndexStatistikPflanzeErnte { get; private set; }
        public int IndexStatistikPflanzeAbgeschlossen { get; private set; }
        public int IndexStatistikPflanzeVernichtet { get; private set; }
        public int IndexStatistikPflanzeKostenMat { get; private set; }
        public int IndexStatistikPflanzeKostenRaum { get; private set; }
        public int IndexStatistikPflanzeKostenUpdate { get; private set; }


        public int IndexStatistikBlüteArtikelID { get; private set; }
        public int IndexStatistikBlüteCode { get; private set; }
        public int IndexStatistikBlüteSorte { get; private set; }
        public int IndexStatistikBlüteZüchter { get; private set; }
        public int IndexStatistikBlüteKosten { get; private set; }
        public int IndexStatistikBlüteGewicht { get; private set; }
        public int IndexStatistikBlütePflanzen { get; private set; }

        public int IndexStatistikHaschCode { get; private set; }
        public int IndexStatistikHaschTitel { get; private set; }
        public int IndexStatistikHaschDatum { get; private set; }
        public int IndexStatistikHaschKostenB { get; private set; }
        public int IndexStatistikHaschKostenT { get; private set; }
        public int IndexStatistikHaschGewicht { get; private set; }
        public int IndexStatistikHaschBlüte { get; private set; }
        public int IndexStatistikHaschTrim { get; private set; }

        public int IndexStatistikTätigkeitID { get; private set; }
        public int IndexStatistikTätigkeitName { get; private set; }
        /// <summary>
        /// Only January's position is stored. The other eleven month aliases follow it directly in
        /// the SELECT, so month m (1 to 12) sits at IndexStatistikTätigkeitJan + m − 1.
        /// </summary>
        public int IndexStatistikTätigkeitJan { get; private set; }

        /// <summary>
        /// ID and name resolve to the same aktion column, so both properties hold one position.
        /// </summary>
        public int IndexStatistikAktionID { get; private set; }
        public int IndexStatistikAktionName { get; private set; }
        /// <summary>
        /// As for the activity statistic, month m sits at IndexStatistikAktionJan + m − 1.
        /// </summary>
        public int IndexStatistikAktionJan { get; private set; }

        public int IndexStatistikVerkaufListeDatum { get; private set; }
        public int IndexStatistikVerkaufListeKäuferID { get; private set; }
        public int IndexStatistikVerkaufListeKäuferName { get; private set; }
        public int IndexStatistikVerkaufListeVerkäuferID { get; private set; }
        public int IndexStatistikVerkaufListeVerkäuferName { get; private set; }
        public int IndexStatistikVerkaufListeH { get; private set; }
        public int IndexStatistikVerkaufListeB { get; private set; }
        public int IndexStatistikVerkaufListeS { get; private set; }

        public int IndexStatistikVerkaufZeitraumDatum { get; private set; }
        public int IndexStatistikVerkaufZeitraumGewicht { get; private set; }
        public int IndexStatistikVerkaufZeitraumTyp { get; private set; }

        public int IndexBerichtDetailsVermEingangName { get; private set; }
        public int IndexBerichtDetailsVermEingangAnschrift { get; private set; }

        public int IndexBerichtDetailsVermBestandSorte { get; private set; }
        public int IndexBerichtDetailsVermBestandSteck { get; private set; }
        public int IndexBerichtDetailsVermBestandSamen { get; private set; }

        public int IndexBerichtDetailsVermVernichtetSteck { get; private set; }
        public int IndexBerichtDetailsVermVernichtetSamen { get; private set; }

        public int IndexBerichtDetailsCannaAusgangVorname { get; private set; }
        public int IndexBerichtDetailsCannaAusgangNachname { get; private set; }
        public int IndexBerichtDetailsCannaAusgangGeburt { get; private set; }
        public int IndexBerichtDetailsCannaAusgangJahr { get; private set; }
        public int IndexBerichtDetailsCannaAusgangDatum { get; private set; }
        public int IndexBerichtDetailsCannaAusgangMenge { get; private set; }
        public int IndexBerichtDetailsCannaAusgangTHC { get; private set; }

        public int IndexBerichtDetailsVermAusgangVorname { get; private set; }
        public int IndexBerichtDetailsVermAusgangNachname { get; private set; }
        public int IndexBerichtDetailsVermAusgangGeburt { get; private set; }
        public int IndexBerichtDetailsVermAusgangJahr { get; private set; }
        public int IndexBerichtDetailsVermAusgangDatum { get; private set; }
        public int IndexBerichtDetailsVermAusgangMenge { get; private set; }
        public int IndexBerichtDetailsVermAusgangArt { get; private set; }

        /// <summary>
        /// Looked up in SqlBerichtZusammenfassungBlüte but also valid for the hash summary, whose
        /// SELECT lists its columns in the same order, with code AS artikel_id and titel in the
        /// sorte slot.
        /// </summary>
        public int IndexBerichtZusammenfassungAID { get; private set; }
        public int IndexBerichtZusammenfassungName { get; private set; }
        public int IndexBerichtZusammenfassungZusammensetzung { get; private set; }
        public int IndexBerichtZusammenfassungProduziert { get; private set; }
        public int IndexBerichtZusammenfassungAbgegeben { get; private set; }
        public int IndexBerichtZusammenfassungVernichtet { get; private set; }
        public int IndexBerichtZusammenfassungBestand { get; private set; }
        public int IndexBerichtZusammenfassungTHC { get; private set; }
        public int IndexBerichtZusammenfassungCBD { get; private set; }

        public int IndexArtID { get; private set; }
        public int IndexArtText { get; private set; }
        

        public int IndexPersonID { get; private set; }
        public int IndexPersonArtID { get; private set; }
        public int IndexPersonAktiv { get; private set; }
        public int IndexPersonVorname { get; private set; }
        public int IndexPersonNachname { get; private set; }
        public int IndexPersonStrasse { get; private set; }
        public int IndexPersonPlz { get; private set; }
        public int IndexPersonOrt { get; private set; }
        public int IndexPersonGeburtsdatum { get; private set; }
        public int IndexPersonAnmeldung { get; private set; }
        public int IndexPersonPasswort { get; private set; }
        public int IndexPersonEmail { get; private set; }
        public int IndexPersonTelefon { get; private set; }
        public int IndexPersonSelbstauskunft { get; private set; }
        public int IndexPersonDateityp { get; private set; }
        public int IndexPersonThema { get; private set; }

        public int IndexClubName { get; private set; }
        public int IndexClubStrasse { get; private set; }
        public int IndexClubPlz { get; private set; }
        public int IndexClubOrt { get; private set; }
        public int IndexClubEmail { get; private set; }
        public int IndexClubTelefon { get; private set; }
        public int IndexClubAnsprechpartner { get; private set; }
        public int IndexClubGruendung { get; private set; }
        public int IndexClubLogo { get; private set; }

        public int IndexGruppeID { get; private set; }
        public int IndexGruppeText { get; private set; }

        public int IndexGruppePersonID { get; private set; }
        public int IndexGruppePersonText { get; private set; }

        public int IndexGruppenBerechtigungArt { get; private set; }

        /// <summary>
        /// Positions in the single settings row from SqlEinstellungen. Note that
        /// IndexEinstellungenFilterMonat maps to the filter_uebersicht column.
        /// </summary>
        public int IndexEinstellungenMax_cannabis_tag { get; private set; }
        public int IndexEinstellungenMax_cannabis_monat_18 { get; private set; }
        public int IndexEinstellungenMax_cannabis_monat_21 { get; private set; }
        public int IndexEinstellungenMax_thc_18 { get; private set; }
        public int IndexEinstellungenMax_steckling_monat { get; private set; }
        public int IndexEinstellungenMax_samen_monat { get; private set; }
        public int IndexEinstellungenMax_sam_setz_monat { get; private set; }
        public int IndexEinstellungenDruckBeipack { get; private set; }
        public int IndexEinstellungenInfoBeipack { get; private set; }
        public int IndexEinstellungenStrompreis { get; private set; }
        public int IndexEinstellungenMHD { get; private set; }
        public int IndexEinstellungenFilterMonat { get; private set; }
        public int IndexEinstellungenDruckCannabis { get; private set; }
        public int IndexEinstellungenDruckBlüte { get; private set; }
        public int IndexEinstellungenDruckTrim { get; private set; }
        public int IndexEinstellungenDruckHasch { get; private set; }

        /// <summary>
        /// Query templates built once in the constructor. Several only become complete after the
        /// Replace in their Holen method, and SqlBerichtDetailsVermEingang ends open so that
        /// HolenBericht can append the date range.
        /// </summary>
        private string SqlBestandArtikel = "";
        private string SqlBestandBlüte = "";
        private string SqlBestandTrim = "";
        private string SqlBestandHasch = "";
        private string SqlBestandMaterial = "";
        private string SqlStatistikRaum = "";
        private string SqlStatistikRaumHelfer = "";
        private string SqlStatistikPflanze = "";
        private string SqlStatistikBlüte = "";
        private string SqlStatistikHasch = "";
        private string SqlStatistikTätigkeit = "";
        private string SqlStatistikAktion = "";
        private string SqlStatistikVerkaufListe = "";
        private string SqlStatistikVerkaufZeitraum = "";
        private string SqlBerichtDetailsVermEingang = "";
        private string SqlBerichtDetailsVermBestand = "";
        private string SqlBerichtDetailsVermVernichtet = "";
        private string SqlBerichtDetailsCannaAusgang = "";
        private string SqlBerichtDetailsVermAusgang = "";
        private string SqlBerichtDetailsTransport = "";
        private string SqlBerichtZusammenfassungBlüte = "";
        private string SqlBerichtZusammenfassungHasch = "";

        /// <summary>
        /// Assigned in the constructor before their column positions are read; the Holen methods
        /// append conditions to the ones whose text ends in an open WHERE or AND chain.
        /// </summary>
        private string SqlZüchter;
        private string SqlArtikel;
        private string SqlMaterial;
        private string SqlRaumArt;
        private string SqlRaum;
        private string SqlRaumMaterial;
        private string SqlRaumAuslastung;
        private string SqlCannabis;
        private string SqlBluete;
        private string SqlTrim;
        private string SqlHasch;
        private string SqlÜbersichtPflanzen;
        private string SqlHistorieCannabis;
        private string SqlArt;
        private string SqlPerson;
        private string SqlClub;
        private string SqlGruppe;
        private string SqlGruppePerson;
        private string SqlAdmins;
        private string SqlEinstellungen;

        /// <summary>
        /// Creates the connector, then for each read statement stores the SQL text and looks up its
        /// aliases in the list that SqlToList returns for it. Templates are passed with their
        /// placeholders still in place. Helper fragments such as SqlKosten, SqlJahr and
        /// SqlMengeBlüte are reassigned between templates, so each one is concatenated into the
        /// template that follows it before it changes.
        /// </summary>
        public Datenbank()
        {
            DBC = new DatabaseConnector();
            List<string> Spalten;

            SqlZüchter = "SELECT id, aktiv, name, strasse, plz, ort, land, info FROM zuechter ORDER BY name";
            Spalten = DBC.SqlToList(SqlZüchter);
            IndexZüchterID = Spalten.IndexOf("id");
            IndexZüchterAktiv = Spalten.IndexOf("aktiv");
            IndexZüchterName = Spalten.IndexOf("name");
            IndexZüchterStrasse = Spalten.IndexOf("strasse");
            IndexZüchterPlz = Spalten.IndexOf("plz");
            IndexZüchterOrt = Spalten.IndexOf("ort");
            IndexZüchterLand = Spalten.IndexOf("land");
            IndexZüchterInfo = Spalten.IndexOf("info");

            //[0] artID, [1] zuechterID, [2] aktiv, [3] sorte, [4] farbe, [5] zuechterName, [6] Fem, [7] Regulär,[8] Auto, [9] Steck
            SqlArtikel = "SELECT artikel.id AS aID, zuechter_id, artikel.aktiv AS akt, sorte, farbe, zuechter.name AS z, bestand_samen_feminin, bestand_samen_regular, bestand_samen_auto, bestand_steckling FROM artikel, zuechter WHERE zuechter.id = zuechter_id ORDER BY sorte, name ";
            Spalten = DBC.SqlToList(SqlArtikel);
            IndexArtikelID = Spalten.IndexOf("aID");
            IndexArtikelZID = Spalten.IndexOf("zuechter_id");
            IndexArtikelAktiv = Spalten.IndexOf("akt");
            IndexArtikelSorte = Spalten.IndexOf("sorte");
            IndexArtikelFarbe = Spalten.IndexOf("farbe");
            IndexArtikelZüchter = Spalten.IndexOf("z");
            IndexArtikelBestandSamenA = Spalten.IndexOf("bestand_samen_auto");
            IndexArtikelBestandSamenR = Spalten.IndexOf("bestand_samen_regular");
            IndexArtikelBestandSamenF = Spalten.IndexOf("bestand_samen_feminin");
            IndexArtikelBestandSteckling = Spalten.IndexOf("bestand_steckling");

            // verwendet sums raum_has_material.anzahl only for material type 2, the value of
            // MaterialArtElektro, and is 0 for other types. The SUM is NULL when the device is
            // assigned to no room. Rows sort by type, then name.
            SqlMaterial = "SELECT id, materialart_id, aktiv, name, nummer, arbeits_einheit_id, bestandsverwaltung, bestand, bestand_einheit_id, CASE WHEN materialart_id = 2 THEN (SELECT SUM(anzahl) FROM raum_has_material WHERE material_id = id) ELSE 0 END AS verwendet, kosten, kosten_einheit_id, strom FROM material ORDER BY materialart_id, name ";
            Spalten = DBC.SqlToList(SqlMaterial);
            IndexMaterialArtID = Spalten.IndexOf("materialart_id");
            IndexMaterialID = Spalten.IndexOf("id");
            IndexMaterialAktiv = Spalten.IndexOf("aktiv");
            IndexMaterialName = Spalten.IndexOf("name");
            IndexMaterialNummer = Spalten.IndexOf("nummer");
            IndexMaterialStrom = Spalten.IndexOf("strom");
            IndexMaterialArbeitEinheitID = Spalten.IndexOf("arbeits_einheit_id");
            IndexMaterialKosten = Spalten.IndexOf("kosten");
            IndexMaterialKostenEinheitID = Spalten.IndexOf("kosten_einheit_id");
            IndexMaterialBestand = Spalten.IndexOf("bestand");
            IndexMaterialBestandEinheitID = Spalten.IndexOf("bestand_einheit_id");
            IndexMaterialBestandVerwaltung = Spalten.IndexOf("bestandsverwaltung");
            IndexMaterialBestandVerwendet = Spalten.IndexOf("verwendet");

            SqlRaumArt = "SELECT id, art FROM raumart";
            Spalten = DBC.SqlToList(SqlRaumArt);
            IndexRaumArtID = Spalten.IndexOf("id");
            IndexRaumArtName = Spalten.IndexOf("art");

            SqlRaum = "SELECT id, raumart_id AS aid, name, beschreibung, maximum, beleuchtungsdauer, beleuchtungsstrom, zuluftdauer, zuluftstrom, abluftdauer, abluftstrom, umluftdauer, umluftstrom, weiteres FROM raum ";
            Spalten = DBC.SqlToList(SqlRaum);
            IndexRaumID = Spalten.IndexOf("id");
            IndexRaumAID = Spalten.IndexOf("aid");
            IndexRaumName = Spalten.IndexOf("name");
            IndexRaumBeschreibung = Spalten.IndexOf("beschreibung");
            IndexRaumMaximum = Spalten.IndexOf("maximum");
            IndexRaumBeleuchtungDauer = Spalten.IndexOf("beleuchtungsdauer");
            IndexRaumBeleuchtungStrom = Spalten.IndexOf("beleuchtungsstrom");
            IndexRaumZuLuftDauer = Spalten.IndexOf("zuluftdauer");
            IndexRaumZuLuftStrom = Spalten.IndexOf("zuluftstrom");
            IndexRaumAbLuftDauer = Spalten.IndexOf("abluftdauer");
            IndexRaumAbLuftStrom = Spalten.IndexOf("abluftstrom");
            IndexRaumUmLuftDauer = Spalten.IndexOf("umluftdauer");
            IndexRaumUmLuftStrom = Spalten.IndexOf("umluftstrom");
            IndexRaumWeiteres = Spalten.IndexOf("weiteres");

            SqlRaumMaterial = "SELECT raum_id, material_id, anzahl, dauer FROM raum_has_material";
            Spalten = DBC.SqlToList(SqlRaumMaterial);
            IndexRaumMaterialRID = Spalten.IndexOf("raum_id");
            IndexRaumMaterialMID = Spalten.IndexOf("material_id");
            IndexRaumMaterialAnzahl = Spalten.IndexOf("anzahl");
            IndexRaumMaterialDauer = Spalten.IndexOf("dauer");

            // pfl counts the plants linked to each room through cannabis_has_raum, so
            // HolenRaumAuslastung rows pair the current load with the room maximum.
            SqlRaumAuslastung = "SELECT id, maximum, (SELECT COUNT(cannabis_code) FROM cannabis_has_raum WHERE raum_id = raum.id) AS pfl FROM raum ";
            Spalten = DBC.SqlToList(SqlRaumAuslastung);
            IndexRaumAuslastungID = Spalten.IndexOf("id");
            IndexRaumAuslastungPflanzen = Spalten.IndexOf("pfl");
            IndexRaumAuslastungMaximum = Spalten.IndexOf("maximum");

            // v is 1 while the plant has no cannabis_has_bluete row and 0 once it has been dried
            // into flower. raumID and raumName fall back to '' when the plant has no room link.
            // The statement ends inside its WHERE so HolenCannabis(code) can append an AND
            // condition.
            SqlCannabis = "SELECT code, artikel_id, sorte, zuechter.name AS z, art, pflanzdatum, erntedatum, CASE WHEN (SELECT COUNT(bluete_code) FROM cannabis_has_bluete WHERE cannabis_code LIKE code) = 0 THEN 1 ELSE 0 END AS v, CASE WHEN (SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code LIKE code) IS NULL THEN '' ELSE (SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code LIKE code) END AS raumID, CASE WHEN (SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code LIKE code) IS NULL THEN '' ELSE (SELECT name FROM cannabis_has_raum, raum WHERE cannabis_code LIKE code AND raum.id = raum_id) END AS raumName FROM cannabis, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id ";
            Spalten = DBC.SqlToList(SqlCannabis);
            IndexCannabisCode = Spalten.IndexOf("code");
            IndexCannabisVerfügbar = Spalten.IndexOf("v");
            IndexCannabisArt = Spalten.IndexOf("art");
            IndexCannabisArtikelID = Spalten.IndexOf("artikel_id");
            IndexCannabisArtikelName = Spalten.IndexOf("sorte");
            IndexCannabisZüchterName = Spalten.IndexOf("z");
            IndexCannabisAnbau = Spalten.IndexOf("pflanzdatum");
            IndexCannabisErnte = Spalten.IndexOf("erntedatum");
            IndexCannabisRaumID = Spalten.IndexOf("raumID");
            IndexCannabisRaumName = Spalten.IndexOf("raumName");

            // Ends inside its WHERE clause so HolenBlüten(code) can append AND code LIKE ...; the
            // same holds for SqlTrim below.
            SqlBluete = "SELECT code, artikel_id, sorte, datum, thc, cbd, mhd, erntegewicht, restgewicht FROM bluete, artikel WHERE artikel.id = artikel_id ";
            Spalten = DBC.SqlToList(SqlBluete);
            IndexBlueteCode = Spalten.IndexOf("code");
            IndexBlueteArtikelID = Spalten.IndexOf("artikel_id");
            IndexBlueteArtikelName = Spalten.IndexOf("sorte");
            IndexBlueteDatum = Spalten.IndexOf("datum");
            IndexBlueteTHC = Spalten.IndexOf("thc");
            IndexBlueteCBD = Spalten.IndexOf("cbd");
            IndexBlueteMhd = Spalten.IndexOf("mhd");
            IndexBlueteErntegewicht = Spalten.IndexOf("erntegewicht");
            IndexBlueteRestgewicht = Spalten.IndexOf("restgewicht");

            SqlTrim = "SELECT code, artikel_id, sorte, datum, erntegewicht, restgewicht FROM trim, artikel WHERE artikel.id = artikel_id ";
            Spalten = DBC.SqlToList(SqlTrim);
            IndexTrimCode = Spalten.IndexOf("code");
            IndexTrimArtikelID = Spalten.IndexOf("artikel_id");
            IndexTrimArtikelName = Spalten.IndexOf("sorte");
            IndexTrimDatum = Spalten.IndexOf("datum");
            IndexTrimErntegewicht = Spalten.IndexOf("erntegewicht");
            IndexTrimRestgewicht = Spalten.IndexOf("restgewicht");

            // Has no WHERE, so HolenHasch appends a complete WHERE clause instead of an AND
            // condition.
            SqlHasch = "SELECT code, titel, produktionsdatum, thc, cbd, mhd, produktionsgewicht, restgewicht FROM hasch ";
            Spalten = DBC.SqlToList(SqlHasch);
            IndexHaschCode = Spalten.IndexOf("code");
            IndexHaschTitel = Spalten.IndexOf("titel");
            IndexHaschDatum = Spalten.IndexOf("produktionsdatum");
            IndexHaschTHC = Spalten.IndexOf("thc");
            IndexHaschCBD = Spalten.IndexOf("cbd");
            IndexHaschMhd = Spalten.IndexOf("mhd");
            IndexHaschProduktionsgewicht = Spalten.IndexOf("produktionsgewicht");
            IndexHaschRestgewicht = Spalten.IndexOf("restgewicht");

            // Joins each visible diary entry (anzeigen = 1) with its plant links, person and room.
            // mat collects the materials booked under the same datum and person as 'anzahl einheit
            // name' items, joined with commas by group_concat. COUNT, REPLACE1 and GROUP are
            // filled by the three HoleHistorie methods, and newest entries come first.
            SqlHistorieCannabis = "SELECT " + COUNT + " AS anz, aktion, datum, CONCAT(person.vorname, ' ', person.nachname) AS person, raum.name AS raum, (SELECT group_concat(CONCAT(anzahl, ' ', einheit, ' ', name)) FROM tagebuch_has_material, material, einheit WHERE material.id = material_id AND einheit.id = einheit_id AND tagebuch_datum = datum AND tagebuch_person_id = person_id ) AS mat, freitext FROM tagebuch, tagebuch_has_cannabis, raum, person WHERE datum = tagebuch_datum AND tagebuch.anzeigen = 1 AND person_id = tagebuch_person_id AND raum.id = raum_id AND person.id = person_id " + REPLACE1 + " " + GROUP + " ORDER BY datum DESC ";
            Spalten = DBC.SqlToList(SqlHistorieCannabis);
            IndexHistorieAktion = Spalten.IndexOf("aktion");
            IndexHistorieDatum = Spalten.IndexOf("datum");
            IndexHistorieMaterial = Spalten.IndexOf("mat");
            IndexHistoriePerson = Spalten.IndexOf("person");
            IndexHistorieRaum = Spalten.IndexOf("raum");
            IndexHistorieFreitext = Spalten.IndexOf("freitext");
            IndexHistorieAnzahl = Spalten.IndexOf("anz");

            // steck is 1 only for a cutting (art '-') that has no Umwandlung diary entry yet. raum
            // falls back to '-'. bluete and trims give the plant's share from the link tables, or
            // 0.0 before drying. letztes is 'aktion|datum|person|raum|' of the newest visible
            // entry. REPLACE1 takes the filter, and rows sort by the letzte column that
            // AktualisierungCannabis updates.
            SqlÜbersichtPflanzen = "SELECT artikel.id AS aID, sorte, zuechter.name AS z, code, pflanzdatum, erntedatum, vernichtet, CASE WHEN art LIKE '-' THEN (CASE WHEN (SELECT cannabis_code FROM tagebuch, tagebuch_has_cannabis WHERE cannabis_code LIKE code AND tagebuch.datum LIKE tagebuch_datum AND tagebuch.person_id = tagebuch_person_id AND aktion LIKE '" + AppShell.AktionArt.Umwandlung.ToString() + "' LIMIT 1) IS NULL THEN 1 ELSE 0 END) ELSE 0 END AS steck, CASE WHEN (SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code LIKE code) IS NULL THEN '-' ELSE (SELECT name FROM cannabis_has_raum, raum WHERE cannabis_code LIKE code AND raum.id = raum_id) END AS raum,CASE WHEN (SELECT bluete_code FROM cannabis_has_bluete WHERE cannabis_code LIKE code) IS NULL THEN 0.0 ELSE (SELECT erntegewicht FROM cannabis_has_bluete WHERE cannabis_code LIKE code) END AS bluete, CASE WHEN (SELECT trim_code FROM cannabis_has_trim WHERE cannabis_code LIKE code) IS NULL THEN 0.0 ELSE (SELECT erntegewicht FROM cannabis_has_trim WHERE cannabis_code LIKE code) END AS trims, (SELECT CONCAT(aktion,'|', datum,'|', person.vorname, ' ', person.nachname, '|',raum.name, '|') FROM tagebuch, tagebuch_has_cannabis, raum, person WHERE cannabis_code LIKE code AND tagebuch.anzeigen = 1 AND datum = tagebuch_datum AND person_id = tagebuch_person_id AND raum.id = raum_id AND person.id = person_id ORDER BY datum DESC LIMIT 1) AS letztes FROM cannabis, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id " + REPLACE1 + " ORDER BY letzte DESC ";
            Spalten = DBC.SqlToList(SqlÜbersichtPflanzen);
            IndexÜbersichtPflanzenCode = Spalten.IndexOf("code");
            IndexÜbersichtPflanzenArtikelID = Spalten.IndexOf("aID");
            IndexÜbersichtPflanzenArtikelSorte = Spalten.IndexOf("sorte");
            IndexÜbersichtPflanzenArtikelZüchter = Spalten.IndexOf("z");
            IndexÜbersichtPflanzenAnbau = Spalten.IndexOf("pflanzdatum");
            IndexÜbersichtPflanzenErnte = Spalten.IndexOf("erntedatum");
            IndexÜbersichtPflanzenVernichtet = Spalten.IndexOf("vernichtet");
            IndexÜbersichtPflanzenRaum = Spalten.IndexOf("raum");
            IndexÜbersichtPflanzenSteckling = Spalten.IndexOf("steck");
            IndexÜbersichtPflanzenBlüte = Spalten.IndexOf("bluete");
            IndexÜbersichtPflanzenTrim = Spalten.IndexOf("trims");
            IndexÜbersichtPflanzenLetzte = Spalten.IndexOf("letztes");

            // Cannabis counts the plants of a strain that are not destroyed and not yet linked to
            // a flower; steck counts the same plants restricted to cuttings. Bluete and Trim sum
            // the positive remaining weights, and they are NULL when no lot of the strain has
            // weight left.
            SqlBestandArtikel = "SELECT sorte, zuechter.name AS z, bestand_samen_feminin, bestand_samen_regular, bestand_samen_auto, bestand_steckling, (SELECT COUNT(code) FROM cannabis WHERE artikel_id = artikel.id AND code NOT IN (SELECT cannabis_code FROM cannabis_has_bluete WHERE cannabis_code LIKE code) AND vernichtet = 0 ) AS Cannabis, (SELECT COUNT(code) FROM cannabis WHERE artikel_id = artikel.id AND art LIKE '-' AND code NOT IN (SELECT cannabis_code FROM cannabis_has_bluete WHERE cannabis_code LIKE code) AND vernichtet = 0 ) AS steck, (SELECT SUM(restgewicht) FROM bluete WHERE restgewicht > 0 AND artikel_id = artikel.id) AS Bluete, (SELECT SUM(restgewicht) FROM trim WHERE restgewicht > 0 AND artikel_id = artikel.id) AS Trim FROM artikel, zuechter WHERE zuechter.id = zuechter_id ORDER BY sorte ";
            Spalten = DBC.SqlToList(SqlBestandArtikel);
            IndexBestandArtikelSorte = Spalten.IndexOf("sorte");
            IndexBestandArtikelZüchter = Spalten.IndexOf("z");
            IndexBestandArtikelSamenF = Spalten.IndexOf("bestand_samen_feminin");
            IndexBestandArtikelSamenR = Spalten.IndexOf("bestand_samen_regular");
            IndexBestandArtikelSamenA = Spalten.IndexOf("bestand_samen_auto");
            IndexBestandArtikelSteckling = Spalten.IndexOf("bestand_steckling");
            IndexBestandArtikelCannabis = Spalten.IndexOf("Cannabis");
            IndexBestandArtikelCannabisSteckling = Spalten.IndexOf("steck");
            IndexBestandArtikelBlüte = Spalten.IndexOf("Bluete");
            IndexBestandArtikelTrim = Spalten.IndexOf("Trim");

            // Lists only flower lots with remaining weight. vorg holds the source plant code when
            // exactly one plant is linked to the lot; a lot pooled from several plants shows ''.
            SqlBestandBlüte = "SELECT code, sorte, zuechter.name AS z, restgewicht, datum, thc, cbd, mhd, CASE WHEN (SELECT COUNT(cannabis_code) FROM cannabis_has_bluete WHERE bluete_code LIKE code) = 1 THEN (SELECT cannabis_code FROM cannabis_has_bluete WHERE bluete_code LIKE code) ELSE '' END AS vorg FROM bluete, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id AND restgewicht > 0 ORDER BY sorte";
            Spalten = DBC.SqlToList(SqlBestandBlüte);
            IndexBestandBlüteCode = Spalten.IndexOf("code");
            IndexBestandBlüteSorte = Spalten.IndexOf("sorte");
            IndexBestandBlüteZüchter = Spalten.IndexOf("z");
            IndexBestandBlüteVorgänger = Spalten.IndexOf("vorg");
            IndexBestandBlüteDatum = Spalten.IndexOf("datum");
            IndexBestandBlüteMHD = Spalten.IndexOf("mhd");
            IndexBestandBlüteTHC = Spalten.IndexOf("thc");
            IndexBestandBlüteCBD = Spalten.IndexOf("cbd");
            IndexBestandBlüteGewicht = Spalten.IndexOf("restgewicht");

            // Same predecessor rule as the flower stock: vorg is the single source plant, or ''
            // for pooled trim. IndexBestandTrimCode is not assigned below.
            SqlBestandTrim = "SELECT code, sorte, zuechter.name AS z, restgewicht, datum, CASE WHEN (SELECT COUNT(cannabis_code) FROM cannabis_has_trim WHERE trim_code LIKE code) = 1 THEN (SELECT cannabis_code FROM cannabis_has_trim WHERE trim_code LIKE code) ELSE '' END AS vorg FROM trim, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id AND restgewicht > 0 ORDER BY sorte";
            Spalten = DBC.SqlToList(SqlBestandTrim);
            IndexBestandTrimSorte = Spalten.IndexOf("sorte");
            IndexBestandTrimZüchter = Spalten.IndexOf("z");
            IndexBestandTrimVorgänger = Spalten.IndexOf("vorg");
            IndexBestandTrimDatum = Spalten.IndexOf("datum");
            IndexBestandTrimGewicht = Spalten.IndexOf("restgewicht");

            // Only hash lots with remaining weight, ordered by title.
            SqlBestandHasch = "SELECT code, titel, produktionsdatum, restgewicht, thc, cbd, mhd FROM hasch WHERE restgewicht > 0 ORDER BY titel";
            Spalten = DBC.SqlToList(SqlBestandHasch);
            IndexBestandHaschCode = Spalten.IndexOf("code");
            IndexBestandHaschTitel = Spalten.IndexOf("titel");
            IndexBestandHaschDatum = Spalten.IndexOf("produktionsdatum");
            IndexBestandHaschMHD = Spalten.IndexOf("mhd");
            IndexBestandHaschGewicht = Spalten.IndexOf("restgewicht");
            IndexBestandHaschTHC = Spalten.IndexOf("thc");
            IndexBestandHaschCBD = Spalten.IndexOf("cbd");

            // Only materials with stock tracking (bestandsverwaltung = 1), joined with their type
            // name and stock unit. verwendet uses the same type-2 rule as SqlMaterial.
            SqlBestandMaterial = "SELECT materialart_id AS AID, art, name, nummer, bestand, einheit, strom, CASE WHEN materialart_id = 2 THEN (SELECT SUM(anzahl) FROM raum_has_material WHERE material_id = material.id) ELSE 0 END AS verwendet FROM material, materialart, einheit WHERE bestandsverwaltung = 1 AND materialart.id = materialart_id AND einheit.id = bestand_einheit_id ORDER BY name ";
            Spalten = DBC.SqlToList(SqlBestandMaterial);
            IndexBestandMaterialArtID = Spalten.IndexOf("AID");
            IndexBestandMaterialArt = Spalten.IndexOf("art");
            IndexBestandMaterialName = Spalten.IndexOf("name");
            IndexBestandMaterialNummer = Spalten.IndexOf("nummer");
            IndexBestandMaterialBestand = Spalten.IndexOf("bestand");
            IndexBestandMaterialEinheit = Spalten.IndexOf("einheit");
            IndexBestandMaterialVerwendet = Spalten.IndexOf("verwendet");
            IndexBestandMaterialStrom = Spalten.IndexOf("strom");

            // Daily energy of a room from its assigned devices: the sum of anzahl × strom/1000 ×
            // dauer. Example: 2 devices with strom 600 and dauer 12 give 2 × 0.6 × 12 = 14.4.
            var SqlRaumMitMaterial = "(SELECT SUM(anzahl * (strom / 1000.0) * dauer) FROM raum_has_material, material WHERE material.id = material_id AND raum_id = raum.id) ";
            // Fallback when a room has no device rows: each of the room's own four duration/power
            // pairs contributes dauer × strom / 1000, summed.
            var SqlRaumOhneMaterial = "SUM(beleuchtungsdauer * beleuchtungsstrom / 1000.0 + zuluftdauer * zuluftstrom / 1000.0 + abluftdauer * abluftstrom / 1000.0 + umluftdauer * umluftstrom / 1000.0)";
            // Chooses between the two energy formulas per room and names the result fix.
            // AktualisierungKosten reuses this fragment in its own SELECT, so the alias and the
            // correlation on raum.id must stay valid there as well.
            SqlStatistikRaumHelfer = "CASE WHEN (SELECT COUNT(material_id) FROM raum_has_material WHERE raum_id = raum.id) > 0 THEN " + SqlRaumMitMaterial + " ELSE " + SqlRaumOhneMaterial + " END AS fix";
            // GROUP BY id gives one row per room, which the SUM in the fallback branch of the
            // helper needs. pflanzen is the current plant count in the room.
            SqlStatistikRaum = "SELECT name, maximum, weiteres, " + SqlStatistikRaumHelfer + ", (SELECT COUNT(cannabis_code) FROM cannabis_has_raum WHERE raum_id = raum.id) AS pflanzen FROM raum GROUP BY id ORDER BY name ";
            Spalten = DBC.SqlToList(SqlStatistikRaum);
            IndexStatistikRaumName = Spalten.IndexOf("name");
            IndexStatistikRaumMaximum = Spalten.IndexOf("maximum");
            IndexStatistikRaumWeitere = Spalten.IndexOf("weiteres");
            IndexStatistikRaumFix = Spalten.IndexOf("fix");
            IndexStatistikRaumPflanzen = Spalten.IndexOf("pflanzen");

            // abg is 1 once at least one flower row is linked to the plant. kosten_material,
            // kosten_raum and kosten_update are the running cost fields that the two
            // AktualisierungKosten methods maintain. REPLACE1 takes the date filter on letzte.
            SqlStatistikPflanze = "SELECT artikel.id AS aID, code, sorte, zuechter.name AS z, pflanzdatum, erntedatum, CASE WHEN (SELECT COUNT(bluete_code) FROM cannabis_has_bluete WHERE cannabis_code LIKE code) > 0 THEN 1 ELSE 0 END AS abg, vernichtet, kosten_material, kosten_raum, kosten_update FROM cannabis, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id " + REPLACE1 + "ORDER BY sorte ";
            Spalten = DBC.SqlToList(SqlStatistikPflanze);
            IndexStatistikPflanzeArtikelID = Spalten.IndexOf("aID");
            IndexStatistikPflanzeCode = Spalten.IndexOf("code");
            IndexStatistikPflanzeSorte = Spalten.IndexOf("sorte");
            IndexStatistikPflanzeZüchter = Spalten.IndexOf("z");
            IndexStatistikPflanzeAnbau = Spalten.IndexOf("pflanzdatum");
            IndexStatistikPflanzeErnte = Spalten.IndexOf("erntedatum");
            IndexStatistikPflanzeAbgeschlossen = Spalten.IndexOf("abg");
            IndexStatistikPflanzeVernichtet = Spalten.IndexOf("vernichtet");
            IndexStatistikPflanzeKostenMat = Spalten.IndexOf("kosten_material");
            IndexStatistikPflanzeKostenRaum = Spalten.IndexOf("kosten_raum");
            IndexStatistikPflanzeKostenUpdate = Spalten.IndexOf("kosten_update");

            // Cost of a flower lot: the summed material and room costs of every plant linked to it
            // in cannabis_has_bluete.
            var SqlKosten = "(SELECT SUM(kosten_material + kosten_raum) FROM cannabis_has_bluete, cannabis WHERE bluete_code LIKE bluete.code AND cannabis_has_bluete.cannabis_code LIKE cannabis.code)"; 
            // n is the number of plants pooled into the lot. REPLACE1 receives the harvest-date
            // range from HolenStatistikBlüte.
            SqlStatistikBlüte = "SELECT artikel.id AS aID, code, sorte, zuechter.name AS z, erntegewicht, (SELECT COUNT(cannabis_code) FROM cannabis_has_bluete WHERE bluete_code LIKE code) AS n, " + SqlKosten + " AS kosten FROM bluete, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id " + REPLACE1 + "ORDER BY sorte ";
            Spalten = DBC.SqlToList(SqlStatistikBlüte);
            IndexStatistikBlüteArtikelID = Spalten.IndexOf("aID");
            IndexStatistikBlüteCode = Spalten.IndexOf("code");
            IndexStatistikBlüteSorte = Spalten.IndexOf("sorte");
            IndexStatistikBlüteZüchter = Spalten.IndexOf("z");
            IndexStatistikBlüteGewicht = Spalten.IndexOf("erntegewicht");
            IndexStatistikBlütePflanzen = Spalten.IndexOf("n");
            IndexStatistikBlüteKosten = Spalten.IndexOf("kosten");

            // Flower cost inside a hash lot: for each linked flower, the cost per gram of that
            // flower (summed plant costs / summed harvested grams) times the grams used. Example:
            // plants costing 20 with 40 g harvested give 0.5 per gram, and 10 g used give 5.
            SqlKosten = "(SELECT SUM((SELECT SUM(kosten_material + kosten_raum) / SUM(erntegewicht) FROM cannabis_has_bluete, cannabis WHERE cannabis_has_bluete.bluete_code LIKE hasch_has_bluete.bluete_code AND cannabis_has_bluete.cannabis_code LIKE cannabis.code GROUP BY hasch_has_bluete.bluete_code) * gewicht) FROM hasch_has_bluete WHERE hasch_code LIKE hasch.code)";
            // The same per-gram cost calculation for the trim linked to a hash lot, through
            // cannabis_has_trim.
            var SqlKosten2 = "(SELECT SUM((SELECT SUM(kosten_material + kosten_raum) / SUM(erntegewicht) FROM cannabis_has_trim, cannabis WHERE hasch_code LIKE hasch.code AND cannabis_has_trim.trim_code LIKE hasch_has_trim.trim_code AND cannabis_has_trim.cannabis_code LIKE cannabis.code GROUP BY hasch_has_trim.trim_code)* gewicht) FROM hasch_has_trim WHERE hasch_code LIKE hasch.code)";
            // b and t are the grams of flower and trim pressed into each lot, and kb and kt are
            // their costs. REPLACE1 is replaced with a complete WHERE clause because the template
            // has none.
            SqlStatistikHasch = "SELECT code, titel, produktionsdatum, produktionsgewicht, (SELECT SUM(gewicht) FROM hasch_has_bluete WHERE hasch_code LIKE code) AS b, (SELECT SUM(gewicht) FROM hasch_has_trim WHERE hasch_code LIKE code) AS t, " + SqlKosten + " AS kb, " + SqlKosten2 + " AS kt FROM hasch " + REPLACE1 + "ORDER BY titel ";
            Spalten = DBC.SqlToList(SqlStatistikHasch);
            IndexStatistikHaschCode = Spalten.IndexOf("code");
            IndexStatistikHaschTitel = Spalten.IndexOf("titel");
            IndexStatistikHaschDatum = Spalten.IndexOf("produktionsdatum");
            IndexStatistikHaschGewicht = Spalten.IndexOf("produktionsgewicht");
            IndexStatistikHaschBlüte = Spalten.IndexOf("b");
            IndexStatistikHaschTrim = Spalten.IndexOf("t");
            IndexStatistikHaschKostenB = Spalten.IndexOf("kb");
            IndexStatistikHaschKostenT = Spalten.IndexOf("kt");

            // Counts one person's plant-diary links in month #M# of the year given through
            // REPLACE1. It is copied twelve times with #M# set to 1..12 to form the jan..dez
            // columns.
            var SqlJahr = "(SELECT COUNT(tagebuch_person_id) FROM tagebuch_has_cannabis WHERE tagebuch_person_id = person.id AND MONTH(tagebuch_datum) = #M# AND YEAR(tagebuch_datum) = " + REPLACE1 + ")";
            // Only persons who have at least one diary-plant link are listed. Counts are per
            // plant, so an entry covering 5 plants adds 5 to its month.
            SqlStatistikTätigkeit = "SELECT id, CONCAT(vorname, ' ',nachname) AS name, " + SqlJahr.Replace("#M#", "1") + " AS jan, " + SqlJahr.Replace("#M#", "2") + " AS feb, " + SqlJahr.Replace("#M#", "3") + " AS mar, " + SqlJahr.Replace("#M#", "4") + " AS apr, " + SqlJahr.Replace("#M#", "5") + " AS mai, " + SqlJahr.Replace("#M#", "6") + " AS jun, " + SqlJahr.Replace("#M#", "7") + " AS jul, " + SqlJahr.Replace("#M#", "8") + " AS aug, " + SqlJahr.Replace("#M#", "9") + " AS sep, " + SqlJahr.Replace("#M#", "10") + " AS okt, " + SqlJahr.Replace("#M#", "11") + " AS nov, " + SqlJahr.Replace("#M#", "12") + " AS dez FROM person WHERE (SELECT tagebuch_person_id FROM tagebuch_has_cannabis WHERE tagebuch_person_id = person.id LIMIT 1) IS NOT NULL ORDER BY vorname, nachname";
            Spalten = DBC.SqlToList(SqlStatistikTätigkeit);
            IndexStatistikTätigkeitID = Spalten.IndexOf("id");
            IndexStatistikTätigkeitName = Spalten.IndexOf("name");
            IndexStatistikTätigkeitJan = Spalten.IndexOf("jan");

            // The action variant correlates the inner tagebuch alias t with the outer row by
            // aktion, so each month column counts the plant links of entries with that action.
            // #REPLACE1# is written as a literal here, the same token as REPLACE1.
            SqlJahr = "(SELECT COUNT(tagebuch_person_id) FROM tagebuch_has_cannabis, tagebuch AS t WHERE tagebuch_person_id = t.person_id AND tagebuch_datum LIKE t.datum AND MONTH(tagebuch_datum) = #M# AND YEAR(tagebuch_datum) = #REPLACE1# AND t.aktion LIKE tagebuch.aktion)";
            // GROUP BY aktion yields one row per distinct action in the diary, each with twelve
            // monthly counts.
            SqlStatistikAktion = "SELECT aktion, " + SqlJahr.Replace("#M#", "1") + " AS jan, " + SqlJahr.Replace("#M#", "2") + " AS feb, " + SqlJahr.Replace("#M#", "3") + " AS mar, " + SqlJahr.Replace("#M#", "4") + " AS apr, " + SqlJahr.Replace("#M#", "5") + " AS mai, " + SqlJahr.Replace("#M#", "6") + " AS jun, " + SqlJahr.Replace("#M#", "7") + " AS jul, " + SqlJahr.Replace("#M#", "8") + " AS aug, " + SqlJahr.Replace("#M#", "9") + " AS sep, " + SqlJahr.Replace("#M#", "10") + " AS okt, " + SqlJahr.Replace("#M#", "11") + " AS nov, " + SqlJahr.Replace("#M#", "12") + " AS dez FROM tagebuch GROUP BY aktion ORDER BY aktion";
            Spalten = DBC.SqlToList(SqlStatistikAktion);
            IndexStatistikAktionID = Spalten.IndexOf("aktion");
            IndexStatistikAktionName = Spalten.IndexOf("aktion");
            IndexStatistikAktionJan = Spalten.IndexOf("jan");

            // Turns an art letter into the display label used in the seed and cutting text of the
            // sales list.
            string SqlSamenArt = "(CASE WHEN art LIKE '-' THEN 'Steckling' WHEN art LIKE 'R' THEN 'Samen (Regulär)'WHEN art LIKE 'F' THEN 'Samen (Feminin)'WHEN art LIKE 'A' THEN 'Samen (Auto)'END)";
            // One row per non-destruction sale: seller v and buyer k names, plus three
            // comma-joined texts for the hash (h), flower (b) and seed or cutting (s) lines of the
            // sale. Seed amounts are rounded to whole pieces. REPLACE1 takes the date and optional
            // buyer filter.
            SqlStatistikVerkaufListe = "SELECT datum, person1_id, person2_id, (SELECT CONCAT(vorname, ' ', nachname) FROM person WHERE id = person1_id) AS v, (SELECT CONCAT(vorname, ' ', nachname) FROM person WHERE id = person2_id) AS k, (SELECT group_concat(CONCAT(gewicht, 'g von ', titel, ' (', hasch_code, ')')) FROM warenausgang_has_artikel, hasch WHERE code = hasch_code AND warenausgang_datum LIKE datum AND warenausgang_person_id = person1_id) AS h,(SELECT group_concat(CONCAT(gewicht, 'g von ', sorte, ' (', name, ')', ' (', bluete_code, ')')) FROM warenausgang_has_artikel, bluete, artikel, zuechter WHERE code = bluete_code AND artikel.id = bluete.artikel_id AND zuechter.id = zuechter_id AND warenausgang_datum LIKE warenausgang.datum AND warenausgang_person_id = person1_id) AS b, (SELECT group_concat(CONCAT(ROUND(gewicht,0), 'x ', " + SqlSamenArt + ", ' ', sorte, ' (', name, ')')) FROM warenausgang_has_artikel, artikel, zuechter WHERE artikel.id = artikel_id AND zuechter.id = zuechter_id AND warenausgang_datum LIKE warenausgang.datum AND warenausgang_person_id = person1_id) AS s FROM warenausgang WHERE vernichtung = 0 " + REPLACE1 + " ORDER BY datum DESC";
            Spalten = DBC.SqlToList(SqlStatistikVerkaufListe);
            IndexStatistikVerkaufListeDatum = Spalten.IndexOf("datum");
            IndexStatistikVerkaufListeKäuferID = Spalten.IndexOf("person2_id");
            IndexStatistikVerkaufListeKäuferName = Spalten.IndexOf("k");
            IndexStatistikVerkaufListeVerkäuferID = Spalten.IndexOf("person1_id");
            IndexStatistikVerkaufListeVerkäuferName = Spalten.IndexOf("v");
            IndexStatistikVerkaufListeH = Spalten.IndexOf("h");
            IndexStatistikVerkaufListeB = Spalten.IndexOf("b");
            IndexStatistikVerkaufListeS = Spalten.IndexOf("s");

            // Monthly outbound weight per DATE_FORMAT month 'MM.YYYY'. REPLACE2 names the code
            // column that must be non-null, which picks hash or flower rows, and REPLACE3 puts the
            // matching type letter into column t.
            SqlStatistikVerkaufZeitraum = "SELECT DATE_FORMAT(datum, '%m.%Y') AS d, SUM(gewicht) AS g, '#REPLACE3#' AS t FROM warenausgang, warenausgang_has_artikel WHERE vernichtung = 0 AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND #REPLACE2# IS NOT NULL AND datum #REPLACE1# GROUP BY YEAR(datum), MONTH(datum)";
            Spalten = DBC.SqlToList(SqlStatistikVerkaufZeitraum);
            IndexStatistikVerkaufZeitraumDatum = Spalten.IndexOf("d");
            IndexStatistikVerkaufZeitraumGewicht = Spalten.IndexOf("g");
            IndexStatistikVerkaufZeitraumTyp = Spalten.IndexOf("t");

            // Ends with BETWEEN so HolenBericht can append the year range directly.
            SqlBerichtDetailsVermEingang = "SELECT lieferant, adresse FROM wareneingang WHERE datum BETWEEN ";
            Spalten = DBC.SqlToList(SqlBerichtDetailsVermEingang);
            IndexBerichtDetailsVermEingangName = Spalten.IndexOf("lieferant");
            IndexBerichtDetailsVermEingangAnschrift = Spalten.IndexOf("adresse");

            // Building blocks for the seed and cutting stock at the report cutoff #REPLACE2#:
            // purchases, outbound amounts, plants converted, cuttings produced and plants started
            // from seed, each counted before the cutoff date for the current strain.
            var SqlEingang = "SELECT SUM(anzahl) FROM wareneingang_has_vermehrung WHERE wareneingang_datum < #REPLACE2# AND artikel_id = artikel.id ";
            var SqlAus = "SELECT SUM(gewicht) FROM warenausgang_has_artikel WHERE warenausgang_datum < #REPLACE2# AND artikel_id = artikel.id ";
            var SqlUmBlüte = "SELECT COUNT(cannabis_code) FROM tagebuch, tagebuch_has_cannabis, cannabis WHERE datum < #REPLACE2# AND artikel_id = artikel.id AND aktion LIKE '" + AppShell.AktionArt.Umwandlung.ToString() + "' AND datum LIKE tagebuch_datum AND person_id = tagebuch_person_id AND code LIKE cannabis_code ";
            var SqlUmSchnitt = "SELECT SUM(anzahl) FROM tagebuch, tagebuch_has_cannabis, cannabis WHERE datum < #REPLACE2# AND artikel_id = artikel.id AND aktion LIKE '" + AppShell.AktionArt.StecklingErzeugen.ToString() + "' AND datum LIKE tagebuch_datum AND person_id = tagebuch_person_id AND code LIKE cannabis_code ";
            var SqlAnzahl = "SELECT COUNT(code) FROM tagebuch, tagebuch_has_cannabis, cannabis WHERE datum < #REPLACE2# AND artikel_id = artikel.id AND aktion LIKE '" + AppShell.AktionArt.Anbau.ToString() + "' AND datum LIKE tagebuch_datum AND person_id = tagebuch_person_id AND code LIKE cannabis_code AND art NOT LIKE '-' ";
            // Cutting stock = cuttings bought + cuttings produced − plants converted − cuttings
            // given out. Each term turns NULL into 0 through its CASE. Example: 10 + 5 − 3 − 2 =
            // 10.
            string SqlBestandSteck = "(CASE WHEN (" + SqlEingang + "AND art LIKE '-') IS NULL THEN 0 ELSE (" + SqlEingang + "AND art LIKE '-') END) + (CASE WHEN (" + SqlUmSchnitt + ") IS NULL THEN 0 ELSE (" + SqlUmSchnitt + ") END) - (CASE WHEN (" + SqlUmBlüte + ") IS NULL THEN 0 ELSE (" + SqlUmBlüte + ") END) - (CASE WHEN (" + SqlAus + "AND art LIKE '-') IS NULL THEN 0 ELSE (" + SqlAus + "AND art LIKE '-') END) ";
            // Seed stock = seeds bought − plants grown from seed (Anbau entries with art not '-')
            // − seeds given out, each NULL taken as 0.
            string SqlBestandSamen = "(CASE WHEN (" + SqlEingang + "AND art NOT LIKE '-') IS NULL THEN 0 ELSE (" + SqlEingang + "AND art NOT LIKE '-') END) - (CASE WHEN (" + SqlAnzahl + ") IS NULL THEN 0 ELSE (" + SqlAnzahl + ") END) - (CASE WHEN (" + SqlAus + "AND art NOT LIKE '-') IS NULL THEN 0 ELSE (" + SqlAus + "AND art NOT LIKE '-') END) ";
            SqlBerichtDetailsVermBestand = "SELECT sorte, " + SqlBestandSteck + " AS stecklinge, " + SqlBestandSamen + " AS samen FROM artikel ";
            Spalten = DBC.SqlToList(SqlBerichtDetailsVermBestand);
            IndexBerichtDetailsVermBestandSorte = Spalten.IndexOf("sorte");
            IndexBerichtDetailsVermBestandSamen = Spalten.IndexOf("samen");
            IndexBerichtDetailsVermBestandSteck = Spalten.IndexOf("stecklinge");

            // Weight destroyed within the range #REPLACE1#. It is later split into cuttings (art
            // '-') and seeds (any other art).
            var SqlVernichtet = "SELECT SUM(gewicht) FROM warenausgang_has_artikel, warenausgang WHERE warenausgang_datum BETWEEN #REPLACE1# AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND vernichtung = 1 ";
            SqlBerichtDetailsVermVernichtet = "SELECT (" + SqlVernichtet + "AND art LIKE '-') AS stecklinge, (" + SqlVernichtet + "AND art NOT LIKE '-') AS samen ";
            // The lookup here passes the statement with ' FROM x' appended; HolenBericht runs the
            // stored text without that suffix.
            Spalten = DBC.SqlToList(SqlBerichtDetailsVermVernichtet + " FROM x");
            IndexBerichtDetailsVermVernichtetSamen = Spalten.IndexOf("samen");
            IndexBerichtDetailsVermVernichtetSteck = Spalten.IndexOf("stecklinge");

            // Reads a quality column from the flower lot when the row has a bluete_code, otherwise
            // from the hash lot. Its #REPLACE1# is replaced with 'thc' at once, before
            // concatenation, so the later HolenBericht Replace only hits the date range of the
            // outer query.
            var SqlTHC = "CASE WHEN bluete_code IS NOT NULL THEN (SELECT #REPLACE1# FROM bluete WHERE code LIKE bluete_code) ELSE (SELECT #REPLACE1# FROM hasch WHERE code LIKE hasch_code) END ";
            // Cannabis outflow per recipient: rows with art IS NULL (flower or hash, not seeds)
            // from non-destruction sales, with birth year, date, weight and THC, sorted by person
            // and date.
            SqlBerichtDetailsCannaAusgang = "SELECT vorname, nachname, YEAR(geburtsdatum) AS jahr, geburtsdatum, datum, gewicht, " + SqlTHC.Replace(REPLACE1, "thc") + " AS thc FROM warenausgang, warenausgang_has_artikel, person WHERE datum BETWEEN #REPLACE1# AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND person.id = person2_id AND art IS NULL AND vernichtung = 0 ORDER BY nachname, vorname, geburtsdatum, datum ";
            Spalten = DBC.SqlToList(SqlBerichtDetailsCannaAusgang);
            IndexBerichtDetailsCannaAusgangVorname = Spalten.IndexOf("vorname");
            IndexBerichtDetailsCannaAusgangNachname = Spalten.IndexOf("nachname");
            IndexBerichtDetailsCannaAusgangGeburt = Spalten.IndexOf("geburtsdatum");
            IndexBerichtDetailsCannaAusgangJahr = Spalten.IndexOf("jahr");
            IndexBerichtDetailsCannaAusgangDatum = Spalten.IndexOf("datum");
            IndexBerichtDetailsCannaAusgangMenge = Spalten.IndexOf("gewicht");
            IndexBerichtDetailsCannaAusgangTHC = Spalten.IndexOf("thc");

            // Seed and cutting outflow: rows with art set. The name and birth columns fall back to
            // '-' when the sale has no buyer, and typ labels cuttings versus seeds.
            SqlBerichtDetailsVermAusgang = "SELECT CASE WHEN person2_id IS NOT NULL THEN (SELECT vorname FROM person WHERE id = person2_id) ELSE '-' END AS vorname, CASE WHEN person2_id IS NOT NULL THEN (SELECT nachname FROM person WHERE id = person2_id) ELSE '-' END AS nachname, CASE WHEN person2_id IS NOT NULL THEN (SELECT geburtsdatum FROM person WHERE id = person2_id) ELSE '-' END AS geburtsdatum, CASE WHEN person2_id IS NOT NULL THEN (SELECT YEAR(geburtsdatum) FROM person WHERE id = person2_id) ELSE '-' END AS jahr, datum, gewicht, CASE WHEN art LIKE '-' THEN 'Stecklinge' ELSE 'Samen' END AS typ FROM warenausgang, warenausgang_has_artikel WHERE datum BETWEEN #REPLACE1# AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND art IS NOT NULL AND vernichtung = 0 ORDER BY datum ";
            Spalten = DBC.SqlToList(SqlBerichtDetailsVermAusgang);
            IndexBerichtDetailsVermAusgangVorname = Spalten.IndexOf("vorname");
            IndexBerichtDetailsVermAusgangNachname = Spalten.IndexOf("nachname");
            IndexBerichtDetailsVermAusgangGeburt = Spalten.IndexOf("geburtsdatum");
            IndexBerichtDetailsVermAusgangJahr = Spalten.IndexOf("jahr");
            IndexBerichtDetailsVermAusgangDatum = Spalten.IndexOf("datum");
            IndexBerichtDetailsVermAusgangMenge = Spalten.IndexOf("gewicht");
            IndexBerichtDetailsVermAusgangArt = Spalten.IndexOf("typ");

            // Sold or destroyed weight of flower lot b within the report range. It is used twice,
            // once with vernichtung = 0 and once with vernichtung = 1.
            string SqlMengeBlüte = "SELECT SUM(gewicht) FROM warenausgang_has_artikel, warenausgang WHERE b.code LIKE bluete_code AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND datum BETWEEN #REPLACE1#";
            string SqlMengeVorher = "(SELECT SUM(gewicht) FROM warenausgang_has_artikel WHERE b.code LIKE bluete_code AND warenausgang_datum < #REPLACE2#)";
            string SqlMengeHasch = "(SELECT SUM(gewicht) FROM hasch_has_bluete, hasch WHERE b.code LIKE bluete_code AND hasch.code LIKE hasch_code AND produktionsdatum < #REPLACE2#)";
            // Flower lots harvested in the year, moved out in the year, or still holding weight.
            // prod is the harvest weight only when harvested in the range. bestand = harvest
            // weight − all outflow before year end − grams pressed into hash before year end.
            // Example: 100 − 30 − 20 = 50.
            SqlBerichtZusammenfassungBlüte = "SELECT artikel_id, sorte, thc, cbd, '-' AS zss, (SELECT erntegewicht FROM bluete WHERE b.code LIKE code AND datum BETWEEN #REPLACE1# ) AS prod, (" + SqlMengeBlüte + " AND vernichtung = 0 ) AS abgabe, (" + SqlMengeBlüte + " AND vernichtung = 1 ) AS vern, erntegewicht - CASE WHEN " + SqlMengeVorher + " IS NULL THEN 0 ELSE " + SqlMengeVorher + " END - CASE WHEN " + SqlMengeHasch + " IS NULL THEN 0 ELSE " + SqlMengeHasch + " END AS bestand FROM bluete AS b, artikel WHERE artikel.id = artikel_id AND (datum BETWEEN #REPLACE1# OR code IN (SELECT bluete_code FROM warenausgang_has_artikel WHERE warenausgang_datum BETWEEN + #REPLACE1#) OR restgewicht > 0) ";

            // The helper fragments are reassigned for hash lot h; the flower template above has
            // already taken its copies.
            SqlMengeBlüte = "SELECT SUM(gewicht) FROM warenausgang_has_artikel, warenausgang WHERE h.code LIKE hasch_code AND datum LIKE warenausgang_datum AND person1_id = warenausgang_person_id AND datum BETWEEN #REPLACE1#";
            SqlMengeVorher = "(SELECT SUM(gewicht) FROM warenausgang_has_artikel WHERE h.code LIKE hasch_code AND warenausgang_datum < #REPLACE2#)";
            // Hash counterpart of the flower summary: bestand = production weight − outflow before
            // year end, with no further deduction. The WHERE conditions are joined by OR without a
            // join filter, because only the hash table is in FROM.
            SqlBerichtZusammenfassungHasch = "SELECT code AS artikel_id, titel, thc, cbd, '-' AS zss, (SELECT produktionsgewicht FROM hasch WHERE h.code LIKE code AND produktionsdatum BETWEEN #REPLACE1# ) AS prod, (" + SqlMengeBlüte + " AND vernichtung = 0 ) AS abgabe, (" + SqlMengeBlüte + " AND vernichtung = 1 ) AS vern, produktionsgewicht - CASE WHEN " + SqlMengeVorher + " IS NULL THEN 0 ELSE " + SqlMengeVorher + " END AS bestand FROM hasch AS h WHERE produktionsdatum BETWEEN #REPLACE1# OR code IN (SELECT hasch_code FROM warenausgang_has_artikel WHERE warenausgang_datum BETWEEN + #REPLACE1#) OR restgewicht > 0 ";
            // The positions are looked up in the flower summary and applied to both summaries (see
            // the Index comment above).
            Spalten = DBC.SqlToList(SqlBerichtZusammenfassungBlüte);
            IndexBerichtZusammenfassungAID = Spalten.IndexOf("artikel_id");
            IndexBerichtZusammenfassungName = Spalten.IndexOf("sorte");
            IndexBerichtZusammenfassungTHC = Spalten.IndexOf("thc");
            IndexBerichtZusammenfassungCBD = Spalten.IndexOf("cbd");
            IndexBerichtZusammenfassungProduziert = Spalten.IndexOf("prod");
            IndexBerichtZusammenfassungAbgegeben = Spalten.IndexOf("abgabe");
            IndexBerichtZusammenfassungVernichtet = Spalten.IndexOf("vern");
            IndexBerichtZusammenfassungBestand = Spalten.IndexOf("bestand");
            IndexBerichtZusammenfassungZusammensetzung = Spalten.IndexOf("zss");

            SqlArt = "SELECT id, art FROM art";
            Spalten = DBC.SqlToList(SqlArt);
            IndexArtID = Spalten.IndexOf("id");
            IndexArtText = Spalten.IndexOf("art");

            // selbstauskunft is returned as hexadecimal text (alias sa). ÄndernPerson writes it
            // back as a 0x literal, so the value travels as hex in both directions.
            SqlPerson = "SELECT id, art_id, aktiv, vorname, nachname, strasse, plz, ort, geburtsdatum, anmeldung, passwort, email, telefon, HEX(selbstauskunft) AS sa, dateityp, thema FROM person ";
            Spalten = DBC.SqlToList(SqlPerson);
            IndexPersonID = Spalten.IndexOf("id");
            IndexPersonArtID = Spalten.IndexOf("art_id");
            IndexPersonAktiv = Spalten.IndexOf("aktiv");
            IndexPersonVorname = Spalten.IndexOf("vorname");
            IndexPersonNachname = Spalten.IndexOf("nachname");
            IndexPersonStrasse = Spalten.IndexOf("strasse");
            IndexPersonPlz = Spalten.IndexOf("plz");
            IndexPersonOrt = Spalten.IndexOf("ort");
            IndexPersonGeburtsdatum = Spalten.IndexOf("geburtsdatum");
            IndexPersonAnmeldung = Spalten.IndexOf("anmeldung");
            IndexPersonPasswort = Spalten.IndexOf("passwort");
            IndexPersonEmail = Spalten.IndexOf("email");
            IndexPersonTelefon = Spalten.IndexOf("telefon");
            IndexPersonSelbstauskunft = Spalten.IndexOf("sa");
            IndexPersonDateityp = Spalten.IndexOf("dateityp");
            IndexPersonThema = Spalten.IndexOf("thema");

            // The logo is returned as hexadecimal text in column bild, matching the 0x literal
            // that ÄndernClub writes.
            SqlClub = "SELECT name, strasse, plz, ort, email, telefon, ansprechpartner, gruendung, HEX(logo) AS bild FROM club ";
            Spalten = DBC.SqlToList(SqlClub);
            IndexClubName = Spalten.IndexOf("name");
            IndexClubStrasse = Spalten.IndexOf("strasse");
            IndexClubPlz = Spalten.IndexOf("plz");
            IndexClubOrt = Spalten.IndexOf("ort");
            IndexClubEmail = Spalten.IndexOf("email");
            IndexClubTelefon = Spalten.IndexOf("telefon");
            IndexClubAnsprechpartner = Spalten.IndexOf("ansprechpartner");
            IndexClubGruendung = Spalten.IndexOf("gruendung");
            IndexClubLogo = Spalten.IndexOf("bild");

            SqlGruppe = "SELECT id, gruppe FROM gruppe ";
            Spalten = DBC.SqlToList(SqlGruppe);
            IndexGruppeID = Spalten.IndexOf("id");
            IndexGruppeText = Spalten.IndexOf("gruppe");

            // Ends with 'person_id = ' so HolenGruppe(personID) can append the ID.
            SqlGruppePerson = "SELECT id, gruppe FROM gruppe, gruppe_has_person WHERE gruppe.id = gruppe_id AND person_id = ";
            Spalten = DBC.SqlToList(SqlGruppePerson);
            IndexGruppePersonID = Spalten.IndexOf("id");
            IndexGruppePersonText = Spalten.IndexOf("gruppe");

            // At most one row because of LIMIT 1: an active person with art_id 1 who belongs to
            // group 1. HoleAdmins therefore returns 0 or 1.
            SqlAdmins = "SELECT person.id FROM person, gruppe_has_person WHERE gruppe_id = 1 AND person.id = person_id AND aktiv = 1 AND art_id = 1 LIMIT 1";

            SqlEinstellungen = "SELECT max_cannabis_tag, max_cannabis_monat_18, max_cannabis_monat_21, max_thc_18, max_steckling_monat, max_samen_monat, max_sam_setz_monat, druck_beipack, info_beipack, strompreis, mhd, filter_uebersicht, druck_cannabis, druck_bluete, druck_trim, druck_hasch FROM einstellungen ";
            Spalten = DBC.SqlToList(SqlEinstellungen);
            IndexEinstellungenMax_cannabis_tag = Spalten.IndexOf("max_cannabis_tag");
            IndexEinstellungenMax_cannabis_monat_18 = Spalten.IndexOf("max_cannabis_monat_18");
            IndexEinstellungenMax_cannabis_monat_21 = Spalten.IndexOf("max_cannabis_monat_21");
            IndexEinstellungenMax_thc_18 = Spalten.IndexOf("max_thc_18");
            IndexEinstellungenMax_steckling_monat = Spalten.IndexOf("max_steckling_monat");
            IndexEinstellungenMax_samen_monat = Spalten.IndexOf("max_samen_monat");
            IndexEinstellungenMax_sam_setz_monat = Spalten.IndexOf("max_sam_setz_monat");
            IndexEinstellungenDruckBeipack = Spalten.IndexOf("druck_beipack");
            IndexEinstellungenInfoBeipack = Spalten.IndexOf("info_beipack");
            IndexEinstellungenStrompreis = Spalten.IndexOf("strompreis");
            IndexEinstellungenMHD = Spalten.IndexOf("mhd");
            IndexEinstellungenFilterMonat = Spalten.IndexOf("filter_uebersicht");
            IndexEinstellungenDruckCannabis = Spalten.IndexOf("druck_cannabis");
            IndexEinstellungenDruckBlüte = Spalten.IndexOf("druck_bluete");
            IndexEinstellungenDruckTrim = Spalten.IndexOf("druck_trim");
            IndexEinstellungenDruckHasch = Spalten.IndexOf("druck_hasch");
        }

        /// <summary>
        /// Maskiert einen Text für die Verwendung innerhalb eines SQL-Stringliterals.
        /// </summary>
        private static string SqlText(string wert)
        {
            // Doubles each backslash and each single quote and returns null for null. Example:
            // O'Neil becomes O''Neil, and a\b becomes a\\b. Every quoted free-text value in this
            // class passes through here; numeric IDs and decimals do not.
            return wert?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Prüfung, ob Organisationsdaten vorhanden sind.
        /// </summary>
        public bool GrunddatenVollständig()
        {
            // True once at least one club row exists. HolenClub indexes row 0 without a check, so
            // it depends on this condition.
            var Zeilen = DBC.AbfrageListe("SELECT name FROM club");

            return Zeilen.Count > 0;
        }

        /// <summary>
        /// Reads all units in order of group, then sequence, and links each unit to its child unit.
        /// A child is linked only when it is the row read immediately before, in the same group.
        /// </summary>
        public List<Einheit> HoleEinheit()
        {
            var Liste = new List<Einheit>();
            Einheit Vorher = null;
            //[0] id, [1] Text, [2] kindID, [3] multi, [4] gruppe

            var SQL = "SELECT id, einheit, kind_id, multi, gruppe FROM einheit ORDER BY gruppe, reihenfolge";
            foreach (var Zeile in DBC.AbfrageListe(SQL))
            {
                var KindID = Zeile[2];
                var Gruppe = Zeile[4];
                var Neue = new Einheit
                {
                    ID = Zeile[0],
                    Text = Zeile[1],
                    KindID = KindID,
                    Multi = Zeile[3],
                    Gruppe = Gruppe
                };
                // Example: rows (id 4, group G) then (id 5, kind_id 4, group G) give unit 5 the
                // child unit 4. If another row lies between them, or the groups differ, Kind stays
                // null.
                if (Vorher != null && Vorher.Gruppe == Gruppe && Vorher.ID == KindID)
                {
                    Neue.Kind = Vorher;
                }
                Vorher = Neue;
                Liste.Add(Neue);
            }

            return Liste;
        }

        /// <summary>
        /// Umrechnung Gewicht
        /// </summary>
        /// <param name="zielEinheitID">Zieleinheit-ID</param>
        /// <param name="ausgangsEinheitID">Ausgangseinheit-ID</param>
        /// <returns>Multiplikator</returns>
        public double EinheitenMultiplikator(string zielEinheitID, string ausgangsEinheitID)
        {
            // Only compares the numeric IDs: a lower source ID than target ID gives 0.001, equal
            // IDs give 1, a higher source ID gives 1000. Example: ziel "3", ausgang "2" gives
            // 0.001. Non-numeric IDs make Convert.ToInt32 throw FormatException; a null string
            // reads as 0.
            var Ziel = Convert.ToInt32(zielEinheitID);
            var Ausgang = Convert.ToInt32(ausgangsEinheitID);
            double Multiplikator;

            if (Ausgang < Ziel)
            {
                Multiplikator = 0.001;
            }
            else if (Ausgang == Ziel)
            {
                Multiplikator = 1;
            }
            else
            {
                Multiplikator = 1000;
            }

            return Multiplikator;
        }

        /// <summary>
        /// Abholen der Züchterdaten.
        /// </summary>
        /// <returns>[0]id, [1]aktiv, [2]name, [3]strasse, [4]plz, [5]ort, [6]land, [7]Info</returns>
        public List<List<string>> HolenZüchter()
        {
            return DBC.AbfrageListe(SqlZüchter);
        }

        /// <summary>
        /// Inserts a breeder row. The text fields pass through SqlText, and AbfrageInsert reports
        /// success and returns the new row's ID through id.
        /// </summary>
        public bool HinzuZüchter(string name, string strasse, string plz, string ort, string land, string info, out int id)
        {
            var SQL = "INSERT INTO zuechter (name, strasse, plz, ort, land, info) " +
                " VALUES('" + SqlText(name) + "','" + SqlText(strasse) + "','" + SqlText(plz) + "','" + SqlText(ort) + "','" + SqlText(land) + "','" + SqlText(info) + "')";

            return DBC.AbfrageInsert(SQL, out id);
        }

        /// <summary>
        /// id is concatenated unquoted, so it must be a numeric string; the other fields are quoted
        /// and escaped.
        /// </summary>
        public bool ÄndernZüchter(string id, string name, string strasse, string plz, string ort, string land, string info)
        {
            var SQL = "UPDATE zuechter SET name ='" + SqlText(name) + "', strasse ='" + SqlText(strasse) + "', plz ='" + SqlText(plz) +
                "', ort ='" + SqlText(ort) + "', land ='" + SqlText(land) + "', info ='" + SqlText(info) + "' WHERE id =" + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Abholen der Artikeldaten.
        /// </summary>
        /// <returns>[0]artID, [1]zuechterID, [2]aktiv, [3]sorte, [4]farbe, [5]zuechterName, [6]Fem, [7]Regulär,[8] Auto, [9] Steck</returns>
        public List<List<string>> HolenArtikel()
        {
            return DBC.AbfrageListe(SqlArtikel);
        }

        /// <summary>
        /// farbe null is written as SQL NULL, and any other value as escaped quoted text. aktiv
        /// becomes 1 or 0.
        /// </summary>
        public bool HinzuArtikel(string züchterID, string sorte, bool aktiv, string? farbe, out int id)
        {
            var SQL = "INSERT INTO artikel (zuechter_id, sorte, aktiv, farbe) " +
                "VALUES(" + züchterID + ",'" + SqlText(sorte) + "'," + (aktiv ? 1 : 0) + "," + (farbe != null ? "'" + SqlText(farbe) + "'" : "NULL") + ")";

            return DBC.AbfrageInsert(SQL, out id);
        }

        /// <summary>
        /// Same value rules as HinzuArtikel; züchterID and id are written unquoted.
        /// </summary>
        public bool ÄndernArtikel(string id, string züchterID, string sorte, bool aktiv, string? farbe)
        {
            var SQL = "UPDATE artikel SET zuechter_id = " + züchterID + ", sorte ='" + SqlText(sorte) + "', aktiv = " + (aktiv ? 1 : 0) +
                ", farbe = " + (farbe != null ? "'" + SqlText(farbe) + "'" : "NULL") +
                " WHERE id = " + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Changes the stock relative to its current value: a positive n adds and a negative n
        /// subtracts. Verkauf passes negative counts and Einkauf positive ones, and nothing stops
        /// the stock from going below zero.
        /// </summary>
        public bool BestandsänderungSteckling(string id, int n)
        {
            var SQL = "UPDATE artikel SET bestand_steckling = bestand_steckling + " + n + " WHERE id = " + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Relative change of the three seed stocks in one UPDATE. Pass 0 for any type that stays
        /// unchanged.
        /// </summary>
        public bool BestandsänderungSamen(string id, int nF, int nR, int nA)
        {
            var SQL = "UPDATE artikel SET bestand_samen_feminin = bestand_samen_feminin + " + nF +
                ", bestand_samen_regular = bestand_samen_regular + " + nR +
                ", bestand_samen_auto = bestand_samen_auto + " + nA +
                " WHERE id = " + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Abholen der Materialdaten
        /// </summary>
        /// <returns>[0] id, [1] artID, [2] aktiv, [3] name, [4]Nummer, [5] ArbeitsEinheitID,[6] bestandsverwaltung, [7] bestandAnzahl,[8] bestandEinheitID, [9] verwendet, [10] Kosten,[11] KostenEinheitID, [12] Stromverbrauch</returns>
        public List<List<string>> HolenMaterial()
        {
            return DBC.AbfrageListe(SqlMaterial);
        }

        /// <summary>
        /// Decimal values go through DoubleToDBDecimal, IDs are unquoted, and the two booleans
        /// become 1 or 0.
        /// </summary>
        public bool HinzuMaterial(string materialart_id, string name, string nummer, string arbeits_einheit_id, 
            bool bestandsverwaltung, double bestand, string bestand_einheit_id,
            double kosten, string kosten_einheit_id, 
            double strom, bool aktiv, out int id)
        {
            var SQL = "INSERT INTO material (materialart_id, name, nummer, arbeits_einheit_id, " +
                "bestandsverwaltung, bestand, bestand_einheit_id, " +
                "kosten, kosten_einheit_id, strom, aktiv) " +
                "VALUES(" + materialart_id + ",'" + SqlText(name) + "','" + SqlText(nummer) + "'," + arbeits_einheit_id + ","  +
                (bestandsverwaltung ? "1" : "0") + "," + DBC.DoubleToDBDecimal(bestand) + "," + bestand_einheit_id+ "," +
                DBC.DoubleToDBDecimal(kosten) + "," + kosten_einheit_id + "," + DBC.DoubleToDBDecimal(strom) + "," + (aktiv ? 1 : 0) + ")";

            return DBC.AbfrageInsert(SQL, out id);
        }

        /// <summary>
        /// Overwrites every column of the material row with the given values; the stock is set
        /// absolutely here, unlike BestandsänderungMaterial.
        /// </summary>
        public bool ÄnderMaterial(string id, string materialart_id, string name, string nummer, string arbeits_einheit_id,
            bool bestandsverwaltung, double bestand, string bestand_einheit_id,
            double kosten, string kosten_einheit_id,
            double strom, bool aktiv)
        {
            var SQL = "UPDATE material SET materialart_id =" + materialart_id + ", name ='" + SqlText(name) + "', nummer ='" + SqlText(nummer) + "', arbeits_einheit_id =" + arbeits_einheit_id + ", "
                + "bestandsverwaltung = " + (bestandsverwaltung ? "1" : "0") + ", bestand =" + DBC.DoubleToDBDecimal(bestand) + ", bestand_einheit_id = " + bestand_einheit_id + ", "
                + "kosten =" + DBC.DoubleToDBDecimal(kosten) + ", kosten_einheit_id =" + kosten_einheit_id + ", strom =" + DBC.DoubleToDBDecimal(strom) + ", aktiv = " + (aktiv ? 1 : 0) + " "
                + "WHERE id =" + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Relative stock change. Einkauf(material) adds Menge1, and Vernichtung subtracts it in
        /// its own UPDATE.
        /// </summary>
        public bool BestandsänderungMaterial(string id, double n)
        {
            var SQL = "UPDATE material SET bestand = bestand + " + DBC.DoubleToDBDecimal(n) + " WHERE id = " + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Abholen der Raumart
        /// </summary>
        /// <returns>[0] id, [1] raumart</returns>
        public List<List<string>> HoleRaumArt()
        {
            return DBC.AbfrageListe(SqlRaumArt);
        }

        /// <summary>
        /// Prüfung ob die Raumart schon vorhanden (raumart: Standard aller Pflanzen)
        /// </summary>
        /// <param name="artID">ArtID</param>
        /// <param name="raumID">RaumID</param>
        public bool KontrolleRaumArt(string artID, string raumID)
        {
            // True when some room other than raumID already has type artID. Both IDs are
            // concatenated unquoted and must be numeric.
            var Liste = DBC.AbfrageListe("SELECT id FROM raum WHERE raumart_id = " + artID +" AND id != " + raumID + " LIMIT 1");

            return Liste.Count > 0;
        }

        /// <summary>
        /// Abholen der Räume
        /// </summary>
        /// <returns>[0] id, [1] artID, [2] name, [3] beschreibung, [4] maximum
        /// [5] licht dauer, [6] licht strom, [7] zuluft dauer, [8] zuluft strom, [9] abluft dauer, [10] abluft strom, [11] umluft dauer, [12] umluft strom, [13] weiteres</returns>
        public List<List<string>> HolenRäume()
        {
            return DBC.AbfrageListe(SqlRaum);
        }

        /// <summary>
        /// Abholen der verbrauchenden Geräte pro Raum
        /// </summary>
        /// <returns>[0] raumID, [1] elektroID, [2] anzahl, [3] dauer</returns>
        public List<List<string>> HolenRaumMaterialien()
        {
            
            // Rows link rooms to devices with a count and a daily duration; SqlRaumMitMaterial
            // uses the same table for the energy calculation.
            return DBC.AbfrageListe(SqlRaumMaterial);
        }

        /// <summary>
        /// Abholen der Raumauslastung + Maximum
        /// </summary>
        /// <returns>[0] raumID, [1] Maximum, [2] anzahl Pflanzen</returns>
        public List<List<string>> HolenRaumAuslastung()
        {
            return DBC.AbfrageListe(SqlRaumAuslastung);
        }

        /// <summary>
        /// Hinzufügen eines Raumes.
        /// </summary>
        /// <param name="name">Raumname</param>
        /// <param name="beschreibung">Beschreibung</param>
        /// <param name="maximum">Maximum</param>
        /// <param name="weiteres">Weitere regelmäßige unterschiedliche Verbräuche</param>
        /// <param name="id">ID des neu angelegten Datensatz</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuRaum(string name, string artID, string beschreibung, int maximum, 
            double beleuchtungsdauer, double beleuchtungsstrom,
            double zuluftdauer, double zuluftstrom,
            double abluftdauer, double abluftstrom,
            double umluftdauer, double umluftstrom,
            double weiteres, out int id)
        {
            var SQL = "INSERT INTO raum (name, raumart_id, beschreibung, maximum, beleuchtungsdauer, beleuchtungsstrom, zuluftdauer, zuluftstrom, abluftdauer, abluftstrom, umluftdauer, umluftstrom, weiteres) " + 
                "VALUES('" + SqlText(name) + "'," + artID + ",'" + SqlText(beschreibung) + "'," + maximum + "," +
                DBC.DoubleToDBDecimal(beleuchtungsdauer) + "," + DBC.DoubleToDBDecimal(beleuchtungsstrom) + "," +
                DBC.DoubleToDBDecimal(zuluftdauer) + "," + DBC.DoubleToDBDecimal(zuluftstrom) + "," +
                DBC.DoubleToDBDecimal(abluftdauer) + "," + DBC.DoubleToDBDecimal(abluftstrom) + "," +
                DBC.DoubleToDBDecimal(umluftdauer) + "," + DBC.DoubleToDBDecimal(umluftstrom) + "," +
                DBC.DoubleToDBDecimal(weiteres) + ")";

            return DBC.AbfrageInsert(SQL, out id);
        }

        /// <summary>
        /// Änder eines Raum.
        /// </summary>
        /// <param name="id">Raum ID</param>
        /// <param name="name">Raumname</param>
        /// <param name="beschreibung">Beschreibung</param>
        /// <param name="maximum">Maximum</param>
        /// <param name="weiteres">Weitere regelmäßige unterschiedliche Verbräuche</param>
        /// <returns>Erfolg</returns>
        public bool ÄndernRaum(string id, string name, string artID, string beschreibung, int maximum, 
            double beleuchtungsdauer, double beleuchtungsstrom,
            double zuluftdauer, double zuluftstrom,
            double abluftdauer, double abluftstrom,
            double umluftdauer, double umluftstrom,
            double weiteres)
        {
            var SQL = 
                "UPDATE raum SET name ='" + SqlText(name) + "', raumart_id = " + artID + ", beschreibung ='" + SqlText(beschreibung) + "', maximum =" + maximum + ", " +
                "beleuchtungsdauer =" + DBC.DoubleToDBDecimal(beleuchtungsdauer) + ", beleuchtungsstrom =" + DBC.DoubleToDBDecimal(beleuchtungsstrom) + ", " +
                "zuluftdauer =" + DBC.DoubleToDBDecimal(zuluftdauer) + ", zuluftstrom =" + DBC.DoubleToDBDecimal(zuluftstrom) + ", " +
                "abluftdauer =" + DBC.DoubleToDBDecimal(abluftdauer) + ", abluftstrom =" + DBC.DoubleToDBDecimal(abluftstrom) + ", " +
                "umluftdauer =" + DBC.DoubleToDBDecimal(umluftdauer) + ", umluftstrom =" + DBC.DoubleToDBDecimal(umluftstrom) + ", " +
                "weiteres =" + DBC.DoubleToDBDecimal(weiteres) +
                " WHERE id =" + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Entfernen aller verbrauchenden Geräte eines Raumes.
        /// </summary>
        /// <param name="raumID">Raum-ID</param>
        public bool RaumMaterialEntfernen(string raumID)
        {
            // Deletes every device link of the room. RaumMaterialHinzu can then insert the new
            // list, which together replaces a room's device set.
            return DBC.Abfrage("DELETE FROM raum_has_material WHERE raum_id = " + raumID);
        }
        public bool RaumMaterialHinzu(string raumID, ObservableCollection<Elektrogerät> geräte)
        {
            // An empty collection returns success before any SQL is built, so the trim of the
            // trailing separator below never meets an empty string.
            if (geräte.Count == 0) return true;
            var Werte = "";
            foreach (var Gerät in geräte)
            {
                // Each device becomes one value tuple (room, material, count, hours); all tuples
                // go into a single multi-row INSERT.
                Werte += "(" + raumID + "," + Gerät.ArtikelID + "," + Gerät.Anzahl + "," + DBC.DoubleToDBDecimal(Gerät.Stunden) + "), ";
            }
            // Removes the trailing ", " left by the last tuple. The same trim pattern appears in
            // every batch builder in this class.
            Werte = Werte.Substring(0, Werte.Length - 2);
            return DBC.Abfrage("INSERT INTO raum_has_material (raum_id, material_id, anzahl, dauer) VALUES " + Werte);
        }

        /// <summary>
        /// Builds anz codes of the form art + PersonID + "-" + artikelID + "-" + timestamp + "." +
        /// index, with an empty artikelID written as "0". Codes from one call differ only by the
        /// index; codes from separate calls differ only when the second-resolution timestamp or
        /// another part differs.
        /// </summary>
        private List<string> ErzeugeCodes(string art, string artikelID, int anz)
        {
            if (artikelID.Length == 0)
            {
                artikelID = "0";
            }
            var Liste = new List<string>();
            for (int i = 0; i < anz; i++)
            {
                // Example: art "B", PersonID "7", artikelID "12" give B7-12-<14 timestamp
                // digits>.0, .1 and so on. The leading art letter is what later code classifies
                // by.
                Liste.Add(art + PersonID + "-" + artikelID + "-" + DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss").Replace(".", "") + "." + i);
            }
            
            return Liste;
        }

        /// <summary>
        /// Holen der Cannabis
        /// </summary>
        /// <param name="code">Cannabis-Code</param>
        /// <returns>[0] code, [1] artID, [2] Sorte, [3] Züchter, [4] Art/Samen, [5] Pflanzdatum, [6] Erntedatum, [7] Verfügbar, [8] RaumID, [9] Raum</returns>
        public List<string>? HolenCannabis(string code)
        {
            // Returns the row only when exactly one plant matches; no match or several matches
            // give null.
            var Zeilen = DBC.AbfrageListe(SqlCannabis + " AND code LIKE '" + SqlText(code) + "'");

            if (Zeilen.Count == 1)
            {
                return Zeilen[0];
            }

            return null;
        }

        /// <summary>
        /// Holen der Cannabispflanzen
        /// </summary>
        /// <returns>[0] code, [1] artID, [2] Sorte, [3] Züchter, [4] Art/Samen, [5] Pflanzdatum, [6] Erntedatum, [7] Verfügbar, [8] RaumID, [9] Raum</returns>
        public List<List<string>> HolenCannabis()
        {
            return DBC.AbfrageListe(SqlCannabis);
        }

        /// <summary>
        /// Creates anzPflanzen plant rows in one INSERT and returns their codes, or null if the
        /// insert fails. The seed counts decide each plant's art in order, and the rest become
        /// cuttings. anzStecklinge is not read; anzPflanzen of 0 leaves an empty value list whose
        /// trim throws.
        /// </summary>
        public List<string>? HinzuCannabis(string artikelID, int anzPflanzen, int anzSamenF, int anzSamenR, int anzSamenA, int anzStecklinge)
        {
            var Codes = ErzeugeCodes(ArtikelArtCannabis, artikelID, anzPflanzen);
            var Datum = DBC.DateTimeToDBDate(DateTime.Today);
            var Werte = "";
            for (int i = 0; i < Codes.Count; i++)
            {
                var Art = "";
                // Example: anzPflanzen 5, F 2, R 1, A 0 give F, F, R, -, -.
                if (i < anzSamenF)
                {
                    Art = SamenArtFeminin;
                }
                else if (i < anzSamenF + anzSamenR)
                {
                    Art = SamenArtRegulär;
                }
                else if (i < anzSamenF + anzSamenR + anzSamenA)
                {
                    Art = SamenArtAuto;
                }
                else
                {
                    Art = SamenArtSteckling;
                }
                // Today's date is written as pflanzdatum, letzte and kosten_update, so room costs
                // for a new plant start counting from today.
                Werte += "('" + Codes[i] + "'," + artikelID + ",'" + Datum + "','" + Datum + "','" + Datum + "','" + Art + "'), ";
            }
            Werte = Werte.Substring(0, Werte.Length - 2);
            if (!DBC.Abfrage("INSERT INTO cannabis (code, artikel_id, pflanzdatum, letzte, kosten_update, art) VALUES " + Werte))
            {
                return null;
            }
            return Codes;
        }

        /// <summary>
        /// Sets the letzte timestamp that the overview and statistics filter and sort on.
        /// HinzuTagebuch calls it for each plant in an entry.
        /// </summary>
        private bool AktualisierungCannabis(string code, string dbDateTime)
        {
            return DBC.Abfrage("UPDATE cannabis SET letzte = '" + dbDateTime + "' WHERE code LIKE '" + SqlText(code) + "'");
        }

        /// <summary>
        /// Sets the harvest date to today. The room link and the flower and trim rows are handled
        /// by other calls.
        /// </summary>
        public bool ErnteCannabis(string code)
        {
            return DBC.Abfrage("UPDATE cannabis SET erntedatum = '" + DBC.DateTimeToDBDate(DateTime.Today) + "' WHERE code LIKE '" + SqlText(code) + "'");
        }

        /// <summary>
        /// Links each plant to a flower lot and a trim lot with its harvested weights, using two
        /// multi-row INSERTs. The index i runs over codesCannabis, and blüten and trim must have at
        /// least as many entries.
        /// </summary>
        public bool TrocknungCannabis(List<string> codesCannabis, List<string> codesBlüte, List<double> blüten, List<string> codesTrim, List<double> trim)
        {
            var WerteBlüte = "";
            var WerteTrim = "";
            for (int i = 0; i < codesCannabis.Count; i++)
            {
                // A single flower or trim code pools every plant into that lot; otherwise plant i
                // goes to code i. Example: codesBlüte {B1} with three plants links all three to
                // B1.
                var codeBlüte = codesBlüte.Count > 1 ? codesBlüte[i] : codesBlüte[0];
                var codeTrim = codesTrim.Count > 1 ? codesTrim[i] : codesTrim[0];
                WerteBlüte += "('" + SqlText(codesCannabis[i]) + "','" + SqlText(codeBlüte) + "'," + DBC.DoubleToDBDecimal(blüten[i]) + "), ";
                WerteTrim += "('" + SqlText(codesCannabis[i]) + "','" + SqlText(codeTrim) + "'," + DBC.DoubleToDBDecimal(trim[i]) + "), ";
            }
            WerteBlüte = WerteBlüte.Substring(0, WerteBlüte.Length - 2);
            WerteTrim = WerteTrim.Substring(0, WerteTrim.Length - 2);
            var ErfolgBlüte = DBC.Abfrage("INSERT INTO cannabis_has_bluete (cannabis_code, bluete_code, erntegewicht) VALUES " + WerteBlüte);
            var ErfolgTrim = DBC.Abfrage("INSERT INTO cannabis_has_trim (cannabis_code, trim_code, erntegewicht) VALUES " + WerteTrim);
            // Both INSERTs run even when the first one fails. The result is true only when both
            // succeeded.
            return ErfolgBlüte && ErfolgTrim;
        }

        /// <summary>
        /// Holen der Blüten
        /// </summary>
        /// <returns>[0]BlüteCode, [1]artID, [2] Sorte, [3]Datum, [4]THC, [5]CBD, [6]MHD, [7]Erntegewicht, [8]Restgewicht</returns>
        public List<List<string>> HolenBlüten()
        {
            return DBC.AbfrageListe(SqlBluete);
        }

        /// <summary>
        /// Holen der Blüte
        /// </summary>
        /// <param name="code">EinzelBlütenCode</param>
        /// <returns>[0] code, [1] artID, [2] Sorte, [3] Datum, [4] THC, [5] CBD, [6] MHD, [7] Erntegewicht, [8] Restgewicht</returns>
        public List<string>? HolenBlüten(string code)
        {
            // Returns the row only when exactly one flower lot matches the code.
            var Zeilen = DBC.AbfrageListe(SqlBluete + " AND code LIKE '" + SqlText(code) + "'");

            if (Zeilen.Count == 1)
            {
                return Zeilen[0];
            }

            return null;
        }

        /// <summary>
        /// Hinzufügen neuer Blüte - mehrfach wenn notwendig.
        /// </summary>
        /// <param name="artikelID">ArtikelID</param>
        /// <param name="erntegewicht">Gewichte der Blüten</param>
        /// <returns>Generierte Codes</returns>
        public List<string>? HinzuBlüte(string artikelID, List<double> erntegewicht)
        {
            // Creates one flower lot per weight entry and returns the new codes, or null if the
            // INSERT fails. THC and CBD are not set here; ÄndernBlüte sets them later.
            var Codes = ErzeugeCodes(ArtikelArtBlüte, artikelID, erntegewicht.Count);
            var Werte = "";
            for (int i = 0; i < Codes.Count; i++)
            {
                var g = DBC.DoubleToDBDecimal(erntegewicht[i]);
                var heute = DateTime.Today;
                // The harvest weight and the remaining weight both start at g. mhd is today plus
                // MonateMHD months.
                Werte += "('" + Codes[i] + "'," + artikelID + ",'" + DBC.DateTimeToDBDate(heute) + "','" 
                    + DBC.DateTimeToDBDate(heute.AddMonths(MonateMHD)) + "'," + g + "," + g + "), ";
            }
            Werte = Werte.Substring(0, Werte.Length - 2);

            if (!DBC.Abfrage("INSERT INTO bluete (code, artikel_id, datum, mhd, erntegewicht, restgewicht) VALUES " + Werte))
            {
                return null;
            }

            return Codes;
        }

        /// <summary>
        /// Updates only the THC and CBD values of the lot; the weights stay unchanged.
        /// </summary>
        public bool ÄndernBlüte(string codeBlüte, double thc, double cbd)
        {
            return DBC.Abfrage("UPDATE bluete SET thc =" + DBC.DoubleToDBDecimal(thc) + ", cbd =" + DBC.DoubleToDBDecimal(cbd) + " WHERE code LIKE '" + SqlText(codeBlüte) + "'");
        }

        /// <summary>
        /// Subtracts from the remaining weight relative to its current value. Called by HinzuHasch
        /// for each flower share used.
        /// </summary>
        public bool BestandsabzugBlüte(string code, double abzugGewicht)
        {
            return DBC.Abfrage("UPDATE bluete SET restgewicht = restgewicht - " + DBC.DoubleToDBDecimal(abzugGewicht) + " WHERE code LIKE '" + SqlText(code) + "'");
        }

        /// <summary>
        /// Holen der Trim
        /// </summary>
        /// <param name="code">EinzelTrimCode</param>
        /// <returns>[0] code, [1] artID, [2] Sorte, [3] Datum, [4] erntegewicht, [5] restgewicht</returns>
        public List<string>? HolenTrim(string code)
        {
            // Returns the row only when exactly one trim lot matches.
            var Zeilen = DBC.AbfrageListe(SqlTrim + " AND code LIKE '" + SqlText(code) + "'");

            if (Zeilen.Count == 1)
            {
                return Zeilen[0];
            }

            return null;
        }

        /// <summary>
        /// Hinzufügen neue Trims - mehrfach wenn notwendig.
        /// </summary>
        /// <param name="artikelID">Artikel-ID</param>
        /// <param name="erntegewicht">Gewicht der Trims</param>
        /// <returns>Generierte Codes</returns>
        public List<string>? HinzuTrim(string artikelID, List<double> erntegewicht)
        {
            // Creates one trim lot per weight entry, with harvest and remaining weight equal, and
            // returns the codes or null.
            var Codes = ErzeugeCodes(ArtikelArtTrim, artikelID, erntegewicht.Count);
            var Werte = "";
            for (int i = 0; i < Codes.Count; i++)
            {
                var g = DBC.DoubleToDBDecimal(erntegewicht[i]);
                Werte += "('" + Codes[i] + "'," + artikelID + ",'" + DBC.DateTimeToDBDate(DateTime.Today) + "'," + g + "," + g + "), ";
            }
            Werte = Werte.Substring(0, Werte.Length - 2);
            if (!DBC.Abfrage("INSERT INTO trim (code, artikel_id, datum, erntegewicht, restgewicht) VALUES " + Werte))
            {
                return null;
            }
            return Codes;
        }

        /// <summary>
        /// Sets both weights absolutely, unlike the relative BestandsabzugTrim.
        /// </summary>
        public bool ÄndernTrim(string codeTrim, double erntegewicht, double restgewicht)
        {
            return DBC.Abfrage("UPDATE trim SET erntegewicht =" + DBC.DoubleToDBDecimal(erntegewicht)+ ", restgewicht =" + DBC.DoubleToDBDecimal(restgewicht) + " WHERE code LIKE '" + SqlText(codeTrim) + "'");
        }

        public bool BestandsabzugTrim(string code, double abzugGewicht)
        {
            return DBC.Abfrage("UPDATE trim SET restgewicht = restgewicht - " + DBC.DoubleToDBDecimal(abzugGewicht) + " WHERE code LIKE '" + SqlText(code) + "'");
        }

        public List<string>? HolenHasch(string code)
        {
            // SqlHasch has no WHERE, so a full WHERE clause is appended here.
            var Zeilen = DBC.AbfrageListe(SqlHasch + " WHERE code LIKE '" + SqlText(code) + "'");

            if (Zeilen.Count == 1)
            {
                return Zeilen[0];
            }

            return null;
        }

        /// <summary>
        /// Creates one hash lot, then links it to its flower and trim inputs and deducts the grams
        /// used from each input lot. It returns the new code once the hash row exists; the results
        /// of the link INSERTs and deductions are not checked. Null means the hash row itself was
        /// not inserted.
        /// </summary>
        public string? HinzuHasch(string titel, double gewicht, List<AktionDetails> details)
        {
            // The article part is "0" because a hash lot belongs to no single strain.
            var code = ErzeugeCodes(ArtikelArtHasch, "0", 1)[0];
            var heute = DateTime.Today;
            var g = DBC.DoubleToDBDecimal(gewicht);

            if (DBC.Abfrage("INSERT INTO hasch (code, titel, produktionsdatum, mhd, produktionsgewicht, restgewicht) "
                + "VALUES ('" + code + "','" + SqlText(titel) + "','" + DBC.DateTimeToDBDate(heute) + "','" + DBC.DateTimeToDBDate(heute.AddMonths(MonateMHD))
                + "'," + g + "," + g + ")"))
            {
                var b = "";
                var t = "";
                foreach (var eintrag in details)
                {
                    // Entries are classified by the first character of their code; entries whose
                    // code starts with neither the flower nor the trim letter are neither linked
                    // nor deducted.
                    var prefix = eintrag.Code.Substring(0, 1);
                    if (prefix == ArtikelArtBlüte)
                    {
                        b += "('" + code + "','" + SqlText(eintrag.Code) + "'," + DBC.DoubleToDBDecimal(eintrag.Menge1) + "), ";
                        BestandsabzugBlüte(eintrag.Code, eintrag.Menge1);
                    }
                    else if (prefix == ArtikelArtTrim)
                    {
                        t += "('" + code + "','" + SqlText(eintrag.Code) + "'," + DBC.DoubleToDBDecimal(eintrag.Menge1) + "), ";
                        BestandsabzugTrim(eintrag.Code, eintrag.Menge1);
                    }
                }
                // Each link INSERT runs only when at least one matching entry produced a tuple.
                if (b.Length > 0)
                {
                    b = b.Substring(0, b.Length - 2);
                    DBC.Abfrage("INSERT INTO hasch_has_bluete (hasch_code, bluete_code, gewicht) VALUES " + b);
                }
                if (t.Length > 0)
                {
                    t = t.Substring(0, t.Length - 2);
                    DBC.Abfrage("INSERT INTO hasch_has_trim (hasch_code, trim_code, gewicht) VALUES " + t);
                }
                return code;
            }
            return null;
        }

        /// <summary>
        /// Updates only the THC and CBD values of the hash lot.
        /// </summary>
        public bool ÄndernHasch(string codeHasch, double thc, double cbd)
        {
            return DBC.Abfrage("UPDATE hasch SET thc =" + DBC.DoubleToDBDecimal(thc) + ", cbd =" + DBC.DoubleToDBDecimal(cbd) + " WHERE code LIKE '" + SqlText(codeHasch) + "'");
        }

        /// <summary>
        /// Static, so it is shared by all instances. It holds the last diary timestamp handed out,
        /// which lets HinzuTagebuch give each call a distinct second.
        /// </summary>
        private static DateTime LetzteTagebuchZeit;

        /// <summary>
        /// Hinzufügen eines Eintrag zur Tagebuch-Tabelle
        /// </summary>
        /// <param name="aktion">Angabe eines gültigen Aktions-ENUM</param>
        /// <param name="raumID">Raum-ID</param>
        /// <param name="cannabisCodes">Liste von Cannabis-Codes, die die selbe Aktion erhalten</param>
        /// <param name="materialIDs">Angabe der verwendeten Materialen, mit Anzahl und Angabe der Verwendung, sonst null</param>
        /// <param name="freitext">Freitextfeld, sonst ""</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuTagebuch(string aktion, string raumID, List<string> cannabisCodes, ObservableCollection<AktionDetails>? materialIDs = null
            , string freitext = "", List<int>? anzahl = null, bool anzeigenTagebuch = true)
        {
            // Writes one diary row, one link row per plant (which also sets each plant's letzte),
            // and optionally one row per material, all keyed by the same timestamp and PersonID.
            // It returns false if the diary row fails; a later failure returns false while the
            // rows written so far remain. cannabisCodes must not be empty, because the trim of the
            // empty value list would throw.
            var Jetzt = DateTime.Now;
            // Drops the fraction of a second. Example: 10:15:30.750 becomes 10:15:30.
            Jetzt = Jetzt.AddTicks(-(Jetzt.Ticks % TimeSpan.TicksPerSecond));
            // Keeps the timestamps strictly increasing: if the current second is not later than
            // the last one, the last one plus one second is used. Example: two calls within
            // 10:15:30 get 10:15:30 and 10:15:31.
            LetzteTagebuchZeit = Jetzt > LetzteTagebuchZeit ? Jetzt : LetzteTagebuchZeit.AddSeconds(1);
            var Zeit = DBC.DateTimeToDBDateTime(LetzteTagebuchZeit, true);

            // raumID goes in unquoted. anzeigenTagebuch becomes anzeigen 1 or 0, and the history
            // and overview queries show only rows with 1.
            var Erfolg = DBC.Abfrage("INSERT INTO tagebuch (datum, person_id, raum_id, aktion, freitext, anzeigen) VALUES ('" + Zeit + "', " + PersonID + "," + raumID + ",'" + SqlText(aktion) + "','" + SqlText(freitext) + "'," + (anzeigenTagebuch ? 1 : 0) + ")");

            if (Erfolg)
            {
                var c = "";
                for (int i = 0; i < cannabisCodes.Count; i++)
                {
                    // anzahl, when given, must have an entry for each code index; without it,
                    // every link gets 0.
                    c += "('" + Zeit + "'," + PersonID + ",'" + SqlText(cannabisCodes[i]) + "'," + (anzahl != null ? anzahl[i] : "0") + "), ";
                    AktualisierungCannabis(cannabisCodes[i], Zeit);
                }
                c = c.Substring(0, c.Length - 2);
                Erfolg = DBC.Abfrage("INSERT INTO tagebuch_has_cannabis (tagebuch_datum, tagebuch_person_id, cannabis_code, anzahl) VALUES " + c);

                if (Erfolg && materialIDs != null)
                {
                    c = "";
                    foreach (var m in materialIDs)
                    {
                        // Each material is stored with Menge1 and EinheitID1, the same values
                        // AktualisierungKosten prices.
                        c += "('" + Zeit + "'," + PersonID + "," + m.ArtikelID + "," + DBC.DoubleToDBDecimal(m.Menge1) + "," + m.EinheitID1 + "), ";
                    }
                    c = c.Substring(0, c.Length - 2);
                    Erfolg = DBC.Abfrage("INSERT INTO tagebuch_has_material (tagebuch_datum, tagebuch_person_id, material_id, anzahl, einheit_id) VALUES " + c);
                }
                return Erfolg;
            }

            return false;
        }

        /// <summary>
        /// Tausch einer Einheit.
        /// Umrechnung auf z.B. Milliliter => Liter
        /// </summary>
        /// <param name="materialiD">Material-ID</param>
        /// <param name="alteEinheitID">Alte Einheit</param>
        /// <param name="neueEinheitID">Neue Einheit</param>
        /// <returns>Erfolgsstatus</returns>
        public bool ÄndernEinheit(string materialiD, string alteEinheitID, string neueEinheitID)
        {
            // The new unit is the target and the old unit the source, so the stored quantities are
            // scaled by EinheitenMultiplikator. Example: a new ID higher than the old one gives
            // 0.001, so 500 becomes 0.5.
            var Multiplikator = EinheitenMultiplikator(neueEinheitID, alteEinheitID);

            // Only diary material rows of this material that still carry the old unit are
            // converted.
            return DBC.Abfrage("UPDATE tagebuch_has_material SET einheit_id = " + neueEinheitID + ", anzahl = anzahl * " + DBC.DoubleToDBDecimal(Multiplikator) + " WHERE material_id = " + materialiD + " AND einheit_id = " + alteEinheitID);
        }

        /// <summary>
        /// Hinzufügen eines bzw. Ändern, wenn eine CannabisCode vorhanden ist, Raum-ID
        /// </summary>
        /// <param name="code">Cannabis-CODE</param>
        /// <param name="raumID">Raum-ID</param>
        /// <returns>Erfolgsmeldung</returns>
        public bool HinzuRaumCannabis(string code, string raumID)
        {
            // When the insert collides with an existing key, ON DUPLICATE KEY UPDATE replaces the
            // room instead. That moves a plant if its code is the key of the link table.
            return DBC.Abfrage("INSERT INTO cannabis_has_raum (cannabis_code, raum_id) VALUES ('" + SqlText(code) + "', " + raumID + ") ON DUPLICATE KEY UPDATE raum_id = " + raumID);
        }

        /// <summary>
        /// Entfernen einer Pflanze von einem Raum. 
        /// Sollte eine Pflanze als "entfernt" gemeldet werden, z.B. wegen Ernte
        /// </summary>
        public bool EntferneRaumCannabis(string code)
        {
            // Removes every room link of the plant. Vernichtung calls it after marking plants as
            // destroyed.
            return DBC.Abfrage("DELETE FROM cannabis_has_raum WHERE cannabis_code LIKE '" + SqlText(code) + "'");
        }

        /// <summary>
        /// Adds the full price of the given materials to every listed plant. The total is not
        /// divided among the plants, so 1.25 of material booked for three plants adds 1.25 to each.
        /// </summary>
        public void AktualisierungKosten(List<string> codes, ObservableCollection<AktionDetails> material)
        {
            double Kosten = 0;

            foreach (var mat in material)
            {
                // Materials without a row are skipped and add nothing.
                var Kalk = DBC.AbfrageListe("SELECT kosten, kosten_einheit_id FROM material WHERE id = " + mat.ArtikelID);
                if (Kalk.Count > 0)
                {
                    // The material's price unit is the target and the booked unit is the source,
                    // so quantities are converted to the price unit before multiplying.
                    var Multiplikator = EinheitenMultiplikator(Kalk[0][1], mat.EinheitID1);

                    Kosten += Convert.ToDouble(Kalk[0][0].Replace(".", ",")) * mat.Menge1 * Multiplikator;
                }
            }
            foreach (var pflanze in codes)
            {
                DBC.Abfrage("UPDATE cannabis SET kosten_material = kosten_material + " + DBC.DoubleToDBDecimal(Kosten) + " WHERE code LIKE '" + SqlText(pflanze) + "'");
            }
        }

        /// <summary>
        /// Adds each plant's share of the room's running cost for every day since its
        /// kosten_update, up to bis. The daily room cost is divided evenly over the plants
        /// currently in the room.
        /// </summary>
        public void AktualisierungKosten(string raumID, DateTime bis)
        {
            double KostenRaum = 0;
            // Returns the daily energy (fix), the weiteres amount and the plant count n for one
            // room. Strom[0] assumes the settings row exists.
            var Kalk = DBC.AbfrageListe("SELECT " + SqlStatistikRaumHelfer + ", weiteres, (SELECT COUNT(cannabis_code) FROM cannabis_has_raum WHERE raum_id = " + raumID + ") AS n FROM raum WHERE id = " + raumID);
            var Strom = DBC.AbfrageListe("SELECT strompreis FROM einstellungen");

            if (Kalk.Count > 0)
            {
                // (energy × electricity price + weiteres) / plants. Example: 14.4 × 0.30 = 4.32,
                // plus 0.68 gives 5.0, and 5 plants give 1.0 per plant per day. With no plants the
                // result is not finite, but the UPDATE below then matches no rows.
                KostenRaum =
                    (Convert.ToDouble(Kalk[0][0].Replace(".", ",")) * Convert.ToDouble(Strom[0][0].Replace(".", ","))
                    + Convert.ToDouble(Kalk[0][1].Replace(".", ",")))
                    / Convert.ToDouble(Kalk[0][2].Replace(".", ","));
            }

            var bisDatum = DBC.DateTimeToDBDate(bis);
            // DATEDIFF gives whole days since the last cost update, and the same statement moves
            // kosten_update to bis. The kosten_update < bis condition stops a second call for the
            // same date from counting those days again. Example: 1.0 per day and 3 days add 3.0.
            DBC.Abfrage("UPDATE cannabis SET kosten_raum = kosten_raum + " + DBC.DoubleToDBDecimal(KostenRaum) + " * DATEDIFF('" + bisDatum 
                + "', kosten_update), kosten_update = '" + bisDatum + "' WHERE kosten_update < '" + bisDatum 
                + "' AND code IN (SELECT cannabis_code FROM cannabis_has_raum WHERE raum_id = " + raumID + ")");
        }

        /// <summary>
        /// Holen aller Pflanzen in einem bestimmten Zeitraum
        /// </summary>
        /// <returns>[0]artikelID, [1]sorte, [2]züchter, [3]code, [4]pflanzdatum, [5]erntedatum, [6]vernichtet, [7]steck, [8]raum, [9]bluete, [10]trims, [11]letztes</returns>
        public List<List<string>> HoleÜbersichtPflanzen(DateTime start, DateTime ende)
        {
            // The end date is moved one day on so that the whole last day falls inside BETWEEN on
            // letzte.
            return DBC.AbfrageListe(SqlÜbersichtPflanzen.Replace(REPLACE1, "AND letzte BETWEEN '" + DBC.DateTimeToDBDateTime(start, false) + "' AND '" + DBC.DateTimeToDBDateTime(ende.AddDays(1), false) + "'"));
        }

        /// <summary>
        /// Holen aller Pflanzen
        /// </summary>
        /// <param name="imRaum">true nur Pflanzen im Raum, false alle Pflanzen</param>
        /// <returns>[0]artikelID, [1]sorte, [2]züchter, [3]code, [4]pflanzdatum, [5]erntedatum, [6]vernichtet, [7]steck, [8]raum, [9]bluete, [10]trims, [11]letztes</returns>
        public List<List<string>> HoleÜbersichtPflanzen(bool imRaum)
        {
            // With imRaum, only plants currently in a room, or plants marked vernichtet = 1, are
            // listed; otherwise the filter is empty and all plants come back.
            return DBC.AbfrageListe(SqlÜbersichtPflanzen.Replace(REPLACE1, imRaum ? "AND (code IN (SELECT cannabis_code FROM cannabis_has_raum) OR vernichtet = 1)" : ""));
        }

        /// <summary>
        /// Bestandsaufnahme alle bestehender Pflanzen pro Raum
        /// </summary>
        /// <param name="raumID">ID von Raum</param>
        /// <returns>[0]artikelID, [1]sorte, [2]züchter, [3]code, [4]pflanzdatum, [5]erntedatum, [6]vernichtet, [7]steck, [8]raum, [9]bluete, [10]trims, [11]letztes</returns>
        public List<List<string>> HoleÜbersichtPflanzen(string raumID)
        {
            // Lists the plants currently linked to the given room; raumID goes in unquoted.
            return DBC.AbfrageListe(SqlÜbersichtPflanzen.Replace(REPLACE1, "AND code IN (SELECT cannabis_code FROM cannabis_has_raum WHERE raum_id = " + raumID + ") "));
        }

        /// <summary>
        /// Holend er Historie für eine Pflanze, absteigend: vom neu zum alt.
        /// </summary>
        /// <param name="code">Code von Cannabis</param>
        /// <returns>[0]Anzahl, [1]aktion, [2]datum, [3]person, [4]raum, [5]material, [6]freitext</returns>
        public List<List<string>> HoleHistorieCannabis(string code)
        {
            // One row per diary entry of the plant: COUNT becomes the constant 1 and no grouping
            // applies, because the plant filter leaves one link per entry.
            return DBC.AbfrageListe(SqlHistorieCannabis.Replace(REPLACE1, "AND cannabis_code LIKE '" + SqlText(code) + "' ").Replace(COUNT, "1").Replace(GROUP, ""));
        }

        /// <summary>
        /// Holend er Historie für eine Person, absteigend: vom neu zum alt.
        /// </summary>
        /// <param name="personID">ID der Peson</param>
        /// <param name="monat">Monat bei der Abfrage beschränken</param>
        /// <param name="jahr">Jahr bei der Abfrage beschränken</param>
        /// <returns>[0] Anzahl, [1]aktion, [2]datum, [3]person, [4]raum, [5]material, [6]freitext</returns>
        public List<List<string>> HoleHistoriePerson(string personID, string monat, string jahr)
        {
            // Entries of one person in one month. COUNT(datum) with GROUP BY datum collapses the
            // per-plant rows, so anz is the number of plants in each entry.
            return DBC.AbfrageListe(SqlHistorieCannabis.Replace(REPLACE1, "AND person.ID = " + personID + " AND MONTH(datum) = " + monat + " AND YEAR(datum) = " + jahr + " ").Replace(COUNT, "COUNT(datum)").Replace(GROUP, "GROUP BY datum"));
        }

        /// <summary>
        /// Holend er Historie für eine Aktion, absteigend: vom neu zum alt.
        /// </summary>
        /// <param name="aktion">AktionENUM als String</param>
        /// <param name="monat">Monat bei der Abfrage beschränken</param>
        /// <param name="jahr">Jahr bei der Abfrage beschränken</param>
        /// <returns>[0] Anzahl, [1]aktion, [2]datum, [3]person, [4]raum, [5]material, [6]freitext</returns>
        public List<List<string>> HoleHistorieAktion(string aktion, string monat, string jahr)
        {
            // Same grouping as the person history, filtered by action name and month.
            return DBC.AbfrageListe(SqlHistorieCannabis.Replace(REPLACE1, "AND aktion LIKE '" + SqlText(aktion) + "' AND MONTH(datum) = " + monat + " AND YEAR(datum) = " + jahr + " ").Replace(COUNT, "COUNT(datum)").Replace(GROUP, "GROUP BY datum"));
        }

        /// <summary>
        /// Mitarbeiter vernichtet Pflanzen, Warenausgang wird automatisch gebucht
        /// </summary>
        public bool Vernichtung(List<AktionDetails> details, bool istMenge3, bool anzeigenTagebuch)
        {
            // Books out destruction in four stages: outbound rows with stock deductions for items
            // with quantities, marking of plants whose Menge1 is 0, material deductions, and
            // finally the state change and diary entry for destroyed plant codes. The return value
            // reflects the outbound stage only, and is true when that stage does not run.
            var Erfolg = true;
            var Pflanzen = new List<string>();
            // The outbound record is written only when at least one non-material item has a
            // positive total of its four quantities.
            if (details.Where(x => x.IstMaterial == false && x.Menge1 + x.Menge2 + x.Menge3 + x.Menge4 > 0).Count() > 0)
            {
                var Zeit = DBC.DateTimeToDBDateTime(DateTime.Now, true);

                Erfolg = DBC.Abfrage("INSERT INTO warenausgang (datum, person1_id, vernichtung) VALUES ('" + Zeit + "', " + PersonID + ",1)");
                if (Erfolg)
                {
                    var letztesPräfix = "";
                    var fremdeSpalte = "";
                    var tabelle = "";
                    var n = "";
                    var pos = 0;
                    foreach (var v in details.Where(x => x.IstMaterial == false && x.Menge1 + x.Menge2 + x.Menge3 + x.Menge4 > 0))
                    {
                        // Items without a code are seed or cutting positions of a strain and are
                        // grouped under the key "Artikel".
                        var Neu = v.Code.Length > 0 ? v.Code.Substring(0, 1) : "Artikel";
                        // Consecutive items with the same prefix share one multi-row INSERT. When
                        // the prefix changes, the pending batch is sent with the previous
                        // foreign-key column, and a new column and stock table are selected.
                        if (letztesPräfix != Neu)
                        {
                            if (fremdeSpalte.Length > 0)
                            {
                                n = n.Substring(0, n.Length - 2);
                                DBC.Abfrage("INSERT INTO warenausgang_has_artikel (warenausgang_datum, warenausgang_person_id, artikel_id, position, gewicht, " + fremdeSpalte + ") VALUES " + n);
                                n = "";
                            }
                            letztesPräfix = Neu;
                            switch (Neu)
                            {
                                case ArtikelArtCannabis:
                                    fremdeSpalte = "cannabis_code";
                                    tabelle = "";
                                    break;
                                case ArtikelArtHasch:
                                    fremdeSpalte = "hasch_code";
                                    tabelle = "hasch";
                                    break;
                                case ArtikelArtTrim:
                                    fremdeSpalte = "trim_code";
                                    tabelle = "trim";
                                    break;
                                case ArtikelArtBlüte:
                                    fremdeSpalte = "bluete_code";
                                    tabelle = "bluete";
                                    break;
                                case "Artikel":
                                    fremdeSpalte = "art";
                                    break;
                            }
                        }
                        if (v.Code.Length > 0)
                        {
                            // istMenge3 chooses Menge3 instead of Menge1 as the booked weight; the
                            // same value is deducted from the lot's remaining weight.
                            var g = DBC.DoubleToDBDecimal(istMenge3 ? v.Menge3 : v.Menge1);
                            n += "('" + Zeit + "'," + PersonID + "," + (v.ArtikelID.Length > 0 ? v.ArtikelID : "NULL") + "," + pos + "," + g + ", '" + SqlText(v.Code) + "'), ";
                            if (tabelle.Length > 0)
                            {
                                DBC.Abfrage("UPDATE " + tabelle + " SET restgewicht = restgewicht - " + g + " WHERE code LIKE '" + SqlText(v.Code) + "'");
                            }
                            else if (Neu == ArtikelArtCannabis)
                            {
                                // Plant codes are collected rather than deducted; their state and
                                // diary entry are handled after all stages.
                                Pflanzen.Add(v.Code);
                            }
                        }
                        else
                        {
                            // Menge1..Menge4 map by index to the seed letters and stock columns in
                            // SamenArtReihenfolge and SamenArtSpalte. Each positive amount writes
                            // its own outbound row and lowers that stock. Example: Menge2 = 3
                            // writes art 'R' and lowers bestand_samen_regular by 3.
                            var Samen = new List<double>() { v.Menge1, v.Menge2, v.Menge3, v.Menge4 };
                            for (int i = 0; i < SamenArtReihenfolge.Count; i++)
                            {
                                if (Samen[i] > 0)
                                {
                                    var g = DBC.DoubleToDBDecimal(Samen[i]);

                                    n += "('" + Zeit + "'," + PersonID + "," + v.ArtikelID + "," + pos + "," + g + ", '" + SamenArtReihenfolge[i] + "'), ";
                                    DBC.Abfrage("UPDATE artikel SET " + SamenArtSpalte[i] + " = " + SamenArtSpalte[i] + " - " + g + " WHERE id = " + v.ArtikelID);
                                }
                            }
                        }
                        // pos advances once per item, so several seed rows from the same item
                        // share one position number.
                        pos++;
                    }
                    // Sends the last pending batch. Its result becomes the method's return value.
                    n = n.Substring(0, n.Length - 2);
                    Erfolg = DBC.Abfrage("INSERT INTO warenausgang_has_artikel (warenausgang_datum, warenausgang_person_id, artikel_id, position, gewicht, " + fremdeSpalte + ") VALUES " + n);
                }
                else
                {
                    return false;
                }
            }

            // Non-material items with Menge1 of 0 lose their room link and are marked vernichtet =
            // 1, without any outbound row.
            if (details.Where(x => x.IstMaterial == false && x.Menge1 == 0).Count() > 0)
            {
                var wo = "";
                var wo2 = "";
                foreach (var p in details.Where(x => x.IstMaterial == false && x.Menge1 == 0))
                {
                    wo += "code LIKE '" + SqlText(p.Code) + "' OR ";
                    wo2 += "cannabis_code LIKE '" + SqlText(p.Code) + "' OR ";
                }
                wo = wo.Substring(0, wo.Length - 4);
                wo2 = wo2.Substring(0, wo2.Length - 4);
                DBC.Abfrage("DELETE FROM cannabis_has_raum WHERE " + wo2);
                DBC.Abfrage("UPDATE cannabis SET vernichtet = 1 WHERE " + wo);
            }

            // Materials are deducted by Menge1, whatever istMenge3 says; the UPDATE results are
            // not collected.
            if (details.Where(x => x.IstMaterial == true).Count() > 0)
            {
                foreach (var m in details.Where(x => x.IstMaterial == true))
                {
                    var n = DBC.DoubleToDBDecimal(m.Menge1);
                    DBC.Abfrage("UPDATE material SET bestand = bestand - " + n + " WHERE id = " + m.ArtikelID);
                }
            }
            // Plant codes booked out above are set to vernichtet = 2 and removed from their room
            // only when anzeigenTagebuch is true. The Vernichtung diary entry is written in both
            // cases, with the flag deciding whether it is visible.
            if (Pflanzen.Count > 0)
            {
                var wo = "";
                foreach (var p in Pflanzen)
                {
                    wo += "code LIKE '" + SqlText(p) + "' OR ";
                }
                wo = wo.Substring(0, wo.Length - 4);
                if (anzeigenTagebuch)
                {
                    DBC.Abfrage("UPDATE cannabis SET vernichtet = 2 WHERE " + wo);
                    Pflanzen.ForEach(p => EntferneRaumCannabis(p));
                }
                HinzuTagebuch(AppShell.AktionArt.Vernichtung.ToString(), "1", Pflanzen, null, "", null, anzeigenTagebuch);
            }

            return Erfolg;
        }

        /// <summary>
        /// Records a sale by PersonID to käuferID (NULL when empty). Each positive quantity of each
        /// item becomes an outbound row, batched by code prefix as in Vernichtung, and the stocks
        /// of the sold items are lowered. It returns the result of the last batch INSERT. At least
        /// one positive quantity is required, otherwise the final trim meets an empty string.
        /// </summary>
        public bool Verkauf(List<AktionDetails> details, string käuferID)
        {
            var Zeit = DBC.DateTimeToDBDateTime(DateTime.Now, true);

            if (DBC.Abfrage("INSERT INTO warenausgang (datum, person1_id, person2_id, vernichtung) VALUES ('" + Zeit + "'," + PersonID + "," + (käuferID.Length > 0 ? käuferID : "NULL") + ",0)"))
            {
                var letztesPräfix = "";
                var fremdeSpalte = "";
                var tabelle = "";
                var n = "";
                var pos = 0;
                for (int i = 0; i < details.Count; i++)
                {
                    var artID = details[i].ArtikelID;
                    // An empty code gives the key "-", which the switch's default maps to the art
                    // column for seed and cutting positions.
                    var Neu = details[i].Code.Length > 0 ? details[i].Code.Substring(0, 1) : "-";
                    // A positive Menge4 marks cutting quantities, which lower bestand_steckling
                    // further below.
                    var istSteckling = details[i].Menge4 > 0;

                    if (letztesPräfix != Neu)
                    {
                        if (fremdeSpalte.Length > 0)
                        {
                            n = n.Substring(0, n.Length - 2);
                            DBC.Abfrage("INSERT INTO warenausgang_has_artikel (warenausgang_datum, warenausgang_person_id, artikel_id, position, gewicht, " + fremdeSpalte + ") VALUES " + n);
                            n = "";
                        }
                        letztesPräfix = Neu;
                        switch (Neu)
                        {
                            case ArtikelArtCannabis:
                                fremdeSpalte = "cannabis_code";
                                tabelle = "";
                                break;
                            case ArtikelArtHasch:
                                fremdeSpalte = "hasch_code";
                                tabelle = "hasch";
                                break;
                            case ArtikelArtTrim:
                                fremdeSpalte = "trim_code";
                                tabelle = "trim";
                                break;
                            case ArtikelArtBlüte:
                                fremdeSpalte = "bluete_code";
                                tabelle = "bluete";
                                break;
                            default:
                                fremdeSpalte = "art";
                                tabelle = "";
                                break;
                        }
                    }
                    // For art positions the four quantities carry the letters F, R, A and '-'; for
                    // coded lots each positive quantity repeats the code. Unlike Vernichtung, pos
                    // advances per row. Example: Menge1 3 and Menge4 2 give rows 'F' 3 at p and
                    // '-' 2 at p+1.
                    if (details[i].Menge1 > 0)
                    {
                        n += "('" + Zeit + "'," + PersonID + "," + (artID.Length > 0 ? artID : "NULL") + "," + pos + "," + DBC.DoubleToDBDecimal(details[i].Menge1) + ", " + (fremdeSpalte == "art" ? "'" + SamenArtFeminin + "'" : "'" + SqlText(details[i].Code) + "'") + "), ";
                        pos++;
                    }
                    if (details[i].Menge2 > 0)
                    {
                        n += "('" + Zeit + "'," + PersonID + "," + (artID.Length > 0 ? artID : "NULL") + "," + pos + "," + DBC.DoubleToDBDecimal(details[i].Menge2) + ", " + (fremdeSpalte == "art" ? "'" + SamenArtRegulär + "'" : "'" + SqlText(details[i].Code) + "'") + "), ";
                        pos++;
                    }
                    if (details[i].Menge3 > 0)
                    {
                        n += "('" + Zeit + "'," + PersonID + "," + (artID.Length > 0 ? artID : "NULL") + "," + pos + "," + DBC.DoubleToDBDecimal(details[i].Menge3) + ", " + (fremdeSpalte == "art" ? "'" + SamenArtAuto + "'" : "'" + SqlText(details[i].Code) + "'") + "), ";
                        pos++;
                    }
                    if (details[i].Menge4 > 0)
                    {
                        n += "('" + Zeit + "'," + PersonID + "," + (artID.Length > 0 ? artID : "NULL") + "," + pos + "," + DBC.DoubleToDBDecimal(details[i].Menge4) + ", " + (fremdeSpalte == "art" ? "'" + SamenArtSteckling + "'" : "'" + SqlText(details[i].Code) + "'") + "), ";
                        pos++;
                    }
                    // Flower, trim and hash lots lose Menge1 from their remaining weight. Plant
                    // codes change no stock.
                    if (tabelle.Length > 0)
                    {
                        DBC.Abfrage("UPDATE " + tabelle + " SET restgewicht = restgewicht - " + DBC.DoubleToDBDecimal(details[i].Menge1) + " WHERE code LIKE '" + SqlText(details[i].Code) + "'");
                    }
                    else if (fremdeSpalte == "art")
                    {
                        if (istSteckling)
                        {
                            // The cast comes before the negation, so 2.7 becomes 2 and then −2.
                            BestandsänderungSteckling(artID, (int)details[i].Menge4 * -1);
                        }
                        if (details[i].Menge1 + details[i].Menge2 + details[i].Menge3 > 0)
                        {
                            BestandsänderungSamen(artID, (int)details[i].Menge1 * -1, (int)details[i].Menge2 * -1, (int)details[i].Menge3 * -1);
                        }
                    }
                }
                // Sends the last pending batch, whose result is returned.
                n = n.Substring(0, n.Length - 2);
                return DBC.Abfrage("INSERT INTO warenausgang_has_artikel (warenausgang_datum, warenausgang_person_id, artikel_id, position, gewicht, " + fremdeSpalte + ") VALUES " + n);
            }

            return false;
        }

        /// <summary>
        /// Records a seed and cutting purchase: one inbound header row, one detail row per positive
        /// quantity with its type letter, and stock increases through BestandsänderungSamen and
        /// BestandsänderungSteckling. Quantities are truncated to whole pieces. At least one
        /// positive quantity is required for the final trim.
        /// </summary>
        public bool Einkauf(List<AktionDetails> detailsVermehrung, string verkäuferName, string verkäuferAdresse)
        {
            var Zeit = DBC.DateTimeToDBDateTime(DateTime.Now, true);

            if (DBC.Abfrage("INSERT INTO wareneingang (datum, person_id, lieferant, adresse) VALUES ('" + Zeit + "'," + PersonID + ",'" + SqlText(verkäuferName) + "','" + SqlText(verkäuferAdresse) + "')"))
            {
                var n = "";
                var pos = 0;
                for (int i = 0; i < detailsVermehrung.Count; i++)
                {
                    var artID = detailsVermehrung[i].ArtikelID;
                    var istSteckling = detailsVermehrung[i].Menge4 > 0;

                    if (detailsVermehrung[i].Menge1 > 0)
                    {
                        // Menge1..Menge4 map to the letters F, R, A and '-' in that order, the
                        // same order Verkauf uses.
                        n += "('" + Zeit + "'," + artID + "," + pos + "," + (int)detailsVermehrung[i].Menge1 + ",'" + SamenArtFeminin + "'), ";
                        pos++;
                    }
                    if (detailsVermehrung[i].Menge2 > 0)
                    {
                        n += "('" + Zeit + "'," + artID + "," + pos + "," + (int)detailsVermehrung[i].Menge2 + ",'" + SamenArtRegulär + "'), ";
                        pos++;
                    }
                    if (detailsVermehrung[i].Menge3 > 0)
                    {
                        n += "('" + Zeit + "'," + artID + "," + pos + "," + (int)detailsVermehrung[i].Menge3 + ",'" + SamenArtAuto + "'), ";
                        pos++;
                    }
                    if (detailsVermehrung[i].Menge4 > 0)
                    {
                        n += "('" + Zeit + "'," + artID + "," + pos + "," + (int)detailsVermehrung[i].Menge4 + ",'" + SamenArtSteckling + "'), ";
                        pos++;
                    }
                    if (istSteckling)
                    {
                        BestandsänderungSteckling(artID, (int)detailsVermehrung[i].Menge4);
                    }
                    if (detailsVermehrung[i].Menge1 + detailsVermehrung[i].Menge2 + detailsVermehrung[i].Menge3 > 0)
                    {
                        BestandsänderungSamen(artID, (int)detailsVermehrung[i].Menge1, (int)detailsVermehrung[i].Menge2, (int)detailsVermehrung[i].Menge3);
                    }
                }
                n = n.Substring(0, n.Length - 2);
                // The detail rows are keyed only by wareneingang_datum; the header stored PersonID
                // as well.
                return DBC.Abfrage("INSERT INTO wareneingang_has_vermehrung (wareneingang_datum, artikel_id, position, anzahl, art) VALUES " + n); 
            }

            return false;
        }

        /// <summary>
        /// Adds each Menge1 to its material's stock in turn. It stops with false at the first
        /// failed update, and the updates already made stay in place.
        /// </summary>
        public bool Einkauf(List<AktionDetails> detailsMaterial)
        {
            for (int i = 0; i < detailsMaterial.Count; i++)
            {
                if (!BestandsänderungMaterial(detailsMaterial[i].ArtikelID, detailsMaterial[i].Menge1))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Holen aller Bestände
        /// </summary>
        /// <param name="bestandArtikel">[0]atikelSorte, [1]züchter, [2]bestand_samen_feminin (L), [3]bestand_samen_regular (L), [4]bestand_samen_auto (L), [5]bestand_steckling (I), [6]Anzahl Cannabis (I), [7]Anzahl Stecklinge (I), [8]Gesamtgewicht Blüte (D), [9]Gesamtgewicht Trim </param>
        /// <param name="bestandBlüte">[0]bluete_code, [1]artikelSorte, [2]züchter, [3]restgewicht, [4]datum, [5]thc, [6]cbd, [7]mhd, [8]vorg</param>
        /// <param name="bestandTrim">[0]trim_code, [1]artikelSorte, [2]züchter, [3]restgewicht, [4]datum, [5]vorg</param>
        /// <param name="bestandHasch">[0]codeHasch, [1]titel, [2]produktionsdatum, [3]restgewicht, [4]thc, [5]cbd, [6]mhd</param>
        /// <param name="bestandMaterial">[0]materialarten ID, [1] Materialart, [2]name, [3]nummer, [4]bestand, [5]einheit, [6]strom, [7]verbraucht</param>
        public void HolenBestand(out List<List<string>> bestandArtikel, out List<List<string>> bestandBlüte, out List<List<string>> bestandTrim, out List<List<string>> bestandHasch, out List<List<string>> bestandMaterial)
        {
            // Runs the five stock queries in sequence. Each out list uses the positions of its
            // Index*Bestand* properties.
            bestandArtikel = DBC.AbfrageListe(SqlBestandArtikel);
            bestandBlüte = DBC.AbfrageListe(SqlBestandBlüte);
            bestandTrim = DBC.AbfrageListe(SqlBestandTrim);
            bestandHasch = DBC.AbfrageListe(SqlBestandHasch);
            bestandMaterial = DBC.AbfrageListe(SqlBestandMaterial);
        }

        /// <summary>
        /// Holen Statistik Raum
        /// </summary>
        /// <returns>[0] Name, [1] Maximum, [2] Weitere, [3] Fix, [4] Pflanzen</returns>
        public List<List<string>> HolenStatistikRaum()
        {
            return DBC.AbfrageListe(SqlStatistikRaum);
        }

        /// <summary>
        /// Holen Statistik Pflanze
        /// </summary>
        /// <returns>[0] ID, [1] Code, [2] Sorte, [3] Züchter, [4] Anbau, [5] Ernte, [6] Abgeschlossen, [7] Vernichtet, [8] Kosten Material, [9] Kosten Raum, [10] Kosten Update</returns>
        public List<List<string>> HolenStatistikPflanze(DateTime start, DateTime ende)
        {
            // Filters on the letzte activity timestamp, with the end moved one day on so that the
            // last day is included.
            return DBC.AbfrageListe(SqlStatistikPflanze.Replace(REPLACE1, "AND letzte BETWEEN '" + DBC.DateTimeToDBDateTime(start, false) + "' AND '" + DBC.DateTimeToDBDateTime(ende.AddDays(1), false) + "' "));
        }

        /// <summary>
        /// Holen Statistik Blüte
        /// </summary>
        /// <returns>[0] ID, [1] Code, [2] Sorte, [3] Züchter, [4] Gewicht, [5] Pflanzen, [6] Kosten</returns>
        public List<List<string>> HolenStatistikBlüte(DateTime start, DateTime ende)
        {
            // Filters flower lots by harvest date, with the same inclusive end day.
            return DBC.AbfrageListe(SqlStatistikBlüte.Replace(REPLACE1, "AND datum BETWEEN '" + DBC.DateTimeToDBDate(start) + "' AND '" + DBC.DateTimeToDBDate(ende.AddDays(1)) + "' "));
        }

        /// <summary>
        /// Holen Statistik Hasch
        /// </summary>
        /// <returns>[0] code, [1] titel, [2] produktionsdatum, [3] produktionsgewicht, [4] Blüten, [5] trim, [6] Kosten Blüte, [7] Kosten Trim</returns>
        public List<List<string>> HolenStatistikHasch(DateTime start, DateTime ende)
        {
            // Filters by production date. The fragment starts with WHERE because the hash template
            // has none.
            return DBC.AbfrageListe(SqlStatistikHasch.Replace(REPLACE1, "WHERE produktionsdatum BETWEEN '" + DBC.DateTimeToDBDate(start) + "' AND '" + DBC.DateTimeToDBDate(ende.AddDays(1)) + "' "));
        }

        /// <summary>
        /// Statistik Tätigkeit
        /// </summary>
        /// <returns>[0]ID, [1]Name, 2-13] Januar - Monate</returns>
        public List<List<string>> HolenStatistikTätigkeit(int jahr)
        {
            // Only the year goes into REPLACE1; the twelve month columns are already fixed in the
            // template.
            return DBC.AbfrageListe(SqlStatistikTätigkeit.Replace(REPLACE1, jahr.ToString()));
        }

        /// <summary>
        /// Statistik Aktion
        /// </summary>
        /// <returns>[0]Aktion, [1-12] Januar - Monate</returns>
        public List<List<string>> HolenStatistikAktion(int jahr)
        {
            return DBC.AbfrageListe(SqlStatistikAktion.Replace(REPLACE1, jahr.ToString()));
        }

        public List<List<string>> HolenStatistikVerkauf(DateTime start, DateTime ende, string personID)
        {
            // An empty personID leaves the buyer filter out; otherwise only sales to that buyer
            // (person2_id) are listed.
            return DBC.AbfrageListe(SqlStatistikVerkaufListe.Replace(REPLACE1, "AND datum BETWEEN '" + DBC.DateTimeToDBDate(start) + "' AND '" + DBC.DateTimeToDBDate(ende.AddDays(1)) + "' " + (personID.Length > 0 ? "AND person2_id = " + personID : "") + " "));
        }

        public List<List<string>> HolenStatistikVerkauf(DateTime start, DateTime ende, bool hasch)
        {
            // hasch chooses hash_code as the non-null column and the letter H for column t;
            // otherwise bluete_code and B.
            return DBC.AbfrageListe(SqlStatistikVerkaufZeitraum.Replace(REPLACE1, "AND datum BETWEEN '" + DBC.DateTimeToDBDate(start) + "' AND '" + DBC.DateTimeToDBDate(ende.AddDays(1)) + "' ").Replace(REPLACE2, hasch ? "hasch_code" : "bluete_code").Replace(REPLACE3, hasch ? ArtikelArtHasch : ArtikelArtBlüte));
        }
        
        /// <summary>
        /// Produces the yearly report lists for calendar year jahr. Ranges run from 1 January of
        /// jahr to 1 January of the following year, and stocks are taken before that following 1
        /// January.
        /// </summary>
        public void HolenBericht(int jahr, out List<List<string>> detailsVermEingang, out List<List<string>> detailsVermBestand, 
            out List<List<string>> detailsVermVernichtet, out List<List<string>> detailsCannaAusgang, out List<List<string>> detailsVermAusgang,
            out List<List<string>> zusammenfassungHasch, out List<List<string>> zusammenfassungBlüte)
        {
            // For jahr N, jahresende is 'N+1-01-01' and zeitraumJahr is 'N-01-01' AND 'N+1-01-01',
            // ready to follow BETWEEN.
            var jahresende = "'" + (jahr + 1) + "-01-01'";
            var zeitraumJahr = "'" + (jahr) + "-01-01' AND '" + (jahr + 1) + "-01-01'";

            // The range is appended because the template ends with BETWEEN.
            detailsVermEingang = DBC.AbfrageListe(SqlBerichtDetailsVermEingang + zeitraumJahr);
            detailsVermBestand = DBC.AbfrageListe(SqlBerichtDetailsVermBestand.Replace(REPLACE2, jahresende));
            detailsVermVernichtet = DBC.AbfrageListe(SqlBerichtDetailsVermVernichtet.Replace(REPLACE1, zeitraumJahr));
            detailsCannaAusgang = DBC.AbfrageListe(SqlBerichtDetailsCannaAusgang.Replace(REPLACE1, zeitraumJahr));
            detailsVermAusgang = DBC.AbfrageListe(SqlBerichtDetailsVermAusgang.Replace(REPLACE1, zeitraumJahr));
            zusammenfassungHasch = DBC.AbfrageListe(SqlBerichtZusammenfassungHasch.Replace(REPLACE1, zeitraumJahr).Replace(REPLACE2, jahresende));
            zusammenfassungBlüte = DBC.AbfrageListe(SqlBerichtZusammenfassungBlüte.Replace(REPLACE1, zeitraumJahr).Replace(REPLACE2, jahresende));
        }

        /// <summary>
        /// Holen aller Personenarten
        /// </summary>
        /// <returns>[0] ID, [1] Text</returns>
        public List<List<string>> HolePersonArt()
        {
            return DBC.AbfrageListe(SqlArt);
        }

        /// <summary>
        /// Holen aller Personen-Dateien
        /// </summary>
        public List<List<string>> HolenPerson()
        {
            return DBC.AbfrageListe(SqlPerson);
        }

        /// <summary>
        /// Gives the amounts already handed to a person: flower and hash today and this month, and
        /// seeds and cuttings this month. Destruction is excluded. All four start at 0 and stay 0
        /// when the query returns no row or an empty value.
        /// </summary>
        public void HolePersonMenge(string personID, out double cannabisTag, out double cannabisMonat, out int samen, out int steckling)
        {
            cannabisTag = 0;
            cannabisMonat = 0;
            samen = 0;
            steckling = 0;
            var heute = DateTime.Today;
            var jahr = heute.Year;
            var monat = heute.Month;
            // Today's window runs from today's date to tomorrow's date; the month window runs from
            // the first of the month to tomorrow.
            var bedingungTag = "AND datum BETWEEN '" + DBC.DateTimeToDBDate(heute) + "' AND '" + DBC.DateTimeToDBDate(heute.AddDays(1)) + "' ";
            var bedingungMonat = "AND datum BETWEEN '" + DBC.DateTimeToDBDate(jahr, monat, 1) + "' AND '" + DBC.DateTimeToDBDate(heute.AddDays(1)) + "' ";
            // Counts only rows with neither a hash nor a flower code, which are the seed and
            // cutting positions. The art filter is added in SQL below.
            var SqlMengeF = "SELECT SUM(gewicht) FROM warenausgang, warenausgang_has_artikel WHERE vernichtung = 0 AND warenausgang_datum = datum AND warenausgang_person_id = person1_id AND person2_id = " + personID + " " + bedingungMonat + "AND hasch_code IS NULL AND bluete_code IS NULL ";
            // Counts flower and hash rows of non-destruction sales to this person; the day or
            // month window is appended when the SELECT is built.
            var SqlMengeC = "SELECT SUM(gewicht) FROM warenausgang, warenausgang_has_artikel WHERE vernichtung = 0 AND warenausgang_datum = datum AND warenausgang_person_id = person1_id AND person2_id = " + personID + " AND (hasch_code IS NOT NULL OR bluete_code IS NOT NULL) ";
            var SQL = "SELECT (" + SqlMengeC + bedingungTag + ") AS tag, (" + SqlMengeC + bedingungMonat + ") AS monat, (" + SqlMengeF + " AND art NOT LIKE '-') AS sa, (" + SqlMengeF + " AND art LIKE '-') AS st ";
            var Liste = DBC.AbfrageListe(SQL);
            if (Liste.Count > 0)
            {
                cannabisTag = Liste[0][0].Length > 0 ? Convert.ToDouble(Liste[0][0].Replace('.', ',')) : 0;
                cannabisMonat = Liste[0][1].Length > 0 ? Convert.ToDouble(Liste[0][1].Replace('.', ',')) : 0;
                samen = Liste[0][2].Length > 0 ? (int)Convert.ToDouble(Liste[0][2].Replace('.', ',')) : 0;
                steckling = Liste[0][3].Length > 0 ? (int)Convert.ToDouble(Liste[0][3].Replace('.', ',')) : 0;
            }
        }

        /// <summary>
        /// Überprüfung vorhandener Login und Passwort bei erneutem Programmstart
        /// </summary>
        /// <param name="anmeldung">Anmeldung</param>
        /// <param name="passwort">Passwort</param>
        /// <param name="id">PersonID</param>
        /// <param name="aktiv">Aktivität</param>
        public bool KontrolleLogin(string anmeldung, string passwort, out string id, out bool aktiv)
        {
            // True when some person has exactly this login and password; id and aktiv are then
            // taken from the first matching row, with aktiv true only for the stored value "1".
            // Without a match, id is "" and aktiv false.
            id = "";
            aktiv = false;
            var Liste = DBC.AbfrageListe("SELECT id, aktiv FROM person WHERE anmeldung = '" + SqlText(anmeldung) + "' AND passwort = '" + SqlText(passwort) + "' ");
            if (Liste.Count == 0)
            {
                return false;
            }
            else
            {
                id = Liste[0][0];
                aktiv = Liste[0][1] == "1";
                return true;
            }
        }

        /// <summary>
        /// Prüfung ob der Benutzername schon vorhanden ist.
        /// </summary>
        /// <param name="name">Name zur Kontrolle</param>
        /// <param name="id">Wenn id leer, dann gibt es keine</param>
        /// <returns>Gibt true, wenn nicht vorhanden.</returns>
        public bool KontrolleBenutzername(string name, string id = "")
        {
            // True when no person has this login. A non-empty id excludes that person, so an edit
            // can keep its own name.
            if (DBC.AbfrageListe("SELECT anmeldung FROM person WHERE anmeldung LIKE '" + SqlText(name) + "' " + (id.Length > 0 ? "AND id != " + id : "") +  " LIMIT 1").Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hinzufügen einer Person.
        /// </summary>
        /// <param name="art_id">Art der Person</param>
        /// <param name="vorname">Vorname</param>
        /// <param name="nachname">Nachname</param>
        /// <param name="strasse">Strasse</param>
        /// <param name="plz">PLZ</param>
        /// <param name="ort">Ort</param>
        /// <param name="email">Email</param>
        /// <param name="telefon">Telefon</param>
        /// <param name="geburtsdatum">Geburstdatum</param>
        /// <param name="id">ID des neu angelegten Datensatz</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuPerson(string art_id, string vorname, string nachname, string strasse, string plz, string ort, string email, string telefon, 
            DateTime geburtsdatum, out int id)
        {
            // Inserts a person without login data; ÄndernPerson(id, aktiv, anmeldung, ...) adds
            // those later.
            var SQL = "INSERT INTO person (art_id, vorname, nachname, strasse, plz, ort, email, telefon, geburtsdatum) " + 
                "VALUES(" + art_id + ",'" + SqlText(vorname) + "','" + SqlText(nachname) + "','" + SqlText(strasse) + "','" + SqlText(plz) + "','" + SqlText(ort) + "','" + SqlText(email) + "','" + SqlText(telefon) + "','" + DBC.DateTimeToDBDate(geburtsdatum) + "')";

            return DBC.AbfrageInsert(SQL, out id);
        }

        /// <summary>
        /// Hinzufügen der ersten Person, Administrator.
        /// </summary>
        /// <param name="vorname">Vorname</param>
        /// <param name="nachname">Nachname</param>
        /// <param name="geburtsdatum">Geburstdatum</param>
        /// <param name="id">ID des neu angelegten Datensatz</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuPersonErster(string vorname, string nachname, DateTime geburtsdatum, string anmeldung, string passwort, out int id)
        {
            // Creates the first person with art_id 1, the value of PersonArtMitglied, and sets the
            // login and password in the same row.
            return DBC.AbfrageInsert("INSERT INTO person (art_id, vorname, nachname, geburtsdatum, anmeldung, passwort) VALUES(1,'" + SqlText(vorname) + "','" + SqlText(nachname) + "','" 
                + DBC.DateTimeToDBDate(geburtsdatum) + "','" + SqlText(anmeldung) + "','" + SqlText(passwort) + "')", out id);
        }

        /// <summary>
        /// Ändern einer Person.
        /// </summary>
        /// <param name="id">ID der Person</param>
        /// <param name="art_id">Art der Person</param>
        /// <param name="vorname">Vorname</param>
        /// <param name="nachname">Nachname</param>
        /// <param name="strasse">Strasse</param>
        /// <param name="plz">PLZ</param>
        /// <param name="ort">Ort</param>
        /// <param name="email">Email</param>
        /// <param name="telefon">Telefon</param>
        /// <param name="geburtsdatum">Geburstdatum</param>
        /// <returns>Erfolg</returns>
        public bool ÄndernPerson(string id, string art_id, string vorname, string nachname, string strasse,
            string plz, string ort, string email, string telefon, DateTime geburtsdatum)
        {
            // Overwrites the master data of the person id; the login, password and activity stay
            // unchanged.
            var SQL = "UPDATE person SET art_id =" + art_id + ", vorname ='" + SqlText(vorname) + "', nachname ='" + SqlText(nachname) + "', strasse ='" 
                + SqlText(strasse) + "', plz ='" + SqlText(plz) + "', ort ='" + SqlText(ort) + "', email ='" + SqlText(email) + "', telefon ='" + SqlText(telefon) + "', geburtsdatum ='" + DBC.DateTimeToDBDate(geburtsdatum) 
                + "' WHERE id =" + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Always sets aktiv and anmeldung. The password is changed only when non-empty;
        /// selbstauskunft is written as a 0x hex literal, together with dateityp, only when
        /// dateityp is non-empty.
        /// </summary>
        public bool ÄndernPerson(string id, bool aktiv, string anmeldung, string passwort = "", string selbstauskunft = "", string dateityp = "")
        {
            var SQL = "UPDATE person SET aktiv = " + (aktiv ? 1 : 0) + ", anmeldung ='"
                + SqlText(anmeldung) + "'" + (passwort.Length > 0 ? ", passwort ='" + SqlText(passwort) + "' " : "") 
                + (dateityp.Length > 0 ? ", selbstauskunft = 0x" + selbstauskunft + ", dateityp = '" + SqlText(dateityp) + "'" : "") + "WHERE id =" + id;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Changes contact data and theme of the current PersonID, not of an ID passed in.
        /// </summary>
        public bool ÄndernPerson(string strasse, string plz, string ort, string email, string telefon, string thema)
        {
            var SQL = "UPDATE person SET strasse ='" + SqlText(strasse) + "', plz ='" + SqlText(plz) + "', ort ='" + SqlText(ort) + "', email ='"
                + SqlText(email) + "', telefon ='" + SqlText(telefon) + "', thema ='" + SqlText(thema)
                + "' WHERE id =" + PersonID;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Changes the login and password of the current PersonID.
        /// </summary>
        public bool ÄndernPerson(string anmeldung, string passwort)
        {
            var SQL = "UPDATE person SET anmeldung ='" + SqlText(anmeldung) + "', passwort ='" + SqlText(passwort)
                + "' WHERE id =" + PersonID;

            return DBC.Abfrage(SQL);
        }

        /// <summary>
        /// Abholen der Vereins-Daten
        /// </summary>
        /// <returns>[0] name, [1] strasse, [2] plz, [3] ort, [4] email, [5] telefon, [6] ansprechpartner, [7] gruendung, [8] logo</returns>
        public List<string> HolenClub()
        {
            // Takes row 0 without checking the count; with no club row this throws, so
            // GrunddatenVollständig should be true first.
            return DBC.AbfrageListe(SqlClub)[0];
        }

        /// <summary>
        /// Hinzufügen von Vereinsdaten
        /// </summary>
        /// <param name="name">Name des Vereins</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuClub(string name)
        {
            // Inserts only the name; ÄndernClub fills the other fields.
            return DBC.Abfrage("INSERT INTO club (name) VALUES ('" + SqlText(name) + "')");
        }

        /// <summary>
        /// Ändern der Vereinsdaten. 
        /// </summary>
        /// <param name="name">Name des Vereins</param>
        /// <param name="strasse">Strasse</param>
        /// <param name="plz">PLZ</param>
        /// <param name="ort">Ort</param>
        /// <param name="email">Email</param>
        /// <param name="telefon">Telefon</param>
        /// <param name="ansprechpartner">Ansprechpartner</param>
        /// <param name="gruendung">Gründungsdatum</param>
        /// <param name="logoHex">Logo als Hex-Text, sonst null</param>
        public bool ÄndernClub(string name, string strasse, string plz, string ort, string email, string telefon, string ansprechpartner,
            DateTime gruendung, string? logoHex = null)
        {
            // Has no WHERE, so every club row is updated. The logo is changed only when logoHex is
            // given and is written as a 0x hex literal.
            return DBC.Abfrage("UPDATE club SET name ='" + SqlText(name) + "', strasse ='" + SqlText(strasse) + "', plz ='" + SqlText(plz) + "', ort ='" + SqlText(ort) + "', email ='"
                + SqlText(email) + "', telefon ='" + SqlText(telefon) + "', ansprechpartner = '" + SqlText(ansprechpartner) + "', gruendung ='" + DBC.DateTimeToDBDate(gruendung)
                + "'" + (logoHex != null ? ", logo = 0x" + logoHex : ""));
        }

        /// <summary>
        /// Abholen der Gruppendaten
        /// </summary>
        /// <returns>[0] ID, [1] Gruppe</returns>
        public List<List<string>> HolenGruppe()
        {
            return DBC.AbfrageListe(SqlGruppe);
        }

        /// <summary>
        /// Abholen der Gruppendaten einer Person
        /// </summary>
        /// <returns>[0] ID, [1] Gruppe</returns>
        public List<List<string>> HolenGruppe(string personID)
        {
            // Appends the person ID to the open 'person_id = ' ending of SqlGruppePerson.
            return DBC.AbfrageListe(SqlGruppePerson + personID);
        }

        public int HoleAdmins()
        {
            // 0 or 1, because SqlAdmins stops at one row.
            return DBC.AbfrageListe(SqlAdmins).Count;
        }

        /// <summary>
        /// Hinzufügen neuer Gruppen
        /// </summary>
        /// <param name="name">Name der Gruppe</param>
        /// <param name="id">ID des neu angelegten Datensatz</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuGruppe(string name, out int id)
        {
            return DBC.AbfrageInsert("INSERT INTO gruppe (gruppe) VALUES ('" + SqlText(name) + "')", out id);
        }

        /// <summary>
        /// Ändern einer Gruppe
        /// </summary>
        /// <param name="id">ID der Gruppe</param>
        /// <param name="name">Name der Gruppe</param>
        /// <returns>Erfolgsstatus</returns>
        public bool ÄndernGruppe(string id, string name)
        {
            return DBC.Abfrage("UPDATE gruppe SET gruppe = '" + SqlText(name) + "' WHERE id = " + id);
        }

        /// <summary>
        /// Hinzufügen eine neuer PersonGruppe.
        /// Jeder Person kann mehrere IDs zugewiesen werden.
        /// In der Datenbank wird je Gruppe-ID ein Eintrag erzeugt.
        /// </summary>
        /// <param name="personID">ID der Person</param>
        /// <param name="gruppeID">Mehrfache Gruppenzuweisung möglich: gruppe.id</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuGruppePerson(string personID, List<string> gruppeID)
        {
            // Adds memberships to the existing ones without removing any. gruppeID must not be
            // empty, because the trim of the empty value list would throw.
            var Werte = "";
            foreach (var Id in gruppeID)
            {
                Werte += "(" + personID + "," + Id + "), ";
            }
            Werte = Werte.Substring(0, Werte.Length - 2);
            var SQL = "INSERT INTO gruppe_has_person (person_id, gruppe_id) VALUES "
                + Werte;

            return DBC.Abfrage(SQL);
        }

        public bool HinzuGruppePerson(string personID, ObservableCollection<Gruppen> gruppen)
        {
            // Replaces the memberships: it deletes all of them first, then inserts the collection.
            // An empty collection leaves the person in no group and still returns true. If the
            // delete fails, nothing is inserted.
            if (DBC.Abfrage("DELETE FROM gruppe_has_person WHERE person_id = " + personID))
            {
                if (gruppen.Count > 0)
                {
                    var Werte = "";
                    foreach (var Gruppe in gruppen)
                    {
                        Werte += "(" + personID + "," + Gruppe.GruppeID + "), ";
                    }
                    Werte = Werte.Substring(0, Werte.Length - 2);
                    var SQL = "INSERT INTO gruppe_has_person (person_id, gruppe_id) VALUES "
                        + Werte;
                    return DBC.Abfrage(SQL);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hinzufügen oder Ändern einer GruppeBerechtigung
        /// </summary>
        /// <param name="gruppeID">ID der Gruppe</param>
        /// <param name="berechtigungen">Zusätzliche Berechtigungen</param>
        /// <returns>Erfolgsstatus</returns>
        public bool HinzuGruppeBerechtigung(string gruppeID, ObservableCollection<BerechtigungsAnzeige> berechtigungen)
        {
            // Replaces the group's permissions: it deletes all, then inserts only entries allowing
            // read or write. If none qualify, the group ends with no permission rows and true is
            // returned.
            if (DBC.Abfrage("DELETE FROM gruppe_has_berechtigung WHERE gruppe_id = " + gruppeID))
            {
                string Werte = "";
                foreach (var Berechtigung in berechtigungen)
                {
                    if (Berechtigung.ErlaubtR || Berechtigung.ErlaubtW)
                    {
                        Werte += "(" + gruppeID + ",'" + Berechtigung.Art.ToString() + "'," + (Berechtigung.ErlaubtR ? 1 : 0) + "," + (Berechtigung.ErlaubtW ? 1 : 0) + "), ";
                    }
                }
                if (Werte.Length > 0)
                {
                    Werte = Werte.Substring(0, Werte.Length - 2);
                    return DBC.Abfrage("INSERT INTO gruppe_has_berechtigung (gruppe_id, berechtigung_art, lesen, schreiben) VALUES " + Werte);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Holen der Berechtigungen a aller Berechtigungen je Gruppe.
        /// </summary>
        /// <param name="gruppeID">Berechtigungen je Gruppe.</param>
        /// <returns>[0] Berechtigung, [1] Lesen, [2] Schreiben</returns>
        public List<List<string>> HolenBerechtigungByGruppe(string gruppeID)
        {
            // Returns one row per stored permission of the group, in the order given in the
            // summary.
            return DBC.AbfrageListe("SELECT berechtigung_art, lesen, schreiben FROM gruppe_has_berechtigung WHERE gruppe_id = " + gruppeID);
        }

        /// <summary>
        /// Fragt alle Berechtigungen eines Benutzers anhand seiner Gruppen ab. 
        /// Es gibt nur ein Eintrag für die Berechtigung, sind mehrere Gruppen für einen User aktiv,
        /// kann es vorkommen, dass er mehrfach einen Eintrag im Ergebnis erhalten kann.
        /// </summary>
        /// <param name="benutzerID">Benutzer-ID</param>
        /// <returns>[0] Berechtigung, [1] Lesen, [2] Schreiben</returns>
        public List<List<string>> HolenBerechtigungByBenutzer(string benutzerID)
        {
            // Joins through the person's group memberships, so a permission granted by two groups
            // appears twice; the caller must merge the rows.
            return DBC.AbfrageListe("SELECT berechtigung_art, lesen, schreiben "
                + "FROM gruppe_has_berechtigung, gruppe_has_person WHERE gruppe_has_berechtigung.gruppe_id = gruppe_has_person.gruppe_id AND person_id = " + benutzerID);
        }

        public List<List<string>> HolenEinstellungen()
        {
            // Returns the settings rows; the Index Einstellungen properties give the column
            // positions.
            return DBC.AbfrageListe(SqlEinstellungen);
        }

        /// <summary>
        /// Ändern des MaxCapabilities-Werte.
        /// </summary>
        /// <param name="max_cannabis_tag">Maximale Ausgabe am Tag von Blüten und Hasch</param>
        /// <param name="max_cannabis_monat_18">Maximale Ausgabe im Monat von Blüten und Hasch an unter 18-Jährige</param>
        /// <param name="max_cannabis_monat_21">Maximale Ausgabe im Monat von Blüten und Hasch an unter 21-Jährige und</param>
        /// <param name="max_thc_18">Maximaler THC-Gehalt für unter 18-Jährige</param>
        /// <param name="max_steckling_monat">Maximale Ausgabe im Monat von Stecklingen an Mitglieder</param>
        /// <param name="max_samen_monat">Maximale Ausgabe im Monat von Samen an Mitglieder</param>
        /// <param name="max_sam_setz_monat">Maximale Ausgabe im Monat von Samen und Stecklingen an Mitglieder</param>
        /// <param name="strompreis">Stromkosten kWh</param>
        public bool ÄndernEinstellungen(int max_cannabis_tag, int max_cannabis_monat_18, int max_cannabis_monat_21, int max_thc_18, int max_steckling_monat, int max_samen_monat, int max_sam_setz_monat,
            string druck_beipack, string info_beipack, double strompreis, int mhd, int filter_uebersicht, string druck_cannabis, string druck_bluete, string druck_trim, string druck_hasch)
        {
            // Has no WHERE, so every settings row receives the new values. The integer limits go
            // in unquoted, strompreis through DoubleToDBDecimal, and the print settings as escaped
            // text.
            return DBC.Abfrage("UPDATE einstellungen SET max_cannabis_tag =" + max_cannabis_tag + ", max_cannabis_monat_18 =" + max_cannabis_monat_18 + ", max_cannabis_monat_21 =" + max_cannabis_monat_21 + ", max_thc_18 =" + max_thc_18 + ", max_steckling_monat =" + max_steckling_monat + ", max_samen_monat =" + max_samen_monat + ", max_sam_setz_monat =" + max_sam_setz_monat + ", druck_beipack ='" + SqlText(druck_beipack) + "', info_beipack ='" + SqlText(info_beipack) + "', strompreis =" + DBC.DoubleToDBDecimal(strompreis) + ", mhd =" + mhd + ", filter_uebersicht = " + filter_uebersicht + ", druck_cannabis = '" + SqlText(druck_cannabis) + "', druck_bluete = '" + SqlText(druck_bluete) + "', druck_trim = '" + SqlText(druck_trim) + "', druck_hasch = '" + SqlText(druck_hasch) + "' ");
        }
    }
}
