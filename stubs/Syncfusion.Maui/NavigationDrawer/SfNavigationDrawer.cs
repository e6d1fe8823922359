// Stand-in for the package Syncfusion.Maui.NavigationDrawer: a side drawer (header above content) shown beside or over the page content while open.
namespace Syncfusion.Maui.NavigationDrawer;

/// <summary>
/// In this stub no swipe opens or closes the drawer, and there are no DrawerOpened or DrawerClosed
/// events, unlike the Syncfusion control; only IsOpen and ToggleDrawer change it.
/// </summary>
[ContentProperty(nameof(ContentView))]
public class SfNavigationDrawer : Microsoft.Maui.Controls.ContentView
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
        nameof(IsOpen), typeof(bool), typeof(SfNavigationDrawer), false,
        propertyChanged: (b, o, n) => ((SfNavigationDrawer)b).Arrange());

    public static readonly BindableProperty DrawerSettingsProperty = BindableProperty.Create(
        nameof(DrawerSettings), typeof(DrawerSettings), typeof(SfNavigationDrawer), null,
        propertyChanged: (b, o, n) => ((SfNavigationDrawer)b).OnDrawerSettingsChanged((DrawerSettings)o, (DrawerSettings)n));

    public static readonly BindableProperty ContentViewProperty = BindableProperty.Create(
        nameof(ContentView), typeof(View), typeof(SfNavigationDrawer), null,
        propertyChanged: (b, o, n) => ((SfNavigationDrawer)b).OnContentViewChanged((View)o, (View)n));

    readonly Grid root = new();
    readonly Grid drawer = new()
    {
        HorizontalOptions = LayoutOptions.Start,
        BackgroundColor = Colors.White,
        RowDefinitions = { new RowDefinition(), new RowDefinition(GridLength.Star) },
    };

    public SfNavigationDrawer()
    {
        Content = root;
        DrawerSettings = new DrawerSettings();
    }

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public DrawerSettings DrawerSettings
    {
        get => (DrawerSettings)GetValue(DrawerSettingsProperty);
        set => SetValue(DrawerSettingsProperty, value);
    }

    public View ContentView
    {
        get => (View)GetValue(ContentViewProperty);
        set => SetValue(ContentViewProperty, value);
    }

    public void ToggleDrawer() => IsOpen = !IsOpen;

    void OnDrawerSettingsChanged(DrawerSettings oldSettings, DrawerSettings newSettings)
    {
        if (oldSettings != null)
            oldSettings.PropertyChanged -= OnDrawerSettingsPropertyChanged;
        if (newSettings != null)
            newSettings.PropertyChanged += OnDrawerSettingsPropertyChanged;
        BuildDrawer();
    }

    void OnDrawerSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => BuildDrawer();

    void OnContentViewChanged(View oldView, View newView)
    {
        if (oldView != null)
        {
            root.Remove(oldView);
            oldView.TranslationX = 0;
        }
        if (newView != null)
            root.Add(newView);
        Arrange();
    }

    void BuildDrawer()
    {
        drawer.Clear();
        var settings = DrawerSettings;
        if (settings != null)
        {
            drawer.WidthRequest = settings.DrawerWidth;
            drawer.RowDefinitions[0].Height = settings.DrawerHeaderHeight;
            if (settings.DrawerHeaderView != null)
                drawer.Add(settings.DrawerHeaderView, 0, 0);
            if (settings.DrawerContentView != null)
                drawer.Add(settings.DrawerContentView, 0, 1);
        }
        Arrange();
    }

    /// <summary>
    /// The drawer appears and disappears at once, without the slide animation that the Syncfusion
    /// drawer plays.
    /// </summary>
    void Arrange()
    {
        root.Remove(drawer);
        if (ContentView != null)
            ContentView.TranslationX = 0;
        if (!IsOpen)
            return;
        if (DrawerSettings?.Transition is Transition.Push or Transition.Reveal)
        {
            root.Insert(0, drawer);
            if (ContentView != null)
                ContentView.TranslationX = drawer.WidthRequest;
        }
        else
        {
            root.Add(drawer);
        }
    }
}
