namespace MikuMikuMoving
{
    internal partial class TopForm
    {
        private void InitializeComponentPart11()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (TopForm));
            var serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            var serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            var serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();

            this.fontSizeSpinEditor.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            this.fontSizeSpinEditor.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.fontSizeSpinEditor.EditValueChanged += new System.EventHandler(this.fontSizeSpinEditor_ValueChanged);
            // 
            // captionAlphaPictureBox
            // 
            this.captionAlphaPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.captionAlphaPictureBox.Image = global::MikuMikuMoving.Properties.Resources.CaptionAlpha;
            resources.ApplyResources(this.captionAlphaPictureBox, "captionAlphaPictureBox");
            this.captionAlphaPictureBox.Name = "captionAlphaPictureBox";
            this.captionAlphaPictureBox.TabStop = false;
            // 
            // fontSizePictureBox
            // 
            this.fontSizePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.fontSizePictureBox.Image = global::MikuMikuMoving.Properties.Resources.FontSize;
            resources.ApplyResources(this.fontSizePictureBox, "fontSizePictureBox");
            this.fontSizePictureBox.Name = "fontSizePictureBox";
            this.fontSizePictureBox.TabStop = false;
            // 
            // letterSpacePictureBox
            // 
            this.letterSpacePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.letterSpacePictureBox.Image = global::MikuMikuMoving.Properties.Resources.LetterSpace;
            resources.ApplyResources(this.letterSpacePictureBox, "letterSpacePictureBox");
            this.letterSpacePictureBox.Name = "letterSpacePictureBox";
            this.letterSpacePictureBox.TabStop = false;
            // 
            // captionRotatePictureBox
            // 
            this.captionRotatePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.captionRotatePictureBox.Image = global::MikuMikuMoving.Properties.Resources.CaptionRotate;
            resources.ApplyResources(this.captionRotatePictureBox, "captionRotatePictureBox");
            this.captionRotatePictureBox.Name = "captionRotatePictureBox";
            this.captionRotatePictureBox.TabStop = false;
            // 
            // lineSpacePictureBox
            // 
            this.lineSpacePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.lineSpacePictureBox.Image = global::MikuMikuMoving.Properties.Resources.LineSpace;
            resources.ApplyResources(this.lineSpacePictureBox, "lineSpacePictureBox");
            this.lineSpacePictureBox.Name = "lineSpacePictureBox";
            this.lineSpacePictureBox.TabStop = false;
            
            resources.ApplyResources(this.fontDropDownList, "fontDropDownList");
            this.fontDropDownList.MenuManager = this.mainRibbon;
            this.fontDropDownList.Name = "fontDropDownList";
            this.fontDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("fontDropDownList.Properties.Buttons"))))});
            this.fontDropDownList.SelectedIndexChanged += new System.EventHandler(this.fontDropDownList_SelectedIndexChanged);

            this.viewPanelControl.Controls.Add(this.boneFollowToggleButton);
            this.viewPanelControl.Controls.Add(this.cameraFollowToggleButton);
            this.viewPanelControl.Controls.Add(this.modelFollowToggleButton);
            this.viewPanelControl.Controls.Add(this.autoSaveLabel);
            this.viewPanelControl.Controls.Add(this.viewModelButton);
            this.viewPanelControl.Controls.Add(this.frontViewButton);
            this.viewPanelControl.Controls.Add(this.backViewButton);
            this.viewPanelControl.Controls.Add(this.upViewButton);
            this.viewPanelControl.Controls.Add(this.leftViewButton);
            this.viewPanelControl.Controls.Add(this.rightViewButton);
            this.viewPanelControl.Controls.Add(this.cameraViewButton);
            resources.ApplyResources(this.viewPanelControl, "viewPanelControl");
            this.viewPanelControl.Name = "viewPanelControl";
            // 
            // boneFollowToggleButton
            // 
            this.boneFollowToggleButton.Image = global::MikuMikuMoving.Properties.Resources.BoneFollowView;
            resources.ApplyResources(this.boneFollowToggleButton, "boneFollowToggleButton");
            this.boneFollowToggleButton.Name = "boneFollowToggleButton";
            
            this.boneFollowToggleButton.CheckedChanged += new System.EventHandler(this.boneFollowToggleButtonElement_ToggleStateChanged);
            // 
            // cameraFollowToggleButton
            // 
            this.cameraFollowToggleButton.Image = global::MikuMikuMoving.Properties.Resources.CameraFollowView;
            resources.ApplyResources(this.cameraFollowToggleButton, "cameraFollowToggleButton");
            this.cameraFollowToggleButton.Name = "cameraFollowToggleButton";
            
            this.cameraFollowToggleButton.CheckedChanged += new System.EventHandler(this.cameraFollowToggleButtonElement_ToggleStateChanged);
            // 
            // modelFollowToggleButton
            // 
            this.modelFollowToggleButton.Image = global::MikuMikuMoving.Properties.Resources.ModelFollowView;
            resources.ApplyResources(this.modelFollowToggleButton, "modelFollowToggleButton");
            this.modelFollowToggleButton.Name = "modelFollowToggleButton";
            
            this.modelFollowToggleButton.CheckedChanged += new System.EventHandler(this.modelFollowToggleButtonElement_ToggleStateChanged);
            // 
            // autoSaveLabel
            // 
            resources.ApplyResources(this.autoSaveLabel, "autoSaveLabel");
            this.autoSaveLabel.Name = "autoSaveLabel";
            // 
            // viewModelButton
            // 
            resources.ApplyResources(this.viewModelButton, "viewModelButton");
            this.viewModelButton.Image = global::MikuMikuMoving.Properties.Resources.ViewModel;
            this.viewModelButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.viewModelButton.Name = "viewModelButton";
            
            this.viewModelButton.Click += new System.EventHandler(this.viewObjButtonElement_Click);
            // 
            // frontViewButton
            // 
            resources.ApplyResources(this.frontViewButton, "frontViewButton");
            this.frontViewButton.Image = global::MikuMikuMoving.Properties.Resources.FrontView;
            this.frontViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.frontViewButton.Name = "frontViewButton";
            
            this.frontViewButton.Click += new System.EventHandler(this.frontViewButtonElement_Click);
            // 
            // backViewButton
            // 
            resources.ApplyResources(this.backViewButton, "backViewButton");
            this.backViewButton.Image = global::MikuMikuMoving.Properties.Resources.BackView;
            this.backViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.backViewButton.Name = "backViewButton";
            
            this.backViewButton.Click += new System.EventHandler(this.backButtonElement_Click);
            // 
            // upViewButton
            // 
            resources.ApplyResources(this.upViewButton, "upViewButton");
            this.upViewButton.Image = global::MikuMikuMoving.Properties.Resources.UpView;
            this.upViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.upViewButton.Name = "upViewButton";
            
            this.upViewButton.Click += new System.EventHandler(this.upViewButtonElement_Click);
            // 
            // leftViewButton
            // 
            resources.ApplyResources(this.leftViewButton, "leftViewButton");
            this.leftViewButton.Image = global::MikuMikuMoving.Properties.Resources.LeftView;
            this.leftViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.leftViewButton.Name = "leftViewButton";
            
            this.leftViewButton.Click += new System.EventHandler(this.leftViewButtonElement_Click);
            // 
            // rightViewButton
            // 
            resources.ApplyResources(this.rightViewButton, "rightViewButton");
            this.rightViewButton.Image = global::MikuMikuMoving.Properties.Resources.RightView;
            this.rightViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.rightViewButton.Name = "rightViewButton";
            
            this.rightViewButton.Click += new System.EventHandler(this.rightViewButtonElement_Click);
            // 
            // cameraViewButton
            // 
            resources.ApplyResources(this.cameraViewButton, "cameraViewButton");
            this.cameraViewButton.Image = global::MikuMikuMoving.Properties.Resources.CameraView;
            this.cameraViewButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.cameraViewButton.Name = "cameraViewButton";
            
            this.cameraViewButton.Click += new System.EventHandler(this.cameraViewButtonElement_Click);
            // 
            // frameMidPanel
            // 
            resources.ApplyResources(this.frameMidPanel, "frameMidPanel");
            this.frameMidPanel.Name = "frameMidPanel";

            // 
            // timelinePanelContainer
            // 
            this.timelinePanelContainer.ActiveChild = this.sequenceToolWindow;
            this.timelinePanelContainer.Controls.Add(this.sequenceToolWindow);
            this.timelinePanelContainer.Controls.Add(this.audioToolWindow);
            this.timelinePanelContainer.Controls.Add(this.captionToolWindow);
            this.timelinePanelContainer.Controls.Add(this.effectToolWindow);
            this.timelinePanelContainer.Controls.Add(this.pluginToolWindow);
            this.timelinePanelContainer.Controls.Add(this.debugEffectToolWindow);
            this.timelinePanelContainer.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.timelinePanelContainer.FloatVertical = true;
            this.timelinePanelContainer.ID = new System.Guid("8dd7c7f9-7987-4945-8a14-86e312c55298");
            resources.ApplyResources(this.timelinePanelContainer, "timelinePanelContainer");
            this.timelinePanelContainer.Name = "timelinePanelContainer";
            this.timelinePanelContainer.Options.ShowCloseButton = false;
            this.timelinePanelContainer.OriginalSize = new System.Drawing.Size(358, 200);
            this.timelinePanelContainer.Tabbed = true;
            // 
            // sequenceToolWindow
            // 
            this.sequenceToolWindow.Controls.Add(this.dockPanel2_Container);
            this.sequenceToolWindow.CustomHeaderButtons.AddRange((new DevExpress.XtraBars.Docking2010.IButton[] {
            new DevExpress.XtraBars.Docking.CustomHeaderButton(resources.GetString("sequenceToolWindow.CustomHeaderButtons"), global::MikuMikuMoving.Properties.Resources.setting_s, ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons1"))), ((DevExpress.XtraBars.Docking2010.HorizontalImageLocation)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons2"))), ((DevExpress.XtraBars.Docking2010.ButtonStyle)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons3"))), resources.GetString("sequenceToolWindow.CustomHeaderButtons4"), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons5"))), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons6"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons7"))), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons8"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons9"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons10"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons11"))), serializableAppearanceObject1, resources.GetObject("sequenceToolWindow.CustomHeaderButtons12"), resources.GetObject("sequenceToolWindow.CustomHeaderButtons13"), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons14")))),
            new DevExpress.XtraBars.Docking.CustomHeaderButton(resources.GetString("sequenceToolWindow.CustomHeaderButtons15"), global::MikuMikuMoving.Properties.Resources.ShowInterop_s, ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons16"))), ((DevExpress.XtraBars.Docking2010.HorizontalImageLocation)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons17"))), ((DevExpress.XtraBars.Docking2010.ButtonStyle)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons18"))), resources.GetString("sequenceToolWindow.CustomHeaderButtons19"), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons20"))), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons21"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons22"))), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons23"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons24"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons25"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons26"))), serializableAppearanceObject2, resources.GetObject("sequenceToolWindow.CustomHeaderButtons27"), resources.GetObject("sequenceToolWindow.CustomHeaderButtons28"), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons29")))),
            new DevExpress.XtraBars.Docking.CustomHeaderButton(resources.GetString("sequenceToolWindow.CustomHeaderButtons30"), global::MikuMikuMoving.Properties.Resources.MotionMixer, ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons31"))), ((DevExpress.XtraBars.Docking2010.HorizontalImageLocation)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons32"))), ((DevExpress.XtraBars.Docking2010.ButtonStyle)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons33"))), resources.GetString("sequenceToolWindow.CustomHeaderButtons34"), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons35"))), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons36"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons37"))), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons38"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons39"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons40"))), ((bool)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons41"))), serializableAppearanceObject3, resources.GetObject("sequenceToolWindow.CustomHeaderButtons42"), resources.GetObject("sequenceToolWindow.CustomHeaderButtons43"), ((int)(resources.GetObject("sequenceToolWindow.CustomHeaderButtons44"))))}));
            this.sequenceToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.sequenceToolWindow.FloatVertical = true;
            this.sequenceToolWindow.ID = new System.Guid("3d9f33d4-849e-4b46-9f8c-04692f2fbf9e");
            resources.ApplyResources(this.sequenceToolWindow, "sequenceToolWindow");
            this.sequenceToolWindow.Name = "sequenceToolWindow";
            this.sequenceToolWindow.Options.ShowCloseButton = false;
            this.sequenceToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            this.sequenceToolWindow.CustomButtonClick += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.sequenceToolWindow_CustomButtonClick);
            this.sequenceToolWindow.CustomButtonUnchecked += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.sequenceToolWindow_CustomButtonUnchecked);
            this.sequenceToolWindow.CustomButtonChecked += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.sequenceToolWindow_CustomButtonChecked);
            
            this.dockPanel2_Container.Controls.Add(this.timelineScrollableControl);
            this.dockPanel2_Container.Controls.Add(this.interopSequencePanel);
            this.dockPanel2_Container.Controls.Add(this.motionClipDirPanel);
            this.dockPanel2_Container.Controls.Add(this.motionClipOperationPanel);
            this.dockPanel2_Container.Controls.Add(this.frameOperationsPanel);
            resources.ApplyResources(this.dockPanel2_Container, "dockPanel2_Container");
            this.dockPanel2_Container.Name = "dockPanel2_Container";
            // 
            // timelineScrollableControl
            // 
            resources.ApplyResources(this.timelineScrollableControl, "timelineScrollableControl");
            this.timelineScrollableControl.Name = "timelineScrollableControl";
            // 
            // interopSequencePanel
            // 
            resources.ApplyResources(this.interopSequencePanel, "interopSequencePanel");
            this.interopSequencePanel.Name = "interopSequencePanel";
            // 
            // motionClipDirPanel
            // 
            resources.ApplyResources(this.motionClipDirPanel, "motionClipDirPanel");
            this.motionClipDirPanel.Name = "motionClipDirPanel";
            // 
            // motionClipOperationPanel
            // 
            this.motionClipOperationPanel.Controls.Add(this.importMotionAsClipButton);
            this.motionClipOperationPanel.Controls.Add(this.addMotionClipTrackButton);
            this.motionClipOperationPanel.Controls.Add(this.addMotionClipButton);
            resources.ApplyResources(this.motionClipOperationPanel, "motionClipOperationPanel");
            this.motionClipOperationPanel.Name = "motionClipOperationPanel";
            // 
            // importMotionAsClipButton
            // 
            this.importMotionAsClipButton.Image = global::MikuMikuMoving.Properties.Resources.ImportMotionClip;
            this.importMotionAsClipButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.importMotionAsClipButton, "importMotionAsClipButton");
            this.importMotionAsClipButton.Name = "importMotionAsClipButton";
            
            this.importMotionAsClipButton.Click += new System.EventHandler(this.importMotionAsClipButton_Click);
            // 
            // addMotionClipTrackButton
            // 
            this.addMotionClipTrackButton.Image = global::MikuMikuMoving.Properties.Resources.AddTrack;
            this.addMotionClipTrackButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.addMotionClipTrackButton, "addMotionClipTrackButton");
            this.addMotionClipTrackButton.Name = "addMotionClipTrackButton";
            
            this.addMotionClipTrackButton.Click += new System.EventHandler(this.addMotionClipTrackButton_Click);
            // 
            // addMotionClipButton
            // 
            this.addMotionClipButton.Image = global::MikuMikuMoving.Properties.Resources.AddMotionClip;
            this.addMotionClipButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.addMotionClipButton, "addMotionClipButton");
            this.addMotionClipButton.Name = "addMotionClipButton";
            
            this.addMotionClipButton.Click += new System.EventHandler(this.addMotionClipButton_Click_1);
            // 
            // frameOperationsPanel
            // 
            this.frameOperationsPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.frameOperationsPanel.Controls.Add(this.zoomTimeLineSlideBar);
            this.frameOperationsPanel.Controls.Add(this.selectAllRowKeyframesButton);
            this.frameOperationsPanel.Controls.Add(this.rangeSelectButton);
            this.frameOperationsPanel.Controls.Add(this.hayphnLabel);
            this.frameOperationsPanel.Controls.Add(this.endRangeSpinEditor);
            this.frameOperationsPanel.Controls.Add(this.startRangeSpinEditor);
            resources.ApplyResources(this.frameOperationsPanel, "frameOperationsPanel");
            this.frameOperationsPanel.Name = "frameOperationsPanel";

            resources.ApplyResources(this.zoomTimeLineSlideBar, "zoomTimeLineSlideBar");
            this.zoomTimeLineSlideBar.MenuManager = this.mainRibbon;
            this.zoomTimeLineSlideBar.Name = "zoomTimeLineSlideBar";
            this.zoomTimeLineSlideBar.Properties.Maximum = 120;
            this.zoomTimeLineSlideBar.Properties.Middle = 5;
            this.zoomTimeLineSlideBar.Properties.Minimum = 1;
            this.zoomTimeLineSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
            this.zoomTimeLineSlideBar.TabStop = false;
            this.zoomTimeLineSlideBar.Value = 1;
            this.zoomTimeLineSlideBar.EditValueChanged += new System.EventHandler(this.zoomTimeLineSlideBar_EditValueChanged);
            // 
            // selectAllRowKeyframesButton
            // 
            this.selectAllRowKeyframesButton.Image = global::MikuMikuMoving.Properties.Resources.SelectRowKeyframes;
            this.selectAllRowKeyframesButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.selectAllRowKeyframesButton, "selectAllRowKeyframesButton");
            this.selectAllRowKeyframesButton.Name = "selectAllRowKeyframesButton";
            
            this.selectAllRowKeyframesButton.Click += new System.EventHandler(this.selectAllRowKeyframesButton_Click);
            // 
            // rangeSelectButton
            // 
            this.rangeSelectButton.Image = global::MikuMikuMoving.Properties.Resources.SelectKeyFrame;
            this.rangeSelectButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.rangeSelectButton, "rangeSelectButton");
            this.rangeSelectButton.Name = "rangeSelectButton";
            
            this.rangeSelectButton.Click += new System.EventHandler(this.rangeSelectButton_Click);
            // 
            // hayphnLabel
            // 
            resources.ApplyResources(this.hayphnLabel, "hayphnLabel");
            this.hayphnLabel.Name = "hayphnLabel";
            // 
            // endRangeSpinEditor
            // 
            resources.ApplyResources(this.endRangeSpinEditor, "endRangeSpinEditor");
            this.endRangeSpinEditor.Name = "endRangeSpinEditor";
            this.endRangeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.endRangeSpinEditor.Properties.Appearance.TextOptions.HAlignment = global::DevExpress.Utils.HorzAlignment.Center;
            this.endRangeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("endRangeSpinEditor.Properties.Buttons"))))});
            this.endRangeSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.endRangeSpinEditor.Properties.Increment = new decimal(new int[] { 30, 0, 0, 0 });
            this.endRangeSpinEditor.Properties.IsFloatValue = false;
            this.endRangeSpinEditor.Properties.Mask.EditMask = resources.GetString("endRangeSpinEditor.Properties.Mask.EditMask");
            this.endRangeSpinEditor.Properties.MaxValue = new decimal(new int[] { 99999999, 0, 0, 0 });
            // 
            // startRangeSpinEditor
            // 
            resources.ApplyResources(this.startRangeSpinEditor, "startRangeSpinEditor");
            this.startRangeSpinEditor.Name = "startRangeSpinEditor";
            this.startRangeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.startRangeSpinEditor.Properties.Appearance.TextOptions.HAlignment = global::DevExpress.Utils.HorzAlignment.Center;
            this.startRangeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startRangeSpinEditor.Properties.Buttons"))))});
            this.startRangeSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.startRangeSpinEditor.Properties.Increment = new decimal(new int[] { 30, 0, 0, 0 });
            this.startRangeSpinEditor.Properties.IsFloatValue = false;
            this.startRangeSpinEditor.Properties.Mask.EditMask = resources.GetString("startRangeSpinEditor.Properties.Mask.EditMask");
            this.startRangeSpinEditor.Properties.MaxValue = new decimal(new int[] { 99999999, 0, 0, 0 });

            // 
            // audioToolWindow
            // 
            this.audioToolWindow.Controls.Add(this.controlContainer1);
            this.audioToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.audioToolWindow.ID = new System.Guid("c87b6a96-892d-453e-9a87-0a62cf5f408d");
            resources.ApplyResources(this.audioToolWindow, "audioToolWindow");
            this.audioToolWindow.Name = "audioToolWindow";
            this.audioToolWindow.Options.ShowCloseButton = false;
            this.audioToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            // 
            // controlContainer1
            // 
            this.controlContainer1.Controls.Add(this.audioCommandBar);
            resources.ApplyResources(this.controlContainer1, "controlContainer1");
            this.controlContainer1.Name = "controlContainer1";
            
            this.audioCommandBar.Controls.Add(this.removeAudioTrackBarButton);
            this.audioCommandBar.Controls.Add(this.addAudioTrackBarButton);
            this.audioCommandBar.Controls.Add(this.showAudioWaveBarToggleButton);
            resources.ApplyResources(this.audioCommandBar, "audioCommandBar");
            this.audioCommandBar.Name = "audioCommandBar";
            // 
            // removeAudioTrackBarButton
            // 
            this.removeAudioTrackBarButton.Image = global::MikuMikuMoving.Properties.Resources.RemoveTrack;
            this.removeAudioTrackBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.removeAudioTrackBarButton, "removeAudioTrackBarButton");
            this.removeAudioTrackBarButton.Name = "removeAudioTrackBarButton";
            
            this.removeAudioTrackBarButton.Click += new System.EventHandler(this.removeAudioTrackBarButton_Click);
            // 
            // addAudioTrackBarButton
            // 
            this.addAudioTrackBarButton.Image = global::MikuMikuMoving.Properties.Resources.AddTrack;
            this.addAudioTrackBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.addAudioTrackBarButton, "addAudioTrackBarButton");
            this.addAudioTrackBarButton.Name = "addAudioTrackBarButton";
            
            this.addAudioTrackBarButton.Click += new System.EventHandler(this.addAudioTrackBarButton_Click);
            // 
            // showAudioWaveBarToggleButton
            // 
            this.showAudioWaveBarToggleButton.Image = global::MikuMikuMoving.Properties.Resources.ShowWavek;
            this.showAudioWaveBarToggleButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.showAudioWaveBarToggleButton, "showAudioWaveBarToggleButton");
            this.showAudioWaveBarToggleButton.Name = "showAudioWaveBarToggleButton";
            
            this.showAudioWaveBarToggleButton.CheckedChanged += new System.EventHandler(this.showAudioWaveBarToggleButton_ToggleStateChanged);
            // 
            // captionToolWindow
            // 
            this.captionToolWindow.Controls.Add(this.controlContainer2);
            this.captionToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.captionToolWindow.ID = new System.Guid("8bced584-bf94-4e82-800f-bfaf0a9b870a");
            resources.ApplyResources(this.captionToolWindow, "captionToolWindow");
            this.captionToolWindow.Name = "captionToolWindow";
            this.captionToolWindow.Options.ShowCloseButton = false;
            this.captionToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            // 
            // controlContainer2
            // 
            this.controlContainer2.Controls.Add(this.captionCommandBar);
            resources.ApplyResources(this.controlContainer2, "controlContainer2");
            this.controlContainer2.Name = "controlContainer2";

            this.captionCommandBar.Controls.Add(this.removeCaptionTrackBarButton);
            this.captionCommandBar.Controls.Add(this.addCaptionTrackBarButton);
            resources.ApplyResources(this.captionCommandBar, "captionCommandBar");
            this.captionCommandBar.Name = "captionCommandBar";
            // 
            // removeCaptionTrackBarButton
            // 
            this.removeCaptionTrackBarButton.Image = global::MikuMikuMoving.Properties.Resources.RemoveTrack;
            this.removeCaptionTrackBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.removeCaptionTrackBarButton, "removeCaptionTrackBarButton");
            this.removeCaptionTrackBarButton.Name = "removeCaptionTrackBarButton";

            this.removeCaptionTrackBarButton.Click += new System.EventHandler(this.removeCaptionTrackBarButton_Click);
            // 
            // addCaptionTrackBarButton
            // 
            this.addCaptionTrackBarButton.Image = global::MikuMikuMoving.Properties.Resources.AddTrack;
            this.addCaptionTrackBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.addCaptionTrackBarButton, "addCaptionTrackBarButton");
            this.addCaptionTrackBarButton.Name = "addCaptionTrackBarButton";

            this.addCaptionTrackBarButton.Click += new System.EventHandler(this.addCaptionTrackBarButton_Click);
            // 
            // effectToolWindow
            // 
            this.effectToolWindow.Controls.Add(this.controlContainer4);
            this.effectToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.effectToolWindow.ID = new System.Guid("17f2c54b-4274-428a-bd0c-5fbf874b6a55");
            resources.ApplyResources(this.effectToolWindow, "effectToolWindow");
            this.effectToolWindow.Name = "effectToolWindow";
            this.effectToolWindow.Options.ShowCloseButton = false;
            this.effectToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            // 
            // controlContainer4
            // 
            this.controlContainer4.Controls.Add(this.effectPanel);
            this.controlContainer4.Controls.Add(this.effectBottomPanel);
            resources.ApplyResources(this.controlContainer4, "controlContainer4");
            this.controlContainer4.Name = "controlContainer4";
            // 
            // effectPanel
            // 
            resources.ApplyResources(this.effectPanel, "effectPanel");
            this.effectPanel.Name = "effectPanel";
            // 
            // effectBottomPanel
            // 
            this.effectBottomPanel.Controls.Add(this.showResultBarButton);
            resources.ApplyResources(this.effectBottomPanel, "effectBottomPanel");
            this.effectBottomPanel.Name = "effectBottomPanel";
            // 
            // showResultBarButton
            // 
            this.showResultBarButton.Image = global::MikuMikuMoving.Properties.Resources.ResultRendering;
            this.showResultBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.showResultBarButton, "showResultBarButton");
            this.showResultBarButton.Name = "showResultBarButton";
            
            this.showResultBarButton.Click += new System.EventHandler(this.showResultBarButton_Click);
            // 
            // pluginToolWindow
            // 
            this.pluginToolWindow.Controls.Add(this.controlContainer3);
            this.pluginToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.pluginToolWindow.ID = new System.Guid("89d0c430-0cdb-433c-b677-194c0c7ccd37");
            resources.ApplyResources(this.pluginToolWindow, "pluginToolWindow");
            this.pluginToolWindow.Name = "pluginToolWindow";
            this.pluginToolWindow.Options.ShowCloseButton = false;
            this.pluginToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            // 
            // controlContainer3
            // 
            this.controlContainer3.Controls.Add(this.pluginPageView);
            resources.ApplyResources(this.controlContainer3, "controlContainer3");
            this.controlContainer3.Name = "controlContainer3";
            // 
            // pluginPageView
            // 
            resources.ApplyResources(this.pluginPageView, "pluginPageView");
            this.pluginPageView.Name = "pluginPageView";
            // 
            // debugEffectToolWindow
            // 
            this.debugEffectToolWindow.Controls.Add(this.controlContainer5);
            this.debugEffectToolWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.debugEffectToolWindow.ID = new System.Guid("220011b2-c7e2-4566-b076-1be5f97aa667");
            resources.ApplyResources(this.debugEffectToolWindow, "debugEffectToolWindow");
            this.debugEffectToolWindow.Name = "debugEffectToolWindow";
            this.debugEffectToolWindow.Options.ShowCloseButton = false;
            this.debugEffectToolWindow.OriginalSize = new System.Drawing.Size(352, 314);
            // 
            // controlContainer5
            // 
            this.controlContainer5.Controls.Add(this.debugEffectSplitContainer);
            this.controlContainer5.Controls.Add(this.effectDebugBottomPanel);
            resources.ApplyResources(this.controlContainer5, "controlContainer5");
            this.controlContainer5.Name = "controlContainer5";
            // 
            // effectDebugBottomPanel
            // 
            this.effectDebugBottomPanel.Controls.Add(this.stepOutCommandBarButton);
            this.effectDebugBottomPanel.Controls.Add(this.nextCommandBarButton);
            this.effectDebugBottomPanel.Controls.Add(this.debugEffPlayCommandBarButton);
            resources.ApplyResources(this.effectDebugBottomPanel, "effectDebugBottomPanel");
            this.effectDebugBottomPanel.Name = "effectDebugBottomPanel";
            // 
            // stepOutCommandBarButton
            // 
            this.stepOutCommandBarButton.Image = global::MikuMikuMoving.Properties.Resources.StepOut;
            this.stepOutCommandBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.stepOutCommandBarButton, "stepOutCommandBarButton");
            this.stepOutCommandBarButton.Name = "stepOutCommandBarButton";
            
            this.stepOutCommandBarButton.Click += new System.EventHandler(this.stepOutCommandBarButton_Click);
            // 
            // nextCommandBarButton
            // 
            this.nextCommandBarButton.Image = global::MikuMikuMoving.Properties.Resources.NextStep;
            this.nextCommandBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.nextCommandBarButton, "nextCommandBarButton");
            this.nextCommandBarButton.Name = "nextCommandBarButton";
            
            this.nextCommandBarButton.Click += new System.EventHandler(this.nextCommandBarButton_Click);
            // 
            // debugEffPlayCommandBarButton
            // 
            this.debugEffPlayCommandBarButton.Image = global::MikuMikuMoving.Properties.Resources.Pause;
            this.debugEffPlayCommandBarButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.debugEffPlayCommandBarButton, "debugEffPlayCommandBarButton");
            this.debugEffPlayCommandBarButton.Name = "debugEffPlayCommandBarButton";

            this.debugEffPlayCommandBarButton.Click += new System.EventHandler(this.debugEffPlayCommandBarButton_Click);
            // 
            // controlContainer6
            // 
            resources.ApplyResources(this.controlContainer6, "controlContainer6");
            this.controlContainer6.Name = "controlContainer6";

            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.Silver;
            this.mainPanel.Controls.Add(this.mainBackstageViewControl);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";

            resources.ApplyResources(this.renderLeftBarDockControl, "renderLeftBarDockControl");
            this.renderLeftBarDockControl.CausesValidation = false;
            this.renderLeftBarDockControl.IsVertical = true;
            this.renderLeftBarDockControl.Name = "renderLeftBarDockControl";

            this.mainBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.fileBarStripElement,
            this.displayBarStripElement,
            this.playBarStripElement,
            this.editBarStripElement,
            this.pluginBarStripElement});
            this.mainBarManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories1"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories2"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories3"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories4"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("mainBarManager.Categories5")))});
            this.mainBarManager.DockControls.Add(this.barDockControlTop);
            this.mainBarManager.DockControls.Add(this.barDockControlBottom);
            this.mainBarManager.DockControls.Add(this.barDockControlLeft);
            this.mainBarManager.DockControls.Add(this.barDockControlRight);
            this.mainBarManager.DockControls.Add(this.midBarDockControl);
            this.mainBarManager.DockControls.Add(this.renderLeftBarDockControl);
            this.mainBarManager.DockControls.Add(this.renderRightBarDockControl);
            this.mainBarManager.Form = this;
            this.mainBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.openModelBarButton,
            this.loadAccessoryBarButton,
            this.removeModelCommandButton,
            this.importVmdButton,
            this.openVpdBarButton,
            this.exportMotionButtonItem,
            this.exportPoseButtonItem,
            this.openAudioBarButton,
            this.renderAviBarButton,
            this.renderPictureBarButton,
            this.soundMoveCmdBarToggleButton,
            this.showInfoBarToggleButton,
            this.showBoneMarkerToggleButton,
            this.showOnlyExCmdBarToggleButton,
            this.showCaptionToggleButton,
            this.showAxisdBarToggleButton,
            this.showPoseHandleToggleButton,
            this.locusCmdBarToggleButton,
            this.zeroPlayCommandBarButton,
            this.playBarButton,
            this.bmarkPlayCommandBarButton,
            this.repeatToggleButton,
            this.initFrameBarButton,
            this.registFrameBarButton,
            this.cutBarButton,
            this.pasteBarButton,
            this.copyBarButton,
            this.deletBarButton,
            this.bookmarkBarButton,
            this.bookmarkBackBarButton,
            this.bookmarkNextBarButton,
            this.selectUnregistedBarButton,
            this.selectAllBarButton,
            this.selectTitleAllBarButton,
            this.columnSelectBarButton,
            this.loadEffectCommandBarButton,
            this.assignEffectCommandBarButton,
            this.reversalPasteBarButton,
            this.pasteOtherBoneBarButton,
            this.removeAllBookmarkCommandBarButton,
            this.reverseBoneButtonItem,
            this.selectPhysicsBoneBarButton});
            this.mainBarManager.MaxItemId = 45;

            // 
            // fileBarStripElement
            // 
            this.fileBarStripElement.BarName = "FileToolbar";
            this.fileBarStripElement.DockCol = 0;
            this.fileBarStripElement.DockRow = 0;
            this.fileBarStripElement.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.fileBarStripElement.FloatLocation = new System.Drawing.Point(314, 511);
            this.fileBarStripElement.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.openModelBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.loadAccessoryBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.removeModelCommandButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.importVmdButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.openVpdBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.loadEffectCommandBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.assignEffectCommandBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.openAudioBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.renderAviBarButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.soundMoveCmdBarToggleButton)});
            this.fileBarStripElement.Offset = 7;
            this.fileBarStripElement.OptionsBar.AllowRename = true;
            resources.ApplyResources(this.fileBarStripElement, "fileBarStripElement");
            this.fileBarStripElement.DockChanged += new System.EventHandler(this.barStripElement_DockChanged);
            // 
            // openModelBarButton
            // 
            resources.ApplyResources(this.openModelBarButton, "openModelBarButton");
            this.openModelBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.openModelBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.OpenPMD;
            this.openModelBarButton.Id = 0;
            this.openModelBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OpenModel_L;
            this.openModelBarButton.Name = "openModelBarButton";
            this.openModelBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.loadModelCommandBarButton_Click);
            // 
            // loadAccessoryBarButton
            // 
            resources.ApplyResources(this.loadAccessoryBarButton, "loadAccessoryBarButton");
            this.loadAccessoryBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.loadAccessoryBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.LoadAccessory;
            this.loadAccessoryBarButton.Id = 1;
            this.loadAccessoryBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.LoadAccessory_L;
            this.loadAccessoryBarButton.Name = "loadAccessoryBarButton";
            this.loadAccessoryBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.loadAccessoryBarButton_Click);
            // 
            // removeModelCommandButton
            // 
            resources.ApplyResources(this.removeModelCommandButton, "removeModelCommandButton");
            this.removeModelCommandButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.removeModelCommandButton.Glyph = global::MikuMikuMoving.Properties.Resources.RemoveModel;
            this.removeModelCommandButton.Id = 2;
            this.removeModelCommandButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.RemoveModel_L;
            this.removeModelCommandButton.Name = "removeModelCommandButton";
            this.removeModelCommandButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.removeModelCommandBarButton_Click);
            // 
            // importVmdButton
            // 
            resources.ApplyResources(this.importVmdButton, "importVmdButton");
            this.importVmdButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.importVmdButton.Glyph = global::MikuMikuMoving.Properties.Resources.LoadMotion;
            this.importVmdButton.Id = 3;
            this.importVmdButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.LoadMotion_L;
            this.importVmdButton.Name = "importVmdButton";
            this.importVmdButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.importVmdButton_Click);
            // 
            // openVpdBarButton
            // 
            resources.ApplyResources(this.openVpdBarButton, "openVpdBarButton");
            this.openVpdBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.openVpdBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.LoadPose;
            this.openVpdBarButton.Id = 4;
            this.openVpdBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.LoadPose_L;
            this.openVpdBarButton.Name = "openVpdBarButton";
            this.openVpdBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.openVpdBarButton_Click);
            // 
            // loadEffectCommandBarButton
            // 
            resources.ApplyResources(this.loadEffectCommandBarButton, "loadEffectCommandBarButton");
            this.loadEffectCommandBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.loadEffectCommandBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.OpenEffect;
            this.loadEffectCommandBarButton.Id = 34;
            this.loadEffectCommandBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OpenEffect_L;
            this.loadEffectCommandBarButton.Name = "loadEffectCommandBarButton";
            this.loadEffectCommandBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.loadEffectButtonElement_Click);
            // 
            // assignEffectCommandBarButton
            // 
            resources.ApplyResources(this.assignEffectCommandBarButton, "assignEffectCommandBarButton");
            this.assignEffectCommandBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.assignEffectCommandBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.EffectAssign;
            this.assignEffectCommandBarButton.Id = 35;
            this.assignEffectCommandBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.EffectAssign_L;
            this.assignEffectCommandBarButton.Name = "assignEffectCommandBarButton";
            this.assignEffectCommandBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.assignEffectCommandBarButton_Click);
            // 
            // openAudioBarButton
            // 
            resources.ApplyResources(this.openAudioBarButton, "openAudioBarButton");
            this.openAudioBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.openAudioBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.LoadAudio;
            this.openAudioBarButton.Id = 5;
            this.openAudioBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.LoadAudio_L;
            this.openAudioBarButton.Name = "openAudioBarButton";
            this.openAudioBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.openAudioBarButton_Click);
            // 
            // renderAviBarButton
            // 
            resources.ApplyResources(this.renderAviBarButton, "renderAviBarButton");
            this.renderAviBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.renderAviBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.RenderAviFile;
            this.renderAviBarButton.Id = 6;
            this.renderAviBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.RenderAviFile_L;
            this.renderAviBarButton.Name = "renderAviBarButton";
            this.renderAviBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.renderButtonElement_Click);
            // 
            // soundMoveCmdBarToggleButton
            // 
            resources.ApplyResources(this.soundMoveCmdBarToggleButton, "soundMoveCmdBarToggleButton");
            this.soundMoveCmdBarToggleButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.soundMoveCmdBarToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.SoundWhenMoving;
            this.soundMoveCmdBarToggleButton.Id = 7;
            this.soundMoveCmdBarToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SoundWhenMoving_L;
            this.soundMoveCmdBarToggleButton.Name = "soundMoveCmdBarToggleButton";
            this.soundMoveCmdBarToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.soundWhenMovingToggleButtonElement_ToggleStateChanged);
            // 
            // displayBarStripElement
            // 
            this.displayBarStripElement.BarName = "ViewToolbar";
            this.displayBarStripElement.DockCol = 0;
            this.displayBarStripElement.DockRow = 0;
            this.displayBarStripElement.DockStyle = DevExpress.XtraBars.BarDockStyle.Right;
            this.displayBarStripElement.FloatLocation = new System.Drawing.Point(287, 710);
            this.displayBarStripElement.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.showInfoBarToggleButton, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.showBoneMarkerToggleButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.showOnlyExCmdBarToggleButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.showAxisdBarToggleButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.showPoseHandleToggleButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.locusCmdBarToggleButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.showCaptionToggleButton)});
            this.displayBarStripElement.Offset = 37;
            resources.ApplyResources(this.displayBarStripElement, "displayBarStripElement");
            this.displayBarStripElement.DockChanged += new System.EventHandler(this.barStripElement_DockChanged);
            // 
            // showInfoBarToggleButton
            // 
            this.showInfoBarToggleButton.BindableChecked = true;
            resources.ApplyResources(this.showInfoBarToggleButton, "showInfoBarToggleButton");
            this.showInfoBarToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showInfoBarToggleButton.Checked = true;
            this.showInfoBarToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.ShowInfo;
            this.showInfoBarToggleButton.Id = 8;
            this.showInfoBarToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowInfo_L;
            this.showInfoBarToggleButton.Name = "showInfoBarToggleButton";
            this.showInfoBarToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showInfoToggleButtonElement_ToggleStateChanged);
            // 
            // showBoneMarkerToggleButton
            // 
            this.showBoneMarkerToggleButton.BindableChecked = true;
            resources.ApplyResources(this.showBoneMarkerToggleButton, "showBoneMarkerToggleButton");
            this.showBoneMarkerToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showBoneMarkerToggleButton.Checked = true;
            this.showBoneMarkerToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.DispBoneMarker;
            this.showBoneMarkerToggleButton.Id = 9;
            this.showBoneMarkerToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.DispBoneMarker_L;
            this.showBoneMarkerToggleButton.Name = "showBoneMarkerToggleButton";
            this.showBoneMarkerToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showBoneMarkerToggleButton_ToggleStateChanged);
            // 
            // showOnlyExCmdBarToggleButton
            // 
            resources.ApplyResources(this.showOnlyExCmdBarToggleButton, "showOnlyExCmdBarToggleButton");
            this.showOnlyExCmdBarToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showOnlyExCmdBarToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.ShowOnlyExpandedBone;
            this.showOnlyExCmdBarToggleButton.Id = 10;
            this.showOnlyExCmdBarToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowOnlyExpandedBone_L;
            this.showOnlyExCmdBarToggleButton.Name = "showOnlyExCmdBarToggleButton";
            this.showOnlyExCmdBarToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showExBoneToggleButtonElement_ToggleStateChanged);
            // 
            // showAxisdBarToggleButton
            // 
            this.showAxisdBarToggleButton.BindableChecked = true;
            resources.ApplyResources(this.showAxisdBarToggleButton, "showAxisdBarToggleButton");
            this.showAxisdBarToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showAxisdBarToggleButton.Checked = true;
            this.showAxisdBarToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.ShowAxis;
            this.showAxisdBarToggleButton.Id = 13;
            this.showAxisdBarToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowAxis_L;
            this.showAxisdBarToggleButton.Name = "showAxisdBarToggleButton";
            this.showAxisdBarToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showAxisToggleButtonElement_ToggleStateChanged);
            // 
            // showPoseHandleToggleButton
            // 
            resources.ApplyResources(this.showPoseHandleToggleButton, "showPoseHandleToggleButton");
            this.showPoseHandleToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showPoseHandleToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.ShowPoseHandle;
            this.showPoseHandleToggleButton.Id = 14;
            this.showPoseHandleToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowPoseHandle_L;
            this.showPoseHandleToggleButton.Name = "showPoseHandleToggleButton";
            this.showPoseHandleToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showPoseHandleToggleButtonElement_ToggleStateChanged);
            // 
            // locusCmdBarToggleButton
            // 
            resources.ApplyResources(this.locusCmdBarToggleButton, "locusCmdBarToggleButton");
            this.locusCmdBarToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.locusCmdBarToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.Locus;
            this.locusCmdBarToggleButton.Id = 15;
            this.locusCmdBarToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Locus_L;
            this.locusCmdBarToggleButton.Name = "locusCmdBarToggleButton";
            this.locusCmdBarToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showLocusToggleButtonElement_ToggleStateChanged);
            // 
            // showCaptionToggleButton
            // 
            this.showCaptionToggleButton.BindableChecked = true;
            resources.ApplyResources(this.showCaptionToggleButton, "showCaptionToggleButton");
            this.showCaptionToggleButton.CategoryGuid = new System.Guid("518816d8-da08-4f6e-810a-8597754309c1");
            this.showCaptionToggleButton.Checked = true;
            this.showCaptionToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.ShowCaption;
            this.showCaptionToggleButton.Id = 12;
            this.showCaptionToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowCaption_L;
            this.showCaptionToggleButton.Name = "showCaptionToggleButton";
            this.showCaptionToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showCaptionToggleButtonElement_ToggleStateChanged);
            // 
            // playBarStripElement
            // 
            this.playBarStripElement.BarName = "PlayToolbar";
            this.playBarStripElement.DockCol = 1;
            this.playBarStripElement.DockRow = 0;
            this.playBarStripElement.DockStyle = DevExpress.XtraBars.BarDockStyle.Right;
        }
    }
}
