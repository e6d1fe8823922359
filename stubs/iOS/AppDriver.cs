// Stand-in for the iOS platform (a user at the device, for in-process tests): starts
// UIApplication.Main on a new thread that becomes the main thread, and feeds it the commands that
// otherwise come from standard input. One program runs at a time; Start is idempotent while it
// runs, and after Quit the next Start runs Main again in the same process.
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UIKit;

public static class AppDriver
{
    static readonly object gate = new();

    public static bool IsRunning => Host.IsRunning;

    /// <summary>How long the main loop must be quiet before the screen is printed (default 300 ms).</summary>
    public static TimeSpan QuietTime
    {
        get => TimeSpan.FromMilliseconds(Host.QuietMs);
        set => Host.QuietMs = (int)value.TotalMilliseconds;
    }

    /// <summary>The longest wait for the app to become quiet after a command (default 20 s).</summary>
    public static TimeSpan MaxWait
    {
        get => TimeSpan.FromMilliseconds(Host.MaxWaitMs);
        set => Host.MaxWaitMs = (int)value.TotalMilliseconds;
    }

    /// <summary>
    /// The command source UIApplication.Main reads (default: standard input; Start sets it to null, so
    /// commands come from Send only). A TextReader here feeds a script; the screens go to Output
    /// (default: standard output).
    /// </summary>
    public static TextReader Input
    {
        get => Host.Input;
        set => Host.Input = value;
    }

    public static TextWriter Output
    {
        get => Host.Output;
        set => Host.Output = value;
    }

    /// <summary>Runs UIApplication.Main(args, null, appDelegateType) on a new main thread; returns the first screen.</summary>
    public static string Start(Type appDelegateType, params string[] args) =>
        Start(() => UIApplication.Main(args ?? Array.Empty<string>(), null, appDelegateType));

    /// <summary>Runs main (e.g. the app's Program.Main, which calls UIApplication.Main) on a new main thread; returns the first screen.</summary>
    public static string Start(Action main)
    {
        lock (gate)
        {
            if (IsRunning)
                return Screen();
            Host.Input = null;
            Host.Ready.Reset();
            ExceptionDispatchInfo failure = null;
            using var ended = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try { main(); }
                catch (Exception ex) { failure = ExceptionDispatchInfo.Capture(ex is TargetInvocationException { InnerException: not null } ? ex.InnerException : ex); }
                finally { ended.Set(); }
            }) { IsBackground = true, Name = "Main" };
            thread.Start();
            WaitHandle.WaitAny(new[] { Host.Ready.WaitHandle, ended.WaitHandle }, TimeSpan.FromMinutes(2));
            if (!Host.Ready.IsSet)
            {
                failure?.Throw();
                throw new InvalidOperationException("The program did not start (UIApplication.Main was not reached or did not finish its start).");
            }
            return Screen();
        }
    }

    /// <summary>Runs one command (see UIApplication.cs), waits until the app is idle and returns the screen printed after it.</summary>
    public static string Send(string command) => Host.Execute(command);

    /// <summary>The current screen, once the app is idle (messages since the last screen included).</summary>
    public static string Screen()
    {
        Host.WaitIdle();
        return Host.RenderScreen();
    }

    /// <summary>Waits until the screen contains text; returns that screen or throws TimeoutException with the last one.</summary>
    public static string WaitFor(string text, TimeSpan? timeout = null)
    {
        var watch = Stopwatch.StartNew();
        var limit = timeout ?? TimeSpan.FromSeconds(30);
        while (true)
        {
            string screen = Screen();
            if (screen.Contains(text, StringComparison.Ordinal))
                return screen;
            if (watch.Elapsed > limit)
                throw new TimeoutException($"\"{text}\" did not appear within {limit.TotalSeconds:0} s. Last screen:\n{screen}");
            Thread.Sleep(100);
        }
    }

    /// <summary>Runs action on the main thread and waits for it; its exception is rethrown here.</summary>
    public static void OnMainThread(Action action) => Running.Invoke(action);

    public static T OnMainThread<T>(Func<T> func) => Running.Invoke(func);

    /// <summary>Everything the platform showed as a message line, in order (toasts, browser, printer, saved files, exceptions).</summary>
    public static IReadOnlyList<string> Messages => Host.Messages;

    public static IReadOnlyList<string> Toasts => Host.Toasts;

    /// <summary>The copies the printer made, in the folder "Drucker" beside the app data.</summary>
    public static IReadOnlyList<string> PrintedFiles => Host.Printed;

    /// <summary>Exceptions that reached the main loop unhandled (full text).</summary>
    public static IReadOnlyList<string> Errors => Host.Errors;

    /// <summary>Ends UIApplication.Main (window stopped and destroyed).</summary>
    public static void Quit()
    {
        lock (gate)
            Host.Shutdown();
    }

    static MainLoop Running => Host.Loop is { IsRunning: true } loop ? loop : throw new InvalidOperationException("The program is not running.");
}
