/* Stand-in for user32.dll when AppManager runs under Mono on Linux (built into libuser32.so).
 * Exports only the entry points the program imports. Calls that ask Windows to act on a window
 * succeed; queries with nothing behind them fail as Windows does; the foreground window is the
 * X input focus; the taskbar (Shell_TrayWnd) is a fixed handle whose visibility is kept here.
 * The desktop (Progman > SHELLDLL_DefView > SysListView32) lists the icons of the text file named
 * by APPMANAGER_DESKTOP_ICONS, one "x y name" a line, and writes it back when an icon is moved. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>
#include <iconv.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>

#define TRAY_HWND 0x10010
#define PROGMAN_HWND 0x10020
#define DEFVIEW_HWND 0x10030
#define LISTVIEW_HWND 0x10040
typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

static int tray_visible = 1;
static Display *dpy;

static Display *display(void)
{
    if (!dpy) dpy = XOpenDisplay(NULL);
    return dpy;
}

int ShowWindow(intptr_t hwnd, int cmd)
{
    if ((int)hwnd == TRAY_HWND && tray_visible != (cmd != 0)) {
        tray_visible = cmd != 0;
        fprintf(stderr, "taskbar: visible=%d\n", tray_visible);
    }
    return 1;
}

int SetWindowPos(void *h, void *after, int x, int y, int cx, int cy, unsigned flags) { return 1; }
int RedrawWindow(void *h, void *rc, void *rgn, unsigned flags) { return 1; }
int RegisterHotKey(void *h, int id, unsigned mods, unsigned vk) { return 1; }
int UnregisterHotKey(void *h, int id) { return 1; }
void *SetWindowsHookExA(int id, void *proc, void *mod, unsigned tid) { return (void *)0x20020; }
int UnhookWindowsHookEx(void *hook) { return 1; }
intptr_t CallNextHookEx(void *hook, int code, intptr_t w, intptr_t l) { return 0; }

intptr_t FindWindowA(const char *cls, const char *name)
{
    if (cls && strcmp(cls, "Progman") == 0) return PROGMAN_HWND;
    return cls && strcmp(cls, "Shell_TrayWnd") == 0 ? TRAY_HWND : 0;
}

intptr_t FindWindowExA(intptr_t parent, intptr_t after, const char *cls, const char *name)
{
    if (parent == PROGMAN_HWND && !after && cls && strcmp(cls, "SHELLDLL_DefView") == 0) return DEFVIEW_HWND;
    if (parent == DEFVIEW_HWND && !after && cls && strcmp(cls, "SysListView32") == 0) return LISTVIEW_HWND;
    return 0;
}

/* The desktop list view lies at the origin of the X root window: client = screen coordinates. */
int MapWindowPoints(void *from, void *to, POINT *pts, unsigned n) { return 0; }

static struct { int x, y; char name[256]; } icons[256];
static int icon_count;

static void load_icons(void)
{
    const char *path = getenv("APPMANAGER_DESKTOP_ICONS");
    FILE *f = path ? fopen(path, "r") : NULL;
    icon_count = 0;
    if (!f) return;
    while (icon_count < 256 && fscanf(f, "%d %d %255[^\n]", &icons[icon_count].x,
                                      &icons[icon_count].y, icons[icon_count].name) == 3)
        icon_count++;
    fclose(f);
}

static void save_icons(void)
{
    const char *path = getenv("APPMANAGER_DESKTOP_ICONS");
    FILE *f = path ? fopen(path, "w") : NULL;
    if (!f) return;
    for (int i = 0; i < icon_count; i++) fprintf(f, "%d %d %s\n", icons[i].x, icons[i].y, icons[i].name);
    fclose(f);
}

typedef struct { unsigned mask; int iItem, iSubItem; unsigned state, stateMask; uint16_t *pszText; int cchTextMax; } LVITEMW;

/* LVM_GETITEMCOUNT rereads the file; the other list-view messages work on what it read. */
intptr_t SendMessageA(intptr_t h, unsigned msg, intptr_t w, intptr_t l)
{
    if (h != LISTVIEW_HWND) return 0;
    if (msg == 0x1004) { load_icons(); return icon_count; }
    if (w < 0 || w >= icon_count) return 0;
    POINT *pt = (POINT *)l;
    LVITEMW *item = (LVITEMW *)l;
    switch (msg) {
    case 0x1010: /* LVM_GETITEMPOSITION */
        pt->x = icons[w].x; pt->y = icons[w].y;
        return 1;
    case 0x1031: /* LVM_SETITEMPOSITION32 */
        icons[w].x = pt->x; icons[w].y = pt->y;
        fprintf(stderr, "desktop: %s -> %d,%d\n", icons[w].name, pt->x, pt->y);
        save_icons();
        return 0;
    case 0x1073: { /* LVM_GETITEMTEXTW */
        char *in = icons[w].name, *out = (char *)item->pszText;
        size_t inl = strlen(in), outl = (item->cchTextMax - 1) * 2;
        iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
        iconv(cd, &in, &inl, &out, &outl);
        iconv_close(cd);
        *(uint16_t *)out = 0;
        return (out - (char *)item->pszText) / 2;
    }
    }
    return 0;
}

int EnumDisplayDevicesW(const void *dev, unsigned n, void *dd, unsigned flags) { return 0; }
/* One monitor here: every point is on it (the DEFAULTTO flags give it too). */
void *MonitorFromPoint(POINT pt, unsigned flags) { return (void *)1; }
int GetMonitorInfoA(void *mon, void *info) { return 0; }
int GetWindowRect(void *h, RECT *rc) { return 0; }
int EnumWindows(void *proc, intptr_t l) { return 1; }
unsigned GetWindowThreadProcessId(intptr_t h, unsigned *pid)
{
    /* The stand-in's desktop runs inside this process. */
    if (pid) *pid = h == LISTVIEW_HWND ? getpid() : 0;
    return h == LISTVIEW_HWND ? getpid() : 0;
}

int GetCursorPos(POINT *pt)
{
    Window r, c; int wx, wy; unsigned m;
    pt->x = pt->y = 0;
    if (display()) XQueryPointer(dpy, DefaultRootWindow(dpy), &r, &c, &pt->x, &pt->y, &wx, &wy, &m);
    return 1;
}

static int has_name(Window w)
{
    char *name = NULL; Atom type; int fmt; unsigned long n, left; unsigned char *p = NULL;
    XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 1, False,
                       AnyPropertyType, &type, &fmt, &n, &left, &p);
    int named = (p != NULL) || (XFetchName(dpy, w, &name) && name);
    if (p) XFree(p);
    if (name) XFree(name);
    return named;
}

/* The window with the X input focus (under PointerRoot, as without a window manager: the
 * top-level window under the pointer), climbed up to the first window carrying a title. */
void *GetForegroundWindow(void)
{
    Window w, root, parent, *kids; int revert, x, y; unsigned n;
    if (!display()) return 0;
    XGetInputFocus(dpy, &w, &revert);
    if (w == PointerRoot)
        XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &w, &x, &y, &x, &y, &n);
    if (w == None || w == PointerRoot) return 0;
    for (Window c = w; !has_name(c); c = parent) {
        if (!XQueryTree(dpy, c, &root, &parent, &kids, &n)) break;
        if (kids) XFree(kids);
        if (parent == root || parent == None) break;
        w = parent;
    }
    return (void *)(uintptr_t)w;
}

int GetWindowTextA(void *hwnd, char *buf, int count)
{
    Atom type; int fmt; unsigned long n, left; unsigned char *p = NULL; char *name = NULL;
    if (count > 0) buf[0] = 0;
    if (!hwnd || count <= 0 || !display()) return 0;
    Window w = (Window)(uintptr_t)hwnd;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 1024, False,
                           AnyPropertyType, &type, &fmt, &n, &left, &p) == Success && p && n) {
        snprintf(buf, count, "%s", (char *)p);
    } else if (XFetchName(dpy, w, &name) && name) {
        snprintf(buf, count, "%s", name);
    }
    if (p) XFree(p);
    if (name) XFree(name);
    return (int)strlen(buf);
}
