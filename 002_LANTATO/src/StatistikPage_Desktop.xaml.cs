using System.Collections.ObjectModel;
using LiveChartsCore;

namespace LANTATO;
public partial class StatistikPage_Desktop : ContentView
{
    AppShell MainInstance;
    Datenbank DB;

    bool UserInteraktion;

    /// <summary>
    /// The tabs are filled in VorbereitungTabs, not here.
    /// </summary>
    public StatistikPage_Desktop()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;
        InitializeComponent();

        // The picker index is the StatistikArt; the years run from 2023 as in the reports.
        PickerArt.ItemsSource = new ObservableCollection<string>(Enum.GetNames<StatistikArt>());
        PickerSorte.ItemsSource = MainInstance.ArtikelNamenFilter;
        PickerJahr.ItemsSource = new ObservableCollection<string>(Enumerable.Range(2023, DateTime.Today.Year - 2022).Select(j => j.ToString()));

        // The same defaults AppShell.Init loaded the statistics with.
        PickerSorte.SelectedIndex = 0;
        PickerJahr.SelectedIndex = DateTime.Today.Year - 2023;
        DateVon.Date = DateTime.Today.AddMonths(MainInstance.Einst.FilterMonat * -1);
        DateBis.Date = DateTime.Today;

        UserInteraktion = true;
        PickerArt.SelectedIndex = 0;
    }

    UraniumStatistik AktuelleStatistik
    {
        get
        {
            switch ((StatistikArt)PickerArt.SelectedIndex)
            {
                case StatistikArt.Raum: return MainInstance.StatistikRaum;
                case StatistikArt.Pflanzen: return MainInstance.StatistikPflanzen;
                case StatistikArt.Blüten: return MainInstance.StatistikBlüte;
                case StatistikArt.Hasch: return MainInstance.StatistikHasch;
                case StatistikArt.Tätigkeiten: return MainInstance.StatistikTätigkeit;
                case StatistikArt.Verkauf: return MainInstance.StatistikVerkauf;
                default: return MainInstance.StatistikLeer;
            }
        }
    }

    /// <summary>
    /// One view per tab of the statistic, chosen by its AnzeigeArt. Charts are shown as their
    /// values.
    /// </summary>
    void VorbereitungTabs(UraniumStatistik stat)
    {
        List<string> texte = new List<string>();
        List<View> views = new List<View>();
        GridTabs.Children.Clear();

        foreach (StatistikListe sl in stat.Tabs)
        {
            View v;
            switch (sl.Art)
            {
                case AnzeigeArt.Liste:
                    v = new StatistikView() { StatistikListe = sl.Liste };
                    break;
                case AnzeigeArt.Historie:
                    v = new HistorieView() { HistorieListe = sl.Historie };
                    break;
                case AnzeigeArt.Tabelle:
                    v = (View)((DataTemplate)Resources["VorlageTabelle"]).CreateContent();
                    v.BindingContext = sl;
                    break;
                default:
                    List<string> werte = new List<string>();
                    if (sl.Art == AnzeigeArt.Kreis)
                    {
                        Werte(werte, sl.TitelKreis1?.Text, sl.WerteKreis1, null);
                        Werte(werte, sl.TitelKreis2?.Text, sl.WerteKreis2, null);
                    }
                    else
                    {
                        Werte(werte, sl.DiagrammAchseY.FirstOrDefault()?.Name, sl.DiagrammWerte, sl.DiagrammAchseX.FirstOrDefault()?.Labels);
                    }
                    v = new CollectionView() { ItemsSource = werte, ItemTemplate = (DataTemplate)Resources["VorlageWert"] };
                    break;
            }
            texte.Add(sl.Titel);
            views.Add(v);
            GridTabs.Children.Add(v);
        }

        TC.Init(texte, views);
    }

    /// <summary>
    /// A title line, then one line per value: name and costs of a statistic, text of a pie part,
    /// or series name, axis label and number.
    /// </summary>
    void Werte(List<string> werte, string titel, IEnumerable<ISeries> serien, IList<string> labels)
    {
        werte.Add(titel ?? "");
        foreach (ISeries s in serien)
        {
            int i = 0;
            foreach (object w in s.Values)
            {
                if (w is Statistik st)
                    werte.Add((st.Name + " " + st.Code).Trim() + ": " + st.KostenWertSumme.ToString("N2"));
                else if (w is KreisElement k)
                    werte.Add(k.Name + ": " + k.Anzeige);
                else
                    werte.Add((s.Name + " " + (labels != null && i < labels.Count ? labels[i] : "")).Trim() + ": " + Convert.ToDouble(w).ToString("N2"));
                i++;
            }
        }
    }

    /// <summary>
    /// Applies strain, status check boxes and sort to the chosen statistic and shows its tabs.
    /// HoleStatistik* always filters with "all", so this runs again after every reload.
    /// </summary>
    void Aktualisieren()
    {
        UraniumStatistik stat = AktuelleStatistik;

        // Picker entry 0 means all strains, so ArtikelIDs is offset by one.
        string id = (stat.AnzeigenAuswahl && PickerSorte.SelectedIndex > 0) ? MainInstance.ArtikelIDs[PickerSorte.SelectedIndex - 1] : "";
        stat.Filtern(id, CheckBoxAbgeschlossen.IsChecked, CheckBoxGeerntet.IsChecked, CheckBoxNichtGeerntet.IsChecked);
        if (stat.AnzeigenSortierung && PickerSortierung.SelectedIndex >= 0)
        {
            stat.Sortieren(PickerSortierung.Text());
        }
        // The bar chart of the list is rebuilt on the sorted list.
        stat.NeuZuweisen();

        VorbereitungTabs(stat);
    }

    void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
        {
            UraniumStatistik stat = AktuelleStatistik;

            // The bound picker items change with the statistic, so their events are held back.
            UserInteraktion = false;
            GridHaupt.BindingContext = stat;
            PickerSortierung.SelectedIndex = stat.LetzterIndexSortierung;
            UserInteraktion = true;

            Aktualisieren();
        }
    }

    void ButtonAktualisieren_Clicked(object sender, EventArgs e)
    {
        MainInstance.AktualisiereStatistik();
        Aktualisieren();
    }

    private void CheckBox_CheckChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
            Aktualisieren();
    }

    private void PickerSorte_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
            Aktualisieren();
    }

    private void PickerSortierung_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
        {
            AktuelleStatistik.LetzterIndexSortierung = PickerSortierung.SelectedIndex;
            Aktualisieren();
        }
    }

    private void Date_DateSelected(object sender, DateChangedEventArgs e)
    {
        if (UserInteraktion)
        {
            MainInstance.AktualisiereStatistik(DateVon.Date.Value, DateBis.Date.Value);
            Aktualisieren();
        }
    }

    private void PickerJahr_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (UserInteraktion)
        {
            MainInstance.AktualisiereStatistik(Convert.ToInt32(PickerJahr.Text()));
            Aktualisieren();
        }
    }

    /// <summary>
    /// The button of the plant statistic ("Raumkosten aktualisieren"): the room costs of all rooms
    /// are brought up to today before the statistics of the date range are reloaded.
    /// </summary>
    void ButtonAktion_Clicked(object sender, EventArgs e)
    {
        foreach (List<string> raum in DB.HolenRäume())
        {
            DB.AktualisierungKosten(raum[DB.IndexRaumID], DateTime.Today);
        }
        MainInstance.AktualisiereStatistik(DateVon.Date.Value, DateBis.Date.Value);
        Aktualisieren();
    }

    /// <summary>
    /// A month number in an activity table shows that month's diary entries of the person (first
    /// table) or of the action (second table) in the history tab that follows the table.
    /// </summary>
    private void ButtonMonat_Clicked(object sender, EventArgs e)
    {
        Button button = (Button)sender;
        Tätigkeiten t = (Tätigkeiten)button.BindingContext;
        UraniumStatistik stat = MainInstance.StatistikTätigkeit;
        bool person = stat.Tabelle1.Tabelle.Contains(t);
        StatistikListe historie = person ? stat.Historie1 : stat.Historie2;
        string jahr = PickerJahr.Text();

        MainInstance.ErstelleHistorie(historie.Historie, person ? DB.HoleHistoriePerson(t.ID, button.ClassId, jahr) : DB.HoleHistorieAktion(t.ID, button.ClassId, jahr), true);
        TC.TabWechsel(stat.Tabs.IndexOf(historie));
    }
}
