/*
 * Represents one morph keyframe: a name kept in boneName, a frame number, a weight and one A/B
 * pair of interpolation control points seeded from SystemController.DefaultInterpol. Both
 * constructors put the key on stage 0, so Clone restores StageID, ModelID, the interpolation pair
 * and the selection state in its initializer. CopyInterpols takes only the curve from another key
 * and leaves name, frame and weight alone. Name reads and writes boneName directly.
 */
using System;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// モーフデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class MorphFrameData : FrameData
    {
        public string boneName;
        public long frameNumber;
        public float weight;
        public Point interpolA;
        public Point interpolB;

        public MorphFrameData()
            : base()
        {
            ModelID = -1;
            StageID = 0;
            Type = FrameItemType.Morph;
            this.boneName = "";
            this.frameNumber = 0;
            this.weight = 0.0f;
            interpolA = SystemController.DefaultInterpol.InterpolA;
            interpolB = SystemController.DefaultInterpol.InterpolB;
        }

        /// <summary>
        /// 表情のキーフレームを初期化
        /// </summary>
        /// <param name="_bonename"></param>
        /// <param name="_frameNumber"></param>
        /// <param name="_weight"></param>
        public MorphFrameData(string _bonename, long _frameNumber, float _weight)
            : base()
        {
            ModelID = -1;
            // Unlike the camera, light and bone keys, this key takes no stage argument, so StageID
            // is always 0 after construction.
            StageID = 0;
            Type = FrameItemType.Morph;
            this.boneName = _bonename;
            this.frameNumber = _frameNumber;
            this.weight = _weight;
            interpolA = SystemController.DefaultInterpol.InterpolA;
            interpolB = SystemController.DefaultInterpol.InterpolB;
        }

        /// <summary>
        /// 補間情報のコピー
        /// </summary>
        /// <param name="fdata"></param>
        public void CopyInterpols(MorphFrameData fdata) {
            this.interpolA = fdata.interpolA;
            this.interpolB = fdata.interpolB;
        }

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>自分のクローン</returns>
        public MorphFrameData Clone()
        {
            // StageID must be copied here because the constructor resets it to 0.
            return new MorphFrameData(boneName, frameNumber, weight) {
                ModelID = this.ModelID,
                StageID = this.StageID,
                interpolA = this.interpolA,
                interpolB = this.interpolB,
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
                return this.boneName;
            }
            set
            {
                this.boneName = value;
            }
        }

    }
}
