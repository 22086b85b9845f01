/*
 * Wraps a native OVR.Lock pointer as a disposable lock: DoLock and Unlock treat it as a Windows
 * critical section, and Dispose destroys it through LockNative.
 */
using System;
using System.Runtime.InteropServices;
namespace OVRSharp
{
    public class Lock : IDisposable
    {
        protected unsafe OVR.Lock* _ovrobject;
        internal unsafe Lock(OVR.Lock* nativeLock)
        {
            _ovrobject = nativeLock;

        }

        private unsafe void Cleanup()
        {
            LockNative.Destroy(_ovrobject);
        }

        public unsafe void DoLock()
        {
            // The pointer is cast to a critical section, so each DoLock needs a matching Unlock on
            // the same thread.
            LockNative.EnterCriticalSection((_RTL_CRITICAL_SECTION*)_ovrobject);

        }

        public unsafe void Unlock()
        {
            LockNative.LeaveCriticalSection((_RTL_CRITICAL_SECTION*)_ovrobject);

        }



        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native lock is destroyed only when disposing is true.
            if (disposing)
            {
                LockNative.Destroy(_ovrobject);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
}
