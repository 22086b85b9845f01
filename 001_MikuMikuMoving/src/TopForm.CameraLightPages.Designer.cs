#pragma warning disable 1591

namespace MikuMikuMoving
{
    partial class TopForm
    {
        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponentPart8()
        {
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(
                    typeof(MikuMikuMoving.TopForm));


            this.camPositionGroupBox.Controls.Add(this.camZPosSpinEditor);
            this.camPositionGroupBox.Controls.Add(this.camYPosLabel);
            this.camPositionGroupBox.Controls.Add(this.camYPosSpinEditor);
            this.camPositionGroupBox.Controls.Add(this.camXPosLabel);
            this.camPositionGroupBox.Controls.Add(this.camXPosSpinEditor);
            //
            // camPositionGroupBox
            //
            resources.ApplyResources(this.camPositionGroupBox, "camPositionGroupBox");
            this.camPositionGroupBox.Name = "camPositionGroupBox";
            //
            // camZPosLabel
            //
            resources.ApplyResources(this.camZPosLabel, "camZPosLabel");
            this.camZPosLabel.Name = "camZPosLabel";
            //
            // camZPosSpinEditor
            //
            resources.ApplyResources(this.camZPosSpinEditor, "camZPosSpinEditor");
            this.camZPosSpinEditor.MenuManager = this.mainRibbon;
            this.camZPosSpinEditor.Name = "camZPosSpinEditor";
            this.camZPosSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "camZPosSpinEditor.Properties.Appearance.Font")));
            this.camZPosSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camZPosSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camZPosSpinEditor.Properties.Buttons")))});
            this.camZPosSpinEditor.Properties.DisplayFormat.FormatString
                = "#######0.00#####";
            this.camZPosSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.camZPosSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.camZPosSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.camZPosSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "camZPosSpinEditor.Properties.Mask.EditMask");
            this.camZPosSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    0});
            this.camZPosSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    -2147483648});
            this.camZPosSpinEditor.EditValueChanged += new System.EventHandler(
                this.camZPosSpinEditor_ValueChanged);
            //
            // camYPosLabel
            //
            resources.ApplyResources(this.camYPosLabel, "camYPosLabel");
            this.camYPosLabel.Name = "camYPosLabel";
            //
            // camYPosSpinEditor
            //
            resources.ApplyResources(this.camYPosSpinEditor, "camYPosSpinEditor");
            this.camYPosSpinEditor.MenuManager = this.mainRibbon;
            this.camYPosSpinEditor.Name = "camYPosSpinEditor";
            this.camYPosSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "camYPosSpinEditor.Properties.Appearance.Font")));
            this.camYPosSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camYPosSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camYPosSpinEditor.Properties.Buttons")))});
            this.camYPosSpinEditor.Properties.DisplayFormat.FormatString
                = "#######0.00#####";
            this.camYPosSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.camYPosSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.camYPosSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.camYPosSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "camYPosSpinEditor.Properties.Mask.EditMask");
            this.camYPosSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    0});
            this.camYPosSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    -2147483648});
            this.camYPosSpinEditor.EditValueChanged += new System.EventHandler(
                this.camYPosSpinEditor_ValueChanged);
            //
            // camXPosLabel
            //
            resources.ApplyResources(this.camXPosLabel, "camXPosLabel");
            this.camXPosLabel.Name = "camXPosLabel";
            //
            // camXPosSpinEditor
            //
            resources.ApplyResources(this.camXPosSpinEditor, "camXPosSpinEditor");
            this.camXPosSpinEditor.MenuManager = this.mainRibbon;
            this.camXPosSpinEditor.Name = "camXPosSpinEditor";
            this.camXPosSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                "camXPosSpinEditor.Properties.Appearance.Font")));
            this.camXPosSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camXPosSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                new DevExpress.XtraEditors.Controls.EditorButton(
                (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                resources.GetObject(
                    "camXPosSpinEditor.Properties.Buttons")))});
            this.camXPosSpinEditor.Properties.DisplayFormat.FormatString
                = "#######0.00#####";
            this.camXPosSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.camXPosSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.camXPosSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.camXPosSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "camXPosSpinEditor.Properties.Mask.EditMask");
            this.camXPosSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    0});
            this.camXPosSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    10000000,
                    0,
                    0,
                    -2147483648});
            this.camXPosSpinEditor.EditValueChanged += new System.EventHandler(
                this.camXPosSpinEditor_ValueChanged);
            //
            // camPropFovSpinEditor
            //
            resources.ApplyResources(this.camPropFovSpinEditor, "camPropFovSpinEditor");
            this.camPropFovSpinEditor.MenuManager = this.mainRibbon;
            this.camPropFovSpinEditor.Name = "camPropFovSpinEditor";
            this.camPropFovSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.camPropFovSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.camPropFovSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camPropFovSpinEditor.Properties.Buttons")))});
            this.camPropFovSpinEditor.Properties.DisplayFormat.FormatString
                = "#0.0###";
            this.camPropFovSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.camPropFovSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.camPropFovSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "camPropFovSpinEditor.Properties.Mask.EditMask");
            this.camPropFovSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1000,
                    0,
                    0,
                    0});
            this.camPropFovSpinEditor.EditValueChanged += new System.EventHandler(
                this.camPropFovSpinEditor_ValueChanged);
            //
            // fovLabel
            //
            resources.ApplyResources(this.fovLabel, "fovLabel");
            this.fovLabel.Name = "fovLabel";
            //
            // camSplineCheckBox
            //
            resources.ApplyResources(this.camSplineCheckBox, "camSplineCheckBox");
            this.camSplineCheckBox.MenuManager = this.mainRibbon;
            this.camSplineCheckBox.Name = "camSplineCheckBox";
            this.camSplineCheckBox.Properties.Caption
                = resources.GetString(
                    "camSplineCheckBox.Properties.Caption");
            this.camSplineCheckBox.CheckedChanged += new System.EventHandler(
                this.camSplineCheckBox_ToggleStateChanged);
            //
            // camPropFovTrackBar
            //
            resources.ApplyResources(this.camPropFovTrackBar, "camPropFovTrackBar");
            this.camPropFovTrackBar.MenuManager = this.mainRibbon;
            this.camPropFovTrackBar.Name = "camPropFovTrackBar";
            this.camPropFovTrackBar.Properties.AutoSize = false;
            this.camPropFovTrackBar.Properties.HighlightSelectedRange = false;
            this.camPropFovTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.camPropFovTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.camPropFovTrackBar.Properties.LargeChange = 1;
            this.camPropFovTrackBar.Properties.Maximum = 100;
            this.camPropFovTrackBar.Properties.Minimum = 1;
            this.camPropFovTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.camPropFovTrackBar.Value = 30;
            this.camPropFovTrackBar.EditValueChanged += new System.EventHandler(
                this.camPropFovTrackBar_ValueChanged);
            //
            // camPropDataPageViewPage
            //
            this.camPropDataPageViewPage.Controls.Add(this.camPropRegistButton);
            this.camPropDataPageViewPage.Controls.Add(this.camAlphaSpinEditor);
            this.camPropDataPageViewPage.Controls.Add(this.camAlphaLabel);
            this.camPropDataPageViewPage.Controls.Add(this.camPerspectiveCheckBox);
            this.camPropDataPageViewPage.Controls.Add(this.camEffectCheckBox);
            this.camPropDataPageViewPage.Controls.Add(this.camEnableCheckBox);
            this.camPropDataPageViewPage.Controls.Add(this.camRelatedGroupBox);
            this.camPropDataPageViewPage.Controls.Add(this.dynamicFovGroupBox);
            this.camPropDataPageViewPage.Controls.Add(this.camAlphaSlideBar);
            this.camPropDataPageViewPage.Image = MikuMikuMoving.Properties.Resources.CameraPropertyData;
            this.camPropDataPageViewPage.Name = "camPropDataPageViewPage";
            resources.ApplyResources(this.camPropDataPageViewPage, "camPropDataPageViewPage");
            //
            // camPropRegistButton
            //
            this.camPropRegistButton.Image = MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.camPropRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
            resources.ApplyResources(this.camPropRegistButton, "camPropRegistButton");
            this.camPropRegistButton.Name = "camPropRegistButton";
            this.camPropRegistButton.Click += new System.EventHandler(this.camPropRegistButton_Click);
            //
            // camAlphaSpinEditor
            //
            resources.ApplyResources(this.camAlphaSpinEditor, "camAlphaSpinEditor");
            this.camAlphaSpinEditor.MenuManager = this.mainRibbon;
            this.camAlphaSpinEditor.Name = "camAlphaSpinEditor";
            this.camAlphaSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                    "camAlphaSpinEditor.Properties.Appearance.Font")));
            this.camAlphaSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.camAlphaSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.camAlphaSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.camAlphaSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camAlphaSpinEditor.Properties.Buttons")))});
            this.camAlphaSpinEditor.Properties.DisplayFormat.FormatString = "0.00#####";
            this.camAlphaSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.camAlphaSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.camAlphaSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.camAlphaSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "camAlphaSpinEditor.Properties.Mask.EditMask");
            this.camAlphaSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.camAlphaSpinEditor.EditValueChanged += new System.EventHandler(
                this.camAlphaSpinEditor_ValueChanged);
            //
            // camAlphaLabel
            //
            resources.ApplyResources(this.camAlphaLabel, "camAlphaLabel");
            this.camAlphaLabel.Name = "camAlphaLabel";
            //
            // camPerspectiveCheckBox
            //
            resources.ApplyResources(this.camPerspectiveCheckBox, "camPerspectiveCheckBox");
            this.camPerspectiveCheckBox.MenuManager = this.mainRibbon;
            this.camPerspectiveCheckBox.Name = "camPerspectiveCheckBox";
            this.camPerspectiveCheckBox.Properties.Caption
                = resources.GetString(
                    "camPerspectiveCheckBox.Properties.Caption");
            this.camPerspectiveCheckBox.CheckedChanged += new System.EventHandler(
                this.camPerspectiveCheckBox_ToggleStateChanged);
            //
            // camEffectCheckBox
            //
            resources.ApplyResources(this.camEffectCheckBox, "camEffectCheckBox");
            this.camEffectCheckBox.MenuManager = this.mainRibbon;
            this.camEffectCheckBox.Name = "camEffectCheckBox";
            this.camEffectCheckBox.Properties.Caption
                = resources.GetString("camEffectCheckBox.Properties.Caption");
            this.camEffectCheckBox.CheckedChanged += new System.EventHandler(
                this.camEffectCheckBox_ToggleStateChanged);
            //
            // camEnableCheckBox
            //
            resources.ApplyResources(this.camEnableCheckBox, "camEnableCheckBox");
            this.camEnableCheckBox.MenuManager = this.mainRibbon;
            this.camEnableCheckBox.Name = "camEnableCheckBox";
            this.camEnableCheckBox.Properties.Caption
                = resources.GetString("camEnableCheckBox.Properties.Caption");
            this.camEnableCheckBox.CheckedChanged += new System.EventHandler(
                this.camEnableCheckBox_ToggleStateChanged);
            //
            // camRelatedGroupBox
            //
            this.camRelatedGroupBox.Controls.Add(this.camRelatedBoneDropDownList);
            this.camRelatedGroupBox.Controls.Add(this.camRelatedModelDropDownList);
            this.camRelatedGroupBox.Controls.Add(this.camRelatedBoneLabel);
            resources.ApplyResources(this.camRelatedGroupBox, "camRelatedGroupBox");
            this.camRelatedGroupBox.Name = "camRelatedGroupBox";
            //
            // camRelatedBoneDropDownList
            //
            resources.ApplyResources(this.camRelatedBoneDropDownList, "camRelatedBoneDropDownList");
            this.camRelatedBoneDropDownList.MenuManager = this.mainRibbon;
            this.camRelatedBoneDropDownList.Name = "camRelatedBoneDropDownList";
            this.camRelatedBoneDropDownList.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camRelatedBoneDropDownList.Properties.Buttons")))});
            this.camRelatedBoneDropDownList.SelectedIndexChanged += new System.EventHandler(
                this.camRelatedBoneDropDownList_SelectedIndexChanged);
            //
            // camRelatedModelDropDownList
            //
            resources.ApplyResources(this.camRelatedModelDropDownList, "camRelatedModelDropDownList");
            this.camRelatedModelDropDownList.MenuManager = this.mainRibbon;
            this.camRelatedModelDropDownList.Name = "camRelatedModelDropDownList";
            this.camRelatedModelDropDownList.Properties.AutoHeight
                = ((bool)(resources.GetObject("camRelatedModelDropDownList.Properties.AutoHeight")));
            this.camRelatedModelDropDownList.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "camRelatedModelDropDownList.Properties.Buttons")))});
            this.camRelatedModelDropDownList.SelectedIndexChanged += new System.EventHandler(
                this.camRelatedModelDropDownList_SelectedIndexChanged);
            //
            // camRelatedBoneLabel
            //
            resources.ApplyResources(this.camRelatedBoneLabel, "camRelatedBoneLabel");
            this.camRelatedBoneLabel.Name = "camRelatedBoneLabel";
            //
            // dynamicFovGroupBox
            //
            this.dynamicFovGroupBox.Controls.Add(this.dfCoefficientSpinEditor);
            this.dynamicFovGroupBox.Controls.Add(this.dfCoeffLabel);
            this.dynamicFovGroupBox.Controls.Add(this.dfRateSpinEditor);
            this.dynamicFovGroupBox.Controls.Add(this.dfRateLabel);
            this.dynamicFovGroupBox.Controls.Add(this.dynamicFovCheckBox);
            this.dynamicFovGroupBox.Controls.Add(this.dfRateSlideBar);
            this.dynamicFovGroupBox.Controls.Add(this.dfCoefficientSlideBar);
            resources.ApplyResources(this.dynamicFovGroupBox, "dynamicFovGroupBox");
            this.dynamicFovGroupBox.Name = "dynamicFovGroupBox";
            //
            // dfCoefficientSpinEditor
            //
            resources.ApplyResources(this.dfCoefficientSpinEditor, "dfCoefficientSpinEditor");
            this.dfCoefficientSpinEditor.MenuManager = this.mainRibbon;
            this.dfCoefficientSpinEditor.Name = "dfCoefficientSpinEditor";
            this.dfCoefficientSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "dfCoefficientSpinEditor.Properties.Appearance.Font")));
            this.dfCoefficientSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.dfCoefficientSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.dfCoefficientSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.dfCoefficientSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "dfCoefficientSpinEditor.Properties.Buttons")))});
            this.dfCoefficientSpinEditor.Properties.DisplayFormat.FormatString
                = "###0.0#####";
            this.dfCoefficientSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.dfCoefficientSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.dfCoefficientSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "dfCoefficientSpinEditor.Properties.Mask.EditMask");
            this.dfCoefficientSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1000,
                    0,
                    0,
                    0});
            this.dfCoefficientSpinEditor.EditValueChanged += new System.EventHandler(
                this.dfCoefficientSpinEditor_ValueChanged);
            //
            // dfCoeffLabel
            //
            resources.ApplyResources(this.dfCoeffLabel, "dfCoeffLabel");
            this.dfCoeffLabel.Name = "dfCoeffLabel";
            //
            // dfRateSpinEditor
            //
            resources.ApplyResources(this.dfRateSpinEditor, "dfRateSpinEditor");
            this.dfRateSpinEditor.MenuManager = this.mainRibbon;
            this.dfRateSpinEditor.Name = "dfRateSpinEditor";
            this.dfRateSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "dfRateSpinEditor.Properties.Appearance.Font")));
            this.dfRateSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.dfRateSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.dfRateSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.dfRateSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "dfRateSpinEditor.Properties.Buttons")))});
            this.dfRateSpinEditor.Properties.DisplayFormat.FormatString
                = "###0.0#####";
            this.dfRateSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.dfRateSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.dfRateSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "dfRateSpinEditor.Properties.Mask.EditMask");
            this.dfRateSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1000,
                    0,
                    0,
                    0});
            this.dfRateSpinEditor.EditValueChanged += new System.EventHandler(
                this.dfRateSpinEditor_ValueChanged);
            //
            // dfRateLabel
            //
            resources.ApplyResources(this.dfRateLabel, "dfRateLabel");
            this.dfRateLabel.Name = "dfRateLabel";
            //
            // dynamicFovCheckBox
            //
            resources.ApplyResources(this.dynamicFovCheckBox, "dynamicFovCheckBox");
            this.dynamicFovCheckBox.MenuManager = this.mainRibbon;
            this.dynamicFovCheckBox.Name = "dynamicFovCheckBox";
            this.dynamicFovCheckBox.Properties.Caption
                = resources.GetString(
                    "dynamicFovCheckBox.Properties.Caption");
            this.dynamicFovCheckBox.CheckedChanged += new System.EventHandler(
                this.dynamicFovCheckBox_ToggleStateChanged);
            //
            // dfRateSlideBar
            //
            resources.ApplyResources(this.dfRateSlideBar, "dfRateSlideBar");
            this.dfRateSlideBar.MenuManager = this.mainRibbon;
            this.dfRateSlideBar.Name = "dfRateSlideBar";
            this.dfRateSlideBar.Properties.AutoSize = false;
            this.dfRateSlideBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.dfRateSlideBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.dfRateSlideBar.Properties.Maximum = 100;
            this.dfRateSlideBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.dfRateSlideBar.Value = 50;
            this.dfRateSlideBar.EditValueChanged += new System.EventHandler(
                this.dfRateSlideBar_ValueChanged);
            //
            // dfCoefficientSlideBar
            //
            resources.ApplyResources(this.dfCoefficientSlideBar, "dfCoefficientSlideBar");
            this.dfCoefficientSlideBar.MenuManager = this.mainRibbon;
            this.dfCoefficientSlideBar.Name = "dfCoefficientSlideBar";
            this.dfCoefficientSlideBar.Properties.AutoSize = false;
            this.dfCoefficientSlideBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.dfCoefficientSlideBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.dfCoefficientSlideBar.Properties.Maximum = 100;
            this.dfCoefficientSlideBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.dfCoefficientSlideBar.Value = 50;
            this.dfCoefficientSlideBar.EditValueChanged += new System.EventHandler(
                this.dfCoefficientSlideBar_ValueChanged);
            //
            // camAlphaSlideBar
            //
            resources.ApplyResources(this.camAlphaSlideBar, "camAlphaSlideBar");
            this.camAlphaSlideBar.MenuManager = this.mainRibbon;
            this.camAlphaSlideBar.Name = "camAlphaSlideBar";
            this.camAlphaSlideBar.Properties.AutoSize = false;
            this.camAlphaSlideBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.camAlphaSlideBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.camAlphaSlideBar.Properties.Maximum = 100;
            this.camAlphaSlideBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.camAlphaSlideBar.Value = 10;
            this.camAlphaSlideBar.EditValueChanged += new System.EventHandler(
                this.camAlphaSlideBar_ValueChanged);
            //
            // lightPropPageViewPage
            //
            this.lightPropPageViewPage.Controls.Add(this.lightPropGroupBox);
            this.lightPropPageViewPage.Controls.Add(this.lightPropPositionGroupBox);
            this.lightPropPageViewPage.Controls.Add(this.lightPropColorGroupBox);
            this.lightPropPageViewPage.Image = MikuMikuMoving.Properties.Resources.LightProperty;
            this.lightPropPageViewPage.Name = "lightPropPageViewPage";
            resources.ApplyResources(this.lightPropPageViewPage, "lightPropPageViewPage");
            //
            // lightPropGroupBox
            //
            this.lightPropGroupBox.Controls.Add(this.lightPropEnableCheckBox);
            resources.ApplyResources(this.lightPropGroupBox, "lightPropGroupBox");
            this.lightPropGroupBox.Name = "lightPropGroupBox";
            //
            // lightPropEnableCheckBox
            //
            resources.ApplyResources(this.lightPropEnableCheckBox, "lightPropEnableCheckBox");
            this.lightPropEnableCheckBox.MenuManager = this.mainRibbon;
            this.lightPropEnableCheckBox.Name = "lightPropEnableCheckBox";
            this.lightPropEnableCheckBox.Properties.Caption
                = resources.GetString("lightPropEnableCheckBox.Properties.Caption");
            this.lightPropEnableCheckBox.CheckedChanged += new System.EventHandler(
                this.lightPropEnableCheckBox_ToggleStateChanged);
            //
            // lightPropPositionGroupBox
            //
            this.lightPropPositionGroupBox.AppearanceCaption.Options.UseTextOptions
                = true;
            this.lightPropPositionGroupBox.AppearanceCaption.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropPositionGroupBox.CaptionLocation
                = DevExpress.Utils.Locations.Left;
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosZLabel);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosZSpinEditor);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosYLabel);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosYSpinEditor);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosXLabel);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPosXSpinEditor);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPropXTrackBar);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPropYTrackBar);
            this.lightPropPositionGroupBox.Controls.Add(this.lightPropZTrackBar);
            resources.ApplyResources(this.lightPropPositionGroupBox, "lightPropPositionGroupBox");
            this.lightPropPositionGroupBox.Name = "lightPropPositionGroupBox";
            //
            // lightPosZLabel
            //
            resources.ApplyResources(this.lightPosZLabel, "lightPosZLabel");
            this.lightPosZLabel.Name = "lightPosZLabel";
            //
            // lightPosZSpinEditor
            //
            resources.ApplyResources(this.lightPosZSpinEditor, "lightPosZSpinEditor");
            this.lightPosZSpinEditor.MenuManager = this.mainRibbon;
            this.lightPosZSpinEditor.Name = "lightPosZSpinEditor";
            this.lightPosZSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightPosZSpinEditor.Properties.Appearance.Font")));
            this.lightPosZSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightPosZSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightPosZSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPosZSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightPosZSpinEditor.Properties.Buttons")))});
            this.lightPosZSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightPosZSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightPosZSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightPosZSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightPosZSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightPosZSpinEditor.Properties.Mask.EditMask");
            this.lightPosZSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightPosZSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightPosZSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightPosZSpinEditor_ValueChanged);
            //
            // lightPosYLabel
            //
            resources.ApplyResources(this.lightPosYLabel, "lightPosYLabel");
            this.lightPosYLabel.Name = "lightPosYLabel";
            //
            // lightPosYSpinEditor
            //
            resources.ApplyResources(this.lightPosYSpinEditor, "lightPosYSpinEditor");
            this.lightPosYSpinEditor.MenuManager = this.mainRibbon;
            this.lightPosYSpinEditor.Name = "lightPosYSpinEditor";
            this.lightPosYSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightPosYSpinEditor.Properties.Appearance.Font")));
            this.lightPosYSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightPosYSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightPosYSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPosYSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightPosYSpinEditor.Properties.Buttons")))});
            this.lightPosYSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightPosYSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightPosYSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightPosYSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightPosYSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightPosYSpinEditor.Properties.Mask.EditMask");
            this.lightPosYSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightPosYSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightPosYSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightPosYSpinEditor_ValueChanged);
            //
            // lightPosXLabel
            //
            resources.ApplyResources(this.lightPosXLabel, "lightPosXLabel");
            this.lightPosXLabel.Name = "lightPosXLabel";
            //
            // lightPosXSpinEditor
            //
            resources.ApplyResources(this.lightPosXSpinEditor, "lightPosXSpinEditor");
            this.lightPosXSpinEditor.MenuManager = this.mainRibbon;
            this.lightPosXSpinEditor.Name = "lightPosXSpinEditor";
            this.lightPosXSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightPosXSpinEditor.Properties.Appearance.Font")));
            this.lightPosXSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightPosXSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightPosXSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPosXSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightPosXSpinEditor.Properties.Buttons")))});
            this.lightPosXSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightPosXSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightPosXSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightPosXSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightPosXSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightPosXSpinEditor.Properties.Mask.EditMask");
            this.lightPosXSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightPosXSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightPosXSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightPosXSpinEditor_ValueChanged);
            //
            // lightPropXTrackBar
            //
            resources.ApplyResources(this.lightPropXTrackBar, "lightPropXTrackBar");
            this.lightPropXTrackBar.MenuManager = this.mainRibbon;
            this.lightPropXTrackBar.Name = "lightPropXTrackBar";
            this.lightPropXTrackBar.Properties.AutoSize = false;
            this.lightPropXTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropXTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropXTrackBar.Properties.Maximum = 100;
            this.lightPropXTrackBar.Properties.Minimum = -100;
            this.lightPropXTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropXTrackBar.Value = -50;
            this.lightPropXTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropXTrackBar_ValueChanged);
            //
            // lightPropYTrackBar
            //
            resources.ApplyResources(this.lightPropYTrackBar, "lightPropYTrackBar");
            this.lightPropYTrackBar.MenuManager = this.mainRibbon;
            this.lightPropYTrackBar.Name = "lightPropYTrackBar";
            this.lightPropYTrackBar.Properties.AutoSize = false;
            this.lightPropYTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropYTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropYTrackBar.Properties.Maximum = 100;
            this.lightPropYTrackBar.Properties.Minimum = -100;
            this.lightPropYTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropYTrackBar.Value = -50;
            this.lightPropYTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropYTrackBar_ValueChanged);
            //
            // lightPropZTrackBar
            //
            resources.ApplyResources(this.lightPropZTrackBar, "lightPropZTrackBar");
            this.lightPropZTrackBar.MenuManager = this.mainRibbon;
            this.lightPropZTrackBar.Name = "lightPropZTrackBar";
            this.lightPropZTrackBar.Properties.AutoSize = false;
            this.lightPropZTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropZTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropZTrackBar.Properties.Maximum = 100;
            this.lightPropZTrackBar.Properties.Minimum = -100;
            this.lightPropZTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropZTrackBar.Value = -50;
            this.lightPropZTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropZTrackBar_ValueChanged);
            //
            // lightPropColorGroupBox
            //
            this.lightPropColorGroupBox.AppearanceCaption.Options.UseTextOptions
                = true;
            this.lightPropColorGroupBox.AppearanceCaption.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropColorGroupBox.CaptionLocation
                = DevExpress.Utils.Locations.Left;
            this.lightPropColorGroupBox.Controls.Add(this.lightPropBlueLabel);
            this.lightPropColorGroupBox.Controls.Add(this.lightBSpinEditor);
            this.lightPropColorGroupBox.Controls.Add(this.lightPropGreenLabel);
            this.lightPropColorGroupBox.Controls.Add(this.lightGSpinEditor);
            this.lightPropColorGroupBox.Controls.Add(this.lightPropRedLabel);
            this.lightPropColorGroupBox.Controls.Add(this.lightRSpinEditor);
            this.lightPropColorGroupBox.Controls.Add(this.lightPropRedTrackBar);
            this.lightPropColorGroupBox.Controls.Add(this.lightPropGreenTrackBar);
            this.lightPropColorGroupBox.Controls.Add(this.lightPropBlueTrackBar);
            resources.ApplyResources(this.lightPropColorGroupBox, "lightPropColorGroupBox");
            this.lightPropColorGroupBox.Name = "lightPropColorGroupBox";
            //
            // lightPropBlueLabel
            //
            resources.ApplyResources(this.lightPropBlueLabel, "lightPropBlueLabel");
            this.lightPropBlueLabel.Name = "lightPropBlueLabel";
            //
            // lightBSpinEditor
            //
            resources.ApplyResources(this.lightBSpinEditor, "lightBSpinEditor");
            this.lightBSpinEditor.MenuManager = this.mainRibbon;
            this.lightBSpinEditor.Name = "lightBSpinEditor";
            this.lightBSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightBSpinEditor.Properties.Appearance.Font")));
            this.lightBSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightBSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightBSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightBSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightBSpinEditor.Properties.Buttons")))});
            this.lightBSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightBSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightBSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightBSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightBSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightBSpinEditor.Properties.Mask.EditMask");
            this.lightBSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightBSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightBSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightBSpinEditor_ValueChanged);
            //
            // lightPropGreenLabel
            //
            resources.ApplyResources(this.lightPropGreenLabel, "lightPropGreenLabel");
            this.lightPropGreenLabel.Name = "lightPropGreenLabel";
            //
            // lightGSpinEditor
            //
            resources.ApplyResources(this.lightGSpinEditor, "lightGSpinEditor");
            this.lightGSpinEditor.MenuManager = this.mainRibbon;
            this.lightGSpinEditor.Name = "lightGSpinEditor";
            this.lightGSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightGSpinEditor.Properties.Appearance.Font")));
            this.lightGSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightGSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightGSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightGSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightGSpinEditor.Properties.Buttons")))});
            this.lightGSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightGSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightGSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightGSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightGSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightGSpinEditor.Properties.Mask.EditMask");
            this.lightGSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightGSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightGSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightGSpinEditor_ValueChanged);
            //
            // lightPropRedLabel
            //
            resources.ApplyResources(this.lightPropRedLabel, "lightPropRedLabel");
            this.lightPropRedLabel.Name = "lightPropRedLabel";
            //
            // lightRSpinEditor
            //
            resources.ApplyResources(this.lightRSpinEditor, "lightRSpinEditor");
            this.lightRSpinEditor.MenuManager = this.mainRibbon;
            this.lightRSpinEditor.Name = "lightRSpinEditor";
            this.lightRSpinEditor.Properties.Appearance.Font
                = ((System.Drawing.Font)(resources.GetObject(
                        "lightRSpinEditor.Properties.Appearance.Font")));
            this.lightRSpinEditor.Properties.Appearance.Options.UseFont = true;
            this.lightRSpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.lightRSpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightRSpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "lightRSpinEditor.Properties.Buttons")))});
            this.lightRSpinEditor.Properties.DisplayFormat.FormatString
                = "0.000#####";
            this.lightRSpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.lightRSpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.lightRSpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.lightRSpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "lightRSpinEditor.Properties.Mask.EditMask");
            this.lightRSpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    0});
            this.lightRSpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    -2147483648});
            this.lightRSpinEditor.EditValueChanged += new System.EventHandler(
                this.lightRSpinEditor_ValueChanged);
            //
            // lightPropRedTrackBar
            //
            resources.ApplyResources(this.lightPropRedTrackBar, "lightPropRedTrackBar");
            this.lightPropRedTrackBar.MenuManager = this.mainRibbon;
            this.lightPropRedTrackBar.Name = "lightPropRedTrackBar";
            this.lightPropRedTrackBar.Properties.AutoSize = false;
            this.lightPropRedTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropRedTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropRedTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropRedTrackBar.Properties.Maximum = 100;
            this.lightPropRedTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropRedTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropRedTrackBar_ValueChanged);
            //
            // lightPropGreenTrackBar
            //
            resources.ApplyResources(this.lightPropGreenTrackBar, "lightPropGreenTrackBar");
            this.lightPropGreenTrackBar.MenuManager = this.mainRibbon;
            this.lightPropGreenTrackBar.Name = "lightPropGreenTrackBar";
            this.lightPropGreenTrackBar.Properties.AutoSize = false;
            this.lightPropGreenTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropGreenTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropGreenTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropGreenTrackBar.Properties.Maximum = 100;
            this.lightPropGreenTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropGreenTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropGreenTrackBar_ValueChanged);
            //
            // lightPropBlueTrackBar
            //
            resources.ApplyResources(this.lightPropBlueTrackBar, "lightPropBlueTrackBar");
            this.lightPropBlueTrackBar.MenuManager = this.mainRibbon;
            this.lightPropBlueTrackBar.Name = "lightPropBlueTrackBar";
            this.lightPropBlueTrackBar.Properties.AutoSize = false;
            this.lightPropBlueTrackBar.Properties.HighlightSelectedRange = false;
            this.lightPropBlueTrackBar.Properties.LabelAppearance.Options.UseTextOptions
                = true;
            this.lightPropBlueTrackBar.Properties.LabelAppearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.lightPropBlueTrackBar.Properties.Maximum = 100;
            this.lightPropBlueTrackBar.Properties.TickStyle
                = System.Windows.Forms.TickStyle.None;
            this.lightPropBlueTrackBar.EditValueChanged += new System.EventHandler(
                this.lightPropBlueTrackBar_ValueChanged);
            //
            // selfShadowPageViewPage
            //
            this.selfShadowPageViewPage.Controls.Add(this.gravityGroupBox);
            this.selfShadowPageViewPage.Controls.Add(this.selfshadowGroupBox);
            this.selfShadowPageViewPage.Image = MikuMikuMoving.Properties.Resources.SelfShadow;
            this.selfShadowPageViewPage.Name = "selfShadowPageViewPage";
            resources.ApplyResources(this.selfShadowPageViewPage, "selfShadowPageViewPage");
            //
            // gravityGroupBox
            //
            this.gravityGroupBox.Controls.Add(this.noiseCheckBox);
            this.gravityGroupBox.Controls.Add(this.gravitySpinEditor);
            this.gravityGroupBox.Controls.Add(this.zGravitySpinEditor);
            this.gravityGroupBox.Controls.Add(this.zGravityLabel);
            this.gravityGroupBox.Controls.Add(this.yGravitySpinEditor);
            this.gravityGroupBox.Controls.Add(this.yGravityLabel);
            this.gravityGroupBox.Controls.Add(this.xGravitySpinEditor);
            this.gravityGroupBox.Controls.Add(this.xGravityLabel);
            this.gravityGroupBox.Controls.Add(this.gravityLabel);
            resources.ApplyResources(this.gravityGroupBox, "gravityGroupBox");
            this.gravityGroupBox.Name = "gravityGroupBox";
            //
            // noiseCheckBox
            //
            resources.ApplyResources(this.noiseCheckBox, "noiseCheckBox");
            this.noiseCheckBox.MenuManager = this.mainRibbon;
            this.noiseCheckBox.Name = "noiseCheckBox";
            this.noiseCheckBox.Properties.Caption
                = resources.GetString(
                    "noiseCheckBox.Properties.Caption");
            this.noiseCheckBox.CheckedChanged += new System.EventHandler(
                this.noiseCheckBox_ToggleStateChanged);
            //
            // gravitySpinEditor
            //
            resources.ApplyResources(this.gravitySpinEditor, "gravitySpinEditor");
            this.gravitySpinEditor.MenuManager = this.mainRibbon;
            this.gravitySpinEditor.Name = "gravitySpinEditor";
            this.gravitySpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.gravitySpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
            this.gravitySpinEditor.Properties.Buttons.AddRange(
                new DevExpress.XtraEditors.Controls.EditorButton[]{
                    new DevExpress.XtraEditors.Controls.EditorButton(
                        (DevExpress.XtraEditors.Controls.ButtonPredefines)(
                            resources.GetObject(
                                "gravitySpinEditor.Properties.Buttons")))});
            this.gravitySpinEditor.Properties.DisplayFormat.FormatString
                = "###0.00###";
            this.gravitySpinEditor.Properties.DisplayFormat.FormatType
                = DevExpress.Utils.FormatType.Numeric;
            this.gravitySpinEditor.Properties.EditValueChangedFiringMode
                = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.gravitySpinEditor.Properties.Increment = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    65536});
            this.gravitySpinEditor.Properties.Mask.EditMask
                = resources.GetString(
                    "gravitySpinEditor.Properties.Mask.EditMask");
            this.gravitySpinEditor.Properties.MaxValue = new decimal(
                new int[]{
                    100,
                    0,
                    0,
                    0});
            this.gravitySpinEditor.Properties.MinValue = new decimal(
                new int[]{
                    1,
                    0,
                    0,
                    131072});
            this.gravitySpinEditor.EditValueChanged += new System.EventHandler(
                this.gravitySpinEditor_ValueChanged);
            //
            // zGravitySpinEditor
            //
            resources.ApplyResources(this.zGravitySpinEditor, "zGravitySpinEditor");
            this.zGravitySpinEditor.MenuManager = this.mainRibbon;
            this.zGravitySpinEditor.Name = "zGravitySpinEditor";
            this.zGravitySpinEditor.Properties.Appearance.Options.UseTextOptions
                = true;
            this.zGravitySpinEditor.Properties.Appearance.TextOptions.HAlignment
                = DevExpress.Utils.HorzAlignment.Center;
        }

        #endregion
    }
}

#pragma warning restore 1591
