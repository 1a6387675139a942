/* Plain stand-in for the few Windows functions the program imports (user32.dll, kernel32.dll,
 * gdi32.dll), for running under Mono on Linux. The build compiles it into libwin32stub.so and the
 * program's App.config maps those DLL names onto it with <dllmap> lines.
 * Only the functions the code's [DllImport]s name, with the C shapes their declarations marshal
 * to (C# bool return = 4-byte BOOL, IntPtr = pointer, long = 64-bit, short = 16-bit). */
#include <stdint.h>
#include <string.h>
#include <time.h>

typedef int32_t BOOL;

/* kernel32: the performance counter is CLOCK_MONOTONIC in nanoseconds. */

BOOL QueryPerformanceFrequency(int64_t *lpFrequency)
{
	*lpFrequency = 1000000000LL;
	return 1;
}

BOOL QueryPerformanceCounter(int64_t *lpPerformanceCount)
{
	struct timespec ts;
	if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
		return 0;
	*lpPerformanceCount = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
	return 1;
}

/* user32 */

/* MSG as SlimEngine.NativeMethods.Message lays it out. */
typedef struct {
	void *hWnd;
	uint32_t msg;
	void *wParam;
	void *lParam;
	uint32_t time;
	int32_t x, y;
} MSG;

/* The message queue as Framework's idle loop, and any loop nested in one of its frames, see it.
 * Each time the message loop raises Application.Idle the queue is empty; as soon as a loop has
 * found it empty a message arrives (input, timers and paints come all the time), and it stays until
 * control is back in the message loop. That is recognised by the next poll coming from the same
 * place (stack depth) as the one that last found the queue busy: the idle loop, run again by the
 * next Idle. So every polling loop ends after one more round, and a frame is drawn each time Idle
 * is raised. The message handed out is all zeros. */
BOOL PeekMessage(MSG *lpMsg, void *hWnd, uint32_t wMsgFilterMin, uint32_t wMsgFilterMax, uint32_t wRemoveMsg)
{
	static int polled, busy;
	static uintptr_t busyAt;
	uintptr_t here = (uintptr_t)&here;
	int empty = !polled || (busy && here == busyAt);
	memset(lpMsg, 0, sizeof *lpMsg);
	polled = 1;
	busy = !empty;
	busyAt = here;
	return busy;
}

/* No key is ever down. */
int16_t GetAsyncKeyState(int32_t vKey)
{
	return 0;
}

/* Window longs are kept per (hwnd, index) in a small table; an unknown one reads 0. */
#define MAX_WINDOW_LONGS 64
static struct { void *hWnd; int32_t index; int32_t value; } windowLongs[MAX_WINDOW_LONGS];
static int windowLongCount;

static int FindWindowLong(void *hWnd, int32_t nIndex)
{
	int i;
	for (i = 0; i < windowLongCount; i++)
		if (windowLongs[i].hWnd == hWnd && windowLongs[i].index == nIndex)
			return i;
	return -1;
}

int32_t GetWindowLong(void *hWnd, int32_t nIndex)
{
	int i = FindWindowLong(hWnd, nIndex);
	return i < 0 ? 0 : windowLongs[i].value;
}

/* Returns the previous value, as Windows does. */
int32_t SetWindowLong(void *hWnd, int32_t nIndex, int32_t dwNewLong)
{
	int32_t old;
	int i = FindWindowLong(hWnd, nIndex);
	if (i < 0) {
		if (windowLongCount == MAX_WINDOW_LONGS)
			return 0;
		i = windowLongCount++;
		windowLongs[i].hWnd = hWnd;
		windowLongs[i].index = nIndex;
		windowLongs[i].value = 0;
	}
	old = windowLongs[i].value;
	windowLongs[i].value = dwNewLong;
	return old;
}

/* No other program's windows are here: FindWindow finds none, and ShowWindow reports that the
 * window was hidden before. */
void *FindWindowW(const uint16_t *lpClassName, const uint16_t *lpWindowName)
{
	return 0;
}

BOOL ShowWindow(void *hWnd, int32_t nCmdShow)
{
	return 0;
}

/* gdi32: a plain stand-in that hands out handles and reports success, and draws nothing. */

static uintptr_t nextHandle = 0x1000;

static void *NewHandle(void)
{
	nextHandle += 0x10;
	return (void *)nextHandle;
}

void *CreateCompatibleDC(void *hdc)
{
	return NewHandle();
}

void *CreateCompatibleBitmap(void *hdc, int32_t nWidth, int32_t nHeight)
{
	return NewHandle();
}

/* Returns a handle standing for the object that was selected before. */
void *SelectObject(void *hdc, void *hgdiobj)
{
	return (void *)0x10;
}

BOOL DeleteDC(void *hdc)
{
	return 1;
}

BOOL DeleteObject(void *hObject)
{
	return 1;
}

BOOL BitBlt(void *hdcDest, int32_t nXDest, int32_t nYDest, int32_t nWidth, int32_t nHeight,
	void *hdcSrc, int32_t nXSrc, int32_t nYSrc, int32_t dwRop)
{
	return 1;
}
