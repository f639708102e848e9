/*
 * Captures a window as PNG bytes by trying three GDI routes in a fixed order: PrintWindow with
 * full-content rendering, PrintWindow with no flags, then a BitBlt copy of the window's on-screen
 * rectangle. Each attempt draws into a 32-bit premultiplied ARGB bitmap and encodes it as PNG. The
 * two PrintWindow results must be larger than a minimum byte size and pass a sampled blank-image
 * check, while the screen copy needs only the size check. Any exception or failed precondition
 * yields null rather than an error, and all the work runs synchronously before a completed task is
 * returned.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DyAutoClick.Core.Abstractions;
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public sealed class GdiScreenCaptureService : IScreenCaptureService
{
    // GDI/CopyFromScreen 对硬件加速窗口（抖音用 DXGI/D3D）截不到图像，
    // 这里改用 PrintWindow（让窗口自绘到位图），对硬件加速也能截到；必要时回退 BitBlt。
    private const int SRCCOPY = 0x00CC0020;
    private const uint PW_RENDERFULLCONTENT = 0x00000002;
    /// <summary>
    /// These are GetSystemMetrics indices for the primary screen's width and height, used to clip
    /// the screen-copy fallback.
    /// </summary>
    private const int SM_CXSCREEN = 0;
    private const int SM_CYSCREEN = 1;
    /// <summary>
    /// A capture whose PNG encoding is 1000 bytes or fewer is discarded, and the next method is
    /// tried.
    /// </summary>
    private const int MinimumPngSize = 1000;

    [DllImport("user32.dll")]
    private static extern bool PrintWindow(IntPtr hWnd, IntPtr hDC, uint nFlags);

    [DllImport("user32.dll")]
    internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int nIndex);

    [DllImport("user32.dll")]
    private static extern bool IsWindow(IntPtr hWnd);

    [DllImport("gdi32.dll")]
    private static extern bool BitBlt(IntPtr hdcDest, int x, int y, int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop);

    public Task<byte[]?> CaptureWindowAsync(BoundWindowInfo window, CancellationToken cancellationToken)
    {
        // Cancellation is checked only here; once capture starts, it runs to completion.
        cancellationToken.ThrowIfCancellationRequested();

        if (window.Handle == IntPtr.Zero)
            return Task.FromResult<byte[]?>(null);

        // A handle that no longer names a window returns null before any drawing is attempted.
        if (!IsWindow(window.Handle))
            return Task.FromResult<byte[]?>(null);

        try
        {
            // Window bounds are in screen pixels, and Right and Bottom are exclusive, so a rect
            // from 100 to 900 gives a width of 800; a zero or negative size skips both PrintWindow
            // attempts.
            if (GetWindowRect(window.Handle, out var windowRect))
            {
                var width = windowRect.Right - windowRect.Left;
                var height = windowRect.Bottom - windowRect.Top;

                if (width > 0 && height > 0)
                {
                    // 方式1: PrintWindow with PW_RENDERFULLCONTENT（支持硬件加速窗口）
                    var data = CaptureWithPrintWindow(window.Handle, width, height, PW_RENDERFULLCONTENT);
                    // The image is accepted only if its PNG is larger than the minimum and its
                    // sampled pixels are not all one colour; otherwise the no-flag PrintWindow is
                    // tried.
                    if (data is not null && data.Length > MinimumPngSize && !IsBlankImage(data))
                        return Task.FromResult<byte[]?>(data);

                    // 方式2: PrintWindow flags=0（部分窗口需要 flags=0）
                    data = CaptureWithPrintWindow(window.Handle, width, height, 0);
                    if (data is not null && data.Length > MinimumPngSize && !IsBlankImage(data))
                        return Task.FromResult<byte[]?>(data);
                }
            }

            // 方式3: 从屏幕坐标回退 BitBlt
            if (GetWindowRect(window.Handle, out var fallbackRect))
            {
                var data = CaptureFromScreen(fallbackRect);
                if (data is not null && data.Length > MinimumPngSize)
                    return Task.FromResult<byte[]?>(data);
            }
        }
        catch
        {
            // 截图失败安静返回 null，不阻塞自动化流水线。
        }

        // This line is reached when every method was rejected or an exception was swallowed above.
        return Task.FromResult<byte[]?>(null);
    }

    /// <summary>
    /// Copies the window's area straight from the desktop device context, clipped to the primary
    /// screen from (0,0) to its metric size. For example, on a 1920-wide screen, Left -100 and
    /// Right 500 give x 0 and w 500, while Left 2000 gives w = 1920 - 2000 &lt; 0, so null is
    /// returned. Because the copy takes what is visible on screen, any window overlapping the area
    /// appears in the result.
    /// </summary>
    private static byte[]? CaptureFromScreen(RECT winRect)
    {
        var x = Math.Max(0, winRect.Left);
        var y = Math.Max(0, winRect.Top);
        var w = Math.Min(winRect.Right, GetSystemMetrics(SM_CXSCREEN)) - x;
        var h = Math.Min(winRect.Bottom, GetSystemMetrics(SM_CYSCREEN)) - y;
        if (w <= 0 || h <= 0) return null;

        var hdcScreen = GetDC(IntPtr.Zero);
        if (hdcScreen == IntPtr.Zero) return null;

        try
        {
            using var bmp = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
            using var g = Graphics.FromImage(bmp);
            var hdcDest = g.GetHdc();
            try
            {
                BitBlt(hdcDest, 0, 0, w, h, hdcScreen, x, y, SRCCOPY);
            }
            finally
            {
                // The HDC is handed back in finally, before the bitmap is encoded, so it is
                // released even if BitBlt throws.
                g.ReleaseHdc(hdcDest);
            }

            using var ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            return ms.ToArray();
        }
        finally
        {
            // The screen DC obtained with a zero window handle must be released with that same
            // zero handle.
            ReleaseDC(IntPtr.Zero, hdcScreen);
        }
    }

    /// <summary>
    /// Asks the window to paint itself into a fresh bitmap of the given size. PrintWindow's return
    /// value is not consulted: whatever the bitmap holds afterwards is encoded, and the caller's
    /// size and blank checks decide whether it is usable.
    /// </summary>
    private static byte[]? CaptureWithPrintWindow(IntPtr hWnd, int width, int height, uint flags)
    {
        if (width <= 0 || height <= 0) return null;

        using var bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
        using var graphics = Graphics.FromImage(bitmap);
        var hdcDest = graphics.GetHdc();
        try
        {
            PrintWindow(hWnd, hdcDest, flags);
        }
        finally
        {
            graphics.ReleaseHdc(hdcDest);
        }

        using var ms = new MemoryStream();
        bitmap.Save(ms, ImageFormat.Png);
        return ms.ToArray();
    }

    /// <summary>
    /// Calls an image blank when all 25 points of a 5x5 grid, placed at sixths of the width and
    /// height, match the pixel at one fifth of each side. For example, at width 600 the grid x
    /// values are 100 to 500 in steps of 100, and the reference x is 120. The loops stop at the
    /// first difference. Images under 10 pixels on either side count as blank, while a decode error
    /// counts as not blank, so the caller keeps that capture.
    /// </summary>
    private static bool IsBlankImage(byte[] pngData)
    {
        try
        {
            using var ms = new MemoryStream(pngData);
            using var bmp = new Bitmap(ms);

            var sampleWidth = bmp.Width;
            var sampleHeight = bmp.Height;
            if (sampleWidth < 10 || sampleHeight < 10) return true;

            var referencePixel = bmp.GetPixel(sampleWidth / 5, sampleHeight / 5);
            var cols = 5;
            var rows = 5;
            var allSame = true;

            for (var row = 1; row <= rows && allSame; row++)
            {
                for (var col = 1; col <= cols && allSame; col++)
                {
                    var px = sampleWidth * col / (cols + 1);
                    var py = sampleHeight * row / (rows + 1);
                    var pixel = bmp.GetPixel(px, py);
                    if (pixel.ToArgb() != referencePixel.ToArgb())
                        allSame = false;
                }
            }

            return allSame;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Sequential layout matches the Win32 RECT, so GetWindowRect can fill it through the out
    /// parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
