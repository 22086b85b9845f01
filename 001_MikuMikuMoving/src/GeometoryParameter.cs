/*
 * Supplies matrix values to effect parameters: world, view, projection, world-view and
 * view-projection matrices, plus inverse, transpose and inverse-transpose forms. The abstract base
 * reads an "object" annotation to choose the camera or a light as the source. On each update, it
 * asks the concrete class for a matrix and uploads it to the effect. Each derived variant calls
 * its parent's GetMatrix and wraps the result. A numeric suffix 1 or 2 selects light index 1 or 2
 * instead of 0. The world family ignores the chosen source.
 */
using System;
using SlimDX.Direct3D9;
using SlimDX;

namespace MikuMikuMoving
{
    // ジオメトリパラメータ
    internal abstract class GeometryParameter : MMEParameter
    {
        /// <summary>
        /// Each concrete class returns its matrix here. Update calls it once per update and uploads
        /// the result unchanged, so this method is the only place that decides the value.
        /// </summary>
        protected abstract Matrix GetMatrix(ModelObject model, RenderData renderdata);
        /// <summary>
        /// Selects whether view and projection matrices come from the camera or from a light. It is
        /// read only inside GetMatrix overrides, and GetParameter is the only place shown that
        /// changes it after construction.
        /// </summary>
        public MME_GeometoryObject GeometoryObject { get; protected set; }

        // コンストラクタ
        public GeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Geometry;
            // Camera is the default, so a parameter without an "object" annotation reads camera
            // matrices.
            this.GeometoryObject = MME_GeometoryObject.Camera;
        }

        // パラメータを返す
        protected override void GetParameter(ParameterDescription desc, string text)
        {
            // Lower-casing and trimming let "Object" or " OBJECT " match the same case label as
            // "object".
            string semantic = desc.Name.ToLower().Trim();
            switch (semantic)
            {
                // Only the "object" annotation is acted on; any other name falls through the
                // switch and changes nothing.
                case "object":
                    // The annotation text is turned into a geometry object value by
                    // GetGeometoryObject, and that value later steers the switch in each
                    // GetMatrix.
                    this.GeometoryObject = GetGeometoryObject(text);
                    break;
            }
        }

        // 更新
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The matrix is rebuilt from the current model and render data on every call; nothing
            // is cached between updates, so camera or light movement shows up at once.
            Matrix geometoryWorldMatrixValue = this.GetMatrix(model, renderdata);
            this.Effect.SetValue(Handle, geometoryWorldMatrixValue);
            // The matrix is formatted as a string only while debugging is on; otherwise
            // ValueString keeps whatever it held before.
            if (MikuMikuEffect.Debugging)
                this.ValueString = geometoryWorldMatrixValue.ToString();
        }

    }

    // ワールド行列
    internal class WorldGeometryParameter : GeometryParameter
    {
        public WorldGeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// The world matrix does not depend on GeometoryObject, so camera and light annotations
        /// give the same result.
        /// </summary>
        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Under SlimDX's row-vector convention, the shadow world matrix is applied to a vertex
            // first and the model's world matrix second.
            return model.ShadowWorldMatrix * model.WorldMatrix;
        }
    }

    /// <summary>
    /// Gives the inverse of the combined shadow and world matrix, mapping world space back to model
    /// space.
    /// </summary>
    internal class WorldGeometryParameter_Invert : WorldGeometryParameter
    {
        public WorldGeometryParameter_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // The inverse of the product equals Invert(WorldMatrix) × Invert(ShadowWorldMatrix);
            // with both set to identity, the result is identity.
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the transposed world matrix, swapping rows and columns of the combined shadow and
    /// world matrix.
    /// </summary>
    internal class WorldGeometryParameter_Transpose : WorldGeometryParameter
    {
        public WorldGeometryParameter_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the world matrix. For a uniform scale by 2, the inverse
    /// scales by 0.5 and the transpose leaves the diagonal unchanged, so the result scales by 0.5.
    /// </summary>
    internal class WorldGeometryParameter_InverseTranspose : WorldGeometryParameter
    {
        public WorldGeometryParameter_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            // Inverting first and transposing second gives the same matrix as the reverse order,
            // because transpose and inverse commute.
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    // ビュー行列
    internal class ViewGeometryParameter : GeometryParameter
    {
        public ViewGeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// Picks the view matrix for the annotated source: the camera's view, or the view of light
        /// index 0.
        /// </summary>
        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    // Light index 0 is the one used by the unsuffixed view, projection, world-view
                    // and view-projection classes.
                    return renderdata.light[0].View;

                // Any other geometry object value yields identity, so the parameter still receives
                // a well-formed matrix.
                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the selected view matrix, taking view-space positions back to world
    /// space.
    /// </summary>
    internal class ViewGeometryParameter_Invert : ViewGeometryParameter
    {
        public ViewGeometryParameter_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the transposed form of the selected view matrix.
    /// </summary>
    internal class ViewGeometryParameter_Transpose : ViewGeometryParameter
    {
        public ViewGeometryParameter_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the selected view matrix, built by inverting first and then
    /// transposing.
    /// </summary>
    internal class ViewGeometryParameter_InverseTranspose : ViewGeometryParameter
    {
        public ViewGeometryParameter_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ViewGeometryParameter, but the light case reads light index 1; the camera case is
    /// identical.
    /// </summary>
    internal class ViewGeometryParameter1 : GeometryParameter
    {
        public ViewGeometryParameter1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    // The light collection must hold at least two entries when this parameter is
                    // annotated with a light, or this index goes out of range.
                    return renderdata.light[1].View;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the view matrix selected by ViewGeometryParameter1.
    /// </summary>
    internal class ViewGeometryParameter1_Invert : ViewGeometryParameter1
    {
        public ViewGeometryParameter1_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ViewGeometryParameter1_Transpose : ViewGeometryParameter1
    {
        public ViewGeometryParameter1_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the view matrix selected by ViewGeometryParameter1.
    /// </summary>
    internal class ViewGeometryParameter1_InverseTranspose : ViewGeometryParameter1
    {
        public ViewGeometryParameter1_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ViewGeometryParameter, but the light case reads light index 2.
    /// </summary>
    internal class ViewGeometryParameter2 : GeometryParameter
    {
        public ViewGeometryParameter2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    // The light collection needs at least three entries for this index when a
                    // light is selected.
                    return renderdata.light[2].View;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the view matrix selected by ViewGeometryParameter2; its transpose and
    /// inverse-transpose siblings follow the same pattern.
    /// </summary>
    internal class ViewGeometryParameter2_Invert : ViewGeometryParameter2
    {
        public ViewGeometryParameter2_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ViewGeometryParameter2_Transpose : ViewGeometryParameter2
    {
        public ViewGeometryParameter2_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    internal class ViewGeometryParameter2_InverseTranspose : ViewGeometryParameter2
    {
        public ViewGeometryParameter2_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    // プロジェクション行列
    internal class ProjectionGeometryParameter : GeometryParameter
    {
        public ProjectionGeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// Picks the projection matrix for the annotated source: the camera's projection, or the
        /// projection of light index 0.
        /// </summary>
        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // Light 0's projection pairs with light 0's view in ViewGeometryParameter, so
                    // both describe the same light.
                    return renderdata.light[0].Projection;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the selected projection matrix, taking clip-space positions back to
    /// view space.
    /// </summary>
    internal class ProjectionGeometryParameter_Invert : ProjectionGeometryParameter
    {
        public ProjectionGeometryParameter_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ProjectionGeometryParameter_Transpose : ProjectionGeometryParameter
    {
        public ProjectionGeometryParameter_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the selected projection matrix.
    /// </summary>
    internal class ProjectionGeometryParameter_InverseTranspose : ProjectionGeometryParameter
    {
        public ProjectionGeometryParameter_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ProjectionGeometryParameter, but the light case reads light index 1.
    /// </summary>
    internal class ProjectionGeometryParameter1 : GeometryParameter
    {
        public ProjectionGeometryParameter1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // At least two lights must be present when a light is selected.
                    return renderdata.light[1].Projection;

                default:
                    return Matrix.Identity;
            }
        }
    }

    internal class ProjectionGeometryParameter1_Invert : ProjectionGeometryParameter1
    {
        public ProjectionGeometryParameter1_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ProjectionGeometryParameter1_Transpose : ProjectionGeometryParameter1
    {
        public ProjectionGeometryParameter1_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    internal class ProjectionGeometryParameter1_InverseTranspose : ProjectionGeometryParameter1
    {
        public ProjectionGeometryParameter1_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ProjectionGeometryParameter, but the light case reads light index 2.
    /// </summary>
    internal class ProjectionGeometryParameter2 : GeometryParameter
    {
        public ProjectionGeometryParameter2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // At least three lights must be present when a light is selected.
                    return renderdata.light[2].Projection;

                default:
                    return Matrix.Identity;
            }
        }
    }

    internal class ProjectionGeometryParameter2_Invert : ProjectionGeometryParameter2
    {
        public ProjectionGeometryParameter2_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ProjectionGeometryParameter2_Transpose : ProjectionGeometryParameter2
    {
        public ProjectionGeometryParameter2_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the light-2 or camera projection, by inverting first and
    /// transposing second.
    /// </summary>
    internal class ProjectionGeometryParameter2_InverseTranspose : ProjectionGeometryParameter2
    {
        public ProjectionGeometryParameter2_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    // ワールドビュー行列
    internal class WorldViewGeometryParameter : GeometryParameter
    {
        public WorldViewGeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// For the camera, combines the model transform with the camera view, so positions go from
        /// model space directly to view space.
        /// </summary>
        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    // Applied in row-vector order: first the shadow world matrix, then the model's
                    // world matrix, then the camera view. With identity world matrices, the result
                    // is just the camera view.
                    return model.ShadowWorldMatrix * model.WorldMatrix * renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    return renderdata.light[0].View;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the world-view matrix, taking view-space positions back to model space
    /// for the camera case.
    /// </summary>
    internal class WorldViewGeometryParameter_Invert : WorldViewGeometryParameter
    {
        public WorldViewGeometryParameter_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class WorldViewGeometryParameter_Transpose : WorldViewGeometryParameter
    {
        public WorldViewGeometryParameter_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the world-view matrix.
    /// </summary>
    internal class WorldViewGeometryParameter_InverseTranspose : WorldViewGeometryParameter
    {
        public WorldViewGeometryParameter_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like WorldViewGeometryParameter, but the light case reads light index 1; the camera
    /// case is the same model-to-view product.
    /// </summary>
    internal class WorldViewGeometryParameter1 : GeometryParameter
    {
        public WorldViewGeometryParameter1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return model.ShadowWorldMatrix * model.WorldMatrix * renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    // Requires at least two lights when a light is selected.
                    return renderdata.light[1].View;

                default:
                    return Matrix.Identity;
            }
        }
    }

    internal class WorldViewGeometryParameter1_Invert : WorldViewGeometryParameter1
    {
        public WorldViewGeometryParameter1_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class WorldViewGeometryParameter1_Transpose : WorldViewGeometryParameter1
    {
        public WorldViewGeometryParameter1_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    internal class WorldViewGeometryParameter1_InverseTranspose : WorldViewGeometryParameter1
    {
        public WorldViewGeometryParameter1_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like WorldViewGeometryParameter, but the light case reads light index 2.
    /// </summary>
    internal class WorldViewGeometryParameter2 : GeometryParameter
    {
        public WorldViewGeometryParameter2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return model.ShadowWorldMatrix * model.WorldMatrix * renderdata.Camera.View;

                case MME_GeometoryObject.Light:
                    // Requires at least three lights when a light is selected.
                    return renderdata.light[2].View;

                default:
                    return Matrix.Identity;
            }
        }
    }

    internal class WorldViewGeometryParameter2_Invert : WorldViewGeometryParameter2
    {
        public WorldViewGeometryParameter2_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class WorldViewGeometryParameter2_Transpose : WorldViewGeometryParameter2
    {
        public WorldViewGeometryParameter2_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    internal class WorldViewGeometryParameter2_InverseTranspose : WorldViewGeometryParameter2
    {
        public WorldViewGeometryParameter2_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    // ビュープロジェクション行列
    internal class ViewProjectionGeometryParameter : GeometryParameter
    {
        public ViewProjectionGeometryParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        /// <summary>
        /// Combines view and projection for one source, so world-space positions map directly to
        /// clip space.
        /// </summary>
        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    // The view is applied before the projection; reversing the product would give
                    // a different, unusable matrix for this parameter.
                    return renderdata.Camera.View * renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // Both factors come from the same light, index 0, so the light's own view is
                    // paired with its own projection.
                    return renderdata.light[0].View * renderdata.light[0].Projection;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the view-projection matrix, taking clip-space positions back to world
    /// space.
    /// </summary>
    internal class ViewProjectionGeometryParameter_Invert : ViewProjectionGeometryParameter
    {
        public ViewProjectionGeometryParameter_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the transposed view-projection matrix.
    /// </summary>
    internal class ViewProjectionGeometryParameter_Transpose : ViewProjectionGeometryParameter
    {
        public ViewProjectionGeometryParameter_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the view-projection matrix.
    /// </summary>
    internal class ViewProjectionGeometryParameter_InverseTranspose : ViewProjectionGeometryParameter
    {
        public ViewProjectionGeometryParameter_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ViewProjectionGeometryParameter, but the light case uses light index 1 for both
    /// view and projection.
    /// </summary>
    internal class ViewProjectionGeometryParameter1 : GeometryParameter
    {
        public ViewProjectionGeometryParameter1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.View * renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // Requires at least two lights; both factors read the same entry.
                    return renderdata.light[1].View * renderdata.light[1].Projection;

                default:
                    return Matrix.Identity;
            }
        }
    }

    /// <summary>
    /// Gives the inverse of the view-projection matrix selected by
    /// ViewProjectionGeometryParameter1.
    /// </summary>
    internal class ViewProjectionGeometryParameter1_Invert : ViewProjectionGeometryParameter1
    {
        public ViewProjectionGeometryParameter1_Invert(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Invert(base.GetMatrix(model, renderdata));
        }
    }

    internal class ViewProjectionGeometryParameter1_Transpose : ViewProjectionGeometryParameter1
    {
        public ViewProjectionGeometryParameter1_Transpose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(base.GetMatrix(model, renderdata));
        }
    }

    /// <summary>
    /// Gives the inverse-transpose of the view-projection matrix selected by
    /// ViewProjectionGeometryParameter1.
    /// </summary>
    internal class ViewProjectionGeometryParameter1_InverseTranspose : ViewProjectionGeometryParameter1
    {
        public ViewProjectionGeometryParameter1_InverseTranspose(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            return Matrix.Transpose(Matrix.Invert(base.GetMatrix(model, renderdata)));
        }
    }

    /// <summary>
    /// Works like ViewProjectionGeometryParameter, but the light case uses light index 2 for both
    /// view and projection.
    /// </summary>
    internal class ViewProjectionGeometryParameter2 : GeometryParameter
    {
        public ViewProjectionGeometryParameter2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Matrix GetMatrix(ModelObject model, RenderData renderdata)
        {
            switch (this.GeometoryObject)
            {
                case MME_GeometoryObject.Camera:
                    return renderdata.Camera.View * renderdata.Camera.Projection;

                case MME_GeometoryObject.Light:
                    // Requires at least three lights; both factors read entry 2.
                    return renderdata.light[2].View * renderdata.light[2].Projection;

                // Values other than camera or light give identity, as in every other switch here.
                default:
                    return Matrix.Identity;
            }
        }
    }
}
