namespace MikuMikuMoving {
    partial class ScreenImageDialog {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenImageDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.screenGroup = new DevExpress.XtraEditors.GroupControl();
            this.attachScreenCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.cameraDropDownList = new DevExpress.XtraEditors.ComboBoxEdit();
            this.movieFileTextBox = new DevExpress.XtraEditors.ButtonEdit();
            this.imageFileTextBox = new DevExpress.XtraEditors.ButtonEdit();
            this.screenRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.screenGroup)).BeginInit();
            this.screenGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.attachScreenCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cameraDropDownList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.movieFileTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageFileTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenRadioGroup.Properties)).BeginInit();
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
            // screenGroup
            // 
            resources.ApplyResources(this.screenGroup, "screenGroup");
            this.screenGroup.Controls.Add(this.attachScreenCheckBox);
            this.screenGroup.Controls.Add(this.cameraDropDownList);
            this.screenGroup.Controls.Add(this.movieFileTextBox);
            this.screenGroup.Controls.Add(this.imageFileTextBox);
            this.screenGroup.Controls.Add(this.screenRadioGroup);
            this.screenGroup.Name = "screenGroup";
            // 
            // attachScreenCheckBox
            // 
            resources.ApplyResources(this.attachScreenCheckBox, "attachScreenCheckBox");
            this.attachScreenCheckBox.Name = "attachScreenCheckBox";
            this.attachScreenCheckBox.Properties.AccessibleDescription = resources.GetString("attachScreenCheckBox.Properties.AccessibleDescription");
            this.attachScreenCheckBox.Properties.AccessibleName = resources.GetString("attachScreenCheckBox.Properties.AccessibleName");
            this.attachScreenCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("attachScreenCheckBox.Properties.AutoHeight")));
            this.attachScreenCheckBox.Properties.Caption = resources.GetString("attachScreenCheckBox.Properties.Caption");
            this.attachScreenCheckBox.Properties.DisplayValueChecked = resources.GetString("attachScreenCheckBox.Properties.DisplayValueChecked");
            this.attachScreenCheckBox.Properties.DisplayValueGrayed = resources.GetString("attachScreenCheckBox.Properties.DisplayValueGrayed");
            this.attachScreenCheckBox.Properties.DisplayValueUnchecked = resources.GetString("attachScreenCheckBox.Properties.DisplayValueUnchecked");
            // 
            // cameraDropDownList
            // 
            resources.ApplyResources(this.cameraDropDownList, "cameraDropDownList");
            this.cameraDropDownList.Name = "cameraDropDownList";
            this.cameraDropDownList.Properties.AccessibleDescription = resources.GetString("cameraDropDownList.Properties.AccessibleDescription");
            this.cameraDropDownList.Properties.AccessibleName = resources.GetString("cameraDropDownList.Properties.AccessibleName");
            this.cameraDropDownList.Properties.AutoHeight = ((bool)(resources.GetObject("cameraDropDownList.Properties.AutoHeight")));
            this.cameraDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cameraDropDownList.Properties.Buttons"))))});
            this.cameraDropDownList.Properties.NullValuePrompt = resources.GetString("cameraDropDownList.Properties.NullValuePrompt");
            this.cameraDropDownList.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("cameraDropDownList.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // movieFileTextBox
            // 
            resources.ApplyResources(this.movieFileTextBox, "movieFileTextBox");
            this.movieFileTextBox.Name = "movieFileTextBox";
            this.movieFileTextBox.Properties.AccessibleDescription = resources.GetString("movieFileTextBox.Properties.AccessibleDescription");
            this.movieFileTextBox.Properties.AccessibleName = resources.GetString("movieFileTextBox.Properties.AccessibleName");
            this.movieFileTextBox.Properties.AutoHeight = ((bool)(resources.GetObject("movieFileTextBox.Properties.AutoHeight")));
            this.movieFileTextBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.movieFileTextBox.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("movieFileTextBox.Properties.Mask.AutoComplete")));
            this.movieFileTextBox.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("movieFileTextBox.Properties.Mask.BeepOnError")));
            this.movieFileTextBox.Properties.Mask.EditMask = resources.GetString("movieFileTextBox.Properties.Mask.EditMask");
            this.movieFileTextBox.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("movieFileTextBox.Properties.Mask.IgnoreMaskBlank")));
            this.movieFileTextBox.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("movieFileTextBox.Properties.Mask.MaskType")));
            this.movieFileTextBox.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("movieFileTextBox.Properties.Mask.PlaceHolder")));
            this.movieFileTextBox.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("movieFileTextBox.Properties.Mask.SaveLiteral")));
            this.movieFileTextBox.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("movieFileTextBox.Properties.Mask.ShowPlaceHolders")));
            this.movieFileTextBox.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("movieFileTextBox.Properties.Mask.UseMaskAsDisplayFormat")));
            this.movieFileTextBox.Properties.NullValuePrompt = resources.GetString("movieFileTextBox.Properties.NullValuePrompt");
            this.movieFileTextBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("movieFileTextBox.Properties.NullValuePromptShowForEmptyValue")));
            this.movieFileTextBox.Click += new System.EventHandler(this.selectMovieFileButton_Click);
            // 
            // imageFileTextBox
            // 
            resources.ApplyResources(this.imageFileTextBox, "imageFileTextBox");
            this.imageFileTextBox.Name = "imageFileTextBox";
            this.imageFileTextBox.Properties.AccessibleDescription = resources.GetString("imageFileTextBox.Properties.AccessibleDescription");
            this.imageFileTextBox.Properties.AccessibleName = resources.GetString("imageFileTextBox.Properties.AccessibleName");
            this.imageFileTextBox.Properties.AutoHeight = ((bool)(resources.GetObject("imageFileTextBox.Properties.AutoHeight")));
            this.imageFileTextBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.imageFileTextBox.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("imageFileTextBox.Properties.Mask.AutoComplete")));
            this.imageFileTextBox.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("imageFileTextBox.Properties.Mask.BeepOnError")));
            this.imageFileTextBox.Properties.Mask.EditMask = resources.GetString("imageFileTextBox.Properties.Mask.EditMask");
            this.imageFileTextBox.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("imageFileTextBox.Properties.Mask.IgnoreMaskBlank")));
            this.imageFileTextBox.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("imageFileTextBox.Properties.Mask.MaskType")));
            this.imageFileTextBox.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("imageFileTextBox.Properties.Mask.PlaceHolder")));
            this.imageFileTextBox.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("imageFileTextBox.Properties.Mask.SaveLiteral")));
            this.imageFileTextBox.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("imageFileTextBox.Properties.Mask.ShowPlaceHolders")));
            this.imageFileTextBox.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("imageFileTextBox.Properties.Mask.UseMaskAsDisplayFormat")));
            this.imageFileTextBox.Properties.NullValuePrompt = resources.GetString("imageFileTextBox.Properties.NullValuePrompt");
            this.imageFileTextBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("imageFileTextBox.Properties.NullValuePromptShowForEmptyValue")));
            this.imageFileTextBox.Click += new System.EventHandler(this.selectImageFileButton_Click);
            // 
            // screenRadioGroup
            // 
            resources.ApplyResources(this.screenRadioGroup, "screenRadioGroup");
            this.screenRadioGroup.Name = "screenRadioGroup";
            this.screenRadioGroup.Properties.AccessibleDescription = resources.GetString("screenRadioGroup.Properties.AccessibleDescription");
            this.screenRadioGroup.Properties.AccessibleName = resources.GetString("screenRadioGroup.Properties.AccessibleName");
            this.screenRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("screenRadioGroup.Properties.Appearance.BackColor")));
            this.screenRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("screenRadioGroup.Properties.Appearance.GradientMode")));
            this.screenRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("screenRadioGroup.Properties.Appearance.Image")));
            this.screenRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.screenRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.screenRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("screenRadioGroup.Properties.Items"))), resources.GetString("screenRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("screenRadioGroup.Properties.Items2"))), resources.GetString("screenRadioGroup.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("screenRadioGroup.Properties.Items4"))), resources.GetString("screenRadioGroup.Properties.Items5")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(((object)(resources.GetObject("screenRadioGroup.Properties.Items6"))), resources.GetString("screenRadioGroup.Properties.Items7"))});
            // 
            // ScreenImageDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.screenGroup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScreenImageDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.screenGroup)).EndInit();
            this.screenGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.attachScreenCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cameraDropDownList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.movieFileTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageFileTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenRadioGroup.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl screenGroup;
        public DevExpress.XtraEditors.RadioGroup screenRadioGroup;
        public DevExpress.XtraEditors.CheckEdit attachScreenCheckBox;
        public DevExpress.XtraEditors.ComboBoxEdit cameraDropDownList;
        public DevExpress.XtraEditors.ButtonEdit movieFileTextBox;
        public DevExpress.XtraEditors.ButtonEdit imageFileTextBox;


    }
}
