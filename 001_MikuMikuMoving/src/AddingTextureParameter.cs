/*
 * Four MME parameter classes copy a material morph's texture or sphere-map factor into an effect
 * variable each time a material is drawn. Each constructor hands the effect, handle and
 * description to MMEParameter and then tags the instance with its own semantic type. Update picks
 * one of four values from the material being drawn: the adding or multiplying morph's TexturePower
 * or SphereTexturePower. It sends that value to the shader through Effect.SetValue on the stored
 * handle. The text form of the value is kept only while MikuMikuEffect.Debugging is on.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 材質モーフの加算テクスチャ係数のMMEパラメータクラス
    /// </summary>
    class AddingTextureParameter : MMEParameter
    {
        public AddingTextureParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            // The semantic type is set after the base constructor has run, and it marks this
            // instance as the adding-texture factor.
            this.SemanticType = MME_SemanticType.MMM_AddingTexture;
        }

        /// <summary>
        /// 描画時に現在の加算テクスチャ係数を反映するためのメソッド(材質モーフが考慮される)
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // mat must not be null here. The value comes from the material being drawn, so the
            // morph-adjusted factor can differ from one material to the next within the same
            // model.
            this.Effect.SetValue(this.Handle, mat.AddingMorph.TexturePower);
            // ValueString is refreshed only in debug mode, so ToString is not paid on every draw
            // otherwise.
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = mat.AddingMorph.TexturePower.ToString();
            }
        }
    }

    /// <summary>
    /// 材質モーフの乗算テクスチャ係数のMMEパラメータクラス
    /// </summary>
    class MultiplyingTextureParameter : MMEParameter
    {
        public MultiplyingTextureParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_MultiplyTexture;
        }

        /// <summary>
        /// 描画時に現在の乗算テクスチャ係数を反映するためのメソッド(材質モーフが考慮される)
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Same steps as the adding variant, but it reads MultipleMorph, which is the
            // multiplying morph's texture factor.
            this.Effect.SetValue(this.Handle, mat.MultipleMorph.TexturePower);
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = mat.MultipleMorph.TexturePower.ToString();
            }
        }
    }

    /// <summary>
    /// 材質モーフの加算スフィアマップ係数のMMEパラメータクラス
    /// </summary>
    class AddingSphereParameter : MMEParameter
    {
        public AddingSphereParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_AddingSphere;
        }

        /// <summary>
        /// 描画時に現在の加算スフィアマップ係数を反映するためのメソッド(材質モーフが考慮される)
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Reads the adding morph's sphere-map factor rather than its texture factor.
            this.Effect.SetValue(this.Handle, mat.AddingMorph.SphereTexturePower);
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = mat.AddingMorph.SphereTexturePower.ToString();
            }
        }
    }

    /// <summary>
    /// 材質モーフの乗算スフィアマップ係数のMMEパラメータクラス
    /// </summary>
    class MultiplyingSphereParameter : MMEParameter
    {
        public MultiplyingSphereParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_MultiplySphere;
        }

        /// <summary>
        /// 描画時に現在の乗算スフィアマップ係数を反映するためのメソッド(材質モーフが考慮される)
        /// </summary>
        /// <param name="parentEffect">エフェクト本体</param>
        /// <param name="model">描画対象</param>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="mat">描画対象の材質情報</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Reads the multiplying morph's sphere-map factor, so it pairs with the adding sphere
            // class above.
            this.Effect.SetValue(this.Handle, mat.MultipleMorph.SphereTexturePower);
            if (MikuMikuEffect.Debugging)
            {
                this.ValueString = mat.MultipleMorph.SphereTexturePower.ToString();
            }
        }
    }
}
