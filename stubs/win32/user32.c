/* Stand-in for user32.dll when AppManager runs under Mono on Linux (built into libuser32.so).
 * Exports only the entry points the program imports. Calls that ask Windows to act on a window
 * succeed; queries with nothing behind them fail as Windows does; the foreground window is the
 * X input focus; the taskbar (Shell_TrayWnd) is a fixed handle whose visibility is kept here.
 * The desktop (Progman > SHELLDLL_DefView > SysListView32) lists the icons of the text file named
 * by APPMANAGER_DESKTOP_ICONS, one "x y name" a line, and writes it back when an icon is moved.
 * The monitors are the X screens (Xinerama); the low-level mouse and keyboard hooks are called
 * from a thread that polls the X pointer and keyboard. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>
#include <iconv.h>
#include <ctype.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/XKBlib.h>
#include <X11/extensions/Xinerama.h>
#include <pthread.h>

#define TRAY_HWND 0x10010
#define PROGMAN_HWND 0x10020
#define DEFVIEW_HWND 0x10030
#define LISTVIEW_HWND 0x10040
typedef struct { int x, y; } POINT;
typedef struct { int left, top, right, bottom; } RECT;

static int tray_visible = 1;
/* One X connection a thread: the hook thread queries X beside the UI thread. */
static __thread Display *dpy;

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
typedef intptr_t (*HOOKPROC)(int code, intptr_t w, intptr_t l);
static HOOKPROC volatile hooks[2]; /* WH_KEYBOARD_LL (13), WH_MOUSE_LL (14) */
static pthread_mutex_t hook_lock = PTHREAD_MUTEX_INITIALIZER;
static int polling;

/* The host's part of the low-level hooks: pointer motion gives WM_MOUSEMOVE with an
 * MSLLHOOKSTRUCT, a newly pressed key WM_KEYDOWN with a KBDLLHOOKSTRUCT. The thread ends when
 * no hook is left. */
static void *poll_input(void *arg)
{
    Window r, c; int x, y, lx, ly, wx, wy; unsigned m; char keys[32], last[32];
    Display *d = XOpenDisplay(NULL);
    if (!d) { polling = 0; return NULL; }
    XQueryPointer(d, DefaultRootWindow(d), &r, &c, &lx, &ly, &wx, &wy, &m);
    XQueryKeymap(d, last);
    for (;;) {
        usleep(50000);
        pthread_mutex_lock(&hook_lock);
        HOOKPROC mouse = hooks[1], kbd = hooks[0];
        int any = polling = mouse || kbd;
        pthread_mutex_unlock(&hook_lock);
        if (!any) break;
        XQueryPointer(d, DefaultRootWindow(d), &r, &c, &x, &y, &wx, &wy, &m);
        if ((x != lx || y != ly) && mouse) {
            struct { POINT pt; unsigned data, flags, time; uintptr_t extra; } ms = { { x, y } };
            mouse(0, 0x200, (intptr_t)&ms);
        }
        lx = x; ly = y;
        XQueryKeymap(d, keys);
        for (int i = 8; i < 256; i++)
            if ((keys[i / 8] & ~last[i / 8] & (1 << i % 8)) && kbd) {
                KeySym ks = XkbKeycodeToKeysym(d, i, 0, 0);
                struct { unsigned vk, scan, flags, time; uintptr_t extra; } kb = { ks < 0x80 ? toupper((int)ks) : 0, i - 8 };
                kbd(0, 0x100, (intptr_t)&kb);
            }
        memcpy(last, keys, sizeof keys);
    }
    XCloseDisplay(d);
    return NULL;
}

void *SetWindowsHookExA(int id, void *proc, void *mod, unsigned tid)
{
    pthread_t thread;
    if (id != 13 && id != 14) return 0;
    pthread_mutex_lock(&hook_lock);
    hooks[id - 13] = (HOOKPROC)proc;
    if (!polling && pthread_create(&thread, NULL, poll_input, NULL) == 0) {
        pthread_detach(thread);
        polling = 1;
    }
    pthread_mutex_unlock(&hook_lock);
    return (void *)(intptr_t)(0x20000 + id);
}

int UnhookWindowsHookEx(void *hook)
{
    intptr_t id = (intptr_t)hook - 0x20000;
    if (id != 13 && id != 14) return 0;
    pthread_mutex_lock(&hook_lock);
    hooks[id - 13] = NULL;
    pthread_mutex_unlock(&hook_lock);
    return 1;
}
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
/* Monitor handle = X screen index + 1, named "Display <index>" as Mono names its screens. Xvfb
 * puts both screens at 0,0, so a point belongs to the last screen holding it; a point off every
 * screen gives the first (NULL with MONITOR_DEFAULTTONULL). */
void *MonitorFromPoint(POINT pt, unsigned flags)
{
    int n = 0, found = 0;
    XineramaScreenInfo *s = display() ? XineramaQueryScreens(dpy, &n) : NULL;
    for (int i = 0; i < n; i++)
        if (pt.x >= s[i].x_org && pt.x < s[i].x_org + s[i].width && pt.y >= s[i].y_org && pt.y < s[i].y_org + s[i].height)
            found = i + 1;
    if (s) XFree(s);
    return (void *)(intptr_t)(found ? found : flags ? 1 : 0);
}

typedef struct { unsigned cbSize; RECT rcMonitor, rcWork; unsigned dwFlags; char szDevice[32]; } MONITORINFOEXA;

int GetMonitorInfoA(void *mon, MONITORINFOEXA *mi)
{
    int n = 0, i = (int)(intptr_t)mon - 1;
    XineramaScreenInfo *s = display() ? XineramaQueryScreens(dpy, &n) : NULL;
    int ok = i >= 0 && i < n;
    if (ok) {
        RECT rc = { s[i].x_org, s[i].y_org, s[i].x_org + s[i].width, s[i].y_org + s[i].height };
        mi->rcMonitor = mi->rcWork = rc;
        mi->dwFlags = i == 0; /* MONITORINFOF_PRIMARY */
        if (mi->cbSize >= sizeof *mi) snprintf(mi->szDevice, sizeof mi->szDevice, "Display %d", i);
    }
    if (s) XFree(s);
    return ok;
}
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
