/*
 * Room editing view: choosing a room in PickerRaum fills the form from row data held on the shell,
 * and saving either inserts a new room or updates the selected one, then stores its device list
 * when extended costing is checked. GewählteID and OriginalRaumArtID carry the selection from the
 * picker handler to Speichern, and an empty GewählteID means no room is selected. Daily costs come
 * either from four value pairs or from the device list, priced with the configured electricity
 * price. After a successful save the shell refreshes its data and the form is reset.
 */
namespace LANTATO;

public partial class VerwaltungRäumePage : ContentView
{
    private readonly AppShell MainInstance;
    private readonly Datenbank DB;
    /// <summary>
    /// Empty means no room is selected; it is filled by the room picker or by the new ID after an
    /// insert.
    /// </summary>
    private string GewählteID = "";
    /// <summary>
    /// Room type ID as loaded, compared in Speichern to detect a type change.
    /// </summary>
    private string OriginalRaumArtID = "";

    public VerwaltungRäumePage()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;
        InitializeComponent();
        PickerRaum.ItemsSource = MainInstance.RäumeNamen;
        // PickerArt indexes line up with MainInstance.RaumArtIDs, which Speichern and the room
        // picker rely on.
        PickerArt.ItemsSource = MainInstance.RaumArtText;
        GridHaupt.BindingContext = MainInstance.BindingVerwaltungRäume;
    }

    /// <summary>
    /// neu true inserts a room from the form contents; false updates the room in GewählteID.
    /// </summary>
    private void Speichern(bool neu)
    {
        if (!MainInstance.KontrollePflichtfelder(new List<View> { EntryName, PickerArt })) return;

        //Liste an Raumart-IDs wird für Index verwendet
        string GewählteArtID = MainInstance.RaumArtIDs[PickerArt.SelectedIndex];

        //Kontrolle, ob Art geändert wird und wenn ja ob für die originale Raumart-ID noch Retierungen vorhanden sind
        if (!neu && OriginalRaumArtID != GewählteArtID && !DB.KontrolleRaumArt(OriginalRaumArtID, GewählteID))
        {
            MainInstance.AnzeigeNachrichtLang("Speichern nicht möglich." + Environment.NewLine + "Jede Raumart benötigt mindestens einen Raum.", false);
            return;
        }

        //Kontrolle Elektrogrät
        if (CheckBoxErweitert.IsChecked)
        {
            // Counts devices with nonpositive hours or count, or with more requested than
            // available, e.g. Anzahl 3 with Verfügbar 2 counts once.
            int anzahlUnvollständig = RKErweitert.EL.Liste.Count(x => x.Stunden <= 0 || x.Anzahl <= 0 || x.Anzahl > x.Verfügbar);
            if (anzahlUnvollständig > 0)
            {
                MainInstance.AnzeigeNachrichtLang("In der Liste mit den Elektrogeräten ist mind. 1x Stunden <= 0, 1x Anzahl <= 0 oder es gibt nicht genügend verfügbare Geräte", false);
                return;
            }
        }


        bool alleok = true;

        //Allgemeines auslesen
        int maximum;
        double weitere;
        maximum = MainInstance.TextToInt(EntryMaximum);
        weitere = MainInstance.TextToDouble(EntryWeiteres);

        //Kostenwerte auslesen
        double n1, n2, n3, n4;
        double w1, w2, w3, w4;
        RKEinfach.HoleWerte(out n1, out w1, out n2, out w2, out n3, out w3, out n4, out w4);

        //Neu in Datenbank speichern
        if (neu)
        {
            int NeueID;
            alleok = DB.HinzuRaum(EntryName.Text, GewählteArtID, EditorBeschreibung.Text, maximum,
                n1, w1, n2, w2, n3, w3, n4, w4, weitere, out NeueID);
            // Keeping the new ID lets the material insert below target the room just created.
            GewählteID = NeueID.ToString();
        }
        else
        {
            //Raummaterial des gewählten Raumes löschen
            DB.RaumMaterialEntfernen(GewählteID);
        }

        //Speichern

        //Kostenberechnung dokumentieren, bevor die neuen Kostenwerte in der Datenbank gespeichert werden.
        if (!neu)
        {
            DB.AktualisierungKosten(GewählteID, DateTime.Today);

            //Bestehenden Raum in der Datenbank ändern
            alleok = DB.ÄndernRaum(GewählteID, EntryName.Text, GewählteArtID, EditorBeschreibung.Text, maximum,
                n1, w1, n2, w2, n3, w3, n4, w4, weitere);
        }

        //Neues Raummaterial einfügen, falls Erweitert ausgewählt wurds
        if (CheckBoxErweitert.IsChecked)
        {
            // The && skips the material insert when the room save already failed.
            alleok = alleok && DB.RaumMaterialHinzu(GewählteID, RKErweitert.EL.Liste);
        }

        //Anzeige bzw zurücksetzen
        if (alleok)
        {
            MainInstance.AnzeigeNachrichtKurz("Gespeichert");
            MainInstance.AktualisiereVerwaltung(true);
            // With no room selected the form is cleared; otherwise only the room picker is reset
            // through its Zurücksetzen(false).
            if (PickerRaum.SelectedIndex == -1) { Zurücksetzen(); } else { PickerRaum.Zurücksetzen(false); }
        }
        else
        {
            MainInstance.AnzeigeNachrichtLang("Speichern fehlgeschlagen. Bitte erneut versuchen.", false);
        }
    }

    /// <summary>
    /// Clears the selection state and all inputs; the cost type checkboxes keep their state.
    /// </summary>
    private void Zurücksetzen()
    {
        GewählteID = "";
        OriginalRaumArtID = "";
        EntryName.Text = "";
        PickerArt.Zurücksetzen(false);
        EditorBeschreibung.Text = "";
        EntryMaximum.Text = "";
        EntryWeiteres.Text = "";
        RKEinfach.LeereWerte();
        RKErweitert.LeereWerte();
    }

    /// <summary>
    /// Simple mode sums w/1000 × price × n for four pairs, e.g. w1 = 2000, n1 = 3 at 0.30 gives
    /// 1.80; EntryWeiteres is then added once.
    /// </summary>
    public void Kostenberechnung()
    {
        double weitere;
        weitere = MainInstance.TextToDouble(EntryWeiteres);
        double strompreis = MainInstance.Einst.Strompreis;

        //Kostenwerte auslesen
        double n1, n2, n3, n4;
        double w1, w2, w3, w4;


        if (CheckBoxEinfach.IsChecked)
        {
            RKEinfach.HoleWerte(out n1, out w1, out n2, out w2, out n3, out w3, out n4, out w4);
            double kostenTag = (w1 / 1000) * strompreis * n1
                + (w2 / 1000) * strompreis * n2
                + (w3 / 1000) * strompreis * n3
                + (w4 / 1000) * strompreis * n4;

            LabelKostenTag.Text = (kostenTag + weitere).ToString("N2") + " €";
            // Price is shown in cents with no decimals, e.g. 0.30 becomes "30 Cent/kWh".
            LabelStrompreis.Text = "Strom: " + (strompreis * 100).ToString("F0") + " Cent/kWh";
        }
        else
        {
            double kostenTag = 0;
            foreach (Elektrogerät gerät in RKErweitert.EL.Liste)
            {
                // Each device adds Strom/1000 × price × Stunden × Anzahl, e.g. 500, 4 h, 2 units
                // at 0.30 gives 1.20.
                kostenTag += (Convert.ToDouble(gerät.Strom) / 1000) * strompreis * gerät.Stunden * gerät.Anzahl;
            }
            LabelKostenTag.Text = (kostenTag + weitere).ToString("N2") + " €";
            LabelStrompreis.Text = "Strom: " + (strompreis * 100).ToString("F0") + " Cent/kWh";
        }
    }

    private void Kostentyp()
    {
        // Each cost panel's visibility follows its own checkbox.
        RKEinfach.IsVisible = CheckBoxEinfach.IsChecked;
        RKErweitert.IsVisible = CheckBoxErweitert.IsChecked;
    }

    private void PickerRaum_SelectedIndexChanged(object sender, EventArgs e)
    {
        // An index of -1 means the selection was cleared, so the form is reset.
        if (PickerRaum.SelectedIndex >= 0)
        {
            //ID und Originales Artwurden für Änderungen notiert;
            List<string> raumDaten;
            raumDaten = MainInstance.RäumeDaten[PickerRaum.SelectedIndex];
            // Row columns are read by the index constants on the database object.
            GewählteID = raumDaten[DB.IndexRaumID];
            OriginalRaumArtID = raumDaten[DB.IndexRaumAID];

            //Artpicker auf die richtige Stelle setzen
            PickerArt.SelectedIndex = MainInstance.RaumArtIDs.IndexOf(OriginalRaumArtID);

            //Restliche Infos auslesen
            EntryName.Text = raumDaten[DB.IndexRaumName];
            EditorBeschreibung.Text = raumDaten[DB.IndexRaumBeschreibung];
            EntryMaximum.Text = raumDaten[DB.IndexRaumMaximum];
            EntryWeiteres.Text = raumDaten[DB.IndexRaumWeiteres];

            RKEinfach.AnzeigeWerte(raumDaten);
            // A material entry for the room selects extended costing; without one, simple costing
            // is checked.
            if (MainInstance.RäumeMaterial.TryGetValue(GewählteID, out List<List<string>>? raumMaterial))
            {
                RKErweitert.AnzeigeWerte(raumMaterial);
                CheckBoxErweitert.IsChecked = true;
            }
            else
            {
                RKErweitert.LeereWerte();
                CheckBoxEinfach.IsChecked = true;
            }
            // Recalculates so the cost labels match the values just loaded.
            Kostenberechnung();
        }
        else
        {
            Zurücksetzen();
        }
    }

    /// <summary>
    /// Shared by both cost type checkboxes.
    /// </summary>
    private void CheckBox_Checked(object sender, EventArgs e)
    {
        Kostentyp();
        Kostenberechnung();
    }

    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // Updating requires a selected room; Neu works without one.
        if (GewählteID.Length > 0)
        {
            Speichern(false);
        }
        else
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde kein Raum ausgewählt.", false);
        }
    }

    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        // Always inserts, even when a room is selected.
        Speichern(true);
    }

    private void ButtonKosten_Clicked(object sender, EventArgs e)
    {
        Kostenberechnung();
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Pickers with no selection are reset through Zurücksetzen(true) when the view loads.
        if (PickerRaum.SelectedIndex < 0) { PickerRaum.Zurücksetzen(true); }
        if (PickerArt.SelectedIndex < 0) { PickerArt.Zurücksetzen(true); }
    }
}
