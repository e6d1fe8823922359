/*
 * A camera popup that collects barcodes. Each new code goes to the shell's VerarbeitungCode,
 * together with the allowed kinds, the availability flag, the harvest value and the room. A code
 * that is already in the list is removed instead, so scanning acts as a toggle. In single mode the
 * first accepted code runs the callback and closes the popup. In multi mode the user ends with OK.
 * UI changes are routed through MainThread.
 */
using CommunityToolkit.Maui.Views;

namespace LANTATO;

public partial class ScannerPopup : Popup
{
    private AppShell MainInstance;
    private Datenbank DB;
    private System.Action<ScannerPopup> Abschlussmethode;
    public List<string> GescannteCodes { get; private set; } = new List<string>();
    public ScannListe SL { get; private set; } = new ScannListe();
    private bool Mehrere;
    private bool NurVerfügbare = true;
    private bool ErlaubtCannabis = true;
    private bool ErlaubtSteckling = true;
    private bool ErlaubtBlüte = true;
    private bool ErlaubtTrim = true;
    private bool ErlaubtHasch = true;
    private int Geerntet = 0;
    /// <summary>
    /// Stays empty unless the first constructor is given a room; the second constructor never sets
    /// it.
    /// </summary>
    private string RaumID = "";

    public ScannerPopup(bool mehrere, bool nurVerfügbare, AktionsArt aa, double w, double h, System.Action<ScannerPopup> abschlussmethode, string raumID="")
    {
        Init(mehrere, nurVerfügbare, w, h, abschlussmethode);
        ErlaubtCannabis = aa.ErlaubtScanCannabis;
        ErlaubtSteckling = aa.ErlaubtScanSteckling;
        ErlaubtBlüte = aa.ErlaubtScanBlüte;
        ErlaubtTrim = aa.ErlaubtScanTrim;
        ErlaubtHasch = aa.ErlaubtScanHasch;
        Geerntet = aa.Geerntet;
        RaumID = raumID;
    }

    public ScannerPopup(bool mehrere, bool nurVerfügbare,
        bool erlaubtCannabis, bool erlaubtSteckling,
        bool erlaubtBlüte, bool erlaubtTrim,
        bool erlaubtHasch, int geerntet,
        double w, double h, System.Action<ScannerPopup> abschlussmethode)
	{
		Init(mehrere, nurVerfügbare, w, h, abschlussmethode);
		ErlaubtCannabis = erlaubtCannabis;
		ErlaubtSteckling = erlaubtSteckling;
		ErlaubtBlüte = erlaubtBlüte;
        ErlaubtTrim = erlaubtTrim;
        ErlaubtHasch = erlaubtHasch;
        Geerntet = geerntet;
    }

    /// <summary>
    /// Needs AppShell.Instance to exist already. CBRV options are set only after
    /// InitializeComponent, because the control does not exist before that call.
    /// </summary>
    void Init(bool mehrere, bool nurVerfügbare, double w, double h, System.Action<ScannerPopup> abschlussmethode)
	{
        // Initialisierung
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;
        
		Mehrere=mehrere;
        NurVerfügbare = nurVerfügbare;
        Abschlussmethode = abschlussmethode;
        InitializeComponent();

        // CameraBarcodeReaderView - Optionen
        CBRV.Options = new ZXing.Net.Maui.BarcodeReaderOptions
		{
			Formats = ZXing.Net.Maui.BarcodeFormats.All,
			AutoRotate = true,
			Multiple = false
		};
	}

    private void AnzeigeNachrichtLang(string txt)
    {
        MainThread.BeginInvokeOnMainThread(() => { MainInstance.AnzeigeNachrichtLang(txt, false); });
    }

    /// <summary>
    /// Cleared after the first accepted code in single mode, so later detections do nothing and the
    /// callback cannot fire twice before Close runs.
    /// </summary>
    bool Scannen = true;
    private void CBRV_BarcodesDetected(object sender, ZXing.Net.Maui.BarcodeDetectionEventArgs e)
    {
        if (e.Results.Length > 0 && Scannen)
        {
            MainInstance.SoundAbspielen(AppShell.Sounds.ScannerBeep);

            string code = e.Results[0].Value;
            // Matches on the code value. For example, scanning A, then B, then A leaves only B,
            // and the count label shows 1.
            Scann? s = SL.Liste.FirstOrDefault(x => x.Code == code); 
            if (s == null)
            {
                // A null result means the code was rejected. Nothing is added, but the count label
                // below is still refreshed.
                s = MainInstance.VerarbeitungCode(code, NurVerfügbare, ErlaubtSteckling, ErlaubtCannabis, ErlaubtBlüte, ErlaubtTrim, ErlaubtHasch, Geerntet, RaumID);
                if (s != null) // Darf dieses Token gescannt werden?
                {
                    SL.Liste.Add(s);
                    GescannteCodes.Add(code);
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        LabelLetzter.Text = "Code " + code + " hinzugefügt";
                    }); // Nur wenn dieser Code in den Code-Liste noch nicht vorkommt
                    if (!Mehrere)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Abschlussmethode(this);
                        });
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            Close();
                        });
                        Scannen = false;
                    }
                }
            }
            else
            {
                SL.Liste.Remove(s);
                GescannteCodes.Remove(code);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    LabelLetzter.Text = "Code " + code + " entfernt";
                });
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LabelAnzahl.Text = "Anzahl gescannter Code: "+GescannteCodes.Count.ToString();
            });
            // After each handled code in multi mode, this blocks the detecting thread for three
            // seconds. Without the pause, a code still in view would be read again and toggled
            // straight back out.
            if (Mehrere)
                Thread.Sleep(3000);
        }
    }

    void ButtonOK_Clicked(object sender, EventArgs e)
    {
        // Pressing OK with no scanned codes passes null, so every callback must handle null.
        Abschlussmethode(GescannteCodes.Count > 0 ? this : null);
        Close();
    }
}
