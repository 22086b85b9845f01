namespace MikuMikuMoving
{
    partial class MotionBlendDialog
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private MotionBlendCurveBezier motionBlendCurve;
        private DevExpress.XtraEditors.SimpleButton removeButton;
        private DevExpress.XtraEditors.SimpleButton initCurveButton;
        private DevExpress.XtraEditors.SimpleButton NormalCurveButton;
        private DevExpress.XtraEditors.SimpleButton InvertCurveButton;
        private DevExpress.XtraEditors.SimpleButton ConstantButton;
        private DevExpress.XtraEditors.SpinEdit constantSpinEditor;
        private DevExpress.XtraEditors.GroupControl positionGroup;
        private DevExpress.XtraEditors.SpinEdit yPosSpinEditor;
        private DevExpress.XtraEditors.SpinEdit xPosSpinEditor;
        private DevExpress.XtraEditors.LabelControl posYLabel;
        private DevExpress.XtraEditors.LabelControl posXLabel;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MotionBlendDialog ) );
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.removeButton = new DevExpress.XtraEditors.SimpleButton();
            this.initCurveButton = new DevExpress.XtraEditors.SimpleButton();
            this.NormalCurveButton = new DevExpress.XtraEditors.SimpleButton();
            this.InvertCurveButton = new DevExpress.XtraEditors.SimpleButton();
            this.ConstantButton = new DevExpress.XtraEditors.SimpleButton();
            this.constantSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.positionGroup = new DevExpress.XtraEditors.GroupControl();
            this.yPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.xPosSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.posYLabel = new DevExpress.XtraEditors.LabelControl();
            this.posXLabel = new DevExpress.XtraEditors.LabelControl();
            this.motionBlendCurve = new MotionBlendCurveBezier();
            ( ( System.ComponentModel.ISupportInitialize )( this.constantSpinEditor.Properties ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.positionGroup ) ).BeginInit();
            this.positionGroup.SuspendLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.yPosSpinEditor.Properties ) ).BeginInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.xPosSpinEditor.Properties ) ).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources( this.okButton, "okButton" );
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler( this.okButton_Click );
            // 
            // cancelButton
            // 
            resources.ApplyResources( this.cancelButton, "cancelButton" );
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
            // 
            // removeButton
            // 
            this.removeButton.Image = global::MikuMikuMoving.Properties.Resources.RemoveModel;
            resources.ApplyResources( this.removeButton, "removeButton" );
            this.removeButton.Name = "removeButton";
            this.removeButton.Click += new System.EventHandler( this.removeButton_Click );
            // 
            // initCurveButton
            // 
            this.initCurveButton.Image = global::MikuMikuMoving.Properties.Resources.MotionBlendInit;
            resources.ApplyResources( this.initCurveButton, "initCurveButton" );
            this.initCurveButton.Name = "initCurveButton";
            this.initCurveButton.Click += new System.EventHandler( this.initCurveButton_Click );
            // 
            // NormalCurveButton
            // 
            this.NormalCurveButton.Image = global::MikuMikuMoving.Properties.Resources.MotionBlendNormalCurve;
            resources.ApplyResources( this.NormalCurveButton, "NormalCurveButton" );
            this.NormalCurveButton.Name = "NormalCurveButton";
            this.NormalCurveButton.Click += new System.EventHandler( this.NormalCurveButton_Click );
            // 
            // InvertCurveButton
            // 
            this.InvertCurveButton.Image = global::MikuMikuMoving.Properties.Resources.MotionBlendInvert;
            resources.ApplyResources( this.InvertCurveButton, "InvertCurveButton" );
            this.InvertCurveButton.Name = "InvertCurveButton";
            this.InvertCurveButton.Click += new System.EventHandler( this.InvertCurveButton_Click );
            // 
            // ConstantButton
            // 
            this.ConstantButton.Image = global::MikuMikuMoving.Properties.Resources.MotionBlendConstant;
            resources.ApplyResources( this.ConstantButton, "ConstantButton" );
            this.ConstantButton.Name = "ConstantButton";
            this.ConstantButton.Click += new System.EventHandler( this.ConstantButton_Click );
            // 
            // constantSpinEditor
            // 
            resources.ApplyResources( this.constantSpinEditor, "constantSpinEditor" );
            this.constantSpinEditor.Name = "constantSpinEditor";
            this.constantSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.constantSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.constantSpinEditor.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton( ( ( DevExpress.XtraEditors.Controls.ButtonPredefines )( resources.GetObject( "constantSpinEditor.Properties.Buttons" ) ) ) )} );
            this.constantSpinEditor.Properties.DisplayFormat.FormatString = "0.000#####";
            this.constantSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.constantSpinEditor.Properties.Increment = new decimal( new int[] {
            1,
            0,
            0,
            65536} );
            this.constantSpinEditor.Properties.Mask.EditMask = resources.GetString( "constantSpinEditor.Properties.Mask.EditMask" );
            this.constantSpinEditor.Properties.MaxValue = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            // 
            // positionGroup
            // 
            this.positionGroup.Controls.Add( this.yPosSpinEditor );
            this.positionGroup.Controls.Add( this.xPosSpinEditor );
            this.positionGroup.Controls.Add( this.posYLabel );
            this.positionGroup.Controls.Add( this.posXLabel );
            resources.ApplyResources( this.positionGroup, "positionGroup" );
            this.positionGroup.Name = "positionGroup";
            // 
            // yPosSpinEditor
            // 
            resources.ApplyResources( this.yPosSpinEditor, "yPosSpinEditor" );
            this.yPosSpinEditor.Name = "yPosSpinEditor";
            this.yPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.yPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.yPosSpinEditor.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton( ( ( DevExpress.XtraEditors.Controls.ButtonPredefines )( resources.GetObject( "yPosSpinEditor.Properties.Buttons" ) ) ) )} );
            this.yPosSpinEditor.Properties.DisplayFormat.FormatString = "0.000#####";
            this.yPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.yPosSpinEditor.Properties.Increment = new decimal( new int[] {
            1,
            0,
            0,
            65536} );
            this.yPosSpinEditor.Properties.Mask.EditMask = resources.GetString( "yPosSpinEditor.Properties.Mask.EditMask" );
            this.yPosSpinEditor.Properties.MaxValue = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.yPosSpinEditor.EditValueChanged += new System.EventHandler( this.yPosSpinEditor_ValueChanged );
            // 
            // xPosSpinEditor
            // 
            resources.ApplyResources( this.xPosSpinEditor, "xPosSpinEditor" );
            this.xPosSpinEditor.Name = "xPosSpinEditor";
            this.xPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.xPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xPosSpinEditor.Properties.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton( ( ( DevExpress.XtraEditors.Controls.ButtonPredefines )( resources.GetObject( "xPosSpinEditor.Properties.Buttons" ) ) ) )} );
            this.xPosSpinEditor.Properties.DisplayFormat.FormatString = "0.000#####";
            this.xPosSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.xPosSpinEditor.Properties.Increment = new decimal( new int[] {
            1,
            0,
            0,
            65536} );
            this.xPosSpinEditor.Properties.Mask.EditMask = resources.GetString( "xPosSpinEditor.Properties.Mask.EditMask" );
            this.xPosSpinEditor.Properties.MaxValue = new decimal( new int[] {
            1,
            0,
            0,
            0} );
            this.xPosSpinEditor.EditValueChanged += new System.EventHandler( this.xPosSpinEditor_ValueChanged );
            // 
            // posYLabel
            // 
            resources.ApplyResources( this.posYLabel, "posYLabel" );
            this.posYLabel.Name = "posYLabel";
            // 
            // posXLabel
            // 
            resources.ApplyResources( this.posXLabel, "posXLabel" );
            this.posXLabel.Name = "posXLabel";
            // 
            // motionBlendCurve
            // 
            this.motionBlendCurve.Enable = true;
            resources.ApplyResources( this.motionBlendCurve, "motionBlendCurve" );
            this.motionBlendCurve.Name = "motionBlendCurve";
            this.motionBlendCurve.PointList = new System.Drawing.PointF[] {
            ( ( System.Drawing.PointF )( resources.GetObject( "motionBlendCurve.PointList" ) ) ),
            ( ( System.Drawing.PointF )( resources.GetObject( "motionBlendCurve.PointList1" ) ) ),
            ( ( System.Drawing.PointF )( resources.GetObject( "motionBlendCurve.PointList2" ) ) ),
            ( ( System.Drawing.PointF )( resources.GetObject( "motionBlendCurve.PointList3" ) ) )};
            // 
            // MotionBlendDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.positionGroup );
            this.Controls.Add( this.constantSpinEditor );
            this.Controls.Add( this.ConstantButton );
            this.Controls.Add( this.InvertCurveButton );
            this.Controls.Add( this.NormalCurveButton );
            this.Controls.Add( this.initCurveButton );
            this.Controls.Add( this.removeButton );
            this.Controls.Add( this.motionBlendCurve );
            this.Controls.Add( this.cancelButton );
            this.Controls.Add( this.okButton );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MotionBlendDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ( ( System.ComponentModel.ISupportInitialize )( this.constantSpinEditor.Properties ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.positionGroup ) ).EndInit();
            this.positionGroup.ResumeLayout( false );
            this.positionGroup.PerformLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.yPosSpinEditor.Properties ) ).EndInit();
            ( ( System.ComponentModel.ISupportInitialize )( this.xPosSpinEditor.Properties ) ).EndInit();
            this.ResumeLayout( false );
        }
    }
}
