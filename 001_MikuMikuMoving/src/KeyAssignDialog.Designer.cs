using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    partial class KeyAssignDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MikuMikuMoving.KeyAssignDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.defaultButton = new DevExpress.XtraEditors.SimpleButton();
            this.keyAssignGroup = new DevExpress.XtraEditors.GroupControl();
            this.zMoveLabel = new DevExpress.XtraEditors.LabelControl();
            this.zMoveButton = new MikuMikuMoving.KeyButton();
            this.yMoveLabel = new DevExpress.XtraEditors.LabelControl();
            this.yMoveButton = new MikuMikuMoving.KeyButton();
            this.xMoveLabel = new DevExpress.XtraEditors.LabelControl();
            this.xMoveButton = new MikuMikuMoving.KeyButton();
            this.zRoteLabel = new DevExpress.XtraEditors.LabelControl();
            this.zRoteButton = new MikuMikuMoving.KeyButton();
            this.yRoteLabel = new DevExpress.XtraEditors.LabelControl();
            this.yRoteButton = new MikuMikuMoving.KeyButton();
            this.xRoteLabel = new DevExpress.XtraEditors.LabelControl();
            this.xRoteButton = new MikuMikuMoving.KeyButton();
            this.registBookmarkLabel = new DevExpress.XtraEditors.LabelControl();
            this.registBookmarkButton = new MikuMikuMoving.KeyButton();
            this.playLabel = new DevExpress.XtraEditors.LabelControl();
            this.playButton = new MikuMikuMoving.KeyButton();
            this.prevBookmarkLabel = new DevExpress.XtraEditors.LabelControl();
            this.prevBookmarkButton = new MikuMikuMoving.KeyButton();
            this.nextBookmarkLabel = new DevExpress.XtraEditors.LabelControl();
            this.nextBookmarkButton = new MikuMikuMoving.KeyButton();
            this.rearViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.rearViewButton = new MikuMikuMoving.KeyButton();
            this.frontalViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.frontalViewButton = new MikuMikuMoving.KeyButton();
            this.bottomViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.bottomViewButton = new MikuMikuMoving.KeyButton();
            this.topViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.topViewButton = new MikuMikuMoving.KeyButton();
            this.leftSideViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.leftSideViewButton = new MikuMikuMoving.KeyButton();
            this.rightSideViewLabel = new DevExpress.XtraEditors.LabelControl();
            this.rightSideViewButton = new MikuMikuMoving.KeyButton();
            this.redoLabel = new DevExpress.XtraEditors.LabelControl();
            this.redoButton = new MikuMikuMoving.KeyButton();
            this.undoLabel = new DevExpress.XtraEditors.LabelControl();
            this.undoButton = new MikuMikuMoving.KeyButton();
            this.saveLabel = new DevExpress.XtraEditors.LabelControl();
            this.saveButton = new MikuMikuMoving.KeyButton();
            this.selectProjPropLabel = new DevExpress.XtraEditors.LabelControl();
            this.selectProjPropButton = new MikuMikuMoving.KeyButton();
            this.zeroFrameLabel = new DevExpress.XtraEditors.LabelControl();
            this.zeroFrameButton = new MikuMikuMoving.KeyButton();
            this.cameraEnableLabel = new DevExpress.XtraEditors.LabelControl();
            this.cameraEnableButton = new MikuMikuMoving.KeyButton();
            this.poseHandleLabel = new DevExpress.XtraEditors.LabelControl();
            this.poseHandleButton = new MikuMikuMoving.KeyButton();
            this.registKeyframeLabel = new DevExpress.XtraEditors.LabelControl();
            this.registKeyframeButton = new MikuMikuMoving.KeyButton();
            this.reversePoseLabel = new DevExpress.XtraEditors.LabelControl();
            this.reversePoseButton = new MikuMikuMoving.KeyButton();
            this.selectUnregistedLabel = new DevExpress.XtraEditors.LabelControl();
            this.selectUnregistedBoneButton = new MikuMikuMoving.KeyButton();
            this.translucenceLabel = new DevExpress.XtraEditors.LabelControl();
            this.translucenceButton = new MikuMikuMoving.KeyButton();
            this.delColumnLabel = new DevExpress.XtraEditors.LabelControl();
            this.delColumnButton = new MikuMikuMoving.KeyButton();
            this.insertColumnLabel = new DevExpress.XtraEditors.LabelControl();
            this.insertColumnButton = new MikuMikuMoving.KeyButton();
            this.globalLocalLabel = new DevExpress.XtraEditors.LabelControl();
            this.globalLocalButton = new MikuMikuMoving.KeyButton();
            this.initPoseLabel = new DevExpress.XtraEditors.LabelControl();
            this.initPoseButton = new MikuMikuMoving.KeyButton();
            this.centerBiasLabel = new DevExpress.XtraEditors.LabelControl();
            this.centerBiasButton = new MikuMikuMoving.KeyButton();
            this.boneMarkerLabel = new DevExpress.XtraEditors.LabelControl();
            this.boneMarkerButton = new MikuMikuMoving.KeyButton();
            this.delKeyframeLabel = new DevExpress.XtraEditors.LabelControl();
            this.delKeyframeButton = new MikuMikuMoving.KeyButton();
            this.reversePasteLabel = new DevExpress.XtraEditors.LabelControl();
            this.reversePasteButton = new MikuMikuMoving.KeyButton();
            this.pasteLabel = new DevExpress.XtraEditors.LabelControl();
            this.pasteButton = new MikuMikuMoving.KeyButton();
            this.cutLabel = new DevExpress.XtraEditors.LabelControl();
            this.cutButton = new MikuMikuMoving.KeyButton();
            this.copyLabel = new DevExpress.XtraEditors.LabelControl();
            this.copyButton = new MikuMikuMoving.KeyButton();
            this.selectAllBonesLabel = new DevExpress.XtraEditors.LabelControl();
            this.selectAllBonesButton = new MikuMikuMoving.KeyButton();
            this.selectAllLabel = new DevExpress.XtraEditors.LabelControl();
            this.selectAllButton = new MikuMikuMoving.KeyButton();
            ((System.ComponentModel.ISupportInitialize)(this.keyAssignGroup)).BeginInit();
            this.keyAssignGroup.SuspendLayout();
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
            // defaultButton
            // 
            resources.ApplyResources(this.defaultButton, "defaultButton");
            this.defaultButton.Name = "defaultButton";
            this.defaultButton.Click += new System.EventHandler(this.defaultButton_Click);
            // 
            // keyAssignGroup
            // 
            resources.ApplyResources(this.keyAssignGroup, "keyAssignGroup");
            this.keyAssignGroup.Controls.Add(this.zMoveLabel);
            this.keyAssignGroup.Controls.Add(this.zMoveButton);
            this.keyAssignGroup.Controls.Add(this.yMoveLabel);
            this.keyAssignGroup.Controls.Add(this.yMoveButton);
            this.keyAssignGroup.Controls.Add(this.xMoveLabel);
            this.keyAssignGroup.Controls.Add(this.xMoveButton);
            this.keyAssignGroup.Controls.Add(this.zRoteLabel);
            this.keyAssignGroup.Controls.Add(this.zRoteButton);
            this.keyAssignGroup.Controls.Add(this.yRoteLabel);
            this.keyAssignGroup.Controls.Add(this.yRoteButton);
            this.keyAssignGroup.Controls.Add(this.xRoteLabel);
            this.keyAssignGroup.Controls.Add(this.xRoteButton);
            this.keyAssignGroup.Controls.Add(this.registBookmarkLabel);
            this.keyAssignGroup.Controls.Add(this.registBookmarkButton);
            this.keyAssignGroup.Controls.Add(this.playLabel);
            this.keyAssignGroup.Controls.Add(this.playButton);
            this.keyAssignGroup.Controls.Add(this.prevBookmarkLabel);
            this.keyAssignGroup.Controls.Add(this.prevBookmarkButton);
            this.keyAssignGroup.Controls.Add(this.nextBookmarkLabel);
            this.keyAssignGroup.Controls.Add(this.nextBookmarkButton);
            this.keyAssignGroup.Controls.Add(this.rearViewLabel);
            this.keyAssignGroup.Controls.Add(this.rearViewButton);
            this.keyAssignGroup.Controls.Add(this.frontalViewLabel);
            this.keyAssignGroup.Controls.Add(this.frontalViewButton);
            this.keyAssignGroup.Controls.Add(this.bottomViewLabel);
            this.keyAssignGroup.Controls.Add(this.bottomViewButton);
            this.keyAssignGroup.Controls.Add(this.topViewLabel);
            this.keyAssignGroup.Controls.Add(this.topViewButton);
            this.keyAssignGroup.Controls.Add(this.leftSideViewLabel);
            this.keyAssignGroup.Controls.Add(this.leftSideViewButton);
            this.keyAssignGroup.Controls.Add(this.rightSideViewLabel);
            this.keyAssignGroup.Controls.Add(this.rightSideViewButton);
            this.keyAssignGroup.Controls.Add(this.redoLabel);
            this.keyAssignGroup.Controls.Add(this.redoButton);
            this.keyAssignGroup.Controls.Add(this.undoLabel);
            this.keyAssignGroup.Controls.Add(this.undoButton);
            this.keyAssignGroup.Controls.Add(this.saveLabel);
            this.keyAssignGroup.Controls.Add(this.saveButton);
            this.keyAssignGroup.Controls.Add(this.selectProjPropLabel);
            this.keyAssignGroup.Controls.Add(this.selectProjPropButton);
            this.keyAssignGroup.Controls.Add(this.zeroFrameLabel);
            this.keyAssignGroup.Controls.Add(this.zeroFrameButton);
            this.keyAssignGroup.Controls.Add(this.cameraEnableLabel);
            this.keyAssignGroup.Controls.Add(this.cameraEnableButton);
            this.keyAssignGroup.Controls.Add(this.poseHandleLabel);
            this.keyAssignGroup.Controls.Add(this.poseHandleButton);
            this.keyAssignGroup.Controls.Add(this.registKeyframeLabel);
            this.keyAssignGroup.Controls.Add(this.registKeyframeButton);
            this.keyAssignGroup.Controls.Add(this.reversePoseLabel);
            this.keyAssignGroup.Controls.Add(this.reversePoseButton);
            this.keyAssignGroup.Controls.Add(this.selectUnregistedLabel);
            this.keyAssignGroup.Controls.Add(this.selectUnregistedBoneButton);
            this.keyAssignGroup.Controls.Add(this.translucenceLabel);
            this.keyAssignGroup.Controls.Add(this.translucenceButton);
            this.keyAssignGroup.Controls.Add(this.delColumnLabel);
            this.keyAssignGroup.Controls.Add(this.delColumnButton);
            this.keyAssignGroup.Controls.Add(this.insertColumnLabel);
            this.keyAssignGroup.Controls.Add(this.insertColumnButton);
            this.keyAssignGroup.Controls.Add(this.globalLocalLabel);
            this.keyAssignGroup.Controls.Add(this.globalLocalButton);
            this.keyAssignGroup.Controls.Add(this.initPoseLabel);
            this.keyAssignGroup.Controls.Add(this.initPoseButton);
            this.keyAssignGroup.Controls.Add(this.centerBiasLabel);
            this.keyAssignGroup.Controls.Add(this.centerBiasButton);
            this.keyAssignGroup.Controls.Add(this.boneMarkerLabel);
            this.keyAssignGroup.Controls.Add(this.boneMarkerButton);
            this.keyAssignGroup.Controls.Add(this.delKeyframeLabel);
            this.keyAssignGroup.Controls.Add(this.delKeyframeButton);
            this.keyAssignGroup.Controls.Add(this.reversePasteLabel);
            this.keyAssignGroup.Controls.Add(this.reversePasteButton);
            this.keyAssignGroup.Controls.Add(this.pasteLabel);
            this.keyAssignGroup.Controls.Add(this.pasteButton);
            this.keyAssignGroup.Controls.Add(this.cutLabel);
            this.keyAssignGroup.Controls.Add(this.cutButton);
            this.keyAssignGroup.Controls.Add(this.copyLabel);
            this.keyAssignGroup.Controls.Add(this.copyButton);
            this.keyAssignGroup.Controls.Add(this.selectAllBonesLabel);
            this.keyAssignGroup.Controls.Add(this.selectAllBonesButton);
            this.keyAssignGroup.Controls.Add(this.selectAllLabel);
            this.keyAssignGroup.Controls.Add(this.selectAllButton);
            this.keyAssignGroup.Name = "keyAssignGroup";
            this.keyAssignGroup.Click += new System.EventHandler(this.groupBox_Click);
            // 
            // zMoveLabel
            // 
            resources.ApplyResources(this.zMoveLabel, "zMoveLabel");
            this.zMoveLabel.Name = "zMoveLabel";
            // 
            // zMoveButton
            // 
            resources.ApplyResources(this.zMoveButton, "zMoveButton");
            this.zMoveButton.Key = System.Windows.Forms.Keys.None;
            this.zMoveButton.Modifier = System.Windows.Forms.Keys.None;
            this.zMoveButton.Name = "zMoveButton";
            // 
            // yMoveLabel
            // 
            resources.ApplyResources(this.yMoveLabel, "yMoveLabel");
            this.yMoveLabel.Name = "yMoveLabel";
            // 
            // yMoveButton
            // 
            resources.ApplyResources(this.yMoveButton, "yMoveButton");
            this.yMoveButton.Key = System.Windows.Forms.Keys.None;
            this.yMoveButton.Modifier = System.Windows.Forms.Keys.None;
            this.yMoveButton.Name = "yMoveButton";
            // 
            // xMoveLabel
            // 
            resources.ApplyResources(this.xMoveLabel, "xMoveLabel");
            this.xMoveLabel.Name = "xMoveLabel";
            // 
            // xMoveButton
            // 
            resources.ApplyResources(this.xMoveButton, "xMoveButton");
            this.xMoveButton.Key = System.Windows.Forms.Keys.None;
            this.xMoveButton.Modifier = System.Windows.Forms.Keys.None;
            this.xMoveButton.Name = "xMoveButton";
            // 
            // zRoteLabel
            // 
            resources.ApplyResources(this.zRoteLabel, "zRoteLabel");
            this.zRoteLabel.Name = "zRoteLabel";
            // 
            // zRoteButton
            // 
            resources.ApplyResources(this.zRoteButton, "zRoteButton");
            this.zRoteButton.Key = System.Windows.Forms.Keys.None;
            this.zRoteButton.Modifier = System.Windows.Forms.Keys.None;
            this.zRoteButton.Name = "zRoteButton";
            // 
            // yRoteLabel
            // 
            resources.ApplyResources(this.yRoteLabel, "yRoteLabel");
            this.yRoteLabel.Name = "yRoteLabel";
            // 
            // yRoteButton
            // 
            resources.ApplyResources(this.yRoteButton, "yRoteButton");
            this.yRoteButton.Key = System.Windows.Forms.Keys.None;
            this.yRoteButton.Modifier = System.Windows.Forms.Keys.None;
            this.yRoteButton.Name = "yRoteButton";
            // 
            // xRoteLabel
            // 
            resources.ApplyResources(this.xRoteLabel, "xRoteLabel");
            this.xRoteLabel.Name = "xRoteLabel";
            // 
            // xRoteButton
            // 
            resources.ApplyResources(this.xRoteButton, "xRoteButton");
            this.xRoteButton.Key = System.Windows.Forms.Keys.None;
            this.xRoteButton.Modifier = System.Windows.Forms.Keys.None;
            this.xRoteButton.Name = "xRoteButton";
            // 
            // registBookmarkLabel
            // 
            resources.ApplyResources(this.registBookmarkLabel, "registBookmarkLabel");
            this.registBookmarkLabel.Name = "registBookmarkLabel";
            // 
            // registBookmarkButton
            // 
            resources.ApplyResources(this.registBookmarkButton, "registBookmarkButton");
            this.registBookmarkButton.Key = System.Windows.Forms.Keys.None;
            this.registBookmarkButton.Modifier = System.Windows.Forms.Keys.None;
            this.registBookmarkButton.Name = "registBookmarkButton";
            // 
            // playLabel
            // 
            resources.ApplyResources(this.playLabel, "playLabel");
            this.playLabel.Name = "playLabel";
            // 
            // playButton
            // 
            resources.ApplyResources(this.playButton, "playButton");
            this.playButton.Key = System.Windows.Forms.Keys.None;
            this.playButton.Modifier = System.Windows.Forms.Keys.None;
            this.playButton.Name = "playButton";
            // 
            // prevBookmarkLabel
            // 
            resources.ApplyResources(this.prevBookmarkLabel, "prevBookmarkLabel");
            this.prevBookmarkLabel.Name = "prevBookmarkLabel";
            // 
            // prevBookmarkButton
            // 
            resources.ApplyResources(this.prevBookmarkButton, "prevBookmarkButton");
            this.prevBookmarkButton.Key = System.Windows.Forms.Keys.None;
            this.prevBookmarkButton.Modifier = System.Windows.Forms.Keys.None;
            this.prevBookmarkButton.Name = "prevBookmarkButton";
            // 
            // nextBookmarkLabel
            // 
            resources.ApplyResources(this.nextBookmarkLabel, "nextBookmarkLabel");
            this.nextBookmarkLabel.Name = "nextBookmarkLabel";
            // 
            // nextBookmarkButton
            // 
            resources.ApplyResources(this.nextBookmarkButton, "nextBookmarkButton");
            this.nextBookmarkButton.Key = System.Windows.Forms.Keys.None;
            this.nextBookmarkButton.Modifier = System.Windows.Forms.Keys.None;
            this.nextBookmarkButton.Name = "nextBookmarkButton";
            // 
            // rearViewLabel
            // 
            resources.ApplyResources(this.rearViewLabel, "rearViewLabel");
            this.rearViewLabel.Name = "rearViewLabel";
            // 
            // rearViewButton
            // 
            resources.ApplyResources(this.rearViewButton, "rearViewButton");
            this.rearViewButton.Key = System.Windows.Forms.Keys.None;
            this.rearViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.rearViewButton.Name = "rearViewButton";
            // 
            // frontalViewLabel
            // 
            resources.ApplyResources(this.frontalViewLabel, "frontalViewLabel");
            this.frontalViewLabel.Name = "frontalViewLabel";
            // 
            // frontalViewButton
            // 
            resources.ApplyResources(this.frontalViewButton, "frontalViewButton");
            this.frontalViewButton.Key = System.Windows.Forms.Keys.None;
            this.frontalViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.frontalViewButton.Name = "frontalViewButton";
            // 
            // bottomViewLabel
            // 
            resources.ApplyResources(this.bottomViewLabel, "bottomViewLabel");
            this.bottomViewLabel.Name = "bottomViewLabel";
            // 
            // bottomViewButton
            // 
            resources.ApplyResources(this.bottomViewButton, "bottomViewButton");
            this.bottomViewButton.Key = System.Windows.Forms.Keys.None;
            this.bottomViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.bottomViewButton.Name = "bottomViewButton";
            // 
            // topViewLabel
            // 
            resources.ApplyResources(this.topViewLabel, "topViewLabel");
            this.topViewLabel.Name = "topViewLabel";
            // 
            // topViewButton
            // 
            resources.ApplyResources(this.topViewButton, "topViewButton");
            this.topViewButton.Key = System.Windows.Forms.Keys.None;
            this.topViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.topViewButton.Name = "topViewButton";
            // 
            // leftSideViewLabel
            // 
            resources.ApplyResources(this.leftSideViewLabel, "leftSideViewLabel");
            this.leftSideViewLabel.Name = "leftSideViewLabel";
            // 
            // leftSideViewButton
            // 
            resources.ApplyResources(this.leftSideViewButton, "leftSideViewButton");
            this.leftSideViewButton.Key = System.Windows.Forms.Keys.None;
            this.leftSideViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.leftSideViewButton.Name = "leftSideViewButton";
            // 
            // rightSideViewLabel
            // 
            resources.ApplyResources(this.rightSideViewLabel, "rightSideViewLabel");
            this.rightSideViewLabel.Name = "rightSideViewLabel";
            // 
            // rightSideViewButton
            // 
            resources.ApplyResources(this.rightSideViewButton, "rightSideViewButton");
            this.rightSideViewButton.Key = System.Windows.Forms.Keys.None;
            this.rightSideViewButton.Modifier = System.Windows.Forms.Keys.None;
            this.rightSideViewButton.Name = "rightSideViewButton";
            // 
            // redoLabel
            // 
            resources.ApplyResources(this.redoLabel, "redoLabel");
            this.redoLabel.Name = "redoLabel";
            // 
            // redoButton
            // 
            resources.ApplyResources(this.redoButton, "redoButton");
            this.redoButton.Key = System.Windows.Forms.Keys.None;
            this.redoButton.Modifier = System.Windows.Forms.Keys.None;
            this.redoButton.Name = "redoButton";
            // 
            // undoLabel
            // 
            resources.ApplyResources(this.undoLabel, "undoLabel");
            this.undoLabel.Name = "undoLabel";
            // 
            // undoButton
            // 
            resources.ApplyResources(this.undoButton, "undoButton");
            this.undoButton.Key = System.Windows.Forms.Keys.None;
            this.undoButton.Modifier = System.Windows.Forms.Keys.None;
            this.undoButton.Name = "undoButton";
            // 
            // saveLabel
            // 
            resources.ApplyResources(this.saveLabel, "saveLabel");
            this.saveLabel.Name = "saveLabel";
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Key = System.Windows.Forms.Keys.None;
            this.saveButton.Modifier = System.Windows.Forms.Keys.None;
            this.saveButton.Name = "saveButton";
            // 
            // selectProjPropLabel
            // 
            resources.ApplyResources(this.selectProjPropLabel, "selectProjPropLabel");
            this.selectProjPropLabel.Name = "selectProjPropLabel";
            // 
            // selectProjPropButton
            // 
            resources.ApplyResources(this.selectProjPropButton, "selectProjPropButton");
            this.selectProjPropButton.Key = System.Windows.Forms.Keys.None;
            this.selectProjPropButton.Modifier = System.Windows.Forms.Keys.None;
            this.selectProjPropButton.Name = "selectProjPropButton";
            // 
            // zeroFrameLabel
            // 
            resources.ApplyResources(this.zeroFrameLabel, "zeroFrameLabel");
            this.zeroFrameLabel.Name = "zeroFrameLabel";
            // 
            // zeroFrameButton
            // 
            resources.ApplyResources(this.zeroFrameButton, "zeroFrameButton");
            this.zeroFrameButton.Key = System.Windows.Forms.Keys.None;
            this.zeroFrameButton.Modifier = System.Windows.Forms.Keys.None;
            this.zeroFrameButton.Name = "zeroFrameButton";
            // 
            // cameraEnableLabel
            // 
            resources.ApplyResources(this.cameraEnableLabel, "cameraEnableLabel");
            this.cameraEnableLabel.Name = "cameraEnableLabel";
            // 
            // cameraEnableButton
            // 
            resources.ApplyResources(this.cameraEnableButton, "cameraEnableButton");
            this.cameraEnableButton.Key = System.Windows.Forms.Keys.None;
            this.cameraEnableButton.Modifier = System.Windows.Forms.Keys.None;
            this.cameraEnableButton.Name = "cameraEnableButton";
            // 
            // poseHandleLabel
            // 
            resources.ApplyResources(this.poseHandleLabel, "poseHandleLabel");
            this.poseHandleLabel.Name = "poseHandleLabel";
            // 
            // poseHandleButton
            // 
            resources.ApplyResources(this.poseHandleButton, "poseHandleButton");
            this.poseHandleButton.Key = System.Windows.Forms.Keys.None;
            this.poseHandleButton.Modifier = System.Windows.Forms.Keys.None;
            this.poseHandleButton.Name = "poseHandleButton";
            // 
            // registKeyframeLabel
            // 
            resources.ApplyResources(this.registKeyframeLabel, "registKeyframeLabel");
            this.registKeyframeLabel.Name = "registKeyframeLabel";
            // 
            // registKeyframeButton
            // 
            resources.ApplyResources(this.registKeyframeButton, "registKeyframeButton");
            this.registKeyframeButton.Key = System.Windows.Forms.Keys.None;
            this.registKeyframeButton.Modifier = System.Windows.Forms.Keys.None;
            this.registKeyframeButton.Name = "registKeyframeButton";
            // 
            // reversePoseLabel
            // 
            resources.ApplyResources(this.reversePoseLabel, "reversePoseLabel");
            this.reversePoseLabel.Name = "reversePoseLabel";
            // 
            // reversePoseButton
            // 
            resources.ApplyResources(this.reversePoseButton, "reversePoseButton");
            this.reversePoseButton.Key = System.Windows.Forms.Keys.None;
            this.reversePoseButton.Modifier = System.Windows.Forms.Keys.None;
            this.reversePoseButton.Name = "reversePoseButton";
            // 
            // selectUnregistedLabel
            // 
            resources.ApplyResources(this.selectUnregistedLabel, "selectUnregistedLabel");
            this.selectUnregistedLabel.Name = "selectUnregistedLabel";
            // 
            // selectUnregistedBoneButton
            // 
            resources.ApplyResources(this.selectUnregistedBoneButton, "selectUnregistedBoneButton");
            this.selectUnregistedBoneButton.Key = System.Windows.Forms.Keys.None;
            this.selectUnregistedBoneButton.Modifier = System.Windows.Forms.Keys.None;
            this.selectUnregistedBoneButton.Name = "selectUnregistedBoneButton";
            // 
            // translucenceLabel
            // 
            resources.ApplyResources(this.translucenceLabel, "translucenceLabel");
            this.translucenceLabel.Name = "translucenceLabel";
            // 
            // translucenceButton
            // 
            resources.ApplyResources(this.translucenceButton, "translucenceButton");
            this.translucenceButton.Key = System.Windows.Forms.Keys.None;
            this.translucenceButton.Modifier = System.Windows.Forms.Keys.None;
            this.translucenceButton.Name = "translucenceButton";
            // 
            // delColumnLabel
            // 
            resources.ApplyResources(this.delColumnLabel, "delColumnLabel");
            this.delColumnLabel.Name = "delColumnLabel";
            // 
            // delColumnButton
            // 
            resources.ApplyResources(this.delColumnButton, "delColumnButton");
            this.delColumnButton.Key = System.Windows.Forms.Keys.None;
            this.delColumnButton.Modifier = System.Windows.Forms.Keys.None;
            this.delColumnButton.Name = "delColumnButton";
            // 
            // insertColumnLabel
            // 
            resources.ApplyResources(this.insertColumnLabel, "insertColumnLabel");
            this.insertColumnLabel.Name = "insertColumnLabel";
            // 
            // insertColumnButton
            // 
            resources.ApplyResources(this.insertColumnButton, "insertColumnButton");
            this.insertColumnButton.Key = System.Windows.Forms.Keys.None;
            this.insertColumnButton.Modifier = System.Windows.Forms.Keys.None;
            this.insertColumnButton.Name = "insertColumnButton";
            // 
            // globalLocalLabel
            // 
            resources.ApplyResources(this.globalLocalLabel, "globalLocalLabel");
            this.globalLocalLabel.Name = "globalLocalLabel";
            // 
            // globalLocalButton
            // 
            resources.ApplyResources(this.globalLocalButton, "globalLocalButton");
            this.globalLocalButton.Key = System.Windows.Forms.Keys.None;
            this.globalLocalButton.Modifier = System.Windows.Forms.Keys.None;
            this.globalLocalButton.Name = "globalLocalButton";
            // 
            // initPoseLabel
            // 
            resources.ApplyResources(this.initPoseLabel, "initPoseLabel");
            this.initPoseLabel.Name = "initPoseLabel";
            // 
            // initPoseButton
            // 
            resources.ApplyResources(this.initPoseButton, "initPoseButton");
            this.initPoseButton.Key = System.Windows.Forms.Keys.None;
            this.initPoseButton.Modifier = System.Windows.Forms.Keys.None;
            this.initPoseButton.Name = "initPoseButton";
            // 
            // centerBiasLabel
            // 
            resources.ApplyResources(this.centerBiasLabel, "centerBiasLabel");
            this.centerBiasLabel.Name = "centerBiasLabel";
            // 
            // centerBiasButton
            // 
            resources.ApplyResources(this.centerBiasButton, "centerBiasButton");
            this.centerBiasButton.Key = System.Windows.Forms.Keys.None;
            this.centerBiasButton.Modifier = System.Windows.Forms.Keys.None;
            this.centerBiasButton.Name = "centerBiasButton";
            // 
            // boneMarkerLabel
            // 
            resources.ApplyResources(this.boneMarkerLabel, "boneMarkerLabel");
            this.boneMarkerLabel.Name = "boneMarkerLabel";
            // 
            // boneMarkerButton
            // 
            resources.ApplyResources(this.boneMarkerButton, "boneMarkerButton");
            this.boneMarkerButton.Key = System.Windows.Forms.Keys.None;
            this.boneMarkerButton.Modifier = System.Windows.Forms.Keys.None;
            this.boneMarkerButton.Name = "boneMarkerButton";
            // 
            // delKeyframeLabel
            // 
            resources.ApplyResources(this.delKeyframeLabel, "delKeyframeLabel");
            this.delKeyframeLabel.Name = "delKeyframeLabel";
            // 
            // delKeyframeButton
            // 
            resources.ApplyResources(this.delKeyframeButton, "delKeyframeButton");
            this.delKeyframeButton.Key = System.Windows.Forms.Keys.None;
            this.delKeyframeButton.Modifier = System.Windows.Forms.Keys.None;
            this.delKeyframeButton.Name = "delKeyframeButton";
            // 
            // reversePasteLabel
            // 
            resources.ApplyResources(this.reversePasteLabel, "reversePasteLabel");
            this.reversePasteLabel.Name = "reversePasteLabel";
            // 
            // reversePasteButton
            // 
            resources.ApplyResources(this.reversePasteButton, "reversePasteButton");
            this.reversePasteButton.Key = System.Windows.Forms.Keys.None;
            this.reversePasteButton.Modifier = System.Windows.Forms.Keys.None;
            this.reversePasteButton.Name = "reversePasteButton";
            // 
            // pasteLabel
            // 
            resources.ApplyResources(this.pasteLabel, "pasteLabel");
            this.pasteLabel.Name = "pasteLabel";
            // 
            // pasteButton
            // 
            resources.ApplyResources(this.pasteButton, "pasteButton");
            this.pasteButton.Key = System.Windows.Forms.Keys.None;
            this.pasteButton.Modifier = System.Windows.Forms.Keys.None;
            this.pasteButton.Name = "pasteButton";
            // 
            // cutLabel
            // 
            resources.ApplyResources(this.cutLabel, "cutLabel");
            this.cutLabel.Name = "cutLabel";
            // 
            // cutButton
            // 
            resources.ApplyResources(this.cutButton, "cutButton");
            this.cutButton.Key = System.Windows.Forms.Keys.None;
            this.cutButton.Modifier = System.Windows.Forms.Keys.None;
            this.cutButton.Name = "cutButton";
            // 
            // copyLabel
            // 
            resources.ApplyResources(this.copyLabel, "copyLabel");
            this.copyLabel.Name = "copyLabel";
            // 
            // copyButton
            // 
            resources.ApplyResources(this.copyButton, "copyButton");
            this.copyButton.Key = System.Windows.Forms.Keys.None;
            this.copyButton.Modifier = System.Windows.Forms.Keys.None;
            this.copyButton.Name = "copyButton";
            // 
            // selectAllBonesLabel
            // 
            resources.ApplyResources(this.selectAllBonesLabel, "selectAllBonesLabel");
            this.selectAllBonesLabel.Name = "selectAllBonesLabel";
            // 
            // selectAllBonesButton
            // 
            resources.ApplyResources(this.selectAllBonesButton, "selectAllBonesButton");
            this.selectAllBonesButton.Key = System.Windows.Forms.Keys.None;
            this.selectAllBonesButton.Modifier = System.Windows.Forms.Keys.None;
            this.selectAllBonesButton.Name = "selectAllBonesButton";
            // 
            // selectAllLabel
            // 
            resources.ApplyResources(this.selectAllLabel, "selectAllLabel");
            this.selectAllLabel.Name = "selectAllLabel";
            // 
            // selectAllButton
            // 
            resources.ApplyResources(this.selectAllButton, "selectAllButton");
            this.selectAllButton.Key = System.Windows.Forms.Keys.None;
            this.selectAllButton.Modifier = System.Windows.Forms.Keys.None;
            this.selectAllButton.Name = "selectAllButton";
            // 
            // KeyAssignDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.keyAssignGroup);
            this.Controls.Add(this.defaultButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KeyAssignDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.keyAssignGroup)).EndInit();
            this.keyAssignGroup.ResumeLayout(false);
            this.keyAssignGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.SimpleButton defaultButton;
        private DevExpress.XtraEditors.GroupControl keyAssignGroup;
        private DevExpress.XtraEditors.LabelControl registBookmarkLabel;
        private KeyButton registBookmarkButton;
        private DevExpress.XtraEditors.LabelControl playLabel;
        private KeyButton playButton;
        private DevExpress.XtraEditors.LabelControl prevBookmarkLabel;
        private KeyButton prevBookmarkButton;
        private DevExpress.XtraEditors.LabelControl nextBookmarkLabel;
        private KeyButton nextBookmarkButton;
        private DevExpress.XtraEditors.LabelControl rearViewLabel;
        private KeyButton rearViewButton;
        private DevExpress.XtraEditors.LabelControl frontalViewLabel;
        private KeyButton frontalViewButton;
        private DevExpress.XtraEditors.LabelControl bottomViewLabel;
        private KeyButton bottomViewButton;
        private DevExpress.XtraEditors.LabelControl topViewLabel;
        private KeyButton topViewButton;
        private DevExpress.XtraEditors.LabelControl leftSideViewLabel;
        private KeyButton leftSideViewButton;
        private DevExpress.XtraEditors.LabelControl rightSideViewLabel;
        private KeyButton rightSideViewButton;
        private DevExpress.XtraEditors.LabelControl redoLabel;
        private KeyButton redoButton;
        private DevExpress.XtraEditors.LabelControl undoLabel;
        private KeyButton undoButton;
        private DevExpress.XtraEditors.LabelControl saveLabel;
        private KeyButton saveButton;
        private DevExpress.XtraEditors.LabelControl selectProjPropLabel;
        private KeyButton selectProjPropButton;
        private DevExpress.XtraEditors.LabelControl zeroFrameLabel;
        private KeyButton zeroFrameButton;
        private DevExpress.XtraEditors.LabelControl cameraEnableLabel;
        private KeyButton cameraEnableButton;
        private DevExpress.XtraEditors.LabelControl poseHandleLabel;
        private KeyButton poseHandleButton;
        private DevExpress.XtraEditors.LabelControl registKeyframeLabel;
        private KeyButton registKeyframeButton;
        private DevExpress.XtraEditors.LabelControl reversePoseLabel;
        private KeyButton reversePoseButton;
        private DevExpress.XtraEditors.LabelControl selectUnregistedLabel;
        private KeyButton selectUnregistedBoneButton;
        private DevExpress.XtraEditors.LabelControl translucenceLabel;
        private KeyButton translucenceButton;
        private DevExpress.XtraEditors.LabelControl delColumnLabel;
        private KeyButton delColumnButton;
        private DevExpress.XtraEditors.LabelControl insertColumnLabel;
        private KeyButton insertColumnButton;
        private DevExpress.XtraEditors.LabelControl globalLocalLabel;
        private KeyButton globalLocalButton;
        private DevExpress.XtraEditors.LabelControl initPoseLabel;
        private KeyButton initPoseButton;
        private DevExpress.XtraEditors.LabelControl centerBiasLabel;
        private KeyButton centerBiasButton;
        private DevExpress.XtraEditors.LabelControl boneMarkerLabel;
        private KeyButton boneMarkerButton;
        private DevExpress.XtraEditors.LabelControl delKeyframeLabel;
        private KeyButton delKeyframeButton;
        private DevExpress.XtraEditors.LabelControl reversePasteLabel;
        private KeyButton reversePasteButton;
        private DevExpress.XtraEditors.LabelControl pasteLabel;
        private KeyButton pasteButton;
        private DevExpress.XtraEditors.LabelControl cutLabel;
        private KeyButton cutButton;
        private DevExpress.XtraEditors.LabelControl copyLabel;
        private KeyButton copyButton;
        private DevExpress.XtraEditors.LabelControl selectAllBonesLabel;
        private KeyButton selectAllBonesButton;
        private DevExpress.XtraEditors.LabelControl selectAllLabel;
        private KeyButton selectAllButton;
        private DevExpress.XtraEditors.LabelControl zMoveLabel;
        private KeyButton zMoveButton;
        private DevExpress.XtraEditors.LabelControl yMoveLabel;
        private KeyButton yMoveButton;
        private DevExpress.XtraEditors.LabelControl xMoveLabel;
        private KeyButton xMoveButton;
        private DevExpress.XtraEditors.LabelControl zRoteLabel;
        private KeyButton zRoteButton;
        private DevExpress.XtraEditors.LabelControl yRoteLabel;
        private KeyButton yRoteButton;
        private DevExpress.XtraEditors.LabelControl xRoteLabel;
        private KeyButton xRoteButton;
    }
}
