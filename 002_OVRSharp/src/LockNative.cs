namespace OVRSharp
{
	// Native lock pieces Lock.cs works with: the critical section is a runtime mutex at the start of OVR::Lock.
	internal struct _RTL_CRITICAL_SECTION { }

	public static class OVR
	{
		public struct Lock { }
	}

	internal static unsafe class LockNative
	{
		internal static void EnterCriticalSection(_RTL_CRITICAL_SECTION* cs) { Native.ovr_Lock_Enter(cs); }
		internal static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* cs) { Native.ovr_Lock_Leave(cs); }
		internal static void Destroy(OVR.Lock* lck) { Native.ovr_Lock_Destroy(lck); }
	}
}
