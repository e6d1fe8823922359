// Stand-in for the package UraniumUI.Material: a text field, built from MAUI's Entry.
namespace UraniumUI.Material.Controls;

public class TextField : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(TextField), null, BindingMode.TwoWay);

    public TextField()
    {
        var entry = new Entry();
        entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
        Content = entry;
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
