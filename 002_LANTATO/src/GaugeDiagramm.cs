/*
 * Turns a list of value/maximum elements into LiveCharts solid-gauge series. ErstelleSeries
 * converts each element to a percentage, styles its ring through SetStyle, and appends a
 * background item coloured by the shell's dark mode. KreisElement holds data for pie entries and
 * is not read by the gauge code here.
 */
namespace LANTATO
{
    #region using

    using CommunityToolkit.Maui.Core.Extensions;
    using CommunityToolkit.Mvvm.ComponentModel;
    using LiveChartsCore;
    using LiveChartsCore.Defaults;
    using LiveChartsCore.Kernel;
    using LiveChartsCore.Measure;
    using LiveChartsCore.SkiaSharpView;
    using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
    using LiveChartsCore.SkiaSharpView.Extensions;
    using LiveChartsCore.SkiaSharpView.Painting;
    using SkiaSharp;

    #endregion using

    public class GaugeElement
    {
        public double Wert { get; set; }
        public double Max { get; set; } 
        public string Name { get; set; }
        public string Einheit { get; set; }
    }

    public class KreisElement
    {
        public string Name { get; set; } = "";
        public string Anzeige { get; set; } = "";
        public double Wert { get; set; }
        public SolidColorPaint Farbe { get; set; }
        public string Tooltip { get; set; } = "";
    }

    public class GaugeDiagramm : ObservableObject
    {
        public IEnumerable<ISeries> Series { get; set; }

        public List<GaugeElement>? Elemente { get; private set; }

        /// <summary>
        /// Stores the elements in Elemente and replaces Series with a new gauge: one ring per
        /// element, plus the background item, which is added last.
        /// </summary>
        public void ErstelleSeries(List<GaugeElement> elemente)
        {
            AppShell appShell = AppShell.Instance;
            this.Elemente = elemente;

            List<GaugeItem> MeinGauge = new List<GaugeItem>();
            foreach (GaugeElement de in elemente)
            {
                // Percentage of the maximum: Wert 30 and Max 120 give 25. A Max of 0 gives
                // Infinity, or NaN when Wert is also 0, since this is double division.
                Double prozent = (de.Wert * 100) / de.Max;

                MeinGauge.Add(new GaugeItem(prozent, (series) =>
                {
                    // Each callback captures its own loop element, so every ring gets the name,
                    // unit and tooltip of the element it was built from.
                    SetStyle(de, series);
                }));
            }
                MeinGauge.Add(new GaugeItem(GaugeItem.Background, series =>
                {
                    series.InnerRadius = 20;
                    series.Fill =  appShell.DarkMode ? DiagHintergrundDark : DiagHintergrundLight;                   
                }));
            Series = GaugeGenerator.BuildSolidGauge(MeinGauge.ToArray());
        }

        private SolidColorPaint DiagHintergrundLight = new SolidColorPaint(new SKColor(200, 200, 200, 100));
        private SolidColorPaint DiagHintergrundDark = new SolidColorPaint(new SKColor(41, 49, 51, 100));

        public static void SetStyle(GaugeElement de, PieSeries<ObservableValue> series)
        {
            series.Name = de.Name;
            series.DataLabelsPosition = PolarLabelsPosition.Middle;
            series.InnerRadius = 20;
            series.RelativeOuterRadius = 8;
            series.RelativeInnerRadius = 8;
            // The tooltip shows raw values with the unit appended directly, e.g. "30 von 120g",
            // while data labels are blanked.
            series.ToolTipLabelFormatter = (ChartPoint<ObservableValue, DoughnutGeometry, LabelGeometry> point) => de.Wert.ToString() + " von " + de.Max.ToString() + de.Einheit;
            series.DataLabelsFormatter = (ChartPoint<ObservableValue, DoughnutGeometry, LabelGeometry> point) => "";
        }
    }
}
