/*
 * Checks that the label designs chosen in the settings reach the printer as readable codes. The
 * test picks a barcode design, prints a test label, saves the settings, and adds a plant on the
 * growing page. It then decodes each printed PDF through Etikett.Codes, which finds every embedded
 * JPEG, decodes it to RGBA pixels with SkiaSharp and reads the code with ZXing.
 */
using System.Text;
using SkiaSharp;
using UIKit;
using ZXing;
using ZXing.Common;

namespace LANTATO.Tests;

/// <summary>
/// Labels (DruckCode): the design chosen in the settings per code type, handed to the printer.
/// </summary>
public class EtikettenTests : IClassFixture<Programm>
{
    readonly Programm P;

    public EtikettenTests(Programm p) => P = p;

    [Fact]
    public void BarcodeDesignsAusDenEinstellungenDruckenLesbareEtiketten()
    {
        P.Angemeldet();
        Anbau.Bestand();
        Assert.Contains("PickerDruckTrim: [0] Kein Druck, [1] 50x80 mm mit QR-Code *, [2] 50x25 mm mit QR-Code, [3] 50x80 mm mit Barcode, [4] 50x25 mm mit Barcode", P.Öffne("Einstellungen"));
        P.Send("pick PickerDruckTrim 4");
        Assert.Contains("Drucker:", P.Send("tap ButtonAusdruck"));
        // The test print encodes the design's own name as CODE_128, and its JPEG has 3 colour
        // components, matching the declared RGB.
        Assert.Equal([("CODE_128", "50x25 mm mit Barcode", 3)], Etikett.Codes(AppDriver.PrintedFiles[^1]));
        P.Send("pick PickerDruckCannabis 3");
        Assert.Contains("Alert: Hinweis | Alle Einstellungen wurden gespeichert", P.Send("tap ButtonSpeichern"));
        P.Send("answer Okay");
        Assert.Equal(["Barcode_50_80", "Barcode_50_25"], Anbau.Abfrage("SELECT druck_cannabis, druck_trim FROM einstellungen")[0]);

        Anbau.Seite(P, 1, 1);
        P.Send("pick PickerArtikel 1");
        P.Send("tap ButtonHinzuArtikel");
        P.Send("type Entry1 0 1");
        Assert.Contains("Drucker:", P.Send("tap ButtonAktion"));
        string code = Anbau.Abfrage("SELECT code FROM cannabis")[0][0];
        Assert.Equal([("CODE_128", code, 3)], Etikett.Codes(AppDriver.PrintedFiles[^1]));
    }
}

/// <summary>
/// Reads a printed label PDF: per page its code image (a JPEG), read as a scanner would, and the
/// number of colour components the JPEG holds (the PDF declares its images as RGB).
/// </summary>
static class Etikett
{
    public static List<(string Format, string Text, int Komponenten)> Codes(string pdf)
    {
        var liste = new List<(string, string, int)>();
        byte[] daten = File.ReadAllBytes(pdf);
        string text = Encoding.Latin1.GetString(daten);
        // Each /DCTDecode marks one JPEG image. The search resumes one character past the previous
        // hit, so the images are visited in file order.
        for (int i = text.IndexOf("/DCTDecode"); i >= 0; i = text.IndexOf("/DCTDecode", i + 1))
        {
            Assert.Contains("/ColorSpace /DeviceRGB", text.Substring(i, text.IndexOf("stream", i) - i));
            // The JPEG bytes lie between "stream" plus its newline (7 characters) and the newline
            // before "endstream". Latin-1 maps each byte to one character, so text positions equal
            // byte offsets.
            int start = text.IndexOf("stream\n", i) + 7, ende = text.IndexOf("\nendstream", start);
            byte[] jpeg = daten[start..ende];
            int sof = text.IndexOf("\xFF\xC0", start);
            using var bild = SKBitmap.Decode(jpeg).Copy(SKColorType.Rgba8888);
            var quelle = new RGBLuminanceSource(bild.Bytes, bild.Width, bild.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
            var ergebnis = new MultiFormatReader().decode(new BinaryBitmap(new HybridBinarizer(quelle)), new Dictionary<DecodeHintType, object> { [DecodeHintType.TRY_HARDER] = true });
            // The component count sits 9 bytes after the FF C0 marker: 2 marker bytes, then 2
            // length, 1 precision, 2 height and 2 width. A failed decode leaves format and text
            // null.
            liste.Add((ergebnis?.BarcodeFormat.ToString(), ergebnis?.Text, daten[sof + 9]));
        }
        return liste;
    }
}
