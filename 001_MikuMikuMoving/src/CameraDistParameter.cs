/*
 * Supplies a camera distance to an effect parameter by multiplying Camera.Radius by the camera
 * object's DynamicFovRate, taken from its property sequence data.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class CameraDistParameter : MMEParameter
    {
        public CameraDistParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Both factors are cast to float before multiplying, so a radius of 45 with a rate of
            // 0.5 uploads 22.5.
            Effect.SetValue(Handle, (float)renderdata.Camera.Radius * (float)renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFovRate);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.Camera.Radius.ToString();
        }
    }
}
