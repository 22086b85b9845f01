/*
 * Sends the material's specular power, after morphs, to a scalar effect parameter. The class
 * declares its own ColorObject and ColorType properties, which hide any same-named members of
 * ColorParameter. Code that reads those members through the base type does not see the values set
 * here.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class SpecularPowerParameter : ColorParameter
    {
        public MME_ColorObject ColorObject { get; protected set; }
        public MME_ColorType ColorType { get; protected set; }

        public SpecularPowerParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            SemanticType = MME_SemanticType.Color;
            ColorType = MME_ColorType.SpecularPower;
            // Setting ColorObject to Geometry here is what makes the switch in Update take its
            // only branch.
            ColorObject = MME_ColorObject.Geometry;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Geometry:
                    // Example: a power of 10 with multiplier 1.5 and addition 5 gives 20, sent as
                    // a single float regardless of Desc.Columns.
                    Effect.SetValue(Handle, mat.SpecularPower * mat.MultipleMorph.SpecularPower + mat.AddingMorph.SpecularPower);
                    SingleValue = mat.SpecularPower * mat.MultipleMorph.SpecularPower + mat.AddingMorph.SpecularPower;
                    if (MikuMikuEffect.Debugging)
                    {
                        // The debug text places the product and the additive term side by side as
                        // text rather than showing their sum.
                        ValueString = (mat.SpecularPower * mat.MultipleMorph.SpecularPower) + "" + mat.AddingMorph.SpecularPower;
                    }
                    break;
            }
        }
    }
}
