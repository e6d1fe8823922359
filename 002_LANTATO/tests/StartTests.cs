namespace LANTATO.Tests;

public class StartTests : IClassFixture<Programm>
{
    readonly Programm P;

    public StartTests(Programm p) => P = p;

    [Fact]
    public void ProgrammStartetAufDerLizenzseiteUndLehntJedenSchlüsselAb()
    {
        string bildschirm = P.Send("show");
        Assert.Contains("Entry EntryLizenzschlüssel", bildschirm);

        Assert.DoesNotContain("Alert:", P.Send("tap OK"));

        P.Send("type EntryLizenzschlüssel LANTATO-1234");
        Assert.Contains("Alert: Hinweis | Lizenzschlüssel wurde nicht gefunden", P.Send("tap OK"));
        Assert.Contains("Entry EntryLizenzschlüssel", P.Send("answer Okay"));
    }
}
