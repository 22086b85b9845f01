namespace MikuMikuMoving
{

    /// <summary>
    /// MMMのメインパネル
    /// </summary>
    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, System.Windows.Forms.IMessageFilter
    {

        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            this.screenModelRibbonPageGroup.ItemLinks.Add(this.transToggleButtonElement);
            this.screenModelRibbonPageGroup.ItemLinks.Add(this.screenModelEmptyBarButtonItem);
            this.screenModelRibbonPageGroup.Name = "screenModelRibbonPageGroup";
            resources.ApplyResources(this.screenModelRibbonPageGroup, "screenModelRibbonPageGroup");
            this.shadowRibbonPageGroup.ItemLinks.Add(this.groundShadowToggleButtonElement);
            this.shadowRibbonPageGroup.ItemLinks.Add(this.selfshadowToggleButtonElement);
            this.shadowRibbonPageGroup.ItemLinks.Add(this.softShadowToggleButtonElement);
            this.shadowRibbonPageGroup.Name = "shadowRibbonPageGroup";
            resources.ApplyResources(this.shadowRibbonPageGroup, "shadowRibbonPageGroup");
            this.orderRibbonPageGroup.ItemLinks.Add(this.renderingOrderButtonElement);
            this.orderRibbonPageGroup.ItemLinks.Add(this.exParentButtonElement);
            this.orderRibbonPageGroup.ItemLinks.Add(this.autoZSortToggleButtonElement);
            this.orderRibbonPageGroup.Name = "orderRibbonPageGroup";
            resources.ApplyResources(this.orderRibbonPageGroup, "orderRibbonPageGroup");
            // 
            // viewRibbonPage
            // 
            this.viewRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.viewDisplayRibbonPageGroup,
            this.viewViewRibbonPageGroup,
            this.obsequiousRibbonPageGroup});
            this.viewRibbonPage.Name = "viewRibbonPage";
            resources.ApplyResources(this.viewRibbonPage, "viewRibbonPage");
            // 
            // viewDisplayRibbonPageGroup
            // 
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showInfoToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showBoneMarkerToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showExBoneToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showAxisToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showPoseHandleToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showCaptionToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showLocusToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.camLocusToggleButtonElement);
            this.viewDisplayRibbonPageGroup.ItemLinks.Add(this.showCameraToggleButtonElement);
            this.viewDisplayRibbonPageGroup.Name = "viewDisplayRibbonPageGroup";
            resources.ApplyResources(this.viewDisplayRibbonPageGroup, "viewDisplayRibbonPageGroup");
            // 
            // viewViewRibbonPageGroup
            // 
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.frontViewButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.leftViewButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.rightViewButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.backButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.upViewButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.viewObjButtonElement);
            this.viewViewRibbonPageGroup.ItemLinks.Add(this.cameraViewButtonElement);
            this.viewViewRibbonPageGroup.Name = "viewViewRibbonPageGroup";
            resources.ApplyResources(this.viewViewRibbonPageGroup, "viewViewRibbonPageGroup");
            // 
            // obsequiousRibbonPageGroup
            // 
            this.obsequiousRibbonPageGroup.ItemLinks.Add(this.modelFollowToggleButtonElement);
            this.obsequiousRibbonPageGroup.ItemLinks.Add(this.boneFollowToggleButtonElement);
            this.obsequiousRibbonPageGroup.ItemLinks.Add(this.cameraFollowToggleButtonElement);
            this.obsequiousRibbonPageGroup.Name = "obsequiousRibbonPageGroup";
            resources.ApplyResources(this.obsequiousRibbonPageGroup, "obsequiousRibbonPageGroup");
            // 
            // physicsRibbonPage
            // 
            this.physicsRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.physicsPropertyRibbonPageGroup,
            this.enablePhysicsRibbonPageGroup,
            this.recordPhysicsRibbonPageGroup});
            this.physicsRibbonPage.Name = "physicsRibbonPage";
            resources.ApplyResources(this.physicsRibbonPage, "physicsRibbonPage");
            // 
            // physicsPropertyRibbonPageGroup
            // 
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.physicsSettingsButtonElement);
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.softBodyToggleButtonElement);
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.showPhysicsBoneToggleButtonElement);
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.groundToggleButtonElement);
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.showRigidBodyButtonElement);
            this.physicsPropertyRibbonPageGroup.ItemLinks.Add(this.initRigidButtonElement);
            this.physicsPropertyRibbonPageGroup.Name = "physicsPropertyRibbonPageGroup";
            resources.ApplyResources(this.physicsPropertyRibbonPageGroup, "physicsPropertyRibbonPageGroup");
            // 
            // enablePhysicsRibbonPageGroup
            // 
            this.enablePhysicsRibbonPageGroup.ItemLinks.Add(this.physicsAlwaysToggleButtonElement);
            this.enablePhysicsRibbonPageGroup.ItemLinks.Add(this.physicsPlayingToggleButtonElement);
            this.enablePhysicsRibbonPageGroup.ItemLinks.Add(this.physicsNoneToggleButtonElement);
            this.enablePhysicsRibbonPageGroup.Name = "enablePhysicsRibbonPageGroup";
            resources.ApplyResources(this.enablePhysicsRibbonPageGroup, "enablePhysicsRibbonPageGroup");
            // 
            // recordPhysicsRibbonPageGroup
            // 
            this.recordPhysicsRibbonPageGroup.ItemLinks.Add(this.recordPhysicsButtonElement);
            this.recordPhysicsRibbonPageGroup.ItemLinks.Add(this.recordPhysicsBookmarkButtonElement);
            this.recordPhysicsRibbonPageGroup.ItemLinks.Add(this.selectedRowRecordPhysicsCheckBoxElement);
            this.recordPhysicsRibbonPageGroup.ItemLinks.Add(this.phyRecEmptyBarButtonItem1);
            this.recordPhysicsRibbonPageGroup.ItemLinks.Add(this.phyRecEmptyBarButtonItem2);
            this.recordPhysicsRibbonPageGroup.Name = "recordPhysicsRibbonPageGroup";
            resources.ApplyResources(this.recordPhysicsRibbonPageGroup, "recordPhysicsRibbonPageGroup");
            // 
            // kinectRibbonPage
            // 
            this.kinectRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.kinectRibbonPageGroup,
            this.kinectOptionRibbonPageGroup});
            this.kinectRibbonPage.Name = "kinectRibbonPage";
            resources.ApplyResources(this.kinectRibbonPage, "kinectRibbonPage");
            // 
            // kinectRibbonPageGroup
            // 
            this.kinectRibbonPageGroup.ItemLinks.Add(this.enableKinectToggleButtonElement);
            this.kinectRibbonPageGroup.ItemLinks.Add(this.startKinectCaptureButtonElement);
            this.kinectRibbonPageGroup.ItemLinks.Add(this.captureWhenTrackCheckBoxElement);
            this.kinectRibbonPageGroup.ItemLinks.Add(this.playWhenCaptureCheckBoxElement);
            this.kinectRibbonPageGroup.Name = "kinectRibbonPageGroup";
            resources.ApplyResources(this.kinectRibbonPageGroup, "kinectRibbonPageGroup");
            // 
            // kinectOptionRibbonPageGroup
            // 
            this.kinectOptionRibbonPageGroup.ItemLinks.Add(this.reverseKinectBoneToggleButtonElement);
            this.kinectOptionRibbonPageGroup.ItemLinks.Add(this.showKinectPlayerToggleButtonElement6);
            this.kinectOptionRibbonPageGroup.ItemLinks.Add(this.initKinectLostBoneToggleButtonElement);
            this.kinectOptionRibbonPageGroup.Name = "kinectOptionRibbonPageGroup";
            resources.ApplyResources(this.kinectOptionRibbonPageGroup, "kinectOptionRibbonPageGroup");
            // 
            // oculusRiftRibbonPage
            // 
            this.oculusRiftRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.oculusRiftRibbonPageGroup});
            this.oculusRiftRibbonPage.Name = "oculusRiftRibbonPage";
            resources.ApplyResources(this.oculusRiftRibbonPage, "oculusRiftRibbonPage");
            this.oculusRiftRibbonPage.Visible = false;
            // 
            // oculusRiftRibbonPageGroup
            // 
            this.oculusRiftRibbonPageGroup.ItemLinks.Add(this.oculusRiftToggleButtonElement);
            this.oculusRiftRibbonPageGroup.ItemLinks.Add(this.followCameraOculusCheckBoxElement);
            this.oculusRiftRibbonPageGroup.ItemLinks.Add(this.recordCameraOculusCheckBoxElement);
            this.oculusRiftRibbonPageGroup.ItemLinks.Add(this.oculusEmptyBarButtonItem);
            this.oculusRiftRibbonPageGroup.Name = "oculusRiftRibbonPageGroup";
            resources.ApplyResources(this.oculusRiftRibbonPageGroup, "oculusRiftRibbonPageGroup");
            // 
            // neuronRibbonPage
            // 
            this.neuronRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.neuronBaseRibbonPageGroup});
            this.neuronRibbonPage.Name = "neuronRibbonPage";
            resources.ApplyResources(this.neuronRibbonPage, "neuronRibbonPage");
            // 
            // neuronBaseRibbonPageGroup
            // 
            this.neuronBaseRibbonPageGroup.ItemLinks.Add(this.neuronBarCheckItem);
            this.neuronBaseRibbonPageGroup.ItemLinks.Add(this.neuronIpAddrBarEditItem, true);
            this.neuronBaseRibbonPageGroup.ItemLinks.Add(this.neuronDataPortBarEditItem);
            this.neuronBaseRibbonPageGroup.ItemLinks.Add(this.neuronCalcPortBarEditItem);
            this.neuronBaseRibbonPageGroup.ItemLinks.Add(this.neuronRecordBarCheckItem, true);
            this.neuronBaseRibbonPageGroup.Name = "neuronBaseRibbonPageGroup";
            resources.ApplyResources(this.neuronBaseRibbonPageGroup, "neuronBaseRibbonPageGroup");
            // 
            // pluginRibbonPage
            // 
            this.pluginRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.systemPluginRibbonPageGroup,
            this.commandPluginRibbonPageGroup,
            this.residentPluginRibbonPageGroup});
            this.pluginRibbonPage.Name = "pluginRibbonPage";
            resources.ApplyResources(this.pluginRibbonPage, "pluginRibbonPage");
            // 
            // systemPluginRibbonPageGroup
            // 
            this.systemPluginRibbonPageGroup.ItemLinks.Add(this.reloadPluginButtonElement);
            this.systemPluginRibbonPageGroup.Name = "systemPluginRibbonPageGroup";
            resources.ApplyResources(this.systemPluginRibbonPageGroup, "systemPluginRibbonPageGroup");
            // 
            // commandPluginRibbonPageGroup
            // 
            this.commandPluginRibbonPageGroup.Name = "commandPluginRibbonPageGroup";
            resources.ApplyResources(this.commandPluginRibbonPageGroup, "commandPluginRibbonPageGroup");
            // 
            // residentPluginRibbonPageGroup
            // 
            this.residentPluginRibbonPageGroup.Name = "residentPluginRibbonPageGroup";
            resources.ApplyResources(this.residentPluginRibbonPageGroup, "residentPluginRibbonPageGroup");
            // 
            // repositoryItemSpinEdit3
            // 
            resources.ApplyResources(this.repositoryItemSpinEdit3, "repositoryItemSpinEdit3");
            this.repositoryItemSpinEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit3.Buttons"))))});
            this.repositoryItemSpinEdit3.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemSpinEdit3.EditFormat.FormatString = "0.0";
            this.repositoryItemSpinEdit3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.repositoryItemSpinEdit3.Mask.EditMask = resources.GetString("repositoryItemSpinEdit3.Mask.EditMask");
            this.repositoryItemSpinEdit3.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("repositoryItemSpinEdit3.Mask.UseMaskAsDisplayFormat")));
            this.repositoryItemSpinEdit3.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.repositoryItemSpinEdit3.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.repositoryItemSpinEdit3.Name = "repositoryItemSpinEdit3";
            // 
            // mainApplicationMenu
            // 
            this.mainApplicationMenu.ItemLinks.Add(this.newAppBarButtonItem);
            this.mainApplicationMenu.ItemLinks.Add(this.openAppBarButtonItem);
            this.mainApplicationMenu.ItemLinks.Add(this.saveAppBarButtonItem);
            this.mainApplicationMenu.ItemLinks.Add(this.saveAsAppBarButtonItem);
            this.mainApplicationMenu.ItemLinks.Add(this.openBackupAppBarButtonItem, true);
            this.mainApplicationMenu.ItemLinks.Add(this.exitAppBarButtonItem, true);
            this.mainApplicationMenu.ItemLinks.Add(this.infoAppBarButtonItem);
            this.mainApplicationMenu.Name = "mainApplicationMenu";
            this.mainApplicationMenu.Ribbon = this.mainRibbon;
            // 
            // openBackupFileButton
            // 
            this.openBackupFileButton.Image = global::MikuMikuMoving.Properties.Resources.OpenBackup;
            resources.ApplyResources(this.openBackupFileButton, "openBackupFileButton");
            this.openBackupFileButton.Name = "openBackupFileButton";
            this.openBackupFileButton.Click += new System.EventHandler(this.openBackupFileButton_Click);
            // 
            // backupFileLabelControl
            // 
            resources.ApplyResources(this.backupFileLabelControl, "backupFileLabelControl");
            this.backupFileLabelControl.Name = "backupFileLabelControl";
            // 
            // mainDockManager
            // 
            this.mainDockManager.DockingOptions.ShowCaptionOnMouseHover = true;
            this.mainDockManager.Form = this;
            this.mainDockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.propertyDockPanel,
            this.timelinePanelContainer});
            this.mainDockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // propertyDockPanel
            // 
            this.propertyDockPanel.Controls.Add(this.dockPanel1_Container);
            this.propertyDockPanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            this.propertyDockPanel.ID = new System.Guid("62d94a48-e6a2-413b-8fd2-aeb208ba482e");
            resources.ApplyResources(this.propertyDockPanel, "propertyDockPanel");
            this.propertyDockPanel.Name = "propertyDockPanel";
            this.propertyDockPanel.Options.ShowAutoHideButton = false;
            this.propertyDockPanel.Options.ShowCloseButton = false;
            this.propertyDockPanel.OriginalSize = new System.Drawing.Size(200, 206);
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.midBarDockControl);
            this.dockPanel1_Container.Controls.Add(this.volumePanelControl);
            this.dockPanel1_Container.Controls.Add(this.propPanel);
            this.dockPanel1_Container.Controls.Add(this.frameMidPanel);
            resources.ApplyResources(this.dockPanel1_Container, "dockPanel1_Container");
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            // 
            // midBarDockControl
            // 
            this.midBarDockControl.CausesValidation = false;
            resources.ApplyResources(this.midBarDockControl, "midBarDockControl");
            this.midBarDockControl.Name = "midBarDockControl";
            // 
            // volumePanelControl
            // 
            this.volumePanelControl.Controls.Add(this.initLayoutButton);
            this.volumePanelControl.Controls.Add(this.frameTimelineButton);
            this.volumePanelControl.Controls.Add(this.volumeLabel);
            this.volumePanelControl.Controls.Add(this.volumeTrackBar);
            resources.ApplyResources(this.volumePanelControl, "volumePanelControl");
            this.volumePanelControl.Name = "volumePanelControl";
            // 
            // initLayoutButton
            // 
            this.initLayoutButton.Image = global::MikuMikuMoving.Properties.Resources.InitLayout_s;
            this.initLayoutButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.initLayoutButton, "initLayoutButton");
            this.initLayoutButton.Name = "initLayoutButton";
            this.initLayoutButton.Click += new System.EventHandler(this.initLayoutButton_Click);
            // 
            // frameTimelineButton
            // 
            this.frameTimelineButton.Image = global::MikuMikuMoving.Properties.Resources.DownTriangle_s;
            this.frameTimelineButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.frameTimelineButton, "frameTimelineButton");
            this.frameTimelineButton.Name = "frameTimelineButton";
            this.frameTimelineButton.Click += new System.EventHandler(this.frameTimelineButton_Click);
            // 
            // volumeLabel
            // 
            resources.ApplyResources(this.volumeLabel, "volumeLabel");
            this.volumeLabel.Name = "volumeLabel";
            // 
            // volumeTrackBar
            // 
            resources.ApplyResources(this.volumeTrackBar, "volumeTrackBar");
            this.volumeTrackBar.MenuManager = this.mainRibbon;
            this.volumeTrackBar.Name = "volumeTrackBar";
            this.volumeTrackBar.Properties.Maximum = 100;
            this.volumeTrackBar.Properties.Middle = 5;
            this.volumeTrackBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
            this.volumeTrackBar.Value = 50;
            this.volumeTrackBar.EditValueChanged += new System.EventHandler(this.volumeTrackBar_ValueChanged);
            // 
            // propPanel
            // 
            this.propPanel.Controls.Add(this.modeTabControl);
            this.propPanel.Controls.Add(this.viewPanelControl);
            resources.ApplyResources(this.propPanel, "propPanel");
            this.propPanel.Name = "propPanel";
            // 
            // modeTabControl
            // 
            resources.ApplyResources(this.modeTabControl, "modeTabControl");
            this.modeTabControl.Name = "modeTabControl";
            this.modeTabControl.SelectedTabPage = this.modelPageViewPage;
            this.modeTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.modelPageViewPage,
            this.accPageViewPage,
            this.cameraPageViewPage,
            this.effectPageViewPage,
            this.captionPageViewPage});
            this.modeTabControl.UseDisabledStatePainter = false;
            this.modeTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.modeTabControl_SelectedPageChanged);
            this.modeTabControl.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.modeTabControl_SelectedPageChanging);
            // 
            // modelPageViewPage
            // 
            this.modelPageViewPage.Controls.Add(this.modelFlowLayoutPanel);
            this.modelPageViewPage.Controls.Add(this.motionPropPageView);
            this.modelPageViewPage.Controls.Add(this.modelInteropPanelControl);
            this.modelPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.ModelTab;
            this.modelPageViewPage.Name = "modelPageViewPage";
            resources.ApplyResources(this.modelPageViewPage, "modelPageViewPage");
            // 
            // modelFlowLayoutPanel
            // 
            resources.ApplyResources(this.modelFlowLayoutPanel, "modelFlowLayoutPanel");
            this.modelFlowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.modelFlowLayoutPanel.Name = "modelFlowLayoutPanel";
            // 
            // motionPropPageView
            // 
            resources.ApplyResources(this.motionPropPageView, "motionPropPageView");
            this.motionPropPageView.Name = "motionPropPageView";
            this.motionPropPageView.SelectedTabPage = this.modelPropPageViewPage;
            this.motionPropPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.modelPropPageViewPage,
            this.bonePageViewPage,
            this.morphPageViewPage,
            this.fingerPageViewPage,
            this.motionClipPropPageViewPage});
            // 
            // modelPropPageViewPage
            // 
            this.modelPropPageViewPage.Controls.Add(this.ikScrollablePanel);
            this.modelPropPageViewPage.Controls.Add(this.modelEdgeColorPanel);
            this.modelPropPageViewPage.Controls.Add(this.modelRelatedButton);
            this.modelPropPageViewPage.Controls.Add(this.modelInfoButton);
            this.modelPropPageViewPage.Controls.Add(this.charPropRegistButton);
            this.modelPropPageViewPage.Controls.Add(this.edgeWidthSpinEditor);
            this.modelPropPageViewPage.Controls.Add(this.modelEdgeWidthLabel);
            this.modelPropPageViewPage.Controls.Add(this.modelScaleSpinEditor);
            this.modelPropPageViewPage.Controls.Add(this.scaleLabel);
            this.modelPropPageViewPage.Controls.Add(this.modelStillModeCheckBox);
            this.modelPropPageViewPage.Controls.Add(this.modelPhysicsCheckBox);
            this.modelPropPageViewPage.Controls.Add(this.modelAddBlendCheckBox);
            this.modelPropPageViewPage.Controls.Add(this.modelShadowCheckBox);
            this.modelPropPageViewPage.Controls.Add(this.modelVisibleCheckBox);
            this.modelPropPageViewPage.Controls.Add(this.modelEdgeWidthTrackBar);
            this.modelPropPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.Property;
            this.modelPropPageViewPage.Name = "modelPropPageViewPage";
            resources.ApplyResources(this.modelPropPageViewPage, "modelPropPageViewPage");
            // 
            // ikScrollablePanel
            // 
            resources.ApplyResources(this.ikScrollablePanel, "ikScrollablePanel");
            this.ikScrollablePanel.Name = "ikScrollablePanel";
            // 
            // modelEdgeColorPanel
            // 
            this.modelEdgeColorPanel.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.modelEdgeColorPanel, "modelEdgeColorPanel");
            this.modelEdgeColorPanel.Name = "modelEdgeColorPanel";
            this.modelEdgeColorPanel.Click += new System.EventHandler(this.edgeColorPanel_Click);
            // 
            // modelRelatedButton
            // 
            this.modelRelatedButton.Image = global::MikuMikuMoving.Properties.Resources.RelatedBone;
            this.modelRelatedButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.modelRelatedButton, "modelRelatedButton");
            this.modelRelatedButton.Name = "modelRelatedButton";
            this.modelRelatedButton.Click += new System.EventHandler(this.modelRelatedButton_Click);
            // 
            // modelInfoButton
            // 
            this.modelInfoButton.Image = global::MikuMikuMoving.Properties.Resources.InfoButton_s;
            this.modelInfoButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.modelInfoButton, "modelInfoButton");
            this.modelInfoButton.Name = "modelInfoButton";
            this.modelInfoButton.Click += new System.EventHandler(this.modelInfoButton_Click);
            // 
            // charPropRegistButton
            // 
            this.charPropRegistButton.Image = global::MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.charPropRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            resources.ApplyResources(this.charPropRegistButton, "charPropRegistButton");
            this.charPropRegistButton.Name = "charPropRegistButton";
            this.charPropRegistButton.Click += new System.EventHandler(this.charPropRegistButton_Click);
            // 
            // edgeWidthSpinEditor
            // 
            resources.ApplyResources(this.edgeWidthSpinEditor, "edgeWidthSpinEditor");
            this.edgeWidthSpinEditor.MenuManager = this.mainRibbon;
            this.edgeWidthSpinEditor.Name = "edgeWidthSpinEditor";
            this.edgeWidthSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.edgeWidthSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.edgeWidthSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("edgeWidthSpinEditor.Properties.Buttons"))))});
            this.edgeWidthSpinEditor.Properties.DisplayFormat.FormatString = "#0.0###";
            this.edgeWidthSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.edgeWidthSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.edgeWidthSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.edgeWidthSpinEditor.Properties.Mask.EditMask = resources.GetString("edgeWidthSpinEditor.Properties.Mask.EditMask");
            this.edgeWidthSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.edgeWidthSpinEditor.EditValueChanged += new System.EventHandler(this.edgeWidthSpinEditor_ValueChanged);
            // 
            // modelEdgeWidthLabel
            // 
            resources.ApplyResources(this.modelEdgeWidthLabel, "modelEdgeWidthLabel");
            this.modelEdgeWidthLabel.Name = "modelEdgeWidthLabel";
            // 
            // modelScaleSpinEditor
            // 
            resources.ApplyResources(this.modelScaleSpinEditor, "modelScaleSpinEditor");
            this.modelScaleSpinEditor.MenuManager = this.mainRibbon;
            this.modelScaleSpinEditor.Name = "modelScaleSpinEditor";
            this.modelScaleSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.modelScaleSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelScaleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelScaleSpinEditor.Properties.Buttons"))))});
            this.modelScaleSpinEditor.Properties.DisplayFormat.FormatString = "####0.00#####";
            this.modelScaleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelScaleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelScaleSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelScaleSpinEditor.Properties.Mask.EditMask = resources.GetString("modelScaleSpinEditor.Properties.Mask.EditMask");
            this.modelScaleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.modelScaleSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            this.modelScaleSpinEditor.EditValueChanged += new System.EventHandler(this.modelScaleSpinEditor_ValueChanged);
            // 
            // scaleLabel
            // 
            resources.ApplyResources(this.scaleLabel, "scaleLabel");
            this.scaleLabel.Name = "scaleLabel";
            // 
            // modelStillModeCheckBox
            // 
            resources.ApplyResources(this.modelStillModeCheckBox, "modelStillModeCheckBox");
            this.modelStillModeCheckBox.MenuManager = this.mainRibbon;
            this.modelStillModeCheckBox.Name = "modelStillModeCheckBox";
            this.modelStillModeCheckBox.Properties.Caption = resources.GetString("modelStillModeCheckBox.Properties.Caption");
            this.modelStillModeCheckBox.CheckedChanged += new System.EventHandler(this.CharacterProperty_CheckBoxChanged);
            // 
            // modelPhysicsCheckBox
            // 
            resources.ApplyResources(this.modelPhysicsCheckBox, "modelPhysicsCheckBox");
            this.modelPhysicsCheckBox.MenuManager = this.mainRibbon;
            this.modelPhysicsCheckBox.Name = "modelPhysicsCheckBox";
            this.modelPhysicsCheckBox.Properties.Caption = resources.GetString("modelPhysicsCheckBox.Properties.Caption");
            this.modelPhysicsCheckBox.CheckedChanged += new System.EventHandler(this.CharacterProperty_CheckBoxChanged);
            // 
            // modelAddBlendCheckBox
            // 
            resources.ApplyResources(this.modelAddBlendCheckBox, "modelAddBlendCheckBox");
            this.modelAddBlendCheckBox.MenuManager = this.mainRibbon;
            this.modelAddBlendCheckBox.Name = "modelAddBlendCheckBox";
            this.modelAddBlendCheckBox.Properties.Caption = resources.GetString("modelAddBlendCheckBox.Properties.Caption");
            this.modelAddBlendCheckBox.CheckedChanged += new System.EventHandler(this.CharacterProperty_CheckBoxChanged);
            // 
            // modelShadowCheckBox
            // 
            resources.ApplyResources(this.modelShadowCheckBox, "modelShadowCheckBox");
            this.modelShadowCheckBox.MenuManager = this.mainRibbon;
            this.modelShadowCheckBox.Name = "modelShadowCheckBox";
            this.modelShadowCheckBox.Properties.Caption = resources.GetString("modelShadowCheckBox.Properties.Caption");
            this.modelShadowCheckBox.CheckedChanged += new System.EventHandler(this.CharacterProperty_CheckBoxChanged);
            // 
            // modelVisibleCheckBox
            // 
            resources.ApplyResources(this.modelVisibleCheckBox, "modelVisibleCheckBox");
            this.modelVisibleCheckBox.MenuManager = this.mainRibbon;
            this.modelVisibleCheckBox.Name = "modelVisibleCheckBox";
            this.modelVisibleCheckBox.Properties.Caption = resources.GetString("modelVisibleCheckBox.Properties.Caption");
            this.modelVisibleCheckBox.CheckedChanged += new System.EventHandler(this.CharacterProperty_CheckBoxChanged);
            // 
            // modelEdgeWidthTrackBar
            // 
            resources.ApplyResources(this.modelEdgeWidthTrackBar, "modelEdgeWidthTrackBar");
            this.modelEdgeWidthTrackBar.MenuManager = this.mainRibbon;
            this.modelEdgeWidthTrackBar.Name = "modelEdgeWidthTrackBar";
            this.modelEdgeWidthTrackBar.Properties.AutoSize = false;
            this.modelEdgeWidthTrackBar.Properties.HighlightSelectedRange = false;
            this.modelEdgeWidthTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelEdgeWidthTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelEdgeWidthTrackBar.Properties.Maximum = 200;
            this.modelEdgeWidthTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.modelEdgeWidthTrackBar.Value = 100;
            this.modelEdgeWidthTrackBar.EditValueChanged += new System.EventHandler(this.modelEdgeWidthTrackBar_ValueChanged);
            // 
            // bonePageViewPage
            // 
            this.bonePageViewPage.Controls.Add(this.bonePhysicsCheckBox);
            this.bonePageViewPage.Controls.Add(this.bonePhysicsLabel);
            this.bonePageViewPage.Controls.Add(this.bSplineCheckBox);
            this.bonePageViewPage.Controls.Add(this.bSplineLabel);
            this.bonePageViewPage.Controls.Add(this.boneAngleGroupBox);
            this.bonePageViewPage.Controls.Add(this.bonePositionGroupBox);
            this.bonePageViewPage.Image = global::MikuMikuMoving.Properties.Resources.DispBoneMarker;
            this.bonePageViewPage.Name = "bonePageViewPage";
            resources.ApplyResources(this.bonePageViewPage, "bonePageViewPage");
            // 
            // bonePhysicsCheckBox
            // 
            resources.ApplyResources(this.bonePhysicsCheckBox, "bonePhysicsCheckBox");
            this.bonePhysicsCheckBox.MenuManager = this.mainRibbon;
            this.bonePhysicsCheckBox.Name = "bonePhysicsCheckBox";
            this.bonePhysicsCheckBox.Properties.Caption = resources.GetString("bonePhysicsCheckBox.Properties.Caption");
            this.bonePhysicsCheckBox.CheckedChanged += new System.EventHandler(this.bonePhysicsCheckBox_ToggleStateChanged);
            // 
            // bonePhysicsLabel
            // 
            resources.ApplyResources(this.bonePhysicsLabel, "bonePhysicsLabel");
            this.bonePhysicsLabel.Name = "bonePhysicsLabel";
            // 
            // bSplineCheckBox
            // 
            resources.ApplyResources(this.bSplineCheckBox, "bSplineCheckBox");
            this.bSplineCheckBox.MenuManager = this.mainRibbon;
            this.bSplineCheckBox.Name = "bSplineCheckBox";
            this.bSplineCheckBox.Properties.Caption = resources.GetString("bSplineCheckBox.Properties.Caption");
            this.bSplineCheckBox.CheckedChanged += new System.EventHandler(this.bSplineCheckBox_ToggleStateChanged);
            // 
            // bSplineLabel
            // 
            resources.ApplyResources(this.bSplineLabel, "bSplineLabel");
            this.bSplineLabel.Name = "bSplineLabel";
            // 
            // boneAngleGroupBox
            // 
            this.boneAngleGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            this.boneAngleGroupBox.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.boneAngleGroupBox.CaptionLocation = DevExpress.Utils.Locations.Left;
            this.boneAngleGroupBox.Controls.Add(this.zAngZeroButton);
            this.boneAngleGroupBox.Controls.Add(this.yAngZeroButton);
            this.boneAngleGroupBox.Controls.Add(this.xAngZeroButton);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleZSpinEditor);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleYSpinEditor);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleXSpinEditor);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleXTrackBar);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleYTrackBar);
            this.boneAngleGroupBox.Controls.Add(this.modelPropAngleZTrackBar);
            resources.ApplyResources(this.boneAngleGroupBox, "boneAngleGroupBox");
            this.boneAngleGroupBox.Name = "boneAngleGroupBox";
            // 
            // zAngZeroButton
            // 
            resources.ApplyResources(this.zAngZeroButton, "zAngZeroButton");
            this.zAngZeroButton.Name = "zAngZeroButton";
            this.zAngZeroButton.Click += new System.EventHandler(this.zAngZeroButton_Click);
            // 
            // yAngZeroButton
            // 
            resources.ApplyResources(this.yAngZeroButton, "yAngZeroButton");
            this.yAngZeroButton.Name = "yAngZeroButton";
            this.yAngZeroButton.Click += new System.EventHandler(this.yAngZeroButton_Click);
            // 
            // xAngZeroButton
            // 
            resources.ApplyResources(this.xAngZeroButton, "xAngZeroButton");
            this.xAngZeroButton.Name = "xAngZeroButton";
            this.xAngZeroButton.Click += new System.EventHandler(this.xAngZeroButton_Click);
            // 
            // modelPropAngleZSpinEditor
            // 
            resources.ApplyResources(this.modelPropAngleZSpinEditor, "modelPropAngleZSpinEditor");
            this.modelPropAngleZSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropAngleZSpinEditor.Name = "modelPropAngleZSpinEditor";
            this.modelPropAngleZSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropAngleZSpinEditor.Properties.Appearance.Font")));
            this.modelPropAngleZSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropAngleZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropAngleZSpinEditor.Properties.Buttons"))))});
            this.modelPropAngleZSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropAngleZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropAngleZSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelPropAngleZSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelPropAngleZSpinEditor.Properties.Mask.EditMask = resources.GetString("modelPropAngleZSpinEditor.Properties.Mask.EditMask");
            this.modelPropAngleZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.modelPropAngleZSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.modelPropAngleZSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropAngleZSpinEditor_ValueChanged);
            // 
            // modelPropAngleYSpinEditor
            // 
            resources.ApplyResources(this.modelPropAngleYSpinEditor, "modelPropAngleYSpinEditor");
            this.modelPropAngleYSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropAngleYSpinEditor.Name = "modelPropAngleYSpinEditor";
            this.modelPropAngleYSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropAngleYSpinEditor.Properties.Appearance.Font")));
            this.modelPropAngleYSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropAngleYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropAngleYSpinEditor.Properties.Buttons"))))});
            this.modelPropAngleYSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropAngleYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropAngleYSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelPropAngleYSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelPropAngleYSpinEditor.Properties.Mask.EditMask = resources.GetString("modelPropAngleYSpinEditor.Properties.Mask.EditMask");
            this.modelPropAngleYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.modelPropAngleYSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.modelPropAngleYSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropAngleYSpinEditor_ValueChanged);
            // 
            // modelPropAngleXSpinEditor
            // 
            resources.ApplyResources(this.modelPropAngleXSpinEditor, "modelPropAngleXSpinEditor");
            this.modelPropAngleXSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropAngleXSpinEditor.Name = "modelPropAngleXSpinEditor";
            this.modelPropAngleXSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropAngleXSpinEditor.Properties.Appearance.Font")));
            this.modelPropAngleXSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropAngleXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropAngleXSpinEditor.Properties.Buttons"))))});
            this.modelPropAngleXSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropAngleXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropAngleXSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelPropAngleXSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelPropAngleXSpinEditor.Properties.Mask.EditMask = resources.GetString("modelPropAngleXSpinEditor.Properties.Mask.EditMask");
            this.modelPropAngleXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.modelPropAngleXSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.modelPropAngleXSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropAngleXSpinEditor_ValueChanged);
            // 
            // modelPropAngleXTrackBar
            // 
            resources.ApplyResources(this.modelPropAngleXTrackBar, "modelPropAngleXTrackBar");
            this.modelPropAngleXTrackBar.MenuManager = this.mainRibbon;
            this.modelPropAngleXTrackBar.Name = "modelPropAngleXTrackBar";
            this.modelPropAngleXTrackBar.Properties.AutoSize = false;
            this.modelPropAngleXTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropAngleXTrackBar.Properties.LargeChange = 500;
            this.modelPropAngleXTrackBar.Properties.Maximum = 36000;
            this.modelPropAngleXTrackBar.Properties.Minimum = -36000;
            this.modelPropAngleXTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.modelPropAngleXTrackBar.Value = -36000;
            this.modelPropAngleXTrackBar.EditValueChanged += new System.EventHandler(this.modelPropAngleXTrackBar_ValueChanged);
            // 
            // modelPropAngleYTrackBar
            // 
            resources.ApplyResources(this.modelPropAngleYTrackBar, "modelPropAngleYTrackBar");
            this.modelPropAngleYTrackBar.MenuManager = this.mainRibbon;
            this.modelPropAngleYTrackBar.Name = "modelPropAngleYTrackBar";
            this.modelPropAngleYTrackBar.Properties.AutoSize = false;
            this.modelPropAngleYTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropAngleYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelPropAngleYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelPropAngleYTrackBar.Properties.LargeChange = 500;
            this.modelPropAngleYTrackBar.Properties.Maximum = 36000;
            this.modelPropAngleYTrackBar.Properties.Minimum = -36000;
            this.modelPropAngleYTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.modelPropAngleYTrackBar.Value = -36000;
            this.modelPropAngleYTrackBar.EditValueChanged += new System.EventHandler(this.modelPropAngleYTrackBar_ValueChanged);
            // 
            // modelPropAngleZTrackBar
            // 
            resources.ApplyResources(this.modelPropAngleZTrackBar, "modelPropAngleZTrackBar");
            this.modelPropAngleZTrackBar.MenuManager = this.mainRibbon;
            this.modelPropAngleZTrackBar.Name = "modelPropAngleZTrackBar";
            this.modelPropAngleZTrackBar.Properties.AutoSize = false;
            this.modelPropAngleZTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropAngleZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelPropAngleZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelPropAngleZTrackBar.Properties.LargeChange = 500;
            this.modelPropAngleZTrackBar.Properties.Maximum = 36000;
            this.modelPropAngleZTrackBar.Properties.Minimum = -36000;
            this.modelPropAngleZTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.modelPropAngleZTrackBar.Value = -36000;
            this.modelPropAngleZTrackBar.EditValueChanged += new System.EventHandler(this.modelPropAngleZTrackBar_ValueChanged);
            // 
            // bonePositionGroupBox
            // 
            this.bonePositionGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            this.bonePositionGroupBox.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.bonePositionGroupBox.CaptionLocation = DevExpress.Utils.Locations.Left;
            this.bonePositionGroupBox.Controls.Add(this.zPosZeroButton);
            this.bonePositionGroupBox.Controls.Add(this.yPosZeroButton);
            this.bonePositionGroupBox.Controls.Add(this.xPosZeroButton);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosZSpinEditor);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosYSpinEditor);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosXSpinEditor);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosXTrackBar);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosYTrackBar);
            this.bonePositionGroupBox.Controls.Add(this.modelPropPosZTrackBar);
            resources.ApplyResources(this.bonePositionGroupBox, "bonePositionGroupBox");
            this.bonePositionGroupBox.Name = "bonePositionGroupBox";
            // 
            // zPosZeroButton
            // 
            resources.ApplyResources(this.zPosZeroButton, "zPosZeroButton");
            this.zPosZeroButton.Name = "zPosZeroButton";
            this.zPosZeroButton.Click += new System.EventHandler(this.zPosZeroButton_Click);
            // 
            // yPosZeroButton
            // 
            resources.ApplyResources(this.yPosZeroButton, "yPosZeroButton");
            this.yPosZeroButton.Name = "yPosZeroButton";
            this.yPosZeroButton.Click += new System.EventHandler(this.yPosZeroButton_Click);
            // 
            // xPosZeroButton
            // 
            resources.ApplyResources(this.xPosZeroButton, "xPosZeroButton");
            this.xPosZeroButton.Name = "xPosZeroButton";
            this.xPosZeroButton.Click += new System.EventHandler(this.xPosZeroButton_Click);
            // 
            // modelPropPosZSpinEditor
            // 
            resources.ApplyResources(this.modelPropPosZSpinEditor, "modelPropPosZSpinEditor");
            this.modelPropPosZSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropPosZSpinEditor.Name = "modelPropPosZSpinEditor";
            this.modelPropPosZSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropPosZSpinEditor.Properties.Appearance.Font")));
            this.modelPropPosZSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropPosZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropPosZSpinEditor.Properties.Buttons"))))});
            this.modelPropPosZSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropPosZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropPosZSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelPropPosZSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelPropPosZSpinEditor.Properties.Mask.EditMask = resources.GetString("modelPropPosZSpinEditor.Properties.Mask.EditMask");
            this.modelPropPosZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.modelPropPosZSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});
            this.modelPropPosZSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropPosZSpinEditor_ValueChanged);
            // 
            // modelPropPosYSpinEditor
            // 
            resources.ApplyResources(this.modelPropPosYSpinEditor, "modelPropPosYSpinEditor");
            this.modelPropPosYSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropPosYSpinEditor.Name = "modelPropPosYSpinEditor";
            this.modelPropPosYSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropPosYSpinEditor.Properties.Appearance.Font")));
            this.modelPropPosYSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropPosYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropPosYSpinEditor.Properties.Buttons"))))});
            this.modelPropPosYSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropPosYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropPosYSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.modelPropPosYSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.modelPropPosYSpinEditor.Properties.Mask.EditMask = resources.GetString("modelPropPosYSpinEditor.Properties.Mask.EditMask");
            this.modelPropPosYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.modelPropPosYSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});
            this.modelPropPosYSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropPosYSpinEditor_ValueChanged);
            // 
            // modelPropPosXSpinEditor
            // 
            resources.ApplyResources(this.modelPropPosXSpinEditor, "modelPropPosXSpinEditor");
            this.modelPropPosXSpinEditor.MenuManager = this.mainRibbon;
            this.modelPropPosXSpinEditor.Name = "modelPropPosXSpinEditor";
            this.modelPropPosXSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("modelPropPosXSpinEditor.Properties.Appearance.Font")));
            this.modelPropPosXSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.modelPropPosXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("modelPropPosXSpinEditor.Properties.Buttons"))))});
            this.modelPropPosXSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.modelPropPosXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.modelPropPosXSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
        }
    }

}
