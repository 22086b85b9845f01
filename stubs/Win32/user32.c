/* Stand-in for user32.dll (Windows): the window, capture and input calls the program makes do nothing and answer success. */
#include <stdint.h>
typedef void *HANDLE;
int SendMessage(HANDLE hwnd, int msg, HANDLE wparam, void *lparam) { return 0; }
HANDLE GetDC(HANDLE hwnd) { return (HANDLE)1; }
int ReleaseDC(HANDLE hwnd, HANDLE hdc) { return 1; }
int UpdateLayeredWindow(HANDLE hwnd, HANDLE hdcDst, void *pptDst, void *psize, HANDLE hdcSrc, void *pptSrc, int crKey, void *pblend, int flags) { return 1; }
int SetCapture(HANDLE hwnd) { return 1; }
int ReleaseCapture(void) { return 1; }
void mouse_event(int flags, int dx, int dy, int data, int extra) { }
int GetMessageExtraInfo(void) { return 0; }
