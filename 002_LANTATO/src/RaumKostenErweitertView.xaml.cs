/*
 * Builds the list of electrical items for a room, each showing quantity, hours, power and
 * remaining stock. Items arrive either from stored room-material rows through AnzeigeWerte or from
 * the picker through the add button. Both paths go through Hinzu, which appends to EL.Liste (bound
 * to the collection view) and to ElektroIDs in the same order. Removal reads the ID from the first
 * label in the button's grid and drops the first matching entry from both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANTATO
{
    public partial class RaumKostenErweitertView : ContentView
    {
        AppShell MainInstance;
        Datenbank DB;

        public ElektrogeräteListe EL = new ElektrogeräteListe();
        public List<string> ElektroIDs = new List<string>();

        public RaumKostenErweitertView()
        {
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;

            InitializeComponent();

            PickerArtikel.ItemsSource = MainInstance.MaterialAktivNamen[Datenbank.MaterialArtElektro];

            CollectionViewListe.SetBinding(ItemsView.ItemsSourceProperty, new Binding() { Source = EL.Liste });

            PickerArtikel.SelectedIndex = 0;

            GridHaupt.BindingContext = MainInstance.BindingVerwaltungRäume;
        }

        public void LeereWerte()
        {
            // Both lists are cleared together so their entries stay paired.
            EL.Liste.Clear();
            ElektroIDs.Clear();

            PickerArtikel.SelectedIndex = 0;
        }

        public void AnzeigeWerte(List<List<string>> mat)
        {
            EL.Liste.Clear();
            ElektroIDs.Clear();

            foreach (var entry in mat)
            {
                var artikel = entry[DB.IndexRaumMaterialMID];
                var dauer = MainInstance.TextToDouble(entry[DB.IndexRaumMaterialDauer], 0);
                // The cast truncates toward zero, so a stored quantity of 2.7 becomes 2.
                var anzahl = (int)MainInstance.TextToDouble(entry[DB.IndexRaumMaterialAnzahl], 0);

                // The position in MaterialIDs is used directly as the row in MaterialDaten.
                var index = MainInstance.MaterialIDs[Datenbank.MaterialArtElektro].IndexOf(artikel);

                Hinzu(index, dauer, anzahl);
            }
        }

        void Hinzu(int index, double dauer, int anzahl)
        {
            var data = MainInstance.MaterialDaten[Datenbank.MaterialArtElektro][index];

            var id = data[DB.IndexMaterialID];
            var verwaltung = data[DB.IndexMaterialBestandVerwaltung] == "1";
            var bestand = (int)MainInstance.TextToDouble(data[DB.IndexMaterialBestand], 0);
            var verwendet = (int)MainInstance.TextToDouble(data[DB.IndexMaterialBestandVerwendet], 0);

            ElektroIDs.Add(id);
            // With stock tracking on, the quantity already held by this entry counts as available
            // again. For example, stock 10, used 4 and quantity 3 give 9. Untracked items get
            // int.MaxValue.
            EL.Liste.Add(new Elektrogerät()
            {
                ArtikelID = id,
                ArtikelName = data[DB.IndexMaterialName],
                Anzahl = anzahl,
                Verfügbar = verwaltung ? bestand - verwendet + anzahl : int.MaxValue,
                AnzeigeVerfügbar = verwaltung,
                Stunden = dauer,
                Strom = MainInstance.TextToDouble(data[DB.IndexMaterialStrom], 0).ToString("N2")
            });
        }

        private void ButtonHinzu_Clicked(object sender, EventArgs e)
        {
            if (PickerArtikel.SelectedIndex >= 0)
            {
                // The picker name's position in MaterialNamen is shifted down by one to index
                // MaterialDaten, so a name at position 3 reads row 2.
                var index = MainInstance.MaterialNamen[Datenbank.MaterialArtElektro].IndexOf(PickerArtikel.Text()) - 1;
                // Items added from the picker start with zero hours and zero quantity.
                Hinzu(index, 0, 0);
            }
        }
        private void ButtonEntfernen_Clicked(object sender, EventArgs e)
        {
            var label = (((sender as Button).Parent as Grid).Children[0] as Label);
            var id = label.Text;

            var gerät = EL.Liste.FirstOrDefault(x => x.ArtikelID == id);
            if (gerät != null)
            {
                EL.Liste.Remove(gerät);
                ElektroIDs.Remove(gerät.ArtikelID);
            }
        }
    }
}
