/*
 * Delegate taking a WinForms ScrollEventType and a long position.
 */
namespace MikuMikuMoving
{
    using System.Windows.Forms;

    internal delegate void cylelorScrollEventHandler(ScrollEventType type, long pos);
}
