/*
 * An abstract base for color parameters tags itself with the Color semantic. When an annotation
 * named object is parsed, it records which target the color comes from through GetColorObject.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 色系のMMEパラメータクラス
    /// </summary>
    abstract class ColorParameter : MMEParameter
    {
        /// <summary>
        /// 適用先が材質かモデルかどうか
        /// </summary>
        public MME_ColorObject ColorObject { get; protected set; }

        /// <summary>
        /// 値の色処理過程まで考慮するかどうか
        /// </summary>
        public MME_ColorType ColorType { get; protected set; }

        public ColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Color;
        }

        /// <summary>
        /// ファイル名などの付加情報を解析して、無効な設定とする
        /// </summary>
        /// <param name="desc">パラメータの情報</param>
        /// <param name="text">付加情報</param>
        protected override void GetParameter(ParameterDescription desc, string text)
        {
            // Annotation names are compared lower-cased and trimmed, and any annotation other than
            // object is ignored here. ColorType is not assigned in this class.
            string ann = desc.Name.ToLower().Trim();
            if (ann == "object")
            {
                this.ColorObject = GetColorObject(text);
            }
        }
    }
}
