/*
 * Timeline track for one light keyframe sequence, identified by a stage number and bound to a
 * LightObject. Double-clicking registers a keyframe both in the model's current sequence for this
 * stage and in the light's propSequence. Moves are sent to the model with this track's stage;
 * removal and timeline scaling are sent with fixed zero identifiers. Tracks with a non-zero stage
 * draw their own indented title showing the zero-padded stage number. Interpolation edits copy the
 * position and colour curves from a template LightFrameData into the selected keyframes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class LightSequenceTrack : SequenceTrack<LightFrameData>
    {
        public LightObject LightObject { get; protected set; }

        protected int stageid;
        /// <summary>
        /// Setting the stage also refreshes the title text as three digits, so 7 becomes "007".
        /// </summary>
        public int StageID
        {
            get
            {
                return this.stageid;
            }
            set
            {
                this.stageid = value;
                this.StageName = this.stageid.ToString("000");
            }
        }
        public SequenceFolder Folder;

        public override FrameItemType TrackType
        {
            get
            {
                return FrameItemType.Light;
            }
        }
        public LightSequenceTrack(SequencePanel parent, LightObject lightObj, int stage, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList)
            : base(parent, name, engname, titleBg, trackBg, selectedList)
        {
            this.LightObject = lightObj;
            this.Height = (int)(SequenceControl.KeyFrameSize.Height);
            // Assigned through the property so StageName is filled too.
            this.StageID = stage;
        }
        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            // Copying is delegated to the light object, with zeros passed for its two identifiers.
            return this.LightObject.GetSelectedKeyFrames(0, 0, force);
        }
        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Y > this.PositionY && e.Y < this.PositionY + this.Height)
            {
                // Same pixel-to-frame conversion as the other tracks: offset by scroll and title
                // width, shifted half a keyframe, then truncated.
                long framenumber = (long)((e.Location.X + this.Position - this.SplitterDistance - SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
                int index = Sequencer.GetFrameNumber(this.framedata, framenumber);
                if (framenumber <= 0 || framenumber == this.framedata[index].FrameNumber)
                {
                    return;
                }
                this.Selected = true;
                this.OnChangeSelectStatus();

                this.OnStartRegistFrame();
                // Both the stage sequence and the light's property sequence get a keyframe at this
                // frame, so the two stay aligned.
                this.Model.CurrentSequence.RegistSpecifiedFrame(0, this.StageID, framenumber);
                this.LightObject.propSequence.RegistSpecifiedFrame(0, 0, framenumber);
                this.OnRegistedFrame();
            }
        }
        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            // Stage 0 keeps the base title; every other stage draws the custom one below.
            if (this.StageID == 0)
            {
                return base.PaintTitle(e, posY);
            }
            // Drawing is skipped when the track lies wholly above the scrolled view or starts
            // below its bottom, but Height is still returned so the caller keeps advancing its
            // layout.
            if (-this.Parent.Location.Y >= this.PositionY + this.Height)
            {
                return this.Height;
            }
            if (this.PositionY > this.Parent.Parent.Height - this.Parent.Location.Y)
            {
                return this.Height;
            }
            // A Bitmap needs a positive width, so nothing is drawn while the title column is
            // collapsed.
            if (this.SplitterDistance <= 0)
            {
                return this.Height;
            }

            // The title is composed off-screen at origin 0 and then drawn at posY through a
            // temporary transform.
            Bitmap bitmap = new Bitmap(this.SplitterDistance, this.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // Fill and text are indented 8 pixels per Paragraph level; level 2 starts the fill at
            // 22 and the text at 28.
            g.FillRectangle(new SolidBrush(this.TitleBackColor), 6 + Paragraph * 8, 0, this.SplitterDistance - (6 + Paragraph * 8), this.Height);
            g.DrawString(this.StageName, this.font, this.textBrush, new PointF((float)(12 + Paragraph * 8), 0f));
            g.DrawLine(Pens.DimGray, 0, this.Height - 1, this.SplitterDistance - 1, this.Height - 1);
            g.DrawLine(Pens.DimGray, 0, 0, 0, this.Height - 1);
            g.DrawLine(Pens.DimGray, this.SplitterDistance - 1, 0, this.SplitterDistance - 1, this.Height - 1);
            g.Dispose();

            e.Graphics.TranslateTransform(0, posY);
            e.Graphics.DrawImage(bitmap, 0, 0);
            e.Graphics.ResetTransform();

            bitmap.Dispose();

            return this.Height;
        }
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (this.selectedFramedata.Count > 0)
            {
                this.selectedFramedata.Sort();

                bool move = true;
                int target_frame;

                long mx = x - this.Moved.X;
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
                        move &= (target_frame + 1 >= this.framedata.Count || this.framedata[target_frame + 1].frameNumber > this.framedata[target_frame].frameNumber + mx)
                            || this.selectedFramedata.Contains(target_frame + 1);
                    }
                }

                if (move)
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        if (this.selectedFramedata[i] > 0)
                        {
                            // Unlike the character and morph tracks, each shift is done by the
                            // model for this stage instead of by cloning locally; index 0 is still
                            // never moved.
                            this.Model.MoveKeyFrame(0, this.StageID, this.selectedFramedata[i], mx);
                        }
                    }
                    this.Moved = new PointL(x, 0);
                }
                return move;
            }
            return false;
        }
        public override void MultiplyTimeline(long start, long end, float rate)
        {
            this.Model.MultiplyTimeLine(0, 0, start, end, rate);
        }
        public override void RemoveSelectedKeyFrames()
        {
            this.UpdataSelectedList();
            if (this.selectedFramedata.Count > 0)
            {
                this.selectedFramedata.Sort();
                this.Model.RemoveSelectedKeyFrame(0, 0);
                this.selectedFramedata.Clear();
            }
        }
        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // Besides the model ID and index range, stageid must equal this track's stage.
            if (modelid == this.Model.ID && stageid == this.StageID && index < this.framedata.Count)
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
        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            // Selected keyframes are cloned, changed and put back; a template that is not a
            // LightFrameData changes nothing.
            UpdataSelectedList();
            if (selectedFramedata.Count > 0 && fdata as LightFrameData != null)
            {
                var iFrameData = fdata as LightFrameData;
                foreach (var index in this.selectedFramedata)
                {
                    var lightFrameData = this.framedata[index].Clone();
                    // A negative X in interopPosA marks the position curve as unset, so existing
                    // position curves are kept.
                    if (iFrameData.interopPosA.X >= 0)
                    {
                        lightFrameData.interopPosA = iFrameData.interopPosA;
                        lightFrameData.interopPosB = iFrameData.interopPosB;
                    }
                    // The colour pair follows the same rule, independently of the position pair.
                    if (iFrameData.interopColorA.X >= 0)
                    {
                        lightFrameData.interopColorA = iFrameData.interopColorA;
                        lightFrameData.interopColorB = iFrameData.interopColorB;
                    }
                    framedata[index] = lightFrameData;
                }
            }
        }
        public override LightFrameData GetZeroKeyFrame(LightFrameData data)
        {
            // The zero keyframe keeps the stage and uses the default position and ambient at frame
            // 0.
            return new LightFrameData(data.StageID, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
        }
        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            // The base handler runs either way; only a press inside the title also raises the
            // title event and reports itself as handled.
            if (this.Contains(e.Location))
            {
                base.OnTitleMouseDown(e, modifiedkey);
                this.OnTitleMouseDownEvent(e);
                return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
            }
            else
            {
                base.OnTitleMouseDown(e, modifiedkey);
                return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
            }
        }
    }
}
