/*
 * Holds one keyframe with a single Enable flag for the light; the constructor marks it as
 * LightProperty, and Clone copies the flag and the selection state.
 */
using System;

namespace MikuMikuMoving
{
    /// <summary>
    /// モーションデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class LightPropertyData : PropertyData
    {
        public bool Enable;

        public LightPropertyData(int _modelid, long _frameNumber, bool _enable)
        {
            // PropertyData() runs first implicitly; the Type and frameNumber it sets are
            // overwritten here.
            this.ModelID = -1;
            this.Type = FrameItemType.LightProperty;
            this.frameNumber = _frameNumber;
            this.Enable = _enable;
        }

        public override PropertyData Clone()
        {
            return new LightPropertyData(ModelID, frameNumber, Enable){
                 Selected = this.Selected
            };
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }
    }

}
