// Stand-in for the package UraniumUI.Material: a radio button with a caption, built from MAUI's RadioButton.
namespace UraniumUI.Material.Controls;

public class RadioButton : ContentView
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
        nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((RadioButton)b).OnIsCheckedChanged((bool)n));

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(RadioButton), null);

    public event EventHandler Checked;

    public RadioButton()
    {
        var button = new Microsoft.Maui.Controls.RadioButton();
        button.SetBinding(Microsoft.Maui.Controls.RadioButton.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
        button.SetBinding(Microsoft.Maui.Controls.RadioButton.ContentProperty, new Binding(nameof(Text), source: this));
        Content = button;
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

    void OnIsCheckedChanged(bool isChecked)
    {
        if (isChecked && Parent is RadioButtonGroupView group)
            group.Select(this);
        Checked?.Invoke(this, EventArgs.Empty);
    }
}
