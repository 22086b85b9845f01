/*
 * Lets plugins read and edit one scene-wide keyframe: self-shadow distance and depth, gravity
 * direction and strength, and noise. The handle keeps only an index. Each access goes to
 * Controller.ProjectObject.propSequence.propdatalist[Index], a single unlayered list for the whole
 * project. Lookups are repeated on every call, so the handle reflects whatever key is at that slot
 * now. Only the FrameNumber setter checks its input; the gravity direction is converted with
 * CommonAPI.ConvertTo, and everything else passes through unchanged.
 */
using System;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// シーンフレームのクラスです。
    /// </summary>
    public class CSceneFrameData : MikuMikuPlugin.ISceneFrameData
    {
        /// <summary>
        /// Kept so each access reaches the project's current property sequence.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Slot in the project's property list. Slot 0 is the earliest scene key.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Needs no object ID, because there is one project-level property sequence; the index is
        /// not checked here.
        /// </summary>
        internal CSceneFrameData(SystemController _controller, int _index) { Controller = _controller; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // An out-of-range Index throws from the list indexer here and in every other
                // accessor.
                return Controller.ProjectObject.propSequence.propdatalist[Index].FrameNumber;
            }

            set
            {
                // The first scene key cannot be moved; its setter ignores the value.
                if (Index > 0)
                {
                    var Mo = Controller.ProjectObject.propSequence;
                    // The last key only has to stay after its predecessor.
                    if (Index == Mo.propdatalist.Count - 1)
                    {
                        // Example: predecessor at 100 means any value of 101 or more is stored.
                        if (value >= Mo.propdatalist[Index - 1].FrameNumber + 1)
                        {
                            Controller.ProjectObject.propSequence.propdatalist[Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // With neighbours at 100 and 120, values 101 to 119 are stored, and 100 or
                        // 120 are ignored, keeping frames unique and in Index order.
                        if (value >= Mo.propdatalist[Index - 1].FrameNumber + 1 && value < Mo.propdatalist[Index + 1].FrameNumber)
                        {
                            Controller.ProjectObject.propSequence.propdatalist[Index].FrameNumber = value;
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
                return Controller.ProjectObject.propSequence.propdatalist[Index].Selected;
            }

            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].Selected = value;
            }
        }

        /// <summary>
        /// 影範囲距離を取得または設定します。
        /// </summary>
        public float SelfShadowDistance
        {
            get
            {
                return Controller.ProjectObject.propSequence.propdatalist[Index].SelfShadowDistance;
            }
            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].SelfShadowDistance = value;
            }
        }

        /// <summary>
        /// 影濃さを取得または設定します。
        /// </summary>
        public float SelfShadowDeep
        {
            get
            {
                return Controller.ProjectObject.propSequence.propdatalist[Index].SelfShadowDeep;
            }
            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].SelfShadowDeep = value;
            }
        }

        /// <summary>
        /// 重力方向ベクトルを取得または設定します。
        /// </summary>
        public DxMath.Vector3 GravityDirection
        {
            get
            {
                // The gravity vector is converted to the plugin's Vector3 on read and back on
                // write; Gravity below holds the strength separately as a plain float.
                return CommonAPI.ConvertTo(Controller.ProjectObject.propSequence.propdatalist[Index].GravityVector);
            }
            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].GravityVector = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 重力の強さ（距離）を取得または設定します。
        /// </summary>
        public float Gravity
        {
            get
            {
                return Controller.ProjectObject.propSequence.propdatalist[Index].Gravity;
            }
            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].Gravity = value;
            }
        }

        /// <summary>
        /// パーティクルノイズの状態を取得または設定します。
        /// </summary>
        public bool Noise
        {
            get
            {
                return Controller.ProjectObject.propSequence.propdatalist[Index].Noise;
            }
            set
            {
                Controller.ProjectObject.propSequence.propdatalist[Index].Noise = value;
            }
        }
    }
}
