// Stand-in for the package CommunityToolkit.Maui (Popup): a popup that the platform shows over the
// page until it is closed.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using UIKit;

namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Popup : Element
{
    View content;
    TaskCompletionSource<object> shown;

    public View Content
    {
        get => content;
        set
        {
            if (content == value)
                return;
            if (content != null)
                RemoveLogicalChild(content);
            content = value;
            if (content != null)
                AddLogicalChild(content);
        }
    }

    /// <summary>
    /// This stub's Close takes no result, so the task from ShowPopupAsync always completes with
    /// null. The toolkit's Close(result) passes its result on to that task.
    /// </summary>
    public void Close()
    {
        if (!MainThread.IsMainThread)
        {
            MainThread.BeginInvokeOnMainThread(Close);
            return;
        }
        var result = shown;
        if (result == null)
            return;
        shown = null;
        PlatformHost.ClosePopup(this);
        Parent = null;
        result.TrySetResult(null);
    }

    internal Task<object> Open(Page page, CancellationToken token)
    {
        if (shown != null)
            throw new InvalidOperationException("The popup is already shown.");
        shown = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        var task = shown.Task;
        Parent = page;
        PlatformHost.OpenPopup(this, () => Content, page, Close);
        if (token.CanBeCanceled)
        {
            var registration = token.Register(Close);
            task.ContinueWith(_ => registration.Dispose(), TaskScheduler.Default);
        }
        return task;
    }
}

public static class PopupExtensions
{
    /// <summary>Shows the popup over the page; completes when the popup is closed.</summary>
    public static Task<object> ShowPopupAsync<TPopup>(this Page page, TPopup popup, CancellationToken token = default) where TPopup : Popup
    {
        ArgumentNullException.ThrowIfNull(page);
        ArgumentNullException.ThrowIfNull(popup);
        if (MainThread.IsMainThread)
            return popup.Open(page, token);
        return MainThread.InvokeOnMainThreadAsync(() => popup.Open(page, token));
    }
}
