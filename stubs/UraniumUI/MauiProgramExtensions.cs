// Stand-in for the packages UraniumUI and UraniumUI.Material: the builder hooks. The controls need no handlers or services.
namespace UraniumUI;

public static class MauiProgramExtensions
{
    public static MauiAppBuilder UseUraniumUI(this MauiAppBuilder builder) => builder;
}

public static class UraniumUIMaterialMauiProgramExtensions
{
    public static MauiAppBuilder UseUraniumUIMaterial(this MauiAppBuilder builder) => builder;
}
