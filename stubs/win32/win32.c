/*
 * Stand-in for the few Windows user32.dll and gdi32.dll functions that GdiScreenCaptureService and
 * WindowGeometry call, so they run on Linux: an X server (Xvfb) plays the desktop and libgdiplus
 * draws into the callers' bitmaps. This file is built twice, as user32.dll and gdi32.dll, beside the
 * running app. An HWND is an X window id, and the screen's DC is the root window's id.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef struct { int left, top, right, bottom; } RECT;

extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipDrawImageI(void *graphics, void *image, int x, int y);
extern int GdipDisposeImage(void *image);
extern int GdipGetDC(void *graphics, void **hdc);
extern int GdipReleaseDC(void *graphics, void *hdc);

#define PixelFormat32bppARGB 0x26200A

static Display *display;

static int ignore_error(Display *d, XErrorEvent *e) { (void)d; (void)e; return 0; }

static Display *open_display(void)
{
    if (!display) {
        XSetErrorHandler(ignore_error);
        display = XOpenDisplay(NULL);
    }
    return display;
}

static int get_attributes(Window window, XWindowAttributes *attributes)
{
    return window && open_display() && XGetWindowAttributes(display, window, attributes);
}

/* Under libgdiplus an HDC is the Graphics itself, busy until released, so it is released while the
 * X image is drawn into it and taken back after. */
static int paint(void *hdc, int x, int y, int width, int height, Window source, int sourceX, int sourceY)
{
    XImage *image;
    void *bitmap = 0, *again;
    int ok;

    if (width <= 0 || height <= 0 || !open_display()) return 0;
    image = XGetImage(display, source, sourceX, sourceY, width, height, AllPlanes, ZPixmap);
    if (!image) return 0;
    ok = image->bits_per_pixel == 32;
    for (int row = 0; ok && row < height; row++)
        for (int col = 0; col < width; col++)
            image->data[row * image->bytes_per_line + col * 4 + 3] = (char)0xFF;

    GdipReleaseDC(hdc, hdc);
    ok = ok && GdipCreateBitmapFromScan0(width, height, image->bytes_per_line, PixelFormat32bppARGB,
                                         (unsigned char *)image->data, &bitmap) == 0
            && GdipDrawImageI(hdc, bitmap, x, y) == 0;
    if (bitmap) GdipDisposeImage(bitmap);
    GdipGetDC(hdc, &again);
    XDestroyImage(image);
    return ok;
}

int IsWindow(Window hwnd)
{
    XWindowAttributes attributes;
    return get_attributes(hwnd, &attributes);
}

int GetWindowRect(Window hwnd, RECT *rect)
{
    XWindowAttributes attributes;
    Window child;
    int x, y;

    if (!get_attributes(hwnd, &attributes)
        || !XTranslateCoordinates(display, hwnd, attributes.root, 0, 0, &x, &y, &child))
        return 0;
    rect->left = x;
    rect->top = y;
    rect->right = x + attributes.width;
    rect->bottom = y + attributes.height;
    return 1;
}

int GetSystemMetrics(int index)
{
    if (!open_display()) return 0;
    if (index == 0) return DisplayWidth(display, DefaultScreen(display));
    if (index == 1) return DisplayHeight(display, DefaultScreen(display));
    return 0;
}

void *GetDC(Window hwnd)
{
    if (hwnd) return (void *)hwnd;
    return open_display() ? (void *)DefaultRootWindow(display) : 0;
}

int ReleaseDC(Window hwnd, void *hdc)
{
    (void)hwnd; (void)hdc;
    return 1;
}

int PrintWindow(Window hwnd, void *hdc, unsigned int flags)
{
    XWindowAttributes attributes;
    (void)flags;
    return get_attributes(hwnd, &attributes)
           && paint(hdc, 0, 0, attributes.width, attributes.height, hwnd, 0, 0);
}

int BitBlt(void *hdcDest, int x, int y, int width, int height, void *hdcSrc, int xSrc, int ySrc, int rop)
{
    (void)rop;
    return paint(hdcDest, x, y, width, height, (Window)hdcSrc, xSrc, ySrc);
}
