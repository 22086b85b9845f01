/*
 * Rigid body shapes Sphere, Box or Capsule, numbered 0 to 2.
 */
namespace MikuMikuMoving
{
    internal enum RigidFigureType
    {
        Sphere,
        Box,
        Capsule
    }
}
