/*
 * Feeds the toon colour of the current material to an effect parameter, and does nothing when the
 * material does not use toon. If the material uses a common toon, the colour comes from the render
 * panel's shared ToonColors; otherwise it comes from the model file's TextureToonColors. Both
 * lists are indexed by ToonIndex, and the colour is then scaled and offset by the toon texture
 * power morphs. The same computation runs for ColorObject Geometry and for the enum's default
 * value, the latter only while ColorType is ToonColor. The result goes out as a Color3 or a Color4
 * per Desc.Columns.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class ToonColorParameter : ColorParameter
    {
        public ToonColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.ToonColor;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Geometry:
                    // When UseToon is false nothing is written, so the effect parameter keeps
                    // whatever value was last set on it.
                    if (mat.UseToon)
                    {
                        SlimDX.Color4 tmp;
                        if (mat.CommonToon)
                        {
                            // ToonIndex must be a valid index into whichever list is chosen. The
                            // morph works per channel, alpha included, so a multiplier of 1 with
                            // an addition of 0 leaves the colour unchanged.
                            tmp = renderdata.renderpanel.ToonColors[mat.ToonIndex] * mat.MultipleMorph.ToonTexturePower + mat.AddingMorph.ToonTexturePower;
                        }
                        else
                        {
                            tmp = model.modelfile.TextureToonColors[mat.ToonIndex] * mat.MultipleMorph.ToonTexturePower + mat.AddingMorph.ToonTexturePower;
                        }
                        if (Desc.Columns == 3)
                        {
                            // The three-column write drops the alpha that the morph may have
                            // changed.
                            Effect.SetValue(Handle, new SlimDX.Color3(tmp.Red, tmp.Green, tmp.Blue));
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, tmp);
                        }
                        SingleValue = tmp.Red;
                        if (MikuMikuEffect.Debugging)
                        {
                            ValueString = tmp.ToString();
                        }
                    }
                    break;
                // default(MME_ColorObject) is the enum's zero value; because the compiler rejects
                // duplicate case labels, it is a value other than Geometry.
                case default(MME_ColorObject):
                    // Only ToonColor is handled, and the constructor sets ColorType to ToonColor,
                    // so this branch computes the same colour as the Geometry branch.
                    switch (ColorType)
                    {
                        case MME_ColorType.ToonColor:
                            if (mat.UseToon)
                            {
                                SlimDX.Color4 tmp;
                                if (mat.CommonToon)
                                {
                                    tmp = renderdata.renderpanel.ToonColors[mat.ToonIndex] * mat.MultipleMorph.ToonTexturePower + mat.AddingMorph.ToonTexturePower;
                                }
                                else
                                {
                                    tmp = model.modelfile.TextureToonColors[mat.ToonIndex] * mat.MultipleMorph.ToonTexturePower + mat.AddingMorph.ToonTexturePower;
                                }
                                if (Desc.Columns == 3)
                                {
                                    Effect.SetValue(Handle, new SlimDX.Color3(tmp.Red, tmp.Green, tmp.Blue));
                                }
                                else if (Desc.Columns == 4)
                                {
                                    Effect.SetValue(Handle, tmp);
                                }
                                SingleValue = tmp.Red;
                                if (MikuMikuEffect.Debugging)
                                {
                                    ValueString = tmp.ToString();
                                }
                            }
                            break;
                    }
                    break;
            }
        }

    }
}
