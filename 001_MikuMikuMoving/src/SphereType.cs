/*
 * Sphere texture modes: Disable, the zero value, Multiple, Adding or SubTexture.
 */
namespace MikuMikuMoving
{
    internal enum SphereType
    {
        Disable,
        Multiple,
        Adding,
        SubTexture
    }
}
