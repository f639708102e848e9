/*
 * Loads and saves the application settings as indented JSON at a single path, by default
 * settings.json inside a DyAutoClick folder under the local application data directory. Loading
 * never throws for a missing or unreadable file; it returns defaults instead and fills in absent
 * regions and text fields.
 */
using System.Text.Json;
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class JsonSettingsStore : ISettingsStore
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true
    };

    private readonly string _settingsPath;

    /// <summary>
    /// A null path selects the default location, and passing a path overrides it.
    /// </summary>
    public JsonSettingsStore(string? settingsPath = null)
    {
        _settingsPath = settingsPath ?? BuildDefaultPath();
    }

    public async Task<AppSettings> LoadAsync(CancellationToken cancellationToken)
    {
        if (!File.Exists(_settingsPath))
            return new AppSettings();

        AppSettings? settings = null;
        try
        {
            await using var stream = File.OpenRead(_settingsPath);
            settings = await JsonSerializer.DeserializeAsync<AppSettings>(stream, JsonOptions, cancellationToken);
        }
        catch
        {
            // A read or parse failure returns a fresh AppSettings directly, skipping the fill-ins
            // below.
            return new AppSettings();
        }

        if (settings is null)
            settings = new AppSettings();

        // Each missing field is filled separately, so a file lacking one region keeps its other
        // values; the popup default spans x 320 to 940 and y 150 to 530 in captured-image pixels.
        settings.PopupRegion ??= new DetectionRegion("Popup", 320, 150, 620, 380);
        settings.FirstLinkRegion ??= new DetectionRegion("FirstLink", 360, 245, 540, 60);
        settings.SecondLinkRegion ??= new DetectionRegion("SecondLink", 360, 315, 540, 60);
        settings.QuickPhrases ??= string.Empty;
        // A blank or whitespace-only password is replaced with a built-in default.
        if (string.IsNullOrWhiteSpace(settings.SensitiveActionPassword))
            settings.SensitiveActionPassword = "admin";

        return settings;
    }

    public async Task SaveAsync(AppSettings settings, CancellationToken cancellationToken)
    {
        var directory = Path.GetDirectoryName(_settingsPath)!;
        Directory.CreateDirectory(directory);

        // File.Create truncates any existing file, so each save rewrites the whole settings
        // object.
        await using var stream = File.Create(_settingsPath);
        await JsonSerializer.SerializeAsync(stream, settings, JsonOptions, cancellationToken);
    }

    private static string BuildDefaultPath()
    {
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        var directory = Path.Combine(localAppData, "DyAutoClick");
        return Path.Combine(directory, "settings.json");
    }
}
