using System.Reflection;
using UIKit;

namespace LANTATO.Tests;

/// <summary>
/// The program, started once per test class through Program.Main on the platform stand-in, on an
/// empty club database and a fresh app data folder. Tests drive it as a user does.
/// </summary>
public class Programm : IDisposable
{
    public readonly string Daten = Path.Combine(Path.GetTempPath(), "lantato-test-" + Guid.NewGuid().ToString("N"));

    public Programm()
    {
        Dienste.NeueDatenbank();
        Environment.SetEnvironmentVariable("LANTATO_DATEN", Daten);
        AppDriver.Start(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [Array.Empty<string>()]));
    }

    public string Send(string befehl) => AppDriver.Send(befehl);

    public string WaitFor(string text) => AppDriver.WaitFor(text);

    /// <summary>
    /// Goes on from LoginPage.Start as a passed licence check would (the stand-in holds no licence).
    /// </summary>
    public string HinterLizenz()
    {
        AppDriver.OnMainThread(() =>
        {
            typeof(LoginPage).GetField("LizenzOK", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(LoginPage.Instance, true);
            typeof(LoginPage).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(LoginPage.Instance, null);
        });
        return AppDriver.Screen();
    }

    /// <summary>
    /// First run on the empty club database (club, staff member "anna" with all rights, breeder,
    /// strain), which logs the new staff member in; returns the start page.
    /// </summary>
    public string Angemeldet()
    {
        HinterLizenz();
        Send("type EntryVerein Grüner Daumen e.V.");
        Send("type EntryVorname Anna");
        Send("type EntryNachname Admin");
        Send("date DateGeburt 1990-01-02");
        Send("type EntryAnmeldung anna");
        Send("type EntryNeu1 geheim");
        Send("type EntryNeu2 geheim");
        Send("type EntryZüchter Züchter Eins");
        Send("type EntrySorte Sorte Eins");
        Send("tap Speichern");
        return WaitFor("NDV.labelTitel: Startseite");
    }

    /// <summary>
    /// The program's next start: quits it and starts it again on the same database and app data
    /// folder; returns the first screen.
    /// </summary>
    public string Neustart()
    {
        AppDriver.Quit();
        return AppDriver.Start(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [Array.Empty<string>()]));
    }

    /// <summary>
    /// The next start, and the staff member logging in on the login page; returns the screen after
    /// "Anmelden".
    /// </summary>
    public string NeustartMitAnmeldung(string benutzer = "anna", string passwort = "geheim")
    {
        Neustart();
        HinterLizenz();
        Send("type EntryBenutzer " + benutzer);
        Send("type EntryPasswort " + passwort);
        return Send("tap Anmelden");
    }

    public void Dispose()
    {
        AppDriver.Quit();
        Environment.SetEnvironmentVariable("LANTATO_DATEN", null);
    }
}

/// <summary>The program after the first run, with anna logged in.</summary>
public class AngemeldetesProgramm : Programm
{
    public AngemeldetesProgramm() => Angemeldet();
}
