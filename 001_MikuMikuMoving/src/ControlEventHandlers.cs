/*
 * Delegate shapes used by editor controls to report key assignments, toggles and numeric changes,
 * plus a three-state check value.
 */
namespace MikuMikuMoving
{
    internal delegate void BoneMarkerControlEventHandler(BoneMarkerControl ctrl);

    internal delegate void KeyAssignEventHandler(KeyButton ctrl, KeyAssign assign);

    internal delegate void BooleanEventHandler(bool enable);

    internal delegate void IntValueEventHandler(int val);

    internal delegate void FloatValueEventHandler(float fps);

    /// <summary>
    /// Returns a bool, so the handler can answer whether an action should be cancelled.
    /// </summary>
    internal delegate bool CheckCancelEventHandler();

    public enum CheckType
    {
        On,
        Off,
        NoSelected,
    }
}
