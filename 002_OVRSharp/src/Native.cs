/*
 * Declares every runtime entry point the wrapper classes call, all from the library named by Lib
 * with default marshalling. Handles travel as opaque IntPtrs and buffers as raw pointers, which is
 * why the class is unsafe.
 */
using System;
using System.Runtime.InteropServices;

namespace OVRSharp
{
	// Entry points of the headset runtime (libOVR.so; stubs/OVR holds a stand-in for it).
	internal static unsafe class Native
	{
		const string Lib = "OVR";

		/// <summary>
		/// Sequential layout with the fixed array inline lets ovr_HMDInfo_Default fill the whole
		/// struct through one out parameter; field order and types must match the runtime's struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct HMDInfoData
		{
			public uint HResolution, VResolution;
			public float HScreenSize, VScreenSize, EyeToScreenDistance, LensSeparationDistance, InterpupillaryDistance;
			public fixed float DistortionK[4];
		}

		[DllImport(Lib)] internal static extern int ovr_System_Init();
		[DllImport(Lib)] internal static extern IntPtr ovr_DeviceManager_Create();
		[DllImport(Lib)] internal static extern IntPtr ovr_DeviceManager_CreateHMD(IntPtr manager);
		[DllImport(Lib)] internal static extern IntPtr ovr_HMDDevice_GetSensor(IntPtr hmd);
		[DllImport(Lib)] internal static extern void ovr_Device_Release(IntPtr device);
		[DllImport(Lib)] internal static extern void ovr_HMDInfo_Default(out HMDInfoData info);
		[DllImport(Lib)] internal static extern IntPtr ovr_SensorFusion_Create();
		[DllImport(Lib)] internal static extern int ovr_SensorFusion_AttachToSensor(IntPtr fusion, IntPtr sensor);
		/// <summary>
		/// The buffer must hold at least four floats.
		/// </summary>
		[DllImport(Lib)] internal static extern void ovr_SensorFusion_GetOrientation(IntPtr fusion, float* xyzw);
		[DllImport(Lib)] internal static extern int ovr_Display_Change(int width, int height, int bpp);
		[DllImport(Lib)] internal static extern void ovr_Lock_Enter(void* cs);
		[DllImport(Lib)] internal static extern void ovr_Lock_Leave(void* cs);
		[DllImport(Lib)] internal static extern void ovr_Lock_Destroy(void* cs);
	}
}
