/* Stand-in for the depth-camera wrapper DLLs System\MsKinect.dll / System\DxOpenNI.dll (and the Kinect10.dll runtime
   probe): one sensor that sees one tracked person standing still. The exports carry the plain names; the kernel32
   stand-in's GetProcAddress strips the C++ decoration. No depth texture is made. */
#include <stddef.h>
#include <stdint.h>

typedef struct { float x, y, z; } Vec3;

/* Joint positions of a person standing 2 m in front of the sensor, in centimetres, indexed as Kinect.cs numbers them:
   center, neck, head, shoulder/elbow/wrist L, shoulder/elbow/wrist R, leg/knee/ankle L, leg/knee/ankle R, torso,
   hand L, hand R, foot L, foot R, collarbone L, collarbone R, face. As a real sensor sees a person, no bone is exactly
   upright: torso, head, hands and knees lean 1 cm towards the sensor (thigh and shin stay 40 cm long). */
static const Vec3 pose[23] = {
	{0, 90, 200}, {0, 145, 200}, {0, 160, 199},
	{18, 142, 200}, {20, 115, 200}, {21, 90, 200},
	{-18, 142, 200}, {-20, 115, 200}, {-21, 90, 200},
	{10, 88, 200}, {10, 48.0125f, 199}, {10, 8.025f, 200},
	{-10, 88, 200}, {-10, 48.0125f, 199}, {-10, 8.025f, 200},
	{0, 115, 199}, {21, 82, 199}, {-21, 82, 199},
	{10, 2, 190}, {-10, 2, 190}, {8, 143, 200}, {-8, 143, 200}, {0, 160, 190}};

static int started;

int OpenNIInit(void *hwnd, int engFlag, void *device, uint16_t *path, char *oniFile) { started = 1; return 1; }
void OpenNIClean(void) { started = 0; }
void OpenNIDrawDepthMap(int waitFlag) { }
void OpenNIDepthTexture(void **texture) { *texture = NULL; }
void OpenNIGetSkeltonJointPosition(int num, Vec3 *vec)
{
	static const Vec3 lost = {0, -999, 0};
	*vec = started && num >= 0 && num < 23 ? pose[num] : lost;
}
void OpenNIIsTracking(int *tracking) { *tracking = started; }
void OpenNIGetVersion(float *version) { *version = 1.5f; }
