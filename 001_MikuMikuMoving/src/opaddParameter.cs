/*
 * Uploads the addBlending setting from the drawn object's property data. It checks for Character,
 * then Accessory, then EffectObject in turn, and uploads nothing for any other model type.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class opaddParameter : MMEParameter
    {
        public opaddParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The first matching type check wins, so if one of these types derived from another,
            // the earlier branch would handle it.
            if (model is Character)
            {
                Effect.SetValue(Handle, (model as Character).propSequence.Propdata.addBlending);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = (model as Character).propSequence.Propdata.addBlending.ToString();
            }
            else if (model is Accessory)
            {
                Effect.SetValue(Handle, (model as Accessory).propSequence.Propdata.addBlending);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = (model as Accessory).propSequence.Propdata.addBlending.ToString();
            }
            else if (model is EffectObject)
            {
                Effect.SetValue(Handle, (model as EffectObject).propSequence.Propdata.addBlending);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = (model as EffectObject).propSequence.Propdata.addBlending.ToString();
            }
        }
    }
}
