/*
 * Tells the effect whether dynamic field of view is on by uploading the camera object's DynamicFov
 * setting from its property sequence data on each Update. In debugging mode it is also recorded as
 * text.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class IsDynamicFovParameter : MMEParameter
    {
        public IsDynamicFovParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFov);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFov.ToString();
        }
    }
}
