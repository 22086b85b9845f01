/*
 * Base keyframe for property tracks: it adds a frame number to FrameData and supplies the Clone
 * and FrameDataClone pair that each subclass overrides to return a copy of its own type. Both
 * constructors set Type to AccessoryProperty, which the camera and light property keys overwrite
 * in their own constructors.
 */
using System;

namespace MikuMikuMoving
{
    [Serializable]
    class PropertyData : FrameData
    {
        public long frameNumber;

        public PropertyData()
            : base()
        {
            ModelID = -1;
            this.Type = FrameItemType.AccessoryProperty;
            this.frameNumber = 0;
        }
        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        public PropertyData(int _modelid, long _frameNumber)
            : base()
        {
            ModelID = _modelid;
            this.Type = FrameItemType.AccessoryProperty;
            this.frameNumber = _frameNumber;
        }

        /// <summary>
        /// クローンを作成
        /// </summary>
        /// <returns></returns>
        public virtual PropertyData Clone()
        {
            // Copies only ModelID, frame number and selection; subclasses override this to add
            // their own fields.
            return new PropertyData(ModelID, frameNumber){
                Selected = this.Selected
            };
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        public override long FrameNumber
        {
            get
            {
                return this.frameNumber;
            }
            set
            {
                this.frameNumber = value;
            }
        }

        public override string Name
        {
            get
            {
                return "Property";
            }
            // Assigned names are discarded, so subclasses that forward to base.Name also lose the
            // value.
            set
            {
            }
        }

    }
}
