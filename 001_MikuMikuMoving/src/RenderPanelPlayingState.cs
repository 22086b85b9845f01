/*
 * Drives the render panel while a motion is playing. Each frame, Update seeks cameras, lights, the
 * project, captions and the background movie to the current time and poses the model bones, and
 * Render draws background sprites, then the 3D scene through RenderBase, then the 2D overlays.
 * When the panel is in OculusRift mode, Start creates a RenderPanelOculusRiftState. Mouse input,
 * surface rendering and head movement are then handed to that state, and End disposes it.
 * Otherwise a mouse press picks a temporary camera edit (rotate, move, shift-move or zoom), mouse
 * moves apply it, and mouse up ends it. MousePositionY adds a vertical offset when the cursor
 * reaches the top or bottom edge of the screen.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SlimDX;
using SlimDX.Direct3D9;



namespace MikuMikuMoving
{
    class RenderPanelPlayingState : RenderPanelState
    {
        /// <summary>
        /// Created in Start only when the panel is in OculusRift mode, and set back to null in End.
        /// Every method that forwards to it checks it for null first.
        /// </summary>
        protected RenderPanelOculusRiftState oculusState;
        /// <summary>
        /// Index of the camera-sequence layer that receives the recorded Oculus motion in
        /// RenderToSurface. It stays 0 unless Start finds or requests an "OculusRift" layer.
        /// </summary>
        protected int recordOculusLayerID = 0;

        /// <summary>
        /// Vertical pixel offset added to the real cursor position in MouseMove. It changes by 10
        /// on each move event at a screen edge and is reset to 0 in MouseUp.
        /// </summary>
        protected int MousePositionY = 0;

        public override void Start(RenderPanel renderpanel)
        {
            // Sets a flag on the MotionSequence type itself, so it applies to all sequences and
            // not just one.
            MotionSequence.EnableSpline = true;

            if (renderpanel.OculusRift)
            {
                oculusState = new RenderPanelOculusRiftState();
                oculusState.Start(renderpanel);

                // Recording is set up only when the option is on and a camera object exists.
                if (renderpanel.OculusRiftOptions.recordCameraWhenPlaying && renderpanel.CameraObject != null)
                {
                    CameraSequence seq = renderpanel.CameraObject.CurrentSequence as CameraSequence;

                    int layerID = -1;
                    if (seq.stageNames != null)
                    {
                        // Searches the names in stageNames[0], starting at index 1 so index 0
                        // never matches. The first name equal to "OculusRift" wins.
                        for (int stageID = 1; stageID < seq.stageNames[0].Count; stageID++)
                        {
                            if (seq.stageNames[0][stageID] == "OculusRift")
                            {
                                layerID = stageID;
                                break;
                            }
                        }
                    }
                    // No existing layer was found. The id becomes the current name count (for
                    // example, 3 names give id 3), or 0 when there are no names, and a layer named
                    // "OculusRift" is requested.
                    if (layerID < 0)
                    {
                        if (seq.stageNames == null)
                            layerID = 0;
                        else
                            layerID = seq.stageNames[0].Count;
                        renderpanel.OnAddMotionLayer(renderpanel.CameraObject, 0, "OculusRift");
                    }

                    // This state and the Oculus state keep the same id, so both sides refer to the
                    // same layer.
                    recordOculusLayerID = layerID;
                    oculusState.recordOculusLayerID = layerID;
                    renderpanel.OnChanged();
                }
            }
        }

        /// <summary>
        /// The Oculus state is disposed only while the panel is still in OculusRift mode, but the
        /// field is cleared in every case.
        /// </summary>
        public override void End(RenderPanel renderpanel)
        {

            if (renderpanel.OculusRift)
            {
                if (oculusState != null && !oculusState.IsDisposed)
                {
                    oculusState.Dispose();
                }
            }

            oculusState = null;
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            UpdateCameraEnable(renderpanel, current);

            // The screen camera follows the timeline here only in Camera sequence mode.
            if (renderpanel.ScreenCamera != null && renderpanel.SequenceMode == SequenceMode.Camera)
            {
                renderpanel.ScreenCamera.Seek(current);
            }

            // Bones are posed first so that the follow offsets below read this frame's bone
            // positions.
            renderpanel.UpdateModelBones_Absolute(current, motionElapsedTime, physicsElapsedTime);

            // In camera mode, follow view or Oculus mode, every camera in the list is seeked to
            // the timeline. Otherwise the editor camera keeps the user's view, optionally shifted
            // to follow the active model.
            if (renderpanel.SequenceMode == SequenceMode.Camera || renderpanel.CameraFollowView || renderpanel.OculusRift)
            {
                for (int i = 0; i < renderpanel.cameralist.Count; i++)
                {
                    renderpanel.cameralist[i].Seek(current);
                }
            }
            else
            {
                if (renderpanel.ActiveModel != null)
                {
                    if (renderpanel.ModelFollowView)
                    {
                        // The follow offset is the position of the model's root frame minus
                        // followPosition.
                        renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.modelfile.RootFrameIndex].Position - renderpanel.followPosition;
                    }
                    else if (renderpanel.BoneFollowView && renderpanel.ActiveModel.lastSelectBoneIndex > 0)
                    {
                        renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.lastSelectBoneIndex].Position - renderpanel.followPosition;
                    }
                    // Rebuilds the view matrix without raising the camera's change event.
                    renderpanel.camera.UpdateViewMatrixWithoutEvent();
                }
            }

            // Lights are skipped when a plugin has already set them this frame, so the plugin's
            // values are not overwritten.
            if (!renderpanel.UpdatedLightFromPlugin)
            {
                foreach (LightObject light in renderpanel.lightlist)
                {
                    light.Seek(current);
                }
            }

            renderpanel.projectObject.Seek(current);

            FollowCamera(renderpanel, current);

            renderpanel.CaptionManager.Seek((float)current);

            // The label text is cleared because the frame and FPS text is drawn directly in
            // Render.
            if (renderpanel.informationLabelControl.Enable)
            {
                renderpanel.informationLabelControl.Text = "";
            }

            renderpanel.backgroundMovieControl.Seek(current);

            if (renderpanel.OculusRift)
            {
                if (oculusState != null)
                {
                    // The option chooses between following the played camera (UpdateMove_Playing)
                    // and free head movement (UpdateMove).
                    if (renderpanel.OculusRiftOptions.followCameraWhenPlaying)
                    {
                        oculusState.UpdateMove_Playing(renderpanel, current);
                    }
                    else
                    {
                        oculusState.UpdateMove(renderpanel, current);
                    }
                }
            }
        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.PlayingUpdate(renderpanel, physicsElapsedTime);
        }

        /// <summary>
        /// Background images and movie are drawn in their own sprite batch before RenderBase, so
        /// the 3D scene is drawn over them. The overlays follow in a second batch.
        /// </summary>
        public override void Render(RenderPanel renderpanel, SlimDX.Direct3D9.Device device)
        {
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0);
            device.BeginScene();

            renderpanel.sprite.Begin();
            if (!renderpanel.MovieScreen && renderpanel.EnableObjectScreen)
            {
                renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
            }
            renderpanel.sprite.End();

            RenderBase(renderpanel, device);

            renderpanel.sprite.Begin();

            // DebugOffscreen cycles through the values 0 to Count, where 0 turns the preview off
            // and k shows offscreenList[k-1]. For example, with 2 offscreens a value of 4 gives 4
            // % 3 = 1, which shows entry 0 as a square one third of the panel width in the
            // top-right corner.
            if (renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1) > 0)
            {
                // Alpha blending and alpha testing are turned off so the texture is drawn as it
                // is, then turned back on.
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.AlphaTestEnable, false);
                int w = renderpanel.Width / 3;
                renderpanel.sprite.Draw(renderpanel.offscreenList[renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1) - 1].TexParam.Texture, renderpanel.Width - w, 0, w, w, new Color4(1.0f, 1.0f, 1.0f, 1.0f), Matrix.Identity);
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.AlphaTestEnable, true);
            }

            if (renderpanel.ShowRigidBody)
            {
                renderpanel.PhysicsDebugRender();
            }

            // The depth test is turned off so the 2D overlays are never hidden by scene depth. It
            // is not turned back on in this method.
            device.SetRenderState(RenderState.ZEnable, false);
            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);

            if (renderpanel.CaptionManager.Visible)
            {
                renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            }
            RenderShaderTreeScreen(renderpanel.Device, renderpanel);

            renderpanel.zoomControl.Render(renderpanel.sprite, renderpanel);
            renderpanel.moveControl.Render(renderpanel.sprite, renderpanel);

            if (renderpanel.informationLabelControl.Enable)
            {
                renderpanel.informationLabelControl.Render(renderpanel.sprite, renderpanel);
            }

            renderpanel.sprite.End();
            
            if (renderpanel.informationLabelControl.Enable)
            {
                // Drawn after sprite.End with a null sprite, so this text is not part of the
                // sprite batch.
                renderpanel.DxFont.DrawString((Sprite)null, renderpanel.CurrentFrame.ToString("0.0") + "frame" + Environment.NewLine + SystemController.MeasuredFPS.ToString("0.0") + " fps", 4, 4, new Color4(Color.RoyalBlue));
            }

            device.EndScene();
        }

        public override void RenderToSurface(RenderPanel renderpanel, MMESurface surface, bool enableEffect)
        {
            // In Oculus mode the Oculus state renders the frame. When recording is on, the motion
            // it captured is then stored as a key frame at its own frame number.
            if (renderpanel.OculusRift && oculusState != null)
            {
                oculusState.RenderToSurface(renderpanel, surface, enableEffect);
                if (renderpanel.OculusRiftOptions.recordCameraWhenPlaying)
                {
                    // The stage id is set on the motion before registering it, so the motion and
                    // the layer it is stored in agree.
                    oculusState.RecordedMotion.StageID = recordOculusLayerID;
                    renderpanel.CameraObject.CurrentSequence.RegistFrame(0, recordOculusLayerID, oculusState.RecordedMotion.frameNumber, oculusState.RecordedMotion);
                }
            }
            else
            {
                base.RenderToSurface(renderpanel, surface, enableEffect);
            }
        }

        public override void Present(RenderPanel renderpanel, SlimDX.Direct3D9.Device device, bool forceImmidiate)
        {
            device.Present();
        }

        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.OculusRift && oculusState != null)
            {
                oculusState.MouseDown(renderpanel, e);
            }
            else
            {
                // This point is the reference for the drag deltas computed in MouseMove.
                renderpanel.mouseDownPos = e.Location;
                bool control = false;

                if (e.Button == MouseButtons.Left)
                {
                    // With the left button, the first screen control under the pointer gets the
                    // press and becomes activeControl, and camera actions are skipped. A left
                    // press on empty space does nothing.
                    for (int i = 0; i < renderpanel.controls.Count; i++)
                    {
                        if (renderpanel.controls[i].Contains(e.Location, renderpanel))
                        {
                            renderpanel.controls[i].OnMouseDown(e);
                            renderpanel.activeControl = renderpanel.controls[i];
                            control = true;
                            break;
                        }
                    }
                }

                if (!control)
                {
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            break;
                        case MouseButtons.Middle:
                            {
                                // ボタンで注視点を移動
                                renderpanel.editorAction = EditorActionType.Move;
                                renderpanel.TempCameraStart();
                            }
                            break;
                        case MouseButtons.Right:
                            {
                                // Ctrl is checked before Shift, so Ctrl+Shift with the right
                                // button zooms.
                                if ((Control.ModifierKeys & Keys.Control) > 0)
                                {
                                    renderpanel.editorAction = EditorActionType.Zoom;
                                }
                                else if ((Control.ModifierKeys & Keys.Shift) > 0)
                                {
                                    renderpanel.editorAction = EditorActionType.ShiftMove;
                                }
                                else
                                {
                                    renderpanel.editorAction = EditorActionType.Rotate;
                                }
                                // TempCameraStart is called for every right-button action before
                                // any drag delta is applied.
                                renderpanel.TempCameraStart();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.OculusRift && oculusState != null)
            {
                oculusState.MouseMove(renderpanel, e);
            }
            else
            {
                // ドラッグ中のコントロールにイベントを送る
                if (renderpanel.activeControl != null)
                {
                    renderpanel.activeControl.OnMouseMove(e);
                }

                Point pos = e.Location;
                Point onscreen = renderpanel.PointToScreen(pos);

                // Only the primary screen's height is used for the bottom edge.
                if (onscreen.Y <= 0)
                {
                    MousePositionY -= 10;
                }
                else if (renderpanel.PointToScreen(pos).Y >= System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 1)
                {
                    MousePositionY += 10;
                }

                // The position is rebuilt from the real cursor position plus the accumulated
                // offset. It and the new event args replace the originals for all hit tests and
                // deltas below.
                pos = renderpanel.PointToClient(new Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y + MousePositionY));
                e = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);

                bool overCtrl = false;

                // The first pass sends a leave event to controls that no longer contain the
                // pointer. The second pass gives the mouse-over event only to the first control
                // that does contain it.
                foreach (ScreenControl ctrl in renderpanel.controls)
                {
                    if (!ctrl.Contains(pos, renderpanel) && ctrl.IsMouseOver)
                    {
                        ctrl.OnMouseLeft(e);
                    }
                }

                if (!renderpanel.boneHandle.Contains(pos, renderpanel) && renderpanel.boneHandle.IsMouseOver)
                {
                    renderpanel.boneHandle.OnMouseLeft(e);
                }

                foreach (ScreenControl ctrl in renderpanel.controls)
                {
                    if (!overCtrl && ctrl.Contains(pos, renderpanel))
                    {
                        ctrl.OnMouseOver(renderpanel, e);
                        overCtrl = true;
                    }
                }

                renderpanel.Cursor = System.Windows.Forms.Cursor.Current;

                switch (renderpanel.editorAction)
                {
                    case EditorActionType.Rotate:
                        // The delta is measured from the press point and divided by 12. Vertical
                        // movement rotates about X, and horizontal movement rotates about Y with
                        // the sign flipped, so 24 px to the right gives -2.
                        renderpanel.TempCamera(Vector3.Zero,
                            new Vector3((pos.Y - renderpanel.mouseDownPos.Y) / 12.0f,
                            -(pos.X - renderpanel.mouseDownPos.X) / 12.0f, 0.0f),
                            Vector3.Zero, BoneAxisMode.Local);
                        break;

                    case EditorActionType.Move:
                        // The base factor is 1/12. Shift makes it 10/12 and Ctrl makes it 1/120,
                        // so a 60 px drag gives 5, 50 or 0.5. Screen Y is negated.
                        float factor = 1.0f / (12.0f * 1.0f);
                        if ((Control.ModifierKeys & Keys.Shift) > 0)
                        {
                            factor *= 10.0f;
                        }
                        else if ((Control.ModifierKeys & Keys.Control) > 0)
                        {
                            factor /= 10.0f;
                        }
                        renderpanel.TempCamera(new Vector3(
                            (pos.X - renderpanel.mouseDownPos.X) * factor,
                            -(pos.Y - renderpanel.mouseDownPos.Y) * factor, 0.0f),
                            Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);

                        break;

                    case EditorActionType.ShiftMove:
                        // The raw pixel delta is used without scaling or Y negation. Because
                        // mouseDownPos is reset on each event, every call receives only the step
                        // since the last move.
                        renderpanel.TempCamera(new Vector3(pos.X - renderpanel.mouseDownPos.X, pos.Y - renderpanel.mouseDownPos.Y, 0.0f),
                            Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                        renderpanel.mouseDownPos = pos;
                        break;

                    case EditorActionType.Zoom:
                        // Zoom restarts the temporary camera and moves mouseDownPos on each event,
                        // so diff is the step since the last move. Moving up makes diff positive.
                        renderpanel.TempCameraStart();
                        float diff = (renderpanel.mouseDownPos.Y - pos.Y);
                        float result;
                        if (renderpanel.camera.Radius > 3000.0f)
                        {
                            result = renderpanel.camera.Radius - diff;
                        }
                        else
                        {
                            // The multiplier equals -sin(Radius·π/6000), so below 3000 each pixel
                            // shrinks the radius by sin(Radius·π/6000), which gets slower closer
                            // in. For example, at radius 1000 the factor is 0.5, so 10 px up gives
                            // 995.
                            result = renderpanel.camera.Radius + diff * (float)Math.Sin(((3000.0f - renderpanel.camera.Radius) / 3000.0f - 1.0) * Math.PI / 2.0);
                        }

                        // The radius is kept between 2 and 50000.
                        if (result < 2.0f) result = 2.0f;
                        else if (result > 50000.0f) result = 50000.0f;

                        renderpanel.camera.Radius = result;
                        renderpanel.mouseDownPos = pos;
                        renderpanel.TempCamera(Vector3.Zero,
                            Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
                        break;

                    case EditorActionType.LeftButton:
                    default:
                        break;
                }
            }
        }

        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.OculusRift && oculusState != null)
            {
                oculusState.MouseUp(renderpanel, e);
            }
            else
            {
                if (renderpanel.activeControl != null)
                {
                    // The control receives the click before the release.
                    renderpanel.activeControl.OnMouseClick(e);
                    renderpanel.activeControl.OnMouseUp(e);
                }

                // Resets the edge offset and the drag state, so the next press starts fresh.
                MousePositionY = 0;

                renderpanel.activeControl = null;
                renderpanel.editorAction = EditorActionType.None;
            }
        }

        public override void MouseEnter(RenderPanel renderpanel, EventArgs e)
        {

        }

        public override void MouseWheel(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.OculusRift && oculusState != null)
            {
                oculusState.MouseWheel(renderpanel, e);
            }
            else
            {
                renderpanel.TempCameraStart();
                float result;
                // Uses the same curve as the Zoom drag, with e.Delta as the step. With the usual
                // 120 per wheel notch forward, radius 5000 becomes 4880 and radius 1000 becomes
                // 940. The result is clamped to between 2 and 50000.
                if (renderpanel.camera.Radius > 3000.0f)
                {
                    result = renderpanel.camera.Radius - e.Delta;
                }
                else
                {
                    result = renderpanel.camera.Radius + e.Delta / 1.0f * (float)Math.Sin(((3000.0f - renderpanel.camera.Radius) / 3000.0f - 1.0) * Math.PI / 2.0);
                }
                if (result < 2.0f) result = 2.0f;
                else if (result > 50000.0f) result = 50000.0f;
                renderpanel.camera.Radius = result;
                renderpanel.TempCamera(Vector3.Zero,
                    Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
            }
        }

        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e)
        {

        }
    }
}
