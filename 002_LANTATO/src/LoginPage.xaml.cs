/*
 * A staged start-up sequence that shows one panel at a time: licence, then first-time base data,
 * then login, then an optional update notice, then the loading screen. Start hides every panel and
 * walks the stages, stopping at the first one whose flag is still unset. Each button handler
 * completes its stage, sets the matching flag and calls Start again, so the flags are what hold
 * the sequence together. The constructor adjusts the page to the operating system and schedules
 * the first Start call from a background thread. It can also add a camera reader for licence
 * codes. Saved credentials from the parameter store can skip the login panel.
 */
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace LANTATO
{

    public partial class LoginPage : ContentPage
    {

        /// <summary>
        /// Last constructed page, set in the constructor.
        /// </summary>
        public static LoginPage Instance;

        AppShell MainInstance;

        Datenbank DB;

        MainPage MP;

        /// <summary>
        /// User name and MD5 password hash that Start uses for automatic login; empty strings mean
        /// no stored credentials.
        /// </summary>
        string Benutzer = "";
        string Pw = "";

        /// <summary>
        /// Stage flags checked in order by Start; once a flag is true, its stage is skipped on
        /// later calls.
        /// </summary>
        bool LizenzOK;
        bool GrunddatenGeladen;
        bool LoginOK;
        bool UpdateSpäter;
        bool DatenGeladen;

        /// <summary>
        /// Per-record results of the base-data save, so a retry after a partial failure does not
        /// insert records that already succeeded.
        /// </summary>
        bool GrundClub;
        bool GrundPerson;
        bool GrundGruppe;
        bool GrundZüchter;
        bool GrundSorte;
        /// <summary>
        /// Breeder id from HinzuZüchter; the sort is only added when this is above zero.
        /// </summary>
        int ZüchterID;
        bool ErneutAnmelden;
        bool AngemeldetBleiben;

        /// <summary>
        /// Target opened by the update button, chosen per operating system.
        /// </summary>
        string Link;

        public LoginPage(MainPage mainPage)
        {
            Instance = this;
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;
            MP = mainPage;

            InitializeComponent();

            // Delay in milliseconds before the first Start call; 1 by default, 10000 on iOS.
            int schlafen = 1;

            switch (MainInstance.AktuellesBS)
            {
                case AppShell.BS.Windows:
                    {
                        ButtonUpdateOkay.Text = "Webseite öffnen";
                        Link = "https://vereinsportal.example/";
                        // On Windows the outer border and the login grid share one drop shadow.
                        Shadow Schatten = new Shadow(){ Brush = Brush.DarkGray, Opacity = 20F, Radius = 20F};
                        BorderGrid.Shadow = Schatten;
                        GridLoginGrid.Shadow = Schatten;
                    }
                    break;
                case AppShell.BS.MacOS:
                    {
                        ButtonUpdateOkay.Text = "Webseite öffnen";
                        Link = "https://vereinsportal.example/";
                        break;
                    }
                case AppShell.BS.Android:
                    {
                        ButtonUpdateOkay.Text = "Google Store öffnen";
                        Link = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";
                        // Only the mobile platforms get the camera barcode reader.
                        InitKamera();
                    }
                    break;
                case AppShell.BS.iOS:
                    {
                        ButtonUpdateOkay.Text = "Apple Store öffnen";
                        Link = "https://apps.apple.com/app/idYOUR_APP_ID";
                        schlafen = 10000;
                        InitKamera();
                    }
                    break;
            }

            // Licence and login panels are sized to the window height.
            GridLizenz.HeightRequest = MainInstance.FensterHöhe;
            GridLogin.HeightRequest = MainInstance.FensterHöhe;

            LabelText.Text = "<b><u>Bitte folgende Daten eingeben:</u></b><br>" +
                "<ul>" +
                "<li>Name Verein</li>" +
                "<li>Einen Mitarbeiter - dieser hat alle Rechte</li>" +
                "<li>Einen Züchter und eine Sorte vom Züchter</li>" +
                "</ul>";

            // Start runs after the delay on a separate thread and is marshalled back through
            // MainThreadAufruf, so the constructor returns before any stage logic runs.
            new Thread(new ThreadStart(delegate
            {
                Thread.Sleep(schlafen);
                MainInstance.MainThreadAufruf(Start);
            })).Start();
        }

        private void Start()
        {
            GridLadebildschirm1.IsVisible = false;
            GridLizenz.IsVisible = false;
            ScrollGrunddaten.IsVisible = false;
            GridLogin.IsVisible = false;
            GridUpdate.IsVisible = false;
            GridLadebildschirm2.IsVisible = false;

            if (!LizenzOK)
            {
                // Besides checking the licence, this fills Benutzer and Pw from the stored
                // parameters, which the login stage uses below.
                LizenzOK = LizenzPrüfung(out _, out Benutzer, out Pw);
                if (!LizenzOK)
                {
                    GridLizenz.IsVisible = true;
                    return;
                }
            }

            if (!GrunddatenGeladen)
            {
                // Base data is checked in the database; if it is incomplete, the first-time entry
                // form is shown instead.
                if (DB.GrunddatenVollständig())
                {
                    GrunddatenGeladen = true;
                }
                else
                {
                    ScrollGrunddaten.IsVisible = true;
                    return;
                }
            }

            if (!LoginOK)
            {
                bool anmeldung = true;

                // Stored credentials are tried silently. For example, after Abmelden both strings
                // are empty, so this is skipped and the login panel appears.
                if (Benutzer.Length > 0 && Pw.Length > 0)
                {
                    if (DB.KontrolleLogin(Benutzer, Pw, out string personid, out bool aktiv))
                    {
                        if (aktiv)
                        {
                            // On this path LoginOK stays false, so every later Start call checks
                            // the stored credentials again.
                            anmeldung = false;

                            MainInstance.HoleClub();
                            DB.PersonID = personid;
                        }
                        else
                        {
                            MainInstance.AnzeigeNachrichtLang("Dieser Benutzer ist gesperrt", false);
                        }
                    }
                    else
                    {
                        MainInstance.AnzeigeNachrichtLang("gespeicherte Anmeldedaten sind falsch", false);
                    }
                }

                if (anmeldung)
                {
                    // The club header is loaded shortly after, on the main thread, while the login
                    // panel is shown at once.
                    new Thread(new ThreadStart(delegate
                    {
                        Thread.Sleep(10);
                        MainInstance.MainThreadAufruf(LadeVerein);
                    })).Start();

                    GridLogin.IsVisible = true;
                    return;
                }
            }

            if (!UpdateSpäter)
            {
                // Checks the server for a newer version than the given version string; if one
                // exists, Start stops at the update panel until a button is pressed.
                if (new FTPConnector().UpdateVerfügbar("1.0.8"))
                {
                    GridUpdate.IsVisible = true;
                    return;
                }

                // No update was found, so the check is not repeated.
                UpdateSpäter = true;
            }

            GridLadebildschirm2.IsVisible = true;

            // The first pass calls AbschlussLogin(true) and marks the data as loaded; later
            // passes, such as after logging out and in again, call it with false.
            if (DatenGeladen)
            {
                new Thread(new ThreadStart(delegate
                {
                    Thread.Sleep(1);
                    MainInstance.MainThreadAufruf(delegate
                    {
                        MP.AbschlussLogin(false);
                    });
                })).Start();
            }
            else
            {
                DatenGeladen = true;
                new Thread(new ThreadStart(delegate
                {
                    Thread.Sleep(1);
                    MainInstance.MainThreadAufruf(delegate
                    {
                        MP.AbschlussLogin(true);
                    });
                })).Start();
            }
        }

        public void Abmelden()
        {
            LoginOK = false;

            // Only the in-memory credentials are cleared, so Start shows the login panel instead
            // of logging in again; stored parameters are left as they are.
            Benutzer = "";
            Pw = "";

            EntryBenutzer.Text = "";
            EntryPasswort.Text = "";
            CheckBoxBleiben.IsChecked = false;

            LabelVerein.Text = MainInstance.ClubDaten[DB.IndexClubName];
            ImageLogo.Source = MainInstance.Logo;
        
            // LizenzOK and GrunddatenGeladen are still true, so Start goes straight to the login
            // stage.
            Start();
        }

        private void LadeVerein()
        {
            // Fetches the club data first so the name and logo below are current.
            MainInstance.HoleClub();
            LabelVerein.Text = MainInstance.ClubDaten[DB.IndexClubName];
            ImageLogo.Source = MainInstance.Logo;
        }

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

        private bool LizenzPrüfung(out string lizenz, out string anmeldename, out string pw)
        {
            lizenz = "";
            anmeldename = "";
            pw = "";
            // The out parameters start empty so they always have a value; the code is checked with
            // the web service only if the stored parameters could be read.
            return MainInstance.LeseParameter(out lizenz, out anmeldename, out pw) && DB.DBC.WS.ÜberprüfeCode(lizenz);
        }

        private void ButtonLizenzOK_Clicked(object sender, EventArgs e)
        {
            string text = EntryLizenzschlüssel.Text;

            // An empty key is ignored without a message.
            if (text.Length > 0)
            {
                if (DB.DBC.WS.ÜberprüfeCode(text))
                {
                    LizenzOK = true;
                    // Stores parameters with an empty user name and password, then restarts the
                    // stage sequence with the licence marked as valid.
                    MainInstance.SchreibeParameter(string.Empty, string.Empty);
                    Start();
                }
                else
                {
                    MainInstance.AnzeigeNachrichtLang("Lizenzschlüssel wurde nicht gefunden", false);
                }
            }
        }

        private void CBRV_BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
        {
            if (e.Results.Length > 0)
            {
                // A scan only fills the key field after a beep; it is not validated until the OK
                // button is pressed.
                MainInstance.SoundAbspielen(AppShell.Sounds.ScannerBeep);
                MainInstance.MainThreadAufruf(() => EntryLizenzschlüssel.Text = e.Results[0].Value);
                // Sleeps 3 s on the detection callback thread after each scan.
                Thread.Sleep(3000);
            }
        }

        private void ButtonGrunddatenOK_Clicked(object sender, EventArgs e)
        {
            // Required fields are checked first, then the password repetition, then the minimum
            // age of 18.
            if (MainInstance.KontrollePflichtfelder(GridGrunddaten))
            {
                if (EntryNeu1.Text != EntryNeu2.Text)
                {
                    MainInstance.AnzeigeNachrichtLang("Passwort wurde nicht richtig wiederholt", false);
                    return;
                }

                if (!MainInstance.KontrolleAlter(DateGeburt.Date.Value, 18))
                {
                    MainInstance.AnzeigeNachrichtLang("Das Mitglied muss mind. 18 Jahre alt sein", false);
                    return;
                }

                // Only the MD5 hash of the new password is stored and later compared.
                string md5pw = MainInstance.CreateMD5(EntryNeu1.Text);

                if (!GrundClub)
                {
                    GrundClub = DB.HinzuClub(EntryVerein.Text);
                }

                if (!GrundPerson)
                {
                    // The new person's id becomes the current DB.PersonID; it is not reassigned if
                    // the person was already created on an earlier attempt.
                    GrundPerson = DB.HinzuPersonErster(EntryVorname.Text, EntryNachname.Text, DateGeburt.Date.Value, EntryAnmeldung.Text, md5pw, out int personID);
                    DB.PersonID = personID.ToString();
                }

                if (GrundPerson && !GrundGruppe)
                {
                    // The person is put into group "1", which only happens once the person exists.
                    GrundGruppe = DB.HinzuGruppePerson(DB.PersonID, ["1"]);
                }

                if (!GrundZüchter)
                {
                    GrundZüchter = DB.HinzuZüchter(EntryZüchter.Text, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, out ZüchterID);
                }

                if (!GrundSorte && ZüchterID > 0)
                {
                    GrundSorte = DB.HinzuArtikel(ZüchterID.ToString(), EntrySorte.Text, true, null, out _);
                }
    
                // Once all five records exist, the new login and hash become the stored
                // credentials, so the next Start call logs in automatically.
                if (GrundClub && GrundPerson && GrundGruppe && GrundZüchter && GrundSorte)
                {
                    GrunddatenGeladen = true;
                    Benutzer = EntryAnmeldung.Text;
                    Pw = md5pw;
                    Start();
                }
                else
                {
                    MainInstance.AnzeigeNachrichtLang("Das Speichern der Daten ist fehlgeschlagen", false);
                }
            }
        }
  
        private void ButtonLoginOK_Clicked(object sender, EventArgs e)
        {
            string anmeldung = EntryBenutzer.Text;
            // The typed password is hashed before the check, matching the hashes stored at
            // sign-up.
            string pw = MainInstance.CreateMD5(EntryPasswort.Text);

            if (DB.KontrolleLogin(anmeldung, pw, out string personid, out bool aktiv))
            {
                if (aktiv)
                {
                    DB.PersonID = personid;
                    Benutzer = anmeldung;
                    Pw = pw;
                    
                    // The credentials are written to the parameter store only when the
                    // keep-logged-in box is ticked, which allows automatic login on the next
                    // start.
                    if (CheckBoxBleiben.IsChecked)
                    {
                        MainInstance.SchreibeParameter(Benutzer, Pw);
                    }

                    LoginOK = true;
                    Start();
                }
                else
                {
                    MainInstance.AnzeigeNachrichtLang("Dieser Benutzer ist gesperrt", false);
                }
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Anmeldedaten sind falsch", false);
            }
        }

        private async void ButtonLizenzWechsel_Clicked(object sender, EventArgs e)
        {
            // Nothing happens unless the user confirms the question.
            if (await MainInstance.AnzeigeFrage("Lizenz wirklich entfernen?" + Environment.NewLine + 
                "Dies kann nicht rückgängig gemacht werden."))
            {
                // Clearing the stored parameters and the licence flag makes Start run the licence
                // check again.
                MainInstance.LöscheParameter();

                LizenzOK = false;
                Start();
            }
        }

        private async void ButtonUpdateOkay_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync(Link, BrowserLaunchMode.External);
        }

        private void ButtonUpdateAbbrechen_Clicked(object sender, EventArgs e)
        {
            // Marks the update as postponed, so Start skips the update check and goes on to the
            // loading screen.
            UpdateSpäter = true;

            Start();
        }
    }

}
