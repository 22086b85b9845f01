/*
 * Lets plugins read and edit one camera keyframe through a live handle. The constructor stores
 * only the controller and the keyframe's coordinates (layer and index). Every getter and setter
 * walks from Controller.CameraObject.CurrentSequence down to motiondata[0][LayerID][Index] at the
 * moment it runs. Nothing is cached, so a handle always shows whatever keyframe now sits at that
 * position. Inserting or removing earlier keys in the layer makes the same handle address a
 * different key. Most setters write straight through, converting plugin math types with
 * CommonAPI.ConvertTo. Only FrameNumber checks its input, and Perspective reads the camera's
 * separate property list.
 */
using System;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// カメラフレームのクラスです。
    /// </summary>
    public class CCameraFrameData : MikuMikuPlugin.ICameraFrameData
    {
        /// <summary>
        /// Kept so each access re-resolves the camera's current sequence instead of holding a
        /// reference to one keyframe.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Layer inside the camera motion data. Every motion access takes first index 0 and then
        /// this layer.
        /// </summary>
        internal int LayerID;
        /// <summary>
        /// Position of the keyframe in its layer list, not a frame number. The FrameNumber setter
        /// keeps the list in strictly increasing frame order, so Index 0 is the earliest key.
        /// </summary>
        internal int Index;

        internal int CameraID { get; set; }
        /// <summary>
        /// Only stores the coordinates and validates nothing. An out-of-range layer or index
        /// surfaces later as an exception on the first property access.
        /// </summary>
        internal CCameraFrameData(SystemController _controller, int _id, int _layerID, int _index) { Controller = _controller; CameraID = _id; LayerID = _layerID; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // The as-cast yields null when the current sequence is not a CameraSequence, and
                // the member access then throws NullReferenceException. The same holds for every
                // property below that casts this way.
                return (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].FrameNumber;
            }

            set
            {
                // The first key (Index 0) is never moved. Any value assigned to it is dropped
                // without error, so a layer's earliest key keeps its frame number.
                if (Index > 0)
                {
                    // Neighbouring keys' frame numbers give the allowed range, which keeps the
                    // layer strictly increasing.
                    var Mo = Controller.CameraObject.CurrentSequence as CameraSequence;
                    // The last key has no right neighbour, so its only bound is the previous key
                    // and it may move arbitrarily far to the right.
                    if (Index == Mo.motiondata[0][LayerID].Count - 1)
                    {
                        // Example: with the previous key at frame 10, values of 11 or more are
                        // written and 10 or less are silently ignored.
                        if (value >= Mo.motiondata[0][LayerID][Index - 1].FrameNumber + 1)
                        {
                            (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // A middle key must land strictly between its neighbours. With neighbours
                        // at 10 and 20, values 11 through 19 are written, while 10 or 20 are
                        // ignored. So no two keys share a frame and the order by Index stays
                        // valid.
                        if (value >= Mo.motiondata[0][LayerID][Index - 1].FrameNumber + 1 && value < Mo.motiondata[0][LayerID][Index + 1].FrameNumber)
                        {
                            (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].FrameNumber = value;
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
                // The selection flag lives on the stored keyframe itself. The setter changes that
                // keyframe's flag directly rather than a per-handle state.
                return (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].Selected;
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].Selected = value;
            }
        }

        /// <summary>
        /// カメラの位置を取得します。
        /// </summary>
        public DxMath.Vector3 Position
        {
            get
            {
                // Converted to the plugin's DxMath type on every read; the setter converts the
                // given value back with CommonAPI.ConvertTo before storing it.
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].position);
            }
            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].position = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// カメラの回転角度をオイラー角度で取得または設定します
        /// Y軸で回転のため3つのベクトルは同じ値となる。
        /// </summary>
        public DxMath.Vector3 Angle
        {
            get
            {
                // Same two-way conversion as Position, applied to the stored rotate field.
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].rotate);
            }
            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].rotate = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// カメラの位置から注視点までの距離を取得または設定します
        /// </summary>
        public float Radius
        {
            get
            {
                // Stored and returned as a plain float, with no conversion and no range check on
                // the setter.
                return (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].radius;
            }
            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].radius = value;
            }
        }

        /// <summary>
        /// 視野角を取得または設定します
        /// </summary>
        public float Fov
        {
            get
            {
                // Like Radius, any float assigned is stored unchanged.
                return (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].fov;
            }
            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].fov = value;
            }
        }

        /// <summary>
        /// 透視投影状態を取得または設定します
        /// </summary>
        public bool Perspective
        {
            get
            {
                // Reads propSequence.propdatalist rather than motiondata, so LayerID plays no
                // part. Index must also be a valid position in that property list, or the list
                // indexer throws.
                return Controller.CameraObject.propSequence.propdatalist[Index].Perspective;
            }
            set
            {
                Controller.CameraObject.propSequence.propdatalist[Index].Perspective = value;
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolMoveA
        {
            get
            {
                // Each channel (move, rotate, distance, fov) has an A and a B interpolation field
                // on the same keyframe. Every one is converted through CommonAPI.ConvertTo in both
                // directions, following the pattern used here.
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopMoveA);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopMoveA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolMoveB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopMoveB);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopMoveB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolRoteA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopRoteA);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopRoteA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolRoteB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopRoteB);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopRoteB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolDistA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopDistA);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopDistA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolDistB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopDistB);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopDistB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolFovA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopFovA);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopFovA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolFovB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopFovB);
            }

            set
            {
                (Controller.CameraObject.CurrentSequence as CameraSequence).motiondata[0][LayerID][Index].interopFovB = CommonAPI.ConvertTo(value);
            }
        }
    }
}
