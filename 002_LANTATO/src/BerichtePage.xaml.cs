/*
 * Loads one year's report data from the database, shows it as a tree on the page, and exports it
 * as one of two PDF reports. Choosing a year in the picker runs AnzeigeDaten, which calls
 * DB.HolenBericht and uses the two AnzeigeDatenHelfer overloads to fill the tree and the fields
 * NodesAnnahme, NodesAbgabe, ListeHasch, ListeBlüte and ListeDetails. The two button handlers pass
 * those fields to the ErstellePDF overloads without reloading anything, so a year must be loaded
 * before a PDF shows its data. Each ErstellePDF builds a MigraDoc document through
 * ErstelleDokument, ErstelleSektion and HinzuTitelblatt, fills it with HinzuText and HinzuSpalte,
 * and hands it to AbschlussDokument for rendering and saving.
 */
using CommunityToolkit.Maui.Core.Extensions;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

using MigraDocCore.Rendering;
using System.Collections.Generic;
using System.Text;
using UraniumUI.Material.Controls;
using ZXing;
using static LANTATO.AppShell;
using Colors = MigraDocCore.DocumentObjectModel.Colors;
using Style = MigraDocCore.DocumentObjectModel.Style;

namespace LANTATO
{
    public partial class BerichtePage : ContentView
    {
        /// <summary>
        /// Shared application shell that supplies the database, the club and person lookup data,
        /// number parsing and file saving.
        /// </summary>
        AppShell MainInstance;
        Datenbank DB;

        /// <summary>
        /// Its Nodes collection is bound once as the TreeView's item source in the constructor, so
        /// clearing and refilling it changes what the tree shows.
        /// </summary>
        UraniumNodeModel UNM = new UraniumNodeModel();

        /// <summary>
        /// These hold the same node objects that AnzeigeDaten also puts into UNM.Nodes. They are
        /// kept apart so the evaluation PDF can print only the receipt tree and the two hand-out
        /// trees.
        /// </summary>
        List<UraniumNode> NodesAnnahme = new List<UraniumNode>();
        List<UraniumNode> NodesAbgabe = new List<UraniumNode>();

        /// <summary>
        /// Per-strain rows for hash and for blossoms, read by the compliance PDF. Each load assigns
        /// new lists here through the helper's out parameter instead of clearing the old ones.
        /// </summary>
        List<BerichtZusammenfasung> ListeHasch = new List<BerichtZusammenfasung>();
        List<BerichtZusammenfasung> ListeBlüte = new List<BerichtZusammenfasung>();

        /// <summary>
        /// Three summary rows (Cannabis, Samen, Stecklinge) that AnzeigeDaten rebuilds and the
        /// evaluation PDF prints as its table.
        /// </summary>
        List<BerichtZusammenfasung> ListeDetails = new List<BerichtZusammenfasung>();

        public BerichtePage()
        {
            MainInstance = AppShell.Instance;
            DB = MainInstance.DB;

            InitializeComponent();
            // Index 0 is a placeholder, followed by every year from 2023 through the current one.
            // For example, in 2025 the entries are the placeholder, 2023, 2024 and 2025.
            PickerJahr.Items.Add("Jahr auswählen");
            for (int i = 2023; i <= DateTime.Today.Year; i++)
            {
                PickerJahr.Items.Add(i.ToString());
            }
            PickerJahr.SelectedIndex = 0;
            TreeView1.ItemsSource = UNM.Nodes;
        }

        private void AnzeigeDaten()
        {
            // The indicator is started on the calling thread. The work is then posted back to the
            // main thread, so everything inside the lambda, including the database call, runs on
            // the main thread.
            ActivityIndicator1.IsRunning = true;
            new Thread(() =>
            {
                Thread.Sleep(10);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The tree and the node and summary lists are emptied before they are
                    // refilled, so a repeated load never adds to the previous year's entries.
                    ListeDetails.Clear();
                    UNM.Nodes.Clear();
                    NodesAnnahme.Clear();
                    NodesAbgabe.Clear();
                    // Only reached when the picker index is above 0, so SelectedItem is one of the
                    // year strings and never the placeholder.
                    int jahr = Convert.ToInt32(PickerJahr.SelectedItem);
                    DB.HolenBericht(jahr,
                        out List<List<string>> annahme,
                        out List<List<string>> bestand,
                        out List<List<string>> vernichtet,
                        out List<List<string>> abgabeCanna,
                        out List<List<string>> abgabeVerm,
                        out List<List<string>> hasch,
                        out List<List<string>> bluete
                        );

                    double bestandCanna = 0;
                    double vernichtetCanna = 0;
                    double angebautCanna = 0;
                    double vernichtetSamen = 0;
                    double bestandSamen = 0;
                    double vernichtetSteck = 0;
                    double bestandSteck = 0;

                    UraniumNode NodeHasch = new UraniumNode("Hasch");
                    // Hash adds to the cannabis stock and destroyed totals but not to
                    // angebautCanna, so only blossom production counts as grown. The hash produced
                    // and handed-out sums are discarded.
                    AnzeigeDatenHelfer(hasch, MainInstance.BestandArtIcon[BestandArt.Hasch], NodeHasch, out double produziertTempCanna, out double abgegebenTempCanna, out double vernichtetTempCanna, out double bestandTempCanna, out ListeHasch);
                    bestandCanna += bestandTempCanna;
                    vernichtetCanna += vernichtetTempCanna;

                    UraniumNode NodeBlüten = new UraniumNode("Blüten");
                    // Blossom production becomes the grown total. The handed-out sum is received
                    // into 'unused' and never read.
                    AnzeigeDatenHelfer(bluete, MainInstance.BestandArtIcon[BestandArt.Blüte], NodeBlüten, out double produziertTempBlüte, out double unused, out double vernichtetTempBlüte, out double bestandTempCanna2, out ListeBlüte);
                    angebautCanna += produziertTempBlüte;
                    bestandCanna += bestandTempCanna2;
                    vernichtetCanna += vernichtetTempBlüte;

                    UraniumNode NodeAnnahme = new UraniumNode("Erhalt Vermehrungsmaterialien");
                    foreach (List<string> l in annahme)
                    {
                        // Line breaks in the stored address become commas, so "Street 1\n12345
                        // Town" is shown as "Street 1, 12345 Town".
                        NodeAnnahme.Children.Add(new UraniumNode(l[DB.IndexBerichtDetailsVermEingangName] + ", " + l[DB.IndexBerichtDetailsVermEingangAnschrift].Replace("\n", ", ")));
                    }
                    UraniumNode NodeBestandVerm = new UraniumNode("Bestand Vermehrungsmaterialien");
                    foreach (List<string> l in bestand)
                    {
                        // Each strain row adds its seeds and cuttings to the overall totals. For
                        // example, strains with 10 seeds/5 cuttings and 20 seeds/0 cuttings give
                        // Samen 30 and Stecklinge 5.
                        double bs = MainInstance.TextToDouble(l[DB.IndexBerichtDetailsVermBestandSamen]);
                        double bt = MainInstance.TextToDouble(l[DB.IndexBerichtDetailsVermBestandSteck]);
                        UraniumNode NodeBestandVermSorte = new UraniumNode("Sorte: " + l[DB.IndexBerichtDetailsVermBestandSorte]);
                        NodeBestandVermSorte.Children.Add(new UraniumNode("Samen: " + bs.ToString("N0") + " Stück"));
                        NodeBestandVermSorte.Children.Add(new UraniumNode("Stecklinge: " + bt.ToString("N0") + " Stück"));
                        NodeBestandVerm.Children.Add(NodeBestandVermSorte);
                        bestandSamen += bs;
                        bestandSteck += bt;
                    }
                    UraniumNode NodeBestand = new UraniumNode("Bestand");
                    NodeBestand.Children.Add(new UraniumNode("Cannabis: " + bestandCanna.ToString("N2") + " g"));
                    NodeBestand.Children.Add(new UraniumNode("Samen: " + bestandSamen.ToString("N0") + " Stück"));
                    NodeBestand.Children.Add(new UraniumNode("Stecklinge: " + bestandSteck.ToString("N0") + " Stück"));

                    UraniumNode NodeAngebaut = new UraniumNode("Angebaut");
                    NodeAngebaut.Children.Add(new UraniumNode("Cannabis: " + angebautCanna.ToString("N2") + " g"));

                    // Only the first row of the destroyed result is read, so HolenBericht must
                    // return at least one row there. Otherwise the index throws.
                    vernichtetSamen = MainInstance.TextToDouble(vernichtet[0][DB.IndexBerichtDetailsVermVernichtetSamen]);
                    vernichtetSteck = MainInstance.TextToDouble(vernichtet[0][DB.IndexBerichtDetailsVermVernichtetSteck]);

                    UraniumNode NodeVernichtet = new UraniumNode("Vernichtet");
                    NodeVernichtet.Children.Add(new UraniumNode("Cannabis: " + vernichtetCanna.ToString("N2") + " g"));
                    NodeVernichtet.Children.Add(new UraniumNode("Samen: " + vernichtetSamen.ToString("N0") + " Stück"));
                    NodeVernichtet.Children.Add(new UraniumNode("Stecklinge: " + vernichtetSteck.ToString("N0") + " Stück"));

                    ListeDetails.Add(new BerichtZusammenfasung()
                    {
                        Titel = "Cannabis",
                        Produziert = angebautCanna.ToString("N2") + " g",
                        Vernichtet = vernichtetCanna.ToString("N2") + " g",
                        Bestand = bestandCanna.ToString("N2") + " g"
                    });
                    // Seeds and cuttings have no production figure, so "-" fills that column.
                    ListeDetails.Add(new BerichtZusammenfasung()
                    {
                        Titel = "Samen",
                        Produziert = "-",
                        Vernichtet = vernichtetSamen.ToString("N0") + " Stück",
                        Bestand = bestandSamen.ToString("N0") + " Stück"
                    });
                    ListeDetails.Add(new BerichtZusammenfasung()
                    {
                        Titel = "Stecklinge",
                        Produziert = "-",
                        Vernichtet = vernichtetSteck.ToString("N0") + " Stück",
                        Bestand = bestandSteck.ToString("N0") + " Stück"
                    });

                    // The column indexes tell the shared grouping helper where name, birth date,
                    // year, date, amount and extra value sit in these rows. true selects the
                    // gram-and-percent format.
                    UraniumNode NodeAbgabeCanna = new UraniumNode("Abgabe Cannabis");
                    AnzeigeDatenHelfer(abgabeCanna, NodeAbgabeCanna, true,
                        DB.IndexBerichtDetailsCannaAusgangNachname,
                        DB.IndexBerichtDetailsCannaAusgangVorname,
                        DB.IndexBerichtDetailsCannaAusgangGeburt,
                        DB.IndexBerichtDetailsCannaAusgangJahr,
                        DB.IndexBerichtDetailsCannaAusgangDatum,
                        DB.IndexBerichtDetailsCannaAusgangMenge,
                        DB.IndexBerichtDetailsCannaAusgangTHC);

                    UraniumNode NodeAbgabeVerm = new UraniumNode("Abgabe Vermehrungsmaterialien");
                    AnzeigeDatenHelfer(abgabeVerm, NodeAbgabeVerm, false,
                        DB.IndexBerichtDetailsVermAusgangNachname,
                        DB.IndexBerichtDetailsVermAusgangVorname,
                        DB.IndexBerichtDetailsVermAusgangGeburt,
                        DB.IndexBerichtDetailsVermAusgangJahr,
                        DB.IndexBerichtDetailsVermAusgangDatum,
                        DB.IndexBerichtDetailsVermAusgangMenge,
                        DB.IndexBerichtDetailsVermAusgangArt);

                    // The same node instances go into both the PDF lists and the tree, so anything
                    // changed on one is seen by the other.
                    NodesAnnahme.Add(NodeAnnahme);
                    NodesAbgabe.Add(NodeAbgabeCanna);
                    NodesAbgabe.Add(NodeAbgabeVerm);


                    // This order sets the top-level order of the tree on screen. The PDFs use
                    // their own lists and order.
                    UNM.Nodes.Add(NodeAnnahme);
                    UNM.Nodes.Add(NodeBestand);
                    UNM.Nodes.Add(NodeAngebaut);
                    UNM.Nodes.Add(NodeVernichtet);
                    UNM.Nodes.Add(NodeAbgabeCanna);
                    UNM.Nodes.Add(NodeAbgabeVerm);
                    UNM.Nodes.Add(NodeBlüten);
                    UNM.Nodes.Add(NodeHasch);
                    UNM.Nodes.Add(NodeBestandVerm);

                    // Stopped at the end of the posted work, after the tree is complete.
                    ActivityIndicator1.IsRunning = false;
                });
            }).Start();
        }

        /// <summary>
        /// Turns summary rows into one display/PDF row and one tree child each, and returns the
        /// summed produced, handed-out, destroyed and stock amounts. Empty input gives four zeros
        /// and an empty list.
        /// </summary>
        private void AnzeigeDatenHelfer(List<List<string>> zusammenfassung, ImageSource img, UraniumNode node, out double produziertCanna, out double abgegebenCanna, out double vernichtetCanna, out double bestandCanna, out List<BerichtZusammenfasung> liste)
        {
            bestandCanna = 0;
            vernichtetCanna = 0;
            abgegebenCanna = 0;
            produziertCanna = 0;
            liste = new List<BerichtZusammenfasung>();
            foreach (List<string> l in zusammenfassung)
            {
                string aid = l[DB.IndexBerichtZusammenfassungAID];
                double pro = MainInstance.TextToDouble(l[DB.IndexBerichtZusammenfassungProduziert]);
                double ab = MainInstance.TextToDouble(l[DB.IndexBerichtZusammenfassungAbgegeben]);
                double bestand = MainInstance.TextToDouble(l[DB.IndexBerichtZusammenfassungBestand]);
                double vern = MainInstance.TextToDouble(l[DB.IndexBerichtZusammenfassungVernichtet]);

                // Amounts are formatted with two decimals plus " g". THC and CBD are shown as the
                // raw stored text with " %" appended.
                BerichtZusammenfasung bz = new BerichtZusammenfasung()
                {
                    Titel = l[DB.IndexBerichtZusammenfassungName],
                    Zusammensetzung = l[DB.IndexBerichtZusammenfassungZusammensetzung],
                    Produziert = pro.ToString("N2") + " g",
                    Abgegeben = ab.ToString("N2") + " g",
                    Vernichtet = vern.ToString("N2") + " g",
                    Bestand = bestand.ToString("N2") + " g",
                    THC_Text = l[DB.IndexBerichtZusammenfassungTHC] + " %",
                    CBD_Text = l[DB.IndexBerichtZusammenfassungCBD] + " %",
                    Icon = img
                };
                bz.Kontrolle();

                liste.Add(bz);
                // The tree node wraps the same object that was just added to the returned list.
                node.Children.Add(new UraniumNode(bz));
                produziertCanna += pro;
                abgegebenCanna += ab;
                bestandCanna += bestand;
                vernichtetCanna += vern;
            }

        }

        /// <summary>
        /// Builds a three-level tree under node: person, then date, then one amount line per row.
        /// Rows are grouped only while consecutive, so the input must be ordered by person and then
        /// date. Otherwise the same person or date shows up as several nodes.
        /// </summary>
        private void AnzeigeDatenHelfer(List<List<string>> ausgang, UraniumNode node, bool canna,
            int indexNachname, int indexVorname, int indexGeburt, int indexJahr,
            int indexDatum, int indexMenge, int indexZusatz)
        {
            // vgl starts as "", which no key can equal (a key is either "-" or contains commas),
            // so the first row always opens a person node.
            string vgl = "";
            DateTime vglD = DateTime.MinValue;
            UraniumNode nodePerson = null;
            UraniumNode nodeDatum = null;
            foreach (List<string> l in ausgang)
            {
                string vglNew;
                // Rows without a last name share the key "-" and, when consecutive, fall under one
                // person node whose label starts with ", ".
                if (l[indexNachname].Length > 0)
                {
                    vglNew = l[indexNachname] + "," + l[indexVorname] + "," + l[indexGeburt];
                }
                else
                {
                    vglNew = "-";
                }

                if (vglNew != vgl)
                {
                    nodePerson = new UraniumNode(l[indexNachname] + ", " + l[indexVorname] + " (" + l[indexJahr] + ")");
                    node.Children.Add(nodePerson);
                    vgl = vglNew;
                    // Resetting the last date makes the person's first row open a new date node,
                    // provided its date differs from DateTime.MinValue.
                    vglD = DateTime.MinValue;
                    nodeDatum = null;
                }

                DateTime datum = DB.DBC.DBDateToDate(l[indexDatum], out bool datumOk);
                // Consecutive rows with the same date share one date node. Example: three rows for
                // one person dated 01.03., 01.03. and 02.04. give two date nodes, the first
                // holding two amount lines.
                if (vglD != datum)
                {
                    nodeDatum = new UraniumNode(datum.ToString("dd.MM.yyyy"));
                    nodePerson.Children.Add(nodeDatum);
                    vglD = datum;
                }
                string txt = "";
                double menge = MainInstance.TextToDouble(l[indexMenge]);
                // The cannabis format gives quantity and percentage, e.g. 5 and 12.5 become "5,00
                // g (12,50 %)" under German formatting. The other format gives a whole count
                // followed by the raw kind text, e.g. "3 Stück Samen".
                if (canna)
                {
                    txt = menge.ToString("N2") + " g";
                    double zusatz = MainInstance.TextToDouble(l[indexZusatz]);
                    txt += " (" + zusatz.ToString("N2") + " %)";
                }
                else
                {
                    txt = menge.ToString("N0") + " Stück " + l[indexZusatz];
                }
                nodeDatum.Children.Add(new UraniumNode(txt));
            }
        }

        /// <summary>
        /// Landscape report with one titled table per list in bz. überschriften and textAngebaut
        /// are read at the same index i, so each must have at least bz.Count entries.
        /// </summary>
        private void ErstellePDF(string titel, string jahr, List<string> überschriften, List<string> textAngebaut, List<List<BerichtZusammenfasung>> bz)
        {
            // Makes code-page encodings available on .NET Core before the PDF library renders.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string verein = MainInstance.ClubDaten[DB.IndexClubName];
            // Spaces in the title become underscores, so "Nachweis Einhaltung" with 2024 is saved
            // as "Nachweis_Einhaltung_2024.pdf".
            string dateiname = titel.Replace(" ", "_") + "_" + jahr + ".pdf";
            Document document = ErstelleDokument(titel);
            Section section = ErstelleSektion(document, true, titel, jahr, verein);
            HinzuTitelblatt(section, titel, jahr, verein);

            for (int i = 0; i < bz.Count; i++)
            {
                HinzuText(section, überschriften[i], "Ebene0");

                Table table = new Table();
                table.Borders.Width = 0.75;
                // The seven widths add up to 24 cm, which fits the 24.7 cm between the 2.5 cm
                // margins of a landscape A4 page.
                HinzuSpalte(table, 6, ParagraphAlignment.Left);
                HinzuSpalte(table, 2.5, ParagraphAlignment.Right);
                HinzuSpalte(table, 2.5, ParagraphAlignment.Right);
                HinzuSpalte(table, 3, ParagraphAlignment.Right);
                HinzuSpalte(table, 3, ParagraphAlignment.Right);
                HinzuSpalte(table, 3, ParagraphAlignment.Right);
                HinzuSpalte(table, 4, ParagraphAlignment.Right);
                Row row = table.AddRow();
                row.Shading.Color = Colors.LightGray;
                // The fourth header varies per table, so blossoms can read "Angebaut" and hash
                // "Produziert" while the other headers stay the same.
                List<string> überschriftListe = new List<string>() { "Sorte", "THC", "CBD", textAngebaut[i], "Abgegeben", "Vernichtet", "Jahresendbestand" };
                for (int j = 0; j < überschriftListe.Count; j++)
                {
                    row.Cells[j].AddParagraph().AddFormattedText(überschriftListe[j]);
                }
                foreach (BerichtZusammenfasung b in bz[i])
                {
                    Row row2 = table.AddRow();
                    row2.Cells[0].AddParagraph(b.Titel);
                    row2.Cells[1].AddParagraph(b.THC_Text);
                    row2.Cells[2].AddParagraph(b.CBD_Text);
                    row2.Cells[3].AddParagraph(b.Produziert);
                    row2.Cells[4].AddParagraph(b.Abgegeben);
                    row2.Cells[5].AddParagraph(b.Vernichtet);
                    row2.Cells[6].AddParagraph(b.Bestand);
                }
                section.Add(table);

                // A blank paragraph separates consecutive tables but is not added after the last
                // one.
                if (i < bz.Count - 1)
                {
                    HinzuText(section, "", "Ebene0");
                }
            }


            AbschlussDokument(document, dateiname);
        }
        /// <summary>
        /// Portrait report: the receipt tree as indented text, then the Bestand/Angebaut/Vernichtet
        /// table from ListeDetails, then the hand-out trees.
        /// </summary>
        private void ErstellePDF(string titel, string jahr, List<UraniumNode> annahmeNodes, List<BerichtZusammenfasung> werte, List<UraniumNode> abgabeNodes)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string verein = MainInstance.ClubDaten[DB.IndexClubName];

            string dateiname = titel.Replace(" ", "_") + "_" + jahr + ".pdf";
            Document document = ErstelleDokument(titel);
            Section section = ErstelleSektion(document, false, titel, jahr, verein);
            HinzuTitelblatt(section, titel, jahr, verein);

            foreach (UraniumNode node in annahmeNodes)
            {
                // Each tree starts at level 0, and HinzuText maps its depth onto the Ebene styles.
                HinzuText(section, node, 0);
                HinzuText(section, "", "Ebene0");
            }

            HinzuText(section, "", "Ebene0");
            HinzuText(section, "Bestand, Angebaut & Vernichtet", "Ebene0");
            Table table = new Table();
            table.Borders.Width = 0.75;
            // Four 4 cm columns make 16 cm, exactly the width between the 2.5 cm margins of a
            // portrait A4 page.
            HinzuSpalte(table, 4, ParagraphAlignment.Left);
            HinzuSpalte(table, 4, ParagraphAlignment.Right);
            HinzuSpalte(table, 4, ParagraphAlignment.Right);
            HinzuSpalte(table, 4, ParagraphAlignment.Right);
            Row row = table.AddRow();
            row.Shading.Color = Colors.LightGray;
            List<string> überschriftListe = new List<string>() { "", "Bestand", "Angebaut", "Vernichtet" };
            for (int i = 0; i < überschriftListe.Count; i++)
            {
                row.Cells[i].AddParagraph().AddFormattedText(überschriftListe[i]);
            }
            foreach (BerichtZusammenfasung b in werte)
            {
                Row row2 = table.AddRow();
                row2.Cells[0].AddParagraph(b.Titel);
                row2.Cells[1].AddParagraph(b.Bestand);
                row2.Cells[2].AddParagraph(b.Produziert);
                row2.Cells[3].AddParagraph(b.Vernichtet);
            }
            section.Add(table);
            HinzuText(section, "", "Ebene0");

            foreach (UraniumNode node in abgabeNodes)
            {
                HinzuText(section, node, 0);
                HinzuText(section, "", "Ebene0");
            }

            AbschlussDokument(document, dateiname);
        }

        /// <summary>
        /// Defines the paragraph styles that the other methods refer to by name. Titel, Verein and
        /// Ebene0 to Ebene3 all derive from Normal.
        /// </summary>
        private Document ErstelleDokument(string name)
        {
            Document document = new Document();
            document.Info.Title = name;
            document.Info.Author = "GARVANEX";

            Style styleTitel = document.Styles.AddStyle("Titel", "Normal");
            styleTitel.Font.Name = "OpenSans-Regular-Emb";
            styleTitel.Font.Size = 30;
            styleTitel.Font.Bold = true;
            styleTitel.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style styleVerein = document.Styles.AddStyle("Verein", "Normal");
            styleVerein.Font.Name = "OpenSans-Regular-Emb";
            styleVerein.Font.Size = 24;
            styleVerein.Font.Bold = false;

            // Only Ebene0 through Ebene3 exist. The deepest tree passed in is a hand-out tree,
            // which reaches level 3 (root, person, date, amount).
            Style styleE0 = document.Styles.AddStyle("Ebene0", "Normal");
            styleE0.Font.Name = "OpenSans-Regular-Emb";
            styleE0.Font.Size = 16;
            styleE0.Font.Bold = true;

            Style styleE1 = document.Styles.AddStyle("Ebene1", "Normal");
            styleE1.Font.Name = "OpenSans-Regular-Emb";
            styleE1.Font.Size = 14;
            styleE1.Font.Bold = false;
            styleE1.ParagraphFormat.LeftIndent = "1cm";
            styleE1.ParagraphFormat.SpaceBefore = 5;

            Style styleE2 = document.Styles.AddStyle("Ebene2", "Normal");
            styleE2.Font.Name = "OpenSans-Regular-Emb";
            styleE2.Font.Size = 12;
            styleE2.Font.Bold = false;
            styleE2.ParagraphFormat.LeftIndent = "2cm";

            Style styleE3 = document.Styles.AddStyle("Ebene3", "Normal");
            styleE3.Font.Name = "OpenSans-Regular-Emb";
            styleE3.Font.Size = 11;
            styleE3.Font.Bold = false;
            styleE3.ParagraphFormat.LeftIndent = "3cm";

            // The built-in Header and Footer styles are changed rather than added, so the header
            // table and page footer pick up the gray 10-point font.
            Style header = document.Styles["Header"];
            header.Font.Name = "OpenSans-Regular-Emb";
            header.Font.Size = 10;
            header.Font.Color = Colors.Gray;
            Style footer = document.Styles["Footer"];
            footer.Font.Name = "OpenSans-Regular-Emb";
            footer.Font.Size = 10;
            footer.Font.Color = Colors.Gray;

            return document;
        }

        /// <summary>
        /// Adds the single section that holds the title page and all content, sets A4 size from
        /// quer, and puts the same header and footer on odd and even pages.
        /// </summary>
        private Section ErstelleSektion(Document document, bool quer, string titel, string jahr, string verein)
        {
            Section section = document.AddSection();
            // With separate odd and even headers enabled, both EvenPage and Primary must be
            // filled, or the pages of one parity would have none.
            section.PageSetup.OddAndEvenPagesHeaderFooter = true;
            section.PageSetup.StartingNumber = 1;

            PageSetup p = section.PageSetup;
            // quer gives A4 landscape (29.7 × 21 cm), otherwise A4 portrait (21 × 29.7 cm).
            p.PageWidth = Unit.FromCentimeter(quer ? 29.7 : 21);
            p.PageHeight = Unit.FromCentimeter(quer ? 21 : 29.7);
            p.LeftMargin = Unit.FromCentimeter(2.5);
            p.RightMargin = Unit.FromCentimeter(2.5);
            p.TopMargin = Unit.FromCentimeter(2.5);
            p.BottomMargin = Unit.FromCentimeter(2);

            Table tableHeader = new Table();
            tableHeader.Borders.Width = 0;
            tableHeader.AddColumn(Unit.FromCentimeter(12));
            // The second column fills the rest of the usable width: 17 cm is the 12 cm first
            // column plus both 2.5 cm margins. Landscape gives 12.7 cm and portrait gives 4 cm.
            tableHeader.AddColumn((float)p.PageWidth - (float)Unit.FromCentimeter(17));
            Row row = tableHeader.AddRow();
            row.Format.Font.Color = Colors.Gray;
            row.Cells[0].AddParagraph(titel + " " + jahr + " - " + verein);
            Paragraph paragraph = row.Cells[1].AddParagraph();
            paragraph.Format.Alignment = ParagraphAlignment.Right;
            paragraph.AddFormattedText(DateTime.Today.ToString("dd.MM.yyyy"));
            section.Headers.EvenPage.Add(tableHeader);
            // The odd-page header gets a copy, so each header owns its own table.
            section.Headers.Primary.Add(tableHeader.Clone());

            Paragraph pageFooter = new Paragraph();
            pageFooter.Format.Alignment = ParagraphAlignment.Right;
            // Renders as "page von total", e.g. "3 von 7". The title page is in this section, so
            // it is counted as page 1.
            pageFooter.AddPageField();
            pageFooter.AddFormattedText(" von ");
            pageFooter.AddNumPagesField();
            section.Footers.EvenPage.Add(pageFooter.Clone());
            section.Footers.Primary.Add(pageFooter.Clone());

            return section;
        }
        /// <summary>
        /// As an async void method, it returns to ErstellePDF at the first await, and the caller
        /// cannot wait for the save or catch its exceptions. The memory stream lives until the end
        /// of this method, after the save completes.
        /// </summary>
        private async void AbschlussDokument(Document document, string dateiname)
        {
            using MemoryStream ms = new MemoryStream();
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(false);
            pdfRenderer.Document = document;
            pdfRenderer.RenderDocument();
            pdfRenderer.PdfDocument.Save(ms);
            // The rendered bytes are already in the stream, and the PDF object is closed only
            // after the save is awaited.
            await MainInstance.DateiSpeichern(dateiname, ms);
            pdfRenderer.PdfDocument.Close();
            MainInstance.AnzeigeNachrichtKurz("PDF erstellt");
        }
        /// <summary>
        /// Fills the first page with title, year, club address, creation date and author, then
        /// breaks to a new page so the content starts on page 2.
        /// </summary>
        private void HinzuTitelblatt(Section s, string titel, string jahr, string verein)
        {
            string strasse = MainInstance.ClubDaten[DB.IndexClubStrasse];
            string ort = MainInstance.ClubDaten[DB.IndexClubPlz] + " " + MainInstance.ClubDaten[DB.IndexClubOrt];
            // The current person's ID must be in PersonenIDs. IndexOf returns -1 otherwise, and
            // indexing PersonenDaten with it throws.
            int ix = MainInstance.PersonenIDs.IndexOf(DB.PersonID);
            string von = MainInstance.PersonenDaten[ix][DB.IndexPersonNachname] + ", " + MainInstance.PersonenDaten[ix][DB.IndexPersonVorname];
            Paragraph paragraph = s.AddParagraph();
            paragraph.Style = "Titel";
            paragraph.AddFormattedText(titel);

            Paragraph para2 = s.AddParagraph();
            para2.Style = "Titel";
            para2.AddFormattedText("Jahr:" + Environment.NewLine + jahr);

            Paragraph para3 = s.AddParagraph();
            para3.Style = "Verein";
            // Empty paragraphs in the Verein style act as vertical gaps between the blocks.
            para3.AddFormattedText("");

            Paragraph para4 = s.AddParagraph();
            para4.Style = "Verein";
            para4.AddFormattedText("Verein:" + Environment.NewLine + verein + Environment.NewLine
                + strasse + Environment.NewLine + ort + Environment.NewLine);
            Paragraph para7 = s.AddParagraph();
            para7.Style = "Verein";
            para7.AddFormattedText("");
            Paragraph para8 = s.AddParagraph();
            para8.Style = "Verein";
            para8.AddFormattedText("Erstellt am:" + Environment.NewLine + DateTime.Today.ToString("dd.MM.yyyy") + Environment.NewLine
                + "von " + von);

            s.AddPageBreak();
        }
        /// <summary>
        /// Writes a node and then, depth-first, all its descendants, one paragraph each, using the
        /// style "Ebene" plus the depth.
        /// </summary>
        private void HinzuText(Section s, UraniumNode node, int ebene)
        {
            string prefix = "";
            // Levels 1 to 3 get a leading "-". Level 0 keeps an empty prefix, so its text starts
            // with a single space.
            switch (ebene)
            {
                case 1:
                    prefix = "-";
                    break;
                case 2:
                    prefix = "-";
                    break;
                case 3:
                    prefix = "-";
                    break;
            }
            HinzuText(s, prefix + " " + node.Name, "Ebene" + ebene.ToString());
            foreach (UraniumNode n in node.Children)
            {
                HinzuText(s, n, ebene + 1);
            }
        }
        private void HinzuText(Section s, string txt, string style)
        {
            Paragraph paragraph = s.AddParagraph();
            paragraph.Style = style;
            paragraph.AddFormattedText(txt);
        }

        /// <summary>
        /// Widths are in centimetres. Alignment and font are set on the column, so every cell in it
        /// inherits them.
        /// </summary>
        private void HinzuSpalte(Table tabelle, double breite, ParagraphAlignment align)
        {
            Column spalte = tabelle.AddColumn(Unit.FromCentimeter(breite));
            spalte.Format.Alignment = align;
            spalte.Format.Font.Name = "OpenSans-Regular-Emb";
            spalte.Format.Font.Size = 12;
        }

        private void PickerJahr_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the placeholder entry and starts no load.
            if (PickerJahr.SelectedIndex > 0)
            {
                AnzeigeDaten();
            }
        }

        /// <summary>
        /// Uses the data of the last load as it stands. The year text comes straight from the
        /// picker, so with the placeholder still selected it goes into the file name and title
        /// page.
        /// </summary>
        private void ButtonEvaluation_Clicked(object sender, EventArgs e)
        {
            ErstellePDF("Bericht Evalution", PickerJahr.SelectedItem.ToString(), NodesAnnahme, ListeDetails, NodesAbgabe);
        }

        private void ButtonNachweis_Clicked(object sender, EventArgs e)
        {
            // The three lists are matched by position: blossoms appear under "Marihuana" with
            // "Angebaut", and hash under "Haschisch" with "Produziert".
            ErstellePDF("Nachweis Einhaltung", PickerJahr.SelectedItem.ToString(), new List<string>() { "Marihuana", "Haschisch" }, new List<string>() { "Angebaut", "Produziert" }, new List<List<BerichtZusammenfasung>>() { ListeBlüte, ListeHasch });
        }
    }
}
