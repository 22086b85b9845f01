/*
 * Lets plugins read and edit one light keyframe through a handle that stores only coordinates.
 * Each access looks up Controller.RenderPanel.lightlist[LightID], casts its current sequence to
 * LightSequence, and indexes motiondata[0][LayerID][Index]. Because the lookup is repeated every
 * time, the handle follows whatever keyframe currently occupies that slot. Positions and
 * interpolation points pass through CommonAPI.ConvertTo, and colours through
 * CommonAPI.ConvertToColor. The FrameNumber setter is the only member that rejects input, and it
 * keeps keys in strictly increasing frame order.
 */
using System;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// ライトフレームのクラスです。
    /// </summary>
    public class CLightFrameData : MikuMikuPlugin.ILightFrameData
    {
        /// <summary>
        /// Re-resolved on each access, so the handle never holds a reference to the keyframe object
        /// itself.
        /// </summary>
        internal SystemController Controller;
        /// <summary>
        /// Layer inside the light's motion data, always reached through first index 0.
        /// </summary>
        internal int LayerID;
        /// <summary>
        /// Slot in the layer list, not a frame number. Slot 0 is the earliest key.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Selects which entry of RenderPanel.lightlist every property reads and writes.
        /// </summary>
        internal int LightID { get; set; }
        /// <summary>
        /// No validation here; a bad light, layer or index throws only when a property is first
        /// used.
        /// </summary>
        internal CLightFrameData(SystemController _controller, int _id, int _layerID, int _index) { Controller = _controller; LightID = _id; LayerID = _layerID; Index = _index; }

        /// <summary>
        /// 選択中のフレームのフレーム番号を取得または設定します
        /// </summary>
        public long FrameNumber
        {
            get
            {
                // A null result from the LightSequence cast makes this access throw
                // NullReferenceException, as in every property of this class.
                return (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].FrameNumber;
            }

            set
            {
                // The earliest key cannot be moved; assignments to Index 0 are ignored without
                // error.
                if (Index > 0)
                {
                    // Current frame numbers of the neighbouring keys set the bounds for the new
                    // value.
                    var Mo = Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence;
                    // Bounds are read from the same layer the write goes to.
                    if (Index == Mo.motiondata[0][LayerID].Count - 1)
                    {
                        // Last key: any value at least one past the previous key is accepted.
                        // Example: previous key at 30 accepts 31 and up.
                        if (value >= Mo.motiondata[0][LayerID][Index - 1].FrameNumber + 1)
                        {
                            (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].FrameNumber = value;
                        }
                    }
                    else
                    {
                        // Middle key: the value must satisfy prev + 1 <= value < next. With
                        // neighbours 30 and 40, only 31 to 39 are written; anything else is
                        // silently ignored.
                        if (value >= Mo.motiondata[0][LayerID][Index - 1].FrameNumber + 1 && value < Mo.motiondata[0][LayerID][Index + 1].FrameNumber)
                        {
                            (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].FrameNumber = value;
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
                return (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].Selected;
            }

            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].Selected = value;
            }
        }

        /// <summary>
        /// ライトの位置を取得または設定します。
        /// </summary>
        public DxMath.Vector3 Position
        {
            get
            {
                // Converted with CommonAPI.ConvertTo on read, and back again on write.
                return CommonAPI.ConvertTo((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].position);
            }
            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].position = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// ライトの色を取得または設定します。
        /// </summary>
        public DxMath.Vector3 Color
        {
            get
            {
                // Uses ConvertToColor rather than ConvertTo for the colour field, in both
                // directions.
                return CommonAPI.ConvertToColor((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].color);
            }
            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].color = CommonAPI.ConvertToColor(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolPosA
        {
            get
            {
                // Position and colour each have A and B interpolation fields on the same keyframe,
                // all converted through CommonAPI.ConvertTo like this one.
                return CommonAPI.ConvertTo((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopPosA);
            }

            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopPosA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolPosB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopPosB);
            }

            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopPosB = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolColorA
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopColorA);
            }

            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopColorA = CommonAPI.ConvertTo(value);
            }
        }

        /// <summary>
        /// 補間曲線情報を取得または設定します
        /// </summary>
        public MikuMikuPlugin.InterpolatePoint InterpolColorB
        {
            get
            {
                return CommonAPI.ConvertTo((Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopColorB);
            }

            set
            {
                (Controller.RenderPanel.lightlist[LightID].CurrentSequence as LightSequence).motiondata[0][LayerID][Index].interopColorB = CommonAPI.ConvertTo(value);
            }
        }
    }
}
