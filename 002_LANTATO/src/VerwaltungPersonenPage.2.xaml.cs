/*
 * Edits person records. Loading fills the person and group pickers, and choosing a person copies
 * that person's fields into the entry controls. The type picker swaps the contents of
 * CollectionViewListe, and the buttons save an existing or new person, change course and trainer
 * rows, and move a PDF self-disclosure file. Saving builds a Person from the entries and then
 * sends one membership post per group: removals for every group except id 5, then additions for
 * the checked visible rows, then trainer entries. The selected item of PickerPerson is the shared
 * state. Its Auswahl.Person carries the upload flags and bytes that the upload handler sets and
 * Speichern later reads.
 */
using System;
using System.Collections.ObjectModel;
using UraniumUI.Material.Controls;

namespace LANTATO;

public partial class VerwaltungPersonenPage : ContentView
{
    /// <summary>
    /// Write-only property: setting it only pushes the list's gruppen into
    /// PickerGruppe.ItemsSource, so the value itself must not be null.
    /// </summary>
    private GruppenListe GL
    {
        set {
            PickerGruppe.ItemsSource = value.gruppen!;
        }
    }

    #region Konstruktor
    public VerwaltungPersonenPage()
	{
		// Must run first, because it creates the named controls that the lines below set.
		InitializeComponent();

        EntryVorname.Text = "";
        EntryNachname.Text = "";
        EntryStraße.Text = "";
        EntryPLZ.Text = "";
        EntryOrt.Text = "";
        EntryMail.Text = "";
        EntryTelefon.Text = "";
        // Gives the list a minimum height of 406 (7 × 58), so it keeps that space even when it has
        // few rows.
        CollectionViewListe.MinimumHeightRequest = 7 * 58;
        CheckBoxAktiv.IsChecked = true;
        PickerArt.SelectedIndex = 0;
        // MeasureAllItems measures every row instead of reusing the first row's size, so rows of
        // different heights are laid out correctly.
        CollectionViewListe.ItemSizingStrategy = Microsoft.Maui.Controls.ItemSizingStrategy.MeasureAllItems;
    }
    #endregion

    #region Allgemeine Methoden
    /// <summary>
    /// Clears every input back to its default state. It reloads the person and group sources only
    /// when the person picker's index is exactly 1 at the moment of the call.
    /// </summary>
    private void Zurücksetzen()
    {
        // Seite Zurücksetzen und Picker aktualisieren
        if (PickerPerson.SelectedIndex == 1)
        {
            PersonenListe pl = new();
            pl.Beladen();
            // Only the first inner list of the loaded people becomes the picker's items.
            PickerPerson.ItemsSource = pl.personen![0].ToArray();

            GruppenListe gl = new();
            gl.Beladen();
            GL = gl;
        }

        // Zurücksetzen
        EntryVorname.Text = "";
        EntryNachname.Text = "";
        EntryStraße.Text = "";
        EntryPLZ.Text = "";
        EntryOrt.Text = "";
        EntryMail.Text = "";
        EntryTelefon.Text = "";
        // The default birth date is exactly standardAlter years before today. Speichern treats
        // that exact date as "no birth date" and saves null.
        DateGeburt.Date = DateTime.Today.AddYears(-MParameter.standardAlter);
        // Clears the person selection, so the buttons and upload label below describe "no person".
        PickerPerson.SelectedIndex = -1;
        PickerArt.SelectedIndex = 0;
        CheckBoxAktiv.IsChecked = true;

        // Save stays enabled and New stays disabled, the same state that choosing a person
        // produces.
        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;

        // Runs after the selection is cleared, so the upload button falls back to the no-file
        // text.
        AnzeigeSelbstauskunft();
    }
    /// <summary>
    /// Shows the stored self-disclosure file name of the chosen person on the upload button, and
    /// shows the download button only when a name exists.
    /// </summary>
    private void AnzeigeSelbstauskunft()
    {
        (Auswahl.Person? p, _) = PickerPerson.GetItem<Auswahl.Person?>();

        if (p != null)
        {
            // The text is the upload caption, the Zeile separator and then the file name, or
            // KeineDatei1 when datei is null.
            ButtonSelbstauskunftUpload.Text = string.Concat(Localization.DateiHochladen, Localization.Zeile, p.datei == null ? Localization.KeineDatei1 : p.datei);
            ButtonSelbstauskunftDownload.IsVisible = p.datei != null;
        }
        else
        {
            ButtonSelbstauskunftUpload.Text = string.Concat(Localization.DateiHochladen, Localization.Zeile, Localization.KeineDatei1);
            ButtonSelbstauskunftDownload.IsVisible = false;
        }
    }
    /// <summary>
    /// Runs for both buttons. It builds a Person from the entries, sends it together with each
    /// group membership change, and then brings the picker and the entries back in line with the
    /// reloaded data. If neither neu is set nor a person is chosen, or if either name is null or
    /// empty, it only shows FehlendeEingabe1.
    /// </summary>
    private async void Speichern(bool neu)
    {
        // The length check happens before trimming, so the names are trimmed only when they are
        // stored.
        if ((neu || PickerPerson.SelectedIndex >= 0) && EntryVorname.Text != null && EntryVorname.Text.Length > 0 && EntryNachname.Text != null && EntryNachname.Text.Length > 0)
        {
            string? s;
            // Optional fields stay null when their entry text is null. A chosen birth date is
            // written with zero-padded month and day, so month 3 becomes "03".
            Person p = new()
            {
                vorname = EntryVorname.Text!.Trim(),
                nachname = EntryNachname.Text!.Trim(),
                straße = EntryStraße.Text?.Trim(),
                plz = EntryPLZ.Text?.Trim(),
                ort = EntryOrt.Text?.Trim(),
                mail = EntryMail.Text?.Trim(),
                telefon = EntryTelefon.Text?.Trim(),
                aktiv = CheckBoxAktiv.IsChecked,
                art = (Art)PickerArt.SelectedItem!,
                geburt = DateGeburt.Date == DateTime.Today.AddYears(-MParameter.standardAlter) ? null : $"{DateGeburt.Date.Year}-{DateGeburt.Date.Month.ToString("00")}-{DateGeburt.Date.Day.ToString("00")}"
            };

            // The boxed id at position 1 is a long, so it is unboxed as long before narrowing to
            // int. Unboxing it straight to int would throw InvalidCastException.
            if (!neu)
                p.id = (int)(long)ggp.ConvertToList<object>(ggp.ConvertToList<object[]>(PickerPerson.SelectedItem)[0])[1];

            #region Selbstauskunft Upload
            // The stored file name is always carried over, so saving without a new upload keeps
            // the existing file reference.
            p.datei = ((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1)?.datei;
            // PDF bytes are attached only when the chosen person has its upload flag set and holds
            // uploadFile bytes. The upload button handler sets both.
            if (((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1) != null && ((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1)!.uploadFile != null && ((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1)!.upload)
            {
                p.datei = ((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1)!.datei;
                p.selbstauskunft = ((Auswahl.Person?)PickerPerson.GetItem<Auswahl.Person?>().Item1)!.uploadFile;
            }
            #endregion

            #region Gruppenupload
            // Sends one membership change, either adding or removing group id, for the person p
            // built above, and leaves the result code in the captured s. It contains no await, so
            // it finishes before it returns.
            async Task SpeichernGruppe(int id, bool added)
            {
                PostGruppengehörigkeit pg = new();
                //Zweimalige Prüfung, da vorheriger Post id verändern kann (Person)
                (s, pg.personenZurück) = pg.SendePostGruppengehörigkeit(new PersonenListe()
                {
                    personen = [[p]]
                }, new GruppenListe()
                {
                    gruppen = [new Gruppe() { id = id }],
                    added = added
                }, neu);
                #region Fehlermeldung
                // An empty result code means success. The person list is then reloaded and the
                // same person is chosen again by id.
                if (s.Length == 0)
                {
                    PersonenListe pl = new();
                    pl.Beladen();
                    // The chosen person's id is read before the new source clears the selection; a new
                    // person has none.
                    int? id_ = (PickerPerson.SelectedItem as object[])?[0] is object[] ? (int)(long)ggp.ConvertToList<object>((PickerPerson.SelectedItem as object[])![0])[1] : ((PickerPerson.SelectedItem as object[])?[0] as Auswahl.Person)?.id;
                    // Assigning a new source clears the selection, which is why the id was read
                    // just before.
                    PickerPerson.ItemsSource = pl.personen![0].ToArray();
                    foreach (object p in pl.personen![0])
                    {
                        // Entries are either object[] rows with a boxed long id at position 1 or
                        // Auswahl.Person objects, and each shape is read its own way.
                        int? id2 = p is object[] ? (int)(long)ggp.ConvertToList<object>(p)[1] : ((Auswahl.Person)p).id;

                        // For a new person id_ is null, so only an entry whose id is also null
                        // matches.
                        if (id_ == id2)
                        {
                            PickerPerson.SelectedItem = p;
                            break;
                        }
                    }

                    // This message appears for every successful call, and there is one call per
                    // group changed.
                    ErrorMessage.ErrorMessageAnzeigen(Localization.DatenGespeichert);
                }
                // When rights are missing for a Trainer entry, the form moves to "new" mode: no
                // selection, Save disabled, New enabled. The reason from the response is then
                // added to the message.
                if (s.Equals(MFehlercode.keineRechte) && ggp.ConvertToList<object[]>(ggp.ConvertToList<object[]>(PickerPerson.SelectedItem)[0])[0].ToString()!.Equals(Localization.Trainer))
                {
                    PickerPerson.SelectedIndex = -1;
                    ButtonSpeichern.IsEnabled = false;
                    ButtonNeu.IsEnabled = true;
                    s = Localization.KeineRechte + Localization.Zeile + (pg.personenZurück!.grund ?? "");
                }
                // Any code still left here, including the rewritten one above, is shown. A
                // successful call leaves s empty.
                if (s.Length > 0)
                    ErrorMessage.ErrorMessageAnzeigen(s);
                #endregion
            }

            // gruppen is an array of Gruppe arrays. Every group in it except id 5 is first sent as
            // removed, so the additions that follow start from an empty set.
            ListenListe ll = (ListenListe)CollectionViewListe.ItemsSource!;

            // Die Personengruppe Trainer (id = 5) ist unsichtbar und kann daher so nicht aktualisiert werden - alle anderen vorher
            foreach (Gruppe[] gs in ll.gruppen!)
                foreach (Gruppe g in gs)
                    if (g.id != 5)
                        await SpeichernGruppe((int)g.id!, false);

            // Ausgewählte Checkboxen Hinzufügen - vorher schon alle alten entfernen
            for (int k = 0; k < CollectionViewListe.GetVisibleItemsCount(); ++k)
            {
                // Only rows that are currently realized as views are checked. cbv.index maps each
                // view back to its Gruppe.
                CheckBoxView cbv = (CheckBoxView)CollectionViewListe.GetVisibleViewByIndex(k)!;

                if (cbv.IsChecked)
                    await SpeichernGruppe((((Gruppe)CollectionViewListe.GetItemByIndex(cbv.index)!).id)!.Value, true);
            }
            (Auswahl.Person? pa, _) = PickerPerson.GetItem<Auswahl.Person?>();

            // Gruppe Trainer ist das letzte, welches aktualisiert wird, da nur ein Trainer möglich ist!
            // Daher werden hier dann alle Trainer-Einträge entfernt
            if (pa != null)
            {
                // Sends one removal of group 5 for each entry in the person's trainer list.
                foreach (int i in pa.trainer.Item1)
                    await SpeichernGruppe(5, false);
                // Alle neuen Trainer-Einträge hinzufügen
                CollectionViewListe.GetItemByIndex(1).ToCheckboxList().ButtonKlickEvent!.Invoke(PickerArt, null);
                // The count is read again after the click handler of item 1 has run, so the
                // additions use whatever list that handler leaves.
                foreach (int i in pa.trainer.Item1)
                    await SpeichernGruppe(5, true);
            }
            #endregion

            // Die behinderte PickerPerson.SelectedItem = p; was auch kaputtgeht durch ItemSource binding
            // Ansonsten sind hier manuelle Angaben nötig, damit die Seite weiterläuft
            #region Hotfix
            if (neu)
            {
                // A new person gets no selection back. The reloaded list only has to contain the
                // new entry.
                PersonenListe pl = new();
                pl.Beladen();
                PickerPerson.ItemsSource = pl.personen![0].ToArray();
            }
            else
            {
                // The id is read in the same two shapes as inside SpeichernGruppe.
                int? id_ = (PickerPerson.SelectedItem as object[])![0] is object[] ? (int)(long)ggp.ConvertToList<object>((PickerPerson.SelectedItem as object[])![0])[1] : ((PickerPerson.SelectedItem as object[])![0] as Auswahl.Person)!.id;
                // Searches the static dpl lists for the saved id and writes its stored values back
                // into the entries.
                foreach (Auswahl.Person[] pl in PersonenListe.dpl!)
                {
                    foreach (Auswahl.Person p3 in pl)
                    {
                        if (id_ == p3.id)
                        {
                            PickerArt.SelectedItem = p3.art;
                            EntryVorname.Text = p3.vorname;
                            EntryNachname.Text = p3.nachname;
                            EntryStraße.Text = p3.straße;
                            EntryPLZ.Text = p3.plz;
                            EntryOrt.Text = p3.ort;
                            EntryMail.Text = p3.mail;
                            EntryTelefon.Text = p3.telefon;
                            // An empty or missing birth date maps to the default date, which a
                            // later save turns back into null.
                            DateGeburt.Date = !string.IsNullOrEmpty(p3.geburt) ? DateTime.Parse(p3.geburt) : DateTime.Today.AddYears(-MParameter.standardAlter);
                            CheckBoxAktiv.IsChecked = p3.aktiv;

                            // Waits sekundenWartezeit seconds, shows the server-update notice for
                            // 5 seconds, then clears it with null.
                            await Task.Delay(1000 * MParameter.sekundenWartezeit);
                            ErrorMessage.ErrorMessageAnzeigen(string.Concat(Localization.UpdateServer1, Localization.Zeile, Localization.UpdateServer2));
                            await Task.Delay(1000 * 5);
                            ErrorMessage.ErrorMessageAnzeigen(null);
                            // This break only leaves the inner loop. The outer loop still visits
                            // the remaining arrays.
                            break;
                        }
                    }
                }

            }
            #endregion
        }
        else
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe1);
    }
    #endregion

    #region SelectedChanged
    /// <summary>
    /// Copies the chosen person into the form. With no person, every entry becomes null, the date
    /// becomes the default and aktiv becomes true.
    /// </summary>
    private void PickerPerson_SelectedIndexChanged(object sender, EventArgs e)
    {
        (Auswahl.Person? p, int pos) = PickerPerson.GetItem<Auswahl.Person?>();

        // Only when pos is 0 is the type picker set from the person, with art id n mapped to index
        // n − 1 (id 1 → index 0). Otherwise it keeps its index, and in this case p must not be
        // null.
        PickerArt.SelectedIndex = pos == 0 ? ((Art)((Auswahl.Person)p!).art).id - 1 : PickerArt.SelectedIndex;
        EntryVorname.Text = p?.vorname;
        EntryNachname.Text = p?.nachname;
        EntryStraße.Text = p?.straße;
        EntryPLZ.Text = p?.plz;
        EntryOrt.Text = p?.ort;
        EntryMail.Text = p?.mail;
        EntryTelefon.Text = p?.telefon;
        // geburt is parsed with DateTime.Parse, so it must be in a form that Parse accepts.
        DateGeburt.Date = p?.geburt != null ? DateTime.Parse(p!.geburt!) : DateTime.Today.AddYears(-MParameter.standardAlter);
        CheckBoxAktiv.IsChecked = p?.aktiv ?? true;

        // Gruppen anzeigen
        GruppenListe gl;
        if (p != null)
            gl = new(p.id, p.trainer);
        else
            gl = new();

        // Any selection, including none, enables Save and disables New.
        ButtonSpeichern.IsEnabled = true;
        ButtonNeu.IsEnabled = false;

        AnzeigeSelbstauskunft();
    }
    /// <summary>
    /// Clears the list before filling it again. Index 0 shows the groups of the chosen person (a
    /// null id when nobody is chosen), and any higher index reads element 1 of the selected type
    /// item as the int list.
    /// </summary>
    private void PickerArt_SelectedIndexChanged(object sender, EventArgs e)
    {
        CollectionViewListe.ClearView();

        if (PickerArt.SelectedIndex > 0)
        {
            // Gruppen anzeigen
            GruppenListe gl = new(null, ggp.ConvertToList<int>(ggp.ConvertToList<object[]>(PickerArt.SelectedItem!)[1]));
        }
        else
        {
            // Item1 of GetItem's result is the chosen person, or null.
            GruppenListe gl = new(PickerPerson.GetItem<Auswahl.Person?>().Item1?.id);
            CollectionViewListe.ItemsSource = gl;
        }
    }
    #endregion

    #region Button
    /// <summary>
    /// First writes each row's course choice and upload state into the row's Auswahl.Person and
    /// resets the row's controls, while marking duplicate confirmations. Then it checks every row
    /// with a course index for a warning from PrüfeAchtung before removing trainer ids.
    /// </summary>
    private void ButtonHinzu_Clicked(object sender, EventArgs e)
    {
        // 5. Dauerhafter Eintrag mit einmaliger Fehlermeldung wenn nötig
        #region Hinzufügen
        bool ImagePrüfung(View image, View? imageSuccess)
        {
            // An image counts as present only at opacity exactly 1. In that case the matching
            // success image is also made visible.
            if (image.Opacity == 1)
            {
                if (imageSuccess != null)
                    imageSuccess.Opacity = 1;
                return true;
            }
            else
                return false;
        }

        bool ergebnis2 = false;
        // Each item is a Grid whose children, in order, are the picker, the upload grid, the
        // upload success image, the proof grid and the proof success image.
        ObservableCollection<object> oc = (ObservableCollection<object>)CollectionViewListe.ItemsSource!;
        // Zweimal CollectionViewListe.UpdateView() vermeiden, indem man im Speichern den Block ohne auswirkung schreibt
        for (int i = 0; i < oc.Count; ++i)
        {
            Grid grid = (Grid)oc[i];
            Picker picker = (Picker)grid.Children[0];
            Grid gridUpload = (Grid)grid.Children[1];
            View imageSuccessUpload = (View)grid.Children[2];
            Grid gridNachweis = (Grid)grid.Children[3];
            View imageSuccessNachweis = (View)grid.Children[4];

            // The picker's ItemsSource holds a single Auswahl.Person, not a list.
            if (picker.ItemsSource != null)
            {
                ((Auswahl.Person)picker.ItemsSource).lehrgang = (picker.SelectedIndex, ImagePrüfung((View)gridUpload.Children[1], imageSuccessUpload), ImagePrüfung((View)gridNachweis.Children[1], imageSuccessNachweis));
                ((Auswahl.Person)picker.ItemsSource).lehrgangIndex = picker.SelectedIndex;
                ((Auswahl.Person)picker.ItemsSource).lehrgangText = ((Trainer)((Picker)grid.Children[0]).SelectedItem).bestätigung;

                // A trainer id is added only when a course is selected and both images are
                // present, and only when the person's trainer list is still empty.
                if (((Auswahl.Person)picker.ItemsSource).lehrgang.Item1 > 0)
                {
                    bool ergebnis = ((Auswahl.Person)picker.ItemsSource).lehrgang.Item2 && ((Auswahl.Person)picker.ItemsSource).lehrgang.Item3;

                    // Prüfung nur wenn der Datenbank Datum bereits vohanden ist -> ansonsten immer true
                    if (((Auswahl.Person)picker.ItemsSource).trainer.Item1.Count > 0)
                        ergebnis = false;

                    if (ergebnis)
                        ((Auswahl.Person)picker.ItemsSource).trainer.Item1.Add(((Trainer)((Picker)grid.Children[0]).SelectedItem).id);
                }
            }

            // Clears the row's picker once its values have been copied into the person.
            picker.SelectedIndex = -1;

            #region Upload
            ((View)gridUpload.Children[0]).IsVisible = true;

            // Restores the upload sub-grid: the caption goes back to Upload, children 1 and 2 are
            // hidden, child 3 is shown, and the stored upload string is dropped.
            Grid g = (Grid)gridUpload.Children[1];
            // Namen auf Hinzufügen-Grid zurücksetzen
            ((Label)g.Children[0]).Text = Localization.Upload;
            ((View)g.Children[1]).Opacity = 0;
            ((View)g.Children[2]).Opacity = 0;
            if (picker.ItemsSource != null) ((Auswahl.Person)picker.ItemsSource).uploadString = null;
            ((View)g.Children[3]).Opacity = 1;
            // The same reset for the proof sub-grid, this time with the Nachweis caption.
            g = (Grid)gridNachweis.Children[1];
            // Namen auf Hinzufügen-Grid zurücksetzen
            ((Label)g.Children[0]).Text = Localization.Nachweis;
            ((View)g.Children[1]).Opacity = 0;
            ((View)g.Children[2]).Opacity = 0;
            if (picker.ItemsSource != null) ((Auswahl.Person)picker.ItemsSource).nachweisString = null;
            ((View)g.Children[3]).Opacity = 1;
            #endregion

            // This flag is reset on every outer pass, so only the duplicate check of the last pass
            // decides whether EinmalTrainer is shown.
            ergebnis2 = false;
            // Maps the key at position 1 of each selected row to that row's label text, so a later
            // row with a key already seen is flagged.
            Dictionary<string, string> d = new();

            foreach (object o in CollectionViewListe.ItemsSource!)
            {
                grid = (Grid)o;
                picker = (Picker)grid.Children[0];

                object[] oa = (object[])picker.SelectedItem!;

                // A row is cleared and flagged when its label is visible, it has a course
                // selected, and its confirmation is already in the map.
                if (((Label)grid.Children[2]).IsVisible && ((Auswahl.Person)picker.ItemsSource).lehrgang.Item1 > 0 && d.ContainsKey(((Trainer)picker.SelectedItem!).bestätigung))
                {
                    ((Auswahl.Person)picker.ItemsSource).lehrgang = (0, false, false);
                    ((Auswahl.Person)picker.ItemsSource).lehrgangIndex = 0;
                    ((Auswahl.Person)picker.ItemsSource).lehrgangText = null;

                    ((Label)grid.Children[2]).Text = Localization.MehrfacheEintragTrainer1 + Localization.Zeile + Localization.MehrfacheEintragTrainer2;
                    ergebnis2 = true;
                }

                // Rows without a selection add no key, and a repeated key is the duplicate handled above.
                if (oa != null) d.TryAdd((string)oa[1], ((Label)grid.Children[2]).Text);
            }
        }

        // Bei exzessivem Nutzen wird spamMessage erstellt; ansonsten immer wenn es mehr als einmal wegen Trainer gefüllt wird
        if (ergebnis2) // Errormessage auf die Lehrgangsgruppe beziehen - nicht im bestätigungPicker welches erst aktiv wird wenn ein Datum angegebn wird (welches auch gelöscht sein kann!)
            ErrorMessage.ErrorMessageAnzeigen(Localization.EinmalTrainer);
        #endregion

        // 5. a) Wenn Datum "ausgewählt" und Eintrag in Datenbank vorhanden
        #region Löschen
        ObservableCollection<object> oc2 = (ObservableCollection<object>)CollectionViewListe.ItemsSource!;
        // Zweimal CollectionViewListe.UpdateView() vermeiden, indem man im Speichern den Block ohne auswirkung schreibt
        for (int i = 0; i < oc2.Count; ++i)
        {
            // Second pass: each row's selection is cleared first and only put back when no warning
            // applies.
            Auswahl.Person p = (Auswahl.Person)((Picker)((Grid)oc2[i]).Children[0]).ItemsSource;
            ((Picker)((Grid)oc2[i]).Children[0]).SelectedIndex = -1;
            // Rows without a stored course index skip the PrüfeAchtung check.
            if (p.lehrgangIndex > 0)
            {
                (bool ergebnis, Auswahl.Person? p2) = p.PrüfeAchtung();

                // A true result names the other person from p2 in the UmgehenTrainer message, and
                // this row is left without a selection.
                if (ergebnis)
                    ErrorMessage.ErrorMessageAnzeigen(Localization.UmgehenTrainer1 + p2!.vorname + " " + p2.nachname + Localization.UmgehenTrainer2);
                else
                {
                    ((Picker)((Grid)oc2[i]).Children[0]).SelectedIndex = p.lehrgangIndex;
                    ((Picker)((Grid)oc2[i]).Children[0]).SelectedItem = p.trainer.Item1.Find(ii => ii == ((Trainer)((Picker)((Grid)oc2[i]).Children[0]).SelectedItem).id) > 0 ? false : null;

                    // Eintrag muss schon spamMessage und ungültige Trainer überprüft haben um zu löschen
                    if (((Grid)((Grid)oc2[i]).Children[1]).Children[1].Opacity == 0 && ((Grid)((Grid)oc2[i]).Children[3]).Children[1].Opacity == 0 &&
                        p.trainer.Item1.Find(ii => ii == (((Picker)((Grid)oc2[i]).Children[0]).SelectedItem as Trainer)?.id) > 0)
                        p.trainer.Item1.Remove(((Trainer)((Picker)((Grid)oc2[i]).Children[0]).SelectedItem).id);
                }
            }
            else
                ((Picker)((Grid)oc2[i]).Children[0]).SelectedItem = p.trainer.Item1.Find(ii => ii == ((Trainer)((Picker)((Grid)oc2[i]).Children[0]).SelectedItem)?.id) > 0 ? false : null;
        }
        #endregion

        ((Picker)CollectionViewListe.GetVisibleViewByIndex(0)!.GetVisualTreeDescendants()[1]).SelectedIndex = 0;
    }
    /// <summary>
    /// Reads grund from position 1 of the group array at the first visible row's picker index. That
    /// index is shifted by one unless the selected type has id 5.
    /// </summary>
    private void ButtonEntfernen_Clicked(object sender, EventArgs e)
    {
        // Prüfen welches im Lehrgang der Rolle ausgewählt wurde im PickerArt
        string? index = ((ListenListe)CollectionViewListe.ItemsSource!).gruppen![((Picker)((Grid)CollectionViewListe.GetVisibleViewByIndex(0)!).Children[0]).SelectedIndex + (((Art)PickerArt.SelectedItem!).id == 5 ? 0 : 1)][1].grund;

        // A null grund means there is nothing to remove, so the handler stops with
        // FehlendeEingabe2.
        if (index == null)
        {
            ErrorMessage.ErrorMessageAnzeigen(Localization.FehlendeEingabe2); // Denn eintragbare gibt es gar nicht und Lehrgang hat keine Option null auszustellen
            return;
        }

        // Astoßen eines erneuten Hinzufügens
        if (index.Contains(Localization.Qualifizierung))
            CollectionViewListe.GetItemByIndex((int)(long)ggp.ConvertToList<object>(((Trainer)((Picker)((Grid)CollectionViewListe.GetVisibleViewByIndex(0)!).Children[0]).SelectedItem).bestätigung)[0] + 1).ToCheckboxList().ButtonKlickEvent!.Invoke(this, null);
        // Entfernen
        else
            CollectionViewListe.GetItemByIndex(PickerArt.SelectedIndex == (int)Laufbahn.trainer ? 1 : 2).ToCheckboxList().ButtonKlickEvent!.Invoke(this, null);
    }
    /// <summary>
    /// Lets the user pick a PDF for the chosen person and stores its name and bytes on that
    /// Auswahl.Person. Any exception, including the one raised when no person is chosen, ends in
    /// the BildNichtHinzugefügt message.
    /// </summary>
    private async void ButtonSelbstauskunftUpload_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Wie beim Profil auf eigenes Profil warnen
            (Auswahl.Person? p, _) = PickerPerson.GetItem<Auswahl.Person?>();

            // The user cannot upload a file to their own profile.
            if (p?.id == gs.Auswahl.user!.id)
            {
                ErrorMessage.ErrorMessageAnzeigen(Localization.MeldungNurAndereProfile);
                return;
            }

            PickOptions pickOptions = new()
            {
                PickerTitle = Localization.UploadSelbstauskunft,
                FileTypes = FilePickerFileType.Pdf
            };

            // PickAsync returns null when the picker is cancelled, which the check below handles.
            FileResult image = (await FilePicker.Default.PickAsync(pickOptions))!;

            // Image auswählen fehlgeschlagen
            if (image == null)
                return;

            Stream stream = await image.OpenReadAsync();
            // GetPdfStream produces the stream whose bytes are stored below.
            stream.GetPdfStream(out Stream? s);
            ButtonSelbstauskunftUpload.Text = string.Concat(Localization.DateiHochladen, Localization.Zeile, image.FileName);
            ButtonSelbstauskunftDownload.IsVisible = true;

            p!.upload = true;
            p.datei = image.FileName;
            // These values are only kept in memory until Speichern sends them with the person.
            p.uploadFile = s.ToByteArray();
        }
        catch (Exception exce)
        {
            // Eigentlicher Fehler wurde schon vom Betriebssystem zurückgegeben
            ErrorMessage.ErrorMessageAnzeigen(Localization.BildNichtHinzugefügt);
        }
    }
    /// <summary>
    /// Before the download starts, it records the first row's picker index and, when that index is
    /// above 0, whether each of the row's two images is visible (opacity not 0).
    /// </summary>
    private async void ButtonSelbstauskunftDownload_Clicked(object sender, EventArgs e)
    {
        // Wie beim Profil auf eigenes Profil warnen
        (Auswahl.Person? p, int pos) = PickerPerson.GetItem<Auswahl.Person?>();

        // Downloading is blocked for the user's own profile, the same check as for uploads.
        if (p?.id == gs.Auswahl.user!.id)
        {
            ErrorMessage.ErrorMessageAnzeigen(Localization.MeldungNurAndereProfile);
            return;
        }

        if (p != null)
        {
            p.trainerë = ((Picker)((Grid)CollectionViewListe.GetItemByIndex(0)!).Children[0]).SelectedIndex;
            if (p.trainerë > 0)
                p.qualifizierung = (!((Grid)((Grid)CollectionViewListe.GetItemByIndex(0)!).Children[1]).Children[1].Opacity.Equals(0), 
                    !((Grid)((Grid)CollectionViewListe.GetItemByIndex(0)!).Children[3]).Children[1].Opacity.Equals(0));
        }

        // The message stays visible during the download and is cleared by a 5-second timer once
        // the download finishes.
        ErrorMessage.ErrorMessageAnzeigen(Localization.UploadSelbstauskunft); // "Nicht verfügbar" wird erneut gecheckt
        await gd.SelbstauskunftDownload(PickerPerson.SelectedItem);
        // Errormessage löschen
        UI_Main.Sekundentimer(async () => ErrorMessage.GetStaticPageErrorMessage()!.errorMessage!.Text = "", 5);
    }
    private void ButtonSpeichern_Clicked(object sender, EventArgs e)
    {
        // Saves changes to the chosen person.
        Speichern(false);
    }
    private void ButtonNeu_Clicked(object sender, EventArgs e)
    {
        // Saves the form contents as a new person.
        Speichern(true);
    }
    #endregion

    #region OnLoad
    /// <summary>
    /// Fills the person and group pickers and installs the list's tap command. The other handlers
    /// depend on these sources.
    /// </summary>
    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // personen Daten und Rechte anzeigen
        PersonenListe pl = new();
        pl.Beladen();
        PickerPerson.ItemsSource = pl.personen![0].ToArray();

        // Organisationsgruppen anzeigen
        GruppenListe gl = new();
        gl.Beladen();
        GL = gl;

        CollectionViewListe.SelectionChangedCommand = new Command(async () => 
        { 
            // SelectedIndex is read before it is reset to -1 just below. The -1 case returns
            // early, so resetting does not trigger another run.
            int index = CollectionViewListe.SelectedIndex;

            if (index == -1)
                return;

            CollectionViewListe.SelectedIndex = -1;
            ListenListe ll = (ListenListe)CollectionViewListe.ItemsSource!;

            // Rolle wechseln wenn auf Überschriften gedrückt wird
            if (ll.gruppen![1][0].id.Equals(-2))
            {
                // Rows past index 1 select the trainer role and scroll until the first visible
                // panel's picker index reaches index − (LehrgangStandard + 1). For example, with
                // LehrgangStandard 2 and index 5, it scrolls while that picker index is below 2.
                if (index > 1)
                {
                    PickerArt.SelectedIndex = (int)Laufbahn.trainer;

                    // Prüfen dass das entsprechende Panel das passende für die Gruppenart ist
                    while (((Picker)((Grid)CollectionViewListe.GetVisibleViewByIndex(0)!).Children[0]).SelectedIndex < index - (MParameter.LehrgangStandard + 1))
                    {
                        // 1 bedeutet hochscrollen
                        await CollectionViewListe.ScrollToItem(1, ScrollToPosition.MakeVisible, true);
                    };
                }
                else
                    PickerArt.SelectedIndex = 0; // Top von Berechtigung, dasselbe wie in CVKlick
            }
            else if (index <= 1 && ((ListenListe)CollectionViewListe.ItemsSource!).gruppen![1].Length > 1)
            {
                // When the second group array has more than one entry, a tap on row 0 or 1 resets
                // the type to 0 and asks the user to change the role.
                PickerArt.SelectedIndex = 0; // erhöht mglweise die index-Variable
                ErrorMessage.ErrorMessageAnzeigen(Localization.RolleWechseln);
            }
            else
            {
                GruppenListe gl2 = new(ll.gruppen![1][0].id);
                // Measures all items again so that rows of different heights are laid out
                // correctly after the change.
                CollectionViewListe.ItemSizingStrategy = Microsoft.Maui.Controls.ItemSizingStrategy.MeasureAllItems;
            }
        });
    }
    #endregion
}
