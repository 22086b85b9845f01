/*
 * Tab kinds, plus a delegate that receives a TabType.
 */
namespace MikuMikuMoving
{
    internal delegate void TabChangeHandler(TabType tabtype);

    internal enum TabType
    {
        Sequence,
        Audio,
        Caption,
        ShaderTree,
        Plugin
    }
}
