/*
 * Holds one keyframe of the screen filter settings: filter type, an interpolation flag, a tone
 * curve and fade and H, S and V values. The tone curve is kept both as control points and as a
 * 256-entry table, and the fade has a colour and an amount. The empty constructor sets starting
 * values, and the full one stores its arguments, keeping the list and array by reference. Clone
 * builds a new control-point list and a new 256-entry table before calling the full constructor,
 * so edits to the copy's curve leave the original alone. Name always reports the static
 * PropertyName.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// プロパティデータのフレームひとつ分に相当する情報
    /// </summary>
    [Serializable]
    class FilterPropertyData : PropertyData
    {
        public static string PropertyName = "フィルタ";
        public static string PropertyEnglishName = "Filter";

        /// <summary>
        /// ポストエフェクト
        /// </summary>
        public FilterType FilterType;
        /// <summary>
        /// 補間するか
        /// </summary>
        public bool Interpolation;

        public List<PointF> ToneCurveControlPoints;
        public float[] ToneCurveValues;
        public Color3 FadeColor;
        public float FadeValue;
        public float HValue;
        public float SValue;
        public float VValue;



        public FilterPropertyData()
            : base(-1, 0)
        {
            FilterType = FilterType.None;
            Interpolation = true;

            ToneCurveControlPoints = new List<PointF>();
            ToneCurveControlPoints.Add(new PointF(0.0f, 0.0f));
            ToneCurveControlPoints.Add(new PointF(127.0f, 127.0f));
            // Indexed 0 to 255; every entry starts at 0.
            ToneCurveValues = new float[256];
            FadeColor = new Color3(0.0f, 0.0f, 0.0f);
            FadeValue = 0.0f;
            HValue = 1.0f;
            SValue = 1.0f;
            VValue = 1.0f;
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        public FilterPropertyData(int _modelid, long _frameNumber, FilterType _filtertype, bool _interpolation, List<PointF> _toneCurveControlPoints, float[] _toneCurveValues, Color3 _fadeColor, float _fadeValue, float _hValue, float _lValue, float _sValue)
            : base(_modelid, _frameNumber)
        {
            FilterType = _filtertype;
            Interpolation = _interpolation;

            ToneCurveControlPoints = _toneCurveControlPoints;
            ToneCurveValues = _toneCurveValues;
            FadeColor = _fadeColor;
            FadeValue = _fadeValue;
            HValue = _hValue;
            SValue = _lValue;
            VValue = _sValue;
        }

        public override PropertyData Clone()
        {
            List<PointF> tcp = new List<PointF>();
            for(int i = 0; i < ToneCurveControlPoints.Count; i++){
                tcp.Add(ToneCurveControlPoints[i]);
            }
            // The new table is always 256 long and is filled from the current table index by
            // index.
            float[] tcv = new float[256];
            for (int i = 0; i < ToneCurveValues.Length; i++)
            {
                tcv[i] = ToneCurveValues[i];
            }

            return new FilterPropertyData(ModelID, frameNumber, FilterType, Interpolation, tcp, tcv, FadeColor, FadeValue, HValue, SValue, VValue){
                Selected = Selected
            };

        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        public override string Name
        {
            get
            {
                return PropertyName;
            }
            // base.Name resolves to PropertyData's empty setter, so an assigned name is dropped.
            set
            {
                base.Name = value;
            }
        }

    }
}
