/*
 * Keeps the tab state of a statistics page for one kind of statistics. Init(art) creates the
 * StatistikListe objects that kind needs, a map from picker text to sort kind, and the visibility
 * flags. Filtern rebuilds the visible list from OriginalListe, Sortieren reorders it by picker
 * text, and Leeren empties every list. Tabs is emptied by Entfernen and refilled in a fixed order
 * by Hinzu, so bound views see the same tab sequence after each rebuild. Init(art) has to run
 * first, because Sortieren reads Sortierungsart without a null check.
 */
namespace LANTATO
{
    #region using

    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Text.Json.Serialization;

    using CommunityToolkit.Maui.Core.Extensions;
    using CommunityToolkit.Mvvm.Input;

    using UraniumUI;

    #endregion using

    public class UraniumStatistik : UraniumBindableObject
    {
        #region Listen

        /// <summary>
        /// Main list tab. It is left null for Tätigkeiten, in which case Filtern does nothing and
        /// Sortieren goes to Tabelle1.
        /// </summary>
        public StatistikListe SLL;
        /// <summary>
        /// Bar chart tab whose LabelX Filtern keeps in step with SLL; NeuZuweisen refills its
        /// values.
        /// </summary>
        public StatistikListe DiagL;
        public StatistikListe DiagZ;
        /// <summary>
        /// Pie tab, created only for Pflanzen; Leeren clears both of its value lists.
        /// </summary>
        public StatistikListe DiagKreis;
        /// <summary>
        /// The four table and history tabs are created only for Tätigkeiten.
        /// </summary>
        public StatistikListe Tabelle1;
        public StatistikListe Historie1;
        public StatistikListe Tabelle2;
        public StatistikListe Historie2;
        /// <summary>
        /// Maps each picker text to a sort kind. Init() copies the keys into PickerSortierung, and
        /// Sortieren looks the chosen text up here.
        /// </summary>
        public Dictionary<String, SortierArt> Sortierungsart;
        /// <summary>
        /// Tab collection for the view, refilled only through Hinzu, in the order list, bar, second
        /// chart, pie, tables and histories.
        /// </summary>
        public ObservableCollection<StatistikListe> Tabs { get; set; } = new ObservableCollection<StatistikListe>();

        #endregion Listen

        #region Text

        /// <summary>
        /// A non-empty value makes Init() turn on AnzeigenAuswahl.
        /// </summary>
        public string TextAuswahl { get; set; } = "";
        /// <summary>
        /// True sends Sortieren to SLL. Tätigkeiten sets it to false, so sorting goes to Tabelle1
        /// instead.
        /// </summary>
        public Boolean SortierungListe { get; set; } = true;
        /// <summary>
        /// A non-empty value makes Init() turn on AnzeigeButton; only Pflanzen sets one.
        /// </summary>
        public string TextButton { get; set; } = "";

        #endregion Text

        #region Anzeige

        /// <summary>
        /// Set only for Pflanzen. It enables the harvest and completion checks in Filtern.
        /// </summary>
        public bool AnzeigenCheckBoxPflanzen { get; set; }
        public Boolean AnzeigenAuswahl { get; set; }
        public Boolean AnzeigenSortierung { get; set; }
        /// <summary>
        /// Verkauf sets this to 1; every other kind leaves 0.
        /// </summary>
        public int LetzterIndexSortierung { get; set; } = 0;
        /// <summary>
        /// Stays null until Init() finds a Sortierungsart. It is then replaced by a new collection
        /// holding the map's keys.
        /// </summary>
        public ObservableCollection<String> PickerSortierung { get; set; }
        public bool AnzeigeDatum { get; set; }
        public bool AnzeigeJahre { get; set; }
        public Boolean AnzeigeButton { get; set; }

        #endregion Anzeige

        #region Methoden

        /// <summary>
        /// Sets lists, sort options and flags for the given kind, then derives the visibility flags
        /// through Init(). Fields are not reset first, so a second call with another kind keeps
        /// lists from the first. A kind without a case leaves everything unset apart from what
        /// Init() derives.
        /// </summary>
        public void Init(StatistikArt art)
        {
            switch (art)
            {
                case StatistikArt.Raum:
                    // Raum has no pie tab and hides the date.
                    this.SLL = new StatistikListe("Räume", AnzeigeArt.Liste);
                    this.DiagL = new StatistikListe("Kosten je Raum", AnzeigeArt.Balken);
                    this.DiagZ = new StatistikListe("Auslastung pro Raum", AnzeigeArt.Balken);

                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Name (aufsteigend)", SortierArt.NameVor },
                        { "Name (absteigend)", SortierArt.NameRück },
                        { "Auslastung (aufsteigend)", SortierArt.AnzPflVor },
                        { "Auslastung (absteigend)", SortierArt.AnzPflRück },
                        { "Kosten (aufsteigend)", SortierArt.KostenVor },
                        { "Kosten (absteigend)", SortierArt.KostenRück }
                    };

                    this.AnzeigeDatum = false;
                    break;
                case StatistikArt.Pflanzen:
                    // Pflanzen is the only kind with a pie tab, the checkbox filter and a button
                    // text.
                    this.SLL = new StatistikListe("Pflanzen", AnzeigeArt.Liste);
                    this.DiagL = new StatistikListe("Kosten je Pflanze", AnzeigeArt.Balken);
                    this.DiagZ = new StatistikListe("Ø Kosten pro abgeschlossene Sorte", AnzeigeArt.Balken);
                    this.DiagKreis = new StatistikListe("Verteilung Gesamtkosten", AnzeigeArt.Kreis);

                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Sorte (aufsteigend)", SortierArt.NameVor },
                        { "Sorte (absteigend)", SortierArt.NameRück },
                        { "Anbau (aufsteigend)", SortierArt.AnbauVor },
                        { "Anbau (absteigend)", SortierArt.AnbauRück },
                        { "Ernte (aufsteigend)", SortierArt.ErnteVor },
                        { "Ernte (absteigend)", SortierArt.ErnteRück },
                        { "Kosten (aufsteigend)", SortierArt.KostenVor },
                        { "Kosten (absteigend)", SortierArt.KostenRück }
                    };
                    this.AnzeigenCheckBoxPflanzen = true;
                    this.TextAuswahl = "Sorte:";
                    this.TextButton = "Raumkosten aktualisieren";
                    this.AnzeigeDatum = true;
                    break;
                case StatistikArt.Blüten:
                    // Blüten sets a selection text but no button, so only AnzeigenAuswahl is
                    // turned on.
                    this.SLL = new StatistikListe("Blüten", AnzeigeArt.Liste);
                    this.DiagL = new StatistikListe("Kosten je Blüten", AnzeigeArt.Balken);
                    this.DiagZ = new StatistikListe("Ø Kosten pro Sorte", AnzeigeArt.Balken);

                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Sorte (aufsteigend)", SortierArt.NameVor },
                        { "Sorte (absteigend)", SortierArt.NameRück },
                        { "Anzahl Pflanzen (aufsteigend)", SortierArt.AnzPflVor },
                        { "Anzahl Pflanzen (absteigend)", SortierArt.AnzPflRück },
                        { "Erntegewicht (aufsteigend)", SortierArt.GewichtVor },
                        { "Erntegewicht (absteigend)", SortierArt.GewichtRück },
                        { "Ertrag (aufsteigend)", SortierArt.ErtragVor },
                        { "Ertrag (absteigend)", SortierArt.ErtragRück },
                        { "Kosten (aufsteigend)", SortierArt.KostenVor },
                        { "Kosten (absteigend)", SortierArt.KostenRück }
                    };
                    this.TextAuswahl = "Sorte:";
                    this.AnzeigeDatum = true;
                    break;
                case StatistikArt.Hasch:
                    // Hasch has no second chart. Its "Trim" entries reuse ErtragVor/ErtragRück and
                    // so sort by Zusatz2; its "Blüte Pflanzen" entries sort by PflanzenWert.
                    this.SLL = new StatistikListe("Hasch", AnzeigeArt.Liste);
                    this.DiagL = new StatistikListe("Kosten je Hasch", AnzeigeArt.Balken);

                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Titel (aufsteigend)", SortierArt.NameVor },
                        { "Titel (absteigend)", SortierArt.NameRück },
                        { "Blüte Pflanzen (aufsteigend)", SortierArt.AnzPflVor },
                        { "Blüte Pflanzen (absteigend)", SortierArt.AnzPflRück },
                        { "Trim (aufsteigend)", SortierArt.ErtragVor },
                        { "Trim (absteigend)", SortierArt.ErtragRück },
                        { "Erntegewicht (aufsteigend)", SortierArt.GewichtVor },
                        { "Erntegewicht (absteigend)", SortierArt.GewichtRück },
                        { "Kosten (aufsteigend)", SortierArt.KostenVor },
                        { "Kosten (absteigend)", SortierArt.KostenRück },
                        { "Produktionsdatum (aufsteigend)", SortierArt.DatumVor },
                        { "Produktionsdatum (absteigend)", SortierArt.DatumRück }
                    };
                    this.AnzeigeDatum = true;
                    break;
                case StatistikArt.Tätigkeiten:
                    // Tätigkeiten creates no SLL, only two table/history pairs. Its sort keys map
                    // to the Person kinds, which only the Tabelle1 branch of Sortieren handles.
                    this.Tabelle1 = new StatistikListe("Tätigkeiten aller Personen", AnzeigeArt.Tabelle);
                    this.Historie1 = new StatistikListe("Tätigkeiten gewählter Person", AnzeigeArt.Historie);
                    this.Tabelle2 = new StatistikListe("Alle Aktionen", AnzeigeArt.Tabelle);
                    this.Historie2 = new StatistikListe("Tätigkeiten gewählter Aktion", AnzeigeArt.Historie);
                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Name (aufsteigend)", SortierArt.PersonVor },
                        { "Name (absteigend)", SortierArt.PersonRück }
                    };
                    this.Tabelle1.TabelleInfoText = "Man kann in der Tabelle auf eine Zahl eines Monates klicken, um " +
                        "die Tätigkeiten für die Person vom entsprechenden Monat angezeigt zu bekommen." + Environment.NewLine +
                        "Es werden nur Personen angezeigt, welche mind. 1 Tätigkeit durchgeführt haben.";
                    this.Tabelle2.TabelleInfoText = "Man kann in der Tabelle auf eine Zahl eines Monates klicken, um " +
                        "die einzelnen Aktionen vom entsprechenden Monat angezeigt zu bekommen.";
                    this.SortierungListe = false;
                    // Shows the year choice instead of the date for this kind.
                    this.AnzeigeJahre = true;
                    break;
                case StatistikArt.Verkauf:
                    // Verkauf has a list and a line chart but no DiagL, so Filtern fills no labels
                    // and NeuZuweisen does nothing.
                    this.SLL = new StatistikListe("Verkaufsübersicht", AnzeigeArt.Liste);
                    this.DiagZ = new StatistikListe("Verkauf Hasch & Blüte", AnzeigeArt.Linien);
                    this.Sortierungsart = new Dictionary<String, SortierArt>()
                    {
                        { "Datum (aufsteigend)", SortierArt.DatumVor },
                        { "Datum (absteigend)", SortierArt.DatumRück },
                        { "Käufer (aufsteigend)", SortierArt.NameVor },
                        { "Käufer (absteigend)", SortierArt.NameRück },
                        { "Verkäufer (aufsteigend)", SortierArt.ZüchterVor },
                        { "Verkäufer (absteigend)", SortierArt.ZüchterRück }
                    };
                    this.LetzterIndexSortierung = 1;
                    this.AnzeigeDatum = true;
                    break;
            }
            // Runs after the switch so the flags reflect the values just set.
            this.Init();
        }

        /// <summary>
        /// Derives the visibility flags from the texts and the sort map. It only ever sets flags to
        /// true, never back to false.
        /// </summary>
        private void Init()
        {
            if (this.TextAuswahl.Length > 0)
            {
                this.AnzeigenAuswahl = true;
            }

            if (this.Sortierungsart != null)
            {
                this.AnzeigenSortierung = true;
                PickerSortierung = new ObservableCollection<String>();
                foreach (String text in Sortierungsart.Keys)
                {
                    PickerSortierung.Add(text);
                }
            }

            if (this.TextButton.Length > 0)
            {
                this.AnzeigeButton = true;
            }
        }

        /// <summary>
        /// Rebuilds SLL.Liste and DiagL.LabelX from OriginalListe. An empty id matches every entry,
        /// and a non-empty id keeps only entries with that ID. The three booleans only count when
        /// AnzeigenCheckBoxPflanzen is set: an entry passes if it is completed and abg is true, has
        /// an Ernte text longer than 3 and geerntet is true, or has one shorter than 3 and
        /// nichtGeerntet is true. An Ernte of exactly 3 characters matches neither harvest case.
        /// </summary>
        public void Filtern(String id = "", bool abg = true, bool geerntet = true, bool nichtGeerntet = true, bool entfernen = false)
        {
            if (this.SLL != null)
            {
                // With entfernen set, all tabs are taken out before the lists change and put back
                // by Hinzu after the loop.
                if (entfernen)
                {
                    this.Entfernen();
                }

                // List and labels are cleared together and refilled in the same loop, so label i
                // always names entry i.
                SLL.Liste.Clear();
                DiagL?.LabelX.Clear();
                // The query is lazy and is evaluated during the foreach below, against the current
                // flag values.
                var filteredItems = SLL.OriginalListe.Where(x =>
                    (id.Length == 0 || x.ID == id) &&
                    (!AnzeigenCheckBoxPflanzen ||
                        (abg && x.Abgeschlossen) ||
                        (geerntet && x.Ernte.Length > 3) ||
                        (nichtGeerntet && x.Ernte.Length < 3)));


                foreach (Statistik s in filteredItems)
                {
                    SLL.Liste.Add(s);
                    DiagL?.LabelX.Add(s.Name);
                }

                if (entfernen)
                {
                    this.Hinzu();
                }
            }
        }

        /// <summary>
        /// Looks the picker text up in Sortierungsart; an unknown text changes nothing.
        /// Sortierungsart must already be set by Init(art), since it is not null-checked.
        /// </summary>
        public void Sortieren(String txt)
        {
            if (Sortierungsart.TryGetValue(txt, out SortierArt art))
            {
                if (this.SortierungListe && this.SLL != null)
                {
                    // Stays null when the kind has no case here, e.g. the Person kinds, so the
                    // list is left unchanged.
                    IOrderedEnumerable<Statistik> AufsteigendAbsteigend = null;

                    switch (art)
                    {
                        case SortierArt.NameVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Name);
                            break;

                        case SortierArt.NameRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Name);
                            break;

                        case SortierArt.ZüchterVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Züchter);
                            break;

                        case SortierArt.ZüchterRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Züchter);
                            break;

                        case SortierArt.AnbauVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Anbau);
                            break;

                        case SortierArt.AnbauRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Anbau);
                            break;

                        case SortierArt.ErnteVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Ernte);
                            break;

                        case SortierArt.ErnteRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Ernte);
                            break;

                        case SortierArt.AnzPflVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.PflanzenWert);
                            break;

                        case SortierArt.AnzPflRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.PflanzenWert);
                            break;

                        case SortierArt.GewichtVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.GewichtWert);
                            break;

                        case SortierArt.GewichtRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.GewichtWert);
                            break;

                        case SortierArt.ErtragVor:
                            // The Ertrag kinds sort by Zusatz2.
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Zusatz2);
                            break;

                        case SortierArt.ErtragRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Zusatz2);
                            break;

                        case SortierArt.KostenVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.KostenWertSumme);
                            break;

                        case SortierArt.KostenRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.KostenWertSumme);
                            break;

                        case SortierArt.DatumVor:
                            AufsteigendAbsteigend = SLL.Liste.OrderBy(x => x.Datum);
                            break;

                        case SortierArt.DatumRück:
                            AufsteigendAbsteigend = SLL.Liste.OrderByDescending(x => x.Datum);
                            break;
                    }

                    // Code breaks ties, e.g. two entries with equal Name keep the order of their
                    // Code. The result is assigned to SLL.Liste as a new collection rather than
                    // reordering the existing one, and DiagL.LabelX is not reordered.
                    if (AufsteigendAbsteigend != null)
                        SLL.Liste = AufsteigendAbsteigend.ThenBy(x => x.Code).ToObservableCollection();
                }
                else if (this.Tabelle1 != null)
                {
                    IOrderedEnumerable<Tätigkeiten> AufsteigendAbsteigend = null;
                    switch (art)
                    {
                        case SortierArt.PersonVor:
                            AufsteigendAbsteigend = Tabelle1.Tabelle.OrderBy(x => x.Name);
                            break;

                        case SortierArt.PersonRück:
                            AufsteigendAbsteigend = Tabelle1.Tabelle.OrderByDescending(x => x.Name);
                            break;
                    }

                    if (AufsteigendAbsteigend != null)
                        Tabelle1.Tabelle = AufsteigendAbsteigend.ThenBy(x => x.Name).ToObservableCollection();
                }
            }
        }

        /// <summary>
        /// Löscht alle Daten aus den Listen
        /// </summary>
        public void Leeren()
        {
            this.Entfernen();

            if (this.SLL != null)
            {
                this.SLL.OriginalListe.Clear();
                this.SLL.Liste.Clear();
            }
            if (this.DiagL != null)
            {
                this.DiagL.DiagrammWerte.Clear();
                this.DiagL.LabelX.Clear();
                this.DiagL.DiagrammAchseX.Clear();
                this.DiagL.DiagrammAchseY.Clear();
            }
            if (this.DiagZ != null)
            {
                this.DiagZ.DiagrammWerte.Clear();
                this.DiagZ.LabelX.Clear();
                this.DiagZ.DiagrammAchseX.Clear();
                this.DiagZ.DiagrammAchseY.Clear();
            }

            if (this.DiagKreis != null)
            {
                this.DiagKreis.WerteKreis1.Clear();
                this.DiagKreis.WerteKreis2.Clear();
            }

            Tabelle1?.Tabelle.Clear();
            Historie1?.Historie.Clear();
            Tabelle2?.Tabelle.Clear();
            Historie2?.Historie.Clear();

            this.Hinzu();
        }

        /// <summary>
        /// Wird benötigt wenn die Liste reaktiviert wird, um die Diagramme neu zu laden
        /// </summary>
        public void NeuZuweisen()
        {
            if(this.DiagL != null && this.SLL != null)
            {
                this.DiagL.DiagrammWerte.Clear();

                // Lets the shell rebuild the bar values from the current SLL entries.
                AppShell.Instance.ListeZuBalkenSorteDiagramm(SLL, DiagL);
            }
        }

        /// <summary>
        /// Removes tabs one at a time from the end, so listeners get one remove notification per
        /// tab instead of the single reset that Clear would raise.
        /// </summary>
        private void Entfernen()
        {
            for (int i = (Tabs.Count - 1); i >= 0; i--)
                Tabs.RemoveAt(i);
        }

        /// <summary>
        /// Adds every tab that exists, in a fixed order. Duplicates are not checked, so callers run
        /// Entfernen first, as Filtern and Leeren do.
        /// </summary>
        private void Hinzu()
        {
            if (SLL != null) Tabs.Add(SLL);
            if (DiagL != null) Tabs.Add(DiagL);
            if (DiagZ != null) Tabs.Add(DiagZ);
            if (this.DiagKreis != null) Tabs.Add(DiagKreis);
            if (Tabelle1 != null) Tabs.Add(Tabelle1);
            if (Historie1 != null) Tabs.Add(Historie1);
            if (Tabelle2 != null) Tabs.Add(Tabelle2);
            if (Historie2 != null) Tabs.Add(Historie2);
        }

        #endregion Methoden

        /// <summary>
        /// Sort kinds in pairs: Vor sorts ascending, Rück descending. Sortieren handles the Person
        /// pair only on Tabelle1 and every other pair only on SLL.
        /// </summary>
        public enum SortierArt
        {
            NameVor,
            NameRück,
            ZüchterVor,
            ZüchterRück,
            AnzPflVor,
            AnzPflRück,
            AnbauVor,
            AnbauRück,
            ErnteVor,
            ErnteRück,
            GewichtVor,
            GewichtRück,
            ErtragVor,
            ErtragRück,
            KostenVor,
            KostenRück,
            DatumVor,
            DatumRück,
            PersonVor,
            PersonRück
        }
    }
}
