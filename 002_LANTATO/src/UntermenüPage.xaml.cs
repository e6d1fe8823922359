/*
 * Rebuilds a grid of menu entries on request: each call empties the grid's children and rows, then
 * hands the grid to the shell's shared menu builder.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Alerts;
using UraniumUI.Material.Controls;

namespace LANTATO
{
    public partial class UntermenüPage : ContentView
    {
        #region Init
        private readonly AppShell MainInstance;

        public UntermenüPage()
        {
            MainInstance = AppShell.Instance;
            InitializeComponent();
        }
        #endregion

        #region Methoden
        public void Anzeigen(List<MenüView> menüs)
        {
            GridHaupt.Children.Clear();
            GridHaupt.RowDefinitions.Clear();
            // The flag is true only while GridHaupt has no column definitions; columns are not
            // cleared above, unlike children and rows.
            MainInstance.ErstellungMenü(GridHaupt, menüs,GridHaupt.ColumnDefinitions.Count == 0);
        }
        #endregion
    }
}
