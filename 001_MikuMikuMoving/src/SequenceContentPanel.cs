using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// Vertically scrolling page around one timeline panel (audio or caption). The panel is
    /// docked to the top and keeps its own height; its horizontal position is its Position, not
    /// this page's scroll.
    /// </summary>
    class SequenceContentPanel : ScrollableControl
    {
        public SequenceContentPanel(Control content)
        {
            this.AutoScroll = true;
            content.Dock = DockStyle.Top;
            this.Controls.Add(content);
        }

        /// <summary>
        /// Scrolls the content down by delta pixels (up for a negative delta).
        /// </summary>
        public void OnVerticalScroll(int delta)
        {
            OnVerticalScroll_Absolute(-AutoScrollPosition.Y - delta);
        }

        public void OnVerticalScroll_Absolute(int y)
        {
            AutoScrollPosition = new System.Drawing.Point(-AutoScrollPosition.X, y < 0 ? 0 : y);
        }
    }
}
