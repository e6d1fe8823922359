/*
 * Shows a help text whose optional bulleted part, marked with "<ul>" and "<li>" tags, is laid out
 * as grid rows of a dash and an HTML label. Text before the first "<ul>" goes to the upper label
 * and text after its "</ul>" to the lower one. The constructor does all the layout, and the back
 * button pops the page.
 */
using LANTATO;

namespace LANTATO
{
    public partial class HilfePage : ContentPage
    {
        const string ZEICHEN = "-";

        Thickness MarginDefault = new Thickness(0, 0, 0, 5);
        Thickness MarginDesktop = new Thickness(0, 0, 0, 15);

        public HilfePage(string txt)
        {
            InitializeComponent();

            // Emptied first because the early return for list-free text never sets this label.
            LabelHilfe2.Text = "";

            GridAuflistung.Children.Clear();
            GridAuflistung.RowDefinitions.Clear();

            string[] auflistung = txt.Split("<ul>");

            // Without "<ul>" the whole text goes to the upper label and the grid stays empty.
            if (auflistung.Length == 1)
            {
                LabelHilfe1.Text = txt;
                return;
            }

            LabelHilfe1.Text = auflistung[0];

            LabelHilfe1.Margin = AppShell.IstDesktop ? MarginDesktop : MarginDefault;

            // Only the part after the first "<ul>" is read. For example,
            // "A<ul><li>x</li><li>y</li></ul>B" gives "A" above, the items "x" and "y", and "B"
            // below. The empty piece before the first "<li>" is skipped by the length check.
            string[] ul = auflistung[1].Split("</ul>");
            string[] li = ul[0].Split("<li>");

            // Fragments of one character or less get no row; each item takes the row just added.
            for (int i = 0; i < li.Length; i++)
            {
                if (li[i].Length > 1) //muss sich hinter dem " " noch etwas befinden
                {
                    GridAuflistung.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

                    GridAuflistung.Add(new Label { Text = ZEICHEN, Style = LabelHilfe1.Style, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start }, 0, GridAuflistung.RowDefinitions.Count - 1);
                    // Closing tags are stripped, and the rest of the item renders as HTML.
                    GridAuflistung.Add(new Label { Text = li[i].Replace("</li>", ""), Style = LabelHilfe1.Style, TextType = TextType.Html, Margin = AppShell.IstDesktop ? MarginDesktop : MarginDefault }, 1, GridAuflistung.RowDefinitions.Count - 1);

                }
            }

            LabelHilfe2.Text = ul[1];
        }

        async void ButtonZurück_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }

}
