/*
 * Renders the scene once per eye into two offscreen textures and then warps both onto the output
 * surface with a barrel-distortion effect, for a head-mounted display. Start acquires a
 * DirectInput mouse and, only if that succeeds, clips the cursor and creates the eye textures, the
 * depth surface and the compositing effect; End releases them through Dispose and restores the
 * screen aspect and cursor. Update advances cameras, lights, captions and the background movie to
 * the current frame and then applies walking input. Mouse buttons and the wheel feed UserMove,
 * horizontal mouse motion feeds UserRotation, and RenderToSurface combines both with the head
 * orientation on every frame.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;


namespace MikuMikuMoving
{
    /// <summary>
    /// Oculus Riftモードの状態
    /// </summary>
    class RenderPanelOculusRiftState : RenderPanelState
    {
        /// <summary>
        /// Per-eye render targets and their shared depth surface; InitTextures sizes them, and
        /// LostDevice and Dispose release them.
        /// </summary>
        public Texture leftTexture, rightTexture;
        public Surface depthStencilSurf;
        /// <summary>
        /// Camera pose produced by the right-eye pass of the most recent RenderToSurface, stamped
        /// with the rounded current frame.
        /// </summary>
        public CameraFrameData RecordedMotion { get; private set; }
        public bool IsDisposed { get; private set; }
        protected Effect CompEffect;

        public MotionData[] oldOculusCamera;    // 記録されたプレイヤーの動きそのまま
        public RenderPanelState oldState;

        /// <summary>
        /// Screen size that End passes back to ChangeScreenAspect.
        /// </summary>
        public System.Drawing.Size oldScreenSize;

        protected System.Drawing.Point MousePosition;
        /// <summary>
        /// 0 when no button is held, 1 while the left button is held, 2 while the right button is
        /// held; UpdateMove reads it on every update.
        /// </summary>
        protected int MouseDowned;
        /// <summary>
        /// Walking offset added to the camera move when not recording; UpdateMove builds up X and
        /// Z, and MouseWheel changes Y.
        /// </summary>
        public Vector3 UserMove;
        public Vector3 UserRotation;
        /// <summary>
        /// Frame recorded by UpdateMove or UpdateMove_Playing; RenderToSurface rounds it into
        /// RecordedMotion.frameNumber.
        /// </summary>
        public double currentFrame;
        
        // Option
        public int recordOculusLayerID;

        // DirectInput
        protected SlimDX.DirectInput.DirectInput directInput;
        protected SlimDX.DirectInput.Mouse mouse;

        public override void Start(RenderPanel renderpanel)
        {

            // directInputの初期化
            directInput = new SlimDX.DirectInput.DirectInput();
            if (directInput != null)
            {
                // マウス
                mouse = new SlimDX.DirectInput.Mouse(directInput);
                // Everything else in Start depends on a successful acquire; if it fails, no cursor
                // clip, textures or effect are created.
                if (mouse.Acquire().IsSuccess)
                {
                    // MouseLookのためにカーソルを描画領域内に制限する
                    System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle(0, 0, renderpanel.Width, renderpanel.Height);
                    MotionSequence.EnableSpline = true;
                    InitTextures(renderpanel);

                    // The compositing effect is built from an embedded resource and is used only
                    // in RenderToSurface to distort the two eye images.
                    CompEffect = Effect.FromMemory(renderpanel.Device, MikuMikuMoving.Properties.Resources.BarrelWrap, null, null, null, ShaderFlags.None);
                    IsDisposed = false;
                    // Stores the mouse reading at start-up; MouseDowned starts at 0 so no walking
                    // happens until a button is pressed.
                    MousePosition = new System.Drawing.Point(mouse.GetCurrentState().X, mouse.GetCurrentState().Y);
                    MouseDowned = 0;
                }
            }
        }

        /// <summary>
        /// Chooses a per-eye texture size that fits the primary screen at the headset's aspect.
        /// Example: a 1920x1080 screen with a 1280x800 headset gives aspect 1.6, so wide = 1080*1.6
        /// = 1728, which fits, and the textures become 1728x1080.
        /// </summary>
        protected void InitTextures(RenderPanel renderpanel) 
        {
            // 現在のスクリーンサイズからテクスチャサイズを算出
            var screenSize = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            float aspect = (float)(renderpanel.oculus.info.HResolution) / (float)(renderpanel.oculus.info.VResolution);
            float wide = screenSize.Height * aspect;

            if (wide <= screenSize.Width)
            {
                screenSize = new System.Drawing.Size((int)wide, screenSize.Height);
            }
            else
            {
                // The width does not fit, so half the screen width is used. Example: a 1280x1024
                // screen at aspect 1.6 gives wide 1638.4 > 1280, so the size becomes 640 x
                // (1280/1.6) = 640x800.
                screenSize = new System.Drawing.Size(screenSize.Width / 2, (int)(screenSize.Width / aspect));
            }

            // テクスチャ作成
            if (leftTexture != null && !leftTexture.Disposed) { leftTexture.Dispose(); }
            // Render targets must live in the Default pool; any existing texture is disposed
            // first, so a repeated call replaces it instead of leaving it allocated.
            leftTexture = new SlimDX.Direct3D9.Texture(renderpanel.Device, screenSize.Width, screenSize.Height, 1,
                Usage.RenderTarget, SlimDX.Direct3D9.Format.A8R8G8B8, SlimDX.Direct3D9.Pool.Default);

            if (rightTexture != null && !rightTexture.Disposed) { rightTexture.Dispose(); }
            rightTexture = new SlimDX.Direct3D9.Texture(renderpanel.Device, screenSize.Width, screenSize.Height, 1,
                Usage.RenderTarget, SlimDX.Direct3D9.Format.A8R8G8B8, SlimDX.Direct3D9.Pool.Default);

            if (depthStencilSurf != null && !depthStencilSurf.Disposed) { depthStencilSurf.Dispose(); }
            // Direct3D 9 needs a depth-stencil surface at least as large as the render target, so
            // it is created at the same size as the eye textures.
            depthStencilSurf = Surface.CreateDepthStencil(renderpanel.Device, screenSize.Width, screenSize.Height,
                renderpanel.DepthFormat, renderpanel.MultiSample, renderpanel.MultisampleQuality, false);
        }

        /// <summary>
        /// Dispose comes first so the DirectInput mouse is released before the cursor clip is
        /// removed and the cursor is shown.
        /// </summary>
        public override void End(RenderPanel renderpanel)
        {
            Dispose();

            renderpanel.ChangeScreenAspect(oldScreenSize.Width, oldScreenSize.Height);
            // Setting an empty rectangle releases the cursor confinement set in Start.
            System.Windows.Forms.Cursor.Clip = new System.Drawing.Rectangle(0, 0, 0, 0);
            System.Windows.Forms.Cursor.Show();
        }

        /// <summary>
        /// The order is camera enable state, screen camera, model bones, then the view camera, so
        /// the follow offsets below read bone positions after they were updated for this frame.
        /// </summary>
        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            UpdateCameraEnable(renderpanel, current);

            // カメラの更新
            if (renderpanel.ScreenCamera != null)
            {
                renderpanel.ScreenCamera.Seek(current);
            }

            renderpanel.UpdateModelBones_Absolute(current, motionElapsedTime, physicsElapsedTime);

            // In camera mode, or when the view follows a camera, every camera seeks to the frame;
            // otherwise the view is rebuilt from the active model.
            if (renderpanel.SequenceMode == SequenceMode.Camera || renderpanel.CameraFollowView)
            {
                // カメラ視点
                foreach (var camera in renderpanel.cameralist)
                {
                    camera.Seek(current);
                }
            }
            else
            {
                if (renderpanel.ActiveModel != null)
                {
                    // ビュー行列の更新
                    if (renderpanel.ModelFollowView)
                    {
                        // The follow offset is the root frame position minus followPosition; the
                        // bone branch does the same with the last selected bone.
                        renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.modelfile.RootFrameIndex].Position - renderpanel.followPosition;
                    }
                    else if (renderpanel.BoneFollowView)
                    {
                        renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.lastSelectBoneIndex].Position - renderpanel.followPosition;
                    }
                    renderpanel.camera.UpdateViewMatrixWithoutEvent();
                }
            }

            // ライトの更新
            if (!renderpanel.UpdatedLightFromPlugin)
            {
                // Lights seek only when a plugin has not already set them this frame, so plugin
                // values are not overwritten.
                foreach (LightObject light in renderpanel.lightlist)
                {
                    light.Seek(current);
                }
            }
            renderpanel.projectObject.Seek(current);

            FollowCamera(renderpanel, current);

            // キャプションの更新
            renderpanel.CaptionManager.Seek((float)current);

            // 情報表示ラベルの更新
            if (renderpanel.informationLabelControl.Enable)
            {
                // The information label is emptied in this mode instead of showing status text.
                renderpanel.informationLabelControl.Text = "";
            }

            renderpanel.backgroundMovieControl.Seek(current);

            // ユーザ動作の更新
            UpdateMove(renderpanel, current);
        }

        /// <summary>
        /// Turns a held mouse button into one step of horizontal walking per call. The direction is
        /// the camera's forward axis rotated by camera angles plus UserRotation. Example: with
        /// every angle at zero, the left button adds (0,0,-1) each call and the right button adds
        /// (0,0,1).
        /// </summary>
        public void UpdateMove(RenderPanel renderpanel, double current)
        {

            // 移動操作
            Vector3 tempVector;

            // UserRotation.Y is subtracted from Theta here, matching MouseMove, which decreases Y
            // as the mouse moves right.
            Matrix rotation = Matrix.RotationZ((float)renderpanel.camera.ZAngle + UserRotation.Z)
                * Matrix.RotationX((float)renderpanel.camera.Phi + UserRotation.X)
                * Matrix.RotationY((float)renderpanel.camera.Theta - UserRotation.Y);
            if (MouseDowned == 1)
            {
                tempVector = -Vector3.TransformCoordinate(Vector3.UnitZ, rotation);
                // The vertical part is dropped so looking up or down never lifts the walker; the
                // wheel alone changes height.
                tempVector.Y = 0.0f;
                UserMove += tempVector;
            }
            else if (MouseDowned == 2)
            {
                tempVector = Vector3.TransformCoordinate(Vector3.UnitZ, rotation);
                tempVector.Y = 0.0f;
                UserMove += tempVector;
            }
            currentFrame = current;
        }
        /// <summary>
        /// Clears the walking offset while keeping the frame counter in step.
        /// </summary>
        public void UpdateMove_Playing(RenderPanel renderpanel, double current)
        {
            UserMove = Vector3.Zero;
            currentFrame = current;
        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.PlayingUpdate(renderpanel, physicsElapsedTime);
        }

        /// <summary>
        /// Draws background image and movie sprites, the 3D scene, and finally plugin 2D objects
        /// with depth testing off, so they always land on top.
        /// </summary>
        public override void Render(RenderPanel renderpanel, Device device)
        {
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0);
            device.BeginScene();

            // アルファなしのテクスチャを描画
            renderpanel.sprite.Begin();
            if (!renderpanel.MovieScreen)
            {
                if (renderpanel.EnableObjectScreen)
                {
                    renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                    renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
                }
            }
            renderpanel.sprite.End();

            RenderBase(renderpanel, device);

            renderpanel.sprite.Begin();

            device.SetRenderState(RenderState.ZEnable, false);
            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);

            renderpanel.sprite.End();
            device.EndScene();
        }
        /// <summary>
        /// Renders the right eye, then the left, into their own textures using this state's depth
        /// surface, then restores the caller's depth surface and render target and draws both eyes
        /// through the distortion effect side by side. The right-eye texture goes into the left
        /// half of the viewport and the left-eye texture into the right half.
        /// </summary>
        public override void RenderToSurface(RenderPanel renderpanel, MMESurface surface, bool enableEffect) 
        {
            renderpanel.oculus.Update(renderpanel);
            MMESurface oldSurface = surface;
            Surface depthStencil = renderpanel.Device.DepthStencilSurface;

            // The device's depth surface is swapped for the one sized to the eye textures and is
            // put back before compositing.
            renderpanel.Device.DepthStencilSurface = depthStencilSurf;
            CameraSequence cs = renderpanel.CameraObject.CurrentSequence as CameraSequence;
            Quaternion headOrientation = renderpanel.oculus.fusion.Orientation;

            // Recording is used only when the recording option is on and the panel is in the
            // playing state; it then ignores UserRotation and UserMove.
            bool record = renderpanel.OculusRiftOptions.recordCameraWhenPlaying && renderpanel.state is RenderPanelPlayingState;

            if (!record)
            {
                headOrientation *= Quaternion.RotationYawPitchRoll(UserRotation.Y, UserRotation.X, UserRotation.Z);
            }
            Matrix projection = Matrix.PerspectiveFovLH(renderpanel.oculus.YFov, renderpanel.oculus.Aspect, renderpanel.camera.ZNear, renderpanel.camera.ZFar);
            
            // オリジナルRender 右目用はテクスチャ作るので上書き
            surface =  new MMESurface(rightTexture.GetSurfaceLevel(0), true, renderpanel.Device.DepthStencilSurface, false, null, null);

            // Without recording, rotation stays zero and the head orientation carries the look
            // direction.
            Vector3 move, rotation = Vector3.Zero;
            if (record)
            {
                move = Vector3.Zero;
                // Sums the move and the quaternion X, Y and Z parts of the first
                // recordOculusLayerID layers of motion list 0. With recordOculusLayerID at 0 both
                // sums stay zero.
                for (int i = 0; i < cs.motionlist[0].Count && i < recordOculusLayerID; i++)
                {
                    move += cs.motionlist[0][i].Move;
                    rotation += new Vector3(cs.motionlist[0][i].Quaternion.X, cs.motionlist[0][i].Quaternion.Y, cs.motionlist[0][i].Quaternion.Z);
                }
            }
            else
            {
                // Walking offset is added on top of the camera's current interpolated position.
                move = cs.motionvalues[0].Move + UserMove;
            }

            RecordedMotion = renderpanel.camera.UpdateViewFromOculusRift(headOrientation, rotation, move, renderpanel.oculus.RightViewAdjust, record);
            // Rounds away from zero, so frame 12.5 becomes 13 and 12.4 becomes 12.
            RecordedMotion.frameNumber = (long)Math.Round(currentFrame, 0, MidpointRounding.AwayFromZero);
            // Each eye's projection is shifted sideways by the lens center offset: positive for
            // the right eye, negative for the left.
            renderpanel.camera.SetProjection(projection * Matrix.Translation(renderpanel.oculus.ProjectionCenterOffset, 0, 0));
            
            renderpanel.Device.SetRenderTarget(0, surface.RenderTarget);
            renderpanel.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(0, 0, 0, 0), 1.0f, 0);
            base.RenderToSurface(renderpanel, surface, enableEffect);

            // オリジナルRender 左目用はテクスチャ作るので上書き
            surface =  new MMESurface(leftTexture.GetSurfaceLevel(0), true, renderpanel.Device.DepthStencilSurface, false, null, null);
            renderpanel.camera.UpdateViewFromOculusRift(headOrientation, rotation, move, renderpanel.oculus.LeftViewAdjust, record);
            renderpanel.camera.SetProjection(projection * Matrix.Translation(-renderpanel.oculus.ProjectionCenterOffset, 0, 0));
            
            renderpanel.Device.SetRenderTarget(0, surface.RenderTarget);
            renderpanel.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(0, 0, 0, 0), 1.0f, 0);
            base.RenderToSurface(renderpanel, surface, enableEffect);
            // Restored before compositing so the final pass writes with the caller's original
            // depth surface.
            renderpanel.Device.DepthStencilSurface = depthStencil;

            surface = oldSurface;
            renderpanel.Device.SetRenderTarget(0, surface.RenderTarget);
            Viewport oldViewport = renderpanel.Device.Viewport;
            CompEffect.SetValue("DistotionScale", renderpanel.oculus.DistotionScale);
            CompEffect.SetValue("DistotionXCenterOffset", renderpanel.oculus.DistotionXCenterOffset);

            // The output is cleared to opaque white before both halves are drawn.
            renderpanel.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, 0);
            CompEffect.Technique = CompEffect.GetTechnique(0);
            CompEffect.Begin();
            {
                float aspect = renderpanel.oculus.Aspect;
                // Example: DistotionScale 1.25 gives scale 0.8, so Scale becomes (0.4, 0.4*aspect)
                // while ScaleIn is (2, 2/aspect).
                float scale = 1.0f / renderpanel.oculus.DistotionScale;
                CompEffect.SetValue("Scale", new Vector2(0.5f * scale, (0.5f * scale) * (aspect)));
                CompEffect.SetValue("ScaleIn", new Vector2(2.0f, 2.0f / aspect));
                // The left half of the original viewport receives the right-eye image.
                renderpanel.Device.Viewport = new Viewport(0, 0, oldViewport.Width / 2, oldViewport.Height);
                // Lens center shifts by half the offset in opposite directions for each half.
                // Example: offset 0.2 gives 0.55 here and 0.45 for the other half.
                CompEffect.SetValue("LensCenter", new Vector2((1.0f + renderpanel.oculus.DistotionXCenterOffset * 0.5f) * 0.5f, 0.5f));
                CompEffect.SetTexture("TextureMap", rightTexture);
                CompEffect.BeginPass(0);
                renderpanel.screenRectObj.Draw();
                CompEffect.EndPass();

                renderpanel.Device.Viewport = new Viewport(oldViewport.Width / 2, 0, oldViewport.Width / 2, oldViewport.Height);
                CompEffect.SetValue("LensCenter", new Vector2((1.0f - renderpanel.oculus.DistotionXCenterOffset * 0.5f) * 0.5f, 0.5f));
                CompEffect.SetTexture("TextureMap", leftTexture);
                CompEffect.BeginPass(0);
                renderpanel.screenRectObj.Draw();
                CompEffect.EndPass();
            }
            CompEffect.End();
        }

        /// <summary>
        /// Presents at once; forceImmidiate makes no difference in this mode.
        /// </summary>
        public override void Present(RenderPanel renderpanel, SlimDX.Direct3D9.Device device, bool forceImmidiate)
        {
            device.Present();
        }

        /// <summary>
        /// Only the left and right buttons start walking; other buttons leave MouseDowned
        /// unchanged.
        /// </summary>
        public override void MouseDown(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
            renderpanel.mouseDownPos = e.Location;
            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    MouseDowned = 1;
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    MouseDowned = 2;
                    break;
            }
        }
        /// <summary>
        /// Turns the view by π/1800 radians per unit of the DirectInput mouse X reading. Example: a
        /// reading of 100 turns by about 0.1745 radians (10 degrees).
        /// </summary>
        public override void MouseMove(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
            System.Drawing.Point mouseP = new System.Drawing.Point(mouse.GetCurrentState().X, mouse.GetCurrentState().Y);
            UserRotation.Y -= (float)(Math.PI * mouseP.X / 1800.0);
        }
        public override void MouseUp(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
            MouseDowned = 0;
        }
        public override void MouseEnter(RenderPanel renderpanel, EventArgs e) 
        {
            renderpanel.Focus();
        }
        public override void MouseWheel(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
            // One standard wheel notch of 120 moves the walker 0.6 units down when rolled forward
            // and up when rolled back.
            UserMove.Y -= e.Delta / 200.0f;
        }
        public override void MouseDoubleClick(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e) { }

        /// <summary>
        /// After a device reset, the effect is told to restore itself and the Default-pool textures
        /// are recreated, unless the state is already disposed.
        /// </summary>
        public override void ResetDevice(RenderPanel renderpanel)
        {
            base.ResetDevice(renderpanel);
            if (!IsDisposed)
            {
                CompEffect.OnResetDevice();
                InitTextures(renderpanel);
            }
        }

        /// <summary>
        /// Direct3D 9 requires Default-pool resources to be released and effects notified before a
        /// reset; ResetDevice recreates them afterward.
        /// </summary>
        public override void LostDevice(RenderPanel renderpanel)
        {
            base.LostDevice(renderpanel);
            if (!IsDisposed)
            {
                CompEffect.OnLostDevice();
                if (leftTexture != null && !leftTexture.Disposed) { leftTexture.Dispose(); }
                if (rightTexture != null && !rightTexture.Disposed) { rightTexture.Dispose(); }
                if (depthStencilSurf != null && !depthStencilSurf.Disposed) { depthStencilSurf.Dispose(); }
            }
        }

        /// <summary>
        /// The mouse is unacquired before disposal, and IsDisposed is set so later device loss or
        /// reset leaves the released resources alone.
        /// </summary>
        public override void Dispose()
        {
            if (mouse != null && !mouse.Disposed) { mouse.Unacquire(); mouse.Dispose(); }
            if (directInput != null && !directInput.Disposed) { directInput.Dispose(); }
            if (leftTexture != null && !leftTexture.Disposed) { leftTexture.Dispose(); }
            if (rightTexture != null && !rightTexture.Disposed) { rightTexture.Dispose(); }
            if (depthStencilSurf != null && !depthStencilSurf.Disposed) { depthStencilSurf.Dispose(); }
            if (CompEffect != null && !CompEffect.Disposed) { CompEffect.Dispose(); }

            IsDisposed = true;
            base.Dispose();
        }
    }
}
