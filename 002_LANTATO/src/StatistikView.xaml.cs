/*
 * A MAUI content view exposing a bindable collection of Statistik items for its XAML to display.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class StatistikView : ContentView
{
    /// <summary>
    /// Defaults to null and binds two-way, so a list assigned here is pushed back to the bound
    /// source.
    /// </summary>
    public static readonly BindableProperty StatistikListeProperty =
        BindableProperty.Create(nameof(StatistikListe), typeof(ObservableCollection<Statistik>), typeof(StatistikView), null, BindingMode.TwoWay);

    public ObservableCollection<Statistik> StatistikListe
    {
        get => (ObservableCollection<Statistik>)GetValue(StatistikListeProperty);
        set => SetValue(StatistikListeProperty, value);
    }

    public StatistikView()
    {
        InitializeComponent();
    }
}
