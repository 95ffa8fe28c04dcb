/*
 * Routes delegates to one stored WPF dispatcher, running them inline when the caller already owns
 * its thread and posting or blocking otherwise. EnsureDispatcherRunning must run first, normally
 * on the UI thread, because every dispatch method calls VerifyDispatcher and throws
 * InvalidOperationException while no dispatcher is stored.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

/// <summary>
/// Provides extended dispatcher functionality.
/// </summary>
public static class UiDispatcher
{
    /// <summary>
    /// Hidden from debugger variable windows; it is read only through GetDispatcher and written
    /// only through SetDispatcher.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static Dispatcher StoredDispatcher { get; set; }

    /// <summary>
    /// Fire-and-forget: on the dispatcher's thread the action finishes before this returns, while
    /// from any other thread it is queued and the caller continues at once.
    /// </summary>
    public static void RunOnUi(Action action)
    {
        VerifyDispatcher();
        if (GetDispatcher().CheckAccess())
        {
            action();
        }
        else
        {
            GetDispatcher().BeginInvoke(action);
        }
    }

    private static void VerifyDispatcher()
    {
        if (GetDispatcher() == null)
        {
            throw new InvalidOperationException(StringResolver.ResolveString(2108075052));
        }
    }

    public static DispatcherOperation PostWithSendPriority(Action action)
    {
        VerifyDispatcher();
        return GetDispatcher().BeginInvoke(action, DispatcherPriority.Send);
    }

    public static DispatcherOperation PostWithPriority(Action action, DispatcherPriority priority)
    {
        VerifyDispatcher();
        return GetDispatcher().BeginInvoke(action, priority);
    }

    /// <summary>
    /// Unlike RunOnUi, this returns only after the action has finished, whichever thread calls it.
    /// </summary>
    public static void InvokeOnUi(Action action)
    {
        VerifyDispatcher();
        if (GetDispatcher().CheckAccess())
        {
            action();
        }
        else
        {
            GetDispatcher().Invoke(action);
        }
    }

    public static void InvokeBlocking(Action action)
    {
        VerifyDispatcher();
        GetDispatcher().Invoke(action);
    }

    public static void InvokeWithPriority(Action action, DispatcherPriority priority)
    {
        VerifyDispatcher();
        GetDispatcher().Invoke(action, priority, CancellationToken.None);
    }

    /// <summary>
    /// Always uses Send priority; InvokeWithPriorityCancellable takes the priority as an argument
    /// instead.
    /// </summary>
    public static void InvokeCancellable(Action action, CancellationToken token)
    {
        VerifyDispatcher();
        GetDispatcher().Invoke(action, DispatcherPriority.Send, token);
    }

    public static void InvokeWithPriorityCancellable(Action action, DispatcherPriority priority, CancellationToken token)
    {
        VerifyDispatcher();
        GetDispatcher().Invoke(action, priority, token);
    }

    public static T InvokeForResult<T>(Func<T> func, DispatcherPriority priority)
    {
        VerifyDispatcher();
        return GetDispatcher().Invoke(func, priority, CancellationToken.None);
    }

    public static void EnsureDispatcherRunning()
    {
        // A stored dispatcher whose thread is still alive is kept; otherwise
        // Dispatcher.CurrentDispatcher binds the calling thread, creating a dispatcher for it if
        // it has none.
        if (GetDispatcher() != null && GetDispatcher().Thread.IsAlive) return;
        SetDispatcher(Dispatcher.CurrentDispatcher);
    }

    /// <summary>
    /// After this, every dispatch method throws until EnsureDispatcherRunning stores a dispatcher
    /// again.
    /// </summary>
    public static void ClearDispatcher()
    {
        SetDispatcher(null);
    }

    public static Dispatcher GetDispatcher()
    {
        return StoredDispatcher;
    }

    private static void SetDispatcher(Dispatcher value)
    {
        StoredDispatcher = value;
    }
}
