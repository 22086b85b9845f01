/*
 * Feeds extra shader semantics to effect parameters. Each class sets its SemanticType in the
 * constructor. In Update, it copies one value from the render data, the project properties, the
 * material or the model into its effect handle. When MikuMikuEffect.Debugging is on, it also
 * stores a text form in ValueString. The two bone classes do nothing in Update and instead set
 * their value for each bone palette in UpdatePalette.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class MMM_LightWVPTransMatrix : MMEParameter
    {
        public MMM_LightWVPTransMatrix(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_LightWVPTransMatrix;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The whole array of light transform matrices goes to the shader in one call, taken
            // from the per-frame render data.
            Effect.SetValue(Handle, renderdata.lightTransMatrices);

            if (MikuMikuEffect.Debugging)
                this.ValueString = MikuMikuEffect.GetValueString(renderdata.lightTransMatrices);
        }
    }

    class MMM_ShadowDeep : MMEParameter
    {
        public MMM_ShadowDeep(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_ShadowDeep;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The project's self-shadow depth is halved before it reaches the shader: a depth of
            // 1.5 is passed as 0.75.
            Effect.SetValue(Handle, renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep * 0.5f);

            if (MikuMikuEffect.Debugging)
                ValueString = (renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep * 0.5f).ToString();
        }
    }

    class MMM_ShadowDeepPlus : MMEParameter
    {
        public MMM_ShadowDeepPlus(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_ShadowDeepPlus;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // This class and ShadowDeepMinus split the depth at 1. Above 1, this one passes 2
            // minus the depth (1.5 gives 0.5) while Minus passes 1. At or below 1, this one passes
            // 1 while Minus passes the depth itself.
            if (renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep > 1f)
            {
                Effect.SetValue(Handle, 2f - renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);

                if (MikuMikuEffect.Debugging)
                    ValueString = (2f - renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep).ToString();
            }
            else
            {
                Effect.SetValue(Handle, 1f);

                if (MikuMikuEffect.Debugging)
                    ValueString = 1f.ToString();
            }
        }
    }

    class MMM_ShadowDeepMinus : MMEParameter
    {
        public MMM_ShadowDeepMinus(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_ShadowDeepMinus;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Above 1 the value is fixed at 1. At or below 1 the depth passes through unchanged,
            // so 0.6 stays 0.6.
            if (renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep > 1f)
            {
                Effect.SetValue(Handle, 1f);
            }
            else
            {
                Effect.SetValue(Handle, renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);

                if (MikuMikuEffect.Debugging)
                    ValueString = renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep.ToString();
            }
        }
    }

    class MMM_SelfShadowDepthMap1 : MMEParameter
    {
        public MMM_SelfShadowDepthMap1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_SelfShadowDepthMap1;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Uses index 0 of both lightlist and DepthBufferTexture. When that light is disabled,
            // the panel's white texture is bound in place of the depth map.
            if (renderdata.renderpanel.lightlist[0].propSequence.Propdata.Enable)
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.DepthBufferTexture[0]);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.DepthBufferTexture[0]);
            }
            else
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.WhiteTexture);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.WhiteTexture);
            }
        }
    }

    class MMM_SelfShadowDepthMap2 : MMEParameter
    {
        public MMM_SelfShadowDepthMap2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_SelfShadowDepthMap2;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Same rule as the first map, for light and depth buffer index 1.
            if (renderdata.renderpanel.lightlist[1].propSequence.Propdata.Enable)
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.DepthBufferTexture[1]);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.DepthBufferTexture[1]);
            }
            else
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.WhiteTexture);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.WhiteTexture);
            }
        }
    }

    class MMM_SelfShadowDepthMap3 : MMEParameter
    {
        public MMM_SelfShadowDepthMap3(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_SelfShadowDepthMap3;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Same rule as the first map, for light and depth buffer index 2.
            if (renderdata.renderpanel.lightlist[2].propSequence.Propdata.Enable)
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.DepthBufferTexture[2]);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.DepthBufferTexture[2]);
            }
            else
            {
                Effect.SetTexture(Handle, renderdata.renderpanel.WhiteTexture);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetTextureValueString(renderdata.renderpanel.WhiteTexture);
            }
        }
    }

    class MMM_SelfShadowToonTexture : MMEParameter
    {
        public MMM_SelfShadowToonTexture(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_SelfShadowToonTexture;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // CommonToon picks the source: the model file's own textures when false, the render
            // panel's shared toon textures when true. Both are indexed by ToonIndex. When UseToon
            // is false, nothing is set, so the handle keeps whatever texture it held before.
            if (!mat.CommonToon)
            {
                if (mat.UseToon)
                {
                    Effect.SetTexture(Handle, model.modelfile.Textures[mat.ToonIndex]);

                    if (MikuMikuEffect.Debugging)
                        ValueString = MikuMikuEffect.GetTextureValueString(model.modelfile.Textures[mat.ToonIndex]);
                }
            }
            else
            {
                if (mat.UseToon)
                {
                    Effect.SetTexture(Handle, renderdata.renderpanel.toonTextures[mat.ToonIndex]);

                    if (MikuMikuEffect.Debugging)
                        ValueString = MikuMikuEffect.GetTextureValueString(
                            renderdata.renderpanel.toonTextures[mat.ToonIndex]);
                }
            }
        }
    }
    class MMM_LightDirection : MMEParameter
    {
        public MMM_LightDirection(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_LightDirection;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The direction comes from the render panel, while light positions in the next class
            // come from the per-frame render data.
            Effect.SetValue(Handle, renderdata.renderpanel.lightDirection);

            if (MikuMikuEffect.Debugging)
                ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightDirection);
        }
    }

    class MMM_LightPosition : MMEParameter
    {
        public MMM_LightPosition(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_LightPosition;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, renderdata.lightPositions);

            if (MikuMikuEffect.Debugging)
                ValueString = MikuMikuEffect.GetValueString(renderdata.lightPositions);
        }
    }

    class MMM_BoneMatricesParameter : MMEParameter
    {
        /// <summary>
        /// A single identity matrix shared by every instance. It is sent for models that are not
        /// Character, so the shader receives an identity bone transform.
        /// </summary>
        static Matrix[] AccessoryMatrices;

        static MMM_BoneMatricesParameter()
        {
            AccessoryMatrices = new Matrix[1];
            AccessoryMatrices[0] = Matrix.Identity;
        }

        public MMM_BoneMatricesParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_BoneMatrices;
        }

        /// <summary>
        /// Bone data depends on which palette is being drawn, so nothing is sent per material;
        /// UpdatePalette sets the value instead.
        /// </summary>
        public override void Update(ModelObject parentEffect, ModelObject model,
            RenderData renderdata, PmxMaterial mat)
        {
        }

        public override void UpdatePalette(ModelObject model, RenderData renderdata, int paletteIndex)
        {
            // A Character sends the bone matrices of the palette at paletteIndex; any other model
            // sends AccessoryMatrices.
            if (model is Character)
            {
                Effect.SetValue(Handle, model.modelfile.Palettes[paletteIndex].boneMatricies);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetValueString(model.modelfile.Palettes[paletteIndex].boneMatricies);
            }
            else
            {
                Effect.SetValue(Handle, AccessoryMatrices);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetValueString(AccessoryMatrices);
            }
        }
    }

    class MMM_BoneLocalQuatParameter : MMEParameter
    {
        public MMM_BoneLocalQuatParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MMM_BoneLocalQuat;
        }

        public override void Update(ModelObject parentEffect, ModelObject model,
            RenderData renderdata, PmxMaterial mat)
        {
        }

        public override void UpdatePalette(ModelObject model, RenderData renderdata, int paletteIndex)
        {
            // Quaternions are sent only for Character palettes flagged SDEF; in every other case
            // the handle is left untouched.
            if (model is Character && model.modelfile.Palettes[paletteIndex].SDEF)
            {
                Effect.SetValue(Handle, model.modelfile.Palettes[paletteIndex].boneLocalQuaternions);

                if (MikuMikuEffect.Debugging)
                    ValueString = MikuMikuEffect.GetValueString(model.modelfile.Palettes[paletteIndex].boneLocalQuaternions);
            }
        }
    }
}
