/*
 * Shows a picture in a feh window at a given screen position and finds its X window id by polling
 * xwininfo for a unique title; disposal kills the viewer and waits for the window to vanish before
 * deleting the picture file. Parallel tests are turned off for the assembly, so no two tests put
 * windows on the screen at the same time.
 */
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DyAutoClick.Tests;

/// <summary>
/// A picture shown by feh in its own X window at a given screen position, playing the
/// live-streaming client's window.
/// </summary>
internal sealed class PictureWindow : IDisposable
{
    private readonly Process _viewer;
    /// <summary>
    /// The random file name also serves as the window title, so xwininfo finds only this window.
    /// </summary>
    private readonly string _picturePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");

    public IntPtr Handle { get; }

    public PictureWindow(Bitmap picture, int x, int y)
    {
        picture.Save(_picturePath, ImageFormat.Png);
        var title = Path.GetFileNameWithoutExtension(_picturePath);
        // The geometry WxH+X+Y gives the window the picture's size and puts its top-left corner at
        // (x,y).
        _viewer = Process.Start("feh", $"--geometry {picture.Width}x{picture.Height}+{x}+{y} --title {title} {_picturePath}");
        // Polls up to 50 times every 100 ms, about 5 seconds, until the window is viewable.
        for (var attempt = 0; attempt < 50 && Handle == IntPtr.Zero; attempt++)
        {
            Thread.Sleep(100);
            var info = Run("xwininfo", $"-name {title}");
            // The id follows "Window id: 0x" in xwininfo's output and is read as hex.
            if (info.Contains("IsViewable"))
                Handle = (IntPtr)long.Parse(info.Split("Window id: 0x")[1].Split(' ')[0], NumberStyles.HexNumber);
        }
        Assert.NotEqual(IntPtr.Zero, Handle);
        Thread.Sleep(300);
    }

    public void Dispose()
    {
        _viewer.Kill();
        _viewer.WaitForExit();
        // xwininfo -id fails once the window is gone, and Run then returns "", which ends the
        // wait.
        for (var attempt = 0; attempt < 50 && Run("xwininfo", $"-id {Handle}") != ""; attempt++)
            Thread.Sleep(100);
        File.Delete(_picturePath);
    }

    private static string Run(string command, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(command, arguments) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A failed command gives "", which both loops read as no window.
        return process.ExitCode == 0 ? output : "";
    }
}
