/*
 * Builds the drawer's menu list and shows the page of a chosen entry in GridSeiten, replacing the
 * page shown before. Shown entries are pushed onto MainPageView.Menüstack unless the entry is
 * KeineAktiven or the caller passes false, and the back button hands control to that stack. All
 * view changes are marshalled to the main thread. The page swap is posted with
 * BeginInvokeOnMainThread, while the title, button and drawer changes go through Task.Run, so the
 * caller does not wait for them.
 */
namespace LANTATO
{
    public partial class NavDrawerView : ContentView
    {
        private MainPage? mp;

        public MenüView MenüStart { get; set; }

        public NavDrawerView(MainPage mp)
        {
            this.mp = mp;
            InitializeComponent();
            RunningApp.NDV = this;
        }

        public void Init()
        {
            ErstelleMenü();
        }

        public void Schließen()
        {
            // The caller does not wait for the drawer to close, because the change runs on the
            // main thread from a background task.
            Task.Run(async () => { await MainThread.InvokeOnMainThreadAsync(() => { navigationDrawerMenu.IsOpen = false; }); });
        }

        #region Navigationsdrawer

        private void ErstelleMenü()
        {
            // The drawer shows these seventeen entries in list order, ending with KeineAktiven.
            List<MenüView> menüs =
            [
                new(MenüArt.Aufrufe),
                new(MenüArt.Anwendungen),
                new(MenüArt.Aufbereitung),
                new(MenüArt.ÖffentlicheAnwendungen),
                new(MenüArt.Planung),
                new(MenüArt.GasvorhaltungBildschirm),
                new(MenüArt.Ernte),
                new(MenüArt.Raumplanung),
                new(MenüArt.Kontrollgänge),
                new(MenüArt.Anwendungsbeschränkungen),
                new(MenüArt.GasvorhaltungGasLager),
                new(MenüArt.GasvorhaltungAusgabe),
                new(MenüArt.GasvorhaltungTransport),
                new(MenüArt.GasvorhaltungVernichtung),
                new(MenüArt.WirkorteGesetzentwurf),
                new(MenüArt.Materialentnahme),
                new(MenüArt.KeineAktiven)
            ];

            MenüAufbau(menüs);

            Task.Run(async () => { await MainThread.InvokeOnMainThreadAsync(() => { ButtonZurück.IsVisible = false; ButtonHamburger.IsVisible = true; }); });
        }

        private void MenüAufbau(List<MenüView> menüs)
        {
            // ItemsSource is set on the calling thread, and the queued block clears the selection
            // so that no entry starts out selected.
            CollectionViewMenü.ItemsSource = menüs;

            Task.Run
                (async () =>
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    CollectionViewMenü.SelectedItem = null;
                    ButtonZurück.IsVisible = false;
                    ButtonHamburger.IsVisible = true;
                });
            });
        }

        private void AusblendenViews()
        {
            // Posted straight to the main thread, so it runs before a later AnzeigeView.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                HV.IsVisible = false;
                GridSeiten.Clear();
            });
        }

        private void AnzeigeView(View v)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                HV.IsVisible = true;
                GridSeiten.AddWithSpan(v);
            });
        }

        /// <summary>
        /// This toggles rather than opens, so a drawer that is already open gets closed.
        /// </summary>
        public void ZurückMenü()
        {
            ButtonHamburger_Clicked(null, new EventArgs());
        }

        public void FarbWechsel()
        {
        }

        public void AnzeigeSeite(MenüView mv, bool zumStack = true)
        {
            // GridSeiten is emptied and then gets mv.Seite added across its full span, so only one
            // page is shown at a time.
            AusblendenViews();

            AnzeigeView(mv.Seite);

            // The push happens at once on the calling thread, while the header update below is
            // queued, so the stack can change before the title does. For example, an Ernte entry
            // with zumStack true is pushed and shows both header buttons. A KeineAktiven entry is
            // never pushed and hides both buttons.
            if (zumStack && (mv.MenuArt != MenüArt.KeineAktiven))
                MainPageView.Menüstack.Push(mv);

            Task.Run
                (async () =>
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    labelTitel.Text = mv.TitelSeite;
                    ButtonHamburger.IsVisible =  (mv.MenuArt != MenüArt.KeineAktiven);
                    ButtonZurück.IsVisible = (mv.MenuArt != MenüArt.KeineAktiven);
                });
            });
        }

        public void ScannerVerbinden()
        {
        }
        public void Aktualisieren(MenüView mv)
        {
            mv.Aktualisieren();
        }
        public void Hilfe()
        {
        }

        public void ScannAbgeschlossen(string code)
        {

        }

        #endregion Navigationsdrawer

        #region Events

        #region ButtonHamburger

        private void ButtonHamburger_Clicked(object? sender, EventArgs e)
        {
            if (navigationDrawerMenu != null)
                Task.Run(async () => await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        // IsOpen is read and flipped inside the same main-thread call, so the
                        // toggle always uses the drawer's current state.
                        navigationDrawerMenu.IsOpen = !navigationDrawerMenu.IsOpen;
                    }));
        }

        #endregion ButtonHamburger

        #region ButtonZurück

        private void ButtonZurück_Clicked(object? sender, EventArgs e)
        {
            // The null-conditional chain does nothing when the stack or the result of its Guard()
            // is null.
            MainPageView.Menüstack?.Guard()?.TrySuspendMenu();
        }

        #endregion ButtonZurück

        #region CollectionViewMenü

        private void CollectionViewMenü_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count > 0)
            {
                // Tapping a KeineAktiven entry shows no page.
                if ((e.CurrentSelection[0] is MenüView mv) && (mv.MenuArt != MenüArt.KeineAktiven))
                {
                    AnzeigeSeite(mv);
                    // So the same entry can be picked again; the empty-selection event is skipped.
                    CollectionViewMenü.SelectedItem = null;
                }
            }
        }

        #endregion CollectionViewMenü

        #endregion Events
    }
}
