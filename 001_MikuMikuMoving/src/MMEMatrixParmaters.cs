/*
 * Matrix-valued effect parameters for the world-view-projection semantics, plus inverted and
 * transposed forms of the third view-projection matrix. Each base class chooses its source matrix
 * in GetMatrix from GeometoryObject. For the camera it multiplies the model's shadow-world and
 * world matrices by the camera view and projection. For the light it reads a matrix already
 * prepared in one entry of renderdata.light. Every _Invert, _Transpose and _InverseTranspose
 * subclass calls its base GetMatrix and post-processes the result, so editing a base class changes
 * all three of its derived forms.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Returns the inverse of the third view-projection matrix; for a matrix that only scales
    /// uniformly by 2, the result scales by 0.5.
    /// </summary>
    class ViewProjectionGeometryParameter2_Invert : ViewProjectionGeometryParameter2
    {
        public ViewProjectionGeometryParameter2_Invert(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Swaps rows and columns of the third view-projection matrix, so element M41 becomes M14 and
    /// so on; values on the diagonal stay put.
    /// </summary>
    class ViewProjectionGeometryParameter2_Transpose : ViewProjectionGeometryParameter2
    {
        public ViewProjectionGeometryParameter2_Transpose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));            
        }
    }

    class ViewProjectionGeometryParameter2_InverseTranspose : ViewProjectionGeometryParameter2
    {
        public ViewProjectionGeometryParameter2_InverseTranspose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverts first and then transposes. For a scale of (2, 4, 1) the result is a scale of
            // (0.5, 0.25, 1). For a pure rotation the result equals the input, because a
            // rotation's inverse is its transpose.
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    class WorldViewProjectionGeometryParameter : GeometryParameter
    {
        public WorldViewProjectionGeometryParameter(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }       

        /// <summary>
        /// Picks the source matrix from GeometoryObject: the camera case is built here, and the
        /// light case is read from precomputed data for light 0.
        /// </summary>
        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    // SlimDX multiplies row vectors from the left, so a vertex goes through
                    // ShadowWorldMatrix, then WorldMatrix, then view, then projection. Reordering
                    // the factors changes the result.
                    return model.ShadowWorldMatrix*model.WorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection;
                case MME_GeometoryObject.Light:
                    // Uses the first light's ready-made matrix without combining it with the
                    // model's world matrix here; renderdata.light must hold at least one entry.
                    return renderdata.light[0].WorldViewProjMatrix;
                default:
                    // Any other GeometoryObject, including None, yields the identity, which leaves
                    // vertices untransformed.
                    return Matrix.Identity;
            }
        }
    }

    class WorldViewProjectionGeometryParameter_Invert : WorldViewProjectionGeometryParameter
    {
        public WorldViewProjectionGeometryParameter_Invert(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverse of whichever matrix the base class chose, camera or light 0.
            return Matrix.Invert(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter_Transpose : WorldViewProjectionGeometryParameter
    {
        public WorldViewProjectionGeometryParameter_Transpose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Transpose of the base result; M12 and M21 trade places, and likewise for every
            // off-diagonal pair.
            return Matrix.Transpose(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter_InverseTranspose : WorldViewProjectionGeometryParameter
    {
        public WorldViewProjectionGeometryParameter_InverseTranspose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverse-transpose of the base result, computed in the same order as the other
            // inverse-transpose classes: invert, then transpose.
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    class WorldViewProjectionGeometryParameter1 : GeometryParameter
    {
        public WorldViewProjectionGeometryParameter1(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// The camera case is identical to the unnumbered class; only the light case differs.
        /// </summary>
        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return model.ShadowWorldMatrix * model.WorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection;
                case MME_GeometoryObject.Light:
                    // Reads the second light's matrix, so renderdata.light needs at least two
                    // entries whenever this class is bound to the light.
                    return renderdata.light[1].WorldViewProjMatrix;
                default:
                    return Matrix.Identity;
            }
        }
    }

    class WorldViewProjectionGeometryParameter1_Invert : WorldViewProjectionGeometryParameter1
    {
        public WorldViewProjectionGeometryParameter1_Invert(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverse of the camera matrix or of light 1's matrix.
            return Matrix.Invert(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter1_Transpose : WorldViewProjectionGeometryParameter1
    {
        public WorldViewProjectionGeometryParameter1_Transpose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Transpose of the camera matrix or of light 1's matrix.
            return Matrix.Transpose(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter1_InverseTranspose : WorldViewProjectionGeometryParameter1
    {
        public WorldViewProjectionGeometryParameter1_InverseTranspose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    class WorldViewProjectionGeometryParameter2 : GeometryParameter
    {
        public WorldViewProjectionGeometryParameter2(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// The camera case is again the same product; the light case reads the third light.
        /// </summary>
        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return model.ShadowWorldMatrix * model.WorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection;
                case MME_GeometoryObject.Light:
                    // Needs at least three entries in renderdata.light.
                    return renderdata.light[2].WorldViewProjMatrix;
                default:
                    return Matrix.Identity;
            }
        }
    }

    class WorldViewProjectionGeometryParameter2_Invert : WorldViewProjectionGeometryParameter2
    {
        public WorldViewProjectionGeometryParameter2_Invert(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverse of the camera matrix or of light 2's matrix.
            return Matrix.Invert(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter2_Transpose : WorldViewProjectionGeometryParameter2
    {
        public WorldViewProjectionGeometryParameter2_Transpose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Transpose of the camera matrix or of light 2's matrix.
            return Matrix.Transpose(base.GetMatrix(model, renderdata));            
        }
    }

    class WorldViewProjectionGeometryParameter2_InverseTranspose : WorldViewProjectionGeometryParameter2
    {
        public WorldViewProjectionGeometryParameter2_InverseTranspose(SlimDX.Direct3D9.Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
        }

        protected override SlimDX.Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverse-transpose of the camera matrix or of light 2's matrix.
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }
}
