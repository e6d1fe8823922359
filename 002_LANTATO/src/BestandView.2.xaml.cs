/*
 * Shows stock entries in a collection view. Init prepares the template, the selection mode and the
 * empty-state text. AktualisiereListe fills the items, and the BestandListe setter also calls it.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class BestandView : ContentView
{
	public ObservableCollection<Bestand> BestandListe { set { AktualisiereListe(value); } }
	public List<object> SelectedItems { set { CV.SelectedItems = value; } }

	public BestandView() => InitializeComponent();

	public void Init(BestandListe csl, SelectionMode mode)
	{
		// The template is built only on the first call, and it is built even when csl is null.
		if (CV.ItemTemplate is null)
			CV.ItemTemplate = BestandView_Table.BTemplate();

		if (csl is null)
			return;

		CV.SelectionMode = mode;
		CV.EmptyView = csl.Count is 0 ? new Label { Text = "Noch keine Einträge vorhanden, um anzuzeigen..." } : null;
	}

	public void AktualisiereListe(IEnumerable<Bestand> cslListe)
	{
		// Entries with Wert 0 are dropped. OrderBy followed by Reverse puts the latest Á_Datum
		// first, so entries with equal dates end up in reverse input order.
		var neueListe = cslListe?.Where(b => b.Wert != 0).OrderBy(r => r.Á_Datum).Reverse();
		CV.ItemsSource = neueListe is not null ? new ObservableCollection<Bestand>(neueListe) : [];
	}
}
