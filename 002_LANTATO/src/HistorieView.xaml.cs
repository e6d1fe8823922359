/*
 * Hosts a bindable list of Historie items so a parent page can pass a collection into this view's
 * XAML content.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class HistorieView : ContentView
{
    /// <summary>
    /// Created without a default value, so the list stays null until a binding or setter supplies
    /// one.
    /// </summary>
    public static readonly BindableProperty HistorieListeProperty =
        BindableProperty.Create(nameof(HistorieListe), typeof(ObservableCollection<Historie>), typeof(HistorieView));

    public ObservableCollection<Historie> HistorieListe
    {
        get => (ObservableCollection<Historie>)GetValue(HistorieListeProperty);
        set => SetValue(HistorieListeProperty, value);
    }
    public HistorieView()
    {
        InitializeComponent();
    }
}
