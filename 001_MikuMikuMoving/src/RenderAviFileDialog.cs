using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    /// <summary>
    /// 動画出力ダイアログ。RenderAviFileInfoを組み立ててRenderAviToFileを呼ぶ。
    /// 出力中はこのダイアログの進捗バーを更新し、キャンセルボタンで中断する。
    /// </summary>
    internal class RenderAviFileDialog : XtraForm
    {
        protected SystemController Controller;
        internal ComboBox presetComboBox;
        internal SpinEdit widthSpinEditor;
        internal SpinEdit heightSpinEditor;
        internal SpinEdit fpsSpinEditor;
        internal SpinEdit startSpinEditor;
        internal SpinEdit endSpinEditor;
        internal CheckBox outputWaveCheckBox;
        private ProgressBar progressBar;
        private bool rendering;
        private bool canceled;

        public RenderAviFileDialog(SystemController controller)
        {
            Controller = controller;
            Text = "Render to AVI file";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 275);
            presetComboBox = new ComboBox();
            presetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            presetComboBox.Location = new Point(10, 10);
            presetComboBox.Size = new Size(260, 20);
            foreach (string line in (Resources.AviPreset ?? "").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Split(',').Length >= 4) presetComboBox.Items.Add(line);
            }
            presetComboBox.FormattingEnabled = true;
            presetComboBox.Format += (s, e) => e.Value = e.ListItem.ToString().Split(',')[0];
            presetComboBox.SelectedIndexChanged += presetComboBox_SelectedIndexChanged;
            Controls.Add(presetComboBox);
            widthSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Width", 40, 16, 8192, Settings.DefaultOutputScreenWidth, false);
            heightSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Height", 70, 16, 8192, Settings.DefaultOutputScreenHeight, false);
            fpsSpinEditor = MultiplyTimelineDialog.AddSpin(this, "FPS", 100, 1, 240, 30, true);
            startSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Start frame", 130, 0, long.MaxValue, 0, false);
            endSpinEditor = MultiplyTimelineDialog.AddSpin(this, "End frame", 160, 0, long.MaxValue, 0, false);
            outputWaveCheckBox = new CheckBox();
            outputWaveCheckBox.Text = "Output audio";
            outputWaveCheckBox.Location = new Point(10, 190);
            outputWaveCheckBox.AutoSize = true;
            outputWaveCheckBox.Checked = true;
            Controls.Add(outputWaveCheckBox);
            progressBar = new ProgressBar();
            progressBar.Location = new Point(10, 215);
            progressBar.Size = new Size(260, 15);
            Controls.Add(progressBar);
            MultiplyTimelineDialog.AddOkCancel(this, 240);
            AcceptButton.DialogResult = DialogResult.None;
            (AcceptButton as Button).Click += okButton_Click;
            (CancelButton as Button).Click += (s, e) => canceled = true;
            FormClosing += (s, e) => { if (rendering) { canceled = true; e.Cancel = true; } };
        }

        public void Initialize()
        {
            widthSpinEditor.Value = Controller.settings.OutputScreenSize.Width;
            heightSpinEditor.Value = Controller.settings.OutputScreenSize.Height;
            fpsSpinEditor.Value = (decimal)SystemController.FPS;
            startSpinEditor.Value = 0;
            endSpinEditor.Value = Controller.LastFrame;
            progressBar.Value = 0;
        }

        private void presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 1行 = 名前,幅,高さ,fps,...
            string[] v = presetComboBox.SelectedItem.ToString().Split(',');
            widthSpinEditor.Value = decimal.Parse(v[1], CultureInfo.InvariantCulture);
            heightSpinEditor.Value = decimal.Parse(v[2], CultureInfo.InvariantCulture);
            fpsSpinEditor.Value = decimal.Parse(v[3], CultureInfo.InvariantCulture);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (rendering) return;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "AVI (*.avi)|*.avi";
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog(this) != DialogResult.OK) return;

                RenderAviFileInfo info = new RenderAviFileInfo();
                info.Filename = dialog.FileName;
                info.Width = (int)widthSpinEditor.Value;
                info.Height = (int)heightSpinEditor.Value;
                info.Fps = (double)fpsSpinEditor.Value;
                info.StartFrame = (long)startSpinEditor.Value;
                info.EndfFame = Math.Max(info.StartFrame, (long)endSpinEditor.Value);
                info.OutputWave = outputWaveCheckBox.Checked;
                info.BackGroundColor = Controller.BackgroundColor;
                info.VideoCompressFilter = new VideoCompressorFilter();
                info.CheckCancel = () => { Application.DoEvents(); return canceled; };
                long total = Math.Max(1, (long)((info.EndfFame - info.StartFrame) * info.Fps / SystemController.FPS));
                long done = 0;
                info.updateFrame = frame => progressBar.Value = (int)Math.Min(100, (done += frame) * 100 / total);
                Controller.settings.OutputScreenSize = new Size(info.Width, info.Height);

                rendering = true;
                canceled = false;
                try
                {
                    Controller.RenderAviToFile(info);
                }
                finally
                {
                    rendering = false;
                }
                DialogResult = DialogResult.OK;
                Hide();
            }
        }
    }
}
