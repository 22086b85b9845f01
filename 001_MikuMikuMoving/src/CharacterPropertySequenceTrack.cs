/*
 * Timeline track for a character's property keyframes, one keyframe row high. A drag may not carry
 * a selected keyframe past an unselected neighbour. When it is allowed, the frame numbers are
 * rewritten in framedata. Double-click registration, removal and timeline scaling are handed to
 * the Character model and its propSequence. Selection is kept twice: as indices in
 * selectedFramedata and as each keyframe's Selected flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class CharacterPropertySequenceTrack : SequenceTrack<CharacterPropertyData>
    {
        public override FrameItemType TrackType
        {
            get
            {
                return FrameItemType.CharacterProperty;
            }
        }
        public CharacterPropertySequenceTrack(SequencePanel parent,string name, string engname, Color titleBg, Color trackBg, List<int> selectedList)
            : base(parent,name,engname,titleBg,trackBg,selectedList)
        {
            this.Height = (int)(SequenceControl.KeyFrameSize.Height);
        }
        /// <summary>
        /// x is the total horizontal drag offset in frames and Moved.X is the part already applied,
        /// so mx is the step still to apply; Moved.X 3 and x 5 give mx 2.
        /// </summary>
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (this.selectedFramedata.Count > 0)
            {
                this.selectedFramedata.Sort();

                bool move = true;
                int target_frame;

                long mx = x - this.Moved.X;
                CharacterPropertyData tmpfdata;
                // Moving left, each selected keyframe must stay after its left neighbour unless
                // that neighbour is selected and moves with it; a selected index 0 has no left
                // neighbour, so any leftward step is refused.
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
                    // Moving right, the next keyframe must stay ahead unless it is selected or
                    // there is none. Example: selected frames 10 and 20 with an unselected 25 next
                    // and mx 6: 26 is not below 25, so nothing moves.
                    for (int target = 0; target < this.selectedFramedata.Count; target++)
                    {
                        target_frame = this.selectedFramedata[target];
                        move &= (target_frame + 1 >= this.framedata.Count || this.framedata[target_frame + 1].frameNumber > this.framedata[target_frame].frameNumber + mx)
                            || this.selectedFramedata.Contains(target_frame + 1);
                    }
                }

                // The whole step is applied or none of it; on refusal Moved keeps its value, so
                // the next call measures from the same origin.
                if (move)
                {
                    for (int i = 0; i < this.selectedFramedata.Count; i++)
                    {
                        // Index 0 is never shifted, so the first keyframe keeps its frame.
                        if (this.selectedFramedata[i] > 0)
                        {
                            tmpfdata = (CharacterPropertyData)this.framedata[this.selectedFramedata[i]].Clone();

                            tmpfdata.frameNumber += mx;
                            this.framedata[this.selectedFramedata[i]] = tmpfdata;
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
            (this.Model as Character).MultiplyPropTimeLine(start, end, rate);
        }
        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Y > this.PositionY && e.Y < this.PositionY + this.Height)
            {
                // Mouse X becomes a frame: add the scroll Position, subtract the title width and
                // half a keyframe, divide by keyframe width and truncate; width 10, X 250,
                // Position 0, SplitterDistance 100 give 14.
                long framenumber = (long)((e.Location.X + this.Position - this.SplitterDistance - SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
                int index = Sequencer.GetFrameNumber(this.framedata, framenumber);
                // Nothing is registered at frame 0 or below, or where the keyframe found for that
                // frame already sits on it.
                if (framenumber <= 0 || framenumber == this.framedata[index].FrameNumber)
                {
                    return;
                }
                this.Selected = true;
                this.OnChangeSelectStatus();

                this.OnStartRegistFrame();
                (this.Model as Character).propSequence.RegistSpecifiedFrame(0, 0, framenumber);
                this.OnRegistedFrame();
            }
        }
        public override void RemoveSelectedKeyFrames()
        {
            this.UpdataSelectedList();
            if (this.selectedFramedata.Count > 0)
            {
                this.selectedFramedata.Sort();
                this.Model.RemoveSelectedKeyFrame(-1, -1);
                this.selectedFramedata.Clear();
            }
        }
        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // Only the model ID and the index range are checked; boneid and stageid are ignored by
            // this track.
            if (modelid == this.Model.ID && index < this.framedata.Count)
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
            return;
        }
        public override CharacterPropertyData GetZeroKeyFrame(CharacterPropertyData data)
        {
            // A blank keyframe whose ikEnableList and relatedList lengths match the given one.
            return new CharacterPropertyData(data.ikEnableList.Length, data.relatedList.Length);
        }
    }
}
