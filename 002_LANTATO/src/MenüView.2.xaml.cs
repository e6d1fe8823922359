using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using UraniumUI.Material.Controls;

namespace LANTATO;

public partial class MenüView : ContentView, INotifyPropertyChanged
{
    public Sichtbarkeit Sichtbar { get; private set; }
    public Type Seitenart { get; private set; }
    /// <summary>
    /// If this is null, LadenSeite builds the page from Seitenart and keeps it, so later calls
    /// reuse the same instance.
    /// </summary>
    public View Seite { private get; set; } //nur set da Seite intern geladen wird wenn notwendig
    public int Ebene { get; private set; } //Hierarchiestufe im Menübaum (Oberste ist die Root-Ebene, danach immer +1)
    public List<MenüView> Untermenüs { get; private set; } //Liste mit weiteren hierarchisch untergeordneten Menüs
    public string Name { get; private set; } //Titeltext am Menübutton
    public ImageSource Icon { get; private set; }
    public int Reihenfolge { private get; set; } //Reihenfolge innerhalb einer Ebene

    public new event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Hides ContentView.IsEnabled and only forwards to BorderGrid, which is null until
    /// InitializeComponent has run.
    /// </summary>
    public new bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
            if (BorderGrid is not null)
                BorderGrid.IsEnabled = value;
        }
    }
    private bool isEnabled;
    public Color Hintergrundfarbe { private get; set; }

    //Menü-Konstruktor für Seite
    public MenüView(Action<MenüView, bool> aufrufSeite, View seite, ImageSource icon, int ebene, string titelMenü, string titelButton = "", Sichtbarkeit sichtbar = Sichtbarkeit.Voll)
        : this(aufrufSeite, icon, ebene, titelMenü, sichtbar)
    {
        // An empty titelButton falls back to titelMenü, while the label keeps showing titelMenü.
        Name = titelButton == "" ? titelMenü : titelButton;
        Seite = seite;
        // The type is taken from the instance, so the Seitenart checks in Aufruf also hold for
        // menus built with a ready page.
        Seitenart = seite.GetType();
    }

    //Menü-Konstruktor für NavigationPage
    public MenüView(Action<MenüView, bool> aufrufSeite, Type seitenart, ImageSource icon, int ebene, string titelMenü, string titelButton = "", Sichtbarkeit sichtbar = Sichtbarkeit.Voll)
        : this(aufrufSeite, icon, ebene, titelMenü, sichtbar)
    {
        Name = titelButton == "" ? titelMenü : titelButton;
        Seitenart = seitenart;
    }

    //Menü-Konstruktor ohne Seite
    public MenüView(Action<MenüView, bool> aufrufSeite, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar = Sichtbarkeit.NurButton)
    {
        // Init must come first, because its InitializeComponent call creates the controls used
        // below.
        Init();
        ButtonMenü.Clicked += (_, _) => aufrufSeite.Invoke(this, true);
        // Pressed fires before Clicked, so one tap calls aufrufSeite twice: first with false, then
        // with true on release.
        ButtonMenü.Pressed += (_, _) => aufrufSeite.Invoke(this, false); //Ladesymbol bzw. Auswahlblock, noch ohne Seitenaufruf
        Icon = icon;
        ImageMenü.Source = Icon;
        Ebene = ebene;
        Name = titel;
        Sichtbar = sichtbar;
        LabelMenü.Text = titel;
        // Only this constructor sizes the border from the grid minimums.
        BorderGrid.HeightRequest = GridInnen.MinimumHeightRequest;
        BorderGrid.WidthRequest = GridInnen.MinimumWidthRequest;
    }

    /// <summary>Konstruktor für Menüs im Ladeneinkauf </summary>
    /// <param name="methode">Aufrufmethode innerhalb Einkauf.xaml.cs. Somit Rückgriff auf interne Variablen möglich </param>
    /// <param name="icon">Bildsymbol im Button </param>
    /// <param name="ebene">Hierarchiestufe im Menübaum (Oberste ist die Root-Ebene, danach immer +1)</param>
    /// <param name="titel">Buttonanzeigename</param>
    /// <param name="sichtbar">Sichtbarkeitsmodus</param>
    public MenüView(Action methode, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar) //parameterlos Ladeneinkauf
    {
        Init();
        Ebene = ebene;
        Name = titel;
        Sichtbar = sichtbar;
        // Indicator start and stop run synchronously around the action on the UI thread. Pressed
        // has already started it, and a null action is skipped.
        ButtonMenü.Clicked += (_, _) => { LadenStarten(); methode?.Invoke(); LadenAbgeschlossen(); };
        ButtonMenü.Pressed += (_, _) => LadenStarten();
        Icon = icon;
        ImageMenü.Source = Icon;
        LabelMenü.Text = titel;
    }

    /// <summary>Konstruktor für Menüs im Ladeneinkauf </summary>
    /// <param name="methode">Aufrufmethode innerhalb Einkauf.xaml.cs. Somit Rückgriff auf interne Variablen möglich </param>
    /// <param name="icon">Bildsymbol im Button </param>
    /// <param name="ebene">Hierarchiestufe im Menübaum (Oberste ist die Root-Ebene, danach immer +1)</param>
    /// <param name="titel">Buttonanzeigename</param>
    /// <param name="sichtbar">Sichtbarkeitsmodus</param>
    public MenüView(Action<MenüView> methode, ImageSource icon, int ebene, string titel, Sichtbarkeit sichtbar)
    {
        Init();
        Ebene = ebene;
        Name = titel;
        Sichtbar = sichtbar;
        ButtonMenü.Clicked += (_, _) => { LadenStarten(); methode?.Invoke(this); LadenAbgeschlossen(); };
        ButtonMenü.Pressed += (_, _) => LadenStarten();
        Icon = icon;
        ImageMenü.Source = Icon;
        LabelMenü.Text = titel;
    }

    /// <summary> Konstruktormethode für Menüs </summary>
    private void Init()
    {
        HorizontalOptions = LayoutOptions.Center;
        VerticalOptions = LayoutOptions.Center;
        Margin = new Thickness(10);
        // Default order within a level, until it is set from outside.
        Reihenfolge = 1;
        Untermenüs = [];
        InitializeComponent();
        // Icon is still null here, which is why every constructor sets ImageMenü.Source again
        // after assigning Icon.
        ImageMenü.Source = Icon;
        ActivityIndicator1.IsRunning = false;
    }

    //öffentliche Untermenüs-Hinzufügemethode
    public void HinzuUntermenü(MenüView mv) => Untermenüs.Add(mv);

    //wird nur von Menübaum aufgerufen auf der sich Menübutton befindet bzw. im Rootmenü
    public void Aufruf(bool ladensymbol)
    {
        ActivityIndicator1.IsRunning = ladensymbol;
        System.Diagnostics.Debug.WriteLine("Load: " + LabelMenü.Text);
        //wenn Menü einen Untermenübaum hat, wird nur angezeigt, betretbare Seiten (Menüs mit Seiten) als Ladesymbol simuliert und bei Loslassen geladen
        if (Sichtbar == Sichtbarkeit.NurButton && Seitenart != null && Seitenart != typeof(NavigationPage))
        {
            new Task(async () =>
            {
                await Task.Delay(20);
                await ButtonMenü.Dispatcher.DispatchAsync(LadenSeite);
            }).Start();
        }
        
        //Root-Menüview lädt Seite
        else if (Sichtbar != Sichtbarkeit.NurButton)
            LadenSeite();
    }

    public void LadenStarten()
    {
        ActivityIndicator1.IsRunning = true;
    }

    public void LadenAbgeschlossen()
    {
        ActivityIndicator1.IsRunning = false;
    }

    private void LadenSeite()
    {
        if (Seite == null) 
            Seite = (View)Activator.CreateInstance(Seitenart);
        AktBildschirm.LadeNeueSeite(Seite);
        AktBildschirm.BottomSheetFenster?.Hide();
        // Only Voll menus leave input mode.
        if (Sichtbar == Sichtbarkeit.Voll)
            AktBildschirm.EingabemodusVerlassen();
        ActivityIndicator1.IsRunning = false;
    }

    private void ButtonMenü_Clicked(object sender, EventArgs e)
    {

    }
}
