/*
 * Timeline track for an accessory's property key frames, one key-frame cell tall. Frames on it can
 * be selected and removed through the model. Moving reports false, and timeline scaling and
 * interpolation copying do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace MikuMikuMoving
{
    class AccPropertySequenceTrack : SequenceTrack<AccessoryPropertyData>
    {
        public override FrameItemType TrackType
        {
            get
            {
                return FrameItemType.AccessoryProperty;
            }
        }

        public AccPropertySequenceTrack(SequencePanel parent, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList) : base(parent, name, engname, titleBg, trackBg, selectedList)
        {
            Height = (int)SequenceControl.KeyFrameSize.Height;
        }

        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            return false;
        }

        public override void MultiplyTimeline(long start, long end, float rate)
        {
        }

        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // Only the model id and index bound are checked, so the bone and stage arguments never
            // filter anything here. The select-status event fires whenever the selection list is
            // non-empty, even when this call added nothing.
            if (modelid == Model.ID && index < framedata.Count)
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

        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
        }

        public override void RemoveSelectedKeyFrames()
        {
            UpdataSelectedList();
            if (selectedFramedata.Count > 0)
            {
                selectedFramedata.Sort();

                // Removal is handed to the model with bone and stage both 0. The sorted local
                // index list is cleared only after the model call returns.
                Model.RemoveSelectedKeyFrame(0, 0);

                selectedFramedata.Clear();
            }
        }

        public override AccessoryPropertyData GetZeroKeyFrame(AccessoryPropertyData data)
        {
            // The passed frame is ignored, and a new property frame is built on each call.
            return new AccessoryPropertyData(-1, 0, true, false, false, 1, 1);
        }
    }
}
