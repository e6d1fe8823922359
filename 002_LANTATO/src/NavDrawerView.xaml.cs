/*
 * Builds the app's main navigation: a drawer list and button lists of menu entries on the shared
 * AppShell, and a grid that holds every page while only one is visible at a time. The constructor
 * wires bindings and creates the start, submenu and help pages, and Init must then be called once
 * to build the menu and show the start page. AnzeigeSeite is the single path for showing an entry:
 * it creates class-based pages on first use, highlights the entry, keeps a back stack for
 * ZurückMenü and records which page should receive scanner codes. ScannAbgeschlossen forwards each
 * scanned code to that page, if it is one of the five scan-aware pages.
 */
namespace LANTATO;

public partial class NavDrawerView : ContentView
{
    /// <summary>
    /// Shared AppShell instance; supplies the scanner, background, menu lists, operating system and
    /// dark-mode flag used throughout.
    /// </summary>
    AppShell MainInstance;

    /// <summary>
    /// Hosting page, used for the action sheets in ScannerVerbinden and for the logout callback.
    /// </summary>
    MainPage MP;

    Scanner SC;

    StartPage SP;

    UntermenüPage UP;

    HilfePage HP;

    /// <summary>
    /// These five pages are created up front and kept in fields because ScannAbgeschlossen forwards
    /// codes to them, and AnzeigeSeite recognises them by reference.
    /// </summary>
    AnbauAktionPage AAP;
    AnbauBlüteHashPage ABHP;
    WarenausgangPage WP;
    VernichtungPage VP;
    ÜbersichtPflanzenPage ÜPP;

    /// <summary>
    /// The grid child currently visible; null until the first AnzeigeView call.
    /// </summary>
    View AktuelleView;

    public MenüView MenüStart { get; set; }

    /// <summary>
    /// The leaf entry whose background is highlighted; entries with submenus never become the
    /// current menu.
    /// </summary>
    MenüView AktuellesMenü;
    /// <summary>
    /// Selects the page that ScannAbgeschlossen forwards codes to; Anderes means codes are dropped.
    /// </summary>
    MenüArt AktuelleMenüArt = MenüArt.Anderes;

    /// <summary>
    /// Back stack of shown entries; the start entry resets it so it is always the bottom element.
    /// </summary>
    List<MenüView> MenüStapel = new List<MenüView>();

    string TextHilfe;

    /// <summary>
    /// Running order number given to each drawer-listed entry across all MenüAufbau calls, starting
    /// at 0.
    /// </summary>
    int ReihenfolgeMenü;

    #region Initialisierung

    public NavDrawerView(MainPage mp)
	{
        // AppShell.Instance and its scanner must already exist here, because SC is read once and
        // never refreshed.
        MainInstance = AppShell.Instance;
        MP = mp;

        SC = MainInstance.SC;        

        InitializeComponent();

        // Must follow InitializeComponent, which creates HV and CollectionViewMenü.
        HV.BindingContext = MainInstance.Hintergrund;
        // The drawer shows the shared list directly, so entries MenüAufbau adds later appear
        // without rebinding.
        CollectionViewMenü.SetBinding(ItemsView.ItemsSourceProperty, new Binding
        {
            Source = MainInstance.MenüpunkteNavDrawer.Liste
        });

        // HTML markup passed to the help page.
        TextHilfe = "Über die grünen Schaltflächen werden die Module und Funktionen der Software aufgerufen. Die meisten " +
            "Schaltflächen repräsentieren Modulgruppen, welche die einzelnen Module anzeigen." +
            "<br>Es gibt folgende Module bzw Modulgruppen:" +
            "<ul>" +
            "<li>Anbau" +
                "<br>Hier sind die Module für den Anbau und Hasch-Herstellung zu finden</li>" +
            "<li>Übersicht" +
                "<br>Beinhaltet diverse Übersichten inkl. Tagebuch der Pflanzen</li>" +
            "<li>Logistik" +
                "<br>Der Wareneingang und -ausgang, der Transport und die Vernichtung sind hier zu finden</li>" +
            "<li>Lager" +
                "<br>Auflistung des Lagers - aufgeteilt in 3 Kategorien</li>" +
            "<li>Verwaltung Cannabis" +
                "<br>Verwalten von Räumen, Sorten, Materialien (inkl. Elektrogeräte) und Züchter</li>" +
            "<li>Verwaltung Personen" +
                "<br>Verwalten von Mitglieder, Angestellte und Berechtigungsgruppen</li>" +
            "<li>Der Club und Ich" +
                "<br>Hier gibt es die Übersicht des verfügbaren Haschischs und Blütenmaterial, sowie die Daten zum Verein und die eigenen Daten inkl. Kaufhistorie</li>" +
            "<li>Statistik (Nur Windows und MacOS)" +
                "<br>Hier sind die Berichte für die Behörden und verschieden Statistiken zu finden</li>" +
            "<li>Einstellungen" +
                "<br>Einstellungen für den ganzen Verein</li>" +
            "</ul>" +
            "<br>Auf den einzelnen Modulseite finden Sie oben rechts die Hilfe des Moduls." +
            "<br>Graue Schaltflächen bedeuten, dass man keine Berechtigung hat, um dieses Modul aufzurufen.";

        // SP reaches the grid later as the start entry's page in MenüAufbau, UP in Init; HP is
        // only ever pushed by Hilfe and never joins the grid.
        SP = new StartPage();
        UP = new UntermenüPage();
        HP = new HilfePage(TextHilfe);
    }

    public void Init()
    {
        // Order matters: all up-front pages and UP must be in the grid before AusblendenViews
        // hides them, otherwise they would stay visible beside the start page.
        ErstelleMenü();

        GridSeiten.Children.Add(UP);
        AusblendenViews();

        AnzeigeSeite(MenüStart, true);
    }

    public void Schließen()
    {
        navigationDrawerMenu.ToggleDrawer();
    }

    #endregion

    #region Menü

    /// <summary>
    /// Meant to run once: nothing here clears the shared lists or resets ReihenfolgeMenü, so a
    /// second call would append another full set of entries.
    /// </summary>
    void ErstelleMenü()
    {
        AAP = new AnbauAktionPage();
        ABHP = new AnbauBlüteHashPage();
        WP = new WarenausgangPage();
        VP = new VernichtungPage();
        ÜPP = new ÜbersichtPflanzenPage();

        // NurMenü puts the start entry in the drawer list; its page SP is added to the grid by
        // MenüAufbau.
        MenüStart = new MenüView(AnzeigeSeite, SP, ImageSource.FromFile("haus.png"), 0, "Startseite", "", Sichtbarkeit.NurMenü);

        MenüAufbau(new List<MenüView> { MenüStart });

        // Each group starts with a level-0 header that has no page and is NurButton, so it stays
        // out of the drawer; its level-1 children follow. Entries built with a typeof get their
        // page later in AnzeigeSeite.
        MenüAufbau(new List<MenüView> { 
            new MenüView(AnzeigeSeite, ImageSource.FromFile("cannabis.png"), 0, "Anbau", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, AAP, ImageSource.FromFile("anbau.png"), 1, "Anbau Pflanzen", "Pflanzen", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, ABHP, ImageSource.FromFile("hasch.png"), 1, "Verarbeitung", "", Sichtbarkeit.Voll)
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("lupe.png"), 0, "Übersicht", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, typeof(ÜbersichtRäumePage), ImageSource.FromFile("raum.png"), 1, "Übersicht Räume", "Räume", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, ÜPP, ImageSource.FromFile("setzling.png"), 1, "Übersicht Pflanzen", "Pflanzen", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(ÜbersichtRestPage), ImageSource.FromFile("cannabis.png"), 1, "Übersicht Blüte, Trim & Hasch", "Blüte, Trim & Hasch", Sichtbarkeit.Voll)
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("lieferung.png"), 0, "Logistik", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, WP, ImageSource.FromFile("setzling_minus.png"), 1, "Warenausgang", "", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(WareneingangPage), ImageSource.FromFile("setzling_plus.png"), 1, "Wareneingang", "", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(TransportPage), ImageSource.FromFile("lieferung.png"), 1, "Transport", "", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, VP, ImageSource.FromFile("papierkorb.png"), 1, "Vernichten", "", Sichtbarkeit.Voll)
            
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("gabelstapler.png"), 0, "Lager", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, typeof(LagerArtikelPage), ImageSource.FromFile("cannabis.png"), 1, "Lager Sorten", "Sorte", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(LagerHaschPage), ImageSource.FromFile("hasch.png"), 1, "Lager Hasch", "Hasch", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(LagerMaterialPage), ImageSource.FromFile("dunger.png"), 1, "Lager Material", "Material", Sichtbarkeit.Voll),
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("canna_management.png"), 0, "Verwaltung Cannabis", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, typeof(VerwaltungRäumePage), ImageSource.FromFile("raum.png"), 1, "Verwaltung Räume", "Räume", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(VerwaltungArtikelPage), ImageSource.FromFile("cannabis.png"), 1, "Verwaltung Sorten", "Sorten", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(VerwaltungMaterialPage), ImageSource.FromFile("dunger.png"), 1, "Verwaltung Material", "Material", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(VerwaltungZüchterPage), ImageSource.FromFile("reagenzglas.png"), 1, "Verwaltung Züchter", "Züchter", Sichtbarkeit.Voll),
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("management.png"), 0, "Verwaltung Personen", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, typeof(VerwaltungPersonenPage), ImageSource.FromFile("management.png"), 1, "Verwaltung Personen", "Personen", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(VerwaltungBerechtigungPage), ImageSource.FromFile("management.png"), 1, "Verwaltung Berechtigung", "Berechtigung", Sichtbarkeit.Voll),
        });
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, ImageSource.FromFile("clubhaus.png"), 0, "Der Club & Ich", Sichtbarkeit.NurButton),
            new MenüView(AnzeigeSeite, typeof(VerfügbarkeitPage), ImageSource.FromFile("tur.png"), 1, "Verfügbarkeit", "", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(VerwaltungClubPage), ImageSource.FromFile("clubhaus.png"), 1, "Mein Club", "", Sichtbarkeit.Voll),
            new MenüView(AnzeigeSeite, typeof(MeineDatenPage), ImageSource.FromFile("personliche_angaben2.png"), 1, "Meine Daten", "", Sichtbarkeit.Voll)
        });
        // The statistics group exists only on desktop systems, so on other platforms the drawer
        // has two fewer entries.
        if (MainInstance.AktuellesBS == AppShell.BS.Windows || MainInstance.AktuellesBS == AppShell.BS.MacOS)
        {
            MenüAufbau(new List<MenüView> {
              new MenüView(AnzeigeSeite, ImageSource.FromFile("diagramm.png"), 0, "Statistik", Sichtbarkeit.NurButton),
              new MenüView(AnzeigeSeite, typeof(BerichtePage), ImageSource.FromFile("bericht.png"), 1, "Berichtswesen", "", Sichtbarkeit.Voll),
              new MenüView(AnzeigeSeite, typeof(StatistikPage_Desktop), ImageSource.FromFile("diagramm.png"), 1, "Statistik", "", Sichtbarkeit.Voll)
            });
        }
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, typeof(EinstellungenPage), ImageSource.FromFile("zahnrad.png"), 0, "Einstellungen", "", Sichtbarkeit.Voll)
        });
        // NurButton keeps the info entry out of the drawer list, so it takes no order number.
        MenüAufbau(new List<MenüView> {
            new MenüView(AnzeigeSeite, typeof(InfoPage), ImageSource.FromFile("information.png"), 0, "Über CSC", "", Sichtbarkeit.NurButton),
        });

        // These entries bypass MenüAufbau, so they receive no order number from the counter and
        // are not passed to SP.MenüAufbau.
        MenüView menüHilfe = new MenüView(Hilfe, ImageSource.FromFile("fragezeichen.png"), 0, "Hilfe", Sichtbarkeit.NurButton);
        MainInstance.MenüpunkteButtons.Add(menüHilfe);

        MenüView menüVerbinden = new MenüView(ScannerVerbinden, ImageSource.FromFile("barcodelesegerat.png"), 0, "Scanner verbinden", Sichtbarkeit.Voll);
        // Placed after everything already listed: if the drawer list started empty, on Windows or
        // macOS it holds 25 entries (orders 0 to 24), so this entry gets 25, matching the next
        // counter value.
        menüVerbinden.Reihenfolge = MainInstance.MenüpunkteNavDrawer.Liste.Count;
        MainInstance.MenüpunkteButtons.Add(menüVerbinden);
        MainInstance.MenüpunkteButtons.Add(new MenüView(MP.Abmelden, ImageSource.FromFile("tur.png"), 0, "Abmelden", Sichtbarkeit.NurButton));
        MainInstance.MenüpunkteButtons.Add(new MenüView(Aktualisieren, ImageSource.FromFile("aktualisierung.png"), 0, "Aktualisieren", Sichtbarkeit.NurButton));

        MainInstance.MenüpunkteNavDrawer.Liste.Add(menüVerbinden);

        // Called only after every group has been passed to SP through MenüAufbau.
        SP.AbschlussMenü();
    }

    /// <summary>
    /// Entries other than NurButton get the next order number and join the drawer list; any entry
    /// that already has a page puts it in the grid. The whole group, headers included, then goes to
    /// SP. Entries built from a typeof have no page yet and join the grid in AnzeigeSeite.
    /// </summary>
    void MenüAufbau(List<MenüView> menüs)
    {
        for (int i = 0; i < menüs.Count; i++)
        {
            MenüView mv = menüs[i];
            View v = mv.Seite;

            if (mv.Sichtbar != Sichtbarkeit.NurButton)
            {
                mv.Reihenfolge = ReihenfolgeMenü;
                MainInstance.MenüpunkteNavDrawer.Liste.Add(mv);
                ReihenfolgeMenü++;
            }

            if (v != null)
            {
                GridSeiten.Children.Add(v);
            }
        }

        SP.MenüAufbau(menüs);
    }

    /// <summary>
    /// Leaves no grid child visible, which AnzeigeView relies on since it hides only the one it
    /// last showed.
    /// </summary>
    void AusblendenViews()
    {
        foreach (View item in GridSeiten.Children)
        {
            item.IsVisible = false;
        }
    }

    /// <summary>
    /// v must not be null, since IsVisible is set on it unconditionally.
    /// </summary>
    void AnzeigeView(View v)
    {
        if (AktuelleView != null)
        {
            AktuelleView.IsVisible = false;
        }

        AktuelleView = v;
        AktuelleView.IsVisible = true;
    }

    /// <summary>
    /// Pops the top entry and shows the new top without pushing it again. Example: stack Start,
    /// Anbau, Anbau Pflanzen has count 3; index 2 is removed and index 1, Anbau, is shown. With
    /// only the start entry left nothing happens.
    /// </summary>
    public void ZurückMenü()
    {
        int AnzahlMenü = MenüStapel.Count;

        if (AnzahlMenü > 1)
        {
            MenüStapel.RemoveAt(AnzahlMenü - 1);
            AnzeigeSeite(MenüStapel[AnzahlMenü - 2], false);
        }
    }

    /// <summary>
    /// Clears the highlight at once, then reapplies it about 10 ms later on the main thread using
    /// the DarkMode value at that moment, so the colour is set in two separate UI updates.
    /// </summary>
    public void FarbWechsel()
    {
        if (AktuellesMenü != null)
        {
            AktuellesMenü.Hintergrundfarbe = Colors.Transparent;

            Thread DarkModeTask = new Thread(() =>
            {
                Thread.Sleep(10);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    AktuellesMenü.Hintergrundfarbe = MainInstance.DarkMode ? Colors.DarkOliveGreen : Colors.LightGreen;
                });
            });
            DarkModeTask.Start();
        }
    }

    /// <summary>
    /// Leaf entries show their own page; entries with submenus show UP listing their children.
    /// zumStack false is used by ZurückMenü so the revisited entry is not pushed twice.
    /// </summary>
    public void AnzeigeSeite(MenüView mv, bool zumStack = true)
    {
        // The old highlight is cleared in both branches, so while a submenu is shown no entry is
        // highlighted.
        if(AktuellesMenü != null)
        {
            AktuellesMenü.Hintergrundfarbe = Colors.Transparent;
        }

        if (mv.Untermenüs.Count == 0)
        {
            labelTitel.Text = mv.Name;
            AktuellesMenü = mv;

            // Showing the start entry always leaves the stack holding only itself, even when
            // called from ZurückMenü with zumStack false, so going back can never go below the
            // start page.
            if(mv == MenüStart)
            {
                MenüStapel.Clear();
                zumStack = true;
            }

            // Pages are created on first visit and stored in the entry, so later visits reuse the
            // same instance and its state; each is added to the grid once.
            if (mv.Seite == null)
            {
                if (mv.Seitenart == typeof(ÜbersichtRäumePage))
                {
                    mv.Seite = new ÜbersichtRäumePage();
                }
                else if (mv.Seitenart == typeof(ÜbersichtRestPage))
                {
                    mv.Seite = new ÜbersichtRestPage();
                }
                else if (mv.Seitenart == typeof(WareneingangPage))
                {
                    mv.Seite = new WareneingangPage();
                }
                else if (mv.Seitenart == typeof(TransportPage))
                {
                    mv.Seite = new TransportPage();
                }
                else if (mv.Seitenart == typeof(LagerArtikelPage))
                {
                    mv.Seite = new LagerArtikelPage();
                }
                else if (mv.Seitenart == typeof(LagerHaschPage))
                {
                    mv.Seite = new LagerHaschPage();
                }
                else if (mv.Seitenart == typeof(LagerMaterialPage))
                {
                    mv.Seite = new LagerMaterialPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungRäumePage))
                {
                    mv.Seite = new VerwaltungRäumePage();
                }
                else if (mv.Seitenart == typeof(VerwaltungArtikelPage))
                {
                    mv.Seite = new VerwaltungArtikelPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungMaterialPage))
                {
                    mv.Seite = new VerwaltungMaterialPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungZüchterPage))
                {
                    mv.Seite = new VerwaltungZüchterPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungPersonenPage))
                {
                    mv.Seite = new VerwaltungPersonenPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungBerechtigungPage))
                {
                    mv.Seite = new VerwaltungBerechtigungPage();
                }
                else if (mv.Seitenart == typeof(VerfügbarkeitPage))
                {
                    mv.Seite = new VerfügbarkeitPage();
                }
                else if (mv.Seitenart == typeof(VerwaltungClubPage))
                {
                    mv.Seite = new VerwaltungClubPage();
                }
                else if (mv.Seitenart == typeof(MeineDatenPage))
                {
                    mv.Seite = new MeineDatenPage();
                }
                else if (mv.Seitenart == typeof(BerichtePage))
                {
                    mv.Seite = new BerichtePage();
                }
                else if (mv.Seitenart == typeof(StatistikPage_Desktop))
                {
                    mv.Seite = new StatistikPage_Desktop();
                }
                else if (mv.Seitenart == typeof(EinstellungenPage))
                {
                    mv.Seite = new EinstellungenPage();
                }
                else if (mv.Seitenart == typeof(InfoPage))
                {
                    mv.Seite = new InfoPage();
                }

                GridSeiten.Children.Add(mv.Seite);
            }

            // Identity comparison against the up-front instances; any other page, including lazily
            // created ones, gets Anderes and receives no scans.
            if(mv.Seite == AAP)
            {
                AktuelleMenüArt = MenüArt.AnbauAktion;
            }
            else if( mv.Seite == ABHP)
            {
                AktuelleMenüArt = MenüArt.AnbauBlüteHash;
            }
            else if (mv.Seite == WP)
            {
                AktuelleMenüArt = MenüArt.Warenausgang;
            }
            else if (mv.Seite == VP)
            {
                AktuelleMenüArt = MenüArt.Vernichten;
            }
            else if (mv.Seite == ÜPP)
            {
                AktuelleMenüArt = MenüArt.Historie;
            }
            else
            {
                AktuelleMenüArt = MenüArt.Anderes;
            }

            // The highlight colour follows DarkMode as FarbWechsel does.
            AktuellesMenü.Hintergrundfarbe = MainInstance.DarkMode ? Colors.DarkOliveGreen : Colors.LightGreen;

            // Clearing the selection lets the same drawer item be picked again; the resulting
            // SelectionChanged event has an empty selection and is ignored by the handler.
            CollectionViewMenü.SelectedItem = null;

            AnzeigeView(mv.Seite);
        }
        else
        {
            labelTitel.Text = mv.Name;
            // Scanned codes are ignored while a submenu is shown.
            AktuelleMenüArt = MenüArt.Anderes;
            UP.Anzeigen(mv.Untermenüs);
            AnzeigeView(UP);
        }

        if (zumStack)
        {
            MenüStapel.Add(mv);
        }

        // Runs on every path through the method, for leaf and submenu entries alike.
        mv.LadenAbgeschlossen();
    }

    #endregion

    #region Menüfunktionen

    public async void ScannerVerbinden()
    {
        bool verbunden = false;
        // As AnzeigeSeite does for pages, so the drawer entry can be picked again.
        CollectionViewMenü.SelectedItem = null;

        // On Windows and macOS the user picks the interface; other platforms go straight to a
        // Bluetooth device scan. Cancelling either action sheet or the Bluetooth device picker
        // returns without any message.
        string antwort = "Bluetooth";
        if (MainInstance.AktuellesBS == AppShell.BS.Windows || MainInstance.AktuellesBS == AppShell.BS.MacOS)
        {
            string[] Schnittstellen = { "Bluetooth", "COM-Port" };

            antwort = await MP.DisplayActionSheet("Bitte Schnittstelle/Kommunikationsart auswählen", "Abbrechen", null, Schnittstellen);

            if (antwort == "Abbrechen")
            {
                return;
            }
            else if (antwort == "COM-Port")
            {
                // With no ports found, antwort stays "COM-Port", so neither connection branch
                // runs, verbunden stays false and the failure message is shown.
                string[] ports = MethodenOS.GetComPorts();

                if (ports.Length > 0)
                {
                    string antwortScanner = await MP.DisplayActionSheet("Bitte COM-Port auswählen", "Abbrechen", null, ports);

                    if (antwortScanner == "Abbrechen")
                    {
                        return;
                    }
                    else
                    {
                        verbunden = SC.ScannerConnectionCom(antwortScanner);
                    }
                }
            }
        }

        if (antwort == "Bluetooth")
        {
            // A result of 0 means nothing was chosen, and the method returns without a message.
            ulong result = await SC.BluetoothScanDeviceInfo();

            if (result > 0)
            {
                verbunden = SC.ScannerConnectionBluetooth(result);
            }
            else
            {
                return;
            }
        }

        // Communication is started only after a successful connection on either interface.
        if (verbunden)
        {
            SC.StartScannerCommunication();
            MainInstance.AnzeigeNachrichtKurz("Scanner verbunden");
        }
        else
        {
            MainInstance.AnzeigeNachrichtLang("Die Verbindung mit dem Scanner ist fehlgeschlagen", false);
        }
    }

    /// <summary>
    /// The entry is switched into its loading state first; the worker thread then waits about 10 ms
    /// and posts the full refresh back to the main thread, so the main thread can process that
    /// change before AktualisierenAlles runs there. LadenAbgeschlossen follows the refresh inside
    /// the same main-thread callback.
    /// </summary>
    public void Aktualisieren(MenüView mv)
    {
        mv.LadenStarten();

        Thread AktualisierThread = new Thread(() =>
        {
            Thread.Sleep(10);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                MainInstance.AktualisierenAlles(true, true);

                mv.LadenAbgeschlossen();
            });
        });
        AktualisierThread.Start();
    }

    /// <summary>
    /// Pushes the single HilfePage instance created in the constructor on every call.
    /// </summary>
    public async void Hilfe()
    {
        await Navigation.PushAsync(HP);
    }

    #endregion

    #region Scanvorgang

    /// <summary>
    /// Matches on AktuelleMenüArt, which AnzeigeSeite sets; codes arriving under Anderes fall
    /// through the switch and are discarded.
    /// </summary>
    public void ScannAbgeschlossen(string code)
    {
        // Code vom Scanner wird an aktuelle NavDrawerSeite weitergegeben

        switch(AktuelleMenüArt)
        {
            case MenüArt.AnbauAktion:
                AAP.ScannAbgeschlossen(code);
                break;
            case MenüArt.AnbauBlüteHash:
                ABHP.ScannAbgeschlossen(code);
                break;
            case MenüArt.Warenausgang:
                WP.ScannAbgeschlossen(code);
                break;
            case MenüArt.Vernichten:
                VP.ScannAbgeschlossen(code);
                break;
            case MenüArt.Historie:
                ÜPP.ScannAbgeschlossen(code);
                break;
        }
    }

    #endregion

    #region Eventhandler

    /// <summary>
    /// Opens or closes the drawer.
    /// </summary>
    private void ButtonHamburger_Clicked(object sender, EventArgs e)
    {
        navigationDrawerMenu.ToggleDrawer();
    }

    /// <summary>
    /// Same back step as ZurückMenü, via the header button.
    /// </summary>
    private void ButtonZurück_Clicked(object sender, EventArgs e)
    {
        ZurückMenü();
    }

    private void CollectionViewMenü_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The null-conditional check and Count test skip events with no selection, including the
        // one raised when AnzeigeSeite clears SelectedItem.
        if (e.CurrentSelection?.Count > 0)
        {
            (e.CurrentSelection[0] as MenüView).Aufruf(false);
            // The drawer is toggled after the selected entry has been invoked.
            navigationDrawerMenu.ToggleDrawer();
        }
    }

    #endregion

    /// <summary>
    /// Scan targets for ScannAbgeschlossen; each value except Anderes corresponds to one up-front
    /// page.
    /// </summary>
    private enum MenüArt
    {
        AnbauAktion, 
        AnbauBlüteHash, 
        Warenausgang, 
        Vernichten, 
        Historie,
        Anderes
    }
}
