/*
 * Editing commands for the active model, camera, audio and caption tracks, driven from the UI and
 * acting on ObjectList, ActiveObject, ActiveSequencePanel and RenderPanel. Pose and morph edits
 * are first staged as temporary motions or morphs, and tempmotions entries are flagged Dirty, so
 * SelectUnregistedBone can find them. RegistFrame and RegistMorph then turn those staged edits
 * into keyframes at the marker. Commands that change keys, such as cut, register, column edits and
 * multiply, set Changed and push an undo snapshot. Most edits end with UpdateBeforePhysics so the
 * displayed pose matches the new data.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Drawing.Drawing2D;
using Matrix = SlimDX.Matrix;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        /// <summary>
        /// Moves bone bidx of model modelid so it ends up at targetPosition, and composes
        /// targetRotate in front of its current rotation. modelid is the ObjectList key, and sidx
        /// is the stage index of the motion track. The result is stored both as a temporary motion
        /// on the sequence and in the model's tempmotions. If the model's current sequence is not a
        /// MotionSequence, nothing is written.
        /// </summary>
        public void AdjustBonePosition(int modelid, int bidx, int sidx, Vector3 targetPosition, Quaternion targetRotate)
        {
            Vector3 targetVector = targetPosition;
            // Climb to the nearest ancestor whose flags include BoneType.XYZ, since only such a
            // bone can take the target position. The stage index is reset to 0 for every parent
            // reached this way. The loop reads flags and follows parents through
            // ObjectList[modelid], so both come from the same model.
            while ((ObjectList[modelid].Bones[bidx].BoneFlags & BoneType.XYZ) == 0)
            {
                // The new bidx is read from the same Bones array, so the walk stays within one
                // model.
                bidx = ObjectList[modelid].Bones[bidx].Parent;
                sidx = 0;
            }
            // The rest of the method runs only for MotionSequence. Any other sequence type leaves
            // the model untouched after the parent walk.
            MotionSequence seq = ObjectList[modelid].CurrentSequence as MotionSequence;

            if (seq != null)
            {
                // The root frame gets no single transform. The same delta is applied to every
                // parentless frame instead, so the whole model moves together.
                if (bidx == ObjectList[modelid].modelfile.RootFrameIndex)
                {
                    // This is the root frame's own position, used as the origin for the delta. For
                    // example, a target of (2,0,1) and a root at (0,0,1) give a move of (2,0,0).
                    Vector3 sourcePosition = ObjectList[modelid].modelfile.FrameList[bidx].Position;

                    //モデルの直下の親全てにトランスフォームをかける		
                    for (int i = 0; i < ObjectList[modelid].modelfile.FrameList.Length; i++)
                    {
                        // Only top-level frames, whose ParentFrame is null, are changed. Their
                        // children follow through the hierarchy.
                        if (ObjectList[modelid].modelfile.FrameList[i].ParentFrame == null)
                        {
                            MotionData data = seq.motionvalues[i];

                            // VectorA, ValueA and ValueB are carried over from the current value.
                            // Only the move and the quaternion are replaced, and targetRotate is
                            // multiplied on the left of the existing rotation.
                            data = new MotionData(targetVector - sourcePosition, targetRotate * data.Quaternion, data.VectorA, data.ValueA, data.ValueB);

                            // The Dirty flag marks this as an unregistered edit.
                            // SelectUnregistedBone selects every track whose tempmotions entry has
                            // this flag set.
                            data.Dirty = true;
                            // The same data is written to the sequence and to the model's
                            // tempmotions. The stage index is sidx, which the parent walk above
                            // resets to 0.
                            seq.SetTemporaryMotion(i, sidx, data);
                            ObjectList[modelid].tempmotions[i][sidx] = data;
                        }

                    }
                }
                else
                {
                    //それ以外の場合は行列を元に戻してから回転と移動
                    MotionData data = seq.motionvalues[bidx];
                    // The bone's position is taken into the parent's combined space, so the move
                    // is the difference in that space. For example, a target of (1,2,0) and a
                    // transformed bone position of (0,1,0) give a move of (1,1,0).
                    Vector3 sourcePosition =
                        Vector3.TransformCoordinate(ObjectList[modelid].Bones[bidx].Position,
                            ObjectList[modelid].modelfile.FrameList[bidx].ParentFrame.CombinedMatrix);

                    // As in the root case, only move and rotation change, and the other MotionData
                    // fields keep their current values.
                    data = new MotionData(targetVector - sourcePosition, targetRotate * data.Quaternion, data.VectorA,
                        data.ValueA, data.ValueB);
                    data.Dirty = true;
                    // Writes to the sequence and to tempmotions at the same bone and stage, which
                    // keeps the two in step.
                    seq.SetTemporaryMotion(bidx, sidx, data);
                    ObjectList[modelid].tempmotions[bidx][sidx] = data;
                }

                //编集中モデルならUI更新
                if (ObjectList[modelid] == this.ActiveObject && this.ActiveObject is Character)
                {
                    // The panel selection mirrors the edit. For the root, every parentless frame's
                    // track is selected at stage 0. Otherwise only the edited bone and stage are
                    // selected.
                    if (bidx == this.ActiveObject.modelfile.RootFrameIndex)
                    {
                        for (int i = 0; i < this.ActiveObject.modelfile.FrameList.Length; i++)
                        {
                            if (this.ActiveObject.modelfile.FrameList[i].ParentFrame == null)
                            {
                                this.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, i, 0);
                            }
                        }
                    }
                    else
                    {
                        this.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, bidx, sidx);
                    }
                }

                // The pose is recomputed so the temporary motion shows up right away.
                ObjectList[modelid].UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }

        /// <summary>
        /// IK-ON/OFF時に呼ぶ関数
        /// </summary>
        public void ChangeIKEnable(int idx)
        {
            // This does nothing while updating is set, and it does nothing unless the active
            // object is a Character.
            if (updating || this.ActiveObject == null || !(this.ActiveObject is Character)) return;

            //情報更新したボーンリスト取る
            List<int> updatelist = (this.ActiveObject as Character).FixIKPosition(idx);

            //IKボーン達に対して
            for (int i = 0; i < updatelist.Count; i++)
            {
                this.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, updatelist[i], 0);
            }

            // Recomputes the pose after the IK change.
            this.ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
        }

        #region Event
        /// <summary>
        /// Cut is a copy followed by a remove. Which track it acts on depends on the focused panel:
        /// model keyframes first, then audio media, then captions. The caption branch is also taken
        /// when the render panel is in caption state.
        /// </summary>
        public void CutKeyFrames()
        {
            if (ActiveObject != null && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
            {
                // The copy must come before the removal, because RemoveSelectedKeyFrames drops the
                // selection it would copy.
                CopySelectedKeyFrames();
                ActiveSequencePanel.RemoveSelectedKeyFrames();
                ActiveSequencePanel.Invalidate();

                // Each object affected is seeked to the marker and its pose is rebuilt, so the
                // view stops showing the deleted keys.
                foreach (int key in ObjectList.Keys)
                {
                    // カメラ以外のオブジェクトでカメラを編集している場合は、無条件で更新
                    if (ActiveObject is CameraObject || !(ObjectList[key] is CameraObject))
                    {
                        ObjectList[key].Seek(markerPanel.MarkerPosition);
                        ObjectList[key].UpdateBeforePhysics(RenderPanel.physics, true);
                    }
                }
                // Changed is set before the undo snapshot is pushed, and the GUI refresh comes
                // after that.
                Changed = true;
                UndoSystem.PushUndo();
                OnUpdateGUI();
                ActiveSequencePanel.Parent.Focus();


            }
            else if (FocusedPanel == FocusPanelType.Audio)
            {
                AudioSequence.CutSelectedMedia();
                OnUpdateGUI();
            }
            else if (FocusedPanel == FocusPanelType.Caption || this.RenderPanel.state is RenderPanelCaptionState)
            {
                CaptionSequence.CutSelectedCaption();
                OnUpdateGUI();
            }
        }
        /// <summary>
        /// Caption mode takes priority over focus. Otherwise the focused panel chooses between
        /// model keyframes and audio media.
        /// </summary>
        public void RemoveKeyFrames()
        {
            if (this.RenderPanel.SequenceMode == SequenceMode.Caption)
            {
                CaptionSequence.RemoveSelectedCaption();
                OnUpdateGUI();
            }
            else
            {
                if (ActiveObject != null && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
                {
                    ActiveSequencePanel.RemoveSelectedKeyFrames();
                    this.Changed = true;
                    this.UndoSystem.PushUndo();

                    // UpdateMotion runs before UpdateBeforePhysics, so the pose is built from the
                    // motion left after the removal.
                    ActiveObject.UpdateMotion();
                    ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);

                    // Each object type refreshes its own property view. The interop panel, the GUI
                    // and the marker are updated for every type.
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        OnUpdateBone();
                        OnUpdateProperty(ActiveObject);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        OnUpdateCamera();
                    }
                    else if (ActiveObject is ProjectObject)
                    {
                        OnUpdateProjectProperty();
                    }
                    else if (ActiveObject is FilterObject)
                    {
                        OnUpdateFilterProperty();
                    }

                    this.interopSequencePanel.UpdateInterop();

                    OnUpdateGUI();
                    UpdateMarker();
                    // ActiveSequencePanel is checked for null here, unlike the earlier lines of
                    // this branch.
                    if (ActiveSequencePanel != null)
                    {
                        ActiveSequencePanel.Parent.Focus();
                    }
                }
                else if (FocusedPanel == FocusPanelType.Audio)
                {
                    AudioSequence.RemoveSelectedMedia();
                    // Wave panels are refreshed only while visible, so hidden panels do no redraw
                    // work.
                    if (this.wavePanel.Visible)
                    {
                        this.wavePanel.Refresh();
                    }
                    if (audioWavePanel.Visible)
                    {
                        audioWavePanel.Refresh();
                    }
                    OnUpdateGUI();
                }
            }
        }
        /// <summary>
        /// This selects keyframes of the active object's panel when the sequence or render panel
        /// has focus, or all audio media when the audio panel has focus.
        /// </summary>
        public void SelectAllKeyFrames()
        {
            if (ActiveObject != null && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
            {
                ActiveSequencePanel.SelectAllKeyFrames();
                ActiveSequencePanel.Refresh();
                OnUpdateGUI();
                ActiveSequencePanel.Parent.Focus();
            }
            else if (FocusedPanel == FocusPanelType.Audio)
            {
                AudioSequence.SelectAllMedia();
                AudioSequence.Refresh();
                OnUpdateGUI();
            }
        }
        /// <summary>
        /// After title selection, UpdateBoneControl is called so the render panel's bone handles
        /// follow the new selection.
        /// </summary>
        public void SelectAllTitles()
        {
            if (ActiveObject != null && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
            {
                ActiveSequencePanel.SelectAllTitles();
                this.ActiveSequencePanel.Refresh();
                this.RenderPanel.UpdateBoneControl();
                OnUpdateGUI();
                ActiveSequencePanel.Parent.Focus();
            }
        }
        /// <summary>
        /// This is the same flow as SelectAllTitles, but it selects only the physics bone titles.
        /// </summary>
        public void SelectPhysicsBoneTitles()
        {
            if (ActiveObject != null && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
            {
                ActiveSequencePanel.SelectPhysicsBoneTitles();
                this.ActiveSequencePanel.Refresh();

                this.RenderPanel.UpdateBoneControl();
                OnUpdateGUI();
                ActiveSequencePanel.Parent.Focus();
            }
        }

        /// <summary>
        /// Turns the current pose of the active object into keyframes at the marker.
        /// </summary>
        public void RegistFrame()
        {
            if (ActiveObject != null)
            {
                ActiveSequencePanel.ClearSelectItems();
                // Registration uses the render camera and the light as extra inputs.
                ActiveObject.RegistCurrentFrame(markerPanel.MarkerPosition, this.RenderPanel.camera, this.light);
                // Temp motions are cleared after they become keys, so they stop overriding the
                // sequence and no longer count as unregistered.
                ActiveObject.ClearTempMotions();
                ActiveSequencePanel.Refresh();
                UpdateMarker(false);
                //最終フレーム超えてたらもう上書き
                if (markerPanel.MarkerPosition > CurrentLastFrame)
                {
                    CurrentLastFrame = markerPanel.MarkerPosition;
                    EndFrame = markerPanel.MarkerPosition;
                }
                Changed = true;
                UndoSystem.PushUndo();
                // KeyFrameSelected is called after the undo push so the panel's selection state is
                // reported.
                KeyFrameSelected(ActiveSequencePanel);

                interopSequencePanel.UpdateInterop();
                ActiveSequencePanel.Parent.Focus();
                // NeedUpdateLocus is assigned false and then true, so it always ends true after a
                // registration.
                this.RenderPanel.NeedUpdateLocus = false;
                this.RenderPanel.NeedUpdateLocus = true;
            }
        }
        /// <summary>
        /// Registers a property keyframe for the Character at the marker and leaves it as the only
        /// selected item, because ClearSelectItems runs first.
        /// </summary>
        public void RegistCharacterPropertyFrame()
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                ActiveSequencePanel.ClearSelectItems();
                (ActiveObject as Character).propSequence.RegistCurrentProperty(markerPanel.MarkerPosition).Selected = true;
                ActiveSequencePanel.Refresh();
                this.Changed = true;
                this.UndoSystem.PushUndo();
                ActiveSequencePanel.Parent.Focus();
            }
        }

        /// <summary>
        /// This is the camera counterpart of RegistCharacterPropertyFrame. The key goes into
        /// CameraObject.propSequence, which is reached through this.CameraObject rather than
        /// ActiveObject.
        /// </summary>
        public void RegistCameraPropertyFrame()
        {
            if (ActiveObject != null && ActiveObject is CameraObject)
            {
                ActiveSequencePanel.ClearSelectItems();
                this.CameraObject.propSequence.RegistCurrentProperty(markerPanel.MarkerPosition).Selected = true;
                ActiveSequencePanel.Refresh();
                this.Changed = true;
                this.UndoSystem.PushUndo();
                ActiveSequencePanel.Parent.Focus();

            }
        }

        /// <summary>
        /// Keys a single morph at the marker and makes it the only selected morph on the Character.
        /// </summary>
        public void RegistMorph(PmxMorph morph)
        {
            if (ActiveObject != null && ActiveObject is Character python)
            {
                Dictionary<int, Dictionary<FrameItemType, Dictionary<string,
                    Dictionary<int, List<FrameData>>>>> item = new Dictionary<int, Dictionary<FrameItemType,
                        Dictionary<string, Dictionary<int, List<FrameData>>>>>();
                ActiveSequencePanel.ClearSelectItems();
                // Every morphSelected flag is cleared before morph.Index is set. This means
                // exactly one morph is selected afterwards.
                for (int i = 0; i < python.morphSelected.Length; i++)
                {
                    python.morphSelected[i] = false;
                }
                python.morphSelected[morph.Index] = true;
                // RegistCurrentMorph takes the current morph weight at the marker and returns the
                // frame that was created.
                FrameData frame = (python.CurrentSequence as MotionSequence).RegistCurrentMorph(morph.Index, markerPanel.MarkerPosition);
                List<FrameData> list = new List<FrameData>();
                list.Add(frame);
                item.Add(ActiveObject.ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
                item[ActiveObject.ID].Add(FrameItemType.Morph, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                item[ActiveObject.ID][FrameItemType.Morph].Add(morph.Name, new Dictionary<int, List<FrameData>>());
                item[ActiveObject.ID][FrameItemType.Morph][morph.Name].Add(0, list);
                // Clearing the pending flag means SelectUnregistedBone no longer treats this morph
                // as unregistered. The flag is cleared on RenderPanel.ActiveModel, not on python.
                RenderPanel.ActiveModel.tempmorphs[morph.Index] = false;
                ActiveSequencePanel.Refresh();
                Changed = true;
                UndoSystem.PushUndo();
                ActiveSequencePanel.Parent.Focus();
            }
        }

        /// <summary>
        /// Applies a morph weight as a temporary value. When the weight equals the current
        /// morphvalues entry, nothing is done and no pose update happens. This assumes
        /// CurrentSequence is a MotionSequence.
        /// </summary>
        public void SetTempMorph(PmxMorph morph, float weight)
        {
            if (ActiveObject != null && ActiveObject is Character python && (python.CurrentSequence as MotionSequence).morphvalues[morph.Index] != weight)
            {
                python.SetTemporaryMorph(morph.Index, weight);
                python.UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }

        /// <summary>
        /// Stamps the property with the active object's ID and the current Position before staging
        /// it as temporary. The caller's prop object is changed as a result.
        /// </summary>
        public void SetActiveProperty(PropertyData prop)
        {
            if (ActiveObject != null)
            {
                prop.ModelID = ActiveObject.ID;
                prop.frameNumber = Position;
                ActiveObject.SetTemporaryProperty(prop);
            }
        }
        /// <summary>
        /// Sets an absolute temporary position and rotation on every selected bone and stage of the
        /// active object. The entered values replace the current ones instead of being combined
        /// with them.
        /// </summary>
        public void UpdateBoneProperties(Vector3 position, Vector3 angle)
        {
            if (ActiveObject != null)
            {
                Vector3 pos = Vector3.Zero;
                Quaternion rotate = Quaternion.Identity;
                for (int j = 0; j < ActiveObject.CurrentSequence.BoneCount; j++)
                {
                    for (int k = 0; k < ActiveObject.CurrentSequence.StageCount[j]; k++)
                    {
                        if (ActiveObject.CurrentSequence.GetBoneSelect(j, k))
                        {
                            // A fixed-axis bone turns only about its Axis, by the sum of the three
                            // entered angles. For example, angles (0.1, 0, 0.2) give 0.3 radians
                            // about Axis. A zero Axis gives no rotation.
                            if ((ActiveObject.Bones[j].BoneFlags & BoneType.FixAxis) > 0)
                            {
                                if (ActiveObject.Bones[j].Axis != Vector3.Zero)
                                {
                                    rotate = Quaternion.RotationAxis(ActiveObject.Bones[j].Axis, angle.X + angle.Y + angle.Z);
                                }
                                else
                                {
                                    rotate = Quaternion.Identity;
                                }
                            }
                            else
                            {
                                // All other bones use yaw from angle.Y, pitch from angle.X and
                                // roll from angle.Z.
                                rotate = Quaternion.RotationYawPitchRoll(angle.Y, angle.X, angle.Z);
                            }
                            // pos is reset to zero for each bone and set to the entered position
                            // only for movable bones.
                            pos = Vector3.Zero;
                            if ((ActiveObject.Bones[j].BoneFlags & BoneType.XYZ) > 0)
                            {
                                pos = position;
                            }
                            
                            // The tempmotions entry is read, flagged Dirty and written back, so
                            // SelectUnregistedBone can find it. The actual motion is then set
                            // through SetTemporaryMotion.
                            MotionData data = RenderPanel.ActiveModel.tempmotions[j][k];
                            data.Dirty = true;
                            RenderPanel.ActiveModel.tempmotions[j][k] = data;
                            ActiveObject.SetTemporaryMotion(j, k, new MotionData(pos, rotate, true));                                                        
                        }
                    }
                }
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }
        /// <summary>
        /// Sets the bSpline flag on every selected keyframe of the selected bone tracks.
        /// CheckType.On sets the flag, CheckType.Off clears it, and any other value keeps each
        /// frame's own flag.
        /// </summary>
        public void UpdateBoneSplineProperties(CheckType bspline)
        {
            if (ActiveObject != null && ActiveObject.CurrentSequence is MotionSequence)
            {
                bool b;
                MotionFrameData data;
                MotionSequence seq = ActiveObject.CurrentSequence as MotionSequence;
                for (int i = 0; i < ActiveObject.CurrentSequence.BoneCount; i++)
                {
                    for (int j = 0; j < ActiveObject.CurrentSequence.StageCount[i]; j++)
                    {
                        if (ActiveObject.CurrentSequence.GetBoneSelect(i, j))
                        {
                            for (int k = 0; k < seq.motiondata[i][j].Count; k++)
                            {
                                if (seq.motiondata[i][j][k].Selected)
                                {
                                    // Each frame is cloned, changed and stored back into the list
                                    // slot. The stored object is replaced rather than changed in
                                    // place.
                                    data = seq.motiondata[i][j][k].Clone();
                                    if (bspline == CheckType.On)
                                    {
                                        b = true;
                                    }
                                    else if (bspline == CheckType.Off)
                                    {
                                        b = false;
                                    }
                                    else
                                    {
                                        b = seq.motiondata[i][j][k].bSpline;
                                    }
                                    data.bSpline = b;
                                    seq.motiondata[i][j][k] = data;
                                }
                            }
                        }
                    }
                }
                // After the flags change, the pose, the motion and the locus display are
                // refreshed.
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
                ActiveObject.UpdateMotion();
                this.RenderPanel.NeedUpdateLocus = true;
            }
        }
        /// <summary>
        /// The bspline parameter sets the physics flag of selected keyframes, with the same On, Off
        /// and keep rule as the spline command.
        /// </summary>
        public void UpdateBonePhysicsProperties(CheckType bspline)
        {
            if (ActiveObject != null && ActiveObject.CurrentSequence is MotionSequence seq)
            {
                bool p;
                MotionFrameData data;
                for (int i = 0; i < ActiveObject.CurrentSequence.BoneCount; i++)
                {
                    for (int j = 0; j < ActiveObject.CurrentSequence.StageCount[i]; j++)
                    {
                        if (ActiveObject.CurrentSequence.GetBoneSelect(i, j))
                        {
                            for (int k = 0; k < seq.motiondata[i][j].Count; k++)
                            {
                                if (seq.motiondata[i][j][k].Selected)
                                {
                                    data = seq.motiondata[i][j][k].Clone();
                                    if (bspline == CheckType.On)
                                    {
                                        p = true;
                                        // The bone's current motionvalues ValueB mirrors the flag,
                                        // 1 for on and 0 for off, so the live pose follows it.
                                        // motionvalues is indexed per bone only. With several
                                        // selected keys on one bone in keep mode, the key
                                        // processed last decides the value: keys 0 (on) and 1
                                        // (off) leave ValueB at 0.
                                        seq.motionvalues[i].ValueB = 1.0f;
                                    }
                                    else if (bspline == CheckType.Off)
                                    {
                                        p = false;
                                        seq.motionvalues[i].ValueB = 0.0f;
                                    }
                                    else
                                    {
                                        p = seq.motiondata[i][j][k].physics;
                                        if (p)
                                            seq.motionvalues[i].ValueB = 1.0f;
                                        else
                                            seq.motionvalues[i].ValueB = 0.0f;
                                    }
                                    data.physics = p;
                                    seq.motiondata[i][j][k] = data;
                                }
                            }
                        }
                    }
                }
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
                ActiveObject.UpdateMotion();
                this.RenderPanel.NeedUpdateLocus = true;
            }
        }
        /// <summary>
        /// Camera edits with explicit values are passed straight to the render panel as a temporary
        /// absolute camera.
        /// </summary>
        public void UpdateCameraProperties(Vector3 position, Vector3 angle, float distance, float fov, bool spline)
        {
            this.RenderPanel.TempCameraAbsolute(position, angle, distance, fov, spline);
        }
        /// <summary>
        /// Sets the spline flag on selected camera keyframes, using the same On, Off and keep rule
        /// as the bone version.
        /// </summary>
        public void UpdateCameraProperties(CheckType bspline)
        {
            if (ActiveObject != null && ActiveObject.CurrentSequence is CameraSequence seq)
            {
                bool b;
                CameraFrameData data;
                for (int i = 0; i < ActiveObject.CurrentSequence.BoneCount; i++)
                {
                    for (int j = 0; j < ActiveObject.CurrentSequence.StageCount[i]; j++)
                    {
                        if (ActiveObject.CurrentSequence.GetBoneSelect(i, j))
                        {
                            for (int k = 0; k < seq.motiondata[i][j].Count; k++)
                            {
                                if (seq.motiondata[i][j][k].Selected)
                                {
                                    data = seq.motiondata[i][j][k].Clone();
                                    if (bspline == CheckType.On)
                                    {
                                        b = true;
                                    }
                                    else if (bspline == CheckType.Off)
                                    {
                                        b = false;
                                    }
                                    else
                                    {
                                        b = seq.motiondata[i][j][k].spline;
                                    }
                                    data.spline = b;
                                    seq.motiondata[i][j][k] = data;
                                }
                            }
                        }
                    }
                }
                // The live flag is stored in the W component of motionvalues[0].Quaternion, 1 for
                // On and 0 for any other value. Keep mode therefore writes 0 here.
                if (bspline == CheckType.On)
                {
                    b = true;
                }
                else
                {
                    b = false;
                }
                seq.motionvalues[0].Quaternion = new Quaternion(seq.motionvalues[0].Quaternion.X, seq.motionvalues[0].Quaternion.Y, seq.motionvalues[0].Quaternion.Z, b ? 1 : 0);
                ActiveObject.UpdateMotion();
                this.RenderPanel.NeedUpdateLocus = true;
            }
        }
        /// <summary>
        /// Applies self-shadow and gravity settings to the project's property data and stages the
        /// result as a temporary property.
        /// </summary>
        public void UpdateSelfShadowProperties(SelfShadowMode mode, float distRatio, float deep, Vector3 gravityvector, float gravity, bool noise)
        {
            ProjectPropertyData data = ProjectObject.propSequence.Propdata;
            data.SelfShadowMode = mode;
            data.SelfShadowDistance = distRatio;
            data.SelfShadowDeep = deep;
            data.GravityVector = gravityvector;
            data.Gravity = gravity;
            data.Noise = noise;
            ProjectObject.propSequence.SetTemporary(data);
        }

        /// <summary>
        /// Applies all filter parameters to the filter's property data and stages it as temporary.
        /// Color compensation is switched afterwards to match.
        /// </summary>
        public void UpdateFilterProperties(FilterType _filtertype
            , bool _interpolation
            , List<PointF> _toneCurveControlPoints
            , float[] _toneCurveValues
            , Color3 _fadeColor
            , float _fadeValue
            , float _hValue
            , float _sValue
            , float _vValue)
        {
            FilterPropertyData data = this.FilterObject.propSequence.Propdata;
            data.FilterType = _filtertype;
            data.Interpolation = _interpolation;
            // A new list is built and the points are copied, so the stored list is separate from
            // the caller's list.
            data.ToneCurveControlPoints = new List<PointF>();
            for (int i = 0; i < _toneCurveControlPoints.Count; i++)
            {
                data.ToneCurveControlPoints.Add(_toneCurveControlPoints[i]);
            }
            
            // The length of the existing ToneCurveValues array sets the count. _toneCurveValues
            // must have at least that many entries.
            for(int i = 0; i<data.ToneCurveValues.Length; i++)
            {
                data.ToneCurveValues[i] = _toneCurveValues[i];
            }
            data.FadeColor = _fadeColor;
            data.FadeValue = _fadeValue;
            data.HValue = _hValue;
            data.SValue = _sValue;
            data.VValue = _vValue;
            this.FilterObject.propSequence.SetTemporary(data);

            //カラーコンペンセーションのON OFF
            EnableColorCompensation();
        }

        /// <summary>
        /// Edits the selected motion clip's settings. This applies only with a Character active and
        /// a clip selected.
        /// </summary>
        public void UpdateMotionClipProperties(string name, float startframe, float weight, long width, int repeat, float scale)
        {
            if (ActiveObject != null && ActiveObject is Character && SelectedMotionClip != null)
            {
                // The property writes are placed between OnRemoveProperties_undo and
                // OnAddProperties_undo, so the clip sequence sees its state before and after the
                // change.
                SelectedMotionClip.Sequence.OnRemoveProperties_undo();
                SelectedMotionClip.Sequence.ClipName = name;
                SelectedMotionClip.Sequence.StartClipFrame = startframe;
                SelectedMotionClip.Sequence.MotionWeight = weight;
                SelectedMotionClip.Sequence.ClipFrameLength = width;
                SelectedMotionClip.Sequence.Repeat = repeat;
                SelectedMotionClip.Sequence.Scale = scale;
                SelectedMotionClip.Sequence.OnAddProperties_undo();
                // The clip track, when there is one, is told about the change before the panel is
                // redrawn and the motion is rebuilt.
                if (ActiveSequencePanel.MotionClipTrack != null)
                {
                    ActiveSequencePanel.MotionClipTrack.ClipPropertyUpdated(SelectedMotionClip.Sequence);
                }
                ActiveSequencePanel.Refresh();
                ActiveObject.UpdateMotion();
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }
        public void EnableSoundWhenMoving(bool enable)
        {
            SoundWhenMoving = enable;
        }

        /// <summary>
        /// Selects the track of every staged edit that is not yet a keyframe. These are the bone
        /// stages whose tempmotions entry is Dirty, and the morphs whose tempmorphs flag is set.
        /// </summary>
        public void SelectUnregistedBone()
        {
            if (ActiveSequencePanel != null)
            {
                if (RenderPanel.ActiveModel.tempmotions != null)
                {
                    for (int i = 0; i < RenderPanel.ActiveModel.tempmotions.Length; i++)
                    {
                        for (int j = 0; j < RenderPanel.ActiveModel.tempmotions[i].Count; j++)
                        {
                            if (RenderPanel.ActiveModel.tempmotions[i][j].Dirty)
                            {
                                ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, i, j);
                            }
                        }
                    }
                }
                if (RenderPanel.ActiveModel.tempmorphs != null)
                {
                    for (int i = 0; i < RenderPanel.ActiveModel.tempmorphs.Length; i++)
                    {
                        if (RenderPanel.ActiveModel.tempmorphs[i])
                        {
                            ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, i, 0);
                        }
                    }
                }
                // After the selection changes, the bone handles, the panel and the GUI are
                // refreshed.
                RenderPanel.UpdateBoneControl();
                ActiveSequencePanel.Refresh();
                OnUpdateGUI();
            }
        }

        /// <summary>
        /// Places a bookmark at the marker and redraws every marker and timeline view that shows
        /// bookmarks.
        /// </summary>
        public void Bookmark()
        {
            markerPanel.PutBookmark();
            audioMarkerPanel.Refresh();
            captionMarkerPanel.Refresh();
            frameTimeLine.Refresh();
            OnUpdateGUI();
        }

        public void BookmarkBack()
        {
            // RestrictSound is set only while the marker jumps to the previous bookmark, and reset
            // afterwards.
            RestrictSound = true;
            markerPanel.PreviousBookmark();
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
            RestrictSound = false;

        }

        /// <summary>
        /// This has the same sound suppression as BookmarkBack, but it jumps to the next bookmark.
        /// </summary>
        public void BookmarkNext()
        {
            RestrictSound = true;
            markerPanel.NextBookmark();
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
            RestrictSound = false;
        }
        /// <summary>
        /// Deletes all bookmarks and redraws each view that displays them.
        /// </summary>
        public void RemoveAllBookmarks()
        {
            markerPanel.DeleteAllBookmarks();
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
            audioMarkerPanel.Refresh();
            captionMarkerPanel.Refresh();
            frameTimeLine.Refresh();
            OnUpdateGUI();
        }
        /// <summary>
        /// Inserts a column of the current EditColumnType into the active object at the marker.
        /// </summary>
        public void InsertColumn()
        {
            InsertColumn(ActiveObject, markerPanel.MarkerPosition, EditColumnType);
        }
        /// <summary>
        /// After the model inserts the column, the change is marked, an undo snapshot is pushed,
        /// and the motion and pose are rebuilt in that order. ActiveSequencePanel is refreshed even
        /// when model is not the active object.
        /// </summary>
        public void InsertColumn(ModelObject model, long frameposition, EditColumnType columnType)
        {
            if (model != null)
            {
                model.InsertColumn(frameposition, columnType);
                Changed = true;
                UndoSystem.PushUndo();
                model.UpdateMotion();
                model.UpdateBeforePhysics(RenderPanel.physics, true);
                ActiveSequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Removes a column of the current EditColumnType from the active object at the marker.
        /// </summary>
        public void RemoveColumn()
        {
            RemoveColumn(ActiveObject, markerPanel.MarkerPosition, EditColumnType);
        }
        /// <summary>
        /// This mirrors InsertColumn, with the same order of follow-up steps after the model
        /// removes the column.
        /// </summary>
        public void RemoveColumn(ModelObject model, long frameposition, EditColumnType columnType)
        {
            if (model != null)
            {
                model.RemoveColumn(frameposition, columnType);
                Changed = true;
                UndoSystem.PushUndo();
                model.UpdateMotion();
                model.UpdateBeforePhysics(RenderPanel.physics, true);
                ActiveSequencePanel.Refresh();
            }
        }

        /// <summary>
        /// Selects keyframes in the frame range from start to end on the active panel, passing
        /// false as the third argument.
        /// </summary>
        public void RangeSelect(long start, long end)
        {
            if (ActiveObject != null)
            {
                ActiveSequencePanel.SelectFrameRange(start, end, false);
                ActiveSequencePanel.Parent.Focus();
            }
        }
        /// <summary>
        /// Selects the single-frame range at the marker, passing true as the third argument.
        /// </summary>
        public void SelectColumn()
        {
            if (ActiveObject != null)
            {
                ActiveSequencePanel.SelectFrameRange(markerPanel.MarkerPosition, markerPanel.MarkerPosition, true);
                ActiveSequencePanel.Parent.Focus();
            }
        }
        /// <summary>
        /// Sets the Character's position and rotation directly and rebuilds its pose.
        /// </summary>
        public void CenterBias(Vector3 position, Quaternion rotation)
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                ActiveObject.Position = position;
                ActiveObject.Rotation = rotation;
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }
        #region Multiply
        //拡縮
        public void MultiplyPositionAngle(Vector3 pos, Vector3 angle, float morph)
        {
            // This runs only when the sequence panel has focus, not the render panel.
            if (ActiveObject != null && FocusedPanel == FocusPanelType.Sequence)
            {
                // The selected frames are recorded for removal before they are scaled and recorded
                // for addition afterwards. This brackets the edit that the undo snapshot captures.
                ActiveObject.AddSelectedToRemoveFrameData();
                ActiveSequencePanel.MultiplySelectedKeyFramesPosAngle(pos, angle, morph);
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
                ActiveObject.UpdateMotion();
                OnUpdateBone();
                ActiveObject.AddSelectedToAddFrameData();
                Changed = true;
                UndoSystem.PushUndo();
                ActiveSequencePanel.Parent.Focus();
            }
        }
        /// <summary>
        /// Scales the timing of the active object's keys between start and end by rate.
        /// </summary>
        public void MultiplyActiveTimeline(long start, long end, float rate)
        {
            if (ActiveObject != null && FocusedPanel == FocusPanelType.Sequence)
            {
                // Every key is selected first, so the remove and add records cover every keyframe
                // on the panel.
                ActiveSequencePanel.SelectAllKeyFrames();
                ActiveObject.AddSelectedToRemoveFrameData();
                ActiveSequencePanel.MultiplyTimeline(start, end, rate);
                ActiveObject.AddSelectedToAddFrameData();
                Changed = true;
                UndoSystem.PushUndo();
                ActiveSequencePanel.Parent.Focus();
            }
        }
        /// <summary>
        /// Scales timing by rate across every Character and Accessory, and also on the camera and
        /// effect panels. No undo snapshot is pushed here.
        /// </summary>
        public void MultiplyTimeline(long start, long end, float rate)
        {

            //マルチプライする
            foreach (int key in ObjectList.Keys)
            {
                if (ObjectList[key] is Character || ObjectList[key] is Accessory)
                {
                    MultiplyTimeline(ObjectList[key].CurrentSequence as MotionSequence, start, end, rate);
                }
            }
            CameraSequencePanel.MultiplyTimeline(start, end, rate);
            EffectSequencePanel.MultiplyTimeline(start, end, rate);
        }

        /// <summary>
        /// A motion sequence is scaled on its own panel and on each of its motion clips' panels, so
        /// clips stay aligned with the main track.
        /// </summary>
        protected void MultiplyTimeline(MotionSequence seq, long start, long end, float rate)
        {
            seq.SequencePanel.MultiplyTimeline(start, end, rate);
            foreach (MotionSequence clip in seq.motionClips)
            {
                clip.SequencePanel.MultiplyTimeline(start, end, rate);
            }
        }
        #endregion
        #endregion

        #region 3D View
        /// <summary>
        /// Sets the orbit camera to the given angles, distance and target with no Z roll. It then
        /// stages that camera as the temporary motion of the camera object at slot 0, 0.
        /// </summary>
        public void SetCameraView(float phi, float theta, float dist, Vector3 move)
        {
            RenderPanel.camera.Phi = phi;
            RenderPanel.camera.Theta = theta;
            RenderPanel.camera.ZAngle = 0;
            RenderPanel.camera.Radius = dist;
            RenderPanel.camera.cameramove = move;
            RenderPanel.camera.move = move;
            MotionData data = new MotionData(RenderPanel.camera, false);
            RenderPanel.CameraObject.SetTemporaryMotion(0, 0, data);
            // The view is rebuilt from motionvalues[0] of the camera sequence, which is the slot
            // just staged, with an identity base matrix.
            RenderPanel.camera.UpdateView(RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Move, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].VectorA, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueA, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueB, Matrix.Identity);
            OnUpdateCamera();
        }
        /// <summary>
        /// Rebuilds the camera motion from its keys with UpdateMotion, then refreshes the view from
        /// motionvalues[0].
        /// </summary>
        public void SetCameraView()
        {
            RenderPanel.CameraObject.UpdateMotion();
            RenderPanel.camera.UpdateView(RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Move,
                                            RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion,
                                            RenderPanel.CameraObject.CurrentSequence.motionvalues[0].VectorA,
                                            RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueA,
                                            RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueB,
                                            Matrix.Identity);
            OnUpdateCamera();
        }

        /// <summary>
        /// Points the camera at the active object's position and keeps the current angles and
        /// distance. This is staged as a temporary camera motion.
        /// </summary>
        public void SetActiveModelView()
        {
            if (ActiveObject != null)
            {
                RenderPanel.camera.cameramove = ActiveObject.ObjectPosition;
                RenderPanel.camera.move = ActiveObject.ObjectPosition;
                RenderPanel.CameraObject.SetTemporaryMotion(0, 0, new MotionData(RenderPanel.camera, false));
                RenderPanel.camera.UpdateView(RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Move,
                                                RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion,
                                                RenderPanel.CameraObject.CurrentSequence.motionvalues[0].VectorA,
                                                RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueA,
                                                RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueB,
                                                Matrix.Identity);
                OnUpdateCamera();
            }
        }
        #endregion
        
        /// <summary>
        /// Reinitialises the rigid bodies of the active Character, passing true.
        /// </summary>
        public void InitiRigidBody()
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                (ActiveObject as Character).InitializeRigids(true);
            }
        }
        /// <summary>
        /// The seed is stored in settings and also passed to the physics engine.
        /// </summary>
        public void SetPhysicsSettings(uint seed)
        {
            settings.PhysicsSeed = seed;
            RenderPanel.physics.SetSeed(seed);
        }
        /// <summary>
        /// Switches the physics ground and stores the setting.
        /// </summary>
        public void PhysicsGround(bool enable)
        {
            RenderPanel.physics.EnableGround(enable);
            settings.PhysicsGround = enable;
        }
        /// <summary>
        /// Passes through to the render panel's object screen flag.
        /// </summary>
        public bool EnableObjectScreen
        {
            get
            {
                return RenderPanel.EnableObjectScreen;
            }
            set
            {
                RenderPanel.EnableObjectScreen = value;
            }
        }

        /// <summary>
        /// 背景画像の有効化関数
        /// </summary>
        /// <param name="enable">背景画像を表示するならTrue</param>
        public void EnableBackgroundPicture(bool enable)
        {
            // Passes through to the background image control's Enable flag.
            this.RenderPanel.backgroundImageControl.Enable = enable;
        }

        /// <summary>
        /// 現在の背景画像に対する有効無効状態を示す
        /// </summary>
        public bool GetBackgroundPictureEnable()
        {
            // Reads the Enable flag of the background image control.
            return this.RenderPanel.backgroundImageControl.Enable;
        }

        /// <summary>
        /// 背景動画 の有効化関数
        /// </summary>
        /// <param name="enable">背景動画を表示するならTrue</param>
        public void EnableBackgroundMovie(bool enable)
        {
            // Passes through to the background movie control's Enable flag.
            this.RenderPanel.backgroundMovieControl.Enable = enable;
        }

        /// <summary>
        /// 現在の背景動画に対する有効無効状態を示す
        /// </summary>
        public bool GetBackgroundMovieEnable()
        {
            // Reads the Enable flag of the background movie control.
            return this.RenderPanel.backgroundMovieControl.Enable;
        }

        /// <summary>
        /// Sets the render panel's model-follow view flag.
        /// </summary>
        public void ModelFollowEnable(bool enable)
        {
            RenderPanel.ModelFollowView = enable;
        }

        /// <summary>
        /// Sets the render panel's bone-follow view flag.
        /// </summary>
        public void BoneFollowEnable(bool enable)
        {
            RenderPanel.BoneFollowView = enable;
        }

        /// <summary>
        /// When following is turned on, the camera object is seeked to the marker so the view takes
        /// up the keyed camera at once.
        /// </summary>
        public void CameraFollowEnable(bool enable)
        {
            RenderPanel.CameraFollowView = enable;
            if (enable)
            {

                RenderPanel.CameraObject.Seek(markerPanel.MarkerPosition);
            }
        }

        /// <summary>
        /// Sets whether the render panel draws rigid bodies.
        /// </summary>
        public void ShowRigidBody(bool enable)
        {
            RenderPanel.ShowRigidBody = enable;
        }

        /// <summary>
        /// The movie screen flag is set on the render panel and also stored in settings.
        /// </summary>
        public void MovieScreen(bool enable)
        {
            RenderPanel.MovieScreen = enable;
            settings.MovieScreen = enable;
        }
    }
}
