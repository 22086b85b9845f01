/*
 * Uploads the drawn material's UseToon flag to the effect on each Update, so the value can change
 * from one material to the next within a model.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class use_toontexturemapParameter : MMEParameter
    {
        public use_toontexturemapParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, mat.UseToon);
            if (MikuMikuEffect.Debugging)
                this.ValueString = mat.UseToon.ToString();
        }
    }
}
