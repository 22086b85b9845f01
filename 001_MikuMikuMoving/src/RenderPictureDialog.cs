using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// 画像出力ダイアログ。サイズと透過を指定してRenderToPictureを呼ぶ。
    /// </summary>
    internal class RenderPictureDialog : XtraForm
    {
        protected SystemController Controller;
        internal SpinEdit widthSpinEditor;
        internal SpinEdit heightSpinEditor;
        internal CheckBox transparentCheckBox;

        public RenderPictureDialog(SystemController controller)
        {
            Controller = controller;
            Text = "Render picture";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 135);
            widthSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Width", 10, 1, 8192, Settings.DefaultOutputScreenWidth, false);
            heightSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Height", 40, 1, 8192, Settings.DefaultOutputScreenHeight, false);
            transparentCheckBox = new CheckBox();
            transparentCheckBox.Text = "Transparent background";
            transparentCheckBox.Location = new Point(10, 70);
            transparentCheckBox.AutoSize = true;
            Controls.Add(transparentCheckBox);
            MultiplyTimelineDialog.AddOkCancel(this, 100);
            AcceptButton.DialogResult = DialogResult.None;
            (AcceptButton as Button).Click += okButton_Click;
        }

        public void Initialize()
        {
            widthSpinEditor.Value = Controller.settings.OutputScreenSize.Width;
            heightSpinEditor.Value = Controller.settings.OutputScreenSize.Height;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "PNG (*.png)|*.png|BMP (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|DDS (*.dds)|*.dds";
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                int width = (int)widthSpinEditor.Value;
                int height = (int)heightSpinEditor.Value;
                Controller.settings.OutputScreenSize = new Size(width, height);
                if (Controller.RenderToPicture(this, dialog.FileName, width, height, transparentCheckBox.Checked))
                {
                    DialogResult = DialogResult.OK;
                    Hide();
                }
            }
        }
    }
}
