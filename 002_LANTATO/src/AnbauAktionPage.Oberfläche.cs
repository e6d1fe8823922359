/*
 * Builds the whole AnbauAktionPage view in code: a thirteen-row, three-column grid inside a scroll
 * view, holding pickers, buttons, a tab control, list and quantity views, whose events go to
 * handlers of the partial class. Row heights depend on the device type through NachGerät, styles
 * come from application resources through Stil, and each control is positioned and added with
 * Platziere.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace LANTATO
{
    public partial class AnbauAktionPage : ContentView
    {
        Grid GridHaupt;
        MyPicker PickerRaum;
        HorizontalStackLayout HoriAnzahlPflanzen;
        Label LabelAnzahl;
        Label LabelAktion;
        MyPicker PickerAktion;
        VerticalStackLayout HoriInfoTrocknung;
        Label LabelArtikel;
        MyPicker PickerArtikel;
        Image ImageHinzuArtikel;
        Button ButtonHinzuArtikel;
        Label LabelAndererRaum;
        MyPicker PickerAndererRaum;
        Label LabelScannHinweis;
        Button ButtonScannen;
        TabController TC;
        Grid GridPAV;
        PflanzenAuflistungView PAVX;
        Image ImageHinzuCode;
        Button ButtonHinzuCode;
        MengeneingabeView MVXSorMat;
        MengeneingabeView MVXScan;
        Editor EditorX;
        UraniumUI.Material.Controls.CheckBox CheckBoxBlüteZusammen;
        UraniumUI.Material.Controls.CheckBox CheckBoxTrimZusammen;
        HorizontalStackLayout HoriGesamt;
        Label LabelGesamt;
        MyNumericEntry EntryGesamt;
        Button ButtonAktion;
        ActivityIndicator ActivityIndicator1;
        ActivityIndicator ActivityIndicator2;
        FragezeichenView FZV;

        /// <summary>
        /// Several controls share the cells of rows 3 and 7, so their visibility decides which one
        /// the user actually sees there.
        /// </summary>
        private void InitializeComponent()
        {
            var scrollHaupt = new ScrollView();
            GridHaupt = new Grid();

            Loaded += ContentView_Loaded;

            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(60, 50, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(70, 70, 55) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(60, 50, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(90, 70, 70) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(35, 30, 25) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(50, 65, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = new GridLength(400) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(50, 45, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(50, 45, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(50, 45, 40) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            GridHaupt.RowDefinitions.Add(new RowDefinition { Height = NachGerät(50, 45, 40) });

            GridHaupt.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            GridHaupt.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
            GridHaupt.ColumnDefinitions.Add(new ColumnDefinition { Width = NachGerät(70, 70, 54) });

            var labelRaum = new Label { Text = "Raum:", Style = Stil("LabelLarge") };
            Platziere(GridHaupt, labelRaum, 0, 0);

            PickerRaum = new MyPicker();
            PickerRaum.Style = Stil("PickerLarge");
            PickerRaum.SelectedIndexChanged += PickerRaum_SelectedIndexChanged;
            Platziere(GridHaupt, PickerRaum, 0, 1);

            HoriAnzahlPflanzen = new HorizontalStackLayout();
            LabelAnzahl = new Label { Style = Stil("LabelGiga"), Margin = new Thickness(5, 0, 10, 0) };
            HoriAnzahlPflanzen.Children.Add(LabelAnzahl);
            var bildPflanze = new Image { Source = ImageSource.FromFile("cannabis.png"), Style = Stil("Image64") };
            HoriAnzahlPflanzen.Children.Add(bildPflanze);
            Platziere(GridHaupt, HoriAnzahlPflanzen, 1, 0, spalten: 2);

            LabelAktion = new Label { Text = "Aktion:", Style = Stil("LabelLarge") };
            Platziere(GridHaupt, LabelAktion, 2, 0);

            PickerAktion = new MyPicker();
            PickerAktion.Style = Stil("PickerLarge");
            PickerAktion.SelectedIndexChanged += PickerAktion_SelectedIndexChanged;
            Platziere(GridHaupt, PickerAktion, 2, 1);

            HoriInfoTrocknung = new VerticalStackLayout();
            HoriInfoTrocknung.Children.Add(new Label { Text = "Das Cannabis muss für die Trocknung die selbe Sorte haben", Style = Stil("LabelHinweis") });
            HoriInfoTrocknung.Children.Add(new Label { Text = "Erntemenge muss einzeln eingegeben werden", Style = Stil("LabelHinweis") });
            HoriInfoTrocknung.Children.Add(new Label { Text = "Trim einzeln oder als Gesamtmenge eingegeben", Style = Stil("LabelHinweis") });
            Platziere(GridHaupt, HoriInfoTrocknung, 3, 0, zeilen: 2, spalten: 3);

            LabelArtikel = new Label { Text = "...", Style = Stil("LabelLarge"), VerticalOptions = LayoutOptions.Center };
            Platziere(GridHaupt, LabelArtikel, 3, 0);

            PickerArtikel = new MyPicker();
            PickerArtikel.Style = Stil("PickerLarge");
            PickerArtikel.VerticalOptions = LayoutOptions.Center;
            Platziere(GridHaupt, PickerArtikel, 3, 1);

            ImageHinzuArtikel = new Image { Source = ImageSource.FromFile("hinzufuegen.png"), Style = Stil("Image64") };
            Platziere(GridHaupt, ImageHinzuArtikel, 3, 2);

            ButtonHinzuArtikel = new Button { Style = Stil("ButtonIcon64") };
            ButtonHinzuArtikel.Clicked += ButtonHinzuArtikel_Clicked;
            Platziere(GridHaupt, ButtonHinzuArtikel, 3, 2);

            LabelAndererRaum = new Label { Text = "...", Style = Stil("LabelLarge"), VerticalOptions = LayoutOptions.Center };
            Platziere(GridHaupt, LabelAndererRaum, 3, 0);

            PickerAndererRaum = new MyPicker();
            PickerAndererRaum.Style = Stil("PickerLarge");
            PickerAndererRaum.VerticalOptions = LayoutOptions.Center;
            PickerAndererRaum.SelectedIndexChanged += PickerAndererRaum_SelectedIndexChanged;
            Platziere(GridHaupt, PickerAndererRaum, 3, 1);

            LabelScannHinweis = new Label { Text = "Codes scannen oder aus Liste auswählen", Style = Stil("LabelHinweis") };
            Platziere(GridHaupt, LabelScannHinweis, 4, 0, spalten: 2);

            ButtonScannen = new Button { Text = "Scannen", Style = Stil("ButtonNormal") };
            ButtonScannen.StyleClass = new List<string> { "FilledButton" };
            ButtonScannen.Clicked += ButtonScannen_Clicked;
            Platziere(GridHaupt, ButtonScannen, 5, 0, spalten: 2);

            TC = new TabController();
            Platziere(GridHaupt, TC, 6, 0, spalten: 3);

            GridPAV = new Grid();
            GridPAV.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
            GridPAV.ColumnDefinitions.Add(new ColumnDefinition { Width = NachGerät(70, 70, 54) });
            PAVX = new PflanzenAuflistungView();
            Platziere(GridPAV, PAVX, 0, 0);
            ImageHinzuCode = new Image { Source = ImageSource.FromFile("hinzufuegen.png"), Style = Stil("Image64") };
            Platziere(GridPAV, ImageHinzuCode, 0, 1);
            ButtonHinzuCode = new Button { Style = Stil("ButtonIcon64") };
            ButtonHinzuCode.Clicked += ButtonHinzuCode_Clicked;
            Platziere(GridPAV, ButtonHinzuCode, 0, 1);
            Platziere(GridHaupt, GridPAV, 7, 0, spalten: 2);

            MVXSorMat = new MengeneingabeView();
            Platziere(GridHaupt, MVXSorMat, 7, 0, spalten: 2);

            MVXScan = new MengeneingabeView();
            Platziere(GridHaupt, MVXScan, 7, 0, spalten: 2);

            EditorX = new Editor { Style = Stil("EditorLarge"), Text = "" };
            Platziere(GridHaupt, EditorX, 7, 0, spalten: 2);

            CheckBoxBlüteZusammen = new UraniumUI.Material.Controls.CheckBox
            {
                Margin = new Thickness(10, 0, 0, 0),
                Text = "Blüten zusammenfassen",
                IsChecked = true
            };
            Platziere(GridHaupt, CheckBoxBlüteZusammen, 8, 0, spalten: 2);

            CheckBoxTrimZusammen = new UraniumUI.Material.Controls.CheckBox
            {
                Margin = new Thickness(10, 0, 0, 0),
                Text = "Trim zusammenfassen",
                IsChecked = true
            };
            Platziere(GridHaupt, CheckBoxTrimZusammen, 9, 0, spalten: 2);

            HoriGesamt = new HorizontalStackLayout();
            LabelGesamt = new Label { Style = Stil("LabelLarge") };
            HoriGesamt.Children.Add(LabelGesamt);
            EntryGesamt = new MyNumericEntry();
            EntryGesamt.Style = Stil("EntryLarge");
            HoriGesamt.Children.Add(EntryGesamt);
            HoriGesamt.Children.Add(new Label { Text = " g", Style = Stil("LabelLarge") });
            Platziere(GridHaupt, HoriGesamt, 10, 0, spalten: 2);

            ButtonAktion = new Button { Text = "...", Style = Stil("ButtonNormal") };
            ButtonAktion.StyleClass = new List<string> { "FilledButton" };
            ButtonAktion.Clicked += ButtonAktion_Clicked;
            Platziere(GridHaupt, ButtonAktion, 12, 0, spalten: 2);

            ActivityIndicator1 = new ActivityIndicator
            {
                HeightRequest = 70,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 75, 0, 0)
            };
            Platziere(GridHaupt, ActivityIndicator1, 0, 0);

            ActivityIndicator2 = new ActivityIndicator { HeightRequest = 70, WidthRequest = 70 };
            Platziere(GridHaupt, ActivityIndicator2, 12, 2);

            FZV = new FragezeichenView();
            FZV.SetValue(FragezeichenView.SeiteProperty, FragezeichenView.Seiten.AnbauAktion);
            Platziere(GridHaupt, FZV, 0, 99);

            scrollHaupt.Content = GridHaupt;
            Content = scrollHaupt;
        }

        /// <summary>
        /// Example: on a phone, NachGerät(60, 50, 40) gives a fixed 40-unit row; any other idiom
        /// falls back to a star-sized row.
        /// </summary>
        static GridLength NachGerät(double desktop, double tablet, double phone)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop)
                return new GridLength(desktop);
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                return new GridLength(tablet);
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                return new GridLength(phone);
            return GridLength.Star;
        }

        /// <summary>
        /// Casts the application resource with this key to Style; Application.Current must be set
        /// and the key present, or the lookup throws.
        /// </summary>
        static Style Stil(string schlüssel)
        {
            return (Style)Application.Current!.Resources[schlüssel];
        }

        /// <summary>
        /// Sets row, column and both spans before adding the view; spans default to a single cell.
        /// </summary>
        static void Platziere(Grid grid, View view, int zeile, int spalte, int zeilen = 1, int spalten = 1)
        {
            Grid.SetRow(view, zeile);
            Grid.SetColumn(view, spalte);
            Grid.SetRowSpan(view, zeilen);
            Grid.SetColumnSpan(view, spalten);
            grid.Children.Add(view);
        }
    }
}
