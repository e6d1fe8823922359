// Stand-in for the package ZXing.Net.Bindings.SkiaSharp: renders a ZXing bit matrix as black modules on white into an SKBitmap.
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.SkiaSharp.Rendering;

/// <summary>
/// Colors are fixed black on white; the ZXing renderer's Foreground and Background properties do
/// not exist here.
/// </summary>
public class SKBitmapRenderer : IBarcodeRenderer<global::SkiaSharp.SKBitmap>
{
    public global::SkiaSharp.SKBitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        => Render(matrix, format, content, null);

    public global::SkiaSharp.SKBitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
    {
        int width = Math.Max(matrix.Width, options?.Width ?? 0);
        int height = Math.Max(matrix.Height, options?.Height ?? 0);
        var pixels = new global::SkiaSharp.SKColor[width * height];
        for (int y = 0; y < height; y++)
        {
            int row = y * matrix.Height / height;
            for (int x = 0; x < width; x++)
                pixels[y * width + x] = matrix[x * matrix.Width / width, row] ? global::SkiaSharp.SKColors.Black : global::SkiaSharp.SKColors.White;
        }
        return new global::SkiaSharp.SKBitmap(width, height) { Pixels = pixels };
    }
}
