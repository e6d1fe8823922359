// Stand-in for the iOS platform (UIKit printing): the printer keeps a numbered copy of each printed
// file in the folder "Drucker" beside the app data and shows its path on the screen.
using Foundation;

namespace UIKit;

public enum UIPrintInfoOutputType
{
    General,
}

public class UIPrintInfo
{
    UIPrintInfo()
    {
    }

    public static UIPrintInfo PrintInfo => new();

    public UIPrintInfoOutputType OutputType { get; set; }

    public string JobName { get; set; }
}

public delegate void UIPrintInteractionCompletionHandler(UIPrintInteractionController printInteractionController, bool completed, NSError error);

public class UIPrintInteractionController
{
    static readonly object gate = new();

    UIPrintInteractionController()
    {
    }

    public static UIPrintInteractionController SharedPrintController { get; } = new();

    public NSObject PrintingItem { get; set; }

    public UIPrintInfo PrintInfo { get; set; }

    public bool ShowsPageRange { get; set; }

    /// <summary>
    /// Unlike UIKit, which shows a print dialog for the user to choose a printer and confirm, this
    /// stub prints at once without asking, ignores animated, PrintInfo and ShowsPageRange, and
    /// accepts only an NSUrl that names an existing file.
    /// </summary>
    public bool Present(bool animated, UIPrintInteractionCompletionHandler completionHandler)
    {
        string source = (PrintingItem as NSUrl)?.FilePath;
        NSError error = null;
        if (source == null || !File.Exists(source))
            error = new NSError("Nothing to print: " + source);
        else
        {
            try
            {
                string target;
                lock (gate)
                {
                    string folder = DeviceSetup.FolderBesideAppData("Drucker");
                    int number = Directory.GetFiles(folder).Length + 1;
                    do
                        target = Path.Combine(folder, $"{number++:D4}_{Path.GetFileName(source)}");
                    while (File.Exists(target));
                    File.Copy(source, target);
                }
                Host.AddPrinted(target);
            }
            catch (IOException ex)
            {
                error = new NSError(ex.Message);
            }
        }
        if (error != null)
            Host.Show("Drucker: " + error.Description);
        void Complete() => completionHandler?.Invoke(this, error == null, error);
        if (MainLoop.Current?.IsRunning == true)
            MainLoop.Current.Dispatch(Complete);
        else
            Complete();
        return true;
    }
}
