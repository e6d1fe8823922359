// Stand-in for the package CommunityToolkit.Maui (Toast): a short message on the platform's screen.
using CommunityToolkit.Maui.Core;
using UIKit;

namespace CommunityToolkit.Maui.Alerts;

public class Toast : IToast
{
    readonly string text;

    Toast(string text)
    {
        this.text = text;
    }

    public static IToast Make(string message, ToastDuration duration, double textSize) => new Toast(message);

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        PlatformHost.ShowToast(text);
        return Task.CompletedTask;
    }
}
