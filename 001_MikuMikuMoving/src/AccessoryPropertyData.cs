/*
 * Holds one keyframe of accessory properties: it adds an opacity value to the visibility,
 * blending, shadow and scale fields inherited from MotionPropertyData, and keeps exactly one
 * RelatedData entry. Both constructors build that single-entry relatedList. Clone rebuilds the
 * object through the full constructor, then copies the entry and the selection state, so the copy
 * shares no array with the original.
 */
using System;

namespace MikuMikuMoving
{
    [Serializable]
    class AccessoryPropertyData : MotionPropertyData
    {
        /// <summary>
        /// 不透明度
        /// </summary>
        public float alpha;

        public AccessoryPropertyData()
            : base()
        {
            ModelID = -1;
            // RelatedData is a struct, so the new element starts zeroed; its IDs are set to -1
            // explicitly rather than left at 0.
            relatedList = new RelatedData[1];
            relatedList[0].ExternalParentKey = -1;
            relatedList[0].RelatedBoneID = -1;
            relatedList[0].RelatedModelID = -1;
            relatedList[0].Interpol = false;
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        /// <param name="_visible"></param>
        public AccessoryPropertyData(int _modelid, long _frameNumber, bool _visible, bool _addblending, bool _shadow, float _scaling, float _alpha)
            : base(_modelid, _frameNumber)
        {
            visible = _visible;
            addBlending = _addblending;
            shadow = _shadow;
            scale = _scaling;
            alpha = _alpha;
            relatedList = new RelatedData[1];
            relatedList[0].ExternalParentKey = -1;
            relatedList[0].RelatedBoneID = -1;
            relatedList[0].RelatedModelID = -1;
            relatedList[0].Interpol = false;
        }

        /// <summary>
        /// The copy gets its own relatedList array. Only element 0 is copied, which matches the
        /// one-entry array that both constructors create.
        /// </summary>
        public override PropertyData Clone()
        {
            AccessoryPropertyData data = new AccessoryPropertyData(ModelID, frameNumber, visible, addBlending, shadow, scale, alpha);
            // ExternalParentKey is copied too, replacing the -1 set by the constructor.
            data.relatedList[0].ExternalParentKey = relatedList[0].ExternalParentKey;
            data.relatedList[0].RelatedBoneID = relatedList[0].RelatedBoneID;
            data.relatedList[0].RelatedModelID = relatedList[0].RelatedModelID;
            data.relatedList[0].Interpol = relatedList[0].Interpol;
            data.Selected = Selected;
            return data;
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }
    }
}
