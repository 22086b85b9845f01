/*
 * Passes the model file's VertexIndexOffset to the effect under the MMM_VertexIndexOffset
 * semantic. When the model has no model file, Update sends nothing and the effect keeps its
 * previous value.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class VertexIndexOffsetParameter : MMEParameter
    {
        public VertexIndexOffsetParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_VertexIndexOffset;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (model.modelfile != null)
            {
                Effect.SetValue(Handle, model.modelfile.VertexIndexOffset);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = model.modelfile.VertexIndexOffset.ToString();
            }
        }
    }
}
