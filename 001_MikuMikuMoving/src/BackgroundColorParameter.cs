/*
 * Sends the render panel's current background color to an effect variable, shaped to the vector
 * width the shader declared.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// バックグラウンドカラーのMMEパラメータクラス
    /// </summary>
    class BackgroundColorParameter : MMEParameter
    {
        public BackgroundColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.BackgroundColor;
        }

        /// <summary>
        /// 描画時に現在の光源情報に基づいて、バックグラウンドカラーの値を設定する
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報(大抵はnull)</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Desc.Columns is the width the shader declared. A width of 3 gets a Color3 built from
            // red, green and blue, which drops alpha, and a width of 4 gets the full color. Any
            // other width sets nothing on the effect, though SingleValue and ValueString below are
            // still updated.
            if (this.Desc.Columns == 3)
            {
                this.Effect.SetValue(this.Handle, new Color3(renderdata.renderpanel.BackgroundColor.Red, renderdata.renderpanel.BackgroundColor.Green, renderdata.renderpanel.BackgroundColor.Blue));
            }
            else if (this.Desc.Columns == 4)
            {
                this.Effect.SetValue(this.Handle, renderdata.renderpanel.BackgroundColor);
            }
            // SingleValue holds only the red channel as the scalar form of the color.
            this.SingleValue = renderdata.renderpanel.BackgroundColor.Red;
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = renderdata.renderpanel.BackgroundColor.ToString();
            }
        }

    }
}
