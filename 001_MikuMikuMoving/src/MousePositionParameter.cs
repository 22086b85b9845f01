/*
 * Sends the position stored in the render panel's MouseData.MouseDownPos to the effect under the
 * MousePosition semantic on every Update.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class MousePositionParameter : MMEParameter
    {
        public MousePositionParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MousePosition;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.renderpanel.MouseData.MouseDownPos);
            // SingleValue records just the X coordinate of that position.
            this.SingleValue = renderdata.renderpanel.MouseData.MouseDownPos.X;
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.renderpanel.MouseData.MouseDownPos.ToString();
        }
    }
}
