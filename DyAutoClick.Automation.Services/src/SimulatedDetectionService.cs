/*
 * Stands in for OCR detection when the settings ask for simulation: the popup is always reported
 * visible, with each link at the centre of its region, turned into screen pixels through
 * WindowGeometry. A missing region gives no link.
 */
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class SimulatedDetectionService : IDetectionService
{
    public Task<DetectionResult?> DetectAsync(BoundWindowInfo window, AppSettings settings, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var origin = WindowGeometry.GetCurrentScreenOrigin(window);
        return Task.FromResult<DetectionResult?>(new DetectionResult
        {
            PopupVisible = true,
            FirstLink = CenterOf(settings.FirstLinkRegion, "1号链接", origin),
            SecondLink = CenterOf(settings.SecondLinkRegion, "2号链接", origin),
            Confidence = 1.0,
            Summary = "模拟检测: 弹窗可见"
        });
    }

    private static LinkCandidate? CenterOf(DetectionRegion? region, string name, (int X, int Y) origin)
    {
        if (region is null) return null;

        return new LinkCandidate
        {
            Name = name,
            ScreenX = origin.X + region.X + region.Width / 2,
            ScreenY = origin.Y + region.Y + region.Height / 2,
            Confidence = 1.0
        };
    }
}
