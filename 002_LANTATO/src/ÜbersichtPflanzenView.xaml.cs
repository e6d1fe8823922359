/*
 * Shows a filterable list of plant statuses by article, room, harvest state and a date range, all
 * taken from data shared through AppShell. Filter runs start on a worker thread, which reloads
 * from the database only when asked to. The shared list is then filtered on the main thread and
 * handed to PAV. Selection changes and history clicks are passed on through events, and the
 * reprint button queues one QR label per selected plant before finishing the print job.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Storage;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UraniumUI.Material.Controls;

namespace LANTATO
{
    public partial class ÜbersichtPflanzenView : ContentView
    {
        #region Variablen & Properties

        AppShell MainInstance;
        Datenbank DB;

        /// <summary>
        /// Stays false until Init, so picker resets and date changes made before then do not start
        /// a filter run.
        /// </summary>
        bool UserInteraktion;

        #endregion Variablen & Properties

        #region Eventss

        public event EventHandler<SelectionChangedEventArgs> SelectionChangedMethode;
        /// <summary>
        /// Forwards the event with this view as sender in place of the original sender.
        /// </summary>
        protected virtual void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChangedMethode != null)
            {
                SelectionChangedMethode(this, e);
            }
        }

        public event Action<CannabisStatus> ButtonClickMethode;

        #endregion Eventss

        public ÜbersichtPflanzenView()
        {
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;

            InitializeComponent();

            PickerArtikel.ItemsSource = MainInstance.ArtikelNamenFilter;
            PickerRaum.ItemsSource = MainInstance.RäumeNamenFilter;

            PAV.Init(MainInstance.CSL_Übersicht, SelectionMode.Multiple, true);

            // UserInteraktion is still false here, so any index change from the reset does no
            // filtering.
            PickerArtikel.Zurücksetzen(true);
            PickerRaum.Zurücksetzen(true);

            GridHaupt.BindingContext = MainInstance.BindingÜbersicht;
            HV.BindingContext = MainInstance.Hintergrund;
        }

        public void Init()
        {
            UserInteraktion = true;

            // The date change loads the plants again, now with the user's rights. A FilterMonat of
            // 3 gives today minus three months.
            DateVon.Date = DateTime.Today.AddMonths(MainInstance.Einst.FilterMonat * -1);
        }

        /// <summary>
        /// Runs on the caller's thread and skips the UserInteraktion check. It always reloads
        /// before filtering.
        /// </summary>
        public void ButtonAktualisieren()
        {
            DatenFilternHelfer(true);
        }

        #region Daten filtern

        private void DatenFiltern(bool datenLaden = false)
        {
            if (UserInteraktion)
            {
                MainThread.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsRunning = true; });

                // A separate thread keeps the possibly slow database reload off the UI thread.
                new System.Threading.Thread(() => { DatenFilternHelfer(datenLaden); }).Start();
            }
        }

        private void DatenFilternHelfer(bool datenLaden)
        {
            if (datenLaden)
            {
                MainInstance.HoleCannabisStatusÜbersicht(DateVon.Date.Value, DateBis.Date.Value);
            }

            string artID = "";

            // Index 0 means no article filter. ArtikelIDs is shifted by one against the picker, so
            // index 3 reads ArtikelIDs[2].
            if (PickerArtikel.SelectedIndex > 0)
            {
                artID = MainInstance.ArtikelIDs[PickerArtikel.SelectedIndex - 1];
            }

            string raumName = "";

            switch (PickerRaum.SelectedIndex)
            {
                case <= 0:
                    raumName = ""; // Alle Räume
                    break;

                case 1:
                    raumName = Datenbank.KEIN_RAUM; // Kein Raum zugewiesen
                    break;

                default:
                    raumName = PickerRaum.Items[PickerRaum.SelectedIndex];  // genauer benannter Raum
                    break;
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // An empty filter value still drops entries whose ArtikelID or AktuellerRaum is
                // empty. With both harvest checkboxes cleared, nothing is shown. Runs on the main
                // thread, where the checkboxes are read.
                PAV.AktualisiereListe(MainInstance.CSL_Übersicht.Liste.Where(x => (artID.Length > 0 ? x.ArtikelID == artID : x.ArtikelID.Length > 0)

                && (raumName.Length > 0 ? x.AktuellerRaum == raumName : x.AktuellerRaum.Length > 0)

                && ((x.Geerntet && CheckBoxGeernet.IsChecked) || (!x.Geerntet && CheckBoxNichtGeernet.IsChecked))));
            });

            // Queued after the list update, so the indicator stops once the update has been
            // posted.
            MainThread.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsRunning = false; });
        }

        #endregion Daten filtern

        #region UI Events

        /// <summary>
        /// Only a date change reloads from the database. The other filters only filter the list
        /// already loaded.
        /// </summary>
        private void Date_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (UserInteraktion)
            {
                DatenFiltern(true);
            }
        }

        private void CheckBox_CheckChanged(object sender, EventArgs e)
        {
            DatenFiltern();
        }

        private void PickerArtikel_SelectedIndexChanged(object sender, EventArgs e)
        {
            DatenFiltern();
        }

        private void PickerRaum_SelectedIndexChanged(object sender, EventArgs e)
        {
            DatenFiltern();
        }

        #endregion UI Events

        #region Auflistung Events

        /// <summary>
        /// Passes a history-button click from the list on to ButtonClickMethode subscribers.
        /// </summary>
        private void HistorieButtonClickMethode(CannabisStatus cs)
        {
            if (ButtonClickMethode != null)
            {
                ButtonClickMethode(cs);
            }
        }

        #endregion Auflistung Events

        private void ButtonErneutDrucken_Clicked(object sender, EventArgs e)
        {
            List<CannabisStatus> csL = PAV.HoleAuswahl();

            if (csL.Count == 0)
            {
                MainInstance.AnzeigeNachrichtLang("Es wurde keine Pflanze aus der Liste ausgewählt");
                return;
            }

            foreach (CannabisStatus cs in csL)
            {
                MainInstance.DruckenHinzuQR(new DruckInhalt { Barcode = cs.Code, ArtikelName = cs.ArtikelName, Züchter = cs.ZüchterName, Datum = cs.AnbauDatum });
            }

            // Called once, after every selected plant's label has been queued.
            MainInstance.DruckAbschluss();
        }
    }
}
