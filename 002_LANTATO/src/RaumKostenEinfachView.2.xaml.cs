/*
 * Shows, clears and reads eight power and duration fields for lighting and for supply, exhaust and
 * circulating air. AnzeigeWerte fills them from a string list, LeereWerte empties them, and
 * HoleWerte turns them back into numbers. HoleWerte lists each duration before its power in its
 * parameters, while the display list gives power first within each group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANTATO;

public partial class RaumKostenEinfachView : ContentView
{
    public RaumKostenEinfachView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Expects at least eight strings in the order lighting, supply, exhaust and circulating air,
    /// each as power then duration; index advances once per field, so daten[7] goes to the last
    /// field.
    /// </summary>
    public void AnzeigeWerte(List<string> daten)
    {
        int index = 0;
        EntryBeleuchtungStrom.Text = daten[index++];
        EntryBeleuchtungDauer.Text = daten[index++];
        EntryZuLuftStrom.Text = daten[index++];
        EntryZuLuftDauer.Text = daten[index++];
        EntryAbLuftStrom.Text = daten[index++];
        EntryAbLuftDauer.Text = daten[index++];
        EntryUmLuftStrom.Text = daten[index++];
        EntryUmLuftDauer.Text = daten[index];
    }

    public void LeereWerte()
    {
        EntryBeleuchtungStrom.Text = string.Empty;
        EntryBeleuchtungDauer.Text = string.Empty;

        EntryZuLuftStrom.Text = string.Empty;
        EntryZuLuftDauer.Text = string.Empty;

        EntryAbLuftStrom.Text = string.Empty;
        EntryAbLuftDauer.Text = string.Empty;

        EntryUmLuftStrom.Text = string.Empty;
        EntryUmLuftDauer.Text = string.Empty;
    }

    public void HoleWerte(out double belDauer, out double belStrom, out double zuDauer, out double zuStrom,
                            out double abDauer, out double abStrom, out double umDauer, out double umStrom)
    {
            belStrom = EntryBeleuchtungStrom.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryBeleuchtungStrom.Text)
            };

            belDauer = EntryBeleuchtungDauer.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryBeleuchtungDauer.Text)
            };

            zuStrom = EntryZuLuftStrom.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryZuLuftStrom.Text)
            };

            zuDauer = EntryZuLuftDauer.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryZuLuftDauer.Text)
            };

            abStrom = EntryAbLuftStrom.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryAbLuftStrom.Text)
            };

            abDauer = EntryAbLuftDauer.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryAbLuftDauer.Text)
            };

            umStrom = EntryUmLuftStrom.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryUmLuftStrom.Text)
            };

            umDauer = EntryUmLuftDauer.Text switch
            {
                "" => 0,
                _ => Convert.ToDouble(EntryUmLuftDauer.Text)
            };
    }
}
