namespace MikuMikuMoving {
    partial class InterpolPaletteConfigDialog {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InterpolPaletteConfigDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.interpolPanel = new DevExpress.XtraEditors.PanelControl();
            this.interpol01ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpol02ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpol03ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpol04ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpol05ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpol06ToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.interpolDefaultToggleButton = new DevExpress.XtraEditors.CheckButton();
            this.initButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.interpolPanel)).BeginInit();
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
            // interpolPanel
            // 
            resources.ApplyResources(this.interpolPanel, "interpolPanel");
            this.interpolPanel.Name = "interpolPanel";
            // 
            // interpol01ToggleButton
            // 
            resources.ApplyResources(this.interpol01ToggleButton, "interpol01ToggleButton");
            this.interpol01ToggleButton.Name = "interpol01ToggleButton";
            this.interpol01ToggleButton.CheckedChanged += new System.EventHandler(this.interpol01ToggleButton_ToggleStateChanged);
            // 
            // interpol02ToggleButton
            // 
            resources.ApplyResources(this.interpol02ToggleButton, "interpol02ToggleButton");
            this.interpol02ToggleButton.Name = "interpol02ToggleButton";
            this.interpol02ToggleButton.CheckedChanged += new System.EventHandler(this.interpol02ToggleButton_ToggleStateChanged);
            // 
            // interpol03ToggleButton
            // 
            resources.ApplyResources(this.interpol03ToggleButton, "interpol03ToggleButton");
            this.interpol03ToggleButton.Name = "interpol03ToggleButton";
            this.interpol03ToggleButton.CheckedChanged += new System.EventHandler(this.interpol03ToggleButton_ToggleStateChanged);
            // 
            // interpol04ToggleButton
            // 
            resources.ApplyResources(this.interpol04ToggleButton, "interpol04ToggleButton");
            this.interpol04ToggleButton.Name = "interpol04ToggleButton";
            this.interpol04ToggleButton.CheckedChanged += new System.EventHandler(this.interpol04ToggleButton_ToggleStateChanged);
            // 
            // interpol05ToggleButton
            // 
            resources.ApplyResources(this.interpol05ToggleButton, "interpol05ToggleButton");
            this.interpol05ToggleButton.Name = "interpol05ToggleButton";
            this.interpol05ToggleButton.CheckedChanged += new System.EventHandler(this.interpol05ToggleButton_ToggleStateChanged);
            // 
            // interpol06ToggleButton
            // 
            resources.ApplyResources(this.interpol06ToggleButton, "interpol06ToggleButton");
            this.interpol06ToggleButton.Name = "interpol06ToggleButton";
            this.interpol06ToggleButton.CheckedChanged += new System.EventHandler(this.interpol06ToggleButton_ToggleStateChanged);
            // 
            // interpolDefaultToggleButton
            // 
            resources.ApplyResources(this.interpolDefaultToggleButton, "interpolDefaultToggleButton");
            this.interpolDefaultToggleButton.Name = "interpolDefaultToggleButton";
            this.interpolDefaultToggleButton.CheckedChanged += new System.EventHandler(this.defaultToggleButton_ToggleStateChanged);
            // 
            // initButton
            // 
            this.initButton.Image = global::MikuMikuMoving.Properties.Resources.InitInterop;
            resources.ApplyResources(this.initButton, "initButton");
            this.initButton.Name = "initButton";
            this.initButton.Click += new System.EventHandler(this.initButton_Click);
            // 
            // InterpolPaletteConfigDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.initButton);
            this.Controls.Add(this.interpolDefaultToggleButton);
            this.Controls.Add(this.interpol06ToggleButton);
            this.Controls.Add(this.interpol05ToggleButton);
            this.Controls.Add(this.interpol04ToggleButton);
            this.Controls.Add(this.interpol03ToggleButton);
            this.Controls.Add(this.interpol02ToggleButton);
            this.Controls.Add(this.interpol01ToggleButton);
            this.Controls.Add(this.interpolPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InterpolPaletteConfigDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.interpolPanel)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
