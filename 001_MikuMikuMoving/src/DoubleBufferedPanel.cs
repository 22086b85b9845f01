/*
 * Panel that enables double buffering in its constructor, so it paints through an off-screen
 * buffer.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal class DoubleBufferedPanel : System.Windows.Forms.Panel
    {
        public DoubleBufferedPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
