/*
 * Uploads the camera's far clipping distance, Camera.ZFar, unchanged to the effect on every
 * Update, under the Special semantic.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class ZFarParameter : MMEParameter
    {
        public ZFarParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.Camera.ZFar);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.Camera.ZFar.ToString();
        }
    }
}
