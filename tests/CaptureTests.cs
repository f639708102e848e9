/*
 * Checks that GdiScreenCaptureService returns a PNG holding exactly the pixels of a shown window,
 * and null once that window is closed or when no handle is set.
 */
using System.Drawing;
using DyAutoClick.Automation.Services;
using DyAutoClick.Core.Models;
using Xunit;

namespace DyAutoClick.Tests;

public sealed class CaptureTests
{
    [Fact]
    public async Task CaptureWindow_GivesTheWindowsPixelsAndNullWithoutWindow()
    {
        using var picture = new Bitmap(400, 300);
        // Red follows x, green follows y and blue is (x+y) mod 256, so a shifted or scaled capture
        // fails the pixel comparison.
        for (var x = 0; x < picture.Width; x++)
            for (var y = 0; y < picture.Height; y++)
                picture.SetPixel(x, y, Color.FromArgb(x * 255 / 399, y * 255 / 299, (x + y) % 256));
        var capture = new GdiScreenCaptureService();
        var window = new BoundWindowInfo();

        using (var shown = new PictureWindow(picture, 60, 40))
        {
            window.Handle = shown.Handle;
            var png = await capture.CaptureWindowAsync(window, CancellationToken.None);

            using var captured = new Bitmap(new MemoryStream(png!));
            Assert.Equal(picture.Size, captured.Size);
            // Only every 37th column and 29th row are compared.
            for (var x = 0; x < picture.Width; x += 37)
                for (var y = 0; y < picture.Height; y += 29)
                    Assert.Equal(picture.GetPixel(x, y).ToArgb(), captured.GetPixel(x, y).ToArgb());
        }

        // The disposed window's handle no longer names a window, so capture is expected to give
        // null.
        Assert.Null(await capture.CaptureWindowAsync(window, CancellationToken.None));
        Assert.Null(await capture.CaptureWindowAsync(new BoundWindowInfo(), CancellationToken.None));
    }
}
