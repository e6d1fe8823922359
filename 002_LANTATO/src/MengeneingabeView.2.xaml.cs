/*
 * Keeps two lists set from outside and, on a remove click, drops the same position from both.
 */
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace LANTATO;

public partial class MengeneingabeView : ContentView
{
    private ObservableCollection<AktionDetails> aliste = [];
    private List<string> codeListe = [];

    public ObservableCollection<AktionDetails> ALListe { set => aliste = value; }
    public List<string> CodeListe { set => codeListe = value; }

    public MengeneingabeView()
	{
		InitializeComponent();
	}

    private void ButtonEntfernen_Clicked(object sender, EventArgs e)
    {
        // CommandParameter carries the row position; removing that position from both lists keeps
        // them aligned index by index.
        if (sender is Button bu && int.TryParse(bu.CommandParameter.ToString(), out int index))
        {
            aliste.RemoveAt(index);
            codeListe.RemoveAt(index);
        }
    }
}
