/*
 * Five Special-semantic parameters that hand material flags to effects. parthf and transp always
 * send false. spadd sends whether the sphere mode is Adding. use_texture and use_spheremap send
 * the material's UseTexture and UseSphere values. Each keeps a text copy in ValueString while
 * debugging.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class parthfParameter : MMEParameter
    {
        public parthfParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Fixed at false, whatever the model, material or frame.
            Effect.SetValue(Handle, false);

            if (MikuMikuEffect.Debugging)
                this.ValueString = false.ToString();
        }
    }

    class spaddParameter : MMEParameter
    {
        public spaddParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // True only when the material's sphere mode is Adding; any other mode gives false.
            Effect.SetValue(Handle, mat.SphereMode == SphereType.Adding);

            if (MikuMikuEffect.Debugging)
                ValueString = (mat.SphereMode == SphereType.Adding).ToString();
        }
    }

    class transpParameter : MMEParameter
    {
        public transpParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Also fixed at false, like parthf.
            Effect.SetValue(Handle, false);

            if (MikuMikuEffect.Debugging)
                ValueString = false.ToString();
        }
    }

    class use_textureParameter : MMEParameter
    {
        public use_textureParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Passes the material's own texture flag. This differs from MMETechnique.UseTexture,
            // which comes from a technique annotation.
            Effect.SetValue(Handle, mat.UseTexture);

            if (MikuMikuEffect.Debugging)
                ValueString = mat.UseTexture.ToString();
        }
    }

    class use_spheremapParameter : MMEParameter
    {
        public use_spheremapParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Special;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Passes the material's sphere flag as it is; whether the sphere is additive is
            // reported separately by spadd.
            Effect.SetValue(Handle, mat.UseSphere);

            if (MikuMikuEffect.Debugging)
                ValueString = mat.UseSphere.ToString();
        }
    }
}
