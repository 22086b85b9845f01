/*
 * Runs the render panel while Kinect capture is in progress and passes the capture steps to a
 * nested KinectCapturingState. Start installs the countdown sub-state and clears the static
 * MotionSequence.EnableSpline flag. Each Update seeks the screen camera and runs Kinect processing
 * and the sub-state, then updates bones, camera follow, captions, the info label and the
 * background movie. Render draws the scene and every 2D overlay between one BeginScene and
 * EndScene, with the sub-state drawing last inside the sprite batch. The mouse handlers drive the
 * screen controls and temporary camera rotate, move and zoom.
 */
using System;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal class RenderPanelKinectCapturingState : RenderPanelState
    {
        /// <summary>
        /// Extra vertical offset added to the cursor while dragging past the top or bottom of the
        /// primary screen; MouseUp resets it to 0.
        /// </summary>
        protected int MousePositionY = 0;
        /// <summary>
        /// Null until Start; End, Update, Render and Dispose call into it without a null check, so
        /// Start must run first.
        /// </summary>
        public KinectCapturingState KinectState = null;

        public override void Start(RenderPanel renderpanel)
        {
            ChangeKinectState(renderpanel, new KinectWaitingCaptureState(this));
            // EnableSpline is static, so this affects every MotionSequence, and End in this class
            // does not set it back.
            MotionSequence.EnableSpline = false;
        }

        public override void End(RenderPanel renderpanel)
        {
            // When the sub-state is the capturing one, its End opens the result dialog from here.
            KinectState.End(renderpanel);
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            if (renderpanel.ScreenCamera != null) { renderpanel.ScreenCamera.Seek(current); }

            //Kinect
            KinectProcess(renderpanel);
            // KinectProcess runs before the sub-state's Update in the same tick, and the model
            // bones are updated after both.
            KinectState.Update(renderpanel, motionElapsedTime, physicsElapsedTime, current);

            // Motion time is passed as 0, while physics gets the real elapsed time.
            renderpanel.UpdateModelBones(0, physicsElapsedTime);

            // Camera sequence mode or camera-follow seeks the camera object; otherwise, with an
            // active model, the follow offset is the root frame's position, or the last selected
            // bone's position, minus followPosition.
            if (renderpanel.SequenceMode == SequenceMode.Camera || renderpanel.CameraFollowView)
            {
                renderpanel.CameraObject.Seek(current);
                FollowCamera(renderpanel, current);
            }
            else if (renderpanel.ActiveModel != null)
            {
                if (renderpanel.ModelFollowView)
                { renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.modelfile.RootFrameIndex].Position - renderpanel.followPosition; }
                else if (renderpanel.BoneFollowView)
                { renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.lastSelectBoneIndex].Position - renderpanel.followPosition; }
                renderpanel.camera.UpdateViewMatrixWithoutEvent();
            }

            renderpanel.CaptionManager.Seek((float)current);
            if (renderpanel.informationLabelControl.Enable)
            {
                renderpanel.informationLabelControl.Text = current.ToString("0.0") + "frame" + Environment.NewLine
                                                            + SystemController.MeasuredFPS.ToString("0.0") + " fps";
            }
            renderpanel.backgroundMovieControl.Seek(current);

        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.PlayingUpdate(renderpanel, physicsElapsedTime);
        }

        public override void Render(RenderPanel renderpanel, Device device)
        {
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor,
                1.0f, 0);

            device.BeginScene();

            //base render
            RenderBase(renderpanel, device);

            //renderstete sprite begin
            renderpanel.sprite.Begin();

            //offscreen debug
            if (renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1) > 0)
            {
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.AlphaTestEnable, false);
                int debugTexSize = renderpanel.Width / 3;
                renderpanel.sprite.Draw(renderpanel.offscreenList[renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1) - 1].TexParam.Texture,
                    renderpanel.Width - debugTexSize, 0, debugTexSize, debugTexSize, new Color4(1, 1, 1, 1), Matrix.Identity);
                // Blending and alpha testing are set back to true regardless of their earlier
                // values.
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.AlphaTestEnable, true);
            }

            //background image/movie
            if (!renderpanel.MovieScreen && renderpanel.EnableObjectScreen)
            {
                renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
            }

            //rigidBody
            if (renderpanel.ShowRigidBody)
            {
                renderpanel.PhysicsDebugRender();
            }

            // Depth testing is off for the 2D overlays that follow and is not turned back on in
            // this method.
            device.SetRenderState(RenderState.ZEnable, false);

            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);

            //Caption
            if (renderpanel.CaptionManager.Visible)
            {
                renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            }

            //Kinect
            if (renderpanel.kinect.Started && renderpanel.ShowKinectPlayer)
            {
                SlimDX.Direct3D9.Texture depthTexture = renderpanel.kinect.GetDepthTexture();
                if (depthTexture != null)
                {
                    renderpanel.sprite.Draw(depthTexture, renderpanel.Width - renderpanel.kinect.TextureSize.Width, 0,
                        renderpanel.kinect.TextureSize.Width, renderpanel.kinect.TextureSize.Height, 0, new Color4(1, 1, 1, 1));
                }
            }
            renderpanel.zoomControl.Render(renderpanel.sprite, renderpanel);
            renderpanel.moveControl.Render(renderpanel.sprite, renderpanel);

            if (renderpanel.informationLabelControl.Enable)
            {
                renderpanel.informationLabelControl.Render(renderpanel.sprite, renderpanel);
            }

            //Kinect
            KinectState.Render(renderpanel, device);

            //renderstate sprite end
            renderpanel.sprite.End();

            device.EndScene();
        }

        public override void Present(RenderPanel renderpanel, Device device, bool forceImmidiate)
        {
            device.Present();
        }

        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e)
        {
            renderpanel.mouseDownPos = e.Location;

            bool functionhit = false;

            if (e.Button == MouseButtons.Left)
            {
                // Only a left press reaches the controls; the first control containing the point
                // takes it and becomes activeControl.
                for (int i = 0; i < renderpanel.controls.Count; i++)
                {
                    if (renderpanel.controls[i].Contains(e.Location, renderpanel))
                    {
                        renderpanel.controls[i].OnMouseDown(e);
                        renderpanel.activeControl = renderpanel.controls[i];
                        functionhit = true;
                        break;
                    }
                }
            }
            //カーソルがコントロールの上にない場合
            if (!functionhit)
            {
                switch (e.Button)
                {
                    case MouseButtons.Right:
                        // Control is tested before Shift, so a Ctrl+Shift right drag zooms; a left
                        // press that misses every control sets no action.
                        if ((Control.ModifierKeys & Keys.Control) > 0) { renderpanel.editorAction = EditorActionType.Zoom; }
                        else if ((Control.ModifierKeys & Keys.Shift) > 0) { renderpanel.editorAction = EditorActionType.ShiftMove; }
                        else { renderpanel.editorAction = EditorActionType.Rotate; }

                        renderpanel.TempCameraStart();
                        break;

                    case MouseButtons.Middle:
                        renderpanel.editorAction = EditorActionType.Move;
                        renderpanel.TempCameraStart();
                        break;
                }
            }
        }

        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.activeControl != null)
            {
                renderpanel.activeControl.OnMouseMove(e);
            }

            System.Drawing.Point p = e.Location;
            // At the top screen edge each move event shifts the offset 10 pixels up, and at the
            // bottom 10 down, so the drag keeps going after the cursor stops: three events at the
            // top put p 30 pixels above the cursor.
            if (renderpanel.PointToScreen(p).Y <= 0)
            {
                MousePositionY -= 10;
            }
            else if (renderpanel.PointToScreen(p).Y >= Screen.PrimaryScreen.Bounds.Height - 1)
            {
                MousePositionY += 10;
            }
            // p is rebuilt from the real cursor position plus the offset, not from e.Location.
            p = renderpanel.PointToClient(new System.Drawing.Point(Cursor.Position.X, Cursor.Position.Y + MousePositionY));
            e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

            bool functionHitted = false;

            foreach (ScreenControl child in renderpanel.controls)
            {
                if (!child.Contains(p, renderpanel) && child.IsMouseOver)
                    child.OnMouseLeft(e);
            }

            if (!renderpanel.boneHandle.Contains(p, renderpanel) && renderpanel.boneHandle.IsMouseOver)
                renderpanel.boneHandle.OnMouseLeft(e);

            foreach (ScreenControl child in renderpanel.controls)
            {
                if (!functionHitted && child.Contains(p, renderpanel))
                {
                    child.OnMouseOver(renderpanel, e);
                    functionHitted = true;
                }
            }

            renderpanel.Cursor = Cursor.Current;

            //マウス操作
            switch (renderpanel.editorAction)
            {
                case EditorActionType.None:
                    break;

                case EditorActionType.Rotate:
                    // Rotation is measured from the press point, which stays fixed, so each event
                    // passes the whole drag: 24 pixels to the right gives -2 about Y.
                    renderpanel.TempCamera(Vector3.Zero, new Vector3((p.Y - renderpanel.mouseDownPos.Y) / 12.0f, -(p.X - renderpanel.mouseDownPos.X) / 12.0f, 0),
                        Vector3.Zero, BoneAxisMode.Local);
                    break;
                case EditorActionType.Move:
                    // Shift is tested first: a 12-pixel drag moves 1 unit, 10 with Shift, and 0.1
                    // with Ctrl.
                    float moveScale = 1.0f / 12.0f;
                    if ((Control.ModifierKeys & Keys.Shift) > 0) { moveScale *= 10.0f; }
                    else if ((Control.ModifierKeys & Keys.Control) > 0) { moveScale /= 10.0f; }
                    renderpanel.TempCamera(new Vector3((p.X - renderpanel.mouseDownPos.X) * moveScale, -(p.Y - renderpanel.mouseDownPos.Y) * moveScale, 0f),
                        Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                    break;
                case EditorActionType.ShiftMove:
                    renderpanel.TempCamera(new Vector3((p.X - renderpanel.mouseDownPos.X), (p.Y - renderpanel.mouseDownPos.Y), 0f),
                        Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                    // ShiftMove resets the press point, so each event passes only the movement
                    // since the previous event.
                    renderpanel.mouseDownPos = p;
                    break;

                case EditorActionType.Zoom:
                    // TempCameraStart is called on every event and the press point is reset
                    // afterwards, so each step applies only the latest movement.
                    renderpanel.TempCameraStart();
                    float move = renderpanel.mouseDownPos.Y - p.Y;
                    float radius;
                    if (renderpanel.camera.Radius > 3000)
                        radius = renderpanel.camera.Radius - move;
                    else
                    {
                        // The factor is sin(-R/3000 * pi/2), between -1 and 0, so an upward drag
                        // (positive move) shrinks the radius, with smaller steps near 0: at R =
                        // 1500, 10 pixels up gives 1500 - 7.07 = 1492.9. At 3000 this branch
                        // matches the linear one.
                        radius = renderpanel.camera.Radius + move * (float)Math.Sin(((3000f - renderpanel.camera.Radius) / 3000f - 1) * Math.PI / 2.0);
                    }

                    if (radius < 2) radius = 2;
                    else if (radius > 50000) radius = 50000;
                    renderpanel.camera.Radius = radius;
                    renderpanel.mouseDownPos = p;
                    renderpanel.TempCamera(Vector3.Zero, Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
                    break;

                case EditorActionType.LeftButton:
                    break;
            }
        }

        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.activeControl != null)
            {
                // The active control gets OnMouseClick and then OnMouseUp wherever the button is
                // released.
                renderpanel.activeControl.OnMouseClick(e);
                renderpanel.activeControl.OnMouseUp(e);
            }

            MousePositionY = 0;
            renderpanel.activeControl = null;
            renderpanel.editorAction = EditorActionType.None;
        }

        public override void MouseEnter(RenderPanel renderpanel, EventArgs e)
        {
            // Taking focus on enter lets the panel receive wheel input without a click first.
            renderpanel.Focus();
        }

        public override void MouseWheel(RenderPanel renderpanel, MouseEventArgs e)
        {
            float delta;
            // delta holds the new radius, found as in a zoom drag with e.Delta in place of move:
            // one 120 notch at R = 1500 gives 1500 - 84.9 = 1415.1, and above 3000 it subtracts
            // 120; the result is clamped to 2 to 50000.
            if (renderpanel.camera.Radius > 3000f)
                delta = renderpanel.camera.Radius - e.Delta;
            else
            {
                delta = renderpanel.camera.Radius + (float)e.Delta / 1f * (float)Math.Sin(((3000f - renderpanel.camera.Radius) / 3000f - 1) * (Math.PI / 2));
            }
            if (delta < 2f)
                delta = 2f;
            else if (delta > 50000f) delta = 50000f;
            renderpanel.camera.Radius = delta;
        }

        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        public void ChangeKinectState(RenderPanel renderpanel, KinectCapturingState nextstate)
        {
            // The old sub-state ends before the new one starts; when the countdown hands over to
            // capture, its texture is disposed before the capture buffer is allocated. The first
            // call, from Start, has no old state.
            if (KinectState != null) KinectState.End(renderpanel);

            KinectState = nextstate;
            KinectState.Start(renderpanel);
        }

        public override void Dispose()
        {
            // Only the current sub-state is disposed; earlier ones were ended when they were
            // replaced.
            KinectState.Dispose();
        }
    }
}
