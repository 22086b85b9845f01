/*
 * Pushes two per-draw values into a Direct3D9 effect: the render panel's light enable flags, and
 * the texture for the material being drawn. Each class sets its SemanticType in the constructor
 * and writes its value on every Update call. When MikuMikuEffect.Debugging is on, it also stores a
 * text form of that value in ValueString.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Sends renderdata.renderpanel.lightEnable to the effect on every Update; the model, parent
    /// effect and material arguments are not used.
    /// </summary>
    internal class LightEnableParameter : MMEParameter
    {
        public LightEnableParameter(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.MMM_LightEnables;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {

            Effect.SetValue(Handle, renderdata.renderpanel.lightEnable);

            if (MikuMikuEffect.Debugging)
            {
                ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightEnable);
            }


        }
    }

    class MaterialTextureParameter : MMEParameter
    {
        #region コンストラクタ

        public MaterialTextureParameter(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.MatTexture;
        }

        #endregion

        #region メソッド

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Without a loaded model file there is no texture table to index, so this call sets
            // nothing on the handle.
            if (model.modelfile == null) return;

            //背景動画合成のため、スクリーンにマテリアル動画をセット
            if (renderdata.renderpanel.backgroundMovieControl.Enable && renderdata.renderpanel.MovieScreen && mat.IsScreen && renderdata.renderpanel.EnableObjectScreen)
            {
                // The background movie takes precedence: when both the movie and a background
                // image could apply, only the movie texture is set. Both screen branches also
                // require MovieScreen, EnableObjectScreen and a material flagged IsScreen.
                Effect.SetTexture(Handle, renderdata.renderpanel.backgroundMovieControl.Texture);
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.backgroundMovieControl.Texture);
                }
            }
            //背景画像合成のため、スクリーンに背景画像をセット
            else if (renderdata.renderpanel.backgroundImageControl.Opened && renderdata.renderpanel.MovieScreen && mat.IsScreen && renderdata.renderpanel.EnableObjectScreen)
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.backgroundImageControl.Texture);
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.backgroundImageControl.Texture);
                }
            }

            else //マテリアル毎のテクスチャ
            {
                // Guards the lookup: a null table, a negative index such as -1, or an index equal
                // to or past Textures.Length sets no texture in this call.
                if (model.modelfile.Textures != null && mat.TextureIndex < model.modelfile.Textures.Length && mat.TextureIndex >= 0)
                {
                    Effect.SetTexture(Handle, model.modelfile.Textures[mat.TextureIndex]);
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetTextureValueString(model.modelfile.Textures[mat.TextureIndex]);
                    }
                }
            }
        }

        #endregion
    }
}
