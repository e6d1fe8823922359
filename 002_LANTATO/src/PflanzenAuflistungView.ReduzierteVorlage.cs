/*
 * Builds, in code, the view of one list item: a grid with six caption/value rows and a thin
 * divider row below them. The value rows are bound to the item's Code, ArtikelName, ZüchterName,
 * AnbauDatum, ErnteDatum and AktuellerRaum. LoadDataTemplate creates the grid and AddEntry places
 * each label pair. FindStyle resolves named styles, and ByIdiom picks a fixed row height for the
 * current device kind.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace LANTATO
{
	public partial class PflanzenAuflistungView : ContentView
	{
		private sealed partial class ReduzierteVorlage
		{
			/// <summary>
			/// Elements searched in order for a style before the application resources are
			/// searched; while null, only the application resources are used.
			/// </summary>
			object[] parentValues;

			internal object LoadDataTemplate()
			{
				var grid = new Grid();

				// Rows 0–5 hold the entries; each is 35 units high on desktop, 30 on tablet and 25
				// on phone.
				for (int row = 0; row < 6; row++)
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = ByIdiom(35, 30, 25) });
				}
				// Row 6 holds only the divider, so its height is the divider's thickness per
				// device.
				grid.RowDefinitions.Add(new RowDefinition { Height = ByIdiom(16, 2, 1) });

				// Star widths 30 and 70 split the width so captions get 30 % and values 70 %.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });

				// Carries the item's Code in the grid without showing it; with no row or column
				// set, it sits in cell 0,0.
				var hiddenCode = new Label { IsVisible = false };
				hiddenCode.SetBinding(Label.TextProperty, "Code");
				grid.Children.Add(hiddenCode);

				AddEntry(grid, 0, "Code:", "Code");
				AddEntry(grid, 1, "Sorte:", "ArtikelName");
				AddEntry(grid, 2, "Züchter:", "ZüchterName");
				AddEntry(grid, 3, "Anbau:", "AnbauDatum");
				AddEntry(grid, 4, "Ernte:", "ErnteDatum");
				AddEntry(grid, 5, "Akt.Raum:", "AktuellerRaum");

				var divider = new BoxView
				{
					StyleClass = new List<string> { "Divider" }
				};
				Grid.SetRow(divider, 6);
				Grid.SetColumn(divider, 0);
				Grid.SetColumnSpan(divider, 3);
				grid.Children.Add(divider);

				return grid;
			}

			private void AddEntry(Grid grid, int row, string caption, string bindingPath)
			{
				var captionLabel = new Label
				{
					Text = caption,
					Style = FindStyle("LabelMedium")
				};
				Grid.SetRow(captionLabel, row);
				Grid.SetColumn(captionLabel, 0);
				grid.Children.Add(captionLabel);

				var valueLabel = new Label();
				valueLabel.SetBinding(Label.TextProperty, bindingPath);
				valueLabel.Style = FindStyle("LabelMedium");
				Grid.SetRow(valueLabel, row);
				Grid.SetColumn(valueLabel, 1);
				Grid.SetColumnSpan(valueLabel, 2);
				grid.Children.Add(valueLabel);
			}

			private Style FindStyle(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						// The first element whose own Resources hold the key wins; a value that is
						// not a Style makes the cast throw.
						if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
						{
							return (Style)value;
						}
					}
				}

				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
				{
					return (Style)appValue;
				}

				// A missing key aborts building the item, unlike a null style.
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}

			private static GridLength ByIdiom(double desktop, double tablet, double phone)
			{
				DeviceIdiom idiom = DeviceInfo.Idiom;
				if (idiom == DeviceIdiom.Desktop)
				{
					return new GridLength(desktop);
				}
				if (idiom == DeviceIdiom.Tablet)
				{
					return new GridLength(tablet);
				}
				if (idiom == DeviceIdiom.Phone)
				{
					return new GridLength(phone);
				}
				// Any idiom other than desktop, tablet or phone gets a star row that shares the
				// remaining height.
				return GridLength.Star;
			}
		}
	}
}
