/*
 * Integer-backed enums whose explicit values fix each member's number, so a cast such as
 * (MqoShader)3 yields Phong.
 */
namespace MikuMikuMoving
{
    internal enum MqoMappingType
    {
        UV = 0,
        Polygon = 1,
        Cylinder = 2,
        Sphere = 3
    }

    internal enum MqoObjectShader
    {
        Flat = 0,
        Glow = 1
    }

    internal enum MqoPathType
    {
        None = 0,
        Type1 = 1,
        Type2 = 2,
        Catmull_Clark = 3
    }

    internal enum MqoShader
    {
        Classic = 0,
        Constant = 1,
        Lambert = 2,
        Phong = 3,
        Blinn = 4
    }
}
