/*
 * Builds a tab control from parallel lists of titles and views. Each view is wrapped in a grid
 * over a dark BoxView and stacked in GridHaupt, while a TabButton for it goes into the matching
 * column of GridBtn. Because both child lists are filled in the same order, TabWechsel can use one
 * index to mark the active button and show only the view at that position.
 */
using System.Collections.Generic;

namespace LANTATO;

public partial class TabController : ContentView
{
    public TabController()
    {
        InitializeComponent();
    }

    public void Init(List<string> texte, List<View> views)
    {
        // The loop runs over views, so texte needs at least as many entries; extra titles are
        // ignored.
        for (int i = 0; i < views.Count; i++)
        {
            var v = new Grid();
            // The BoxView is added before the view, so it is drawn behind it as its background.
            v.AddChildren(new BoxView { BackgroundColor = Color.FromArgb("030208") }, views[i]);
            GridHaupt.Children.Add(v);
            var btn = new TabButton() { Text = texte[i] };
            // A fresh local per iteration gives each click handler its own index instead of the
            // shared loop variable.
            int index = i;
            btn.ButtonClick += (_, _) => TabWechsel(index);
            GridBtn.Children.Add(btn);
            Grid.SetColumn(btn, index);
        }
        if (views.Count > 0)
            TabWechsel(0); //Erste Reiter aktiviert im Auslieferungszustand
    }

    public void ButtonVerfügbarkeit(bool verfügbar, int index)
    {
        // The index counts GridBtn children in insertion order; hiding a button leaves its view
        // unchanged.
        if (GridBtn.Children[index] is TabButton btn)
            btn.IsVisible = verfügbar;
    }

    public void TabWechsel(int index)
    {
        foreach (TabButton btn in GridBtn.Children.Cast<TabButton>())
            btn.Aktiv = GridBtn.Children.IndexOf(btn) == index;
        foreach (View ins in GridHaupt.Children.Cast<View>())
            ins.IsVisible = GridHaupt.Children.IndexOf(ins) == index;
        // If the tab's content is a VerticalStackLayout whose first child is a SearchBarCustom,
        // its search field gets focus on switching.
        if (GridHaupt.Children[index] is Grid grid && grid.Children[0] is VerticalStackLayout vstack && vstack.Children[0] is SearchBarCustom searchBar)
            searchBar.SuchstringFokussieren();
    }

    private void Btn_Clicked(object sender, EventArgs e)
    {
    }
}
