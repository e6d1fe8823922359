/*
 * Maintains persons in a form: choosing an entry in PickerPerson copies that row of
 * MainInstance.PersonenDaten into the entry fields, the login view AV, the group list GL and the
 * self-disclosure fields. Those fields, together with GewählteID and GewählteArtID, hold the state
 * that the upload, group and save handlers work on. Speichern checks the input and then writes in
 * two phases through Datenbank: first the person data, then login data, active flag,
 * self-disclosure and groups. After a successful save the shared lists are reloaded and the form
 * is refilled or cleared.
 */
using UraniumUI.Material.Controls;


namespace LANTATO;

public partial class VerwaltungPersonenPage : ContentView
{
    /// <summary>
    /// Both are taken from AppShell.Instance in the constructor, and every handler reads the person
    /// lists, ID lists and helpers through them.
    /// </summary>
    AppShell MainInstance;
    Datenbank DB;
    /// <summary>
    /// An empty value means no person is loaded, so ButtonSpeichern refuses to save. After a
    /// successful insert it is set to the new ID so that phase two of Speichern writes to that row.
    /// </summary>
    private string GewählteID = "";
    /// <summary>
    /// Decides whether login data and groups are checked and saved, and whether the member limit
    /// applies; it starts as member.
    /// </summary>
    private string GewählteArtID = Datenbank.PersonArtMitglied;
    /// <summary>
    /// Bound to CollectionViewListe in the constructor, so Add, Remove and Clear update the view at
    /// once; the groups reach the database only in phase two of Speichern.
    /// </summary>
    private GruppenListe GL { get; set; } = new GruppenListe();
    /// <summary>
    /// Holds the file content as hex text, paired with Dateityp, the extension without the dot. An
    /// empty Dateityp counts as "no file" for the label and for the download.
    /// </summary>
    private string SelbstauskunftHex = "";
    private string Dateityp = "";

    public VerwaltungPersonenPage()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;

        InitializeComponent();

        // ****************************
        // Ansicht
        // ****************************

        PickerPerson.ItemsSource = MainInstance.PersonenNamen;
        PickerArt.ItemsSource = MainInstance.PersonArtText;
        PickerGruppe.ItemsSource = MainInstance.GruppenNamen;
        CollectionViewListe.SetBinding(ItemsView.ItemsSourceProperty, new Binding { Source = GL.Liste });
        PickerArt.Zurücksetzen(true);
        // Both grids share one binding object, so AV and the other bound controls see the same
        // data.
        GridHaupt.BindingContext = MainInstance.BindingVerwaltungPersonen;
        GridHaupt2.BindingContext = MainInstance.BindingVerwaltungPersonen;

    }


    /// <summary>
    /// Called when PickerPerson has no selection and after saving while no person is selected;
    /// GewählteID and GewählteArtID keep their values here.
    /// </summary>
    private void Zurücksetzen()
    {
        EntryVorname.Text = "";
        EntryNachname.Text = "";
        EntryStraße.Text = "";
        EntryPLZ.Text = "";
        EntryOrt.Text = "";
        EntryMail.Text = "";
        EntryTelefon.Text = "";
        DateGeburt.Date = DateTime.Today;
        PickerPerson.Zurücksetzen(true);
        PickerGruppe.Zurücksetzen(true);
        PickerArt.Zurücksetzen(true);
        CheckBoxAktiv.IsChecked = true;

        AV.Anmeldung = "";
        AV.PW1 = "";
        AV.PW2 = "";
        AV.AktuellesPW = "";
        AV.PersonID = "";
        // Cleared so that the next entry counts as having no stored password.
        AV.PasswortExistiert = false;

        GL.Liste.Clear();

        SelbstauskunftHex = "";
        Dateityp = "";
        // Refreshes the label and button text now that Dateityp is empty.
        AnzeigeSelbstauskunft();
    }

    // für das Selbstauskunft
    private void AnzeigeSelbstauskunft()
    {
        LabelSelbstauskunft.Text = (Dateityp.Length > 0) ? "Eine Selbstauskunft wurde hochgeladen. Um diese einzusehen, muss sie heruntergeladen werden." :
                          "Es wurde keine Selbstauskunft hinterlegt. Mögliche Dateitypen: PNG, JPG oder PDF. Max 250 kB";

        ButtonSelbstauskunftUpload.Text = (Dateityp.Length == 0) ? "Selbstauskunft hochladen" : "Selbstauskunft ersetzen";
    }

    /// <summary>
    /// Prüft Eingaben und speichert neue Person oder altes ändert ab.
    /// </summary>
    /// <param name="neu">Bei true wird eine neue Person angelegt</param>
    private async void Speichern(bool neu)
    {
        bool gespeichert = false;


        // Pflichtfelder?
        if (MainInstance.KontrollePflichtfelder([EntryVorname, EntryNachname]))
        {
            // Alter über 18?
            if (MainInstance.KontrolleAlter(DateGeburt.Date.Value, 18))
            {
                // Anmeldedaten?
                if (GewählteArtID != Datenbank.PersonArtNichtMitglied)
                {
                    // May wait for the user's answer to the no-group question.
                    gespeichert = await KontrolleAnmeldung();
                }
                else gespeichert = true;

                // Genügend Platz für Person?
                if (gespeichert && GewählteArtID == Datenbank.PersonArtMitglied)
                {
                    // Counted from the cached PersonenDaten as loaded before this save, so a
                    // person being added is not yet included. With 501 active members the save is
                    // refused; with 500 it passes.
                    int mitgliederAktiv = MainInstance.PersonenDaten.Where(x => x[DB.IndexPersonAktiv] == "1" && x[DB.IndexPersonArtID] == Datenbank.PersonArtMitglied).Count();
                    // Used as a count; the save is refused when it is below 1.
                    int adminsAktiv = DB.HoleAdmins();
                    if (mitgliederAktiv > 500)
                    {
                        MainInstance.AnzeigeNachrichtLang("Die Anzahl der aktiven Mitglieder übersteigt 500", false);
                        gespeichert = false;
                    }
                    else if (adminsAktiv < 1)
                    {
                        MainInstance.AnzeigeNachrichtLang($"Es muss sich mindestens ein aktives Mitglied in der \"Admin\"-Gruppe befinden", false);
                        gespeichert = false;
                    }
                }

            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Person ist keine 18 Jahre alt", false);
                gespeichert = false;
            }
        }
        else gespeichert = false;

        // Speichern hier
        if (gespeichert)
        {
            // Personendaten in Datenbank speichern
            bool erstePhaseGespeichert;
            // A new person gets an ID through the out parameter; an existing one is updated under
            // GewählteID.
            if (neu)
            {
                erstePhaseGespeichert = DB.HinzuPerson(GewählteArtID, EntryVorname.Text, EntryNachname.Text, EntryStraße.Text, EntryPLZ.Text, EntryOrt.Text, EntryMail.Text, EntryTelefon.Text, DateGeburt.Date.Value, out int IDNeuePerson);
                if (erstePhaseGespeichert) GewählteID = IDNeuePerson.ToString();
            }
            else erstePhaseGespeichert = DB.ÄndernPerson(GewählteID, GewählteArtID, EntryVorname.Text, EntryNachname.Text, EntryStraße.Text, EntryPLZ.Text, EntryOrt.Text, EntryMail.Text, EntryTelefon.Text, DateGeburt.Date.Value);

            // Anmeldedaten in Datenbank speichern
            if (erstePhaseGespeichert)
            {
                bool zweitePhaseGespeichert = true;

                // Non-members skip phase two, so zweitePhaseGespeichert stays true.
                if (GewählteArtID != Datenbank.PersonArtNichtMitglied)
                {
                    // neues Passwort soll angelegt werden
                    string pw = AV.PW1.Length > 0 ? MainInstance.CreateMD5(AV.PW1) : AV.AktuellesPW;
                    // The MD5 hash of PW1 is stored when a new password was typed; otherwise the
                    // stored hash in AktuellesPW is written back. Groups are written only after
                    // this update succeeds.
                    zweitePhaseGespeichert = DB.ÄndernPerson(GewählteID, CheckBoxAktiv.IsChecked, AV.Anmeldung, pw, SelbstauskunftHex, Dateityp);
                    if (zweitePhaseGespeichert) zweitePhaseGespeichert = DB.HinzuGruppePerson(GewählteID, GL.Liste);

                }

                if (zweitePhaseGespeichert)
                {
                    //Meldung in Fußzeile
                    MainInstance.AnzeigeNachrichtKurz("Gespeichert");

                    // Daten neu laden
                    MainInstance.AktualisiereVerwaltung(true);

                    // Only an index above 0 resets the picker; otherwise the form is cleared
                    // directly.
                    if (PickerPerson.SelectedIndex > 0) PickerPerson.Zurücksetzen(false);  // löst automatisch komplette Datenanzeige aus
                    else Zurücksetzen();
                }
                else MainInstance.AnzeigeNachrichtLang("Person konnte gespeichert werden, aber das Speichern der Anmeldung ist fehlgeschlagen." + Environment.NewLine +
                                                       "Bitte erneut versuchen. Bitte dafür nur die linke Speicher-Schaltefläche verwenden", false);
            }
            else MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen", false);
        }

    }

    /// <summary>
    /// Prüft die Eintragungen in AnmeldungView und stellt eine Frage, falls keine Gruppe in CollectionView vorhanden.
    /// </summary>
    private async Task<bool> KontrolleAnmeldung()
    {
        // Failed login checks return false without asking the user anything.
        if (AV.Kontrolle())
        {
            // With an empty group list the user's answer decides the result.
            if (GL.Liste.Count == 0)
            {
                return await MainInstance.AnzeigeFrage("Dieser Person wurde keine Gruppe zugwiesen. " + Environment.NewLine +
                                                        "Somit kann die Person nur die Startseite, Clubseite und die eigenen Daten sehen. " + Environment.NewLine + Environment.NewLine +
                                                        "Soll die Person ohne Gruppenzuweisung gespeichert werden?");
            }
            else return true;
        }
        else return false;

    }


    // ****************************
    // Ansicht
    // ****************************

    private void PickerPerson_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The index goes straight into PersonenDaten, so the picker items must keep the order of
        // those rows.
        int gewählterIndex = PickerPerson.SelectedIndex;
        if (gewählterIndex >= 0)
        {
            List<string> Daten = MainInstance.PersonenDaten[gewählterIndex];
            GewählteID = Daten[DB.IndexPersonID];
            EntryVorname.Text = Daten[DB.IndexPersonVorname];
            EntryNachname.Text = Daten[DB.IndexPersonNachname];
            EntryStraße.Text = Daten[DB.IndexPersonStrasse];
            EntryPLZ.Text = Daten[DB.IndexPersonPlz];
            EntryOrt.Text = Daten[DB.IndexPersonOrt];
            EntryMail.Text = Daten[DB.IndexPersonEmail];
            EntryTelefon.Text = Daten[DB.IndexPersonTelefon];
            // The out value from the date conversion is discarded.
            DateGeburt.Date = DB.DBC.DBDateToDate(Daten[DB.IndexPersonGeburtsdatum], out _);
            GewählteArtID = Daten[DB.IndexPersonArtID];
            // IndexOf gives -1 for an unknown ID, which leaves PickerArt without a selection, and
            // its handler then hides GridHaupt2.
            PickerArt.SelectedIndex = MainInstance.PersonArtIDs.IndexOf(GewählteArtID);
            CheckBoxAktiv.IsChecked = Daten[DB.IndexPersonAktiv] == "1";

            // Anmeldedaten in AnmeldungView einfügen
            AV.Anmeldung = Daten[DB.IndexPersonAnmeldung];
            // Keeping the stored hash in AktuellesPW lets Speichern keep the old password when PW1
            // stays empty.
            AV.PasswortExistiert = Daten[DB.IndexPersonPasswort].Length > 0;
            AV.PersonID = GewählteID;
            AV.AktuellesPW = Daten[DB.IndexPersonPasswort];
            AV.PW1 = "";
            AV.PW2 = "";

            // Selbstauskunft
            SelbstauskunftHex = Daten[DB.IndexPersonSelbstauskunft];
            Dateityp = Daten[DB.IndexPersonDateityp];

            // Gruppen anzeigen
            GL.Liste.Clear();
            // The list is refilled from the database, not from the cached person rows.
            var gruppen = DB.HolenGruppe(GewählteID);
            foreach (List<string> gruppe in gruppen)
            {
                GL.Liste.Add(new Gruppen() { GruppeID = gruppe[DB.IndexGruppePersonID], GruppeText = gruppe[DB.IndexGruppePersonText] });
            }

            AnzeigeSelbstauskunft();
        }
        else Zurücksetzen();
    }

    private void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
    {
        int gewählterIndex = PickerArt.SelectedIndex;
        if (gewählterIndex >= 0)
        {

            // The second grid, with login and groups, is shown for every type except non-member.
            GewählteArtID = MainInstance.PersonArtIDs[gewählterIndex];
            GridHaupt2.IsVisible = GewählteArtID != Datenbank.PersonArtNichtMitglied;
        }
        else GridHaupt2.IsVisible = false;
    }

    private void ButtonHinzu_Clicked(object sender, EventArgs e)
    {
        int gewählterIndex = PickerGruppe.SelectedIndex;
        if (gewählterIndex >= 0)
        {
            // The ID list is read without an offset, but the name list is read one index higher
            // when a placeholder is shown. For example, picker index 2 gives GruppenIDs[2] and
            // GruppenNamen[3].
            string ID = MainInstance.GruppenIDs[gewählterIndex];
            // The group is added only if its ID is not in the list yet.
            if (GL.Liste.FirstOrDefault(x => x.GruppeID == ID) == null)
            {
                GL.Liste.Add(new Gruppen() { GruppeID = ID, GruppeText = MainInstance.GruppenNamen[gewählterIndex + (PickerGruppe.OptionBitteAuswählen ? 1 : 0)] });  // Index muss bei PickerBitteAuswählen um 1 erhöht werden!!
            }
            else MainInstance.AnzeigeNachrichtLang("Diese Gruppe wurde schon hinzugefügt", false);
        }
        else MainInstance.AnzeigeNachrichtLang("Es wurde keine Gruppe ausgewählt", false);
    }

    private void ButtonEntfernen_Clicked(object sender, EventArgs e)
    {
        // The group ID is read from the first child of the button's parent Grid, which must be a
        // Label holding that ID.
        Label label = ((sender as Button).Parent as Grid).Children[0] as Label;
        string ID = label.Text;
        Gruppen gefundeneGruppe = GL.Liste.FirstOrDefault(x => x.GruppeID == ID);
        // An ID that is not found leaves the list unchanged.
        if (gefundeneGruppe != null) GL.Liste.Remove(gefundeneGruppe);
    }

    /// <summary>
    /// Lädt eine Datei mit Selbstauskunft in Variable hoch
    /// </summary>
    private async void ButtonSelbstauskunftUpload_Clicked(object sender, EventArgs e)
    {
        // A null result makes the condition false, so a cancelled pick changes nothing.
        Datei datei = await MainInstance.SelbstauskunftLaden();
        if (datei?.PfadDatei.Length > 0)
        {
            string pfad = datei.PfadDatei;
            string[] aufteilungDateiname = pfad.Split('.');
            // The part after the last dot becomes the type, so "scan.v2.pdf" gives "pdf"; a path
            // with no dot gives the whole path.
            Dateityp = aufteilungDateiname[^1];  // Letztes Element
            // The content is only held in this field until Speichern writes it.
            SelbstauskunftHex = MainInstance.DateiToHex(pfad);
        }
    }
    private async void ButtonSelbstauskunftDownload_Clicked(object sender, EventArgs e)
    {
        if (Dateityp.Length > 0)
        {
            // The name is built from the current entries, such as
            // "Selbstauskunft_<Vorname>_<Nachname>.pdf".
            string dateiname = "Selbstauskunft_" + EntryVorname.Text + "_" + EntryNachname.Text + "." + Dateityp;

            // The hex text is turned back into bytes, and the stream is disposed after saving.
            using (MemoryStream stream = new MemoryStream(MainInstance.StringToByteArray(SelbstauskunftHex)))
            {
                // A non-null result counts as a successful download.
                if (await MainInstance.DateiSpeichern(dateiname, stream) is not null)
                {

                    MainInstance.AnzeigeNachrichtLang("Download abgeschlossen", false);
                }
                else MainInstance.AnzeigeNachrichtLang("Download fehlgeschlagen", false);
            }
        }
        else MainInstance.AnzeigeNachrichtLang("Es wurde keine Selbstauskunft gefunden", false);
    }

    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // Updating needs a loaded person, which an empty GewählteID rules out.
        if (GewählteID.Length > 0)
        {
            Speichern(false);
        }
        else MainInstance.AnzeigeNachrichtLang("Es wurde keine Person ausgewählt.", false);
    }

    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        // Always creates a new record from the current entries, even when a person is selected.
        Speichern(true);

    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Wenn Inhalt Aktualisiert wird, wird Picker zurückgesetzt 
        if (PickerPerson.SelectedIndex < 0) PickerPerson.Zurücksetzen(true);
        // The same reset is applied to the type and group pickers.
        if (PickerArt.SelectedIndex < 0) PickerArt.Zurücksetzen(true);
        if (PickerGruppe.SelectedIndex < 0) PickerGruppe.Zurücksetzen(true);
    }
}
