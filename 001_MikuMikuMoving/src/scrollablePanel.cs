/*
 * An empty ScrollableControl subclass that adds no members of its own.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class scrollablePanel : ScrollableControl
    {
    }
}
