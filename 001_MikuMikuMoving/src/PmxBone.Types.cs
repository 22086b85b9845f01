/*
 * Enumerations for how a bone link is shown, which axes bone edits use and the handle style, plus
 * delegates for bone events.
 */
using System.Windows.Forms;



namespace MikuMikuMoving
{
    internal enum BoneLinkDisplayType
    {
        PositionOffset,
        BoneIndex,
    }

    internal enum BoneAxisMode
    {
        Local,
        Global,
    }

    internal enum BoneHandleType
    {
        None,
        Normal,
        Advanced,
    }

    /// <summary>
    /// A bone is identified by a bone index together with a second index.
    /// </summary>
    internal delegate void BoneHandler(int bidx, int sidx);

    internal delegate void BoneIndexEventHandler(int index, int stage);

    internal delegate void BonePropEventHandler(bool bspline, bool bphysics);
}
