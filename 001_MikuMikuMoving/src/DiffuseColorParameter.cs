/*
 * Feeds the diffuse colour semantic of an effect, taken from the light or from the material
 * according to ColorObject. For the light, Character models get entry 0 of the panel's diffuse
 * light colours, while every other model gets entry 0 of the ambient light colours. For geometry,
 * a float3 receives the plain material diffuse RGB. A float4 receives the morphed diffuse, with
 * its alpha scaled by the accessory's or effect object's alpha property.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class DiffuseColorParameter : ColorParameter
    {
        /// <summary>
        /// Unlike the ambient parameters, this constructor does not assign SemanticType.
        /// </summary>
        public DiffuseColorParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            ColorType = MME_ColorType.Diffuse;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Light:
                    if (model is Character)
                    {
                        if (Desc.Columns == 3)
                        {
                            Effect.SetValue(Handle, renderdata.renderpanel.lightDiffuse[0]);
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightDiffuse[0]));
                        }
                    }
                    else
                    {
                        if (Desc.Columns == 3)
                        {
                            Effect.SetValue(Handle, renderdata.renderpanel.lightAmbient[0]);
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightAmbient[0]));
                        }
                    }
                    // SingleValue reads the diffuse light red even for models that were sent the
                    // ambient light above.
                    SingleValue = renderdata.renderpanel.lightDiffuse[0].Red;
                    break;
                case MME_ColorObject.Geometry:
                    // The three-column path sends the material diffuse without the morph terms
                    // used in the four-column path.
                    if (Desc.Columns == 3)
                    {
                        Effect.SetValue(Handle, new SlimDX.Color3(mat.Diffuse.Red, mat.Diffuse.Green, mat.Diffuse.Blue));
                    }
                    else if (Desc.Columns == 4)
                    {
                        // The Color4 operators work channel by channel, alpha included, so a
                        // diffuse of 0.8 with multiplier 1 and addition 0 stays 0.8 before the
                        // alpha scaling.
                        SlimDX.Color4 tmp = mat.Diffuse * mat.MultipleMorph.Diffuse + mat.AddingMorph.Diffuse;
                        if (model is Accessory)
                        {
                            // An accessory alpha of 0.5 halves the morphed alpha, so 1.0 becomes
                            // 0.5; Character models keep the morphed alpha unchanged.
                            tmp.Alpha *= (model as Accessory).propSequence.Propdata.alpha;
                        }
                        else if (model is EffectObject)
                        {
                            tmp.Alpha *= (model as EffectObject).propSequence.Propdata.alpha;
                        }

                        Effect.SetValue(Handle, tmp);
                    }
                    SingleValue = mat.Diffuse.Red;
                    break;
            }
        }
    }
}
