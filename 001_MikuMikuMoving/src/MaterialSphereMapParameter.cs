/*
 * Binds the sphere-map texture of the material being drawn to an effect texture parameter. It
 * looks the texture up in the model file's texture array by the material's SphereTextureIndex.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class MaterialSphereMapParameter : MMEParameter
    {
        public MaterialSphereMapParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.SphereMap;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // A missing model file, a missing texture array or an out-of-range index such as -1
            // skips the upload, so the parameter keeps its previous texture.
            if (model.modelfile != null && model.modelfile.Textures != null && mat.SphereTextureIndex >=0 && mat.SphereTextureIndex < model.modelfile.Textures.Length)
            {
                Effect.SetTexture(Handle, model.modelfile.Textures[mat.SphereTextureIndex]);
                if (MikuMikuEffect.Debugging)
                    this.ValueString = MikuMikuEffect.GetTextureValueString(model.modelfile.Textures[mat.SphereTextureIndex]);
            }
        }
    }
}
