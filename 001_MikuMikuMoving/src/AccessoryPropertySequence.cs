/*
 * Stores the accessory's scale and alpha keyframes and resolves them at any frame, including
 * fractional frames. Seek and GetProperty share one path: Sequencer.GetFrameNumber picks a
 * keyframe index, that keyframe is cloned, and SetValueProperty blends scale and alpha toward the
 * next key. Each clear leaves a single frame-0 entry that keeps the first entry's model ID, so the
 * list must hold at least one entry before a clear.
 */
using System;
using System.Linq;

namespace MikuMikuMoving
{
    // アクセサリプロパティシーケンス
    class AccessoryPropertySequence : PropertySequence<AccessoryPropertyData>
    {
        public AccessoryPropertySequence()
            : base(FrameItemType.AccessoryProperty)
        {
        }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            // The default frame takes no value from name, stageid or frame, and uses model ID -1.
            return new AccessoryPropertyData(-1, 0, true, false, false, 1f, 1f);
        }

        public override void ClearFrames()
        {
            int _modelID = propdatalist[0].ModelID;
            propdatalist.Clear();
            propdatalist.Add(new AccessoryPropertyData(_modelID, 0, true, false, false, 1f, 1f));
        }

        public override void ClearFrames(int boneindex, int stageid)
        {
            // The bone and stage arguments are ignored because accessory properties keep a single
            // list.
            ClearFrames();
        }

        public override void ClearAllData()
        {
            int _modelID = propdatalist[0].ModelID;
            base.ClearAllData();
            propdatalist.Clear();
            propdatalist.Add(new AccessoryPropertyData(_modelID, 0, true, false, false, 1f, 1f));
        }

        public override void Seek(double frame)
        {
            int i = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            Propdata = (AccessoryPropertyData)propdatalist[i].Clone();
            SetValueProperty(Propdata, frame, i);
            Position = frame;
        }

        private void SetValueProperty(AccessoryPropertyData data, double frame, int idx)
        {
            if (idx + 1 < propdatalist.Count)
            {
                float rt = 0;
                // Linear ratio between this key and the next, e.g. keys at 10 and 30 with frame 20
                // give rt = 10 / 20 = 0.5, so a scale of 1 to 2 yields 1.5.
                rt = (float)(frame - propdatalist[idx].frameNumber) / (propdatalist[idx + 1].frameNumber - propdatalist[idx].frameNumber);

                data.scale = propdatalist[idx].scale + ((propdatalist[idx + 1].scale - propdatalist[idx].scale) * rt);
                data.alpha = propdatalist[idx].alpha + ((propdatalist[idx + 1].alpha - propdatalist[idx].alpha) * rt);
            }
            else
            {
                // Past the last key, values are held at that key rather than extrapolated.
                data.scale = propdatalist[idx].scale;
                data.alpha = propdatalist[idx].alpha;
            }
        }

        public override PropertyData GetProperty(float frame)
        {
            int i = Sequencer.GetFrameNumber(propdatalist, (long)frame);

            AccessoryPropertyData data = (AccessoryPropertyData)propdatalist[i].Clone();
            SetValueProperty(data, frame, i);
            return data;
        }
    }
}
