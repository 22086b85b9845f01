/*
 * Represents one camera keyframe: camera type, frame number, position, rotation, target rotation,
 * radius and field of view. It also holds an A/B pair of Point control values for each of four
 * interpolated channels (move, rotate, distance, fov). Both constructors seed all four pairs from
 * SystemController.DefaultInterpol, so a new key starts with the same curve on every channel.
 * Clone rebuilds the key through the full constructor and then overwrites the fields that
 * constructor resets. Equality compares only camera type and frame number, and Name is derived
 * from cameraType.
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
    class CameraFrameData : FrameData
    {
        public CameraBoneType cameraType;
        public long frameNumber;
        public Vector3 position;
        public Vector3 rotate;
        public Vector3 targetRote;
        public float radius;
        public float fov;
        public bool spline;
        public Point interopMoveA;
        public Point interopMoveB;
        public Point interopRoteA;
        public Point interopRoteB;
        public Point interopDistA;
        public Point interopDistB;
        public Point interopFovA;
        public Point interopFovB;

        public CameraFrameData()
            : base()
        {
            ModelID = -1;
            StageID = 0;
            Type = FrameItemType.Camera;
            this.cameraType = CameraBoneType.Camera;
            this.frameNumber = 0;
            this.spline = false;
            this.position = Vector3.Zero;
            this.rotate = Vector3.Zero;
            this.targetRote = Vector3.Zero;
            // Only the move pair reads the shared default; the other three pairs copy it, and
            // Point is a struct, so each field holds its own value.
            interopMoveA = SystemController.DefaultInterpol.InterpolA;
            interopMoveB = SystemController.DefaultInterpol.InterpolB;
            interopRoteA = interopMoveA;
            interopRoteB = interopMoveB;
            interopDistA = interopMoveA;
            interopDistB = interopMoveB;
            interopFovA = interopMoveA;
            interopFovB = interopMoveB;
        }

        /// <summary>
        /// カメラのキーフレーム情報を初期化
        /// </summary>
        /// <param name="_cameraType"></param>
        /// <param name="_frameNumber"></param>
        /// <param name="_position"></param>
        /// <param name="_rotate"></param>
        /// <param name="_targetRote"></param>
        /// <param name="_distance"></param>
        /// <param name="_fov"></param>
        public CameraFrameData(CameraBoneType _cameraType, int _stage, long _frameNumber, Vector3 _position, Vector3 _rotate, Vector3 _targetRote, float _distance, float _fov)
            : base()
        {
            ModelID = -1;
            StageID = _stage;
            Type = FrameItemType.Camera;
            this.cameraType = _cameraType;
            this.frameNumber = _frameNumber;
            this.rotate = _rotate;
            this.position = _position;
            this.targetRote = _targetRote;
            // The _distance argument is stored in radius.
            this.radius = _distance;
            this.fov = _fov;
            this.spline = false;
            interopMoveA = SystemController.DefaultInterpol.InterpolA;
            interopMoveB = SystemController.DefaultInterpol.InterpolB;
            interopRoteA = interopMoveA;
            interopRoteB = interopMoveB;
            interopDistA = interopMoveA;
            interopDistB = interopMoveB;
            interopFovA = interopMoveA;
            interopFovB = interopMoveB;
        }

        /// <summary>
        /// 補間情報のコピー
        /// </summary>
        /// <param name="fdata"></param>
        public void CopyInterpols(CameraFrameData fdata)
        {
            interopMoveA = fdata.interopMoveA;
            interopMoveB = fdata.interopMoveB;
            interopRoteA = fdata.interopRoteA;
            interopRoteB = fdata.interopRoteB;
            interopDistA = fdata.interopDistA;
            interopDistB = fdata.interopDistB;
            interopFovA = fdata.interopFovA;
            interopFovB = fdata.interopFovB;
        }

        /// <summary>
        /// クローンを作成
        /// </summary>
        /// <returns>自分のクローン</returns>
        public CameraFrameData Clone()
        {
            // The constructor resets spline to false, ModelID to -1 and the interpolation points
            // to the defaults, so the initializer must restore them. StageID goes through the
            // constructor.
            return new CameraFrameData(cameraType, StageID, frameNumber, position, rotate, targetRote, radius, fov){
                spline = this.spline,
                ModelID = this.ModelID,
                interopMoveA = this.interopMoveA,
                interopMoveB = this.interopMoveB,
                interopRoteA = this.interopRoteA,
                interopRoteB = this.interopRoteB,
                interopDistA = this.interopDistA,
                interopDistB = this.interopDistB,
                interopFovA = this.interopFovA,
                interopFovB = this.interopFovB,
                Selected = this.Selected
            };
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        /// <summary>
        /// Two keys are equal when they share camera type and frame number; position, rotation and
        /// the other values are ignored. For example, two Camera keys at frame 30 with different
        /// positions compare equal.
        /// </summary>
        public static bool operator ==(CameraFrameData left, CameraFrameData right)
        {
            return (left.cameraType == right.cameraType && left.frameNumber == right.frameNumber);
        }

        public static bool operator !=(CameraFrameData left, CameraFrameData right)
        {
            // Negation of ==: true when either the frame number or the camera type differs.
            return (left.frameNumber != right.frameNumber || !(left.cameraType == right.cameraType));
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
                return this.cameraType.ToString();
            }
            // The setter discards the value; the name always comes from cameraType.
            set
            {
            }
        }

    }
}
