using System.Diagnostics;
using System.IO.Ports;
using System.Reflection;
using System.Text;

namespace LANTATO.Tests;

/// <summary>
/// The hardware scanner: "Scanner verbinden" in the drawer, and the reading path of Scanner and
/// MethodenOS's serial port. The scanner is a pseudo-terminal pair made by socat: the program opens
/// one end as its port, the test writes to the other end as the scanner does.
/// </summary>
public class ScannerTests : IClassFixture<Programm>
{
    readonly Programm P;
    static string Pflanze;

    public ScannerTests(Programm p)
    {
        P = p;
        // The constructor runs for each test, but setup runs only once on the shared program, so
        // the static Pflanze holds the code.
        if (!P.Send("show").Contains("Entry EntryLizenzschlüssel"))
            return;
        P.Angemeldet();
        UIKit.AppDriver.OnMainThread(() =>
        {
            var db = AppShell.Instance.DB;
            Pflanze = db.HinzuCannabis("1", 1, 1, 0, 0, 0)[0];
            db.HinzuRaumCannabis(Pflanze, "1");
            db.HinzuTagebuch("Anbau", "1", [Pflanze]);
        });
    }

    /// <summary>
    /// The scanner on a pseudo-terminal, connected as NavDrawerView.ScannerVerbinden does after the
    /// port was chosen, with the page receiver MainPage hands over after login.
    /// </summary>
    sealed class Gerät : IDisposable
    {
        /// <summary>
        /// Each device uses its own path, so leftover links from an earlier run cannot clash.
        /// </summary>
        readonly string Port = Path.Combine(Path.GetTempPath(), "lantato-scanner-" + Guid.NewGuid().ToString("N"));
        readonly Process Socat;

        public Gerät()
        {
            // socat links two raw pseudo-terminals without echo. Its -d -d log on stderr is read
            // and dropped so a full pipe never blocks it.
            Socat = Process.Start(new ProcessStartInfo("socat", ["-d", "-d", $"pty,raw,echo=0,link={Port}.1", $"pty,raw,echo=0,link={Port}.2"]) { RedirectStandardError = true });
            Socat.ErrorDataReceived += (_, _) => { };
            Socat.BeginErrorReadLine();
            // Waits up to 5 s (50 x 100 ms) for both links to appear.
            for (int i = 0; i < 50 && !(File.Exists(Port + ".1") && File.Exists(Port + ".2")); i++)
                Thread.Sleep(100);
            UIKit.AppDriver.OnMainThread(() =>
            {
                var sc = AppShell.Instance.SC;
                Assert.True(sc.ScannerConnectionCom(Port + ".1"));
                // A line cut off by a lost connection stays in the buffer of MethodenOS's one port.
                ((SerialPort)typeof(MethodenOS).GetField("SP", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DiscardInBuffer();
                // The receiver is set only after the stale buffer is cleared, so it sees only what
                // the test sends.
                sc.StartScannerCommunication(AppShell.Instance.MP.NDV.ScannAbgeschlossen);
            });
        }

        public void Senden(string text)
        {
            // Opened and closed for each write, so the bytes reach the terminal at once.
            using var f = new FileStream(Port + ".2", FileMode.Open, FileAccess.Write);
            f.Write(Encoding.ASCII.GetBytes(text));
        }

        public void Trennen()
        {
            if (!Socat.HasExited)
                Socat.Kill();
            // Trennen can run twice (from the test, then from Dispose). The HasExited check and
            // File.Delete, which ignores missing files, allow this.
            Socat.WaitForExit();
            File.Delete(Port + ".1");
            File.Delete(Port + ".2");
        }

        public void Dispose()
        {
            // Reading stops and the port closes before socat ends, so ending socat here does not
            // raise the connection-lost alert.
            UIKit.AppDriver.OnMainThread(() =>
            {
                AppShell.Instance.SC.StopScannerCommunication();
                MethodenOS.ClosePort();
            });
            Trennen();
        }
    }

    string Öffnen(int menü)
    {
        P.Send("tap NDV.ButtonHamburger");
        return P.Send("select NDV.CollectionViewMenü " + menü);
    }

    [Fact]
    public void ComPortOhneSeriellesGerätEndetInDerFehlermeldung()
    {
        // With no serial device present, the COM-Port choice must end in the failure alert.
        Assert.Empty(MethodenOS.GetComPorts());
        Assert.Contains("ActionSheet: Bitte Schnittstelle/Kommunikationsart auswählen [Bluetooth] [COM-Port] [Abbrechen]", Öffnen(25));
        Assert.Contains("Alert: Hinweis | Die Verbindung mit dem Scanner ist fehlgeschlagen", P.Send("answer COM-Port"));
        P.Send("answer Okay");
    }

    [Fact]
    public void BluetoothOhneGewähltesGerätUndAbbrechenEndenOhneMeldung()
    {
        Öffnen(25);
        Assert.DoesNotContain("Alert:", P.Send("answer Abbrechen"));
        Assert.Contains("ActionSheet: Bitte Schnittstelle/Kommunikationsart auswählen", Öffnen(25));
        string bildschirm = P.Send("answer Bluetooth");
        Assert.DoesNotContain("Alert:", bildschirm);
        Assert.DoesNotContain("Exception:", bildschirm);
    }

    [Fact]
    public void GescannterCodeKommtAufDieAngezeigteSeite()
    {
        using var scanner = new Gerät();
        Öffnen(9);
        scanner.Senden(Pflanze + "\r\n");
        // The code arrives on a reading thread, so the test waits for the screen instead of
        // checking it once.
        Assert.Contains(Pflanze + " | Sorte Eins (Pflanze)", P.WaitFor("CollectionView NDV.VP.ALX [0]"));
    }

    [Fact]
    public void CodesGehenAnDieScanseitenAnbauVerarbeitungWarenausgangUndÜbersichtPflanzen()
    {
        using var scanner = new Gerät();
        Öffnen(1);
        scanner.Senden(Pflanze + "\r\n");
        // Pages 1 and 2 need an action chosen before a code is taken.
        P.WaitFor("Alert: Hinweis | Bitte erst eine Aktion auswählen");
        P.Send("answer Okay");

        Öffnen(2);
        scanner.Senden(Pflanze + "\r\n");
        P.WaitFor("Alert: Hinweis | Bitte erst eine Aktion auswählen");
        P.Send("answer Okay");

        Öffnen(6);
        scanner.Senden(Pflanze + "\r\n");
        P.WaitFor("Alert: Hinweis | Cannabis kann hier nicht verwendet werden");
        P.Send("answer Okay");

        Öffnen(4);
        scanner.Senden(Pflanze + "\r\n");
        P.WaitFor("Label NDV.ÜPP.ÜHV.LabelCode: " + Pflanze);
    }

    [Fact]
    public void AufDerUntermenüseiteGehtDerCodeNichtAnDieVorigeSeite()
    {
        using var scanner = new Gerät();
        Öffnen(0);
        P.Send("tap ButtonMenü 0");
        P.Send("tap ButtonMenü 0");
        Assert.Contains("Label NDV.labelTitel: Anbau\n", P.Send("tap NDV.ButtonZurück"));
        // The page left by Zurück must not receive the code. The pause gives it time to arrive.
        scanner.Senden(Pflanze + "\r\n");
        Thread.Sleep(500);
        Assert.DoesNotContain("Alert:", P.Send("show"));
    }

    [Fact]
    public void LesefehlerMeldetDenVerlustDerVerbindung()
    {
        using var scanner = new Gerät();
        // An unfinished line, then the cut, makes the read fail. That failure is reported as a
        // lost connection.
        scanner.Senden("C1-");
        Thread.Sleep(300);
        scanner.Trennen();
        P.WaitFor("Alert: Hinweis | Verbindung zum Scanner verloren");
        P.Send("answer Okay");
    }
}
