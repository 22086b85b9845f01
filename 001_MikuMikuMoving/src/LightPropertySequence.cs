/*
 * Holds light property keyframes and returns them with no blending, so a value holds until the
 * next keyframe. Seek and GetProperty clone the keyframe at the index Sequencer.GetFrameNumber
 * gives for the frame. DefaultEnable comes from the constructor and fills every default and reset
 * keyframe.
 */
namespace MikuMikuMoving
{
    class LightPropertySequence : PropertySequence<LightPropertyData>
    {
        /// <summary>
        /// This is the enable value given to every keyframe made by GetDefaultFrame, ClearFrames
        /// and ClearAllData.
        /// </summary>
        protected bool DefaultEnable
        {
            get; set;
        }
        public LightPropertySequence(bool _defaultenable) : base(FrameItemType.LightProperty)
        {
            DefaultEnable = _defaultenable;
        }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return new LightPropertyData(-1,0, DefaultEnable);
        }

        public override void ClearFrames()
        {
            // The list must be non-empty. The new frame-0 keyframe keeps the old first keyframe's
            // ModelID.
            int id = propdatalist[0].ModelID;
            propdatalist.Clear();
            propdatalist.Add(new LightPropertyData(id,0, DefaultEnable));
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
            // Unlike the camera sequence, ModelID is kept here and Propdata is not reassigned.
            propdatalist.Add(new LightPropertyData(id, 0, DefaultEnable));
        }

        public override void Seek(double frame)
        {
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            Propdata = ((LightPropertyData)propdatalist[idx].Clone());
            Position = frame;
        }

        private void SetValueProperty(double frame, int idx)
        {
        }


        public override PropertyData GetProperty(float frame)
        {
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            // Neither Propdata nor Position changes here.
            var ret = (LightPropertyData)propdatalist[idx].Clone();
            return ret;
        }
    }
}
