/*
 * Returns a unit direction for VectorParameter: for the camera, from its global position toward
 * its center; for the light, the negated position of light 1. Any other object gives a zero
 * vector.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class DirectionParameter1 : VectorParameter
    {
        public DirectionParameter1(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Vector3 GetVector(ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (this.VectorObject)
            {
                case MME_VectorObject.Camera:
                    return Vector3.Normalize(renderdata.Camera.Center - renderdata.Camera.GlobalPosition);
                case MME_VectorObject.Light:
                    // This points from light 1's position toward the origin, so a light at
                    // (10,0,0) gives (-1,0,0).
                    return Vector3.Normalize(-renderdata.light[1].ObjectPosition);
                default:
                    return Vector3.Zero;
            }
        }
    }
}
