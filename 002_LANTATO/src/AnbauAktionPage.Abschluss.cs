/*
 * Carries out the selected action on the plants, materials or codes the user has gathered, and
 * wires up the page's pickers and buttons. ButtonAktion_Clicked queues Abschluss on the main
 * thread. Abschluss picks the finish method for the action kind, and that method first runs
 * Kontrolle to validate the scan list ALScan and the picker list ALPicker before it calls the DB
 * methods. Each finish method reports -1 when validation stopped it, 0 when a database step failed
 * and 1 on success. Only on 1 does Abschluss clear the gathered input and refresh stock,
 * statistics and diary as the action requires. The other room held in AndererRaumID is set by the
 * second room picker and is read by the room change and harvest paths.
 */
using CommunityToolkit.Maui.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LANTATO;

public partial class AnbauAktionPage : ContentView
{
    /// <summary>
    /// Kontrolle has already shown a message when a finish method returns -1, so that result gets
    /// no further message here.
    /// </summary>
    private void Abschluss()
    {
        AktionsArt aa = HoleAktionsArt();
		if (aa != null)
		{
			// Stays -1 when the action kind matches no case, so nothing is cleared or refreshed.
			int Ergebnis = -1;
            bool UpdateBestand = false;
			bool UpdateStatistik = false;
			bool UpdateTagebuch = false;

            switch(aa.AktionArt)
			{
				case AppShell.AktionArt.Anbau: 
					Ergebnis = AbschlussAnbau(aa); 
					UpdateBestand = true; 
					UpdateStatistik = true; 
					UpdateTagebuch = true;
					break;

				case AppShell.AktionArt.Pflege: 
					Ergebnis = AbschlussPflege(aa); 
					UpdateBestand = true; 
					UpdateStatistik = true; 
					break;

				case AppShell.AktionArt.Umwandlung: 
					Ergebnis = AbschlussUmwandlung(aa); 
					UpdateBestand = true; 
					UpdateStatistik = true; 
					break;

				case AppShell.AktionArt.Raumwechsel: 
					Ergebnis = AbschlussRaumwechsel(aa);
					UpdateStatistik = true;
					UpdateTagebuch = true; 
					break;

                case AppShell.AktionArt.Ernte:
                    Ergebnis = AbschlussErnte(aa);
                    UpdateBestand = true;
                    UpdateStatistik = true;
                    UpdateTagebuch = true;
                    break;

                case AppShell.AktionArt.Trocknung:
                    Ergebnis = AbschlussTrocknung(aa, CheckBoxBlüteZusammen.IsChecked, CheckBoxTrimZusammen.IsChecked);
                    UpdateBestand = true;
                    UpdateStatistik = true;
                    UpdateTagebuch = true;
                    break;

                case AppShell.AktionArt.StecklingErzeugen:
                    Ergebnis = AbschlussStecklingErzeugen(aa);
                    UpdateBestand = true;
                    UpdateStatistik = true;
                    break;

                case AppShell.AktionArt.Vernichtung: 
					Ergebnis = AbschlussVernichtung(aa);
					UpdateBestand = true; 
					break;

            }

            // Input is cleared only on success, so after a failure the user can press the button
            // again with the same lists and text.
            if (Ergebnis == 1)
            {
                ALScan.Liste.Clear();
                ALPicker.Liste.Clear();
                SelectedItemsCS.Clear(); 
                AusgewählteCodes.Clear();
                EditorX.Text = "";
                MainInstance.AnzeigeNachrichtKurz("Erfolgreich");
                if (UpdateBestand) { MainInstance.AktualisierenBestand(); }
                if (UpdateStatistik) {
                    MainInstance.HoleCannabisStatus();
                    MainInstance.HoleRaumAuslastung();
                }                
                if (UpdateTagebuch) { DatenLadenAktuellerRaum(false, true); }
                PickerAktion.Zurücksetzen(false);
            }
            else if (Ergebnis == 0)
            {
                MainInstance.AnzeigeNachrichtLang("Aktion konnte nicht abgeschlossen werden. Bitte erneut abschließen.");
            }

        }
		
		// Runs whatever the result, including when HoleAktionsArt gives null, so the indicator
		// started by ButtonAktion_Clicked is always stopped.
		ActivityIndicator2.IsRunning = false;
    }

    /// <summary>
    /// Builds a new list of the scanned codes in scan order on each call, so the callers' diary
    /// entries list the codes in the order they were scanned.
    /// </summary>
    private List<string> GescannteCodes()
    {
        List<string> c = new List<string>();
        foreach (AktionDetails a in ALScan.Liste) { c.Add(a.Code); }
        return c;
    }

    /// <summary>
    /// Creates new plant codes in the current room for each sort on the picker list and queues a
    /// label for each code. Menge1 to Menge3 count plants taken from seed stock and Menge4 counts
    /// cuttings.
    /// </summary>
    private int AbschlussAnbau(AktionsArt aa)
    {
        if (!Kontrolle(aa, true, true)) { return -1; }

        DB.AktualisierungKosten(AktuelleRaumID, DateTime.Today);

        // The flag starts true and turns false once any room assignment or the diary entry fails.
        // The codes are kept either way, and the user is asked to repeat the room assignment
        // through a room change.
        bool FehlerRaum = true;
        List<string> NeueCodes = new List<string>();

        foreach (AktionDetails entry in ALPicker.Liste)
        {
            string SorteID = entry.ArtikelID;
            int Menge1 = (int)entry.Menge1;
            int Menge2 = (int)entry.Menge2;
            int Menge3 = (int)entry.Menge3;
            int Menge4 = (int)entry.Menge4;
            int TotalMütter = Menge1 + Menge2 + Menge3;

            // Example: Menge1 = 2, Menge2 = 1, Menge3 = 0 and Menge4 = 3 give TotalMütter = 3 and
            // ask for 6 codes.
            List<string> CodeListe = DB.HinzuCannabis(SorteID, TotalMütter + Menge4, Menge1, Menge2, Menge3, Menge4);
            if (CodeListe != null)
            {
                NeueCodes.AddRange(CodeListe);
                for (int i = 0; i < CodeListe.Count; i++)
                {
                    if (!DB.HinzuRaumCannabis(CodeListe[i], AktuelleRaumID)) { FehlerRaum = false; }

                    DruckInhalt dc = new DruckInhalt();
                    dc.Barcode = CodeListe[i];
                    dc.ArtikelName = entry.ArtikelName;
                    dc.Züchter = entry.ArtikelZüchter;
                    dc.Datum = DateTime.Today.ToString("dd.MM.yyyy");

                    // The flag is true for codes at index TotalMütter and above. With the numbers
                    // above, those are indices 3 to 5, the last Menge4 codes.
                    MainInstance.DruckenHinzuQR(dc, (i >= TotalMütter));
                }

                if (TotalMütter > 0)  //Bestand Sorten aktualisieren, nur wenn Mutter- oder Saatpflatnzen vorhanden sind (Stecklings-Menge ist außerhalb des Bestands)
                {DB.BestandsänderungSamen(SorteID, Menge1 * -1, Menge2 * -1, Menge3 * -1);}               
            }
            else { return 0; }
        }

        // A zero result comes back when no entry produced a code. A null code list also stops the
        // loop at once with 0, and later entries are not processed.
        if (NeueCodes.Count > 0)
        {
            if (!DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, NeueCodes, null, "", null, true)) { FehlerRaum = false; }
            if (!FehlerRaum) { MainInstance.AnzeigeNachrichtLang("Das Erstellen der Codes war erfolgreich\n\n. " +
                "Aber leider schlug die Raumzuweisung fehl.\n" + "Bitte die Aktion '" + AppShell.AktionArt.Raumwechsel.ToString() + "' ausführen."); }
            MainInstance.DruckAbschluss();
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Writes a care entry for the scanned plants, with the chosen materials or the free text. When
    /// materials were chosen, it also books their costs and lowers their stock.
    /// </summary>
    private int AbschlussPflege(AktionsArt aa)
    {
        if (Kontrolle(aa, true, true))
        {
            List<string> CodeListe = GescannteCodes();
            int Ergebnis = DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, CodeListe, (ALPicker.Liste.Count > 0 ? ALPicker.Liste : null), EditorX.Text, null, true) ? 1 : 0;

            if ((Ergebnis == 1) && (ALPicker.Liste.Count > 0))
            {
                DB.AktualisierungKosten(CodeListe, ALPicker.Liste);

                foreach (AktionDetails item in ALPicker.Liste)  //Bestand Material aktualisieren
                {
                    // Every chosen material must be in MaterialIDs["1"]. Otherwise IndexOf gives
                    // -1 and the lookup on the next line throws.
                    int MaterialPosition = MainInstance.MaterialIDs["1"].IndexOf(item.ArtikelID);  //1=Material
                    if (MainInstance.MaterialDaten["1"][MaterialPosition][DB.IndexMaterialBestandVerwaltung] == "1")  //1=Ja
                    {
                        // The factor converts the entered unit into the stock unit. Example:
                        // Menge1 = 2 with a factor of 1000 lowers the stock by 2000.
                        double Faktor = DB.EinheitenMultiplikator(MainInstance.MaterialDaten["1"][MaterialPosition][DB.IndexMaterialBestandEinheitID],item.EinheitID1);
                        DB.BestandsänderungMaterial(item.ArtikelID, item.Menge1*Faktor*-1);
                    }
                }                
            }
            return Ergebnis;
        }
        return -1;
    }

    /// <summary>
    /// Counts the scanned codes per sort and lowers the cutting stock by those counts before it
    /// writes the diary entry. Example: three scans of sort A and one of sort B give -3 for A and
    /// -1 for B.
    /// </summary>
    private int AbschlussUmwandlung(AktionsArt aa)
    {
        if (Kontrolle(aa, false, true))
        {
            Dictionary<string, int> Aufteilung = new Dictionary<string, int>();
            foreach (AktionDetails item in ALScan.Liste)  //Aufteilung nach Sorte
            {
                string SorteID = item.ArtikelID;
                if (Aufteilung.TryGetValue(SorteID, out int value)) { Aufteilung[SorteID]++; } else { Aufteilung.Add(SorteID, 1); }
            }

            foreach (string SorteID in Aufteilung.Keys)  //Bestand aktualisieren
            { DB.BestandsänderungSteckling(SorteID, Aufteilung[SorteID] * -1); }

            return DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, GescannteCodes(), null, "", null, true) ? 1 : 0;
        }
        return -1;
    }

    /// <summary>
    /// Moves each scanned plant into the current room. Kontrolle makes sure a source room was
    /// chosen in the other room picker.
    /// </summary>
    private int AbschlussRaumwechsel(AktionsArt aa)
    {
        if (Kontrolle(aa, false, true))
        {
            DateTime jetzt = DateTime.Today;

            // Costs of both rooms are updated up to today before any plant changes room.
            DB.AktualisierungKosten(AktuelleRaumID, jetzt);
            DB.AktualisierungKosten(AndererRaumID, jetzt);

            foreach (AktionDetails item in ALScan.Liste)
            {
                // Stops with 0 at the first plant that cannot be assigned, so plants assigned
                // before it stay in the current room.
                if (!DB.HinzuRaumCannabis(item.Code, AktuelleRaumID)) { return 0; }
            }

            return DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, GescannteCodes(), null, "", null, true) ? 1 : 0;
        }
        return -1;
    }

    /// <summary>
    /// Harvests each scanned plant and moves it into the drying room chosen in the other room
    /// picker. Harvested cuttings also count as a conversion.
    /// </summary>
    private int AbschlussErnte(AktionsArt aa)
    {
        if (Kontrolle(aa, false, true))
        {
            List<AktionDetails> Trocknungsliste = new List<AktionDetails>();
            Dictionary<string, int> Aufteilung = new Dictionary<string, int>();  //Aufteilung nach Sorte bei Stecklingen
            List<string> NeueStecklingscodes = new List<string>();  //für Umwandlung

            foreach (AktionDetails item in ALScan.Liste)
            {
                DB.ErnteCannabis(item.Code);

                // Only items with Menge1 above zero go on the list passed to DB.Vernichtung below.
                if (item.Menge1 > 0) { Trocknungsliste.Add(item); } //Bei Stecklingen ist Menge1=0, hier nicht mehr nötig

                if (item.IstSteckling)
                {
                    string SorteID = item.ArtikelID;
                    if (Aufteilung.TryGetValue(SorteID, out int value)) { Aufteilung[SorteID]++; }
                    else { Aufteilung.Add(SorteID, 1); }
                    NeueStecklingscodes.Add(item.Code);
                }


                if (!DB.HinzuRaumCannabis(item.Code, AndererRaumID)) { return 0; }
            }

            if (Trocknungsliste.Count > 0) { DB.Vernichtung(Trocknungsliste, false, false); }  //Alle Stecklinge aus Ernteliste entfernen

            foreach (string SorteID in Aufteilung.Keys)  //Bestand Stecklinge aktualisieren
            { DB.BestandsänderungSteckling(SorteID, Aufteilung[SorteID] * -1); }

            // Cuttings get an extra conversion entry in the current room, and their cutting stock
            // was lowered just above.
            if (NeueStecklingscodes.Count > 0) { DB.HinzuTagebuch(AppShell.AktionArt.Umwandlung.ToString(), AktuelleRaumID, NeueStecklingscodes, null, "", null, true); }  //Ernte von Stecklingen ist die Umwandung in Cannabis

            // The conditional applies to the result of &&, so both diary entries must succeed for
            // 1. When the first entry fails, the room change entry is not written.
            return DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, GescannteCodes(), null, "", null, true) &&
                DB.HinzuTagebuch(AppShell.AktionArt.Raumwechsel.ToString(), AndererRaumID, GescannteCodes(), null, "", null, true) ? 1 : 0;

        }
        return -1;
    }

    /// <summary>
    /// Turns the scanned plants of one sort into new codes for blossoms and for trim and prints a
    /// label for each new code. The two flags choose between a single combined code and one new
    /// code per plant.
    /// </summary>
    private int AbschlussTrocknung(AktionsArt aa, bool gesamtDruckBlüte, bool gesamtDruckTrim)
    {
        // A total trim weight, when one is entered, replaces the per-plant trim values. Kontrolle
        // then skips the check of Menge2.
        double GesamtTrim = MainInstance.TextToDouble(EntryGesamt, 0);
        if (!Kontrolle(aa, false, (GesamtTrim==0))) { return -1; }

        //Prüfung ob nur 1 Sorte ausgewählt wurde
        if (ALScan.Liste.GroupBy(x => x.ArtikelID).Count() > 1)
        {
            MainInstance.AnzeigeNachrichtLang("Eine Trocknung kann immer nur für 1 Sorte durchgeführt werden"); 
            return -1;  
        }
        DB.AktualisierungKosten(AktuelleRaumID, DateTime.Today);

        double Total = 0, TotalTrim=0;
        // The check above makes sure every scan shares this first item's ArtikelID.
        string SorteID = ALScan.Liste[0].ArtikelID;
        string SorteName= ALScan.Liste[0].ArtikelName;

        List<string> AlteCodes = GescannteCodes();
        List<string> NeueCodesBlüte = new List <string>();
        List<string> NeueCodesTrim = new List<string>();
        List<double> GewichtAlteCodes = new List<double>();
        List<double> GewichtAlteCodesTrim = new List<double>();
        List<AktionDetails> MüllCodes = new List<AktionDetails>();

        foreach (AktionDetails item in ALScan.Liste)
        {
            // Example: a total of 30 over 4 scanned plants gives 7.5 trim per plant. Without a
            // total, each plant's own Menge2 is used.
            double MengeTrimTatsächlich = (GesamtTrim == 0 ? item.Menge2 : (GesamtTrim / (ALScan.Liste.Count)));
            Total += item.Menge1;
            TotalTrim += MengeTrimTatsächlich;
            GewichtAlteCodes.Add(item.Menge1);
            GewichtAlteCodesTrim.Add(MengeTrimTatsächlich);
            // Plants with a Menge3 above zero are passed to DB.Vernichtung after the drying has
            // been booked.
            if (item.Menge3 > 0) { MüllCodes.Add(item); }
            // Each dried plant is taken out of its room before its new codes are created.
            DB.EntferneRaumCannabis(item.Code);
        }

        if (gesamtDruckBlüte) { NeueCodesBlüte = DB.HinzuBlüte(SorteID, new List<double> { Total }); }  //Totalmenge in 1 Code
        else { NeueCodesBlüte = DB.HinzuBlüte(SorteID, GewichtAlteCodes); }  //jeder Alte bekommt 1 neuen

        if (gesamtDruckTrim) { NeueCodesTrim = DB.HinzuTrim(SorteID, new List<double> { TotalTrim }); }  //Totalmenge in 1 Code
        else { NeueCodesTrim = DB.HinzuTrim(SorteID, GewichtAlteCodesTrim); } //jeder Alte bekommt 1 neuen

        // The old codes and both weight lists are in scan order, which pairs each old code with
        // its new codes by index.
        DB.TrocknungCannabis(AlteCodes, NeueCodesBlüte, GewichtAlteCodes, NeueCodesTrim, GewichtAlteCodesTrim);
        if (MüllCodes.Count > 0) { DB.Vernichtung(MüllCodes, true, false); }

        for (int i = 0; i < NeueCodesBlüte.Count; i++)  //Druck Blüten
        {
            DruckInhalt dc = new DruckInhalt();
            dc.Barcode = NeueCodesBlüte[i];
            dc.ArtikelName = SorteName;
            // Without the combined option, HinzuBlüte receives one weight per old code in scan
            // order. The new code at index i then belongs to AlteCodes[i].
            dc.BarcodeVorgänger = (gesamtDruckBlüte ? "" : AlteCodes[i]);
            dc.Datum= DateTime.Today.ToString("dd.MM.yyyy");
            MainInstance.DruckenHinzuQR(dc, false);
        }

        // The pairing by index in the trim labels follows the same rule as for blossoms.
        for (int i = 0; i < NeueCodesTrim.Count; i++)  //Druck Trim
        {
            DruckInhalt dc = new DruckInhalt();
            dc.Barcode = NeueCodesTrim[i];
            dc.ArtikelName = SorteName;
            dc.BarcodeVorgänger = (gesamtDruckTrim ? "" : AlteCodes[i]);
            dc.Datum = DateTime.Today.ToString("dd.MM.yyyy");
            MainInstance.DruckenHinzuQR(dc, false);
        }

        MainInstance.DruckAbschluss();

        return DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, GescannteCodes(), null, "", null, true) ? 1 : 0;
    }

    /// <summary>
    /// Adds cuttings to stock from the scanned mother plants, with Menge1 as the number of cuttings
    /// taken from each plant.
    /// </summary>
    private int AbschlussStecklingErzeugen(AktionsArt aa)
    {
        if (Kontrolle(aa, false, true))
        {
            Dictionary<string, double> Aufteilung = new Dictionary<string, double>();  //Aufteilung nach Sorte
            List<int> MengeListe = new List<int>();  //für das Tagebuch

            foreach (AktionDetails item in ALScan.Liste)
            {
                string SorteID = item.ArtikelID;
                // The amounts are summed as doubles per sort and truncated only when the stock is
                // booked. Example: 2 and 3 for sort A raise its cutting stock by 5.
                if (Aufteilung.TryGetValue(SorteID, out double value)) { Aufteilung[SorteID] += item.Menge1; } else { Aufteilung.Add(SorteID, item.Menge1); }
                
                // Each entry is truncated on its own and stays in scan order, which matches the
                // code list passed to the diary.
                MengeListe.Add((int)item.Menge1);
            }

            foreach (string SorteID in Aufteilung.Keys)  //Bestand aktualisieren
            { DB.BestandsänderungSteckling(SorteID, (int)Aufteilung[SorteID]); }

            return DB.HinzuTagebuch(aa.AktionArt.ToString(), AktuelleRaumID, GescannteCodes(), null, "", MengeListe, true) ? 1 : 0;
        }
        return -1;
    }

    /// <summary>
    /// Passes the scanned items to DB.Vernichtung ordered by the first character of their code.
    /// OrderBy is stable, so codes with the same first character keep their scan order. An empty
    /// code makes Substring throw.
    /// </summary>
    private int AbschlussVernichtung(AktionsArt aa)
    {
        if (Kontrolle(aa, false, true))
        {
			//Nach Anfangsbuchstaben sortieren
			return DB.Vernichtung(ALScan.Liste.OrderBy(x => x.Code.Substring(0, 1)).ToList(), false, true) ? 1 : 0;
        }
        return -1;
    }

    /// <summary>
    /// Runs its checks in order and shows the message of the first one that fails. Every caller
    /// passes both flags.
    /// </summary>
    private bool Kontrolle(AktionsArt aa, bool kontrolleBestand = false, bool kontrolleMenge2 = true)
    {
        // This rule applies when a picker list is expected but free text may replace it. Either
        // one is enough.
        if ((ALPicker.Liste.Count == 0) && aa.AuswahlListe && aa.Freitext && (EditorX.Text.Length == 0)) //Artikel muss gewählt oder freier Kommentar verfasst worden sein
        {
            string Nachricht = "Bitte " + LabelArtikel.Text + " auswählen und hinzufügen." + Environment.NewLine + "Oder einen freien Text eintragen.";
            MainInstance.AnzeigeNachrichtLang(Nachricht);
            return false;
        }
        if ((ALPicker.Liste.Count == 0) && aa.AuswahlListe && !aa.Freitext) //Liste muss befüllt sein
        {
            string Nachricht = "Bitte " + LabelArtikel.Text + " auswählen und hinzufügen.";
            MainInstance.AnzeigeNachrichtLang("Die Liste darf nicht leer.\n" + Nachricht);
            return false;
        }
        if ((ALScan.Liste.Count == 0) && aa.ScanFunktion)
        {
            MainInstance.AnzeigeNachrichtLang("Es wurde keine Codes gescannt");
            return false;
        }
        // Harvest needs a drying room and room change needs a source room. Both are chosen in the
        // other room picker.
        if ((aa.AktionArt == AppShell.AktionArt.Ernte) || (aa.AktionArt == AppShell.AktionArt.Raumwechsel))
        {
            if (PickerAndererRaum.SelectedIndex < 0)
            {
                string Nachricht = (aa.AktionArt == AppShell.AktionArt.Ernte ? "Es wurde kein Raum für die Trocknung ausgewählt" : "Es wurde kein Herkunftsraum der Pflanze ausgewählt");
                MainInstance.AnzeigeNachrichtLang(Nachricht);
                return false;
            }
        }


        //KONTROLLE LIST ODER MATERIALPICKER
        int Status = 0;
        // ALPicker is checked only when ALScan gave 0, so only the first problem found is
        // reported.
        if (ALScan.Liste.Count > 0) { Status = KontrolleHelfer(ALScan, aa, kontrolleBestand, kontrolleMenge2); }
        if ((Status == 0) && (ALPicker.Liste.Count > 0)) { Status = KontrolleHelfer(ALPicker, aa, kontrolleBestand, kontrolleMenge2); }  //Wenn an ALScan kein Fehler gefunden wurde, dann auch noch ALPicker kontrollieren

        // Status -1 means a value is out of range, 1 means stock is exceeded and -2 means the sum
        // is below the minimum. Any other status passes.
        if (Status == -1) { MainInstance.AnzeigeNachrichtLang("Mindestens ein Wert ist zu klein oder zu groß\n" + 
            "Wert 1 darf nicht kleiner sein als " + aa.MinMenge1.ToString() + " und nicht größer als " + aa.MaxMenge1.ToString() + " sein\n" + 
            "Wert 2 darf nicht kleiner sein als " + aa.MinMenge2.ToString() + " und nicht größer als " + aa.MaxMenge2.ToString() + " sein\n" + 
            "Wert 3 darf nicht kleiner sein als " + aa.MinMenge3.ToString() + " und nicht größer als " + aa.MaxMenge3.ToString() + " sein\n" +
            "Wert 4 darf nicht kleiner sein als " + aa.MinMenge4.ToString() + " und nicht größer als " + aa.MaxMenge4.ToString() + " sein\n"); }
        else if (Status == 1) { MainInstance.AnzeigeNachrichtLang("Mindestens ein Wert in der Liste übersteigt den Bestand"); }
        else if (Status == -2) { MainInstance.AnzeigeNachrichtLang("Die Summe der Menge darf nicht kleiner sein als " + aa.MinSumme.ToString() + " sein"); }
        else { return true; }

        return false;
    }

    /// <summary>
    /// Passes the limits of the action kind on to KontrolleListe of the given list and returns its
    /// status code unchanged.
    /// </summary>
    private int KontrolleHelfer(AktionsListe al, AktionsArt aa, bool kontrolleBestand, bool kontrolleMenge2)
    {
        return al.KontrolleListe(kontrolleBestand, aa.MinMenge1, aa.MinMenge2, aa.MinMenge3, aa.MinMenge4, aa.MinSumme, aa.MaxMenge1, aa.MaxMenge2, aa.MaxMenge3, aa.MaxMenge4, kontrolleMenge2);
    }

    //+++++++++++++++++++++++++++++++++++++++++++++++++For Navigation++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    //Für den Aufruf zu einem genaueren Raum
    public void WechselZuRaum(string raumID)
    {
        // An unknown ID gives -1, which leaves the room picker without a selection. Setting the
        // index raises PickerRaum_SelectedIndexChanged, which loads the room.
        int RaumPosition = MainInstance.RäumeIDs.IndexOf(raumID);
        PickerRaum.SelectedIndex = RaumPosition;
    }
    //+++++++++++++++++++++++++++++++++++++++++++++++++For Navigation++++++++++++++++++++++++++++++++++++++++++++++++++++++++

    private void PickerRaum_SelectedIndexChanged(object sender, EventArgs e)
    {
        RaumAusgewählt();
    }

    private void PickerAktion_SelectedIndexChanged(object sender, EventArgs e)
    {
        // UserInteraktion is false while the picker is being reset, so a reset does not start
        // AktionAusgewählt again.
        if (UserInteraktion) { AktionAusgewählt(); }  //verhindert ausführen bei PickerZurücksetzen();
    }

    private void PickerAndererRaum_SelectedIndexChanged(object sender, EventArgs e)  //Zielraum oder Raum des Containers
    {
        string RaumName = "";
        if (PickerAndererRaum.SelectedIndex >= 0)
        {
            RaumName = PickerAndererRaum.Text();
            int RaumPosition = MainInstance.RäumeNamen.IndexOf(RaumName);
            // Example: a name found at index 3 of RäumeNamen maps to the ID at index 2 of
            // RäumeIDs.
            AndererRaumID = MainInstance.RäumeIDs[RaumPosition-1];  //Hochzählung, weil bei den Raumnamen Room(1) steht. Bei RäumeIDs steht dort aber Room(0).
        }
        else
        {
            AndererRaumID = "";
        }
        AktionsArt aa = HoleAktionsArt();

        // For a room change, the other room is the source. Its data is loaded on a background
        // thread while the indicator runs, and scanning becomes possible.
        if (aa?.AktionArt == AppShell.AktionArt.Raumwechsel)  //Tagebuch Anzeigen im Raum, wo es herkommt
        {
            MainThread.BeginInvokeOnMainThread(() => { ActivityIndicator1.IsRunning = true; });
            new Thread(() => { DatenLadenAndererRaum(RaumName); }).Start();
            ButtonScannen.IsEnabled = true;
        }
    }

    private void ButtonHinzuArtikel_Clicked(object sender, EventArgs e)
    {
        AktionsArt aa = HoleAktionsArt();
		
		if (aa != null)
		{
			int Position = PickerArtikel.SelectedIndex;
			if (Position >= 0)
			{
				// The article tab follows the article kind: tab 1 for sorts and tab 2 for
				// consumables. Other article kinds do nothing.
				if (aa.ArtikelArt == AppShell.ArtikelArt.Cannabis)
				{
					TC.TabWechsel(1);
					HinzuSorte(Position);
				}
				else if (aa.ArtikelArt == AppShell.ArtikelArt.Verbrauch)
				{
					TC.TabWechsel(2);
					HinzuVerbrauchsmaterial(Position);
				}
			}
			else
			{
				if (aa.ArtikelArt == AppShell.ArtikelArt.Cannabis) { MainInstance.AnzeigeNachrichtLang("Es wurde keine Sorte ausgewählt"); }
				else if (aa.ArtikelArt == AppShell.ArtikelArt.Verbrauch) { MainInstance.AnzeigeNachrichtLang("Es wurde kein Verbrauchsmaterial ausgewählt"); }
			}
		}
    }

    private async void ButtonScannen_Clicked(object sender, EventArgs e)
    {        
        AktionsArt aa = HoleAktionsArt();

        if (aa != null)
        {
			WarPopup = true;
			// For a room change, the scanner works against the source room and not the current
			// room. ScannAbgeschlossen receives the result.
			ScannerPopup ScannPopup = new ScannerPopup(true, true, aa, this.Width, this.Height, ScannAbgeschlossen, (aa.AktionArt == AppShell.AktionArt.Raumwechsel ? AndererRaumID : AktuelleRaumID));
			await MP.ShowPopupAsync(ScannPopup);
		}
    }

    private void ButtonHinzuCode_Clicked(object sender, EventArgs e)
    {
        // Adds the plants selected in the list and switches to tab 1. With no selection only a
        // short message appears.
        if (SelectedItemsCS.Count > 0)
        {
            HinzuCode(null);
            TC.TabWechsel(1);
        }
        else { MainInstance.AnzeigeNachrichtKurz("Es wurde keine Pflanze ausgewählt"); }
    }

    private void ButtonAktion_Clicked(object sender, EventArgs e)
    {
        ActivityIndicator2.IsRunning = true;

        // Abschluss touches controls, so it is queued back onto the main thread. The click handler
        // returns first, after the indicator has been switched on.
        new Thread(() =>
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Abschluss();
            });
        }).Start();
    }

    private void ContentView_Loaded(object sender, EventArgs e)
    {
        // A room is selected through Zurücksetzen only when none is chosen yet, so a room set
        // earlier, for example through WechselZuRaum, is kept.
        if (PickerRaum.SelectedIndex<0) { PickerRaum.Zurücksetzen(false); }
    }
}
