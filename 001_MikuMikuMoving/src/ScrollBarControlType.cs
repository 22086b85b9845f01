/*
 * Scroll bar control states None, Scroll, MouseDrag or SelectRange.
 */
namespace MikuMikuMoving
{
    using System.Runtime.CompilerServices;

    internal enum ScrollBarControlType
    {
        None,
        Scroll,
        MouseDrag,
        SelectRange
    }
}
