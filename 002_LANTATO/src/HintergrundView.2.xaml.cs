/*
 * Background image view that takes its image from the Bild setter, or from Helfer.Hintergrund when
 * AktualisierungHintergrund runs.
 */
namespace LANTATO;

public partial class HintergrundView : ContentView
{
	public ImageSource? Bild { set { ImageHintergrund.Source = value; } }

	public HintergrundView()
	{
		InitializeComponent();
	}

	public void AktualisierungHintergrund()
	{
		ImageHintergrund.Source = Helfer.Hintergrund;
	}
}
