/*
 * Lets a caller pick one coordinate of a Vector3 as a float through a shared abstract method.
 * There is one subclass each for X, Y and Z, so the choice of axis can be passed around as an
 * object.
 */
namespace MikuMikuMoving
{
    abstract class ValueClass
    {
        public abstract float GetTargetData(SlimDX.Vector3 position);
    }
    class PositionXValueClass : ValueClass
    {
        public override float GetTargetData(SlimDX.Vector3 position)
        {
            return position.X;
        }
    }
    class PositionYValueClass : ValueClass
    {
        public override float GetTargetData(SlimDX.Vector3 position)
        {
            return position.Y;
        }
    }
    class PositionZValueClass : ValueClass
    {
        public override float GetTargetData(SlimDX.Vector3 position)
        {
            return position.Z;
        }
    }
}
