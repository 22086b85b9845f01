/*
 * Shows one camera stage as a timeline track that holds two kinds of keys: camera keys in the
 * inherited framedata and camera property keys in propframedata, which SetPropertyFrameData must
 * supply before any painting or selection method indexes it. A track whose StageID is 0 is taller
 * by EntireHeight. Its OnPaint draws a filled plot of each property key's alpha, with disabled
 * keys counting as zero, and OnPaintKeyFrame draws the property keys on a second row under the
 * camera keys. Tracks with StageID above 0 hand painting to the base class. Selection is kept
 * twice, as index lists (selectedFramedata, selectedPropFramedata) and as each key's Selected
 * flag, and most methods here update both. Edits such as registering, moving and removing keys go
 * through Model and CameraObject rather than through the lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace MikuMikuMoving
{
    /// <summary>
    /// A sequence track over CameraFrameData keys. When StageID is 0, it adds a property key row,
    /// painting, hit testing and selection for propframedata.
    /// </summary>
    class CameraSequenceTrack : SequenceTrack<CameraFrameData>
    {
        /// <summary>
        /// Backing field for StageID. SelectFrameRange reads it directly.
        /// </summary>
        protected int stageid;
        public int StageID
        {
            get { return stageid; }
            set
            {
                // The old stageid is compared before the assignment below, so StageName is
                // regenerated only while it still equals the old id as three digits or is empty.
                // For example, stageid 0 with StageName "000" becomes "005" when set to 5, but a
                // name such as "Intro" is kept.
                if (this.StageName == stageid.ToString("000") || string.IsNullOrEmpty(this.StageName))
                {
                    this.StageName = value.ToString("000");
                }
                stageid = value;
            }
        }
        public CameraObject CameraObject { get; protected set; }
        public CameraBoneType BoneType { get; protected set; }
        /// <summary>
        /// Property keys indexed by position in the list. selectedPropFramedata holds positions
        /// into this list, not frame numbers.
        /// </summary>
        protected List<CameraPropertyData> propframedata;
        /// <summary>
        /// Positions of selected property keys, kept alongside each key's Selected flag.
        /// UpdataSelectedList rebuilds it from those flags.
        /// </summary>
        public List<int> selectedPropFramedata;
        public event CameraTrackEventHandler ShowContextMenu;
        public event CameraTrackEventHandler TitleDoubleClick;
        /// <summary>
        /// Range of property keys recorded by painting. OnSequenceMouseDown2nd hit-tests only this
        /// range, so until a paint sets it, only index 0 is checked.
        /// </summary>
        protected int PropLeftIndex;
        protected int PropRightIndex;
        /// <summary>
        /// Reused by OnPaint on every paint. The path is Reset before each new figure, and points
        /// is reallocated to the needed length.
        /// </summary>
        protected PointF[] points;
        protected GraphicsPath path;
        /// <summary>
        /// Static, so all camera tracks share the same brush objects.
        /// </summary>
        protected static Brush shapeBrush;
        protected static Brush lineBrush;
        /// <summary>
        /// Extra pixel height of a stage-0 track, taken up by the property key row and the alpha
        /// plot.
        /// </summary>
        protected static int EntireHeight = 0x14; // 20
        /// <summary>
        /// Pixel height that an alpha of 1 maps to in the plot. It is set once in the static
        /// constructor.
        /// </summary>
        protected static int ValueHeight;

        public override FrameItemType TrackType
        {
            get { return FrameItemType.Camera; }
        }

        static CameraSequenceTrack()
        {
            shapeBrush = new SolidBrush(Color.FromArgb(75, 87, 124));
            lineBrush = new SolidBrush(Color.FromArgb(20, 20, 20));
            // The cast truncates. With a key height of 10, for example, this gives 20 - 5 - 1 =
            // 14.
            ValueHeight = (int)(EntireHeight - SequenceControl.KeyFrameSize.Height / 2f - 1f);
        }

        /// <summary>
        /// Leaves propframedata unset, so SetPropertyFrameData must run before painting or
        /// selecting. The handler attached here mirrors each selection change into the camera
        /// sequence's select state for this stage.
        /// </summary>
        public CameraSequenceTrack(SequencePanel parent, CameraObject cameraObj, CameraBoneType _bonetype, int stage, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList)
            : base(parent, name, engname, titleBg, trackBg, selectedList)
        {
            this.CameraObject = cameraObj;
            // Stores only the key row height. The Height getter adds EntireHeight for stage 0.
            base.Height = (int)SequenceControl.KeyFrameSize.Height;
            this.BoneType = _bonetype;
            // Goes through the property rather than the field, so an empty StageName is filled
            // with the three-digit stage number.
            this.StageID = stage;
            this.path = new GraphicsPath();
            this.selectedPropFramedata = new List<int>();
            this.ChangeSelectStatus += new SequenceControlEventHandler(this.SequenceTrack_ChangeSelectStatus);
        }

        public void SetPropertyFrameData(List<CameraPropertyData> _propframedata)
        {
            // Keeps the caller's list object itself, so later changes the caller makes to that
            // list show up in this track.
            propframedata = _propframedata;
        }

        public override void ClearSelectItems()
        {
            // Clears the property index list and the per-key flags here; the base call then
            // handles camera keys.
            this.selectedPropFramedata.Clear();
            this.propframedata.ForEach(delegate(CameraPropertyData fdata)
            {
                fdata.Selected = false;
            });
            base.ClearSelectItems();
        }

        public override void SelectAllKeyFrames()
        {
            for (int i = 0; i < this.propframedata.Count; i++)
            {
                // The Contains check keeps the list free of duplicates. A key that is already
                // listed keeps its flag as it is.
                if (!this.selectedPropFramedata.Contains(i))
                {
                    this.selectedPropFramedata.Add(i);
                    this.propframedata[i].Selected = true;
                }
            }
            base.SelectAllKeyFrames();
        }

        public override void UpdataSelectedList()
        {
            // Rebuilds the index list from the Selected flags in ascending order, which makes the
            // flags the source of truth.
            this.selectedPropFramedata.Clear();
            for (int i = 0; i < this.propframedata.Count; i++)
            {
                if (this.propframedata[i].Selected)
                {
                    this.selectedPropFramedata.Add(i);
                }
            }
            base.UpdataSelectedList();
        }

        public override void ClearSelections(bool eventflag)
        {
            this.selectedPropFramedata.Clear();
            this.propframedata.ForEach(delegate(CameraPropertyData fdata)
            {
                fdata.Selected = false;
            });
            base.ClearSelections(eventflag);
        }

        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            // The 0 selects the first model slot and StageID selects this stage; force is passed
            // through unchanged.
            return this.CameraObject.GetSelectedKeyFrames(0, this.StageID, force);
        }

        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Acts only when the click falls vertically inside this track.
            if (e.Y > this.PositionY && e.Y < this.PositionY + this.Height)
            {
                // Converts pixel X into a frame number, since keys are drawn at (frame + 1) *
                // width - Position + SplitterDistance. With a width of 10, a splitter of 100,
                // Position 0 and a click at X 125, (125 - 100 - 5) / 10 = 2, which gives frame 2.
                long frameNo = (long)((e.Location.X + this.Position - this.SplitterDistance - SequenceControl.KeyFrameSize.Width / 2f) / SequenceControl.KeyFrameSize.Width);
                int baseindex = Sequencer.GetFrameNumber<CameraFrameData>(this.framedata, frameNo);
                // Nothing is registered at frame 0 or below, or when the key found at baseindex
                // already sits on the clicked frame.
                if (frameNo <= 0L || frameNo == this.framedata[baseindex].FrameNumber)
                {
                    return;
                }
                // The track is selected and the change event raised before the registration, which
                // OnStartRegistFrame and OnRegistedFrame bracket.
                this.Selected = true;
                this.OnChangeSelectStatus();
                this.OnStartRegistFrame();
                // Registers the frame in the camera sequence for this stage and also in the
                // property sequence at slot 0, 0.
                Model.CurrentSequence.RegistSpecifiedFrame(0, StageID, frameNo);
                this.CameraObject.propSequence.RegistSpecifiedFrame(0, 0, frameNo);
                this.OnRegistedFrame();
            }
        }

        protected virtual void OnShowContextMenu(MouseEventArgs e)
        {
            if (this.ShowContextMenu != null)
            {
                this.ShowContextMenu(this, e);
            }
        }

        protected virtual void OnTitleDoubleClick(MouseEventArgs e)
        {
            if (this.TitleDoubleClick != null)
            {
                this.TitleDoubleClick(this, e);
            }
        }

        private void SequenceTrack_ChangeSelectStatus(SequenceControl ctrl)
        {
            // Resets an out-of-range StageID to 0 before writing the select state. Through the
            // setter this can also rename StageName.
            if (StageID < 0 || StageID >= this.CameraObject.CurrentSequence.StageCount[0])
            {
                StageID = 0;
            }
            this.CameraObject.CurrentSequence.SetBoneSelect(0, StageID, Selected);
        }

        public override void OnTitleMouseDoubleClick(MouseEventArgs e)
        {
            if (this.Contains(e.Location))
            {
                this.OnTitleDoubleClick(e);
            }
        }

        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            // The stage-0 title uses the base drawing plus a small box marked "P" in its
            // bottom-right corner, next to the splitter.
            if (this.StageID == 0)
            {
                int ret = base.PaintTitle(e, posY);
                int bsize = (int)SequenceControl.KeyFrameSize.Height;
                e.Graphics.DrawRectangle(Pens.DimGray, this.SplitterDistance - bsize, posY + this.Height - bsize - 1, bsize, bsize);
                e.Graphics.DrawString("P", font, textBrush, new PointF((float)(this.SplitterDistance - bsize + 1), (float)((posY + this.Height) - bsize + 1)));
                return ret;
            }
            // Draws only when the track overlaps the visible area. Parent.Location.Y is negative
            // by the scrolled amount.
            if (-this.Parent.Location.Y < this.PositionY + this.Height &&
                this.PositionY <= this.Parent.Parent.Height - this.Parent.Location.Y)
            {
                if (this.SplitterDistance > 0)
                {
                    // The title is drawn into an offscreen bitmap the size of the title column and
                    // copied at posY. The bitmap and its Graphics are disposed here.
                    Bitmap titleimg = new Bitmap(this.SplitterDistance, this.Height);
                    Graphics title_g = Graphics.FromImage(titleimg);
                    title_g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The gray indent grows with Paragraph. For example, Paragraph 2 gives a strip
                    // 22 pixels wide, with the name drawn at X 28.
                    title_g.FillRectangle(Brushes.DimGray, 0, 0, 6 + this.Paragraph * 8, this.Height);
                    title_g.FillRectangle(new SolidBrush(this.TitleBackColor), 6 + this.Paragraph * 8, 0, this.SplitterDistance - (6 + this.Paragraph * 8), this.Height);
                    title_g.DrawString(this.StageName, font, textBrush, new PointF(12 + this.Paragraph * 8, 0));
                    title_g.DrawLine(Pens.DimGray, 0, this.Height - 1, this.SplitterDistance - 1, this.Height - 1);
                    title_g.DrawLine(Pens.DimGray, 0, 0, 0, this.Height - 1);
                    title_g.DrawLine(Pens.DimGray, this.SplitterDistance - 1, 0, this.SplitterDistance - 1, this.Height - 1);
                    title_g.Dispose();

                    e.Graphics.TranslateTransform(0, posY);
                    e.Graphics.DrawImage(titleimg, 0, 0);
                    e.Graphics.ResetTransform();
                    titleimg.Dispose();
                }
            }
            // Returns Height even when nothing was drawn, so the caller can still advance posY
            // past this track.
            return this.Height;
        }

        internal override int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // Tracks with StageID above 0 are painted by the base class, one pixel higher.
            if (this.StageID > 0)
            {
                posY--;
                return base.OnPaint(e, posY, leftframe, rightframe);
            }
            if (-this.Parent.Location.Y < this.PositionY + this.Height &&
                this.PositionY <= this.Parent.Parent.Height - this.Parent.Location.Y)
            {
                // PositionY is refreshed only when the track is visible. The hit tests in the
                // mouse and range methods read it.
                this.PositionY = posY + 1;
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.FillRectangle(new SolidBrush(this.NormalTrackColor), SplitterDistance, posY - 1, Width - SplitterDistance, Height);
                // leftIndex steps one key further left, and rightIndex one further right where a
                // key exists, so the plot reaches one key past each end of the range found for the
                // visible frames.
                int leftIndex = 0;
                leftIndex = Sequencer.GetFrameNumber<CameraPropertyData>(propframedata, leftframe);
                if (leftIndex > 0)
                {
                    leftIndex--;
                }
                int rightIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, rightframe);
                if (rightIndex + 1 < this.propframedata.Count)
                {
                    rightIndex++;
                }
                // When both indexes are 0, the plot is one flat rectangle starting at frame 0's X,
                // at the first key's start alpha. This path indexes propframedata[0], so the list
                // must not be empty.
                if (leftIndex == 0 && rightIndex == 0)
                {
                    path.Reset();
                    path.StartFigure();
                    path.AddRectangle(new Rectangle((int)(SequenceControl.KeyFrameSize.Width - Position + SplitterDistance), (int)(posY + (1f - GetStartAlpha(propframedata[0])) * EntireHeight + SequenceControl.KeyFrameSize.Height / 2f), (int)(Position + Width), (int)(GetStartAlpha(propframedata[0]) * ValueHeight)));
                    e.Graphics.ResetTransform();
                    e.Graphics.FillPath(CameraSequenceTrack.shapeBrush, path);
                }
                else
                {
                    // Two baseline corners, one start point, two points per interior key and one
                    // end point make 2(r - l - 1) + 4 points, plus a spare slot. For example,
                    // leftIndex 2 and rightIndex 5 give 9 slots. When rightIndex is the last key,
                    // one more slot is added for the flat run to the right edge.
                    int _num = (rightIndex - leftIndex - 1) * 2 + 5;
                    if (rightIndex == this.propframedata.Count - 1)
                    {
                        _num++;
                    }
                    this.points = new PointF[_num];
                    // The first two points are the bottom corners under the rightmost and leftmost
                    // keys, which close the polygon along the track's baseline.
                    this.points[0] = new PointF((this.propframedata[rightIndex].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - this.Position + this.SplitterDistance,
                        posY + this.Height - SequenceControl.KeyFrameSize.Height);
                    this.points[1] = new PointF((this.propframedata[leftIndex].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - this.Position + this.SplitterDistance,
                        posY + this.Height - SequenceControl.KeyFrameSize.Height);
                    path.Reset();
                    path.StartFigure();
                    // Each key contributes an end value (reached from the previous key) and a
                    // start value, drawn as a vertical step at the key's X. Between keys, the
                    // outline is a straight line.
                    this.points[2] = new Point(
                        (int)((this.propframedata[leftIndex].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - this.Position + this.SplitterDistance),
                        (int)(posY + (1f - GetStartAlpha(propframedata[leftIndex])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                    int j = 3;
                    for (int i = leftIndex + 1; i < rightIndex; i++)
                    {
                        this.points[j] = new Point(
                            (int)((propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance),
                            (int)(posY + (1f - GetEndAlpha(propframedata[i - 1], propframedata[i])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                        this.points[j + 1] = new Point(
                            (int)((propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance),
                            (int)(posY + (1f - GetStartAlpha(propframedata[i])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                        j += 2;
                    }
                    // The final sloped point is where the segment from rightIndex - 1 arrives at
                    // the rightmost key.
                    this.points[j] = new Point(
                        (int)((propframedata[rightIndex].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance),
                        (int)(posY + (1f - GetEndAlpha(propframedata[rightIndex - 1], propframedata[rightIndex])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                    // When the rightmost key is the last one, the plot runs flat at that key's
                    // start alpha to the track's right edge, and the bottom-right corner moves to
                    // Width as well.
                    if (rightIndex == this.propframedata.Count - 1)
                    {
                        this.points[0].X = this.Width;
                        this.points[this.points.Length - 2] = new PointF((int)((propframedata[rightIndex].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance),
                            (int)(posY + (1f - GetStartAlpha(propframedata[rightIndex])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                        this.points[this.points.Length - 1] = new PointF(this.Width,
                            (int)(posY + (1f - GetStartAlpha(propframedata[rightIndex])) * ValueHeight + SequenceControl.KeyFrameSize.Height / 2f));
                        path.AddPolygon(points);
                        e.Graphics.ResetTransform();
                        e.Graphics.FillPath(CameraSequenceTrack.shapeBrush, path);
                    }
                    else
                    {
                        // Fills the spare slot with a copy of the last point, so the polygon has
                        // no stray vertex at the origin.
                        points[points.Length - 1] = points[points.Length - 2];
                        path.AddPolygon(points);
                        e.Graphics.ResetTransform();
                        e.Graphics.FillPath(CameraSequenceTrack.shapeBrush, path);
                    }
                }
                // Stores the widened range. OnPaintKeyFrame sets these fields again with its own,
                // unwidened range.
                PropLeftIndex = leftIndex;
                PropRightIndex = rightIndex;
            }
            return Height;
        }

        /// <summary>
        /// Gives the value reached at pdata1 on the way from pdata0. If pdata0 is disabled, the
        /// segment falls to 0; for example, a disabled key followed by alpha 0.8 reaches 0, then
        /// steps to 0.8.
        /// </summary>
        private float GetEndAlpha(CameraPropertyData pdata0, CameraPropertyData pdata1)
        {
            if (pdata0.Enable)
            {
                return pdata1.Alpha;
            }
            return 0;
        }

        /// <summary>
        /// A disabled key counts as alpha 0, so it is plotted on the baseline.
        /// </summary>
        private float GetStartAlpha(CameraPropertyData pdata)
        {
            if (pdata.Enable)
            {
                return pdata.Alpha;
            }
            return 0;
        }

        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // Draws nothing when framedata is null. Tracks with StageID above 0 defer to the base
            // class.
            if (this.framedata != null)
            {
                if (this.StageID > 0)
                {
                    return base.OnPaintKeyFrame(e, posY, leftframe, rightframe);
                }
                if (-this.Parent.Location.Y < this.PositionY + this.Height &&
                    this.PositionY <= this.Parent.Parent.Height - this.Parent.Location.Y)
                {
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    int leftIndex = 0;
                    // Camera keys are drawn on the top row, each at (frame + 1) * key width -
                    // Position + SplitterDistance, using the selected or normal brush.
                    leftIndex = Sequencer.GetFrameNumber<CameraFrameData>(this.framedata, leftframe);
                    int rightIndex = Sequencer.GetFrameNumber<CameraFrameData>(this.framedata, rightframe);
                    for (int i = leftIndex; i <= rightIndex; i++)
                    {
                        e.Graphics.TranslateTransform((this.framedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance,
                            posY + SequenceControl.KeyFrameSize.Height / 2f - 1f);
                        if (this.framedata[i].Selected)
                        {
                            e.Graphics.FillPath(SequenceControl.selectedKeyframeBrush, SequenceControl.keyframePath);
                        }
                        else
                        {
                            e.Graphics.FillPath(SequenceControl.keyframeBrush, SequenceControl.keyframePath);
                        }
                        e.Graphics.DrawPath(SequenceControl.keyframePen, SequenceControl.keyframePath);

                        // Resetting after every key keeps the translations from adding up across
                        // keys.
                        e.Graphics.ResetTransform();
                    }
                    // The visible camera key range is stored for the base class's hit tests.
                    this.LeftIndex = leftIndex;
                    this.RightIndex = rightIndex;

                    leftIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, leftframe);
                    rightIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, rightframe);
                    for (int i = leftIndex; i <= rightIndex; i++)
                    {
                        // Property keys use the same X formula, but sit EntireHeight lower, on the
                        // second row.
                        e.Graphics.TranslateTransform((this.propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance,
                            posY + SequenceControl.KeyFrameSize.Height / 2f + EntireHeight - 1f);
                        if (this.propframedata[i].Selected)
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
                    this.PropLeftIndex = leftIndex;
                    this.PropRightIndex = rightIndex;
                }
            }
            return Height;
        }

        /// <summary>
        /// x is an absolute frame and Moved.X the last accepted one, so the offset is relative to
        /// the previous accepted step. The move happens only if every selected key passes the
        /// neighbour check for both key kinds.
        /// </summary>
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (selectedFramedata.Count > 0 || selectedPropFramedata.Count > 0)
            {
                selectedFramedata.Sort();
                selectedPropFramedata.Sort();
                bool flag = true;
                int tmpi;
                long offset = x - Moved.X;
                if (offset < 0)//左に移動
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        tmpi = selectedFramedata[i];
                        // A key may move left only if its left neighbour stays strictly earlier or
                        // is itself selected. Index 0 has no neighbour, so selecting it blocks any
                        // left move. For example, with keys at 0, 10 and 20 and 10 selected, an
                        // offset of -9 is allowed but -10 is refused.
                        flag &= (tmpi > 0 && framedata[tmpi - 1].frameNumber < framedata[tmpi].frameNumber + offset) || selectedFramedata.Contains(tmpi - 1);
                    }
                    for (int i = 0; i < this.selectedPropFramedata.Count; i++)
                    {
                        tmpi = selectedPropFramedata[i];
                        flag &= (tmpi > 0 && propframedata[tmpi - 1].frameNumber < propframedata[tmpi].frameNumber + offset) || selectedPropFramedata.Contains(tmpi - 1);
                    }
                }
                else//右に移動
                {
                    // Moving right checks the camera keys and property keys against their right
                    // neighbours.
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        tmpi = selectedFramedata[i];
                        // A key may move right only if it is the last key, its right neighbour
                        // stays strictly later, or that neighbour is also selected.
                        flag &= (tmpi + 1 >= framedata.Count || framedata[tmpi + 1].frameNumber > framedata[tmpi].frameNumber + offset) || selectedFramedata.Contains(tmpi + 1);
                    }
                    for (int i = 0; i < this.selectedPropFramedata.Count; i++)
                    {
                        tmpi = selectedPropFramedata[i];
                        flag &= (tmpi + 1 >= propframedata.Count || propframedata[tmpi + 1].frameNumber > propframedata[tmpi].frameNumber + offset) || selectedPropFramedata.Contains(tmpi + 1);
                    }
                }
                if (flag)
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        // Index 0 is skipped, so the first key of each list stays where it is even
                        // when it is selected.
                        if (selectedFramedata[i] > 0)
                        {
                            Model.MoveKeyFrame(0, StageID, selectedFramedata[i], offset);
                        }
                    }
                    for (int i = 0; i < this.selectedPropFramedata.Count; i++)
                    {
                        if (selectedPropFramedata[i] > 0)
                        {
                            CameraObject.MovePropertyKeyFrame(selectedPropFramedata[i], offset);
                        }
                    }
                    // Moved advances only on a successful move, so a refused drag is measured from
                    // the last accepted frame next time.
                    Moved = new PointL(x, 0);
                }
                return flag;
            }
            return false;
        }

        public override void MultiplyTimeline(long start, long end, float rate)
        {
            Model.MultiplyTimeLine(0, StageID, start, end, rate);
        }

        public override void RemoveSelectedKeyFrames()
        {
            // Refreshes both index lists from the flags first, because the removal acts on the
            // current selection.
            this.UpdataSelectedList();
            if (this.selectedFramedata.Count > 0 || this.selectedPropFramedata.Count > 0)
            {
                this.selectedPropFramedata.Sort();
                this.selectedFramedata.Sort();
                // The model removes the selected keys of this stage, and the local lists are
                // cleared afterwards.
                Model.RemoveSelectedKeyFrame(0, StageID);
                this.selectedFramedata.Clear();
                this.selectedPropFramedata.Clear();
            }
        }

        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // Only camera keys are set here, and boneid is not checked. An index past the end is
            // ignored.
            if (modelid == Model.ID && stageid == this.StageID)
            {
                if (index < this.framedata.Count)
                {
                    this.selectedFramedata.Add(index);
                    this.framedata[index].Selected = true;
                }
            }
            // This runs even when the ids did not match, so any selection already on the track
            // marks it as selected.
            if (this.selectedFramedata.Count + this.selectedPropFramedata.Count > 0)
            {
                this.Selected = true;
                this.OnChangeSelectStatus();
            }
        }

        public override void SelectTitle(int modelid, int boneid, int stageid)
        {
            if (modelid == Model.ID && stageid == this.StageID)
            {
                this.Selected = true;
                this.OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// Copies interpolation curves from fdata onto each selected camera key. A component is
        /// copied only when its A point's X is 0 or more, so a negative X leaves that component of
        /// the key as it was.
        /// </summary>
        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            this.UpdataSelectedList();
            if (this.selectedFramedata.Count > 0 && fdata is CameraFrameData)
            {
                CameraFrameData cfd = fdata as CameraFrameData;
                foreach (int index in this.selectedFramedata)
                {
                    // The edit is made on the object Clone returns, and that object replaces the
                    // list slot.
                    CameraFrameData dat = this.framedata[index].Clone();
                    if (cfd.interopRoteA.X >= 0)
                    {
                        dat.interopRoteA = cfd.interopRoteA;
                        dat.interopRoteB = cfd.interopRoteB;
                    }
                    if (cfd.interopMoveA.X >= 0)
                    {
                        dat.interopMoveA = cfd.interopMoveA;
                        dat.interopMoveB = cfd.interopMoveB;
                    }
                    if (cfd.interopDistA.X >= 0)
                    {
                        dat.interopDistA = cfd.interopDistA;
                        dat.interopDistB = cfd.interopDistB;
                    }
                    if (cfd.interopFovA.X >= 0)
                    {
                        dat.interopFovA = cfd.interopFovA;
                        dat.interopFovB = cfd.interopFovB;
                    }
                    this.framedata[index] = dat;
                }
            }
        }

        public override void UpdateSelectedTitles(ModelObject model)
        {
            if (model == Model)
            {
                // A StageID outside the model's stage count leaves Selected unchanged.
                if (this.StageID < model.CurrentSequence.StageCount[0])
                {
                    this.Selected = model.CurrentSequence.GetBoneSelect(0, this.StageID);
                }
            }
        }

        public override CameraFrameData GetZeroKeyFrame(CameraFrameData data)
        {
            // Builds a frame-0 key from the Camera defaults, keeping this track's BoneType and the
            // given key's StageID.
            return new CameraFrameData(BoneType, data.StageID, 0L, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
        }

        /// <summary>
        /// The nested map goes model ID, item type, display name, then an int key. Only entry 0 of
        /// the innermost map is read, so that entry must exist for a matching name.
        /// </summary>
        public override void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            // Resets the shift-click anchor, because this selection does not come from a click.
            LastSelectedFrameIndex = -1;
            foreach (int mKey in selected.Keys)
            {
                if (mKey == this.Model.ID)
                {
                    foreach (FrameItemType fType in selected[mKey].Keys)
                    {
                        if (fType == FrameItemType.CameraProperty)
                        {
                            foreach (string dName in selected[mKey][fType].Keys)
                            {
                                if (dName == this.DisplayName)
                                {
                                    for (int i = 0; i < selected[mKey][fType][dName][0].Count; i++)
                                    {
                                        int j = 0;
                                        // Keys are matched by reference. The loop stops when it
                                        // runs past propframedata.Count, and it does so silently
                                        // through return, which skips the rest of the method along
                                        // with the base call.
                                        while (this.propframedata[j] != selected[mKey][fType][dName][0][i])
                                        {
                                            j++;
                                            if (j >= this.propframedata.Count)
                                            {
                                                return;
                                            }
                                        }
                                        // The Contains check keeps a key that is selected twice
                                        // from being listed twice.
                                        if (!this.selectedPropFramedata.Contains(j))
                                        {
                                            this.selectedPropFramedata.Add(j);
                                            this.propframedata[j].Selected = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Only property keys set Selected here. Camera keys are handled by the base call.
            if (this.selectedPropFramedata.Count > 0)
            {
                this.Selected = true;
                this.OnChangeSelectStatus();
            }
            base.SetSelectedKeyFrames(selected);
        }

        public override bool SelectRange(RectangleL rect)
        {
            bool result = false;
            if (this.propframedata != null)
            {
                // Property keys are considered only when the centre line of their row lies
                // strictly between the rectangle's top and bottom.
                if (this.PositionY + EntireHeight + SequenceControl.KeyFrameSize.Height / 2f < (float)rect.Bottom && this.PositionY + EntireHeight + SequenceControl.KeyFrameSize.Height / 2f > (float)rect.Top)
                {
                    // Pads the frame span by one frame on each side before searching. For example,
                    // rect.Left 150 with a splitter of 100 and a key width of 10 gives (50 / 10) -
                    // 1 = 4.
                    long split = (long)(((float)rect.Left - this.SplitterDistance) / SequenceControl.KeyFrameSize.Width - 1f);
                    if (split < 0)
                    {
                        split = 0;
                    }
                    long tail = (long)((float)rect.Right / SequenceControl.KeyFrameSize.Width + 1f);
                    int tailIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, tail);
                    int baseIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, split);
                    for (int i = baseIndex; i <= tailIndex; i++)
                    {
                        // Each candidate key is selected only if its drawn centre point lies
                        // inside the rectangle.
                        if (rect.Contains((int)((this.propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width + this.SplitterDistance),
                            (int)(PositionY + EntireHeight + SequenceControl.KeyFrameSize.Height / 2f)))
                        {
                            selectedPropFramedata.Add(i);
                            this.propframedata[i].Selected = true;
                            result = true;
                        }
                    }
                }
            }
            this.LastSelectedFrameIndex = -1;
            // Selected reflects the property selection before the base call. RangeSelecting is set
            // only for the duration of the event.
            Selected = this.selectedPropFramedata.Count > 0;
            this.RangeSelecting = true;
            this.OnChangeSelectStatus();
            this.RangeSelecting = false;
            result |= base.SelectRange(rect);
            return result;
        }

        public override void SelectFrameRange(long start, long end, bool all)
        {
            // Acts only on a selected track, or when all tracks are requested.
            if (Selected || all)
            {
                int baseIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, start);
                int tailIndex = Sequencer.GetFrameNumber<CameraPropertyData>(this.propframedata, end);

                if (this.stageid == 0)
                {
                    // Steps past a key before start, so only keys from start to end are selected.
                    if (this.propframedata[baseIndex].FrameNumber < start)
                    {
                        baseIndex++;
                    }
                    // Replaces the earlier property selection rather than adding to it.
                    this.selectedPropFramedata.Clear();
                    this.propframedata.ForEach(delegate(CameraPropertyData fdata)
                    {
                        fdata.Selected = false;
                    });
                    for (int i = baseIndex; i <= tailIndex; i++)
                    {
                        this.selectedPropFramedata.Add(i);
                        this.propframedata[i].Selected = true;
                    }
                }
                base.SelectFrameRange(start, end, all);
            }
        }

        public override void ClearSelections(Point location, bool selectedkeyframe, bool forceselect)
        {
            // The base class handles camera keys first; property keys are handled below.
            base.ClearSelections(location, selectedkeyframe, forceselect);
            if (this.Contains(location))
            {
                if (this.propframedata != null)
                {
                    int tmp;
                    for (int i = 0; i < this.propframedata.Count; i++)
                    {
                        if (forceselect)
                        {
                            // With forceselect, the track's key row centre replaces the mouse Y in
                            // the hit test.
                            tmp = (int)(this.PositionY + SequenceControl.KeyFrameSize.Height / 2f);
                        }
                        else
                        {
                            tmp = location.Y;
                        }
                        // Deselects every property key whose shape does not contain the point, so
                        // only a key under the click keeps its selection.
                        if (!SequenceControl.keyframePath.IsVisible(location.X - ((this.propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance),
                            tmp - PositionY - EntireHeight - SequenceControl.KeyFrameSize.Height / 2f))
                        {
                            if (selectedPropFramedata.Contains(i))
                            {
                                this.selectedPropFramedata.Remove(i);
                                this.propframedata[i].Selected = false;
                            }
                        }
                    }
                    // Selected can only turn on here: it stays true if it was true, and otherwise
                    // becomes true when a property key is still selected.
                    this.Selected = this.Selected | (this.selectedPropFramedata.Count > 0 || (this.Selected && !SystemController.DeselectEmptyClick));
                    this.OnChangeSelectStatus();
                }
            }
            else
            {
                // A click outside the track clears all of its property key selection.
                this.selectedPropFramedata.Clear();
                this.propframedata.ForEach(delegate(CameraPropertyData fdata)
                {
                    fdata.Selected = false;
                });
                if (selectedkeyframe)
                {
                    // A click in the title column deselects the track. Elsewhere it is deselected
                    // only when DeselectEmptyClick is set.
                    if (location.X < SplitterDistance)
                    {
                        Selected = false;
                    }
                    else
                    {
                        Selected = Selected && !SystemController.DeselectEmptyClick;
                    }
                    this.OnChangeSelectStatus();
                }
            }
        }

        protected override bool OnSequenceMouseDown2nd(MouseEventArgs e, bool modifiedkey, bool forceselect, out MouseDownInfo mdinfo)
        {
            if (this.propframedata != null)
            {
                int tmp;
                // Tests only the range stored by painting and stops at the first index outside the
                // list.
                for (int i = this.PropLeftIndex; i <= this.PropRightIndex; i++)
                {
                    if (i < 0 || i >= this.propframedata.Count)
                    {
                        break;
                    }
                    if (forceselect)
                    {
                        tmp = (int)(this.PositionY + SequenceControl.KeyFrameSize.Height / 2f);
                    }
                    else
                    {
                        tmp = e.Location.Y;
                    }
                    if (SequenceControl.keyframePath.IsVisible(e.Location.X - ((this.propframedata[i].FrameNumber + 1L) * SequenceControl.KeyFrameSize.Width - this.Position + SplitterDistance),
                        tmp - PositionY - EntireHeight - SequenceControl.KeyFrameSize.Height / 2f))
                    {
                        if (this.propframedata[i].Selected)
                        {
                            // A modifier-click on a selected key removes it from the selection,
                            // and the track stays selected only if other property keys remain.
                            if (modifiedkey)
                            {
                                if (this.selectedPropFramedata.Contains(i))
                                {
                                    this.selectedPropFramedata.Remove(i);
                                }
                                this.Selected = selectedPropFramedata.Count > 0;
                                this.OnChangeSelectStatus();
                                this.propframedata[i].Selected = false;
                                mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                return true;
                            }
                            else
                            {
                                // A plain click on a selected key keeps the selection as it is and
                                // returns a different MouseDownInfo flag than the other branches.
                                Selected = true;
                                this.OnChangeSelectStatus();
                                mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                                return true;
                            }
                        }
                        else
                        {
                            // Shift-click extends the selection from LastSelectedFrameIndex, but
                            // only while that index is still in the property key selection.
                            if ((Control.ModifierKeys & Keys.Shift) > 0 && LastSelectedFrameIndex >= 0)
                            {
                                if (this.selectedPropFramedata.Contains(this.LastSelectedFrameIndex))
                                {
                                    int tmp1, tmp2;
                                    // Orders the two ends so the loop runs upward. For example, an
                                    // anchor at 7 and a click on 3 select 3 through 7. The anchor
                                    // itself is not moved.
                                    if (i < LastSelectedFrameIndex)
                                    {
                                        tmp1 = i;
                                        tmp2 = LastSelectedFrameIndex;
                                    }
                                    else
                                    {
                                        tmp1 = LastSelectedFrameIndex;
                                        tmp2 = i;
                                    }
                                    for (int j = tmp1; j <= tmp2; j++)
                                    {
                                        if (!this.selectedPropFramedata.Contains(j))
                                        {
                                            this.selectedPropFramedata.Add(j);
                                        }
                                        this.propframedata[j].Selected = true;
                                    }
                                    mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                    return true;
                                }
                            }
                            // A plain click on an unselected key adds it without clearing the
                            // others here, and makes it the new shift anchor.
                            Selected = true;
                            this.LastSelectedFrameIndex = i;
                            this.OnChangeSelectStatus();
                            this.selectedPropFramedata.Add(i);
                            this.propframedata[i].Selected = true;
                            mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                            return true;
                        }
                    }
                }
            }

            // No property key was hit, so the caller can try other targets.
            mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
            return false;
        }

        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            // A click on the title selects the track, repaints the parent and raises the title
            // mouse-down event.
            if (this.Contains(e.Location))
            {
                Selected = true;
                this.OnChangeSelectStatus();
                this.Parent.Refresh();
                OnTitleMouseDownEvent(e);
                // A right-click without a modifier shows the context menu and skips the base
                // handling.
                if (!modifiedkey && e.Button == MouseButtons.Right)
                {
                    this.OnShowContextMenu(e);
                    return new MouseDownInfo(SequenceMouseDownType.Title, true, true);
                }
                return base.OnTitleMouseDown(e, modifiedkey);
            }
            else
            {
                // The base handler still runs for clicks outside the track, but its result is
                // replaced with a miss.
                base.OnTitleMouseDown(e, modifiedkey);
                return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
            }
        }

        public override string DisplayName
        {
            get
            {
                // For stage 0, a renamed camera shows CameraObject.ChangedName.
                // SetSelectedKeyFrames matches names against this value.
                if (this.StageID == 0 && this.CameraObject.NameChanged)
                {
                    return CameraObject.ChangedName;
                }
                else
                {
                    return base.DisplayName;
                }
            }
            protected set
            {
                base.DisplayName = value;
            }
        }

        public override int Height
        {
            get
            {
                // A stage-0 track is the stored key row height plus EntireHeight, which makes room
                // for the property row. The setter stores the height without that extra.
                if (this.StageID > 0)
                {
                    return base.Height;
                }
                return base.Height + EntireHeight;
            }
            protected set
            {
                base.Height = value;
            }
        }

        public CameraKeyType SelectedType { get; set; }

        public SequenceFolder Folder;
    }
}
