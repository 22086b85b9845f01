/*
 * Builds the edge color that an effect parameter receives for a character, by adding the
 * character's property edge color to the material edge color, scaling by the multiplicative morph,
 * then adding the additive morph. Update writes a three- or four-channel color to the effect,
 * depending on how many columns the shader variable has. It also keeps a single red-only value
 * and, in debug mode, a readable string. Models that are not characters are left untouched.
 */
using SlimDX.Direct3D9;
using SlimDX;

namespace MikuMikuMoving
{
    // エッジ色パラメータ
    internal class EdgeColorParameter : ColorParameter
    {
        // コンストラクタ
        public EdgeColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            // The semantic and color kind are fixed here, so any instance always reports itself as
            // an edge color parameter.
            this.SemanticType = MME_SemanticType.Color;
            this.ColorType = MME_ColorType.EdgeColor;
        }

        // 更新
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (model is Character)
            {
                Character character = model as Character;
                // The column count of the shader variable picks the color width: 3 sends RGB only,
                // 4 sends RGBA, and any other count sends nothing to the effect.
                if (Desc.Columns == 3)
                {
                    Color3 result = new Color3(0, 0, 0);
                    // Each channel is (property + material) × multiply + add; e.g. 0.2 + 0.3 =
                    // 0.5, × 1.0 = 0.5, + 0.1 = 0.6.
                    result.Red = (((float)(character.propSequence.Propdata.edgeColor.Red + mat.EdgeColor.Red) * mat.MultipleMorph.EdgeColor.Red) + mat.AddingMorph.EdgeColor.Red);
                    result.Green = (((float)(character.propSequence.Propdata.edgeColor.Green + mat.EdgeColor.Green) * mat.MultipleMorph.EdgeColor.Green) + mat.AddingMorph.EdgeColor.Green);
                    result.Blue = (((float)(character.propSequence.Propdata.edgeColor.Blue + mat.EdgeColor.Blue) * mat.MultipleMorph.EdgeColor.Blue) + mat.AddingMorph.EdgeColor.Blue);

                    this.Effect.SetValue(Handle, result);
                }
                else if (Desc.Columns == 4)
                {
                    Color4 result = ((character.propSequence.Propdata.edgeColor + mat.EdgeColor) * mat.MultipleMorph.EdgeColor) + mat.AddingMorph.EdgeColor;
                    this.Effect.SetValue(Handle, result);
                }
                // Holds only the red channel, computed as property red × multiply red, plus
                // material red, plus adding red.
                this.SingleValue = (((float)(character.propSequence.Propdata.edgeColor.Red) * mat.MultipleMorph.EdgeColor.Red) + mat.EdgeColor.Red) + mat.AddingMorph.EdgeColor.Red;
                // The debug text is the multiplied color followed by the adding morph's text, not
                // their sum.
                if (MikuMikuEffect.Debugging)
                    this.ValueString = ((character.propSequence.Propdata.edgeColor + mat.EdgeColor) * mat.MultipleMorph.EdgeColor).ToString() + mat.AddingMorph.EdgeColor.ToString();
            }
        }
   
    }
}
