/*
 * Returns a world position for VectorParameter to upload: the camera's global position, or the
 * position of light 2. Any other object gives a zero vector.
 */
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class PositionParameter2 : VectorParameter
    {
        public PositionParameter2(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Vector3 GetVector(ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (this.VectorObject)
            {
                case MME_VectorObject.Camera:
                    // SingleValue takes the X coordinate of the returned position; the default
                    // case leaves SingleValue unchanged.
                    this.SingleValue = renderdata.Camera.GlobalPosition.X;
                    return renderdata.Camera.GlobalPosition;
                case MME_VectorObject.Light:
                    this.SingleValue = renderdata.light[2].ObjectPosition.X;
                    return renderdata.light[2].ObjectPosition;
                default:
                    return Vector3.Zero;
            }
        }
    }
}
