/*
 * Passes the camera object's DynamicFovCoefficient, read from its property sequence data, to the
 * effect on each Update, under the Special semantic.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class FovCoEfficientParameter : MMEParameter
    {
        public FovCoEfficientParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The value comes from the render panel's camera object, not from renderdata.Camera.
            Effect.SetValue(Handle, renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFovCoefficient);
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFovCoefficient.ToString();
        }
    }
}
