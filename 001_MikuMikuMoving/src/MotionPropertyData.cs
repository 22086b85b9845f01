/*
 * Base of the accessory and character property keyframes, adding visibility, additive blending,
 * shadow, scale and a related-entry array to PropertyData. Its constructors only forward to
 * PropertyData, so relatedList stays null until a subclass sets it.
 */
using System;

namespace MikuMikuMoving
{
    /// <summary>
    /// プロパティデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class MotionPropertyData : PropertyData
    {
        public bool visible;
        public bool addBlending;
        public bool shadow;
        public float scale;
        public RelatedData[] relatedList;

        public MotionPropertyData()
            : base()
        {
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        public MotionPropertyData(int _modelid, long _frameNumber)
            : base(_modelid, _frameNumber)
        {
        }

    }
}
