/*
 * Tells the effect whether toon shading applies by uploading true only when the drawn model is a
 * Character, and false for every other object type.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class use_toonParameter : MMEParameter
    {
        public use_toonParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, model is Character);
            if (MikuMikuEffect.Debugging)
                this.ValueString = (model is Character).ToString();
        }
    }
}
