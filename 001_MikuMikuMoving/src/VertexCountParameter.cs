/*
 * Uploads the vertex count of the drawn model's file to the effect, as an int, on every Update.
 * The call is skipped when the model has no model file, so the effect keeps its old value.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class VertexCountParameter : MMEParameter
    {
        public VertexCountParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (model.modelfile != null)
            {
                Effect.SetValue(Handle, model.modelfile.VertexCount);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = model.modelfile.VertexCount.ToString();
            }
        }
    }
}
