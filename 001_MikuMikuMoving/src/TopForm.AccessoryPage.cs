/*
 * Sets up the accessory property, bone-offset and interpolation panels and part of the camera
 * page, wiring control events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;

/// <summary>
/// メインフォーム
/// </summary>
namespace MikuMikuMoving {
	partial class TopForm {

        /// <summary>
        /// Decimal arrays: 65536 sets scale 1 (1 becomes 0.1), 262144 sets scale 4, and -2147483648
        /// makes the value negative.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            resources.ApplyResources(this.accFlowLayoutPanel, "accFlowLayoutPanel");
            this.accFlowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.accFlowLayoutPanel.Name = "accFlowLayoutPanel";
            resources.ApplyResources(this.accPropPageView, "accPropPageView");
            this.accPropPageView.Name = "accPropPageView";
            this.accPropPageView.SelectedTabPage = this.accPropPageViewPage;
            this.accPropPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.accPropPageViewPage,
            this.accBonePageViewPage});
            this.accPropPageViewPage.Controls.Add(this.accRelatedInterpolCheckEdit);
            this.accPropPageViewPage.Controls.Add(this.relatedBoneDropDownList);
            this.accPropPageViewPage.Controls.Add(this.relatedModelDropDownList);
            this.accPropPageViewPage.Controls.Add(this.relatedModelLabel);
            this.accPropPageViewPage.Controls.Add(this.accRelBoneLabel);
            this.accPropPageViewPage.Controls.Add(this.accInfoButton);
            this.accPropPageViewPage.Controls.Add(this.accAlphaSpinEditor);
            this.accPropPageViewPage.Controls.Add(this.accAlphaLabel);
            this.accPropPageViewPage.Controls.Add(this.accScaleSpinEditor);
            this.accPropPageViewPage.Controls.Add(this.accScalingLabel);
            this.accPropPageViewPage.Controls.Add(this.accAddBlendCheckBox);
            this.accPropPageViewPage.Controls.Add(this.accShadowCheckBox);
            this.accPropPageViewPage.Controls.Add(this.accVisibleCheckBox);
            this.accPropPageViewPage.Controls.Add(this.accPropScaleTrackBar);
            this.accPropPageViewPage.Controls.Add(this.accPropAlphaTrackBar);
            this.accPropPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.Property;
            this.accPropPageViewPage.Name = "accPropPageViewPage";
            resources.ApplyResources(this.accPropPageViewPage, "accPropPageViewPage");
            resources.ApplyResources(this.accRelatedInterpolCheckEdit, "accRelatedInterpolCheckEdit");
            this.accRelatedInterpolCheckEdit.MenuManager = this.mainRibbon;
            this.accRelatedInterpolCheckEdit.Name = "accRelatedInterpolCheckEdit";
            this.accRelatedInterpolCheckEdit.Properties.Caption = resources.GetString("accRelatedInterpolCheckEdit.Properties.Caption");
            this.accRelatedInterpolCheckEdit.CheckedChanged += new System.EventHandler(this.accCheckBox_ToggleStateChanged);
            resources.ApplyResources(this.relatedBoneDropDownList, "relatedBoneDropDownList");
            this.relatedBoneDropDownList.MenuManager = this.mainRibbon;
            this.relatedBoneDropDownList.Name = "relatedBoneDropDownList";
            this.relatedBoneDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("relatedBoneDropDownList.Properties.Buttons"))))});
            this.relatedBoneDropDownList.Properties.DropDownRows = 20;
            this.relatedBoneDropDownList.SelectedIndexChanged += new System.EventHandler(this.relatedBoneDropDownList_SelectedIndexChanged);
            resources.ApplyResources(this.relatedModelDropDownList, "relatedModelDropDownList");
            this.relatedModelDropDownList.MenuManager = this.mainRibbon;
            this.relatedModelDropDownList.Name = "relatedModelDropDownList";
            this.relatedModelDropDownList.Properties.AutoComplete = false;
            this.relatedModelDropDownList.Properties.AutoHeight = ((bool)(resources.GetObject("relatedModelDropDownList.Properties.AutoHeight")));
            this.relatedModelDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("relatedModelDropDownList.Properties.Buttons"))))});
            this.relatedModelDropDownList.SelectedIndexChanged += new System.EventHandler(this.relatedModelDropDownList_SelectedIndexChanged);
            this.relatedModelLabel.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("relatedModelLabel.Appearance.Font")));
            resources.ApplyResources(this.relatedModelLabel, "relatedModelLabel");
            this.relatedModelLabel.Name = "relatedModelLabel";
            resources.ApplyResources(this.accRelBoneLabel, "accRelBoneLabel");
            this.accRelBoneLabel.Name = "accRelBoneLabel";
            this.accInfoButton.Image = global::MikuMikuMoving.Properties.Resources.InfoButton_s;
            this.accInfoButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.accInfoButton, "accInfoButton");
            this.accInfoButton.Name = "accInfoButton";
            this.accInfoButton.Click += new System.EventHandler(this.modelInfoButton_Click);
            resources.ApplyResources(this.accAlphaSpinEditor, "accAlphaSpinEditor");
            this.accAlphaSpinEditor.MenuManager = this.mainRibbon;
            this.accAlphaSpinEditor.Name = "accAlphaSpinEditor";
            this.accAlphaSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.accAlphaSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accAlphaSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accAlphaSpinEditor.Properties.Buttons"))))});
            this.accAlphaSpinEditor.Properties.DisplayFormat.FormatString = "0.00###";
            this.accAlphaSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accAlphaSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accAlphaSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accAlphaSpinEditor.Properties.Mask.EditMask = resources.GetString("accAlphaSpinEditor.Properties.Mask.EditMask");
            this.accAlphaSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.accAlphaSpinEditor.EditValueChanged += new System.EventHandler(this.accAlphaSpinEditor_ValueChanged);
            resources.ApplyResources(this.accAlphaLabel, "accAlphaLabel");
            this.accAlphaLabel.Name = "accAlphaLabel";
            resources.ApplyResources(this.accScaleSpinEditor, "accScaleSpinEditor");
            this.accScaleSpinEditor.MenuManager = this.mainRibbon;
            this.accScaleSpinEditor.Name = "accScaleSpinEditor";
            this.accScaleSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.accScaleSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accScaleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accScaleSpinEditor.Properties.Buttons"))))});
            this.accScaleSpinEditor.Properties.DisplayFormat.FormatString = "####0.000#####";
            this.accScaleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accScaleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accScaleSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accScaleSpinEditor.Properties.Mask.EditMask = resources.GetString("accScaleSpinEditor.Properties.Mask.EditMask");
            this.accScaleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.accScaleSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            262144});
            this.accScaleSpinEditor.EditValueChanged += new System.EventHandler(this.accScaleSpinEditor_ValueChanged);
            resources.ApplyResources(this.accScalingLabel, "accScalingLabel");
            this.accScalingLabel.Name = "accScalingLabel";
            resources.ApplyResources(this.accAddBlendCheckBox, "accAddBlendCheckBox");
            this.accAddBlendCheckBox.MenuManager = this.mainRibbon;
            this.accAddBlendCheckBox.Name = "accAddBlendCheckBox";
            this.accAddBlendCheckBox.Properties.Caption = resources.GetString("accAddBlendCheckBox.Properties.Caption");
            this.accAddBlendCheckBox.CheckedChanged += new System.EventHandler(this.accCheckBox_ToggleStateChanged);
            resources.ApplyResources(this.accShadowCheckBox, "accShadowCheckBox");
            this.accShadowCheckBox.MenuManager = this.mainRibbon;
            this.accShadowCheckBox.Name = "accShadowCheckBox";
            this.accShadowCheckBox.Properties.Caption = resources.GetString("accShadowCheckBox.Properties.Caption");
            this.accShadowCheckBox.CheckedChanged += new System.EventHandler(this.accCheckBox_ToggleStateChanged);
            resources.ApplyResources(this.accVisibleCheckBox, "accVisibleCheckBox");
            this.accVisibleCheckBox.MenuManager = this.mainRibbon;
            this.accVisibleCheckBox.Name = "accVisibleCheckBox";
            this.accVisibleCheckBox.Properties.Caption = resources.GetString("accVisibleCheckBox.Properties.Caption");
            this.accVisibleCheckBox.CheckedChanged += new System.EventHandler(this.accCheckBox_ToggleStateChanged);
            resources.ApplyResources(this.accPropScaleTrackBar, "accPropScaleTrackBar");
            this.accPropScaleTrackBar.MenuManager = this.mainRibbon;
            this.accPropScaleTrackBar.Name = "accPropScaleTrackBar";
            this.accPropScaleTrackBar.Properties.AutoSize = false;
            this.accPropScaleTrackBar.Properties.HighlightSelectedRange = false;
            this.accPropScaleTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accPropScaleTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accPropScaleTrackBar.Properties.LargeChange = 10;
            this.accPropScaleTrackBar.Properties.Maximum = 1000;
            this.accPropScaleTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accPropScaleTrackBar.Value = 100;
            this.accPropScaleTrackBar.EditValueChanged += new System.EventHandler(this.accPropScaleTrackBar_ValueChanged);
            resources.ApplyResources(this.accPropAlphaTrackBar, "accPropAlphaTrackBar");
            this.accPropAlphaTrackBar.MenuManager = this.mainRibbon;
            this.accPropAlphaTrackBar.Name = "accPropAlphaTrackBar";
            this.accPropAlphaTrackBar.Properties.AutoSize = false;
            this.accPropAlphaTrackBar.Properties.HighlightSelectedRange = false;
            this.accPropAlphaTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accPropAlphaTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accPropAlphaTrackBar.Properties.LargeChange = 10;
            this.accPropAlphaTrackBar.Properties.Maximum = 100;
            this.accPropAlphaTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accPropAlphaTrackBar.Value = 100;
            this.accPropAlphaTrackBar.EditValueChanged += new System.EventHandler(this.accPropAlphaTrackBar_ValueChanged);
            // 
            // accBonePageViewPage
            // 
            this.accBonePageViewPage.Controls.Add(this.bsplineAccCheckBox);
            this.accBonePageViewPage.Controls.Add(this.splineAccLabel);
            this.accBonePageViewPage.Controls.Add(this.accBoneAngGroupBox);
            this.accBonePageViewPage.Controls.Add(this.accBonePositionGroupBox);
            this.accBonePageViewPage.Image = global::MikuMikuMoving.Properties.Resources.DispBoneMarker;
            this.accBonePageViewPage.Name = "accBonePageViewPage";
            resources.ApplyResources(this.accBonePageViewPage, "accBonePageViewPage");
            resources.ApplyResources(this.bsplineAccCheckBox, "bsplineAccCheckBox");
            this.bsplineAccCheckBox.MenuManager = this.mainRibbon;
            this.bsplineAccCheckBox.Name = "bsplineAccCheckBox";
            this.bsplineAccCheckBox.Properties.Caption = resources.GetString("bsplineAccCheckBox.Properties.Caption");
            this.bsplineAccCheckBox.CheckedChanged += new System.EventHandler(this.bsplineAccCheckBox_ToggleStateChanged);
            resources.ApplyResources(this.splineAccLabel, "splineAccLabel");
            this.splineAccLabel.Name = "splineAccLabel";
            this.accBoneAngGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            this.accBoneAngGroupBox.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accBoneAngGroupBox.CaptionLocation = DevExpress.Utils.Locations.Top;
            this.accBoneAngGroupBox.Controls.Add(this.accZAngButton);
            this.accBoneAngGroupBox.Controls.Add(this.accYAngButton);
            this.accBoneAngGroupBox.Controls.Add(this.accXAngButton);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleZSpinEditor);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleYSpinEditor);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleXSpinEditor);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleXTrackBar);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleYTrackBar);
            this.accBoneAngGroupBox.Controls.Add(this.accAngleZTrackBar);
            resources.ApplyResources(this.accBoneAngGroupBox, "accBoneAngGroupBox");
            this.accBoneAngGroupBox.Name = "accBoneAngGroupBox";
            resources.ApplyResources(this.accZAngButton, "accZAngButton");
            this.accZAngButton.Name = "accZAngButton";
            this.accZAngButton.Click += new System.EventHandler(this.accZAngButton_Click);
            resources.ApplyResources(this.accYAngButton, "accYAngButton");
            this.accYAngButton.Name = "accYAngButton";
            this.accYAngButton.Click += new System.EventHandler(this.accYAngButton_Click);
            resources.ApplyResources(this.accXAngButton, "accXAngButton");
            this.accXAngButton.Name = "accXAngButton";
            this.accXAngButton.Click += new System.EventHandler(this.accXAngButton_Click);
            resources.ApplyResources(this.accAngleZSpinEditor, "accAngleZSpinEditor");
            this.accAngleZSpinEditor.MenuManager = this.mainRibbon;
            this.accAngleZSpinEditor.Name = "accAngleZSpinEditor";
            this.accAngleZSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accAngleZSpinEditor.Properties.Appearance.Font")));
            this.accAngleZSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accAngleZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accAngleZSpinEditor.Properties.Buttons"))))});
            this.accAngleZSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accAngleZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accAngleZSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accAngleZSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accAngleZSpinEditor.Properties.Mask.EditMask = resources.GetString("accAngleZSpinEditor.Properties.Mask.EditMask");
            this.accAngleZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.accAngleZSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.accAngleZSpinEditor.EditValueChanged += new System.EventHandler(this.accAngleZSpinEditor_ValueChanged);
            resources.ApplyResources(this.accAngleYSpinEditor, "accAngleYSpinEditor");
            this.accAngleYSpinEditor.MenuManager = this.mainRibbon;
            this.accAngleYSpinEditor.Name = "accAngleYSpinEditor";
            this.accAngleYSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accAngleYSpinEditor.Properties.Appearance.Font")));
            this.accAngleYSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accAngleYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accAngleYSpinEditor.Properties.Buttons"))))});
            this.accAngleYSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accAngleYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accAngleYSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accAngleYSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accAngleYSpinEditor.Properties.Mask.EditMask = resources.GetString("accAngleYSpinEditor.Properties.Mask.EditMask");
            this.accAngleYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.accAngleYSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.accAngleYSpinEditor.EditValueChanged += new System.EventHandler(this.accAngleYSpinEditor_ValueChanged);
            resources.ApplyResources(this.accAngleXSpinEditor, "accAngleXSpinEditor");
            this.accAngleXSpinEditor.MenuManager = this.mainRibbon;
            this.accAngleXSpinEditor.Name = "accAngleXSpinEditor";
            this.accAngleXSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accAngleXSpinEditor.Properties.Appearance.Font")));
            this.accAngleXSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accAngleXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accAngleXSpinEditor.Properties.Buttons"))))});
            this.accAngleXSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accAngleXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accAngleXSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accAngleXSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accAngleXSpinEditor.Properties.Mask.EditMask = resources.GetString("accAngleXSpinEditor.Properties.Mask.EditMask");
            this.accAngleXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.accAngleXSpinEditor.Properties.MinValue = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.accAngleXSpinEditor.EditValueChanged += new System.EventHandler(this.accAngleXSpinEditor_ValueChanged);
            resources.ApplyResources(this.accAngleXTrackBar, "accAngleXTrackBar");
            this.accAngleXTrackBar.MenuManager = this.mainRibbon;
            this.accAngleXTrackBar.Name = "accAngleXTrackBar";
            this.accAngleXTrackBar.Properties.AutoSize = false;
            this.accAngleXTrackBar.Properties.HighlightSelectedRange = false;
            this.accAngleXTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accAngleXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accAngleXTrackBar.Properties.LargeChange = 500;
            this.accAngleXTrackBar.Properties.Maximum = 36000;
            this.accAngleXTrackBar.Properties.Minimum = -36000;
            this.accAngleXTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accAngleXTrackBar.Value = -36000;
            this.accAngleXTrackBar.EditValueChanged += new System.EventHandler(this.accAngleXTrackBar_ValueChanged);
            resources.ApplyResources(this.accAngleYTrackBar, "accAngleYTrackBar");
            this.accAngleYTrackBar.MenuManager = this.mainRibbon;
            this.accAngleYTrackBar.Name = "accAngleYTrackBar";
            this.accAngleYTrackBar.Properties.AutoSize = false;
            this.accAngleYTrackBar.Properties.HighlightSelectedRange = false;
            this.accAngleYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accAngleYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accAngleYTrackBar.Properties.LargeChange = 500;
            this.accAngleYTrackBar.Properties.Maximum = 36000;
            this.accAngleYTrackBar.Properties.Minimum = -36000;
            this.accAngleYTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accAngleYTrackBar.Value = -36000;
            this.accAngleYTrackBar.EditValueChanged += new System.EventHandler(this.accAngleYTrackBar_ValueChanged);
            resources.ApplyResources(this.accAngleZTrackBar, "accAngleZTrackBar");
            this.accAngleZTrackBar.MenuManager = this.mainRibbon;
            this.accAngleZTrackBar.Name = "accAngleZTrackBar";
            this.accAngleZTrackBar.Properties.AutoSize = false;
            this.accAngleZTrackBar.Properties.HighlightSelectedRange = false;
            this.accAngleZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accAngleZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accAngleZTrackBar.Properties.LargeChange = 500;
            this.accAngleZTrackBar.Properties.Maximum = 36000;
            this.accAngleZTrackBar.Properties.Minimum = -36000;
            this.accAngleZTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accAngleZTrackBar.Value = -36000;
            this.accAngleZTrackBar.EditValueChanged += new System.EventHandler(this.accAngleZTrackBar_ValueChanged);
            this.accBonePositionGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            this.accBonePositionGroupBox.AppearanceCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accBonePositionGroupBox.CaptionLocation = DevExpress.Utils.Locations.Top;
            this.accBonePositionGroupBox.Controls.Add(this.accZPosZeroButton);
            this.accBonePositionGroupBox.Controls.Add(this.accYPosZeroButton);
            this.accBonePositionGroupBox.Controls.Add(this.accXPosZeroButton);
            this.accBonePositionGroupBox.Controls.Add(this.accPosZSpinEditor);
            this.accBonePositionGroupBox.Controls.Add(this.accPosYSpinEditor);
            this.accBonePositionGroupBox.Controls.Add(this.accPosXSpinEditor);
            this.accBonePositionGroupBox.Controls.Add(this.accPosXTrackBar);
            this.accBonePositionGroupBox.Controls.Add(this.accPosYTrackBar);
            this.accBonePositionGroupBox.Controls.Add(this.accPosZTrackBar);
            resources.ApplyResources(this.accBonePositionGroupBox, "accBonePositionGroupBox");
            this.accBonePositionGroupBox.Name = "accBonePositionGroupBox";
            resources.ApplyResources(this.accZPosZeroButton, "accZPosZeroButton");
            this.accZPosZeroButton.Name = "accZPosZeroButton";
            this.accZPosZeroButton.Click += new System.EventHandler(this.accZPosButton_Click);
            resources.ApplyResources(this.accYPosZeroButton, "accYPosZeroButton");
            this.accYPosZeroButton.Name = "accYPosZeroButton";
            this.accYPosZeroButton.Click += new System.EventHandler(this.accYPosButton_Click);
            resources.ApplyResources(this.accXPosZeroButton, "accXPosZeroButton");
            this.accXPosZeroButton.Name = "accXPosZeroButton";
            this.accXPosZeroButton.Click += new System.EventHandler(this.accXPosButton_Click);
            resources.ApplyResources(this.accPosZSpinEditor, "accPosZSpinEditor");
            this.accPosZSpinEditor.MenuManager = this.mainRibbon;
            this.accPosZSpinEditor.Name = "accPosZSpinEditor";
            this.accPosZSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accPosZSpinEditor.Properties.Appearance.Font")));
            this.accPosZSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accPosZSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accPosZSpinEditor.Properties.Buttons"))))});
            this.accPosZSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accPosZSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accPosZSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accPosZSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accPosZSpinEditor.Properties.Mask.EditMask = resources.GetString("accPosZSpinEditor.Properties.Mask.EditMask");
            this.accPosZSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.accPosZSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});
            this.accPosZSpinEditor.EditValueChanged += new System.EventHandler(this.accPosZSpinEditor_ValueChanged);
            resources.ApplyResources(this.accPosYSpinEditor, "accPosYSpinEditor");
            this.accPosYSpinEditor.MenuManager = this.mainRibbon;
            this.accPosYSpinEditor.Name = "accPosYSpinEditor";
            this.accPosYSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accPosYSpinEditor.Properties.Appearance.Font")));
            this.accPosYSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accPosYSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accPosYSpinEditor.Properties.Buttons"))))});
            this.accPosYSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accPosYSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accPosYSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accPosYSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accPosYSpinEditor.Properties.Mask.EditMask = resources.GetString("accPosYSpinEditor.Properties.Mask.EditMask");
            this.accPosYSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.accPosYSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});
            this.accPosYSpinEditor.EditValueChanged += new System.EventHandler(this.accPosYSpinEditor_ValueChanged);
            resources.ApplyResources(this.accPosXSpinEditor, "accPosXSpinEditor");
            this.accPosXSpinEditor.MenuManager = this.mainRibbon;
            this.accPosXSpinEditor.Name = "accPosXSpinEditor";
            this.accPosXSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("accPosXSpinEditor.Properties.Appearance.Font")));
            this.accPosXSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.accPosXSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("accPosXSpinEditor.Properties.Buttons"))))});
            this.accPosXSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            this.accPosXSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.accPosXSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.accPosXSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.accPosXSpinEditor.Properties.Mask.EditMask = resources.GetString("accPosXSpinEditor.Properties.Mask.EditMask");
            this.accPosXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.accPosXSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});
            this.accPosXSpinEditor.EditValueChanged += new System.EventHandler(this.accPosXSpinEditor_ValueChanged);
            resources.ApplyResources(this.accPosXTrackBar, "accPosXTrackBar");
            this.accPosXTrackBar.MenuManager = this.mainRibbon;
            this.accPosXTrackBar.Name = "accPosXTrackBar";
            this.accPosXTrackBar.Properties.AutoSize = false;
            this.accPosXTrackBar.Properties.HighlightSelectedRange = false;
            this.accPosXTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accPosXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accPosXTrackBar.Properties.LargeChange = 50;
            this.accPosXTrackBar.Properties.Maximum = 2000;
            this.accPosXTrackBar.Properties.Minimum = -2000;
            this.accPosXTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accPosXTrackBar.Value = -2000;
            this.accPosXTrackBar.EditValueChanged += new System.EventHandler(this.accPosXTrackBar_ValueChanged);
            resources.ApplyResources(this.accPosYTrackBar, "accPosYTrackBar");
            this.accPosYTrackBar.MenuManager = this.mainRibbon;
            this.accPosYTrackBar.Name = "accPosYTrackBar";
            this.accPosYTrackBar.Properties.AutoSize = false;
            this.accPosYTrackBar.Properties.HighlightSelectedRange = false;
            this.accPosYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accPosYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accPosYTrackBar.Properties.LargeChange = 50;
            this.accPosYTrackBar.Properties.Maximum = 2000;
            this.accPosYTrackBar.Properties.Minimum = -2000;
            this.accPosYTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accPosYTrackBar.Value = -2000;
            this.accPosYTrackBar.EditValueChanged += new System.EventHandler(this.accPosYTrackBar_ValueChanged);
            resources.ApplyResources(this.accPosZTrackBar, "accPosZTrackBar");
            this.accPosZTrackBar.MenuManager = this.mainRibbon;
            this.accPosZTrackBar.Name = "accPosZTrackBar";
            this.accPosZTrackBar.Properties.AutoSize = false;
            this.accPosZTrackBar.Properties.HighlightSelectedRange = false;
            this.accPosZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.accPosZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.accPosZTrackBar.Properties.LargeChange = 50;
            this.accPosZTrackBar.Properties.Maximum = 2000;
            this.accPosZTrackBar.Properties.Minimum = -2000;
            this.accPosZTrackBar.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.accPosZTrackBar.Value = -2000;
            this.accPosZTrackBar.EditValueChanged += new System.EventHandler(this.accPosZTrackBar_ValueChanged);
            // 
            // accInteropPanel
            // 
            this.accInteropPanel.Controls.Add(this.allCopyAccInteropButton);
            this.accInteropPanel.Controls.Add(this.accInteropPageView);
            this.accInteropPanel.Controls.Add(this.pasteAccInteropButton);
            this.accInteropPanel.Controls.Add(this.accInterop01Button);
            this.accInteropPanel.Controls.Add(this.copyAccInteropButton);
            this.accInteropPanel.Controls.Add(this.accInterop02Button);
            this.accInteropPanel.Controls.Add(this.copyAllAccInterpolButton);
            this.accInteropPanel.Controls.Add(this.accInterop03Button);
            this.accInteropPanel.Controls.Add(this.accSettingInteropButton);
            this.accInteropPanel.Controls.Add(this.accInterop04Button);
            this.accInteropPanel.Controls.Add(this.initAccInteropButton);
            this.accInteropPanel.Controls.Add(this.accInterop05Button);
            this.accInteropPanel.Controls.Add(this.accInterop06Button);
            resources.ApplyResources(this.accInteropPanel, "accInteropPanel");
            this.accInteropPanel.Name = "accInteropPanel";
            this.allCopyAccInteropButton.Image = Properties.Resources.AllInterop;
            this.allCopyAccInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.allCopyAccInteropButton, "allCopyAccInteropButton");
            this.allCopyAccInteropButton.Name = "allCopyAccInteropButton";
            this.allCopyAccInteropButton.Click += new System.EventHandler(this.allCopyInteropButton_Click);
            resources.ApplyResources(this.accInteropPageView, "accInteropPageView");
            this.accInteropPageView.Name = "accInteropPageView";
            this.accInteropPageView.SelectedTabPage = this.rAccInteropPageViewPage;
            this.accInteropPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.rAccInteropPageViewPage,
            this.xAccInteropPageViewPage,
            this.yAccInteropPageViewPage,
            this.zAccInteropPageViewPage});
            this.accInteropPageView.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.accInteropPageView_SelectedTabPageChanged);
            this.rAccInteropPageViewPage.Name = "rAccInteropPageViewPage";
            resources.ApplyResources(this.rAccInteropPageViewPage, "rAccInteropPageViewPage");
            this.xAccInteropPageViewPage.Name = "xAccInteropPageViewPage";
            resources.ApplyResources(this.xAccInteropPageViewPage, "xAccInteropPageViewPage");
            this.yAccInteropPageViewPage.Name = "yAccInteropPageViewPage";
            resources.ApplyResources(this.yAccInteropPageViewPage, "yAccInteropPageViewPage");
            this.zAccInteropPageViewPage.Name = "zAccInteropPageViewPage";
            resources.ApplyResources(this.zAccInteropPageViewPage, "zAccInteropPageViewPage");
            this.pasteAccInteropButton.Image = Properties.Resources.Paste_s;
            this.pasteAccInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.pasteAccInteropButton, "pasteAccInteropButton");
            this.pasteAccInteropButton.Name = "pasteAccInteropButton";
            this.pasteAccInteropButton.Click += new System.EventHandler(this.pasteInteropButton_Click);
            resources.ApplyResources(this.accInterop01Button, "accInterop01Button");
            this.accInterop01Button.Name = "accInterop01Button";
            this.accInterop01Button.Click += new System.EventHandler(this.accInterop01Button_Click);
            this.copyAccInteropButton.Image = Properties.Resources.Copy_s;
            this.copyAccInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.copyAccInteropButton, "copyAccInteropButton");
            this.copyAccInteropButton.Name = "copyAccInteropButton";
            this.copyAccInteropButton.Click += new System.EventHandler(this.copyInteropButton_Click);
            resources.ApplyResources(this.accInterop02Button, "accInterop02Button");
            this.accInterop02Button.Name = "accInterop02Button";
            this.accInterop02Button.Click += new System.EventHandler(this.accInterop02Button_Click);
            this.copyAllAccInterpolButton.Image = Properties.Resources.CopyAll;
            this.copyAllAccInterpolButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.copyAllAccInterpolButton, "copyAllAccInterpolButton");
            this.copyAllAccInterpolButton.Name = "copyAllAccInterpolButton";
            this.copyAllAccInterpolButton.Click += new System.EventHandler(this.copyAllInterpolButton_Click);
            resources.ApplyResources(this.accInterop03Button, "accInterop03Button");
            this.accInterop03Button.Name = "accInterop03Button";
            this.accInterop03Button.Click += new System.EventHandler(this.accInterop03Button_Click);
            this.accSettingInteropButton.Image = Properties.Resources.InteropSetting;
            this.accSettingInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.accSettingInteropButton, "accSettingInteropButton");
            this.accSettingInteropButton.Name = "accSettingInteropButton";
            this.accSettingInteropButton.Click += new System.EventHandler(this.modelSettingInteropButton_Click);
            resources.ApplyResources(this.accInterop04Button, "accInterop04Button");
            this.accInterop04Button.Name = "accInterop04Button";
            this.accInterop04Button.Click += new System.EventHandler(this.accInterop04Button_Click);
            this.initAccInteropButton.Image = Properties.Resources.InitInterop;
            this.initAccInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.initAccInteropButton, "initAccInteropButton");
            this.initAccInteropButton.Name = "initAccInteropButton";
            this.initAccInteropButton.Click += new System.EventHandler(this.initInteropButton_Click);
            resources.ApplyResources(this.accInterop05Button, "accInterop05Button");
            this.accInterop05Button.Name = "accInterop05Button";
            this.accInterop05Button.Click += new System.EventHandler(this.accInterop05Button_Click);
            resources.ApplyResources(this.accInterop06Button, "accInterop06Button");
            this.accInterop06Button.Name = "accInterop06Button";
            this.accInterop06Button.Click += new System.EventHandler(this.accInterop06Button_Click);
            // 
            // cameraPageViewPage
            // 
            this.cameraPageViewPage.Controls.Add(this.camPropertyPageView);
            this.cameraPageViewPage.Controls.Add(this.panelControl1);
            this.cameraPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.CameraTab;
            this.cameraPageViewPage.Name = "cameraPageViewPage";
            resources.ApplyResources(this.cameraPageViewPage, "cameraPageViewPage");
            resources.ApplyResources(this.camPropertyPageView, "camPropertyPageView");
            this.camPropertyPageView.Name = "camPropertyPageView";
            this.camPropertyPageView.SelectedTabPage = this.cameraPropPageViewPage;
            this.camPropertyPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.cameraPropPageViewPage,
            this.camPropDataPageViewPage,
            this.lightPropPageViewPage,
            this.selfShadowPageViewPage,
            this.filterPageViewPage});
            this.camPropertyPageView.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.camPropertyPageView_SelectedPageChanged);
            this.cameraPropPageViewPage.Controls.Add(this.distGroupBox);
            this.cameraPropPageViewPage.Controls.Add(this.camAngleGroupBox);
            this.cameraPropPageViewPage.Controls.Add(this.camPositionGroupBox);
            this.cameraPropPageViewPage.Controls.Add(this.camPropFovSpinEditor);
            this.cameraPropPageViewPage.Controls.Add(this.fovLabel);
            this.cameraPropPageViewPage.Controls.Add(this.camSplineCheckBox);
            this.cameraPropPageViewPage.Controls.Add(this.camPropFovTrackBar);
            this.cameraPropPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.CameraProperty;
            this.cameraPropPageViewPage.Name = "cameraPropPageViewPage";
            resources.ApplyResources(this.cameraPropPageViewPage, "cameraPropPageViewPage");
            this.distGroupBox.Controls.Add(this.camDistSpinEditor);
            resources.ApplyResources(this.distGroupBox, "distGroupBox");
            this.distGroupBox.Name = "distGroupBox";
            resources.ApplyResources(this.camDistSpinEditor, "camDistSpinEditor");
            this.camDistSpinEditor.MenuManager = this.mainRibbon;
            this.camDistSpinEditor.Name = "camDistSpinEditor";
            this.camDistSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("camDistSpinEditor.Properties.Appearance.Font")));
            this.camDistSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camDistSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("camDistSpinEditor.Properties.Buttons"))))});
            this.camDistSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.camDistSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.camDistSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.camDistSpinEditor.Properties.Mask.EditMask = resources.GetString("camDistSpinEditor.Properties.Mask.EditMask");
            this.camDistSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.camDistSpinEditor.Properties.MinValue = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this.camDistSpinEditor.EditValueChanged += new System.EventHandler(this.camDistSpinEditor_ValueChanged);
            this.camAngleGroupBox.Controls.Add(this.camZAngLabel);
            this.camAngleGroupBox.Controls.Add(this.camZAngleSpinEditor);
            this.camAngleGroupBox.Controls.Add(this.camYAngLabel);
            this.camAngleGroupBox.Controls.Add(this.camYAngleSpinEditor);
            this.camAngleGroupBox.Controls.Add(this.camXAngLabel);
            this.camAngleGroupBox.Controls.Add(this.camXAngleSpinEditor);
            resources.ApplyResources(this.camAngleGroupBox, "camAngleGroupBox");
            this.camAngleGroupBox.Name = "camAngleGroupBox";
            resources.ApplyResources(this.camZAngLabel, "camZAngLabel");
            this.camZAngLabel.Name = "camZAngLabel";
            resources.ApplyResources(this.camZAngleSpinEditor, "camZAngleSpinEditor");
            this.camZAngleSpinEditor.MenuManager = this.mainRibbon;
            this.camZAngleSpinEditor.Name = "camZAngleSpinEditor";
            this.camZAngleSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("camZAngleSpinEditor.Properties.Appearance.Font")));
            this.camZAngleSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camZAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("camZAngleSpinEditor.Properties.Buttons"))))});
            this.camZAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.camZAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.camZAngleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.camZAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("camZAngleSpinEditor.Properties.Mask.EditMask");
            this.camZAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.camZAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this.camZAngleSpinEditor.EditValueChanged += new System.EventHandler(this.camZAngleSpinEditor_ValueChanged);
            resources.ApplyResources(this.camYAngLabel, "camYAngLabel");
            this.camYAngLabel.Name = "camYAngLabel";
            resources.ApplyResources(this.camYAngleSpinEditor, "camYAngleSpinEditor");
            this.camYAngleSpinEditor.MenuManager = this.mainRibbon;
            this.camYAngleSpinEditor.Name = "camYAngleSpinEditor";
            this.camYAngleSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("camYAngleSpinEditor.Properties.Appearance.Font")));
            this.camYAngleSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camYAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("camYAngleSpinEditor.Properties.Buttons"))))});
            this.camYAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.camYAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.camYAngleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.camYAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("camYAngleSpinEditor.Properties.Mask.EditMask");
            this.camYAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.camYAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this.camYAngleSpinEditor.EditValueChanged += new System.EventHandler(this.camYAngleSpinEditor_ValueChanged);
            resources.ApplyResources(this.camXAngLabel, "camXAngLabel");
            this.camXAngLabel.Name = "camXAngLabel";
            resources.ApplyResources(this.camXAngleSpinEditor, "camXAngleSpinEditor");
            this.camXAngleSpinEditor.MenuManager = this.mainRibbon;
            this.camXAngleSpinEditor.Name = "camXAngleSpinEditor";
            this.camXAngleSpinEditor.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("camXAngleSpinEditor.Properties.Appearance.Font")));
            this.camXAngleSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camXAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("camXAngleSpinEditor.Properties.Buttons"))))});
            this.camXAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.camXAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.camXAngleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.camXAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("camXAngleSpinEditor.Properties.Mask.EditMask");
            this.camXAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.camXAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this.camXAngleSpinEditor.EditValueChanged += new System.EventHandler(this.camXAngleSpinEditor_ValueChanged);
            this.camPositionGroupBox.Controls.Add(this.camZPosLabel);
        }
    }
}
