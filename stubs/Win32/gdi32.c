/* Stand-in for gdi32.dll (Windows): device-context calls do nothing and answer success. */
typedef void *HANDLE;
HANDLE CreateCompatibleDC(HANDLE hdc) { return (HANDLE)1; }
HANDLE SelectObject(HANDLE hdc, HANDLE obj) { return (HANDLE)1; }
int DeleteObject(HANDLE obj) { return 1; }
int DeleteDC(HANDLE hdc) { return 1; }
