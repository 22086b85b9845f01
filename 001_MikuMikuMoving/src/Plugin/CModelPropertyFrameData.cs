/*
 * Lets plugins read and edit one model-property keyframe, meaning the display, shadow, physics,
 * edge and scale state at a given frame. The handle holds a model ID and an index. Each access
 * casts Controller.ObjectList[ModelID] to Character and reads propSequence.propdatalist[Index], a
 * single list per model with no layers. Values are looked up afresh on every call, so the handle
 * tracks whatever keyframe currently sits at that slot. Only FrameNumber guards its setter; the
 * other properties store what they are given, converting the edge colour with
 * CommonAPI.ConvertToColor.
 */
using System;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// モデルプロパティフレームのクラスです。
    /// </summary>
    public class CModelPropertyFrameData : MikuMikuPlugin.IModelPropertyFrameData
    {
        /// <summary>
        /// Source of ObjectList; kept so each property re-resolves the model and its property
        /// sequence.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Slot in propdatalist, not a frame number. The FrameNumber setter keeps the list ordered
        /// by frame, so slot 0 is the earliest key.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Index into Controller.ObjectList for the model whose property keys are addressed.
        /// </summary>
        internal int ModelID { get; set; }
        /// <summary>
        /// No layer argument, because property keyframes are not split into layers. No bounds are
        /// checked here.
        /// </summary>
        internal CModelPropertyFrameData(SystemController _controller, int _id, int _index) { Controller = _controller; ModelID = _id; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // If the object at ModelID is not a Character, the as-cast gives null and this
                // throws NullReferenceException. Every property here accesses the model this way.
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].FrameNumber;
            }

            set
            {
                // The first property key keeps its frame number; assignments to Index 0 are
                // dropped silently.
                if (Index > 0)
                {
                    var Mo = (Controller.ObjectList[ModelID] as Character).propSequence;
                    // The last key is bounded only on the left by its predecessor.
                    if (Index == Mo.propdatalist.Count - 1)
                    {
                        // Example: predecessor at frame 5 means 6 or higher is written, and 5 or
                        // lower is ignored.
                        if (value >= Mo.propdatalist[Index - 1].FrameNumber + 1)
                        {
                            (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // Middle keys must fall strictly between neighbours. With neighbours at 5
                        // and 8, only 6 and 7 are accepted. This keeps frame numbers unique and
                        // ordered by Index.
                        if (value >= Mo.propdatalist[Index - 1].FrameNumber + 1 && value < Mo.propdatalist[Index + 1].FrameNumber)
                        {
                            (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].FrameNumber = value;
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
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].Selected;
            }

            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].Selected = value;
            }
        }

        /// <summary>
        /// モデルの表示状態を取得または設定します。
        /// </summary>
        public bool Visible
        {
            get
            {
                // The flag is stored directly on the keyframe, with no conversion; the other bool
                // and float properties below follow the same pass-through pattern.
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].visible;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].visible = value;
            }
        }

        /// <summary>
        /// モデルの加算表示状態を取得または設定します。
        /// </summary>
        public bool AddBlending
        {
            get
            {
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].addBlending;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].addBlending = value;
            }
        }

        /// <summary>
        /// モデルの影の表示状態を取得または設定します
        /// </summary>
        public bool Shadow
        {
            get
            {
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].shadow;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].shadow = value;
            }
        }

        /// <summary>
        /// モデルの物理演算状態を取得または設定します。
        /// </summary>
        public bool Physics
        {
            get
            {
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].physics;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].physics = value;
            }
        }

        /// <summary>
        /// モデルの物理演算時の剛体速度緩和オプション状態を取得または設定します。
        /// </summary>
        public bool PhysicsStillMode
        {
            get
            {
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].physicsStillMode;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].physicsStillMode = value;
            }
        }

        /// <summary>
        /// モデルのエッジ太さ状態を取得または設定します。
        /// </summary>
        public float EdgeWidth
        {
            get
            {
                // Any float is accepted; the setter does not clamp or validate.
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].edgeWidth;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].edgeWidth = value;
            }
        }

        /// <summary>
        /// モデルのエッジ色状態を取得または設定します
        /// </summary>
        public DxMath.Vector4 EdgeColor
        {
            get
            {
                // Converts between the plugin's Vector4 and the stored edge colour with
                // ConvertToColor, in both directions.
                return CommonAPI.ConvertToColor((Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].edgeColor);
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].edgeColor = CommonAPI.ConvertToColor(value);
            }
        }

        /// <summary>
        /// モデルの拡大倍率状態を取得または設定します。
        /// </summary>
        public float Scale
        {
            get
            {
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].scale;
            }
            set
            {
                (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].scale = value;
            }
        }

        /// <summary>
        /// FK/IK状態を取得します
        /// </summary>
        public bool[] IkEnableList
        {
            get
            {
                // Returns the array held by the keyframe, so writing its elements changes the
                // stored FK/IK flags even though the property has no setter.
                return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[Index].ikEnableList;
            }
        }
    }
}
