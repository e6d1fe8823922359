/*
 * Info page whose link handler opens the tapped label's text as a URL; any sender that is not a
 * label throws.
 */
namespace LANTATO;

public partial class InfoPage : ContentView
{
	public InfoPage()
	{
		InitializeComponent();
	}

	private void ButtonLink_Clicked(object sender, EventArgs e)
	{
		var label = sender as Label ?? throw new Exception("Wert 'zugeschriebenem Text' im Infofenster nicht vorhanden!");
		Shw.Url(label.Text);
	}
}
