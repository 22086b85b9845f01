/*
 * Holds project property keys and interpolates self-shadow distance, self-shadow depth, the
 * gravity vector and gravity between neighbouring keys. Seek stores the result in Propdata and
 * Position. GetProperty computes the same blend into a fresh clone and leaves both untouched. The
 * reset methods leave a single default ProjectPropertyData key.
 */
using System;
using System.Linq;

namespace MikuMikuMoving
{
    class ProjectPropertySequence : PropertySequence<ProjectPropertyData>
    {
        public ProjectPropertySequence()
            : base(FrameItemType.ProjectProperty)
        { }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return new ProjectPropertyData();
        }
        public override void ClearFrames()
        {
            propdatalist.Clear();
            propdatalist.Add(new ProjectPropertyData());
        }
        public override void ClearFrames(int boneindex, int stageid)
        {
            ClearFrames();
        }
        public override void ClearAllData()
        {
            base.ClearAllData();
            propdatalist.Clear();
            ProjectPropertyData pdata = new ProjectPropertyData();
            propdatalist.Add(pdata);
            // Propdata is set to the very instance stored as the key, not to a clone as in Seek.
            Propdata = pdata;
        }
        public override void Seek(double frame)
        {
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            Propdata = (ProjectPropertyData)propdatalist[idx].Clone();
            SetValueProperty(Propdata, frame, idx);
            Position = frame;
        }
        private void SetValueProperty(ProjectPropertyData pdata, double frame, int idx)
        {
            if (idx + 1 < propdatalist.Count)
            {
                // For example, keys at frames 10 and 20 with frame 15 give 0.5, so a
                // SelfShadowDistance going from 100 to 200 comes out as 150.
                float factor = (float)(frame - propdatalist[idx].frameNumber) / (propdatalist[idx + 1].frameNumber - propdatalist[idx].frameNumber);

                pdata.SelfShadowDistance = propdatalist[idx].SelfShadowDistance + (propdatalist[idx + 1].SelfShadowDistance - propdatalist[idx].SelfShadowDistance) * factor;
                pdata.SelfShadowDeep = propdatalist[idx].SelfShadowDeep + (propdatalist[idx + 1].SelfShadowDeep - propdatalist[idx].SelfShadowDeep) * factor;
                pdata.GravityVector = propdatalist[idx].GravityVector + (propdatalist[idx + 1].GravityVector - propdatalist[idx].GravityVector) * factor;
                pdata.Gravity = propdatalist[idx].Gravity + (propdatalist[idx + 1].Gravity - propdatalist[idx].Gravity) * factor;
           
            }
            else
            {
                // No later key exists, so the values of key idx are held.
                pdata.SelfShadowDistance = propdatalist[idx].SelfShadowDistance;
                pdata.SelfShadowDeep = propdatalist[idx].SelfShadowDeep;
                pdata.GravityVector = propdatalist[idx].GravityVector;
                pdata.Gravity = propdatalist[idx].Gravity;
                
            }
        }
        public override PropertyData GetProperty(float frame)
        {
            // Same lookup and blend as Seek, but the result is returned instead of being stored.
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            ProjectPropertyData pdata = (ProjectPropertyData)propdatalist[idx].Clone();
            SetValueProperty(pdata, frame, idx);
            return pdata;
        }
    }
}
