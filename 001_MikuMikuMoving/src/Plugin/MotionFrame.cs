/*
 * Lets plugins read and edit single bone-motion keyframes and morph keyframes of a model through
 * lightweight handles. Each handle stores coordinates only. CMotionFrameData reaches
 * motiondata[BoneID][LayerID][Index], and CMorphFrameData reaches morphdata[MorphID][Index], which
 * has no layers. In both, the path starts from Controller.ObjectList[ModelID].CurrentSequence cast
 * to MotionSequence. Every getter and setter repeats the full lookup, so a handle follows whatever
 * keyframe currently occupies its slot, including after the current sequence is replaced.
 * Positions, quaternions and interpolation points are converted through CommonAPI.ConvertTo in
 * both directions. FrameNumber is the only setter that rejects values, and it keeps each key list
 * in strictly increasing frame order.
 */
using System;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// モーションフレームのクラスです。
    /// </summary>
    public class CMotionFrameData : MikuMikuPlugin.IMotionFrameData
    {
        /// <summary>
        /// Kept so each property re-resolves the model's current sequence.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Slot in the per-bone, per-layer key list, not a frame number. Slot 0 is the earliest
        /// key.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Index into Controller.ObjectList selecting the model.
        /// </summary>
        internal int ModelID { get; set; }
        /// <summary>
        /// First index into motiondata, selecting the bone's key lists.
        /// </summary>
        internal int BoneID { get; set; }
        /// <summary>
        /// Second index into motiondata, selecting the layer within the bone.
        /// </summary>
        internal int LayerID { get; set; }
        /// <summary>
        /// Only records the coordinates. Invalid model, bone, layer or index values throw on first
        /// property access, not here.
        /// </summary>
        internal CMotionFrameData(SystemController _controller, int _id, int _boneId, int _layerid, int _index) { Controller = _controller; ModelID = _id; BoneID = _boneId; LayerID = _layerid; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // If the current sequence is not a MotionSequence, the as-cast yields null and the
                // access throws NullReferenceException. Every property of both classes here
                // accesses its keyframe this way.
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].FrameNumber;
            }

            set
            {
                // The earliest key of a bone layer is fixed; setting FrameNumber on Index 0 does
                // nothing and raises no error.
                if (Index > 0)
                {
                    // The neighbouring keys' frame numbers are read from this sequence to bound
                    // the new value.
                    var Mo = Controller.ObjectList[ModelID].CurrentSequence as MotionSequence;
                    // The last key has only a left neighbour, so it can move arbitrarily far right
                    // as long as it stays after that neighbour.
                    if (Index == Mo.motiondata[BoneID][LayerID].Count - 1)
                    {
                        // Example: previous key at frame 0 means any value of 1 or more is
                        // written.
                        if (value >= Mo.motiondata[BoneID][LayerID][Index - 1].FrameNumber + 1)
                        {
                            (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // Middle keys must satisfy prev + 1 <= value < next. With neighbours at 0
                        // and 15, values 1 to 14 are written and others are ignored silently, so
                        // keys stay unique and sorted by Index.
                        if (value >= Mo.motiondata[BoneID][LayerID][Index - 1].FrameNumber + 1 && value < Mo.motiondata[BoneID][LayerID][Index + 1].FrameNumber)
                        {
                            (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].FrameNumber = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定フレームが選択中かどうかを取得または設定します
        /// </summary>
        public bool Selected
        {
            get
            {
                // The flag is on the stored keyframe, so selecting through one handle is seen by
                // any other handle at the same coordinates.
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].Selected;
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].Selected = value;
            }
        }

        /// <summary>
        /// ボーンの位置を取得します。
        /// </summary>
        public DxMath.Vector3 Position
        {
            get
            {
                // Converted between the plugin Vector3 and the stored position on every read and
                // write.
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].position);
            }
            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].position = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// ボーンの回転角度をクォータニオン形式で取得します
        /// </summary>
        public DxMath.Quaternion Quaternion
        {
            get
            {
                // The rotation is kept as a quaternion in both forms; only the type is converted,
                // not the representation.
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].quaternion);
            }
            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].quaternion = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolXA
        {
            get
            {
                // The X, Y and Z axes and the rotation each have A and B interpolation fields on
                // the same keyframe. All eight use CommonAPI.ConvertTo in both directions like
                // this one.
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolXA);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolXA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolXB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolXB);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolXB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolYA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolYA);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolYA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolYB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolYB);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolYB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolZA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolZA);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolZA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolZB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolZB);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolZB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolRA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolRA);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolRA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolRB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolRB);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][Index].interpolRB = CommonAPI.ConvertTo(value);
            }
        }
    }

    /// <summary>
    /// モーフフレームのクラスです。
    /// </summary>
    public class CMorphFrameData : MikuMikuPlugin.IMorphFrameData
    {
        /// <summary>
        /// Kept so each access re-resolves the model's current sequence.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Slot in the morph's key list. Slot 0 is the earliest key.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Index into Controller.ObjectList selecting the model.
        /// </summary>
        internal int ModelID { get; set; }
        /// <summary>
        /// First index into morphdata, selecting the morph's key list.
        /// </summary>
        internal int MorphID { get; set; }
        /// <summary>
        /// Takes no layer, because morph keys are indexed only by morph and slot. Nothing is
        /// validated here.
        /// </summary>
        internal CMorphFrameData(SystemController _controller, int _id, int _morphId, int _index) { Controller = _controller; ModelID = _id; MorphID = _morphId; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // Uses the same null-cast behaviour as the motion frames: a sequence that is not a
                // MotionSequence makes this throw.
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].FrameNumber;
            }

            set
            {
                // The first morph key is fixed; writes to Index 0 are ignored.
                if (Index > 0)
                {
                    var Mo = Controller.ObjectList[ModelID].CurrentSequence as MotionSequence;
                    // The last key is bounded only by its predecessor.
                    if (Index == Mo.morphdata[MorphID].Count - 1)
                    {
                        // Example: predecessor at frame 3 means 4 or higher is written.
                        if (value >= Mo.morphdata[MorphID][Index - 1].FrameNumber + 1)
                        {
                            (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // Middle keys must lie strictly between neighbours. With neighbours at 3
                        // and 6, only 4 and 5 are written, which keeps frame numbers unique and
                        // ordered.
                        if (value >= Mo.morphdata[MorphID][Index - 1].FrameNumber + 1 && value < Mo.morphdata[MorphID][Index + 1].FrameNumber)
                        {
                            (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].FrameNumber = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定フレームが選択中かどうかを取得または設定します
        /// </summary>
        public bool Selected
        {
            get
            {
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].Selected;
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].Selected = value;
            }
        }

        /// <summary>
        /// モーフの割合を取得または設定します。
        /// </summary>
        public float Weight
        {
            get
            {
                // Stored and returned as a plain float; the setter does not clamp the weight.
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].weight;
            }
            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].weight = value;
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolA
        {
            get
            {
                // The morph key has one A and one B interpolation field, both converted through
                // CommonAPI.ConvertTo in each direction.
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].interpolA);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].interpolA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].interpolB);
            }

            set
            {
                (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][Index].interpolB = CommonAPI.ConvertTo(value);
            }
        }
    }
}
