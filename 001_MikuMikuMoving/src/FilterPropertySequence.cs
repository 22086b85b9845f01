/*
 * Keeps a keyframe list of screen filter settings: tone curve, fade color and amount, and H, S and
 * V values. Both Seek and GetProperty pick the key returned by Sequencer.GetFrameNumber for the
 * whole-frame part of the time and clone it. SetValueProperty then blends linearly toward the next
 * key when that key's Interpolation is set. The clear methods always leave one default key, so the
 * list is not empty after them.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    class FilterPropertySequence : PropertySequence<FilterPropertyData>
    {
        /// <summary>
        /// Registers the sequence under FrameItemType.FilterProperty with the base class.
        /// </summary>
        public FilterPropertySequence() : base(FrameItemType.FilterProperty)
        {

        }

        /// <summary>
        /// Returns a default FilterPropertyData.
        /// </summary>
        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            // The name, stage and frame arguments are ignored. Every default is a freshly built
            // FilterPropertyData.
            return new FilterPropertyData();
        }

        /// <summary>
        /// A single default key is kept so that later lookups always have an index to return.
        /// </summary>
        public override void ClearFrames()
        {
            propdatalist.Clear();
            propdatalist.Add(new FilterPropertyData());
        }

        /// <summary>
        /// Bone index and stage id do not matter here. The whole list is reset just as in
        /// ClearFrames().
        /// </summary>
        public override void ClearFrames(int boneindex, int stageid)
        {
            this.ClearFrames();
        }

        public override void ClearAllData()
        {
            base.ClearAllData();

            this.propdatalist.Clear();

            FilterPropertyData pdata = new FilterPropertyData();
            this.propdatalist.Add(pdata);
            // Propdata becomes the same object stored in the list, not a clone, unlike after Seek.
            this.Propdata = pdata;
        }

        public override void Seek(double frame)
        {
            int idx = Sequencer.GetFrameNumber<FilterPropertyData>(propdatalist, (long)frame);
            // Working on a clone keeps interpolation from overwriting the stored key.
            Propdata = (FilterPropertyData)propdatalist[idx].Clone();
            SetValueProperty(Propdata, frame, idx);

            // Position stores the fractional frame, while the key lookup used the truncated value.
            Position = frame;

        }

        private void SetValueProperty(FilterPropertyData pdata, double frame, int idx)
        {
            // The Interpolation flag is read from the earlier key. At the last key there is no
            // next key, so its values are held unchanged.
            if (pdata.Interpolation && (idx + 1) < propdatalist.Count)
            {
                // Example: keys at frames 10 and 20 and a seek to 15 give per = 0.5. FadeValue
                // going from 0 to 1 then yields 0.5.
                float per = (float)(frame - propdatalist[idx].frameNumber) / (propdatalist[idx + 1].frameNumber - propdatalist[idx].frameNumber);

                // Blends tone-curve entries one index at a time, using the length of the earlier
                // key's array.
                for (int i = 0; i < pdata.ToneCurveValues.Length; ++i)
                {
                    pdata.ToneCurveValues[i] = propdatalist[idx].ToneCurveValues[i] + (propdatalist[idx + 1].ToneCurveValues[i] - propdatalist[idx].ToneCurveValues[i]) * per;
                }
                pdata.FadeColor = new Color3(propdatalist[idx].FadeColor.Red + (propdatalist[idx + 1].FadeColor.Red - propdatalist[idx].FadeColor.Red) * per,
                    propdatalist[idx].FadeColor.Green + (propdatalist[idx + 1].FadeColor.Green - propdatalist[idx].FadeColor.Green) * per,
                    propdatalist[idx].FadeColor.Blue + (propdatalist[idx + 1].FadeColor.Blue - propdatalist[idx].FadeColor.Blue) * per);
                pdata.FadeValue = propdatalist[idx].FadeValue + (propdatalist[idx + 1].FadeValue - propdatalist[idx].FadeValue) * per;
                pdata.HValue = propdatalist[idx].HValue + (propdatalist[idx + 1].HValue - propdatalist[idx].HValue) * per;
                pdata.SValue = propdatalist[idx].SValue + (propdatalist[idx + 1].SValue - propdatalist[idx].SValue) * per;
                pdata.VValue = propdatalist[idx].VValue + (propdatalist[idx + 1].VValue - propdatalist[idx].VValue) * per;
            }
        }

        /// <summary>
        /// Performs the same lookup and interpolation as Seek but returns the result, leaving
        /// Propdata and Position unchanged.
        /// </summary>
        public override PropertyData GetProperty(float frame)
        {
            int idx = Sequencer.GetFrameNumber<FilterPropertyData>(propdatalist, (long)frame);
            FilterPropertyData pdata = (FilterPropertyData)propdatalist[idx].Clone();
            SetValueProperty(pdata, frame, idx);
            return pdata;
        }
    }
}
