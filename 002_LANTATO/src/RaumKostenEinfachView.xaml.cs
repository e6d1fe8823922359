/*
 * Fills eight Dauer/Strom entry fields for Beleuchtung, ZuLuft, AbLuft and UmLuft from a string
 * row, clears them, or reads them back as doubles; the shared Datenbank supplies the row positions
 * and the shell converts text to numbers.
 */
namespace LANTATO;

public partial class RaumKostenEinfachView : ContentView
{

    private AppShell MainInstance;
    private Datenbank DB;

    /// <summary>
    /// AppShell.Instance must be set before this view is built, since both fields are read from it.
    /// </summary>
    public RaumKostenEinfachView()
	{
        MainInstance = AppShell.Instance;
        DB = MainInstance.DB;

        InitializeComponent();
        // GridHaupt exists only after InitializeComponent, so binding must follow it.
        GridHaupt.BindingContext = MainInstance.BindingVerwaltungRäume;


    }


    /// <summary>
    /// daten needs an element at each of the eight DB indices, or the list indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void AnzeigeWerte(List<string> daten)
    {
        EntryBeleuchtungDauer.Text = daten[DB.IndexRaumBeleuchtungDauer];
        EntryBeleuchtungStrom.Text = daten[DB.IndexRaumBeleuchtungStrom];
        EntryZuLuftDauer.Text = daten[DB.IndexRaumZuLuftDauer];
        EntryZuLuftStrom.Text = daten[DB.IndexRaumZuLuftStrom];
        EntryAbLuftDauer.Text = daten[DB.IndexRaumAbLuftDauer];
        EntryAbLuftStrom.Text = daten[DB.IndexRaumAbLuftStrom];
        EntryUmLuftDauer.Text = daten[DB.IndexRaumUmLuftDauer];
        EntryUmLuftStrom.Text = daten[DB.IndexRaumUmLuftStrom];
    }

    public void LeereWerte()
    {
        EntryBeleuchtungDauer.Text = "";
        EntryBeleuchtungStrom.Text = "";
        EntryZuLuftDauer.Text = "";
        EntryZuLuftStrom.Text = "";
        EntryAbLuftDauer.Text = "";
        EntryAbLuftStrom.Text = "";
        EntryUmLuftDauer.Text = "";
        EntryUmLuftStrom.Text = "";
    }

    /// <summary>
    /// Each entry goes through the shell's TextToDouble with 0d as second argument.
    /// </summary>
    public void HoleWerte(out double belDauer, out double belStrom, out double zuDauer, out double zuStrom, out double abDauer, out double abStrom, out double umDauer, out double umStrom)
    {
        belDauer = MainInstance.TextToDouble(EntryBeleuchtungDauer, 0d);
        belStrom = MainInstance.TextToDouble(EntryBeleuchtungStrom, 0d);
        zuDauer = MainInstance.TextToDouble(EntryZuLuftDauer, 0d);
        zuStrom = MainInstance.TextToDouble(EntryZuLuftStrom, 0d);
        abDauer = MainInstance.TextToDouble(EntryAbLuftDauer, 0d);
        abStrom = MainInstance.TextToDouble(EntryAbLuftStrom, 0d);
        umDauer = MainInstance.TextToDouble(EntryUmLuftDauer, 0d);
        umStrom = MainInstance.TextToDouble(EntryUmLuftStrom, 0d);

    }
     
    
}
