/*
 * Shows and edits the current person's profile, chosen by DB.PersonID, using the shared AppShell
 * instance, its database and its settings. The constructor fills the entry fields, the gauge and a
 * sales history limited to the last three months, and only then sets UserInteraktion, so date and
 * theme events raised during setup do not reload anything. Saving writes the address and theme
 * first, then the login and password hash, and writes parameters when a background path is set.
 * The cancel button and the Loaded event call the same display methods again.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using LiveChartsCore;
using Microsoft.Maui.Devices;
using LiveChartsCore.SkiaSharpView;

namespace LANTATO;

//-----------------------------------------------------------------------------------
public partial class MeineDatenPage : ContentView
{
    AppShell MainInstance;
    Datenbank DB;
    Einstellungen Einst;
    /// <summary>
    /// False until the constructor ends, which blocks the date picker and theme switch handlers
    /// from acting on values set in code.
    /// </summary>
    bool UserInteraktion;

    //------------------------------------------------
    public static MeineDatenPage Instance { get; private set; }

    //-----------------------------------------------------
    ObservableCollection<Statistik> Histo = new ObservableCollection<Statistik>();
    ObservableCollection<ISeries> Series = new ObservableCollection<ISeries>();

    //-----------------------------------------------------
    public MeineDatenPage()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;
        Einst = MainInstance.Einst;
        InitializeComponent();

        Instance = this;

        //...............................................
        DatePickerStart.Date = DateTime.Today.AddMonths(-3);
        DatePickerEnde.Date = DateTime.Today;

        //...........................................................
        TC.Init(["Monatsübersicht", "Historie"], [KDV, GridSV]);

        //...........................................................
        DatenAnzeigen();
        UserInteraktion = true;
    }

    //-----------------------------------------------------
    public void DatenAnzeigen()
    {
        // PersonenIDs and PersonenDaten are parallel lists, so the current ID must be in
        // PersonenIDs for its row to be found.
        int personIndex = MainInstance.PersonenIDs.IndexOf(DB.PersonID);
        List<string> Daten = MainInstance.PersonenDaten[personIndex];

        EntryVorname.Text = Daten[DB.IndexPersonVorname];
        EntryNachname.Text = Daten[DB.IndexPersonNachname];
        DateGeburt.Date = DB.DBC.DBDateToDate(Daten[DB.IndexPersonGeburtsdatum], out _);
        EntryStraße.Text = Daten[DB.IndexPersonStrasse];
        EntryPLZ.Text = Daten[DB.IndexPersonPlz];
        EntryOrt.Text = Daten[DB.IndexPersonOrt];
        EntryMail.Text = Daten[DB.IndexPersonEmail];
        EntryTelefon.Text = Daten[DB.IndexPersonTelefon];

        AV.Anmeldung = Daten[DB.IndexPersonAnmeldung];
        AV.AktuellesPW = Daten[DB.IndexPersonPasswort];
        AV.PersonID = DB.PersonID;

        // If no app theme is set, the switch follows the system dark mode; otherwise it follows
        // the theme name stored for the person.
        SwitchThema.IsToggled = Application.Current.UserAppTheme == AppTheme.Unspecified ? MainInstance.DarkModeWindowsSystem
                                : MainInstance.IstThemaDunkel(Daten[DB.IndexPersonThema]);

        AnzeigeStatus();
        AnzeigeVerkäufe();
    }

    //-----------------------------------------------------
    void AnzeigeStatus()
    {
        // Of the many out values, only the gauge data is used here.
        MainInstance.HolePersonEinkaufDiagramm(DB.PersonID, DateGeburt.Date.Value, true, out _, out _, out _, out _, out _, out _, out GaugeDiagramm Daten);
        KDV.SetzeWerte(Daten);
    }

    //-----------------------------------------------------
    void AnzeigeVerkäufe()
    {
        // The same collection is cleared, refilled for the chosen date range and handed to the
        // statistics view again.
        Histo.Clear();
        MainInstance.HoleVerkäufe(Histo, DatePickerStart.Date.Value, DatePickerEnde.Date.Value, DB.PersonID);
        SVX.StatistikListe = Histo;
    }

    //-----------------------------------------------------
    void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        if (UserInteraktion)
            AnzeigeVerkäufe();
    }

    //-----------------------------------------------------
    async void ButtonHintergrundbild_Clicked(object sender, EventArgs e)
    {
        Datei Bild = await MainInstance.BildLaden(false);
        if (Bild != null)
        {
            MainInstance.Hintergrund.Bild = Bild.Img;
            MainInstance.Hintergrund.Pfad = Bild.PfadDatei;
            MainInstance.AnzeigeNachrichtKurz("Hintergrundbild wurde festgelegt." + Environment.NewLine + "Speichern nicht vergessen");
        }
    }

    //-----------------------------------------------------
    void ButtonHintergrundEntf_Clicked(object sender, EventArgs e)
    {
        MainInstance.Hintergrund.Bild = null;
        // The path becomes a single space rather than empty, so its length is 1 when saving and
        // the parameters are still written, which stores the removal.
        MainInstance.Hintergrund.Pfad = " ";
        MainInstance.AnzeigeNachrichtKurz("Hintergrundbild wurde entfernt." + Environment.NewLine + "Speichern nicht vergessen");
    }

    //-----------------------------------------------------
    void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // If the account view's check fails, nothing is saved and no message is shown.
        if (!AV.Kontrolle())
            return;

        bool BStatus;

        BStatus = DB.ÄndernPerson(EntryStraße.Text, EntryPLZ.Text, EntryOrt.Text, EntryMail.Text, EntryTelefon.Text, MainInstance.HoleThemenName());

        if (BStatus)
        {
            // An empty new password keeps the stored hash; otherwise the new one is MD5-hashed.
            // This step only runs if the address update succeeded, and BStatus then holds the
            // result of the login update.
            string PwNeu = AV.PW1.Length > 0 ? MainInstance.CreateMD5(AV.PW1) : AV.AktuellesPW;
            BStatus = DB.ÄndernPerson(AV.Anmeldung, PwNeu);
            AV.AktuellesPW = PwNeu;
            MainInstance.AktualisiereVerwaltung(true);
            AV.PW1 = "";
            AV.PW2 = "";
            AV.PWAlt = "";
        }

        // An empty path skips writing parameters; a set or removed background (" ") writes them.
        if (MainInstance.Hintergrund.Pfad.Length > 0)
            MainInstance.SchreibeParameter();

        MainInstance.AnzeigeNachrichtKurz(BStatus ? "Gespeichert" : "Speichern fehlgeschlagen");
    }

    //-----------------------------------------------------
    void SwitchThema_Toggled(object sender, ToggledEventArgs e)
    {
        if (UserInteraktion)
        {
            MainInstance.ÄndereTheme(SwitchThema.IsToggled);
            // A theme change also recolors the main page view and redraws the gauge.
            MainPage.Instance.NDV.FarbWechsel();
            AnzeigeStatus();
        }
    }

    //--------------------------------------------------------
    void ButtonAbbrechen_Clicked(object sender, EventArgs e)
    {
        DatenAnzeigen();
    }

    //--------------------------------------------------------
    void ContentView_Loaded(object sender, EventArgs e)
    {
        // Runs each time the view is loaded, so the gauge and sales list are fetched again.
        AnzeigeStatus();
        AnzeigeVerkäufe();
    }
}
