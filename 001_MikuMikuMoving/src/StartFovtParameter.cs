/*
 * Uploads a tenth of the camera's field of view to the effect, computing Camera.Fov times 0.1 on
 * each Update.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class StartFovtParameter : MMEParameter
    {
        public StartFovtParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // For example, a Fov of 0.8 uploads 0.08, and the debug text shows the same product.
            Effect.SetValue(Handle, renderdata.Camera.Fov * 0.1f);
            if (MikuMikuEffect.Debugging)
                this.ValueString = (renderdata.Camera.Fov * 0.1f).ToString();
        }
    }
}
