/*
 * ListView that turns on double buffering when constructed, to reduce repaint flicker.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class DoubleBufferedListView : System.Windows.Forms.ListView
    {
        public DoubleBufferedListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
