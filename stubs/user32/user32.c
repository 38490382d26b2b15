/*
 * Stand-in for the Windows desktop's user32.dll, for the calls the project imports through
 * DllImport("user32.dll"): the foreground window and its process, the last input, this program's
 * window (rectangle, topmost, shown state, style, a drag or edge resize handed to the system) and
 * the low-level input hooks.
 *
 * The desktop is a small state file of "key=value" lines that a test or the host writes; the
 * environment variable USER32_STATE gives its path (default: user32.state in $TMPDIR or /tmp):
 *   foreground_pid  process id of the window in front; 0 or absent: this program's own window
 *   idle_ms         milliseconds since the last input, as of the file's last write (the file's
 *                   modification time is the clock, so the idle time grows as time passes)
 *   x, y, width, height, topmost (0/1), shown (normal/minimized/hidden), style
 *                   this program's window
 *   drag            the hit-test code of a drag or resize handed to the system with
 *                   WM_NCLBUTTONDOWN (2 caption, 10..17 edges and corners); 0 after WM_NCLBUTTONUP
 * Calls that change the window write the file back. SendInput (the way Windows makes an input)
 * restarts the idle clock and runs the low-level keyboard or mouse hooks, newest first.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>

typedef int32_t BOOL;
typedef void *HWND;
typedef intptr_t LRESULT;
typedef LRESULT (*HOOKPROC)(int code, intptr_t wParam, intptr_t lParam);

#define OWN_WINDOW ((HWND)(intptr_t)0x10010)
#define OTHER_WINDOW ((HWND)(intptr_t)0x20020)

typedef struct { uint32_t cbSize; uint32_t dwTime; } LASTINPUTINFO;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t dx, dy; uint32_t mouseData, dwFlags, time; uintptr_t extra; } MOUSEINPUT;
typedef struct { uint16_t wVk, wScan; uint32_t dwFlags, time; uintptr_t extra; } KEYBDINPUT;
typedef struct { uint32_t type; union { MOUSEINPUT mi; KEYBDINPUT ki; } u; } INPUT;
typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t extra; } KBDLLHOOKSTRUCT;
typedef struct { int32_t x, y; uint32_t mouseData, flags, time; uintptr_t extra; } MSLLHOOKSTRUCT;

typedef struct
{
    int foreground_pid;
    double idle_ms;
    int x, y, width, height, topmost;
    char shown[16];
    int32_t style;
    int drag;
} State;

static const char *state_path(void)
{
    static char path[4096];
    const char *p = getenv("USER32_STATE");
    if (p && *p) return p;
    const char *tmp = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/user32.state", tmp && *tmp ? tmp : "/tmp");
    return path;
}

static double now_ms(clockid_t clock)
{
    struct timespec ts;
    clock_gettime(clock, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

/* The tick of GetTickCount and of .NET's Environment.TickCount: milliseconds of the coarse monotonic clock. */
static uint32_t tick_now(void) { return (uint32_t)(uint64_t)now_ms(CLOCK_MONOTONIC_COARSE); }

static void read_state(State *s)
{
    State d = { 0, 0, 100, 100, 800, 600, 0, "normal", 0x10CF0000 /* WS_OVERLAPPEDWINDOW | WS_VISIBLE */, 0 };
    *s = d;
    FILE *f = fopen(state_path(), "r");
    if (!f) return;
    char line[512], key[64], val[256];
    while (fgets(line, sizeof line, f))
    {
        if (sscanf(line, " %63[^= ] = %255s", key, val) != 2) continue;
        if (!strcmp(key, "foreground_pid")) s->foreground_pid = atoi(val);
        else if (!strcmp(key, "idle_ms")) s->idle_ms = atof(val);
        else if (!strcmp(key, "x")) s->x = atoi(val);
        else if (!strcmp(key, "y")) s->y = atoi(val);
        else if (!strcmp(key, "width")) s->width = atoi(val);
        else if (!strcmp(key, "height")) s->height = atoi(val);
        else if (!strcmp(key, "topmost")) s->topmost = atoi(val);
        else if (!strcmp(key, "shown")) snprintf(s->shown, sizeof s->shown, "%.15s", val);
        else if (!strcmp(key, "style")) s->style = (int32_t)strtol(val, NULL, 0);
        else if (!strcmp(key, "drag")) s->drag = atoi(val);
    }
    fclose(f);
    struct stat st;
    if (stat(state_path(), &st) == 0)
    {
        double written = st.st_mtim.tv_sec * 1000.0 + st.st_mtim.tv_nsec / 1e6;
        double since = now_ms(CLOCK_REALTIME) - written;
        if (since > 0) s->idle_ms += since;
    }
}

static void write_state(const State *s)
{
    FILE *f = fopen(state_path(), "w");
    if (!f) return;
    fprintf(f, "foreground_pid=%d\nidle_ms=%.0f\nx=%d\ny=%d\nwidth=%d\nheight=%d\ntopmost=%d\nshown=%s\nstyle=0x%08X\ndrag=%d\n",
            s->foreground_pid, s->idle_ms, s->x, s->y, s->width, s->height, s->topmost, s->shown, (uint32_t)s->style, s->drag);
    fclose(f);
}

static int own_in_front(const State *s) { return s->foreground_pid == 0 || s->foreground_pid == getpid(); }

HWND GetForegroundWindow(void)
{
    State s;
    read_state(&s);
    return own_in_front(&s) ? OWN_WINDOW : OTHER_WINDOW;
}

/* The active window of this program: its own window while it is in front, else none. */
HWND GetActiveWindow(void)
{
    State s;
    read_state(&s);
    return own_in_front(&s) ? OWN_WINDOW : NULL;
}

uint32_t GetWindowThreadProcessId(HWND hWnd, uint32_t *lpdwProcessId)
{
    State s;
    read_state(&s);
    uint32_t pid = 0;
    if (hWnd == OWN_WINDOW) pid = (uint32_t)getpid();
    else if (hWnd == OTHER_WINDOW && !own_in_front(&s)) pid = (uint32_t)s.foreground_pid;
    if (lpdwProcessId) *lpdwProcessId = pid;
    return pid;
}

BOOL GetLastInputInfo(LASTINPUTINFO *plii)
{
    if (!plii || plii->cbSize != sizeof(LASTINPUTINFO)) return 0;
    State s;
    read_state(&s);
    plii->dwTime = tick_now() - (uint32_t)(uint64_t)s.idle_ms;
    return 1;
}

/* .NET on Linux reports no main-window handle (Process.MainWindowHandle is 0), so the calls that
   place the program's window take a null handle as the program's own window. */
#define OWN(h) ((h) == NULL ? OWN_WINDOW : (h))

BOOL GetWindowRect(HWND hWnd, RECT *rect)
{
    if (OWN(hWnd) != OWN_WINDOW || !rect) return 0;
    State s;
    read_state(&s);
    rect->left = s.x;
    rect->top = s.y;
    rect->right = s.x + s.width;
    rect->bottom = s.y + s.height;
    return 1;
}

BOOL MoveWindow(HWND hWnd, int x, int y, int width, int height, BOOL repaint)
{
    if (OWN(hWnd) != OWN_WINDOW) return 0;
    State s;
    read_state(&s);
    s.x = x;
    s.y = y;
    s.width = width;
    s.height = height;
    write_state(&s);
    return 1;
}

#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define SWP_NOZORDER 0x0004

BOOL SetWindowPos(HWND hWnd, HWND insertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
    if (OWN(hWnd) != OWN_WINDOW) return 0;
    State s;
    read_state(&s);
    if (!(flags & SWP_NOMOVE)) { s.x = x; s.y = y; }
    if (!(flags & SWP_NOSIZE)) { s.width = cx; s.height = cy; }
    if (!(flags & SWP_NOZORDER))
    {
        if (insertAfter == (HWND)(intptr_t)-1) s.topmost = 1;      /* HWND_TOPMOST */
        else if (insertAfter == (HWND)(intptr_t)-2) s.topmost = 0; /* HWND_NOTOPMOST */
    }
    write_state(&s);
    return 1;
}

/* Returns whether the window was visible before. */
BOOL ShowWindow(HWND hWnd, int nCmdShow)
{
    if (hWnd != OWN_WINDOW) return 0;
    State s;
    read_state(&s);
    BOOL wasVisible = strcmp(s.shown, "hidden") != 0;
    switch (nCmdShow)
    {
        case 0: strcpy(s.shown, "hidden"); break;                                           /* SW_HIDE */
        case 2: case 6: case 7: case 11: strcpy(s.shown, "minimized"); break;               /* SW_SHOWMINIMIZED, SW_MINIMIZE, SW_SHOWMINNOACTIVE, SW_FORCEMINIMIZE */
        case 1: case 3: case 4: case 5: case 8: case 9: case 10: strcpy(s.shown, "normal"); break; /* SW_SHOWNORMAL, SW_SHOW..., SW_RESTORE, SW_SHOWDEFAULT */
    }
    write_state(&s);
    return wasVisible;
}

#define GWL_STYLE (-16)

int32_t GetWindowLong(HWND hWnd, int index)
{
    if (hWnd != OWN_WINDOW || index != GWL_STYLE) return 0;
    State s;
    read_state(&s);
    return s.style;
}

/* Returns the previous value. */
int32_t SetWindowLong(HWND hWnd, int index, int32_t value)
{
    if (hWnd != OWN_WINDOW || index != GWL_STYLE) return 0;
    State s;
    read_state(&s);
    int32_t old = s.style;
    s.style = value;
    write_state(&s);
    return old;
}

BOOL ReleaseCapture(void) { return 1; }

#define WM_NCLBUTTONDOWN 0x00A1
#define WM_NCLBUTTONUP 0x00A2

/* A press on the non-client area hands a drag (HTCAPTION) or a resize (an edge) to the system. */
BOOL SendMessage(HWND hWnd, uint32_t msg, int32_t wParam, int32_t lParam)
{
    if (hWnd != OWN_WINDOW) return 0;
    if (msg != WM_NCLBUTTONDOWN && msg != WM_NCLBUTTONUP) return 0;
    State s;
    read_state(&s);
    s.drag = msg == WM_NCLBUTTONDOWN ? (int)wParam : 0;
    write_state(&s);
    return 0;
}

/* ---------------- hooks ---------------- */
#define WH_KEYBOARD_LL 13
#define WH_MOUSE_LL 14
#define MAX_HOOKS 64

typedef struct { int id; HOOKPROC proc; int used; } Hook;
static Hook hooks[MAX_HOOKS]; /* in order of installation, newest last; a hook handle is its index + 1 */

intptr_t SetWindowsHookEx(int idHook, HOOKPROC proc, void *hmod, int threadId)
{
    if (!proc) return 0;
    int top = MAX_HOOKS;
    while (top > 0 && !hooks[top - 1].used) top--;
    if (top == MAX_HOOKS) return 0;
    hooks[top].id = idHook;
    hooks[top].proc = proc;
    hooks[top].used = 1;
    return top + 1;
}

BOOL UnhookWindowsHookEx(intptr_t hHook)
{
    if (hHook < 1 || hHook > MAX_HOOKS || !hooks[hHook - 1].used) return 0;
    hooks[hHook - 1].used = 0;
    return 1;
}

/* The hook installed before index `below` with the same id (the next one down the chain), or -1. */
static int next_hook(int id, int below)
{
    for (int i = below - 1; i >= 0; i--)
        if (hooks[i].used && hooks[i].id == id) return i;
    return -1;
}

LRESULT CallNextHookEx(intptr_t hHook, int code, intptr_t wParam, intptr_t lParam)
{
    if (hHook < 1 || hHook > MAX_HOOKS || !hooks[hHook - 1].used) return 0;
    int next = next_hook(hooks[hHook - 1].id, (int)hHook - 1);
    return next < 0 ? 0 : hooks[next].proc(code, wParam, lParam);
}

#define INPUT_MOUSE 0
#define INPUT_KEYBOARD 1
#define KEYEVENTF_KEYUP 0x0002
#define MOUSEEVENTF_LEFTDOWN 0x0002
#define MOUSEEVENTF_LEFTUP 0x0004

/* Makes the inputs: each restarts the idle clock and goes to the newest low-level hook of its kind. */
uint32_t SendInput(uint32_t count, INPUT *inputs, int size)
{
    if (size != (int)sizeof(INPUT) || !inputs) return 0;
    for (uint32_t n = 0; n < count; n++)
    {
        State s;
        read_state(&s);
        s.idle_ms = 0;
        write_state(&s);

        INPUT *in = &inputs[n];
        int id = in->type == INPUT_KEYBOARD ? WH_KEYBOARD_LL : WH_MOUSE_LL;
        int top = next_hook(id, MAX_HOOKS);
        if (top < 0) continue;
        if (in->type == INPUT_KEYBOARD)
        {
            KBDLLHOOKSTRUCT k = { in->u.ki.wVk, in->u.ki.wScan, 0x10 /* LLKHF_INJECTED */, tick_now(), in->u.ki.extra };
            hooks[top].proc(0, (in->u.ki.dwFlags & KEYEVENTF_KEYUP) ? 0x0101 : 0x0100, (intptr_t)&k); /* WM_KEYUP, WM_KEYDOWN */
        }
        else
        {
            MSLLHOOKSTRUCT m = { in->u.mi.dx, in->u.mi.dy, in->u.mi.mouseData, 0x1 /* LLMHF_INJECTED */, tick_now(), in->u.mi.extra };
            intptr_t msg = (in->u.mi.dwFlags & MOUSEEVENTF_LEFTDOWN) ? 0x0201 : (in->u.mi.dwFlags & MOUSEEVENTF_LEFTUP) ? 0x0202 : 0x0200;
            hooks[top].proc(0, msg, (intptr_t)&m);
        }
    }
    return count;
}
