/*
 * Sets up the main form's playback, edit and plugin toolbars and their buttons, hooks up button
 * and form events, then ends batched initialization and layout for many controls.
 */
using DevExpress.XtraBars.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// メインフォーム
    /// </summary>
    partial class TopForm : RibbonForm, IMessageFilter
    {
        /// <summary>
        /// The EndInit and ResumeLayout calls come after every property is set here, so each
        /// control applies its settings together.
        /// </summary>
        private void InitializeComponentPart12()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            this.playBarStripElement.FloatLocation = new System.Drawing.Point(526, 679);
            this.playBarStripElement.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                    new DevExpress.XtraBars.LinkPersistInfo(this.zeroPlayCommandBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.playBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.bmarkPlayCommandBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.repeatToggleButton)});
            this.playBarStripElement.Offset = 272;
			resources.ApplyResources(this.playBarStripElement, "playBarStripElement");
            this.playBarStripElement.DockChanged += new EventHandler(barStripElement_DockChanged);
			// 
            // zeroPlayCommandBarButton
            // 
			resources.ApplyResources(this.zeroPlayCommandBarButton, "zeroPlayCommandBarButton");
            this.zeroPlayCommandBarButton.CategoryGuid = new System.Guid("e29c3e48-b35a-493e-9e42-659d2cc97189");
            this.zeroPlayCommandBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.ZeroPlay;
            this.zeroPlayCommandBarButton.Id = 16;
            this.zeroPlayCommandBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ZeroPlay_L;
            this.zeroPlayCommandBarButton.Name = "zeroPlayCommandBarButton";
            this.zeroPlayCommandBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.zeroPlayCommandBarButton_Click);
            // 
            // playBarButton
            // 
			resources.ApplyResources(this.playBarButton, "playBarButton");
            this.playBarButton.CategoryGuid = new System.Guid("e29c3e48-b35a-493e-9e42-659d2cc97189");
            this.playBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Play;
            this.playBarButton.Id = 17;
            this.playBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Play_L;
            this.playBarButton.Name = "playBarButton";
            this.playBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.playBarButton_Click);
            // 
            // bmarkPlayCommandBarButton
            // 
			resources.ApplyResources(this.bmarkPlayCommandBarButton, "bmarkPlayCommandBarButton");
            this.bmarkPlayCommandBarButton.CategoryGuid = new System.Guid("e29c3e48-b35a-493e-9e42-659d2cc97189");
            this.bmarkPlayCommandBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.BookmarkPlay;
            this.bmarkPlayCommandBarButton.Id = 18;
            this.bmarkPlayCommandBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.BookmarkPlay_L;
            this.bmarkPlayCommandBarButton.Name = "bmarkPlayCommandBarButton";
            this.bmarkPlayCommandBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bmarkPlayCommandBarButton_Click);
            // 
            // repeatToggleButton
            // 
			resources.ApplyResources(this.repeatToggleButton, "repeatToggleButton");
            this.repeatToggleButton.CategoryGuid = new System.Guid("e29c3e48-b35a-493e-9e42-659d2cc97189");
            this.repeatToggleButton.Glyph = global::MikuMikuMoving.Properties.Resources.Repeat;
            this.repeatToggleButton.Id = 20;
            this.repeatToggleButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Repeat_L;
            this.repeatToggleButton.Name = "repeatToggleButton";
            this.repeatToggleButton.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.repeatToggleButton_ToggleStateChanged);
            // 
            // editBarStripElement
            // 
            this.editBarStripElement.BarName = "EditToolbar";
            this.editBarStripElement.DockCol = 2;
            this.editBarStripElement.DockRow = 0;
            this.editBarStripElement.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.editBarStripElement.FloatLocation = new System.Drawing.Point(687, 716);
            this.editBarStripElement.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                    new DevExpress.XtraBars.LinkPersistInfo(this.initFrameBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.registFrameBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.pasteBarButton,true),
                    new DevExpress.XtraBars.LinkPersistInfo(this.cutBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.copyBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.deletBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.bookmarkBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.bookmarkBackBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.bookmarkNextBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.selectUnregistedBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.selectAllBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.selectTitleAllBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.columnSelectBarButton),
                    new DevExpress.XtraBars.LinkPersistInfo(this.selectPhysicsBoneBarButton)});
            this.editBarStripElement.Offset = 434;
			resources.ApplyResources(this.editBarStripElement, "editBarStripElement");
            this.editBarStripElement.DockChanged += new EventHandler(barStripElement_DockChanged);
			// 
            // initFrameBarButton
            // 
			resources.ApplyResources(this.initFrameBarButton, "initFrameBarButton");
            this.initFrameBarButton.CategoryGuid = new System.Guid("44c07bb5-617b-4302-aeaa-821d10687e50");
            this.initFrameBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.InitBone;
            this.initFrameBarButton.Id = 21;
            this.initFrameBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.InitBone_L;
            this.initFrameBarButton.Name = "initFrameBarButton";
            this.initFrameBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.initBoneButton_Click);
            // 
            // registFrameBarButton
            // 
			resources.ApplyResources(this.registFrameBarButton, "registFrameBarButton");
            this.registFrameBarButton.CategoryGuid = new System.Guid("44c07bb5-617b-4302-aeaa-821d10687e50");
            this.registFrameBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.FrameRegist;
            this.registFrameBarButton.Id = 22;
            this.registFrameBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.FrameRegist_L;
            this.registFrameBarButton.Name = "registFrameBarButton";
            this.registFrameBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.registFrameBarButton_Click);
            // 
            // pasteBarButton
            // 
			resources.ApplyResources(this.pasteBarButton, "pasteBarButton");
            this.pasteBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.pasteBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Paste;
            this.pasteBarButton.Id = 24;
            this.pasteBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Paste_L;
            this.pasteBarButton.Name = "pasteBarButton";
            this.pasteBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.pasteBarButton_Click);
            // 
            // cutBarButton
            // 
			resources.ApplyResources(this.cutBarButton, "cutBarButton");
            this.cutBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.cutBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Cut;
            this.cutBarButton.Id = 23;
            this.cutBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Cut_L;
            this.cutBarButton.Name = "cutBarButton";
            this.cutBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cutBarButton_Click);
            // 
            // copyBarButton
            // 
			resources.ApplyResources(this.copyBarButton, "copyBarButton");
            this.copyBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.copyBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Copy;
            this.copyBarButton.Id = 25;
            this.copyBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Copy_L;
            this.copyBarButton.Name = "copyBarButton";
            this.copyBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.copyBarButton_Click);
            // 
            // deletBarButton
            // 
			resources.ApplyResources(this.deletBarButton, "deletBarButton");
            this.deletBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.deletBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Delete;
            this.deletBarButton.Id = 26;
            this.deletBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Delete_L;
            this.deletBarButton.Name = "deletBarButton";
            this.deletBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.removeBarButton_Click);
            // 
            // bookmarkBarButton
            // 
			resources.ApplyResources(this.bookmarkBarButton, "bookmarkBarButton");
            this.bookmarkBarButton.CategoryGuid = new System.Guid("278129c6-8dc6-4c78-acc4-6c98ced1ddf2");
            this.bookmarkBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.Bookmark;
            this.bookmarkBarButton.Id = 27;
            this.bookmarkBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Bookmark_L;
            this.bookmarkBarButton.Name = "bookmarkBarButton";
            this.bookmarkBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bookmarkBarButton_Click);
            // 
            // bookmarkBackBarButton
            // 
			resources.ApplyResources(this.bookmarkBackBarButton, "bookmarkBackBarButton");
            this.bookmarkBackBarButton.CategoryGuid = new System.Guid("278129c6-8dc6-4c78-acc4-6c98ced1ddf2");
            this.bookmarkBackBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.PrevBookmark;
            this.bookmarkBackBarButton.Id = 28;
            this.bookmarkBackBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Bookmark_Prev_L;
            this.bookmarkBackBarButton.Name = "bookmarkBackBarButton";
            this.bookmarkBackBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bookmarkBackBarButton_Click);
            // 
            // bookmarkNextBarButton
            // 
			resources.ApplyResources(this.bookmarkNextBarButton, "bookmarkNextBarButton");
            this.bookmarkNextBarButton.CategoryGuid = new System.Guid("278129c6-8dc6-4c78-acc4-6c98ced1ddf2");
            this.bookmarkNextBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.NextBookmark;
            this.bookmarkNextBarButton.Id = 29;
            this.bookmarkNextBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.Bookmark_Next_L;
            this.bookmarkNextBarButton.Name = "bookmarkNextBarButton";
            this.bookmarkNextBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bookmarkNextBarButton_Click);
            // 
            // selectUnregistedBarButton
            // 
			resources.ApplyResources(this.selectUnregistedBarButton, "selectUnregistedBarButton");
            this.selectUnregistedBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.selectUnregistedBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.SelectUnregistered;
            this.selectUnregistedBarButton.Id = 33;
            this.selectUnregistedBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SelectUnregistered_L;
            this.selectUnregistedBarButton.Name = "selectUnregistedBarButton";
            this.selectUnregistedBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.selectUnregistedButtonElement_Click);
            // 
            // selectAllBarButton
            // 
			resources.ApplyResources(this.selectAllBarButton, "selectAllBarButton");
            this.selectAllBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.selectAllBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.SelectAll;
            this.selectAllBarButton.Id = 30;
            this.selectAllBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SelectAll_L;
            this.selectAllBarButton.Name = "selectAllBarButton";
            this.selectAllBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.selectAllBarButton_Click);
            // 
            // selectTitleAllBarButton
            // 
			resources.ApplyResources(this.selectTitleAllBarButton, "selectTitleAllBarButton");
            this.selectTitleAllBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.selectTitleAllBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.SelectAllTitle;
            this.selectTitleAllBarButton.Id = 31;
            this.selectTitleAllBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SelectAllTitle_L;
            this.selectTitleAllBarButton.Name = "selectTitleAllBarButton";
            this.selectTitleAllBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.selectAllTitleButtonElement_Click);
            // 
            // columnSelectBarButton
            // 
			resources.ApplyResources(this.columnSelectBarButton, "columnSelectBarButton");
            this.columnSelectBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.columnSelectBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.SelectColumn;
            this.columnSelectBarButton.Id = 32;
            this.columnSelectBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SelectColumn_L;
            this.columnSelectBarButton.Name = "columnSelectBarButton";
            this.columnSelectBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.selectColumnButtonElement_Click);
            // 
            // selectPhysicsBoneBarButton
            // 
			resources.ApplyResources(this.selectPhysicsBoneBarButton, "selectPhysicsBoneBarButton");
            this.selectPhysicsBoneBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.SelectPhysicsBone;
            this.selectPhysicsBoneBarButton.Id = 44;
            this.selectPhysicsBoneBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.SelectPhysicsBone_L;
            this.selectPhysicsBoneBarButton.Name = "selectPhysicsBoneBarButton";
            // 
            // pluginBarStripElement
            // 
            this.pluginBarStripElement.BarName = "Plugin Toolbar";
            this.pluginBarStripElement.DockCol = 1;
            this.pluginBarStripElement.DockRow = 0;
            this.pluginBarStripElement.DockStyle = DevExpress.XtraBars.BarDockStyle.Left;
            this.pluginBarStripElement.FloatLocation = new System.Drawing.Point(266, 600);
            this.pluginBarStripElement.Offset = 272;
            this.pluginBarStripElement.OptionsBar.AllowRename = true;
			resources.ApplyResources(this.pluginBarStripElement, "pluginBarStripElement");
            this.pluginBarStripElement.DockChanged += new EventHandler(barStripElement_DockChanged);
			// 
            // barDockControlTop
            // 
			this.barDockControlTop.CausesValidation = false;
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barDockControlBottom
            // 
			this.barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlLeft
            // 
			this.barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
			this.barDockControlRight.CausesValidation = false;
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // renderRightBarDockControl
            // 
			resources.ApplyResources(this.renderRightBarDockControl, "renderRightBarDockControl");
			this.renderRightBarDockControl.CausesValidation = false;
            this.renderRightBarDockControl.IsVertical = true;
            this.renderRightBarDockControl.Name = "renderRightBarDockControl";
            // 
			// exportMotionButtonItem
			// 
            resources.ApplyResources(this.exportMotionButtonItem, "exportMotionButtonItem");
            this.exportMotionButtonItem.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.exportMotionButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.ExportVMD;
            this.exportMotionButtonItem.Id = 40;
            this.exportMotionButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ExportVMD_L;
            this.exportMotionButtonItem.Name = "exportMotionButtonItem";
            this.exportMotionButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exportVmdButtonElement_Click);
			// 
			// exportPoseButtonItem
			// 
            resources.ApplyResources(this.exportPoseButtonItem, "exportPoseButtonItem");
            this.exportPoseButtonItem.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.exportPoseButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.ExportPose;
            this.exportPoseButtonItem.Id = 41;
            this.exportPoseButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ExportPose_L;
            this.exportPoseButtonItem.Name = "exportPoseButtonItem";
            this.exportPoseButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.exportPoseButtonElement_Click);
			// 
            // renderPictureBarButton
            // 
			resources.ApplyResources(this.renderPictureBarButton, "renderPictureBarButton");
            this.renderPictureBarButton.CategoryGuid = new System.Guid("64544485-6107-45dc-86ce-8c69d07d7bef");
            this.renderPictureBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.RenderToPicture;
            this.renderPictureBarButton.Id = 36;
            this.renderPictureBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.RenderToPicture_L;
            this.renderPictureBarButton.Name = "renderPictureBarButton";
            this.renderPictureBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.renderPictureButtonElement_Click);
            // 
            // reversalPasteBarButton
            // 
			resources.ApplyResources(this.reversalPasteBarButton, "reversalPasteBarButton");
            this.reversalPasteBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.reversalPasteBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.ReversalPaste;
            this.reversalPasteBarButton.Id = 37;
            this.reversalPasteBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ReversalPaste_L;
            this.reversalPasteBarButton.Name = "reversalPasteBarButton";
            this.reversalPasteBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.reversalPasteButtonElement_Click);
            // 
            // pasteOtherBoneBarButton
            // 
			resources.ApplyResources(this.pasteOtherBoneBarButton, "pasteOtherBoneBarButton");
            this.pasteOtherBoneBarButton.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.pasteOtherBoneBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.OtherFrameCopy;
            this.pasteOtherBoneBarButton.Id = 38;
            this.pasteOtherBoneBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.OtherFrameCopy_L;
            this.pasteOtherBoneBarButton.Name = "pasteOtherBoneBarButton";
            this.pasteOtherBoneBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.pasteOtherBoneButtonElement_Click);
			// 
            // removeAllBookmarkCommandBarButton
            // 
			resources.ApplyResources(this.removeAllBookmarkCommandBarButton, "removeAllBookmarkCommandBarButton");
            this.removeAllBookmarkCommandBarButton.CategoryGuid = new System.Guid("278129c6-8dc6-4c78-acc4-6c98ced1ddf2");
            this.removeAllBookmarkCommandBarButton.Glyph = global::MikuMikuMoving.Properties.Resources.BookmarkRemove;
            this.removeAllBookmarkCommandBarButton.Id = 39;
            this.removeAllBookmarkCommandBarButton.LargeGlyph = global::MikuMikuMoving.Properties.Resources.BookmarkRemove_L;
            this.removeAllBookmarkCommandBarButton.Name = "removeAllBookmarkCommandBarButton";
            this.removeAllBookmarkCommandBarButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.removeAllBookmarkCommandBarButton_Click);
            // 
            // reverseBoneButtonItem
            // 
			resources.ApplyResources(this.reverseBoneButtonItem, "reverseBoneButtonItem");
            this.reverseBoneButtonItem.CategoryGuid = new System.Guid("ca790e2a-4c15-44a2-bb12-b824de3663aa");
            this.reverseBoneButtonItem.Glyph = global::MikuMikuMoving.Properties.Resources.ReversalBoneTemp;
            this.reverseBoneButtonItem.Id = 42;
            this.reverseBoneButtonItem.LargeGlyph = global::MikuMikuMoving.Properties.Resources.ReversalBoneTemp_L;
            this.reverseBoneButtonItem.Name = "reverseBoneButtonItem";
            this.reverseBoneButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.reverseBoneButtonElement_Click);
            // 
            // bar1
            // 
            this.bar1.BarName = "EditToolbar";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(314, 487);
            this.bar1.OptionsBar.AllowRename = true;
			resources.ApplyResources(this.bar1, "bar1");
            // 
            // mainDockPanel
            // 
            this.mainDockPanel.Controls.Add(this.mainPanel);
            this.mainDockPanel.Controls.Add(this.renderRightBarDockControl);
            this.mainDockPanel.Controls.Add(this.renderLeftBarDockControl);
			resources.ApplyResources(this.mainDockPanel, "mainDockPanel");
            this.mainDockPanel.Name = "mainDockPanel";
            // 
            // TopForm
            // 
            this.AllowDrop = true;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
			resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainDockPanel);
            this.Controls.Add(this.timelinePanelContainer);
            this.Controls.Add(this.propertyDockPanel);
            this.Controls.Add(this.mainRibbon);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.KeyPreview = true;
            this.Name = "TopForm";
            this.Ribbon = this.mainRibbon;
            this.FormClosing += new FormClosingEventHandler(this.TopForm_FormClosing);
            this.ResizeEnd += new EventHandler(this.TopForm_ResizeEnd);
            this.SizeChanged += new EventHandler(this.TopForm_SizeChanged);
            this.DragDrop += new DragEventHandler(TopForm_DragDrop);
            this.DragEnter += new DragEventHandler(TopForm_DragEnter);
            this.DragOver += new DragEventHandler(TopForm_DragOver);
            this.DragLeave += new EventHandler(TopForm_DragLeave);
            this.Resize += new EventHandler(this.TopForm_Resize);
            //
            // debugEffectSplitContainer
            //
            debugEffectSplitContainer.Panel1.ResumeLayout(false);
            debugEffectSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)debugEffectSplitContainer).EndInit();
            debugEffectSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainRibbon)).EndInit();
            ((ISupportInitialize)(this.mainBackstageViewControl)).EndInit();
            this.mainBackstageViewControl.ResumeLayout(false);
            this.aboutBackstageViewClientControl.ResumeLayout(false);
            this.aboutBackstageViewClientControl.PerformLayout();
            ((ISupportInitialize)(this.langGroupControl)).EndInit();
            this.langGroupControl.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl2)).EndInit();
            ((ISupportInitialize)(this.mmmIconPictureBox)).EndInit();
            this.openBackstageViewClientControl.ResumeLayout(false);
            ((ISupportInitialize)(this.openBackstageRightPanel)).EndInit();
            this.openBackstageRightPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.openBackstageLeftPanel)).EndInit();
            this.openBackstageLeftPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.openBackstageTopPanel)).EndInit();
            this.openBackstageTopPanel.ResumeLayout(false);
            this.openBackstageTopPanel.PerformLayout();
            this.saveAsBackstageViewClientControl.ResumeLayout(false);
            ((ISupportInitialize)(this.saveAsBackstageRightPanel)).EndInit();
            this.saveAsBackstageRightPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.saveAsBackstageLeftPanel)).EndInit();
            this.saveAsBackstageLeftPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.saveAsBackstageTopPanel)).EndInit();
            this.saveAsBackstageTopPanel.ResumeLayout(false);
            this.saveAsBackstageTopPanel.PerformLayout();
            this.backupBackstageViewClientControl.ResumeLayout(false);
            ((ISupportInitialize)(this.mainGridControl)).EndInit();
            ((ISupportInitialize)(this.mainGridView)).EndInit();
            ((ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            ((ISupportInitialize)(this.repositoryItemSpinEdit2)).EndInit();
            ((ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
            ((ISupportInitialize)(this.repositoryItemSpinEdit3)).EndInit();
            ((ISupportInitialize)(this.mainApplicationMenu)).EndInit();
            ((ISupportInitialize)(this.mainDockManager)).EndInit();
            this.propertyDockPanel.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((ISupportInitialize)(this.volumePanelControl)).EndInit();
            this.volumePanelControl.ResumeLayout(false);
            this.volumePanelControl.PerformLayout();
            ((ISupportInitialize)(this.volumeTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.volumeTrackBar)).EndInit();
            ((ISupportInitialize)(this.propPanel)).EndInit();
            this.propPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.modeTabControl)).EndInit();
            this.modeTabControl.ResumeLayout(false);
            this.modelPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.motionPropPageView)).EndInit();
            this.motionPropPageView.ResumeLayout(false);
            this.modelPropPageViewPage.ResumeLayout(false);
            this.modelPropPageViewPage.PerformLayout();
            ((ISupportInitialize)(this.edgeWidthSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.modelScaleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.modelStillModeCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelPhysicsCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelAddBlendCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelShadowCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelVisibleCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelEdgeWidthTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.modelEdgeWidthTrackBar)).EndInit();
            this.bonePageViewPage.ResumeLayout(false);
            this.bonePageViewPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bonePhysicsCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bSplineCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneAngleGroupBox)).EndInit();
            this.boneAngleGroupBox.ResumeLayout(false);
            this.boneAngleGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleZSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleYSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleXSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleXTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleXTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleYTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleYTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleZTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropAngleZTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bonePositionGroupBox)).EndInit();
            this.bonePositionGroupBox.ResumeLayout(false);
            this.bonePositionGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosZSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosYSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosXSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosXTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosXTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosYTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosYTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosZTrackBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modelPropPosZTrackBar)).EndInit();
            this.morphPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.etcMorphGroupBox)).EndInit();
            this.etcMorphGroupBox.ResumeLayout(false);
            this.etcMorphGroupBox.PerformLayout();
            ((ISupportInitialize)(this.etcMorphSpinEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.morphEtcDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.etcMorphTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.etcMorphTrackBar)).EndInit();
            ((ISupportInitialize)(this.browMorphGroupBox)).EndInit();
            this.browMorphGroupBox.ResumeLayout(false);
            this.browMorphGroupBox.PerformLayout();
            ((ISupportInitialize)(this.browMorphSpinEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.morphBrowDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.browMorphTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.browMorphTrackBar)).EndInit();
            ((ISupportInitialize)(this.mouseMorphGroupBox)).EndInit();
            this.mouseMorphGroupBox.ResumeLayout(false);
            this.mouseMorphGroupBox.PerformLayout();
            ((ISupportInitialize)(this.mouseMorphSpinEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.morphMouseDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.mouseMorphTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.mouseMorphTrackBar)).EndInit();
            ((ISupportInitialize)(this.eyeMorphGroupBox)).EndInit();
            this.eyeMorphGroupBox.ResumeLayout(false);
            this.eyeMorphGroupBox.PerformLayout();
            ((ISupportInitialize)(this.eyeMorphSpinEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.morphEyeDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.eyeMorphTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.eyeMorphTrackBar)).EndInit();
            this.fingerPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.rightFingerGroupBox)).EndInit();
            this.rightFingerGroupBox.ResumeLayout(false);
            this.rightFingerGroupBox.PerformLayout();
            ((ISupportInitialize)(this.RFingerHoldTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.RFingerHoldTrackBar)).EndInit();
            ((ISupportInitialize)(this.RFingerOpenTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.RFingerOpenTrackBar)).EndInit();
            ((ISupportInitialize)(this.RFingerHalfHoldTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.RFingerHalfHoldTrackBar)).EndInit();
            ((ISupportInitialize)(this.leftFingerGroupBox)).EndInit();
            this.leftFingerGroupBox.ResumeLayout(false);
            this.leftFingerGroupBox.PerformLayout();
            ((ISupportInitialize)(this.LFingerHoldTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.LFingerHoldTrackBar)).EndInit();
            ((ISupportInitialize)(this.LFingerOpenTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.LFingerOpenTrackBar)).EndInit();
            ((ISupportInitialize)(this.LFingerHalfHoldTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.LFingerHalfHoldTrackBar)).EndInit();
            this.motionClipPropPageViewPage.ResumeLayout(false);
            this.motionClipPropPageViewPage.PerformLayout();
            ((ISupportInitialize)(this.mClipRepeatGroupBox)).EndInit();
            this.mClipRepeatGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.mClipRepeatCountSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipRepeatRadioGroup.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipWidthGroupBox)).EndInit();
            this.mClipWidthGroupBox.ResumeLayout(false);
            this.mClipWidthGroupBox.PerformLayout();
            ((ISupportInitialize)(this.mClipWidthScaleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipFrameWidthSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipWidthRadioGroup.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipWeightSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipStartFrameSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.mClipNameBox.Properties)).EndInit();
            ((ISupportInitialize)(this.modelInteropPanelControl)).EndInit();
            this.modelInteropPanelControl.ResumeLayout(false);
            ((ISupportInitialize)(this.interopPageView)).EndInit();
            this.interopPageView.ResumeLayout(false);
            this.accPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.accPropPageView)).EndInit();
            this.accPropPageView.ResumeLayout(false);
            this.accPropPageViewPage.ResumeLayout(false);
            this.accPropPageViewPage.PerformLayout();
            ((ISupportInitialize)(this.accRelatedInterpolCheckEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.relatedBoneDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.relatedModelDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.accAlphaSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accScaleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accAddBlendCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.accShadowCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.accVisibleCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.accPropScaleTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accPropScaleTrackBar)).EndInit();
            ((ISupportInitialize)(this.accPropAlphaTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accPropAlphaTrackBar)).EndInit();
            this.accBonePageViewPage.ResumeLayout(false);
            this.accBonePageViewPage.PerformLayout();
            ((ISupportInitialize)(this.bsplineAccCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.accBoneAngGroupBox)).EndInit();
            this.accBoneAngGroupBox.ResumeLayout(false);
            this.accBoneAngGroupBox.PerformLayout();
            ((ISupportInitialize)(this.accAngleZSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleYSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleXSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleXTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleXTrackBar)).EndInit();
            ((ISupportInitialize)(this.accAngleYTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleYTrackBar)).EndInit();
            ((ISupportInitialize)(this.accAngleZTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accAngleZTrackBar)).EndInit();
            ((ISupportInitialize)(this.accBonePositionGroupBox)).EndInit();
            this.accBonePositionGroupBox.ResumeLayout(false);
            this.accBonePositionGroupBox.PerformLayout();
            ((ISupportInitialize)(this.accPosZSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosYSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosXSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosXTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosXTrackBar)).EndInit();
            ((ISupportInitialize)(this.accPosYTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosYTrackBar)).EndInit();
            ((ISupportInitialize)(this.accPosZTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.accPosZTrackBar)).EndInit();
            ((ISupportInitialize)(this.accInteropPanel)).EndInit();
            this.accInteropPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.accInteropPageView)).EndInit();
            this.accInteropPageView.ResumeLayout(false);
            this.cameraPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.camPropertyPageView)).EndInit();
            this.camPropertyPageView.ResumeLayout(false);
            this.cameraPropPageViewPage.ResumeLayout(false);
            this.cameraPropPageViewPage.PerformLayout();
            ((ISupportInitialize)(this.distGroupBox)).EndInit();
            this.distGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.camDistSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camAngleGroupBox)).EndInit();
            this.camAngleGroupBox.ResumeLayout(false);
            this.camAngleGroupBox.PerformLayout();
            ((ISupportInitialize)(this.camZAngleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camYAngleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camXAngleSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camPositionGroupBox)).EndInit();
            this.camPositionGroupBox.ResumeLayout(false);
            this.camPositionGroupBox.PerformLayout();
            ((ISupportInitialize)(this.camZPosSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camYPosSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camXPosSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camPropFovSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camSplineCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.camPropFovTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.camPropFovTrackBar)).EndInit();
            this.camPropDataPageViewPage.ResumeLayout(false);
            this.camPropDataPageViewPage.PerformLayout();
            ((ISupportInitialize)(this.camAlphaSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.camPerspectiveCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.camEffectCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.camEnableCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.camRelatedGroupBox)).EndInit();
            this.camRelatedGroupBox.ResumeLayout(false);
            this.camRelatedGroupBox.PerformLayout();
            ((ISupportInitialize)(this.camRelatedBoneDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.camRelatedModelDropDownList.Properties)).EndInit();
            ((ISupportInitialize)(this.dynamicFovGroupBox)).EndInit();
            this.dynamicFovGroupBox.ResumeLayout(false);
            this.dynamicFovGroupBox.PerformLayout();
            ((ISupportInitialize)(this.dfCoefficientSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.dfRateSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.dynamicFovCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.dfRateSlideBar.Properties)).EndInit();
            ((ISupportInitialize)(this.dfRateSlideBar)).EndInit();
            ((ISupportInitialize)(this.dfCoefficientSlideBar.Properties)).EndInit();
            ((ISupportInitialize)(this.dfCoefficientSlideBar)).EndInit();
            ((ISupportInitialize)(this.camAlphaSlideBar.Properties)).EndInit();
            ((ISupportInitialize)(this.camAlphaSlideBar)).EndInit();
            this.lightPropPageViewPage.ResumeLayout(false);
            ((ISupportInitialize)(this.lightPropGroupBox)).EndInit();
            this.lightPropGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.lightPropEnableCheckBox.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropPositionGroupBox)).EndInit();
            this.lightPropPositionGroupBox.ResumeLayout(false);
            this.lightPropPositionGroupBox.PerformLayout();
            ((ISupportInitialize)(this.lightPosZSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPosYSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPosXSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropXTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropXTrackBar)).EndInit();
            ((ISupportInitialize)(this.lightPropYTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropYTrackBar)).EndInit();
            ((ISupportInitialize)(this.lightPropZTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropZTrackBar)).EndInit();
            ((ISupportInitialize)(this.lightPropColorGroupBox)).EndInit();
            this.lightPropColorGroupBox.ResumeLayout(false);
            this.lightPropColorGroupBox.PerformLayout();
            ((ISupportInitialize)(this.lightBSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightGSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightRSpinEditor.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropRedTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropRedTrackBar)).EndInit();
            ((ISupportInitialize)(this.lightPropGreenTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropGreenTrackBar)).EndInit();
            ((ISupportInitialize)(this.lightPropBlueTrackBar.Properties)).EndInit();
            ((ISupportInitialize)(this.lightPropBlueTrackBar)).EndInit();
            this.selfShadowPageViewPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gravityGroupBox)).EndInit();
            this.gravityGroupBox.ResumeLayout(false);
            this.gravityGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.noiseCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gravitySpinEditor.Properties)).EndInit();
        }
	}
}
