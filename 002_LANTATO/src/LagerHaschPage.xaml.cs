/*
 * Displays the shell's BHL list in a collection view, bound once when the view is built.
 */
namespace LANTATO;

public partial class LagerHaschPage : ContentView
{
    AppShell MainInstance;

    public LagerHaschPage()
    {
        MainInstance = AppShell.Instance;
        InitializeComponent();
        // This must follow InitializeComponent, which creates CollectionViewHasch, and the source
        // is that list object itself.
        CollectionViewHasch.SetBinding(CollectionView.ItemsSourceProperty, new Binding()
        {
            Source = MainInstance.BHL.Liste
        });
    }

}
