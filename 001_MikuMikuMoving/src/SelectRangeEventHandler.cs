/*
 * Delegate that hands a SelectRange to its handler.
 */
namespace MikuMikuMoving
{
    internal delegate void SelectRangeEventHandler(SelectRange range);
}
