/*
 * Timeline track for one morph of a character. It draws the morph weight over time as a filled
 * curve, with a row of keyframe markers on top. OnPaint computes screen points for the keyframes
 * around the visible range and caches them in points, LeftIndex and RightIndex. OnPaintKeyFrame
 * and OnSequenceMouseDown reuse those cached values, so OnPaint has to run first. Dragging shifts
 * selected keyframes in time and, unless Alt is held, sets their weights from the vertical offset
 * added to the weights saved in StartDragMove. Registration goes to the model's current motion
 * sequence, and removal and timeline scaling go to the Character model under MorphIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SlimDX;

namespace MikuMikuMoving
{
    internal class MorphSequenceTrack : SequenceTrack<MorphFrameData>
    {
        /// <summary>
        /// Index of the morph this track edits; selection calls match it against their boneid
        /// argument.
        /// </summary>
        public int MorphIndex { get; protected set; }
        public SequenceFolder Folder;
        /// <summary>
        /// Screen positions filled by OnPaint: slots 0 and 1 are baseline corners, slots from 2
        /// hold one keyframe each starting at LeftIndex, and the last slot is spare.
        /// </summary>
        protected PointF[] points;
        /// <summary>
        /// Reused on every paint for the filled weight shape.
        /// </summary>
        protected GraphicsPath path;
        /// <summary>
        /// Pixel height of the weight band: weight 1 lies at its top and weight 0 one ValueHeight
        /// lower.
        /// </summary>
        public const int ValueHeight = 25;
        /// <summary>
        /// Weights of the selected keyframes at drag start, in the sorted order of
        /// selectedFramedata.
        /// </summary>
        protected List<float> weightlist;
        protected static Brush shapeBrush;
        protected static Brush lineBrush;

        /// <summary>
        /// The brushes are static, so every morph track shares them; shapeBrush fills the weight
        /// curve.
        /// </summary>
        static MorphSequenceTrack()
        {
            shapeBrush = new SolidBrush(Color.FromArgb(75, 87, 124));
            lineBrush = new SolidBrush(Color.FromArgb(20, 20, 20));
        }

        public override FrameItemType TrackType
        {
            get
            {
                return FrameItemType.Morph;
            }
        }
        public event MorphTrackEventHandler ShowContextMenu;
        public MorphSequenceTrack(SequencePanel parent, int morphindex, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList)
            : base(parent, name, engname, titleBg, trackBg, selectedList)
        {
            this.weightlist = new List<float>();
            // Room for the weight band plus one keyframe row.
            this.Height = (int)(ValueHeight + SequenceControl.KeyFrameSize.Height);
            this.MorphIndex = morphindex;
            this.ChangeSelectStatus += new SequenceControlEventHandler(SequenceTrack_ChangeSelectStatus);
            this.path = new GraphicsPath();
        }
        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Same pixel-to-frame conversion as the other tracks; unlike them, no vertical bounds
            // test is made first.
            long framenumber = (long)((e.Location.X + this.Position - this.SplitterDistance - SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
            int index = Sequencer.GetFrameNumber(this.framedata, framenumber);
            if (framenumber <= 0 || framenumber == this.framedata[index].frameNumber)
            {
                return;
            }
            this.Selected = true;
            this.OnChangeSelectStatus();

            this.OnStartRegistFrame();
            // The click height sets the weight, clamped to 0..1: a click KeyFrameSize.Height/2
            // below the track top gives 1, one ValueHeight further down gives 0, and halfway gives
            // 0.5.
            float weight = Math.Min(
                Math.Max(
                    (float)((ValueHeight - (e.Location.Y - this.PositionY) + SequenceControl.KeyFrameSize.Height / 2) / ValueHeight),
                    0),
                1);
            (this.Model.CurrentSequence as MotionSequence).RegistMorph(this.MorphIndex, weight, framenumber);
            this.OnRegistedFrame();
        }
        /// <summary>
        /// Saves the starting weights so later moves can set weights from them rather than add to
        /// already changed values.
        /// </summary>
        public override void StartDragMove()
        {
            base.StartDragMove();

            // Sorted before saving, so weightlist[i] belongs to selectedFramedata[i].
            this.selectedFramedata.Sort();
            this.weightlist.Clear();
            int fnum;
            for (int i = 0; i < this.selectedFramedata.Count; i++)
            {
                fnum = this.selectedFramedata[i];
                this.weightlist.Add(this.framedata[fnum].weight);
            }
        }
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (this.selectedFramedata.Count > 0)
            {
                // A zero offset on both axes means no drag has happened yet, so nothing changes.
                if (x == 0 && y == 0)
                {
                    return false;
                }
                // StartDragMove already sorted the list before saving weightlist by position, so
                // this sort keeps the same order.
                this.selectedFramedata.Sort();

                bool move = true;
                int target_frame;

                // mx is the time step not yet applied; my is measured against Moved.Y, which this
                // method never advances.
                long mx = x - this.Moved.X;
                long my = y - this.Moved.Y;
                MorphFrameData tmpfdata;
                // Same neighbour rule as the other tracks: no keyframe may cross an unselected
                // neighbour, and a selected index 0 blocks any move to the left.
                if (mx < 0)
                {
                    for (int target = 0; target < this.selectedFramedata.Count; target++)
                    {
                        target_frame = this.selectedFramedata[target];
                        move &= (target_frame > 0 && this.framedata[target_frame - 1].frameNumber < this.framedata[target_frame].frameNumber + mx)
                            || this.selectedFramedata.Contains(target_frame - 1);
                    }
                }
                else
                {
                    for (int target = 0; target < this.selectedFramedata.Count; target++)
                    {
                        target_frame = this.selectedFramedata[target];
                        // The last keyframe has no right neighbour and never blocks a move right.
                        if (target_frame < this.framedata.Count - 1)
                        {
                            move &= (this.framedata[target_frame + 1].frameNumber > this.framedata[target_frame].frameNumber + mx) 
                                || this.selectedFramedata.Contains(target_frame + 1);
                        }
                    }
                }
                // Without Alt, weights follow the vertical offset from their start values, clamped
                // to 0..1, even when the time move is refused; start 0.4 with my 5 gives 0.4 +
                // 5/25 = 0.6, and my 20 gives 1.2, clamped to 1.
                if ((Control.ModifierKeys & Keys.Alt) == 0)
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        target_frame = this.selectedFramedata[i];
                        // The weight is written into the stored keyframe object itself, unlike the
                        // frame shift below, which replaces a clone.
                        this.framedata[target_frame].weight = Math.Max(Math.Min(weightlist[i] + my / (float)ValueHeight, 1f), 0f);
                    }
                }
                // The time shift applies to every selected keyframe except index 0, or to none of
                // them.
                if (move)
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        if (this.selectedFramedata[i] > 0)
                        {
                            tmpfdata = (MorphFrameData)this.framedata[this.selectedFramedata[i]].Clone();
                            tmpfdata.frameNumber += mx;
                            this.framedata[this.selectedFramedata[i]] = tmpfdata;
                        }
                    }
                    // Only X is recorded as applied; Y keeps its value, so my stays measured from
                    // that same base.
                    this.Moved = new PointL(x, this.Moved.Y);
                }
                return move;
            }
            return false;
        }
        public override void MultiplyTimeline(long start, long end, float rate)
        {
            (this.Model as Character).MultiplyMorphTimeLine(this.MorphIndex, start, end, rate);
        }
        public override void RemoveSelectedKeyFrames()
        {
            this.UpdataSelectedList();
            if (this.selectedFramedata.Count > 0)
            {
                this.selectedFramedata.Sort();
                (this.Model as Character).RemoveSelectedMorphKeyFrame(this.MorphIndex);
                this.selectedFramedata.Clear();
            }
        }
        internal override int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // With no keyframes nothing is drawn and points is not rebuilt.
            if (this.framedata.Count == 0)
            {
                return Height;
            }
            // PositionY is set here and then read by OnPaintKeyFrame and the mouse hit tests.
            this.PositionY = posY + 1;
            if (-this.Parent.Location.Y >= this.PositionY + this.Height)
            {
                return this.Height;
            }
            if (this.PositionY > this.Parent.Parent.Height - this.Parent.Location.Y)
            {
                return this.Height;
            }
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //Keyframeの領域を更新
            e.Graphics.FillRectangle(new SolidBrush(this.NormalTrackColor),
                this.SplitterDistance, posY - 1, this.Width - this.SplitterDistance, this.Height);

            #region 計算して描画
            // Both ends are widened by one keyframe where possible, so curve segments running in
            // from off-screen are drawn.
            int leftindex = 0;
            {
                leftindex = Sequencer.GetFrameNumber(this.framedata, leftframe);
                if (leftindex > 0)
                {
                    leftindex--;
                }
            }
            int rightindex = Sequencer.GetFrameNumber(this.framedata, rightframe);
            if (rightindex + 1 < framedata.Count)
            {
                rightindex++;
            }

            // When both indices are 0, only the first keyframe is in range. Its weight is drawn as
            // a flat bar from its x to the right, and the bar starts at the title edge if that
            // keyframe has scrolled past it.
            if (rightindex == 0 && leftindex == 0)
            {
                this.path.Reset();
                this.path.StartFigure();
                // Four slots, so that OnPaintKeyFrame's loop over slots 2 to Length-2 draws
                // exactly this keyframe.
                this.points = new PointF[4];

                this.points[2] = new PointF(KeyFrameSize.Width - this.Position + this.SplitterDistance,
                    (int)(posY + (1 - this.framedata[0].weight) * ValueHeight + KeyFrameSize.Height / 2));
                if (KeyFrameSize.Width - this.Position < 0)
                {
                    this.path.AddRectangle(new Rectangle(this.SplitterDistance, 
                        (int)(posY + (1 - this.framedata[0].weight) * ValueHeight + KeyFrameSize.Height / 2), 
                        this.Width, 
                        (int)(this.framedata[0].weight * ValueHeight)));
                }
                else
                {
                    this.path.AddRectangle(new Rectangle((int)(KeyFrameSize.Width - this.Position + this.SplitterDistance), 
                        (int)(posY + (1 - this.framedata[0].weight) * ValueHeight + KeyFrameSize.Height / 2), 
                        this.Width, 
                        (int)(this.framedata[0].weight * ValueHeight)));
                }

                e.Graphics.ResetTransform();

                e.Graphics.FillPath(shapeBrush, this.path);
            }
            else
            {
                // Bezier input holds one start point and then three points per segment (two
                // control points and the end), so 3 keyframes give 7 points.
                PointF[] points2 = new PointF[(rightindex - leftindex) * 3 + 1];
                this.points = new PointF[rightindex - leftindex + 4];

                // Slots 0 and 1 are baseline points under the right and left keyframes; the path
                // begins with this baseline, drawn right to left.
                this.points[0] = new PointF((this.framedata[rightindex].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance,
                    posY + this.Height - KeyFrameSize.Height / 2);
                this.points[1] = new PointF((this.framedata[leftindex].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance,
                    posY + this.Height - KeyFrameSize.Height / 2);

                this.path.Reset();
                this.path.StartFigure();
                this.path.AddLine(this.points[0], this.points[1]);

                // Each keyframe's point takes x from its frame, with frame f at (f+1) keyframe
                // widths, and y from its weight, with 1 at the top of the band.
                for (int kfcount = leftindex; kfcount <= rightindex; kfcount++)
                {
                    this.points[kfcount - leftindex + 2] = new Point(
                        (int)((this.framedata[kfcount].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance),
                        (int)(posY + (1 - this.framedata[kfcount].weight) * ValueHeight + KeyFrameSize.Height / 2));
                }

                points2[0] = new PointF((this.framedata[leftindex].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance,
                    posY + (1 - this.framedata[leftindex].weight) * ValueHeight + KeyFrameSize.Height / 2);
                for (int kfcount = leftindex + 1; kfcount <= rightindex; kfcount++)
                {
                    int p1 = kfcount - leftindex + 2;
                    // p1 is this keyframe's slot in points; p0 is where its three Bezier points
                    // begin in points2.
                    int p0 = (kfcount - leftindex - 1) * 3 + 1;

                    // The control points place interpolA and interpolB, in 0..127, as fractions of
                    // the span from the previous keyframe to this one; previous (100, 50), this
                    // (200, 30) and interpolA (20, 20) give about (115.7, 46.9).
                    points2[p0] = new PointF(
                        this.points[p1 - 1].X + (this.points[p1].X - this.points[p1 - 1].X) * this.framedata[kfcount].interpolA.X / 127,
                        this.points[p1 - 1].Y + (this.points[p1].Y - this.points[p1 - 1].Y) * this.framedata[kfcount].interpolA.Y / 127);

                    points2[p0 + 1] = new PointF(
                        this.points[p1 - 1].X + (this.points[p1].X - this.points[p1 - 1].X) * this.framedata[kfcount].interpolB.X / 127,
                        this.points[p1 - 1].Y + (this.points[p1].Y - this.points[p1 - 1].Y) * this.framedata[kfcount].interpolB.Y / 127);

                    points2[p0 + 2] = new PointF((this.framedata[kfcount].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance,
                        posY + (1 - this.framedata[kfcount].weight) * ValueHeight + KeyFrameSize.Height / 2);
                }

                // A single keyframe in range has no segments, so no curve is added.
                if (points2.Length > 3)
                {
                    this.path.AddBeziers(points2);
                }
                // When the last keyframe is in range, the shape runs flat at its weight to the
                // right edge of the track and down to the baseline before filling.
                if (rightindex == this.framedata.Count - 1)
                {
                    this.path.AddLine(new PointF(this.Width, this.points[rightindex - leftindex + 2].Y), new PointF(this.Width, posY + Height - KeyFrameSize.Height / 2));

                    e.Graphics.ResetTransform();

                    e.Graphics.FillPath(shapeBrush, this.path);
                }
                else
                {
                    // Otherwise the spare slot repeats the last keyframe's point, and FillPath
                    // closes the figure from the curve's end back to the baseline start.
                    points[points.Length - 1] = points[points.Length - 2];

                    e.Graphics.ResetTransform();

                    e.Graphics.FillPath(shapeBrush, this.path);
                }
            }
            #endregion
            // Cached for OnPaintKeyFrame and the mouse hit tests.
            this.LeftIndex = leftindex;
            this.RightIndex = rightindex;

            return this.Height;
        }
        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            if (this.framedata.Count == 0)
            {
                return Height;
            }
            if (this.framedata != null)
            {
                if (-this.Parent.Location.Y >= this.PositionY + this.Height)
                {
                    return this.Height;
                }
                if (this.PositionY > this.Parent.Parent.Height - this.Parent.Location.Y)
                {
                    return this.Height;
                }
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // Draws a marker at each cached keyframe point; slot i maps to keyframe LeftIndex
                // + i - 2.
                for (int i = 2; i < this.points.Length - 1; i++)
                {
                    // keyframePath is drawn in the marker's local coordinates by translating to
                    // the point, then the transform is reset for the next marker.
                    e.Graphics.TranslateTransform(this.points[i].X, this.points[i].Y);
                    if (this.framedata[this.LeftIndex + i - 2].Selected)
                    {
                        e.Graphics.FillPath(SequenceControl.selectedKeyframeBrush, SequenceControl.keyframePath);
                    }
                    else
                    {
                        e.Graphics.FillPath(SequenceControl.keyframeBrush, SequenceControl.keyframePath);
                    }

                    e.Graphics.DrawPath(SequenceControl.keyframePen, SequenceControl.keyframePath);

                    e.Graphics.ResetTransform();
                }
            }
            return this.Height;
        }
        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            // Selected keyframes are cloned, given the template's interpolA and interpolB, and put
            // back; templates of other frame types are ignored.
            UpdataSelectedList();
            if (selectedFramedata.Count > 0 && fdata as MorphFrameData != null)
            {
                var iFrameData = fdata as MorphFrameData;
                foreach (var index in this.selectedFramedata)
                {
                    var data =  this.framedata[index].Clone();
                    data.interpolA = iFrameData.interpolA;
                    data.interpolB = iFrameData.interpolB;
                    this.framedata[index] = data;
                }
            }
        }
        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // For this track the boneid argument carries the morph index.
            if (modelid == this.Model.ID && boneid == this.MorphIndex && index < this.framedata.Count)
            {
                this.selectedFramedata.Add(index);
                this.framedata[index].Selected = true;
            }
            if (this.selectedFramedata.Count > 0)
            {
                this.Selected = true;
                this.OnChangeSelectStatus();
            }
        }
        public override int SelectBoneTrack(FrameItemType type, int boneindex, int stageid)
        {
            // Matches only morph requests for this morph at stage 0; the track's y is returned, or
            // -1 when there is no match.
            if (type == FrameItemType.Morph && this.MorphIndex == boneindex && stageid == 0)
            {
                this.Selected = true;
                this.OnChangeSelectStatus();
                return this.PositionY;
            }
            return -1;
        }
        public override void UpdateSelectedTitles(ModelObject model)
        {
            // Mirrors the character's per-morph selection flag when its array covers this morph.
            if (model as Character != null)
            {
                Character chara = model as Character;
                if (chara.morphSelected != null && this.MorphIndex < chara.morphSelected.Length)
                {
                    this.Selected = chara.morphSelected[this.MorphIndex];
                }
            }
        }
        public override MouseDownInfo OnSequenceMouseDown(MouseEventArgs e, bool modifiedkey, bool forceselect)
        {
            // Only the keyframes from the last paint, LeftIndex to RightIndex, are hit-tested.
            if (this.Contains(e.Location))
            {
                if (this.framedata != null)
                {
                    this.UpdataSelectedList();
                    int y;
                    for (int i = LeftIndex; i <= RightIndex; i++)
                    {
                        // With forceselect, y is set to the keyframe's own marker centre, so only
                        // the horizontal distance decides a hit.
                        if (forceselect)
                        {
                            y = (int)(PositionY + (1 - framedata[i].weight) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2);
                        }
                        else
                        {
                            y = e.Location.Y;
                        }
                        // The mouse point is moved into the marker's local frame, centred on its
                        // frame x and weight y, and tested against keyframePath.
                        if (SequenceControl.keyframePath.IsVisible(e.Location.X - ((this.framedata[i].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance), y - (this.PositionY + KeyFrameSize.Height / 2 + (1 - this.framedata[i].weight) * ValueHeight)))
                        {
                            if (this.framedata[i].Selected)
                            {
                                // A modifier click on a selected keyframe deselects it and sets
                                // the track flag from whatever remains selected.
                                if (modifiedkey)
                                {
                                    if (this.selectedFramedata.Contains(i))
                                    {
                                        this.selectedFramedata.Remove(i);
                                    }
                                    if (this.selectedFramedata.Count == 0)
                                    {
                                        this.Selected = false;
                                    }
                                    else
                                    {
                                        this.Selected = true;
                                    }
                                    this.OnChangeSelectStatus();

                                    this.framedata[i].Selected = false;
                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                }
                                else
                                {
                                    // A plain click on an already selected keyframe keeps the
                                    // selection and is the only hit that returns the last flag as
                                    // true.
                                    this.Selected = true;
                                    this.OnChangeSelectStatus();
                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                                }
                            }
                            else
                            {
                                // Shift with a still-selected anchor selects every keyframe index
                                // between the anchor and the hit, inclusive.
                                if ((Control.ModifierKeys & Keys.Shift) > 0 
                                    && this.LastSelectedFrameIndex >= 0 && this.selectedFramedata.Contains(this.LastSelectedFrameIndex))
                                {
                                    int a, b;
                                    if (i < this.LastSelectedFrameIndex)
                                    {
                                        a = i;
                                        b = this.LastSelectedFrameIndex;
                                    }
                                    else
                                    {
                                        a = this.LastSelectedFrameIndex;
                                        b = i;
                                    }
                                    for (int _i = a; _i <= b; _i++)
                                    {
                                        if (!this.selectedFramedata.Contains(_i))
                                        {
                                            this.selectedFramedata.Add(_i);
                                        }
                                        this.framedata[_i].Selected = true;
                                    }
                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                }
                                else
                                {
                                    // Otherwise the hit keyframe is added and becomes the anchor
                                    // for later Shift clicks.
                                    this.Selected = true;
                                    this.LastSelectedFrameIndex = i;
                                    this.OnChangeSelectStatus();
                                    this.selectedFramedata.Add(i);
                                    this.framedata[i].Selected = true;
                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                }
                            }
                        }
                    }

                    // A Shift click on empty track space turns the frame under the mouse into a
                    // keyframe index and selects the range to the anchor, capped at the last
                    // keyframe.
                    if ((Control.ModifierKeys & Keys.Shift) > 0
                        && this.LastSelectedFrameIndex >= 0 && this.selectedFramedata.Contains(this.LastSelectedFrameIndex))
                    {
                        int fnum1 = (int)((this.Position + e.Location.X - this.SplitterDistance) / KeyFrameSize.Width);
                        fnum1 = Sequencer.GetFrameNumber(this.framedata, fnum1);

                        int a, b;
                        if (fnum1 < this.LastSelectedFrameIndex)
                        {
                            a = fnum1;
                            b = this.LastSelectedFrameIndex;
                        }
                        else
                        {
                            a = this.LastSelectedFrameIndex;
                            b = fnum1;
                        }
                        for (int _i = a; _i <= b && _i < this.framedata.Count; _i++)
                        {
                            if (!this.selectedFramedata.Contains(_i))
                            {
                                this.selectedFramedata.Add(_i);
                            }
                            this.framedata[_i].Selected = true;
                        }
                        return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                    }
                }
            }
            else
            {
                // Outside the track, a plain click reports the title area; with a modifier it
                // falls through to an unhandled sequence result.
                if (!modifiedkey)
                {
                    return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
                }
            }
            return new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
        }
        public override void ClearSelections(Point location, bool selectedkeyframe, bool forceselect)
        {
            // Inside the track, every keyframe not under the point is deselected, so a keyframe
            // that is hit keeps its state.
            if (this.Contains(location))
            {
                if (this.framedata != null)
                {
                    this.UpdataSelectedList();
                    int y;
                    for (int i = 0; i < this.framedata.Count; i++)
                    {
                        if (forceselect)
                        {
                            y = (int)(PositionY + (1 - framedata[i].weight) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2);
                        }
                        else
                        {
                            y = location.Y;
                        }
                        if (!SequenceControl.keyframePath.IsVisible(location.X - ((this.framedata[i].FrameNumber + 1) * KeyFrameSize.Width - this.Position + this.SplitterDistance),
                            y - (this.PositionY + KeyFrameSize.Height / 2 + (1 - this.framedata[i].weight) * ValueHeight)))
                        {
                            if (this.selectedFramedata.Contains(i))
                            {
                                this.selectedFramedata.Remove(i);
                                this.framedata[i].Selected = false;
                            }
                        }
                    }
                    // The track stays selected if any keyframe is, or if it already was and
                    // DeselectEmptyClick is off.
                    this.Selected = this.selectedFramedata.Count > 0 || this.Selected && !SystemController.DeselectEmptyClick;
                    this.OnChangeSelectStatus();
                }
            }
            else
            {
                // Outside the track all keyframes are deselected; the track flag changes only when
                // selectedkeyframe is set.
                this.selectedFramedata.Clear();
                this.framedata.ForEach((fdata) => { fdata.Selected = false; });
                if (selectedkeyframe)
                {
                    // A click in the title column deselects the track outright.
                    if (location.X < this.SplitterDistance)
                    {
                        this.Selected = false;
                    }
                    else
                    {
                        this.Selected = this.Selected && !SystemController.DeselectEmptyClick;
                    }
                    this.OnChangeSelectStatus();
                }
            }
        }
        public override bool SelectRange(RectangleL rect)
        {
            bool res = false;
            if (this.framedata != null)
            {
                // Runs only when the rectangle overlaps the span between the top and bottom
                // keyframe centres of the band.
                if (PositionY + Height - SequenceControl.KeyFrameSize.Height / 2 > rect.Top
                    && PositionY + SequenceControl.KeyFrameSize.Height / 2 < rect.Bottom)
                {
                    // Frame bounds are widened by one on each side, with the lower bound floored
                    // at 0, then converted to keyframe indices.
                    long l = (long)((rect.Left - SplitterDistance) / SequenceControl.KeyFrameSize.Width - 1);
                    if (l < 0)
                    {
                        l = 0;
                    }
                    long r = (long)(rect.Right / SequenceControl.KeyFrameSize.Width + 1);
                    int li = Sequencer.GetFrameNumber(this.framedata, l);
                    int ri = Sequencer.GetFrameNumber(this.framedata, r);
                    for (int i = li; i <= ri; i++)
                    {
                        // The marker centre used here leaves out the scroll Position, so rect is
                        // compared in unscrolled coordinates.
                        if (rect.Contains((int)((this.framedata[i].FrameNumber + 1) * KeyFrameSize.Width + this.SplitterDistance),
                            (int)(PositionY + (int)((1 - framedata[i].weight) * ValueHeight) + SequenceControl.KeyFrameSize.Height / 2)))
                        {
                            this.selectedFramedata.Add(i);
                            this.framedata[i].Selected = true;
                            res = true;
                        }
                    }
                }
            }
            // After the sweep, the track flag shows whether any keyframe is selected.
            this.Selected = this.selectedFramedata.Count > 0;
            this.OnChangeSelectStatus();
            return res;
        }
        public override MorphFrameData GetZeroKeyFrame(MorphFrameData data)
        {
            // Frame 0 and weight 0, with the same morph name.
            return new MorphFrameData(data.Name, 0, 0f);
        }
        void SequenceTrack_ChangeSelectStatus(SequenceControl ctrl)
        {
        }
        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            if (this.Contains(e.Location))
            {
                // A right-click selects the track, repaints so the selection shows, then raises
                // ShowContextMenu; other buttons go to the base handler.
                if (e.Button == MouseButtons.Right)
                {
                    this.Selected = true;
                    this.OnChangeSelectStatus();
                    this.Parent.Refresh();
                    this.OnShowContextMenu(e);
                    return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
                }
                return base.OnTitleMouseDown(e, modifiedkey);
            }
            else
            {
                return base.OnTitleMouseDown(e, modifiedkey);
            }
        }
        /// <summary>
        /// Only the morph factor is used, and pos and angle are ignored; each selected weight is
        /// multiplied without clamping, so 0.8 becomes 0.4 with 0.5 and 1.6 with 2.
        /// </summary>
        public override void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph)
        {
            this.UpdataSelectedList();
            MorphFrameData fdata;
            foreach (var index in this.selectedFramedata)
            {
                // Cloned and put back, so the stored object itself is not changed.
                fdata = this.framedata[index].Clone();
                fdata.weight *= morph;
                this.framedata[index] = fdata;
            }
        }

        /// <summary>
        /// Raises ShowContextMenu with this track as sender when there are subscribers.
        /// </summary>
        protected virtual void OnShowContextMenu(MouseEventArgs e)
        {
            if (this.ShowContextMenu != null)
            {
                this.ShowContextMenu(this, e);
            }
        }
    }
}
