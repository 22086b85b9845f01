/*
 * Computes the far-plane corner of the view frustum in view space and uploads it as a
 * three-component vector.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class FrustumCornerParameter : MMEParameter
    {
        public FrustumCornerParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Y is tan(Fov/2)·ZFar, X is that times Aspect, and Z is ZFar, with Fov taken in
            // radians by Math.Tan. A Fov of π/2, ZFar of 100 and Aspect of 1.5 give (150, 100,
            // 100).
            Vector3 v = new Vector3((float)(Math.Tan(renderdata.renderpanel.camera.Fov / 2) * renderdata.renderpanel.camera.ZFar * renderdata.renderpanel.camera.Aspect)
                , (float)(Math.Tan(renderdata.renderpanel.camera.Fov / 2) * renderdata.renderpanel.camera.ZFar)
                , renderdata.renderpanel.camera.ZFar);
            Effect.SetValue(Handle, v);
            if (MikuMikuEffect.Debugging)
                this.ValueString = v.ToString();
        }
    }
}
