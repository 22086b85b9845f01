/*
 * Delegate taking a ScreenControl, plus enums for control status and for motion or camera kind.
 */
namespace MikuMikuMoving
{

    internal delegate void ScreenControlEventHandler(ScreenControl control);

    internal enum ScreenControlStatusType
    {
        Enable,
        Disable,
        Over
    }

    internal enum ScreenControlType
    {
        None,
        Motion,
        Camera
    }
}
