/*
 * A variant of the login page that keeps shared state in RunningApp and AppData rather than in
 * fields. Start and Abmelden move themselves onto the UI thread before touching controls, and
 * Abmelden reloads the club header before switching back to the login grid. A licence can be
 * entered by hand or scanned with the camera reader, and both are validated through
 * LizenzTeileCSV.Check. The base-data and login handlers write to the shared user object and, when
 * they succeed, move on to the loading screen or to creating a club.
 */
using Syncfusion.Maui.Core;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace LANTATO;

public partial class LoginPage : ContentPage
{
    public LoginPage(MainPage sp)
    {
        InitializeComponent();
        // Registers this page in a static slot so other code can reach it.
        RunningApp.LP = this;
    }

    private void Start()
    {
        // Re-dispatches itself when called from a worker thread, so the body below always runs on
        // the UI thread.
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(Start);
            return;
        }

        Task.Run(async () =>
            {
                // The cast throws rather than returning null if the main page is not an AppShell,
                // so the null check only covers a null cast result.
                var appshell = (AppShell)Application.Current!.MainPage!;
                if (appshell == null) return;
                // LadeVerein touches controls, so it is sent back to the dispatcher instead of
                // running on the pool thread.
                Dispatcher.Dispatch(LadeVerein);
                await Task.Yield();
            })
            .ConfigureAwait(false);
    }

    public void Abmelden()
    {
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(Abmelden);
            return;
        }

        ActivityIndicator1.IsRunning = false;
        ActivityIndicator2.IsRunning = false;

        // The club header is reloaded before the login grid is shown.
        LadeVerein();

        GridLogin.IsVisible = true;

        // The other panels are hidden only after 500 ms, and back on the main thread because the
        // continuation runs on a pool thread.
        Task.Delay(500).ContinueWith(t => MainThread.BeginInvokeOnMainThread(() =>
        {
            BorderGrid.IsVisible = false;
            GridGrunddaten.IsVisible = false;
            GridLadebildschirm1.IsVisible = false;
            GridLadebildschirm2.IsVisible = false;
            GridLizenz.IsVisible = false;
            GridUpdate.IsVisible = false;
        }));
    }

    /// <summary>
    /// Adds a camera barcode reader to the licence grid; scanned codes arrive in
    /// CBRV_BarcodesDetected.
    /// </summary>
    private void InitKamera()
    {
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(InitKamera);
            return;
        }


        var cbc = new CameraBarcodeReaderView();
        cbc.BarcodesDetected += CBRV_BarcodesDetected;
        GridLizenz.Add(cbc);
    }

    private void LadeVerein()
    {
        // With no club stored, the club entry is hidden; otherwise the header shows the club name
        // and its image file.
        if (AppData.Verein == null)
        {
            if (EntryVerein != null) EntryVerein.IsVisible = false;
        }
        else
        {
            LabelVerein.Text = AppData.Verein;
            ImageLogo.Source = ImageSource.FromFile(AppData.VereinBild);
        }
    }


    private void ButtonLizenzOK_Clicked(object sender, EventArgs e)
    {
        Task.Run(async () =>
        {
           
                // The key is parsed and checked off the UI thread; only the follow-up UI work is
                // marshalled back.
                var ltce = new LizenzTeileCSV(EntryLizenzschlüssel.Text);
           
            if (ltce != null && ltce.Check())
            {
                // The accepted licence is kept globally before the login fields are reset and
                // CheckLogin runs.
                RunningApp.ltce = ltce;
                await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        GridUpdate.IsVisible = false;
                        GridLizenz.IsVisible = false;
                        EntryBenutzer.Text = "";
                        EntryPasswort.Text = "";
                        CheckBoxBleiben.IsChecked = false;
                        CheckLogin();
                    }
                )
                    ;
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() => RunningApp.MainPage.AnzeigeNachricht("Lizenzschlüssel nicht korrekt!"))
                    ;
            }
        })
            .ConfigureAwait(false);
    }

    private void CBRV_BarcodesDetected(object? sender, BarcodeDetectionEventArgs e)
    {
        if (e.Results is { Length: > 0 })
        {
            // Only the first detected barcode is used.
            var ltce = new LizenzTeileCSV(e.Results[0].Value);

            // A code is accepted only when it passes Check and yields a non-null rs, which is
            // later shown as the breeder.
            if (ltce.Check() && ltce.rs != null)
            {
                // Blocks the detection callback for 500 ms before updating the UI.
                Task.Delay(500).Wait();
                Dispatcher.Dispatch(() =>
                    {
                        RunningApp.MainPage?.AnzeigeNachricht("Lizenz OK!");
                        EntryLizenzschlüssel.Text = e.Results[0].Value;
                        ButtonLizenzOK.IsVisible = true;
                        EntryZüchter.Text = ltce.rs.ToString();
                        // The reader removes itself from the grid after a valid scan, so no
                        // further codes are read.
                        if (sender is CameraBarcodeReaderView cbrv)
                            GridLizenz.Remove(cbrv);
                    }
                )
                    ;
            }
        }
    }

    private async void ButtonGrunddatenOK_Clicked(object sender, EventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync
            (async () =>
            {
                // Nothing is saved unless a club name was entered.
                if (!string.IsNullOrEmpty(EntryVerein.Text))
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                        {
                            RunningApp.talvenorUser.ULASTNAME = EntryNachname.Text;
                            RunningApp.talvenorUser.UFIRSTNAME = EntryVorname.Text;
                            // The birth date is stored as text, for example 5 March 1990 becomes
                            // "05.03.1990".
                            RunningApp.talvenorUser.UBIRTHDAY = DateGeburt.Date.ToString("dd.MM.yyyy");
                            RunningApp.talvenorUser.UANMELDEBEHÖRDE = EntryAnmeldung.Text;
                            RunningApp.talvenorUser.USPECIES = EntrySorte.Text;
                            RunningApp.talvenorUser.UVEREIN = EntryVerein.Text;

                            if (AppData.SaveCustomerData())
                            {
                                // After a successful save the customer data is read back from the
                                // app data directory and persisted before the loading screen
                                // appears.
                                RunningApp.ReadCustomerData(Microsoft.Maui.Storage.FileSystem.AppDataDirectory);

                                RunningApp.SaveData();

                                GridLadebildschirm1.IsVisible = true;
                                ActivityIndicator1.IsRunning = true;

                                GridGrunddaten.IsVisible = false;
                            }
                        }
                    );
                }
            })
        .ConfigureAwait(false);
    }


    #region Login

    private async void ButtonLoginOK_Clicked(object sender, EventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // The grid is hidden only when FunktionAusführen reports success.
            if (await FunktionAusführen())
            {
                GridLogin.IsVisible = false;

                if (!string.IsNullOrWhiteSpace(AppData.Verein))
                {
                }
                else
                {
                    // With no club name stored, the parent page is asked to create a new club;
                    // this cast assumes the page is hosted directly in a CentralPage.
                    var cpv = (CentralPage)Parent;
                    cpv.ErstelleNeuenVerein(true);
                }
            }
        })
        .ConfigureAwait(false);
    }

    private async void ButtonLizenzWechsel_Clicked(object sender, System.EventArgs e)
    {
        GridLogin.IsVisible = false;
        GridLizenz.IsVisible = true;
        // Switching licence clears the mandatory-training flag and saves before the app returns to
        // the start menu.
        RunningApp.talvenorUser.PFLICHTSCHULUNG = false;

        RunningApp.SaveData();

        await MainThread.InvokeOnMainThreadAsync(() =>
            {
                RunningApp.MainPage?.NDV?.AnzeigeSeite(RunningApp.MainPage!.NDV!.MenüStart);
            }
        )
        .ConfigureAwait(false);
    }


    private void ButtonUpdateOkay_Clicked(object sender, System.EventArgs e)
    {
        Updateprüfung();
    }

    private void ButtonUpdateAbbrechen_Clicked(object sender, System.EventArgs e)
    {
        GridUpdate.IsVisible = false;
        // Skipping the update goes straight on to the login check.
        CheckLogin();
    }

    #endregion Login
}
