using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// Modeless "please wait" box. The message is the form's Text, shown both in the caption and
    /// in the body; the caller closes it with Hide/Dispose.
    /// </summary>
    class WaitingDialog : XtraForm
    {
        private Label messageLabel;

        public WaitingDialog()
        {
            messageLabel = new Label();
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(messageLabel);
            this.ClientSize = new Size(320, 80);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Please wait...";
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            messageLabel.Text = this.Text;
        }

        /// <summary>
        /// A modeless form ignores CenterParent, so it is centred here on the owner form, or on
        /// the screen when the owner is not a form.
        /// </summary>
        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            if (this.StartPosition == FormStartPosition.CenterParent)
            {
                Rectangle r = this.Owner != null ? this.Owner.Bounds : Screen.FromControl(this).WorkingArea;
                this.Location = new Point(r.X + (r.Width - this.Width) / 2, r.Y + (r.Height - this.Height) / 2);
            }
            this.Refresh();
        }
    }
}
