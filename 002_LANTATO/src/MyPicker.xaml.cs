/*
 * Wraps the inner Picker1 and, when OptionBitteAuswählen is true, treats its first entry as a
 * placeholder, so the public SelectedIndex is Picker1's index minus one and the placeholder reads
 * as -1. Items reads and replaces Picker1's entries directly, and Text returns the entry at
 * Picker1's selected position. Picker1's selection changes are raised again as
 * SelectedIndexChanged with this control as the sender. Zurücksetzen moves the selection back to
 * the placeholder, the first entry or no selection.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

/// <summary>Picker der auf Abfragen mit 0 reagiert</summary>
public partial class MyPicker : ContentView
{
    #region Properties

    /// <summary>ItemSource des Pickers</summary>
    public static readonly BindableProperty ItemsSourceProperty =
    BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<string>), typeof(MyPicker), null, BindingMode.TwoWay);

    public ObservableCollection<string> ItemsSource
    {
        get { 
            return (ObservableCollection<string>)GetValue(ItemsSourceProperty);
        }
        set
        {
            SetValue(ItemsSourceProperty, value);
            // Selects Picker1's first entry, the placeholder, when the option is on and Picker1
            // already holds entries.
            if (OptionBitteAuswählen && Picker1.Items.Count > 0)
            {
                Picker1.SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Picker zeigt Option "Bitte auswählen" an?
    /// </summary>
    public static readonly BindableProperty OptionBitteAuswählenProperty =
    BindableProperty.Create(nameof(OptionBitteAuswählen), typeof(bool), typeof(MyPicker), true, BindingMode.OneWay);

    public bool OptionBitteAuswählen
    {
        get { return (bool)GetValue(OptionBitteAuswählenProperty); }
        set { SetValue(OptionBitteAuswählenProperty, value); }
    }

    public int SelectedIndex
    {
        get
        {
            if (Picker1 != null)
            {
                if (OptionBitteAuswählen)
                {
                    return Picker1.SelectedIndex - 1;
                }
                else { return Picker1.SelectedIndex; }
            }
            else
            {
                // Without Picker1, the getter reports 0 when the option is on and -1 when it is
                // off.
                if (OptionBitteAuswählen) { return 0; }
                else { return -1; }
            }
        }
        set
        {
            int wert = value;
            int anzahlItems = Picker1.Items.Count +  (OptionBitteAuswählen ? 1 : 0);
            if (Picker1 != null)
            {
                if (wert < anzahlItems)
                {
                    // Adds one to step past the placeholder, so wert 0 selects Picker1 index 1.
                    if (OptionBitteAuswählen)
                        Picker1.SelectedIndex = wert + 1;
                    else
                        Picker1.SelectedIndex = wert;
                }
                else 
                { 
                    // Values at or above anzahlItems fall back to the placeholder, or to no
                    // selection when the option is off.
                    if(OptionBitteAuswählen) Picker1.SelectedIndex = 0;
                    else Picker1.SelectedIndex = -1;
                }
            }
        }
    }

    public IList<string> Items
    {
        get { return Picker1.Items; }
        set
        {
            // Clears Picker1's entries, then copies the given ones in their order.
            Picker1.Items.Clear();
            foreach (string itm in value)
                Picker1.Items.Add(itm);
        }
    }

    public string Text()
    {
        // With nothing selected there is no entry to read.
        if (Picker1.SelectedIndex < 0) { return ""; }
        // Adding one undoes the placeholder offset, so this reads Picker1's selected position
        // directly: Picker1 index 2 gives SelectedIndex 1 and then Items[2].
        if (this.OptionBitteAuswählen)
        {
            return this.Items[this.SelectedIndex + 1];
        }
        else { return this.Items[this.SelectedIndex]; }
    }

    public static new readonly BindableProperty IsEnabledProperty =
    BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MyPicker), true, BindingMode.TwoWay);

    public new bool IsEnabled
    {
        get { return (bool)GetValue(IsEnabledProperty); }
        set { SetValue(IsEnabledProperty, value); }
    }

    public static new readonly BindableProperty StyleProperty =
    BindableProperty.Create(nameof(Style), typeof(Style), typeof(MyPicker), null, BindingMode.OneWay);

    public new Style Style
    {
        get { return (Style)GetValue(StyleProperty); }
        set { SetValue(StyleProperty, value); }
    }
    #endregion

    public event EventHandler<EventArgs> SelectedIndexChanged;

    protected virtual void PickerSelectedIndexChanged(object sender, EventArgs e)
    {
        // Raised with this control as the sender, so handlers receive the MyPicker rather than the
        // inner Picker1.
        if (SelectedIndexChanged != null) { SelectedIndexChanged(this, e); }
    }

    public MyPicker()
    {
        InitializeComponent();
    }

    private void Picker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Handler for Picker1's selection changes; it goes through the overridable
        // PickerSelectedIndexChanged.
        this.PickerSelectedIndexChanged(sender, e);
    }

    /// <summary>
    /// Picker zurücksetzen auf erstes Item oder "Bitte auswählen"
    /// </summary>
    public void Zurücksetzen(bool erstenAuswählen = false)
    {
        // With the option on, index 0 (the placeholder) is chosen whatever erstenAuswählen says.
        // Otherwise erstenAuswählen picks 0, the first entry, or -1, no selection.
        Picker1.SelectedIndex = this.OptionBitteAuswählen ? 0 : erstenAuswählen ? 0 : -1;
    }
}
