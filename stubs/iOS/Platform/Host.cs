// Stand-in for the iOS platform (UIApplication's part): starts the app on the main loop, creates its
// window, shows dialogs, popups and messages, and runs the user's commands.
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace UIKit;

internal sealed class Question
{
    public string Line;
    public Func<string, string> Check;
    public string CancelValue;
    public TaskCompletionSource<string> Result;
}

internal sealed class OpenPopup
{
    public Element Popup;
    public Func<View> Content;
    public Page Owner;
    public Action Dismiss;
}

internal static class Host
{
    static readonly object sync = new();
    static readonly object executeGate = new();
    static readonly List<string> messages = new();
    static readonly List<string> newMessages = new();
    static readonly List<string> toasts = new();
    static readonly List<string> printed = new();
    static readonly List<string> errors = new();
    static readonly List<Question> questions = new();
    static readonly List<OpenPopup> popups = new();
    static MauiContext windowContext;

    /// <summary>Where the user's commands come from (standard input unless set; null: only AppDriver.Send).</summary>
    public static TextReader Input = Console.In;
    public static TextWriter Output;
    public static int QuietMs = 300;
    public static int MaxWaitMs = 20000;
    public static readonly ManualResetEventSlim Ready = new();

    public static MainLoop Loop { get; private set; }

    public static Window Window { get; private set; }

    public static bool IsRunning => Loop?.IsRunning == true && Ready.IsSet;

    public static IReadOnlyList<string> Messages { get { lock (sync) return messages.ToList(); } }
    public static IReadOnlyList<string> Toasts { get { lock (sync) return toasts.ToList(); } }
    public static IReadOnlyList<string> Printed { get { lock (sync) return printed.ToList(); } }
    public static IReadOnlyList<string> Errors { get { lock (sync) return errors.ToList(); } }

    /// <summary>
    /// Unlike UIApplication.Main, which does not return, this returns once the main loop quits, and
    /// it can be called again afterwards; each run starts with cleared messages, dialogs and
    /// popups.
    /// </summary>
    public static void Run(Type delegateType)
    {
        lock (sync)
        {
            if (Loop?.IsRunning == true)
                throw new InvalidOperationException("UIApplication.Main is already running.");
            messages.Clear();
            newMessages.Clear();
            toasts.Clear();
            printed.Clear();
            errors.Clear();
            questions.Clear();
            popups.Clear();
            Ready.Reset();
            Window = null;
            Loop = new MainLoop();
        }
        var loop = Loop;
        DeviceSetup.Install();
        MainLoop.Current = loop;
        DispatcherProvider.SetCurrent(MainLoopProvider.Instance);
        SynchronizationContext.SetSynchronizationContext(new MainLoopContext(loop));
        DeviceSetup.HookMainThread(loop);
        try
        {
            StartApp(delegateType);
        }
        catch
        {
            loop.Quit();
            throw;
        }
        Ready.Set();
        var input = Input;
        if (input != null)
        {
            if (Output == null)
                Console.OutputEncoding = Encoding.UTF8;
            var output = Output ?? Console.Out;
            new Thread(() => ReadCommands(input, output)) { IsBackground = true, Name = "Input" }.Start();
        }
        try
        {
            loop.Run();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(null);
        }
    }

    /// <summary>
    /// The app and its single window come straight from the delegate type; no native window is
    /// made, where iOS would create a UIWindow for it.
    /// </summary>
    static void StartApp(Type delegateType)
    {
        if (delegateType == null || !typeof(MauiUIApplicationDelegate).IsAssignableFrom(delegateType))
            throw new ArgumentException("The application delegate must derive from MauiUIApplicationDelegate.", nameof(delegateType));
        var appDelegate = (MauiUIApplicationDelegate)Activator.CreateInstance(delegateType, nonPublic: true);
        MauiApp mauiApp = appDelegate.BuildMauiApp();
        var appContext = new MauiContext(new StandInServices(mauiApp.Services));
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        if (application is Element applicationElement)
            applicationElement.Handler = new StandInHandler(appContext);
        var scope = mauiApp.Services.CreateScope();
        windowContext = new MauiContext(new StandInServices(scope.ServiceProvider));
        windowContext.Services.GetService<IDispatcher>();
        var window = application.CreateWindow(new ActivationState(windowContext));
        Window = window as Window ?? throw new InvalidOperationException("The application did not create a Microsoft.Maui.Controls.Window.");
        Window.DescendantAdded += (_, e) => GiveHandler(e.Element);
        Window.Handler = new StandInHandler(windowContext);
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(Window)
            ?? throw new MissingMemberException(nameof(Window), "AlertManager");
        alertManager.GetType().GetMethod("Subscribe", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(alertManager, null);
        GiveHandlers();
        window.Created();
        window.Activated();
    }

    static void GiveHandler(Element element)
    {
        if (element is Page page && page.Handler == null && windowContext != null)
            page.Handler = new StandInHandler(windowContext);
    }

    /// <summary>Every page in the window gets a handler, as the platform makes a view for each shown page.</summary>
    static void GiveHandlers()
    {
        if (Window == null)
            return;
        void Give(Page page)
        {
            if (page == null)
                return;
            GiveHandler(page);
            switch (page)
            {
                case NavigationPage navigation:
                    foreach (var p in navigation.Navigation.NavigationStack)
                        Give(p);
                    break;
                case FlyoutPage flyout:
                    Give(flyout.Flyout);
                    Give(flyout.Detail);
                    break;
                case MultiPage<Page> multi:
                    foreach (var p in multi.Children)
                        Give(p);
                    break;
            }
        }
        Give(Window.Page);
        foreach (var modal in Window.Navigation.ModalStack)
            Give(modal);
    }

    public static void Show(string line)
    {
        lock (sync)
        {
            messages.Add(line);
            newMessages.Add(line);
        }
    }

    public static void ShowToast(string text)
    {
        lock (sync)
            toasts.Add(text);
        Show("Toast: " + text);
    }

    public static void AddPrinted(string path)
    {
        lock (sync)
            printed.Add(path);
        Show("Drucker: " + path);
    }

    public static void ReportException(Exception ex)
    {
        while (ex is TargetInvocationException { InnerException: not null } || ex is AggregateException { InnerExceptions.Count: 1 })
            ex = ex.InnerException;
        string line = $"Exception: {ex.GetType().Name}: {ex.Message}";
        lock (sync)
            errors.Add(ex.ToString());
        Show(line);
        Console.Error.WriteLine(ex);
    }

    /// <summary>A dialog waiting for the user's answer; check returns an error text for a wrong answer.</summary>
    public static Task<string> Ask(string line, Func<string, string> check, string cancelValue)
    {
        // Nothing is drawn, unlike a UIAlertController. The task completes only through Answer,
        // CancelQuestion or Shutdown, and several questions can wait at once, with the newest
        // answered first.
        var question = new Question { Line = line, Check = check, CancelValue = cancelValue, Result = new TaskCompletionSource<string>() };
        lock (sync)
            questions.Add(question);
        return question.Result.Task;
    }

    public static bool HasQuestion { get { lock (sync) return questions.Count > 0; } }

    public static void Answer(string text)
    {
        Question question;
        lock (sync)
            question = questions.LastOrDefault();
        if (question == null)
            throw new CommandException("no dialog is waiting for an answer");
        string error = question.Check?.Invoke(text);
        if (error != null)
            throw new CommandException(error);
        lock (sync)
            questions.Remove(question);
        question.Result.TrySetResult(text);
    }

    public static bool CancelQuestion()
    {
        Question question;
        lock (sync)
        {
            question = questions.LastOrDefault();
            if (question == null)
                return false;
            questions.Remove(question);
        }
        question.Result.TrySetResult(question.CancelValue);
        return true;
    }

    public static OpenPopup TopPopup { get { lock (sync) return popups.LastOrDefault(); } }

    public static void AddPopup(OpenPopup popup)
    {
        lock (sync)
            popups.Add(popup);
    }

    public static void RemovePopup(Element popup)
    {
        lock (sync)
            popups.RemoveAll(p => p.Popup == popup);
    }

    public static void WaitIdle()
    {
        var loop = Loop;
        if (loop == null || !loop.IsDispatchRequired)
            return;
        var watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < MaxWaitMs && loop.IsRunning)
        {
            if (loop.IsIdle(QuietMs) || (HasQuestion && loop.IsIdle(50)))
                return;
            Thread.Sleep(10);
        }
    }

    /// <summary>The screen as text; messages shown since the last screen are printed once.</summary>
    public static string RenderScreen(string error = null)
    {
        var loop = Loop ?? throw new InvalidOperationException("The program is not running.");
        return loop.Invoke(() =>
        {
            GiveHandlers();
            var screen = Screen.Build();
            List<string> shown, asked;
            lock (sync)
            {
                shown = newMessages.ToList();
                newMessages.Clear();
                asked = questions.Select(q => q.Line).Reverse().ToList();
            }
            if (error != null)
                shown.Add("Error: " + error);
            return screen.Render(shown, asked);
        });
    }

    /// <summary>Runs one command line on the main thread, waits until the app is idle, and returns the screen.</summary>
    public static string Execute(string line)
    {
        var loop = Loop;
        if (loop == null || !loop.IsRunning)
            throw new InvalidOperationException("The program is not running.");
        if (!loop.IsDispatchRequired)
            throw new InvalidOperationException("Commands come from the user, not from the main thread.");
        lock (executeGate)
        {
            string error = null;
            Action device = null;
            try
            {
                var command = Command.Parse(line);
                if (command.Verb == "quit")
                {
                    Shutdown();
                    return "";
                }
                device = loop.Invoke(() => Commands.Run(command));
            }
            catch (CommandException ex)
            {
                error = ex.Message;
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            device?.Invoke();
            WaitIdle();
            return RenderScreen(error);
        }
    }

    public static void Shutdown()
    {
        var loop = Loop;
        if (loop == null || !loop.IsRunning)
            return;
        loop.Invoke(() =>
        {
            IWindow window = Window;
            try
            {
                if (Window?.IsActivated == true)
                    window.Deactivated();
                window?.Stopped();
                window?.Destroying();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            lock (sync)
                foreach (var question in questions)
                    question.Result.TrySetCanceled();
            loop.Quit();
        });
    }

    static void ReadCommands(TextReader input, TextWriter output)
    {
        try
        {
            WaitIdle();
            output.Write(RenderScreen() + "\n");
            output.Flush();
            string line;
            while ((line = input.ReadLine()) != null && Loop.IsRunning)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith('#'))
                    continue;
                output.WriteLine("> " + line);
                if (line == "quit")
                    break;
                output.Write(Execute(line) + "\n");
                output.Flush();
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
        Shutdown();
    }
}

internal sealed class CommandException : Exception
{
    public CommandException(string message) : base(message)
    {
    }
}
