/*
 * Fills a gauge display from a GaugeDiagramm: three label pairs, a month label, the day text and a
 * chart, and then hands controls and the first series' values to the diagram's Start.
 */
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;


namespace LANTATO;

public partial class KreisDiagrammView : ContentView
{
    public KreisDiagrammView()
    {
        InitializeComponent();
    }

    public void SetzeWerte(GaugeDiagramm kd)
    {
        ErstelleAnzeigeText(LabelSaSt1, LabelSaSt2, kd.SaSt);
        ErstelleAnzeigeText(LabelSteck1, LabelSteck2, kd.Steck);
        ErstelleAnzeigeText(LabelSamen1, LabelSamen2, kd.Samen);

        ErstelleAnzeigeText(LabelMonat, kd.Monat);
        LabelTag.Text = kd.Tag;
        Chart1.Series = kd.Geraetelaufzeit;
        // Start takes the values of series 0, so Geraetelaufzeit must hold at least one series.
        kd.Start(VS3, LabelStichtag, VS5, kd.Geraetelaufzeit[0].Values);
    }

    private void ErstelleAnzeigeText(Label label1, Label label2, GaugeElement de)
    {
        label1.Text = de.Text1;

        // Unknown chooses the second text: -1 shows Text2, -2 shows "Kein Eintrag", and any other
        // value is shown as a number.
        if (de.Unknown == -1)
            label2.Text = de.Text2;
        else if (de.Unknown == -2)
            label2.Text = "Kein Eintrag";
        else
            label2.Text = de.Unknown.ToString();
    }

    private void ErstelleAnzeigeText(Label label, GaugeElement de)
    {
        label.Text = "(" + de.Unknown.ToString() + " " + de.Text2 + ")";
    }
}
