/* Stand-in for shell32.dll when AppManager runs under Mono on Linux (built into libshell32.so).
 * SHGetFileInfo finds no icon; SHAppBarMessage keeps the taskbar state in memory and prints each
 * change to stderr, so a run shows what Windows would have been told. */
#include <stdio.h>
#include <stdint.h>

enum { ABM_GETSTATE = 4, ABM_GETTASKBARPOS = 5, ABM_SETSTATE = 10 };
typedef struct { int left, top, right, bottom; } RECT;
typedef struct {
    int cbSize; void *hWnd; unsigned uCallbackMessage; int uEdge; RECT rc; int lParam;
} APPBARDATA;

static int tray_state = 2; /* ABS_ALWAYSONTOP */

intptr_t SHGetFileInfoA(const char *path, unsigned attrs, void *info, unsigned size, unsigned flags)
{
    return 0;
}

intptr_t SHAppBarMessage(int msg, APPBARDATA *d)
{
    switch (msg) {
    case ABM_GETSTATE:
        return tray_state;
    case ABM_GETTASKBARPOS:
        d->uEdge = 3; /* ABE_BOTTOM */
        return 1;
    case ABM_SETSTATE:
        tray_state = d->lParam;
        fprintf(stderr, "taskbar: autohide=%d alwaysontop=%d\n", tray_state & 1, (tray_state >> 1) & 1);
        return 1;
    }
    return 1;
}
