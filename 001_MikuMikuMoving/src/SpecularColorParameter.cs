/*
 * Feeds the specular colour semantic, taken from the light or the material according to
 * ColorObject. Light takes entry 0 of the panel's lightSpecular. Geometry takes the material
 * specular after the multiplicative and additive specular morphs, for every model type. Values are
 * written as a Color3 or an opaque Color4 according to Desc.Columns, and SingleValue holds the red
 * channel of what was computed.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class SpecularColorParameter : ColorParameter
    {
        public SpecularColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Specular;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Light:
                    // Column counts other than 3 or 4 skip the write, but SingleValue is still
                    // updated.
                    if (Desc.Columns == 3)
                    {
                        Effect.SetValue(Handle, renderdata.renderpanel.lightSpecular[0]);
                    }
                    else if (Desc.Columns == 4)
                    {
                        Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightSpecular[0]));
                    }
                    SingleValue = renderdata.renderpanel.lightSpecular[0].Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightSpecular[0]);
                    }
                    break;
                case MME_ColorObject.Geometry:
                    if (Desc.Columns == 3)
                    {
                        // Per channel the value is specular times the specular multiplier plus the
                        // specular addition, for example 1.0 * 0.5 + 0.2 = 0.7.
                        Effect.SetValue(Handle, new SlimDX.Color3(mat.Specular.Red * mat.MultipleMorph.Specular.Red + mat.AddingMorph.Specular.Red,
                            mat.Specular.Green * mat.MultipleMorph.Specular.Green + mat.AddingMorph.Specular.Green,
                            mat.Specular.Blue * mat.MultipleMorph.Specular.Blue + mat.AddingMorph.Specular.Blue));
                    }
                    else if (Desc.Columns == 4)
                    {
                        // The alpha argument comes first in the SlimDX Color4 constructor and is
                        // fixed at 1.
                        Effect.SetValue(Handle, new SlimDX.Color4(1,
                            mat.Specular.Red * mat.MultipleMorph.Specular.Red + mat.AddingMorph.Specular.Red,
                            mat.Specular.Green * mat.MultipleMorph.Specular.Green + mat.AddingMorph.Specular.Green,
                            mat.Specular.Blue * mat.MultipleMorph.Specular.Blue + mat.AddingMorph.Specular.Blue));
                    }
                    // Unlike the ambient parameter, SingleValue here includes the morph terms, so
                    // it matches the shader value.
                    SingleValue = mat.Specular.Red * mat.MultipleMorph.Specular.Red + mat.AddingMorph.Specular.Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(new SlimDX.Color3(mat.Specular.Red * mat.MultipleMorph.Specular.Red + mat.AddingMorph.Specular.Red,
                            mat.Specular.Green * mat.MultipleMorph.Specular.Green + mat.AddingMorph.Specular.Green,
                            mat.Specular.Blue * mat.MultipleMorph.Specular.Blue + mat.AddingMorph.Specular.Blue));
                    }
                    break;
            }
        }
    }
}
