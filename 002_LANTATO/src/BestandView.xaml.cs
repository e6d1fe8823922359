/*
 * Shows Bestand records in a selectable list and reads the selection back as Bestand objects. Init
 * sets the selection mode and first items source, AktualisiereListe swaps in another sequence, and
 * HoleAuswahl reads the selection according to that mode.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class BestandView
{
	public static readonly BindableProperty BestandListeProperty
		= BindableProperty.Create(
			nameof(BestandListe),
			typeof(ObservableCollection<Bestand>),
			typeof(BestandView),
			defaultValue: new ObservableCollection<Bestand>(),
			defaultBindingMode: BindingMode.OneWay);

	public ObservableCollection<Bestand> BestandListe
	{
		get => (ObservableCollection<Bestand>)GetValue(BestandListeProperty);
		set => SetValue(BestandListeProperty, value);
	}

	public static readonly BindableProperty SelectedItemsProperty =
	BindableProperty.Create(
		nameof(SelectedItems),
		typeof(List<object>),
		typeof(BestandView),
		defaultValue: new List<object>(),
		defaultBindingMode: BindingMode.OneWay);


	public List<object> SelectedItems
	{
		get => (List<object>)GetValue(SelectedItemsProperty);
		set => SetValue(SelectedItemsProperty, value);
	}


	public BestandView()
	{
		InitializeComponent();
	}
	public void Init(BestandListe bestandListe, SelectionMode mode)
	{
		CV.SelectionMode = mode;
		// A null bestandListe yields a null source, so the list shows no items.
		CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = bestandListe?.Liste });
	}

	public void AktualisiereListe(IEnumerable<Bestand> liste)
	{
		// Binding to null first ensures the rebind below takes effect even when the same sequence
		// is passed again.
		CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = null });
		CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = liste });
	}


	/// <summary>
	/// Returns an empty list when nothing is selected or the mode is neither Single nor Multiple;
	/// in Multiple mode each selected item is cast to Bestand.
	/// </summary>
	public List<Bestand> HoleAuswahl()
	{
		List<Bestand> auswahl = new();
		if (CV.SelectedItems != null && CV.SelectionMode == SelectionMode.Multiple)
			foreach (Bestand bestand in CV.SelectedItems)
			{
				auswahl.Add(bestand);
			}

		else if (CV.SelectedItem != null && CV.SelectionMode == SelectionMode.Single)
		{
			auswahl.Add(CV.SelectedItem as Bestand);
		}
		return auswahl;
	}
}
