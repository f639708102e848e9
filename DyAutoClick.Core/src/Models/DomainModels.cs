/*
 * Plain data types shared by the service contracts: enumerations for settlement and click choices,
 * a window handle wrapper, OCR text with a center point, and detection output holding up to two
 * link candidates.
 */
namespace DyAutoClick.Core.Models;

public enum SettlementMethod
{
    RevenuePercent,
    PerOrder,
    PerHour,
    BaseSalary,
    Mixed
}

public enum ClickMode
{
    FirstLinkOnly,
    SecondLinkOnly,
    PreferFirstThenSecond
}

public sealed class BoundWindowInfo
{
    public IntPtr Handle { get; set; }
}

public sealed class OcrTextResult
{
    public string Text { get; set; } = "";
    public int CenterX { get; set; }
    public int CenterY { get; set; }
}

public sealed class LinkCandidate
{
    public string Name { get; set; } = "";
    public int ScreenX { get; set; }
    public int ScreenY { get; set; }
    public double Confidence { get; set; }
}

public sealed class DetectionResult
{
    public bool PopupVisible { get; set; }
    public LinkCandidate? FirstLink { get; set; }
    public LinkCandidate? SecondLink { get; set; }
    /// <summary>
    /// Confidence is kept for the result as a whole and per candidate, with no range enforced here.
    /// </summary>
    public double Confidence { get; set; }
    public string Summary { get; set; } = "";
}

/// <summary>
/// A rectangle in captured-image pixels.
/// </summary>
public sealed record DetectionRegion(string Name, int X, int Y, int Width, int Height);
