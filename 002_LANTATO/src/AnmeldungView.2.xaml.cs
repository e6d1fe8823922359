/*
 * Login and password form that is driven only by write-only properties, each copying its value
 * straight into an entry. Alt swaps the new-credential fields for the old-password field, and
 * Änderbar locks or unlocks all four entries together.
 */
using LANTATO.DruckCode;

namespace LANTATO;
public partial class AnmeldungView : ContentView
{
	public bool Alt
	{
		set
		{
			EntryAnmeldung.IsVisible = !value;
			EntryPasswort1.IsVisible = !value;
			EntryPasswort2.IsVisible = !value;
			EntryPasswortAlt.IsVisible = value;
		}
	}

	public bool Änderbar
	{
		set
		{
			EntryAnmeldung.IsReadOnly = !value;
			EntryPasswortAlt.IsReadOnly = !value;
			EntryPasswort1.IsReadOnly = !value;
			EntryPasswort2.IsReadOnly = !value;
		}
	}

	public string Anmeldung { set { EntryAnmeldung.Text = value; } }
	public string PW1 { set { EntryPasswort1.Text = value; } }
	public string PW2 { set { EntryPasswort2.Text = value; } }
	public string PWAlt { set { EntryPasswortAlt.Text = value; } }
	/// <summary>
	/// This sets the same visibility as Alt, so whichever of the two setters runs last decides
	/// whether the old-password field shows.
	/// </summary>
	public bool PasswortExistiert { set { EntryPasswortAlt.IsVisible = value; } }

	public AnmeldungView() => InitializeComponent();

	private void EntryPasswortAlt_TextChanged(object sender, TextChangedEventArgs e)
	{
	}
}
