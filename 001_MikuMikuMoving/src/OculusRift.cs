/*
 * Sets up a head-mounted display through OVRSharp and derives the stereo projection values that
 * SlimDX rendering needs. Init opens the device manager, device, sensor and sensor fusion in that
 * order. Only when fusion attaches to the sensor does it fill info with fixed display geometry,
 * compute the per-eye values and set Enable. Every derived property comes from info, so it is
 * meaningful only after Init succeeds. Dispose releases the opened objects and clears Enable.
 */
using OVRSharp;
using SlimDX;
using System;

namespace MikuMikuMoving
{
    class OculusRift
    {

        public DeviceManager manager;
        public HMDDevice device;
        public HMDInfo info;
        public SensorDevice sensor;
        public SensorFusion fusion;

        /// <summary>
        /// 有効化されているかどうか
        /// </summary>
        public bool Enable { get; protected set; }

        public float ProjectionCenterOffset { get; protected set;}
        public float DistotionXCenterOffset { get; protected set; }
        public float DistotionScale { get; protected set; }
        public float YFov { get; protected set; }

        public Matrix RightViewAdjust { get; protected set; }
        public Matrix LeftViewAdjust { get; protected set; }

        protected float DistortionFitX = -1.0f;
        protected float DistortionFitY = 0;

        public Matrix OrthoCenter;
        public float OrthoPixelOffset { get; protected set; }

        public float Aspect { get; protected set; }
        public float FovPixels { get; protected set; }

        public float Area2DFov { get; protected set; }

        public OculusRift()
        {
            Enable = false;
        }

        /// <summary>
        /// Does nothing while Enable is true, so repeated calls after success do not reopen
        /// devices; on any failure Enable stays false and the already created device and manager
        /// are released.
        /// </summary>
        public void Init()
        {
            if (!Enable)
            {
                Enable = false;
                OVRSharp.System.Init();
                manager = new OVRSharp.DeviceManager();
                if (manager.IsAvailable)
                {
                    device = manager.CreateDevice();
                    if (device.IsAvailable)
                    {
                        sensor = device.GetSensor();
                        fusion = new SensorFusion();
                        if (fusion.AttachToSensor(sensor))
                        {
                            InitHMDInfo();
                            InitHMD();
                            Enable = true;
                            return;
                        }
                        else
                        {
                            device.Release();
                        }
                    }
                    manager.Release();
                }
            }
        }

        /// <summary>
        /// 2Dモード用のHMD情報の初期化
        /// </summary>
        protected void InitHMDInfo()
        {
            info = new HMDInfo();
            info.HResolution = 1280;
            info.VResolution = 800;
            info.HScreenSize = 0.14976f;
            info.VScreenSize = info.HScreenSize / 1.6f;
            info.InterpupillaryDistance = 0.064f;
            info.LensSeparationDistance = 0.0635f;
            info.EyeToScreenDistance = 0.041f;
            info.DistortionK[0] = 1.0f;
            info.DistortionK[1] = 0.22f;
            info.DistortionK[2] = 0.24f;
            info.DistortionK[3] = 0;
            Area2DFov = 1.4835298f;
        }

        /// <summary>
        /// vr用の変数を計算する
        /// </summary>
        protected void InitHMD()
        {
            // Each eye gets half the horizontal resolution, so the per-eye aspect is 0.5 * 1280 /
            // 800 = 0.8.
            this.Aspect = 0.5f * (float)info.HResolution / (float)info.VResolution;
            float lensShift = info.LensSeparationDistance * 0.5f;
            float lensViewportShift = (info.HScreenSize * 0.25f) - lensShift;
            // Worked through: lensViewportShift = 0.03744 - 0.03175 = 0.00569, giving an offset of
            // about 0.152 in the range -1 to 1 across half the screen.
            float projectionCenterOffset = 4.0f * lensViewportShift / info.HScreenSize;
            DistotionXCenterOffset = projectionCenterOffset;
            float distortionX     = DistortionFitX - DistotionXCenterOffset;
            float distortionY     = DistortionFitY / Aspect;
            // With DistortionFitX = -1 and DistortionFitY = 0, the fit point lies about 1.152 from
            // the lens centre; the scale becomes DistortionFn(1.152) / 1.152, about 1.715.
            float distortionScale = (float)Math.Sqrt(distortionX * distortionX + distortionY * distortionY);
            this.DistotionScale = DistortionFn(distortionScale) / distortionScale;
            float yfov = info.VScreenSize / 2.0f * DistotionScale;
            this.YFov = (float)(2.0 * Math.Atan(yfov / info.EyeToScreenDistance));
   
            float viewCenter = info.HScreenSize * 0.25f;
            float eyeProjectShift = viewCenter - (info.LensSeparationDistance * 0.5f);
            // Computed the same way as DistotionXCenterOffset above, so both hold about 0.152.
            this.ProjectionCenterOffset = 4.0f * eyeProjectShift / info.HScreenSize;
            // Each eye is shifted by half the interpupillary distance, 0.032 either side.
            this.RightViewAdjust = SlimDX.Matrix.Translation(info.InterpupillaryDistance * 0.5f,0,0);
            this.LeftViewAdjust = SlimDX.Matrix.Translation(-info.InterpupillaryDistance * 0.5f, 0, 0);
        }

        /// <summary>
        /// Reads DistotionScale, so it needs InitHMD to have run; it fills FovPixels, OrthoCenter
        /// and OrthoPixelOffset for 2D drawing at the Area2DFov angle.
        /// </summary>
        protected void update2D()
        {
            float pixelsPerDisplayPixel = (float)info.HResolution / info.HScreenSize;
            float pixelOffset = pixelsPerDisplayPixel * info.LensSeparationDistance;
            float pixelInterDistance = pixelsPerDisplayPixel * info.InterpupillaryDistance;
            float xOffset = (info.EyeToScreenDistance / 0.8f) * pixelInterDistance;
            float xCenter = info.HResolution / 2 - pixelOffset * 0.5f;
            float xPos = pixelOffset * 0.5f;
            float xCenterOffset = xCenter - xPos;
            float viewCenter = (float)Math.Tan(Area2DFov * 0.5f) * info.EyeToScreenDistance;
            // Dividing by the distortion scale gives the screen extent before distortion, so 2D
            // content lands at the intended size once the distortion is applied.
            float fovMax = 2.0f * viewCenter / DistotionScale;
            FovPixels = (float)info.VResolution * fovMax / info.VScreenSize;
            OrthoCenter = SlimDX.Matrix.Identity;
            OrthoCenter.M11 = FovPixels / ((float)info.HResolution* 0.5f);
            // The negative Y scale flips the vertical axis, so pixel rows grow downward.
            OrthoCenter.M22 = -FovPixels / (float)info.VResolution;
            OrthoCenter.M14 = 0;
            OrthoCenter.M24 = 0;
            OrthoCenter.M33 = 0;
            float finalCenter = (xCenterOffset + xOffset / DistotionScale) * 0.5f;
            OrthoPixelOffset = finalCenter * 2 / FovPixels;
        }

        /// <summary>
        /// Radial polynomial r(1 + k1 r^2 + k2 r^4 + k3 r^6), using the coefficients that
        /// InitHMDInfo stores in DistortionK[1..3].
        /// </summary>
        protected float DistortionFn(float r)
        {
            float r2 = r * r;
            return r * (1.0f + 0.22f * r2 + 0.24f * r2 * r2 + 0f * r2 * r2 * r2);
        }

        public void Update(RenderPanel renderpanel)
        {
        }

        /// <summary>
        /// Depends on info, which only a successful Init sets.
        /// </summary>
        public void ChangeDesktopScreen()
        {
            OVRSharp.Display.ChangeDisplay((int)info.HResolution, (int)info.VResolution, 1);
        }

        /// <summary>
        /// Clearing Enable makes a second call a no-op and lets Init run again.
        /// </summary>
        public void Dispose()
        {
            if (Enable)
            {
                Enable = false;
                sensor.Release();
                device.Release();
                manager.Release();
            }
        }
    }
}
