/*
 * Holds two flags that choose whether the camera is followed and whether it is recorded during
 * playback.
 */
namespace MikuMikuMoving
{
	struct OculusRiftOptions
	{
		public bool followCameraWhenPlaying;
		public bool recordCameraWhenPlaying;

		public OculusRiftOptions(bool _followCameraWhenPlaying, bool _recordCameraWhenPlaying)
		{
			followCameraWhenPlaying = _followCameraWhenPlaying;
			recordCameraWhenPlaying = _recordCameraWhenPlaying;
		}
	}
}
