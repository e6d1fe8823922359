/*
 * Edits the club's master data, kept in gs.Auswahl.club. The constructor blanks every field and
 * then DatenAnzeigen fills them from the stored club, including logo and founding date. On Loaded
 * an asynchronous check decides whether the data comes from an external source, and if so all
 * editing controls are disabled. Save requires five fields and posts a Club, with the logo bytes
 * taken from the shown image. After a successful save it reloads the club data and redisplays it.
 * ButtonLogo's text doubles as the logo state: the add text means no logo is kept, and the other
 * text means the shown image is kept and sent.
 */
namespace LANTATO;

public partial class VerwaltungClubPage : ContentView
{
    #region Konstruktor
    public VerwaltungClubPage()
	{
		InitializeComponent();

        EntryName.Text = "";
        EntryStraße.Text = "";
        EntryEmail.Text = "";
        EntryPLZ.Text = "";
        EntryOrt.Text = "";
        ImageLogo.Source = null;
        ButtonLogo.Text = Localization.BildHinzufügen;
        EntryAnsprechpartner.Text = "";
        EntryTelefon.Text = "";

        DatenAnzeigen();
    }
    #endregion

    #region Allgemeine Methoden
    private void DatenAnzeigen()
    {
        // Without a stored club name the fields keep the blank values the constructor set.
        if (gs.Auswahl.club?.name != null)
        {
            EntryName.Text = gs.Auswahl.club.name;
            EntryStraße.Text = gs.Auswahl.club.straße;
            EntryEmail.Text = gs.Auswahl.club.email;
            EntryPLZ.Text = gs.Auswahl.club.plz;
            EntryOrt.Text = gs.Auswahl.club.ort;
            EntryAnsprechpartner.Text = gs.Auswahl.club.ansprechpartner;
            EntryTelefon.Text = gs.Auswahl.club.telefon;
            // Prüfen ob schon ein Logo vorhanden ist
            if (gs.Auswahl.club.logo != null)
            {
                // The factory returns a new MemoryStream each time the source is read, so the
                // image can be loaded again.
                ImageLogo.Source = ImageSource.FromStream(() => new MemoryStream(gs.Auswahl.club.logo));
                ButtonLogo.Text = Localization.BildVerlassen;
                ImageLogo.IsVisible = true;
            }
            else
            {
                // Without a stored logo a picked but unsaved one is dropped again.
                ButtonLogo.Text = Localization.BildHinzufügen;
                ImageLogo.Source = null;
                ImageLogo.IsVisible = false;
            }
            // A founding date that does not parse leaves the date picker as it is.
            if (DateTime.TryParse(gs.Auswahl.club.gründung, out DateTime dtGründung))
                DateGründung.Date = dtGründung;
        }
    }
    #endregion

    #region OnLoad
    /// <summary>
    /// The handler is async void so the page can appear before the external-data check completes.
    /// </summary>
    private async void ContentView_Loaded(object sender, EventArgs e)
    {
        // Die Überprüfung erfolgt asynchron, da es einen merkbaren Ladeverzug gibt
        bool @extern = (await Club.PrüfeExterneLieferdaten(could: true)).@extern;
        ButtonLogo.IsEnabled = !@extern;
        EntryName.IsEnabled = !@extern;
        EntryStraße.IsEnabled = !@extern;
        EntryEmail.IsEnabled = !@extern;
        EntryPLZ.IsEnabled = !@extern;
        EntryOrt.IsEnabled = !@extern;
        ButtonSpeichern.IsEnabled = !@extern;
        ButtonAbbrechen.IsEnabled = !@extern;
        EntryAnsprechpartner.IsEnabled = !@extern;
        EntryTelefon.IsEnabled = !@extern;

        // The image is shown only if DatenAnzeigen set a source.
        ImageLogo.IsVisible = ImageLogo.Source != null;
    }
    #endregion

    #region Button
    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // Name, street, email, postcode and city are required. Contact person and phone are
        // optional, which is why they use ?.Trim().
        if (EntryName.Text != null && EntryName.Text.Length > 0 &&
            EntryStraße.Text != null && EntryStraße.Text.Length > 0 &&
            EntryEmail.Text != null && EntryEmail.Text.Length > 0 &&
            EntryPLZ.Text != null && EntryPLZ.Text.Length > 0 &&
            EntryOrt.Text != null && EntryOrt.Text.Length > 0)
        {
            Club c = new()
            {
                name = EntryName.Text.Trim(),
                straße = EntryStraße.Text.Trim(),
                email = EntryEmail.Text.Trim(),
                plz = EntryPLZ.Text.Trim(),
                ort = EntryOrt.Text.Trim(),
                gründung = DateGründung.Date.ToString("yyyy-MM-dd"),
                ansprechpartner = EntryAnsprechpartner.Text?.Trim(),
                telefon = EntryTelefon.Text?.Trim()
            };

            try
            {
                // Wenn ein Bild angezeigt wird
                if (ButtonLogo.Text.Equals(Localization.BildVerlassen))
                {
                    // ImageSource.FromStream yields a StreamImageSource, which the cast expects.
                    // Any failure reading the bytes shows the size message and aborts the save.
                    Stream stream = ((StreamImageSource)ImageLogo.Source!).Stream(CancellationToken.None).Result;
                    c.logo = stream.ToByteArray();
                }
            }
            catch
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.BildGrößeÜberschritten);
                return;
            }

            // Daten auf dem Server speichern
            string s = Post.PostDaten<Club?>(PostZiel.CLUB_VERWALTUNG, c);
            // An empty string means the server accepted the data.
            if (s.Length == 0)
            {
                // Daten zum Anzeigen zurücklesen
                Club.PrüfeClubDaten(could: true);
                DatenAnzeigen();

                ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);
                ErrorMessage.ErrorMessageAnzeigen(null);
            }

            // This runs on both paths: s is empty after a success and holds the error text
            // otherwise.
            ErrorMessage.ErrorMessageAnzeigen(s);
        }
        else
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe1);
    }
    private void ButtonAbbrechen_Clicked(object sender, EventArgs e)
    {
        // Cancel discards edits by copying the stored club back into the form.
        DatenAnzeigen();
    }
    private async void ButtonLogo_Clicked(object sender, EventArgs e)
    {
        // Add path: the user must be an admin before a file can be picked. Otherwise the button
        // removes the shown logo.
        if (ButtonLogo.Text.Equals(Localization.BildHinzufügen))
        {
            // Prüfen ob Admin; wenn nicht Bild nicht ändern
            #region Factory
            dynamic? user = null;

            // The user comes from gs.Auswahl.user, or from the app resource "User" if that is
            // null. It is read again after a successful authentication.
            void GetUser()
            {
                if (gs.Auswahl.user != null)
                    user = gs.Auswahl.user;
                else
                    user = Application.Current!.Resources["User"];
            }

            GetUser();

            var result = await UI_Main.FZV.splashView.AuthenticateUser(Localization.KontoTypAdmin, UI_Main.FZV.splashView.Resources);

            // Wenn authentifiziert passt alles => User zurücksetzen
            if (result)
                GetUser();
            #endregion
            // Role slot 1 is compared with the admin account type through the dynamic binder. A
            // non-admin user leaves the logo unchanged.
            if (user.rolle[1].Equals(Localization.KontoTypAdmin))
            {
                try
                {
                    // Bild wechseln und mehr Möglichkeiten geben
                    PickOptions pickOptions = new()
                    {
                        PickerTitle = Localization.BildHinzufügen,
                        FileTypes = FilePickerFileType.Images
                    };

                    FileResult image = (await FilePicker.Default.PickAsync(pickOptions))!;

                    // Image auswählen fehlgeschlagen
                    if (image == null)
                        return;

                    ButtonLogo.Text = Localization.BildVerlassen;

                    // Bild auf der Seite anzeigen
                    Stream stream = await image.OpenReadAsync();
                    // The bytes are copied into an array so the image factory can create fresh
                    // streams from it.
                    byte[] logo = stream.ToByteArray();
                    ImageLogo.Source = ImageSource.FromStream(() => new MemoryStream(logo));
                    ImageLogo.IsVisible = true;
                }
                catch (Exception exce)
                {
                    // Eigentlicher Fehler wurde schon vom Betriebssystem zurückgegeben
                    ErrorMessage.ErrorMessageAnzeigen(Localization.BildNichtHinzugefügt);
                }
            }
        }
        else
        {
            // After removal, Save no longer reads an image, so no logo bytes are sent.
            ButtonLogo.Text = Localization.BildHinzufügen;
            ImageLogo.Source = null;
            ImageLogo.IsVisible = false;
        }
    }
    #endregion
}
