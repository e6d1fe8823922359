/*
 * Shows and edits the data of the person held in Status.Person, plus the theme switch and the
 * background image. DatenAnzeigen fills the fields from Status.Person and refreshes the sales view
 * PVV. Saving writes the fields back into that same object and posts it through TegoAPIService.
 * Cancelling refills the fields from Status.Person, which drops any unsaved input.
 */
using ZXing.Net.Maui;

namespace LANTATO;

public partial class MeineDatenPage : ContentView
{
    /// <summary>
    /// Set in the constructor, so it points to the most recently created page.
    /// </summary>
    public static MeineDatenPage? Instance { get; private set; }

    public MeineDatenPage()
	{
		InitializeComponent();

        Instance = this;
    }

    public void DatenAnzeigen()
    {
        AnzeigeStatus();
        AnzeigeVerkäufe();
    }

    private void AnzeigeStatus()
    {
        EntryVorname.Text = Status.Person.Vorname;
        EntryNachname.Text = Status.Person.Nachname;
        EntryStraße.Text = Status.Person.Straße;
        // Concatenating with "" turns the numeric PLZ into text.
        EntryPLZ.Text = Status.Person.PLZ + "";
        EntryOrt.Text = Status.Person.Ort;
        EntryTelefon.Text = Status.Person.Telefon;
        EntryMail.Text = Status.Person.Mail;
        // Geburt is kept as text and is parsed back to a date here, matching the
        // DateGeburt.Date.ToString() written on save.
        DateGeburt.Date = DateTime.Parse(Status.Person.Geburt);
        // With no "Dark" preference stored, the switch starts off.
        SwitchThema.IsToggled = Preferences.Default.Get("Dark", false);
    }

    private void AnzeigeVerkäufe()
    {
        PVV.Datenanzeige();
    }

    private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        // Posts App.Pflanzen with the chosen end date, then refreshes the sales view.
        TegoAPIService.PostPflanzenHaltbarkeitAsync(App.Pflanzen, DateTime.Parse(DatePickerEnde.Date.ToString()));

        AnzeigeVerkäufe();
    }

    private async void ButtonHintergrundbild_Clicked(object sender, EventArgs e)
    {
        var mpp = DependencyService.Get<IDependencyServiceFilestream>();

        GH.BackgroundImageSource = await mpp.Upload();
    }

    private void ButtonHintergrundEntf_Clicked(object sender, EventArgs e)
    {
        var mpp = DependencyService.Get<IDependencyServiceFilestream>();

        // Resetting to the bundled image keeps the background set after the stored file is
        // removed.
        mpp.DeleteFile("Hintergrundbild", "User");

        GH.BackgroundImageSource = "user_background_black.png";
    }

    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        var p = Status.Person;

        p.Vorname = EntryVorname.Text;
        p.Nachname = EntryNachname.Text;

        p.Straße = EntryStraße.Text;
        // Text that is not an int keeps the old PLZ; for example "12A45" leaves it unchanged.
        if (int.TryParse(EntryPLZ.Text, out var plz))
            p.PLZ = plz;
        p.Ort = EntryOrt.Text;

        p.Telefon = EntryTelefon.Text;
        p.Mail = EntryMail.Text;

        p.Geburt = DateGeburt.Date.ToString();

        // p is Status.Person itself, so the shown data changes before the post is sent.
        TegoAPIService.PostPersonAsync(p);
    }

    private void SwitchThema_Toggled(object sender, ToggledEventArgs e)
    {
        // "Dark" is written only when the stored preference is not true and the switch turns on.
        // Every other toggle deletes "Dark".
        if (Preferences.Default.Get("Dark", false) is not true && e.Value is true)
            DependencyService.Get<IDependencyServiceFilestream>().WriteFile("Dark");
        else
            DependencyService.Get<IDependencyServiceFilestream>().DeleteFile("Dark");
    }

    private void ButtonAbbrechen_Clicked(object sender, EventArgs e)
    {
        // Refills every field from Status.Person, overwriting edits that were not saved.
        AnzeigeStatus();
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        
    }
}
