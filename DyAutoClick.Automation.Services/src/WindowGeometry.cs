/*
 * Reads where a window stands on the screen now, so that a point found in its capture can be turned
 * into a screen point. The origin is the window rectangle's top-left, the corner that
 * GdiScreenCaptureService captures from; a window that can't be read gives (0,0).
 */
using DyAutoClick.Core.Models;

namespace DyAutoClick.Automation.Services;

public static class WindowGeometry
{
    public static (int X, int Y) GetCurrentScreenOrigin(BoundWindowInfo window)
    {
        return GdiScreenCaptureService.GetWindowRect(window.Handle, out var rect) ? (rect.Left, rect.Top) : (0, 0);
    }
}
