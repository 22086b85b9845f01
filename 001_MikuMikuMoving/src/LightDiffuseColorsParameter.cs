/*
 * Sends all three light diffuse colours to an array parameter in one call, whatever ColorObject
 * holds. Character models get the panel's lightDiffuse list, and all other models get
 * lightAccessoryDiffuse. A float3 array receives the list directly. A float4 array receives three
 * Color4 values built from entries 0 to 2, so each list needs at least three entries.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class LightDiffuseColorsParameter : ColorParameter
    {
        public LightDiffuseColorsParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            ColorType = MME_ColorType.Diffuse;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Only Character reads the main diffuse list; accessories and every other model type
            // take the accessory list.
            if (model is Character)
            {
                if (Desc.Columns == 3)
                {
                    Effect.SetValue(Handle, renderdata.renderpanel.lightDiffuse);
                }
                else if (Desc.Columns == 4)
                {
                    Effect.SetValue(Handle, new[] { 
                        new SlimDX.Color4(renderdata.renderpanel.lightDiffuse[0]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightDiffuse[1]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightDiffuse[2]) });
                }
                // SingleValue keeps just the red channel of the first light as a scalar summary of
                // the array.
                SingleValue = renderdata.renderpanel.lightDiffuse[0].Red;
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightDiffuse);
                }
            }
            else
            {
                // Any column count other than 3 or 4 leaves the parameter unwritten, though
                // SingleValue is still set.
                if (Desc.Columns == 3)
                {
                    Effect.SetValue(Handle, renderdata.renderpanel.lightAccessoryDiffuse);
                }
                else if (Desc.Columns == 4)
                {
                    Effect.SetValue(Handle, new[] { 
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryDiffuse[0]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryDiffuse[1]), 
                        new SlimDX.Color4(renderdata.renderpanel.lightAccessoryDiffuse[2]) });
                }
                SingleValue = renderdata.renderpanel.lightAccessoryDiffuse[0].Red;
                if (MikuMikuEffect.Debugging)
                {
                    ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAccessoryDiffuse);
                }
            }
        }
    }
}
