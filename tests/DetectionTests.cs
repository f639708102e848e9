/*
 * Runs CompositeDetectionService end to end, with real capture and tesseract on feh windows, and
 * runs OcrDetectionService alone with fixed capture and OCR fakes. The tests expect a popup when
 * the text "立即购买" lies inside the popup region, links named by their "1号链接" and "2号链接" text,
 * region centres when simulating, and null when capture, OCR or the keyword fails.
 */
using System.Drawing;
using DyAutoClick.Automation.Services;
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;
using Xunit;

namespace DyAutoClick.Tests;

public sealed class DetectionTests
{
    /// <summary>
    /// One detector is shared by every test.
    /// </summary>
    private static readonly CompositeDetectionService Detector = new(
        new OcrDetectionService(new GdiScreenCaptureService(), new TesseractOcrService()),
        new SimulatedDetectionService());

    /// <summary>
    /// A 1000x700 picture of the client with the given lines drawn at image points, placed so that
    /// the default regions hold them.
    /// </summary>
    private static PictureWindow ShowClient(params (string Text, int X, int Y)[] lines)
    {
        using var picture = new Bitmap(1000, 700);
        using (var graphics = Graphics.FromImage(picture))
        using (var font = new Font("WenQuanYi Zen Hei", 24, GraphicsUnit.Pixel))
        {
            graphics.Clear(Color.FromArgb(40, 40, 60));
            // The white panel has the exact bounds of the default PopupRegion, and text drawn at y
            // 262 and 332 falls in the default link regions, which span y 245 to 305 and 315 to
            // 375.
            graphics.FillRectangle(Brushes.White, 320, 150, 620, 380);
            foreach (var (text, x, y) in lines)
                graphics.DrawString(text, font, Brushes.Black, x, y);
        }
        // The window is placed at (100,50), so a screen point is its image point plus (100,50).
        return new PictureWindow(picture, 100, 50);
    }

    private static void AssertInRegion(LinkCandidate? link, string name, DetectionRegion region)
    {
        Assert.NotNull(link);
        Assert.Equal(name, link.Name);
        // The bounds are the region shifted by the window's (100,50) origin.
        Assert.InRange(link.ScreenX, 100 + region.X, 100 + region.X + region.Width);
        Assert.InRange(link.ScreenY, 50 + region.Y, 50 + region.Y + region.Height);
    }

    [Fact]
    public async Task Detect_FindsPopupAndLinksByOcr()
    {
        var settings = new AppSettings();
        using var client = ShowClient(("立即购买", 380, 170), ("1号链接 夏季连衣裙", 380, 262), ("2号链接 防晒衣", 380, 332));

        var result = await Detector.DetectAsync(new BoundWindowInfo { Handle = client.Handle }, settings, CancellationToken.None);

        Assert.NotNull(result);
        Assert.True(result.PopupVisible);
        Assert.Contains("立即购买", result.Summary);
        AssertInRegion(result.FirstLink, "1号链接", settings.FirstLinkRegion!);
        AssertInRegion(result.SecondLink, "2号链接", settings.SecondLinkRegion!);
    }

    [Fact]
    public async Task Detect_GivesNullWithoutPopupKeyword()
    {
        using var client = ShowClient(("欢迎来到直播间", 380, 170), ("1号链接 夏季连衣裙", 380, 262));

        // A link line alone isn't enough: without the keyword the result must be null.
        Assert.Null(await Detector.DetectAsync(new BoundWindowInfo { Handle = client.Handle }, new AppSettings(), CancellationToken.None));
    }

    [Fact]
    public async Task Detect_UsesSimulatedCandidatesWhenSimulating()
    {
        // Simulation doesn't read the blank window, and a null region gives no link.
        var settings = new AppSettings { SimulateDetection = true, SecondLinkRegion = null };
        using var client = ShowClient();

        var result = await Detector.DetectAsync(new BoundWindowInfo { Handle = client.Handle }, settings, CancellationToken.None);

        Assert.True(result!.PopupVisible);
        // The expected point is the window origin plus the region centre: 100+360+540/2 = 730 and
        // 50+245+60/2 = 325.
        Assert.Equal((100 + 360 + 270, 50 + 245 + 30), (result.FirstLink!.ScreenX, result.FirstLink.ScreenY));
        Assert.Null(result.SecondLink);
    }

    private sealed class FixedCapture(byte[]? png) : IScreenCaptureService
    {
        public Task<byte[]?> CaptureWindowAsync(BoundWindowInfo window, CancellationToken cancellationToken) => Task.FromResult(png);
    }

    /// <summary>
    /// With no arguments the fake returns an empty list.
    /// </summary>
    private sealed class FixedOcr(params OcrTextResult[] results) : IOcrService
    {
        public Task<List<OcrTextResult>> RecognizeAsync(byte[] pngData, CancellationToken cancellationToken) =>
            Task.FromResult(results.ToList());
    }

    [Fact]
    public async Task Detect_GivesNullForNoCaptureOcrErrorNoTextOrKeywordOutsidePopup()
    {
        // These 2000 bytes are no image, so the real tesseract exits with an error.
        var png = new byte[2000];
        // The default popup spans 320 to 940 across and 150 to 530 down, so x 941 is one pixel
        // past its right edge, while (940,530) is its bottom-right corner and counts as inside.
        var outside = new OcrTextResult { Text = "立即购买", CenterX = 941, CenterY = 300 };
        var inside = new OcrTextResult { Text = "立即购买", CenterX = 940, CenterY = 530 };

        async Task<DetectionResult?> Detect(byte[]? capture, IOcrService ocr) =>
            await new OcrDetectionService(new FixedCapture(capture), ocr).DetectAsync(new BoundWindowInfo(), new AppSettings(), CancellationToken.None);

        Assert.Null(await Detect(null, new FixedOcr(inside)));
        // A 999-byte capture is expected to be rejected before OCR, though the fake would report
        // the keyword.
        Assert.Null(await Detect(new byte[999], new FixedOcr(inside)));
        Assert.Null(await Detect(png, new FixedOcr()));
        // Tesseract throws on these bytes, and detection is expected to turn that into null.
        Assert.Null(await Detect(png, new TesseractOcrService()));
        Assert.Null(await Detect(png, new FixedOcr(outside)));
        // The keyword alone yields a visible popup with no links.
        var result = await Detect(png, new FixedOcr(inside));
        Assert.True(result!.PopupVisible);
        Assert.Null(result.FirstLink);
    }
}
