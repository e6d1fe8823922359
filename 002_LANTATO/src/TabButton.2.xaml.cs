/*
 * Tab header button that shows a title, toggles its active marker, and forwards clicks with itself
 * as sender.
 */
namespace LANTATO;

public partial class TabButton : ContentView
{
    public string Text { set => ButtonTab.Text = value; }
    public bool Aktiv { set => GridAktiv.IsVisible = value; }
    public event EventHandler<EventArgs> ButtonClick;
    protected virtual void Button_Clicked(object sender, EventArgs e) => ButtonClick?.Invoke(this, e);

    public TabButton()
    {
        InitializeComponent();
    }
}
