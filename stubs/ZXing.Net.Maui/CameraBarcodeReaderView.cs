// Stand-in for the package ZXing.Net.Maui.Controls: the camera view. The camera is a device: the
// platform tells a view on the screen which code it sees ("scan CODE"), and the view raises
// BarcodesDetected on that camera thread, off the UI thread.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using UIKit;
using ZXing.Net.Maui;

namespace ZXing.Net.Maui.Controls;

public class CameraBarcodeReaderView : View, IScanCamera
{
    public BarcodeReaderOptions Options { get; set; }

    public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

    void IScanCamera.Detect(string code) =>
        BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult(code) }));
}

public static class CameraViewExtensions
{
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder, bool useCamera, bool useGenerator) => builder;
}
