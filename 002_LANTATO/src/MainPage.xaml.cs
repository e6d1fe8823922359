/*
 * Start page that builds the app shell, shows the login page and then sets up the user and
 * navigation drawer. The constructor creates the shell, takes its database and scanner, creates
 * the drawer and login page, and pushes the login page. Each time the page appears, the drawer is
 * built once on a background thread and a 500 ms timer is started. The timer waits until login has
 * finished and the drawer is built, then starts the scanner, runs user setup once, adds the drawer
 * to the grid once, and stops. Logging out clears the stored person ID and shows the login page
 * again.
 */
using CommunityToolkit.Maui.Views;

namespace LANTATO;

public partial class MainPage : ContentPage
{
    public static MainPage Instance { get; private set; }

    AppShell MainInstance;
    Datenbank DB;
    Scanner SC;

    public NavDrawerView NDV { get; private set; }
    LoginPage LP;

    IDispatcherTimer TimerMenü;

    bool LoginAbgeschlossen = false;
    bool MenüErstelltGestartet = false;
    bool MenüErstelltAbgeschlossen = false;
    bool MenüAnsichtAbgeschlossen = false;
    bool BenutzerInitAbgeschlossen = false;
    public MainPage()
    {
        Instance = this;
        // The new shell is not kept here; the shell used from here on is read from
        // AppShell.Instance.
        _ = new AppShell(this);
        MainInstance = AppShell.Instance;

        DB = MainInstance.DB;
        SC = MainInstance.SC;

        InitializeComponent();

        NDV = new(this);
        LP = new(this);

        TimerMenü = Dispatcher.CreateTimer();
        TimerMenü.Interval = TimeSpan.FromMilliseconds(500);
        TimerMenü.Tick += TimerMenü_Tick;

        LoginAnzeigen();
    }

    public async void LoginAnzeigen()
    {
        await Navigation.PushAsync(LP);
    }

    public async void AbschlussLogin(bool ersterLogin)
    {
        // After a later login, menu entries that are not button-only and are missing from the
        // drawer list are put back at their Reihenfolge index.
        if (ersterLogin)
        {
            MainInstance.Init();
            LoginAbgeschlossen = true;
        }
        else
        {
            foreach (MenüView MV in MainInstance.MenüpunkteButtons.Where(x => x.Sichtbar != Sichtbarkeit.NurButton))
            {
                if (MainInstance.MenüpunkteNavDrawer.Liste.IndexOf(MV) < 0)
                {
                    MainInstance.MenüpunkteNavDrawer.Liste.Insert(MV.Reihenfolge, MV);
                }
            }
        }
        await Navigation.PopAsync();
    }

    void BenutzerInit()
    {
        MainInstance.BenutzerInit();
        MeineDatenPage.Instance?.DatenAnzeigen();
        ÜbersichtPflanzenPage.Instance?.BenutzerInit();
    }

    public void Abmelden()
    {
        MainInstance.SchreibeParameter(AppShell.Parameter.PersonID, "");
        DB.PersonID = "";
        // Resetting this flag makes the timer run user setup again once a new login has finished.
        BenutzerInitAbgeschlossen = false;
        LP.Abmelden();
        LoginAnzeigen();
    }

    void AnsichtNavDrawer()
    {
        GridHaupt.Children.Add(NDV);
        GridLadebildschirm1.IsVisible = false;
    }

    private void ContentPage_Appearing(object sender, EventArgs e)
    {
        // The outer thread only delays the work, because everything inside it runs through
        // MainThreadAufruf.
        new Thread(() =>
        {
            Thread.Sleep(1);
            MainInstance.MainThreadAufruf(() =>
            {
                if (!MenüErstelltGestartet)
                {
                    MenüErstelltGestartet = true;
                    new Thread(new ThreadStart(() =>
                    {
                        Thread.Sleep(100);
                        NDV.Init();
                        MenüErstelltAbgeschlossen = true;
                    })).Start();
                }
                if (LoginAbgeschlossen)
                {
                    // On Android and Windows the timer starts only after login has finished. On
                    // iOS and MacOS it starts on every appearance.
                    if (MainInstance.AktuellesBS == AppShell.BS.Android | MainInstance.AktuellesBS == AppShell.BS.Windows)
                    {
                        TimerMenü.Start();
                    }
                }
                if (MainInstance.AktuellesBS == AppShell.BS.iOS | MainInstance.AktuellesBS == AppShell.BS.MacOS)
                {
                    TimerMenü.Start();
                }
            });
        }).Start();
    }

    private void ContentPage_Disappearing(object sender, EventArgs e)
    {
        SC?.StopScannerCommunication();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true stops the platform's back action, so the drawer handles going back
        // instead.
        NDV.ZurückMenü();
        return true;
    }

    private void TimerMenü_Tick(object sender, EventArgs e)
    {
        // Until both flags are set, a tick does nothing and the timer keeps running. Scanner
        // communication is started on every tick that gets past this check.
        if (LoginAbgeschlossen & MenüErstelltAbgeschlossen)
        {
            SC.StartScannerCommunication(NDV.ScannAbgeschlossen);
            if (!BenutzerInitAbgeschlossen)
            {
                BenutzerInit();
                BenutzerInitAbgeschlossen = true;
                NDV.FarbWechsel();
            }
            if (!MenüAnsichtAbgeschlossen)
            {
                AnsichtNavDrawer();
                MenüAnsichtAbgeschlossen = true;
            }
            if (BenutzerInitAbgeschlossen & MenüAnsichtAbgeschlossen)
            {
                TimerMenü.Stop();
            }
        }
    }
}
