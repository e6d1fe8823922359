/*
 * Builds the MAUI app. It gives PdfSharpCore a font resolver and fixes the culture to German for
 * the current and all new threads. It then registers the App class, the community toolkit, the
 * Syncfusion, SkiaSharp and UraniumUI controls, two Open Sans fonts and the barcode reader before
 * building.
 */
using CommunityToolkit.Maui;
using System.Globalization;
using Syncfusion.Maui.Core.Hosting;
using SkiaSharp.Views.Maui.Controls.Hosting;
using LANTATO;
using UraniumUI;
using ZXing.Net.Maui.Controls;

using UraniumUI.Material.Controls;

namespace LANTATO
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            // The ??= keeps a resolver that is already set instead of replacing it.
            PdfSharpCore.Fonts.GlobalFontSettings.FontResolver ??= new FileFontResolver();
            // Numbers are shown and read with a decimal comma throughout the app, on every device.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .ConfigureSyncfusionCore()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias by which styles and controls pick the font.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

                })
                .UseBarcodeReader(true, false)
                .UseSkiaSharp()
                .UseUraniumUI()
                .UseUraniumUIMaterial()
                ;
            return builder.Build();
        }
    }
}
