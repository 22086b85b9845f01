/*
 * Declares a callback for media buffer samples, a media file event delegate and a managed
 * declaration of the COM IStorage interface. IStorage is declared with InterfaceIsIUnknown, so
 * calls go through the native vtable in declaration order. The method order here therefore has to
 * match the native interface exactly, and reordering or inserting a method would call the wrong
 * entry. Every method uses PreserveSig, so failures come back as HRESULT integers, not exceptions,
 * and callers must check them.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace MikuMikuMoving
{
    /// <summary>
    /// Receives each media buffer with its source file name, sample time, a pointer to the data and
    /// its length in bytes.
    /// </summary>
    internal interface MediaCallBack
    {
        /// <summary>
        /// pBuffer is native memory; only BufferLen bytes from it are valid, and the int result is
        /// returned to the native caller.
        /// </summary>
        int BufferCB(string sFileName, double SampleTime, IntPtr pBuffer, int BufferLen);
    }

    internal delegate void MediaFileEventHandler(MediaFile media);

    [Guid("0000000b-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IStorage
    {
        /// <summary>
        /// Out parameters such as ppstm are only meaningful when the returned HRESULT shows
        /// success.
        /// </summary>
        [PreserveSig]
        int CreateStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] STGM grfMode, [In] int reserved1, [In] int reserved2, out ComTypes.IStream ppstm);

        [PreserveSig]
        int OpenStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] IntPtr reserved1, [In] STGM grfMode, [In] int reserved2, out ComTypes.IStream ppstm);

        [PreserveSig]
        int CreateStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] STGM grfMode, [In] int reserved1, [In] int reserved2, out IStorage ppstg);

        [PreserveSig]
        int OpenStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] IStorage pstgPriority, [In] STGM grfMode, [In] int snbExclude, [In] int reserved, out IStorage ppstg);

        [PreserveSig]
        int CopyTo([In] int ciidExclude, [In] Guid[] rgiidExclude, [In] string[] snbExclude, [In] IStorage pstgDest);

        [PreserveSig]
        int MoveElementTo([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] IStorage pstgDest, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, [In] STGM grfFlags);

        /// <summary>
        /// Changes made through a storage opened in transacted mode are kept only after Commit, and
        /// Revert discards them.
        /// </summary>
        [PreserveSig]
        int Commit([In] STGC grfCommitFlags);

        [PreserveSig]
        int Revert();

        /// <summary>
        /// The enumerator comes back as a plain object and must be cast to the proper COM
        /// enumerator interface.
        /// </summary>
        [PreserveSig]
        int EnumElements([In] int reserved1, [In] IntPtr reserved2, [In] int reserved3, [MarshalAs(UnmanagedType.Interface)] out object ppenum);

        [PreserveSig]
        int DestroyElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName);

        [PreserveSig]
        int RenameElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);

        [PreserveSig]
        int SetElementTimes([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] ComTypes.FILETIME pctime, [In] ComTypes.FILETIME patime, [In] ComTypes.FILETIME pmtime);

        [PreserveSig]
        int SetClass([In, MarshalAs(UnmanagedType.LPStruct)] Guid clsid);

        [PreserveSig]
        int SetStateBits([In] int grfStateBits, [In] int grfMask);

        [PreserveSig]
        int Stat(out ComTypes.STATSTG pStatStg, [In] int grfStatFlag);
    }
}
