/*
 * Builds a row of equal-width tab buttons and shows only the view whose index matches the active
 * button. Init must run first, and clicks go through Btn_Clicked to TabWechsel using the index
 * stored in each button's ClassId.
 */
namespace LANTATO;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System;

public partial class TabController : ContentView
{
	private List<View> SammlungView;
	private List<TabButton>SammlungButtons = new List<TabButton>();

	public TabController()
	{
        InitializeComponent();
	}

	public void Init(List<String> texte, List<View> views)
	{
		// Clearing first lets Init be called again without leftover columns or buttons.
		GridHaupt.Children.Clear(); GridHaupt.ColumnDefinitions.Clear(); SammlungButtons.Clear();
		SammlungView = views;
        //Buttons erstellen	
        double groesse = (100.0 / texte.Count);
		Microsoft.Maui.GridLength spaltenbreite = new Microsoft.Maui.GridLength(groesse, GridUnitType.Star);

		for (int i = 0; i < texte.Count; i++) 
		{
			GridHaupt.ColumnDefinitions.Add(new ColumnDefinition(spaltenbreite)); //Spalte erstellen
			TabButton btn = new TabButton(); btn.ButtonClick += Btn_Clicked; btn.Text = texte[i];	btn.ClassId = i.ToString(); btn.Aktiv=false;
            GridHaupt.Add(btn, i, 0); SammlungButtons.Add(btn);

			// The views list is read by the same index, so it needs at least as many entries as
			// texte.
			SammlungView[i].IsVisible = false;
        }

        if (texte.Count > 0)
        {
            SammlungView[0].IsVisible = true;
			SammlungButtons[0].Aktiv = true;
        }
    }

	public void ButtonVerfügbarkeit(bool verfügbar, int index)
	{
		SammlungButtons[index].IsVisible = verfügbar;
	}

    public void TabWechsel(int index)
    {
		// The loop runs over the views but also indexes the buttons, so both lists must be the
		// same length.
		for (int i = 0; i < SammlungView.Count;i++) 
		{
			SammlungView[i].IsVisible = false;
            SammlungButtons[i].Aktiv = false;
        }
        SammlungView[index].IsVisible = true;
        SammlungButtons[index].Aktiv = true;
    }

    private void Btn_Clicked(object sender, EventArgs e)
    {
		int index = Convert.ToInt32((sender as TabButton).ClassId);
		TabWechsel(index);
    }
}
