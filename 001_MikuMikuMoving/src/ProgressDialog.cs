/*
 * Fixed tool-window form holding a progress bar and a text label, with no control box or taskbar
 * entry and its layout and texts taken from resources. ProgressText reads and writes the label,
 * and progressBar is internal, so it can be reached from within the assembly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// プログレスバー付きダイアログ
    /// </summary>
    public class ProgressDialog : Form
    {
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ProgressBar progressBar;
        internal System.Windows.Forms.Label TextLabel;

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public ProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログに表示する文字列
        /// </summary>
        public string ProgressText
        {
            get
            {
                return this.TextLabel.Text;
            }
            set
            {
                this.TextLabel.Text = value;
            }
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MikuMikuMoving.ProgressDialog));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.TextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // TextLabel
            // 
            resources.ApplyResources(this.TextLabel, "TextLabel");
            this.TextLabel.Name = "TextLabel";
            // 
            // ProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.TextLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
