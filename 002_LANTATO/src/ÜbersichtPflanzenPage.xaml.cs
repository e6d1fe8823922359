/*
 * Hosts a two-tab view of plants and their history, keeping a static reference to the newest
 * instance. AppShell.Instance must already be set, since the constructor takes the shell and
 * database from it. BenutzerInit syncs the history permission from the shell's binding, and a
 * history click or a finished QR scan opens the history tab only while that permission holds.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Alerts;
using ZXing.Net.Maui;
using Microsoft.Maui.Platform;

namespace LANTATO
{
    public partial class ÜbersichtPflanzenPage : ContentView
    {
        #region Membervariablen
        public static ÜbersichtPflanzenPage Instance;
        private readonly AppShell MainInstance;
        private readonly Datenbank DB;
        #endregion

        #region Init
        public ÜbersichtPflanzenPage()
        {
            Instance = this;
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;
            InitializeComponent();
            // Titles and views are paired by position, so tab index 1 is the history view ÜHV.
            TC.Init(new() {"Pflanzen", "Historie" }, new() { ÜPV, ÜHV });
        }

        public void BenutzerInit()
        {
            // The plant list is refreshed only when the history permission has changed since the
            // last call.
            if (WechselHistorieMöglich != MainInstance.BindingÜbersicht.Historie)
                ÜPV.ButtonAktualisieren();
            WechselHistorieMöglich = MainInstance.BindingÜbersicht.Historie;
            TC.ButtonVerfügbarkeit(WechselHistorieMöglich, 1);
        }
        #endregion

        #region Button
        private bool WechselHistorieMöglich = true;

        private void HistorieButtonClickMethode(CannabisStatus cs)
        {
            // A null status or disabled history makes the click do nothing.
            if (cs != null && WechselHistorieMöglich)
            {
                ÜHV.HistorieAnzeigen(cs);
                TC.TabWechsel(1);
            }
        }
        #endregion

        #region QRScannAbgeschlossen
        public void ScannAbgeschlossen(string code)
        {
            if (ÜHV != null && WechselHistorieMöglich)
            {
                ÜHV.ScannAbgeschlossen(code);
                TC.TabWechsel(1);
            }
        }
        #endregion

        #region Sonstiges
        private void ContentView_Loaded(object sender, EventArgs e)
        {
            ÜPV.Init();
        }
        #endregion
    }
}
