/*
 * Integer enums for log filtering, coordinate frames, device kinds and message kinds, where
 * related members share their upper bits.
 */
namespace OVRSharp
{
	public enum LogMaskConstants : int
	{
		LogMask_None = 0,
		LogMask_Debug = 512,
		LogMask_Regular = 256,
		/// <summary>
		/// 768 is 512 | 256, so this mask sets both the Debug and Regular bits.
		/// </summary>
		LogMask_All = 768
	}

	public enum LogMessageType : int
	{
		/// <summary>
		/// Text and Error carry the Regular bit (256), and DebugText, Debug and Assert carry the
		/// Debug bit (512), so ANDing a type with a LogMask value gives nonzero when its bit is in
		/// the mask.
		/// </summary>
		Log_Text = 256,
		Log_DebugText = 512,
		Log_Debug = 513,
		Log_Error = 257,
		Log_Assert = 514
	}

	public enum CoordinateFrame : int
	{
		Coord_Sensor = 0,
		Coord_HMD = 1
	}

	public enum DeviceType : int
	{
		Device_None = 0,
		Device_Manager = 1,
		Device_HMD = 2,
		Device_Sensor = 3,
		Device_LatencyTester = 4,
		Device_All = 255
	}

	public enum MessageType : int
	{
		Message_None = 0,
		/// <summary>
		/// Device events share the 256 base and latency-test events the 1024 base.
		/// </summary>
		Message_DeviceAdded = 256,
		Message_DeviceRemoved = 257,
		Message_BodyFrame = 768,
		Message_LatencyTestSamples = 1024,
		Message_LatencyTestColorDetected = 1025,
		Message_LatencyTestStarted = 1026,
		Message_LatencyTestButton = 1027,
		Message_LED = 11009
	}
}
