/*
 * Gives the effect the count of entries in the drawn model file's Materials array. The upload is
 * skipped when the model has no model file.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class SubsetCountParameter : MMEParameter
    {
        public SubsetCountParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (model.modelfile != null)
            {
                // The length is uploaded as an int, so the effect variable receives a whole count.
                Effect.SetValue(Handle, model.modelfile.Materials.Length);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = model.modelfile.Materials.Length.ToString();
            }
        }
    }
}
