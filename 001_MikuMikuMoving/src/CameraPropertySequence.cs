/*
 * Keeps camera property keyframes and builds the camera property state for any frame. Seek and
 * GetProperty both take a keyframe index from Sequencer.GetFrameNumber and clone that keyframe.
 * SetValueProperty then blends Alpha and the dynamic FOV values linearly toward the next keyframe.
 * The clearing methods first read index 0 and then leave a single frame-0 keyframe, so the list is
 * never left empty.
 */
using System;
using System.Linq;

namespace MikuMikuMoving
{
    class CameraPropertySequence : PropertySequence<CameraPropertyData>
    {
        public CameraPropertySequence():base(FrameItemType.CameraProperty)
        {
        }

        public override void ClearFrames()
        {
            // Index 0 is read before the list is cleared, so the list must hold at least one
            // keyframe. The new frame-0 keyframe keeps that ModelID.
            int id = propdatalist[0].ModelID;
            propdatalist.Clear();
            propdatalist.Add(new CameraPropertyData(id,0, true, true, 1, true, false, 0.1f, 1.0f));
        }

        public override void ClearFrames(int boneindex, int stageid)
        {
            ClearFrames();
        }

        public override void ClearAllData()
        {
            int id = propdatalist[0].ModelID;
            base.ClearAllData();
            propdatalist.Clear();
            var pdata= new CameraPropertyData(-1,0, true, true, 1, true, false, 0.1f, 1.0f);
            propdatalist.Add(pdata);
            // The fresh keyframe also becomes the current Propdata.
            Propdata = pdata;
        }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return new CameraPropertyData(-1,0, true, true, 1, true, false, 0.1f, 1.0f);
        }


        public override void Seek(double frame)
        {
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            Propdata = ((CameraPropertyData)propdatalist[idx].Clone());
            // Seek updates the current state, while GetProperty only returns a value.
            SetValueProperty(Propdata, frame, idx);
            Position = frame;
        }
        private void SetValueProperty(CameraPropertyData data, double frame, int idx)
        {

            if (idx + 1 < propdatalist.Count)
            {
                // For example, with keyframes at 10 and 20, frame 15 gives a rate of 5/10 = 0.5.
                // An Alpha moving from 0 to 1 then becomes 0.5.
                float rate = (float)(frame - propdatalist[idx].frameNumber) / (propdatalist[idx + 1].frameNumber - propdatalist[idx].frameNumber);
                data.Alpha= propdatalist[idx].Alpha + (propdatalist[idx + 1].Alpha - propdatalist[idx].Alpha) * rate;
                // When both keyframes share a frame number, 0/0 yields NaN, and Alpha falls back
                // to 1.
                if (float.IsNaN(data.Alpha)) data.Alpha = 1;
                data.DynamicFovRate = propdatalist[idx].DynamicFovRate + (propdatalist[idx + 1].DynamicFovRate - propdatalist[idx].DynamicFovRate) * rate;
                data.DynamicFovCoefficient = propdatalist[idx].DynamicFovCoefficient + (propdatalist[idx + 1].DynamicFovCoefficient - propdatalist[idx].DynamicFovCoefficient) * rate;
                return;
            }
            // At or past the last keyframe there is no extrapolation, so the values stay at that
            // keyframe's.
            data.Alpha = propdatalist[idx].Alpha;
        }

        public override PropertyData GetProperty(float frame)
        {
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            // Propdata and Position are left unchanged here.
            var ret = (CameraPropertyData)propdatalist[idx].Clone();
            SetValueProperty(ret, frame, idx);
            return ret;
        }
    }
}
