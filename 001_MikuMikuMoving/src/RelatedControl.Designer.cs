namespace MikuMikuMoving
{
    partial class RelatedControl
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RelatedControl));
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.interpolCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.relatedBoneDropDownList = new DevExpress.XtraEditors.ComboBoxEdit();
            this.relatedModelDropDownList = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.nameLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.interpolCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.relatedBoneDropDownList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.relatedModelDropDownList.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.interpolCheckEdit);
            this.panelControl1.Controls.Add(this.relatedBoneDropDownList);
            this.panelControl1.Controls.Add(this.relatedModelDropDownList);
            this.panelControl1.Controls.Add(this.nameLabel);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // interpolCheckEdit
            // 
            resources.ApplyResources(this.interpolCheckEdit, "interpolCheckEdit");
            this.interpolCheckEdit.Name = "interpolCheckEdit";
            this.interpolCheckEdit.Properties.Caption = resources.GetString("interpolCheckEdit.Properties.Caption");
            // 
            // relatedBoneDropDownList
            // 
            resources.ApplyResources(this.relatedBoneDropDownList, "relatedBoneDropDownList");
            this.relatedBoneDropDownList.Name = "relatedBoneDropDownList";
            this.relatedBoneDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("relatedBoneDropDownList.Properties.Buttons"))))});
            this.relatedBoneDropDownList.Properties.DropDownRows = 20;
            // 
            // relatedModelDropDownList
            // 
            resources.ApplyResources(this.relatedModelDropDownList, "relatedModelDropDownList");
            this.relatedModelDropDownList.Name = "relatedModelDropDownList";
            this.relatedModelDropDownList.Properties.AutoHeight = ((bool)(resources.GetObject("relatedModelDropDownList.Properties.AutoHeight")));
            this.relatedModelDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("relatedModelDropDownList.Properties.Buttons"))))});
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // RelatedControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panelControl1);
            resources.ApplyResources(this, "$this");
            this.Name = "RelatedControl";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.interpolCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.relatedBoneDropDownList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.relatedModelDropDownList.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelControl1;
        public DevExpress.XtraEditors.ImageComboBoxEdit relatedModelDropDownList;
        public DevExpress.XtraEditors.LabelControl nameLabel;
        public DevExpress.XtraEditors.ComboBoxEdit relatedBoneDropDownList;
        public DevExpress.XtraEditors.CheckEdit interpolCheckEdit;



    }
}
