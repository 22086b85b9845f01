using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using MikuMikuMoving.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
  internal partial class TopForm : RibbonForm, IMessageFilter
  {
    private void InitializeComponentPart2()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof (TopForm));
      this.saveAsBackstageLeftPanel.SuspendLayout();
      ((ISupportInitialize) this.saveAsBackstageTopPanel).BeginInit();
      this.saveAsBackstageTopPanel.SuspendLayout();
      this.backupBackstageViewClientControl.SuspendLayout();
      ((ISupportInitialize) this.mainGridControl).BeginInit();
      ((ISupportInitialize) this.mainGridView).BeginInit();
      ((ISupportInitialize) this.repositoryItemSpinEdit1).BeginInit();
      ((ISupportInitialize) this.repositoryItemSpinEdit2).BeginInit();
      ((ISupportInitialize) this.repositoryItemTextEdit1).BeginInit();
      ((ISupportInitialize) this.repositoryItemTextEdit2).BeginInit();
      ((ISupportInitialize) this.repositoryItemTextEdit3).BeginInit();
      ((ISupportInitialize) this.repositoryItemSpinEdit3).BeginInit();
      ((ISupportInitialize) this.mainApplicationMenu).BeginInit();
      ((ISupportInitialize) this.mainDockManager).BeginInit();
      this.propertyDockPanel.SuspendLayout();
      this.dockPanel1_Container.SuspendLayout();
      ((ISupportInitialize) this.volumePanelControl).BeginInit();
      this.volumePanelControl.SuspendLayout();
      ((ISupportInitialize) this.volumeTrackBar).BeginInit();
      ((ISupportInitialize) this.volumeTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.propPanel).BeginInit();
      this.propPanel.SuspendLayout();
      ((ISupportInitialize) this.modeTabControl).BeginInit();
      this.modeTabControl.SuspendLayout();
      this.modelPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.motionPropPageView).BeginInit();
      this.motionPropPageView.SuspendLayout();
      this.modelPropPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.edgeWidthSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelScaleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelStillModeCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelPhysicsCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelAddBlendCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelShadowCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelVisibleCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelEdgeWidthTrackBar).BeginInit();
      ((ISupportInitialize) this.modelEdgeWidthTrackBar.Properties).BeginInit();
      this.bonePageViewPage.SuspendLayout();
      ((ISupportInitialize) this.bonePhysicsCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.bSplineCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.boneAngleGroupBox).BeginInit();
      this.boneAngleGroupBox.SuspendLayout();
      ((ISupportInitialize) this.modelPropAngleZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropAngleYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropAngleXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropAngleXTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropAngleXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropAngleYTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropAngleYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropAngleZTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropAngleZTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.bonePositionGroupBox).BeginInit();
      this.bonePositionGroupBox.SuspendLayout();
      ((ISupportInitialize) this.modelPropPosZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropPosYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropPosXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropPosXTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropPosXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropPosYTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropPosYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.modelPropPosZTrackBar).BeginInit();
      ((ISupportInitialize) this.modelPropPosZTrackBar.Properties).BeginInit();
      this.morphPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.etcMorphGroupBox).BeginInit();
      this.etcMorphGroupBox.SuspendLayout();
      ((ISupportInitialize) this.etcMorphSpinEdit.Properties).BeginInit();
      ((ISupportInitialize) this.morphEtcDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.etcMorphTrackBar).BeginInit();
      ((ISupportInitialize) this.etcMorphTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.browMorphGroupBox).BeginInit();
      this.browMorphGroupBox.SuspendLayout();
      ((ISupportInitialize) this.browMorphSpinEdit.Properties).BeginInit();
      ((ISupportInitialize) this.morphBrowDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.browMorphTrackBar).BeginInit();
      ((ISupportInitialize) this.browMorphTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.mouseMorphGroupBox).BeginInit();
      this.mouseMorphGroupBox.SuspendLayout();
      ((ISupportInitialize) this.mouseMorphSpinEdit.Properties).BeginInit();
      ((ISupportInitialize) this.morphMouseDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.mouseMorphTrackBar).BeginInit();
      ((ISupportInitialize) this.mouseMorphTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.eyeMorphGroupBox).BeginInit();
      this.eyeMorphGroupBox.SuspendLayout();
      ((ISupportInitialize) this.eyeMorphSpinEdit.Properties).BeginInit();
      ((ISupportInitialize) this.morphEyeDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.eyeMorphTrackBar).BeginInit();
      ((ISupportInitialize) this.eyeMorphTrackBar.Properties).BeginInit();
      this.fingerPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.rightFingerGroupBox).BeginInit();
      this.rightFingerGroupBox.SuspendLayout();
      ((ISupportInitialize) this.RFingerHoldTrackBar).BeginInit();
      ((ISupportInitialize) this.RFingerHoldTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.RFingerOpenTrackBar).BeginInit();
      ((ISupportInitialize) this.RFingerOpenTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.RFingerHalfHoldTrackBar).BeginInit();
      ((ISupportInitialize) this.RFingerHalfHoldTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.leftFingerGroupBox).BeginInit();
      this.leftFingerGroupBox.SuspendLayout();
      ((ISupportInitialize) this.LFingerHoldTrackBar).BeginInit();
      ((ISupportInitialize) this.LFingerHoldTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.LFingerOpenTrackBar).BeginInit();
      ((ISupportInitialize) this.LFingerOpenTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.LFingerHalfHoldTrackBar).BeginInit();
      ((ISupportInitialize) this.LFingerHalfHoldTrackBar.Properties).BeginInit();
      this.motionClipPropPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.mClipRepeatGroupBox).BeginInit();
      this.mClipRepeatGroupBox.SuspendLayout();
      ((ISupportInitialize) this.mClipRepeatCountSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.mClipRepeatRadioGroup.Properties).BeginInit();
      ((ISupportInitialize) this.mClipWidthGroupBox).BeginInit();
      this.mClipWidthGroupBox.SuspendLayout();
      ((ISupportInitialize) this.mClipWidthScaleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.mClipFrameWidthSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.mClipWidthRadioGroup.Properties).BeginInit();
      ((ISupportInitialize) this.mClipWeightSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.mClipStartFrameSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.mClipNameBox.Properties).BeginInit();
      ((ISupportInitialize) this.modelInteropPanelControl).BeginInit();
      this.modelInteropPanelControl.SuspendLayout();
      ((ISupportInitialize) this.interopPageView).BeginInit();
      this.interopPageView.SuspendLayout();
      this.accPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.accPropPageView).BeginInit();
      this.accPropPageView.SuspendLayout();
      this.accPropPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.accRelatedInterpolCheckEdit.Properties).BeginInit();
      ((ISupportInitialize) this.relatedBoneDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.relatedModelDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.accAlphaSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accScaleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accAddBlendCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.accShadowCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.accVisibleCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.accPropScaleTrackBar).BeginInit();
      ((ISupportInitialize) this.accPropScaleTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accPropAlphaTrackBar).BeginInit();
      ((ISupportInitialize) this.accPropAlphaTrackBar.Properties).BeginInit();
      this.accBonePageViewPage.SuspendLayout();
      ((ISupportInitialize) this.bsplineAccCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.accBoneAngGroupBox).BeginInit();
      this.accBoneAngGroupBox.SuspendLayout();
      ((ISupportInitialize) this.accAngleZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accAngleYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accAngleXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accAngleXTrackBar).BeginInit();
      ((ISupportInitialize) this.accAngleXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accAngleYTrackBar).BeginInit();
      ((ISupportInitialize) this.accAngleYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accAngleZTrackBar).BeginInit();
      ((ISupportInitialize) this.accAngleZTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accBonePositionGroupBox).BeginInit();
      this.accBonePositionGroupBox.SuspendLayout();
      ((ISupportInitialize) this.accPosZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accPosYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accPosXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.accPosXTrackBar).BeginInit();
      ((ISupportInitialize) this.accPosXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accPosYTrackBar).BeginInit();
      ((ISupportInitialize) this.accPosYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accPosZTrackBar).BeginInit();
      ((ISupportInitialize) this.accPosZTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.accInteropPanel).BeginInit();
      this.accInteropPanel.SuspendLayout();
      ((ISupportInitialize) this.accInteropPageView).BeginInit();
      this.accInteropPageView.SuspendLayout();
      this.cameraPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.camPropertyPageView).BeginInit();
      this.camPropertyPageView.SuspendLayout();
      this.cameraPropPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.distGroupBox).BeginInit();
      this.distGroupBox.SuspendLayout();
      ((ISupportInitialize) this.camDistSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camAngleGroupBox).BeginInit();
      this.camAngleGroupBox.SuspendLayout();
      ((ISupportInitialize) this.camZAngleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camYAngleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camXAngleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camPositionGroupBox).BeginInit();
      this.camPositionGroupBox.SuspendLayout();
      ((ISupportInitialize) this.camZPosSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camYPosSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camXPosSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camPropFovSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camSplineCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.camPropFovTrackBar).BeginInit();
      ((ISupportInitialize) this.camPropFovTrackBar.Properties).BeginInit();
      this.camPropDataPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.camAlphaSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.camPerspectiveCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.camEffectCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.camEnableCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.camRelatedGroupBox).BeginInit();
      this.camRelatedGroupBox.SuspendLayout();
      ((ISupportInitialize) this.camRelatedBoneDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.camRelatedModelDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.dynamicFovGroupBox).BeginInit();
      this.dynamicFovGroupBox.SuspendLayout();
      ((ISupportInitialize) this.dfCoefficientSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.dfRateSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.dynamicFovCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.dfRateSlideBar).BeginInit();
      ((ISupportInitialize) this.dfRateSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.dfCoefficientSlideBar).BeginInit();
      ((ISupportInitialize) this.dfCoefficientSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.camAlphaSlideBar).BeginInit();
      ((ISupportInitialize) this.camAlphaSlideBar.Properties).BeginInit();
      this.lightPropPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.lightPropGroupBox).BeginInit();
      this.lightPropGroupBox.SuspendLayout();
      ((ISupportInitialize) this.lightPropEnableCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropPositionGroupBox).BeginInit();
      this.lightPropPositionGroupBox.SuspendLayout();
      ((ISupportInitialize) this.lightPosZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightPosYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightPosXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropXTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropYTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropZTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropZTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropColorGroupBox).BeginInit();
      this.lightPropColorGroupBox.SuspendLayout();
      ((ISupportInitialize) this.lightBSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightGSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightRSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropRedTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropRedTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropGreenTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropGreenTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.lightPropBlueTrackBar).BeginInit();
      ((ISupportInitialize) this.lightPropBlueTrackBar.Properties).BeginInit();
      this.selfShadowPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.gravityGroupBox).BeginInit();
      this.gravityGroupBox.SuspendLayout();
      ((ISupportInitialize) this.noiseCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.gravitySpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.zGravitySpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.yGravitySpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.xGravitySpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.selfshadowGroupBox).BeginInit();
      this.selfshadowGroupBox.SuspendLayout();
      ((ISupportInitialize) this.lspsmCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.shadowDeepSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.shadowDistSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.shadowDistTrackBar).BeginInit();
      ((ISupportInitialize) this.shadowDistTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.shadowDeepTrackBar).BeginInit();
      ((ISupportInitialize) this.shadowDeepTrackBar.Properties).BeginInit();
      this.filterPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.filterHueGroupBox).BeginInit();
      this.filterHueGroupBox.SuspendLayout();
      ((ISupportInitialize) this.hlsCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.filterHSlideBar).BeginInit();
      ((ISupportInitialize) this.filterHSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.filterSSlideBar).BeginInit();
      ((ISupportInitialize) this.filterSSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.filterVSlideBar).BeginInit();
      ((ISupportInitialize) this.filterVSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.fadeGroupBox).BeginInit();
      this.fadeGroupBox.SuspendLayout();
      ((ISupportInitialize) this.fadeCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.fadeSlideBar).BeginInit();
      ((ISupportInitialize) this.fadeSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.filterInterpolCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.sepiaCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.grayScaleCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.colorCompensationCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.panelControl1).BeginInit();
      this.panelControl1.SuspendLayout();
      ((ISupportInitialize) this.cameraInteropPageView).BeginInit();
      this.cameraInteropPageView.SuspendLayout();
      this.effectPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.effPropPageView).BeginInit();
      this.effPropPageView.SuspendLayout();
      this.effPropPageViewPage.SuspendLayout();
      this.effPropFlowLayoutPanel.SuspendLayout();
      ((ISupportInitialize) this.effPropAddBlendPanel).BeginInit();
      this.effPropAddBlendPanel.SuspendLayout();
      ((ISupportInitialize) this.effPropAddBlendCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.effPropShadowCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.effAlphaSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropVisibleCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.effScaleSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropScaleTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropScaleTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAlphaTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropAlphaTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.relatedModelPanel).BeginInit();
      this.relatedModelPanel.SuspendLayout();
      ((ISupportInitialize) this.effRelatedBoneDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.effRelatedModelDropDownList.Properties).BeginInit();
      this.effPropBonePageViewPage.SuspendLayout();
      ((ISupportInitialize) this.bsplineEffCheckBox.Properties).BeginInit();
      ((ISupportInitialize) this.effectAngleGroupBox).BeginInit();
      this.effectAngleGroupBox.SuspendLayout();
      ((ISupportInitialize) this.effPropAngleZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAngleYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAngleXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAngleXTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropAngleXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAngleYTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropAngleYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effPropAngleZTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropAngleZTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effectPositionGroupBox).BeginInit();
      this.effectPositionGroupBox.SuspendLayout();
      ((ISupportInitialize) this.effPropPosZSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropPosYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropPosXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.effPropPosXTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropPosXTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effPropPosYTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropPosYTrackBar.Properties).BeginInit();
      ((ISupportInitialize) this.effPropPosZTrackBar).BeginInit();
      ((ISupportInitialize) this.effPropPosZTrackBar.Properties).BeginInit();
      this.effOffscreenPageViewPage.SuspendLayout();
      this.captionPageViewPage.SuspendLayout();
      ((ISupportInitialize) this.captionEtcGroupBox).BeginInit();
      this.captionEtcGroupBox.SuspendLayout();
      ((ISupportInitialize) this.captionYSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.captionXSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.frameGroupBox).BeginInit();
      this.frameGroupBox.SuspendLayout();
      ((ISupportInitialize) this.fadeOutSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.fadeInSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.durationSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.startFrameSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.fadeOutPictureBox).BeginInit();
      ((ISupportInitialize) this.fadeInPictureBox).BeginInit();
      ((ISupportInitialize) this.durationPictureBox).BeginInit();
      ((ISupportInitialize) this.startFramePictureBox).BeginInit();
      ((ISupportInitialize) this.shadowGroupBox).BeginInit();
      this.shadowGroupBox.SuspendLayout();
      ((ISupportInitialize) this.captionShadowDistSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.borderGroupBox).BeginInit();
      this.borderGroupBox.SuspendLayout();
      ((ISupportInitialize) this.borderWeightSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.textGroupBox).BeginInit();
      this.textGroupBox.SuspendLayout();
      ((ISupportInitialize) this.rotateSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.letterSpaceSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.lineSpaceSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.captionAlphaSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.fontSizeSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.captionAlphaPictureBox).BeginInit();
      ((ISupportInitialize) this.fontSizePictureBox).BeginInit();
      ((ISupportInitialize) this.letterSpacePictureBox).BeginInit();
      ((ISupportInitialize) this.captionRotatePictureBox).BeginInit();
      ((ISupportInitialize) this.lineSpacePictureBox).BeginInit();
      ((ISupportInitialize) this.fontDropDownList.Properties).BeginInit();
      ((ISupportInitialize) this.viewPanelControl).BeginInit();
      this.viewPanelControl.SuspendLayout();
      ((ISupportInitialize) this.frameMidPanel).BeginInit();
      this.timelinePanelContainer.SuspendLayout();
      this.sequenceToolWindow.SuspendLayout();
      this.dockPanel2_Container.SuspendLayout();
      ((ISupportInitialize) this.interopSequencePanel).BeginInit();
      ((ISupportInitialize) this.motionClipDirPanel).BeginInit();
      ((ISupportInitialize) this.motionClipOperationPanel).BeginInit();
      this.motionClipOperationPanel.SuspendLayout();
      ((ISupportInitialize) this.frameOperationsPanel).BeginInit();
      this.frameOperationsPanel.SuspendLayout();
      ((ISupportInitialize) this.zoomTimeLineSlideBar).BeginInit();
      ((ISupportInitialize) this.zoomTimeLineSlideBar.Properties).BeginInit();
      ((ISupportInitialize) this.endRangeSpinEditor.Properties).BeginInit();
      ((ISupportInitialize) this.startRangeSpinEditor.Properties).BeginInit();
      this.audioToolWindow.SuspendLayout();
      this.controlContainer1.SuspendLayout();
      ((ISupportInitialize) this.audioCommandBar).BeginInit();
      this.audioCommandBar.SuspendLayout();
      this.captionToolWindow.SuspendLayout();
      this.controlContainer2.SuspendLayout();
      ((ISupportInitialize) this.captionCommandBar).BeginInit();
      this.captionCommandBar.SuspendLayout();
      this.effectToolWindow.SuspendLayout();
      this.controlContainer4.SuspendLayout();
      ((ISupportInitialize) this.effectBottomPanel).BeginInit();
      this.effectBottomPanel.SuspendLayout();
      this.pluginToolWindow.SuspendLayout();
      this.controlContainer3.SuspendLayout();
      ((ISupportInitialize) this.pluginPageView).BeginInit();
      this.debugEffectToolWindow.SuspendLayout();
      this.controlContainer5.SuspendLayout();
      ((ISupportInitialize) this.effectDebugBottomPanel).BeginInit();
      this.effectDebugBottomPanel.SuspendLayout();
      this.mainPanel.SuspendLayout();
      ((ISupportInitialize) this.mainBarManager).BeginInit();
      ((ISupportInitialize) this.mainDockPanel).BeginInit();
      this.mainDockPanel.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources((object) this.debugEffectSplitContainer, "debugEffectSplitContainer");
      this.debugEffectSplitContainer.Name = "debugEffectSplitContainer";
      this.debugEffectSplitContainer.Panel1.Controls.Add((Control) this.debugEffectCommandPanel);
      this.debugEffectSplitContainer.Panel2.Controls.Add((Control) this.varListView);
      this.debugEffectCommandPanel.BackColor = Color.White;
      resources.ApplyResources((object) this.debugEffectCommandPanel, "debugEffectCommandPanel");
      this.debugEffectCommandPanel.Name = "debugEffectCommandPanel";
      this.varListView.Columns.AddRange(new ColumnHeader[2]
      {
        this.varNameHeader,
        this.varHeader
      });
      resources.ApplyResources((object) this.varListView, "varListView");
      this.varListView.GridLines = true;
      this.varListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      this.varListView.Name = "varListView";
      this.varListView.UseCompatibleStateImageBehavior = false;
      this.varListView.View = View.Details;
      resources.ApplyResources((object) this.varNameHeader, "varNameHeader");
      resources.ApplyResources((object) this.varHeader, "varHeader");
      this.mainRibbon.ApplicationButtonDropDownControl = this.mainBackstageViewControl;
      this.mainRibbon.AutoSizeItems = true;
      this.mainRibbon.ExpandCollapseItem.Id = 0;
      this.mainRibbon.Items.AddRange(new BarItem[130]
      {
        this.mainRibbon.ExpandCollapseItem,
        (BarItem) this.systemSettingsButtonElement,
        (BarItem) this.renderButtonElement,
        (BarItem) this.renderPictureButtonElement,
        (BarItem) this.loadModelButtonElement,
        (BarItem) this.loadAccButtonElement,
        (BarItem) this.removeModelButtonElement,
        (BarItem) this.loadVmdButtonElement,
        (BarItem) this.loadPoseButtonElement,
        (BarItem) this.exportVmdButtonElement,
        (BarItem) this.exportPoseButtonElement,
        (BarItem) this.loadAudioButtonElement,
        (BarItem) this.loadVsqButtonElement,
        (BarItem) this.registKeyFrameButtonElement,
        (BarItem) this.initKeyFrameButtonElement,
        (BarItem) this.pasteButtonElement,
        (BarItem) this.cutButtonElement,
        (BarItem) this.copyButtonElement,
        (BarItem) this.reversalPasteBarButtonItem,
        (BarItem) this.removeButtonElement,
        (BarItem) this.selectAllButtonElement,
        (BarItem) this.selectAllTitleButtonElement,
        (BarItem) this.selectColumnButtonElement,
        (BarItem) this.selectPhysicsBoneBarButtonItem,
        (BarItem) this.bookmarkButtonElement,
        (BarItem) this.bookmarkBackButtonElement,
        (BarItem) this.bookmarkNextButtonElement,
        (BarItem) this.bookmarkRemoveAllButtonElement,
        (BarItem) this.insertColumnButtonElement,
        (BarItem) this.removeColumnButtonElement,
        (BarItem) this.boneColumnCheckBoxElement,
        (BarItem) this.morphColumnCheckBoxElement,
        (BarItem) this.propColumnCheckBoxElement,
        (BarItem) this.multiplyTimelineButtonElement,
        (BarItem) this.pasteOtherBoneBarButtonItem,
        (BarItem) this.selectUnregistButtonElement,
        (BarItem) this.adjustAngleButtonElement,
        (BarItem) this.posAdjustButtonElement,
        (BarItem) this.centerBiasButtonElement,
        (BarItem) this.backColorBarButtonGroup,
        (BarItem) this.backColorBarButtonItem,
        (BarItem) this.bgWhiteToggleButtonElement,
        (BarItem) this.bgBlackToggleButtonElement,
        (BarItem) this.backEmptyBarButtonItem,
        (BarItem) this.screenPropertyButtonElement,
        (BarItem) this.enableScreenToggleButtonElement,
        (BarItem) this.fullscreenButtonElement,
        (BarItem) this.screenScreenEmptyBarButtonItem,
        (BarItem) this.wireframeToggleButtonElement,
        (BarItem) this.transToggleButtonElement,
        (BarItem) this.antiariasToggleButtonElement,
        (BarItem) this.screenModelEmptyBarButtonItem,
        (BarItem) this.groundShadowToggleButtonElement,
        (BarItem) this.selfshadowToggleButtonElement,
        (BarItem) this.softShadowToggleButtonElement,
        (BarItem) this.renderingOrderButtonElement,
        (BarItem) this.exParentButtonElement,
        (BarItem) this.autoZSortToggleButtonElement,
        (BarItem) this.showAxisToggleButtonElement,
        (BarItem) this.showInfoToggleButtonElement,
        (BarItem) this.showBoneMarkerToggleButtonElement,
        (BarItem) this.showPoseHandleToggleButtonElement,
        (BarItem) this.showCaptionToggleButtonElement,
        (BarItem) this.showLocusToggleButtonElement,
        (BarItem) this.camLocusToggleButtonElement,
        (BarItem) this.showExBoneToggleButtonElement,
        (BarItem) this.frontViewButtonElement,
        (BarItem) this.leftViewButtonElement,
        (BarItem) this.rightViewButtonElement,
        (BarItem) this.backButtonElement,
        (BarItem) this.upViewButtonElement,
        (BarItem) this.viewObjButtonElement,
        (BarItem) this.cameraViewButtonElement,
        (BarItem) this.modelFollowToggleButtonElement,
        (BarItem) this.boneFollowToggleButtonElement,
        (BarItem) this.cameraFollowToggleButtonElement,
        (BarItem) this.physicsSettingsButtonElement,
        (BarItem) this.softBodyToggleButtonElement,
        (BarItem) this.showPhysicsBoneToggleButtonElement,
        (BarItem) this.groundToggleButtonElement,
        (BarItem) this.showRigidBodyButtonElement,
        (BarItem) this.initRigidButtonElement,
        (BarItem) this.physicsAlwaysToggleButtonElement,
        (BarItem) this.physicsPlayingToggleButtonElement,
        (BarItem) this.physicsNoneToggleButtonElement,
        (BarItem) this.recordPhysicsButtonElement,
        (BarItem) this.recordPhysicsBookmarkButtonElement,
        (BarItem) this.selectedRowRecordPhysicsCheckBoxElement,
        (BarItem) this.phyRecEmptyBarButtonItem1,
        (BarItem) this.phyRecEmptyBarButtonItem2,
        (BarItem) this.reloadPluginButtonElement,
        (BarItem) this.saveBarButtonItem,
        (BarItem) this.undoBarButtonItem,
        (BarItem) this.redoBarButtonItem,
        (BarItem) this.enableKinectToggleButtonElement,
        (BarItem) this.startKinectCaptureButtonElement,
        (BarItem) this.captureWhenTrackCheckBoxElement,
        (BarItem) this.playWhenCaptureCheckBoxElement,
        (BarItem) this.reverseKinectBoneToggleButtonElement,
        (BarItem) this.showKinectPlayerToggleButtonElement6,
        (BarItem) this.oculusRiftToggleButtonElement,
        (BarItem) this.followCameraOculusCheckBoxElement,
        (BarItem) this.recordCameraOculusCheckBoxElement,
        (BarItem) this.oculusEmptyBarButtonItem,
        (BarItem) this.showCameraToggleButtonElement,
        (BarItem) this.soundWhenMovingToggleButtonElement,
        (BarItem) this.initKinectLostBoneToggleButtonElement,
        (BarItem) this.loadEffectButtonElement,
        (BarItem) this.assignEffectButtonElement,
        (BarItem) this.enableEffectsToggleButtonElement,
        (BarItem) this.debugEffectToggleButtonElement,
        (BarItem) this.reverseBoneButtonElement,
        (BarItem) this.pasteOtherBoneButtonElement,
        (BarItem) this.reversalPasteButtonElement,
        (BarItem) this.newAppBarButtonItem,
        (BarItem) this.openAppBarButtonItem,
        (BarItem) this.saveAppBarButtonItem,
        (BarItem) this.saveAsAppBarButtonItem,
        (BarItem) this.openBackupAppBarButtonItem,
        (BarItem) this.exitAppBarButtonItem,
        (BarItem) this.infoAppBarButtonItem,
        (BarItem) this.floatingViewCheckItem,
        (BarItem) this.renderWidthEditItem,
        (BarItem) this.renderHeightEditItem,
        (BarItem) this.renderSizeStaticItem,
        (BarItem) this.neuronBarCheckItem,
        (BarItem) this.neuronIpAddrBarEditItem,
        (BarItem) this.neuronDataPortBarEditItem,
        (BarItem) this.neuronRecordBarCheckItem,
        (BarItem) this.neuronCalcPortBarEditItem
      });
      resources.ApplyResources((object) this.mainRibbon, "mainRibbon");
      this.mainRibbon.MaxItemId = 10;
      this.mainRibbon.Name = "mainRibbon";
      this.mainRibbon.Pages.AddRange(new RibbonPage[9]
      {
        this.fileRibbonPage,
        this.editRibbonPage,
        this.screenRibbonPage,
        this.viewRibbonPage,
        this.physicsRibbonPage,
        this.kinectRibbonPage,
        this.oculusRiftRibbonPage,
        this.neuronRibbonPage,
        this.pluginRibbonPage
      });
      this.mainRibbon.RepositoryItems.AddRange(new RepositoryItem[6]
      {
        (RepositoryItem) this.repositoryItemSpinEdit1,
        (RepositoryItem) this.repositoryItemSpinEdit2,
        (RepositoryItem) this.repositoryItemTextEdit1,
        (RepositoryItem) this.repositoryItemTextEdit2,
        (RepositoryItem) this.repositoryItemSpinEdit3,
        (RepositoryItem) this.repositoryItemTextEdit3
      });
      this.mainRibbon.RibbonStyle = RibbonControlStyle.Office2013;
      this.mainRibbon.Toolbar.ItemLinks.Add((BarItem) this.saveBarButtonItem);
      this.mainRibbon.Toolbar.ItemLinks.Add((BarItem) this.undoBarButtonItem);
      this.mainRibbon.Toolbar.ItemLinks.Add((BarItem) this.redoBarButtonItem);
      this.mainRibbon.BeforeApplicationButtonContentControlShow += new EventHandler(this.mainRibbon_BeforeApplicationButtonContentControlShow);
      this.mainBackstageViewControl.ColorScheme = RibbonControlColorScheme.Default;
      this.mainBackstageViewControl.Controls.Add((Control) this.aboutBackstageViewClientControl);
      this.mainBackstageViewControl.Controls.Add((Control) this.openBackstageViewClientControl);
      this.mainBackstageViewControl.Controls.Add((Control) this.saveAsBackstageViewClientControl);
      this.mainBackstageViewControl.Controls.Add((Control) this.backupBackstageViewClientControl);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.infoBackstageViewTabItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.newBackstageViewButtonItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.openBackstageViewTabItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.saveBackstageViewButtonItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.saveAsBackstageViewTabItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.backstageViewItemSeparator1);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.openBackupBackstageViewTabItem);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.backstageViewItemSeparator3);
      this.mainBackstageViewControl.Items.Add((BackstageViewItemBase) this.exitBackstageViewButtonItem);
      resources.ApplyResources((object) this.mainBackstageViewControl, "mainBackstageViewControl");
      this.mainBackstageViewControl.Name = "mainBackstageViewControl";
      this.mainBackstageViewControl.Ribbon = this.mainRibbon;
      this.mainBackstageViewControl.SelectedTab = this.openBackupBackstageViewTabItem;
      this.mainBackstageViewControl.SelectedTabIndex = 6;
      this.aboutBackstageViewClientControl.Controls.Add((Control) this.versionLabel);
      this.aboutBackstageViewClientControl.Controls.Add((Control) this.langGroupControl);
      this.aboutBackstageViewClientControl.Controls.Add((Control) this.productTitleLabelControl);
      this.aboutBackstageViewClientControl.Controls.Add((Control) this.mmmIconPictureBox);
      resources.ApplyResources((object) this.aboutBackstageViewClientControl, "aboutBackstageViewClientControl");
      this.aboutBackstageViewClientControl.Name = "aboutBackstageViewClientControl";
      this.aboutBackstageViewClientControl.Load += new EventHandler(this.aboutBackstageViewClientControl_Load);
      resources.ApplyResources((object) this.versionLabel, "versionLabel");
      this.versionLabel.BackColor = Color.Transparent;
      this.versionLabel.Name = "versionLabel";
      resources.ApplyResources((object) this.langGroupControl, "langGroupControl");
      this.langGroupControl.Controls.Add((Control) this.panelControl2);
      this.langGroupControl.Controls.Add((Control) this.langJaToggleButtonElement);
      this.langGroupControl.Controls.Add((Control) this.langEnToggleButtonElement);
      this.langGroupControl.Name = "langGroupControl";
      resources.ApplyResources((object) this.panelControl2, "panelControl2");
      this.panelControl2.Name = "panelControl2";
      this.langJaToggleButtonElement.Image = (Image) Resources.LangJa_L;
      this.langJaToggleButtonElement.ImageLocation = ImageLocation.TopCenter;
      resources.ApplyResources((object) this.langJaToggleButtonElement, "langJaToggleButtonElement");
      this.langJaToggleButtonElement.Name = "langJaToggleButtonElement";
      this.langJaToggleButtonElement.CheckedChanged += new EventHandler(this.langJaToggleButtonElement_CheckedChanged);
      this.langEnToggleButtonElement.Image = (Image) Resources.LangEn_L;
      this.langEnToggleButtonElement.ImageLocation = ImageLocation.TopCenter;
      resources.ApplyResources((object) this.langEnToggleButtonElement, "langEnToggleButtonElement");
      this.langEnToggleButtonElement.Name = "langEnToggleButtonElement";
      this.langEnToggleButtonElement.CheckedChanged += new EventHandler(this.langEnToggleButtonElement_CheckedChanged);
      this.productTitleLabelControl.Appearance.Font = (Font) resources.GetObject("productTitleLabelControl.Appearance.Font");
      resources.ApplyResources((object) this.productTitleLabelControl, "productTitleLabelControl");
      this.productTitleLabelControl.Name = "productTitleLabelControl";
      this.mmmIconPictureBox.BackColor = Color.Transparent;
      this.mmmIconPictureBox.Image = (Image) Resources.AboutBoxIcon;
      resources.ApplyResources((object) this.mmmIconPictureBox, "mmmIconPictureBox");
      this.mmmIconPictureBox.Name = "mmmIconPictureBox";
      this.mmmIconPictureBox.TabStop = false;
      this.openBackstageViewClientControl.Controls.Add((Control) this.openBackstageRightPanel);
      this.openBackstageViewClientControl.Controls.Add((Control) this.openBackstageLineControl);
      this.openBackstageViewClientControl.Controls.Add((Control) this.openBackstageLeftPanel);
      this.openBackstageViewClientControl.Controls.Add((Control) this.openBackstageTopPanel);
      resources.ApplyResources((object) this.openBackstageViewClientControl, "openBackstageViewClientControl");
      this.openBackstageViewClientControl.Name = "openBackstageViewClientControl";
      this.openBackstageRightPanel.BorderStyle = BorderStyles.NoBorder;
      this.openBackstageRightPanel.Controls.Add((Control) this.openRecentFoldersLabel);
      resources.ApplyResources((object) this.openBackstageRightPanel, "openBackstageRightPanel");
      this.openBackstageRightPanel.Name = "openBackstageRightPanel";
      this.openRecentFoldersLabel.Appearance.Font = (Font) resources.GetObject("openRecentFoldersLabel.Appearance.Font");
      this.openRecentFoldersLabel.Appearance.ForeColor = (Color) resources.GetObject("openRecentFoldersLabel.Appearance.ForeColor");
      resources.ApplyResources((object) this.openRecentFoldersLabel, "openRecentFoldersLabel");
      this.openRecentFoldersLabel.Name = "openRecentFoldersLabel";
      resources.ApplyResources((object) this.openBackstageLineControl, "openBackstageLineControl");
      this.openBackstageLineControl.ForeColor = Color.DimGray;
      this.openBackstageLineControl.LineWidth = 1f;
      this.openBackstageLineControl.Name = "openBackstageLineControl";
      this.openBackstageLineControl.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.openBackstageLeftPanel.BorderStyle = BorderStyles.NoBorder;
      this.openBackstageLeftPanel.Controls.Add((Control) this.openAddPlaceButton);
      this.openBackstageLeftPanel.Controls.Add((Control) this.openProjectFromComputerButton);
      resources.ApplyResources((object) this.openBackstageLeftPanel, "openBackstageLeftPanel");
      this.openBackstageLeftPanel.Name = "openBackstageLeftPanel";
      this.openAddPlaceButton.Appearance.Options.UseTextOptions = true;
      this.openAddPlaceButton.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this.openAddPlaceButton.ButtonStyle = BorderStyles.UltraFlat;
      resources.ApplyResources((object) this.openAddPlaceButton, "openAddPlaceButton");
      this.openAddPlaceButton.Image = (Image) Resources.AddPlace_L;
      this.openAddPlaceButton.Name = "openAddPlaceButton";
      this.openAddPlaceButton.Click += new EventHandler(this.openAddPlaceButton_Click);
      this.openProjectFromComputerButton.Appearance.Options.UseTextOptions = true;
      this.openProjectFromComputerButton.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this.openProjectFromComputerButton.ButtonStyle = BorderStyles.UltraFlat;
      resources.ApplyResources((object) this.openProjectFromComputerButton, "openProjectFromComputerButton");
      this.openProjectFromComputerButton.Image = (Image) Resources.OpenFromComputer_L;
      this.openProjectFromComputerButton.Name = "openProjectFromComputerButton";
      this.openProjectFromComputerButton.Click += new EventHandler(this.openProjectFromComputerButton_Click);
      this.openBackstageTopPanel.BorderStyle = BorderStyles.NoBorder;
      this.openBackstageTopPanel.Controls.Add((Control) this.openBackstageLabel);
      resources.ApplyResources((object) this.openBackstageTopPanel, "openBackstageTopPanel");
      this.openBackstageTopPanel.Name = "openBackstageTopPanel";
      this.openBackstageLabel.Appearance.Font = (Font) resources.GetObject("openBackstageLabel.Appearance.Font");
      this.openBackstageLabel.Appearance.ForeColor = (Color) resources.GetObject("openBackstageLabel.Appearance.ForeColor");
      resources.ApplyResources((object) this.openBackstageLabel, "openBackstageLabel");
      this.openBackstageLabel.Name = "openBackstageLabel";
      this.saveAsBackstageViewClientControl.Controls.Add((Control) this.saveAsBackstageRightPanel);
      this.saveAsBackstageViewClientControl.Controls.Add((Control) this.saveAsBackstageLineControl);
      this.saveAsBackstageViewClientControl.Controls.Add((Control) this.saveAsBackstageLeftPanel);
      this.saveAsBackstageViewClientControl.Controls.Add((Control) this.saveAsBackstageTopPanel);
      resources.ApplyResources((object) this.saveAsBackstageViewClientControl, "saveAsBackstageViewClientControl");
      this.saveAsBackstageViewClientControl.Name = "saveAsBackstageViewClientControl";
      this.saveAsBackstageRightPanel.BorderStyle = BorderStyles.NoBorder;
      this.saveAsBackstageRightPanel.Controls.Add((Control) this.saveAsRecentFoldersLabel);
      resources.ApplyResources((object) this.saveAsBackstageRightPanel, "saveAsBackstageRightPanel");
      this.saveAsBackstageRightPanel.Name = "saveAsBackstageRightPanel";
      this.saveAsRecentFoldersLabel.Appearance.Font = (Font) resources.GetObject("saveAsRecentFoldersLabel.Appearance.Font");
      this.saveAsRecentFoldersLabel.Appearance.ForeColor = (Color) resources.GetObject("saveAsRecentFoldersLabel.Appearance.ForeColor");
      resources.ApplyResources((object) this.saveAsRecentFoldersLabel, "saveAsRecentFoldersLabel");
      this.saveAsRecentFoldersLabel.Name = "saveAsRecentFoldersLabel";
      resources.ApplyResources((object) this.saveAsBackstageLineControl, "saveAsBackstageLineControl");
      this.saveAsBackstageLineControl.ForeColor = Color.DimGray;
      this.saveAsBackstageLineControl.LineWidth = 1f;
      this.saveAsBackstageLineControl.Name = "saveAsBackstageLineControl";
      this.saveAsBackstageLineControl.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.saveAsBackstageLeftPanel.BorderStyle = BorderStyles.NoBorder;
      this.saveAsBackstageLeftPanel.Controls.Add((Control) this.saveAsAddPlaceButton);
      this.saveAsBackstageLeftPanel.Controls.Add((Control) this.saveAsProjectFromComputerButton);
      resources.ApplyResources((object) this.saveAsBackstageLeftPanel, "saveAsBackstageLeftPanel");
      this.saveAsBackstageLeftPanel.Name = "saveAsBackstageLeftPanel";
      this.saveAsAddPlaceButton.Appearance.Options.UseTextOptions = true;
      this.saveAsAddPlaceButton.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this.saveAsAddPlaceButton.ButtonStyle = BorderStyles.UltraFlat;
      resources.ApplyResources((object) this.saveAsAddPlaceButton, "saveAsAddPlaceButton");
      this.saveAsAddPlaceButton.Image = (Image) Resources.AddPlace_L;
      this.saveAsAddPlaceButton.Name = "saveAsAddPlaceButton";
      this.saveAsAddPlaceButton.Click += new EventHandler(this.openAddPlaceButton_Click);
      this.saveAsProjectFromComputerButton.Appearance.Options.UseTextOptions = true;
      this.saveAsProjectFromComputerButton.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this.saveAsProjectFromComputerButton.ButtonStyle = BorderStyles.UltraFlat;
      resources.ApplyResources((object) this.saveAsProjectFromComputerButton, "saveAsProjectFromComputerButton");
      this.saveAsProjectFromComputerButton.Image = (Image) Resources.OpenFromComputer_L;
      this.saveAsProjectFromComputerButton.Name = "saveAsProjectFromComputerButton";
      this.saveAsProjectFromComputerButton.Click += new EventHandler(this.saveAsProjectFromComputerButton_Click);
      this.saveAsBackstageTopPanel.BorderStyle = BorderStyles.NoBorder;
      this.saveAsBackstageTopPanel.Controls.Add((Control) this.saveAsBackstageLabel);
      resources.ApplyResources((object) this.saveAsBackstageTopPanel, "saveAsBackstageTopPanel");
      this.saveAsBackstageTopPanel.Name = "saveAsBackstageTopPanel";
      this.saveAsBackstageLabel.Appearance.Font = (Font) resources.GetObject("saveAsBackstageLabel.Appearance.Font");
      this.saveAsBackstageLabel.Appearance.ForeColor = (Color) resources.GetObject("saveAsBackstageLabel.Appearance.ForeColor");
      resources.ApplyResources((object) this.saveAsBackstageLabel, "saveAsBackstageLabel");
      this.saveAsBackstageLabel.Name = "saveAsBackstageLabel";
      this.backupBackstageViewClientControl.Controls.Add((Control) this.simpleButton1);
      this.backupBackstageViewClientControl.Controls.Add((Control) this.mainGridControl);
      resources.ApplyResources((object) this.backupBackstageViewClientControl, "backupBackstageViewClientControl");
      this.backupBackstageViewClientControl.Name = "backupBackstageViewClientControl";
      this.simpleButton1.Image = (Image) Resources.OpenBackup;
      resources.ApplyResources((object) this.simpleButton1, "simpleButton1");
    }
  }
}
