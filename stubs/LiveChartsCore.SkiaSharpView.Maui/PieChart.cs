// Stand-in for the package LiveChartsCore.SkiaSharpView.Maui: a pie chart view that holds its series and gauge settings; as a renderer it draws nothing.
namespace LiveChartsCore.SkiaSharpView.Maui;

public class PieChart : View
{
    public static readonly BindableProperty SeriesProperty = BindableProperty.Create(
        nameof(Series), typeof(IEnumerable<ISeries>), typeof(PieChart), null);

    public static readonly BindableProperty MaxAngleProperty = BindableProperty.Create(
        nameof(MaxAngle), typeof(double), typeof(PieChart), 360d);

    public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
        nameof(MaxValue), typeof(double), typeof(PieChart), double.NaN);

    public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
        nameof(MinValue), typeof(double), typeof(PieChart), 0d);

    public static readonly BindableProperty InitialRotationProperty = BindableProperty.Create(
        nameof(InitialRotation), typeof(double), typeof(PieChart), 0d);

    public IEnumerable<ISeries> Series
    {
        get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
        set => SetValue(SeriesProperty, value);
    }

    public double MaxAngle
    {
        get => (double)GetValue(MaxAngleProperty);
        set => SetValue(MaxAngleProperty, value);
    }

    public double MaxValue
    {
        get => (double)GetValue(MaxValueProperty);
        set => SetValue(MaxValueProperty, value);
    }

    public double MinValue
    {
        get => (double)GetValue(MinValueProperty);
        set => SetValue(MinValueProperty, value);
    }

    public double InitialRotation
    {
        get => (double)GetValue(InitialRotationProperty);
        set => SetValue(InitialRotationProperty, value);
    }
}
