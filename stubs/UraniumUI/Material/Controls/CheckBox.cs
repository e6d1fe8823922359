// Stand-in for the package UraniumUI.Material: a check box with a caption, built from MAUI's CheckBox and Label.
namespace UraniumUI.Material.Controls;

public class CheckBox : ContentView
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
        nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((CheckBox)b).CheckChanged?.Invoke(b, EventArgs.Empty));

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(CheckBox), null);

    public static readonly BindableProperty IsDisabledProperty = BindableProperty.Create(
        nameof(IsDisabled), typeof(bool), typeof(CheckBox), false,
        propertyChanged: (b, o, n) => ((CheckBox)b).OnIsDisabledChanged((bool)n));

    readonly Microsoft.Maui.Controls.CheckBox box = new() { VerticalOptions = LayoutOptions.Center };

    public event EventHandler CheckChanged;

    public CheckBox()
    {
        var label = new Label { VerticalOptions = LayoutOptions.Center };
        box.SetBinding(Microsoft.Maui.Controls.CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

        var tap = new TapGestureRecognizer();
        tap.Tapped += (s, e) => Toggle();
        label.GestureRecognizers.Add(tap);

        Content = new HorizontalStackLayout { Spacing = 4, Children = { box, label } };
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool IsDisabled
    {
        get => (bool)GetValue(IsDisabledProperty);
        set => SetValue(IsDisabledProperty, value);
    }

    void Toggle()
    {
        if (!IsDisabled)
            IsChecked = !IsChecked;
    }

    void OnIsDisabledChanged(bool disabled)
    {
        box.IsEnabled = !disabled;
        Opacity = disabled ? 0.6 : 1;
    }
}
