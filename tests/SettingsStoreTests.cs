/*
 * Checks that JsonSettingsStore gives defaults for a missing or unreadable file, fills null
 * regions, a null QuickPhrases and a blank password with their defaults, and writes indented JSON
 * that replaces an older, longer file and loads back equal.
 */
using DyAutoClick.Automation.Services;
using DyAutoClick.Core.Models;
using Xunit;

namespace DyAutoClick.Tests;

public sealed class SettingsStoreTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, which Dispose deletes with everything in it.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "dyautoclick-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The "nested" folder doesn't exist at first, so saving must create it.
    /// </summary>
    private string SettingsPath => Path.Combine(_folder, "nested", "settings.json");

    public void Dispose()
    {
        if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
    }

    private static void AssertDefaults(AppSettings settings)
    {
        Assert.Equal(new DetectionRegion("Popup", 320, 150, 620, 380), settings.PopupRegion);
        Assert.Equal(new DetectionRegion("FirstLink", 360, 245, 540, 60), settings.FirstLinkRegion);
        Assert.Equal(new DetectionRegion("SecondLink", 360, 315, 540, 60), settings.SecondLinkRegion);
        Assert.Equal("", settings.QuickPhrases);
        Assert.Equal("admin", settings.SensitiveActionPassword);
        Assert.False(settings.SimulateDetection);
    }

    [Fact]
    public async Task Load_GivesDefaultsForMissingOrUnreadableFile()
    {
        var store = new JsonSettingsStore(SettingsPath);
        AssertDefaults(await store.LoadAsync(CancellationToken.None));

        // Only this test creates the folder itself, to put unparsable text in the file.
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath)!);
        await File.WriteAllTextAsync(SettingsPath, "{ not json");
        AssertDefaults(await store.LoadAsync(CancellationToken.None));
    }

    [Fact]
    public async Task Load_FillsMissingRegionsAndBlankPassword()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath)!);
        await File.WriteAllTextAsync(SettingsPath,
            """{ "PopupRegion": null, "FirstLinkRegion": { "Name": "F", "X": 1, "Y": 2, "Width": 3, "Height": 4 }, "QuickPhrases": null, "SensitiveActionPassword": "  ", "SimulateDetection": true }""");

        var settings = await new JsonSettingsStore(SettingsPath).LoadAsync(CancellationToken.None);

        // A null region takes the default, while a given region is kept.
        Assert.Equal(new DetectionRegion("Popup", 320, 150, 620, 380), settings.PopupRegion);
        Assert.Equal(new DetectionRegion("F", 1, 2, 3, 4), settings.FirstLinkRegion);
        Assert.Equal(new DetectionRegion("SecondLink", 360, 315, 540, 60), settings.SecondLinkRegion);
        Assert.Equal("", settings.QuickPhrases);
        Assert.Equal("admin", settings.SensitiveActionPassword);
        Assert.True(settings.SimulateDetection);
    }

    [Fact]
    public async Task Save_WritesIndentedJsonOverOldFileAndLoadsBack()
    {
        var store = new JsonSettingsStore(SettingsPath);
        // The first save writes a much longer file, so a second save that left old bytes behind
        // would make the reload fail.
        await store.SaveAsync(new AppSettings { QuickPhrases = new string('x', 5000) }, CancellationToken.None);
        var saved = new AppSettings
        {
            PopupRegion = new DetectionRegion("Popup", 10, 20, 30, 40),
            SecondLinkRegion = new DetectionRegion("SecondLink", 50, 60, 70, 80),
            QuickPhrases = "欢迎来到直播间",
            SensitiveActionPassword = "secret",
            SimulateDetection = true
        };

        await store.SaveAsync(saved, CancellationToken.None);
        var loaded = await store.LoadAsync(CancellationToken.None);

        // Top-level properties must sit on their own lines, indented by two spaces.
        Assert.Contains("\n  \"PopupRegion\"", await File.ReadAllTextAsync(SettingsPath));
        Assert.Equal(saved.PopupRegion, loaded.PopupRegion);
        // FirstLinkRegion is not set in the saved settings, so its default must come back.
        Assert.Equal(saved.FirstLinkRegion, loaded.FirstLinkRegion);
        Assert.Equal(saved.SecondLinkRegion, loaded.SecondLinkRegion);
        Assert.Equal("欢迎来到直播间", loaded.QuickPhrases);
        Assert.Equal("secret", loaded.SensitiveActionPassword);
        Assert.True(loaded.SimulateDetection);
    }
}
