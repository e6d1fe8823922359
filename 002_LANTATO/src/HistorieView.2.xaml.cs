/*
 * Lists history entries, and the HistorieListe setter hands the collection straight to the view.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class HistorieView : ContentView
{
	public ObservableCollection<Historie> HistorieListe { set { CollectionViewListe.ItemsSource = value; } }

	public HistorieView()
	{
		InitializeComponent();
	}
}
