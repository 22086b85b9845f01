/*
 * Wraps native headset handles from Native: each class keeps an IntPtr and forwards calls with it.
 * The expected order is System.Init, a DeviceManager, CreateDevice for the headset, GetSensor,
 * then a SensorFusion attached to that sensor, whose Orientation is read as needed. Release hands
 * a handle back to the runtime and zeroes it, so IsAvailable turns false. No class here has a
 * finalizer, so releasing is the caller's job.
 */
using System;

namespace OVRSharp
{
	public static class System
	{
		/// <summary>
		/// The runtime's int result is dropped.
		/// </summary>
		public static void Init() { Native.ovr_System_Init(); }
	}

	public class DeviceManager
	{
		/// <summary>
		/// The runtime is called when the object is constructed; a zero handle leaves IsAvailable
		/// false.
		/// </summary>
		IntPtr handle = Native.ovr_DeviceManager_Create();
		public bool IsAvailable => handle != IntPtr.Zero;
		/// <summary>
		/// The handle is not checked here; IsAvailable on the returned HMDDevice shows whether a
		/// headset came back.
		/// </summary>
		public HMDDevice CreateDevice() => new HMDDevice(Native.ovr_DeviceManager_CreateHMD(handle));
		public void Release() { Native.ovr_Device_Release(handle); handle = IntPtr.Zero; }
	}

	public class HMDDevice
	{
		IntPtr handle;
		internal HMDDevice(IntPtr handle) { this.handle = handle; }
		public bool IsAvailable => handle != IntPtr.Zero;
		public SensorDevice GetSensor() => new SensorDevice(Native.ovr_HMDDevice_GetSensor(handle));
		public void Release() { Native.ovr_Device_Release(handle); handle = IntPtr.Zero; }
	}

	public class SensorDevice
	{
		internal IntPtr handle;
		internal SensorDevice(IntPtr handle) { this.handle = handle; }
		public void Release() { Native.ovr_Device_Release(handle); handle = IntPtr.Zero; }
	}

	public class SensorFusion
	{
		IntPtr handle = Native.ovr_SensorFusion_Create();
		/// <summary>
		/// A non-zero result from the runtime counts as attached.
		/// </summary>
		public bool AttachToSensor(SensorDevice sensor) => Native.ovr_SensorFusion_AttachToSensor(handle, sensor.handle) != 0;
		public unsafe SlimDX.Quaternion Orientation
		{
			get
			{
				// Four floats on the stack, filled by the runtime and read in the x, y, z, w order
				// of SlimDX's Quaternion constructor.
				float* q = stackalloc float[4];
				Native.ovr_SensorFusion_GetOrientation(handle, q);
				return new SlimDX.Quaternion(q[0], q[1], q[2], q[3]);
			}
		}
	}

	// Starts from the runtime's description of its headset; every value can be set.
	public class HMDInfo
	{
		public uint HResolution { get; set; }
		public uint VResolution { get; set; }
		public float HScreenSize { get; set; }
		public float VScreenSize { get; set; }
		public float EyeToScreenDistance { get; set; }
		public float LensSeparationDistance { get; set; }
		public float InterpupillaryDistance { get; set; }
		public float[] DistortionK { get; } = new float[4];

		public unsafe HMDInfo()
		{
			Native.ovr_HMDInfo_Default(out Native.HMDInfoData d);
			HResolution = d.HResolution; VResolution = d.VResolution;
			HScreenSize = d.HScreenSize; VScreenSize = d.VScreenSize;
			EyeToScreenDistance = d.EyeToScreenDistance; LensSeparationDistance = d.LensSeparationDistance;
			InterpupillaryDistance = d.InterpupillaryDistance;
			for (int i = 0; i < 4; i++) DistortionK[i] = d.DistortionK[i];
		}
	}

	public static class Display
	{
		public static int ChangeDisplay(int width, int height, int bpp) => Native.ovr_Display_Change(width, height, bpp);
	}
}
