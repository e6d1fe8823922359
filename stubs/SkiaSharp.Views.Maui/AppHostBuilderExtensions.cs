// Stand-in for the package SkiaSharp.Views.Maui: the builder hook. No SkiaSharp view is used, so nothing is registered.
namespace SkiaSharp.Views.Maui.Controls.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
}
