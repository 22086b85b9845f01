/*
 * Sends all three light ambient colours to an array parameter in one call, without consulting
 * ColorObject. Character models get the panel's lightAmbient list, and every other model gets its
 * lightAccessoryAmbient list. A float3 array receives the list as stored. A float4 array gets
 * three Color4 values built from entries 0 to 2, so each list must hold at least three colours.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class LightAmbientColorsParameter : ColorParameter
    {
        public LightAmbientColorsParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Ambient;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Accessories and effect objects fall into the else branch, so only Character reads
            // the main light list.
            if (model is Character)
            {
                if (Desc.Columns == 3)
                {
                    Effect.SetValue(Handle, renderdata.renderpanel.lightAmbient);
                }
                else if (Desc.Columns == 4)
                {
                    Effect.SetValue(Handle, new[] {
                        new SlimDX.Color4(renderdata.renderpanel.lightAmbient[0]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightAmbient[1]),
                        new SlimDX.Color4(renderdata.renderpanel.lightAmbient[2]) });
                }
                // SingleValue summarises the whole array by the red channel of its first light
                // only.
                SingleValue = renderdata.renderpanel.lightAmbient[0].Red;
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAmbient);
                }
            }
            else
            {
                // Any column count other than 3 or 4 leaves the parameter unwritten, though
                // SingleValue is still set.
                if (Desc.Columns == 3)
                {
                    Effect.SetValue(Handle, renderdata.renderpanel.lightAccessoryAmbient);
                }
                else if (Desc.Columns == 4)
                {
                    Effect.SetValue(Handle, new[] { 
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryAmbient[0]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryAmbient[1]),
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryAmbient[2]) });
                }
                SingleValue = renderdata.renderpanel.lightAccessoryAmbient[0].Red;
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAccessoryAmbient);
                }
            }
        }
    }
}
