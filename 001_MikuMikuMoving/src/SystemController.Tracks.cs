/*
 * Builds the timeline tracks that show each object's keyframes: character bones and their stages,
 * morphs, display/IK properties, accessory and effect bones, camera and light layers, and project
 * and filter properties. Each track is also wired back to this controller, so selecting a row
 * updates the object's selection state and the active object, and registering a frame marks the
 * project dirty, pushes undo and re-evaluates motion. Opening a context menu stores the clicked
 * track in ContextMenuTrack, ContextMorphMenuTrack or ContextMenuCameraTrack, and the menu item
 * handlers later read that field, so a menu must open before its handler runs. Bone stages, motion
 * clips and clip links are rebuilt by recursion over each sequence's motionClips, and the
 * bone-track creators are passed as delegates to InsertStageBoneTrack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;


namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        #region create object
        /// <summary>
        /// Creates the track for one stage of a character bone, with its keyframes taken from
        /// seq.motiondata[bone.Index][stage]. The motion data is indexed first by bone and then by
        /// stage.
        /// </summary>
        protected BoneSequenceTrack CreateCharacterBoneTrack(ModelObject obj, SequencePanel panel, MotionSequence seq, PmxBone bone, int stage, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            BoneSequenceTrack track = new BoneSequenceTrack(panel, obj.bonemarkercontrols[bone.Index], bone.Index, 0, bone.Name, bone.EnglishName, titleBg, trackBg, selectedList);
            track.Model = obj;
            // The selection handler keeps the sequence's per-stage bone selection and the render
            // panel's bone handle in step with the row's selected state.
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                BoneSequenceTrack btrack = ctrl as BoneSequenceTrack;
                // The selection is written back only when the track's StageID is below the stage
                // count the sequence holds for that bone. A track whose stage is outside that
                // range leaves the sequence's selection unchanged.
                if (btrack.StageID < obj.CurrentSequence.StageCount[btrack.BoneIndex])
                {
                    obj.CurrentSequence.SetBoneSelect(btrack.BoneIndex, btrack.StageID, btrack.Selected);
                }
                // Deselecting the row hides the bone handle and detaches it, and returns early, so
                // the handle never stays on a bone whose row is no longer selected.
                if (!(ctrl as BoneSequenceTrack).Selected)
                {
                    RenderPanel.boneHandle.Visible = false;
                    RenderPanel.boneHandle.TargetBoneControl = null;
                    return;
                }

                // The target comes from the bone captured when the track was created, not from
                // btrack.BoneIndex. Both refer to the same bone for character tracks.
                RenderPanel.boneHandle.TargetBoneControl = obj.bonemarkercontrols[bone.Index];
            };
            // Every creator that subscribes to registration uses the same shared handlers, so
            // registering a frame on any of these tracks follows the same dirty, undo and
            // re-evaluate path.
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;

            track.SetFrameData(seq.motiondata[bone.Index][stage]);
            track.TitleMouseDown += title_MouseDown;
            track.ShowContextMenu += track_ShowContextMenu;
            track.TitleDoubleClick += track_TitleDoubleClick;
            return track;
        }
        /// <summary>
        /// Morph tracks have a single row per morph with no stages. Their keyframes are
        /// seq.morphdata[morph.Index].
        /// </summary>
        protected MorphSequenceTrack CreateMorphTrack(Character obj, SequencePanel panel, MotionSequence seq, PmxMorph morph, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            MorphSequenceTrack track = new MorphSequenceTrack(panel, morph.Index, morph.Name, morph.EnglishName, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                // Morph selection is kept in a flat array on the character, indexed by morph
                // index, rather than in the sequence.
                obj.morphSelected[morph.Index] = (ctrl as MorphSequenceTrack).Selected;
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;

            track.SetFrameData(seq.morphdata[morph.Index]);
            track.TitleMouseDown += title_MouseDown;
            track.ShowContextMenu += MorphTrack_ShowContextMenu;
            return track;
        }

        /// <summary>
        /// The morph row menu has one entry, Smooth Motion. SmoothMotion tells bone rows from morph
        /// rows by which context field is set.
        /// </summary>
        void MorphTrack_ShowContextMenu(MorphSequenceTrack track, System.Windows.Forms.MouseEventArgs args)
        {
            ContextMorphMenuTrack = track;
            ContextMenuTrack = null; // left over from a bone row menu closed without a choice, it would win in SmoothMotion
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Properties.Resources.BSContextMenu_SmoothMotion, Properties.Resources.graph_s, new EventHandler(SmoothMotion));
            menu.Show(ActiveSequencePanel, args.Location);
        }

        /// <summary>
        /// Runs when registration starts. It has no body, so nothing happens before a frame is
        /// registered.
        /// </summary>
        private void track_StartRegistFrame(SequenceControl ctrl)
        {
        }
        /// <summary>
        /// Runs after a keyframe is registered on a track. The steps go in this order: mark the
        /// project changed, push an undo state, recompute the active object's motion, update its
        /// pre-physics state, then refresh the keyframe selection UI. The motion must be updated
        /// before UpdateBeforePhysics so that physics starts from the new pose.
        /// </summary>
        private void track_RegistedFrame(SequenceControl ctrl)
        {
            this.Changed = true;
            UndoSystem.PushUndo();
            ActiveObject.UpdateMotion();
            ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            KeyFrameSelected(this.ActiveSequencePanel);
        }

        protected CharacterPropertySequenceTrack CreateCharacterPropertyTrack(Character obj, SequencePanel panel, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            // Creates the single Disp/IK property row for a character. Its title is given
            // literally in Japanese and English, and its data is the character's property keyframe
            // list. It gets no context menu and no double-click handler.
            CharacterPropertySequenceTrack track = new CharacterPropertySequenceTrack(panel, "表示･IK", "Disp/IK", titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                // The lambda reads the captured track rather than ctrl. Both refer to the same
                // object here.
                obj.propertySelected = track.Selected;
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;
            track.SetFrameData(obj.propSequence.propdatalist);
            track.TitleMouseDown += title_MouseDown;
            return track;
        }

        /// <summary>
        /// Accessories have only bone index 0, so the marker control, the bone index and the motion
        /// data all use index 0. The bone's names only label the row.
        /// </summary>
        protected BoneSequenceTrack CreateAccessoryBoneTrack(ModelObject obj, SequencePanel panel, MotionSequence seq, PmxBone bone, int stage, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            BoneSequenceTrack track = new BoneSequenceTrack(panel, obj.bonemarkercontrols[0], 0, 0, bone.Name, bone.EnglishName, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                BoneSequenceTrack btrack = ctrl as BoneSequenceTrack;
                btrack.Model.CurrentSequence.SetBoneSelect(btrack.BoneIndex, btrack.StageID, btrack.Selected);
                // While a range drag is selecting rows, the model becomes active only if there is
                // no active object yet. This keeps the drag from moving the active object between
                // models. Outside a range drag, any row that becomes selected makes its model
                // active.
                if (btrack.RangeSelecting)
                {
                    if (ActiveObject == null && (ctrl as BoneSequenceTrack).Selected)
                    {
                        SelectModelObject(btrack.Model);
                    }
                }
                else if ((ctrl as BoneSequenceTrack).Selected)
                {
                    SelectModelObject(btrack.Model);
                }
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;
            track.TitleMouseDown += title_MouseDown;
            // Accessory rows get the shared title handler plus an accessory-specific one. Both
            // run, in subscription order.
            track.TitleMouseDown += AccessoryTrackTitleMouseDown;
            track.ShowContextMenu += track_ShowContextMenu;
            track.TitleDoubleClick += track_TitleDoubleClick;
            track.SetFrameData(seq.motiondata[0][stage]);
            return track;
        }
        /// <summary>
        /// Effect tracks read bone index 0 from the object's current sequence, which must be a
        /// MotionSequence or the cast throws. Unlike accessory tracks, no title-mouse, context-menu
        /// or double-click handlers are attached.
        /// </summary>
        protected BoneSequenceTrack CreateEffectBoneTrack(ModelObject obj, SequencePanel panel, PmxBone bone, int stage, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            BoneSequenceTrack track = new BoneSequenceTrack(panel, obj.bonemarkercontrols[0], 0, 0, bone.Name, bone.EnglishName, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                BoneSequenceTrack btrack = ctrl as BoneSequenceTrack;
                obj.CurrentSequence.SetBoneSelect(btrack.BoneIndex, btrack.StageID, btrack.Selected);
                if (btrack.RangeSelecting)
                {
                    if (ActiveObject == null && (ctrl as BoneSequenceTrack).Selected)
                    {
                        SelectModelObject(btrack.Model);
                    }
                }
                else if ((ctrl as BoneSequenceTrack).Selected)
                {
                    SelectModelObject(btrack.Model);
                }
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;
            track.SetFrameData(((MotionSequence)obj.CurrentSequence).motiondata[0][stage]);
            return track;
        }

        #region camera track
        protected CameraSequenceTrack CreateCameraBoneTrack(CameraObject obj, SequencePanel panel, CameraBoneType cameraType, int stage, string name, string engname, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            // A camera track carries two keyframe sets: the layer's motion keys and the camera's
            // property keys.
            CameraSequenceTrack track = new CameraSequenceTrack(panel, obj, cameraType, 0, name, engname, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                obj.Selected = (ctrl as CameraSequenceTrack).Selected;
                // Selection follows the row, but the camera only becomes the active object when
                // the camera panel is not in a range drag.
                if ((ctrl as CameraSequenceTrack).Selected && CameraSequencePanel.operation != MouseOperationType.RangeDrag)
                {
                    // During up/down keyboard selection, the selected key type is chosen from
                    // whichever list has selected keys. When both have keys, Camera wins because
                    // its list is checked first.
                    if (UpDownSelecting)
                    {
                        if ((ctrl as CameraSequenceTrack).selectedFramedata.Count > 0)
                        {
                            track.CameraObject.SelectedType = CameraKeyType.Camera;
                        }
                        else if ((ctrl as CameraSequenceTrack).selectedPropFramedata.Count > 0)
                        {
                            track.CameraObject.SelectedType = CameraKeyType.Property;
                        }
                    }
                    SelectModelObject(track.Model);
                }
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;
            track.TitleMouseDown += CameraTrackTitleMouseDown;
            track.ShowContextMenu += cameraTrack_ShowContextMenu;
            track.TitleDoubleClick += track_TitleDoubleClick;
            // The motion data has two bone slots. Slot 0 holds camera motion, and slot 1 is used
            // for every other CameraBoneType.
            if (cameraType == CameraBoneType.Camera)
            {
                track.SetFrameData(((CameraSequence)obj.CurrentSequence).motiondata[0][stage]);
            }
            else
            {
                track.SetFrameData(((CameraSequence)obj.CurrentSequence).motiondata[1][stage]);
            }
            track.SetPropertyFrameData(obj.propSequence.propdatalist);
            return track;
        }

        /// <summary>
        /// Light tracks have a single bone slot 0. They attach no context menu and no double-click
        /// handler.
        /// </summary>
        protected LightSequenceTrack CreateLightBoneTrack(LightObject obj, SequencePanel panel, int stage, string name, string engname, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            LightSequenceTrack track = new LightSequenceTrack(panel, obj, 0, name, engname, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                obj.Selected = (ctrl as LightSequenceTrack).Selected;
                if ((ctrl as LightSequenceTrack).Selected)
                {
                    // With ||, keyboard up/down selection activates the light even during a range
                    // drag, while a mouse range drag alone does not. The camera track uses a
                    // different rule.
                    if (UpDownSelecting || CameraSequencePanel.operation != MouseOperationType.RangeDrag)
                    {
                        SelectModelObject(track.Model);
                    }
                }
            };
            track.StartRegistFrame += track_StartRegistFrame;
            track.RegistedFrame += track_RegistedFrame;
            track.TitleMouseDown += LightTrackTitleMouseDown;
            track.SetFrameData(((LightSequence)obj.CurrentSequence).motiondata[0][stage]);
            return track;
        }
        #endregion

        protected PropertySequenceTrack<ProjectPropertyData> CreateProjectPropertyTrack(ProjectObject obj, SequencePanel panel, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            // Unlike the other creators here, no registration handlers are attached to this track,
            // so track_RegistedFrame is not reached through it. The rows bind to the project's
            // property keyframe list.
            PropertySequenceTrack<ProjectPropertyData> track = new PropertySequenceTrack<ProjectPropertyData>(panel, obj, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                obj.Selected = (ctrl as PropertySequenceTrack<ProjectPropertyData>).Selected;
                if ((ctrl as PropertySequenceTrack<ProjectPropertyData>).Selected)
                {
                    if (UpDownSelecting || CameraSequencePanel.operation != MouseOperationType.RangeDrag)
                    {
                        SelectModelObject(track.Model);
                    }
                }
            };
            track.TitleMouseDown += ProjectPropTrackTitleMouseDown;
            track.SetFrameData(((ProjectPropertySequence)obj.CurrentSequence).propdatalist);
            return track;
        }
        protected PropertySequenceTrack<FilterPropertyData> CreateFilterPropertyTrack(FilterObject obj, SequencePanel panel, System.Drawing.Color titleBg, System.Drawing.Color trackBg, System.Collections.Generic.List<int> selectedList)
        {
            // Same wiring as the project property track, but bound to the filter object's property
            // keyframe list, with its own title-mouse handler.
            PropertySequenceTrack<FilterPropertyData> track = new PropertySequenceTrack<FilterPropertyData>(panel, obj, titleBg, trackBg, selectedList);
            track.Model = obj;
            track.ChangeSelectStatus += (SequenceControl ctrl) =>
            {
                obj.Selected = (ctrl as PropertySequenceTrack<FilterPropertyData>).Selected;
                if ((ctrl as PropertySequenceTrack<FilterPropertyData>).Selected)
                {
                    if (UpDownSelecting || CameraSequencePanel.operation != MouseOperationType.RangeDrag)
                    {
                        SelectModelObject(track.Model);
                    }
                }
            };
            track.TitleMouseDown += FilterPropTrackTitleMouseDown;
            track.SetFrameData(((FilterPropertySequence)obj.CurrentSequence).propdatalist);
            return track;
        }
        #endregion
        /// <summary>
        /// Builds the bone row menu. Items 0 to 5 are fixed: Row Select, a separator, Add Stage,
        /// Remove Stage, a separator and Smooth Motion. The extra items depend on the model type
        /// and the stage.
        /// </summary>
        void track_ShowContextMenu(BoneSequenceTrack track, MouseEventArgs e)
        {
            ContextMenuTrack = track;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Properties.Resources.BSContextMenu_RowSelect, Properties.Resources.SelectRowKeyframes_s, new EventHandler(SelectSelectedRowKeyframes));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Properties.Resources.BSContextMenu_Add, Properties.Resources.AddStage_s, new EventHandler(AddBoneMostionStage));
            menu.Items.Add(Properties.Resources.BSContextMenu_Remove, Properties.Resources.RemoveStage_s, new EventHandler(RemoveBoneMostionStage));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Properties.Resources.BSContextMenu_SmoothMotion, Properties.Resources.graph_s, new EventHandler(SmoothMotion));

            // Accessories and effects get Rename (of the model) only on stage 0. Characters get
            // Locus on stage 0 and Rename Stage on later stages.
            if(track.Model is Accessory || track.Model is EffectObject)
            {
                if (track.StageID == 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add(Properties.Resources.BSContextMenu_Rename, Properties.Resources.Rename_s, new EventHandler(ChangeCharacterName));
                }
            }
            else if(track.Model is Character)
            {
                if (track.StageID == 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add(Properties.Resources.BSContextMenu_Locus, Properties.Resources.Locus_s, new EventHandler(LocusBoneMostionStage));
                }
                else if (track.StageID > 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                    menu.Items.Add(Properties.Resources.BSContextMenu_Rename, Properties.Resources.RenameStage_s, new EventHandler(RenameBoneMostionStage));
                }
            }
            if(track.StageID==0)
            {
                menu.Items[1].Enabled = false;
            }
            menu.Show(ActiveSequencePanel, e.Location);
        }
        private void SelectSelectedRowKeyframes(object obj, EventArgs args)
        {
            // Passes the widest possible frame range, from 0 to long.MaxValue, so the selection is
            // not limited by time.
            RangeSelect(0, long.MaxValue);
        }
        private void SmoothMotion(object obj, EventArgs args)
        {
            // Either a bone row or a morph row must have opened the menu. The dialog gets both
            // fields, and one of them is normally null.
            if (ContextMenuTrack != null || ContextMorphMenuTrack != null)
            {
                using (SmoothMotionForm form = new SmoothMotionForm(ContextMenuTrack, ContextMorphMenuTrack))
                {
                    // Only an OK result changes anything. The keyframe selection and panel are
                    // refreshed, then the same dirty, undo and re-evaluate steps run as after
                    // registering a frame.
                    if (form.ShowDialog(ActiveSequencePanel) == DialogResult.OK)
                    {
                        if (ActiveSequencePanel != null)
                        {
                            KeyFrameSelected(ActiveSequencePanel);
                            ActiveSequencePanel.Refresh();
                        }
                        this.Changed = true;
                        UndoSystem.PushUndo();
                        ActiveObject.UpdateMotion();
                        ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
                    }
                }
                // Runs whether or not the dialog was accepted, so the bone row reference does not
                // carry over to a later menu action.
                ContextMenuTrack = null;
            }
        }
        private void AddBoneMostionStage(object obj, EventArgs args)
        {
            if (ContextMenuTrack != null)
            {
                // The new stage id equals the bone's current stage count, so the stage is appended
                // at the end. For example, a bone with stages 0, 1 and 2 has a count of 3 and gets
                // stage 3.
                AddBoneMotionStage(ContextMenuTrack.Model, ContextMenuTrack.BoneIndex, ContextMenuTrack.Model.CurrentSequence.StageCount[ContextMenuTrack.BoneIndex]);
                ContextMenuTrack = null;
            }
        }
        /// <summary>
        /// The stage is added to the model's data first, then the matching creator is handed to the
        /// panel to build the new row. Characters and accessories use different creators. Other
        /// model types get no stage, and the panel is only refreshed.
        /// </summary>
        public void AddBoneMotionStage(ModelObject model, int boneindex, int stageid)
        {
            if (model is Character)
            {
                model.AddStage(boneindex, stageid);
                model.CurrentSequence.SequencePanel.InsertStageBoneTrack(CreateCharacterBoneTrack, model, boneindex, stageid);
            }
            else if (model is Accessory)
            {
                model.AddStage(boneindex, stageid);
                model.CurrentSequence.SequencePanel.InsertStageBoneTrack(CreateAccessoryBoneTrack, model, boneindex, stageid);
            }
            
            if(ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
        }
        private void RemoveBoneMostionStage(object obj, EventArgs args)
        {
            // Stage 0 can never be removed. The && short-circuit also means no confirmation box
            // appears for stage 0.
            if (ContextMenuTrack != null && ContextMenuTrack.StageID > 0 &&
                MessageBox.Show(ActiveSequencePanel, Properties.Resources.BSContextMenu_RemoveMessage, Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                RemoveBoneMotionStage(ContextMenuTrack.Model, ContextMenuTrack.BoneIndex, ContextMenuTrack.StageID);
                UndoSystem.Clear();
                ContextMenuTrack = null;
            }
        }
        /// <summary>
        /// The stage is removed from the motion data and from the layer selection first, then its
        /// row is removed from the panel. After that the panel is redrawn, property views are
        /// notified, and the motion and physics are recomputed from the remaining stages. The undo
        /// history is cleared at the end, so earlier undo states cannot be restored after a stage
        /// removal.
        /// </summary>
        public void RemoveBoneMotionStage(ModelObject model, int boneIndex, int stageid)
        {
            model.CurrentSequence.RemoveStage(boneIndex, stageid);
            model.CurrentSequence.RemoveBoneLayerSelect(boneIndex, stageid);
            model.CurrentSequence.SequencePanel.RemoveBoneTrack(boneIndex, stageid);
            model.CurrentSequence.SequencePanel.Refresh();
            this.OnUpdateProperty(model);

            model.UpdateMotion();
            model.UpdateBeforePhysics(RenderPanel.physics, true);
            if (ActiveSequencePanel != null)
            {
                KeyFrameSelected(ActiveSequencePanel);
            }
            UndoSystem.Clear();
        }
        /// <summary>
        /// Uses the track stored when the menu opened. A null track does nothing, because the
        /// overload checks for it.
        /// </summary>
        private void RenameBoneMostionStage(object obj, EventArgs args)
        {
            RenameBoneMotionStage(ContextMenuTrack);
        }
        private void track_TitleDoubleClick(BoneSequenceTrack track, MouseEventArgs args)
        {
            RenameBoneMotionStage(track);
        }
        private void track_TitleDoubleClick(CameraSequenceTrack track, MouseEventArgs args)
        {
            RenameCameraMotionStage(track);
        }
        /// <summary>
        /// The locus bone is set on both the render panel and the active object. NeedUpdateLocus
        /// makes the render panel pick up the change.
        /// </summary>
        private void LocusBoneMostionStage(object obj, EventArgs args)
        {
            if (ActiveObject != null)
            {
                RenderPanel.LocusBoneIndex = ContextMenuTrack.BoneIndex;
                ActiveObject.LocusBoneIndex = ContextMenuTrack.BoneIndex;
                RenderPanel.NeedUpdateLocus = true;
            }
        }
        /// <summary>
        /// On stage 0, only accessories and effects rename the model, and character stage 0 does
        /// nothing. On later stages, the stage itself is renamed.
        /// </summary>
        private void RenameBoneMotionStage(BoneSequenceTrack bonetrack)
        {
            if (bonetrack != null)
            {
                if(bonetrack.StageID == 0)
                {
                    if (bonetrack.Model is Accessory || bonetrack.Model is EffectObject)
                    {
                        RenameModelName(bonetrack.Model, bonetrack);
                    }
                }
                if(bonetrack.StageID > 0)
                {
                    // The rename box is placed over the row's title: at x 2 and the row's y,
                    // converted to screen coordinates. It is as wide as the title area
                    // (SplitterDistance) and 19 pixels tall. The form is sized to the text box, so
                    // it covers only that cell.
                    Point loc = ActiveSequencePanel.PointToScreen(new Point(2, bonetrack.PositionY));
                    RenameForm form = new RenameForm();
                    form.nameTextBox.Text = bonetrack.StageName;
                    form.nameTextBox.Bounds = new Rectangle(0, 0, bonetrack.SplitterDistance, 19);
                    form.nameTextBox.Focus();
                    form.Bounds = new Rectangle(loc.X, loc.Y, form.nameTextBox.Width, form.nameTextBox.Height);
                    if (form.ShowDialog(ActiveSequencePanel) == DialogResult.OK)
                    {
                        RenameBoneMotionStage(bonetrack.Model, bonetrack.BoneIndex, bonetrack.StageID, form.nameTextBox.Text);
                    }
                    bonetrack = null;
                }
            }
        }
        /// <summary>
        /// The new name is written to the sequence data first and then to the panel row, so the two
        /// stay consistent.
        /// </summary>
        public void RenameBoneMotionStage(ModelObject model, int boneindex, int stageid, string name)
        {
            model.CurrentSequence.RenameStage(boneindex, stageid, name);
            model.CurrentSequence.SequencePanel.RenameBoneTrack(boneindex, stageid, name);
            model.CurrentSequence.SequencePanel.Refresh();
        }
        /// <summary>
        /// Rebuilds the extra stage rows for a loaded model. Characters and accessories go through
        /// the recursive MotionSequence overload. Cameras have one layer list, in slot 0.
        /// </summary>
        public void UpdateBoneStageTracks(ModelObject model)
        {
            if (model is Character || model is Accessory)
            {
                MotionSequence seq = model.CurrentSequence as MotionSequence;
                UpdateBoneStageTracks(model, seq);
            }
            else if (model is CameraObject)
            {
                CameraSequence seq = model.CurrentSequence as CameraSequence;
                // Starts at 1, so only stages after 0 get rows here. Tracks are added in one pass
                // and renamed from stageNames in a second pass.
                for (int i = 1; i < seq.StageCount[0]; i++)
                {
                    AddCameraMotionStage((CameraObject)model, i);
                }
                for (int i = 1; i < seq.StageCount[0]; i++)
                {
                    model.CurrentSequence.SequencePanel.RenameCameraTrack(i, seq.stageNames[0][i]);
                }
            }
        }
        /// <summary>
        /// model.CurrentSequence is set to seq first, because AddBoneMotionStage works on
        /// model.CurrentSequence. It then recurses into each motion clip, so the model is left
        /// pointing at the last sequence visited.
        /// </summary>
        public void UpdateBoneStageTracks(ModelObject model, MotionSequence seq)
        {
            if (seq != null)
            {
                model.CurrentSequence = seq;
                for (int bindex = 0; bindex < model.Bones.Length; bindex++)
                {
                    for (int i = 1; i < seq.StageCount[bindex]; i++)
                    {
                        AddBoneMotionStage(model, bindex, i);
                    }
                }
                // The names are read from ActiveObject's current sequence, not from model.
                for (int bindex = 0; bindex < ActiveObject.BoneCount; bindex++)
                {
                    for (int i = 1; i < ActiveObject.CurrentSequence.StageCount[bindex]; i++)
                    {
                        ActiveObject.CurrentSequence.SequencePanel.RenameBoneTrack(bindex, i, ((MotionSequence)ActiveObject.CurrentSequence).stageNames[bindex][i]);
                    }
                }
                for (int i = 0; i < seq.motionClips.Count; i++)
                {
                    UpdateBoneStageTracks(model, seq.motionClips[i]);
                }
            }
        }
        /// <summary>
        /// Walks the sequence and all nested clips depth-first. It rebuilds the motion links on
        /// every panel that has a clip track.
        /// </summary>
        public void UpdateMotionBlendLink(MotionSequence seq)
        {
            if (seq != null)
            {
                if (seq.SequencePanel != null && seq.SequencePanel.MotionClipTrack != null)
                {
                    seq.SequencePanel.MotionClipTrack.AddMotionLink_fromSequence();
                }
                for (int i = 0; i < seq.motionClips.Count; i++)
                {
                    UpdateMotionBlendLink(seq.motionClips[i]);
                }
            }
        }
        /// <summary>
        /// Rebuilds clip tracks for the whole clip tree, starting at the character's root sequence.
        /// It then raises the active-object change and redraws the root panel once.
        /// </summary>
        public void UpdateMotionClipTrack(Character model)
        {
            UpdateDisplayFrame(model);
            MotionSequence seq = (MotionSequence)model.sequence;
            UpdateMotionClipTrack(model, seq);
            this.OnChangeActiveObject(model);
            seq.SequencePanel.Refresh();
        }
        /// <summary>
        /// Sequences without clips are skipped. Each clip is added to its parent's clip track, its
        /// display frame is updated, and then its own clips are processed, so the tree is built
        /// depth-first.
        /// </summary>
        protected void UpdateMotionClipTrack(Character model, MotionSequence seq)
        {
            if (seq.motionClips.Count > 0)
            {
                model.CurrentSequence = seq;
                // The clip track is created only when the panel has none, so running this again
                // does not create a second one.
                if (seq.SequencePanel.MotionClipTrack == null)
                {
                    AddMotionClipTrack(false);
                }
                for (int i = 0; i < seq.motionClips.Count; i++)
                {
                    seq.SequencePanel.MotionClipTrack.AddClip(seq.motionClips[i]);
                    UpdateDisplayFrame(model, seq.motionClips[i], true);
                    UpdateMotionClipTrack(model, seq.motionClips[i]);
                }
                // Called once after all of this sequence's clips are added, rather than once per
                // clip.
                seq.SequencePanel.MotionClipTrack.UpdateProperty();
            }
        }

        /// <summary>
        /// Camera layer menu. Items 0 to 3 are Row Select, a separator, Add Layer and Remove Layer.
        /// Stage 0 then adds Rename Camera, Add Camera and Remove Camera, and later stages add
        /// Rename Layer.
        /// </summary>
        void cameraTrack_ShowContextMenu(CameraSequenceTrack track, MouseEventArgs e)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Properties.Resources.BSContextMenu_RowSelect, Properties.Resources.SelectRowKeyframes_s, new EventHandler(SelectSelectedRowKeyframes));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Properties.Resources.BSContextMenu_AddCameraLayer, Properties.Resources.AddStage_s, new EventHandler(AddCameraMotionStage));
            menu.Items.Add(Properties.Resources.BSContextMenu_RemoveCameraLayer, Properties.Resources.RemoveStage_s,new EventHandler(RemoveCameraMotionStage));
            if (track.StageID == 0)
            {
                // The last item is Remove Layer at this point, so the base layer cannot be removed
                // from its own row.
                menu.Items[menu.Items.Count - 1].Enabled = false;
            }
            if (track.StageID > 0)
            {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(Properties.Resources.BSContextMenu_Rename, Properties.Resources.RenameStage_s, new EventHandler(RenameCameraMostionStage));
            }
            // Stored before the menu is shown, because the camera item handlers read
            // ContextMenuCameraTrack when they are clicked.
            ContextMenuCameraTrack = track;
            if (track.StageID == 0)
            {
                menu.Items[1].Enabled = false;
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(Properties.Resources.BSContextMenu_Rename, Properties.Resources.RenameCamera_s, new EventHandler(ChangeCameraName));
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(Properties.Resources.CContextMenu_CameraAdd, Properties.Resources.AddCamera_s, new EventHandler(AddCameraObject));
                menu.Items.Add(Properties.Resources.CContextMenu_CameraRemove, Properties.Resources.RemoveCamera_s, new EventHandler(RemoveCameraObject));
                if(track.CameraObject.IsDefaultCamera)
                {
                    // The last item is now Remove Camera. It is disabled for the default camera.
                    menu.Items[menu.Items.Count - 1].Enabled = false;
                }
            }
            menu.Show(ActiveSequencePanel,e.Location);
        }
        /// <summary>
        /// Renames only from the base row (stage 0), then clears the stored track.
        /// </summary>
        void ChangeCameraName(object obj, EventArgs args)
        {
            if (ContextMenuCameraTrack != null)
            {
                if (ContextMenuCameraTrack.StageID == 0)
                {
                    RenameModelName(ContextMenuCameraTrack.CameraObject, ContextMenuCameraTrack);
                    ContextMenuCameraTrack = null;
                }
            }
        }
        private void ChangeCharacterName(object obj, EventArgs args)
        {
            if (ContextMenuTrack != null)
            {
                if (ContextMenuTrack.StageID == 0)
                {
                    RenameModelName(ContextMenuTrack.Model, ContextMenuTrack);
                    ContextMenuTrack = null;
                }
            }
        }

        /// <summary>
        /// Opens the same overlay rename box as for stages, prefilled with the model's display
        /// name. The new name is applied only when the dialog returns OK.
        /// </summary>
        private void RenameModelName(ModelObject model, SequenceControl ctrl)
        {
            Point loc = ActiveSequencePanel.PointToScreen(new Point(2, ctrl.PositionY));
            RenameForm form = new RenameForm();
            form.nameTextBox.Text = model.DisplayName;
            form.nameTextBox.Bounds = new Rectangle(0,0,ctrl.SplitterDistance,19);
            form.nameTextBox.Focus();
            form.Bounds = new Rectangle(loc.X, loc.Y, form.nameTextBox.Width, form.nameTextBox.Height);
            if (form.ShowDialog(ActiveSequencePanel) == DialogResult.OK)
            {
                RenameModelName(model, form.nameTextBox.Text);
            }
        }
        /// <summary>
        /// Updates the model's name, then every panel that shows it. For a MotionSequence that
        /// includes the panels of its direct clips. Finally it raises the rename event and redraws
        /// the active panel.
        /// </summary>
        public void RenameModelName(ModelObject model, string name)
        {
            // Changed is OR-ed, so renaming to the same name keeps an earlier dirty flag.
            Changed = Changed || (model.DisplayName != name);
            model.SetName(name);
            if (model.sequence is MotionSequence)
            {
                RenameModelName(model, (MotionSequence)model.sequence);
            }
            else
            {
                model.sequence.SequencePanel.DisplayName = model.DisplayName;
            }
            this.OnRenamedModel(model);
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Only the direct clips of seq are relabelled. Clips nested inside clips are not visited.
        /// </summary>
        protected void RenameModelName(ModelObject model, MotionSequence seq)
        {
            seq.SequencePanel.DisplayName = model.DisplayName;
            foreach (MotionSequence clip in seq.motionClips)
            {
                clip.SequencePanel.DisplayName = model.DisplayName;
            }
        }

        /// <summary>
        /// Runs only when a camera already exists. The new camera takes CurrentID, its base row is
        /// selected, and CurrentID is incremented afterwards so the next camera gets a new ID.
        /// </summary>
        private void AddCameraObject(object obj, EventArgs args)
        {
            if (CameraObject != null)
            {
                CameraObject co = this.AddCamera(null, false, CurrentID) as CameraObject;
                CameraSequencePanel.Refresh();
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.SelectTitle(co.ID, 0, 0);
                }
                ContextMenuTrack = null;
                CurrentID++;
            }
        }
    }
}
