/*
 * Edits a model's position and rotation through pairs of controls, one spin editor and one slider
 * per axis, and writes every edit straight to the model. The constructor saves the model's current
 * transform, converts the rotation to Euler degrees and fills both controls of each axis while the
 * updating flag is set. Each ValueChanged handler copies its value to the twin control under that
 * flag, then calls UpdateValue. UpdateValue rebuilds the transform from the spin editors alone and
 * pushes it to the model. OK commits the last values, and Cancel puts back the saved transform.
 */
using System;

namespace MikuMikuMoving
{
	/// <summary>
	/// モデルの位置・回転を補正するダイアログ
	/// </summary>
	internal partial class CenterBiasDialog : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// コントローラ
		/// </summary>
		protected SystemController Controller;

		/// <summary>
		/// 対象モデル
		/// </summary>
		protected ModelObject model;

		/// <summary>
		/// 位置
		/// </summary>
		public SlimDX.Vector3 position;

		/// <summary>
		/// 回転
		/// </summary>
		public SlimDX.Quaternion rotation;
		/// <summary>
		/// 初期位置
		/// </summary>
		public SlimDX.Vector3 initposition;

		/// <summary>
		/// 初期回転
		/// </summary>
		public SlimDX.Quaternion initrotation;

		/// <summary>
		/// 更新中
		/// </summary>
		private bool updating;
		/// <summary>
		/// InitializeComponent must run first, because the editors and sliders filled below are
		/// created there.
		/// </summary>
		public CenterBiasDialog(SystemController _controller, ModelObject _model)
		{
			this.InitializeComponent();
			this.Controller = _controller;
			this.model = _model;

			this.position = this.model.Position;
			this.rotation = this.model.Rotation;

			// Vector3 and Quaternion are structs, so these hold independent copies that later
			// edits to position and rotation leave untouched, and Cancel can restore them.
			this.initposition = this.position;
			this.initrotation = this.rotation;

			SlimDX.Vector3 euler;
			// The Euler components are treated as radians here; each is multiplied by 180/π below,
			// so a component of π/2 shows as 90.
			MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(this.rotation), out euler);

			// While updating is true, the ValueChanged events raised by these assignments return
			// at their guard, so opening the dialog does not write to the model.
			this.updating = true;
			this.xPosSpinEditor.Value = TopForm.GetSpinEditorValue(this.xPosSpinEditor, (decimal)this.position.X);
			this.yPosSpinEditor.Value = TopForm.GetSpinEditorValue(this.yPosSpinEditor, (decimal)this.position.Y);
			this.zPosSpinEditor.Value = TopForm.GetSpinEditorValue(this.zPosSpinEditor, (decimal)this.position.Z);
			this.xAngleSpinEditor.Value = TopForm.GetSpinEditorValue(this.xAngleSpinEditor, (decimal)(euler.X * 180.0f / Math.PI));
			this.yAngleSpinEditor.Value = TopForm.GetSpinEditorValue(this.yAngleSpinEditor, (decimal)(euler.Y * 180.0f / Math.PI));
			this.zAngleSpinEditor.Value = TopForm.GetSpinEditorValue(this.zAngleSpinEditor, (decimal)(euler.Z * 180.0f / Math.PI));

			// TopFormに記載させた変更の伝播処理を直接記載させた
			this.xPosSlideBar.Value = (int)this.position.X;
			this.yPosSlideBar.Value = (int)this.position.Y;
			this.zPosSlideBar.Value = (int)this.position.Z;
			// The int cast truncates toward zero, so an angle of 45.7 puts the slider at 45 while
			// the spin editor shows 45.70.
			this.xAngleSlideBar.Value = (int)(euler.X * 180.0f / Math.PI);
			this.yAngleSlideBar.Value = (int)(euler.Y * 180.0f / Math.PI);
			this.zAngleSlideBar.Value = (int)(euler.Z * 180.0f / Math.PI);
			this.updating = false;
		}

		/// <summary>
		/// 値の反映
		/// </summary>
		private void UpdateValue()
		{
			// Only the spin editors are read, so each handler sets the spin editor before calling
			// this method. The sliders only move in whole steps, while the spin editors keep
			// fractional values.
			this.position.X = (float)this.xPosSpinEditor.Value;
			this.position.Y = (float)this.yPosSpinEditor.Value;
			this.position.Z = (float)this.zPosSpinEditor.Value;

			// RotationYawPitchRoll takes yaw, pitch and roll in that order, so the Y angle is yaw,
			// X is pitch and Z is roll. Each value is converted from degrees to radians, for
			// example 90 becomes π/2.
			this.rotation = SlimDX.Quaternion.RotationYawPitchRoll(
				(float)this.yAngleSpinEditor.Value * (float)Math.PI / 180.0f,
				(float)this.xAngleSpinEditor.Value * (float)Math.PI / 180.0f,
				(float)this.zAngleSpinEditor.Value * (float)Math.PI / 180.0f
			);

			this.model.Position = this.position;
			this.model.Rotation = this.rotation;
			// After the new transform is assigned, the model is updated against the render panel's
			// physics object so the edit takes effect right away.
			this.model.UpdateBeforePhysics(this.Controller.RenderPanel.physics, true);
		}

		/// <summary>
		/// Setting the spin editor raises its own EditValueChanged, but updating is already true,
		/// so that handler skips and UpdateValue runs only once per slider move. All twelve
		/// handlers follow this guard pattern.
		/// </summary>
		private void xPosSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.xPosSpinEditor.Value = (decimal)this.xPosSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void yPosSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.yPosSpinEditor.Value = (decimal)this.yPosSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void zPosSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.zPosSpinEditor.Value = (decimal)this.zPosSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void xAngleSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.xAngleSpinEditor.Value = (decimal)this.xAngleSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void yAngleSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.yAngleSpinEditor.Value = (decimal)this.yAngleSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void zAngleSlideBar_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.zAngleSpinEditor.Value = (decimal)this.zAngleSlideBar.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		/// <summary>
		/// The slider gets a truncated copy, for example 12.75 becomes 12, but the model still
		/// receives 12.75 because UpdateValue reads the spin editor.
		/// </summary>
		private void xPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.xPosSlideBar.Value = (int)this.xPosSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void yPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.yPosSlideBar.Value = (int)this.yPosSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void zPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.zPosSlideBar.Value = (int)this.zPosSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void xAngleSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.xAngleSlideBar.Value = (int)this.xAngleSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void yAngleSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.yAngleSlideBar.Value = (int)this.yAngleSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}

		private void zAngleSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			if (!this.updating)
			{
				this.updating = true;
				this.zAngleSlideBar.Value = (int)this.zAngleSpinEditor.Value;
				this.UpdateValue();
				this.updating = false;
			}
		}


		private void okButton_Click(object sender, EventArgs e)
		{
			// Moving focus away from the active control lets a value still being typed into a spin
			// editor commit before UpdateValue reads it.
			this.SelectNextControl(this.ActiveControl, true, true, true, true);
			this.UpdateValue();
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Both the dialog fields and the model get back the transform saved in the
			// constructor, which discards every edit made while the dialog was open.
			this.position = this.initposition;
			this.rotation = this.initrotation;
			this.model.Position = this.initposition;
			this.model.Rotation = this.initrotation;
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// 片付け
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit Dispose, when disposing is true,
			// and not during finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	} 
}
#region C#コードで自動生成する定義
namespace MikuMikuMoving
{
	using System.ComponentModel;
	partial class CenterBiasDialog
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 必要な定義
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CenterBiasDialog));
			this.okButton = new DevExpress.XtraEditors.SimpleButton();
			this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
			this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
			this.zPosLabel = new DevExpress.XtraEditors.LabelControl();
			this.zPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.zPosSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			this.yPosLabel = new DevExpress.XtraEditors.LabelControl();
			this.yPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.yPosSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			this.xPosLabel = new DevExpress.XtraEditors.LabelControl();
			this.xPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.xPosSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
			this.zAngleLabel = new DevExpress.XtraEditors.LabelControl();
			this.zAngleSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.zAngleSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			this.yAngleLabel = new DevExpress.XtraEditors.LabelControl();
			this.yAngleSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.yAngleSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			this.xAngleLabel = new DevExpress.XtraEditors.LabelControl();
			this.xAngleSpinEditor = new DevExpress.XtraEditors.SpinEdit();
			this.xAngleSlideBar = new DevExpress.XtraEditors.ZoomTrackBarControl();
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.zPosSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zPosSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zPosSlideBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSlideBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSlideBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
			this.groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSlideBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSlideBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSpinEditor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSlideBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSlideBar.Properties)).BeginInit();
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
			// groupControl1
			// 
			resources.ApplyResources(this.groupControl1, "groupControl1");
			this.groupControl1.Controls.Add(this.zPosLabel);
			this.groupControl1.Controls.Add(this.zPosSpinEditor);
			this.groupControl1.Controls.Add(this.zPosSlideBar);
			this.groupControl1.Controls.Add(this.yPosLabel);
			this.groupControl1.Controls.Add(this.yPosSpinEditor);
			this.groupControl1.Controls.Add(this.yPosSlideBar);
			this.groupControl1.Controls.Add(this.xPosLabel);
			this.groupControl1.Controls.Add(this.xPosSpinEditor);
			this.groupControl1.Controls.Add(this.xPosSlideBar);
			this.groupControl1.Name = "groupControl1";
			// 
			// zPosLabel
			// 
			resources.ApplyResources(this.zPosLabel, "zPosLabel");
			this.zPosLabel.Name = "zPosLabel";
			// 
			// zPosSpinEditor
			// 
			resources.ApplyResources(this.zPosSpinEditor, "zPosSpinEditor");
			this.zPosSpinEditor.Name = "zPosSpinEditor";
			this.zPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.zPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.zPosSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("zPosSpinEditor.Properties.Buttons"))))}
			);
			this.zPosSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.zPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.zPosSpinEditor.Properties.Mask.EditMask = resources.GetString("zPosSpinEditor.Properties.Mask.EditMask");
			this.zPosSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.zPosSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.zPosSpinEditor.EditValueChanged += new System.EventHandler(this.zPosSpinEditor_ValueChanged);
			// 
			// zPosSlideBar
			// 
			resources.ApplyResources(this.zPosSlideBar, "zPosSlideBar");
			this.zPosSlideBar.Name = "zPosSlideBar";
			this.zPosSlideBar.Properties.HighlightSelectedRange = false;
			this.zPosSlideBar.Properties.Maximum = 50;
			this.zPosSlideBar.Properties.Middle = 5;
			this.zPosSlideBar.Properties.Minimum = -50;
			this.zPosSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.zPosSlideBar.Value = 50;
			this.zPosSlideBar.EditValueChanged += new System.EventHandler(this.zPosSlideBar_ValueChanged);
			// 
			// yPosLabel
			// 
			resources.ApplyResources(this.yPosLabel, "yPosLabel");
			this.yPosLabel.Name = "yPosLabel";
			// 
			// yPosSpinEditor
			// 
			resources.ApplyResources(this.yPosSpinEditor, "yPosSpinEditor");
			this.yPosSpinEditor.Name = "yPosSpinEditor";
			this.yPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.yPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.yPosSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("yPosSpinEditor.Properties.Buttons"))))}
			);
			this.yPosSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.yPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.yPosSpinEditor.Properties.Mask.EditMask = resources.GetString("yPosSpinEditor.Properties.Mask.EditMask");
			this.yPosSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.yPosSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.yPosSpinEditor.EditValueChanged += new System.EventHandler(this.yPosSpinEditor_ValueChanged);
			// 
			// yPosSlideBar
			// 
			resources.ApplyResources(this.yPosSlideBar, "yPosSlideBar");
			this.yPosSlideBar.Name = "yPosSlideBar";
			this.yPosSlideBar.Properties.HighlightSelectedRange = false;
			this.yPosSlideBar.Properties.Maximum = 50;
			this.yPosSlideBar.Properties.Middle = 5;
			this.yPosSlideBar.Properties.Minimum = -50;
			this.yPosSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.yPosSlideBar.Value = 50;
			this.yPosSlideBar.EditValueChanged += new System.EventHandler(this.yPosSlideBar_ValueChanged);
			// 
			// xPosLabel
			// 
			resources.ApplyResources(this.xPosLabel, "xPosLabel");
			this.xPosLabel.Name = "xPosLabel";
			// 
			// xPosSpinEditor
			// 
			resources.ApplyResources(this.xPosSpinEditor, "xPosSpinEditor");
			this.xPosSpinEditor.Name = "xPosSpinEditor";
			this.xPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.xPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.xPosSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("xPosSpinEditor.Properties.Buttons"))))}
			);
			this.xPosSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.xPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.xPosSpinEditor.Properties.Mask.EditMask = resources.GetString("xPosSpinEditor.Properties.Mask.EditMask");
			this.xPosSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.xPosSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.xPosSpinEditor.EditValueChanged += new System.EventHandler(this.xPosSpinEditor_ValueChanged);
			// 
			// xPosSlideBar
			// 
			resources.ApplyResources(this.xPosSlideBar, "xPosSlideBar");
			this.xPosSlideBar.Name = "xPosSlideBar";
			this.xPosSlideBar.Properties.HighlightSelectedRange = false;
			this.xPosSlideBar.Properties.Maximum = 50;
			this.xPosSlideBar.Properties.Middle = 5;
			this.xPosSlideBar.Properties.Minimum = -50;
			this.xPosSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.xPosSlideBar.Value = 50;
			this.xPosSlideBar.EditValueChanged += new System.EventHandler(this.xPosSlideBar_ValueChanged);
			// 
			// groupControl2
			// 
			resources.ApplyResources(this.groupControl2, "groupControl2");
			this.groupControl2.Controls.Add(this.zAngleLabel);
			this.groupControl2.Controls.Add(this.zAngleSpinEditor);
			this.groupControl2.Controls.Add(this.zAngleSlideBar);
			this.groupControl2.Controls.Add(this.yAngleLabel);
			this.groupControl2.Controls.Add(this.yAngleSpinEditor);
			this.groupControl2.Controls.Add(this.yAngleSlideBar);
			this.groupControl2.Controls.Add(this.xAngleLabel);
			this.groupControl2.Controls.Add(this.xAngleSpinEditor);
			this.groupControl2.Controls.Add(this.xAngleSlideBar);
			this.groupControl2.Name = "groupControl2";
			// 
			// zAngleLabel
			// 
			resources.ApplyResources(this.zAngleLabel, "zAngleLabel");
			this.zAngleLabel.Name = "zAngleLabel";
			// 
			// zAngleSpinEditor
			// 
			resources.ApplyResources(this.zAngleSpinEditor, "zAngleSpinEditor");
			this.zAngleSpinEditor.Name = "zAngleSpinEditor";
			this.zAngleSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.zAngleSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.zAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("zAngleSpinEditor.Properties.Buttons"))))}
			);
			this.zAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.zAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.zAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("zAngleSpinEditor.Properties.Mask.EditMask");
			this.zAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.zAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.zAngleSpinEditor.EditValueChanged += new System.EventHandler(this.zAngleSpinEditor_ValueChanged);
			// 
			// zAngleSlideBar
			// 
			resources.ApplyResources(this.zAngleSlideBar, "zAngleSlideBar");
			this.zAngleSlideBar.Name = "zAngleSlideBar";
			this.zAngleSlideBar.Properties.HighlightSelectedRange = false;
			this.zAngleSlideBar.Properties.Maximum = 180;
			this.zAngleSlideBar.Properties.Middle = 5;
			this.zAngleSlideBar.Properties.Minimum = -180;
			this.zAngleSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.zAngleSlideBar.Value = -180;
			this.zAngleSlideBar.EditValueChanged += new System.EventHandler(this.zAngleSlideBar_ValueChanged);
			// 
			// yAngleLabel
			// 
			resources.ApplyResources(this.yAngleLabel, "yAngleLabel");
			this.yAngleLabel.Name = "yAngleLabel";
			// 
			// yAngleSpinEditor
			// 
			resources.ApplyResources(this.yAngleSpinEditor, "yAngleSpinEditor");
			this.yAngleSpinEditor.Name = "yAngleSpinEditor";
			this.yAngleSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.yAngleSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.yAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("yAngleSpinEditor.Properties.Buttons"))))}
			);
			this.yAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.yAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.yAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("yAngleSpinEditor.Properties.Mask.EditMask");
			this.yAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.yAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.yAngleSpinEditor.EditValueChanged += new System.EventHandler(this.yAngleSpinEditor_ValueChanged);
			// 
			// yAngleSlideBar
			// 
			resources.ApplyResources(this.yAngleSlideBar, "yAngleSlideBar");
			this.yAngleSlideBar.Name = "yAngleSlideBar";
			this.yAngleSlideBar.Properties.HighlightSelectedRange = false;
			this.yAngleSlideBar.Properties.Maximum = 180;
			this.yAngleSlideBar.Properties.Middle = 5;
			this.yAngleSlideBar.Properties.Minimum = -180;
			this.yAngleSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.yAngleSlideBar.Value = -180;
			this.yAngleSlideBar.EditValueChanged += new System.EventHandler(this.yAngleSlideBar_ValueChanged);
			// 
			// xAngleLabel
			// 
			resources.ApplyResources(this.xAngleLabel, "xAngleLabel");
			this.xAngleLabel.Name = "xAngleLabel";
			// 
			// xAngleSpinEditor
			// 
			resources.ApplyResources(this.xAngleSpinEditor, "xAngleSpinEditor");
			this.xAngleSpinEditor.Name = "xAngleSpinEditor";
			this.xAngleSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			this.xAngleSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.xAngleSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("xAngleSpinEditor.Properties.Buttons"))))}
			);
			this.xAngleSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00";
			this.xAngleSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.xAngleSpinEditor.Properties.Mask.EditMask = resources.GetString("xAngleSpinEditor.Properties.Mask.EditMask");
			this.xAngleSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
			this.xAngleSpinEditor.Properties.MinValue = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
			this.xAngleSpinEditor.EditValueChanged += new System.EventHandler(this.xAngleSpinEditor_ValueChanged);
			// 
			// xAngleSlideBar
			// 
			resources.ApplyResources(this.xAngleSlideBar, "xAngleSlideBar");
			this.xAngleSlideBar.Name = "xAngleSlideBar";
			this.xAngleSlideBar.Properties.HighlightSelectedRange = false;
			this.xAngleSlideBar.Properties.Maximum = 180;
			this.xAngleSlideBar.Properties.Middle = 5;
			this.xAngleSlideBar.Properties.Minimum = -180;
			this.xAngleSlideBar.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.ArrowDownRight;
			this.xAngleSlideBar.Value = -180;
			this.xAngleSlideBar.EditValueChanged += new System.EventHandler(this.xAngleSlideBar_ValueChanged);
			// 
			// CenterBiasDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.cancelButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupControl2);
			this.Controls.Add(this.groupControl1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CenterBiasDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.zPosSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zPosSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zPosSlideBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yPosSlideBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xPosSlideBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
			this.groupControl2.ResumeLayout(false);
			this.groupControl2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zAngleSlideBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.yAngleSlideBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSpinEditor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSlideBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xAngleSlideBar)).EndInit();
			this.ResumeLayout(false);

		}

		private DevExpress.XtraEditors.SimpleButton okButton;
		private DevExpress.XtraEditors.SimpleButton cancelButton;
		private DevExpress.XtraEditors.GroupControl groupControl1;
		private DevExpress.XtraEditors.LabelControl zPosLabel;
		public DevExpress.XtraEditors.SpinEdit zPosSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl zPosSlideBar;
		private DevExpress.XtraEditors.LabelControl yPosLabel;
		public DevExpress.XtraEditors.SpinEdit yPosSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl yPosSlideBar;
		private DevExpress.XtraEditors.LabelControl xPosLabel;
		public DevExpress.XtraEditors.SpinEdit xPosSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl xPosSlideBar;
		private DevExpress.XtraEditors.GroupControl groupControl2;
		private DevExpress.XtraEditors.LabelControl zAngleLabel;
		public DevExpress.XtraEditors.SpinEdit zAngleSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl zAngleSlideBar;
		private DevExpress.XtraEditors.LabelControl yAngleLabel;
		public DevExpress.XtraEditors.SpinEdit yAngleSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl yAngleSlideBar;
		private DevExpress.XtraEditors.LabelControl xAngleLabel;
		public DevExpress.XtraEditors.SpinEdit xAngleSpinEditor;
		private DevExpress.XtraEditors.ZoomTrackBarControl xAngleSlideBar;
	}
}
#endregion
