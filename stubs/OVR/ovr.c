/* Stand-in for the headset runtime (LibOVR): one headset whose sensor stays still (identity orientation). */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned int hres, vres; float hsize, vsize, eye2screen, lenssep, ipd, k[4]; } ovr_hmd_info;
typedef struct { int kind; } ovr_device; /* 1 manager, 2 hmd, 3 sensor */
typedef struct { ovr_device *sensor; float q[4]; } ovr_fusion;

static int initialized;
static int display_w, display_h, display_bpp;

int ovr_System_Init(void) { initialized = 1; return 1; }

static ovr_device *make(int kind) { ovr_device *d = malloc(sizeof *d); if (d) d->kind = kind; return d; }
void *ovr_DeviceManager_Create(void) { return initialized ? make(1) : NULL; }
void *ovr_DeviceManager_CreateHMD(void *mgr) { return mgr ? make(2) : NULL; }
void *ovr_HMDDevice_GetSensor(void *hmd) { return hmd ? make(3) : NULL; }
void ovr_Device_Release(void *dev) { free(dev); }

/* The one headset's display description: a 1280x800 panel, 0.14976 m wide, split between both eyes. */
void ovr_HMDInfo_Default(ovr_hmd_info *info)
{
	static const ovr_hmd_info dk = { 1280, 800, 0.14976f, 0.0936f, 0.041f, 0.0635f, 0.064f, { 1.0f, 0.22f, 0.24f, 0.0f } };
	*info = dk;
}

void *ovr_SensorFusion_Create(void)
{
	ovr_fusion *f = calloc(1, sizeof *f);
	if (f) f->q[3] = 1.0f;
	return f;
}
int ovr_SensorFusion_AttachToSensor(void *fusion, void *sensor)
{
	ovr_fusion *f = fusion;
	if (!f || !sensor || ((ovr_device *)sensor)->kind != 3) return 0;
	f->sensor = sensor;
	return 1;
}
/* Writes x, y, z, w. The sensor reports no motion, so the orientation stays where it started. */
void ovr_SensorFusion_GetOrientation(void *fusion, float *xyzw) { memcpy(xyzw, ((ovr_fusion *)fusion)->q, sizeof(float) * 4); }

/* There is no second monitor to switch; the requested mode is kept. */
int ovr_Display_Change(int w, int h, int bpp) { display_w = w; display_h = h; display_bpp = bpp; return 1; }

/* OVR::Lock: a critical section over a pthread mutex that lives at the start of the lock. */
void ovr_Lock_Enter(void *cs) { pthread_mutex_lock(cs); }
void ovr_Lock_Leave(void *cs) { pthread_mutex_unlock(cs); }
void ovr_Lock_Destroy(void *cs) { pthread_mutex_destroy(cs); }
