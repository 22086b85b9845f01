/*
 * When ColorObject is Light, sets a shader colour parameter to the third light specular colour,
 * entry 2 of the render panel's lightSpecular; other ColorObject values write nothing. A
 * three-column parameter gets the stored Color3, a four-column one gets a Color4 built from it,
 * and SingleValue keeps the red channel.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class SpecularColorParameter2 : ColorParameter
    {
        public SpecularColorParameter2(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Specular;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Light:
                    // Column counts other than 3 or 4 skip the effect write, but SingleValue is
                    // still updated.
                    if (Desc.Columns == 3)
                    {
                        Effect.SetValue(Handle, renderdata.renderpanel.lightSpecular[2]);
                    }
                    else if (Desc.Columns == 4)
                    {
                        Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightSpecular[2]));
                    }
                    SingleValue = renderdata.renderpanel.lightSpecular[2].Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightSpecular[2]);
                    }
                    break;
            }
        }
    }
}
