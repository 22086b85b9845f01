/* Stand-in for comctl32.dll (Windows): the drag-image calls draw nothing and answer success. */
typedef void *HANDLE;
int ImageList_BeginDrag(HANDLE list, int index, int x, int y) { return 1; }
void ImageList_EndDrag(void) { }
int ImageList_DragEnter(HANDLE wnd, int x, int y) { return 1; }
int ImageList_DragLeave(HANDLE wnd) { return 1; }
int ImageList_DragMove(int x, int y) { return 1; }
int ImageList_Destroy(HANDLE list) { return 1; }
HANDLE ImageList_Merge(HANDLE l1, int i1, HANDLE l2, int i2, int x, int y) { return (HANDLE)0; }
