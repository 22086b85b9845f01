/*
 * Sends all three light specular colours to an array parameter for every model type, ignoring
 * ColorObject. A float3 array takes lightSpecular as stored, and a float4 array takes three Color4
 * values built from entries 0 to 2. SingleValue keeps the first light's red channel.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class LightSpecularColorsParameter : ColorParameter
    {
        public LightSpecularColorsParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Specular;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            if (Desc.Columns == 3)
            {
                Effect.SetValue(Handle, renderdata.renderpanel.lightSpecular);
            }
            else if (Desc.Columns == 4)
            {
                Effect.SetValue(Handle, new[] { 
                    new SlimDX.Color4(renderdata.renderpanel.lightSpecular[0]), 
                    new SlimDX.Color4(renderdata.renderpanel.lightSpecular[1]),
                    new SlimDX.Color4(renderdata.renderpanel.lightSpecular[2]) });
            }
            // SingleValue is set even when the column count matched neither branch and nothing was
            // written.
            SingleValue = renderdata.renderpanel.lightSpecular[0].Red;
            if (MikuMikuEffect.Debugging)
            {
                ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightSpecular);
            }
        }
    }
}
