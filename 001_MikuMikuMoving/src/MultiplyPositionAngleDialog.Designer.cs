namespace MikuMikuMoving {
    class MultiplyPositionAngleDialog : DevExpress.XtraEditors.XtraForm {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl positionGroup;
        private DevExpress.XtraEditors.LabelControl posZLabel;
        private DevExpress.XtraEditors.LabelControl posYLabel;
        private DevExpress.XtraEditors.LabelControl posXLabel;
        private DevExpress.XtraEditors.GroupControl angleGroup;
        private DevExpress.XtraEditors.LabelControl angleZLabel;
        private DevExpress.XtraEditors.LabelControl angleYLabel;
        private DevExpress.XtraEditors.LabelControl angleXLabel;
        private DevExpress.XtraEditors.GroupControl morphGroup;
        private DevExpress.XtraEditors.LabelControl weightLabel;
        public DevExpress.XtraEditors.SpinEdit posZSpinEditor;
        public DevExpress.XtraEditors.SpinEdit posYSpinEditor;
        public DevExpress.XtraEditors.SpinEdit posXSpinEditor;
        public DevExpress.XtraEditors.SpinEdit axisZSpinEditor;
        public DevExpress.XtraEditors.SpinEdit axisYSpinEditor;
        public DevExpress.XtraEditors.SpinEdit axisXSpinEditor;
        public DevExpress.XtraEditors.SpinEdit morphSpinEditor;


        #region Windows フォーム デザイナで生成されたコード

        public MultiplyPositionAngleDialog() {
            this.InitializeComponent();
        }

        private void okButton_Click(object sender, System.EventArgs e) {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click(object sender, System.EventArgs e) {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Hide();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiplyPositionAngleDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.positionGroup = new DevExpress.XtraEditors.GroupControl();
            this.posZSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.posYSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.posXSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.posZLabel = new DevExpress.XtraEditors.LabelControl();
            this.posYLabel = new DevExpress.XtraEditors.LabelControl();
            this.posXLabel = new DevExpress.XtraEditors.LabelControl();
            this.angleGroup = new DevExpress.XtraEditors.GroupControl();
            this.axisZSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.axisYSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.axisXSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.angleZLabel = new DevExpress.XtraEditors.LabelControl();
            this.angleYLabel = new DevExpress.XtraEditors.LabelControl();
            this.angleXLabel = new DevExpress.XtraEditors.LabelControl();
            this.morphGroup = new DevExpress.XtraEditors.GroupControl();
            this.morphSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.weightLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.positionGroup)).BeginInit();
            this.positionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.posZSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.posYSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.posXSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.angleGroup)).BeginInit();
            this.angleGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axisZSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisYSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisXSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.morphGroup)).BeginInit();
            this.morphGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.morphSpinEditor.Properties)).BeginInit();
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
            // positionGroup
            // 
            resources.ApplyResources(this.positionGroup, "positionGroup");
            this.positionGroup.Controls.Add(this.posZSpinEditor);
            this.positionGroup.Controls.Add(this.posYSpinEditor);
            this.positionGroup.Controls.Add(this.posXSpinEditor);
            this.positionGroup.Controls.Add(this.posZLabel);
            this.positionGroup.Controls.Add(this.posYLabel);
            this.positionGroup.Controls.Add(this.posXLabel);
            this.positionGroup.Name = "positionGroup";
            // 
            // posZSpinEditor
            // 
            resources.ApplyResources(this.posZSpinEditor, "posZSpinEditor");
            this.posZSpinEditor.Name = "posZSpinEditor";
            this.posZSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.posZSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.posZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("posZSpinEditor.Properties.Buttons"))))});
            this.posZSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.posZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.posZSpinEditor.Properties.Mask.EditMask = resources.GetString("posZSpinEditor.Properties.Mask.EditMask");
            this.posZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.posZSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // posYSpinEditor
            // 
            resources.ApplyResources(this.posYSpinEditor, "posYSpinEditor");
            this.posYSpinEditor.Name = "posYSpinEditor";
            this.posYSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.posYSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.posYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("posYSpinEditor.Properties.Buttons"))))});
            this.posYSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.posYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.posYSpinEditor.Properties.Mask.EditMask = resources.GetString("posYSpinEditor.Properties.Mask.EditMask");
            this.posYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.posYSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // posXSpinEditor
            // 
            resources.ApplyResources(this.posXSpinEditor, "posXSpinEditor");
            this.posXSpinEditor.Name = "posXSpinEditor";
            this.posXSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.posXSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.posXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("posXSpinEditor.Properties.Buttons"))))});
            this.posXSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.posXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.posXSpinEditor.Properties.Mask.EditMask = resources.GetString("posXSpinEditor.Properties.Mask.EditMask");
            this.posXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.posXSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // posZLabel
            // 
            resources.ApplyResources(this.posZLabel, "posZLabel");
            this.posZLabel.Name = "posZLabel";
            // 
            // posYLabel
            // 
            resources.ApplyResources(this.posYLabel, "posYLabel");
            this.posYLabel.Name = "posYLabel";
            // 
            // posXLabel
            // 
            resources.ApplyResources(this.posXLabel, "posXLabel");
            this.posXLabel.Name = "posXLabel";
            // 
            // angleGroup
            // 
            resources.ApplyResources(this.angleGroup, "angleGroup");
            this.angleGroup.Controls.Add(this.axisZSpinEditor);
            this.angleGroup.Controls.Add(this.axisYSpinEditor);
            this.angleGroup.Controls.Add(this.axisXSpinEditor);
            this.angleGroup.Controls.Add(this.angleZLabel);
            this.angleGroup.Controls.Add(this.angleYLabel);
            this.angleGroup.Controls.Add(this.angleXLabel);
            this.angleGroup.Name = "angleGroup";
            // 
            // axisZSpinEditor
            // 
            resources.ApplyResources(this.axisZSpinEditor, "axisZSpinEditor");
            this.axisZSpinEditor.Name = "axisZSpinEditor";
            this.axisZSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.axisZSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.axisZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("axisZSpinEditor.Properties.Buttons"))))});
            this.axisZSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.axisZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.axisZSpinEditor.Properties.Mask.EditMask = resources.GetString("axisZSpinEditor.Properties.Mask.EditMask");
            this.axisZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.axisZSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // axisYSpinEditor
            // 
            resources.ApplyResources(this.axisYSpinEditor, "axisYSpinEditor");
            this.axisYSpinEditor.Name = "axisYSpinEditor";
            this.axisYSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.axisYSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.axisYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("axisYSpinEditor.Properties.Buttons"))))});
            this.axisYSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.axisYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.axisYSpinEditor.Properties.Mask.EditMask = resources.GetString("axisYSpinEditor.Properties.Mask.EditMask");
            this.axisYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.axisYSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // axisXSpinEditor
            // 
            resources.ApplyResources(this.axisXSpinEditor, "axisXSpinEditor");
            this.axisXSpinEditor.Name = "axisXSpinEditor";
            this.axisXSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.axisXSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.axisXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("axisXSpinEditor.Properties.Buttons"))))});
            this.axisXSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.axisXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.axisXSpinEditor.Properties.Mask.EditMask = resources.GetString("axisXSpinEditor.Properties.Mask.EditMask");
            this.axisXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.axisXSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // angleZLabel
            // 
            resources.ApplyResources(this.angleZLabel, "angleZLabel");
            this.angleZLabel.Name = "angleZLabel";
            // 
            // angleYLabel
            // 
            resources.ApplyResources(this.angleYLabel, "angleYLabel");
            this.angleYLabel.Name = "angleYLabel";
            // 
            // angleXLabel
            // 
            resources.ApplyResources(this.angleXLabel, "angleXLabel");
            this.angleXLabel.Name = "angleXLabel";
            // 
            // morphGroup
            // 
            resources.ApplyResources(this.morphGroup, "morphGroup");
            this.morphGroup.Controls.Add(this.morphSpinEditor);
            this.morphGroup.Controls.Add(this.weightLabel);
            this.morphGroup.Name = "morphGroup";
            // 
            // morphSpinEditor
            // 
            resources.ApplyResources(this.morphSpinEditor, "morphSpinEditor");
            this.morphSpinEditor.Name = "morphSpinEditor";
            this.morphSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.morphSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.morphSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("morphSpinEditor.Properties.Buttons"))))});
            this.morphSpinEditor.Properties.DisplayFormat.FormatString = "#####0.00#####";
            this.morphSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.morphSpinEditor.Properties.Mask.EditMask = resources.GetString("morphSpinEditor.Properties.Mask.EditMask");
            this.morphSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.morphSpinEditor.Properties.MinValue = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // weightLabel
            // 
            resources.ApplyResources(this.weightLabel, "weightLabel");
            this.weightLabel.Name = "weightLabel";
            // 
            // MultiplyPositionAngleDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.morphGroup);
            this.Controls.Add(this.angleGroup);
            this.Controls.Add(this.positionGroup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultiplyPositionAngleDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.positionGroup)).EndInit();
            this.positionGroup.ResumeLayout(false);
            this.positionGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.posZSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.posYSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.posXSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.angleGroup)).EndInit();
            this.angleGroup.ResumeLayout(false);
            this.angleGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axisZSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisYSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisXSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.morphGroup)).EndInit();
            this.morphGroup.ResumeLayout(false);
            this.morphGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.morphSpinEditor.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
