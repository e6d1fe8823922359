/*
 * Builds a vertical menu. Anzeigen empties the buttons and rows, then adds one 50-unit row and one
 * LantatoButton per MenüView, using the entry's text, icon and content and the "Action" and "Weiß"
 * colours.
 */
using Microsoft.Maui.Devices;

namespace LANTATO;

public partial class UntermenüPage : ContentView
{
    public UntermenüPage()
    {
        InitializeComponent();
    }

    public void Anzeigen(List<MenüView> menüs)
    {
        MenüButtons.Clear();
        GridHaupt.RowDefinitions.Clear();

        for (int i = 0; i < menüs.Count; i++) 
        { 
            GridHaupt.RowDefinitions.Add(new RowDefinition() { Height = 50 });

            MenüButtons.Add
                (new LantatoButton
                    (new ButtonFunctions()
                    {
                        BG = (Color)Application.Current.Resources["Action"],
                        Text = menüs[i].Text,
                        Icon = menüs[i].Icon,
                        FG = (Color)Application.Current.Resources["Weiß"],
                    }, 
                        menüs[i].Content));

            // MenüButtons was cleared first, so index i is the button just added and goes into row
            // i.
            GridHaupt.Add(MenüButtons[i], 0, i);
        }
    }    
}
