namespace MikuMikuMoving
{
    partial class SetAudioStartPointDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAudioStartPointDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.frameLabel = new DevExpress.XtraEditors.LabelControl();
            this.startFrameSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.f1Label = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.startFrameSpinEditor.Properties)).BeginInit();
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
            // frameLabel
            // 
            resources.ApplyResources(this.frameLabel, "frameLabel");
            this.frameLabel.Name = "frameLabel";
            // 
            // startFrameSpinEditor
            // 
            resources.ApplyResources(this.startFrameSpinEditor, "startFrameSpinEditor");
            this.startFrameSpinEditor.Name = "startFrameSpinEditor";
            this.startFrameSpinEditor.Properties.AccessibleDescription = resources.GetString("startFrameSpinEditor.Properties.AccessibleDescription");
            this.startFrameSpinEditor.Properties.AccessibleName = resources.GetString("startFrameSpinEditor.Properties.AccessibleName");
            this.startFrameSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("startFrameSpinEditor.Properties.Appearance.GradientMode")));
            this.startFrameSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("startFrameSpinEditor.Properties.Appearance.Image")));
            this.startFrameSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.startFrameSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.startFrameSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.AutoHeight")));
            this.startFrameSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startFrameSpinEditor.Properties.Buttons"))))});
            this.startFrameSpinEditor.Properties.DisplayFormat.FormatString = "######0.00####";
            this.startFrameSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.startFrameSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("startFrameSpinEditor.Properties.Mask.AutoComplete")));
            this.startFrameSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.Mask.BeepOnError")));
            this.startFrameSpinEditor.Properties.Mask.EditMask = resources.GetString("startFrameSpinEditor.Properties.Mask.EditMask");
            this.startFrameSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.startFrameSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("startFrameSpinEditor.Properties.Mask.MaskType")));
            this.startFrameSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("startFrameSpinEditor.Properties.Mask.PlaceHolder")));
            this.startFrameSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.Mask.SaveLiteral")));
            this.startFrameSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.startFrameSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.startFrameSpinEditor.Properties.MaxLength = 9999999;
            this.startFrameSpinEditor.Properties.NullValuePrompt = resources.GetString("startFrameSpinEditor.Properties.NullValuePrompt");
            this.startFrameSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("startFrameSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // f1Label
            // 
            resources.ApplyResources(this.f1Label, "f1Label");
            this.f1Label.Name = "f1Label";
            // 
            // SetAudioStartPointDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.f1Label);
            this.Controls.Add(this.startFrameSpinEditor);
            this.Controls.Add(this.frameLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetAudioStartPointDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.startFrameSpinEditor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.LabelControl frameLabel;
        private DevExpress.XtraEditors.SpinEdit startFrameSpinEditor;
        private DevExpress.XtraEditors.LabelControl f1Label;
    }
}
