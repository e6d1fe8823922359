/*
 * Help page that shows the passed text in the first label, draws a frame around the listing grid
 * in the accent colour and fills the second label with fixed text.
 */
using Microsoft.Maui.Controls;

namespace LANTATO;

public partial class HilfePage : ContentPage
{
	public HilfePage(string txt)
	{
		InitializeComponent();

        LabelHilfe1.Text = txt;
        SetzeZeichnen<Rahmen, EdgeAttributes>(GridAuflistung, new Color(), App.akzentfarbe, attrs: EdgeAttributes.Dünn_Dünn_Dünn_Dünn);
        LabelHilfe2.Text = "Die Basisfunktionen für Administratoren sind aktuell folgende:" + Environment.NewLine + "...';";
	}

    private void ButtonZurück_Clicked(object sender, EventArgs e)
    {
        ButtonZurück.IsEnabled = false;
    }
}
