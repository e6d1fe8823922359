/*
 * Shows the app shell's shared BML list in a collection view, binding it in code at construction.
 */
namespace LANTATO;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LagerMaterialPage : ContentView
{
    AppShell MainInstance;
    public LagerMaterialPage()
    {
        MainInstance = AppShell.Instance;
        InitializeComponent();
        // Must follow InitializeComponent, which creates CollectionViewMaterial from the XAML.
        CollectionViewMaterial.SetBinding(ItemsView.ItemsSourceProperty, new Binding { Source = MainInstance.BML.Liste });
    }
}
