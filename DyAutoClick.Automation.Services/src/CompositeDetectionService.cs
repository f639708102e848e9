/*
 * Routes each detection request to one of two detectors, chosen on every call by the settings'
 * SimulateDetection flag, so the mode can change between calls without rebuilding the service; the
 * chosen detector's task is returned as is.
 */
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class CompositeDetectionService(
    IDetectionService ocrDetectionService,
    IDetectionService simulatedDetectionService) : IDetectionService
{
    private readonly IDetectionService _ocrDetectionService = ocrDetectionService;
    private readonly IDetectionService _simulatedDetectionService = simulatedDetectionService;

    public Task<DetectionResult?> DetectAsync(BoundWindowInfo window, AppSettings settings, CancellationToken cancellationToken)
    {
        return settings.SimulateDetection
            ? _simulatedDetectionService.DetectAsync(window, settings, cancellationToken)
            : _ocrDetectionService.DetectAsync(window, settings, cancellationToken);
    }
}
