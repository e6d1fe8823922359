/*
 * Hosts the app's navigation drawer and switches between the login state and the drawer's pages.
 * The constructor registers the page in the static Instance and in RunningApp.MainPage, and each
 * Appearing event registers it again and hides the loading grid. After login, AbschlussLogin
 * points the drawer at the active-licenses menu and shows that page.
 */
using Microsoft.Maui.Storage;

namespace LANTATO;

public partial class MainPage : ContentPage
{
    public static MainPage? Instance { get; private set; }

    /// <summary>
    /// The field initializer runs before the constructor body, so the drawer has already registered
    /// itself in RunningApp.NDV when Instance is set.
    /// </summary>
    public NavDrawerView NDV { get; private set; } = new(null!);

    public MainPage()
    {
        Instance = this;
        InitializeComponent();
        RunningApp.MainPage = this;
    }

    public void LoginAnzeigen()
    {
        NDV.MenüStart = RunningApp.MenüaktiveLizenzen;

        GridHaupt.IsVisible = false;
        RunningApp.LP?.Abmelden();
    }

    public void AbschlussLogin(bool ersterLogin)
    {
        NDV.MenüStart = RunningApp.MenüaktiveLizenzen;

        // Only the first login pushes the page onto the menu stack; later logins show it without a
        // push.
        if (ersterLogin)
            NDV.AnzeigeSeite(RunningApp.MenüaktiveLizenzen);
        else
            NDV.AnzeigeSeite(NDV.MenüStart, false);
    }


    public void Abmelden()
    {
    }

    #region Ansichten

    private void AnsichtNavDrawer()
    {
        NDV.Init();

        NDV.AnzeigeSeite(RunningApp.MenüaktiveLizenzen);
    }

    #endregion Ansichten

    #region Events

    #region MainPageView

    private async void ContentPage_Appearing(object? sender, EventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(
            () =>
            {
                try
                {
                    RunningApp.MainPage = this;
                    GridLadebildschirm1.IsVisible = false;
                }
                catch (Exception ex)
                {
                    // The message is kept for display before the exception is rethrown.
                    RunningApp.FehlerAnzeige = ex.Message;
                    throw;
                }
            }
        );
    }

    private void ContentPage_Disappearing(object? sender, EventArgs e)
    {
    }

    #endregion MainPageView

    #region Timer

    private void TimerMenü_Tick(object? sender, EventArgs e)
    {
    }

    #endregion Timer

    #endregion Events
}
