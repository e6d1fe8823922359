/*
 * A MAUI content view that stores the shared AppShell instance and exposes a two-way bindable
 * image property named Bild.
 */
using Microsoft.Maui.Storage;

namespace LANTATO;

public partial class HintergrundView : ContentView
{
    private AppShell MainInstance;

    public HintergrundView()
    {
        // Read once at construction, so later changes to AppShell.Instance are not seen.
        MainInstance = AppShell.Instance;
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to null and has no change callback, so setting Bild only stores the value for
    /// bindings.
    /// </summary>
    public static readonly BindableProperty BildProperty = BindableProperty.Create(nameof(Bild), typeof(ImageSource), typeof(HintergrundView), default(ImageSource), BindingMode.TwoWay, propertyChanged: null);

    public ImageSource Bild
    {
        get => (ImageSource)GetValue(BildProperty);
        set => SetValue(BildProperty, value);
    }

    public void AktualisierungHintergrund()
    {

    }
}
