namespace LANTATO.Tests;

public class VernichtungTests : IClassFixture<LagerProgramm>
{
    readonly LagerProgramm P;

    public VernichtungTests(LagerProgramm p) => P = p;

    string Zahl(string sql) => P.Wert(sql).TrimEnd('0').TrimEnd('.');

    /// <summary>Selects the items of a list with these texts, adds them with the button and unselects them.</summary>
    string Hinzu(int tab, string liste, string button, params string[] texte)
    {
        string tabelle = P.Send("tap ButtonTab " + tab);
        var zeilen = texte.Select(t => LagerProgramm.Zeile(tabelle, liste, t)).ToList();
        zeilen.ForEach(i => P.Send("select " + liste + " " + i));
        string bildschirm = P.Send("tap " + button);
        P.Send("tap ButtonTab " + tab);
        zeilen.ForEach(i => P.Send("select " + liste + " " + i));
        P.Send("tap ButtonTab 2");
        return bildschirm;
    }

    [Fact]
    public void PflanzenBestandSamenStecklingeUndMaterialWerdenVernichtet()
    {
        string samen = P.Wert("SELECT CONCAT(bestand_samen_regular, '/', bestand_steckling) FROM artikel WHERE id = 1");
        P.Seite("Vernichten");
        Hinzu(0, "PAVX", "ButtonHinzuCode1", P.Pflanzen[0], P.Pflanzen[1]);
        Hinzu(1, "BVX", "ButtonHinzuCode2", P.BlüteNiedrig, P.Trim, P.Hasch);
        P.Wähle("PickerSorten", "Sorte Eins (Züchter Eins) - Samen");
        P.Send("tap ButtonHinzuSorte");
        P.Wähle("PickerSorten", "Sorte Eins (Züchter Eins) - Stecklinge");
        P.Send("tap ButtonHinzuSorte");
        P.Wähle("PickerMaterial", "Dünger");
        string liste = P.Send("tap ButtonHinzuMaterial");
        Assert.Contains(P.Pflanzen[0] + " | Sorte Eins (Pflanze) | \"0\" | g (0g => für Vernichtung vormerken", liste);
        foreach (var (text, menge) in new[] { (P.Pflanzen[1], "40"), (P.BlüteNiedrig, "2"), (P.Trim, "1"), (P.Hasch, "0,5"), ("(Stecklinge)", "2"), ("Dünger", "1,5") })
            P.Send("type Entry1 " + LagerProgramm.Zeile(liste, "ALX", text) + " " + menge);
        P.Send("type Entry1#1 " + LagerProgramm.Zeile(liste, "ALX", "(Samen)") + " 1");

        string bildschirm = P.Send("tap ButtonAbschluss");

        Assert.Contains("Toast: Erfolgreich", bildschirm);
        Assert.Contains("ALX: 0 items", bildschirm);
        Assert.Equal("1", P.Wert("SELECT vernichtet FROM cannabis WHERE code = '" + P.Pflanzen[0] + "'"));
        Assert.Empty(P.Abfrage("SELECT raum_id FROM cannabis_has_raum WHERE cannabis_code = '" + P.Pflanzen[0] + "'"));
        Assert.Equal("2", P.Wert("SELECT vernichtet FROM cannabis WHERE code = '" + P.Pflanzen[1] + "'"));
        Assert.Equal("Vernichtung", P.Wert("SELECT aktion FROM tagebuch, tagebuch_has_cannabis WHERE tagebuch_datum = datum AND cannabis_code = '" + P.Pflanzen[1] + "' ORDER BY datum DESC"));
        // Destroyed with a weight, the plant leaves its room as one of 0 g does.
        Assert.DoesNotContain(P.Pflanzen[1], P.Send("tap ButtonTab 0"));
        Assert.Contains("Vegetativ | Pflanzen: | 1 | von |", P.Seite("Übersicht Räume"));
        var ausgang = P.Abfrage("SELECT CONCAT(IFNULL(cannabis_code, ''), IFNULL(bluete_code, ''), IFNULL(trim_code, ''), IFNULL(hasch_code, ''), IFNULL(art, '')), gewicht FROM warenausgang, warenausgang_has_artikel WHERE warenausgang_datum = datum AND vernichtung = 1 ORDER BY position")
            .Select(z => z[0] + " " + z[1]).ToList();
        Assert.Equal(new[] { P.Pflanzen[1] + " 40.00", P.BlüteNiedrig + " 2.00", P.Trim + " 1.00", P.Hasch + " 0.50", "R 1.00", "- 2.00" }, ausgang);
        Assert.Equal("28", Zahl("SELECT restgewicht FROM bluete WHERE code = '" + P.BlüteNiedrig + "'"));
        Assert.Equal("5", Zahl("SELECT restgewicht FROM trim WHERE code = '" + P.Trim + "'"));
        Assert.Equal("9.5", Zahl("SELECT restgewicht FROM hasch WHERE code = '" + P.Hasch + "'"));
        Assert.Equal(int.Parse(samen.Split('/')[0]) - 1 + "/" + (int.Parse(samen.Split('/')[1]) - 2), P.Wert("SELECT CONCAT(bestand_samen_regular, '/', bestand_steckling) FROM artikel WHERE id = 1"));
        Assert.Equal("3.5", Zahl("SELECT bestand FROM material WHERE name = 'Dünger'"));
    }

    [Fact]
    public void NachDemAbschlussLässtSichDerselbeCodeWiederWählen()
    {
        // Marked for destruction with 0 g, the plant stays in the list to be destroyed later.
        P.Seite("Vernichten");
        Hinzu(0, "PAVX", "ButtonHinzuCode1", P.Pflanzen[3]);
        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAbschluss"));

        string bildschirm = Hinzu(0, "PAVX", "ButtonHinzuCode1", P.Pflanzen[3]);

        Assert.DoesNotContain("Mind. 1 Code ist schon in der Liste", bildschirm);
        Assert.Contains(P.Pflanzen[3] + " | Sorte Eins (Pflanze)", bildschirm);
        P.Send("tap ButtonEntfernen 0");
    }

    [Fact]
    public void LeereListeUndÜberschrittenerBestandWerdenAbgelehnt()
    {
        P.Seite("Vernichten");
        Assert.Contains("Alert: Hinweis | Die Liste ist leer. Bitte Codes scannen und/oder Samen/Steckling und/oder Material hinzufügen", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        Hinzu(1, "BVX", "ButtonHinzuCode2", P.BlüteHoch);
        Hinzu(0, "PAVX", "ButtonHinzuCode1", P.Pflanzen[2]);
        P.Menge("ALX", P.Pflanzen[2], "500");
        P.Menge("ALX", P.BlüteHoch, "1000");

        Assert.Contains("Alert: Hinweis | Bei mindestens einer Mengeneingabe wurde der Bestand überschritten", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        P.Send("tap ButtonEntfernen " + LagerProgramm.Zeile(P.Send("show"), "ALX", P.BlüteHoch));
        P.Send("tap ButtonEntfernen 0");
        Assert.Contains("ALX: 0 items", P.Send("show"));
        Assert.NotEmpty(P.Abfrage("SELECT code FROM cannabis WHERE vernichtet = 0 AND code = '" + P.Pflanzen[2] + "'"));
    }

    [Fact]
    public void GescannteCodesErreichenDieListe()
    {
        P.Seite("Vernichten");
        P.Send("tap ButtonScan");
        Assert.Contains("Alert: Hinweis | Das Cannabis kann nicht mehr verwendet werden, da es schon verarbeitet wurde", P.Send("scan " + P.Pflanzen[4]));
        P.Send("answer Okay");
        P.Send("scan " + P.BlüteOhneWerte);

        string bildschirm = P.Send("tap ButtonOK");

        Assert.Contains(P.BlüteOhneWerte + " | Sorte Eins (Blüte) | \"0\" | von 5,00 g", bildschirm);
        P.Send("tap ButtonEntfernen 0");
    }
}
