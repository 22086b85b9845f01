/*
 * Returns a unit direction for VectorParameter to upload. For the camera it points from the global
 * position toward the center. For the light it is the negated position of light 0, and any other
 * object gives zero.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class DirectionParameter : VectorParameter
    {
        public DirectionParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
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
                    // This is the direction from the light's position toward the origin, so a
                    // light at (0,10,0) gives (0,-1,0).
                    return Vector3.Normalize(-renderdata.light[0].ObjectPosition);
                default:
                    return Vector3.Zero;
            }
        }
    }
}
