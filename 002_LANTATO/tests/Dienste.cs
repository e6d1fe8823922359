using System.Diagnostics;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANTATO.Tests;

/// <summary>
/// The stand-in servers of stubs/dienste.sh (started by test.sh); tests reach them on this machine.
/// </summary>
static class Dienste
{
    public static readonly string Repo = SucheRepo();

    static Dienste()
    {
        if (Environment.GetEnvironmentVariable("WEB_SERVICE") == null)
            Environment.SetEnvironmentVariable("WEB_SERVICE", "http://127.0.0.1:5080/");
        if (Environment.GetEnvironmentVariable("FTP_SERVER") == null)
            Environment.SetEnvironmentVariable("FTP_SERVER", "127.0.0.1:2121");
    }

    /// <summary>
    /// An empty club database: schema and seed rows only.
    /// </summary>
    public static void NeueDatenbank()
    {
        var p = Process.Start(new ProcessStartInfo("bash", [Path.Combine(Repo, "stubs", "dienste.sh"), "neu"]) { RedirectStandardOutput = true, RedirectStandardError = true });
        p.StandardOutput.ReadToEnd();
        string fehler = p.StandardError.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, fehler);
    }

    static string SucheRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "LANTATO.sln")))
            dir = dir.Parent;
        return dir.FullName;
    }
}
