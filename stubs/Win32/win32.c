/* Stand-in for the Windows user32/gdi32 calls that QuareTix.Common's SplashWorker.SetBitmap makes
   to put its bitmap on a layered window (GetDC, CreateCompatibleDC, SelectObject,
   UpdateLayeredWindow, ReleaseDC, DeleteObject, DeleteDC). Under Mono the form is an X11 window
   that Mono paints itself: these calls keep the device contexts and their selected bitmap and
   report success, without drawing. Mapped by dllmap in QuareTix.Common.dll.config. */
#include <stdlib.h>

typedef struct { void *selected; } dc_t;

void *GetDC(void *hwnd) { (void)hwnd; return calloc(1, sizeof(dc_t)); }

int ReleaseDC(void *hwnd, void *hdc) { (void)hwnd; free(hdc); return hdc != NULL; }

void *CreateCompatibleDC(void *hdc) { (void)hdc; return calloc(1, sizeof(dc_t)); }

int DeleteDC(void *hdc) { free(hdc); return hdc != NULL; }

void *SelectObject(void *hdc, void *obj)
{
    dc_t *dc = hdc;
    void *old;
    if (dc == NULL) return NULL;
    old = dc->selected;
    dc->selected = obj;
    return old;
}

/* The bitmap handle belongs to libgdiplus, which frees it with the Bitmap. */
int DeleteObject(void *obj) { return obj != NULL; }

/* Succeeds for a window and a source DC that holds a bitmap, as the Windows call needs. */
int UpdateLayeredWindow(void *hwnd, void *hdcDst, void *pptDst, void *psize, void *hdcSrc,
                        void *pptSrc, int crKey, void *pblend, int dwFlags)
{
    (void)hdcDst; (void)pptDst; (void)crKey; (void)pblend; (void)dwFlags; (void)pptSrc;
    return hwnd != NULL && psize != NULL && hdcSrc != NULL && ((dc_t *)hdcSrc)->selected != NULL;
}
