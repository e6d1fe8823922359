/*
 * Builds one row of a group list as a two-row grid: a hidden label bound to GruppeID, a caption
 * with the bound GruppeText, a trash icon under a remove button wired to the page's handler, and a
 * divider spanning all three columns. Row and column sizes depend on the device idiom, and styles
 * come from the page's resources first, then from the application's.
 */
namespace LANTATO;
using System.Collections.Generic;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

public partial class VerwaltungPersonenPage : ContentView
{
    private sealed partial class GruppenVorlage
    {
        /// <summary>
        /// Must be set before LoadDataTemplate runs, because the button's click handler is read
        /// from it; only FindStyle copes with a null value.
        /// </summary>
        internal VerwaltungPersonenPage root;

        internal object LoadDataTemplate()
        {
            var rootgrid = new Grid();
            var nameScope = new NameScope();
            NameScope.SetNameScope(rootgrid, nameScope);

            rootgrid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Desktop = 64, Tablet = 64, Phone = 48 } });
            rootgrid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Desktop = 16, Tablet = 2, Phone = 1 } });

            // Both star columns share what the fixed third column leaves, 60:40; a 400-wide phone
            // row leaves 346, giving about 207.6 and 138.4.
            rootgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60.0, GridUnitType.Star) });
            rootgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40.0, GridUnitType.Star) });
            rootgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new OnIdiom<GridLength> { Desktop = 70, Tablet = 70, Phone = 54 } });

            var labelGruppeId = new Label { IsVisible = false };
            labelGruppeId.SetBinding(Label.TextProperty, "GruppeID");
            rootgrid.Add(labelGruppeId, 0, 0);

            var labelGruppe = new Label { Text = "Gruppe:", Style = FindStyle("LabelMedium") };
            rootgrid.Add(labelGruppe, 0, 0);

            var labelGruppeText = new Label { Style = FindStyle("LabelMedium") };
            labelGruppeText.SetBinding(Label.TextProperty, "GruppeText");
            rootgrid.Add(labelGruppeText, 1, 0);

            var image = new Image { Source = ImageSource.FromFile("papierkorb.png"), Style = FindStyle("Image64") };
            rootgrid.Add(image, 2, 0);

            var button = new Button { StyleId = "ButtonEntfernen", Style = FindStyle("ButtonIcon64") };
            ((INameScope)nameScope).RegisterName("ButtonEntfernen", button);
            button.Clicked += root.ButtonEntfernen_Clicked;
            // Added after the image in the same cell, so the button lies over the trash icon and
            // receives the taps.
            rootgrid.Add(button, 2, 0);

            var boxView = new BoxView { StyleClass = new List<string>(1) { "Divider" } };
            rootgrid.Add(boxView, 0, 1);
            Grid.SetColumnSpan(boxView, 3);

            return rootgrid;
        }

        private Style FindStyle(string key)
        {
            object value = null;
            // A miss leaves value null, and without Application.Current null is returned.
            if (root != null && root.Resources.TryGetValue(key, out value))
                return value as Style;
            Application.Current?.Resources.TryGetValue(key, out value);
            return value as Style;
        }
    }
}
