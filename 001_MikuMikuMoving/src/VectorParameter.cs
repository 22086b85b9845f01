/*
 * Base for parameters that hold a camera or light vector. Subclasses supply GetVector, and Update
 * uploads the result as a float3, or as a float4 with W set to 1, according to the declared column
 * count. The Object annotation chooses which thing the vector describes.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    abstract class VectorParameter : MMEParameter
    {
        int Columns;
        public MME_VectorObject VectorObject { get; protected set; }
        public VectorParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Vector;
            this.Columns = desc.Columns;
        }

        protected abstract Vector3 GetVector(ModelObject model, RenderData renderdata, PmxMaterial mat);

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Any other column count uploads nothing. In the three-column case with debugging on,
            // GetVector runs a second time for the text.
            if (Columns == 3)
            {
                Effect.SetValue(Handle, GetVector(model, renderdata, mat));
                if (MikuMikuEffect.Debugging)
                {
                    this.ValueString = GetVector(model, renderdata, mat).ToString();
                }
            }
            else if (Columns == 4)
                Effect.SetValue(Handle, new Vector4(GetVector(model, renderdata, mat), 1f));
        }

        protected override void GetParameter(ParameterDescription desc, string text)
        {
            string nm = desc.Name.ToLower().Trim();
            if (nm.Equals("object"))
            {
                this.VectorObject = GetVectorObject(text);
            }
        }
    }
}
