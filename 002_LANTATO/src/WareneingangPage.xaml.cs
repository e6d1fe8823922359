/*
 * Records incoming goods in one of two modes, seeds and cuttings or material. Picker choices
 * become AktionDetails entries in one of two AktionsListe collections, whose lists are handed to
 * the matching MengenView for entering quantities. Completing a mode sends a copy of its list to
 * DB.Einkauf, with the supplier for seeds and cuttings. On success the list is cleared and the
 * shell's stock is refreshed. The add and complete buttons pick the mode from CheckBoxSamen alone.
 */
namespace LANTATO;
public partial class WareneingangPage : ContentView
{
    private AppShell MainInstance;
    private Datenbank DB;
    /// <summary>
    /// Each mode keeps its own list, so switching modes leaves entries already added in the other
    /// mode untouched.
    /// </summary>
    private AktionsListe ALSorten = new AktionsListe();
    private AktionsListe ALMaterial = new AktionsListe();

    public WareneingangPage()
    {
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;
        InitializeComponent();
        PickerSorten.ItemsSource = MainInstance.ArtikelNamenVermehrung;
        PickerMaterial.ItemsSource = MainInstance.MaterialNamenBestandsverwaltung;
        // The views get the live lists, so Add and Clear below show up in them.
        MengenViewSorten.ALListe = ALSorten.Liste;
        MengenViewMaterial.ALListe = ALMaterial.Liste;

        // Runs after InitializeComponent so the controls exist, and sets the first visibility from
        // the checkboxes' initial state.
        Moduswechsel();
    }

    private void Moduswechsel()
    {
        EntryAbgeberName.IsEnabled = CheckBoxSamen.IsChecked;
        EditorAbgeberAnschrift.IsEnabled = CheckBoxSamen.IsChecked;

        LabelSorte.Text = CheckBoxSamen.IsChecked ? "Sorten:" : "Material:";

        PickerSorten.IsVisible = CheckBoxSamen.IsChecked;
        // Unlike the lines around it, the material controls follow CheckBoxMaterial rather than
        // the inverse of CheckBoxSamen.
        PickerMaterial.IsVisible=CheckBoxMaterial.IsChecked;

        MengenViewSorten.IsVisible = CheckBoxSamen.IsChecked;
        MengenViewMaterial.IsVisible = CheckBoxMaterial.IsChecked;
    }

    private void HinzuSorte()
    {
        int aktuellerIndex = PickerSorten.SelectedIndex;
        if (aktuellerIndex >= 0)
        {
            // The variety picker holds two rows per article, seed at even and cutting at odd
            // indices. For example, index 5 gives article 2 as a cutting.
            bool samen = aktuellerIndex % 2 == 0;
            List<string> artikelDaten = MainInstance.ArtikelDaten[aktuellerIndex / 2];
            string artikelID = artikelDaten[DB.IndexArtikelID];

            // An entry counts as a duplicate only for the same article and the same variant, so
            // one article may appear once as seed and once as cutting.
            if (ALSorten.Liste.FirstOrDefault(x => x.ArtikelID == artikelID && x.Menge4Verfügbar == !samen && x.CodeAnzeige == false) == null)
                ALSorten.Liste.Add(new AktionDetails
                {
                    ArtikelID=artikelID,
                    LabelArtikel="Sorte:",
                    ArtikelName=artikelDaten[DB.IndexArtikelSorte] + (samen ? " (Samen)" : " (Steckling)"),
                    Code="",
                    CodeAnzeige=false,
                    LabelMenge1= "Samen (Feminin)",
                    LabelMenge2= "Samen (Regulär)",
                    LabelMenge3= "Samen (Auto)",
                    LabelMenge4= "Stecklinge",
                    EinheitMenge1 = "Stück",
                    EinheitMenge2 = "Stück",
                    EinheitMenge3 = "Stück",
                    EinheitMenge4 = "Stück",
                    Menge1Verfügbar=samen,
                    Menge2Verfügbar=samen,
                    Menge3Verfügbar=samen,
                    Menge4Verfügbar=!samen
                });
            else
                MainInstance.AnzeigeNachrichtLang("Diese Sorte wurde schon hinzugefügt", false);
        }
    }

    private void AbschlussSorte()
    {
        string abgeberName = EntryAbgeberName.Text;
        string abgeberAnschrift = EditorAbgeberAnschrift.Text;
        // The checks run in order: empty list, then missing supplier name or address, and only
        // then the database call.
        if(ALSorten.Liste.Count==0)
            MainInstance.AnzeigeNachrichtLang("Die Liste ist leer. Bitte Samen/Steckling hinzufügen", false);
        else if(abgeberName.Length==0 || abgeberAnschrift.Length==0)
            MainInstance.AnzeigeNachrichtLang("Es wurde kein Abgeber eingetragen", false);
        else if(DB.Einkauf(ALSorten.Liste.ToList(),abgeberName,abgeberAnschrift))
        {
            // The list is cleared only on success, so after a failure the entries stay for another
            // try.
            ALSorten.Liste.Clear();
            MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
            MainInstance.AktualisierenBestand();
        }
        else
            MainInstance.AnzeigeNachrichtLang("Abschließen ist fehlgeschlagen", false);
    }

    private void HinzuMaterial()
    {
        int aktuellerIndex = PickerMaterial.SelectedIndex;
        if (aktuellerIndex >= 0)
        {
            List<string> materialDaten = MainInstance.MaterialDatenBestandsverwaltung[aktuellerIndex];
            string artikelID = materialDaten[DB.IndexMaterialID];

            // Materials have no variants, so the article ID alone marks a duplicate.
            if (ALMaterial.Liste.FirstOrDefault(x => x.ArtikelID == artikelID ) == null)
            {
                string einheitID = materialDaten[DB.IndexMaterialBestandEinheitID];

                ALMaterial.Liste.Add(new AktionDetails
                {
                    ArtikelID=artikelID,
                    LabelArtikel="Bezeichnung:",
                    ArtikelName=materialDaten[DB.IndexMaterialName],
                    LabelCode="Nummer:",
                    Code=materialDaten[DB.IndexMaterialNummer],
                    CodeAnzeige=true,
                    LabelMenge1="Menge",
                    EinheitMenge1=MainInstance.EinheitNamen[MainInstance.EinheitenIDs.IndexOf(einheitID)+1],
                    Menge1Verfügbar=true
                });
            }
            else
                MainInstance.AnzeigeNachrichtLang("Dieses Material/Elektrogerät wurde schon hinzugefügt", false);
        }
    }

    private void AbschlussMaterial()
    {
        if (ALMaterial.Liste.Count == 0)
            MainInstance.AnzeigeNachrichtLang("Die Liste ist leer. Bitte Materialien/Elektrogeräte hinzufügen", false);
        else if (DB.Einkauf(ALMaterial.Liste.ToList()))
        {
            ALMaterial.Liste.Clear();
            MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
            MainInstance.AktualisierenBestand();
        }
        else
            MainInstance.AnzeigeNachrichtLang("Abschließen ist fehlgeschlagen", false);
    }

    private void CheckBox_Checked(object sender, EventArgs e)
    {
        Moduswechsel();
    }

    private void ButtonHinzu_Clicked(object sender, EventArgs e)
    {
        if (CheckBoxSamen.IsChecked)
            HinzuSorte();
        else
            HinzuMaterial();
    }

    private void ButtonAbschließen_Clicked(object sender, EventArgs e)
    {
        if (CheckBoxSamen.IsChecked)
            AbschlussSorte();
        else
            AbschlussMaterial();
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // Zurücksetzen is called on each load, but only for a picker with no selection, so an
        // existing choice is kept.
        if (PickerSorten.SelectedIndex < 0)
            PickerSorten.Zurücksetzen(true);
        if (PickerMaterial.SelectedIndex < 0)
            PickerMaterial.Zurücksetzen(true);
    }
}
