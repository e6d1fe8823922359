// Stand-in for the package CommunityToolkit.Maui: its registration on the app builder.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
