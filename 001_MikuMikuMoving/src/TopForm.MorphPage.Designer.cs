using System.Windows.Forms;
using System;

namespace MikuMikuMoving
{
    internal partial class TopForm
    {
        #region ここからデザイナー



        private void InitializeComponentPart6()
        {
            // モデルX座標スピンエディタ
            //
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopForm));
            this.modelPropPosXSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});

            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.modelPropPosXSpinEditor.Properties)).Mask.EditMask = resources.GetString("modelPropPosXSpinEditor.Properties.Mask.EditMask");
            this.modelPropPosXSpinEditor.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.modelPropPosXSpinEditor.Properties.MinValue = new decimal(new int[] {
            9999999,
            0,
            0,
            -2147483648});

            this.modelPropPosXSpinEditor.EditValueChanged += new System.EventHandler(this.modelPropPosXSpinEditor_ValueChanged);

            //
            // モデルX座標トラックバー
            //
            resources.ApplyResources(this.modelPropPosXTrackBar, "modelPropPosXTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.modelPropPosXTrackBar).MenuManager = this.mainRibbon;
            this.modelPropPosXTrackBar.Name = "modelPropPosXTrackBar";
            this.modelPropPosXTrackBar.Properties.AutoSize = false;
            this.modelPropPosXTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropPosXTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelPropPosXTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelPropPosXTrackBar.Properties.LargeChange = 50;
            this.modelPropPosXTrackBar.Properties.Maximum = 2000;
            this.modelPropPosXTrackBar.Properties.Minimum = -2000;
            this.modelPropPosXTrackBar.Properties.TickStyle = TickStyle.None;
            this.modelPropPosXTrackBar.Value = -2000;

            this.modelPropPosXTrackBar.EditValueChanged += new System.EventHandler(this.modelPropPosXTrackBar_ValueChanged);


            //
            // モデルY座標トラックバー
            //
            resources.ApplyResources(this.modelPropPosYTrackBar, "modelPropPosYTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.modelPropPosYTrackBar).MenuManager = this.mainRibbon;
            this.modelPropPosYTrackBar.Name = "modelPropPosYTrackBar";
            this.modelPropPosYTrackBar.Properties.AutoSize = false;
            this.modelPropPosYTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropPosYTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelPropPosYTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelPropPosYTrackBar.Properties.LargeChange = 50;
            this.modelPropPosYTrackBar.Properties.Maximum = 2000;
            this.modelPropPosYTrackBar.Properties.Minimum = -2000;
            this.modelPropPosYTrackBar.Properties.TickStyle = TickStyle.None;
            this.modelPropPosYTrackBar.Value = -2000;

            this.modelPropPosYTrackBar.EditValueChanged += new System.EventHandler(this.modelPropPosYTrackBar_ValueChanged);


            //
            // モデルZ座標トラックバー
            //
            resources.ApplyResources(this.modelPropPosZTrackBar, "modelPropPosZTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.modelPropPosZTrackBar).MenuManager = this.mainRibbon;
            this.modelPropPosZTrackBar.Name = "modelPropPosZTrackBar";
            this.modelPropPosZTrackBar.Properties.AutoSize = false;
            this.modelPropPosZTrackBar.Properties.HighlightSelectedRange = false;
            this.modelPropPosZTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.modelPropPosZTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.modelPropPosZTrackBar.Properties.LargeChange = 50;
            this.modelPropPosZTrackBar.Properties.Maximum = 2000;
            this.modelPropPosZTrackBar.Properties.Minimum = -2000;
            this.modelPropPosZTrackBar.Properties.TickStyle = TickStyle.None;
            this.modelPropPosZTrackBar.Value = -2000;

            this.modelPropPosZTrackBar.EditValueChanged += new System.EventHandler(this.modelPropPosZTrackBar_ValueChanged);


            //
            // モーフビューページ
            //
            this.morphPageViewPage.Controls.Add(this.etcMorphGroupBox);
            this.morphPageViewPage.Controls.Add(this.browMorphGroupBox);
            this.morphPageViewPage.Controls.Add(this.mouseMorphGroupBox);
            this.morphPageViewPage.Controls.Add(this.eyeMorphGroupBox);
            this.morphPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.Morph;
            this.morphPageViewPage.Name = "morphPageViewPage";
            resources.ApplyResources(this.morphPageViewPage, "morphPageViewPage");

            //
            // その他モーフ グループボックス
            //
            this.etcMorphGroupBox.Controls.Add(this.etcMorphSpinEdit);
            this.etcMorphGroupBox.Controls.Add(this.etcMorphRegistButton);
            this.etcMorphGroupBox.Controls.Add(this.morphEtcDropDownList);
            this.etcMorphGroupBox.Controls.Add(this.etcMorphTrackBar);
            resources.ApplyResources(this.etcMorphGroupBox, "etcMorphGroupBox");
            this.etcMorphGroupBox.Name = "etcMorphGroupBox";
            //
            // その他モーフスピンエディタ
            //
            resources.ApplyResources(this.etcMorphSpinEdit, "etcMorphSpinEdit");
            ((DevExpress.XtraEditors.BaseEdit)this.etcMorphSpinEdit).MenuManager = this.mainRibbon;
            this.etcMorphSpinEdit.Name = "etcMorphSpinEdit";
            this.etcMorphSpinEdit.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("etcMorphSpinEdit.Properties.Appearance.Font")));
            this.etcMorphSpinEdit.Properties.Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.etcMorphSpinEdit.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("etcMorphSpinEdit.Properties.Buttons"))))});
            this.etcMorphSpinEdit.Properties.DisplayFormat.FormatString = "0.000";
            this.etcMorphSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.etcMorphSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.etcMorphSpinEdit.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.etcMorphSpinEdit.Properties)).Mask.EditMask = resources.GetString("etcMorphSpinEdit.Properties.Mask.EditMask");
            this.etcMorphSpinEdit.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.etcMorphSpinEdit.EditValueChanged += new System.EventHandler(this.etcMorphSpinEdit_EditValueChanged);
            //
            // その他モーフ登録ボタン
            //
            this.etcMorphRegistButton.Image = global::MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.etcMorphRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.etcMorphRegistButton, "etcMorphRegistButton");
            this.etcMorphRegistButton.Name = "etcMorphRegistButton";
            this.etcMorphRegistButton.Click += new System.EventHandler(this.etcMorphRegistButton_Click);
            //
            // その他モーフ ドロップダウンリスト
            //
            resources.ApplyResources(this.morphEtcDropDownList, "morphEtcDropDownList");
            ((DevExpress.XtraEditors.BaseEdit)this.morphEtcDropDownList).MenuManager = this.mainRibbon;
            this.morphEtcDropDownList.Name = "morphEtcDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.morphEtcDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("morphEtcDropDownList.Properties.Buttons"))))});
            this.morphEtcDropDownList.SelectedIndexChanged += new System.EventHandler(this.morphEtcDropDownList_SelectedIndexChanged);
            //
            // その他モーフ トラックバー
            //
            resources.ApplyResources(this.etcMorphTrackBar, "etcMorphTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.etcMorphTrackBar).MenuManager = this.mainRibbon;
            this.etcMorphTrackBar.Name = "etcMorphTrackBar";
            this.etcMorphTrackBar.Properties.AutoSize = false;
            this.etcMorphTrackBar.Properties.HighlightSelectedRange = false;
            this.etcMorphTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.etcMorphTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.etcMorphTrackBar.Properties.Maximum = 100;
            this.etcMorphTrackBar.Properties.TickStyle = TickStyle.None;
            this.etcMorphTrackBar.Value = 50;
            this.etcMorphTrackBar.EditValueChanged += new System.EventHandler(this.etcMorphTrackBar_ValueChanged);

            //
            // 眉モーフ グループボックス
            //
            this.browMorphGroupBox.Controls.Add(this.browMorphSpinEdit);
            this.browMorphGroupBox.Controls.Add(this.browMorphRegistButton);
            this.browMorphGroupBox.Controls.Add(this.morphBrowDropDownList);
            this.browMorphGroupBox.Controls.Add(this.browMorphTrackBar);
            resources.ApplyResources(this.browMorphGroupBox, "browMorphGroupBox");
            this.browMorphGroupBox.Name = "browMorphGroupBox";
            //
            // 眉モーフスピンエディタ
            //
            resources.ApplyResources(this.browMorphSpinEdit, "browMorphSpinEdit");
            ((DevExpress.XtraEditors.BaseEdit)this.browMorphSpinEdit).MenuManager = this.mainRibbon;
            this.browMorphSpinEdit.Name = "browMorphSpinEdit";
            this.browMorphSpinEdit.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("browMorphSpinEdit.Properties.Appearance.Font")));
            this.browMorphSpinEdit.Properties.Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.browMorphSpinEdit.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("browMorphSpinEdit.Properties.Buttons"))))});
            this.browMorphSpinEdit.Properties.DisplayFormat.FormatString = "0.000";
            this.browMorphSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.browMorphSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.browMorphSpinEdit.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.browMorphSpinEdit.Properties)).Mask.EditMask = resources.GetString("browMorphSpinEdit.Properties.Mask.EditMask");
            this.browMorphSpinEdit.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.browMorphSpinEdit.EditValueChanged += new System.EventHandler(this.browMorphSpinEdit_EditValueChanged);
            //
            // 眉モーフ登録ボタン
            //
            this.browMorphRegistButton.Image = global::MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.browMorphRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.browMorphRegistButton, "browMorphRegistButton");
            this.browMorphRegistButton.Name = "browMorphRegistButton";
            this.browMorphRegistButton.Click += new System.EventHandler(this.browMorphRegistButton_Click);

            //
            // 眉モーフ ドロップダウンリスト
            //
            resources.ApplyResources(this.morphBrowDropDownList, "morphBrowDropDownList");
            ((DevExpress.XtraEditors.BaseEdit)this.morphBrowDropDownList).MenuManager = this.mainRibbon;
            this.morphBrowDropDownList.Name = "morphBrowDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.morphBrowDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("morphBrowDropDownList.Properties.Buttons"))))});
            this.morphBrowDropDownList.SelectedIndexChanged += new System.EventHandler(this.morphBrowDropDownList_SelectedIndexChanged);
            //
            // 眉モーフ トラックバー
            //
            resources.ApplyResources(this.browMorphTrackBar, "browMorphTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.browMorphTrackBar).MenuManager = this.mainRibbon;
            this.browMorphTrackBar.Name = "browMorphTrackBar";
            this.browMorphTrackBar.Properties.AutoSize = false;
            this.browMorphTrackBar.Properties.HighlightSelectedRange = false;
            this.browMorphTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.browMorphTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.browMorphTrackBar.Properties.Maximum = 100;
            this.browMorphTrackBar.Properties.TickStyle = TickStyle.None;
            this.browMorphTrackBar.Value = 50;
            this.browMorphTrackBar.EditValueChanged += new System.EventHandler(this.browMorphTrackBar_ValueChanged);

            //
            // 口モーフ グループボックス
            //
            this.mouseMorphGroupBox.Controls.Add(this.mouseMorphSpinEdit);
            this.mouseMorphGroupBox.Controls.Add(this.mouseMorphRegistButton);
            this.mouseMorphGroupBox.Controls.Add(this.morphMouseDropDownList);
            this.mouseMorphGroupBox.Controls.Add(this.mouseMorphTrackBar);
            resources.ApplyResources(this.mouseMorphGroupBox, "mouseMorphGroupBox");
            this.mouseMorphGroupBox.Name = "mouseMorphGroupBox";

            //
            // 口モーフスピンエディタ
            //
            resources.ApplyResources(this.mouseMorphSpinEdit, "mouseMorphSpinEdit");
            ((DevExpress.XtraEditors.BaseEdit)this.mouseMorphSpinEdit).MenuManager = this.mainRibbon;
            this.mouseMorphSpinEdit.Name = "mouseMorphSpinEdit";
            this.mouseMorphSpinEdit.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("mouseMorphSpinEdit.Properties.Appearance.Font")));
            this.mouseMorphSpinEdit.Properties.Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mouseMorphSpinEdit.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mouseMorphSpinEdit.Properties.Buttons"))))});
            this.mouseMorphSpinEdit.Properties.DisplayFormat.FormatString = "0.000";
            this.mouseMorphSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.mouseMorphSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.mouseMorphSpinEdit.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mouseMorphSpinEdit.Properties)).Mask.EditMask = resources.GetString("mouseMorphSpinEdit.Properties.Mask.EditMask");
            this.mouseMorphSpinEdit.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.mouseMorphSpinEdit.EditValueChanged += new System.EventHandler(this.mouseMorphSpinEdit_EditValueChanged);
            //
            // 口モーフ登録ボタン
            //
            this.mouseMorphRegistButton.Image = global::MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.mouseMorphRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.mouseMorphRegistButton, "mouseMorphRegistButton");
            this.mouseMorphRegistButton.Name = "mouseMorphRegistButton";
            this.mouseMorphRegistButton.Click += new System.EventHandler(this.mouseMorphRegistButton_Click);

            //
            // 口モーフ ドロップダウンリスト
            //
            resources.ApplyResources(this.morphMouseDropDownList, "morphMouseDropDownList");
            ((DevExpress.XtraEditors.BaseEdit)this.morphMouseDropDownList).MenuManager = this.mainRibbon;
            this.morphMouseDropDownList.Name = "morphMouseDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.morphMouseDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("morphMouseDropDownList.Properties.Buttons"))))});
            this.morphMouseDropDownList.SelectedIndexChanged += new System.EventHandler(this.morphMouseDropDownList_SelectedIndexChanged);
            //
            // 口モーフ トラックバー
            //
            resources.ApplyResources(this.mouseMorphTrackBar, "mouseMorphTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.mouseMorphTrackBar).MenuManager = this.mainRibbon;
            this.mouseMorphTrackBar.Name = "mouseMorphTrackBar";
            this.mouseMorphTrackBar.Properties.AutoSize = false;
            this.mouseMorphTrackBar.Properties.HighlightSelectedRange = false;
            this.mouseMorphTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.mouseMorphTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.mouseMorphTrackBar.Properties.Maximum = 100;
            this.mouseMorphTrackBar.Properties.TickStyle = TickStyle.None;
            this.mouseMorphTrackBar.Value = 50;
            this.mouseMorphTrackBar.EditValueChanged += new System.EventHandler(this.mouseMorphTrackBar_ValueChanged);

            //
            // 目モーフ グループボックス
            //
            this.eyeMorphGroupBox.Controls.Add(this.eyeMorphSpinEdit);
            this.eyeMorphGroupBox.Controls.Add(this.eyeMorphRegistButton);
            this.eyeMorphGroupBox.Controls.Add(this.morphEyeDropDownList);
            this.eyeMorphGroupBox.Controls.Add(this.eyeMorphTrackBar);
            resources.ApplyResources(this.eyeMorphGroupBox, "eyeMorphGroupBox");
            this.eyeMorphGroupBox.Name = "eyeMorphGroupBox";

            //
            // 目モーフスピンエディタ
            //
            resources.ApplyResources(this.eyeMorphSpinEdit, "eyeMorphSpinEdit");
            ((DevExpress.XtraEditors.BaseEdit)this.eyeMorphSpinEdit).MenuManager = this.mainRibbon;
            this.eyeMorphSpinEdit.Name = "eyeMorphSpinEdit";
            this.eyeMorphSpinEdit.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("eyeMorphSpinEdit.Properties.Appearance.Font")));
            this.eyeMorphSpinEdit.Properties.Appearance.Options.UseFont = true;
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.eyeMorphSpinEdit.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("eyeMorphSpinEdit.Properties.Buttons"))))});
            this.eyeMorphSpinEdit.Properties.DisplayFormat.FormatString = "0.000";
            this.eyeMorphSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.eyeMorphSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.eyeMorphSpinEdit.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.eyeMorphSpinEdit.Properties)).Mask.EditMask = resources.GetString("eyeMorphSpinEdit.Properties.Mask.EditMask");
            this.eyeMorphSpinEdit.Properties.MaxValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.eyeMorphSpinEdit.EditValueChanged += new System.EventHandler(this.eyeMorphSpinEdit_EditValueChanged);
            // 
            // 目モーフ登録ボタン
            // 
            this.eyeMorphRegistButton.Image = global::MikuMikuMoving.Properties.Resources.RegistFrame_s;
            this.eyeMorphRegistButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.eyeMorphRegistButton, "eyeMorphRegistButton");
            this.eyeMorphRegistButton.Name = "eyeMorphRegistButton";
            this.eyeMorphRegistButton.Click += new System.EventHandler(this.eyeMorphRegistButton_Click);

            //
            // 目モーフ ドロップダウンリスト
            //
            resources.ApplyResources(this.morphEyeDropDownList, "morphEyeDropDownList");
            ((DevExpress.XtraEditors.BaseEdit)this.morphEyeDropDownList).MenuManager = this.mainRibbon;
            this.morphEyeDropDownList.Name = "morphEyeDropDownList";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.morphEyeDropDownList.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("morphEyeDropDownList.Properties.Buttons"))))});
            this.morphEyeDropDownList.SelectedIndexChanged += new System.EventHandler(this.morphEyeDropDownList_SelectedIndexChanged);
            //
            // 目モーフ トラックバー
            //
            resources.ApplyResources(this.eyeMorphTrackBar, "eyeMorphTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.eyeMorphTrackBar).MenuManager = this.mainRibbon;
            this.eyeMorphTrackBar.Name = "eyeMorphTrackBar";
            this.eyeMorphTrackBar.Properties.AutoSize = false;
            this.eyeMorphTrackBar.Properties.HighlightSelectedRange = false;
            this.eyeMorphTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.eyeMorphTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.eyeMorphTrackBar.Properties.Maximum = 100;
            this.eyeMorphTrackBar.Properties.TickStyle = TickStyle.None;
            this.eyeMorphTrackBar.Value = 50;
            this.eyeMorphTrackBar.EditValueChanged += new System.EventHandler(this.eyeMorphTrackBar_ValueChanged);

            //
            // 指ビューページ
            //
            this.fingerPageViewPage.Controls.Add(this.rightFingerGroupBox);
            this.fingerPageViewPage.Controls.Add(this.leftFingerGroupBox);
            this.fingerPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.FingersTab;
            this.fingerPageViewPage.Name = "fingerPageViewPage";
            resources.ApplyResources(this.fingerPageViewPage, "fingerPageViewPage");

            //
            // 右手指 グループボックス
            //
            this.rightFingerGroupBox.Controls.Add(this.RFHalfHoldPanel);
            this.rightFingerGroupBox.Controls.Add(this.RFOpenPanel);
            this.rightFingerGroupBox.Controls.Add(this.RFHoldPanel);
            this.rightFingerGroupBox.Controls.Add(this.RFingerHoldTrackBar);
            this.rightFingerGroupBox.Controls.Add(this.RFingerOpenTrackBar);
            this.rightFingerGroupBox.Controls.Add(this.RFingerHalfHoldTrackBar);
            resources.ApplyResources(this.rightFingerGroupBox, "rightFingerGroupBox");
            this.rightFingerGroupBox.Name = "rightFingerGroupBox";

            //
            // 右手 半分グーパネル
            //
            this.RFHalfHoldPanel.BackColor = System.Drawing.Color.Transparent;
            this.RFHalfHoldPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerHalfHold;
            resources.ApplyResources(this.RFHalfHoldPanel, "RFHalfHoldPanel");
            this.RFHalfHoldPanel.Name = "RFHalfHoldPanel";
            //
            // 右手 開きパネル
            //
            this.RFOpenPanel.BackColor = System.Drawing.Color.Transparent;
            this.RFOpenPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerOpen;
            resources.ApplyResources(this.RFOpenPanel, "RFOpenPanel");
            this.RFOpenPanel.Name = "RFOpenPanel";
            //
            // 右手 グーパネル
            //
            this.RFHoldPanel.BackColor = System.Drawing.Color.Transparent;
            this.RFHoldPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerHold;
            resources.ApplyResources(this.RFHoldPanel, "RFHoldPanel");
            this.RFHoldPanel.Name = "RFHoldPanel";
            //
            // 右手 グー トラックバー
            //
            resources.ApplyResources(this.RFingerHoldTrackBar, "RFingerHoldTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.RFingerHoldTrackBar).MenuManager = this.mainRibbon;
            this.RFingerHoldTrackBar.Name = "RFingerHoldTrackBar";
            this.RFingerHoldTrackBar.Properties.AutoSize = false;
            this.RFingerHoldTrackBar.Properties.HighlightSelectedRange = false;
            this.RFingerHoldTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.RFingerHoldTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.RFingerHoldTrackBar.Properties.Maximum = 100;
            this.RFingerHoldTrackBar.Properties.TickStyle = TickStyle.None;
            this.RFingerHoldTrackBar.EditValueChanged += new System.EventHandler(this.RFingerHoldTrackBar_ValueChanged);
            //
            // 右手 開き トラックバー
            //
            resources.ApplyResources(this.RFingerOpenTrackBar, "RFingerOpenTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.RFingerOpenTrackBar).MenuManager = this.mainRibbon;
            this.RFingerOpenTrackBar.Name = "RFingerOpenTrackBar";
            this.RFingerOpenTrackBar.Properties.AutoSize = false;
            this.RFingerOpenTrackBar.Properties.HighlightSelectedRange = false;
            this.RFingerOpenTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.RFingerOpenTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.RFingerOpenTrackBar.Properties.Maximum = 100;
            this.RFingerOpenTrackBar.Properties.TickStyle = TickStyle.None;
            this.RFingerOpenTrackBar.Value = 50;
            this.RFingerOpenTrackBar.EditValueChanged += new System.EventHandler(this.RFingerOpenTrackBar_ValueChanged);
            //
            // 右手 半グー トラックバー
            //
            resources.ApplyResources(this.RFingerHalfHoldTrackBar, "RFingerHalfHoldTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.RFingerHalfHoldTrackBar).MenuManager = this.mainRibbon;
            this.RFingerHalfHoldTrackBar.Name = "RFingerHalfHoldTrackBar";
            this.RFingerHalfHoldTrackBar.Properties.AutoSize = false;
            this.RFingerHalfHoldTrackBar.Properties.HighlightSelectedRange = false;
            this.RFingerHalfHoldTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.RFingerHalfHoldTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.RFingerHalfHoldTrackBar.Properties.Maximum = 100;
            this.RFingerHalfHoldTrackBar.Properties.TickStyle = TickStyle.None;
            this.RFingerHalfHoldTrackBar.EditValueChanged += new System.EventHandler(this.RFingerHalfHoldTrackBar_ValueChanged);

            //
            // 左手指 グループボックス
            //
            this.leftFingerGroupBox.Controls.Add(this.LFHalfHoldPanel);
            this.leftFingerGroupBox.Controls.Add(this.LFOpenPanel);
            this.leftFingerGroupBox.Controls.Add(this.LFingerHoldPanel);
            this.leftFingerGroupBox.Controls.Add(this.LFingerHoldTrackBar);
            this.leftFingerGroupBox.Controls.Add(this.LFingerOpenTrackBar);
            this.leftFingerGroupBox.Controls.Add(this.LFingerHalfHoldTrackBar);
            resources.ApplyResources(this.leftFingerGroupBox, "leftFingerGroupBox");
            this.leftFingerGroupBox.Name = "leftFingerGroupBox";

            //
            // 左手 半分グーパネル
            //
            this.LFHalfHoldPanel.BackColor = System.Drawing.Color.Transparent;
            this.LFHalfHoldPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerHalfHold;
            resources.ApplyResources(this.LFHalfHoldPanel, "LFHalfHoldPanel");
            this.LFHalfHoldPanel.Name = "LFHalfHoldPanel";
            //
            // 左手 開きパネル
            //
            this.LFOpenPanel.BackColor = System.Drawing.Color.Transparent;
            this.LFOpenPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerOpen;
            resources.ApplyResources(this.LFOpenPanel, "LFOpenPanel");
            this.LFOpenPanel.Name = "LFOpenPanel";
            //
            // 左手 グーパネル
            //
            this.LFingerHoldPanel.BackColor = System.Drawing.Color.Transparent;
            this.LFingerHoldPanel.BackgroundImage = global::MikuMikuMoving.Properties.Resources.FingerHold;
            resources.ApplyResources(this.LFingerHoldPanel, "LFingerHoldPanel");
            this.LFingerHoldPanel.Name = "LFingerHoldPanel";
            //
            // 左手 グー トラックバー
            //
            resources.ApplyResources(this.LFingerHoldTrackBar, "LFingerHoldTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.LFingerHoldTrackBar).MenuManager = this.mainRibbon;
            this.LFingerHoldTrackBar.Name = "LFingerHoldTrackBar";
            this.LFingerHoldTrackBar.Properties.AutoSize = false;
            this.LFingerHoldTrackBar.Properties.HighlightSelectedRange = false;
            this.LFingerHoldTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.LFingerHoldTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.LFingerHoldTrackBar.Properties.Maximum = 100;
            this.LFingerHoldTrackBar.Properties.TickStyle = TickStyle.None;
            this.LFingerHoldTrackBar.EditValueChanged += new System.EventHandler(this.LFingerHoldTrackBar_ValueChanged);
            //
            // 左手 開き トラックバー
            //
            resources.ApplyResources(this.LFingerOpenTrackBar, "LFingerOpenTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.LFingerOpenTrackBar).MenuManager = this.mainRibbon;
            this.LFingerOpenTrackBar.Name = "LFingerOpenTrackBar";
            this.LFingerOpenTrackBar.Properties.AutoSize = false;
            this.LFingerOpenTrackBar.Properties.HighlightSelectedRange = false;
            this.LFingerOpenTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.LFingerOpenTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.LFingerOpenTrackBar.Properties.Maximum = 100;
            this.LFingerOpenTrackBar.Properties.TickStyle = TickStyle.None;
            this.LFingerOpenTrackBar.Value = 50;
            this.LFingerOpenTrackBar.EditValueChanged += new System.EventHandler(this.LFingerOpenTrackBar_ValueChanged);
            //
            // 左手 半グー トラックバー
            //
            resources.ApplyResources(this.LFingerHalfHoldTrackBar, "LFingerHalfHoldTrackBar");
            ((DevExpress.XtraEditors.BaseEdit)this.LFingerHalfHoldTrackBar).MenuManager = this.mainRibbon;
            this.LFingerHalfHoldTrackBar.Name = "LFingerHalfHoldTrackBar";
            this.LFingerHalfHoldTrackBar.Properties.AutoSize = false;
            this.LFingerHalfHoldTrackBar.Properties.HighlightSelectedRange = false;
            this.LFingerHalfHoldTrackBar.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.LFingerHalfHoldTrackBar.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.LFingerHalfHoldTrackBar.Properties.Maximum = 100;
            this.LFingerHalfHoldTrackBar.Properties.TickStyle = TickStyle.None;
            this.LFingerHalfHoldTrackBar.EditValueChanged += new System.EventHandler(this.LFingerHalfHoldTrackBar_ValueChanged);

            //
            // モーションプロパティビューページ
            //
            this.motionClipPropPageViewPage.Controls.Add(this.mClipRepeatGroupBox);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipWidthGroupBox);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipWeightSpinEditor);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipWeightLabel);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipStartFrameSpinEditor);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipStartFrameLabel);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipNameLabel);
            this.motionClipPropPageViewPage.Controls.Add(this.mClipNameBox);
            this.motionClipPropPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.MotionMixer;
            this.motionClipPropPageViewPage.Name = "motionClipPropPageViewPage";
            resources.ApplyResources(this.motionClipPropPageViewPage, "motionClipPropPageViewPage");

            //
            // 繰り返しパネル
            //
            this.mClipRepeatGroupBox.Controls.Add(this.mClipRepeatCountSpinEditor);
            this.mClipRepeatGroupBox.Controls.Add(this.mClipRepeatRadioGroup);
            resources.ApplyResources(this.mClipRepeatGroupBox, "mClipRepeatGroupBox");
            this.mClipRepeatGroupBox.Name = "mClipRepeatGroupBox";
            //
            // 繰り返し回数スピンエディタ
            //
            resources.ApplyResources(this.mClipRepeatCountSpinEditor, "mClipRepeatCountSpinEditor");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipRepeatCountSpinEditor).MenuManager = this.mainRibbon;
            this.mClipRepeatCountSpinEditor.Name = "mClipRepeatCountSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mClipRepeatCountSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mClipRepeatCountSpinEditor.Properties.Buttons"))))});
            this.mClipRepeatCountSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.mClipRepeatCountSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.mClipRepeatCountSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;

            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mClipRepeatCountSpinEditor.Properties)).Mask.EditMask = resources.GetString("mClipRepeatCountSpinEditor.Properties.Mask.EditMask");
            this.mClipRepeatCountSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.mClipRepeatCountSpinEditor.Properties.MinValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.mClipRepeatCountSpinEditor.EditValueChanged += new System.EventHandler(this.mClipRepeatCountSpinEditor_ValueChanged);
            //
            // モーション繰り返し種別ラジオグループ
            //
            resources.ApplyResources(this.mClipRepeatRadioGroup, "mClipRepeatRadioGroup");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipRepeatRadioGroup).MenuManager = this.mainRibbon;
            this.mClipRepeatRadioGroup.Name = "mClipRepeatRadioGroup";
            this.mClipRepeatRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("mClipRepeatRadioGroup.Properties.Appearance.BackColor")));
            this.mClipRepeatRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.mClipRepeatRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.mClipRepeatRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("mClipRepeatRadioGroup.Properties.Items"), resources.GetString("mClipRepeatRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("mClipRepeatRadioGroup.Properties.Items2"), resources.GetString("mClipRepeatRadioGroup.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("mClipRepeatRadioGroup.Properties.Items4"), resources.GetString("mClipRepeatRadioGroup.Properties.Items5"))});
            this.mClipRepeatRadioGroup.SelectedIndexChanged += new System.EventHandler(this.mClipRepeatRadioGroup_SelectedIndexChanged);

            //
            // 幅パネル
            //
            this.mClipWidthGroupBox.Controls.Add(this.mClipWidthScaleSpinEditor);
            this.mClipWidthGroupBox.Controls.Add(this.mClipFrameWidthSpinEditor);
            this.mClipWidthGroupBox.Controls.Add(this.mClipWidthLabel);
            this.mClipWidthGroupBox.Controls.Add(this.mClipWidthRadioGroup);
            resources.ApplyResources(this.mClipWidthGroupBox, "mClipWidthGroupBox");
            this.mClipWidthGroupBox.Name = "mClipWidthGroupBox";
            //
            // モーション拡大スピンエディタ
            //
            resources.ApplyResources(this.mClipWidthScaleSpinEditor, "mClipWidthScaleSpinEditor");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipWidthScaleSpinEditor).MenuManager = this.mainRibbon;
            this.mClipWidthScaleSpinEditor.Name = "mClipWidthScaleSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mClipWidthScaleSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mClipWidthScaleSpinEditor.Properties.Buttons"))))});
            this.mClipWidthScaleSpinEditor.Properties.DisplayFormat.FormatString = "##0.000#####";
            this.mClipWidthScaleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.mClipWidthScaleSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.mClipWidthScaleSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mClipWidthScaleSpinEditor.Properties)).Mask.EditMask = resources.GetString("mClipWidthScaleSpinEditor.Properties.Mask.EditMask");
            this.mClipWidthScaleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});

            this.mClipWidthScaleSpinEditor.EditValueChanged += new System.EventHandler(this.mClipWidthScaleSpinEditor_ValueChanged);
            //
            // モーションフレーム幅スピンエディタ
            //
            resources.ApplyResources(this.mClipFrameWidthSpinEditor, "mClipFrameWidthSpinEditor");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipFrameWidthSpinEditor).MenuManager = this.mainRibbon;
            this.mClipFrameWidthSpinEditor.Name = "mClipFrameWidthSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mClipFrameWidthSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mClipFrameWidthSpinEditor.Properties.Buttons"))))});
            this.mClipFrameWidthSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.mClipFrameWidthSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.mClipFrameWidthSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mClipFrameWidthSpinEditor.Properties)).Mask.EditMask = resources.GetString("mClipFrameWidthSpinEditor.Properties.Mask.EditMask");
            this.mClipFrameWidthSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.mClipFrameWidthSpinEditor.EditValueChanged += new System.EventHandler(this.mClipFrameWidthSpinEditor_ValueChanged);

            //
            // モーション幅ラベル
            //
            resources.ApplyResources(this.mClipWidthLabel, "mClipWidthLabel");
            this.mClipWidthLabel.Name = "mClipWidthLabel";
            //
            // モーション幅制御ラジオグループ
            //
            resources.ApplyResources(this.mClipWidthRadioGroup, "mClipWidthRadioGroup");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipWidthRadioGroup).MenuManager = this.mainRibbon;
            this.mClipWidthRadioGroup.Name = "mClipWidthRadioGroup";
            this.mClipWidthRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("mClipWidthRadioGroup.Properties.Appearance.BackColor")));
            this.mClipWidthRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.mClipWidthRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.mClipWidthRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("mClipWidthRadioGroup.Properties.Items"), resources.GetString("mClipWidthRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("mClipWidthRadioGroup.Properties.Items2"), resources.GetString("mClipWidthRadioGroup.Properties.Items3"))});
            this.mClipWidthRadioGroup.SelectedIndexChanged += new System.EventHandler(this.mClipWidthRadioGroup_SelectedIndexChanged);



            //
            // モーション適用率スピンエディタ
            //
            resources.ApplyResources(this.mClipWeightSpinEditor, "mClipWeightSpinEditor");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipWeightSpinEditor).MenuManager = this.mainRibbon;
            this.mClipWeightSpinEditor.Name = "mClipWeightSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mClipWeightSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mClipWeightSpinEditor.Properties.Buttons"))))});
            this.mClipWeightSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.mClipWeightSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.mClipWeightSpinEditor.Properties.DisplayFormat.FormatString = "##0.0#####";
            this.mClipWeightSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.mClipWeightSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.mClipWeightSpinEditor.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mClipWeightSpinEditor.Properties)).Mask.EditMask = resources.GetString("mClipWeightSpinEditor.Properties.Mask.EditMask");
            this.mClipWeightSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});

            this.mClipWeightSpinEditor.EditValueChanged += new System.EventHandler(this.mClipWeightSpinEditor_ValueChanged);
            //
            // モーション適用率ラベル
            //
            resources.ApplyResources(this.mClipWeightLabel, "mClipWeightLabel");
            this.mClipWeightLabel.Name = "mClipWeightLabel";
            //
            // モーション開始フレームスピンエディタ
            //
            resources.ApplyResources(this.mClipStartFrameSpinEditor, "mClipStartFrameSpinEditor");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipStartFrameSpinEditor).MenuManager = this.mainRibbon;
            this.mClipStartFrameSpinEditor.Name = "mClipStartFrameSpinEditor";
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.mClipStartFrameSpinEditor.Properties)).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("mClipStartFrameSpinEditor.Properties.Buttons"))))});
            this.mClipStartFrameSpinEditor.Properties.DisplayFormat.FormatString = "########0.00#####";
            this.mClipStartFrameSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.mClipStartFrameSpinEditor.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;

            ((DevExpress.XtraEditors.Repository.RepositoryItemTextEdit)(this.mClipStartFrameSpinEditor.Properties)).Mask.EditMask = resources.GetString("mClipStartFrameSpinEditor.Properties.Mask.EditMask");
            this.mClipStartFrameSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100000000,
            0,
            0,
            0});

            this.mClipStartFrameSpinEditor.EditValueChanged += new System.EventHandler(this.mClipStartFrameSpinEditor_ValueChanged);
            //
            // モーション開始フレームラベル
            //
            resources.ApplyResources(this.mClipStartFrameLabel, "mClipStartFrameLabel");
            this.mClipStartFrameLabel.Name = "mClipStartFrameLabel";
            //
            // クリップ名ラベル
            //
            resources.ApplyResources(this.mClipNameLabel, "mClipNameLabel");
            this.mClipNameLabel.Name = "mClipNameLabel";
            //
            // モーションクリップ名テキストボックス
            //
            resources.ApplyResources(this.mClipNameBox, "mClipNameBox");
            ((DevExpress.XtraEditors.BaseEdit)this.mClipNameBox).MenuManager = this.mainRibbon;
            this.mClipNameBox.Name = "mClipNameBox";
            this.mClipNameBox.EditValueChanged += new System.EventHandler(this.mClipNameBox_TextChanged);
            this.mClipNameBox.Enter += new System.EventHandler(this.TextBox_Enter);
            this.mClipNameBox.Leave += new System.EventHandler(this.TextBox_Leave);

            //
            // モデル調整インタフェースパネルコントロール
            //
            this.modelInteropPanelControl.Controls.Add(this.allCopyInteropButton);
            this.modelInteropPanelControl.Controls.Add(this.interopPageView);
            this.modelInteropPanelControl.Controls.Add(this.pasteInteropButton);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop01Button);
            this.modelInteropPanelControl.Controls.Add(this.copyInteropButton);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop02Button);
            this.modelInteropPanelControl.Controls.Add(this.copyAllInterpolButton);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop03Button);
            this.modelInteropPanelControl.Controls.Add(this.modelSettingInteropButton);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop04Button);
            this.modelInteropPanelControl.Controls.Add(this.initInteropButton);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop05Button);
            this.modelInteropPanelControl.Controls.Add(this.modelInterop06Button);
            resources.ApplyResources(this.modelInteropPanelControl, "modelInteropPanelControl");
            this.modelInteropPanelControl.Name = "modelInteropPanelControl";

            //
            // 全コピー調整インタフェースボタン
            //
            this.allCopyInteropButton.Image = global::MikuMikuMoving.Properties.Resources.AllInterop;
            this.allCopyInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.allCopyInteropButton, "allCopyInteropButton");
            this.allCopyInteropButton.Name = "allCopyInteropButton";
            this.allCopyInteropButton.Click += new System.EventHandler(this.allCopyInteropButton_Click);

            //
            // モデル調整インタフェース ページビュー
            //
            resources.ApplyResources(this.interopPageView, "interopPageView");
            this.interopPageView.Name = "interopPageView";

            this.interopPageView.SelectedTabPage = this.rInteropPageViewPage;
            this.interopPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.rInteropPageViewPage,
            this.xInteropPageViewPage,
            this.yInteropPageViewPage,
            this.zInteropPageViewPage,
            this.morphInteropPageViewPage});
            this.interopPageView.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.interopPageView_SelectedTabPageChanged);

            //
            // モデル調整R ビューページ
            //
            this.rInteropPageViewPage.Appearance.Header.Options.UseTextOptions = true;
            this.rInteropPageViewPage.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rInteropPageViewPage.Name = "rInteropPageViewPage";
            resources.ApplyResources(this.rInteropPageViewPage, "rInteropPageViewPage");

            //
            // モデル調整X ビューページ
            //
            this.xInteropPageViewPage.Appearance.Header.Options.UseTextOptions = true;
            this.xInteropPageViewPage.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xInteropPageViewPage.Name = "xInteropPageViewPage";
            resources.ApplyResources(this.xInteropPageViewPage, "xInteropPageViewPage");

            //
            // モデル調整Y ビューページ
            //
            this.yInteropPageViewPage.Appearance.Header.Options.UseTextOptions = true;
            this.yInteropPageViewPage.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.yInteropPageViewPage.Name = "yInteropPageViewPage";
            resources.ApplyResources(this.yInteropPageViewPage, "yInteropPageViewPage");

            //
            // モデル調整Z ビューページ
            //
            this.zInteropPageViewPage.Appearance.Header.Options.UseTextOptions = true;
            this.zInteropPageViewPage.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.zInteropPageViewPage.Name = "zInteropPageViewPage";
            resources.ApplyResources(this.zInteropPageViewPage, "zInteropPageViewPage");

            //
            // モデル調整モーフ ビューページ
            //
            this.morphInteropPageViewPage.Appearance.Header.Options.UseTextOptions = true;
            this.morphInteropPageViewPage.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.morphInteropPageViewPage.Name = "morphInteropPageViewPage";
            resources.ApplyResources(this.morphInteropPageViewPage, "morphInteropPageViewPage");

            //
            // モデル調整インタフェース貼り付けボタン
            //
            this.pasteInteropButton.Image = global::MikuMikuMoving.Properties.Resources.Paste_s;
            this.pasteInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.pasteInteropButton, "pasteInteropButton");
            this.pasteInteropButton.Name = "pasteInteropButton";
            this.pasteInteropButton.Click += new System.EventHandler(this.pasteInteropButton_Click);

            //
            // モデル調整インタフェース コピータイプ1 ボタン
            //
            resources.ApplyResources(this.modelInterop01Button, "modelInterop01Button");
            this.modelInterop01Button.Name = "modelInterop01Button";
            this.modelInterop01Button.Click += new System.EventHandler(this.modelInterop01Button_Click);

            //
            // モデル調整インタフェースコピーボタン
            //
            this.copyInteropButton.Image = global::MikuMikuMoving.Properties.Resources.Copy_s;
            this.copyInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.copyInteropButton, "copyInteropButton");
            this.copyInteropButton.Name = "copyInteropButton";
            this.copyInteropButton.Click += new System.EventHandler(this.copyInteropButton_Click);

            //
            // モデル調整インタフェース コピータイプ2 ボタン
            //
            resources.ApplyResources(this.modelInterop02Button, "modelInterop02Button");
            this.modelInterop02Button.Name = "modelInterop02Button";
            this.modelInterop02Button.Click += new System.EventHandler(this.modelInterop02Button_Click);

            //
            // 補間全コピーボタン
            //
            this.copyAllInterpolButton.Image = global::MikuMikuMoving.Properties.Resources.CopyAll;
            this.copyAllInterpolButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.copyAllInterpolButton, "copyAllInterpolButton");
            this.copyAllInterpolButton.Name = "copyAllInterpolButton";
            this.copyAllInterpolButton.Click += new System.EventHandler(this.copyAllInterpolButton_Click);

            //
            // モデル調整インタフェース コピータイプ3 ボタン
            //
            resources.ApplyResources(this.modelInterop03Button, "modelInterop03Button");
            this.modelInterop03Button.Name = "modelInterop03Button";
            this.modelInterop03Button.Click += new System.EventHandler(this.modelInterop03Button_Click);

            //
            // モデル調整インタフェース設定ボタン
            //
            this.modelSettingInteropButton.Image = global::MikuMikuMoving.Properties.Resources.InteropSetting;
            this.modelSettingInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.modelSettingInteropButton, "modelSettingInteropButton");
            this.modelSettingInteropButton.Name = "modelSettingInteropButton";
            this.modelSettingInteropButton.Click += new System.EventHandler(this.modelSettingInteropButton_Click);

            //
            // モデル調整インタフェース コピータイプ4 ボタン
            //
            resources.ApplyResources(this.modelInterop04Button, "modelInterop04Button");
            this.modelInterop04Button.Name = "modelInterop04Button";
            this.modelInterop04Button.Click += new System.EventHandler(this.modelInterop04Button_Click);

            //
            // 補間初期状態ボタン
            //
            this.initInteropButton.Image = global::MikuMikuMoving.Properties.Resources.InitInterop;
            this.initInteropButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            resources.ApplyResources(this.initInteropButton, "initInteropButton");
            this.initInteropButton.Name = "initInteropButton";
            this.initInteropButton.Click += new System.EventHandler(this.initInteropButton_Click);

            //
            // モデル調整インタフェース コピータイプ5 ボタン
            //
            resources.ApplyResources(this.modelInterop05Button, "modelInterop05Button");
            this.modelInterop05Button.Name = "modelInterop05Button";
            this.modelInterop05Button.Click += new System.EventHandler(this.modelInterop05Button_Click);

            //
            // モデル調整インタフェース コピータイプ6 ボタン
            //
            resources.ApplyResources(this.modelInterop06Button, "modelInterop06Button");
            this.modelInterop06Button.Name = "modelInterop06Button";
            this.modelInterop06Button.Click += new System.EventHandler(this.modelInterop06Button_Click);

            // 
            // アクセサリビューページ
            // 
            this.accPageViewPage.Controls.Add(this.accFlowLayoutPanel);
            this.accPageViewPage.Controls.Add(this.accPropPageView);
            this.accPageViewPage.Controls.Add(this.accInteropPanel);
            this.accPageViewPage.Image = global::MikuMikuMoving.Properties.Resources.AccessoryTab;
            this.accPageViewPage.Name = "accPageViewPage";
            resources.ApplyResources(this.accPageViewPage, "accPageViewPage");
        }


        #endregion

    }
}
