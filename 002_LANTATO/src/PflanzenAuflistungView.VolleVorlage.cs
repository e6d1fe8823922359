/*
 * Builds the full item view of the list in code as a ten-row, three-column grid. It holds six
 * caption/value rows and an action button over rows 0–2 of the third column. Below these come a
 * "zu letzt" block with last action, date, person and room beside an icon, then harvest amounts
 * for bloom and trim in grams, then a divider. The DataTemplate factory makes a new grid for each
 * realized item. The helpers place labels and get styles from FindStyle, which looks in this
 * view's resources, then the application's, and returns null when neither has the key.
 */
namespace LANTATO;

public partial class PflanzenAuflistungView : ContentView
{
    private DataTemplate CreatePflanzenTemplate()
    {
        // The lambda runs once per realized item, so every item gets its own controls and its own
        // Clicked subscription.
        return new DataTemplate(() =>
        {
            var grid = new Grid();

            // Rows 0–5 are the entries. Row 6 is Auto so the four stacked info lines set its
            // height, rows 7 and 8 hold the amounts, and row 9 holds the divider.
            for (int row = 0; row < 6; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = RowHeight() });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = RowHeight() });
            grid.RowDefinitions.Add(new RowDefinition { Height = RowHeight() });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new OnIdiom<GridLength> { Desktop = new GridLength(16), Tablet = new GridLength(2), Phone = new GridLength(1) }
            });

            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(30, GridUnitType.Star)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(70, GridUnitType.Star)));
            // The third column has a fixed width (70, or 54 on phone) and holds the button and the
            // icon.
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new OnIdiom<GridLength> { Desktop = new GridLength(70), Tablet = new GridLength(70), Phone = new GridLength(54) }
            });

            var hiddenCode = new Label { IsVisible = false };
            hiddenCode.SetBinding(Label.TextProperty, "Code");
            grid.Children.Add(hiddenCode);

            AddCaption(grid, "Code:", 0);
            AddValue(grid, "Code", 0);
            AddCaption(grid, "Sorte:", 1);
            AddValue(grid, "ArtikelName", 1);
            AddCaption(grid, "Züchter:", 2);
            AddValue(grid, "ZüchterName", 2);
            AddCaption(grid, "Anbau:", 3);
            AddValue(grid, "AnbauDatum", 3);
            AddCaption(grid, "Ernte:", 4);
            AddValue(grid, "ErnteDatum", 4);
            AddCaption(grid, "Akt.Raum:", 5);
            AddValue(grid, "AktuellerRaum", 5);

            var actionButton = new Button
            {
                Style = FindStyle("ButtonNormal"),
                StyleClass = new List<string> { "FilledButton" },
                Margin = new OnIdiom<Thickness>
                {
                    Desktop = new Thickness(-150, 0, 5, 0),
                    Tablet = new Thickness(-110, 0, 5, 0),
                    Phone = new Thickness(-70, 0, 5, 0)
                },
                HeightRequest = new OnIdiom<double> { Desktop = 75, Tablet = 55, Phone = 40 }
            };
            // Text, visibility and enabled state all come from the bound item, so each row can
            // show a different button or none.
            actionButton.SetBinding(Button.TextProperty, "ButtonText");
            actionButton.SetBinding(VisualElement.IsVisibleProperty, "ButtonAnzeigen");
            actionButton.SetBinding(VisualElement.IsEnabledProperty, "ButtonVerfügbar");
            // Every item's button reports to the same handler of this view.
            actionButton.Clicked += Button_Clicked;
            Grid.SetRow(actionButton, 0);
            Grid.SetColumn(actionButton, 2);
            Grid.SetRowSpan(actionButton, 3);
            grid.Children.Add(actionButton);

            // Aligned to the top so the caption sits level with the first of the four stacked info
            // lines.
            var lastCaption = AddCaption(grid, "zu letzt:", 6);
            lastCaption.VerticalOptions = LayoutOptions.Start;

            var lastInfo = new VerticalStackLayout();
            Grid.SetRow(lastInfo, 6);
            Grid.SetColumn(lastInfo, 1);
            // The first line has an empty caption so only the action value shows; the others are
            // prefixed "am", "durch" and "im Raum" with a 5-unit gap.
            lastInfo.Children.Add(CreateInfoLine("", "LetzteAktion", new Thickness()));
            lastInfo.Children.Add(CreateInfoLine("am", "LetztesDatum", new Thickness(0, 0, 5, 0)));
            lastInfo.Children.Add(CreateInfoLine("durch", "LetztePerson", new Thickness(0, 0, 5, 0)));
            lastInfo.Children.Add(CreateInfoLine("im Raum", "LetzterRaum", new Thickness(0, 0, 5, 0)));
            grid.Children.Add(lastInfo);

            var icon = new Image
            {
                Style = FindStyle("Image64"),
                VerticalOptions = LayoutOptions.Start
            };
            icon.SetBinding(Image.SourceProperty, "Icon");
            Grid.SetRow(icon, 6);
            Grid.SetColumn(icon, 2);
            grid.Children.Add(icon);

            AddCaption(grid, "Ernte Blüte:", 7);
            grid.Children.Add(CreateAmountLine("ErntemengeBlüte", 7));
            AddCaption(grid, "Ernte Trim:", 8);
            grid.Children.Add(CreateAmountLine("ErntemengeTrim", 8));

            var divider = new BoxView { StyleClass = new List<string> { "Divider" } };
            Grid.SetRow(divider, 9);
            Grid.SetColumn(divider, 0);
            Grid.SetColumnSpan(divider, 3);
            grid.Children.Add(divider);

            return grid;
        });
    }

    /// <summary>
    /// Returns a new object on each call; heights are 35 on desktop, 30 on tablet and 25 on phone.
    /// </summary>
    private static OnIdiom<GridLength> RowHeight()
    {
        return new OnIdiom<GridLength> { Desktop = new GridLength(35), Tablet = new GridLength(30), Phone = new GridLength(25) };
    }

    private Style FindStyle(string key)
    {
        // "as" yields null for a non-Style value instead of throwing, and a null style leaves the
        // control at its default look.
        if (Resources != null && Resources.TryGetValue(key, out var local))
            return local as Style;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var global))
            return global as Style;
        return null;
    }

    private Label AddCaption(Grid grid, string text, int row)
    {
        var label = new Label { Text = text, Style = FindStyle("LabelMedium") };
        Grid.SetRow(label, row);
        Grid.SetColumn(label, 0);
        grid.Children.Add(label);
        return label;
    }

    /// <summary>
    /// The value spans columns 1–2, so long text can run under the button column.
    /// </summary>
    private void AddValue(Grid grid, string path, int row)
    {
        var label = new Label { Style = FindStyle("LabelMedium") };
        label.SetBinding(Label.TextProperty, path);
        Grid.SetRow(label, row);
        Grid.SetColumn(label, 1);
        Grid.SetColumnSpan(label, 2);
        grid.Children.Add(label);
    }

    private HorizontalStackLayout CreateInfoLine(string caption, string path, Thickness captionMargin)
    {
        var line = new HorizontalStackLayout();
        line.Children.Add(new Label { Text = caption, Margin = captionMargin, Style = FindStyle("LabelMedium") });
        var value = new Label { Style = FindStyle("LabelMedium") };
        value.SetBinding(Label.TextProperty, path);
        line.Children.Add(value);
        return line;
    }

    /// <summary>
    /// Places the bound amount and a fixed "g" unit, 5 units to its right, in one line spanning
    /// columns 1–2.
    /// </summary>
    private HorizontalStackLayout CreateAmountLine(string path, int row)
    {
        var line = new HorizontalStackLayout();
        Grid.SetRow(line, row);
        Grid.SetColumn(line, 1);
        Grid.SetColumnSpan(line, 2);
        var amount = new Label { Style = FindStyle("LabelMedium") };
        amount.SetBinding(Label.TextProperty, path);
        line.Children.Add(amount);
        line.Children.Add(new Label { Text = "g", Style = FindStyle("LabelMedium"), Margin = new Thickness(5, 0, 0, 0) });
        return line;
    }
}
