/*
 * Builds the ground shadow color from the panel's shadow depth and the current light's diffuse
 * color, then sends it to the effect as a Color4.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 影の色のMMEパラメータクラス
    /// </summary>
    class GroundShadowColorParameter : MMEParameter
    {
        public GroundShadowColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.GroundShadowColor;
        }

        /// <summary>
        /// 描画時に影の色の現在の値を反映するためのメソッド
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報(大抵はnull)</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // SlimDX's Color4 takes alpha first, so alpha is GroundShadowDeep and each RGB channel
            // is the light's diffuse scaled by (1 - deep). For example, deep 0.5 with diffuse red
            // 0.6 gives red 0.3. currentLightIndex must be a valid index into lightDiffuse.
            Color4 colorValue = new Color4(renderdata.renderpanel.GroundShadowDeep, (1 - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[renderdata.currentLightIndex].Red, (1 - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[renderdata.currentLightIndex].Green, (1 - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[renderdata.currentLightIndex].Blue);
            this.Effect.SetValue(this.Handle, colorValue);
            // SingleValue is fixed at 0, because this color has no scalar form here.
            this.SingleValue = 0;
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = colorValue.ToString();
            }
        }
    }
}
