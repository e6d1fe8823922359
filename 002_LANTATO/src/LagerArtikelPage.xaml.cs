
/*
 * Page code-behind that shows the article list held by the shell's BAL object in its collection
 * view.
 */
namespace LANTATO;

public partial class LagerArtikelPage 
{
    private AppShell MainInstance;
    
    public LagerArtikelPage()
    {
        MainInstance = AppShell.Instance;      
        InitializeComponent();

  // Binding has no path, so it uses the Liste object itself; reassigning Liste later won't refresh
  // the view.
  CollectionViewArtikel.SetBinding(ItemsView.ItemsSourceProperty, new Binding { Source = MainInstance.BAL.Liste });
    }
}
