/*
 * Shows rooms and their plants and offers reprinting or moving to cultivation. Each selection
 * change sets which button is visible and refreshes FZV to its first tab. The cultivation button
 * posts Pflanzen with the current time and, on success, reloads. It then prepares App.Status_Druck
 * from the lowest-numbered plant in the room "Räume".
 */
namespace LANTATO;

public partial class ÜbersichtRäumePage : ContentView
{
	public ÜbersichtRäumePage()
	{
		InitializeComponent();
	}

    private void CollectionViewRäume_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // No room selected hides both buttons; the entry "Räume" shows only the cultivation
        // button; any other room shows only reprint.
        if (CollectionViewRäume.SelectedItem is not ÜbersichtRäumeRaumItem raum)
        {
            ButtonErneutDrucken.IsVisible = false;
            ButtonZumAnbau.IsVisible= false;
        }
        else if (raum.Bezeichnung == "Räume")
        {
            ButtonErneutDrucken.IsVisible = false;
            ButtonZumAnbau.IsVisible = true;
        }
        else
        {
            ButtonErneutDrucken.IsVisible = true;
            ButtonZumAnbau.IsVisible= false;
        }

        FZV.DatenAnzeigenHelfer();
        FZV.TC.SelectedIndex = 0;
    }

    private void DatenLaden()
    {
        FZV.DatenAnzeigenHelfer();

        ButtonErneutDrucken.IsVisible = false;

        CollectionViewRäume.SelectedItem = null;
    }

    private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
    {
        FZV.ButtonErneutDruckenClickedKlicked(true);
    }

    private void ButtonZumAnbau_Clicked(object sender, EventArgs e)
    {

        // The reload and print setup run only when the post returns true.
        if(TegoAPIService.PostPflanzenHaltbarkeitAsync(Pflanzen, DateTime.Now).Result)
        {
            DatenLaden();

            var db = DependencyService.Get<IDependencyServiceSQLiteKonnektor>();
            // A null result counts as empty, and ordering by Pflanzennummer makes First the
            // lowest-numbered plant.
            var list = (db.SQLiteGetItemsByRaum("Räume")??[]).OrderBy(x => x.Pflanzennummer);

            ButtonErneutDrucken.IsVisible = false;

            if (list.Any())
            {
                var l = list.First();
                var raum = db.SQLiteGetItemById(l.RaumId);
                var p = db.SQLiteGetItemById(l.PflanzeId);
                // The user is looked up through the plant's BenutzerId, not through the list item.
                var b = db.SQLiteGetItemById(p.BenutzerId);

                App.Status_Druck.Raum = raum;
                App.Status_Druck.Pflanze = p;
                App.Status_Druck.Benutzer = b;

                // Reprint is offered only when a plant was found to fill App.Status_Druck.
                ButtonErneutDrucken.IsVisible = true;
            }

            ActivityIndicator1.IsRunning = false;
        }
    }
}
