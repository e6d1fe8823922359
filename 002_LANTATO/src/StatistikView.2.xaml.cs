/*
 * Holds a statistics list that callers can replace through the write-only StatistikListe property.
 */
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace LANTATO;

public partial class StatistikView : ContentView
{
    private ObservableCollection<Statistik> statistikListe = [];

    public ObservableCollection<Statistik> StatistikListe { set => statistikListe = value; }

    public StatistikView()
    {
        InitializeComponent();
    }
}
