
/*
 * Edits breeder records: picking an entry in PickerZüchter loads that row from AppShell's shared
 * lists into the input fields, and the two buttons either update the picked record or add a new
 * one through the Datenbank object. GewählteID carries the picked record's ID from selection to
 * save. After a successful save, the picker's Zurücksetzen is called and AppShell refreshes the
 * management data.
 */
namespace LANTATO;

public partial class VerwaltungZüchterPage : ContentView
{
    private AppShell MainInstance;
    /// <summary>
    /// An empty string means no record is picked; ButtonSpeichern_Clicked checks its length before
    /// updating.
    /// </summary>
    private string GewählteID = "";
    private Datenbank DB;

    public VerwaltungZüchterPage()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;

        InitializeComponent();
        PickerZüchter.ItemsSource = MainInstance.ZüchterNamen;
        GridHaupt.BindingContext = MainInstance.BindingVerwaltungZüchter;
    }

    private void Speichern(bool neu)
    {
        // Only the name field is checked as required; nothing is written if the check fails.
        if (MainInstance.KontrollePflichtfelder(new List<View> { EntryName }) == true)
        {
            bool klappt = false;
            if (neu == true)
            {
                // The new record's ID from the out parameter is discarded.
                klappt = DB.HinzuZüchter(EntryName.Text, EntryStraße.Text, EntryPLZ.Text, EntryOrt.Text, EntryLand.Text, EditorInfo.Text, out _);
            }
            else
            {
                klappt = DB.ÄndernZüchter(GewählteID, EntryName.Text, EntryStraße.Text, EntryPLZ.Text, EntryOrt.Text, EntryLand.Text, EditorInfo.Text);
            }

            if (klappt == true)
            {
                // With nothing picked, the fields are cleared here directly instead of through the
                // picker.
                if (PickerZüchter.SelectedIndex >= 0)
                {
                    PickerZüchter.Zurücksetzen(false);
                }
                else
                {
                    // Muss berichtigt werden, falls der aktuell angezeigte Eintrag gelöscht wurde
                    Zurücksetzen();
                }

                MainInstance.AktualisiereVerwaltung(true);

                MainInstance.AnzeigeNachrichtKurz("Gespeichert");
            }
            else
            {
                MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen", false);
            }
        }
    }

    private void Zurücksetzen()
    {
        GewählteID = "";
        EntryName.Text = "";
        EntryStraße.Text = "";
        EntryPLZ.Text = "";
        EntryOrt.Text = "";
        EntryLand.Text = "";
        EditorInfo.Text = "";
    }

    private void PickerZüchter_SelectedIndexChanged(object sender, EventArgs e)
    {
        int ausgewählterZüchter = PickerZüchter.SelectedIndex;

        if (ausgewählterZüchter >= 0)
        {
            // Index i in the picker selects ZüchterIDs[i] and ZüchterDaten[i], so both lists must
            // stay in the same order as ZüchterNamen.
            GewählteID = MainInstance.ZüchterIDs[ausgewählterZüchter];
            List<string> zeileZüchter = MainInstance.ZüchterDaten[ausgewählterZüchter];

            // Each column is read at the position given by the database's index properties.
            EntryName.Text = zeileZüchter[DB.IndexZüchterName];
            EntryStraße.Text = zeileZüchter[DB.IndexZüchterStrasse];
            EntryPLZ.Text = zeileZüchter[DB.IndexZüchterPlz];
            EntryOrt.Text = zeileZüchter[DB.IndexZüchterOrt];
            EntryLand.Text = zeileZüchter[DB.IndexZüchterLand];
            EditorInfo.Text = zeileZüchter[DB.IndexZüchterInfo];
        }
        else
        {
            // A negative index, such as -1 when nothing is selected, clears the fields and the ID.
            Zurücksetzen();
        }
    }

    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // Updating needs a picked record; new records are added through ButtonNeu_Clicked instead.
        if (GewählteID.Length > 0)
        {
            Speichern(false);
        }
        else
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde kein Züchter ausgewählt.", false);
        }
    }

    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        Speichern(true);
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Wird nötig, falls das Zurücksetzen noch vor dem Laden stattgefunden hat
        if (PickerZüchter.SelectedIndex < 0)
        {
            PickerZüchter.Zurücksetzen(true);
        }
    }
}
