/*
 * Shows a gauge chart on a 270-degree arc scaled 0 to 100 and fills its labels from a
 * GaugeDiagramm. With five elements, the day and month labels are shown, followed by three label
 * pairs. Otherwise only the three pairs are filled, starting at element 0. Each label's color
 * depends on dark mode and on whether the value stays below its maximum.
 */
using System.Runtime.CompilerServices;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;

namespace LANTATO;

public partial class KreisDiagrammView : ContentView
{
    readonly AppShell MainInstance = AppShell.Instance;

    public KreisDiagrammView()
    {
        InitializeComponent();
        Chart1.MaxAngle = 270;
        Chart1.MaxValue = 100;
        Chart1.MinValue = 0;
        Chart1.InitialRotation = 90;
    }

    public void SetzeWerte(GaugeDiagramm kd)
    {
        Chart1.Series = kd.Series;

        int i = 0;
        // Any count other than five starts at index 0, so Elemente then needs at least three
        // entries.
        if(kd.Elemente.Count() == 5)
        {
            VS5.IsVisible = true;
            VS3.IsVisible = false;

            ErstelleAnzeigeText(LabelTag, kd.Elemente[0]);
            ErstelleAnzeigeText(LabelMonat, kd.Elemente[1]);

            i = 2;
        }
        else
        {
            VS5.IsVisible = false;
            VS3.IsVisible = true;
        }

        ErstelleAnzeigeText(LabelSamen1, LabelSamen2, kd.Elemente[i]);
        ErstelleAnzeigeText(LabelSteck1, LabelSteck2, kd.Elemente[i + 1]);
        ErstelleAnzeigeText(LabelSaSt1, LabelSaSt2, kd.Elemente[i + 2]);
    }

    /// <summary>
    /// Writes identical text and color into both labels of a pair.
    /// </summary>
    private void ErstelleAnzeigeText(Label label1, Label label2, GaugeElement de)
    {
        ErstelleAnzeigeText(label1, de);
        ErstelleAnzeigeText(label2, de);
    }

    private void ErstelleAnzeigeText(Label label, GaugeElement de)
    {
        label.Text = de.Wert.ToString() + " von " + de.Max.ToString() + de.Einheit + " " + de.Name;
        // Only a value strictly below Max gets the good color, so "5 von 5" is shown in the bad
        // color.
        bool idealerWert = de.Wert < de.Max;
        if (MainInstance.DarkMode)
            label.TextColor = idealerWert ? MainInstance.DiagTextGutDark : MainInstance.DiagTextSchlechtDark;
        else label.TextColor = idealerWert ? MainInstance.DiagTextGutLight : MainInstance.DiagTextSchlechtLight;
    }
}
