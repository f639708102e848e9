namespace DyAutoClick.Core.Models;

/// <summary>
/// A fresh instance holds the defaults that JsonSettingsStore fills in for missing fields.
/// </summary>
public sealed class AppSettings
{
    public DetectionRegion? PopupRegion { get; set; } = new("Popup", 320, 150, 620, 380);
    public DetectionRegion? FirstLinkRegion { get; set; } = new("FirstLink", 360, 245, 540, 60);
    public DetectionRegion? SecondLinkRegion { get; set; } = new("SecondLink", 360, 315, 540, 60);
    public string QuickPhrases { get; set; } = string.Empty;
    public string SensitiveActionPassword { get; set; } = "admin";
    public bool SimulateDetection { get; set; }
}
