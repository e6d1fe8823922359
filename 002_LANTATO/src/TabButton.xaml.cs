/*
 * Shows a tab button in one of two states. The Aktiv setter makes GridAktiv visible and hides
 * GridInaktiv, or the reverse, and Button_Clicked raises a click again as ButtonClick with this
 * TabButton as the sender.
 */
namespace LANTATO;

/// <summary>Akiv oder Inaktivbutton für die FrmTabs</summary>
public partial class TabButton : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(TabButton), "", 
            BindingMode.TwoWay);

    /// <summary>Buttontext des Tabelementes</summary>
    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }


    public static readonly BindableProperty AktivProperty =
        BindableProperty.Create(nameof(Aktiv), typeof(bool), typeof(TabButton), true,
            BindingMode.TwoWay);

    /// <summary>TabElement aktiv?</summary>
    public bool Aktiv
    {
        get { return (bool)GetValue(AktivProperty); }
        set { 
            SetValue(AktivProperty, value);
            // The grids switch only when Aktiv is assigned through this property; a binding that
            // sets AktivProperty directly leaves their visibility unchanged.
            GridAktiv.IsVisible = value;
            GridInaktiv.IsVisible = !value;
        }
    }

    public event EventHandler<EventArgs>? ButtonClick;

    protected virtual void Button_Clicked(object sender, EventArgs e)
    {
        if (ButtonClick != null) { ButtonClick(this, e); }
    }

    public TabButton()
	{
		InitializeComponent();
    }
}
