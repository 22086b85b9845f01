/*
 * Uploads the camera's field of view, Camera.Fov, unchanged to the effect parameter on every
 * Update call; with debugging on, the same value is also stored as text.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class EndFovParameter : MMEParameter
    {
        public EndFovParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.Camera.Fov);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.Camera.Fov.ToString();
        }
    }
}
