/*
 * Runs the render panel in editing mode: each frame it seeks cameras, lights and the background
 * movie to the current frame, can rebuild a motion trail by sampling the active model or camera
 * around that frame, and draws the scene with its overlays and on-screen controls. The mouse
 * handlers share panel fields across calls. MouseDown restarts renderpanel.watch, stores
 * mouseDownPos and picks renderpanel.activeControl or an editorAction. MouseMove then drags that
 * control, grows a selection rectangle over bone markers or offsets a temporary camera, and
 * MouseUp tells a click from a drag by ClickTime and resets it all. MouseWheel and a right
 * double-click change the camera directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SlimDX.Direct3D9;
using SlimDX;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// Keeps the range-selection and edge-wrap state in instance fields that the mouse handlers
    /// share, so one instance follows one press at a time.
    /// </summary>
    class RenderPanelEditingState : RenderPanelState
    {
        /// <summary>
        /// Bone markers that the current rectangle drag switched from unselected to selected.
        /// MouseMove adds a marker only once and removes it when the rectangle stops covering it.
        /// The last entry becomes the bone handle's target, and MouseUp empties the list at the end
        /// of each press.
        /// </summary>
        protected List<BoneMarkerControl> RangeSelectMarkers = new List<BoneMarkerControl>();
        /// <summary>
        /// Outline of the selection rectangle as a closed line strip: top-left, top-right,
        /// bottom-right, bottom-left, then the first corner again so the last edge is drawn.
        /// MouseDown collapses all five onto the press point, so nothing visible appears until the
        /// first MouseMove.
        /// </summary>
        protected Vector2[] RangeSelectPoints = new Vector2[5];
        /// <summary>
        /// Milliseconds since the press, measured by renderpanel.watch. MouseMove starts dragging
        /// the active control only after more than this has passed, and MouseUp reports a click
        /// only if at most this has passed. With 150, a 120 ms press is a click and a 200 ms hold
        /// is a drag.
        /// </summary>
        protected const long ClickTime = 150;
        protected static Color4 RangeSelectColor = new Color4(Color.Orange);
        /// <summary>
        /// Extra vertical offset added to the cursor while a drag is pinned against the top or
        /// bottom screen edge. It grows by 10 per move event so the drag can keep going, and
        /// MouseUp resets it to 0.
        /// </summary>
        protected int MousePositionY = 0;
        /// <summary>
        /// Set when a press lands on the bone handle's centre. While it is set, MouseMove's hover
        /// pass skips bone markers, and it is cleared once a move finds nothing under the cursor.
        /// </summary>
        protected bool overBoneToolTip = false;

        /// <summary>
        /// Rotation offset of the last right-button rotate drag, stored by MouseMove so that
        /// MouseWheel can reapply it when it zooms while a temporary motion is running.
        /// </summary>
        protected MotionData currentmdata;

        /// <summary>
        /// Switches the panel to edit sequencing and moves the axis-mode button to (0, 64). It also
        /// turns off spline evaluation, which Update turns on only while it samples the locus.
        /// </summary>
        public override void Start(RenderPanel renderpanel)
        {
            renderpanel.SetSequenceMode(SequenceMode.Edit);
            renderpanel.boneAxisModeButton.ChangePosition(0, 64, renderpanel.Size);
            MotionSequence.EnableSpline = false;
        }
        /// <summary>
        /// Leaving this state needs no cleanup.
        /// </summary>
        public override void End(RenderPanel renderpanel)
        {

        }


        /// <summary>
        /// Runs once per frame with current as the frame position. The order is: camera follow and
        /// screen camera seek, the optional locus rebuild, bone update, follow-view adjustment,
        /// light and project seeking, the inherited FollowCamera step, then control and
        /// background-movie updates. The locus block restores the pose at current before
        /// UpdateModelBones runs.
        /// </summary>
        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            if (renderpanel.CameraFollowView)
            {
                UpdateCameraEnable(renderpanel, current);
            }
            // A screen camera that is not the panel's active camera object is not moved anywhere
            // else here, so it is seeked explicitly.
            if (renderpanel.ScreenCamera != null && renderpanel.CameraObject != renderpanel.ScreenCamera)
            {
                renderpanel.ScreenCamera.Seek(current);
            }
            KinectProcess(renderpanel);
            // Rebuilding evaluates the motion at up to locus.MaxCount frames, so it runs only when
            // flagged. The flag is cleared at the end of the model branch.
            if (renderpanel.NeedUpdateLocus)
            {
                // The locus bone index must address an existing frame of the active model, and the
                // model must be driven by a MotionSequence, whose per-bone stage lists are sampled
                // below.
                if (renderpanel.ShowLocus && renderpanel.ActiveModel != null && renderpanel.LocusBoneIndex >= 0 && renderpanel.LocusBoneIndex < renderpanel.ActiveModel.modelfile.FrameList.Length && renderpanel.ActiveModel.CurrentSequence is MotionSequence)
                {
                    // Spline evaluation is on only while the locus is sampled and is switched off
                    // again after the stored values are put back.
                    MotionSequence.EnableSpline = true;
                    MotionSequence motionsequence = renderpanel.ActiveModel.CurrentSequence as MotionSequence;
                    // Keeps the motionvalues entries of the pose at current, because sampling
                    // other frames overwrites that array. They are written back after the sampling
                    // loop.
                    MotionData[] oldmotion = new MotionData[renderpanel.ActiveModel.CurrentSequence.motionvalues.Length];
                    for (int i = 0; i < oldmotion.Length; i++)
                    {
                        oldmotion[i] = motionsequence.motionvalues[i];
                    }
                    // The gizmo's local transform is saved here and written back after sampling,
                    // together with the pose.
                    Matrix m1 = renderpanel.xyzControl.LocalTransformMatrix;

                    // Rebuilds the editable per-bone stage data as MotionFrameData at frame
                    // current. ValueA and ValueB become the bSpline and physics flags by testing
                    // for a positive value, and they are turned back into exactly 1.0 or 0.0 after
                    // sampling.
                    List<MotionFrameData>[] tempmotions = new List<MotionFrameData>[renderpanel.ActiveModel.tempmotions.Length];

                    for (int i = 0; i < motionsequence.motionlist.Length; i++)
                    {
                        tempmotions[i] = new List<MotionFrameData>();
                        for (int j = 0; j < motionsequence.motionlist[i].Count; j++)
                        {
                            MotionFrameData mfd = new MotionFrameData(null, j, (long)current, motionsequence.motionlist[i][j].Move, motionsequence.motionlist[i][j].Quaternion, motionsequence.motionlist[i][j].ValueA > 0, motionsequence.motionlist[i][j].ValueB > 0);
                            // Looks up the keyframe position of stage j of bone i at current. Only
                            // when a keyframe sits exactly on current are its eight interpolation
                            // values copied; otherwise the new entry keeps whatever
                            // MotionFrameData starts with.
                            int index = Sequencer.GetFrameNumber(motionsequence.motiondata[i][j], (long)current);
                            if (index >= 0 && motionsequence.motiondata[i][j][index].frameNumber == (long)current)
                            {
                                mfd.interpolRA = motionsequence.motiondata[i][j][index].interpolRA;
                                mfd.interpolRB = motionsequence.motiondata[i][j][index].interpolRB;
                                mfd.interpolXA = motionsequence.motiondata[i][j][index].interpolXA;
                                mfd.interpolXB = motionsequence.motiondata[i][j][index].interpolXB;
                                mfd.interpolYA = motionsequence.motiondata[i][j][index].interpolYA;
                                mfd.interpolYB = motionsequence.motiondata[i][j][index].interpolYB;
                                mfd.interpolZA = motionsequence.motiondata[i][j][index].interpolZA;
                                mfd.interpolZB = motionsequence.motiondata[i][j][index].interpolZB;
                            }
                            tempmotions[i].Add(mfd);
                        }
                    }

                    renderpanel.locus.ClearPoints();

                    // Samples MaxCount frames centred on current, from current - MaxCount/2 up to
                    // current + MaxCount/2 - 1, and skips negative frames. For MaxCount 100 and
                    // current 30 that is frames -20 to 79, of which 0 to 79 give 80 points. An odd
                    // MaxCount of 101 still yields 100 frames because of integer division.
                    for (int p = -renderpanel.locus.MaxCount / 2; p < renderpanel.locus.MaxCount / 2; p++)
                    {
                        float frame = (float)(current + p);
                        if (frame >= 0)
                        {
                            // While a temporary, uncommitted motion is running, the rebuilt stage
                            // lists are applied so the trail follows the edited pose. Otherwise
                            // only the stored motion is evaluated.
                            if (renderpanel.TempMotionStarted)
                            {
                                motionsequence.MotionWithTemp(frame, tempmotions);
                            }
                            else
                            {
                                motionsequence.MotionWithTemp(frame, null);
                            }
                            // Recomputing the bones updates FrameList, so the locus bone's
                            // Position is its position at the sampled frame. The bone's Dirty flag
                            // is passed along with each point.
                            renderpanel.ActiveModel.MotionBeforePhysics(motionElapsedTime);
                            renderpanel.locus.AddPoints(renderpanel.ActiveModel.modelfile.FrameList[renderpanel.LocusBoneIndex].Position, motionsequence.motionvalues[renderpanel.LocusBoneIndex].Dirty);
                        }
                    }

                    // Puts the saved entries back into the array the sampling loop overwrote.
                    for (int i = 0; i < oldmotion.Length; i++)
                    {
                        renderpanel.ActiveModel.CurrentSequence.motionvalues[i] = oldmotion[i];
                    }
                    // Re-poses the model from the restored values so the displayed pose is not
                    // left at the last sampled frame.
                    renderpanel.ActiveModel.MotionBeforePhysics(motionElapsedTime);
                    renderpanel.xyzControl.LocalTransformMatrix = m1;
                    // Writes the stage data back into motionlist with the flags as 1.0 or 0.0, so
                    // a stored ValueA of 0.5 comes back as 1.0. Dirty is taken from the model's
                    // tempmotions, not from the rebuilt list.
                    for (int i = 0; i < motionsequence.motionlist.Length; i++)
                    {
                        for (int j = 0; j < motionsequence.motionlist[i].Count; j++)
                        {
                            float bspline;
                            float physics;
                            if (tempmotions[i][j].bSpline)
                                bspline = 1.0f;
                            else
                                bspline = 0.0f;
                            if (tempmotions[i][j].physics)
                                physics = 1.0f;
                            else
                                physics = 0.0f;
                            MotionData mdata = new MotionData(tempmotions[i][j].position, tempmotions[i][j].quaternion, bspline, physics);
                            mdata.Dirty = renderpanel.ActiveModel.tempmotions[i][j].Dirty;
                            motionsequence.motionlist[i][j] = mdata;
                        }
                    }
                    MotionSequence.EnableSpline = false;
                    renderpanel.NeedUpdateLocus = false;
                }
                // This branch clears the locus again, so when both trails are enabled only the
                // camera points remain after the model branch filled it.
                if (renderpanel.ShowCameraLocus && renderpanel.CameraObject.CurrentSequence is CameraSequence)
                {
                    CameraSequence camerasequence = renderpanel.CameraObject.CurrentSequence as CameraSequence;
                    renderpanel.locus.ClearPoints();

                    for (int p = -renderpanel.locus.MaxCount / 2; p < renderpanel.locus.MaxCount / 2; p++)
                    {
                        float frame = (float)(current + p);
                        // Frames where the camera is attached to a model (RelatedModelID of 0 or
                        // more) add no point; only free camera frames contribute.
                        if (frame >= 0 && (renderpanel.CameraObject.propSequence.GetProperty(frame) as CameraPropertyData).RelatedModelID < 0)
                        {
                            MotionData mdata = camerasequence.GetMotionData(0, frame);
                            // The camera keeps its centre in Move, its distance in ValueA and two
                            // angles in the Quaternion's X and Y components. The point is
                            // therefore the centre plus a Z vector of length ValueA, rotated by -X
                            // about X and then -Y about Y. With both angles zero and ValueA 10,
                            // pos = Move + (0, 0, 10).
                            Vector3 pos = mdata.Move + Vector3.TransformCoordinate(Vector3.UnitZ * mdata.ValueA, Matrix.RotationX(-mdata.Quaternion.X) * Matrix.RotationY(-mdata.Quaternion.Y));
                            renderpanel.locus.AddPoints(pos, false);
                        }
                    }
                }
            }
            // Runs after the locus block, so bones are updated from the pose restored at current.
            renderpanel.UpdateModelBones(current, physicsElapsedTime);

            if (renderpanel.ActiveModel != null)
            {
                if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                {
                    // Following applies only while boneHandle.moving is something other than
                    // Center. FollowMove is the offset of the root bone, or of the last selected
                    // bone, from followPosition.
                    if (renderpanel.boneHandle.moving != Orientation3D.Center)
                    {
                        if (renderpanel.ModelFollowView)
                        {
                            renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.modelfile.RootFrameIndex].Position - renderpanel.followPosition;
                            renderpanel.camera.UpdateViewMatrixWithoutEvent();
                        }
                        else if (renderpanel.BoneFollowView)
                        {
                            renderpanel.camera.FollowMove = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.lastSelectBoneIndex].Position - renderpanel.followPosition;
                            renderpanel.camera.UpdateViewMatrixWithoutEvent();
                        }
                    }
                }
            }
            // Lights and the project object are seeked here only in camera-follow view.
            if (renderpanel.CameraFollowView)
            {
                foreach (LightObject light in renderpanel.lightlist)
                {
                    light.Seek(current);
                }
                renderpanel.projectObject.Seek(current);
            }
            FollowCamera(renderpanel, current);
            renderpanel.UpdateControls(motionElapsedTime, physicsElapsedTime);
            renderpanel.backgroundMovieControl.Seek(current);
        }

        /// <summary>
        /// Physics stepping is handed unchanged to the panel's physics state.
        /// </summary>
        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.NormalUpdate(renderpanel, physicsElapsedTime);
        }

        /// <summary>
        /// Draws in layers, each later layer on top: the cleared background, background image and
        /// movie, the base scene, the locus, and control lines. Then come the sprites (debug
        /// textures, shader tree, plugin overlays, captions, screen controls, bone handle), the 3D
        /// bone handle and axis gizmo, rigid-body debug shapes, and finally the selection
        /// rectangle.
        /// </summary>
        public override void Render(RenderPanel renderpanel, Device device)
        {
            // Colour, depth and stencil are cleared each frame, with depth set to 1.0 and stencil
            // to 0.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0F, 0);
            device.BeginScene();
            renderpanel.sprite.Begin();

            // Background image and movie are drawn before RenderBase so the scene covers them.
            // They are skipped when MovieScreen is on or object screens are disabled.
            if (!renderpanel.MovieScreen && renderpanel.EnableObjectScreen)
            {
                renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
            }

            renderpanel.sprite.End();

            RenderBase(renderpanel, device);

            if (renderpanel.ShowLocus)
            {
                renderpanel.locus.Render(renderpanel);
            }

            renderpanel.line.Begin();
            // For lines, panel controls are drawn before the model's controls, the opposite of the
            // sprite order further down.
            renderpanel.controls.ForEach(ctrl => ctrl.RenderLine(renderpanel.line, renderpanel));
            if (renderpanel.activeModel != null && renderpanel.modelControlVisible)
            {
                // Screen controls are drawn from last to first so index 0 ends on top. MouseDown
                // and MouseMove hit-test from index 0 upward, so the control drawn on top is the
                // one that receives the mouse.
                for (int n = renderpanel.activeModel.ScreenControls.Count - 1; n >= 0; n--)
                {
                    renderpanel.activeModel.ScreenControls[n].RenderLine(renderpanel.line, renderpanel);
                }
            }
            renderpanel.line.End();

            renderpanel.sprite.Begin();

            // DebugDepthShadow is a 1-based index into DepthBufferTexture, and 0 turns the preview
            // off. The texture is drawn as a square one third of the panel width in the top-right
            // corner, with alpha blending and testing off so its colour shows as stored. Both
            // states are set to true afterwards.
            if (renderpanel.SelfShadow && renderpanel.DebugDepthShadow > 0)
            {
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.AlphaTestEnable, false);
                int width = renderpanel.Width / 3;
                renderpanel.sprite.Draw(renderpanel.DepthBufferTexture[renderpanel.DebugDepthShadow - 1], renderpanel.Width - width, 0, width, width, new Color4(1, 1, 1, 1), Matrix.Identity);
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.AlphaTestEnable, true);
            }

            // DebugOffscreen cycles through the offscreen targets modulo Count + 1: 0 shows
            // nothing and k shows offscreenList[k - 1]. With two targets, the values 1, 2, 3 and 4
            // show the first target, the second, nothing, and then the first again.
            if (renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1) > 0)
            {
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.AlphaTestEnable, false);
                int width = renderpanel.Width / 3;
                renderpanel.sprite.Draw(renderpanel.offscreenList[(renderpanel.DebugOffscreen % (renderpanel.offscreenList.Count + 1)) - 1].TexParam.Texture, renderpanel.Width - width, 0, width, width, new Color4(1, 1, 1, 1), Matrix.Identity);
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.AlphaTestEnable, true);
            }

            RenderShaderTreeScreen(device, renderpanel);

            // Depth testing is turned off so the remaining 2D overlays draw over the scene
            // regardless of depth.
            renderpanel.Device.SetRenderState(RenderState.ZWriteEnable, true);
            device.SetRenderState(RenderState.ZEnable, false);

            // Plugin 2D overlays are drawn after the debug previews and before captions and
            // controls.
            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, false);

            if (renderpanel.CaptionManager.Visible)
            {
                renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            }

            if (renderpanel.kinect.Started && renderpanel.ShowKinectPlayer)
            {
                // The texture returned here is disposed right after drawing, so each frame fetches
                // a new one. It is drawn at its own size against the top-right corner.
                Texture t = renderpanel.kinect.GetDepthTexture();
                if (t != null)
                {
                    renderpanel.sprite.Draw(t, renderpanel.Width - renderpanel.kinect.TextureSize.Width, 0, renderpanel.kinect.TextureSize.Width, renderpanel.kinect.TextureSize.Height, 0, new Color4(1, 1, 1, 1));
                    t.Dispose();
                }
            }

            if (renderpanel.activeModel != null && renderpanel.modelControlVisible)
            {
                for (int n = renderpanel.activeModel.ScreenControls.Count - 1; n >= 0; n--)
                {
                    renderpanel.activeModel.ScreenControls[n].Render(renderpanel.sprite, renderpanel);
                }
            }
            // Panel controls are drawn after the model's controls, and the bone handle's sprite
            // after both, so they overlay them.
            renderpanel.controls.ForEach(ctrl => ctrl.Render(renderpanel.sprite, renderpanel));
            renderpanel.boneHandle.Render(renderpanel.sprite, renderpanel);

            renderpanel.sprite.End();

            // The bone handle also has a 3D pass, drawn after the sprite batch has ended.
            renderpanel.boneHandle.Render(renderpanel);
            renderpanel.xyzControl.Render(device, renderpanel, renderpanel.Size, renderpanel.boneAxisModeButton.Mode);

            if (renderpanel.ShowRigidBody)
            {
                renderpanel.PhysicsDebugRender();
            }

            // The rectangle is drawn 2 wide with a pattern of 1 at a tiny pattern scale.
            // Afterwards the line is reset to width 1, pattern -1 (every bit set, a solid line)
            // and scale 1, so later line drawing is unaffected.
            if (renderpanel.editorAction == EditorActionType.RangeSelect)
            {
                renderpanel.line.Width = 2.0f;
                renderpanel.line.Pattern = 1;
                renderpanel.line.PatternScale = 0.0001f;
                renderpanel.line.Begin();
                renderpanel.line.Draw(RangeSelectPoints, RangeSelectColor);
                renderpanel.line.End();
                renderpanel.line.Width = 1.0f;
                renderpanel.line.Pattern = -1;
                renderpanel.line.PatternScale = 1;
            }

            device.EndScene();
        }

        /// <summary>
        /// With forceImmidiate the present call passes DoNotWait so Direct3D does not wait on a
        /// busy device; otherwise the default present is used.
        /// </summary>
        public override void Present(RenderPanel renderpanel, Device device, bool forceImmidiate)
        {
            if (forceImmidiate)
            {
                device.Present(SlimDX.Direct3D9.Present.DoNotWait);
            }
            else
            {
                device.Present();
            }
        }

        /// <summary>
        /// Decides what owns the press. Candidates are checked in this order: the first panel
        /// control under the cursor, the bone handle's centre (which can take over from a panel
        /// control), the first of the active model's screen controls, the bone handle's body, then
        /// plugin screen objects. If none takes it, the button picks an editor action. MouseMove
        /// and MouseUp measure against the stopwatch and mouseDownPos set here.
        /// </summary>
        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e)
        {
            renderpanel.Focus();
            renderpanel.watch.Reset();
            renderpanel.watch.Start();
            renderpanel.mouseDownPos = e.Location;

            bool nodeEvented = false;
            if (e.Button == MouseButtons.Left)
            {
                for (int i = 0; i < renderpanel.controls.Count; i++)
                {
                    if (renderpanel.controls[i].Contains(e.Location, renderpanel))
                    {
                        renderpanel.controls[i].OnMouseDown(e);
                        renderpanel.activeControl = renderpanel.controls[i];
                        nodeEvented = true;
                        // Undo is pushed before a motion-editing control changes anything. MouseUp
                        // calls OnSetCurrentUndo for the same control type, which brackets the
                        // edit.
                        if (renderpanel.activeControl.ControlType == ScreenControlType.Motion)
                        {
                            renderpanel.OnPushUndo();
                        }
                        // For a character with a selected bone, remembers where that bone was at
                        // the moment of the press.
                        if (renderpanel.ActiveModel != null && renderpanel.ActiveModel is Character
                            && renderpanel.ActiveModel.lastSelectBoneIndex >= 0)
                        {
                            renderpanel.ActiveModel.lastSelectedFramePosition = renderpanel.ActiveModel.modelfile.FrameList[renderpanel.ActiveModel.lastSelectBoneIndex].Position;
                        }
                        renderpanel.xyzControl.UpdateTargetMotionData();
                        break;
                    }
                }
                // This test does not look at nodeEvented, so a press that hits both a panel
                // control and the handle centre ends with the bone handle as the active control.
                if (renderpanel.boneHandle.CenterContains(renderpanel, e.Location))
                {
                    renderpanel.boneHandle.OnMouseDown(e);
                    renderpanel.activeControl = renderpanel.boneHandle;

                    // Marks the press as being on the handle centre; MouseMove then ignores bone
                    // markers for hovering until nothing is under the cursor.
                    overBoneToolTip = true;

                    nodeEvented = true;
                    if (renderpanel.activeControl.ControlType == ScreenControlType.Motion)
                    {
                        renderpanel.OnPushUndo();
                    }
                    renderpanel.xyzControl.UpdateTargetMotionData();

                    renderpanel.OnUpdateGUI();
                }
                // Model screen controls are skipped in caption mode, and only the first control
                // containing the point gets the press.
                if (!nodeEvented && renderpanel.activeModel != null && renderpanel.SequenceMode != SequenceMode.Caption)
                {
                    for (int i = 0; i < renderpanel.activeModel.ScreenControls.Count; i++)
                    {
                        if (renderpanel.activeModel.ScreenControls[i].Contains(e.Location, renderpanel))
                        {
                            renderpanel.activeModel.ScreenControls[i].OnMouseDown(e);
                            renderpanel.activeControl = renderpanel.activeModel.ScreenControls[i];
                            nodeEvented = true;
                            // The marker becomes the bone handle's target only if it is selected
                            // after its own OnMouseDown has handled the press.
                            if (renderpanel.activeControl is BoneMarkerControl && (renderpanel.activeControl as BoneMarkerControl).Selected)
                            {
                                renderpanel.boneHandle.TargetBoneControl = renderpanel.activeControl as BoneMarkerControl;
                            }
                            renderpanel.UpdateBoneControl();

                            renderpanel.OnUpdateBoneSelected();
                            renderpanel.OnUpdateGUI();
                            break;
                        }
                    }
                }

                // The handle body is tested after the bone markers, so a marker that overlaps the
                // handle wins the press.
                if (!nodeEvented && renderpanel.activeModel != null && renderpanel.SequenceMode != SequenceMode.Caption && renderpanel.boneHandle.Contains(renderpanel, e.Location))
                {
                    renderpanel.boneHandle.OnMouseDown(e);
                    renderpanel.activeControl = renderpanel.boneHandle;
                    nodeEvented = true;
                    if (renderpanel.activeControl.ControlType == ScreenControlType.Motion)
                    {
                        renderpanel.OnPushUndo();
                    }
                    renderpanel.xyzControl.UpdateTargetMotionData();
                }
            }
            if (!nodeEvented)
            {
                // Plugin screen objects see the press only if nothing above took it, and their
                // return value says whether they consumed it.
                nodeEvented = renderpanel.PluginManager.ScreenObjects.OnMouseDown(e);
            }
            if (!nodeEvented)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        // Range selection starts unless a caption is being dragged in caption
                        // mode. The rectangle points are reset in either case.
                        if (renderpanel.SequenceMode != SequenceMode.Caption || !renderpanel.CaptionManager.Dragging)
                        {
                            renderpanel.editorAction = EditorActionType.RangeSelect;
                        }
                        RangeSelectPoints[0] = new Vector2(e.Location.X, e.Location.Y);
                        RangeSelectPoints[1] = new Vector2(e.Location.X, e.Location.Y);
                        RangeSelectPoints[2] = new Vector2(e.Location.X, e.Location.Y);
                        RangeSelectPoints[3] = new Vector2(e.Location.X, e.Location.Y);
                        RangeSelectPoints[4] = new Vector2(e.Location.X, e.Location.Y);

                        // A plain left press on empty space clears the selection only when no
                        // Shift or Ctrl is held, DeselectEmptyClick is on, and the state is not a
                        // RenderPanelCameraState. With the option off, MouseMove clears the other
                        // markers once the rectangle first selects something.
                        if (renderpanel.activeModel != null && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None && SystemController.DeselectEmptyClick && !(renderpanel.state is RenderPanelCameraState))
                        {
                            renderpanel.OnClearControlSelections();
                        }
                        break;
                    case MouseButtons.Right:
                        // Ctrl is tested before Shift, so Ctrl+Shift with the right button zooms.
                        // Each right-button action starts a temporary camera, which MouseMove
                        // offsets relative to mouseDownPos.
                        if ((Control.ModifierKeys & Keys.Control) > 0) // Right Click + Control
                        {
                            renderpanel.editorAction = EditorActionType.Zoom;
                        }
                        else if ((Control.ModifierKeys & Keys.Shift) > 0) // Right Click + Shift
                        {
                            renderpanel.editorAction = EditorActionType.ShiftMove;
                        }
                        else
                        {
                            renderpanel.editorAction = EditorActionType.Rotate;
                        }
                        renderpanel.TempCameraStart();
                        break;
                    case MouseButtons.Middle:
                        renderpanel.editorAction = EditorActionType.Move;
                        renderpanel.TempCameraStart();
                        break;
                    // Any other button clears the selection when no Shift or Ctrl is held, without
                    // checking DeselectEmptyClick.
                    default:
                        renderpanel.editorAction = EditorActionType.None;
                        if (renderpanel.activeModel != null && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None)
                        {
                            renderpanel.OnClearControlSelections();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Takes a cursor position corrected for screen-edge wrapping. It then updates the range
        /// selection, drags the active control once ClickTime has passed, or, with no active
        /// control, updates hover state and applies the current camera action.
        /// </summary>
        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e)
        {
            Point p = e.Location;

            // When the cursor sits on the top row of the screen or the bottom row of the primary
            // screen, the offset grows by 10 per event. After three events pinned at the top,
            // MousePositionY is -30 and p is taken 30 pixels above the real cursor, so the drag
            // keeps moving.
            if (renderpanel.PointToScreen(p).Y <= 0)
            {
                MousePositionY -= 10;
            }
            else if (renderpanel.PointToScreen(p).Y >= (Screen.PrimaryScreen.Bounds).Height - 1)
            {
                MousePositionY += 10;
            }

            p = renderpanel.PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y + MousePositionY));
            // The event is rebuilt so every later step, including the control handlers, sees the
            // corrected position.
            e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

            if (renderpanel.editorAction == EditorActionType.RangeSelect)
            {
                // Normalises the press point and the current point into a rectangle. Pressing at
                // (200, 150) and moving to (120, 180) gives min (120, 150) and max (200, 180), so
                // the outline runs (120,150), (200,150), (200,180), (120,180) and back to
                // (120,150).
                float min_x = renderpanel.mouseDownPos.X < p.X ? renderpanel.mouseDownPos.X : p.X;
                float max_x = renderpanel.mouseDownPos.X < p.X ? p.X : renderpanel.mouseDownPos.X;
                float min_y = renderpanel.mouseDownPos.Y < p.Y ? renderpanel.mouseDownPos.Y : p.Y;
                float max_y = renderpanel.mouseDownPos.Y < p.Y ? p.Y : renderpanel.mouseDownPos.Y;
                RangeSelectPoints[0] = new Vector2(min_x, min_y);
                RangeSelectPoints[1] = new Vector2(max_x, min_y);
                RangeSelectPoints[2] = new Vector2(max_x, max_y);
                RangeSelectPoints[3] = new Vector2(min_x, max_y);
                RangeSelectPoints[4] = new Vector2(min_x, min_y);

                // セレクト
                int initialMarkerCount = RangeSelectMarkers.Count;
                // initialMarkerCount counts the markers this drag had added before this event, not
                // at the press.
                bool anySelected = false;
                PmxFrame frame;
                // In caption mode the rectangle selects captions only, and bone markers are left
                // untouched.
                if (renderpanel.SequenceMode == SequenceMode.Caption)
                {
                    renderpanel.CaptionManager.RangeSelect(new RectangleF(min_x, min_y, max_x - min_x, max_y - min_y));
                }
                else if (renderpanel.activeModel != null)
                {
                    for (int j = 0; j < renderpanel.activeModel.ScreenControls.Count; j++)
                    {
                        if (renderpanel.activeModel.ScreenControls[j] is BoneMarkerControl)
                        {
                            var bonemarker = renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl;

                            frame = renderpanel.activeModel.modelfile.FrameList[bonemarker.BoneIndex];

                            // A marker counts as inside only if it is not flagged Unvisible, is
                            // not a physics bone unless physics-bone markers are shown, and its
                            // control reports that the rectangle contains it.
                            if (((bonemarker.BoneFlags & BoneType.Unvisible) == 0)
                                && (!frame.PhysicsBone || renderpanel.ShowPhysicsBoneMarker)
                                && renderpanel.activeModel.ScreenControls[j].Contains(new RectangleF(min_x, min_y, max_x - min_x, max_y - min_y), renderpanel))
                            {
                                anySelected = true;
                                // Only markers that were unselected are recorded, and only once,
                                // since this runs on every move of the drag. A marker already
                                // selected before the drag stays out of the list.
                                if (!bonemarker.Selected && !RangeSelectMarkers.Contains(bonemarker))
                                {
                                    RangeSelectMarkers.Add(bonemarker);
                                }
                                (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).Selected = true;
                                (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).OnChangeSelectStatusFromTrack();
                                continue;
                            }
                            // With no Shift or Ctrl and DeselectEmptyClick on, each marker not
                            // counted as inside is deselected once this drag has added something.
                            // Shrinking the rectangle therefore drops markers, including ones
                            // selected before the press. Otherwise, with a modifier held or the
                            // option off, only markers this drag added are deselected, so the
                            // earlier selection survives.
                            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0 && SystemController.DeselectEmptyClick)
                            {
                                if (initialMarkerCount > 0)
                                {
                                    if (RangeSelectMarkers.Contains(bonemarker))
                                    {
                                        RangeSelectMarkers.Remove(bonemarker);
                                    }
                                    (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).Selected = false;
                                    (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).OnChangeSelectStatusFromTrack();
                                }
                            }
                            else
                            {
                                if (RangeSelectMarkers.Contains(bonemarker))
                                {
                                    RangeSelectMarkers.Remove(bonemarker);
                                    (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).Selected = false;
                                    (renderpanel.activeModel.ScreenControls[j] as BoneMarkerControl).OnChangeSelectStatusFromTrack();
                                }
                            }
                        }
                    }
                    // anySelected can be true with an empty list when every marker in the
                    // rectangle was already selected before the drag. That case falls through and
                    // clears the handle's target.
                    if (anySelected && RangeSelectMarkers.Count > 0)
                    {
                        // With DeselectEmptyClick off, the press did not clear the selection, so
                        // the first event that selects something deselects each marker outside
                        // this drag's list instead. Later events skip this step because
                        // initialMarkerCount is then above 0.
                        if (initialMarkerCount == 0 && !SystemController.DeselectEmptyClick)
                        {
                            for (int i = 0; i < renderpanel.activeModel.ScreenControls.Count; i++)
                            {
                                if (renderpanel.activeModel.ScreenControls[i] is BoneMarkerControl && !RangeSelectMarkers.Contains(renderpanel.activeModel.ScreenControls[i] as BoneMarkerControl))
                                {
                                    (renderpanel.activeModel.ScreenControls[i] as BoneMarkerControl).Selected = false;
                                    (renderpanel.activeModel.ScreenControls[i] as BoneMarkerControl).OnChangeSelectStatusFromTrack();
                                }
                            }
                        }
                        // The most recently added marker drives the axis gizmo and the bone
                        // handle. The early return skips the active-control and hover handling for
                        // this event.
                        renderpanel.xyzControl.Frame = RangeSelectMarkers[RangeSelectMarkers.Count - 1].Frame;
                        renderpanel.boneHandle.TargetBoneControl = RangeSelectMarkers[RangeSelectMarkers.Count - 1];
                        renderpanel.boneHandle.UpdateLocation(renderpanel);
                        renderpanel.OnUpdateGUI();
                        renderpanel.NeedRefreshSequencePanel = true;
                        return;
                    }
                    // Nothing was newly selected, so the handle loses its target. The sequence
                    // panel is refreshed only if this drag had added markers before this event.
                    renderpanel.boneHandle.TargetBoneControl = null;
                    renderpanel.UpdateBoneControl();
                    renderpanel.OnUpdateGUI();
                    if (initialMarkerCount > 0)
                    {
                        renderpanel.NeedRefreshSequencePanel = true;
                    }
                }
            }
            // Moves within ClickTime of the press are ignored for the active control, so a quick
            // click does not become a drag. Stopping the watch below freezes its time above
            // ClickTime, which keeps later moves dragging and stops MouseUp from reporting a
            // click.
            if (renderpanel.activeControl != null)
            {
                if (renderpanel.watch.ElapsedMilliseconds > ClickTime)
                {
                    // Dragging a bone marker hands the drag to the bone handle as a centre drag.
                    // The handle receives a press at the current point, becomes the active
                    // control, and gets the OnMouseMove call below.
                    if (renderpanel.activeControl is BoneMarkerControl)
                    {
                        renderpanel.boneHandle.overed = Orientation3D.Center;
                        renderpanel.boneHandle.OnMouseDown(e);
                        renderpanel.activeControl = renderpanel.boneHandle;
                        if (renderpanel.activeControl.ControlType == ScreenControlType.Motion)
                        {
                            renderpanel.OnPushUndo();
                        }
                    }
                    else if (renderpanel.activeControl is WellKnownBoneIKControl)
                    {
                        WellKnownBoneIKControl control = renderpanel.activeControl as WellKnownBoneIKControl;
                        // The control's screen location follows the mouse offset from the press.
                        control.Location = control.MouseDownPos + new Vector3(e.Location.X - renderpanel.mouseDownPos.X, e.Location.Y - renderpanel.mouseDownPos.Y, 0);
                        Matrix mat = renderpanel.camera.View * renderpanel.camera.Projection;
                        // Unprojecting the cursor at the near and far depths gives a world-space
                        // ray from the near plane through the cursor.
                        Vector3 nearpos = Vector3.Unproject(new Vector3(e.X, e.Y, renderpanel.Device.Viewport.MinZ), 0, 0, renderpanel.Width, renderpanel.Height, renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, mat);
                        Vector3 direction = Vector3.Normalize(Vector3.Unproject(new Vector3(e.X, e.Y, renderpanel.Device.Viewport.MaxZ), 0, 0, renderpanel.Width, renderpanel.Height, renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, mat) - nearpos);
                        // The distance along the ray to the IK target is fixed on the first drag
                        // event, so the target keeps that distance along the ray as the cursor
                        // moves.
                        if (!control.DragStarted)
                        {
                            control.Distance = (control.Frame.Position + control.Offset - nearpos).Length();
                        }
                        Vector3 base3DPos = nearpos + direction * control.Distance;

                        // On the first drag event the start point is remembered, the bone handle
                        // is hidden, and undo is pushed once for the whole drag.
                        if (!control.DragStarted)
                        {
                            control.DragStarted = true;
                            renderpanel.mouseDown3DPos = base3DPos;
                            renderpanel.base3DPos = base3DPos;
                            renderpanel.boneHandle.Visible = false;
                            renderpanel.OnPushUndo();
                        }
                        // With Ctrl held, the target moves a tenth as far as the cursor's 3D
                        // point, so a 5-unit cursor move shifts it 0.5. When Ctrl is pressed
                        // mid-drag, the reference points are re-based on the current point and
                        // target and the temporary motion is restarted, so the target does not
                        // jump.
                        if ((Control.ModifierKeys & Keys.Control) > 0) // Drag + Control
                        {
                            if (renderpanel.modifiers != ConsoleModifiers.Control)
                            {
                                renderpanel.modifiers = ConsoleModifiers.Control;
                                renderpanel.mouseDown3DPos = base3DPos;
                                renderpanel.base3DPos = control.TargetPosition + control.Offset;
                                renderpanel.TempMotionStart();
                                // On the event where the mode switches, the delta is zero, so the
                                // target stays where it is.
                                base3DPos = renderpanel.mouseDown3DPos;
                            }
                            base3DPos = renderpanel.base3DPos + ((base3DPos - renderpanel.mouseDown3DPos) / 10.0f);
                        }
                        else
                        {
                            // Releasing Ctrl re-bases the same way and returns to one-to-one
                            // movement.
                            if (renderpanel.modifiers > 0)
                            {
                                renderpanel.modifiers = 0;
                                renderpanel.mouseDown3DPos = base3DPos;
                                renderpanel.base3DPos = control.TargetPosition + control.Offset;
                                renderpanel.TempMotionStart();
                            }
                            base3DPos = renderpanel.base3DPos + (base3DPos - renderpanel.mouseDown3DPos);
                        }

                        // The IK is solved for the target point minus the control's offset, and
                        // the result is written into the active model's temporary motions.
                        control.CalculateIK(base3DPos - control.Offset, renderpanel.ActiveModel.tempmotions);
                    }

                    // Any active control, including a bone handle that just took over from a
                    // marker, receives the move once ClickTime has passed.
                    renderpanel.watch.Stop();
                    renderpanel.activeControl.OnMouseMove(e);
                }
            }
            else
            {
                float scale;
                // Hover is not updated during right-button drags, which only move the camera.
                if (e.Button != MouseButtons.Right)
                {
                    bool anyOver = false;
                    // Leave events are sent before over events, and only the first panel control
                    // under the cursor is marked as hovered.
                    foreach (var item in renderpanel.controls)
                    {
                        if (item.IsMouseOver && !item.Contains(p, renderpanel))
                        {
                            item.OnMouseLeft(e);
                        }
                    }
                    if (renderpanel.boneHandle.IsMouseOver && !renderpanel.boneHandle.Contains(p, renderpanel))
                    {
                        renderpanel.boneHandle.OnMouseLeft(e);
                    }
                    foreach (var ctrl in renderpanel.controls)
                    {
                        if (!anyOver)
                        {
                            if (ctrl.Contains(p, renderpanel))
                            {
                                ctrl.OnMouseOver(renderpanel, e);
                                anyOver = true;
                            }
                        }
                    }
                    // Copies whichever cursor is current after the hover handlers have run.
                    renderpanel.Cursor = Cursor.Current;

                    // Model screen controls are hovered only when no panel control is, and bone
                    // markers are skipped while overBoneToolTip is set.
                    if (!anyOver && renderpanel.activeModel != null && renderpanel.SequenceMode != SequenceMode.Caption)
                    {
                        for (int j = 0; j < renderpanel.activeModel.ScreenControls.Count; j++)
                        {
                            if (renderpanel.activeModel.ScreenControls[j].IsMouseOver && !renderpanel.activeModel.ScreenControls[j].Contains(p, renderpanel))
                            {
                                renderpanel.activeModel.ScreenControls[j].OnMouseLeft(e);
                            }
                        }
                        for (int j = 0; j < renderpanel.activeModel.ScreenControls.Count; j++)
                        {
                            if (!overBoneToolTip || !(renderpanel.activeModel.ScreenControls[j] is BoneMarkerControl))
                            {
                                if (!anyOver && renderpanel.activeModel.ScreenControls[j].Contains(p, renderpanel))
                                {
                                    renderpanel.activeModel.ScreenControls[j].OnMouseOver(renderpanel, e);
                                    anyOver = true;
                                }
                            }
                        }
                    }
                    // Only the extended bone handle counts its centre as a hover target ahead of
                    // the rest of the handle.
                    if (renderpanel.boneHandle is ExtendedBoneHandleControl && renderpanel.boneHandle.CenterContains(renderpanel, e.Location))
                    {
                        renderpanel.boneHandle.OnMouseOver(renderpanel, e);
                        anyOver = true;
                    }
                    // The bone handle has the lowest hover priority: if anything else is hovered
                    // it gets a leave event, and only otherwise is its body tested.
                    if (anyOver)
                    {
                        renderpanel.boneHandle.OnMouseLeft(e);
                    }
                    else
                    {
                        if (renderpanel.boneHandle.Contains(renderpanel, p))
                        {
                            renderpanel.boneHandle.OnMouseOver(renderpanel, e);
                            anyOver = true;
                        }
                    }
                    // When nothing is hovered, the tooltip flag is cleared and the move goes to
                    // plugin screen objects.
                    if (!anyOver)
                    {
                        overBoneToolTip = false;
                        renderpanel.PluginManager.ScreenObjects.OnMouseMove(e);
                    }
                }
                // Camera actions use offsets from mouseDownPos. Zoom is the exception: it resets
                // mouseDownPos on every event and so applies only the step since the previous
                // event.
                switch (renderpanel.editorAction)
                {
                    case EditorActionType.Rotate:
                        // Each 12 pixels of drag make one unit. A vertical drag rotates about X,
                        // and a horizontal one about Y with the sign flipped, so dragging 24
                        // pixels right gives a Y value of -2. The same values go into
                        // currentmdata, with W set to 1, for MouseWheel.
                        renderpanel.TempCamera(Vector3.Zero, new Vector3(((p.Y - renderpanel.mouseDownPos.Y) / 12.0f), -(p.X - renderpanel.mouseDownPos.X) / 12.0f, 0), Vector3.Zero, BoneAxisMode.Local);
                        currentmdata = new MotionData(Vector3.Zero, new Quaternion(((p.Y - renderpanel.mouseDownPos.Y) / 12.0f), -(p.X - renderpanel.mouseDownPos.X) / 12.0f, 0, 1), Vector3.Zero, 0, 0);
                        break;
                    case EditorActionType.Move:
                        // Panning speed grows with camera distance as radius / 600, with a floor
                        // of 0.01: radius 60 gives 0.1 per pixel, and radius 3 is raised to 0.01.
                        // Shift multiplies the speed by 10 and Ctrl divides it by 10, with Shift
                        // winning when both are held. A change of modifier re-bases mouseDownPos
                        // and restarts the temporary camera so the view does not jump.
                        scale = Math.Max(renderpanel.camera.Radius / 600, 0.01f);
                        if ((Control.ModifierKeys & Keys.Shift) > 0) // Drag + Shift
                        {
                            scale *= 10;
                            if (renderpanel.modifiers != ConsoleModifiers.Shift)
                            {
                                renderpanel.modifiers = ConsoleModifiers.Shift;
                                renderpanel.mouseDownPos = p;
                                renderpanel.TempCameraStart();
                            }
                        }
                        else if ((Control.ModifierKeys & Keys.Control) > 0) // Drag + Control
                        {
                            scale /= 10;
                            if (renderpanel.modifiers != ConsoleModifiers.Control)
                            {
                                renderpanel.modifiers = ConsoleModifiers.Control;
                                renderpanel.mouseDownPos = p;
                                renderpanel.TempCameraStart();
                            }
                        }
                        else if (renderpanel.modifiers > 0)
                        {
                            renderpanel.modifiers = 0;
                            renderpanel.mouseDownPos = p;
                            renderpanel.TempCameraStart();
                        }
                        // The Y offset is negated because screen Y grows downward.
                        renderpanel.TempCamera(new Vector3((p.X - renderpanel.mouseDownPos.X) * scale, -(p.Y - renderpanel.mouseDownPos.Y) * scale, 0), Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                        break;
                    case EditorActionType.ShiftMove:
                        // Shift-move pans at a fixed 12 pixels per unit, whatever the camera
                        // distance.
                        renderpanel.TempCamera(new Vector3((p.X - renderpanel.mouseDownPos.X) / 12.0f, (renderpanel.mouseDownPos.Y - p.Y) / 12.0f, 0), Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                        break;
                    case EditorActionType.Zoom:
                        // Each pixel of upward drag is worth 10. Above radius 3000 the radius
                        // shrinks by exactly that amount. Below it, the sine term equals
                        // -sin(radius / 3000 × π/2), so steps slow down as the camera nears; at
                        // 3000 the factor is 1, matching the far branch. At radius 1500, one pixel
                        // up gives 1500 - 10 × 0.707 ≈ 1492.9. The result is clamped to 2..50000.
                        renderpanel.TempCameraStart();
                        scale = (renderpanel.mouseDownPos.Y - p.Y) * 10;
                        float radius;
                        if (renderpanel.camera.Radius > 3000)
                        {
                            radius = renderpanel.camera.Radius - scale;
                        }
                        else
                        {
                            radius = renderpanel.camera.Radius + scale * (float)Math.Sin((((3000.0f - renderpanel.camera.Radius) / 3000.0f) - 1) * Math.PI / 2);
                        }
                        if (radius < 2)
                        {
                            radius = 2;
                        }
                        else if (radius > 50000)
                        {
                            radius = 50000;
                        }
                        renderpanel.camera.Radius = radius;
                        renderpanel.mouseDownPos = p;
                        renderpanel.TempCamera(Vector3.Zero, Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
                        break;
                    // The axis actions pass the raw screen cursor position, not the corrected p.
                    // It goes to the model axis methods for characters, accessories and effect
                    // objects, or to the camera methods for a camera object; other model types do
                    // nothing.
                    case EditorActionType.XRote:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.XAxisRote(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.XCameraRote(Cursor.Position);
                        }
                        break;
                    case EditorActionType.YRote:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.YAxisRote(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.YCameraRote(Cursor.Position);
                        }
                        break;
                    case EditorActionType.ZRote:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.ZAxisRote(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.ZCameraRote(Cursor.Position);
                        }
                        break;
                    case EditorActionType.XMove:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.XAxisMove(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.XCameraMove(Cursor.Position);
                        }
                        break;
                    case EditorActionType.YMove:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.YAxisMove(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.YCameraMove(Cursor.Position);
                        }
                        break;
                    case EditorActionType.ZMove:
                        if (renderpanel.ActiveModel is Character || renderpanel.ActiveModel is Accessory || renderpanel.ActiveModel is EffectObject)
                        {
                            renderpanel.ZAxisMove(Cursor.Position);
                        }
                        else if (renderpanel.ActiveModel is CameraObject)
                        {
                            renderpanel.ZCameraMove(Cursor.Position);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A press released within ClickTime gets OnMouseClick before OnMouseUp, and motion
        /// controls close their undo step here. The cleanup after the if runs on every release,
        /// ending the range selection, edge offset, active control and temporary camera.
        /// </summary>
        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (renderpanel.activeControl != null)
            {
                if (renderpanel.watch.ElapsedMilliseconds <= ClickTime)
                {
                    renderpanel.activeControl.OnMouseClick(e);
                }
                renderpanel.activeControl.OnMouseUp(e);
                renderpanel.modifiers = 0;
                if (renderpanel.activeControl.ControlType == ScreenControlType.Motion)
                {
                    renderpanel.OnSetCurrentUndo();
                }
                renderpanel.xyzControl.UpdateTargetMotionData();
            }
            renderpanel.PluginManager.ScreenObjects.OnMouseUp(e);
            MousePositionY = 0;
            RangeSelectMarkers.Clear();
            renderpanel.activeControl = null;
            renderpanel.editorAction = EditorActionType.None;
            renderpanel.ClearCameraTemporaryMotion();
        }

        /// <summary>
        /// Uses the same distance curve as the Zoom drag, with the wheel delta as the step. At
        /// radius 4000 a delta of 120 gives 3880, and at radius 1500 it gives 1500 - 120 × 0.707 ≈
        /// 1415.1. The result is clamped to 2..50000.
        /// </summary>
        public override void MouseWheel(RenderPanel renderpanel, MouseEventArgs e)
        {
            // flag records, before TempCameraStart may be called, whether a temporary motion was
            // already running, for example during a rotate drag.
            bool flag = renderpanel.TempMotionStarted;
            if (!renderpanel.TempMotionStarted)
            {
                renderpanel.TempCameraStart();
            }
            float radius;
            if (renderpanel.camera.Radius > 3000)
            {
                radius = renderpanel.camera.Radius - e.Delta;
            }
            else
            {
                radius = renderpanel.camera.Radius + e.Delta / 1.0f * (float)Math.Sin((((3000.0f - renderpanel.camera.Radius) / 3000.0f) - 1) * Math.PI / 2);
            }
            if (radius < 2)
            {
                radius = 2;
            }
            else if (radius > 50000)
            {
                radius = 50000;
            }
            renderpanel.camera.Radius = radius;

            // During a running temporary motion, the last rotate offset in currentmdata is
            // reapplied so zooming keeps it. Otherwise the zoom is applied with no offset, and the
            // temporary motion is cleared at once.
            if (flag)
            {
                renderpanel.TempCamera(currentmdata.Move, new Vector3(currentmdata.Quaternion.X, currentmdata.Quaternion.Y, currentmdata.Quaternion.Z), Vector3.Zero, BoneAxisMode.Local);
            }
            else
            {
                renderpanel.TempCamera(Vector3.Zero, Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
                renderpanel.ClearCameraTemporaryMotion();
            }
        }

        public override void MouseEnter(RenderPanel renderpanel, EventArgs e)
        {
        }

        /// <summary>
        /// A right double-click moves the camera to the surface under the cursor. All models are
        /// drawn into an offscreen target with CameraDepthEffect, and the pixel under the cursor is
        /// read back and decoded. The camera centre is then placed at that depth along the cursor
        /// ray.
        /// </summary>
        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right) // スクリーン
            {
                // The current render target and depth surface are kept, restored after the
                // offscreen pass, and then disposed, which releases the references these calls
                // returned.
                Surface backup = renderpanel.Device.GetRenderTarget(0);
                Surface backupDepth = renderpanel.Device.DepthStencilSurface;
                // Both buffers match the panel size and are lockable, so the colour target can be
                // read back. X8R8G8B8 uses 4 bytes per pixel, which the read offset below relies
                // on.
                Surface tempBuf = Surface.CreateRenderTarget(renderpanel.Device, renderpanel.Width, renderpanel.Height, Format.X8R8G8B8, MultisampleType.None, 0, true);
                Surface tempDepthBuf = Surface.CreateDepthStencil(renderpanel.Device, renderpanel.Width, renderpanel.Height, Format.D24S8, MultisampleType.None, 0, true);

                renderpanel.Device.SetRenderTarget(0, tempBuf);
                renderpanel.Device.DepthStencilSurface = tempDepthBuf;

                // Clearing to white makes empty background decode to about 1.004, (255 + 256/255)
                // / 255, which is above the 0.999 cut-off, so a click on empty space changes
                // nothing.
                renderpanel.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1, 1, 1, 1), 1.0F, 0);

                renderpanel.Device.BeginScene();
                renderpanel.Device.SetRenderState(RenderState.StencilEnable, false);
                renderpanel.Device.SetRenderState(RenderState.ZEnable, true);
                renderpanel.Device.SetRenderState(RenderState.ZWriteEnable, true);
                // Cull mode is set again for each material below.
                renderpanel.Device.SetRenderState(RenderState.CullMode, Cull.Clockwise);

                Effect effect = renderpanel.CameraDepthEffect;
                effect.Technique = effect.GetTechnique(0);
                effect.Begin();

                foreach (var model in renderpanel.modellist)
                {
                    if (model.modelfile != null)
                    {
                        // The pass index is 1 for skinned meshes and 2 with SDEF, plus 3 when the
                        // material has a valid texture. Characters therefore use passes 1, 2, 4 or
                        // 5, and accessories 0 or 3.
                        int mode = 0;
                        effect.SetValue("WorldViewProjMatrix", model.WorldMatrix * renderpanel.camera.View * renderpanel.camera.Projection);
                        effect.SetValue("WorldMatrix", model.WorldMatrix);
                        effect.SetValue("ProjMatrix", renderpanel.camera.Projection);
                        effect.SetValue("WorldViewMatrix", model.WorldMatrix * renderpanel.camera.View);
                        effect.SetValue("CameraPosition", renderpanel.camera.GlobalPosition);
                        // zFar receives the depth range, far minus near, rather than the far plane
                        // distance.
                        effect.SetValue("zFar", renderpanel.camera.ZFar - renderpanel.camera.ZNear);

                        effect.SetValue("MMM_IsDinamicProjection", renderpanel.CameraObject.propSequence.Propdata.DynamicFov);
                        effect.SetValue("MMM_aspectratio", renderpanel.camera.Aspect);
                        effect.SetValue("MMM_cameradist", renderpanel.camera.Radius * renderpanel.CameraObject.propSequence.Propdata.DynamicFovRate);
                        effect.SetValue("MMM_startfov", renderpanel.camera.Fov * 0.1f);
                        effect.SetValue("MMM_endfov", renderpanel.camera.Fov);
                        effect.SetValue("MMM_fovcoefficient", renderpanel.CameraObject.propSequence.Propdata.DynamicFovCoefficient);

                        for (int i = 0; i < model.modelfile.Materials.Length; i++)
                        {
                            var material = model.modelfile.Materials[i];
                            // Two-sided materials disable culling; all others cull
                            // counter-clockwise faces.
                            if (material.DrawBothFace)
                            {
                                renderpanel.Device.SetRenderState(RenderState.CullMode, Cull.None);
                            }
                            else
                            {
                                renderpanel.Device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                            }
                            effect.SetValue("MaterialDiffuse", material.Diffuse);

                            if (model is Character)
                            {
                                // A character's material can be split across several bone
                                // palettes. Each palette whose attribute list contains the
                                // material index draws subset i with its own bone matrices.
                                for (int j = 0; j < model.modelfile.Palettes.Length; j++)
                                {
                                    if (model.modelfile.Palettes[j].AttributeList.Contains((uint)i))
                                    {
                                        mode = 1;
                                        effect.SetValue("MMM_BoneMatrices", model.modelfile.Palettes[j].boneMatricies);
                                        if (model.modelfile.Palettes[j].SDEF)
                                        {
                                            effect.SetValue("MMM_BoneLocalQuat", model.modelfile.Palettes[j].boneLocalQuaternions);
                                            mode = 2;
                                        }
                                        // A texture index outside the model's texture array means
                                        // untextured, and the texture slot is cleared so the
                                        // previous material's texture is not used.
                                        if (material.TextureIndex >= 0 && material.TextureIndex < model.modelfile.Textures.Length)
                                        {
                                            effect.SetTexture("ObjectTexture", model.modelfile.Textures[material.TextureIndex]);
                                            mode += 3;
                                        }
                                        else
                                        {
                                            effect.SetTexture("ObjectTexture", null);
                                        }
                                        effect.BeginPass(mode);
                                        model.modelfile.Palettes[j].Mesh.DrawSubset(i);
                                        effect.EndPass();
                                    }
                                }
                            }
                            else if (model is Accessory)
                            {
                                if (material.TextureIndex >= 0 && material.TextureIndex < model.modelfile.Textures.Length)
                                {
                                    effect.SetTexture("ObjectTexture", model.modelfile.Textures[material.TextureIndex]);
                                    mode = 3;
                                }
                                else
                                {
                                    effect.SetTexture("ObjectTexture", null);
                                    mode = 0;
                                }
                                effect.BeginPass(mode);
                                // Accessories are drawn from their first palette only.
                                model.modelfile.Palettes[0].Mesh.DrawSubset(i);
                                effect.EndPass();
                            }
                        }
                    }
                }

                effect.End();

                renderpanel.Device.EndScene();

                renderpanel.Device.Present(SlimDX.Direct3D9.Present.None);

                renderpanel.Device.SetRenderTarget(0, backup);
                renderpanel.Device.DepthStencilSurface = backupDepth;

                backup.Dispose();
                backupDepth.Dispose();

                // Unlike in the IK drag, direction is not normalised here. It spans from the near
                // plane to the far plane, so distanceRatio is measured along that whole span.
                Matrix mat = renderpanel.camera.View * renderpanel.camera.Projection;
                Vector3 nearpos = Vector3.Unproject(new Vector3(e.X, e.Y, renderpanel.Device.Viewport.MinZ), 0, 0, renderpanel.Width, renderpanel.Height, renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, mat);
                Vector3 direction = Vector3.Unproject(new Vector3(e.X, e.Y, renderpanel.Device.Viewport.MaxZ), 0, 0, renderpanel.Width, renderpanel.Height, renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, mat) - nearpos;

                // Receives the four bytes of the one pixel under the cursor.
                byte[] pixel = new byte[4];

                DataRectangle dr = tempBuf.LockRectangle(LockFlags.ReadOnly);
                // Rows can be padded, so the offset is Y × Pitch plus 4 bytes per pixel for X. At
                // X 10 and Y 2 with a pitch of 2048, that is 4096 + 40 = 4136.
                dr.Data.Seek((e.Location.Y * dr.Pitch) + (e.Location.X * 4), System.IO.SeekOrigin.Begin);
                dr.Data.Read(pixel, 0, 4);
                tempBuf.UnlockRectangle();

                // Decodes the depth the CameraDepthEffect pass wrote into the pixel. In X8R8G8B8
                // memory order the bytes are B, G, R, X, so pixel[2] (red) is the coarse part,
                // green the next finer part and blue the finest. The result is (R + (G +
                // B/255)/255)/255, which lies roughly in 0..1. For example, R=128, G=0, B=0 gives
                // about 0.502.
                float distanceRatio = (float)(pixel[2] + ((pixel[1] + (pixel[0] / 255.0f)) / 255.0f)) / 255.0f;
                // Values of 0.999 and above count as background and leave the camera unchanged.
                if (distanceRatio < 0.999)
                {
                    renderpanel.camera.FollowMove = Vector3.Zero;
                    renderpanel.TempCameraStart();

                    // The new centre lies distanceRatio of the way along the near-to-far span from
                    // the camera position, plus ZNear along the ray. With a ratio of 0.5, that is
                    // halfway along the span plus the near distance.
                    Vector3 position = renderpanel.camera.GlobalPosition + direction * distanceRatio + Vector3.Normalize(direction) * renderpanel.camera.ZNear;

                    renderpanel.TempCamera(position, Vector3.Zero, Vector3.Zero, renderpanel.boneAxisModeButton.Mode);
                    // Stage 0 of the camera gets the new position with the current rotation,
                    // radius and field of view. Every other stage is set to zero move and identity
                    // rotation before the camera motion is updated.
                    var beforeData = (renderpanel.CameraObject.CurrentSequence as CameraSequence).motionvalues[0];
                    renderpanel.CameraObject.SetTemporaryMotion(0, 0, new MotionData(position, beforeData.Quaternion, Vector3.Zero, renderpanel.camera.Radius, renderpanel.camera.Fov));
                    for (int i = 1; i < renderpanel.CameraObject.CurrentSequence.StageCount[0]; i++)
                    {
                        renderpanel.CameraObject.SetTemporaryMotion(0, i, new MotionData(Vector3.Zero, Quaternion.Identity, Vector3.Zero, 0, 0));
                    }

                    renderpanel.UpdateCameraMotion(true);
                }
                // The temporary buffers are disposed whether or not the camera moved.
                tempBuf.Dispose();
                tempDepthBuf.Dispose();
            }
        }

        /// <summary>
        /// This state reports that it edits models, unconditionally.
        /// </summary>
        public override bool ModelEditing
        {
            get { return true; }
        }
    }
}
