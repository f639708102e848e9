/*
 * Declares the asynchronous, cancellable contracts the core depends on: a bound window is what
 * capture, detection and text input act on, and detection yields link candidates that the click
 * contract takes.
 */
using DyAutoClick.Core.Models;

namespace DyAutoClick.Core.Abstractions;

public interface IWindowBinder
{
    Task<BoundWindowInfo> BindForegroundWindowAsync(CancellationToken cancellationToken);
    Task<BoundWindowInfo> FindWindowByTitleAsync(string titleFragment, CancellationToken cancellationToken);
}

public interface IScreenCaptureService
{
    /// <summary>
    /// The nullable return lets an implementation report that no image was taken.
    /// </summary>
    Task<byte[]?> CaptureWindowAsync(BoundWindowInfo window, CancellationToken cancellationToken);
}

public interface IOcrService
{
    Task<List<OcrTextResult>> RecognizeAsync(byte[] pngData, CancellationToken cancellationToken);
}

public interface IDetectionService
{
    /// <summary>
    /// A null result is allowed, separate from a result whose popup flag is false.
    /// </summary>
    Task<DetectionResult?> DetectAsync(
        BoundWindowInfo window,
        AppSettings settings,
        CancellationToken cancellationToken);
}

public interface IClickService
{
    Task ClickAsync(LinkCandidate target, CancellationToken cancellationToken);
}

public interface ISettingsStore
{
    Task<AppSettings> LoadAsync(CancellationToken cancellationToken);
    Task SaveAsync(AppSettings settings, CancellationToken cancellationToken);
}

public interface ITextInputService
{
    Task SendTextAsync(
        BoundWindowInfo window,
        string text,
        bool pressEnter,
        bool restoreClipboard,
        CancellationToken cancellationToken);
}
