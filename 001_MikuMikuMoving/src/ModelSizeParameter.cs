/*
 * Uploads a Character model's scale from its property data. For any other model type Update does
 * nothing, and the parameter keeps whatever value it last held.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class ModelSizeParameter : MMEParameter
    {
        public ModelSizeParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (model is Character)
            {
                // The is check above means this as-cast cannot yield null.
                Effect.SetValue(Handle, (model as Character).propSequence.Propdata.scale);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = (model as Character).propSequence.Propdata.scale.ToString();
            }
        }
    }
}
