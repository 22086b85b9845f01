/*
 * Borderless, topmost form placed manually at screen origin with the caller's size. Pressing
 * Escape sets Break, which the owner can poll to stop whatever is running behind it. The form
 * itself never resets Break once it is set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    public class SecretForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public SecretForm(Size size)
        {
            // Starts false so that only an Escape pressed after construction ends the run.
            this.Break = false;
            InitializeComponent();
            Bounds = new Rectangle( 0, 0, size.Width, size.Height );
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyData includes modifiers, so Shift+Escape or Ctrl+Escape does not set Break.
            if (e.KeyData == Keys.Escape)
                Break = true;
        }
        public bool Break { get; protected set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SecretForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SecretForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
