// Stand-in for the package ZXing.Net.Maui: detected codes and the reader's options.
namespace ZXing.Net.Maui;

/// <summary>
/// Only two formats exist here; the ZXing.Net.Maui enum lists many more.
/// </summary>
[Flags]
public enum BarcodeFormat
{
    QrCode = 1 << 0,
    Ean13 = 1 << 1,
}

public static class BarcodeFormats
{
    public const BarcodeFormat All = BarcodeFormat.QrCode | BarcodeFormat.Ean13;
}

public record BarcodeReaderOptions
{
    public BarcodeFormat Formats { get; init; }

    public bool AutoRotate { get; init; }

    public bool Multiple { get; init; }
}

public record BarcodeResult(string Value);

public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results)
    {
        Results = results;
    }

    public BarcodeResult[] Results { get; }
}
