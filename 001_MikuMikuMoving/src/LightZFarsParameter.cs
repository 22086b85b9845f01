/*
 * Passes the renderer's lightZFars values to the effect on every draw for the LightZFar semantic.
 * The same values are shown as text in debug mode.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    /// <summary>
    /// MMMに追加された「LightZFar」用のパラメータクラス
    /// </summary>
    class LightZFarsParameter : MMEParameter
    {
        public LightZFarsParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_LightZFar;
        }

        /// <summary>
        /// 描画時に現在の値を反映するためのメソッド
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報(大抵はnull)</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The float type argument fixes the element type used for the upload to the shader.
            // The value is read fresh from renderdata on each call.
            this.Effect.SetValue<float>(this.Handle,renderdata.lightZFars);
            if (MikuMikuEffect.Debugging)
            {
                // GetValueString formats the values for the debug display. This is skipped outside
                // debug mode.
                this.ValueString = MikuMikuEffect.GetValueString(renderdata.lightZFars);
            }
        }
    }
}
