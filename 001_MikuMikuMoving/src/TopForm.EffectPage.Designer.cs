namespace MikuMikuMoving {
    using System;

    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, System.Windows.Forms.IMessageFilter {

        private void InitializeComponentPart9() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.zGravitySpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("zGravitySpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.zGravitySpinEditor.Properties)).DisplayFormat.FormatString = "0.00###";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.zGravitySpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.zGravitySpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.zGravitySpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.zGravitySpinEditor.Properties)).Mask.EditMask = resources.GetString("zGravitySpinEditor.Properties.Mask.EditMask");
            this.zGravitySpinEditor.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.zGravitySpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.zGravitySpinEditor.EditValueChanged += new System.EventHandler(this.zGravitySpinEditor_ValueChanged);
            // 
            // zGravityLabel
            // 
            resources.ApplyResources(this.zGravityLabel, "zGravityLabel");
            this.zGravityLabel.Name = "zGravityLabel";
            // 
            // yGravitySpinEditor
            // 
            resources.ApplyResources(this.yGravitySpinEditor, "yGravitySpinEditor");
            this.yGravitySpinEditor.MenuManager = this.mainRibbon;
            this.yGravitySpinEditor.Name = "yGravitySpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.yGravitySpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.yGravitySpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.yGravitySpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("yGravitySpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.yGravitySpinEditor.Properties)).DisplayFormat.FormatString = "0.00###";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.yGravitySpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.yGravitySpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.yGravitySpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.yGravitySpinEditor.Properties)).Mask.EditMask = resources.GetString("yGravitySpinEditor.Properties.Mask.EditMask");
            this.yGravitySpinEditor.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.yGravitySpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.yGravitySpinEditor.EditValueChanged += new System.EventHandler(this.yGravitySpinEditor_ValueChanged);
            // 
            // yGravityLabel
            // 
            resources.ApplyResources(this.yGravityLabel, "yGravityLabel");
            this.yGravityLabel.Name = "yGravityLabel";
            // 
            // xGravitySpinEditor
            // 
            resources.ApplyResources(this.xGravitySpinEditor, "xGravitySpinEditor");
            this.xGravitySpinEditor.MenuManager = this.mainRibbon;
            this.xGravitySpinEditor.Name = "xGravitySpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.xGravitySpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.xGravitySpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.xGravitySpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("xGravitySpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.xGravitySpinEditor.Properties)).DisplayFormat.FormatString = "0.00###";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.xGravitySpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.xGravitySpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.xGravitySpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.xGravitySpinEditor.Properties)).Mask.EditMask = resources.GetString("xGravitySpinEditor.Properties.Mask.EditMask");
            this.xGravitySpinEditor.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.xGravitySpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.xGravitySpinEditor.EditValueChanged += new System.EventHandler(this.xGravitySpinEditor_ValueChanged);
            // 
            // xGravityLabel
            // 
            resources.ApplyResources(this.xGravityLabel, "xGravityLabel");
            this.xGravityLabel.Name = "xGravityLabel";
            // 
            // gravityLabel
            // 
            resources.ApplyResources(this.gravityLabel, "gravityLabel");
            this.gravityLabel.Name = "gravityLabel";
            // 
            // selfshadowGroupBox
            // 
            this.selfshadowGroupBox.Controls.Add(this.lspsmCheckBox);
            this.selfshadowGroupBox.Controls.Add(this.shadowDeepSpinEditor);
            this.selfshadowGroupBox.Controls.Add(this.deepLabel);
            this.selfshadowGroupBox.Controls.Add(this.shadowDistSpinEditor);
            this.selfshadowGroupBox.Controls.Add(this.shadowDistLabel);
            this.selfshadowGroupBox.Controls.Add(this.shadowDistTrackBar);
            this.selfshadowGroupBox.Controls.Add(this.shadowDeepTrackBar);
            resources.ApplyResources(this.selfshadowGroupBox, "selfshadowGroupBox");
            this.selfshadowGroupBox.Name = "selfshadowGroupBox";
            // 
            // lspsmCheckBox
            // 
            resources.ApplyResources(this.lspsmCheckBox, "lspsmCheckBox");
            this.lspsmCheckBox.MenuManager = this.mainRibbon;
            this.lspsmCheckBox.Name = "lspsmCheckBox";
            this.lspsmCheckBox.Properties.Caption = resources.GetString("lspsmCheckBox.Properties.Caption");
            this.lspsmCheckBox.CheckedChanged += new System.EventHandler(this.lspsmCheckBox_ToggleStateChanged);
            // 
            // shadowDeepSpinEditor
            // 
            resources.ApplyResources(this.shadowDeepSpinEditor, "shadowDeepSpinEditor");
            this.shadowDeepSpinEditor.MenuManager = this.mainRibbon;
            this.shadowDeepSpinEditor.Name = "shadowDeepSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).Appearance.Font = ((System.Drawing.Font)(resources.GetObject("shadowDeepSpinEditor.Properties.Appearance.Font")));
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.shadowDeepSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("shadowDeepSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).DisplayFormat.FormatString = "###0.00#####";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDeepSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.shadowDeepSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.shadowDeepSpinEditor.Properties)).Mask.EditMask = resources.GetString("shadowDeepSpinEditor.Properties.Mask.EditMask");
            this.shadowDeepSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.shadowDeepSpinEditor.EditValueChanged += new System.EventHandler(this.shadowDeepSpinEditor_ValueChanged);
            // 
            // deepLabel
            // 
            resources.ApplyResources(this.deepLabel, "deepLabel");
            this.deepLabel.Name = "deepLabel";
            // 
            // shadowDistSpinEditor
            // 
            resources.ApplyResources(this.shadowDistSpinEditor, "shadowDistSpinEditor");
            this.shadowDistSpinEditor.MenuManager = this.mainRibbon;
            this.shadowDistSpinEditor.Name = "shadowDistSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).Appearance.Font = ((System.Drawing.Font)(resources.GetObject("shadowDistSpinEditor.Properties.Appearance.Font")));
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.shadowDistSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("shadowDistSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).DisplayFormat.FormatString = "###0.00#####";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.shadowDistSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.shadowDistSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.shadowDistSpinEditor.Properties)).Mask.EditMask = resources.GetString("shadowDistSpinEditor.Properties.Mask.EditMask");
            this.shadowDistSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.shadowDistSpinEditor.EditValueChanged += new System.EventHandler(this.shadowDistSpinEditor_ValueChanged);
            // 
            // shadowDistLabel
            // 
            resources.ApplyResources(this.shadowDistLabel, "shadowDistLabel");
            this.shadowDistLabel.Name = "shadowDistLabel";
            // 
            // shadowDistTrackBar
            // 
            resources.ApplyResources(this.shadowDistTrackBar, "shadowDistTrackBar");
            this.shadowDistTrackBar.MenuManager = this.mainRibbon;
            this.shadowDistTrackBar.Name = "shadowDistTrackBar";
            this.shadowDistTrackBar.Properties.AutoSize = false;
            this.shadowDistTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.shadowDistTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.shadowDistTrackBar.Properties.Maximum = 500;
            this.shadowDistTrackBar.Properties.Minimum = 10;
            this.shadowDistTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.shadowDistTrackBar.Value = 100;
            this.shadowDistTrackBar.EditValueChanged += new System.EventHandler(this.shadowDistTrackBar_ValueChanged);
            // 
            // shadowDeepTrackBar
            // 
            resources.ApplyResources(this.shadowDeepTrackBar, "shadowDeepTrackBar");
            this.shadowDeepTrackBar.MenuManager = this.mainRibbon;
            this.shadowDeepTrackBar.Name = "shadowDeepTrackBar";
            this.shadowDeepTrackBar.Properties.AutoSize = false;
            this.shadowDeepTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.shadowDeepTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.shadowDeepTrackBar.Properties.Maximum = 200;
            this.shadowDeepTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.shadowDeepTrackBar.Value = 100;
            this.shadowDeepTrackBar.EditValueChanged += new System.EventHandler(this.deepTrackBar_ValueChanged);
            // 
            // filterPageViewPage
            // 
            this.filterPageViewPage.Controls.Add(this.filterHueGroupBox);
            this.filterPageViewPage.Controls.Add(this.fadeGroupBox);
            this.filterPageViewPage.Controls.Add(this.rgbToneCurvePanel);
            this.filterPageViewPage.Controls.Add(this.initCurveButton);
            this.filterPageViewPage.Controls.Add(this.filterInterpolCheckBox);
            this.filterPageViewPage.Controls.Add(this.sepiaCheckBox);
            this.filterPageViewPage.Controls.Add(this.grayScaleCheckBox);
            this.filterPageViewPage.Controls.Add(this.colorCompensationCheckBox);
            this.filterPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.FilterProperty;
            this.filterPageViewPage.Name = "filterPageViewPage";
            resources.ApplyResources(this.filterPageViewPage, "filterPageViewPage");
            // 
            // filterHueGroupBox
            // 
            this.filterHueGroupBox.Controls.Add(this.vLabel);
            this.filterHueGroupBox.Controls.Add(this.sLabel);
            this.filterHueGroupBox.Controls.Add(this.hLabel);
            this.filterHueGroupBox.Controls.Add(this.hlsCheckBox);
            this.filterHueGroupBox.Controls.Add(this.filterHSlideBar);
            this.filterHueGroupBox.Controls.Add(this.filterSSlideBar);
            this.filterHueGroupBox.Controls.Add(this.filterVSlideBar);
            resources.ApplyResources(this.filterHueGroupBox, "filterHueGroupBox");
            this.filterHueGroupBox.Name = "filterHueGroupBox";
            // 
            // vLabel
            // 
            resources.ApplyResources(this.vLabel, "vLabel");
            this.vLabel.Name = "vLabel";
            // 
            // sLabel
            // 
            resources.ApplyResources(this.sLabel, "sLabel");
            this.sLabel.Name = "sLabel";
            // 
            // hLabel
            // 
            resources.ApplyResources(this.hLabel, "hLabel");
            this.hLabel.Name = "hLabel";
            // 
            // hlsCheckBox
            // 
            resources.ApplyResources(this.hlsCheckBox, "hlsCheckBox");
            this.hlsCheckBox.MenuManager = this.mainRibbon;
            this.hlsCheckBox.Name = "hlsCheckBox";
            this.hlsCheckBox.Properties.Caption = resources.GetString("hlsCheckBox.Properties.Caption");
            this.hlsCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // filterHSlideBar
            // 
            resources.ApplyResources(this.filterHSlideBar, "filterHSlideBar");
            this.filterHSlideBar.MenuManager = this.mainRibbon;
            this.filterHSlideBar.Name = "filterHSlideBar";
            this.filterHSlideBar.Properties.AutoSize = false;
            this.filterHSlideBar.Properties.HighlightSelectedRange = false;
            this.filterHSlideBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.filterHSlideBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.filterHSlideBar.Properties.Maximum = 200;
            this.filterHSlideBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.filterHSlideBar.EditValueChanged += new System.EventHandler(this.filterSlideBar_ValueChanged);
            // 
            // filterSSlideBar
            // 
            resources.ApplyResources(this.filterSSlideBar, "filterSSlideBar");
            this.filterSSlideBar.MenuManager = this.mainRibbon;
            this.filterSSlideBar.Name = "filterSSlideBar";
            this.filterSSlideBar.Properties.AutoSize = false;
            this.filterSSlideBar.Properties.HighlightSelectedRange = false;
            this.filterSSlideBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.filterSSlideBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.filterSSlideBar.Properties.Maximum = 200;
            this.filterSSlideBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.filterSSlideBar.EditValueChanged += new System.EventHandler(this.filterSlideBar_ValueChanged);
            // 
            // filterVSlideBar
            // 
            resources.ApplyResources(this.filterVSlideBar, "filterVSlideBar");
            this.filterVSlideBar.MenuManager = this.mainRibbon;
            this.filterVSlideBar.Name = "filterVSlideBar";
            this.filterVSlideBar.Properties.AutoSize = false;
            this.filterVSlideBar.Properties.HighlightSelectedRange = false;
            this.filterVSlideBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.filterVSlideBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.filterVSlideBar.Properties.Maximum = 200;
            this.filterVSlideBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.filterVSlideBar.EditValueChanged += new System.EventHandler(this.filterSlideBar_ValueChanged);
            // 
            // fadeGroupBox
            // 
            this.fadeGroupBox.Controls.Add(this.fadeCheckBox);
            this.fadeGroupBox.Controls.Add(this.fadeColorPanel);
            this.fadeGroupBox.Controls.Add(this.fadeSlideBar);
            resources.ApplyResources(this.fadeGroupBox, "fadeGroupBox");
            this.fadeGroupBox.Name = "fadeGroupBox";
            // 
            // fadeCheckBox
            // 
            resources.ApplyResources(this.fadeCheckBox, "fadeCheckBox");
            this.fadeCheckBox.MenuManager = this.mainRibbon;
            this.fadeCheckBox.Name = "fadeCheckBox";
            this.fadeCheckBox.Properties.Caption = resources.GetString("fadeCheckBox.Properties.Caption");
            this.fadeCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // fadeColorPanel
            // 
            this.fadeColorPanel.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.fadeColorPanel, "fadeColorPanel");
            this.fadeColorPanel.Name = "fadeColorPanel";
            this.fadeColorPanel.Click += new System.EventHandler(this.fadeColorPanel_Click);
            // 
            // fadeSlideBar
            // 
            resources.ApplyResources(this.fadeSlideBar, "fadeSlideBar");
            this.fadeSlideBar.MenuManager = this.mainRibbon;
            this.fadeSlideBar.Name = "fadeSlideBar";
            this.fadeSlideBar.Properties.AutoSize = false;
            this.fadeSlideBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.fadeSlideBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.fadeSlideBar.Properties.Maximum = 100;
            this.fadeSlideBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.fadeSlideBar.EditValueChanged += new System.EventHandler(this.filterSlideBar_ValueChanged);
            // 
            // rgbToneCurvePanel
            // 
            this.rgbToneCurvePanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.rgbToneCurvePanel, "rgbToneCurvePanel");
            this.rgbToneCurvePanel.Name = "rgbToneCurvePanel";
            this.rgbToneCurvePanel.ValueChanged += new System.EventHandler(this.rgbToneCurvePanel_ValueChanged);
            // 
            // initCurveButton
            // 
            this.initCurveButton.Image = global::MikuMikuMoving.Properties.Resources.InitInterop;
            this.initCurveButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.initCurveButton, "initCurveButton");
            this.initCurveButton.Name = "initCurveButton";
            this.initCurveButton.Click += new System.EventHandler(this.initCurveButton_Click);
            // 
            // filterInterpolCheckBox
            // 
            resources.ApplyResources(this.filterInterpolCheckBox, "filterInterpolCheckBox");
            this.filterInterpolCheckBox.MenuManager = this.mainRibbon;
            this.filterInterpolCheckBox.Name = "filterInterpolCheckBox";
            this.filterInterpolCheckBox.Properties.Caption = resources.GetString("filterInterpolCheckBox.Properties.Caption");
            this.filterInterpolCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // sepiaCheckBox
            // 
            resources.ApplyResources(this.sepiaCheckBox, "sepiaCheckBox");
            this.sepiaCheckBox.MenuManager = this.mainRibbon;
            this.sepiaCheckBox.Name = "sepiaCheckBox";
            this.sepiaCheckBox.Properties.Caption = resources.GetString("sepiaCheckBox.Properties.Caption");
            this.sepiaCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // grayScaleCheckBox
            // 
            resources.ApplyResources(this.grayScaleCheckBox, "grayScaleCheckBox");
            this.grayScaleCheckBox.MenuManager = this.mainRibbon;
            this.grayScaleCheckBox.Name = "grayScaleCheckBox";
            this.grayScaleCheckBox.Properties.Caption = resources.GetString("grayScaleCheckBox.Properties.Caption");
            this.grayScaleCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // colorCompensationCheckBox
            // 
            resources.ApplyResources(this.colorCompensationCheckBox, "colorCompensationCheckBox");
            this.colorCompensationCheckBox.MenuManager = this.mainRibbon;
            this.colorCompensationCheckBox.Name = "colorCompensationCheckBox";
            this.colorCompensationCheckBox.Properties.Caption = resources.GetString("colorCompensationCheckBox.Properties.Caption");
            this.colorCompensationCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_ToggleStateChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.allCopyCamInteropButton);
            this.panelControl1.Controls.Add(this.cameraInteropPageView);
            this.panelControl1.Controls.Add(this.pasteCamInteropButton);
            this.panelControl1.Controls.Add(this.camInterop01Button);
            this.panelControl1.Controls.Add(this.copyCamInteropButton);
            this.panelControl1.Controls.Add(this.camInterop02Button);
            this.panelControl1.Controls.Add(this.copyAllCamInterpolButton);
            this.panelControl1.Controls.Add(this.camInterop03Button);
            this.panelControl1.Controls.Add(this.camSettingInteropButton);
            this.panelControl1.Controls.Add(this.camInterop04Button);
            this.panelControl1.Controls.Add(this.initCamInteropButton);
            this.panelControl1.Controls.Add(this.camInterop05Button);
            this.panelControl1.Controls.Add(this.camInterop06Button);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // allCopyCamInteropButton
            // 
            resources.ApplyResources(this.allCopyCamInteropButton, "allCopyCamInteropButton");
            this.allCopyCamInteropButton.Image = global::MikuMikuMoving.Properties.Resources.AllInterop;
            this.allCopyCamInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.allCopyCamInteropButton.Name = "allCopyCamInteropButton";
            this.allCopyCamInteropButton.Click += new System.EventHandler(this.allCopyInteropButton_Click);
            // 
            // cameraInteropPageView
            // 
            resources.ApplyResources(this.cameraInteropPageView, "cameraInteropPageView");
            this.cameraInteropPageView.Name = "cameraInteropPageView";
            this.cameraInteropPageView.SelectedTabPage = this.mCamInteropPageViewPage;
            this.cameraInteropPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.mCamInteropPageViewPage,
            this.rCamInteropPageViewPage,
            this.dCamInteropPageViewPage,
            this.fovCamInteropPageViewPage});
            this.cameraInteropPageView.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.cameraInteropPageView_SelectedPageChanged);
            // 
            // mCamInteropPageViewPage
            // 
            this.mCamInteropPageViewPage.Name = "mCamInteropPageViewPage";
            resources.ApplyResources(this.mCamInteropPageViewPage, "mCamInteropPageViewPage");
            // 
            // rCamInteropPageViewPage
            // 
            this.rCamInteropPageViewPage.Name = "rCamInteropPageViewPage";
            resources.ApplyResources(this.rCamInteropPageViewPage, "rCamInteropPageViewPage");
            // 
            // dCamInteropPageViewPage
            // 
            this.dCamInteropPageViewPage.Name = "dCamInteropPageViewPage";
            resources.ApplyResources(this.dCamInteropPageViewPage, "dCamInteropPageViewPage");
            // 
            // fovCamInteropPageViewPage
            // 
            this.fovCamInteropPageViewPage.Name = "fovCamInteropPageViewPage";
            resources.ApplyResources(this.fovCamInteropPageViewPage, "fovCamInteropPageViewPage");
            // 
            // pasteCamInteropButton
            // 
            resources.ApplyResources(this.pasteCamInteropButton, "pasteCamInteropButton");
            this.pasteCamInteropButton.Image = global::MikuMikuMoving.Properties.Resources.Paste_s;
            this.pasteCamInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.pasteCamInteropButton.Name = "pasteCamInteropButton";
            this.pasteCamInteropButton.Click += new System.EventHandler(this.pasteInteropButton_Click);
            // 
            // camInterop01Button
            // 
            resources.ApplyResources(this.camInterop01Button, "camInterop01Button");
            this.camInterop01Button.Name = "camInterop01Button";
            this.camInterop01Button.Click += new System.EventHandler(this.camInterop01Button_Click);
            // 
            // copyCamInteropButton
            // 
            resources.ApplyResources(this.copyCamInteropButton, "copyCamInteropButton");
            this.copyCamInteropButton.Image = global::MikuMikuMoving.Properties.Resources.Copy_s;
            this.copyCamInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.copyCamInteropButton.Name = "copyCamInteropButton";
            this.copyCamInteropButton.Click += new System.EventHandler(this.copyInteropButton_Click);
            // 
            // camInterop02Button
            // 
            resources.ApplyResources(this.camInterop02Button, "camInterop02Button");
            this.camInterop02Button.Name = "camInterop02Button";
            this.camInterop02Button.Click += new System.EventHandler(this.camInterop02Button_Click);
            // 
            // copyAllCamInterpolButton
            // 
            resources.ApplyResources(this.copyAllCamInterpolButton, "copyAllCamInterpolButton");
            this.copyAllCamInterpolButton.Image = global::MikuMikuMoving.Properties.Resources.CopyAll;
            this.copyAllCamInterpolButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.copyAllCamInterpolButton.Name = "copyAllCamInterpolButton";
            this.copyAllCamInterpolButton.Click += new System.EventHandler(this.copyAllInterpolButton_Click);
            // 
            // camInterop03Button
            // 
            resources.ApplyResources(this.camInterop03Button, "camInterop03Button");
            this.camInterop03Button.Name = "camInterop03Button";
            this.camInterop03Button.Click += new System.EventHandler(this.camInterop03Button_Click);
            // 
            // camSettingInteropButton
            // 
            resources.ApplyResources(this.camSettingInteropButton, "camSettingInteropButton");
            this.camSettingInteropButton.Image = global::MikuMikuMoving.Properties.Resources.InteropSetting;
            this.camSettingInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.camSettingInteropButton.Name = "camSettingInteropButton";
            this.camSettingInteropButton.Click += new System.EventHandler(this.modelSettingInteropButton_Click);
            // 
            // camInterop04Button
            // 
            resources.ApplyResources(this.camInterop04Button, "camInterop04Button");
            this.camInterop04Button.Name = "camInterop04Button";
            this.camInterop04Button.Click += new System.EventHandler(this.camInterop04Button_Click);
            // 
            // initCamInteropButton
            // 
            resources.ApplyResources(this.initCamInteropButton, "initCamInteropButton");
            this.initCamInteropButton.Image = global::MikuMikuMoving.Properties.Resources.InitInterop;
            this.initCamInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.initCamInteropButton.Name = "initCamInteropButton";
            this.initCamInteropButton.Click += new System.EventHandler(this.initInteropButton_Click);
            // 
            // camInterop05Button
            // 
            resources.ApplyResources(this.camInterop05Button, "camInterop05Button");
            this.camInterop05Button.Name = "camInterop05Button";
            this.camInterop05Button.Click += new System.EventHandler(this.camInterop05Button_Click);
            // 
            // camInterop06Button
            // 
            resources.ApplyResources(this.camInterop06Button, "camInterop06Button");
            this.camInterop06Button.Name = "camInterop06Button";
            this.camInterop06Button.Click += new System.EventHandler(this.camInterop06Button_Click);
            // 
            // effectPageViewPage
            // 
            this.effectPageViewPage.Controls.Add(this.effectFlowLayoutPanel);
            this.effectPageViewPage.Controls.Add(this.effPropPageView);
            this.effectPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.EffectTab;
            this.effectPageViewPage.Name = "effectPageViewPage";
            resources.ApplyResources(this.effectPageViewPage, "effectPageViewPage");
            // 
            // effectFlowLayoutPanel
            // 
            resources.ApplyResources(this.effectFlowLayoutPanel, "effectFlowLayoutPanel");
            this.effectFlowLayoutPanel.Name = "effectFlowLayoutPanel";
            // 
            // effPropPageView
            // 
            resources.ApplyResources(this.effPropPageView, "effPropPageView");
            this.effPropPageView.Name = "effPropPageView";
            this.effPropPageView.SelectedTabPage = this.effPropPageViewPage;
            this.effPropPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.effPropPageViewPage,
            this.effPropBonePageViewPage,
            this.effOffscreenPageViewPage});
            // 
            // effPropPageViewPage
            // 
            this.effPropPageViewPage.Controls.Add(this.effPropFlowLayoutPanel);
            this.effPropPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.Property;
            this.effPropPageViewPage.Name = "effPropPageViewPage";
            resources.ApplyResources(this.effPropPageViewPage, "effPropPageViewPage");
            // 
            // effPropFlowLayoutPanel
            // 
            resources.ApplyResources(this.effPropFlowLayoutPanel, "effPropFlowLayoutPanel");
            this.effPropFlowLayoutPanel.Controls.Add(this.effPropAddBlendPanel);
            this.effPropFlowLayoutPanel.Controls.Add(this.relatedModelPanel);
            this.effPropFlowLayoutPanel.Name = "effPropFlowLayoutPanel";
            // 
            // effPropAddBlendPanel
            // 
            this.effPropAddBlendPanel.Controls.Add(this.effPropAddBlendCheckBox);
            this.effPropAddBlendPanel.Controls.Add(this.effPropShadowCheckBox);
            this.effPropAddBlendPanel.Controls.Add(this.effAlphaSpinEditor);
            this.effPropAddBlendPanel.Controls.Add(this.effPropVisibleCheckBox);
            this.effPropAddBlendPanel.Controls.Add(this.effPropAlphaLabel);
            this.effPropAddBlendPanel.Controls.Add(this.effPropScaleLabel);
            this.effPropAddBlendPanel.Controls.Add(this.effScaleSpinEditor);
            this.effPropAddBlendPanel.Controls.Add(this.effPropScaleTrackBar);
            this.effPropAddBlendPanel.Controls.Add(this.effPropAlphaTrackBar);
            resources.ApplyResources(this.effPropAddBlendPanel, "effPropAddBlendPanel");
            this.effPropAddBlendPanel.Name = "effPropAddBlendPanel";
            // 
            // effPropAddBlendCheckBox
            // 
            resources.ApplyResources(this.effPropAddBlendCheckBox, "effPropAddBlendCheckBox");
            this.effPropAddBlendCheckBox.MenuManager = this.mainRibbon;
            this.effPropAddBlendCheckBox.Name = "effPropAddBlendCheckBox";
            this.effPropAddBlendCheckBox.Properties.Caption = resources.GetString("effPropAddBlendCheckBox.Properties.Caption");
            this.effPropAddBlendCheckBox.CheckedChanged += new System.EventHandler(this.effPropCheckBox_ToggleStateChanged);
            // 
            // effPropShadowCheckBox
            // 
            resources.ApplyResources(this.effPropShadowCheckBox, "effPropShadowCheckBox");
            this.effPropShadowCheckBox.MenuManager = this.mainRibbon;
            this.effPropShadowCheckBox.Name = "effPropShadowCheckBox";
            this.effPropShadowCheckBox.Properties.Caption = resources.GetString("effPropShadowCheckBox.Properties.Caption");
            this.effPropShadowCheckBox.CheckedChanged += new System.EventHandler(this.effPropCheckBox_ToggleStateChanged);
            // 
            // effAlphaSpinEditor
            // 
            resources.ApplyResources(this.effAlphaSpinEditor, "effAlphaSpinEditor");
            this.effAlphaSpinEditor.MenuManager = this.mainRibbon;
            this.effAlphaSpinEditor.Name = "effAlphaSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effAlphaSpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effAlphaSpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effAlphaSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effAlphaSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effAlphaSpinEditor.Properties)).DisplayFormat.FormatString = "0.00###";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effAlphaSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effAlphaSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.effAlphaSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.effAlphaSpinEditor.Properties)).Mask.EditMask = resources.GetString("effAlphaSpinEditor.Properties.Mask.EditMask");
            this.effAlphaSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.effAlphaSpinEditor.EditValueChanged += new System.EventHandler(this.effAlphaSpinEditor_ValueChanged);
            // 
            // effPropVisibleCheckBox
            // 
            resources.ApplyResources(this.effPropVisibleCheckBox, "effPropVisibleCheckBox");
            this.effPropVisibleCheckBox.MenuManager = this.mainRibbon;
            this.effPropVisibleCheckBox.Name = "effPropVisibleCheckBox";
            this.effPropVisibleCheckBox.Properties.Caption = resources.GetString("effPropVisibleCheckBox.Properties.Caption");
            this.effPropVisibleCheckBox.CheckedChanged += new System.EventHandler(this.effPropCheckBox_ToggleStateChanged);
            // 
            // effPropAlphaLabel
            // 
            resources.ApplyResources(this.effPropAlphaLabel, "effPropAlphaLabel");
            this.effPropAlphaLabel.Name = "effPropAlphaLabel";
            // 
            // effPropScaleLabel
            // 
            resources.ApplyResources(this.effPropScaleLabel, "effPropScaleLabel");
            this.effPropScaleLabel.Name = "effPropScaleLabel";
            // 
            // effScaleSpinEditor
            // 
            resources.ApplyResources(this.effScaleSpinEditor, "effScaleSpinEditor");
            this.effScaleSpinEditor.MenuManager = this.mainRibbon;
            this.effScaleSpinEditor.Name = "effScaleSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effScaleSpinEditor.Properties)).Appearance.Options.UseTextOptions = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effScaleSpinEditor.Properties)).Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effScaleSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effScaleSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effScaleSpinEditor.Properties)).DisplayFormat.FormatString = "####0.000#####";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effScaleSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effScaleSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.effScaleSpinEditor.Properties)).Mask.EditMask = resources.GetString("effScaleSpinEditor.Properties.Mask.EditMask");
            this.effScaleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.effScaleSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            this.effScaleSpinEditor.EditValueChanged += new System.EventHandler(this.effScaleSpinEditor_ValueChanged);
            // 
            // effPropScaleTrackBar
            // 
            resources.ApplyResources(this.effPropScaleTrackBar, "effPropScaleTrackBar");
            this.effPropScaleTrackBar.MenuManager = this.mainRibbon;
            this.effPropScaleTrackBar.Name = "effPropScaleTrackBar";
            this.effPropScaleTrackBar.Properties.AutoSize = false;
            this.effPropScaleTrackBar.Properties.HighlightSelectedRange = false;
            this.effPropScaleTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.effPropScaleTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.effPropScaleTrackBar.Properties.LargeChange = 10;
            this.effPropScaleTrackBar.Properties.Maximum = 1000;
            this.effPropScaleTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.effPropScaleTrackBar.Value = 100;
            this.effPropScaleTrackBar.EditValueChanged += new System.EventHandler(this.effPropScaleTrackBar_ValueChanged);
            // 
            // effPropAlphaTrackBar
            // 
            resources.ApplyResources(this.effPropAlphaTrackBar, "effPropAlphaTrackBar");
            this.effPropAlphaTrackBar.MenuManager = this.mainRibbon;
            this.effPropAlphaTrackBar.Name = "effPropAlphaTrackBar";
            this.effPropAlphaTrackBar.Properties.AutoSize = false;
            this.effPropAlphaTrackBar.Properties.HighlightSelectedRange = false;
            this.effPropAlphaTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.effPropAlphaTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.effPropAlphaTrackBar.Properties.LargeChange = 10;
            this.effPropAlphaTrackBar.Properties.Maximum = 100;
            this.effPropAlphaTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.effPropAlphaTrackBar.Value = 100;
            this.effPropAlphaTrackBar.EditValueChanged += new System.EventHandler(this.effPropAlphaTrackBar_ValueChanged);
            // 
            // relatedModelPanel
            // 
            this.relatedModelPanel.Controls.Add(this.effRelatedBoneDropDownList);
            this.relatedModelPanel.Controls.Add(this.effRelatedModelDropDownList);
            this.relatedModelPanel.Controls.Add(this.effRelatedModelLabel);
            this.relatedModelPanel.Controls.Add(this.effRelatedBoneLabel);
            resources.ApplyResources(this.relatedModelPanel, "relatedModelPanel");
            this.relatedModelPanel.Name = "relatedModelPanel";
            // 
            // effRelatedBoneDropDownList
            // 
            resources.ApplyResources(this.effRelatedBoneDropDownList, "effRelatedBoneDropDownList");
            this.effRelatedBoneDropDownList.MenuManager = this.mainRibbon;
            this.effRelatedBoneDropDownList.Name = "effRelatedBoneDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effRelatedBoneDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effRelatedBoneDropDownList.Properties.Buttons"))))});
            this.effRelatedBoneDropDownList.SelectedIndexChanged += new System.EventHandler(this.effRelatedBoneDropDownList_SelectedIndexChanged);
            // 
            // effRelatedModelDropDownList
            // 
            resources.ApplyResources(this.effRelatedModelDropDownList, "effRelatedModelDropDownList");
            this.effRelatedModelDropDownList.MenuManager = this.mainRibbon;
            this.effRelatedModelDropDownList.Name = "effRelatedModelDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effRelatedModelDropDownList.Properties)).AutoHeight = ((bool)(resources.GetObject("effRelatedModelDropDownList.Properties.AutoHeight")));
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effRelatedModelDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effRelatedModelDropDownList.Properties.Buttons"))))});
            this.effRelatedModelDropDownList.SelectedIndexChanged += new System.EventHandler(this.effRelatedModelDropDownList_SelectedIndexChanged);
            // 
            // effRelatedModelLabel
            // 
            this.effRelatedModelLabel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("effRelatedModelLabel.Appearance.Font")));
            resources.ApplyResources(this.effRelatedModelLabel, "effRelatedModelLabel");
            this.effRelatedModelLabel.Name = "effRelatedModelLabel";
            // 
            // effRelatedBoneLabel
            // 
            resources.ApplyResources(this.effRelatedBoneLabel, "effRelatedBoneLabel");
            this.effRelatedBoneLabel.Name = "effRelatedBoneLabel";
            // 
            // effPropBonePageViewPage
            // 
            this.effPropBonePageViewPage.Controls.Add(this.bsplineEffCheckBox);
            this.effPropBonePageViewPage.Controls.Add(this.splineEffLabel);
            this.effPropBonePageViewPage.Controls.Add(this.effectAngleGroupBox);
            this.effPropBonePageViewPage.Controls.Add(this.effectPositionGroupBox);
            this.effPropBonePageViewPage.Image = global::MikuMikuMoving.Properties.Resources.DispBoneMarker;
            this.effPropBonePageViewPage.Name = "effPropBonePageViewPage";
            resources.ApplyResources(this.effPropBonePageViewPage, "effPropBonePageViewPage");
            // 
            // bsplineEffCheckBox
            // 
            resources.ApplyResources(this.bsplineEffCheckBox, "bsplineEffCheckBox");
            this.bsplineEffCheckBox.MenuManager = this.mainRibbon;
            this.bsplineEffCheckBox.Name = "bsplineEffCheckBox";
            this.bsplineEffCheckBox.Properties.Caption = resources.GetString("bsplineEffCheckBox.Properties.Caption");
            this.bsplineEffCheckBox.CheckedChanged += new System.EventHandler(this.bsplineEffCheckBox_ToggleStateChanged);
            // 
            // splineEffLabel
            // 
            resources.ApplyResources(this.splineEffLabel, "splineEffLabel");
            this.splineEffLabel.Name = "splineEffLabel";
            // 
            // effectAngleGroupBox
            // 
            this.effectAngleGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            this.effectAngleGroupBox.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.effectAngleGroupBox.CaptionLocation = DevExpress.Utils.Locations.Top;
            this.effectAngleGroupBox.Controls.Add(this.effZAngButton);
            this.effectAngleGroupBox.Controls.Add(this.effYAngButton);
            this.effectAngleGroupBox.Controls.Add(this.effXAngButton);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleZSpinEditor);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleYSpinEditor);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleXSpinEditor);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleXTrackBar);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleYTrackBar);
            this.effectAngleGroupBox.Controls.Add(this.effPropAngleZTrackBar);
            resources.ApplyResources(this.effectAngleGroupBox, "effectAngleGroupBox");
            this.effectAngleGroupBox.Name = "effectAngleGroupBox";
            // 
            // effZAngButton
            // 
            resources.ApplyResources(this.effZAngButton, "effZAngButton");
            this.effZAngButton.Name = "effZAngButton";
            this.effZAngButton.Click += new System.EventHandler(this.effZAngButton_Click);
            // 
            // effYAngButton
            // 
            resources.ApplyResources(this.effYAngButton, "effYAngButton");
            this.effYAngButton.Name = "effYAngButton";
            this.effYAngButton.Click += new System.EventHandler(this.effYAngButton_Click);
            // 
            // effXAngButton
            // 
            resources.ApplyResources(this.effXAngButton, "effXAngButton");
            this.effXAngButton.Name = "effXAngButton";
            this.effXAngButton.Click += new System.EventHandler(this.effXAngButton_Click);
            // 
            // effPropAngleZSpinEditor
            // 
            resources.ApplyResources(this.effPropAngleZSpinEditor, "effPropAngleZSpinEditor");
            this.effPropAngleZSpinEditor.MenuManager = this.mainRibbon;
            this.effPropAngleZSpinEditor.Name = "effPropAngleZSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleZSpinEditor.Properties)).Appearance.Font = ((System.Drawing.Font)(resources.GetObject("effPropAngleZSpinEditor.Properties.Appearance.Font")));
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleZSpinEditor.Properties)).Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effPropAngleZSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effPropAngleZSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleZSpinEditor.Properties)).DisplayFormat.FormatString = "######0.0#######";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleZSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleZSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.effPropAngleZSpinEditor.Properties)).Mask.EditMask = resources.GetString("effPropAngleZSpinEditor.Properties.Mask.EditMask");
            this.effPropAngleZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.effPropAngleZSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.effPropAngleZSpinEditor.EditValueChanged += new System.EventHandler(this.effPropAngleZSpinEditor_ValueChanged);
            // 
            // effPropAngleYSpinEditor
            // 
            resources.ApplyResources(this.effPropAngleYSpinEditor, "effPropAngleYSpinEditor");
            this.effPropAngleYSpinEditor.MenuManager = this.mainRibbon;
            this.effPropAngleYSpinEditor.Name = "effPropAngleYSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleYSpinEditor.Properties)).Appearance.Font = ((System.Drawing.Font)(resources.GetObject("effPropAngleYSpinEditor.Properties.Appearance.Font")));
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleYSpinEditor.Properties)).Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effPropAngleYSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effPropAngleYSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleYSpinEditor.Properties)).DisplayFormat.FormatString = "######0.0#######";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleYSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleYSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.effPropAngleYSpinEditor.Properties)).Mask.EditMask = resources.GetString("effPropAngleYSpinEditor.Properties.Mask.EditMask");
            this.effPropAngleYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.effPropAngleYSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.effPropAngleYSpinEditor.EditValueChanged += new System.EventHandler(this.effPropAngleYSpinEditor_ValueChanged);
            // 
            // effPropAngleXSpinEditor
            // 
            resources.ApplyResources(this.effPropAngleXSpinEditor, "effPropAngleXSpinEditor");
            this.effPropAngleXSpinEditor.MenuManager = this.mainRibbon;
            this.effPropAngleXSpinEditor.Name = "effPropAngleXSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleXSpinEditor.Properties)).Appearance.Font = ((System.Drawing.Font)(resources.GetObject("effPropAngleXSpinEditor.Properties.Appearance.Font")));
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleXSpinEditor.Properties)).Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.effPropAngleXSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effPropAngleXSpinEditor.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleXSpinEditor.Properties)).DisplayFormat.FormatString = "######0.0#######";
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleXSpinEditor.Properties)).DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            ((DevExpress.XtraEditors.Repository.RepositoryItem)(this.effPropAngleXSpinEditor.Properties)).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.effPropAngleXSpinEditor.Properties)).Mask.EditMask = resources.GetString("effPropAngleXSpinEditor.Properties.Mask.EditMask");
            this.effPropAngleXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.effPropAngleXSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.effPropAngleXSpinEditor.EditValueChanged += new System.EventHandler(this.effPropAngleXSpinEditor_ValueChanged);
            // 
            // effPropAngleXTrackBar
            // 
            resources.ApplyResources(this.effPropAngleXTrackBar, "effPropAngleXTrackBar");
            this.effPropAngleXTrackBar.MenuManager = this.mainRibbon;
            this.effPropAngleXTrackBar.Name = "effPropAngleXTrackBar";
            this.effPropAngleXTrackBar.Properties.AutoSize = false;
            this.effPropAngleXTrackBar.Properties.HighlightSelectedRange = false;
            this.effPropAngleXTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.effPropAngleXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.effPropAngleXTrackBar.Properties.LargeChange = 500;
            this.effPropAngleXTrackBar.Properties.Maximum = 36000;
            this.effPropAngleXTrackBar.Properties.Minimum = -36000;
            this.effPropAngleXTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.effPropAngleXTrackBar.Value = -2000;
            this.effPropAngleXTrackBar.EditValueChanged += new System.EventHandler(this.effPropAngleXTrackBar_ValueChanged);
            // 
            // effPropAngleYTrackBar
            // 
            resources.ApplyResources(this.effPropAngleYTrackBar, "effPropAngleYTrackBar");
            this.effPropAngleYTrackBar.MenuManager = this.mainRibbon;
            this.effPropAngleYTrackBar.Name = "effPropAngleYTrackBar";
            this.effPropAngleYTrackBar.Properties.AutoSize = false;
            this.effPropAngleYTrackBar.Properties.HighlightSelectedRange = false;
        }
    }
}
