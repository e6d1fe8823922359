/*
 * Information view: after the XAML loads, a version number is appended to the label's existing
 * text, and each link button opens the address held in its ClassId.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LANTATO 
{
	public partial class InfoPage : ContentView
	{
		
		public InfoPage ()
		{
			InitializeComponent ();
			LabelVersion.Text += "1.0.8";
		}

        private async void ButtonLink_Clicked(object sender, EventArgs e)
        {
            Button b = sender as Button;
            // The system-preferred mode lets the platform choose between an in-app or external
            // browser.
            await Browser.Default.OpenAsync(b.ClassId, BrowserLaunchMode.SystemPreferred);
        }

    }
}
