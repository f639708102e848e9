// Detects the purchase popup once in a window: DetectOnce <window id, decimal or 0x hex> [settings.json]
using System.Globalization;
using DyAutoClick.Automation.Services;
using DyAutoClick.Core.Models;

// Without a window id it prints the usage line and exits with code 1; the settings file argument
// is optional.
if (args.Length == 0)
{
    Console.WriteLine("用法: DetectOnce <窗口句柄> [设置文件]");
    return 1;
}

// A leading "0x" in any case is cut off and the rest read as hex, so "0x1A" and "26" name the same
// window; text that isn't a number makes long.Parse throw.
var handle = args[0].StartsWith("0x", StringComparison.OrdinalIgnoreCase)
    ? long.Parse(args[0][2..], NumberStyles.HexNumber)
    : long.Parse(args[0]);
// ElementAtOrDefault passes null as the path when only the window id is given.
var settings = await new JsonSettingsStore(args.ElementAtOrDefault(1)).LoadAsync(CancellationToken.None);
var detector = new CompositeDetectionService(
    new OcrDetectionService(new GdiScreenCaptureService(), new TesseractOcrService()),
    new SimulatedDetectionService());

var result = await detector.DetectAsync(new BoundWindowInfo { Handle = (IntPtr)handle }, settings, CancellationToken.None);
// No popup still exits with code 0.
if (result is null)
{
    Console.WriteLine("未检测到弹窗");
    return 0;
}

Console.WriteLine(result.Summary);
// A missing link prints its own line, so the output always has two link lines.
foreach (var link in new[] { result.FirstLink, result.SecondLink })
    Console.WriteLine(link is null ? "未找到链接" : $"{link.Name}: 屏幕坐标 ({link.ScreenX}, {link.ScreenY})");
return 0;
