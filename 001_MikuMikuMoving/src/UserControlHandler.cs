/*
 * Delegate passing a plugin proxy together with a WinForms UserControl.
 */
namespace MikuMikuMoving
{
    using System.Windows.Forms;

    internal delegate void UserControlHandler(PluginProxy proxy, System.Windows.Forms.UserControl ctrl);
}
