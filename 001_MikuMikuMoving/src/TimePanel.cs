/*
 * Shows a signed millisecond count as minutes, seconds and milliseconds, centred in the panel, and
 * repaints only when the value changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// Shows a time as m:ss.fff at the left end of the timeline scroll bar.
    /// </summary>
    internal class TimePanel : Panel
    {
        private long milliseconds;
        private Font font = new Font("Arial", 8.0f);

        public TimePanel()
        {
            this.DoubleBuffered = true;
        }

        public long Milliseconds
        {
            get { return milliseconds; }
            set
            {
                // Assigning the same value skips the repaint.
                if (milliseconds != value)
                {
                    milliseconds = value;
                    this.Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            long ms = System.Math.Abs(milliseconds);
            // For example, -61234 becomes -1:01.234. Minutes are never wrapped into hours, so
            // 3723000 shows as 62:03.000.
            string text = string.Format("{0}{1}:{2:00}.{3:000}", milliseconds < 0 ? "-" : "", ms / 60000, ms / 1000 % 60, ms % 1000);
            SizeF size = e.Graphics.MeasureString(text, font);
            e.Graphics.DrawString(text, font, Brushes.DimGray, (Width - size.Width) / 2, (Height - size.Height) / 2);
        }
    }
}
