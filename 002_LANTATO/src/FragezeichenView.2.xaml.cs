/*
 * Help button that opens a dialog naming the page last passed to Seite. Any exception from the
 * dialog is shown through the same helper.
 */
namespace LANTATO;

public partial class FragezeichenView : ContentView
{
	public Seiten Seite { set { seite = value; } }

	private Seiten seite;

	public FragezeichenView()
	{
		InitializeComponent();
	}

	private async void ButtonFrage_Clicked(object sender, EventArgs e)
	{
		try
		{
			await Shw.DisplayAlert("Hilfe", $"Hilfe zur Seite {seite}", "OK", "", this);
		}
		catch (Exception ex)
		{
			Shw.DisplayAlert(ErrorMessage: ex, @this: this);
		}
	}
}
