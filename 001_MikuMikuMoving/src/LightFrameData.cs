/*
 * Represents one light keyframe: frame number, position and colour, plus A/B interpolation control
 * points for position and for colour. Both constructors mark the item as a Light, set ModelID to
 * -1 and seed both point pairs from SystemController.DefaultInterpol. The parameterless
 * constructor also starts with white (1,1,1) at the origin on stage 0. Clone rebuilds the key
 * through the stage constructor and then restores ModelID, the four interpolation points and the
 * selection state.
 */
using System;
using SlimDX;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// モーションデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class LightFrameData : FrameData
    {
        public long frameNumber;
        public Vector3 position;
        public Color3 color;
        public Point interopPosA;
        public Point interopPosB;
        public Point interopColorA;
        public Point interopColorB;

        public LightFrameData()
            : base()
        {
            ModelID = -1;
            StageID = 0;
            Type = FrameItemType.Light;
            this.frameNumber = 0;
            this.position = Vector3.Zero;
            this.color = new Color3(1, 1, 1);
            interopPosA = SystemController.DefaultInterpol.InterpolA;
            interopPosB = SystemController.DefaultInterpol.InterpolB;
            // The colour pair copies the position pair, so both channels start with the same
            // default curve.
            interopColorA = interopPosA;
            interopColorB = interopPosB;
        }

        /// <summary>
        /// ライトのキーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        /// <param name="_position"></param>
        /// <param name="_color"></param>
        public LightFrameData(int _stage, long _frameNumber, Vector3 _position, Color3 _color)
            : base()
        {
            ModelID = -1;
            StageID = _stage;
            Type = FrameItemType.Light;
            this.frameNumber = _frameNumber;
            this.position = _position;
            this.color = _color;
            interopPosA = SystemController.DefaultInterpol.InterpolA;
            interopPosB = SystemController.DefaultInterpol.InterpolB;
            interopColorA = interopPosA;
            interopColorB = interopPosB;
        }

        /// <summary>
        /// クローンを作成
        /// </summary>
        /// <returns>自分のクローン</returns>
        public LightFrameData Clone()
        {
            // Stage, frame, position and colour go through the constructor; the initializer then
            // overwrites the defaults it set.
            return new LightFrameData(StageID, frameNumber, position, color){
                ModelID = this.ModelID,
                interopPosA = this.interopPosA,
                interopPosB = this.interopPosB,
                interopColorA = this.interopColorA,
                interopColorB = this.interopColorB,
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
                return "ライト";
            }
            // Assigned names are discarded; the getter always returns its fixed string.
            set
            {
            }
        }

    }

}
