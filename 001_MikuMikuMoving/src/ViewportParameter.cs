/*
 * Gives the effect the viewport size as a float2 of width and height. It refreshes the value both
 * on each Update and whenever the render target changes, since a new target can carry a different
 * viewport.
 */
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class ViewportParameter : MMEParameter
    {
        public ViewportParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.ViewPort;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Only a two-column declaration is filled; other shapes are left unset.
            if (Desc.Columns == 2)
            {
                Effect.SetValue(Handle, new Vector2(renderdata.Device.Viewport.Width, renderdata.Device.Viewport.Height));
                if (MikuMikuEffect.Debugging)
                    this.ValueString = new Vector2(renderdata.Device.Viewport.Width, renderdata.Device.Viewport.Height).ToString();
            }
        }

        public override void UpdateOnRenderTargetChanged(Device device)
        {
            if (Desc.Columns == 2)
            {
                // Uses the device supplied by the caller rather than the one in the render data.
                Effect.SetValue(Handle, new Vector2(device.Viewport.Width, device.Viewport.Height));
                if (MikuMikuEffect.Debugging)
                    this.ValueString = new Vector2(device.Viewport.Width, device.Viewport.Height).ToString();
            }
        }
    }
}
