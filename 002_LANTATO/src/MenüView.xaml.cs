/*
 * A menu entry control: a button with an icon, a label and a loading indicator, which either opens
 * a page through a callback or runs a plain action, depending on the constructor used. Clicks go
 * through Aufruf, which picks the page callback first, then the parameterless action, then the
 * action that takes the entry itself. Child entries are kept in Untermenüs. Each constructor sets
 * its fields, builds the XAML elements, fills the label and image, and then applies platform
 * shadows in Init.
 */
using CommunityToolkit.Maui.Core.Extensions;

namespace LANTATO;

public partial class MenüView : ContentView, System.ComponentModel.INotifyPropertyChanged
{
    public Sichtbarkeit Sichtbar { get; private set; }
    private System.Action<MenüView, bool> AufrufSeite = null;
    public System.Type Seitenart { get; private set; } = null;
    public View Seite { get; set; } = null;
    public int Ebene { get; private set; } = 0;
    public string Name { get; private set; } = null;
    public ImageSource Icon { get; private set; } = null;
    public int Reihenfolge { get; set; } = 0;
    private System.Action ButtonMethode1 = null;
    private System.Action<MenüView> ButtonMethode2 = null;
    private Color MeineHintergrundfarbe = Colors.Transparent;
    public Color Hintergrundfarbe
    {
        get => MeineHintergrundfarbe;
        set 
        {
            MeineHintergrundfarbe = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Hintergrundfarbe)));
        }
    }
    public List<MenüView> Untermenüs { get; private set; } = new();
    /// <summary>
    /// Hides the inherited event. The Hintergrundfarbe setter raises this event, while values
    /// stored through SetValue, such as IsEnabled, do not.
    /// </summary>
    public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    public static readonly BindableProperty IsEnabledProperty =
        BindableProperty.Create(propertyName: nameof(IsEnabled),
                                returnType: typeof(bool),
                                declaringType: typeof(MenüView),
                                defaultValue: true,
                                defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Hides the inherited IsEnabled. It stores the value in its own bindable property, passes it
    /// on to the inner button, and swaps the border style between "SecondaryContainer" and
    /// "DisableContainer".
    /// </summary>
    public new bool IsEnabled
    {
        get { return (bool)GetValue(IsEnabledProperty); }
        set
        {
            SetValue(IsEnabledProperty, value);
            ButtonMenü.IsEnabled = value;
            BorderGrid.StyleClass = new List<string>() { value ? "SecondaryContainer" : "DisableContainer" };
        }
    }

    public MenüView(System.Action<MenüView, bool> aufrufSeite, View seite, ImageSource icon, int ebene, string titelMenü, string titelButton = "", Sichtbarkeit sichtbar = Sichtbarkeit.Voll)
	{
        AufrufSeite = aufrufSeite;
        Seite = seite;
        Ebene = ebene;
        Icon = icon;
        // A null title throws at Length; an empty title stays empty.
        Name = titelMenü.Length == 0 ? "" : titelMenü;
        Sichtbar = sichtbar;
        // Must run before LabelMenü and ImageMenü are used, because those elements are created
        // here.
        InitializeComponent();
        // The button text falls back to the menu name. For example, titelMenü "Start" with
        // titelButton "" gives the label "Start".
        LabelMenü.Text = titelButton.Length > 0 ? titelButton : Name;
        ImageMenü.Source = icon;
        Init();
    }

    public MenüView(System.Action<MenüView, bool> aufrufSeite, System.Type seitenart, ImageSource icon, int ebene, string titelMenü, string titelButton = "", Sichtbarkeit sichtbar = Sichtbarkeit.Voll)
    {
        AufrufSeite = aufrufSeite;
        Seitenart = seitenart;
        Seite = null;
        Ebene = ebene;
        Icon = icon;
        Name = titelMenü.Length == 0 ? "" : titelMenü;
        Sichtbar = sichtbar;
        InitializeComponent();
        LabelMenü.Text = titelButton.Length > 0 ? titelButton : Name;
        ImageMenü.Source = icon;
        Init();
    }

    /// <summary>
    /// Has no page and no page type; only the callback is stored, and visibility defaults to
    /// NurButton.
    /// </summary>
    public MenüView(System.Action<MenüView,bool> aufrufSeite, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar = Sichtbarkeit.NurButton)
    {
        AufrufSeite = aufrufSeite;
        Ebene = ebene;
        Icon = icon;
        Name = titel.Length == 0 ? "" : titel;
        Sichtbar = sichtbar;
        InitializeComponent();
        LabelMenü.Text = Name;
        ImageMenü.Source = icon;
        Init();
    }

    /// <summary>
    /// Sets no AufrufSeite, so Aufruf runs this action synchronously on the calling thread.
    /// </summary>
    public MenüView(System.Action methode, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar)
	{
        ButtonMethode1 = methode;
        Ebene = ebene;
        Sichtbar = sichtbar;
        Icon = icon;
        Name = titel;
        InitializeComponent();
        LabelMenü.Text = titel;
        ImageMenü.Source = icon;
        Init();
    }

    public MenüView(System.Action<MenüView> methode, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar)
    {
        ButtonMethode2 = methode;
        Ebene = ebene;
        Sichtbar = sichtbar;
        Icon = icon;
        Name = titel;
        InitializeComponent();
        LabelMenü.Text = titel;
        ImageMenü.Source = icon;
        Init();
    }

    private void Init()
    {
        // Only Windows and iOS get a shadow, and both elements share one Shadow instance; other
        // platforms keep the XAML default.
        if (AppShell.Instance.AktuellesBS == AppShell.BS.Windows)
        {
            var s = new Shadow
            {
                Brush = Brush.DarkGray,
                Opacity = 20,
                Radius = 10,
            };
            BorderGrid.Shadow = s;
            GridInnen.Shadow = s;
        }
        else if (AppShell.Instance.AktuellesBS == AppShell.BS.iOS)
        {
            var s = new Shadow
            {
                Brush = Brush.DarkGray,
                Opacity = 10,
                Radius = 5,
            };
            BorderGrid.Shadow = s;
            GridInnen.Shadow = s;
        }
    }

    /// <summary>
    /// Appends with no duplicate check, so the same entry can be added more than once.
    /// </summary>
    public void HinzuUntermenü(MenüView mv)
    {
        Untermenüs.Add(mv);
    }
    
    /// <summary>
    /// When several actions are set, only the first one found is used: AufrufSeite, then
    /// ButtonMethode1, then ButtonMethode2. If none is set, nothing happens.
    /// </summary>
    public void Aufruf(bool ladensymbol)
    {
        if (AufrufSeite is not null)
        {
            // The indicator is never stopped here; it keeps spinning until LadenAbgeschlossen is
            // called.
            if (ladensymbol)
                LadenStarten();
            // A background thread waits 10 ms and then posts the callback to the main thread, so
            // the callback runs after Aufruf has returned and after the indicator has started.
            System.Threading.Thread t1 = new(() =>
            {
                System.Threading.Thread.Sleep(10);
                MainThread.BeginInvokeOnMainThread(() => AufrufSeite(this, true));
            });
            t1.Start();
        }
        else if (ButtonMethode1 is not null)
        {
            ButtonMethode1();
        }
        else if (ButtonMethode2 is not null)
        {
            ButtonMethode2(this);            
        }
    }
    
    public void LadenStarten()
    {
        ActivityIndicator1.IsRunning = true;
    }

    public void LadenAbgeschlossen()
    {
        ActivityIndicator1.IsRunning = false;
    }

    private void ButtonMenü_Clicked(object sender, EventArgs e)
    {
        // A click always asks for the loading indicator.
        Aufruf(true);
    }
}
