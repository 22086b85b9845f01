/*
 * Docking positions: None, four corners, left and right middles, and top and bottom middles.
 */
namespace MikuMikuMoving
{
    internal enum ScreenDock
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        MiddleLeft,
        MiddleRight,
        TopMiddle,
        BottomMiddle
    }
}
