/* Stand-in for the missing Win32 DLLs (gdi32, user32, kernel32, comctl32) that the framework's
 * DllImport declarations name. Mono maps those DLL names to this library (dllmap in the
 * assembly's .dll.config). Each entry point forwards to a managed function that the stand-in
 * (stubs/Win32/Gdi32.cs) registers once at start through shim_register; an entry point called
 * before its registration returns 0. Built by the library project with gcc. */
#include <stdint.h>
#include <string.h>

typedef uint32_t u32;

#define SLOTS(X) \
  X(BeginPath) X(EndPath) X(FlattenPath) X(GetPath) X(StrokePath) X(StrokeAndFillPath) \
  X(CreatePolygonRgn) X(PtInRegion) X(FillRgn) X(SelectClipRgn) X(DeleteObject) \
  X(CreateFontIndirect) X(GetObject) X(SelectObject) X(ExtCreatePen) X(SetBkMode) X(TextOut) \
  X(GetDeviceCaps) X(MulDiv) X(GetCursorPos) X(InflateRect) X(SendMessage) X(DefWindowProc) \
  X(InitCommonControls) X(InitCommonControlsEx)

#define DECLARE(name) static void *fn_##name;
SLOTS(DECLARE)

void shim_register(const char *name, void *fn)
{
#define MATCH(n) if (strcmp(name, #n) == 0) { fn_##n = fn; return; }
    SLOTS(MATCH)
}

/* One exported function per entry point, under the plain name Mono looks up first. */
#define CALL(name, type, args) (fn_##name ? ((type)fn_##name) args : 0)

int BeginPath(u32 dc) { return CALL(BeginPath, int (*)(u32), (dc)); }
int EndPath(u32 dc) { return CALL(EndPath, int (*)(u32), (dc)); }
int FlattenPath(u32 dc) { return CALL(FlattenPath, int (*)(u32), (dc)); }
int StrokePath(u32 dc) { return CALL(StrokePath, int (*)(u32), (dc)); }
int StrokeAndFillPath(u32 dc) { return CALL(StrokeAndFillPath, int (*)(u32), (dc)); }
int GetPath(u32 dc, void *pts, void *types, int n)
{ return CALL(GetPath, int (*)(u32, void *, void *, int), (dc, pts, types, n)); }
u32 CreatePolygonRgn(const void *pts, int count, int mode)
{ return CALL(CreatePolygonRgn, u32 (*)(const void *, int, int), (pts, count, mode)); }
int PtInRegion(u32 rgn, int x, int y) { return CALL(PtInRegion, int (*)(u32, int, int), (rgn, x, y)); }
int FillRgn(u32 dc, u32 rgn, u32 br) { return CALL(FillRgn, int (*)(u32, u32, u32), (dc, rgn, br)); }
int SelectClipRgn(u32 dc, u32 rgn) { return CALL(SelectClipRgn, int (*)(u32, u32), (dc, rgn)); }
int DeleteObject(u32 h) { return CALL(DeleteObject, int (*)(u32), (h)); }
u32 CreateFontIndirect(const void *lf) { return CALL(CreateFontIndirect, u32 (*)(const void *), (lf)); }
int GetObject(u32 h, int cb, void *buf) { return CALL(GetObject, int (*)(u32, int, void *), (h, cb, buf)); }
u32 SelectObject(u32 dc, u32 h) { return CALL(SelectObject, u32 (*)(u32, u32), (dc, h)); }
u32 ExtCreatePen(u32 style, u32 width, const void *lb, u32 count, const void *styles)
{ return CALL(ExtCreatePen, u32 (*)(u32, u32, const void *, u32, const void *), (style, width, lb, count, styles)); }
int SetBkMode(u32 dc, int mode) { return CALL(SetBkMode, int (*)(u32, int), (dc, mode)); }
int TextOut(u32 dc, int x, int y, const char *s, int n)
{ return CALL(TextOut, int (*)(u32, int, int, const char *, int), (dc, x, y, s, n)); }
int GetDeviceCaps(u32 dc, int index) { return CALL(GetDeviceCaps, int (*)(u32, int), (dc, index)); }
int MulDiv(int a, int b, int c) { return CALL(MulDiv, int (*)(int, int, int), (a, b, c)); }
int GetCursorPos(void *pt) { return CALL(GetCursorPos, int (*)(void *), (pt)); }
int InflateRect(void *rc, int dx, int dy) { return CALL(InflateRect, int (*)(void *, int, int), (rc, dx, dy)); }
int SendMessage(u32 wnd, u32 msg, int w, int l)
{ return CALL(SendMessage, int (*)(u32, u32, int, int), (wnd, msg, w, l)); }
int DefWindowProc(u32 wnd, u32 msg, int w, int l)
{ return CALL(DefWindowProc, int (*)(u32, u32, int, int), (wnd, msg, w, l)); }
void InitCommonControls(void) { if (fn_InitCommonControls) ((void (*)(void))fn_InitCommonControls)(); }
int InitCommonControlsEx(const void *icc) { return CALL(InitCommonControlsEx, int (*)(const void *), (icc)); }
