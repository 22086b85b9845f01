/*
 * Uploads the camera's near clipping distance, Camera.ZNear, unchanged to the effect on every
 * Update, under the Special semantic.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class ZNearParameter : MMEParameter
    {
        public ZNearParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.Camera.ZNear);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.Camera.ZNear.ToString();
        }
    }
}
