namespace MikuMikuMoving
{
    partial class TopForm
    {
        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            this.viewObjButtonElement.Name = "viewObjButtonElement";
            this.viewObjButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.viewObjButtonElement_Click);
            resources.ApplyResources(this.cameraViewButtonElement, "cameraViewButtonElement");
            this.cameraViewButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.CameraView;
            this.cameraViewButtonElement.Id = 87;
            this.cameraViewButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.CameraView_L;
            this.cameraViewButtonElement.Name = "cameraViewButtonElement";
            this.cameraViewButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cameraViewButtonElement_Click);
            resources.ApplyResources(this.modelFollowToggleButtonElement, "modelFollowToggleButtonElement");
            this.modelFollowToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ModelFollowView;
            this.modelFollowToggleButtonElement.Id = 88;
            this.modelFollowToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ModelFollowView_L;
            this.modelFollowToggleButtonElement.Name = "modelFollowToggleButtonElement";
            this.modelFollowToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.modelFollowToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.boneFollowToggleButtonElement, "boneFollowToggleButtonElement");
            this.boneFollowToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.BoneFollowView;
            this.boneFollowToggleButtonElement.Id = 89;
            this.boneFollowToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.BoneFollowView_L;
            this.boneFollowToggleButtonElement.Name = "boneFollowToggleButtonElement";
            this.boneFollowToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.boneFollowToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.cameraFollowToggleButtonElement, "cameraFollowToggleButtonElement");
            this.cameraFollowToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.CameraFollowView;
            this.cameraFollowToggleButtonElement.Id = 90;
            this.cameraFollowToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.CameraFollowView_L;
            this.cameraFollowToggleButtonElement.Name = "cameraFollowToggleButtonElement";
            this.cameraFollowToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.cameraFollowToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.physicsSettingsButtonElement, "physicsSettingsButtonElement");
            this.physicsSettingsButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.PhysicsSettings;
            this.physicsSettingsButtonElement.Id = 91;
            this.physicsSettingsButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.PhysicsSettings_L;
            this.physicsSettingsButtonElement.Name = "physicsSettingsButtonElement";
            this.physicsSettingsButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.physicsSettingsButtonElement_Click);
            resources.ApplyResources(this.softBodyToggleButtonElement, "softBodyToggleButtonElement");
            this.softBodyToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.SoftBody;
            this.softBodyToggleButtonElement.Id = 92;
            this.softBodyToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SoftBody_L;
            this.softBodyToggleButtonElement.Name = "softBodyToggleButtonElement";
            this.softBodyToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.softBodyToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.showPhysicsBoneToggleButtonElement, "showPhysicsBoneToggleButtonElement");
            this.showPhysicsBoneToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ShowPhysicsBone;
            this.showPhysicsBoneToggleButtonElement.Id = 93;
            this.showPhysicsBoneToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowPhysicsBone_L;
            this.showPhysicsBoneToggleButtonElement.Name = "showPhysicsBoneToggleButtonElement";
            this.showPhysicsBoneToggleButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.showPhysicsBoneToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showPhysicsBoneToggleButtonElement_ToggleStateChanged);
            this.groundToggleButtonElement.BindableChecked = true;
            resources.ApplyResources(this.groundToggleButtonElement, "groundToggleButtonElement");
            this.groundToggleButtonElement.Checked = true;
            this.groundToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.PhysicsGround;
            this.groundToggleButtonElement.Id = 94;
            this.groundToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.PhysicsGround_L;
            this.groundToggleButtonElement.Name = "groundToggleButtonElement";
            this.groundToggleButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.groundToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.groundToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.showRigidBodyButtonElement, "showRigidBodyButtonElement");
            this.showRigidBodyButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ShowRigidBody;
            this.showRigidBodyButtonElement.Id = 95;
            this.showRigidBodyButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowRigidBody_L;
            this.showRigidBodyButtonElement.Name = "showRigidBodyButtonElement";
            this.showRigidBodyButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.showRigidBodyButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showRigidBodyButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.initRigidButtonElement, "initRigidButtonElement");
            this.initRigidButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.InitRigidBodyPos;
            this.initRigidButtonElement.Id = 96;
            this.initRigidButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.InitRigidBodyPos_L;
            this.initRigidButtonElement.Name = "initRigidButtonElement";
            this.initRigidButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.initRigidButtonElement_Click);
            resources.ApplyResources(this.physicsAlwaysToggleButtonElement, "physicsAlwaysToggleButtonElement");
            this.physicsAlwaysToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.Physics;
            this.physicsAlwaysToggleButtonElement.Id = 97;
            this.physicsAlwaysToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Physics_L;
            this.physicsAlwaysToggleButtonElement.Name = "physicsAlwaysToggleButtonElement";
            this.physicsAlwaysToggleButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.physicsAlwaysToggleButtonElement_Click);
            resources.ApplyResources(this.physicsPlayingToggleButtonElement, "physicsPlayingToggleButtonElement");
            this.physicsPlayingToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.Physics_Play;
            this.physicsPlayingToggleButtonElement.Id = 98;
            this.physicsPlayingToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Physics_Play_L;
            this.physicsPlayingToggleButtonElement.Name = "physicsPlayingToggleButtonElement";
            this.physicsPlayingToggleButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.physicsPlayingToggleButtonElement_Click);
            this.physicsNoneToggleButtonElement.BindableChecked = true;
            resources.ApplyResources(this.physicsNoneToggleButtonElement, "physicsNoneToggleButtonElement");
            this.physicsNoneToggleButtonElement.Checked = true;
            this.physicsNoneToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.Physics_None;
            this.physicsNoneToggleButtonElement.Id = 99;
            this.physicsNoneToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Physics_None_L;
            this.physicsNoneToggleButtonElement.Name = "physicsNoneToggleButtonElement";
            this.physicsNoneToggleButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.physicsNoneToggleButtonElement_Click);

            resources.ApplyResources(this.recordPhysicsButtonElement, "recordPhysicsButtonElement");
            this.recordPhysicsButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.RecordPhysics;
            this.recordPhysicsButtonElement.Id = 100;
            this.recordPhysicsButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.RecordPhysics_L;
            this.recordPhysicsButtonElement.Name = "recordPhysicsButtonElement";
            this.recordPhysicsButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.recordPhysicsButtonElement_Click);
            resources.ApplyResources(this.recordPhysicsBookmarkButtonElement, "recordPhysicsBookmarkButtonElement");
            this.recordPhysicsBookmarkButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.RecordPhysics_Bookmark;
            this.recordPhysicsBookmarkButtonElement.Id = 101;
            this.recordPhysicsBookmarkButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.RecordPhysics_Bookmark_L;
            this.recordPhysicsBookmarkButtonElement.Name = "recordPhysicsBookmarkButtonElement";
            this.recordPhysicsBookmarkButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.recordPhysicsBookmarkButtonElement_Click);
            resources.ApplyResources(this.selectedRowRecordPhysicsCheckBoxElement, "selectedRowRecordPhysicsCheckBoxElement");
            this.selectedRowRecordPhysicsCheckBoxElement.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.selectedRowRecordPhysicsCheckBoxElement.Id = 102;
            this.selectedRowRecordPhysicsCheckBoxElement.Name = "selectedRowRecordPhysicsCheckBoxElement";
            this.phyRecEmptyBarButtonItem1.Enabled = false;
            this.phyRecEmptyBarButtonItem1.Id = 103;
            this.phyRecEmptyBarButtonItem1.Name = "phyRecEmptyBarButtonItem1";
            this.phyRecEmptyBarButtonItem2.Enabled = false;
            this.phyRecEmptyBarButtonItem2.Id = 104;
            this.phyRecEmptyBarButtonItem2.Name = "phyRecEmptyBarButtonItem2";
            resources.ApplyResources(this.reloadPluginButtonElement, "reloadPluginButtonElement");
            this.reloadPluginButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ReloadPlugin;
            this.reloadPluginButtonElement.Id = 105;
            this.reloadPluginButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ReloadPlugin_L;
            this.reloadPluginButtonElement.Name = "reloadPluginButtonElement";
            this.reloadPluginButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.reloadPluginBarButton_Click);
            resources.ApplyResources(this.saveBarButtonItem, "saveBarButtonItem");
            this.saveBarButtonItem.CategoryGuid = new System.Guid("6ffddb2b-9015-4d97-a4c1-91613e0ef537");
            this.saveBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Save;
            this.saveBarButtonItem.Id = 106;
            this.saveBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Save_L;
            this.saveBarButtonItem.Name = "saveBarButtonItem";
            this.saveBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveQuickButtonElement_Click);
            resources.ApplyResources(this.undoBarButtonItem, "undoBarButtonItem");
            this.undoBarButtonItem.CategoryGuid = new System.Guid("6ffddb2b-9015-4d97-a4c1-91613e0ef537");
            this.undoBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Undo;
            this.undoBarButtonItem.Id = 107;
            this.undoBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Undo_L;
            this.undoBarButtonItem.Name = "undoBarButtonItem";
            this.undoBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.undoQuickButtonElement_Click);
            resources.ApplyResources(this.redoBarButtonItem, "redoBarButtonItem");
            this.redoBarButtonItem.CategoryGuid = new System.Guid("6ffddb2b-9015-4d97-a4c1-91613e0ef537");
            this.redoBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Redo;
            this.redoBarButtonItem.Id = 108;
            this.redoBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Redo_L;
            this.redoBarButtonItem.Name = "redoBarButtonItem";
            this.redoBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.redoBarButtonItem_Click);
            resources.ApplyResources(this.enableKinectToggleButtonElement, "enableKinectToggleButtonElement");
            this.enableKinectToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.Kinect_w;
            this.enableKinectToggleButtonElement.Id = 109;
            this.enableKinectToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Kinect_w;
            this.enableKinectToggleButtonElement.Name = "enableKinectToggleButtonElement";
            this.enableKinectToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.enableKinectToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.startKinectCaptureButtonElement, "startKinectCaptureButtonElement");
            this.startKinectCaptureButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.StartKinectCapture;
            this.startKinectCaptureButtonElement.Id = 110;
            this.startKinectCaptureButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.StartKinectCapture_L;
            this.startKinectCaptureButtonElement.Name = "startKinectCaptureButtonElement";
            this.startKinectCaptureButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.startKinectCaptureButtonElement_Click);
            resources.ApplyResources(this.captureWhenTrackCheckBoxElement, "captureWhenTrackCheckBoxElement");
            this.captureWhenTrackCheckBoxElement.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.captureWhenTrackCheckBoxElement.Id = 111;
            this.captureWhenTrackCheckBoxElement.Name = "captureWhenTrackCheckBoxElement";
            resources.ApplyResources(this.playWhenCaptureCheckBoxElement, "playWhenCaptureCheckBoxElement");
            this.playWhenCaptureCheckBoxElement.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.playWhenCaptureCheckBoxElement.Id = 112;
            this.playWhenCaptureCheckBoxElement.Name = "playWhenCaptureCheckBoxElement";
            this.reverseKinectBoneToggleButtonElement.BindableChecked = true;
            resources.ApplyResources(this.reverseKinectBoneToggleButtonElement, "reverseKinectBoneToggleButtonElement");
            this.reverseKinectBoneToggleButtonElement.Checked = true;
            this.reverseKinectBoneToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.KinectReverse;
            this.reverseKinectBoneToggleButtonElement.Id = 113;
            this.reverseKinectBoneToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.KinectReverse_L;
            this.reverseKinectBoneToggleButtonElement.Name = "reverseKinectBoneToggleButtonElement";
            this.reverseKinectBoneToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.reverseKinectBoneToggleButtonElement_ToggleStateChanged);
            this.showKinectPlayerToggleButtonElement6.BindableChecked = true;
            resources.ApplyResources(this.showKinectPlayerToggleButtonElement6, "showKinectPlayerToggleButtonElement6");
            this.showKinectPlayerToggleButtonElement6.Checked = true;
            this.showKinectPlayerToggleButtonElement6.Glyph = global::MikuMikuMoving.Properties.Resources.ShowKinectPlayer;
            this.showKinectPlayerToggleButtonElement6.Id = 114;
            this.showKinectPlayerToggleButtonElement6.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowKinectPlayer_L;
            this.showKinectPlayerToggleButtonElement6.Name = "showKinectPlayerToggleButtonElement6";
            this.showKinectPlayerToggleButtonElement6.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showKinectPlayerToggleButtonElement6_ToggleStateChanged);
            resources.ApplyResources(this.oculusRiftToggleButtonElement, "oculusRiftToggleButtonElement");
            this.oculusRiftToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.OculusRift;
            this.oculusRiftToggleButtonElement.Id = 116;
            this.oculusRiftToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OculusRift_L;
            this.oculusRiftToggleButtonElement.Name = "oculusRiftToggleButtonElement";
            this.oculusRiftToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.oculusRiftToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.followCameraOculusCheckBoxElement, "followCameraOculusCheckBoxElement");
            this.followCameraOculusCheckBoxElement.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.followCameraOculusCheckBoxElement.Id = 117;
            this.followCameraOculusCheckBoxElement.Name = "followCameraOculusCheckBoxElement";
            resources.ApplyResources(this.recordCameraOculusCheckBoxElement, "recordCameraOculusCheckBoxElement");
            this.recordCameraOculusCheckBoxElement.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.recordCameraOculusCheckBoxElement.Id = 118;
            this.recordCameraOculusCheckBoxElement.Name = "recordCameraOculusCheckBoxElement";
            this.oculusEmptyBarButtonItem.Enabled = false;
            this.oculusEmptyBarButtonItem.Id = 119;
            this.oculusEmptyBarButtonItem.Name = "oculusEmptyBarButtonItem";

            resources.ApplyResources(this.showCameraToggleButtonElement, "showCameraToggleButtonElement");
            this.showCameraToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ShowCamera;
            this.showCameraToggleButtonElement.Id = 120;
            this.showCameraToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ShowCamera_L;
            this.showCameraToggleButtonElement.Name = "showCameraToggleButtonElement";
            this.showCameraToggleButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.showCameraToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.showCameraToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.soundWhenMovingToggleButtonElement, "soundWhenMovingToggleButtonElement");
            this.soundWhenMovingToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.SoundWhenMoving;
            this.soundWhenMovingToggleButtonElement.Id = 121;
            this.soundWhenMovingToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SoundWhenMoving_L;
            this.soundWhenMovingToggleButtonElement.Name = "soundWhenMovingToggleButtonElement";
            this.soundWhenMovingToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.soundWhenMovingToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.initKinectLostBoneToggleButtonElement, "initKinectLostBoneToggleButtonElement");
            this.initKinectLostBoneToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.KinectLostBoneInit;
            this.initKinectLostBoneToggleButtonElement.Id = 123;
            this.initKinectLostBoneToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.KinectLostBoneInit_L;
            this.initKinectLostBoneToggleButtonElement.Name = "initKinectLostBoneToggleButtonElement";
            this.initKinectLostBoneToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.initKinectLostBoneToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.loadEffectButtonElement, "loadEffectButtonElement");
            this.loadEffectButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.OpenEffect;
            this.loadEffectButtonElement.Id = 124;
            this.loadEffectButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OpenEffect_L;
            this.loadEffectButtonElement.Name = "loadEffectButtonElement";
            this.loadEffectButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.loadEffectButtonElement_Click);
            resources.ApplyResources(this.assignEffectButtonElement, "assignEffectButtonElement");
            this.assignEffectButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.EffectAssign;
            this.assignEffectButtonElement.Id = 125;
            this.assignEffectButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.EffectAssign_L;
            this.assignEffectButtonElement.Name = "assignEffectButtonElement";
            this.assignEffectButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.assignEffectButtonElement_Click);
            this.enableEffectsToggleButtonElement.BindableChecked = true;
            resources.ApplyResources(this.enableEffectsToggleButtonElement, "enableEffectsToggleButtonElement");
            this.enableEffectsToggleButtonElement.Checked = true;
            this.enableEffectsToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.EnableEffect;
            this.enableEffectsToggleButtonElement.Id = 126;
            this.enableEffectsToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.EnableEffect_L;
            this.enableEffectsToggleButtonElement.Name = "enableEffectsToggleButtonElement";
            this.enableEffectsToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.enableEffectsToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.debugEffectToggleButtonElement, "debugEffectToggleButtonElement");
            this.debugEffectToggleButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.DebugEffect;
            this.debugEffectToggleButtonElement.Id = 127;
            this.debugEffectToggleButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.DebugEffect_L;
            this.debugEffectToggleButtonElement.Name = "debugEffectToggleButtonElement";
            this.debugEffectToggleButtonElement.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.debugEffectToggleButtonElement_ToggleStateChanged);
            resources.ApplyResources(this.reverseBoneButtonElement, "reverseBoneButtonElement");
            this.reverseBoneButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ReversalBoneTemp;
            this.reverseBoneButtonElement.Id = 128;
            this.reverseBoneButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ReversalBoneTemp_L;
            this.reverseBoneButtonElement.Name = "reverseBoneButtonElement";
            this.reverseBoneButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.reverseBoneButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.reverseBoneButtonElement_Click);
            resources.ApplyResources(this.pasteOtherBoneButtonElement, "pasteOtherBoneButtonElement");
            this.pasteOtherBoneButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.OtherFrameCopy;
            this.pasteOtherBoneButtonElement.Id = 129;
            this.pasteOtherBoneButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OtherFrameCopy_L;
            this.pasteOtherBoneButtonElement.Name = "pasteOtherBoneButtonElement";
            this.pasteOtherBoneButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.pasteOtherBoneButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.pasteOtherBoneButtonElement_Click);
            resources.ApplyResources(this.reversalPasteButtonElement, "reversalPasteButtonElement");
            this.reversalPasteButtonElement.Glyph = global::MikuMikuMoving.Properties.Resources.ReversalPaste;
            this.reversalPasteButtonElement.Id = 130;
            this.reversalPasteButtonElement.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ReversalPaste_L;
            this.reversalPasteButtonElement.Name = "reversalPasteButtonElement";
            this.reversalPasteButtonElement.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText;
            this.reversalPasteButtonElement.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.reversalPasteButtonElement_Click);
            resources.ApplyResources(this.newAppBarButtonItem, "newAppBarButtonItem");
            this.newAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.New;
            this.newAppBarButtonItem.Id = 132;
            this.newAppBarButtonItem.LargeGlyph = 
                        global::MikuMikuMoving.Properties.Resources.New;
            this.newAppBarButtonItem.Name = "newAppBarButtonItem";
            this.newAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.newAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.openAppBarButtonItem, "openAppBarButtonItem");
            this.openAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Open_L;
            this.openAppBarButtonItem.Id = 133;
            this.openAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Open_L;
            this.openAppBarButtonItem.Name = "openAppBarButtonItem";
            this.openAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.openAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.saveAppBarButtonItem, "saveAppBarButtonItem");
            this.saveAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Save_L;
            this.saveAppBarButtonItem.Id = 134;
            this.saveAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Save_L;
            this.saveAppBarButtonItem.Name = "saveAppBarButtonItem";
            this.saveAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.saveAsAppBarButtonItem, "saveAsAppBarButtonItem");
            this.saveAsAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.SaveAs_L;
            this.saveAsAppBarButtonItem.Id = 135;
            this.saveAsAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SaveAs_L;
            this.saveAsAppBarButtonItem.Name = "saveAsAppBarButtonItem";
            this.saveAsAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.saveAsAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.openBackupAppBarButtonItem, "openBackupAppBarButtonItem");
            this.openBackupAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.OpenBackup_L;
            this.openBackupAppBarButtonItem.Id = 136;
            this.openBackupAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OpenBackup_L;
            this.openBackupAppBarButtonItem.Name = "openBackupAppBarButtonItem";
            this.openBackupAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.openBackupAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.exitAppBarButtonItem, "exitAppBarButtonItem");
            this.exitAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.Exit;
            this.exitAppBarButtonItem.Id = 137;
            this.exitAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Exit;
            this.exitAppBarButtonItem.Name = "exitAppBarButtonItem";
            this.exitAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exitAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.infoAppBarButtonItem, "infoAppBarButtonItem");
            this.infoAppBarButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.About_L;
            this.infoAppBarButtonItem.Id = 138;
            this.infoAppBarButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.About_L;
            this.infoAppBarButtonItem.Name = "infoAppBarButtonItem";
            this.infoAppBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.infoAppBarButtonItem_ItemClick);
            resources.ApplyResources(this.floatingViewCheckItem, "floatingViewCheckItem");
            this.floatingViewCheckItem.Glyph = global::MikuMikuMoving.Properties.Resources.FloatingView;
            this.floatingViewCheckItem.Id = 141;
            this.floatingViewCheckItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.FloatingView_L;
            this.floatingViewCheckItem.Name = "floatingViewCheckItem";
            this.floatingViewCheckItem.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.floatingViewCheckItem_CheckedChanged);
            resources.ApplyResources(this.renderWidthEditItem, "renderWidthEditItem");
            this.renderWidthEditItem.Edit = this.repositoryItemSpinEdit1;
            this.renderWidthEditItem.Id = 143;
            this.renderWidthEditItem.ItemAppearance.Disabled.Font = ((System.Drawing.Font)(resources.GetObject("renderWidthEditItem.ItemAppearance.Disabled.Font")));
            this.renderWidthEditItem.ItemAppearance.Disabled.Options.UseFont = true;
            this.renderWidthEditItem.ItemAppearance.Hovered.Font = ((System.Drawing.Font)(resources.GetObject("renderWidthEditItem.ItemAppearance.Hovered.Font")));
            this.renderWidthEditItem.ItemAppearance.Hovered.Options.UseFont = true;
            this.renderWidthEditItem.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("renderWidthEditItem.ItemAppearance.Normal.Font")));
            this.renderWidthEditItem.ItemAppearance.Normal.Options.UseFont = true;
            this.renderWidthEditItem.ItemAppearance.Pressed.Font = ((System.Drawing.Font)(resources.GetObject("renderWidthEditItem.ItemAppearance.Pressed.Font")));
            this.renderWidthEditItem.ItemAppearance.Pressed.Options.UseFont = true;
            this.renderWidthEditItem.Name = "renderWidthEditItem";
            this.renderWidthEditItem.EditValueChanged += new System.EventHandler(this.renderWidthEditItem_EditValueChanged);
            resources.ApplyResources(this.repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit1.Buttons"))))});
            this.repositoryItemSpinEdit1.DisplayFormat.FormatString = "N00";
            this.repositoryItemSpinEdit1.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemSpinEdit1.IsFloatValue = false;
            this.repositoryItemSpinEdit1.Mask.EditMask = ((string)(resources.GetObject("repositoryItemSpinEdit1.Mask.EditMask")));
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            resources.ApplyResources(this.renderHeightEditItem, "renderHeightEditItem");
            this.renderHeightEditItem.Edit = this.repositoryItemSpinEdit2;
            this.renderHeightEditItem.Id = 144;
            this.renderHeightEditItem.ItemAppearance.Disabled.Font = ((System.Drawing.Font)(resources.GetObject("renderHeightEditItem.ItemAppearance.Disabled.Font")));
            this.renderHeightEditItem.ItemAppearance.Disabled.Options.UseFont = true;
            this.renderHeightEditItem.ItemAppearance.Hovered.Font = ((System.Drawing.Font)(resources.GetObject("renderHeightEditItem.ItemAppearance.Hovered.Font")));
            this.renderHeightEditItem.ItemAppearance.Hovered.Options.UseFont = true;
            this.renderHeightEditItem.ItemAppearance.Normal.Font = ((System.Drawing.Font)(resources.GetObject("renderHeightEditItem.ItemAppearance.Normal.Font")));
            this.renderHeightEditItem.ItemAppearance.Normal.Options.UseFont = true;
            this.renderHeightEditItem.ItemAppearance.Pressed.Font = ((System.Drawing.Font)(resources.GetObject("renderHeightEditItem.ItemAppearance.Pressed.Font")));
            this.renderHeightEditItem.ItemAppearance.Pressed.Options.UseFont = true;
            this.renderHeightEditItem.Name = "renderHeightEditItem";
            this.renderHeightEditItem.EditValueChanged += new System.EventHandler(this.renderHeightEditItem_EditValueChanged);
            resources.ApplyResources(this.repositoryItemSpinEdit2, "repositoryItemSpinEdit2");
            this.repositoryItemSpinEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit2.Buttons"))))});
            this.repositoryItemSpinEdit2.DisplayFormat.FormatString = "N00";
            this.repositoryItemSpinEdit2.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemSpinEdit2.IsFloatValue = false;
            this.repositoryItemSpinEdit2.Mask.EditMask = ((string)(resources.GetObject("repositoryItemSpinEdit2.Mask.EditMask")));
            this.repositoryItemSpinEdit2.Name = "repositoryItemSpinEdit2";
            resources.ApplyResources(this.renderSizeStaticItem, "renderSizeStaticItem");
            this.renderSizeStaticItem.Id = 150;
            this.renderSizeStaticItem.Name = "renderSizeStaticItem";
            this.renderSizeStaticItem.TextAlignment = System.Drawing.StringAlignment.Near;
            resources.ApplyResources(this.neuronBarCheckItem, "neuronBarCheckItem");
            this.neuronBarCheckItem.Glyph = global::MikuMikuMoving.Properties.Resources.Neuron_L;
            this.neuronBarCheckItem.Id = 2;
            this.neuronBarCheckItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Neuron_L;
            this.neuronBarCheckItem.Name = "neuronBarCheckItem";
            this.neuronBarCheckItem.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.neuronBarCheckItem_CheckedChanged);
            resources.ApplyResources(this.neuronIpAddrBarEditItem, "neuronIpAddrBarEditItem");
            this.neuronIpAddrBarEditItem.Edit = this.repositoryItemTextEdit1;
            this.neuronIpAddrBarEditItem.EditValue = "127.0.0.1";
            this.neuronIpAddrBarEditItem.Id = 3;
            this.neuronIpAddrBarEditItem.Name = "neuronIpAddrBarEditItem";
            this.repositoryItemTextEdit1.Appearance.Options.UseTextOptions = true;
            this.repositoryItemTextEdit1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            resources.ApplyResources(this.neuronDataPortBarEditItem, "neuronDataPortBarEditItem");
            this.neuronDataPortBarEditItem.Edit = this.repositoryItemTextEdit2;
            this.neuronDataPortBarEditItem.EditValue = "7001";
            this.neuronDataPortBarEditItem.Id = 4;
            this.neuronDataPortBarEditItem.Name = "neuronDataPortBarEditItem";
            this.repositoryItemTextEdit2.Appearance.Options.UseTextOptions = true;
            this.repositoryItemTextEdit2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.repositoryItemTextEdit2, "repositoryItemTextEdit2");
            this.repositoryItemTextEdit2.Mask.EditMask = ((string)(resources.GetObject("repositoryItemTextEdit2.Mask.EditMask")));
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            resources.ApplyResources(this.neuronRecordBarCheckItem, "neuronRecordBarCheckItem");
            this.neuronRecordBarCheckItem.Glyph = global::MikuMikuMoving.Properties.Resources.StartKinectCapture_L;
            this.neuronRecordBarCheckItem.Id = 8;
            this.neuronRecordBarCheckItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.StartKinectCapture_L;
            this.neuronRecordBarCheckItem.Name = "neuronRecordBarCheckItem";
            this.neuronRecordBarCheckItem.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.neuronRecordBarCheckItem_CheckedChanged);
            resources.ApplyResources(this.neuronCalcPortBarEditItem, "neuronCalcPortBarEditItem");
            this.neuronCalcPortBarEditItem.Edit = this.repositoryItemTextEdit3;
            this.neuronCalcPortBarEditItem.EditValue = "7003";
            this.neuronCalcPortBarEditItem.Id = 9;
            this.neuronCalcPortBarEditItem.Name = "neuronCalcPortBarEditItem";
            this.repositoryItemTextEdit3.Appearance.Options.UseTextOptions = true;
            this.repositoryItemTextEdit3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.repositoryItemTextEdit3, "repositoryItemTextEdit3");
            this.repositoryItemTextEdit3.Name = "repositoryItemTextEdit3";

            this.fileRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.systemRibbonPageGroup,
            this.renderRibbonPageGroup,
            this.modelRibbonPageGroup,
            this.inexportRibbonPageGroup,
            this.effectRibbonPageGroup,
            this.mediaRibbonPageGroup});
            this.fileRibbonPage.Name = "fileRibbonPage";
            resources.ApplyResources(this.fileRibbonPage, "fileRibbonPage");

            this.systemRibbonPageGroup.ItemLinks.Add(this.systemSettingsButtonElement);
            this.systemRibbonPageGroup.Name = "systemRibbonPageGroup";
            resources.ApplyResources(this.systemRibbonPageGroup, "systemRibbonPageGroup");

            this.renderRibbonPageGroup.ItemLinks.Add(this.renderButtonElement);
            this.renderRibbonPageGroup.ItemLinks.Add(this.renderPictureButtonElement);
            this.renderRibbonPageGroup.ItemLinks.Add(this.exportSceneButtonElement);
            this.renderRibbonPageGroup.Name = "renderRibbonPageGroup";
            resources.ApplyResources(this.renderRibbonPageGroup, "renderRibbonPageGroup");

            this.modelRibbonPageGroup.ItemLinks.Add(this.loadModelButtonElement);
            this.modelRibbonPageGroup.ItemLinks.Add(this.loadAccButtonElement);
            this.modelRibbonPageGroup.ItemLinks.Add(this.removeModelButtonElement);
            this.modelRibbonPageGroup.Name = "modelRibbonPageGroup";
            resources.ApplyResources(this.modelRibbonPageGroup, "modelRibbonPageGroup");

            this.inexportRibbonPageGroup.ItemLinks.Add(this.loadVmdButtonElement);
            this.inexportRibbonPageGroup.ItemLinks.Add(this.loadPoseButtonElement);
            this.inexportRibbonPageGroup.ItemLinks.Add(this.exportVmdButtonElement);
            this.inexportRibbonPageGroup.ItemLinks.Add(this.exportPoseButtonElement);
            this.inexportRibbonPageGroup.Name = "inexportRibbonPageGroup";
            resources.ApplyResources(this.inexportRibbonPageGroup, "inexportRibbonPageGroup");

            this.effectRibbonPageGroup.ItemLinks.Add(this.loadEffectButtonElement);
            this.effectRibbonPageGroup.ItemLinks.Add(this.assignEffectButtonElement);
            this.effectRibbonPageGroup.ItemLinks.Add(this.enableEffectsToggleButtonElement);
            this.effectRibbonPageGroup.ItemLinks.Add(this.debugEffectToggleButtonElement);
            this.effectRibbonPageGroup.Name = "effectRibbonPageGroup";
            resources.ApplyResources(this.effectRibbonPageGroup, "effectRibbonPageGroup");

            this.mediaRibbonPageGroup.ItemLinks.Add(this.loadAudioButtonElement);
            this.mediaRibbonPageGroup.ItemLinks.Add(this.loadVsqButtonElement);
            this.mediaRibbonPageGroup.ItemLinks.Add(this.soundWhenMovingToggleButtonElement);
            this.mediaRibbonPageGroup.Name = "mediaRibbonPageGroup";
            resources.ApplyResources(this.mediaRibbonPageGroup, "mediaRibbonPageGroup");

            this.editRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.frameRibbonPageGroup,
            this.clipboardRibbonPageGroup,
            this.selectRibbonPageGroup,
            this.bookmarkRibbonPageGroup,
            this.columnRibbonPageGroup,
            this.timelineRibbonPageGroup});
            this.editRibbonPage.Name = "editRibbonPage";
            resources.ApplyResources(this.editRibbonPage, "editRibbonPage");

            this.frameRibbonPageGroup.ItemLinks.Add(this.registKeyFrameButtonElement);
            this.frameRibbonPageGroup.ItemLinks.Add(this.initKeyFrameButtonElement);
            this.frameRibbonPageGroup.ItemLinks.Add(this.adjustAngleButtonElement);
            this.frameRibbonPageGroup.ItemLinks.Add(this.posAdjustButtonElement);
            this.frameRibbonPageGroup.ItemLinks.Add(this.centerBiasButtonElement);
            this.frameRibbonPageGroup.Name = "frameRibbonPageGroup";
            resources.ApplyResources(this.frameRibbonPageGroup, "frameRibbonPageGroup");

            this.clipboardRibbonPageGroup.ItemLinks.Add(this.pasteButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.cutButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.copyButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.removeButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.reverseBoneButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.pasteOtherBoneButtonElement);
            this.clipboardRibbonPageGroup.ItemLinks.Add(this.reversalPasteButtonElement);
            this.clipboardRibbonPageGroup.Name = "clipboardRibbonPageGroup";
            resources.ApplyResources(this.clipboardRibbonPageGroup, "clipboardRibbonPageGroup");

            this.selectRibbonPageGroup.ItemLinks.Add(this.selectUnregistButtonElement);
            this.selectRibbonPageGroup.ItemLinks.Add(this.selectAllButtonElement);
            this.selectRibbonPageGroup.ItemLinks.Add(this.selectAllTitleButtonElement);
            this.selectRibbonPageGroup.ItemLinks.Add(this.selectColumnButtonElement);
            this.selectRibbonPageGroup.ItemLinks.Add(this.selectPhysicsBoneBarButtonItem);
            this.selectRibbonPageGroup.Name = "selectRibbonPageGroup";
            resources.ApplyResources(this.selectRibbonPageGroup, "selectRibbonPageGroup");

            this.bookmarkRibbonPageGroup.ItemLinks.Add(this.bookmarkButtonElement);
            this.bookmarkRibbonPageGroup.ItemLinks.Add(this.bookmarkBackButtonElement);
            this.bookmarkRibbonPageGroup.ItemLinks.Add(this.bookmarkNextButtonElement);
            this.bookmarkRibbonPageGroup.ItemLinks.Add(this.bookmarkRemoveAllButtonElement);
            this.bookmarkRibbonPageGroup.Name = "bookmarkRibbonPageGroup";
            resources.ApplyResources(this.bookmarkRibbonPageGroup, "bookmarkRibbonPageGroup");

            this.columnRibbonPageGroup.ItemLinks.Add(this.insertColumnButtonElement);
            this.columnRibbonPageGroup.ItemLinks.Add(this.removeColumnButtonElement);
            this.columnRibbonPageGroup.ItemLinks.Add(this.boneColumnCheckBoxElement);
            this.columnRibbonPageGroup.ItemLinks.Add(this.morphColumnCheckBoxElement);
            this.columnRibbonPageGroup.ItemLinks.Add(this.propColumnCheckBoxElement);
            this.columnRibbonPageGroup.Name = "columnRibbonPageGroup";
            resources.ApplyResources(this.columnRibbonPageGroup, "columnRibbonPageGroup");

            this.timelineRibbonPageGroup.ItemLinks.Add(this.multiplyTimelineButtonElement);
            this.timelineRibbonPageGroup.Name = "timelineRibbonPageGroup";
            resources.ApplyResources(this.timelineRibbonPageGroup, "timelineRibbonPageGroup");

            this.screenRibbonPage.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.RenderViewPageGroup,
            this.backColorRibbonPageGroup,
            this.screenRibbonPageGroup,
            this.screenModelRibbonPageGroup,
            this.shadowRibbonPageGroup,
            this.orderRibbonPageGroup});
            this.screenRibbonPage.Name = "screenRibbonPage";
            resources.ApplyResources(this.screenRibbonPage, "screenRibbonPage");

            this.RenderViewPageGroup.ItemLinks.Add(this.floatingViewCheckItem);
            this.RenderViewPageGroup.ItemLinks.Add(this.renderSizeStaticItem);
            this.RenderViewPageGroup.ItemLinks.Add(this.renderWidthEditItem);
            this.RenderViewPageGroup.ItemLinks.Add(this.renderHeightEditItem);
            this.RenderViewPageGroup.Name = "RenderViewPageGroup";
            resources.ApplyResources(this.RenderViewPageGroup, "RenderViewPageGroup");

            this.backColorRibbonPageGroup.ItemLinks.Add(this.backColorBarButtonItem);
            this.backColorRibbonPageGroup.ItemLinks.Add(this.bgWhiteToggleButtonElement);
            this.backColorRibbonPageGroup.ItemLinks.Add(this.bgBlackToggleButtonElement);
            this.backColorRibbonPageGroup.ItemLinks.Add(this.backEmptyBarButtonItem);
            this.backColorRibbonPageGroup.Name = "backColorRibbonPageGroup";
            resources.ApplyResources(this.backColorRibbonPageGroup, "backColorRibbonPageGroup");

            this.screenRibbonPageGroup.ItemLinks.Add(this.screenPropertyButtonElement);
            this.screenRibbonPageGroup.ItemLinks.Add(this.enableScreenToggleButtonElement);
            this.screenRibbonPageGroup.ItemLinks.Add(this.fullscreenButtonElement);
            this.screenRibbonPageGroup.ItemLinks.Add(this.screenScreenEmptyBarButtonItem);
            this.screenRibbonPageGroup.Name = "screenRibbonPageGroup";
            resources.ApplyResources(this.screenRibbonPageGroup, "screenRibbonPageGroup");

            this.screenModelRibbonPageGroup.ItemLinks.Add(this.antiariasToggleButtonElement);
            this.screenModelRibbonPageGroup.ItemLinks.Add(this.wireframeToggleButtonElement);
        }

        #endregion
    }
}
