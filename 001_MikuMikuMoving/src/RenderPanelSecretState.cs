/*
 * Shows the active model on top of a frozen copy of the desktop. Start captures the render panel's
 * area and the whole primary screen into two textures, blanking the panel area out of the screen
 * capture. It saves the camera, fixes it to an orthographic front view, places an active Character
 * at the panel's bottom center, disables effects, and redirects rendering to the form passed to
 * the constructor at full screen size. Render draws both captures and then the model, while mouse
 * input is ignored. End disposes the textures and puts back every value Start saved, so Start must
 * run before End.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;


namespace MikuMikuMoving
{
    /// <summary>
    /// スクリーンショットを撮る専用の状態。
    /// ・最初に画面全体を取得しておいて、2枚目のテクスチャを乗せる。
    /// ・カメラアングルが固定される
    /// </summary>
    class RenderPanelSecretState : RenderPanelState
    {
        // 隠しておきたいので初期化コンストラクタで情報をもらってくる
        public System.Windows.Forms.Form form;

        // 背景と描画先
        public Rectangle Bounds;
        /// <summary>
        /// Full-screen capture with the render panel's rectangle set to transparent black.
        /// </summary>
        public SlimDX.Direct3D9.Texture BackgroundTex;
        /// <summary>
        /// Capture of the render panel as it looked on screen when Start ran.
        /// </summary>
        public SlimDX.Direct3D9.Texture RenderPanelTex;
        /// <summary>
        /// Sizes read from each texture's top surface, not from the bitmaps, and used as the sprite
        /// draw sizes.
        /// </summary>
        public Size BackTextureSize;
        public Size PanelTextureSize;
        /// <summary>
        /// The panel's screen rectangle, clamped to the primary screen so the pixel loop in Start
        /// stays inside the capture.
        /// </summary>
        public Rectangle RenderPanelBounds;

        // カメラの情報
        public IntPtr OldHandle;
        /// <summary>
        /// Window handle and size to return to in End after rendering has moved to the form.
        /// </summary>
        public Size OldSize;

        /// <summary>
        /// The panel's effects setting, saved in Start and restored in End.
        /// </summary>
        public bool EnableEffect;

        /// <summary>
        /// Camera values saved in Start so End can restore them after the fixed front view.
        /// </summary>
        public double camPhi;
        public double camTheta;
        public double camZAngle;
        public float camRadius;
        public Vector3 cameraMove;
        public Vector3 camMove;
        public bool camPerspective;
        public float zNear, zFar, camFov;
        public System.Drawing.Size camWindowsize;

        /// <summary>
        /// Position of the active Character before Start moved it; character stays null if the
        /// active model is not a Character.
        /// </summary>
        private Vector3 oldPosition;
        private Character character;

        public RenderPanelSecretState(System.Windows.Forms.Form _form)
        {
            form = _form;
        }
        
        public override void Start(RenderPanel renderpanel)
        {
            MotionSequence.EnableSpline = true;

            // まず現在の画面のバックバッファを取得しておいて
            // 1. レンダ画面の周りに画面外ゼロマスキング

            Bounds = Screen.PrimaryScreen.Bounds;
            // Panel origin on screen plus its size. Example: panel at (100, 600) sized 800x600 on
            // a 1920x1080 screen has bottom 1200 > 1080, so the height is clamped to 480.
            RenderPanelBounds = new System.Drawing.Rectangle(renderpanel.PointToScreen(new System.Drawing.Point(0, 0)), renderpanel.Size);

            // Clamping X or Y to 0 does not shrink the width or height.
            if (RenderPanelBounds.X < 0)
            {
                RenderPanelBounds.X = 0;
            }
            if (RenderPanelBounds.Y < 0)
            {
                RenderPanelBounds.Y = 0;
            }
            if (RenderPanelBounds.Bottom > Bounds.Bottom)
            {
                RenderPanelBounds.Height = Bounds.Bottom - RenderPanelBounds.Y;
            }
            if (RenderPanelBounds.Right > Bounds.Right)
            {
                RenderPanelBounds.Width = Bounds.Right - RenderPanelBounds.X;
            }

            {
                // 後で上に乗せるやつ
                Bitmap bitmap = new Bitmap(renderpanel.Width, renderpanel.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // Copies a panel-sized block starting at the clamped origin into the top-left
                    // of the bitmap.
                    graphics.CopyFromScreen(new Point(RenderPanelBounds.X, RenderPanelBounds.Y), new Point(0, 0), renderpanel.Size, CopyPixelOperation.SourceCopy);
                }

                RenderPanelTex = ScreenControl.LoadTexture(renderpanel.Device, bitmap);
                bitmap.Dispose();
            }

            {
                Bitmap bitmap = new Bitmap(Bounds.Width, Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(new Point(Bounds.X, Bounds.Y), new Point(0, 0), Bounds.Size, CopyPixelOperation.SourceCopy);
                }

                // Locks the full-screen bitmap so the panel region can be written directly.
                var image = bitmap.LockBits(Bounds, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                IntPtr pixels = image.Scan0;

                for (int y = RenderPanelBounds.Top; y < RenderPanelBounds.Bottom; y++)
                {
                    for (int x = RenderPanelBounds.Left; x < RenderPanelBounds.Right; x++)
                    {
                        // 32bpp means 4 bytes per pixel. Example: x=10, y=2 with stride 7680 gives
                        // byte offset 40 + 15360 = 15400.
                        int ptr = x * 4 + image.Stride * y;
                        // Writing 0 gives a fully transparent black pixel, so the panel area shows
                        // nothing from the background capture.
                        Marshal.WriteInt32(pixels, ptr, 0);
                    }
                }

                bitmap.UnlockBits(image);

                BackgroundTex = ScreenControl.LoadTexture(renderpanel.Device, bitmap);
                bitmap.Dispose();
            }

            // The surface is disposed after its description is read, leaving only the texture
            // held.
            using (var surface = BackgroundTex.GetSurfaceLevel(0))
            {
                BackTextureSize = new Size(surface.Description.Width, surface.Description.Height);
            }

            using (var surface = RenderPanelTex.GetSurfaceLevel(0))
            {
                PanelTextureSize = new Size(surface.Description.Width, surface.Description.Height);
            }

            // 2. カメラ情報を保存して、新規にカメラを作る => 正面から
            camPhi = renderpanel.camera.Phi;
            // Every camera value changed below is saved first, so End can restore it.
            camTheta = renderpanel.camera.Theta;
            camZAngle = renderpanel.camera.ZAngle;
            camRadius = renderpanel.camera.Radius;
            cameraMove = renderpanel.camera.cameramove;
            camMove = renderpanel.camera.move;
            camPerspective = renderpanel.camera.Perspective;
            zNear = renderpanel.camera.ZNear;
            zFar = renderpanel.camera.ZFar;
            camFov = renderpanel.camera.Fov;
            camWindowsize = renderpanel.camera.WindowSize;

            // Fixed front view: Phi 0, Theta π, radius 30, orthographic, with near and far at 0.1
            // and 60, sized to the full screen.
            renderpanel.camera.WindowSize = Bounds.Size;
            renderpanel.camera.Phi = 0;
            renderpanel.camera.Theta = Math.PI;
            renderpanel.camera.ZAngle = 0;
            renderpanel.camera.Radius = 30.0f;
            renderpanel.camera.cameramove = Vector3.Zero;
            renderpanel.camera.move = Vector3.Zero;
            renderpanel.camera.Perspective = false;
            renderpanel.camera.ZNear = 0.1f;
            renderpanel.camera.ZFar = 60.0f;
            renderpanel.camera.Fov = 1.0f;

            // Stores the fixed camera as the temporary motion at frame 0, so the camera object
            // holds this pose, then rebuilds the view and projection from it.
            MotionData cameramotion = new MotionData(renderpanel.camera, false);
            renderpanel.CameraObject.SetTemporaryMotion(0, 0, cameramotion);
            renderpanel.camera.UpdateViewMatrixWithoutEvent();
            renderpanel.camera.UpdateProjectionMatrixWithoutEvent();

            if (renderpanel.ActiveModel != null && renderpanel.ActiveModel is Character)
            {
                character = renderpanel.ActiveModel as Character;
                oldPosition = character.Position;
                // Screen point at the bottom center of the panel. Example: panel at (100, 200)
                // sized 800x600 gives (500, 800).
                System.Drawing.Point position = renderpanel.PointToScreen(new System.Drawing.Point(0, 0));
                position.X += renderpanel.Width / 2;
                position.Y += renderpanel.Height;
                // Projecting the world origin gives a depth, so the unprojected point lies at the
                // same depth as the origin.
                Vector3 unproj_vector = Vector3.TransformCoordinate(Vector3.Zero, renderpanel.camera.View * renderpanel.camera.Projection);
                // Unprojects over a viewport covering the whole primary screen, which matches the
                // full-screen target set below.
                Vector3 target = Vector3.Unproject(
                    new Vector3(position.X, position.Y, unproj_vector.Z),
                    0, 0,
                    System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                    System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height,
                    renderpanel.Device.Viewport.MinZ,
                    renderpanel.Device.Viewport.MaxZ,
                    renderpanel.camera.View * renderpanel.camera.Projection
                    );
                character.Position = target;
            }
            
            // 3. レンダ用カメラ切り替え
            EnableEffect = renderpanel.EnableEffects;
            // Effects are turned off for the screenshot and restored from EnableEffect in End.
            renderpanel.EnableEffects = false;

            OldHandle = renderpanel.Handle;
            OldSize = renderpanel.Size;
            renderpanel.sprite.OnWindowSizeChanged(Bounds.Size);
            // Rendering moves to the form's handle at full screen size, and the sprite and
            // projection are resized to match.
            renderpanel.ChangeTarget(form.Handle, Bounds.Size);
            renderpanel.camera.WindowSize = Bounds.Size;
            renderpanel.camera.UpdateProjectionMatrixWithoutEvent();
        }

        public override void End(RenderPanel renderpanel)
        {
            // The textures are released first; the target, effects and camera are then put back in
            // the reverse order of Start.
            Dispose();

            renderpanel.ChangeTarget(OldHandle, OldSize);
            renderpanel.sprite.OnWindowSizeChanged(OldSize);
            renderpanel.EnableEffects = EnableEffect;

            renderpanel.camera.WindowSize = camWindowsize;
            renderpanel.camera.Phi = camPhi;
            renderpanel.camera.Theta = camTheta;
            renderpanel.camera.ZAngle = camZAngle;
            renderpanel.camera.Radius = camRadius;
            renderpanel.camera.cameramove = cameraMove;
            renderpanel.camera.move = camMove;
            renderpanel.camera.Perspective = camPerspective;
            renderpanel.camera.ZNear = zNear;
            renderpanel.camera.ZFar = zFar;
            renderpanel.camera.Fov = camFov;

            // The restored camera becomes the temporary motion again, and UpdateView applies it
            // from motionvalues[0] of the current sequence.
            MotionData cameramotion = new MotionData(renderpanel.camera, false);
            renderpanel.CameraObject.SetTemporaryMotion(0, 0, cameramotion);
            renderpanel.camera.UpdateView(
                renderpanel.CameraObject.CurrentSequence.motionvalues[0].Move,
                renderpanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion,
                renderpanel.CameraObject.CurrentSequence.motionvalues[0].VectorA,
                renderpanel.CameraObject.CurrentSequence.motionvalues[0].ValueA,
                renderpanel.CameraObject.CurrentSequence.motionvalues[0].ValueB,
                Matrix.Identity);

            // The character is moved back only if Start found a Character to move.
            if (character != null)
            {
                character.Position = oldPosition;
            }
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            // Only bones advance; no camera or light seeks happen, so the view stays fixed.
            renderpanel.UpdateModelBones_Absolute(current, motionElapsedTime, physicsElapsedTime);
        }
        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.PlayingUpdate(renderpanel, physicsElapsedTime);
        }

        public override void Render(RenderPanel renderpanel, SlimDX.Direct3D9.Device device)
        {
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0);
            device.BeginScene();

            // The background is drawn at depth 0.5 filling the screen, and the panel capture at
            // 0.9 at its original screen position.
            renderpanel.sprite.BeginWithAlphaTest();
            renderpanel.sprite.Draw(BackgroundTex, 0, 0, BackTextureSize.Width, BackTextureSize.Height, 0.5f, new SlimDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));
            renderpanel.sprite.Draw(RenderPanelTex, RenderPanelBounds.X, RenderPanelBounds.Y, PanelTextureSize.Width, PanelTextureSize.Height, 0.9f, new SlimDX.Color4(1.0f, 1.0f, 1.0f, 1.0f));
            renderpanel.sprite.End();

            // Wraps the device's current render target and depth surface so the model renders
            // straight onto the composed background.
            Surface oldSurface = renderpanel.Device.GetRenderTarget(0);
            Surface orignalDepthStencilSurf = renderpanel.Device.DepthStencilSurface;
            MMESurface surface = new MMESurface(oldSurface, false, orignalDepthStencilSurf, false, null, null);

            renderpanel.ActiveModel.Render(renderpanel.characterRenderData, surface);

            // Releases the references returned by GetRenderTarget and DepthStencilSurface; the
            // device keeps its own.
            oldSurface.Dispose();
            orignalDepthStencilSurf.Dispose();

            device.EndScene();
        }

        public override void Present(RenderPanel renderpanel, Device device, bool forceImmidiate) 
        {
            device.Present();
        }

        /// <summary>
        /// Mouse input is ignored so the camera angle stays fixed.
        /// </summary>
        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e) { }
        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e) { }
        public override void MouseEnter(RenderPanel renderpanel, EventArgs e) { }
        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e) { }
        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e) { }
        public override void MouseWheel(RenderPanel renderpanel, MouseEventArgs e) { }

        /// <summary>
        /// Releases the two capture textures only.
        /// </summary>
        public override void Dispose() 
        {
            if (BackgroundTex != null && !BackgroundTex.Disposed) { BackgroundTex.Dispose(); }
            if (RenderPanelTex != null && !RenderPanelTex.Disposed) { RenderPanelTex.Dispose(); }
        }
    }
}
