/*
 * Sets up the effect angle and position sliders and spin editors and the caption page's controls,
 * applying localized resources, ranges and change handlers shared by many caption editors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Message = System.Windows.Forms.Message;
using Rectangle = System.Drawing.Rectangle;

namespace MikuMikuMoving
{
    internal partial class TopForm : RibbonForm, IMessageFilter

    {
        /// <summary>
        /// In the decimal bit arrays, 65536 in the last element sets scale 1, so the increment is
        /// 0.1. int.MinValue sets the sign bit, so the minimum is -9999999.
        /// </summary>
        private void InitializeComponentPart10()
        {
            var resources = new ComponentResourceManager(typeof (TopForm));
            effPropAngleYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            effPropAngleYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            effPropAngleYTrackBar.Properties.LargeChange = 500;
            effPropAngleYTrackBar.Properties.Maximum = 36000;
            effPropAngleYTrackBar.Properties.Minimum = -36000;
            effPropAngleYTrackBar.Properties.TickStyle = TickStyle.None;
            effPropAngleYTrackBar.Value = -2000;
            effPropAngleYTrackBar.EditValueChanged += effPropAngleYTrackBar_ValueChanged;
            resources.ApplyResources(effPropAngleZTrackBar, "effPropAngleZTrackBar");
            effPropAngleZTrackBar.MenuManager = mainRibbon;
            effPropAngleZTrackBar.Name = "effPropAngleZTrackBar";
            effPropAngleZTrackBar.Properties.AutoSize = false;
            effPropAngleZTrackBar.Properties.HighlightSelectedRange = false;
            effPropAngleZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            effPropAngleZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            effPropAngleZTrackBar.Properties.LargeChange = 500;
            effPropAngleZTrackBar.Properties.Maximum = 36000;
            effPropAngleZTrackBar.Properties.Minimum = -36000;
            effPropAngleZTrackBar.Properties.TickStyle = TickStyle.None;
            effPropAngleZTrackBar.Value = -2000;
            effPropAngleZTrackBar.EditValueChanged += effPropAngleZTrackBar_ValueChanged;
            effectPositionGroupBox.AppearanceCaption.Options.UseTextOptions = true;
            effectPositionGroupBox.AppearanceCaption.TextOptions.HAlignment = HorzAlignment.Center;
            effectPositionGroupBox.CaptionLocation = Locations.Left;
            effectPositionGroupBox.Controls.Add(effZPosButton);
            effectPositionGroupBox.Controls.Add(effYPosButton);
            effectPositionGroupBox.Controls.Add(effXPosButton);
            effectPositionGroupBox.Controls.Add(effPropPosZSpinEditor);
            effectPositionGroupBox.Controls.Add(effPropPosYSpinEditor);
            effectPositionGroupBox.Controls.Add(effPropPosXSpinEditor);
            effectPositionGroupBox.Controls.Add(effPropPosXTrackBar);
            effectPositionGroupBox.Controls.Add(effPropPosYTrackBar);
            effectPositionGroupBox.Controls.Add(effPropPosZTrackBar);
            resources.ApplyResources(effectPositionGroupBox, "effectPositionGroupBox");
            effectPositionGroupBox.Name = "effectPositionGroupBox";
            resources.ApplyResources(effZPosButton, "effZPosButton");
            effZPosButton.Name = "effZPosButton";
            effZPosButton.Click += effZPosButton_Click;
            resources.ApplyResources(effYPosButton, "effYPosButton");
            effYPosButton.Name = "effYPosButton";
            effYPosButton.Click += effYPosButton_Click;
            resources.ApplyResources(effXPosButton, "effXPosButton");
            effXPosButton.Name = "effXPosButton";
            effXPosButton.Click += effXPosButton_Click;
            resources.ApplyResources(effPropPosZSpinEditor, "effPropPosZSpinEditor");
            effPropPosZSpinEditor.MenuManager = mainRibbon;
            effPropPosZSpinEditor.Name = "effPropPosZSpinEditor";
            effPropPosZSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("effPropPosZSpinEditor.Properties.Appearance.Font");
            effPropPosZSpinEditor.Properties.Appearance.Options.UseFont = true;
            effPropPosZSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("effPropPosZSpinEditor.Properties.Buttons"))
                });
            effPropPosZSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            effPropPosZSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            effPropPosZSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            effPropPosZSpinEditor.Properties.Mask.EditMask = resources.GetString("effPropPosZSpinEditor.Properties.Mask.EditMask");
            effPropPosZSpinEditor.Properties.MaxValue = new decimal(new[] {9999999, 0, 0, 0});
            effPropPosZSpinEditor.Properties.MinValue = new decimal(new[] {9999999, 0, 0, int.MinValue});
            effPropPosZSpinEditor.EditValueChanged += effPropPosZSpinEditor_ValueChanged;
            resources.ApplyResources(effPropPosYSpinEditor, "effPropPosYSpinEditor");
            effPropPosYSpinEditor.MenuManager = mainRibbon;
            effPropPosYSpinEditor.Name = "effPropPosYSpinEditor";
            effPropPosYSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("effPropPosYSpinEditor.Properties.Appearance.Font");
            effPropPosYSpinEditor.Properties.Appearance.Options.UseFont = true;
            effPropPosYSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("effPropPosYSpinEditor.Properties.Buttons"))
                });
            effPropPosYSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            effPropPosYSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            effPropPosYSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            effPropPosYSpinEditor.Properties.Mask.EditMask = resources.GetString("effPropPosYSpinEditor.Properties.Mask.EditMask");
            effPropPosYSpinEditor.Properties.MaxValue = new decimal(new[] {9999999, 0, 0, 0});
            effPropPosYSpinEditor.Properties.MinValue = new decimal(new[] {9999999, 0, 0, int.MinValue});
            effPropPosYSpinEditor.EditValueChanged += effPropPosYSpinEditor_ValueChanged;
            resources.ApplyResources(effPropPosXSpinEditor, "effPropPosXSpinEditor");
            effPropPosXSpinEditor.MenuManager = mainRibbon;
            effPropPosXSpinEditor.Name = "effPropPosXSpinEditor";
            effPropPosXSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("effPropPosXSpinEditor.Properties.Appearance.Font");
            effPropPosXSpinEditor.Properties.Appearance.Options.UseFont = true;
            effPropPosXSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("effPropPosXSpinEditor.Properties.Buttons"))
                });
            effPropPosXSpinEditor.Properties.DisplayFormat.FormatString = "######0.0#######";
            effPropPosXSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            effPropPosXSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            effPropPosXSpinEditor.Properties.Mask.EditMask = resources.GetString("effPropPosXSpinEditor.Properties.Mask.EditMask");
            effPropPosXSpinEditor.Properties.MaxValue = new decimal(new[] {9999999, 0, 0, 0});
            effPropPosXSpinEditor.Properties.MinValue = new decimal(new[] {9999999, 0, 0, int.MinValue});
            effPropPosXSpinEditor.EditValueChanged += effPropPosXSpinEditor_ValueChanged;
            resources.ApplyResources(effPropPosXTrackBar, "effPropPosXTrackBar");
            effPropPosXTrackBar.MenuManager = mainRibbon;
            effPropPosXTrackBar.Name = "effPropPosXTrackBar";
            effPropPosXTrackBar.Properties.AutoSize = false;
            effPropPosXTrackBar.Properties.HighlightSelectedRange = false;
            effPropPosXTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            effPropPosXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            effPropPosXTrackBar.Properties.LargeChange = 50;
            effPropPosXTrackBar.Properties.Maximum = 2000;
            effPropPosXTrackBar.Properties.Minimum = -2000;
            effPropPosXTrackBar.Properties.TickStyle = TickStyle.None;
            effPropPosXTrackBar.Value = -2000;
            effPropPosXTrackBar.EditValueChanged += effPropPosXTrackBar_ValueChanged;
            resources.ApplyResources(effPropPosYTrackBar, "effPropPosYTrackBar");
            effPropPosYTrackBar.MenuManager = mainRibbon;
            effPropPosYTrackBar.Name = "effPropPosYTrackBar";
            effPropPosYTrackBar.Properties.AutoSize = false;
            effPropPosYTrackBar.Properties.HighlightSelectedRange = false;
            effPropPosYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            effPropPosYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            effPropPosYTrackBar.Properties.LargeChange = 50;
            effPropPosYTrackBar.Properties.Maximum = 2000;
            effPropPosYTrackBar.Properties.Minimum = -2000;
            effPropPosYTrackBar.Properties.TickStyle = TickStyle.None;
            effPropPosYTrackBar.Value = -2000;
            effPropPosYTrackBar.EditValueChanged += effPropPosYTrackBar_ValueChanged;
            resources.ApplyResources(effPropPosZTrackBar, "effPropPosZTrackBar");
            effPropPosZTrackBar.MenuManager = mainRibbon;
            effPropPosZTrackBar.Name = "effPropPosZTrackBar";
            effPropPosZTrackBar.Properties.AutoSize = false;
            effPropPosZTrackBar.Properties.HighlightSelectedRange = false;
            effPropPosZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            effPropPosZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = HorzAlignment.Center;
            effPropPosZTrackBar.Properties.LargeChange = 50;
            effPropPosZTrackBar.Properties.Maximum = 2000;
            effPropPosZTrackBar.Properties.Minimum = -2000;
            effPropPosZTrackBar.Properties.TickStyle = TickStyle.None;
            effPropPosZTrackBar.Value = -2000;
            effPropPosZTrackBar.EditValueChanged += effPropPosZTrackBar_ValueChanged;
            effOffscreenPageViewPage.Controls.Add(effectOffscreenPanel);
            effOffscreenPageViewPage.Image = Properties.Resources.Offscreen;
            effOffscreenPageViewPage.Name = "effOffscreenPageViewPage";
            resources.ApplyResources(effOffscreenPageViewPage, "effOffscreenPageViewPage");
            resources.ApplyResources(effectOffscreenPanel, "effectOffscreenPanel");
            effectOffscreenPanel.Name = "effectOffscreenPanel";
            captionPageViewPage.Controls.Add(captionEtcGroupBox);
            captionPageViewPage.Controls.Add(frameGroupBox);
            captionPageViewPage.Controls.Add(shadowGroupBox);
            captionPageViewPage.Controls.Add(borderGroupBox);
            captionPageViewPage.Controls.Add(textGroupBox);
            captionPageViewPage.Image = Properties.Resources.CaptionTab;
            captionPageViewPage.Name = "captionPageViewPage";
            resources.ApplyResources(captionPageViewPage, "captionPageViewPage");
            captionEtcGroupBox.Controls.Add(captionYSpinEditor);
            captionEtcGroupBox.Controls.Add(captionXSpinEditor);
            captionEtcGroupBox.Controls.Add(captionYLabel);
            captionEtcGroupBox.Controls.Add(captionXLabel);
            resources.ApplyResources(captionEtcGroupBox, "captionEtcGroupBox");
            captionEtcGroupBox.Name = "captionEtcGroupBox";
            resources.ApplyResources(captionYSpinEditor, "captionYSpinEditor");
            captionYSpinEditor.MenuManager = mainRibbon;
            captionYSpinEditor.Name = "captionYSpinEditor";
            captionYSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("captionYSpinEditor.Properties.Appearance.Font");
            captionYSpinEditor.Properties.Appearance.Options.UseFont = true;
            captionYSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            captionYSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            captionYSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("captionYSpinEditor.Properties.Buttons"))
                });
            captionYSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            captionYSpinEditor.Properties.IsFloatValue = false;
            captionYSpinEditor.Properties.Mask.EditMask = resources.GetString("captionYSpinEditor.Properties.Mask.EditMask");
            captionYSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            captionYSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(captionXSpinEditor, "captionXSpinEditor");
            captionXSpinEditor.MenuManager = mainRibbon;
            captionXSpinEditor.Name = "captionXSpinEditor";
            captionXSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("captionXSpinEditor.Properties.Appearance.Font");
            captionXSpinEditor.Properties.Appearance.Options.UseFont = true;
            captionXSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            captionXSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            captionXSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("captionXSpinEditor.Properties.Buttons"))
                });
            captionXSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            captionXSpinEditor.Properties.IsFloatValue = false;
            captionXSpinEditor.Properties.Mask.EditMask = resources.GetString("captionXSpinEditor.Properties.Mask.EditMask");
            captionXSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            captionXSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(captionYLabel, "captionYLabel");
            captionYLabel.Name = "captionYLabel";
            resources.ApplyResources(captionXLabel, "captionXLabel");
            captionXLabel.Name = "captionXLabel";
            frameGroupBox.Controls.Add(fadeOutSpinEditor);
            frameGroupBox.Controls.Add(fadeInSpinEditor);
            frameGroupBox.Controls.Add(durationSpinEditor);
            frameGroupBox.Controls.Add(startFrameSpinEditor);
            frameGroupBox.Controls.Add(fadeOutLabel);
            frameGroupBox.Controls.Add(fadeInLabel);
            frameGroupBox.Controls.Add(durationLabel);
            frameGroupBox.Controls.Add(startFrameLabel);
            frameGroupBox.Controls.Add(fadeOutPictureBox);
            frameGroupBox.Controls.Add(fadeInPictureBox);
            frameGroupBox.Controls.Add(durationPictureBox);
            frameGroupBox.Controls.Add(startFramePictureBox);
            resources.ApplyResources(frameGroupBox, "frameGroupBox");
            frameGroupBox.Name = "frameGroupBox";
            resources.ApplyResources(fadeOutSpinEditor, "fadeOutSpinEditor");
            fadeOutSpinEditor.MenuManager = mainRibbon;
            fadeOutSpinEditor.Name = "fadeOutSpinEditor";
            fadeOutSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("fadeOutSpinEditor.Properties.Appearance.Font");
            fadeOutSpinEditor.Properties.Appearance.Options.UseFont = true;
            fadeOutSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            fadeOutSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            fadeOutSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("fadeOutSpinEditor.Properties.Buttons"))
                });
            fadeOutSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            fadeOutSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            fadeOutSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            fadeOutSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            fadeOutSpinEditor.Properties.Mask.EditMask = resources.GetString("fadeOutSpinEditor.Properties.Mask.EditMask");
            fadeOutSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            fadeOutSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(fadeInSpinEditor, "fadeInSpinEditor");
            fadeInSpinEditor.MenuManager = mainRibbon;
            fadeInSpinEditor.Name = "fadeInSpinEditor";
            fadeInSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("fadeInSpinEditor.Properties.Appearance.Font");
            fadeInSpinEditor.Properties.Appearance.Options.UseFont = true;
            fadeInSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            fadeInSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            fadeInSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("fadeInSpinEditor.Properties.Buttons"))
                });
            fadeInSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            fadeInSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            fadeInSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            fadeInSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            fadeInSpinEditor.Properties.Mask.EditMask = resources.GetString("fadeInSpinEditor.Properties.Mask.EditMask");
            fadeInSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            fadeInSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(durationSpinEditor, "durationSpinEditor");
            durationSpinEditor.MenuManager = mainRibbon;
            durationSpinEditor.Name = "durationSpinEditor";
            durationSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("durationSpinEditor.Properties.Appearance.Font");
            durationSpinEditor.Properties.Appearance.Options.UseFont = true;
            durationSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            durationSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            durationSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("durationSpinEditor.Properties.Buttons"))
                });
            durationSpinEditor.Properties.DisplayFormat.FormatString = "######0.00#####";
            durationSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            durationSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            durationSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            durationSpinEditor.Properties.Mask.EditMask = resources.GetString("durationSpinEditor.Properties.Mask.EditMask");
            durationSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            durationSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(startFrameSpinEditor, "startFrameSpinEditor");
            startFrameSpinEditor.MenuManager = mainRibbon;
            startFrameSpinEditor.Name = "startFrameSpinEditor";
            startFrameSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("startFrameSpinEditor.Properties.Appearance.Font");
            startFrameSpinEditor.Properties.Appearance.Options.UseFont = true;
            startFrameSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            startFrameSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            startFrameSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("startFrameSpinEditor.Properties.Buttons"))
                });
            startFrameSpinEditor.Properties.DisplayFormat.FormatString = "######0.00#####";
            startFrameSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            startFrameSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            startFrameSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            startFrameSpinEditor.Properties.Mask.EditMask = resources.GetString("startFrameSpinEditor.Properties.Mask.EditMask");
            startFrameSpinEditor.Properties.MaxValue = new decimal(new[] {1000000, 0, 0, 0});
            startFrameSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(fadeOutLabel, "fadeOutLabel");
            fadeOutLabel.Name = "fadeOutLabel";
            resources.ApplyResources(fadeInLabel, "fadeInLabel");
            fadeInLabel.Name = "fadeInLabel";
            resources.ApplyResources(durationLabel, "durationLabel");
            durationLabel.Name = "durationLabel";
            resources.ApplyResources(startFrameLabel, "startFrameLabel");
            startFrameLabel.Name = "startFrameLabel";
            fadeOutPictureBox.BackColor = Color.Transparent;
            fadeOutPictureBox.Image = Properties.Resources.FadeOut;
            resources.ApplyResources(fadeOutPictureBox, "fadeOutPictureBox");
            fadeOutPictureBox.Name = "fadeOutPictureBox";
            fadeOutPictureBox.TabStop = false;
            fadeInPictureBox.BackColor = Color.Transparent;
            fadeInPictureBox.Image = Properties.Resources.FadeIn;
            resources.ApplyResources(fadeInPictureBox, "fadeInPictureBox");
            fadeInPictureBox.Name = "fadeInPictureBox";
            fadeInPictureBox.TabStop = false;
            durationPictureBox.BackColor = Color.Transparent;
            durationPictureBox.Image = Properties.Resources.Duration;
            resources.ApplyResources(durationPictureBox, "durationPictureBox");
            durationPictureBox.Name = "durationPictureBox";
            durationPictureBox.TabStop = false;
            startFramePictureBox.BackColor = Color.Transparent;
            startFramePictureBox.Image = Properties.Resources.StartFrame;
            resources.ApplyResources(startFramePictureBox, "startFramePictureBox");
            startFramePictureBox.Name = "startFramePictureBox";
            startFramePictureBox.TabStop = false;
            shadowGroupBox.Controls.Add(fontShadowToggleButton);
            shadowGroupBox.Controls.Add(captionShadowDistSpinEditor);
            shadowGroupBox.Controls.Add(captionShadowDistLabel);
            resources.ApplyResources(shadowGroupBox, "shadowGroupBox");
            shadowGroupBox.Name = "shadowGroupBox";
            fontShadowToggleButton.Image = Properties.Resources.Shadow;
            fontShadowToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(fontShadowToggleButton, "fontShadowToggleButton");
            fontShadowToggleButton.Name = "fontShadowToggleButton";
            fontShadowToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            resources.ApplyResources(captionShadowDistSpinEditor, "captionShadowDistSpinEditor");
            captionShadowDistSpinEditor.MenuManager = mainRibbon;
            captionShadowDistSpinEditor.Name = "captionShadowDistSpinEditor";
            captionShadowDistSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("captionShadowDistSpinEditor.Properties.Appearance.Font");
            captionShadowDistSpinEditor.Properties.Appearance.Options.UseFont = true;
            captionShadowDistSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            captionShadowDistSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            captionShadowDistSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("captionShadowDistSpinEditor.Properties.Buttons"))
                });
            captionShadowDistSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            captionShadowDistSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            captionShadowDistSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            captionShadowDistSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            captionShadowDistSpinEditor.Properties.Mask.EditMask = resources.GetString("captionShadowDistSpinEditor.Properties.Mask.EditMask");
            captionShadowDistSpinEditor.Properties.MaxValue = new decimal(new[] {100, 0, 0, 0});
            captionShadowDistSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(captionShadowDistLabel, "captionShadowDistLabel");
            captionShadowDistLabel.Name = "captionShadowDistLabel";
            borderGroupBox.Controls.Add(borderWeightSpinEditor);
            borderGroupBox.Controls.Add(borderWidthLabel);
            borderGroupBox.Controls.Add(borderColorLabel);
            borderGroupBox.Controls.Add(borderColorPanel);
            borderGroupBox.Controls.Add(borderToggleButton);
            resources.ApplyResources(borderGroupBox, "borderGroupBox");
            borderGroupBox.Name = "borderGroupBox";
            resources.ApplyResources(borderWeightSpinEditor, "borderWeightSpinEditor");
            borderWeightSpinEditor.MenuManager = mainRibbon;
            borderWeightSpinEditor.Name = "borderWeightSpinEditor";
            borderWeightSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("borderWeightSpinEditor.Properties.Appearance.Font");
            borderWeightSpinEditor.Properties.Appearance.Options.UseFont = true;
            borderWeightSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            borderWeightSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            borderWeightSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("borderWeightSpinEditor.Properties.Buttons"))
                });
            borderWeightSpinEditor.Properties.DisplayFormat.FormatString = "###0.00#####";
            borderWeightSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            borderWeightSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            borderWeightSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            borderWeightSpinEditor.Properties.Mask.EditMask = resources.GetString("borderWeightSpinEditor.Properties.Mask.EditMask");
            borderWeightSpinEditor.Properties.MaxValue = new decimal(new[] {1000, 0, 0, 0});
            borderWeightSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(borderWidthLabel, "borderWidthLabel");
            borderWidthLabel.Name = "borderWidthLabel";
            resources.ApplyResources(borderColorLabel, "borderColorLabel");
            borderColorLabel.Name = "borderColorLabel";
            resources.ApplyResources(borderColorPanel, "borderColorPanel");
            borderColorPanel.Name = "borderColorPanel";
            borderColorPanel.Click += fontColorPanel_Click;
            borderToggleButton.Image = Properties.Resources.Border;
            borderToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(borderToggleButton, "borderToggleButton");
            borderToggleButton.Name = "borderToggleButton";
            borderToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            textGroupBox.Controls.Add(rotateUnitLabel);
            textGroupBox.Controls.Add(letterSpaceLabel);
            textGroupBox.Controls.Add(lineSpaceLabel);
            textGroupBox.Controls.Add(fontColorButton);
            textGroupBox.Controls.Add(textColorLabel);
            textGroupBox.Controls.Add(rightAlignToggleButton);
            textGroupBox.Controls.Add(centerAlignToggleButton);
            textGroupBox.Controls.Add(leftAlignToggleButton);
            textGroupBox.Controls.Add(fontStrikeoutToggleButton);
            textGroupBox.Controls.Add(fontUndelineToggleButton);
            textGroupBox.Controls.Add(fontItalicToggleButton);
            textGroupBox.Controls.Add(fontBoldToggleButton);
            textGroupBox.Controls.Add(rotateSpinEditor);
            textGroupBox.Controls.Add(letterSpaceSpinEditor);
            textGroupBox.Controls.Add(lineSpaceSpinEditor);
            textGroupBox.Controls.Add(captionAlphaSpinEditor);
            textGroupBox.Controls.Add(fontSizeSpinEditor);
            textGroupBox.Controls.Add(captionAlphaPictureBox);
            textGroupBox.Controls.Add(fontSizePictureBox);
            textGroupBox.Controls.Add(letterSpacePictureBox);
            textGroupBox.Controls.Add(captionRotatePictureBox);
            textGroupBox.Controls.Add(lineSpacePictureBox);
            textGroupBox.Controls.Add(fontDropDownList);
            resources.ApplyResources(textGroupBox, "textGroupBox");
            textGroupBox.Name = "textGroupBox";
            resources.ApplyResources(rotateUnitLabel, "rotateUnitLabel");
            rotateUnitLabel.Name = "rotateUnitLabel";
            resources.ApplyResources(letterSpaceLabel, "letterSpaceLabel");
            letterSpaceLabel.Name = "letterSpaceLabel";
            resources.ApplyResources(lineSpaceLabel, "lineSpaceLabel");
            lineSpaceLabel.Name = "lineSpaceLabel";
            fontColorButton.Color = Color.Black;
            resources.ApplyResources(fontColorButton, "fontColorButton");
            fontColorButton.Name = "fontColorButton";
            fontColorButton.Click += fontColorButton_Click;
            resources.ApplyResources(textColorLabel, "textColorLabel");
            textColorLabel.Name = "textColorLabel";
            rightAlignToggleButton.Image = Properties.Resources.HorizontalRight;
            rightAlignToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(rightAlignToggleButton, "rightAlignToggleButton");
            rightAlignToggleButton.Name = "rightAlignToggleButton";
            rightAlignToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            centerAlignToggleButton.Image = Properties.Resources.HorizontalCenter;
            centerAlignToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(centerAlignToggleButton, "centerAlignToggleButton");
            centerAlignToggleButton.Name = "centerAlignToggleButton";
            centerAlignToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            leftAlignToggleButton.Image = Properties.Resources.HorizontalLeft;
            leftAlignToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(leftAlignToggleButton, "leftAlignToggleButton");
            leftAlignToggleButton.Name = "leftAlignToggleButton";
            leftAlignToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            fontStrikeoutToggleButton.Image = Properties.Resources.Strikeout;
            fontStrikeoutToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(fontStrikeoutToggleButton, "fontStrikeoutToggleButton");
            fontStrikeoutToggleButton.Name = "fontStrikeoutToggleButton";
            fontStrikeoutToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            fontUndelineToggleButton.Image = Properties.Resources.Underline;
            fontUndelineToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(fontUndelineToggleButton, "fontUndelineToggleButton");
            fontUndelineToggleButton.Name = "fontUndelineToggleButton";
            fontUndelineToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            fontItalicToggleButton.Image = Properties.Resources.Italic;
            fontItalicToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(fontItalicToggleButton, "fontItalicToggleButton");
            fontItalicToggleButton.Name = "fontItalicToggleButton";
            fontItalicToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            fontBoldToggleButton.Image = Properties.Resources.Bold;
            fontBoldToggleButton.ImageLocation = ImageLocation.TopLeft;
            resources.ApplyResources(fontBoldToggleButton, "fontBoldToggleButton");
            fontBoldToggleButton.Name = "fontBoldToggleButton";
            fontBoldToggleButton.CheckedChanged += centerAlignToggleButton_ToggleStateChanged;
            resources.ApplyResources(rotateSpinEditor, "rotateSpinEditor");
            rotateSpinEditor.MenuManager = mainRibbon;
            rotateSpinEditor.Name = "rotateSpinEditor";
            rotateSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("rotateSpinEditor.Properties.Appearance.Font");
            rotateSpinEditor.Properties.Appearance.Options.UseFont = true;
            rotateSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            rotateSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            rotateSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("rotateSpinEditor.Properties.Buttons"))
                });
            rotateSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            rotateSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            rotateSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            rotateSpinEditor.Properties.Mask.EditMask = resources.GetString("rotateSpinEditor.Properties.Mask.EditMask");
            rotateSpinEditor.Properties.MaxValue = new decimal(new[] {360, 0, 0, 0});
            rotateSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(letterSpaceSpinEditor, "letterSpaceSpinEditor");
            letterSpaceSpinEditor.MenuManager = mainRibbon;
            letterSpaceSpinEditor.Name = "letterSpaceSpinEditor";
            letterSpaceSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("letterSpaceSpinEditor.Properties.Appearance.Font");
            letterSpaceSpinEditor.Properties.Appearance.Options.UseFont = true;
            letterSpaceSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            letterSpaceSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            letterSpaceSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("letterSpaceSpinEditor.Properties.Buttons"))
                });
            letterSpaceSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            letterSpaceSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            letterSpaceSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            letterSpaceSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            letterSpaceSpinEditor.Properties.Mask.EditMask = resources.GetString("letterSpaceSpinEditor.Properties.Mask.EditMask");
            letterSpaceSpinEditor.Properties.MaxValue = new decimal(new[] {100, 0, 0, 0});
            letterSpaceSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(lineSpaceSpinEditor, "lineSpaceSpinEditor");
            lineSpaceSpinEditor.MenuManager = mainRibbon;
            lineSpaceSpinEditor.Name = "lineSpaceSpinEditor";
            lineSpaceSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("lineSpaceSpinEditor.Properties.Appearance.Font");
            lineSpaceSpinEditor.Properties.Appearance.Options.UseFont = true;
            lineSpaceSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            lineSpaceSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            lineSpaceSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("lineSpaceSpinEditor.Properties.Buttons"))
                });
            lineSpaceSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            lineSpaceSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            lineSpaceSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            lineSpaceSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            lineSpaceSpinEditor.Properties.Mask.EditMask = resources.GetString("lineSpaceSpinEditor.Properties.Mask.EditMask");
            lineSpaceSpinEditor.Properties.MaxValue = new decimal(new[] {100, 0, 0, 0});
            lineSpaceSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(captionAlphaSpinEditor, "captionAlphaSpinEditor");
            captionAlphaSpinEditor.MenuManager = mainRibbon;
            captionAlphaSpinEditor.Name = "captionAlphaSpinEditor";
            captionAlphaSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("captionAlphaSpinEditor.Properties.Appearance.Font");
            captionAlphaSpinEditor.Properties.Appearance.Options.UseFont = true;
            captionAlphaSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            captionAlphaSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            captionAlphaSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("captionAlphaSpinEditor.Properties.Buttons"))
                });
            captionAlphaSpinEditor.Properties.DisplayFormat.FormatString = "0.00#####";
            captionAlphaSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            captionAlphaSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            captionAlphaSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            captionAlphaSpinEditor.Properties.Mask.EditMask = resources.GetString("captionAlphaSpinEditor.Properties.Mask.EditMask");
            captionAlphaSpinEditor.Properties.MaxValue = new decimal(new[] {1, 0, 0, 0});
            captionAlphaSpinEditor.EditValueChanged += fontSizeSpinEditor_ValueChanged;
            resources.ApplyResources(fontSizeSpinEditor, "fontSizeSpinEditor");
            fontSizeSpinEditor.MenuManager = mainRibbon;
            fontSizeSpinEditor.Name = "fontSizeSpinEditor";
            fontSizeSpinEditor.Properties.Appearance.Font = (Font) resources.GetObject("fontSizeSpinEditor.Properties.Appearance.Font");
            fontSizeSpinEditor.Properties.Appearance.Options.UseFont = true;
            fontSizeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            fontSizeSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            fontSizeSpinEditor.Properties.Buttons.AddRange(new[]
                {
                    new EditorButton((ButtonPredefines) resources.GetObject("fontSizeSpinEditor.Properties.Buttons"))
                });
            fontSizeSpinEditor.Properties.DisplayFormat.FormatString = "###0.0#####";
            fontSizeSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            fontSizeSpinEditor.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            fontSizeSpinEditor.Properties.Increment = new decimal(new[] {1, 0, 0, 65536});
            fontSizeSpinEditor.Properties.Mask.EditMask = resources.GetString("fontSizeSpinEditor.Properties.Mask.EditMask");
        }
    }
}
