/*
 * Records consumable items for a room: the user picks an article and enters counts per container
 * size, and each count adds stack time to a point in Reader.Satzdaten. An add also raises counters
 * in Reader.MessVariablen according to the article's kind and writes a log row. A remove subtracts
 * one stack time and deletes the log row at the same index. LeereWerte resets the form after each
 * add and remove, and at the start of AnzeigeWerte.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;


namespace LANTATO;

public partial class RaumKostenErweitertView : ContentView
{
    public RaumKostenErweitertView()
    {
        InitializeComponent();
    }


    public void LeereWerte()
    {
        // Clears the selection and then sets every Entry in the grid to "0", except one whose
        // ClassId is PickerArtikel.
        PickerArtikel.SelectedIndex = -1;
        PickerArtikel.ItemsSource = Artikel._list;

        for (int i = 0; i < GridHaupt.Count; i++)
        {
            List<Entry> Eliste = GridHaupt.OfType<Entry>().ToList();
            foreach (Entry ent in Eliste)
            {
                if (ent != null && ent.ClassId != "PickerArtikel")
                    ent.Text = "0";
            }
        }

        CollectionViewListe.ItemsSource = null;
    }

    /// <summary>
    /// Row 0 is a header: mat[0][0] names the article for the picker, and each mat[0][i] is the
    /// ClassId of an Entry whose text becomes mat[i][0]. For example, [["A","200L"],["3"]] selects
    /// A and sets the 200L entry to 3.
    /// </summary>
    public void AnzeigeWerte(List<List<string>> mat)
    {
        LeereWerte();
        CollectionViewListe.ItemsSource = Artikel._list;

        for (int i = 0; i < mat.Count; i++)
        {
            if (i == 0)
            {
                PickerArtikel.SelectedIndex = Artikel._list.IndexOf(mat[i][0]);
            }
            else
            {
                for (int j = 0; j < GridHaupt.OfType<Entry>().Count(); j++)
                {
                    List<Entry> Eliste = GridHaupt.OfType<Entry>().ToList();

                    if (Eliste[j] != null && Eliste[j].ClassId == mat[0][i])
                        Eliste[j].Text = mat[i][0];
                }
            }
        }
    }


    /// <summary>
    /// Adds dauer times anzahl to X, then adds the same amount to Y, weighted by the square of Y
    /// over the already increased X. For example, X=100, Y=200, dauer 60 and anzahl 2 give X=220
    /// and Y≈299.2. Point is a value type, so the changed copy is written back.
    /// </summary>
    private void Hinzu(int index, double dauer, int anzahl)
    {
        Point satz = Reader.Satzdaten[index];
        dauer *= anzahl;
        satz.X += dauer;
        satz.Y += dauer * Math.Pow((double)satz.Y / (double)satz.X, 2);
        Reader.Satzdaten[index] = satz;
    }


    private void ButtonHinzu_Clicked(object sender, EventArgs e)
    {
        // The Standard_Stack_Dauer setting is multiplied by 60 to give the time added per
        // container.
        double sDauer = Convert.ToDouble(Properties.Settings.Default.Standard_Stack_Dauer) * 60;
        int sAnzahl = 0;

        //  Mindestens ein Eintrag muss einen Wert >0 aufweisen
        // Nachfolgend
        // - Anzahl-Dauer-Paare auslesen
        // - gleiche Artikel summieren
        // - Artikelart ermitteln
        // - Messvariablen erhoehen
        // - Dateneintrag in Tabelle schreiben


        List<Entry> Eliste = GridHaupt.OfType<Entry>().ToList();

        foreach (Entry ent in Eliste)
        {
            if (double.TryParse(ent.Text, out double d) && d > 0)
            {
                switch (ent.ClassId)
                {
                    case "200L":
                        // A count between 0 and 1 counts as one container, and larger counts are
                        // truncated, so 2.7 counts as 2.
                        Hinzu(1, sDauer, d is > 0 and < 1 ? 1 : (int)d);
                        break;

                    case "140L":
                        Hinzu(2, sDauer, d is > 0 and < 1 ? 1 : (int)d);
                        break;

                    case "100L":
                        Hinzu(3, sDauer, d is > 0 and < 1 ? 1 : (int)d);
                        break;

                    case "70L":
                        Hinzu(4, sDauer, d is > 0 and < 1 ? 1 : (int)d);
                        break;

                    case "Saugstecklinge":
                        // Die Boxen enthalten 33,3 Stecklinge im Durchschnitt 
                        d *= 33.3;
                        // For example, 1.5 boxes give 49.95 cuttings, which is truncated to 49.
                        sAnzahl += d is > 0 and < 1 ? 1 : (int)d;
                        break;
                }
            }
        }

        int index = PickerArtikel.SelectedIndex;

        // Counters, log and reset happen only for a selected index above 0; the Satzdaten changes
        // above happen either way.
        if (index > 0)
        {
            string art = Artikel.Detailfeld(PickerArtikel.SelectedItem.ToString(), "Kürzel", "Art");

            // Kind T adds the computed cutting count to two counters, and only if cuttings were
            // entered; kinds Hp and MP add one per click.
            if (art == "T" && sAnzahl > 0)
            {
                Reader.MessVariablen["Bestellte SaSt"] += sAnzahl;
                Reader.MessVariablen["Toile Mutterpflanze"] += sAnzahl;
            }
            else if (art == "Hp")
            {
                Reader.MessVariablen["Bestellte Mix"]++;
                Reader.MessVariablen["Hauptpflanze"]++;
            }
            else if (art == "MP")
                Reader.MessVariablen["Bestellte M"]++;

            string datei = Properties.Settings.Default.Aktuelle_Datenbank_Datei;
            string jetzt = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm");
            HTML_Log.Schreibe(datei, $"[\"Verbrauchsartikel RK\", \"{jetzt}\", \"Pflege\", \"{PickerArtikel.SelectedItem}\", \"\"]");

            LeereWerte();
        }
    }


    private void ButtonEntfernen_Clicked(object sender, EventArgs e)
    {
        // CommandParameter must be a string holding an index, and that index selects both the
        // Satzdaten point and the log row.
        if (sender is ImageButton ib && int.TryParse((string)ib.CommandParameter, out int index))
        {
            Hinzu(index, -Convert.ToDouble(Properties.Settings.Default.Standard_Stack_Dauer) * 60, 1);

            string datei = Properties.Settings.Default.Aktuelle_Datenbank_Datei;
            HTML_Log.LöscheZeile(datei, index);
            OberflächenBasis.AktualisiereIndex(datei);

            LeereWerte();
        }
    }
}
