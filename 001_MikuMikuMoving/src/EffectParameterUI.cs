using System;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// ＵＩオプション付きのパラメータ
    /// </summary>
    class EffectParameterUI : EffectParameter
    {
        public string UIName { get; protected set; } = String.Empty;
        public string Help { get; protected set; } = String.Empty;
        public UIType UIType { get; protected set; } = UIType.None;
        new public object DefaultValue = null;
        public object MinValue { get; protected set; } = null;
        public object MaxValue { get; protected set; } = null;
        public bool Visible { get; protected set; } = true;

        public int DecimalPlaces { get; protected set; } = 0;

        // FXからEffectParameterUIを作成時にあわせてMMEParameterも代入する
        public MMEParameter Parameter { get; protected set; } = null;

        /// <summary>
        /// 指定の値まで表示できるよう、小数点有効桁数を決定
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        private int GetScale(object price)
        {
            // This drops trailing zeros and counts the digits after the dot. For example, "0.250"
            // gives 2 and "10" gives 0. A whole number like "100." would become "1" first.
            // Scientific notation such as "1E-05" gives 0.
            string p = price.ToString().TrimEnd('0');
            int dot_i = p.IndexOf('.');
            if (dot_i == -1)
            {
                return 0;
            }

            // .の後の字数＝小数点以下の桁数
            return p.Substring(dot_i + 1).Length;
        }

        /// <summary>
        /// タイプの取得
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="anno"></param>
        /// <param name="valuetype"></param>
        /// <returns></returns>
        protected static object GetValue(Effect effect, EffectHandle anno, ParamValueType valuetype)
        {
            // Types that are not listed return null. Callers must handle null as "unsupported".
            switch (valuetype)
            {
                case ParamValueType.Int:
                    return effect.GetValue<int>(anno);
                case ParamValueType.Float:
                    return effect.GetValue<float>(anno);
                case ParamValueType.Float2:
                    return effect.GetValue<Vector2>(anno);
                case ParamValueType.Float3:
                    return effect.GetValue<Vector3>(anno);
                case ParamValueType.Float4:
                    return effect.GetValue<Vector4>(anno);
                case ParamValueType.Boolean:
                    return effect.GetValue<Boolean>(anno);
                case ParamValueType.String:
                    return effect.GetString(anno);
            }
            return null;
        }
    }
}
