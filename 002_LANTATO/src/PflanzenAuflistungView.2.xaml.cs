/*
 * Shows plant statuses in one of two collection views, a full one and a reduced one, with only one
 * visible at a time; the visible one receives the selection settings. Init fills the list from a
 * status list on a background task, then picks the layout and then the selection mode. Selection
 * changes and button clicks are passed on to subscribers, clicks with the clicked item's status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace LANTATO;

public partial class PflanzenAuflistungView : ContentView
{
    private ObservableCollection<CannabisStatus> cslliste = [];
    private CollectionView? cv;

    public ObservableCollection<CannabisStatus> CSListe { set => cslliste = value; }
    public List<object>? SelectedItems
    {
        set
        {
            // Applies only to the list currently held in cv, so set it after VolleAnzeige.
            if (cv != null)
                cv.SelectedItems = value;
        }
    }
    public bool VolleAnzeige
    {
        set
        {
            if (value)
            {
                CollectionViewListeVoll.IsVisible = true;
                CollectionViewListeReduziert.IsVisible = false;
                CV = CollectionViewListeVoll;
            }
            else
            {
                CollectionViewListeVoll.IsVisible = false;
                CollectionViewListeReduziert.IsVisible = true;
                CV = CollectionViewListeReduziert;
            }
        }
    }

    public SelectionMode SelectionMode
    {
        set
        {
            if (cv != null)
                cv.SelectionMode = value;
        }
    }

    public event EventHandler<SelectionChangedEventArgs>? SelectionChangedMethode;
    /// <summary>
    /// Passes this view as sender instead of the inner collection view.
    /// </summary>
    protected virtual void SelectionChanged(object? sender, SelectionChangedEventArgs e) => SelectionChangedMethode?.Invoke(this, e);

    public event Action<CannabisStatus>? ButtonClickMethode;
    public PflanzenAuflistungView()
    {
        InitializeComponent();
        // The reduced list is the target until VolleAnzeige is set.
        CV = CollectionViewListeReduziert;
    }

    private CollectionView CV { set => cv = value; }

    public void Init(CannabisStatusListe csl, SelectionMode mode, bool volleAnzeige)
    {
        Task.Factory.StartNew(() =>
            { AktualisiereListe(csl.Auflisten()); });


        // VolleAnzeige chooses the list first, so the mode goes to the list that is shown.
        VolleAnzeige = volleAnzeige;
        SelectionMode = mode;
    }

    public void AktualisiereListe(IEnumerable<CannabisStatus> cslListe)
    {
        // Clears and refills in place, so the same collection instance is kept.
        cslliste.Clear();
        foreach (CannabisStatus cs in cslListe)
            cslliste.Add(cs);
    }


    private void Button_Clicked(object sender, EventArgs e)
    {
        // Clicks whose CommandParameter is not a CannabisStatus are ignored.
        if (sender is Button bu && bu.CommandParameter is CannabisStatus cs)
            ButtonClickMethode?.Invoke(cs);
    }
}
