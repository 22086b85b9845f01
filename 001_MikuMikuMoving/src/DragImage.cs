/*
 * Declares P/Invoke entry points into the Windows common-controls library for showing an
 * image-list image while dragging and for merging two images into one. The class holds no state,
 * and each method forwards directly to the native function that has the same name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class DragImage
    {
        /// <summary>
        /// The Win32 drag-image sequence is BeginDrag first, with x and y as the hotspot inside the
        /// image, then DragEnter on the target window, DragMove as the cursor moves, and DragLeave
        /// and EndDrag to finish.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_BeginDrag")]
        public static extern bool ImageList_BeginDrag(IntPtr imageList, int index, int x, int y);

        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_EndDrag")]
        public static extern void ImageList_EndDrag();

        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_DragEnter")]
        public static extern bool ImageList_DragEnter(IntPtr window, int x, int y);

        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_DragLeave")]
        public static extern bool ImageList_DragLeave(IntPtr window);

        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_DragMove")]
        public static extern bool ImageList_DragMove(int x, int y);

        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_Destroy")]
        public static extern bool ImageList_Destroy(IntPtr imgaeList);

        /// <summary>
        /// Merge returns a new image-list handle, which the caller releases with ImageList_Destroy.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("comctl32.dll", EntryPoint = "ImageList_Merge")]
        public static extern IntPtr ImageList_Merge(IntPtr imgaeList1, int index1, IntPtr imageList2, int index2, int x, int y);
    }
}
