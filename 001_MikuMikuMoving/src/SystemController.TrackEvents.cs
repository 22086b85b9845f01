/*
 * Handles the timeline side of the controller: events raised by sequence panels and their tracks,
 * plus commands that add, remove and rename camera stages, motion clip tracks and scene objects. A
 * click on a track title selects the object that owns the track. A selection change in a panel
 * feeds UpdateInterpolSequence and KeyFrameSelected, which load the interpolation curves of the
 * selected key frames into the curve editors. Moving key frames rebuilds the active object's
 * motion and physics. Object removal has two steps: RemoveActiveObject only queues the object in
 * deletingModels under a lock, and RemoveObjectByList later drains that queue, unlinks references
 * and picks a new active object.
 */
using System;
using System.Web;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;


using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        #region GUIコントロール

        // カメラを削除
        private void RemoveCameraObject(object obj, EventArgs args)
        {
            // Menu handler that deletes the current camera. It does nothing when there is no
            // current camera, when the camera is not registered in ObjectList, or when it is the
            // default camera.
            if (CameraObject != null)
            {
                if (ObjectList.ContainsKey(CameraObject.ID) && !CameraObject.IsDefaultCamera)
                {
                    CameraObject model = this.CameraObject;

                    // The camera leaves ObjectList and the render panel first. Its timeline tracks
                    // are cleaned up afterwards through the reference captured in model.
                    this.ObjectList.Remove(model.ID);
                    this.RenderPanel.RemoveCamera(model);

                    foreach (ModelObject obje in this.ObjectList.Values)
                    {
                        if (obje == model)
                        {
                            CameraObject cam = obje as CameraObject;

                            for (int i = cam.CurrentSequence.StageCount[0]; i >= 1; i--)
                            {
                                cam.CurrentSequence.SequencePanel.RemoveCameraTrack(cam, i);
                                if (i > 1) cam.CurrentSequence.RemoveStage(0, i - 1);
                            }
                        }
                    }

                    // Scans the camera panel's controls from the last index down, so that if
                    // RemoveTrack shortens SequenceControls, the indices still to be visited keep
                    // pointing at the same controls. Every CameraSequenceTrack bound to the
                    // removed camera is dropped.
                    for (int i = CameraSequencePanel.SequenceControls.Count - 1; i >= 0; i--)
                    {
                        if (CameraSequencePanel.SequenceControls[i] is CameraSequenceTrack &&
                            (CameraSequencePanel.SequenceControls[i] as CameraSequenceTrack).CameraObject == model)
                            CameraSequencePanel.RemoveTrack(CameraSequencePanel.SequenceControls[i] as CameraSequenceTrack);
                    }

                    // The render panel is switched to a remaining camera flagged IsDefaultCamera.
                    // If several carry the flag, the last one enumerated wins.
                    foreach (ModelObject obje in this.ObjectList.Values)
                    {
                        if (obje is CameraObject)
                        {
                            if ((obje as CameraObject).IsDefaultCamera)
                                this.RenderPanel.CameraObject = obje as CameraObject;
                        }
                    }

                    // After a camera deletion the undo history is discarded and the context menu
                    // target is reset.
                    UndoSystem.Clear();
                    this.ContextMenuTrack = null;
                    CameraSequencePanel.Refresh();
                }
            }
        }

        /// <summary>
        /// Adds a new camera stage at the end of this.CameraObject's stage list and names it str.
        /// The model argument is only checked to be a camera.
        /// </summary>
        void RenderPanel_AddMotionLayer(ModelObject model, int boneidx, string str)
        {
            if (model != null && model is CameraObject)
            {
                // StageCount[0] is the next free stage index for layer 0, so the stage is
                // appended. Once AddStage has grown the count, StageCount[0] - 1 addresses the new
                // stage: with stages 0 to 2 present, the stage is added as 3 and, with the count
                // at 4, renamed as 3.
                AddCameraMotionStage(this.CameraObject, this.CameraObject.CurrentSequence.StageCount[0]);
                RenameCameraMotionStage(this.CameraObject.CurrentSequence.StageCount[0] - 1, str);
            }
        }

        /// <summary>
        /// Context menu handler that appends an unnamed stage to the current camera and clears the
        /// menu target.
        /// </summary>
        void AddCameraMotionStage(object obj, EventArgs args)
        {
            if (this.CameraObject != null)
            {
                this.AddCameraMotionStage(this.CameraObject, this.CameraObject.CurrentSequence.StageCount[0]);
                this.ContextMenuTrack = null;
            }
        }

        /// <summary>
        /// Inserts stage stageid into the camera's layer 0 data first, then a matching track in the
        /// camera's sequence panel, built through CreateCameraBoneTrack. Callers here pass
        /// StageCount[0] to append.
        /// </summary>
        public void AddCameraMotionStage(CameraObject camera, int stageid)
        {
            camera.AddStage(0, stageid);
            camera.CurrentSequence.SequencePanel.InsertStageCameraTrack(new CreateCameraBoneTrackHandler(CreateCameraBoneTrack), camera, stageid);
        }

        /// <summary>
        /// Context menu handler for deleting a camera stage. The camera that owns the clicked track
        /// becomes the render camera before the user is asked; on Cancel, that camera switch is the
        /// only change made.
        /// </summary>
        void RemoveCameraMotionStage(object obj, EventArgs args)
        {
            if (ContextMenuCameraTrack.Model != null && ContextMenuCameraTrack.Model is CameraObject)
            {
                this.RenderPanel.CameraObject = ContextMenuCameraTrack.Model as CameraObject;
                if (MessageBox.Show(this.ActiveSequencePanel, Resources.BSContextMenu_RemoveMessage, Resources.ConfirmString,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Deleting a stage through the menu also clears the undo history right after.
                    RemoveCameraMotionStage(ContextMenuCameraTrack.StageID);
                    UndoSystem.Clear();
                    this.ContextMenuTrack = null;
                }
            }
        }

        /// <summary>
        /// Removes stage stageid from the current camera in this order: the layer 0 data, its layer
        /// selection entry, then its track, followed by a redraw. Running KeyFrameSelected
        /// afterwards refills the interpolation editors from the panel's selection as it stands
        /// after the removal.
        /// </summary>
        public void RemoveCameraMotionStage(int stageid)
        {
            this.CameraObject.CurrentSequence.RemoveStage(0, stageid);
            this.CameraObject.CurrentSequence.RemoveBoneLayerSelect(0, stageid);
            CameraSequencePanel.RemoveCameraTrack(this.CameraObject, stageid);
            CameraSequencePanel.Refresh();

            if (ActiveSequencePanel != null) KeyFrameSelected(ActiveSequencePanel);
        }

        /// <summary>
        /// Context menu handler; renames the stage behind the right-clicked camera track.
        /// </summary>
        void RenameCameraMostionStage(object obj, EventArgs args)
        {
            RenameCameraMotionStage(ContextMenuCameraTrack);
        }

        /// <summary>
        /// Stage 0 is the camera's base track, so renaming it renames the camera object itself
        /// through RenameModelName. Stages above 0 get an inline rename box; a null track or a
        /// negative StageID does nothing.
        /// </summary>
        private void RenameCameraMotionStage(CameraSequenceTrack cameratrack)
        {
            if (cameratrack != null)
            {
                if (cameratrack.StageID == 0)
                {
                    RenameModelName(cameratrack.CameraObject, cameratrack);
                    return;
                }
                else if (cameratrack.StageID > 0)
                {
                    // The dialog sits over the track's title column: 2 pixels in from the left, at
                    // the track's Y position in the active panel, converted to screen coordinates.
                    // Its text box is as wide as the splitter and 19 pixels high, so it covers the
                    // stage name.
                    Point p = ActiveSequencePanel.PointToScreen(new Point(2, cameratrack.PositionY));
                    RenameForm f = new RenameForm();
                    f.nameTextBox.Text = cameratrack.StageName;
                    f.nameTextBox.Bounds = new System.Drawing.Rectangle(0, 0, cameratrack.SplitterDistance, 19);
                    f.nameTextBox.Focus();
                    f.Bounds = new System.Drawing.Rectangle(p.X, p.Y, f.nameTextBox.Width, f.nameTextBox.Height);
                    // The new name is applied only on OK, and the text is passed on without any
                    // check, including an empty one.
                    if (f.ShowDialog(ActiveSequencePanel) == DialogResult.OK)
                    {
                        RenameCameraMotionStage(cameratrack.StageID, f.nameTextBox.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a stage name into the current camera's data and into its track in the camera
        /// panel, then redraws. Unlike the dialog path, it accepts stage 0 and does no checks;
        /// RenderPanel_AddMotionLayer calls it directly.
        /// </summary>
        public void RenameCameraMotionStage(int stageid, string name)
        {
            this.CameraObject.CurrentSequence.RenameStage(0, stageid, name);
            CameraSequencePanel.RenameCameraTrack(stageid, name);
            CameraSequencePanel.Refresh();
        }

        #region トラックのイベント

        /// <summary>
        /// Property change notification from any object. The property view is refreshed only when
        /// the sender is the active object, so changes on other objects do not overwrite it.
        /// </summary>
        void obj_ChangeProperty(ModelObject obj)
        {
            if (ActiveObject == obj)
            {
                OnUpdateProperty(obj);
            }
        }

        /// <summary>
        /// A plain click on a track title drops the active object's control selections. With Shift
        /// or Ctrl held, the selections are kept so the click can extend them.
        /// </summary>
        void title_MouseDown(object sender, MouseEventArgs e)
        {
            if (ActiveObject != null && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
            {
                ActiveObject.ClearControlSelections();
            }
        }

        /// <summary>
        /// The title click handlers below differ only in the track type the sender is cast to; each
        /// one selects the object that owns the clicked track.
        /// </summary>
        void AccessoryTrackTitleMouseDown(object sender, MouseEventArgs e)
        {
            BoneSequenceTrack track = sender as BoneSequenceTrack;
            this.SelectModelObject(track.Model);
        }

        void CameraTrackTitleMouseDown(object sender, MouseEventArgs e)
        {
            CameraSequenceTrack track = sender as CameraSequenceTrack;
            this.SelectModelObject(track.Model);
        }

        void LightTrackTitleMouseDown(object sender, MouseEventArgs e)
        {
            LightSequenceTrack track = sender as LightSequenceTrack;
            this.SelectModelObject(track.Model);
        }

        void ProjectPropTrackTitleMouseDown(object sender, MouseEventArgs e)
        {
            PropertySequenceTrack<ProjectPropertyData> track = sender as PropertySequenceTrack<ProjectPropertyData>;
            this.SelectModelObject(track.Model);
        }

        void FilterPropTrackTitleMouseDown(object sender, MouseEventArgs e)
        {
            PropertySequenceTrack<FilterPropertyData> track = sender as PropertySequenceTrack<FilterPropertyData>;
            this.SelectModelObject(track.Model);
        }
        #endregion

        /// <summary>
        /// Moves the caption manager to the marker's frame and redraws the caption track, so the
        /// captions shown match the current position.
        /// </summary>
        public void UpdateCaptions()
        {
            this.CaptionManager.Seek(this.markerPanel.MarkerPosition);
            CaptionSequence.Refresh();
        }

        /// <summary>
        /// A selection change in a panel retargets the interpolation curve panel.
        /// </summary>
        private void panel_SelectUpdated(object sender, ControlEventArgs e)
        {
            this.UpdateInterpolSequence(sender as SequencePanel);
        }
        /// <summary>
        /// Points interopSequencePanel at the curve data of a single selected bone or camera track.
        /// Any other selection count, or a single track of another kind, clears the panel. A bone
        /// or camera track whose active sequence is not of the matching type leaves the panel as it
        /// was.
        /// </summary>
        public void UpdateInterpolSequence(SequencePanel panel)
        {
            List<SequenceControl> selectedTracks = panel.GetSelectedTracks();
            if (selectedTracks.Count == 1)
            {
                if (selectedTracks[0] is BoneSequenceTrack)
                {
                    BoneSequenceTrack track = selectedTracks[0] as BoneSequenceTrack;
                    if (this.ActiveObject.CurrentSequence is MotionSequence)
                    {
                        // For bones the four radio buttons mean rotation and X, Y, Z translation.
                        // Rotation is enabled only if the bone has the Rotate flag, and the three
                        // axes only if it has the XYZ flag.
                        rInterpolRadioBtn.Text = "R";
                        xInterpolRadioBtn.Text = "X";
                        yInterpolRadioBtn.Text = "Y";
                        zInterpolRadioBtn.Text = "Z";

                        rInterpolRadioBtn.Enabled = (this.ActiveObject.Bones[track.BoneIndex].BoneFlags & BoneType.Rotate) > 0;
                        xInterpolRadioBtn.Enabled = (this.ActiveObject.Bones[track.BoneIndex].BoneFlags & BoneType.XYZ) > 0;
                        yInterpolRadioBtn.Enabled = (this.ActiveObject.Bones[track.BoneIndex].BoneFlags & BoneType.XYZ) > 0;
                        zInterpolRadioBtn.Enabled = (this.ActiveObject.Bones[track.BoneIndex].BoneFlags & BoneType.XYZ) > 0;

                        // The curve checked before is kept while its button is still enabled. If
                        // it is now disabled, for example R checked and a move-only bone selected,
                        // it is unchecked and the type becomes None, without checking another
                        // button.
                        if (this.rInterpolRadioBtn.Checked)
                        {
                            if (rInterpolRadioBtn.Enabled)
                            {
                                this.rInterpolRadioBtn.Checked = true;
                                this.interopSequencePanel.Type = InteropType.Rotate;
                            }
                            else
                            {
                                this.rInterpolRadioBtn.Checked = false;
                                this.interopSequencePanel.Type = InteropType.None;
                            }
                        }
                        else if (this.xInterpolRadioBtn.Checked)
                        {
                            if (xInterpolRadioBtn.Enabled)
                            {
                                this.xInterpolRadioBtn.Checked = true;
                                this.interopSequencePanel.Type = InteropType.MoveX;
                            }
                            else
                            {
                                this.xInterpolRadioBtn.Checked = false;
                                this.interopSequencePanel.Type = InteropType.None;
                            }
                        }
                        else if (this.yInterpolRadioBtn.Checked)
                        {
                            if (this.yInterpolRadioBtn.Enabled)
                            {
                                this.yInterpolRadioBtn.Checked = true;
                                this.interopSequencePanel.Type = InteropType.MoveY;
                            }
                            else
                            {
                                this.yInterpolRadioBtn.Checked = false;
                                this.interopSequencePanel.Type = InteropType.None;
                            }
                        }
                        else if (this.zInterpolRadioBtn.Checked)
                        {
                            if (zInterpolRadioBtn.Enabled)
                            {
                                this.zInterpolRadioBtn.Checked = true;
                                this.interopSequencePanel.Type = InteropType.MoveZ;
                            }
                            else
                            {
                                this.zInterpolRadioBtn.Checked = false;
                                this.interopSequencePanel.Type = InteropType.None;
                            }
                        }

                        // The panel receives this bone's key frame list for the track's stage,
                        // plus the bone index and stage ID it is showing.
                        this.interopSequencePanel.SetFrame((this.ActiveObject.CurrentSequence as MotionSequence).motiondata[track.BoneIndex][track.StageID]);
                        this.interopSequencePanel.BoneIndex = track.BoneIndex;
                        this.interopSequencePanel.StageID = track.StageID;
                        return;
                    }
                }
                else if (selectedTracks[0] is CameraSequenceTrack)
                {
                    CameraSequenceTrack track = selectedTracks[0] as CameraSequenceTrack;
                    if (this.ActiveObject.CurrentSequence is CameraSequence)
                    {
                        // For cameras the same four buttons are relabelled as move, rotation,
                        // distance and field of view curves. Their Enabled state is not touched
                        // here, and whichever button is checked picks the curve type.
                        rInterpolRadioBtn.Text = "Move";
                        xInterpolRadioBtn.Text = "Rote";
                        yInterpolRadioBtn.Text = "Dist";
                        zInterpolRadioBtn.Text = "Fov";

                        if (this.rInterpolRadioBtn.Checked)
                        {
                            this.rInterpolRadioBtn.Checked = true; this.interopSequencePanel.Type = InteropType.CameraMove;
                        }
                        else if (this.xInterpolRadioBtn.Checked)
                        {
                            this.xInterpolRadioBtn.Checked = true;
                            this.interopSequencePanel.Type = InteropType.CameraRotate;
                        }
                        else if (this.yInterpolRadioBtn.Checked)
                        {
                            this.yInterpolRadioBtn.Checked = true;
                            this.interopSequencePanel.Type = InteropType.CameraDist;
                        }
                        else if (this.zInterpolRadioBtn.Checked)
                        {
                            this.zInterpolRadioBtn.Checked = true;
                            this.interopSequencePanel.Type = InteropType.CameraFov;
                        }

                        // Camera key frames are read from slot 0 of the camera sequence's
                        // motiondata, so BoneIndex is fixed at 0.
                        this.interopSequencePanel.SetFrame((this.ActiveObject.CurrentSequence as CameraSequence).motiondata[0][track.StageID]);
                        this.interopSequencePanel.BoneIndex = 0;
                        this.interopSequencePanel.StageID = track.StageID;
                        return;
                    }
                }
                else
                {
                    interopSequencePanel.ClearFrame();
                    return;
                }
            }
            else
            {
                interopSequencePanel.ClearFrame();
            }
        }

        private void panel_KeyFrameSelected(object sender, ControlEventArgs e)
        {
            this.KeyFrameSelected(sender as SequencePanel);
        }

        /// <summary>
        /// Collects the interpolation curves of every selected key frame across all objects and
        /// loads them into nine curve editors: rotation, X, Y and Z for bones, one for morphs, and
        /// move, rotation, distance and field of view for cameras. An editor is enabled when at
        /// least one selected frame of its kind exists. Its controller is editable only while all
        /// selected frames of that kind share one curve and none lies at frame 0. The method then
        /// updates the property view and the bone property state.
        /// </summary>
        public void KeyFrameSelected(SequencePanel panel)
        {
            // first is shared by all three kinds of frame and is cleared after the first frame of
            // any kind. From then on, each frame is compared against the value kept from the
            // previous frame of its kind.
            bool first = true;
            // Each ctrlable flag starts true and can only be switched off; once false, it stays
            // false for the rest of this call.
            bool ctrlable_r = true;
            bool ctrlable_x = true;
            bool ctrlable_y = true;
            bool ctrlable_z = true;
            bool ctrlable_m = true;

            bool ctrlable_mv = true;
            bool ctrlable_rote = true;
            bool ctrlable_dist = true;
            bool ctrlable_fov = true;

            // bspline and physics are ORed over the selected bone frames, so each ends up true if
            // any one frame has it set.
            bool bspline = false;
            bool physics = false;

            int motioncount = 0;
            int morphcount = 0;
            int cameracount = 0;

            InteropValue rvalue = new InteropValue();
            InteropValue xvalue = new InteropValue();
            InteropValue yvalue = new InteropValue();
            InteropValue zvalue = new InteropValue();
            InteropValue mvalue = new InteropValue();

            InteropValue mvalue_cammove = new InteropValue();
            InteropValue mvalue_camrote = new InteropValue();
            InteropValue mvalue_camdist = new InteropValue();
            InteropValue mvalue_camfov = new InteropValue();

            // Starts with every bit of the 16-bit mask set and is ANDed with each selected bone
            // frame's flags, so afterwards only the flags common to all selected bones remain.
            // With only morph or camera frames selected it stays full, and motioncount == 0 keeps
            // the bone editors disabled instead.
            BoneType boneflags = (BoneType)65535;

            // The selection is stored in the selectedKeyFrames field, indexed by object ID, frame
            // kind, item name, stage and position in the list.
            CopiedData copiedata = panel.GetSelectedKeyFrames(false);
            this.selectedKeyFrames = copiedata.data;

            if (this.ActiveObject != null)
            {
                this.RenderPanel.TempMotionStart();
                this.RenderPanel.TempMotionStarted = false;
            }

            // Editors are emptied only when there is something to load. With an empty selection
            // their old values stay and they are only disabled.
            if (copiedata.Count > 0)
            {
                rInterop.ClearInteropValues();
                
                xInterop.ClearInteropValues();
                yInterop.ClearInteropValues();
                zInterop.ClearInteropValues();

                morphInterop.ClearInteropValues();

                moveCamInterop.ClearInteropValues();
                roteCamInterop.ClearInteropValues();
                distCamInterop.ClearInteropValues();
                fovCamInterop.ClearInteropValues();

                foreach (int id in this.selectedKeyFrames.Keys)
                {
                    // Selection entries whose ID is not in ObjectList are skipped.
                    if (this.ObjectList.ContainsKey(id))
                    {
                        ModelObject model = this.ObjectList[id];
                        foreach (FrameItemType type in this.selectedKeyFrames[id].Keys)
                        {
                            switch (type)
                            {
                                case FrameItemType.Bone:
                                    if (model.Bones != null)
                                    {
                                        foreach (string name in this.selectedKeyFrames[id][type].Keys)
                                        {
                                            // The bone's flags are looked up by frame name in the
                                            // model's FrameDic, so each selected bone name has to
                                            // be a key there.
                                            BoneType bonetype = model.modelfile.FrameDic[name].Bone.BoneFlags;

                                            foreach (int stagekey in this.selectedKeyFrames[id][type][name].Keys)
                                            {
                                                for (int index = 0; index < this.selectedKeyFrames[id][type][name][stagekey].Count; index++)
                                                {
                                                    if (this.selectedKeyFrames[id][type][name][stagekey][index] is MotionFrameData)
                                                    {
                                                        MotionFrameData motion = this.selectedKeyFrames[id][type][name][stagekey][index] as MotionFrameData;
                                                        boneflags &= bonetype;

                                                        if (((int)bonetype & (int)BoneType.Rotate) > 0)
                                                        {
                                                            // Rotation becomes uneditable when this frame's
                                                            // curve differs from the previous one, or when the
                                                            // frame sits at frame 0. Comparing each frame only
                                                            // with its predecessor is enough because the flag
                                                            // never turns back on: for frames at 10, 20 and 30
                                                            // with equal curves it stays true, and if the frame
                                                            // at 20 differs it is false from there on.
                                                            if ((!first && ctrlable_r && (rvalue.InteropA != motion.interpolRA || rvalue.InteropB != motion.interpolRB)) || motion.frameNumber == 0)
                                                                ctrlable_r = false;
                                                            rvalue = new InteropValue(motion.interpolRA, motion.interpolRB);
                                                            this.rInterop.AddInteropValue(rvalue);
                                                        }

                                                        if (((int)bonetype & (int)BoneType.XYZ) > 0)
                                                        {
                                                            // For the first frame only the frame 0 rule applies.
                                                            // Later frames also compare each axis curve with the
                                                            // previous frame's.
                                                            if (!first)
                                                            {
                                                                if((ctrlable_x && (xvalue.InteropA != motion.interpolXA || xvalue.InteropB != motion.interpolXB)) || motion.frameNumber == 0) ctrlable_x = false;
                                                                if((ctrlable_y && (yvalue.InteropA != motion.interpolYA || yvalue.InteropB != motion.interpolYB)) || motion.frameNumber == 0) ctrlable_y = false;
                                                                if((ctrlable_z && (zvalue.InteropA != motion.interpolZA || zvalue.InteropB != motion.interpolZB)) || motion.frameNumber == 0) ctrlable_z = false;
                                                            }
                                                            else
                                                            {
                                                                ctrlable_x = motion.frameNumber != 0;
                                                                ctrlable_y = motion.frameNumber != 0;
                                                                ctrlable_z = motion.frameNumber != 0;
                                                            }
                                                            xvalue = new InteropValue(motion.interpolXA, motion.interpolXB);
                                                            yvalue = new InteropValue(motion.interpolYA, motion.interpolYB);
                                                            zvalue = new InteropValue(motion.interpolZA, motion.interpolZB);
                                                            this.xInterop.AddInteropValue(xvalue);
                                                            this.yInterop.AddInteropValue(yvalue);
                                                            this.zInterop.AddInteropValue(zvalue);
                                                        }
                                                        if (first) first = false;

                                                        bspline |= motion.bSpline;
                                                        physics |= motion.physics;

                                                        motioncount++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;

                                case FrameItemType.Morph:
                                    foreach (string name in this.selectedKeyFrames[id][type].Keys)
                                    {
                                        // Morph frames are read from stage key 0 only.
                                        for (int index = 0; index < this.selectedKeyFrames[id][type][name][0].Count; index++)
                                        {
                                            if (this.selectedKeyFrames[id][type][name][0][index] is MorphFrameData)
                                            {
                                                MorphFrameData morph = this.selectedKeyFrames[id][type][name][0][index] as MorphFrameData;
                                                // Same rule as rotation: a differing curve or a
                                                // frame at 0 makes the morph curve uneditable.
                                                if ((!first && ctrlable_m && (mvalue.InteropA != morph.interpolA || mvalue.InteropB != morph.interpolB)) || morph.frameNumber == 0)
                                                    ctrlable_m = false;
                                                mvalue = new InteropValue(morph.interpolA, morph.interpolB);
                                                this.morphInterop.AddInteropValue(mvalue);
                                                if (first) first = false;

                                                morphcount++;
                                            }
                                        }
                                    }
                                    break;

                                case FrameItemType.Camera:
                                    foreach (string name in this.selectedKeyFrames[id][type].Keys)
                                    {
                                        foreach (int stageid in this.selectedKeyFrames[id][type][name].Keys)
                                        {
                                            for (int index = 0; index < this.selectedKeyFrames[id][type][name][stageid].Count; index++)
                                            {
                                                // Camera frames follow the axis pattern: the first
                                                // one sets all four flags from its frame number, and
                                                // later ones switch a flag off on a differing curve
                                                // or at frame 0.
                                                CameraFrameData cameradata = this.selectedKeyFrames[id][type][name][stageid][index] as CameraFrameData;
                                                if (!first)
                                                {
                                                    if ((ctrlable_mv && (mvalue_cammove.InteropA != cameradata.interopMoveA || mvalue_cammove.InteropB != cameradata.interopMoveB)) || cameradata.frameNumber == 0) ctrlable_mv = false;
                                                    if ((ctrlable_rote && (mvalue_camrote.InteropA != cameradata.interopRoteA || mvalue_camrote.InteropB != cameradata.interopRoteB)) || cameradata.frameNumber == 0) ctrlable_rote = false;
                                                    if ((ctrlable_dist && (mvalue_camdist.InteropA != cameradata.interopDistA || mvalue_camdist.InteropB != cameradata.interopDistB)) || cameradata.frameNumber == 0) ctrlable_dist = false;
                                                    if ((ctrlable_fov && (mvalue_camfov.InteropA != cameradata.interopFovA || mvalue_camfov.InteropB != cameradata.interopFovB)) || cameradata.frameNumber == 0) ctrlable_fov = false;
                                                }
                                                else
                                                {
                                                    ctrlable_mv = cameradata.frameNumber != 0;
                                                    ctrlable_rote = cameradata.frameNumber != 0;
                                                    ctrlable_dist = cameradata.frameNumber != 0;
                                                    ctrlable_fov = cameradata.frameNumber != 0;
                                                }
                                                mvalue_cammove = new InteropValue(cameradata.interopMoveA, cameradata.interopMoveB);
                                                mvalue_camrote = new InteropValue(cameradata.interopRoteA, cameradata.interopRoteB);
                                                mvalue_camdist = new InteropValue(cameradata.interopDistA, cameradata.interopDistB);
                                                mvalue_camfov = new InteropValue(cameradata.interopFovA, cameradata.interopFovB);
                                                this.moveCamInterop.AddInteropValue(mvalue_cammove);
                                                this.roteCamInterop.AddInteropValue(mvalue_camrote);
                                                this.distCamInterop.AddInteropValue(mvalue_camdist);
                                                this.fovCamInterop.AddInteropValue(mvalue_camfov);

                                                if (first) first = false;

                                                cameracount++;
                                            }
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }

                // Bone editors need a flag shared by all selected bones and at least one bone
                // frame.
                this.rInterop.Enable = ((int)boneflags & (int)BoneType.Rotate) > 0 && motioncount > 0;
                this.rInterop.ControllerEnable = ctrlable_r;

                this.xInterop.Enable = ((int)boneflags & (int)BoneType.XYZ) > 0 && motioncount > 0;
                this.xInterop.ControllerEnable = ctrlable_x;
                this.yInterop.Enable = ((int)boneflags & (int)BoneType.XYZ) > 0 && motioncount > 0;
                this.yInterop.ControllerEnable = ctrlable_y;
                this.zInterop.Enable = ((int)boneflags & (int)BoneType.XYZ) > 0 && motioncount > 0;
                this.zInterop.ControllerEnable = ctrlable_z;

                this.morphInterop.Enable = morphcount > 0;
                this.morphInterop.ControllerEnable = ctrlable_m;

                this.moveCamInterop.Enable = cameracount > 0;
                // Camera controllers also require camera frames, because the ctrlable flags start
                // true and would stay true with none selected.
                this.moveCamInterop.ControllerEnable = ctrlable_mv && cameracount > 0;
                this.roteCamInterop.Enable = cameracount > 0;
                this.roteCamInterop.ControllerEnable = ctrlable_rote && cameracount > 0;
                this.distCamInterop.Enable = cameracount > 0;
                this.distCamInterop.ControllerEnable = ctrlable_dist && cameracount > 0;
                this.fovCamInterop.Enable = cameracount > 0;
                this.fovCamInterop.ControllerEnable = ctrlable_fov && cameracount > 0;

                // Focus goes to the morph editor when only morph frames are selected. Otherwise,
                // for a character whose morph editor is visible, it goes to the rotation editor.
                if (morphcount > 0 && motioncount == 0)
                    this.OnFocusInteropControl(this.morphInterop, true);
                else if (this.ActiveObject is Character && this.morphInterop.Visible)
                    this.OnFocusInteropControl(this.rInterop, true);
                
                // When bone and camera frames are both selected, the property view is given null
                // and the bone properties are fixed at false and true. Otherwise the view shows
                // the active object and the ORed B-spline and physics values.
                if (motioncount > 0 && cameracount > 0)
                {
                    this.OnUpdateProperty(null);
                    this.OnSelectedBonePropChanged(false, true);
                }
                else
                {
                    this.OnUpdateProperty(this.ActiveObject);
                    this.OnSelectedBonePropChanged(bspline, physics);
                }
            }
            else
            {
                // Nothing selected: every editor is disabled, the bone properties are reset, and
                // the render panel's locus update flag is cleared.
                this.rInterop.Enable = false;
                this.xInterop.Enable = false;
                this.yInterop.Enable = false;
                this.zInterop.Enable = false;
                this.morphInterop.Enable = false;
                this.moveCamInterop.Enable = false;
                this.roteCamInterop.Enable = false;
                this.distCamInterop.Enable = false;
                this.fovCamInterop.Enable = false;

                this.OnSelectedBonePropChanged(false, true);
                this.RenderPanel.NeedUpdateLocus = false;
            }

            // Both branches end by redrawing all nine editors, then the bone control and the GUI.
            rInterop.Refresh();
            xInterop.Refresh();
            yInterop.Refresh();
            zInterop.Refresh();
            morphInterop.Refresh();
            moveCamInterop.Refresh();
            roteCamInterop.Refresh();
            distCamInterop.Refresh();
            fovCamInterop.Refresh();

            this.RenderPanel.UpdateBoneControl();
            OnUpdateGUI();
        }

        /// <summary>
        /// After key frames are dragged, the steps run in this order: the active object's motion is
        /// rebuilt from the moved keys, then the physics pre-update and the physics state update
        /// run, and finally the curve panel and the properties are refreshed.
        /// </summary>
        private void panel_KeyFrameMoved(object sender, ControlEventArgs e)
        {
            this.ActiveObject.UpdateMotionWithKeyFrameMove();
            this.ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            RenderPanel.PhysicsState.UpdateWhenMoveKeyframe(RenderPanel, ActiveObject);
            interopSequencePanel.UpdateInterop();
            OnUpdateProperty(this.ActiveObject);
        }

        /// <summary>
        /// The same sequence for key frames moved in the camera panel; it also works on
        /// ActiveObject.
        /// </summary>
        private void CameraSequencePanel_KeyFrameMoved(object sender, ControlEventArgs e)
        {
            this.ActiveObject.UpdateMotionWithKeyFrameMove();
            this.ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            RenderPanel.PhysicsState.UpdateWhenMoveKeyframe(RenderPanel, ActiveObject);
            interopSequencePanel.UpdateInterop();
            OnUpdateProperty(this.ActiveObject);
        }
        #endregion

        /// <summary>
        /// Keeps the marker panel at the position the sequence panel has moved to.
        /// </summary>
        private void panel_MovePosition(object ctrl, ControlEventArgs e)
        {
            this.markerPanel.Position = (ctrl as SequencePanel).Position;
            this.markerPanel.Refresh();
        }

        /// <summary>
        /// Asks for confirmation and queues the active character, accessory or effect for removal.
        /// Returns true when queued, and false for other object kinds, no active object, or Cancel.
        /// RemoveObjectByList performs the removal later; the undo history and locus points are
        /// dropped at once.
        /// </summary>
        public bool RemoveActiveObject()
        {
            if (this.ActiveObject != null &&
                (this.ActiveObject is Character || this.ActiveObject is Accessory || this.ActiveObject is EffectObject) &&
                MessageBox.Show(this.RenderPanel, this.ActiveObject.Name + Environment.NewLine
                + Resources.Model_RemoveMessage, Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // deletingModels is shared with RemoveObjectByList, which drains it under the same
                // lock.
                lock (deletingModels)
                {
                    deletingModels.Add(this.ActiveObject);
                }
                UndoSystem.Clear();
                this.RenderPanel.locus.ClearPoints();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs every queued removal in one pass while holding the deletingModels lock. For
        /// each object it notifies listeners, marks the project changed, drops the object from
        /// ObjectList and the render panel, unlinks references to it, and picks a new active object
        /// if the removed one was active.
        /// </summary>
        protected void RemoveObjectByList()
        {
            lock (deletingModels)
            {
                if (deletingModels.Count > 0)
                {
                    for (int i = 0; i < deletingModels.Count; i++)
                    {
                        ModelObject target = deletingModels[i];
                        int key = target.ID;
                        OnRemoveObject(target);
                        this.Changed = true;
                        // Removing the ID before the scans below keeps the removed object out of
                        // the reference and neighbour searches.
                        this.ObjectList.Remove(key);
                        this.RenderPanel.RemoveModel(target);

                        // Accessories and effects whose first relatedList entry in a property
                        // frame points at the removed ID get both the model and the bone reset to
                        // -1, so no such entry keeps the stale ID.
                        foreach (int id in this.ObjectList.Keys)
                        {
                            if (this.ObjectList[id] is Accessory)
                            {
                                foreach (AccessoryPropertyData prop in (this.ObjectList[id] as Accessory).propSequence.propdatalist)
                                {
                                    if (prop.relatedList[0].RelatedModelID == key)
                                    {
                                        prop.relatedList[0].RelatedModelID = -1;
                                        prop.relatedList[0].RelatedBoneID = -1;
                                    }
                                }
                            }

                            if (this.ObjectList[id] is EffectObject)
                            {
                                foreach (EffectPropertyData prop in (this.ObjectList[id] as EffectObject).propSequence.propdatalist)
                                {
                                    if (prop.relatedList[0].RelatedModelID == key)
                                    {
                                        prop.relatedList[0].RelatedModelID = -1;
                                        prop.relatedList[0].RelatedBoneID = -1;
                                    }
                                }
                            }
                        }

                        bool isSelectedObjects = false;
                        if (target is Character)
                        {
                            if (ActiveObject == target)
                            {
                                // A removed active character is replaced by the nearest character
                                // with a lower ID, searching down to 0, or failing that by the
                                // nearest higher ID up to CurrentID. With characters at IDs 1, 3
                                // and 6, removing 3 selects 1, and removing 1 selects 3.
                                for (int j = key - 1; j >= 0 && !isSelectedObjects; j--)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is Character)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                for (int j = key + 1; j <= this.CurrentID && !isSelectedObjects; j++)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is Character)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                // No other character is left, so the active object is cleared and
                                // listeners are told.
                                if (!isSelectedObjects)
                                {
                                    ActiveObject = null;
                                    OnChangeActiveObject(null);
                                    OnUpdateGUI();
                                }
                            }
                        }
                        else if (target is Accessory)
                        {
                            // Every BoneSequenceTrack of the removed accessory is taken out of the
                            // active panel, scanning backwards because RemoveAt shifts the later
                            // indices.
                            for (int j = this.ActiveSequencePanel.SequenceControls.Count - 1; j >= 0; j--)
                            {
                                if (this.ActiveSequencePanel.SequenceControls[j] is BoneSequenceTrack &&
                                    (this.ActiveSequencePanel.SequenceControls[j] as BoneSequenceTrack).Model == target)
                                {
                                    this.ActiveSequencePanel.SequenceControls.RemoveAt(j);
                                }
                            }

                            // The same nearest-lower-then-higher search as for characters, limited
                            // to accessories.
                            if (this.ActiveObject == target)
                            {
                                for (int j = key - 1; j >= 0 && !isSelectedObjects; j--)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is Accessory)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                for (int j = key + 1; j <= this.CurrentID && !isSelectedObjects; j++)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is Accessory)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                if (!isSelectedObjects)
                                {
                                    ActiveObject = null;
                                    OnChangeActiveObject(null);
                                    OnUpdateGUI();
                                }
                            }
                        }
                        else if (target is EffectObject)
                        {
                            // Effects are handled like accessories: their tracks leave the active
                            // panel and a neighbouring effect becomes active.
                            for (int j = this.ActiveSequencePanel.SequenceControls.Count - 1; j >= 0; j--)
                            {
                                if (this.ActiveSequencePanel.SequenceControls[j] is BoneSequenceTrack &&
                                    (this.ActiveSequencePanel.SequenceControls[j] as BoneSequenceTrack).Model == target)
                                {
                                    this.ActiveSequencePanel.SequenceControls.RemoveAt(j);
                                }
                            }

                            if (this.ActiveObject == target)
                            {
                                for (int j = key - 1; j >= 0 && !isSelectedObjects; j--)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is EffectObject)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                for (int j = key + 1; j <= this.CurrentID && !isSelectedObjects; j++)
                                {
                                    if (this.ObjectList.ContainsKey(j) && this.ObjectList[j] is EffectObject)
                                    {
                                        this.SelectModelObject(j);
                                        isSelectedObjects = true;
                                    }
                                }

                                if (!isSelectedObjects)
                                {
                                    ActiveObject = null;
                                    OnChangeActiveObject(null);
                                    OnUpdateGUI();
                                }
                            }
                        }
                    }

                    // The queue is emptied only after all entries are processed, and the undo
                    // history is cleared once for the whole batch.
                    UndoSystem.Clear();
                    deletingModels.Clear();
                }
            }
        }

        /// <summary>
        /// Adds the motion clip track to the active character's current motion sequence, or adds
        /// another row if the track already exists. Does nothing unless the active object is a
        /// character with a current sequence. OnMotionClipAdded is raised in both branches.
        /// </summary>
        public void AddMotionClipTrack(bool addclip)
        {
            if (this.ActiveObject != null && this.ActiveObject is Character &&
                (this.ActiveObject as Character).CurrentSequence != null)
            {
                Character chara = this.ActiveObject as Character;
                MotionSequence seq = chara.CurrentSequence as MotionSequence;

                // With an existing clip track, only a row is added and addclip has no effect.
                if (seq.SequencePanel.MotionClipTrack != null)
                {
                    seq.SequencePanel.MotionClipTrack.AddTrack();
                    this.ActiveSequencePanel.Invalidate();
                }
                else
                {
                    // Fixed title and body colours for the new clip track. Its splitter is copied
                    // from the character's panel.
                    Color tbg = Color.FromArgb(180, 192, 219);
                    Color sbg = Color.FromArgb(95, 107, 124);
                    string name = "MotionTrack";
                    MotionClipSequenceTrack src = new MotionClipSequenceTrack(seq.SequencePanel, seq, name, name, tbg, sbg);
                    src.SplitterDistance = chara.sequence.SequencePanel.SplitterDistance;
                    src.SelectChanged += new MotionClipItemEventHandler(this.OnMotionClipSelectChanged);
                    src.PropertyChanged += new MotionClipItemEventHandler(this.OnMotionClipPropertyChanged);
                    // Track events are routed back to the controller: undo pushes and track
                    // removals mark the project changed, opening a clip opens its sequence, and
                    // mute changes call UpdateMarker(false).
                    src.PushUndo += (object o, EventArgs e) =>
                        {
                            this.Changed = true;
                            this.UndoSystem.PushUndo();
                        };
                    src.OpenMotionClip += (MotionClip clip) =>
                        {
                            this.OpenMotionClip(clip.Sequence, true);
                        };
                    src.MuteChanged += (object o, EventArgs e) =>
                        {
                            this.UpdateMarker(false);
                        };
                    src.RemoveTrack += (object o, EventArgs e) =>
                        {
                            this.Changed = true;
                        };

                    // Inserted at index 0, before AddMotionClip runs, because AddMotionClip checks
                    // SequencePanel.MotionClipTrack to decide whether a track exists.
                    seq.SequencePanel.InsertTrack(src, 0);
                    if (addclip)
                    {
                        this.AddMotionClip();
                    }
                    this.ActiveSequencePanel.Refresh();
                }
                this.OnMotionClipAdded(seq);
            }
        }
        /// <summary>
        /// Overload that also creates the first clip.
        /// </summary>
        public void AddMotionClipTrack()
        {
            AddMotionClipTrack(true);
        }

        /// <summary>
        /// When a clip track is deleted, the active object's motion and pre-physics state are
        /// recomputed.
        /// </summary>
        void motionClipTrack_Delete(MotionClipSequenceTrack track, MouseEventArgs e)
        {
            if (this.ActiveObject != null)
            {
                this.ActiveObject.UpdateMotion();
                this.ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
            }
        }

        /// <summary>
        /// Adds a clip at the marker to the active character's current motion sequence, shows it
        /// and pushes an undo step. Returns the clip's sequence, or null when there is no active
        /// character with a current sequence.
        /// </summary>
        public MotionSequence AddMotionClip()
        {
            if (this.ActiveObject != null && this.ActiveObject is Character &&
                (this.ActiveObject as Character).CurrentSequence != null)
            {
                Character chara = this.ActiveObject as Character;
                MotionSequence seq = chara.CurrentSequence as MotionSequence;
                MotionSequence result;

                // Without a clip track, AddMotionClipTrack creates the track and, through its
                // addclip path, calls this method again to add the clip. The outer call then
                // returns the first entry of motionClips.
                if (seq.SequencePanel.MotionClipTrack == null)
                {
                    this.AddMotionClipTrack();
                    result = seq.motionClips[0];
                }
                else
                {
                    // Other clips are deselected first. The new clip is named "Clip" plus the
                    // number from GetMotionClipNumber and starts at the marker position.
                    seq.SequencePanel.MotionClipTrack.ClearSelections(false);
                    result = seq.AddMotionClip("Clip " + this.GetMotionClipNumber().ToString(), this.markerPanel.MarkerPosition, 30f);
                    seq.SequencePanel.MotionClipTrack.AddClip(result);
                }

                // Both paths end here, so on the first-clip path the display update, Changed and
                // PushUndo run again after the nested call has already run them.
                this.UpdateDisplayFrame(chara, result, true);

                this.Changed = true;
                this.UndoSystem.PushUndo();
                seq.SequencePanel.Invalidate();
                return result;
            }
            return null;
        }
    }
}
