/*
 * When ColorObject is Light, sets a shader colour parameter to the second light ambient colour,
 * entry 1 of the render panel's lightAmbient; for any other ColorObject, Update writes nothing. A
 * three-column parameter gets the Color3 as stored, a four-column one gets a Color4 built from it,
 * and SingleValue keeps its red channel.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class AmbientColorParameter1 : ColorParameter
    {
        public AmbientColorParameter1(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Ambient;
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
                        Effect.SetValue(Handle, renderdata.renderpanel.lightAmbient[1]);
                    }
                    else if (Desc.Columns == 4)
                    {
                        Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightAmbient[1]));
                    }
                    SingleValue = renderdata.renderpanel.lightAmbient[1].Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAmbient[1]);
                    }
                    break;
            }
        }
    }
}
