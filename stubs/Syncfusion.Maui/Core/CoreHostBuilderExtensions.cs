// Stand-in for the package Syncfusion.Maui.Core: the builder hook. The drawer needs no handlers or services.
namespace Syncfusion.Maui.Core.Hosting;

public static class CoreHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
}
