/*
 * Represents one bone keyframe: bone name, stage, frame number, position, rotation quaternion, a
 * spline flag and a physics flag. It also holds A/B interpolation control points for X, Y and Z
 * movement and for rotation. Both constructors seed all four pairs from
 * SystemController.DefaultInterpol and set ModelID to -1. Clone goes through the full constructor
 * and then restores ModelID, the eight interpolation points and Selected. The equality operators
 * compare only bone name and frame number.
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
    class MotionFrameData : FrameData
    {
        public string boneName;
        public long frameNumber;
        public Vector3 position;
        public Quaternion quaternion;
        public bool bSpline;
        public bool physics;
        public Point interpolXA;
        public Point interpolXB;
        public Point interpolYA;
        public Point interpolYB;
        public Point interpolZA;
        public Point interpolZB;
        public Point interpolRA;
        public Point interpolRB;

        public MotionFrameData()
            : base()
        {
            ModelID = -1;
            StageID = 0;
            this.Type = FrameItemType.Bone;
            this.boneName = "";
            this.frameNumber = 0;
            this.position = Vector3.Zero;
            // Identity rather than a zero quaternion, so the default key applies no rotation.
            this.quaternion = Quaternion.Identity;
            this.bSpline = false;
            this.physics = true;
            interpolXA = SystemController.DefaultInterpol.InterpolA;
            interpolXB = SystemController.DefaultInterpol.InterpolB;
            // The Y, Z and rotation pairs copy the X pair, so all channels start with one curve.
            interpolYA = interpolXA;
            interpolYB = interpolXB;
            interpolZA = interpolXA;
            interpolZB = interpolXB;
            interpolRA = interpolXA;
            interpolRB = interpolXB;
        }

        /// <summary>
        /// 独自ボーンのキーフレームを初期化
        /// </summary>
        /// <param name="_bonename"></param>
        /// <param name="_frameNumber"></param>
        /// <param name="_position"></param>
        /// <param name="_quaternion"></param>
        /// <param name="_physics"></param>
        public MotionFrameData(string _bonename, int _stage, long _frameNumber, Vector3 _position, Quaternion _quaternion, bool _bspline, bool _physics)
            : base()
        {
            ModelID = -1;
            StageID = _stage;
            this.Type = FrameItemType.Bone;
            this.boneName = _bonename;
            this.frameNumber = _frameNumber;
            this.position = _position;
            this.quaternion = _quaternion;
            this.bSpline = _bspline;
            this.physics = _physics;
            interpolXA = SystemController.DefaultInterpol.InterpolA;
            interpolXB = SystemController.DefaultInterpol.InterpolB;
            interpolYA = interpolXA;
            interpolYB = interpolXB;
            interpolZA = interpolXA;
            interpolZB = interpolXB;
            interpolRA = interpolXA;
            interpolRB = interpolXB;
        }

        /// <summary>
        /// 補間情報のコピー
        /// </summary>
        /// <param name="fdata"></param>
        public void CopyInterpols(MotionFrameData fdata) {
            this.interpolXA = fdata.interpolXA;
            this.interpolXB = fdata.interpolXB;
            this.interpolYA = fdata.interpolYA;
            this.interpolYB = fdata.interpolYB;
            this.interpolZA = fdata.interpolZA;
            this.interpolZB = fdata.interpolZB;
            this.interpolRA = fdata.interpolRA;
            this.interpolRB = fdata.interpolRB;
        }

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>自分のクローン</returns>
        public MotionFrameData Clone()
        {
            // StageID travels through the constructor. ModelID and the interpolation points do
            // not, so they are set again here.
            return new MotionFrameData(boneName, StageID, frameNumber, position, quaternion, bSpline, physics) {
                ModelID = this.ModelID,
                interpolXA = this.interpolXA,
                interpolXB = this.interpolXB,
                interpolYA = this.interpolYA,
                interpolYB = this.interpolYB,
                interpolZA = this.interpolZA,
                interpolZB = this.interpolZB,
                interpolRA = this.interpolRA,
                interpolRB = this.interpolRB,
                Selected = this.Selected
            };
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        /// <summary>
        /// Keys with the same bone name and frame number compare equal whatever their pose. For
        /// example, the same bone at frame 10 with two different rotations gives true.
        /// </summary>
        public static bool operator ==(MotionFrameData left, MotionFrameData right)
        {
            return (left.boneName == right.boneName && left.frameNumber == right.frameNumber);
        }

        public static bool operator !=(MotionFrameData left, MotionFrameData right)
        {
            // Negation of ==: true when either the frame number or the bone name differs.
            return (left.frameNumber != right.frameNumber || left.boneName != right.boneName);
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
            // Renaming a key rewrites boneName, so it also changes what == compares.
            set
            {
                this.boneName = value;
            }

        }
    }
}
