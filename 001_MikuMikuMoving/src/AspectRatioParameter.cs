/*
 * Feeds the current camera's aspect ratio to an effect parameter each time Update runs, under the
 * Special semantic. When debugging is on, the same value is also kept as text.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class AspectRatioParameter : MMEParameter
    {
        public AspectRatioParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.Camera.Aspect);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.Camera.Aspect.ToString();
        }
    }
}
