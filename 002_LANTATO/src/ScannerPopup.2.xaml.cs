/*
 * Shows a camera barcode reader in a popup and passes each detected code to a ScannListe, which
 * decides when scanning is complete. The two constructors differ only in how that ScannListe is
 * configured, and both call Init to set the colour, the size, the OK handler and the detection
 * handler. The popup is finished through the OK handler: it aborts ScannerProzess, gives this
 * popup to the caller's callback so it can read the results, and closes. When ScannListe reports
 * completion, a detection triggers that same path on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Maui.Core;
using Microsoft.Maui.Controls.Shapes;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Readers;
using CommunityToolkit.Maui.Views;
using Font = Microsoft.Maui.Graphics.Font;
using Button = Microsoft.Maui.Controls.Button;
using Colors = Microsoft.Maui.Graphics.Colors;
using Rect = Microsoft.Maui.Graphics.Rect;

namespace LANTATO;

public partial class ScannerPopup : CommunityToolkit.Maui.Views.Popup
{
    /// <summary>
    /// Passed to SL with every scanned code.
    /// </summary>
    public bool Austrocknung = false;

    public List<string> GescannteCodes { get; private set; } = new();

    public ScannListe SL { get; private set; }

    public ScannerPopup(bool mehrere, bool nurVerfügbare, AktionsArt aa,
double w, double h, Action<ScannerPopup> abschlussmethode, string raumID = "")
    {
        InitializeComponent();

        Init(mehrere, nurVerfügbare, w, h, abschlussmethode);

        SL = new ScannListe(aktionsArt: aa, raumID: raumID, nurVerfügbare: nurVerfügbare);
    }

    public ScannerPopup(bool mehrere, bool nurVerfügbare, bool erlaubtCannabis, bool erlaubtSteckling,
bool erlaubtBlüte, bool erlaubtTrim, bool erlaubtHasch,
int geerntet, double w, double h, Action<ScannerPopup> abschlussmethode)
    {
        InitializeComponent();

        Init(mehrere, nurVerfügbare, w, h, abschlussmethode);

        SL = new ScannListe(erlaubtCannabis, erlaubtSteckling, erlaubtBlüte, erlaubtTrim, erlaubtHasch, geerntet, nurVerfügbare);
    }



    private void Init(bool mehrere, bool nurVerfügbare, double w, double h, Action<ScannerPopup> abschlussmethode)
    {
        Color = RunningApp.GetColor(APPRessources.Weiß);

        ButtonOK.Clicked += (s, e) =>
        {
            ScannerProzess.Abort();
            abschlussmethode(this);
            Close();
        };

        var wai = RunningApp.ScreenWidth;
        var hai = RunningApp.ScreenHeight;

        // A zero means the screen size is used for that axis. For example, w = 0 and h = 400 give
        // ScreenWidth × 400.
        if (w != 0)
            wai = w;
        if (h != 0)
            hai = h;

        Size = new Size(wai, hai);

        CBRV.BarcodesDetected += CBRV_BarcodesDetected;
    }

    private void AnzeigeNachrichtLang(string txt)
    {
        // This replaces the whole content, including the scanner and the OK button, with a single
        // blue label.
        Content = new VerticalStackLayout
        {
            Children =
            {
                new Label { Text = txt, TextColor = RunningApp.GetColor(APPRessources.Blau) }
            }
        };
    }

    private void CBRV_BarcodesDetected(object? sender, BarcodeDetectionEventArgs e)
    {
        // Only the first result of each detection event is used.
        if (e.Results?.Length > 0)
        {
            var bc = e.Results[0].Value;
            var code = bc;
            Vibration.Default.Vibrate();

            // Keeps only the text after the last dot, so "A.B.42" becomes "42". One Split/Last
            // pass already removes every dot.
            while (code.Contains('.'))
                code = code.Split(".").Last();

            var ready = SL.ScannAbgeschlossen(code, Austrocknung);

            // Label updates and the automatic close are queued onto the popup's UI thread through
            // its Dispatcher.
            Dispatcher.Dispatch(() =>
            {
                LabelLetzter.Text = code;
                LabelAnzahl.Text = SL.AnzeigeAnzahl;

                if (ready)
                {
                    ButtonOK_Clicked(sender, e);
                }
            });
        }
    }

    private void ButtonOK_Clicked(object? sender, EventArgs e)
    {
        // SendClicked raises Clicked, which runs the handler attached in Init rather than this
        // method again.
        ButtonOK.SendClicked();
    }
}
