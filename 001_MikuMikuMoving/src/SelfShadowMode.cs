/*
 * Self shadow modes: Default, the zero value, or LSPSM.
 */
namespace MikuMikuMoving
{
    internal enum SelfShadowMode
    {
        Default,
        LSPSM
    }
}
