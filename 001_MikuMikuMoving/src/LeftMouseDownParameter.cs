/*
 * Hands the left mouse button's state to the effect as the vector built by
 * LeftMouseData.GetVectorData, under the MouseDown semantic.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class LeftMouseDownParameter : MMEParameter
    {
        public LeftMouseDownParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MouseDown;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.renderpanel.LeftMouseData.GetVectorData());
            // SingleValue holds only the X coordinate of the press position, not the whole
            // uploaded vector.
            this.SingleValue = renderdata.renderpanel.LeftMouseData.MouseDownPos.X;
            if (MikuMikuEffect.Debugging)
                this.ValueString = renderdata.renderpanel.LeftMouseData.GetVectorData().ToString();
        }
    }
}
