/*
 * A dialog for editing how an audio file plays: its start frame, its start offset within the
 * audio, its volume, and its fade-in and fade-out lengths. The caller fills the editors with
 * SetMediaFile, shows the form, and on OK reads the values back through the public properties.
 * Those properties convert between the spin editors' decimal values and the double or float values
 * the caller uses.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class AudioPropertyForm : XtraForm
    {
        #region members and properties

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.LabelControl audioFileLabel;
        private DevExpress.XtraEditors.LabelControl startFrameLabel;
        private DevExpress.XtraEditors.LabelControl startPositionLabel;
        private DevExpress.XtraEditors.SpinEdit startFrameSpinEditor;
        private DevExpress.XtraEditors.SpinEdit startAudioPosSpinEditor;
        private DevExpress.XtraEditors.LabelControl frameLabel;
        private DevExpress.XtraEditors.LabelControl secLabel;
        private DevExpress.XtraEditors.GroupControl volumeGroupControl;
        private DevExpress.XtraEditors.LabelControl percentLabel;
        private DevExpress.XtraEditors.LabelControl fadeoutSecLabel;
        private DevExpress.XtraEditors.LabelControl fadeinSecLabel;
        private DevExpress.XtraEditors.SpinEdit fadeoutTimeSpinEditor;
        private DevExpress.XtraEditors.SpinEdit fadeinTimeSpinEditor;
        private DevExpress.XtraEditors.SpinEdit volumeSpinEditor;
        private DevExpress.XtraEditors.LabelControl fadeOutTimeLabel;
        private DevExpress.XtraEditors.LabelControl FadeInTimeLabel;
        private DevExpress.XtraEditors.LabelControl volumeRateLabel;

        /// <summary>
        /// 開始フレーム番号を取得/設定
        /// </summary>
        public double StarthFrame
        {
            get { return (double)this.startFrameSpinEditor.Value; }
            set { this.startFrameSpinEditor.Value = (decimal)value; }
        }

        /// <summary>
        /// 開始音声位置を取得/設定
        /// </summary>
        public double LocalStartTime
        {
            // The value is in seconds, not ticks. SetMediaFile divides MediaFile.LocalStartTime by
            // TimeSpan.TicksPerSecond, so a caller writing this value back must multiply by it
            // again.
            get { return (double)this.startAudioPosSpinEditor.Value; }
            set { this.startAudioPosSpinEditor.Value = (decimal)value; }
        }

        /// <summary>
        /// 音量を取得/設定 (1が100%)
        /// </summary>
        public float Volume
        {
            // The editor holds a whole percent (IsFloatValue is false, maximum 100), while the
            // property is a ratio. For example, an editor value of 80 reads as 0.8, and setting
            // 0.5 shows 50.
            get { return (float)(this.volumeSpinEditor.Value / 100m); }
            set { this.volumeSpinEditor.Value = (decimal)(value * 100.0); }
        }

        /// <summary>
        /// フェードイン時間を取得/設定 (秒単位)
        /// </summary>
        public float FadeInSec
        {
            get { return (float)this.fadeinTimeSpinEditor.Value; }
            set { this.fadeinTimeSpinEditor.Value = (decimal)value; }
        }

        /// <summary>
        /// フェードアウト時間を取得/設定 (秒単位)
        /// </summary>
        public float FadeOutSec
        {
            get { return (float)this.fadeoutTimeSpinEditor.Value; }
            set { this.fadeoutTimeSpinEditor.Value = (decimal)value; }
        }
        #endregion

        #region constructor and destructor

        public AudioPropertyForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region component event procedures

        private void okButton_Click(object sender, EventArgs e)
        {
            // The OK and Cancel handlers only set DialogResult and hide the form, so the form and
            // its editor values can still be read after it closes.
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
        #endregion

        #region other methods

        /// <summary>
        /// ダイアログに値を設定する
        /// </summary>
        public void SetMediaFile(MediaFile mf)
        {
            this.audioFileLabel.Text = mf.FileName;
            this.volumeSpinEditor.Value = (decimal)(mf.Volume * 100f);
            // A start frame outside ±10,000,000 is skipped, and the editor keeps whatever value it
            // held before.
            if ((decimal)mf.StartFrame >= this.startFrameSpinEditor.Properties.MinValue &&
                (decimal)mf.StartFrame <= this.startFrameSpinEditor.Properties.MaxValue)
            {
                this.startFrameSpinEditor.Value = (decimal)mf.StartFrame;
            }
            // LocalStartTime is in ticks. For example, 25,000,000 ticks divided by 10,000,000
            // ticks per second gives 2.5 s.
            decimal decimalStartTime = (decimal)mf.LocalStartTime / TimeSpan.TicksPerSecond;
            if (decimalStartTime >= this.startAudioPosSpinEditor.Properties.MinValue &&
                decimalStartTime <= this.startAudioPosSpinEditor.Properties.MaxValue)
            {
                this.startAudioPosSpinEditor.Value = decimalStartTime;
            }
            // The volumeList positions are also in ticks (1e7 per second). With four or more
            // points, the fade-in runs from 0 to point 1 and the fade-out from point 2 to point 3.
            // For example, positions 0, 2e7, 8e7 and 1e8 give 2 s for each fade.
            if (mf.volumeList.Length >= 4)
            {
                this.fadeinTimeSpinEditor.Value = (decimal)(mf.volumeList[1].position / 1e7);
                this.fadeoutTimeSpinEditor.Value = (decimal)((mf.volumeList[3].position - mf.volumeList[2].position) / 1e7);
            }
            else if (mf.volumeList.Length == 3)
            {
                // Three points hold a single fade. A curve that starts at full volume (1) must
                // fall, so the span from point 1 to point 2 is a fade-out; otherwise point 1 marks
                // the end of a fade-in.
                if (mf.volumeList[0].volume == 1f)
                {
                    this.fadeoutTimeSpinEditor.Value = (decimal)((mf.volumeList[2].position - mf.volumeList[1].position) / 1e7);
                }
                else
                {
                    this.fadeinTimeSpinEditor.Value = (decimal)(mf.volumeList[1].position / 1e7);
                }
            }
            else
            {
                // With fewer than three points there is no fade, so both editors are set to zero.
                this.fadeinTimeSpinEditor.Value = 0;
                this.fadeoutTimeSpinEditor.Value = 0;
            }
        }
        #endregion

        #region component initialization

        /// <summary>
        /// The layout and text come from the form's resources. The BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout pairs defer updates until every property is set. AcceptButton
        /// and CancelButton map Enter and Esc to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioPropertyForm));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.audioFileLabel = new DevExpress.XtraEditors.LabelControl();
            this.startFrameLabel = new DevExpress.XtraEditors.LabelControl();
            this.startPositionLabel = new DevExpress.XtraEditors.LabelControl();
            this.startFrameSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.startAudioPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.frameLabel = new DevExpress.XtraEditors.LabelControl();
            this.secLabel = new DevExpress.XtraEditors.LabelControl();
            this.volumeGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.percentLabel = new DevExpress.XtraEditors.LabelControl();
            this.fadeoutSecLabel = new DevExpress.XtraEditors.LabelControl();
            this.fadeinSecLabel = new DevExpress.XtraEditors.LabelControl();
            this.fadeoutTimeSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.fadeinTimeSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.volumeSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.fadeOutTimeLabel = new DevExpress.XtraEditors.LabelControl();
            this.FadeInTimeLabel = new DevExpress.XtraEditors.LabelControl();
            this.volumeRateLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.startFrameSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAudioPosSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeGroupControl)).BeginInit();
            this.volumeGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fadeoutTimeSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fadeinTimeSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeSpinEditor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // audioFileLabel
            // 
            resources.ApplyResources(this.audioFileLabel, "audioFileLabel");
            this.audioFileLabel.Name = "audioFileLabel";
            // 
            // startFrameLabel
            // 
            resources.ApplyResources(this.startFrameLabel, "startFrameLabel");
            this.startFrameLabel.Name = "startFrameLabel";
            // 
            // startPositionLabel
            // 
            resources.ApplyResources(this.startPositionLabel, "startPositionLabel");
            this.startPositionLabel.Name = "startPositionLabel";
            // 
            // startFrameSpinEditor
            // 
            resources.ApplyResources(this.startFrameSpinEditor, "startFrameSpinEditor");
            this.startFrameSpinEditor.Name = "startFrameSpinEditor";
            this.startFrameSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.startFrameSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.startFrameSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.startFrameSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startFrameSpinEditor.Properties.Buttons"))))});
            this.startFrameSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.startFrameSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.startFrameSpinEditor.Properties.Mask.EditMask = resources.GetString("startFrameSpinEditor.Properties.Mask.EditMask");
            this.startFrameSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.startFrameSpinEditor.Properties.MinValue = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            // 
            // startAudioPosSpinEditor
            // 
            resources.ApplyResources(this.startAudioPosSpinEditor, "startAudioPosSpinEditor");
            this.startAudioPosSpinEditor.Name = "startAudioPosSpinEditor";
            this.startAudioPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.startAudioPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.startAudioPosSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startAudioPosSpinEditor.Properties.Buttons"))))});
            this.startAudioPosSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.startAudioPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.startAudioPosSpinEditor.Properties.Mask.EditMask = resources.GetString("startAudioPosSpinEditor.Properties.Mask.EditMask");
            this.startAudioPosSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            // 
            // frameLabel
            // 
            resources.ApplyResources(this.frameLabel, "frameLabel");
            this.frameLabel.Name = "frameLabel";
            // 
            // secLabel
            // 
            resources.ApplyResources(this.secLabel, "secLabel");
            this.secLabel.Name = "secLabel";
            // 
            // volumeGroupControl
            // 
            this.volumeGroupControl.Controls.Add(this.percentLabel);
            this.volumeGroupControl.Controls.Add(this.fadeoutSecLabel);
            this.volumeGroupControl.Controls.Add(this.fadeinSecLabel);
            this.volumeGroupControl.Controls.Add(this.fadeoutTimeSpinEditor);
            this.volumeGroupControl.Controls.Add(this.fadeinTimeSpinEditor);
            this.volumeGroupControl.Controls.Add(this.volumeSpinEditor);
            this.volumeGroupControl.Controls.Add(this.fadeOutTimeLabel);
            this.volumeGroupControl.Controls.Add(this.FadeInTimeLabel);
            this.volumeGroupControl.Controls.Add(this.volumeRateLabel);
            resources.ApplyResources(this.volumeGroupControl, "volumeGroupControl");
            this.volumeGroupControl.Name = "volumeGroupControl";
            // 
            // percentLabel
            // 
            resources.ApplyResources(this.percentLabel, "percentLabel");
            this.percentLabel.Name = "percentLabel";
            // 
            // fadeoutSecLabel
            // 
            resources.ApplyResources(this.fadeoutSecLabel, "fadeoutSecLabel");
            this.fadeoutSecLabel.Name = "fadeoutSecLabel";
            // 
            // fadeinSecLabel
            // 
            resources.ApplyResources(this.fadeinSecLabel, "fadeinSecLabel");
            this.fadeinSecLabel.Name = "fadeinSecLabel";
            // 
            // fadeoutTimeSpinEditor
            // 
            resources.ApplyResources(this.fadeoutTimeSpinEditor, "fadeoutTimeSpinEditor");
            this.fadeoutTimeSpinEditor.Name = "fadeoutTimeSpinEditor";
            this.fadeoutTimeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.fadeoutTimeSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.fadeoutTimeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("fadeoutTimeSpinEditor.Properties.Buttons"))))});
            this.fadeoutTimeSpinEditor.Properties.DisplayFormat.FormatString = "###0.00#####";
            this.fadeoutTimeSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.fadeoutTimeSpinEditor.Properties.Mask.EditMask = resources.GetString("fadeoutTimeSpinEditor.Properties.Mask.EditMask");
            this.fadeoutTimeSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // fadeinTimeSpinEditor
            // 
            resources.ApplyResources(this.fadeinTimeSpinEditor, "fadeinTimeSpinEditor");
            this.fadeinTimeSpinEditor.Name = "fadeinTimeSpinEditor";
            this.fadeinTimeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.fadeinTimeSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.fadeinTimeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("fadeinTimeSpinEditor.Properties.Buttons"))))});
            this.fadeinTimeSpinEditor.Properties.DisplayFormat.FormatString = "###0.00#####";
            this.fadeinTimeSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.fadeinTimeSpinEditor.Properties.Mask.EditMask = resources.GetString("fadeinTimeSpinEditor.Properties.Mask.EditMask");
            this.fadeinTimeSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // volumeSpinEditor
            // 
            resources.ApplyResources(this.volumeSpinEditor, "volumeSpinEditor");
            this.volumeSpinEditor.Name = "volumeSpinEditor";
            this.volumeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.volumeSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.volumeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("volumeSpinEditor.Properties.Buttons"))))});
            this.volumeSpinEditor.Properties.IsFloatValue = false;
            this.volumeSpinEditor.Properties.Mask.EditMask = resources.GetString("volumeSpinEditor.Properties.Mask.EditMask");
            this.volumeSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // fadeOutTimeLabel
            // 
            resources.ApplyResources(this.fadeOutTimeLabel, "fadeOutTimeLabel");
            this.fadeOutTimeLabel.Name = "fadeOutTimeLabel";
            // 
            // FadeInTimeLabel
            // 
            resources.ApplyResources(this.FadeInTimeLabel, "FadeInTimeLabel");
            this.FadeInTimeLabel.Name = "FadeInTimeLabel";
            // 
            // volumeRateLabel
            // 
            resources.ApplyResources(this.volumeRateLabel, "volumeRateLabel");
            this.volumeRateLabel.Name = "volumeRateLabel";
            // 
            // AudioPropertyForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.volumeGroupControl);
            this.Controls.Add(this.secLabel);
            this.Controls.Add(this.frameLabel);
            this.Controls.Add(this.startAudioPosSpinEditor);
            this.Controls.Add(this.startFrameSpinEditor);
            this.Controls.Add(this.startPositionLabel);
            this.Controls.Add(this.startFrameLabel);
            this.Controls.Add(this.audioFileLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AudioPropertyForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.startFrameSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startAudioPosSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeGroupControl)).EndInit();
            this.volumeGroupControl.ResumeLayout(false);
            this.volumeGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fadeoutTimeSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fadeinTimeSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.volumeSpinEditor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
