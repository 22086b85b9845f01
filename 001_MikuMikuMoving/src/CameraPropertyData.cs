/*
 * Holds one keyframe of camera properties: enable and perspective flags, an alpha, an effect
 * switch, dynamic field-of-view settings and an optional related model and bone. The constructor
 * marks the item as CameraProperty, and Clone passes the values back through that constructor and
 * copies the selection state.
 */
using System;

namespace MikuMikuMoving
{
    /// <summary>
    /// モーションデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class CameraPropertyData : PropertyData
    {
        public bool Enable;
        public bool Perspective;
        public float Alpha;
        public bool EnableEffect;
        public bool DynamicFov;
        public float DynamicFovRate;
        public float DynamicFovCoefficient;
        public int RelatedModelID;
        public int RelatedBoneID;

        /// <summary>
        /// The related model and bone default to -1 when omitted.
        /// </summary>
        public CameraPropertyData(int _modelid, long _frameNumber, bool _enable, bool _perspective, float _alpha, bool _enableeffect, bool _dynamicFov, float _dynamicFovRate, float _dynamicFovCoefficient, int _relatedModel = -1, int _relatedBone = -1)
        {
            // No base constructor is named, so PropertyData() runs first and sets Type and
            // frameNumber, which are then overwritten here.
            this.ModelID = -1;
            this.Type = FrameItemType.CameraProperty;
            this.frameNumber = _frameNumber;
            this.Enable = _enable;
            this.Perspective = _perspective;
            this.Alpha = _alpha;
            this.EnableEffect = _enableeffect;
            this.DynamicFov = _dynamicFov;
            this.DynamicFovRate = _dynamicFovRate;
            this.DynamicFovCoefficient = _dynamicFovCoefficient;
            this.RelatedModelID = _relatedModel;
            this.RelatedBoneID = _relatedBone;
        }

        public override PropertyData Clone()
        {
            return new CameraPropertyData(ModelID, frameNumber, Enable, Perspective, Alpha, EnableEffect, DynamicFov, DynamicFovRate, DynamicFovCoefficient, RelatedModelID, RelatedBoneID){
                 Selected = this.Selected
            };
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }
    }
}
