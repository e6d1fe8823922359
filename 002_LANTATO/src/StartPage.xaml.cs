using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UraniumUI;
using UraniumUI.Material.Controls;

namespace LANTATO;

// Frontend 
public partial class StartPage : ContentView
{

    AppShell MainInstance; // Instanz der AppShell

    Datenbank DB;          // Datenbank Zugriff

    Scanner SC;            // Zugriff auf Barcode Scanner

    LoginPage LP;          // Instanz LoginPage

    UntermenüPage UP;     // Instanz Untermenü

    bool LoginAbgeschlossen = false; // Abfrage Ob Login Abgeschlossen


    // Startfunktion
    public StartPage()
    {
        InitializeComponent();

        MainInstance = AppShell.Instance;

    }

    public void MenüAufbau(List<MenüView> menüs)
    {
        MenüView obermenü = null;

        for(int i = 0; i < menüs.Count; i++)
        {      
            // Logik für 1. Einzigen Menüpfaden
            if (i == 0)
            {
                obermenü = menüs[i];
            }
            // Logik für 2. Alle untergeordneten Menüpfaden
            else
            {
                // Every entry after the first is nested under the first, which is set at index 0
                // before any nesting. A list of one adds no submenu, and an empty list adds
                // nothing.
                obermenü.HinzuUntermenü(menüs[i]);
            }
            // Sammelfunktion für alle Buttons entstanden
            MainInstance.MenüpunkteButtons.Add(menüs[i]);
        }
       
    }

    // Erstellungsfunktion des Menüs
    public void AbschlussMenü()
    { 
        // This reads the shared list that MenüAufbau fills, so call MenüAufbau first. Only level 0
        // entries not meant solely for the side menu go into the grid.
        MainInstance.ErstellungMenü(GridHaupt, MainInstance.MenüpunkteButtons
        .Where(x => x.Ebene == 0 && x.Sichtbar != Sichtbarkeit.NurMenü)
        .ToList(), true);
    }
}
