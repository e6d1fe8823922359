/*
 * Lets the user view and edit the club's master data and logo. On load and on cancel,
 * DatenAnzeigen copies the shell's ClubDaten array, read at DB's index constants, and the shell's
 * logo into the controls. Saving checks that the name is filled in, writes every field through
 * DB.ÄndernClub, refreshes the administration view and shares the shown logo with the shell.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LANTATO;

public partial class VerwaltungClubPage : ContentView
{
	/// <summary>
	/// Shell and database are fetched once in the constructor and used by every handler.
	/// </summary>
	AppShell	MainInstance;
	Datenbank	DB;

	public VerwaltungClubPage()
	{
		MainInstance	= AppShell.Instance;
		DB				= MainInstance.DB;

		InitializeComponent();

		GridHaupt.BindingContext	= MainInstance.BindingVerwaltungClub;
	}

	/// <summary>
	/// Anzeigen DB Daten
	/// </summary>
	void DatenAnzeigen()
	{
		EntryName.Text					 = MainInstance.ClubDaten[DB.IndexClubName];
		EntryStraße.Text				 = MainInstance.ClubDaten[DB.IndexClubStrasse];
		EntryPLZ.Text					 = MainInstance.ClubDaten[DB.IndexClubPlz];
		EntryOrt.Text					 = MainInstance.ClubDaten[DB.IndexClubOrt];
		EntryEmail.Text					 = MainInstance.ClubDaten[DB.IndexClubEmail];
		EntryTelefon.Text				 = MainInstance.ClubDaten[DB.IndexClubTelefon];
		EntryAnsprechpartner.Text		 = MainInstance.ClubDaten[DB.IndexClubAnsprechpartner];
		// The stored date text is converted to a date; the conversion's second result is
		// discarded.
		DateGründung.Date				 = DB.DBC.DBDateToDate(MainInstance.ClubDaten[DB.IndexClubGruendung], out _);
		ImageLogo.Source				 = MainInstance.Logo;
	}

	/// <summary>
	/// loaded
	/// </summary>
	private void ContentView_Loaded(object sender, EventArgs e)
	{
		DatenAnzeigen();
	}

	/// <summary>
	/// ButtonSpeichern_Clicked
	/// </summary>
	private void ButtonSpeichern_Clicked(object sender, EventArgs e)
	{
		// Only the name field is checked as mandatory before saving.
		if ( MainInstance.KontrollePflichtfelder(new List<View>(){EntryName}) == true )
		{
			// A null logo argument is passed when no new image was picked since the last load or
			// cancel.
			DB.ÄndernClub(EntryName.Text,
						  EntryStraße.Text,
						  EntryPLZ.Text,
						  EntryOrt.Text,
						  EntryEmail.Text,
						  EntryTelefon.Text,
						  EntryAnsprechpartner.Text,
						  DateGründung.Date.Value,
						  PfadNeuesLogo.Length > 0 ? MainInstance.DateiToHex(PfadNeuesLogo) : null);
			MainInstance.AktualisiereVerwaltung(true);
			MainInstance.Logo	= ImageLogo.Source;

			MainInstance.AnzeigeNachrichtKurz("Gespeichert");
		}
	}

	/// <summary>
	/// ButtonAbbrechen_Clicked
	/// </summary>
	private void ButtonAbbrechen_Clicked(object sender, EventArgs e)
	{
		// Clearing the pending path keeps a later save from writing the discarded image;
		// DatenAnzeigen then restores the stored logo.
		PfadNeuesLogo	= "";
		DatenAnzeigen();
	}

	/// <summary>
	/// File path of a picked but unsaved logo; empty means none picked.
	/// </summary>
	string PfadNeuesLogo	= "";

	private async void ButtonLogo_Clicked(object sender, EventArgs e)
	{
		Datei? D	= await MainInstance.BildLaden(true);
		// If no file comes back, the image and the pending path stay as they were.
		if ( D != null )
		{
			ImageLogo.Source	= D.Img;
			PfadNeuesLogo		= D.PfadDatei;
		}
	}
}
