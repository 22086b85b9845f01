/*
 * Computes the outline width for a character model and sends it to the effect as a float. The
 * width comes from the prop-sequence edge width, the material's edge size and the material morphs,
 * divided by the camera's fovAdjust and the model scale.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 輪郭線の太さのMMEパラメータクラス
    /// </summary>
    class EdgeWidthParameter : MMEParameter
    {
        public EdgeWidthParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.EdgeWidth;
        }

        /// <summary>
        /// 描画時に現在の輪郭線の太さを反映するためのメソッド
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報(大抵はnull)</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {

            // Only Character models get a value. For any other model nothing is written, so the
            // effect keeps whatever value it held before.
            if (model is Character)
            {
                float s = model.Scaling;
                // Looks at the first entry of relatedList. A non-negative related model ID that
                // has a bone matrix entry multiplies s by that matrix's Scale.
                if ((model as Character).propSequence.Propdata.relatedList[0].RelatedModelID >= 0 && model.modelfile.relatedBonesMatrices.ContainsKey((model as Character).propSequence.Propdata.relatedList[0].RelatedModelID))
                {
                    s *= model.modelfile.relatedBonesMatrices[(model as Character).propSequence.Propdata.relatedList[0].RelatedModelID].Scale;
                }
                // Worked example: edgeWidth 1, mat.EdgeSize 1, adding morph 0, multiplying morph
                // 1, fovAdjust 1 and Scaling 1 give (1*1+0)*0.0015*1/(1*1) = 0.0015. Doubling
                // Scaling halves the result. mat must not be null.
                float value = (((model as Character).propSequence.Propdata.edgeWidth * mat.EdgeSize + mat.AddingMorph.EdgeSize) * 0.0015f * mat.MultipleMorph.EdgeSize) / (renderdata.Camera.fovAdjust * model.Scaling);
                this.Effect.SetValue(this.Handle, value);
                this.SingleValue = (float)value;
                if (MikuMikuEffect.Debugging)
                {
                    this.ValueString = value.ToString();
                }
            }
        }
    }
}
