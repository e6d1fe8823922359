namespace LANTATO.Tests;

public class TransportTests : IClassFixture<LagerProgramm>
{
    readonly LagerProgramm P;

    public TransportTests(LagerProgramm p) => P = p;

    [Fact]
    public void TransportVonPflanzenWirdEingetragenUndAufgelistet()
    {
        P.Seite("Transport");
        P.Wähle("PickerRaum", "Vegetativ");
        string liste = P.Send("show");
        int[] zeilen = [LagerProgramm.Zeile(liste, "PAVX", P.Pflanzen[0]), LagerProgramm.Zeile(liste, "PAVX", P.Pflanzen[1])];
        foreach (int i in zeilen)
            P.Send("select PAVX " + i);
        Assert.Contains("ALX: 2 items", P.Send("tap ButtonHinzuCode"));
        P.Send("tap ButtonTab 0");
        foreach (int i in zeilen)
            P.Send("select PAVX " + i);
        P.Send("type EntryZiel Außenlager Nord");

        Assert.Contains("Toast: Erfolgreich", P.Send("tap ButtonAbschluss"));

        var eintrag = P.Abfrage("SELECT raum_id, freitext, cannabis_code FROM tagebuch, tagebuch_has_cannabis WHERE tagebuch_datum = datum AND aktion = 'Transport' ORDER BY cannabis_code");
        Assert.Equal(new[] { "1", "Außenlager Nord", P.Pflanzen[0] }, eintrag[0]);
        Assert.Equal(P.Pflanzen[1], eintrag[1][2]);
        string transporte = P.Send("tap ButtonTab 2");
        Assert.Matches(@"HVX \[0\]: 2x \| Datum: \| .* \| Aktion: \| Transport \| Wer: \| Anna Admin \| Raum: \| Vegetativ \|.* Außenlager Nord", transporte);
    }

    [Fact]
    public void OhneCodesOderZielWirdNichtsEingetragen()
    {
        P.Seite("Transport");
        P.Wähle("PickerRaum", "Bitte auswählen");
        P.Send("type EntryZiel \"\"");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonScan"));
        P.Send("answer Okay");
        P.Wähle("PickerRaum", "Blüte");
        Assert.Contains("Alert: Hinweis | Die Liste ist leer. Bitte Codes scannen oder aus der Liste auswählen", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        P.Send("select PAVX 0");
        P.Send("tap ButtonHinzuCode");
        Assert.Contains("Alert: Hinweis | Es wurden nicht alle Pflichtfelder ausgefüllt", P.Send("tap ButtonAbschluss"));
        P.Send("answer Okay");
        P.Send("tap ButtonTab 0");
        P.Send("select PAVX 0");

        Assert.Empty(P.Abfrage("SELECT lfd_nr FROM tagebuch WHERE aktion = 'Transport' AND raum_id = 2"));
        P.Wähle("PickerRaum", "Bitte auswählen");
    }

    [Fact]
    public void GescannteCodesErreichenDieListe()
    {
        P.Seite("Transport");
        P.Wähle("PickerRaum", "Vegetativ");
        P.Send("tap ButtonScan");
        Assert.Contains("Alert: Hinweis | Blüten können hier nicht verwendet werden", P.Send("scan " + P.BlüteNiedrig));
        P.Send("answer Okay");
        P.Send("scan " + P.Pflanzen[2]);

        string bildschirm = P.Send("tap ButtonOK");

        Assert.Contains("ALX: 1 items", bildschirm);
        Assert.Contains(P.Pflanzen[2] + " | Sorte Eins (Pflanze)", bildschirm);
        P.Wähle("PickerRaum", "Bitte auswählen");
    }
}
