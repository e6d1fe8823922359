/*
 * Shows a list of CannabisStatus items in one of two CollectionViews: a full one built from
 * CreatePflanzenTemplate and a reduced one from ReduzierteVorlage. VolleAnzeige decides which one
 * is visible. Init binds the list and the selection mode to the active view, AktualisiereListe
 * replaces its source, and HoleAuswahl reads the selection back. A clicked button in a row raises
 * ButtonClickMethode with the item whose code is shown in that row. All of these go through CV, so
 * they act on whichever view VolleAnzeige selects at the moment of each call.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace LANTATO;

public partial class PflanzenAuflistungView : ContentView
{
    public static readonly BindableProperty CSListeProperty = BindableProperty.Create(nameof(CSListe), typeof(ObservableCollection<CannabisStatus>), typeof(PflanzenAuflistungView));
    public ObservableCollection<CannabisStatus> CSListe
    {
        get => (ObservableCollection<CannabisStatus>)GetValue(CSListeProperty);
        set => SetValue(CSListeProperty, value);
    }

    public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(List<object>), typeof(PflanzenAuflistungView), new List<object>());
    public List<object> SelectedItems
    {
        get => (List<object>)GetValue(SelectedItemsProperty);
        // Both views get the same list object as their SelectedItems.
        set { SetValue(SelectedItemsProperty, value); CollectionViewListeVoll.SelectedItems = CollectionViewListeReduziert.SelectedItems = value; }
    }

    public static readonly BindableProperty VolleAnzeigeProperty = BindableProperty.Create(nameof(VolleAnzeige), typeof(bool), typeof(PflanzenAuflistungView), false);
    public bool VolleAnzeige
    {
        get => (bool)GetValue(VolleAnzeigeProperty);
        set
        {
            SetValue(VolleAnzeigeProperty, value);
            // Exactly one of the two lists is visible at a time.
            CollectionViewListeVoll.IsVisible = value;
            CollectionViewListeReduziert.IsVisible = !value;
        }
    }

    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(PflanzenAuflistungView), SelectionMode.Multiple);
    public SelectionMode SelectionMode
    {
        get => (SelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public event EventHandler<SelectionChangedEventArgs>? SelectionChangedMethode;

    protected virtual void SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        SelectionChangedMethode?.Invoke(this, e);
    }

    public event Action<CannabisStatus>? ButtonClickMethode;

    public PflanzenAuflistungView()
    {
        InitializeComponent();
        CollectionViewListeVoll.ItemTemplate = CreatePflanzenTemplate();
        CollectionViewListeReduziert.ItemTemplate = new DataTemplate(() => new ReduzierteVorlage().LoadDataTemplate());
        // The default false is not set through the CLR setter, so visibility is set here by hand,
        // and the reduced list shows first.
        CollectionViewListeVoll.IsVisible = VolleAnzeige;
        CollectionViewListeReduziert.IsVisible = !VolleAnzeige;        
    }


    /// <summary>
    /// CV is evaluated on each access, and its setter discards the value.
    /// </summary>
    CollectionView CV
    {
        get
        {
            if (VolleAnzeige)
                return CollectionViewListeVoll;
            else
                return CollectionViewListeReduziert;
        }

        set
        {
        }
    }

    public void Init(CannabisStatusListe csl, SelectionMode mode, bool volleAnzeige)
    {
        VolleAnzeige = volleAnzeige;

        CSListe = csl?.Liste;

        CV.IsVisible = true;

        CV.SelectionMode = mode;

        CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding
        {
            Source = csl?.Liste
        });
    }

    public void AktualisiereListe(IEnumerable<CannabisStatus> cslListe)
    {
        // The old source is dropped before the new one is bound.
        CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding
        {
            Source = null
        });

        CV.SetBinding(ItemsView.ItemsSourceProperty, new Binding
        {
            Source = cslListe
        });
    }

    public List<CannabisStatus> HoleAuswahl()
    {
        List<CannabisStatus> Ergebnis = new();

        // In Multiple mode every selected item is copied, and in Single mode the one SelectedItem
        // is taken. With None mode or no selection, the result is an empty list.
        if (CV.SelectedItems is not null && CV.SelectionMode == SelectionMode.Multiple)
        {
            foreach (CannabisStatus cs in CV.SelectedItems)
            {
                Ergebnis.Add(cs);
            }
        }
        else if (CV.SelectedItem is not null && CV.SelectionMode == SelectionMode.Single)
        {
            Ergebnis.Add(CV.SelectedItem as CannabisStatus);
        }

        return Ergebnis;
    }

    void Button_Clicked(object sender, EventArgs e)
    {
        // If no handler is subscribed, a click does nothing.
        if (ButtonClickMethode is not null)
        {
            // The row's first grid child is taken to be the label holding the item code. If no
            // item in CSListe has that code, item is null.
            var label = ((sender as Button).Parent as Grid).Children[0] as Label;
            var code = label.Text;
            var item = CSListe.FirstOrDefault(x => x.Code == code);

            ButtonClickMethode(item);
        }
    }
}
