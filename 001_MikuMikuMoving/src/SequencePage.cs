using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// The scrolling page that holds the active object's SequencePanel in the timeline. Alt and
    /// the wheel raise AltScroll (zoom) instead of scrolling.
    /// </summary>
    class SequencePage : SequenceContentPanel
    {
        public event MouseEventHandler AltScroll;

        public SequencePage(SequencePanel panel)
            : base(panel)
        {
            this.Dock = DockStyle.Fill;
        }

        public void EnableDoubleBuffer()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public void DisableDoubleBuffer()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Alt) != 0)
            {
                if (AltScroll != null) AltScroll(this, e);
                return;
            }
            base.OnMouseWheel(e);
        }
    }
}
