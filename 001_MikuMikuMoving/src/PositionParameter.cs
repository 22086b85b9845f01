/*
 * Returns a world position for VectorParameter to upload: the camera's global position, or the
 * position of light 0. Any other object gives a zero vector.
 */
using SlimDX;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class PositionParameter : VectorParameter
    {
        public PositionParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        protected override Vector3 GetVector(ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (this.VectorObject)
            {
                case MME_VectorObject.Camera:
                    // SingleValue is set to the X coordinate of the chosen position; the default
                    // case leaves it as it was.
                    this.SingleValue = renderdata.Camera.GlobalPosition.X;
                    return renderdata.Camera.GlobalPosition;
                case MME_VectorObject.Light:
                    this.SingleValue = renderdata.light[0].ObjectPosition.X;
                    return renderdata.light[0].ObjectPosition;
                default:
                    return Vector3.Zero;
            }
        }
    }
}
