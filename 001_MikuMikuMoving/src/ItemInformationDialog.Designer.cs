namespace MikuMikuMoving
{
	internal partial class ItemInformationDialog
	{
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		/// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form 디자이너에서 생성한 코드

		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemInformationDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.infoPanel = new DevExpress.XtraEditors.PanelControl();
            this.boneCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.boneCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.morphCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.morphCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.rigidCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.rigidCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.materialCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.materialCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.faceCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.faceCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.vertexCountValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.vertexCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.filePathTextBox = new DevExpress.XtraEditors.TextEdit();
            this.filePathLabel = new DevExpress.XtraEditors.LabelControl();
            this.modelNameValueLabel = new DevExpress.XtraEditors.LabelControl();
            this.ModelNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.modelInfoPageView = new DevExpress.XtraTab.XtraTabControl();
            this.japanesePageViewPage = new DevExpress.XtraTab.XtraTabPage();
            this.japaneseTextBox = new DevExpress.XtraEditors.MemoEdit();
            this.englishPageViewPage = new DevExpress.XtraTab.XtraTabPage();
            this.englishTextBox = new DevExpress.XtraEditors.MemoEdit();
            this.textFilesGroup = new DevExpress.XtraEditors.GroupControl();
            this.textListView = new System.Windows.Forms.ListView();
            ((System.ComponentModel.ISupportInitialize)(this.infoPanel)).BeginInit();
            this.infoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filePathTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoPageView)).BeginInit();
            this.modelInfoPageView.SuspendLayout();
            this.japanesePageViewPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.japaneseTextBox.Properties)).BeginInit();
            this.englishPageViewPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.englishTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textFilesGroup)).BeginInit();
            this.textFilesGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // infoPanel
            // 
            resources.ApplyResources(this.infoPanel, "infoPanel");
            this.infoPanel.Controls.Add(this.boneCountValueLabel);
            this.infoPanel.Controls.Add(this.boneCountLabel);
            this.infoPanel.Controls.Add(this.morphCountValueLabel);
            this.infoPanel.Controls.Add(this.morphCountLabel);
            this.infoPanel.Controls.Add(this.rigidCountValueLabel);
            this.infoPanel.Controls.Add(this.rigidCountLabel);
            this.infoPanel.Controls.Add(this.materialCountValueLabel);
            this.infoPanel.Controls.Add(this.materialCountLabel);
            this.infoPanel.Controls.Add(this.faceCountValueLabel);
            this.infoPanel.Controls.Add(this.faceCountLabel);
            this.infoPanel.Controls.Add(this.vertexCountValueLabel);
            this.infoPanel.Controls.Add(this.vertexCountLabel);
            this.infoPanel.Controls.Add(this.filePathTextBox);
            this.infoPanel.Controls.Add(this.filePathLabel);
            this.infoPanel.Controls.Add(this.modelNameValueLabel);
            this.infoPanel.Controls.Add(this.ModelNameLabel);
            this.infoPanel.Name = "infoPanel";
            // 
            // boneCountValueLabel
            // 
            resources.ApplyResources(this.boneCountValueLabel, "boneCountValueLabel");
            this.boneCountValueLabel.Name = "boneCountValueLabel";
            // 
            // boneCountLabel
            // 
            resources.ApplyResources(this.boneCountLabel, "boneCountLabel");
            this.boneCountLabel.Name = "boneCountLabel";
            // 
            // morphCountValueLabel
            // 
            resources.ApplyResources(this.morphCountValueLabel, "morphCountValueLabel");
            this.morphCountValueLabel.Name = "morphCountValueLabel";
            // 
            // morphCountLabel
            // 
            resources.ApplyResources(this.morphCountLabel, "morphCountLabel");
            this.morphCountLabel.Name = "morphCountLabel";
            // 
            // rigidCountValueLabel
            // 
            resources.ApplyResources(this.rigidCountValueLabel, "rigidCountValueLabel");
            this.rigidCountValueLabel.Name = "rigidCountValueLabel";
            // 
            // rigidCountLabel
            // 
            resources.ApplyResources(this.rigidCountLabel, "rigidCountLabel");
            this.rigidCountLabel.Name = "rigidCountLabel";
            // 
            // materialCountValueLabel
            // 
            resources.ApplyResources(this.materialCountValueLabel, "materialCountValueLabel");
            this.materialCountValueLabel.Name = "materialCountValueLabel";
            // 
            // materialCountLabel
            // 
            resources.ApplyResources(this.materialCountLabel, "materialCountLabel");
            this.materialCountLabel.Name = "materialCountLabel";
            // 
            // faceCountValueLabel
            // 
            resources.ApplyResources(this.faceCountValueLabel, "faceCountValueLabel");
            this.faceCountValueLabel.Name = "faceCountValueLabel";
            // 
            // faceCountLabel
            // 
            resources.ApplyResources(this.faceCountLabel, "faceCountLabel");
            this.faceCountLabel.Name = "faceCountLabel";
            // 
            // vertexCountValueLabel
            // 
            resources.ApplyResources(this.vertexCountValueLabel, "vertexCountValueLabel");
            this.vertexCountValueLabel.Name = "vertexCountValueLabel";
            // 
            // vertexCountLabel
            // 
            resources.ApplyResources(this.vertexCountLabel, "vertexCountLabel");
            this.vertexCountLabel.Name = "vertexCountLabel";
            // 
            // filePathTextBox
            // 
            resources.ApplyResources(this.filePathTextBox, "filePathTextBox");
            this.filePathTextBox.Name = "filePathTextBox";
            this.filePathTextBox.Properties.AccessibleDescription = resources.GetString("filePathTextBox.Properties.AccessibleDescription");
            this.filePathTextBox.Properties.AccessibleName = resources.GetString("filePathTextBox.Properties.AccessibleName");
            this.filePathTextBox.Properties.AutoHeight = ((bool)(resources.GetObject("filePathTextBox.Properties.AutoHeight")));
            this.filePathTextBox.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("filePathTextBox.Properties.Mask.AutoComplete")));
            this.filePathTextBox.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("filePathTextBox.Properties.Mask.BeepOnError")));
            this.filePathTextBox.Properties.Mask.EditMask = resources.GetString("filePathTextBox.Properties.Mask.EditMask");
            this.filePathTextBox.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("filePathTextBox.Properties.Mask.IgnoreMaskBlank")));
            this.filePathTextBox.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("filePathTextBox.Properties.Mask.MaskType")));
            this.filePathTextBox.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("filePathTextBox.Properties.Mask.PlaceHolder")));
            this.filePathTextBox.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("filePathTextBox.Properties.Mask.SaveLiteral")));
            this.filePathTextBox.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("filePathTextBox.Properties.Mask.ShowPlaceHolders")));
            this.filePathTextBox.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("filePathTextBox.Properties.Mask.UseMaskAsDisplayFormat")));
            this.filePathTextBox.Properties.NullValuePrompt = resources.GetString("filePathTextBox.Properties.NullValuePrompt");
            this.filePathTextBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("filePathTextBox.Properties.NullValuePromptShowForEmptyValue")));
            this.filePathTextBox.Properties.ReadOnly = true;
            // 
            // filePathLabel
            // 
            resources.ApplyResources(this.filePathLabel, "filePathLabel");
            this.filePathLabel.Name = "filePathLabel";
            // 
            // modelNameValueLabel
            // 
            resources.ApplyResources(this.modelNameValueLabel, "modelNameValueLabel");
            this.modelNameValueLabel.Name = "modelNameValueLabel";
            // 
            // ModelNameLabel
            // 
            resources.ApplyResources(this.ModelNameLabel, "ModelNameLabel");
            this.ModelNameLabel.Name = "ModelNameLabel";
            // 
            // modelInfoPageView
            // 
            resources.ApplyResources(this.modelInfoPageView, "modelInfoPageView");
            this.modelInfoPageView.Name = "modelInfoPageView";
            this.modelInfoPageView.SelectedTabPage = this.japanesePageViewPage;
            this.modelInfoPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.japanesePageViewPage,
            this.englishPageViewPage});
            // 
            // japanesePageViewPage
            // 
            resources.ApplyResources(this.japanesePageViewPage, "japanesePageViewPage");
            this.japanesePageViewPage.Controls.Add(this.japaneseTextBox);
            this.japanesePageViewPage.Name = "japanesePageViewPage";
            // 
            // japaneseTextBox
            // 
            resources.ApplyResources(this.japaneseTextBox, "japaneseTextBox");
            this.japaneseTextBox.Name = "japaneseTextBox";
            this.japaneseTextBox.Properties.AccessibleDescription = resources.GetString("japaneseTextBox.Properties.AccessibleDescription");
            this.japaneseTextBox.Properties.AccessibleName = resources.GetString("japaneseTextBox.Properties.AccessibleName");
            this.japaneseTextBox.Properties.NullValuePrompt = resources.GetString("japaneseTextBox.Properties.NullValuePrompt");
            this.japaneseTextBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("japaneseTextBox.Properties.NullValuePromptShowForEmptyValue")));
            this.japaneseTextBox.UseOptimizedRendering = true;
            // 
            // englishPageViewPage
            // 
            resources.ApplyResources(this.englishPageViewPage, "englishPageViewPage");
            this.englishPageViewPage.Controls.Add(this.englishTextBox);
            this.englishPageViewPage.Name = "englishPageViewPage";
            // 
            // englishTextBox
            // 
            resources.ApplyResources(this.englishTextBox, "englishTextBox");
            this.englishTextBox.Name = "englishTextBox";
            this.englishTextBox.Properties.AccessibleDescription = resources.GetString("englishTextBox.Properties.AccessibleDescription");
            this.englishTextBox.Properties.AccessibleName = resources.GetString("englishTextBox.Properties.AccessibleName");
            this.englishTextBox.Properties.NullValuePrompt = resources.GetString("englishTextBox.Properties.NullValuePrompt");
            this.englishTextBox.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("englishTextBox.Properties.NullValuePromptShowForEmptyValue")));
            this.englishTextBox.UseOptimizedRendering = true;
            // 
            // textFilesGroup
            // 
            resources.ApplyResources(this.textFilesGroup, "textFilesGroup");
            this.textFilesGroup.Controls.Add(this.textListView);
            this.textFilesGroup.Name = "textFilesGroup";
            // 
            // textListView
            // 
            resources.ApplyResources(this.textListView, "textListView");
            this.textListView.MultiSelect = false;
            this.textListView.Name = "textListView";
            this.textListView.UseCompatibleStateImageBehavior = false;
            this.textListView.View = System.Windows.Forms.View.List;
            this.textListView.DoubleClick += new System.EventHandler(this.textListView_DoubleClick);
            // 
            // ItemInformationDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.textFilesGroup);
            this.Controls.Add(this.modelInfoPageView);
            this.Controls.Add(this.infoPanel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItemInformationDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.infoPanel)).EndInit();
            this.infoPanel.ResumeLayout(false);
            this.infoPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filePathTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoPageView)).EndInit();
            this.modelInfoPageView.ResumeLayout(false);
            this.japanesePageViewPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.japaneseTextBox.Properties)).EndInit();
            this.englishPageViewPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.englishTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textFilesGroup)).EndInit();
            this.textFilesGroup.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.PanelControl infoPanel;
        private DevExpress.XtraEditors.LabelControl boneCountValueLabel;
        private DevExpress.XtraEditors.LabelControl boneCountLabel;
        private DevExpress.XtraEditors.LabelControl morphCountValueLabel;
        private DevExpress.XtraEditors.LabelControl morphCountLabel;
        private DevExpress.XtraEditors.LabelControl rigidCountValueLabel;
        private DevExpress.XtraEditors.LabelControl rigidCountLabel;
        private DevExpress.XtraEditors.LabelControl materialCountValueLabel;
        private DevExpress.XtraEditors.LabelControl materialCountLabel;
        private DevExpress.XtraEditors.LabelControl faceCountValueLabel;
        private DevExpress.XtraEditors.LabelControl faceCountLabel;
        private DevExpress.XtraEditors.LabelControl vertexCountValueLabel;
        private DevExpress.XtraEditors.LabelControl vertexCountLabel;
        private DevExpress.XtraEditors.TextEdit filePathTextBox;
        private DevExpress.XtraEditors.LabelControl filePathLabel;
        private DevExpress.XtraEditors.LabelControl modelNameValueLabel;
        private DevExpress.XtraEditors.LabelControl ModelNameLabel;
        private DevExpress.XtraTab.XtraTabControl modelInfoPageView;
        private DevExpress.XtraTab.XtraTabPage japanesePageViewPage;
        private DevExpress.XtraTab.XtraTabPage englishPageViewPage;
        private DevExpress.XtraEditors.GroupControl textFilesGroup;
        private System.Windows.Forms.ListView textListView;
        private DevExpress.XtraEditors.MemoEdit japaneseTextBox;
        private DevExpress.XtraEditors.MemoEdit englishTextBox;
    }
}
