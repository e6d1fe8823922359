/*
 * Builds PDF files for labels and leaflet forms with PdfSharpCore and hands them to the operating
 * system's print routine. Druck owns the output path and fixes the call order: ErstelleSharpPDF
 * opens a FileStream and PdfDocument, the caller adds pages, AbschlussSharpPDF closes both, and
 * StartDruck passes the finished file path to MethodenOS.Print. Its constructor flag creates
 * either a DruckCode, which draws one label page per DruckInhalt with a QR or Code 128 image
 * rendered through ZXing and SkiaSharp, or a DruckBeipack, which lays out leaflet front and back
 * pages from club data and AktionDetails. DesignDetails and DesignText hold the fixed label
 * layouts, FileFontResolver serves one embedded font, and KonverterDouble formats numbers with a
 * dot for data binding.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using MigraDocCore.DocumentObjectModel;
using static MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using SkiaSharp;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
using ZXing.SkiaSharp.Rendering;

namespace LANTATO;

public class Druck
{
    public AppShell MainInstance;
    private string PfadDruckPDF = "";
    public DruckCode DC;
    public DruckBeipack DB;

    /// <summary>
    /// Only one of DC and DB is created and the other stays null, so callers must use the helper
    /// that matches the code flag they passed.
    /// </summary>
    public Druck(string pfadDruckPDF, bool code)
    {
        MainInstance = AppShell.Instance;
        PfadDruckPDF = pfadDruckPDF;
        if (code)
            DC = new DruckCode(this);
        else
            DB = new DruckBeipack(this);
    }

    public PdfDocument ErstelleSharpPDF(out FileStream fs)
    {
        // Registers the code page encodings with .NET before any PdfDocument is created, so the
        // PDF library can resolve encodings beyond the built-in set.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        try
        {
            // FileMode.Create overwrites an existing file. If the file is locked, for example
            // still open in a viewer, or the folder is not writable, the constructor throws, and
            // the catch returns null for both outputs; DruckenCode and ErstelleBeipackzettel test
            // that null.
            fs = new FileStream(PfadDruckPDF, FileMode.Create);
            return new PdfDocument(fs);
        }
        catch
        {
            fs = null;
            return null;
        }
    }

    /// <summary>
    /// Closing the document writes the PDF into the stream given to its constructor, and closing
    /// the stream afterwards completes the file, so both must finish before StartDruck hands the
    /// path on.
    /// </summary>
    public void AbschlussSharpPDF(PdfDocument doc, FileStream fs)
    {
        PdfDocumentRenderer pdfRenderer = new(true);
        doc.Close();
        fs.Close();
    }

    /// <summary>
    /// Passes only the file path to the print routine, so the PDF must already be closed by
    /// AbschlussSharpPDF.
    /// </summary>
    public async void StartDruck()
    {
        MethodenOS Butler = new();
        Butler.Print(PfadDruckPDF);
    }
}

/// <summary>
/// Font resolver for PdfSharpCore: every face name is answered with the same embedded font
/// resource, so bold or italic requests get no separate font file.
/// </summary>
public class FileFontResolver : IFontResolver
{
    public FileFontResolver() { }

    public string? DefaultFontName => "OpenSans-Regular";

    /// <summary>
    /// faceName is not used; each call reads the manifest resource named by AppShell.PfadFont in
    /// full and returns its bytes.
    /// </summary>
    public byte[] GetFont(string faceName)
    {
        using StreamReader reader = new(
            typeof(FileFontResolver).GetTypeInfo().Assembly.GetManifestResourceStream(AppShell.PfadFont)
        );

        using MemoryStream ms = new();
        reader.BaseStream.CopyTo(ms);

        return ms.ToArray();
    }

    /// <summary>
    /// isBold and isItalic are ignored; the family name is passed back unchanged as the face name,
    /// which GetFont then receives.
    /// </summary>
    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        return new FontResolverInfo(familyName);
    }
}

/// <summary>
/// Draws label pages: for each label, ErstelleBild renders the code image into XBild, and
/// NeueSeiteSharpPDF places that image and the text fields on a new page sized by the chosen
/// design.
/// </summary>
public class DruckCode
{
    Druck D;
    XImage XBild;
    MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.IImageSource IS;

    /// <summary>
    /// KeinDruck carries only a display text in DesignAufbau; the other four entries hold a
    /// complete label layout.
    /// </summary>
    public enum Design
    {
        KeinDruck,
        QR_50_80,
        QR_50_25,
        Barcode_50_80,
        Barcode_50_25
    }

    /// <summary>
    /// Page sizes are in millimetres, image and code sizes in Skia pixels, and DesignText positions
    /// in PDF points from the page's top left. Example for QR_50_80: a 250-pixel QR image is drawn
    /// at (-35, -35) into a 200 by 315 bitmap, so its pixels 35 to 234 show and its first 35 rows
    /// and columns are cropped. For Barcode_50_80, BildHöhe 280 / 3 is integer division, giving 93,
    /// the same height ErstelleBarcode produces.
    /// </summary>
    public Dictionary<Design, DesignDetails> DesignAufbau { get; private set; } = new()
    {
        { Design.KeinDruck, new() { Anzeigetext = "Kein Druck" } },
        {
            Design.QR_50_80,
            new()
            {
                Anzeigetext = "50x80 mm mit QR-Code",
                DokumentBreite = 50,
                DokumentHöhe = 80,
                BildBreite = 200,
                BildHöhe = 200 + 115,
                Barcode = false,
                CodeBreite = 250,
                CodeMargin = -35,
                Hash = new(10, 5, 140),
                ArtikelName = new(16, 5, 140 + 25),
                ArtikelZusatz = new(10, 5, 140 + 35),
                ZüchterName = new(12, 5, 140 + 60),
                VorgängerText = new(10, 5, 140 + 50),
                VorgängerCode = new(10, 5, 140 + 60),
                Datum = new(12, 5, 140 + 80)
            }
        },
        {
            Design.QR_50_25,
            new()
            {
                Anzeigetext = "50x25 mm mit QR-Code",
                DokumentBreite = 50,
                DokumentHöhe = 25,
                BildBreite = 200,
                BildHöhe = 100,
                Barcode = false,
                CodeBreite = 110,
                CodeMargin = -15,
                Hash = new(6, 5, 50 + 10),
                ArtikelName = new(12, 50 + 5, 5 + 10),
                ArtikelZusatz = new(6, 50 + 5, 5 + 17),
                ZüchterName = new(9, 50 + 5, 5 + 30),
                Datum = new(9, 50 + 5, 5 + 45),
                VorgängerText = new(6, 50 + 5, 5 + 26),
                VorgängerCode = new(6, 50 + 5, 5 + 33)
            }
        },
        {
            Design.Barcode_50_80,
            new()
            {
                Anzeigetext = "50x80 mm mit Barcode",
                DokumentBreite = 50,
                DokumentHöhe = 80,
                BildBreite = 280,
                BildHöhe = 280 / 3,
                Barcode = true,
                CodeBreite = 280,
                CodeMargin = 0,
                Hash = new(10, 5, 140),
                ArtikelName = new(16, 5, 140 + 25),
                ArtikelZusatz = new(10, 5, 140 + 35),
                ZüchterName = new(12, 5, 140 + 60),
                VorgängerText = new(10, 5, 140 + 50),
                VorgängerCode = new(10, 5, 140 + 60),
                Datum = new(12, 5, 140 + 80)
            }
        },
        {
            Design.Barcode_50_25,
            new()
            {
                Anzeigetext = "50x25 mm mit Barcode",
                DokumentBreite = 50,
                DokumentHöhe = 25,
                BildBreite = 280,
                BildHöhe = 40,
                Barcode = true,
                CodeBreite = 280,
                CodeMargin = 0,
                Hash = new(6, 5, 20 + 7),
                ArtikelName = new(9, 5, 20 + 17),
                ArtikelZusatz = new(6, 5, 20 + 24),
                ZüchterName = new(6, 5, 20 + 32),
                VorgängerText = new(6, 5, 20 + 32),
                VorgängerCode = new(6, 45, 20 + 32),
                Datum = new(6, 5, 20 + 40)
            }
        }
    };

    public DruckCode(Druck d)
    {
        D = d;
    }

    /// <summary>
    /// ErstelleBild must run before each NeueSeiteSharpPDF call, because the page draws XBild and
    /// then disposes it; the next label rebuilds it.
    /// </summary>
    public void DruckenCode(Design design, List<DruckInhalt> inhalte)
    {
        // The indexer throws KeyNotFoundException for a design missing from DesignAufbau; all five
        // enum values have an entry.
        DesignDetails dd = DesignAufbau[design];
        PdfDocument sDoc = D.ErstelleSharpPDF(out FileStream fs);
        if (sDoc != null)
        {
            foreach (DruckInhalt di in inhalte)
            {
                ErstelleBild(dd, di.Barcode);
                NeueSeiteSharpPDF(
                    sDoc,
                    dd,
                    di.Barcode,
                    di.ArtikelName,
                    di.ArtikelZusatz,
                    di.Züchter,
                    di.BarcodeVorgänger,
                    di.Datum,
                    di.Datumstext
                );
            }
            D.AbschlussSharpPDF(sDoc, fs);
            D.StartDruck();
        }
        else
        {
            // Shown when ErstelleSharpPDF returned null because the file could not be opened;
            // nothing is printed in that case.
            D.MainInstance.AnzeigeNachrichtLang(
                "Drucken nicht möglich."
                    + Environment.NewLine
                    + "Mögliche Gründe: "
                    + Environment.NewLine
                    + "- letztes Druckfenster ist noch offen"
                    + Environment.NewLine
                    + "- die temporäre PDF ist durch ein anderes Programm geöffnet"
                    + Environment.NewLine
                    + "- Keine Berechtigung zum Erstellen von PDF's im Programmverzeichnis",
                false
            );
        }
    }

    /// <summary>
    /// Renders the code into an opaque RGB bitmap on a white background and encodes it once
    /// as a JPEG at quality 100; XBild reads its image from these encoded bytes.
    /// </summary>
    void ErstelleBild(DesignDetails dd, string barcode)
    {
        SKBitmap b = new SKBitmap(dd.BildBreite, dd.BildHöhe, SKColorType.Rgba8888, SKAlphaType.Opaque);
        XBild = null;

        using (SKCanvas canvas = new SKCanvas(b))
        {
            using (SKPaint paint = new SKPaint())
            {
                canvas.Clear(SKColors.White);
                // The code image is drawn at (CodeMargin, CodeMargin); a negative margin shifts it
                // up and left, cutting off its top and left edges.
                if (dd.Barcode)
                    canvas.DrawBitmap(
                        ErstelleBarcode(barcode, dd.CodeBreite),
                        new SKPoint(dd.CodeMargin, dd.CodeMargin)
                    );
                else
                    canvas.DrawBitmap(ErstelleQR(barcode, dd.CodeBreite), new SKPoint(dd.CodeMargin, dd.CodeMargin));

                SKData encoded = b.Encode(SKEncodedImageFormat.Jpeg, 100);
                // AsStream(false) means disposing this stream leaves the shared SKData alive, so
                // the encoded bytes stay readable for XImage.
                XBild = XImage.FromStream(() => encoded.AsStream(false));
                IS = MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes.ImageSource.FromStream("Bild", () => encoded.AsStream(true), 100);
            }
        }
    }

    private SKBitmap ErstelleQR(string barcode, int größe)
    {
        BarcodeWriter<SKBitmap> writer = new();
        writer.Format = BarcodeFormat.QR_CODE;
        writer.Options = new EncodingOptions { Height = größe, Width = größe, PureBarcode = true };
        writer.Renderer = new SKBitmapRenderer();

        return writer.Write(barcode);
    }

    /// <summary>
    /// The Code 128 image is a third as high as it is wide, by integer division: 280 gives 93
    /// pixels, which fills Barcode_50_80's 93-pixel bitmap but is cut to the 40-pixel bitmap of
    /// Barcode_50_25.
    /// </summary>
    private SKBitmap ErstelleBarcode(string barcode, int größe)
    {
        BarcodeWriter<SKBitmap> writer = new();
        writer.Format = BarcodeFormat.CODE_128;
        writer.Options = new EncodingOptions { Height = größe / 3, Width = größe, PureBarcode = true };
        writer.Renderer = new SKBitmapRenderer();

        return writer.Write(barcode);
    }

    void ZeichneText(SKCanvas canvas, SKPaint paint, DesignText design, string text)
    {
        paint.TextSize = design.Schriftgröße;
        canvas.DrawText(text, design.PosX, design.PosY, paint);
    }

    void NeueSeiteSharpPDF(
        PdfDocument doc,
        DesignDetails dd,
        string barcode,
        string artikelname,
        string artikelzusatz,
        string züchtername,
        string vorgängerCode,
        string datum,
        string datumstext
    )
    {
        // add a page
        PdfPage pdfPage = doc.AddPage();
        // Millimetres are converted to points: 50 mm gives about 141.7 points and 80 mm about
        // 226.8 points.
        pdfPage.Width = XUnit.FromMillimeter(dd.DokumentBreite);
        pdfPage.Height = XUnit.FromMillimeter(dd.DokumentHöhe);

        XGraphics gfx = XGraphics.FromPdfPage(pdfPage);
        gfx.MUH = PdfFontEncoding.Unicode;

        // A Code 128 is wider than the label at the image's 96 dpi, so it is drawn to the label's width.
        if (dd.Barcode)
            gfx.DrawImage(XBild, 0, 0, pdfPage.Width.Point, pdfPage.Width.Point * dd.BildHöhe / dd.BildBreite);
        else
            gfx.DrawImage(XBild, 0, 0);

        HinzuText(gfx, dd.Hash, barcode);
        HinzuText(gfx, dd.ArtikelName, artikelname);
        HinzuText(gfx, dd.ArtikelZusatz, artikelzusatz);
        // The breeder name takes priority. The predecessor caption and code print only when it is
        // empty, and nothing prints when both are empty; these share a position in QR_50_80, so
        // only one shows. DruckInhalt defaults both fields to empty strings, since Length is read
        // directly.
        if (züchtername.Length > 0)
            HinzuText(gfx, dd.ZüchterName, züchtername);
        else if (vorgängerCode.Length > 0)
        {
            HinzuText(gfx, dd.VorgängerText, "aus Pflanze:");
            HinzuText(gfx, dd.VorgängerCode, vorgängerCode);
        }

        // Date caption and date are joined with a single space on one line.
        HinzuText(gfx, dd.Datum, datumstext + " " + datum);

        // The image belongs to this page only; ErstelleBild creates a new one for the next label.
        XBild.Dispose();
    }

    private void HinzuText(XGraphics gfx, DesignText design, string txt)
    {
        // The family name is resolved through the registered font resolver; FileFontResolver
        // returns the same embedded font for any name.
        XFont schrift = new XFont("OpenSans-Regular-Emb", design.Schriftgröße, XFontStyle.Regular);
        gfx.DrawString(txt, schrift, XBrushes.Black, new XPoint(design.PosX, design.PosY));
    }
}

/// <summary>
/// One label layout: the document size in mm, the bitmap size and code placement in pixels, whether
/// a Code 128 or a QR code is drawn, and one DesignText for each printed field.
/// </summary>
public class DesignDetails
{
    public string Anzeigetext { get; set; }
    public double DokumentBreite { get; set; }
    public double DokumentHöhe { get; set; }
    public int BildBreite { get; set; }
    public int BildHöhe { get; set; }
    public bool Barcode { get; set; }
    public int CodeBreite { get; set; }
    public int CodeMargin { get; set; }
    public DesignText Hash { get; set; }
    public DesignText ArtikelName { get; set; }
    public DesignText ArtikelZusatz { get; set; }
    public DesignText ZüchterName { get; set; }
    public DesignText VorgängerText { get; set; }
    public DesignText VorgängerCode { get; set; }
    public DesignText Datum { get; set; }
}

/// <summary>
/// The constructor takes size, then X, then Y, while the properties are declared Y before X.
/// </summary>
public class DesignText
{
    public int Schriftgröße { get; set; }
    public float PosY { get; set; }
    public float PosX { get; set; }

    public DesignText(int schriftGröße, float posX, float posY)
    {
        Schriftgröße = schriftGröße;
        PosY = posY;
        PosX = posX;
    }
}

/// <summary>
/// Content of one label. Züchter and BarcodeVorgänger start empty, so NeueSeiteSharpPDF can read
/// their Length when a caller leaves them unset.
/// </summary>
public class DruckInhalt
{
    public string Barcode { get; set; }
    public string ArtikelName { get; set; }
    public string ArtikelZusatz { get; set; }
    public string Züchter { get; set; } = "";
    public string BarcodeVorgänger { get; set; } = "";
    public string Datum { get; set; }
    public string Datumstext { get; set; }
}

/// <summary>
/// Draws A6-sized leaflets, 105 by 148 mm: a front with a framed form and tick boxes, and a back
/// with the info text from the settings. BreitePX and HöhePX are the point offsets between cells on
/// the 2x2 template sheet, and all other coordinates are points within one cell.
/// </summary>
public class DruckBeipack
{
    Druck D;
    private double BreiteMM = 105;
    private double HöheMM = 148;
    private double BreitePX = 290;
    private double HöhePX = 410;

    double Margin = 10;
    private double Schriftgröße = 18;

    /// <summary>
    /// Rahmen is the rounded frame on the front; Rück is the area the back text is laid out in, 250
    /// points wide.
    /// </summary>
    private XRect Rahmen = new(15, 40, 250, 365);
    private XRect Rück = new(15, 20, 250, 370);
    private XRect CheckBox = new(0, 0, 10, 10);
    private double Spalte1 = 20;
    private double Spalte2 = 130;
    private double Spalte3 = 245;
    private double EndeBreite = 255;
    private double ZeileInfo = 30;
    /// <summary>
    /// Baselines of the eight form rows, in the order ErstelleBeipackzettelHelfer uses them: Sorte
    /// caption, sort name, breeder, weight, THC, CBD, harvest and MHD.
    /// </summary>
    private List<double> Zeilen = [60, 85, 105, 145, 185, 225, 265, 305];
    private double ZeileCheckBox1 = 330;
    private double ZeileCheckBox2 = 355;
    private double ZeileVerein1 = 385;
    private double ZeileVerein2 = 400;

    public DruckBeipack(Druck d)
    {
        D = d;
    }

    /// <summary>
    /// Produces one front sheet and one back sheet, each holding four blank leaflets in a 2x2 grid.
    /// </summary>
    public bool ErstelleBeipackzettelVorlage(int anzahl)
    {
        return ErstelleBeipackzettel(true, anzahl, null);
    }

    /// <summary>
    /// Produces one front page and one back page for each AktionDetails entry, each page the size
    /// of a single leaflet.
    /// </summary>
    public bool ErstelleBeipackzettelHaschBlüte(ObservableCollection<AktionDetails> inhalt)
    {
        return ErstelleBeipackzettel(false, 1, inhalt);
    }

    bool ErstelleBeipackzettel(bool vorlage, int anzahl, ObservableCollection<AktionDetails> inhalt)
    {
        // Returns false without a message when the file cannot be opened; the caller handles the
        // feedback.
        PdfDocument sDoc = D.ErstelleSharpPDF(out FileStream fs);
        if (sDoc == null)
            return false;
        List<string> clubDaten = D.MainInstance.ClubDaten;
        string verein = clubDaten[D.MainInstance.DB.IndexClubName];
        // The address is street, a comma, then postcode and city separated by a space.
        string adresse = clubDaten[D.MainInstance.DB.IndexClubStrasse] + ", " + clubDaten[D.MainInstance.DB.IndexClubPlz] + " " + clubDaten[D.MainInstance.DB.IndexClubOrt];
        string hinweise = D.MainInstance.Einst.InfoBeipack;

        if (vorlage)
        {
            PdfPage pdfPageV = sDoc.AddPage();
            // The A4 size is replaced by the explicit width and height below, which give 210 by
            // 296 mm.
            pdfPageV.Size = PdfSharpCore.PageSize.A4;
            pdfPageV.Width = XUnit.FromMillimeter(BreiteMM * 2);
            pdfPageV.Height = XUnit.FromMillimeter(HöheMM * 2);

            XGraphics gfxV = XGraphics.FromPdfPage(pdfPageV);
            gfxV.MUH = PdfFontEncoding.Unicode;

            PdfPage pdfPageR = sDoc.AddPage();
            pdfPageR.Width = XUnit.FromMillimeter(BreiteMM * 2);
            pdfPageR.Height = XUnit.FromMillimeter(HöheMM * 2);

            XGraphics gfxR = XGraphics.FromPdfPage(pdfPageR);
            gfxR.MUH = PdfFontEncoding.Unicode;

            // i is the column and j the row of the cell; each cell is offset by i * 290 and j *
            // 410 points, and front and back of the same cell go to the same grid position on
            // their pages.
            ErstelleBeipackzettelHelfer(gfxV, gfxR, null, verein, adresse, hinweise, 0, 0);
            ErstelleBeipackzettelHelfer(gfxV, gfxR, null, verein, adresse, hinweise, 0, 1);
            ErstelleBeipackzettelHelfer(gfxV, gfxR, null, verein, adresse, hinweise, 1, 0);
            ErstelleBeipackzettelHelfer(gfxV, gfxR, null, verein, adresse, hinweise, 1, 1);
        }
        else
        {
            for (int i = 0; i < inhalt.Count; i++)
            {
                PdfPage pdfPageV = sDoc.AddPage();
                pdfPageV.Width = XUnit.FromMillimeter(BreiteMM);
                pdfPageV.Height = XUnit.FromMillimeter(HöheMM);

                XGraphics gfxV = XGraphics.FromPdfPage(pdfPageV);
                gfxV.MUH = PdfFontEncoding.Unicode;

                PdfPage pdfPageR = sDoc.AddPage();
                pdfPageR.Width = XUnit.FromMillimeter(BreiteMM);
                pdfPageR.Height = XUnit.FromMillimeter(HöheMM);

                XGraphics gfxR = XGraphics.FromPdfPage(pdfPageR);
                gfxR.MUH = PdfFontEncoding.Unicode;

                // Each leaflet uses cell (0, 0) because its pages are only one leaflet in size.
                ErstelleBeipackzettelHelfer(gfxV, gfxR, inhalt[i], verein, adresse, hinweise, 0, 0);
            }
        }

        D.AbschlussSharpPDF(sDoc, fs);
        D.StartDruck();

        return true;
    }

    void ErstelleBeipackzettelHelfer(XGraphics gfxV, XGraphics gfxR, AktionDetails ad, string verein, string adresse, string hinweise, int i, int j)
    {
        // With a non-empty Code, typ is its first character, which is compared with
        // Datenbank.ArtikelArtHasch and ArtikelArtBlüte below. With an empty Code, a cutting gives
        // "St" and anything else "Sa". A null ad, as on templates, leaves typ empty, so no box is
        // ticked.
        string typ = "";
        if (ad != null)
            typ = ad.Code.Length > 0 ? ad.Code[..1] : ad.IstSteckling ? "St" : "Sa";

        HinzuText(gfxV, "Informationszettel", 22, new XPoint(Spalte1 + BreitePX * i, ZeileInfo + j * HöhePX), true, true);

        HinzuRechteck(gfxV, XPens.Black, new(Rahmen.X + i * BreitePX, Rahmen.Y + j * HöhePX, Rahmen.Width, Rahmen.Height));

        // Keeps the text before the first '(', so "Sorte (Indoor)" prints as "Sorte ".
        var art = ad != null ? ad.ArtikelName.Split('(')[0] : "";
        HinzuZeile(gfxV, "Sorte:", "", "", true, Zeilen[0], i, j, false);
        HinzuZeile(gfxV, "", art, "", true, Zeilen[1], i, j, false);
        HinzuZeile(gfxV, "", ad?.ArtikelZüchter, "", true, Zeilen[2], i, j, true);

        // Weight is shown only when Code is non-empty; with a null ad the lifted comparison null >
        // 0 is false. THC and CBD appear only when above zero, and MHD only when it has more than
        // one character. Numbers use two decimals in the current culture.
        HinzuZeile(gfxV, "Gewicht:", ad?.Code.Length > 0 ? ad.Menge1.ToString("N2") : "", "g", false, Zeilen[3], i, j, true);
        HinzuZeile(gfxV, "Ø THC:", ad != null && ad.THC > 0 ? ad.THC.ToString("N2") : "", "%", false, Zeilen[4], i, j, true);
        HinzuZeile(gfxV, "Ø CBD:", ad != null && ad.CBD > 0 ? ad.CBD.ToString("N2") : "", "%", false, Zeilen[5], i, j, true);
        HinzuZeile(gfxV, "Ernte/Prod.:", ad?.Ernte, "", false, Zeilen[6], i, j, true);
        HinzuZeile(gfxV, "MHD:", ad?.MHD.Length > 1 ? ad.MHD : "", "", false, Zeilen[7], i, j, true);

        HinzuCheckBox(gfxV, XPens.Black, new(Spalte1 + BreitePX * i, ZeileCheckBox1 + j * HöhePX, CheckBox.Width, CheckBox.Height), "Hasch", typ == Datenbank.ArtikelArtHasch);
        HinzuCheckBox(gfxV, XPens.Black, new(Spalte2 + BreitePX * i, ZeileCheckBox1 + j * HöhePX, CheckBox.Width, CheckBox.Height), "Blüte", typ == Datenbank.ArtikelArtBlüte);
        HinzuCheckBox(gfxV, XPens.Black, new(Spalte1 + BreitePX * i, ZeileCheckBox2 + j * HöhePX, CheckBox.Width, CheckBox.Height), "Samen", typ == "Sa");
        HinzuCheckBox(gfxV, XPens.Black, new(Spalte2 + BreitePX * i, ZeileCheckBox2 + j * HöhePX, CheckBox.Width, CheckBox.Height), "Stecklinge", typ == "St");

        HinzuText(gfxV, verein, 11, new XPoint(Spalte1 + BreitePX * i, ZeileVerein1 + j * HöhePX), true);
        HinzuText(gfxV, adresse, 11, new XPoint(Spalte1 + BreitePX * i, ZeileVerein2 + j * HöhePX), true);

        // The back text is laid out by MigraDoc on a page the size of Rück, so it wraps within 250
        // points. The prepared paragraph is then rendered onto gfxR at this cell's Rück origin. A
        // new Document is built for each leaflet, four times on a template.
        Document doc = new Document();
        MigraDocCore.DocumentObjectModel.Section section = doc.AddSection();

        PageSetup pageSetup = section.PageSetup;
        pageSetup.PageWidth = Unit.FromPoint(Rück.Width);
        pageSetup.PageHeight = Unit.FromPoint(Rück.Height);
        pageSetup.LeftMargin = 0;
        pageSetup.TopMargin = 0;

        Paragraph paragraph = section.AddParagraph();
        paragraph.Format.Alignment = ParagraphAlignment.Left;
        paragraph.Format.Font.Name = "OpenSans-Regular-Emb";
        paragraph.Format.Font.Size = 10;
        paragraph.AddFormattedText(hinweise);
        DocumentRenderer docRenderer = new DocumentRenderer(doc);
        docRenderer.PrepareDocument();

        docRenderer.RenderObject(gfxR, XUnit.FromPoint(Rück.X + i * BreitePX), XUnit.FromPoint(Rück.Y + j * HöhePX), XUnit.FromPoint(Rück.Width), paragraph);
    }

    /// <summary>
    /// The title goes at Spalte1. A left-aligned value starts at Spalte1 when there is no title,
    /// otherwise at Spalte2; a right-aligned value ends at Spalte3 - Margin = 235. A null value is
    /// skipped. The underline lies 2 points below the baseline and runs from 20 to 245 without a
    /// title, or from 130 to 235 with one. The unit starts at 245.
    /// </summary>
    void HinzuZeile(XGraphics gfxV, string titel, string inhalt, string einheit, bool linksbündig, double zeile, int i, int j, bool line)
    {
        HinzuText(gfxV, titel, Schriftgröße, new(Spalte1 + BreitePX * i, zeile + j * HöhePX), true);
        if (inhalt != null)
            HinzuText(gfxV, inhalt, Schriftgröße, new((linksbündig ? (titel.Length == 0 ? Spalte1 : Spalte2) : Spalte3 - Margin) + BreitePX * i, zeile + j * HöhePX), linksbündig);
        if (line)
            HinzuLinie(gfxV, XPens.DarkGray,
                new((titel.Length == 0 ? Spalte1 : Spalte2) + BreitePX * i, zeile + 2 + j * HöhePX),
                new((titel.Length == 0 ? EndeBreite : Spalte3) - Margin + BreitePX * i, zeile + 2 + j * HöhePX));
        HinzuText(gfxV, einheit, Schriftgröße, new(Spalte3 + BreitePX * i, zeile + j * HöhePX), true);
    }

    /// <summary>
    /// links chooses a left or right baseline anchor, so pos is the start or the end of the text's
    /// baseline.
    /// </summary>
    void HinzuText(XGraphics gfx, string txt, double schriftgröße, XPoint pos, bool links, bool fett = false)
    {
        XFont f = new XFont("OpenSans-Regular-Emb", schriftgröße, fett ? XFontStyle.Bold : XFontStyle.Regular);
        gfx.DrawString(txt, f, XBrushes.Black, pos, links ? XStringFormats.BaseLineLeft : XStringFormats.BaseLineRight);
    }

    void HinzuText(XGraphics gfx, string txt, double schriftgröße, XRect pos)
    {
        XFont f = new XFont("OpenSans-Regular-Emb", schriftgröße, XFontStyle.Regular);
        gfx.DrawString(txt, f, XBrushes.Black, pos, XStringFormats.TopLeft);
    }

    void HinzuLinie(XGraphics gfx, XPen pen, XPoint p1, XPoint p2)
    {
        gfx.DrawLine(pen, p1, p2);
    }

    void HinzuRechteck(XGraphics gfx, XPen pen, XRect r)
    {
        gfx.DrawRoundedRectangle(pen, r, new XSize(10, 10));
    }

    /// <summary>
    /// The label starts 10 points right of the box with its baseline on the box's bottom edge; a
    /// ticked box gets a 10-point "X" inset 1 point from the bottom left.
    /// </summary>
    void HinzuCheckBox(XGraphics gfx, XPen pen, XRect r, string txt, bool x)
    {
        gfx.DrawRectangle(pen, r);
        HinzuText(gfx, txt, Schriftgröße, new(r.X + r.Width + 10, r.Y + r.Height), true);
        if (x)
            HinzuText(gfx, "X", 10, new(r.X + 1, r.Y + r.Height - 1), true);
    }
}

/// <summary>
/// Shows a number with two decimals and no group separator in the current culture, then swaps
/// ',' for '.': with a comma culture, 12,5 becomes "12.50". Null or empty input shows "0.00".
/// </summary>
public class KonverterDouble : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        double c = 0;

        if (value != null && value.ToString().Length >= 1)
            c = System.Convert.ToDouble(value);

        if (c != double.NaN)
            return c.ToString("F2").Replace(',', '.');
        else
            return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var source = value != null ? value.ToString() : "0"; // system has default "," but color-punkt needed
        // Input made only of minus signs, such as a lone "-" while typing, returns 0. Other text
        // has '.' replaced by ',' before parsing in the current culture, so "12.5" reads as 12.5
        // where ',' is the decimal separator.
        if (source.Replace("-", "").Length > 0)
            return System.Convert.ToDouble(source.Replace('.', ','));
        else
            return 0;
    }
}
