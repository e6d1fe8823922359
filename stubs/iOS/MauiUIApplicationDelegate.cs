// Stand-in for MAUI's iOS-only application delegate (Microsoft.Maui.MauiUIApplicationDelegate).
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui;

public abstract class MauiUIApplicationDelegate
{
    protected abstract MauiApp CreateMauiApp();

    internal MauiApp BuildMauiApp() => CreateMauiApp();
}
