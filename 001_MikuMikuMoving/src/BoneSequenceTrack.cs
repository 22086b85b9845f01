/*
 * Timeline track for one stage of one bone's motion key frames: it draws them, handles clicks on
 * the track and its title, and edits frames through the owning model. The track and its
 * BoneMarkerControl keep their selection in step in both directions. The constructor subscribes
 * each to the other's selection event, and the marker control's StageID decides which stage track
 * it currently mirrors. Registering, moving, scaling and removing frames go to Model by bone index
 * and stage id, while interpolation copying and position/angle scaling replace entries of
 * framedata directly. Physics bones get their own key-frame drawing; other bones fall back to the
 * base drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Matrix = SlimDX.Matrix;


using SlimDX;

namespace MikuMikuMoving
{
    class BoneSequenceTrack : SequenceTrack<MotionFrameData>
    {
        /// <summary>
        /// Backing field for StageID; it starts at 0, so the first StageID assignment in the
        /// constructor compares StageName against "000".
        /// </summary>
        protected int stageid = 0;

        public SequenceFolder Folder;

        public int BoneIndex
        {
            get;
            protected set;
        }

        public int StageID
        {
            get
            {
                return stageid;
            }
            set
            {
                // The stage name is regenerated only while it is empty or still equals the old id
                // as three digits, so a custom name is kept. Example: with stageid 3 and StageName
                // "003", setting 5 gives "005"; with StageName "Arm" the name stays "Arm".
                if (StageName == stageid.ToString("000") || string.IsNullOrEmpty(StageName))
                {
                    StageName = value.ToString("000");
                }
                stageid = value;
            }
        }

        public BoneMarkerControl Bonemarkercontrol
        {
            get;
            protected set;
        }

        public override FrameItemType TrackType
        {
            get
            {
                return FrameItemType.Bone;
            }
        }

        public event SequenceTrackEventHandler ShowContextMenu;
        public event SequenceTrackEventHandler TitleDoubleClick;

        public BoneSequenceTrack(SequencePanel parent, BoneMarkerControl _bonemarkercontrol, int boneindex, int stage, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList) : base(parent, name, engname, titleBg, trackBg, selectedList)
        {
            Height = (int)SequenceControl.KeyFrameSize.Height;

            Bonemarkercontrol = _bonemarkercontrol;
            BoneIndex = boneindex;
            // Assigned through the property so that an empty StageName gets the three-digit id.
            StageID = stage;

            // These two subscriptions form the selection link: marker-control changes reach this
            // track, and this track's changes reach the marker control.
            Bonemarkercontrol.ChangeSelectStateFromTrack += new BoneMarkerControlEventHandler(Bonemarkercontrol_ChangeSelectState);
            ChangeSelectStatus += new SequenceControlEventHandler(SequenceTrack_ChangeSelectStatus);
        }

        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if ((e.Y > PositionY) && (e.Y < PositionY + Height))
            {
                // Converts the cursor X into a frame number by adding the scroll Position,
                // removing the title area width and half a cell, then truncating. Example: cell
                // width 10, Position 0, SplitterDistance 200, click at X 255 gives (255 + 0 - 200
                // - 5) / 10 = 5.
                long region_start = (long)((e.Location.X + Position - SplitterDistance - SequenceControl.KeyFrameSize.Width/2) / SequenceControl.KeyFrameSize.Width);
                int start_left = Sequencer.GetFrameNumber(framedata, region_start);

                // A frame is registered only after frame 0 and only when the key frame at the
                // looked-up index does not already sit on that frame number. The start and
                // registered events bracket the model call.
                if ((region_start > 0) && (region_start != framedata[start_left].FrameNumber))
                {
                    Selected = true;
                    OnChangeSelectStatus();

                    OnStartRegistFrame();
                    Model.CurrentSequence.RegistSpecifiedFrame(BoneIndex, StageID, region_start);
                    OnRegistedFrame();
                }
            }
        }

        public override void OnTitleMouseDoubleClick(MouseEventArgs e)
        {
            if (Contains(e.Location))
            {
                OnTitleDoubleClick(e);
            }
        }

        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // Only physics bones are drawn here; every other bone uses the base drawing.
            if (Model.modelfile.FrameList[BoneIndex].PhysicsBone)
            {
                // Skips drawing when the track's vertical span lies outside the scrolled visible
                // area of the grandparent. Height is still returned so the caller's layout keeps
                // advancing.
                if ((framedata != null) && (-Parent.Location.Y < PositionY + Height) && (PositionY <= Parent.Parent.Height - Parent.Location.Y))
                { 
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    int start_left = 0;
                    start_left = Sequencer.GetFrameNumber(framedata, leftframe);

                    int start_right = Sequencer.GetFrameNumber(framedata, rightframe);

                    // The looked-up indices are clamped into 0..Count-1 before being used to index
                    // framedata.
                    if (start_left < 0)
                    {
                        start_left = 0;
                    }

                    if (start_right >= framedata.Count)
                    {
                        start_right = framedata.Count - 1;
                    }

                    for (int i = start_left; i <= start_right; i++)
                    {
                        // Each key frame is drawn at x = floor((FrameNumber + 1) * cell width) -
                        // Position + SplitterDistance, vertically centred in the row.
                        // ResetTransform below is needed because TranslateTransform accumulates
                        // across iterations.
                        e.Graphics.TranslateTransform(((float)Math.Floor(((framedata[i].FrameNumber + 1) * SequenceControl.KeyFrameSize.Width)) - Position + SplitterDistance), (posY) + SequenceControl.KeyFrameSize.Height / 2 - 1);

                        GraphicsPath path;
                        // Physics frames use a different shape, and selected frames use the
                        // selected brush; the outline pen is the same for all.
                        if (framedata[i].physics)
                        {
                            path = SequenceControl.keyframePhysicsPath;
                        }
                        else
                        {
                            path = SequenceControl.keyframePath;
                        }

                        if (framedata[i].Selected)
                        {
                            e.Graphics.FillPath(SequenceControl.selectedKeyframeBrush, path);
                        }
                        else
                        {
                            e.Graphics.FillPath(SequenceControl.keyframeBrush, path);
                        }

                        e.Graphics.DrawPath(SequenceControl.keyframePen, path);

                        e.Graphics.ResetTransform();
                    }

                    // The drawn index range is stored for later use by the base track.
                    LeftIndex = start_left;
                    RightIndex = start_right;
                }

                return Height;
            }
            return base.OnPaintKeyFrame(e, posY, leftframe, rightframe);
        }

        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            // root title has different form
            if (StageID == 0)
            {
                return base.PaintTitle(e, posY);
            }

            // Same visibility test as the key-frame drawing. A zero SplitterDistance would give a
            // zero-width bitmap, which the Bitmap constructor rejects, so drawing is skipped then.
            if ((-Parent.Location.Y < PositionY + Height) && (PositionY <= Parent.Parent.Height - Parent.Location.Y))
            {
                if (SplitterDistance > 0)
                {
                    Bitmap bitmap = new Bitmap(SplitterDistance, Height);

                    Graphics graph = Graphics.FromImage(bitmap);
                    graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                    // The indent strip is 6 + Paragraph * 8 pixels wide and the stage name starts
                    // 6 pixels past it. Example: Paragraph 2 gives a 22-pixel strip with the text
                    // at x 28.
                    graph.FillRectangle(Brushes.DimGray, 0, 0, 6 + Paragraph * 8, Height);
                    graph.FillRectangle(new SolidBrush(TitleBackColor), 6 + Paragraph * 8, 0, SplitterDistance - (6 + Paragraph * 8), Height);
                    graph.DrawString(StageName, font, textBrush, 12 + Paragraph * 8, 0);

                    graph.DrawLine(Pens.DimGray, 0, Height - 1, SplitterDistance - 1, Height - 1);
                    graph.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
                    graph.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);

                    // The title is composed off-screen, then copied into the row at posY. Both the
                    // Graphics and the Bitmap are disposed here.
                    graph.Dispose();

                    e.Graphics.TranslateTransform(0, posY);
                    e.Graphics.DrawImage(bitmap, 0, 0);
                    e.Graphics.ResetTransform();

                    bitmap.Dispose();
                }
            }
            return Height;
        }

        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (selectedFramedata.Count > 0)
            {
                selectedFramedata.Sort();

                bool enablemove = true;
                int index;

                // x is the target frame, and Moved.X is the last accepted position. Moved is
                // updated only on success, so a rejected step is measured again from the old point
                // on the next call.
                long moveValue = x - Moved.X;

                // A move is allowed only if no selected frame would reach or pass an unselected
                // neighbour; a selected neighbour moves with it. Moving left is refused whenever
                // index 0 is selected. Example: frames 0, 10, 20 with index 1 selected and Moved.X
                // 10: x 15 passes (20 > 15), but x 20 fails (20 > 20 is false).
                if (moveValue < 0)
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        index = selectedFramedata[i];
                        enablemove &= (index > 0 && framedata[index - 1].frameNumber < framedata[index].frameNumber + moveValue) || selectedFramedata.Contains(index - 1);
                    }
                }
                else
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        index = selectedFramedata[i];
                        enablemove &= (index + 1 >= framedata.Count || framedata[index + 1].frameNumber > framedata[index].frameNumber + moveValue) || selectedFramedata.Contains(index + 1);
                    }
                }

                if (enablemove)
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        // The key frame at index 0 is never moved, even when the check passes.
                        if (selectedFramedata[i] > 0)
                        {
                            Model.MoveKeyFrame(BoneIndex, StageID, selectedFramedata[i], moveValue);
                        }
                    }
                    Moved = new PointL(x, 0);
                }
                return enablemove;
            }
            return false;
        }

        public override void MultiplyTimeline(long start, long end, float rate)
        {
            Model.MultiplyTimeLine(BoneIndex, StageID, start, end, rate);
        }

        public override void RemoveSelectedKeyFrames()
        {
            // The selection list is refreshed before it is read. The model removes frames from its
            // own selection state, so the local list is only cleared afterwards.
            UpdataSelectedList();
            if (selectedFramedata.Count > 0)
            {
                selectedFramedata.Sort();

                Model.RemoveSelectedKeyFrame(BoneIndex, StageID);

                selectedFramedata.Clear();
            }
        }

        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            UpdataSelectedList();
            if (selectedFramedata.Count > 0)
            {
                if (fdata is MotionFrameData)
                {
                    MotionFrameData data = fdata as MotionFrameData;

                    // Bit 2 of BoneFlags copies the interpolRA/interpolRB curve, and bit 4 copies
                    // the X, Y and Z curves. A curve whose A point has a negative X in the source
                    // is left unchanged. Each frame is cloned, changed and written back into
                    // framedata.
                    if (((int)Bonemarkercontrol.BoneFlags & 2) > 0)
                    {
                        if (data.interpolRA.X >= 0)
                        {
                            foreach (int index in selectedFramedata)
                            {
                                MotionFrameData newdata = framedata[index].Clone();
                                newdata.interpolRA = data.interpolRA;
                                newdata.interpolRB = data.interpolRB;
                                framedata[index] = newdata;
                            }
                        }
                    }

                    if (((int)Bonemarkercontrol.BoneFlags & 4) > 0)
                    {
                        foreach (int index in selectedFramedata)
                        {
                            MotionFrameData newdata = framedata[index].Clone();

                            if (data.interpolXA.X >= 0)
                            {
                                newdata.interpolXA = data.interpolXA;
                                newdata.interpolXB = data.interpolXB;
                            }

                            if (data.interpolYA.X >= 0)
                            {
                                newdata.interpolYA = data.interpolYA;
                                newdata.interpolYB = data.interpolYB;
                            }

                            if (data.interpolZA.X >= 0)
                            {
                                newdata.interpolZA = data.interpolZA;
                                newdata.interpolZB = data.interpolZB;
                            }

                            framedata[index] = newdata;
                        }
                    }

                }
            }
        }

        public override void UpdateSelectedTitles(ModelObject model)
        {
            // The bounds check keeps GetBoneSelect from being asked about a bone or stage that the
            // current sequence does not have.
            if (BoneIndex < model.CurrentSequence.BoneCount && StageID < model.CurrentSequence.StageCount[BoneIndex])
            {
                Selected = model.CurrentSequence.GetBoneSelect(BoneIndex, StageID);
            }
        }

        public override void UpdateExpand(bool expanded)
        {
            Bonemarkercontrol.ExpandedEnable(expanded);
        }

        public override MotionFrameData GetZeroKeyFrame(MotionFrameData data)
        {
            // The zero frame keeps the bone name and stage of the given frame, with frame 0, zero
            // position and identity rotation.
            return new MotionFrameData(data.boneName, data.StageID, 0, Vector3.Zero, Quaternion.Identity, false, true);
        }

        private void Bonemarkercontrol_ChangeSelectState(BoneMarkerControl ctrl)
        {
            // Only the stage track the marker control currently points at follows its selection.
            if (ctrl.StageID == StageID)
            {
                Selected = ctrl.Selected;
            }
        }

        private void SequenceTrack_ChangeSelectStatus(SequenceControl ctrl)
        {
            // When this track becomes selected, it first takes over the marker control's StageID.
            // The control then mirrors this track's selection only while it points at this stage.
            if ((ctrl as BoneSequenceTrack).Selected)
            {
                Bonemarkercontrol.StageID = StageID;
            }

            if (Bonemarkercontrol.StageID == StageID)
            {
                Bonemarkercontrol.SetSelect(selected);
            }
        }

        public override int SelectBoneTrack(FrameItemType type, int boneindex, int stageid)
        {
            // Returns the track's vertical position when type, bone and stage all match, otherwise
            // -1.
            if (((type == FrameItemType.Bone) && (BoneIndex == boneindex)) && (StageID == stageid))
            {
                Selected = true;
                OnChangeSelectStatus();

                return PositionY;
            }
            return -1;
        }

        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            if (Contains(e.Location))
            {
                // An unmodified right click selects the track and repaints the parent before the
                // context menu event fires. Every other click goes to the base handling.
                if (!modifiedkey && (e.Button == MouseButtons.Right))
                {
                    Selected = true;
                    OnChangeSelectStatus();

                    Parent.Refresh();
                    OnShowContextMenu(e);
                    return new MouseDownInfo(SequenceMouseDownType.Title, true, true);
                }
                else
                {
                    return base.OnTitleMouseDown(e, modifiedkey);
                }
            }
            return base.OnTitleMouseDown(e, modifiedkey);
        }

        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            return Model.GetSelectedKeyFrames(BoneIndex, StageID, force);
        }

        public override void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            // The selection is keyed by model id, item type, display name and stage, in that
            // order, down to lists of frames. Only the branch matching this track's model, type,
            // name and stage is used.
            foreach (int modelid in selected.Keys)
            {
                if (modelid == Model.ID)
                {
                    foreach (FrameItemType type in selected[modelid].Keys)
                    {
                        if (type == TrackType)
                        {
                            foreach (string name in selected[modelid][type].Keys)
                            {
                                if (name == DisplayName)
                                {
                                    foreach (int stage in selected[modelid][type][name].Keys)
                                    {
                                        if (stage == StageID)
                                        {
                                            for (int i = 0; i < selected[modelid][type][name][stage].Count; i++)
                                            {
                                                int index = 0;
                                                // Each given frame is located in framedata with the
                                                // != operator. If a frame is not found, the method
                                                // returns at once, skipping the remaining frames and
                                                // the select-status update below.
                                                while (framedata[index] != selected[modelid][type][name][stage][i] as MotionFrameData)
                                                {
                                                    index++;
                                                    if (index >= framedata.Count)
                                                    {
                                                        return;
                                                    }
                                                }

                                                // Indices already in the selection are not added
                                                // twice.
                                                if (!selectedFramedata.Contains(index))
                                                {
                                                    selectedFramedata.Add(index);
                                                    framedata[index].Selected = true;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (selectedFramedata.Count > 0)
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // The index is added without checking whether it is already in the list. The status
            // event fires whenever the list is non-empty.
            if (modelid == Model.ID && boneid == BoneIndex && stageid == StageID && index < framedata.Count)
            {
                selectedFramedata.Add(index);
                framedata[index].Selected = true;
            }

            if (selectedFramedata.Count > 0)
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        public override void SelectTitle(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            foreach (int modelIndex in selected.Keys)
            {
                // For accessory and effect models the model id must match, while other models
                // accept entries under any model id. The title is selected when the matching stage
                // entry holds at least one frame.
                if (!(Model is Accessory) || (modelIndex == Model.ID))
                {
                    if (!(Model is EffectObject) || (modelIndex == Model.ID))
                    {
                        foreach (FrameItemType type in selected[modelIndex].Keys)
                        {
                            if (type == TrackType)
                            {
                                foreach (string name in selected[modelIndex][type].Keys)
                                {
                                    if (name == DisplayName)
                                    {
                                        foreach (int stageid in selected[modelIndex][type][name].Keys)
                                        {
                                            if (stageid == StageID)
                                            {
                                                if (selected[modelIndex][type][name][stageid].Count > 0)
                                                {
                                                    Selected = true;
                                                    OnChangeSelectStatus();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void SelectTitle(int modelid, int boneid, int stageid)
        {
            if (modelid == Model.ID && boneid == BoneIndex && stageid == StageID)
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        public override void SelectPhysicsBoneTitle(bool select, bool modifiedkey)
        {
            if (Model.modelfile.FrameList[BoneIndex].PhysicsBone)
            {

                // With a modifier key the selection toggles and the event always fires. Without
                // one, the new state is set and the event fires only if the track was unselected
                // before.
                if (modifiedkey)
                {
                    Selected = !Selected;
                    OnChangeSelectStatus();
                }
                else
                {
                    bool last = Selected;
                    Selected = select;
                    if (last == false)
                    {
                        OnChangeSelectStatus();
                    }
                }
            }
        }

        protected virtual void OnShowContextMenu(MouseEventArgs e)
        {
            if (ShowContextMenu != null)
            {
                ShowContextMenu(this, e);
            }
        }

        protected virtual void OnTitleDoubleClick(MouseEventArgs e)
        {
            if (TitleDoubleClick != null)
            {
                TitleDoubleClick(this, e);
            }
        }

        public override void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph)
        {
            UpdataSelectedList();
            foreach (int index in selectedFramedata)
            {
                MotionFrameData newframe = framedata[index].Clone();
                // Position is scaled component by component; for example pos (1, 1, -1) negates Z.
                // The rotation is turned into angles via a matrix, scaled, and rebuilt with Y as
                // yaw, X as pitch and Z as roll.
                newframe.position = new Vector3(newframe.position.X * pos.X, newframe.position.Y * pos.Y, newframe.position.Z * pos.Z);
                Vector3 thetareverse;
                MatrixMath.GetTheta(Matrix.RotationQuaternion(newframe.quaternion), out thetareverse);
                thetareverse = new Vector3(thetareverse.X * angle.X, thetareverse.Y * angle.Y, thetareverse.Z * angle.Z);
                newframe.quaternion = Quaternion.RotationYawPitchRoll(thetareverse.Y, thetareverse.X, thetareverse.Z);

                framedata[index] = newframe;
            }
        }


        public override string Text
        {
            get
            {
                // Accessory and effect tracks show the model's display name instead of the base
                // text.
                if (Model is Accessory || Model is EffectObject)
                {
                    return Model.DisplayName;
                }
                return base.Text;
            }
        }
    }
}
