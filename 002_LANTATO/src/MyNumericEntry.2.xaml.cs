/*
 * Wraps an Entry behind write-only properties and reduces whatever is typed to digits and dots.
 */
namespace LANTATO;

public partial class MyNumericEntry : ContentView
{
    public string Text { set => Entry1.Text = value; }
    /// <summary>
    /// Disabling makes the inner entry read-only rather than disabling the control.
    /// </summary>
    public bool IsEnabled { set => Entry1.IsReadOnly = value == false; }
    public Style Style { set => Entry1.Style = value; }
    public TextAlignment HorizontalTextAlignment { set => Entry1.HorizontalTextAlignment = value; }

    public MyNumericEntry()
    {
        InitializeComponent();
    }

    private void Entry1_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is Entry entry && entry.Text is not null)
        {
            // The handler detaches itself while it rewrites Text, so its own assignment does not
            // fire it again, and reattaches afterwards.
            entry.TextChanged -= Entry1_TextChanged;
            // Commas become dots and every other non-digit is dropped, so "1,5 kg" turns into
            // "1.5".
            entry.Text = new string([.. entry.Text.Replace(',', '.').Where(a => a is >= '0' and <= '9' or '.')]);           
            entry.TextChanged += Entry1_TextChanged;
        }
    }
}
