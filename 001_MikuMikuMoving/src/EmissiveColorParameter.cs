/*
 * When ColorObject is Geometry, feeds the emissive colour of the current material to an effect
 * parameter; other ColorObject values write nothing. Each channel is the material emissive, scaled
 * by the material's ambient multiplicative morph and offset by its ambient additive morph, so the
 * emissive follows ambient morphs. The result goes out as a Color3 or an opaque Color4 depending
 * on Desc.Columns. SingleValue and the debug text carry the same morphed value.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class EmissiveColorParameter : ColorParameter
    {
        public EmissiveColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Emissive;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Geometry:
                    if (Desc.Columns == 3)
                    {
                        // Example: an emissive red of 0.2, an ambient multiplier of 2 and an
                        // ambient addition of 0.1 give 0.2 * 2 + 0.1 = 0.5.
                        Effect.SetValue(Handle, new SlimDX.Color3(mat.Emissive.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                            mat.Emissive.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                            mat.Emissive.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                    }
                    else if (Desc.Columns == 4)
                    {
                        // Alpha comes first in the SlimDX Color4 constructor, so the
                        // four-component value always has alpha 1.
                        Effect.SetValue(Handle, new SlimDX.Color4(1,
                            mat.Emissive.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                            mat.Emissive.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                            mat.Emissive.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                    }
                    // SingleValue repeats the morphed red channel, so it matches what the shader
                    // received.
                    SingleValue = mat.Emissive.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(new SlimDX.Color3(mat.Emissive.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                            mat.Emissive.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                            mat.Emissive.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                    }
                    break;
            }
        }
    }
}
