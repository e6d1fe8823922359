/*
 * Provides a numeric entry whose inner Entry1 is cleaned on each text change: text that
 * double.TryParse rejects is reduced to digits with at most one comma, and the bindable Text
 * property returns its stored value with dots turned into commas. The UserInteraktion flag keeps
 * the handler's own rewrite of Entry1.Text from running the cleanup again.
 */
using Microsoft.Maui.Controls.Shapes;
using System.Runtime.CompilerServices;

namespace LANTATO;

/// <summary>Entry mit Double</summary>
public partial class MyNumericEntry : ContentView
{
    #region Properties

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(MyNumericEntry), "0", BindingMode.TwoWay);

    public new string Text
    {
        get
        {
            string erg = (string)GetValue(TextProperty);
            // Dots become commas, so a stored "1.5" is returned as "1,5", and an empty string
            // comes back unchanged.
            if (erg.Length > 0) { return erg.Replace(".", ","); }
            else { return erg; }
        }
        set { SetValue(TextProperty, value); }
    }

    public static new readonly BindableProperty IsEnabledProperty =
    BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MyNumericEntry), true, BindingMode.TwoWay);

    public new bool IsEnabled
    {
        get { return (bool)GetValue(IsEnabledProperty); }
        set { SetValue(IsEnabledProperty, value); }
    }

    public static new readonly BindableProperty StyleProperty =
    BindableProperty.Create(nameof(Style), typeof(Style), typeof(MyNumericEntry), null, BindingMode.OneWay);

    public new Style Style
    {
        get { return (Style)GetValue(StyleProperty); }
        set { SetValue(StyleProperty, value); }
    }

    #endregion

    /// <summary>
    /// True except while the text-change handler rewrites Entry1.Text; the constructor sets it so
    /// the first edit is checked.
    /// </summary>
    private bool UserInteraktion;

    public static readonly BindableProperty HorizontalTextAlignmentProperty =
    BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(Microsoft.Maui.TextAlignment), typeof(MyNumericEntry), TextAlignment.Start, BindingMode.TwoWay);

    public new Microsoft.Maui.TextAlignment HorizontalTextAlignment
    {
        get { return (Microsoft.Maui.TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
        set { SetValue(HorizontalTextAlignmentProperty, value); }
    }

    public MyNumericEntry()
    {
        InitializeComponent();
        UserInteraktion = true;
    }

    /// <summary>
    /// Behandlung von fehlerhaften Eingabewerten
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Entry1_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Only non-empty text that double.TryParse rejects under the current culture is rewritten;
        // parseable text, including a leading minus, passes through untouched.
        if (UserInteraktion && Entry1.Text.Length > 0 && double.TryParse(Entry1.Text, out _) == false)
        {
            // Cleared before assigning Entry1.Text, because that assignment raises TextChanged
            // again and would otherwise re-run this cleanup on its own result.
            UserInteraktion = false;
            string neu = "";
            bool separator = false;
            foreach (char c in Entry1.Text)
            {
                if (c == ',' || c == '.')
                {
                    if (separator == false) 
                    {
                        neu = neu + ",";
                        separator = true;
                    }
                    else 
                    {
                        // A later separator wins: earlier commas are removed and a new one is
                        // appended, so the loop turns "1,2.3" into "12,3".
                        neu = neu.Replace(",", "");
                        neu = neu + ",";
                    }
                }
                else if (c >= '0' && c <= '9') { neu = neu + c.ToString(); }
            }
            if (neu.Length > 0) { Entry1.Text = neu; }
            else { Entry1.Text = ""; }
            UserInteraktion = true;
        }
    }
}
