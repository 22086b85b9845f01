/*
 * Builds the UI description of one effect parameter from its Direct3D description and annotations.
 * The base constructor gets the value type from GetValueType, then the constructor reads the
 * current value through GetValue and scans the annotations, turning UIName, UIHelp, UIWidget,
 * UIMin, UIMax and UIVisible into properties. Missing bounds are filled by Typed, and
 * DecimalPlaces is the largest count of fraction digits among min, max and default, found through
 * Scale and GetScale.
 */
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
        /// <summary>
        /// Public field, unlike the other members, holding the parameter's value at construction,
        /// boxed as the CLR type GetValue picks for ValueType; null when ValueType is None.
        /// </summary>
        new public object DefaultValue = null;
        public object MinValue { get; protected set; } = null;
        public object MaxValue { get; protected set; } = null;
        public bool Visible { get; protected set; } = true;

        /// <summary>
        /// Stays 0 for Int, Boolean and String parameters, because Scale counts digits only for
        /// float and vector values.
        /// </summary>
        public int DecimalPlaces { get; protected set; } = 0;

        // FXからEffectParameterUIを作成時にあわせてMMEParameterも代入する
        public MMEParameter Parameter { get; protected set; } = null;

        /// <summary>
        /// Reads UIName, UIHelp, UIWidget, UIMin, UIMax and UIVisible. Only parameters with a
        /// UIName or UIWidget annotation are shown; min and max default to 0 and 1.
        /// </summary>
        public EffectParameterUI(Effect effect, MMEParameter p)
            : base(p.Name, GetValueType(p.Desc))
        {
            Parameter = p;
            UIName = p.Name;
            // ValueType is already set by the base constructor call, so the value can be read
            // before any annotation is seen.
            DefaultValue = GetValue(effect, p.Handle, ValueType);
            bool hasUI = false;
            for (int a = 0; a < p.Desc.Annotations; a++)
            {
                EffectHandle anno = effect.GetAnnotation(p.Handle, a);
                // Annotation names are matched case-insensitively, so UIName and uiname both
                // count; any other annotation is ignored.
                switch (effect.GetParameterDescription(anno).Name.ToLower())
                {
                    case "uiname": UIName = effect.GetString(anno); hasUI = true; break;
                    case "uihelp": Help = effect.GetString(anno); break;
                    case "uiwidget":
                        UIType t;
                        // A widget name that does not parse leaves UIType unchanged, but the
                        // parameter is still marked as having UI.
                        if (Enum.TryParse(effect.GetString(anno), true, out t)) UIType = t;
                        hasUI = true;
                        break;
                    // Bounds are read with the parameter's own value type, so a float3 parameter
                    // needs float3 UIMin/UIMax annotations.
                    case "uimin": MinValue = GetValue(effect, anno, ValueType); break;
                    case "uimax": MaxValue = GetValue(effect, anno, ValueType); break;
                    case "uivisible": Visible = effect.GetValue<bool>(anno); break;
                }
            }
            // Visibility needs all three: no UIVisible=false annotation, a UIName or UIWidget
            // annotation, and a supported type; a float4x4, for example, maps to None and stays
            // hidden.
            Visible &= hasUI && ValueType != ParamValueType.None;
            // Typed returns null for Boolean, String and None, so those types keep null bounds.
            if (MinValue == null) MinValue = Typed(0f);
            if (MaxValue == null) MaxValue = Typed(1f);
            // Example: min 0, max 1.25, default 0.5 give scales 0, 2 and 1, so DecimalPlaces is 2.
            DecimalPlaces = Math.Max(Scale(MinValue), Math.Max(Scale(MaxValue), Scale(DefaultValue)));
        }

        private static ParamValueType GetValueType(ParameterDescription desc)
        {
            // Arrays (Elements > 0) and matrices (Rows > 1) get no UI type; a float with 1 to 4
            // columns maps to Float through Float4, and any other column count falls through to
            // None.
            if (desc.Elements > 0 || desc.Rows > 1) return ParamValueType.None;
            switch (desc.Type)
            {
                case ParameterType.Bool: return ParamValueType.Boolean;
                case ParameterType.Int: return ParamValueType.Int;
                case ParameterType.String: return ParamValueType.String;
                case ParameterType.Float:
                    switch (desc.Columns)
                    {
                        case 1: return ParamValueType.Float;
                        case 2: return ParamValueType.Float2;
                        case 3: return ParamValueType.Float3;
                        case 4: return ParamValueType.Float4;
                    }
                    break;
            }
            return ParamValueType.None;
        }

        /// <summary>
        /// Spreads v into every component of the vector type matching ValueType; the int cast
        /// truncates, e.g. 1f gives 1.
        /// </summary>
        private object Typed(float v)
        {
            switch (ValueType)
            {
                case ParamValueType.Int: return (int)v;
                case ParamValueType.Float: return v;
                case ParamValueType.Float2: return new Vector2(v, v);
                case ParamValueType.Float3: return new Vector3(v, v, v);
                case ParamValueType.Float4: return new Vector4(v, v, v, v);
            }
            return null;
        }

        private int Scale(object v)
        {
            // Int values are boxed ints, not floats, so they reach the final return of 0.
            if (v is float) return GetScale(v);
            if (v is Vector2) { Vector2 w = (Vector2)v; return Math.Max(GetScale(w.X), GetScale(w.Y)); }
            if (v is Vector3) { Vector3 w = (Vector3)v; return Math.Max(GetScale(w.X), Math.Max(GetScale(w.Y), GetScale(w.Z))); }
            if (v is Vector4) { Vector4 w = (Vector4)v; return Math.Max(Math.Max(GetScale(w.X), GetScale(w.Y)), Math.Max(GetScale(w.Z), GetScale(w.W))); }
            return 0;
        }

        /// <summary>
        /// 指定の値まで表示できるよう、小数点有効桁数を決定
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        private int GetScale(object price)
        {
            // Trailing zeros are dropped before counting, e.g. 0.250 prints as "0.25" and gives 2;
            // a whole number such as 10 trims to "1", has no '.', and gives 0.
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
            // Used both for the parameter's own handle and for annotation handles; String goes
            // through GetString, and None returns null.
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
