/*
 * Decides whether a purchase popup is showing by capturing the bound window, running OCR on the
 * PNG, and requiring at least one recognized text whose centre lies in the popup region and
 * contains a popup keyword. Only then are the two link regions searched, and the first match in
 * each becomes a screen-space click point. A failed or small capture, an OCR exception, an empty
 * OCR result or missing popup text all give null instead of a result.
 */
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class OcrDetectionService(
    IScreenCaptureService captureService,
    IOcrService ocrService) : IDetectionService
{
    private readonly IScreenCaptureService _captureService = captureService;
    private readonly IOcrService _ocrService = ocrService;

    private static readonly string[] PopupKeywords = ["小黄车", "购物车", "立即购买", "抢购", "去购买", "立即抢购", "点击购买", "查看详情"];
    private static readonly string[] LinkKeywords = ["1号链接", "2号链接", "链接1", "链接2", "#1", "#2", "商品1", "商品2", "点击购买", "查看详情", "立即购买", "去购买"];

    public async Task<DetectionResult?> DetectAsync(BoundWindowInfo window, AppSettings settings, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var imageData = await _captureService.CaptureWindowAsync(window, cancellationToken);
        // An image under 1000 bytes is treated as no capture.
        if (imageData is null || imageData.Length < 1000)
            return null;

        List<OcrTextResult> ocrResults;
        try
        {
            ocrResults = await _ocrService.RecognizeAsync(imageData, cancellationToken);
        }
        catch
        {
            // Any recognition error, cancellation included, is reported as no detection.
            return null;
        }

        if (ocrResults.Count == 0)
            return null;

        var popupRegion = settings.PopupRegion;

        var popupMatches = ocrResults
            .Where(r => IsInRegion(r, popupRegion!))
            .Where(r => PopupKeywords.Any(kw => r.Text.Contains(kw)))
            .ToList();

        if (popupMatches.Count == 0)
            return null;

        // Link regions are searched over all OCR results, not only the popup matches, and either
        // link may be null while the popup is still reported as visible.
        var firstLink = FindLinkCandidate(window, ocrResults, settings.FirstLinkRegion, "1号链接", 1);
        var secondLink = FindLinkCandidate(window, ocrResults, settings.SecondLinkRegion, "2号链接", 2);

        var matchedTexts = popupMatches.Select(r => r.Text).Distinct().Take(3);
        var summary = "OCR检测到弹窗关键词: " + string.Join(", ", matchedTexts);

        // Confidence is a fixed 0.85 whenever the popup is found and is not derived from OCR
        // output.
        return new DetectionResult
        {
            PopupVisible = true,
            FirstLink = firstLink,
            SecondLink = secondLink,
            Confidence = 0.85,
            Summary = summary
        };
    }

    private static LinkCandidate? FindLinkCandidate(BoundWindowInfo window, List<OcrTextResult> ocrResults, DetectionRegion? region, string name, int linkNumber)
    {
        if (region is null) return null;

        // LinkKeywords holds texts for both links, so the region alone decides which link a match
        // belongs to; the extra checks add patterns built from linkNumber. The first match in OCR
        // result order wins.
        var linkMatches = ocrResults
            .Where(r => IsInRegion(r, region))
            .Where(r => LinkKeywords.Any(kw => r.Text.Contains(kw)) || r.Text.Contains($"{linkNumber}号") || r.Text.Contains($"链接{linkNumber}") || r.Text.Contains($"商品{linkNumber}"))
            .ToList();

        if (linkMatches.Count > 0)
        {
            return BuildCandidateFromOcr(window, linkMatches[0], name, 0.9);
        }

        return null;
    }

    /// <summary>
    /// Bounds are inclusive and in captured-image pixels: for region (320,150,620,380), a centre at
    /// (940,530) is inside and one at (941,300) is not.
    /// </summary>
    private static bool IsInRegion(OcrTextResult result, DetectionRegion region)
    {
        return result.CenterX >= region.X && result.CenterX <= region.X + region.Width
               && result.CenterY >= region.Y && result.CenterY <= region.Y + region.Height;
    }

    /// <summary>
    /// OCR centres are image-relative, so the origin returned by WindowGeometry is added to them;
    /// for example, origin (100,50) and centre (500,275) give a click point of (600,325).
    /// </summary>
    private static LinkCandidate BuildCandidateFromOcr(BoundWindowInfo window, OcrTextResult ocr, string name, double confidence)
    {
        var (screenX, screenY) = WindowGeometry.GetCurrentScreenOrigin(window);
        return new LinkCandidate
        {
            Name = name,
            ScreenX = screenX + ocr.CenterX,
            ScreenY = screenY + ocr.CenterY,
            Confidence = confidence
        };
    }
}
