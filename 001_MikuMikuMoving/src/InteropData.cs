/*
 * Enumerations and small structs for interactive edit operations and interpolation points, plus
 * delegates for their controls.
 */
using System.Drawing;
using SlimDX;

namespace MikuMikuMoving
{
    internal enum InteropType
    {
        None,
        Rotate,
        MoveX,
        MoveY,
        MoveZ,
        
        Morph,

        CameraRotate,
        CameraMove,
        CameraFov,
        CameraDist,
    }

    internal enum InteropControllerType
    {
        None,
        InteropA,
        InteropB,
    }

    /// <summary>
    /// A matrix, a rotation and a position are kept together as one motion value.
    /// </summary>
    internal struct InteropMotionData
    {
        public Matrix combined;
        public Quaternion rotate;
        public Vector3 position;
    }

    /// <summary>
    /// Two points, A and B, making up one interpolation setting.
    /// </summary>
    internal struct InterpolData
    {
        public Point InterpolA;
        public Point InterpolB;
    }

    internal delegate void InteropTypeHandler(InteropType type);

    internal delegate void InteropSequenceHandler(InteropSequenceBox box);

    /// <summary>
    /// force is passed through so the handler can act even in cases it would otherwise skip.
    /// </summary>
    internal delegate void InterpolControlHandler(InteropControl ctrl, bool force);
}
