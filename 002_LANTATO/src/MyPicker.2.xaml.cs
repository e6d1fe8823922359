/*
 * Wraps a Picker behind write-only setters, re-raises its selection event with the wrapper as
 * sender, and can put a placeholder entry at the top of the list.
 */
using System.Collections.ObjectModel;

namespace LANTATO;

public partial class MyPicker : ContentView
{
    public int SelectedIndex { set => Picker1.SelectedIndex = value; }
    public IList<string> Items { set => ItemsSource = new ObservableCollection<string>(value); }
    public event EventHandler<EventArgs> SelectedIndexChanged;
    protected virtual void PickerSelectedIndexChanged(object sender, EventArgs e) =>
            SelectedIndexChanged?.Invoke(this, e);
    public ObservableCollection<string> ItemsSource
    {
        set
        {
            // The old index is reapplied after the swap, so the same position stays selected by
            // number, not by item text.
            int index = Picker1.SelectedIndex;
            Picker1.ItemsSource = value;
            Picker1.SelectedIndex = index;
        }
    }
    /// <summary>
    /// True inserts the placeholder and selects it; false only reassigns the list without a
    /// placeholder or a new selection.
    /// </summary>
    public bool OptionBitteAuswählen { set => Zurücksetzen(value == false); }
    public bool IsEnabled { set => Picker1.IsEnabled = value; }
    public Style Style { set => Picker1.Style = value; }

    public MyPicker()
    {
        InitializeComponent();
    }

    private void Picker_SelectedIndexChanged(object sender, EventArgs e)
    {

    }

    public void Zurücksetzen(bool erstenAuswählen = false)
    {
        // Without an ObservableCollection it starts from an empty list; otherwise the source is
        // nulled first, so assigning the same instance again below counts as a change.
        if (Picker1.ItemsSource is not ObservableCollection<string> list)
            list = [];
        else
            Picker1.ItemsSource = null; //Zurücksetzen
        // The Contains check keeps repeated calls from adding a second placeholder.
        if (erstenAuswählen == false && !list.Contains("-Bitte auswählen-"))
            list.Insert(0, "-Bitte auswählen-");
        Picker1.ItemsSource = list;
        if (erstenAuswählen == false)
            Picker1.SelectedIndex = 0;
    }
}
