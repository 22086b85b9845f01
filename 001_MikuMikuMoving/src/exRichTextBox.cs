/*
 * A RichTextBox that swallows paint and notify messages while StopPaint is true, and can run its
 * click handling for a given point without a real click. The constructor uses that switch to move
 * the caret to the start without a visible repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// クリックイベントを疑似的に発生させられるリッチテキストボックス
    /// </summary>
    class exRichTextBox :RichTextBox
    {
        public exRichTextBox()
        {
            ResetSelection();
        }

        private bool stopPaint;
        const int WM_PAINT = 0x000F;
        const int WM_NOTIFY = 0x204E;
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            switch (msg)
            {
                case WM_PAINT:
                case WM_NOTIFY:
                    // While StopPaint is true, WM_PAINT and WM_NOTIFY are dropped rather than
                    // deferred. Every other message passes through.
                    if (!StopPaint)
                        base.WndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        protected void ResetSelection()
        {
            //DrawingをOFFに
            this.StopPaint = true;

            // finally turns painting back on even if Select throws, so the box cannot stay frozen.
            try
            {
                this.Select(0, 0);
            }
            finally
            {
                //DrawingをONに
                this.StopPaint = false;
            }
        }

        public void OnMouseClick(Point pos)
        {
            // Builds a single left click at pos with zero wheel delta and runs the control's own
            // OnMouseClick, which raises MouseClick.
            this.OnMouseClick(new MouseEventArgs(MouseButtons.Left,1,pos.X,pos.Y,0));
        }

        #region プロパティ

        public bool StopPaint
        {
            get { return this.stopPaint; }
            set {this.stopPaint = value; }
        }

        #endregion
    }
}
