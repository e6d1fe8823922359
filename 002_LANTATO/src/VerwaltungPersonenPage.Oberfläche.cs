/*
 * Builds the person management view in code as a scrolling main grid. It holds a person picker,
 * personal data fields, a type picker, a nested grid with login data, permission groups and
 * self-disclosure buttons, and two save buttons. Most inputs bind IsEnabled to Änderbar of the
 * binding context, so one value locks editing. The helpers add rows, place views and look up
 * styles in application resources only, leaving the style null when a key is missing.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using MaterialCheckBox = UraniumUI.Material.Controls.CheckBox;

namespace LANTATO;

public partial class VerwaltungPersonenPage : ContentView
{
    private Grid GridHaupt;
    private MyPicker PickerPerson;
    private Entry EntryVorname;
    private Entry EntryNachname;
    private DatePicker DateGeburt;
    private Entry EntryStraße;
    private Entry EntryPLZ;
    private Entry EntryOrt;
    private Entry EntryMail;
    private Entry EntryTelefon;
    private MyPicker PickerArt;
    private Grid GridHaupt2;
    private MaterialCheckBox CheckBoxAktiv;
    private AnmeldungView AV;
    private MyPicker PickerGruppe;
    private Image ImageHinzu;
    private Button ButtonHinzu;
    private CollectionView CollectionViewListe;
    private Label LabelSelbstauskunft;
    private Button ButtonSelbstauskunftUpload;
    private Button ButtonSelbstauskunftDownload;
    private Button ButtonSpeichern;
    private Button ButtonNeu;
    private FragezeichenView FZV;

    /// <summary>
    /// GridHaupt rows: 0 person, 1 heading, 2–9 fields, 10 type, 11 an Auto row holding GridHaupt2,
    /// 12 and 14 small gaps, 13 and 15 the save buttons.
    /// </summary>
    private void InitializeComponent()
    {
        Loaded += ContentView_Loaded;

        // Hauptraster
        GridHaupt = new Grid();
        Zeile(GridHaupt, 60, 50, 40);
        Zeile(GridHaupt, 50, 45, 40);
        for (int i = 0; i < 8; i++)
            Zeile(GridHaupt, 55, 50, 40);
        Zeile(GridHaupt, 60, 50, 40);
        GridHaupt.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        Zeile(GridHaupt, 12, 12, 11);
        Zeile(GridHaupt, 50, 45, 40);
        Zeile(GridHaupt, 12, 12, 11);
        Zeile(GridHaupt, 50, 45, 40);
        GridHaupt.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50, GridUnitType.Star)));
        GridHaupt.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(10)));
        GridHaupt.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50, GridUnitType.Star)));

        Platziere(GridHaupt, Beschriftung("Person:"), 0, 0);
        PickerPerson = new MyPicker();
        PickerPerson.Style = Stil("PickerLarge");
        PickerPerson.SelectedIndexChanged += PickerPerson_SelectedIndexChanged;
        Platziere(GridHaupt, PickerPerson, 0, 1, 2);

        Platziere(GridHaupt, Beschriftung("Persöhnliche Daten:"), 1, 0, 3);

        Platziere(GridHaupt, Beschriftung("Vorname:"), 2, 0);
        EntryVorname = Eingabe();
        Platziere(GridHaupt, EntryVorname, 2, 2);

        Platziere(GridHaupt, Beschriftung("Nachname:"), 3, 0);
        EntryNachname = Eingabe();
        Platziere(GridHaupt, EntryNachname, 3, 2);

        Platziere(GridHaupt, Beschriftung("Geburtsdatum:"), 4, 0);
        DateGeburt = new DatePicker { Style = Stil("DateLarge") };
        DateGeburt.SetBinding(VisualElement.IsEnabledProperty, "Änderbar");
        Platziere(GridHaupt, DateGeburt, 4, 2);

        Platziere(GridHaupt, Beschriftung("Straße:"), 5, 0);
        EntryStraße = Eingabe();
        Platziere(GridHaupt, EntryStraße, 5, 2);

        Platziere(GridHaupt, Beschriftung("PLZ:"), 6, 0);
        EntryPLZ = Eingabe();
        EntryPLZ.Keyboard = Keyboard.Numeric;
        Platziere(GridHaupt, EntryPLZ, 6, 2);

        Platziere(GridHaupt, Beschriftung("Ort:"), 7, 0);
        EntryOrt = Eingabe();
        Platziere(GridHaupt, EntryOrt, 7, 2);

        Platziere(GridHaupt, Beschriftung("E-Mail:"), 8, 0);
        EntryMail = Eingabe();
        Platziere(GridHaupt, EntryMail, 8, 2);

        Platziere(GridHaupt, Beschriftung("Telefon:"), 9, 0);
        EntryTelefon = Eingabe();
        EntryTelefon.Keyboard = Keyboard.Numeric;
        Platziere(GridHaupt, EntryTelefon, 9, 2);

        Platziere(GridHaupt, Beschriftung("Art:"), 10, 0);
        PickerArt = new MyPicker();
        PickerArt.Style = Stil("PickerLarge");
        PickerArt.SetBinding(MyPicker.IsEnabledProperty, "Änderbar");
        PickerArt.SetValue(MyPicker.OptionBitteAuswählenProperty, false);
        PickerArt.SelectedIndexChanged += PickerArt_SelectedIndexChanged;
        Platziere(GridHaupt, PickerArt, 10, 1, 2);

        // Anmeldedaten
        GridHaupt2 = new Grid { Margin = new Thickness(0, 15, 0, 25) };
        Zeile(GridHaupt2, 50, 45, 40);
        Zeile(GridHaupt2, 55, 50, 40);
        GridHaupt2.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        Zeile(GridHaupt2, 50, 45, 40);
        Zeile(GridHaupt2, 60, 50, 40);
        GridHaupt2.RowDefinitions.Add(new RowDefinition(new GridLength(400)));
        GridHaupt2.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        Zeile(GridHaupt2, 50, 45, 40);
        GridHaupt2.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50, GridUnitType.Star)));
        GridHaupt2.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(10)));
        GridHaupt2.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50, GridUnitType.Star)));

        Platziere(GridHaupt2, Beschriftung("Daten für die Anmeldung:"), 0, 0, 3);

        CheckBoxAktiv = new MaterialCheckBox
        {
            Margin = new Thickness(10, 0, 0, 0),
            Text = "Aktiv",
            IsChecked = true
        };
        Platziere(GridHaupt2, CheckBoxAktiv, 1, 0, 3);

        AV = new AnmeldungView();
        AV.SetBinding(AnmeldungView.ÄnderbarProperty, "Änderbar");
        AV.SetValue(AnmeldungView.AltProperty, false);
        Platziere(GridHaupt2, AV, 2, 0, 3);

        Platziere(GridHaupt2, Beschriftung("Berechtigungsgruppen:"), 3, 0, 3);

        Platziere(GridHaupt2, Beschriftung("Gruppe:"), 4, 0);
        PickerGruppe = new MyPicker();
        PickerGruppe.Style = Stil("PickerLarge");
        PickerGruppe.SetBinding(MyPicker.IsEnabledProperty, "Änderbar");
        PickerGruppe.Margin = new Thickness(0, 0, 70, 0);
        Platziere(GridHaupt2, PickerGruppe, 4, 1, 2);

        ImageHinzu = new Image
        {
            Source = ImageSource.FromFile("hinzufuegen.png"),
            Style = Stil("Image64"),
            HorizontalOptions = LayoutOptions.End
        };
        Platziere(GridHaupt2, ImageHinzu, 4, 2);

        ButtonHinzu = new Button
        {
            Style = Stil("ButtonIcon64"),
            HorizontalOptions = LayoutOptions.End
        };
        ButtonHinzu.Clicked += ButtonHinzu_Clicked;
        Platziere(GridHaupt2, ButtonHinzu, 4, 2);

        CollectionViewListe = new CollectionView();
        CollectionViewListe.ItemTemplate = new DataTemplate(() => new GruppenVorlage { root = this }.LoadDataTemplate());
        Platziere(GridHaupt2, CollectionViewListe, 5, 0, 3);

        LabelSelbstauskunft = new Label { Style = Stil("LabelLarge") };
        Platziere(GridHaupt2, LabelSelbstauskunft, 6, 0, 3);

        ButtonSelbstauskunftUpload = Schaltfläche(null);
        ButtonSelbstauskunftUpload.Clicked += ButtonSelbstauskunftUpload_Clicked;
        ButtonSelbstauskunftUpload.SetBinding(VisualElement.IsEnabledProperty, "Änderbar");
        Platziere(GridHaupt2, ButtonSelbstauskunftUpload, 7, 0);

        ButtonSelbstauskunftDownload = Schaltfläche("Selbstauskunft herunterladen");
        ButtonSelbstauskunftDownload.IsEnabled = true;
        ButtonSelbstauskunftDownload.Clicked += ButtonSelbstauskunftDownload_Clicked;
        Platziere(GridHaupt2, ButtonSelbstauskunftDownload, 7, 2);

        Platziere(GridHaupt, GridHaupt2, 11, 0, 3);

        ButtonSpeichern = Schaltfläche("Aktuelle Person speichern");
        ButtonSpeichern.Clicked += ButtonSpeichern_Clicked;
        ButtonSpeichern.SetBinding(VisualElement.IsEnabledProperty, "Änderbar");
        Platziere(GridHaupt, ButtonSpeichern, 13, 0, 3);

        ButtonNeu = Schaltfläche("Als neue Person speichern");
        ButtonNeu.Clicked += ButtonNeu_Clicked;
        ButtonNeu.SetBinding(VisualElement.IsEnabledProperty, "Änderbar");
        Platziere(GridHaupt, ButtonNeu, 15, 0, 3);

        FZV = new FragezeichenView();
        FZV.SetValue(FragezeichenView.SeiteProperty, FragezeichenView.Seiten.Personen);
        Platziere(GridHaupt, FZV, 0, 99);

        Content = new ScrollView { Content = GridHaupt };
    }

    /// <summary>
    /// The double values convert implicitly to GridLength, so each row gets an absolute height per
    /// device kind.
    /// </summary>
    private static void Zeile(Grid grid, double desktop, double tablet, double phone)
    {
        grid.RowDefinitions.Add(new RowDefinition(new OnIdiom<GridLength>
        {
            Desktop = desktop,
            Tablet = tablet,
            Phone = phone
        }));
    }

    private static void Platziere(Grid grid, View view, int row, int column, int columnSpan = 1)
    {
        Grid.SetRow(view, row);
        Grid.SetColumn(view, column);
        // Span is set only above 1 because 1 is already the default.
        if (columnSpan > 1)
            Grid.SetColumnSpan(view, columnSpan);
        grid.Children.Add(view);
    }

    private static Style Stil(string key)
    {
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object value))
            return value as Style;
        return null;
    }

    private static Label Beschriftung(string text)
    {
        return new Label { Text = text, Style = Stil("LabelLarge") };
    }

    private static Entry Eingabe()
    {
        Entry entry = new Entry { Style = Stil("EntryLarge") };
        entry.SetBinding(VisualElement.IsEnabledProperty, "Änderbar");
        return entry;
    }

    private static Button Schaltfläche(string text)
    {
        Button button = new Button
        {
            Style = Stil("ButtonNormal"),
            StyleClass = new List<string> { "FilledButton" }
        };
        // With null the Text stays unset, as for the upload button.
        if (text != null)
            button.Text = text;
        return button;
    }
}
