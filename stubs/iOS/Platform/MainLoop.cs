// Stand-in for the iOS platform (UIKit main run loop): the main-thread dispatcher, its timers and
// the synchronization context of the thread that runs UIApplication.Main.
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Microsoft.Maui.Dispatching;

namespace UIKit;

internal sealed class MainLoop : IDispatcher
{
    readonly object gate = new();
    readonly PriorityQueue<Action, (long Due, long Seq)> queue = new();
    readonly Stopwatch clock = Stopwatch.StartNew();
    long seq;
    long lastBusy;
    bool busy;
    bool quit;

    public MainLoop()
    {
        Thread = Thread.CurrentThread;
    }

    public static MainLoop Current { get; set; }

    public Thread Thread { get; }

    public bool IsRunning => !quit;

    public bool IsDispatchRequired => Thread.CurrentThread != Thread;

    long Now => clock.ElapsedMilliseconds;

    public bool Dispatch(Action action) => Post(action, TimeSpan.Zero);

    public bool DispatchDelayed(TimeSpan delay, Action action) => Post(action, delay);

    public IDispatcherTimer CreateTimer() => new MainLoopTimer(this);

    public bool Post(Action action, TimeSpan delay)
    {
        ArgumentNullException.ThrowIfNull(action);
        lock (gate)
        {
            if (quit)
                return false;
            queue.Enqueue(action, (Now + (long)Math.Max(0, delay.TotalMilliseconds), seq++));
            Monitor.PulseAll(gate);
        }
        return true;
    }

    public void Run()
    {
        while (true)
        {
            Action next;
            lock (gate)
            {
                while (true)
                {
                    if (quit)
                        return;
                    if (queue.TryPeek(out _, out var first) && first.Due <= Now)
                    {
                        next = queue.Dequeue();
                        busy = true;
                        break;
                    }
                    int wait = queue.TryPeek(out _, out first) ? (int)Math.Max(1, first.Due - Now) : Timeout.Infinite;
                    Monitor.Wait(gate, wait);
                }
            }
            try
            {
                next();
            }
            catch (Exception ex)
            {
                // An exception from a queued action is reported and the loop keeps running,
                // whereas on iOS an unhandled exception on the main thread ends the app.
                Host.ReportException(ex);
            }
            lock (gate)
            {
                busy = false;
                lastBusy = Now;
                Monitor.PulseAll(gate);
            }
        }
    }

    public void Quit()
    {
        lock (gate)
        {
            quit = true;
            Monitor.PulseAll(gate);
        }
    }

    /// <summary>Nothing runs, nothing is due, and the last work ended at least quietMs ago.</summary>
    public bool IsIdle(int quietMs)
    {
        lock (gate)
        {
            if (busy || (queue.TryPeek(out _, out var first) && first.Due <= Now))
                return false;
            return Now - lastBusy >= quietMs;
        }
    }

    public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

    public T Invoke<T>(Func<T> func)
    {
        if (!IsDispatchRequired)
            return func();
        T result = default;
        ExceptionDispatchInfo error = null;
        using var done = new ManualResetEventSlim();
        bool posted = Post(() =>
        {
            try { result = func(); }
            catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
            finally { done.Set(); }
        }, TimeSpan.Zero);
        if (!posted)
            throw new InvalidOperationException("The program has ended.");
        while (!done.Wait(100))
            if (quit)
                throw new InvalidOperationException("The program has ended.");
        error?.Throw();
        return result;
    }
}

internal sealed class MainLoopTimer : IDispatcherTimer
{
    readonly MainLoop loop;
    int generation;

    public MainLoopTimer(MainLoop loop)
    {
        this.loop = loop;
    }

    public TimeSpan Interval { get; set; }

    public bool IsRepeating { get; set; } = true;

    public bool IsRunning { get; private set; }

    public event EventHandler Tick;

    public void Start()
    {
        if (IsRunning)
            return;
        IsRunning = true;
        Schedule(Interlocked.Increment(ref generation));
    }

    public void Stop()
    {
        IsRunning = false;
        Interlocked.Increment(ref generation);
    }

    /// <summary>
    /// Each repeat is posted only after Tick returns, so the period is Interval plus the handler's
    /// run time, whereas iOS drives the timer with a repeating NSTimer on a fixed schedule.
    /// </summary>
    void Schedule(int run) => loop.Post(() =>
    {
        if (run != Volatile.Read(ref generation))
            return;
        if (!IsRepeating)
            IsRunning = false;
        Tick?.Invoke(this, EventArgs.Empty);
        if (IsRunning && run == Volatile.Read(ref generation))
            Schedule(run);
    }, Interval);
}

internal sealed class MainLoopProvider : IDispatcherProvider
{
    public static readonly MainLoopProvider Instance = new();

    public IDispatcher GetForCurrentThread()
    {
        var loop = MainLoop.Current;
        return loop != null && Thread.CurrentThread == loop.Thread ? loop : null;
    }
}

internal sealed class MainLoopContext : SynchronizationContext
{
    readonly MainLoop loop;

    public MainLoopContext(MainLoop loop)
    {
        this.loop = loop;
    }

    public override void Post(SendOrPostCallback d, object state) => loop.Post(() => d(state), TimeSpan.Zero);

    public override void Send(SendOrPostCallback d, object state) => loop.Invoke(() => d(state));

    public override SynchronizationContext CreateCopy() => this;
}
