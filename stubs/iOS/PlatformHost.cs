// Stand-in for the iOS platform (the services its other stand-ins reach): screen messages, toasts,
// popups over a page, the camera and the folders beside the app data.
using Microsoft.Maui.Controls;

namespace UIKit;

/// <summary>A camera view on the screen; the platform calls Detect off the UI thread on "scan CODE".</summary>
public interface IScanCamera
{
    void Detect(string code);
}

public static class PlatformHost
{
    /// <summary>Shows a line on the screen (printed once, kept in AppDriver.Messages).</summary>
    public static void Show(string line) => Host.Show(line);

    public static void ShowToast(string text) => Host.ShowToast(text);

    /// <summary>Puts a popup over the screen until ClosePopup; dismiss is what "back" does to it.</summary>
    public static void OpenPopup(Element popup, Func<View> content, Page owner, Action dismiss) =>
        Host.AddPopup(new OpenPopup { Popup = popup, Content = content, Owner = owner, Dismiss = dismiss });

    public static void ClosePopup(Element popup) => Host.RemovePopup(popup);

    /// <summary>A folder beside the app data folder (e.g. "Dateien"), created when missing.</summary>
    public static string FolderBesideAppData(string name) => DeviceSetup.FolderBesideAppData(name);
}
