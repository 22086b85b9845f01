/*
 * Feeds the ambient colour semantic of a shader effect on each update, and ColorObject picks the
 * source. For the light it passes entry 0 of the render panel's light ambient colours. For
 * geometry it passes the current material's ambient colour, with two exceptions: accessories of
 * Pmd file type get the material diffuse instead, and non-accessory models get the ambient after
 * material morphs are applied. Desc.Columns decides the shape of the write, so a three-component
 * parameter gets a Color3, a four-component one gets a Color4, and any other column count writes
 * nothing. SingleValue keeps a red channel as a scalar, and ValueString is filled only while
 * MikuMikuEffect.Debugging is set.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class AmbientColorParameter : ColorParameter
    {
        /// <summary>
        /// The constructor fixes the semantic and colour type but does not assign ColorObject, so
        /// the switch in Update reads whatever the base class holds.
        /// </summary>
        public AmbientColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.Ambient;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Light:
                    // Desc.Columns is the shader variable's column count: a float3 takes the light
                    // colour as a Color3, and a float4 takes a Color4 built from the same colour.
                    if (Desc.Columns == 3)
                    {
                        Effect.SetValue(Handle, renderdata.renderpanel.lightAmbient[0]);
                    }
                    else if (Desc.Columns == 4)
                    {
                        Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightAmbient[0]));
                    }
                    SingleValue = renderdata.renderpanel.lightAmbient[0].Red;
                    if (MikuMikuEffect.Debugging)
                    {
                        ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAmbient[0]);
                    }
                    break;
                case MME_ColorObject.Geometry:
                    // Accessories take the material colours without morphs; only the else branch
                    // below applies the multiplicative and additive material morphs.
                    if (model is Accessory)
                    {
                        if (Desc.Columns == 3)
                        {
                            // For a Pmd accessory the diffuse RGB is sent in place of the ambient
                            // value, and the diffuse alpha is dropped.
                            if ((model as Accessory).AccessoryFileType == AccessoryFileType.Pmd)
                            {
                                Effect.SetValue(Handle, new SlimDX.Color3(mat.Diffuse.Red, mat.Diffuse.Green, mat.Diffuse.Blue));
                            }
                            else
                            {
                                Effect.SetValue(Handle, mat.Ambient);
                            }
                            if (MikuMikuEffect.Debugging)
                            {
                                ValueString = MikuMikuEffect.GetValueString(mat.Ambient);
                            }
                        }
                        else if (Desc.Columns == 4)
                        {
                            if ((model as Accessory).AccessoryFileType == AccessoryFileType.Pmd)
                            {
                                Effect.SetValue(Handle, mat.Diffuse);
                            }
                            else
                            {
                                // The SlimDX Color4 constructor takes alpha first, so this sends
                                // opaque alpha 1 followed by the ambient RGB.
                                Effect.SetValue(Handle, new SlimDX.Color4(1, mat.Ambient.Red, mat.Ambient.Green, mat.Ambient.Blue));
                            }
                            if (MikuMikuEffect.Debugging)
                            {
                                // The four-column debug text shows the material diffuse, whichever
                                // colour was actually sent.
                                ValueString = mat.Diffuse.ToString();
                            }
                        }
                    }
                    else
                    {
                        if (Desc.Columns == 3)
                        {
                            // Each channel is the ambient times the multiplicative morph plus the
                            // additive morph; for example 0.5 * 0.8 + 0.1 gives 0.5.
                            Effect.SetValue(Handle, new SlimDX.Color3(mat.Ambient.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                                mat.Ambient.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                                mat.Ambient.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, new SlimDX.Color4(1,
                                mat.Ambient.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                                mat.Ambient.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                                mat.Ambient.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                        }
                        if (MikuMikuEffect.Debugging)
                        {
                            ValueString = MikuMikuEffect.GetValueString(new SlimDX.Color3(mat.Ambient.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                                mat.Ambient.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                                mat.Ambient.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
                        }
                    }
                    // SingleValue takes the raw material ambient red in every geometry path,
                    // without the morph terms that the non-accessory branch sends to the shader.
                    SingleValue = mat.Ambient.Red;
                    break;
            }
        }
    }
}
