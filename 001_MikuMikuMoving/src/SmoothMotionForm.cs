/*
 * A modal dialog that smooths the keys of a single bone or morph in the model's current motion
 * sequence. The constructor picks the target from whichever track is given, and shows its display
 * name in a read-only box. On OK, the handler turns each key into a numeric signal: three Euler
 * angles for a bone rotation, or a weight for a morph. It runs the chosen filter, then the moving
 * average, each only if its box is ticked. It pastes cloned keys carrying the new values back into
 * the sequence. The option controls are read only when OK is clicked.
 */
namespace MikuMikuMoving
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using SlimDX;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class SmoothMotionForm : XtraForm
    {
        private SimpleButton cancelButton;
        private IContainer components = null;
        private CheckEdit filterCheckBox;
        private GroupControl filterGroupBox;
        private RadioGroup filterRadioGroup;
        private SpinEdit fftPowerSpinEditor;
        private LabelControl lvLabel;
        private CheckEdit movingAvgCheckBox;
        private LabelControl movingAvFrameLabel;
        private SimpleButton okButton;
        private LabelControl percentLabel;
        private GroupControl smoothingGroupBox;
        private LabelControl smoothingRangeLabel;
        private SpinEdit smoothingSpinEditor;
        private TextEdit targetTextEdit;
        private SpinEdit waveletLevelSpinEditor;
        private BoneSequenceTrack BoneTrack;
        private MorphSequenceTrack MorphTrack;
        /// <summary>
        /// A non-null bone track wins over the morph track. Only one of TargetBone and TargetMorph
        /// is set, and okButton_Click branches on which one that is.
        /// </summary>
        public SmoothMotionForm(BoneSequenceTrack _bonetrack, MorphSequenceTrack _morphtrack)
        {
            this.InitializeComponent();
            this.BoneTrack = _bonetrack;
            this.MorphTrack = _morphtrack;
            if (this.BoneTrack != null)
            {
                this.Model = this.BoneTrack.Model;
                // The bone is found by the track's BoneIndex in Model.Bones, while a morph is
                // found in modelfile.Morphs by MorphIndex.
                this.TargetBone = this.Model.Bones[this.BoneTrack.BoneIndex];
                this.targetTextEdit.Text = this.TargetBone.DisplayName;
            }
            else if (this.MorphTrack != null)
            {
                this.Model = this.MorphTrack.Model;
                this.TargetMorph = this.Model.modelfile.Morphs[this.MorphTrack.MorphIndex];
                this.targetTextEdit.Text = this.TargetMorph.DisplayName;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most layout and text comes from the form's resources. The numeric limits are set here:
        /// wavelet level from 1 to 100, FFT power up to 100 and smoothing up to 600. Non-float spin
        /// editors keep whole numbers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SmoothMotionForm));
            this.filterGroupBox = new GroupControl();
            this.filterCheckBox = new CheckEdit();
            this.lvLabel = new LabelControl();
            this.waveletLevelSpinEditor = new SpinEdit();
            this.percentLabel = new LabelControl();
            this.fftPowerSpinEditor = new SpinEdit();
            this.filterRadioGroup = new RadioGroup();
            this.smoothingGroupBox = new GroupControl();
            this.movingAvgCheckBox = new CheckEdit();
            this.movingAvFrameLabel = new LabelControl();
            this.smoothingSpinEditor = new SpinEdit();
            this.smoothingRangeLabel = new LabelControl();
            this.okButton = new SimpleButton();
            this.cancelButton = new SimpleButton();
            this.targetTextEdit = new TextEdit();
            this.filterGroupBox.BeginInit();
            this.filterGroupBox.SuspendLayout();
            this.filterCheckBox.Properties.BeginInit();
            this.waveletLevelSpinEditor.Properties.BeginInit();
            this.fftPowerSpinEditor.Properties.BeginInit();
            this.filterRadioGroup.Properties.BeginInit();
            this.smoothingGroupBox.BeginInit();
            this.smoothingGroupBox.SuspendLayout();
            this.movingAvgCheckBox.Properties.BeginInit();
            this.smoothingSpinEditor.Properties.BeginInit();
            this.targetTextEdit.Properties.BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this.filterGroupBox, "filterGroupBox");
            this.filterGroupBox.Controls.Add(this.filterCheckBox);
            this.filterGroupBox.Controls.Add(this.lvLabel);
            this.filterGroupBox.Controls.Add(this.waveletLevelSpinEditor);
            this.filterGroupBox.Controls.Add(this.percentLabel);
            this.filterGroupBox.Controls.Add(this.fftPowerSpinEditor);
            this.filterGroupBox.Controls.Add(this.filterRadioGroup);
            this.filterGroupBox.Name = "filterGroupBox";
            resources.ApplyResources(this.filterCheckBox, "filterCheckBox");
            this.filterCheckBox.Name = "filterCheckBox";
            this.filterCheckBox.Properties.AccessibleDescription = resources.GetString("filterCheckBox.Properties.AccessibleDescription");
            this.filterCheckBox.Properties.AccessibleName = resources.GetString("filterCheckBox.Properties.AccessibleName");
            this.filterCheckBox.Properties.AutoHeight = (bool) resources.GetObject("filterCheckBox.Properties.AutoHeight");
            this.filterCheckBox.Properties.Caption = resources.GetString("filterCheckBox.Properties.Caption");
            this.filterCheckBox.Properties.DisplayValueChecked = resources.GetString("filterCheckBox.Properties.DisplayValueChecked");
            this.filterCheckBox.Properties.DisplayValueGrayed = resources.GetString("filterCheckBox.Properties.DisplayValueGrayed");
            this.filterCheckBox.Properties.DisplayValueUnchecked = resources.GetString("filterCheckBox.Properties.DisplayValueUnchecked");
            resources.ApplyResources(this.lvLabel, "lvLabel");
            this.lvLabel.Name = "lvLabel";
            resources.ApplyResources(this.waveletLevelSpinEditor, "waveletLevelSpinEditor");
            this.waveletLevelSpinEditor.Name = "waveletLevelSpinEditor";
            this.waveletLevelSpinEditor.Properties.AccessibleDescription = resources.GetString("waveletLevelSpinEditor.Properties.AccessibleDescription");
            this.waveletLevelSpinEditor.Properties.AccessibleName = resources.GetString("waveletLevelSpinEditor.Properties.AccessibleName");
            this.waveletLevelSpinEditor.Properties.Appearance.FontSizeDelta = (int) resources.GetObject("waveletLevelSpinEditor.Properties.Appearance.FontSizeDelta");
            this.waveletLevelSpinEditor.Properties.Appearance.FontStyleDelta = (FontStyle) resources.GetObject("waveletLevelSpinEditor.Properties.Appearance.FontStyleDelta");
            this.waveletLevelSpinEditor.Properties.Appearance.GradientMode = (LinearGradientMode) resources.GetObject("waveletLevelSpinEditor.Properties.Appearance.GradientMode");
            this.waveletLevelSpinEditor.Properties.Appearance.Image = (Image) resources.GetObject("waveletLevelSpinEditor.Properties.Appearance.Image");
            this.waveletLevelSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.waveletLevelSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            this.waveletLevelSpinEditor.Properties.AutoHeight = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.AutoHeight");
            this.waveletLevelSpinEditor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton((ButtonPredefines) resources.GetObject("waveletLevelSpinEditor.Properties.Buttons")) });
            this.waveletLevelSpinEditor.Properties.IsFloatValue = false;
            this.waveletLevelSpinEditor.Properties.Mask.AutoComplete = (AutoCompleteType) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.AutoComplete");
            this.waveletLevelSpinEditor.Properties.Mask.BeepOnError = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.BeepOnError");
            this.waveletLevelSpinEditor.Properties.Mask.EditMask = resources.GetString("waveletLevelSpinEditor.Properties.Mask.EditMask");
            this.waveletLevelSpinEditor.Properties.Mask.IgnoreMaskBlank = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.IgnoreMaskBlank");
            this.waveletLevelSpinEditor.Properties.Mask.MaskType = (MaskType) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.MaskType");
            this.waveletLevelSpinEditor.Properties.Mask.PlaceHolder = (char) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.PlaceHolder");
            this.waveletLevelSpinEditor.Properties.Mask.SaveLiteral = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.SaveLiteral");
            this.waveletLevelSpinEditor.Properties.Mask.ShowPlaceHolders = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.ShowPlaceHolders");
            this.waveletLevelSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.Mask.UseMaskAsDisplayFormat");
            this.waveletLevelSpinEditor.Properties.MaxValue = 100M;
            this.waveletLevelSpinEditor.Properties.MinValue = 1M;
            this.waveletLevelSpinEditor.Properties.NullValuePrompt = resources.GetString("waveletLevelSpinEditor.Properties.NullValuePrompt");
            this.waveletLevelSpinEditor.Properties.NullValuePromptShowForEmptyValue = (bool) resources.GetObject("waveletLevelSpinEditor.Properties.NullValuePromptShowForEmptyValue");
            resources.ApplyResources(this.percentLabel, "percentLabel");
            this.percentLabel.Name = "percentLabel";
            resources.ApplyResources(this.fftPowerSpinEditor, "fftPowerSpinEditor");
            this.fftPowerSpinEditor.Name = "fftPowerSpinEditor";
            this.fftPowerSpinEditor.Properties.AccessibleDescription = resources.GetString("fftPowerSpinEditor.Properties.AccessibleDescription");
            this.fftPowerSpinEditor.Properties.AccessibleName = resources.GetString("fftPowerSpinEditor.Properties.AccessibleName");
            this.fftPowerSpinEditor.Properties.Appearance.FontSizeDelta = (int) resources.GetObject("fftPowerSpinEditor.Properties.Appearance.FontSizeDelta");
            this.fftPowerSpinEditor.Properties.Appearance.FontStyleDelta = (FontStyle) resources.GetObject("fftPowerSpinEditor.Properties.Appearance.FontStyleDelta");
            this.fftPowerSpinEditor.Properties.Appearance.GradientMode = (LinearGradientMode) resources.GetObject("fftPowerSpinEditor.Properties.Appearance.GradientMode");
            this.fftPowerSpinEditor.Properties.Appearance.Image = (Image) resources.GetObject("fftPowerSpinEditor.Properties.Appearance.Image");
            this.fftPowerSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.fftPowerSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            this.fftPowerSpinEditor.Properties.AutoHeight = (bool) resources.GetObject("fftPowerSpinEditor.Properties.AutoHeight");
            this.fftPowerSpinEditor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton((ButtonPredefines) resources.GetObject("fftPowerSpinEditor.Properties.Buttons")) });
            this.fftPowerSpinEditor.Properties.IsFloatValue = false;
            this.fftPowerSpinEditor.Properties.Mask.AutoComplete = (AutoCompleteType) resources.GetObject("fftPowerSpinEditor.Properties.Mask.AutoComplete");
            this.fftPowerSpinEditor.Properties.Mask.BeepOnError = (bool) resources.GetObject("fftPowerSpinEditor.Properties.Mask.BeepOnError");
            this.fftPowerSpinEditor.Properties.Mask.EditMask = resources.GetString("fftPowerSpinEditor.Properties.Mask.EditMask");
            this.fftPowerSpinEditor.Properties.Mask.IgnoreMaskBlank = (bool) resources.GetObject("fftPowerSpinEditor.Properties.Mask.IgnoreMaskBlank");
            this.fftPowerSpinEditor.Properties.Mask.MaskType = (MaskType) resources.GetObject("fftPowerSpinEditor.Properties.Mask.MaskType");
            this.fftPowerSpinEditor.Properties.Mask.PlaceHolder = (char) resources.GetObject("fftPowerSpinEditor.Properties.Mask.PlaceHolder");
            this.fftPowerSpinEditor.Properties.Mask.SaveLiteral = (bool) resources.GetObject("fftPowerSpinEditor.Properties.Mask.SaveLiteral");
            this.fftPowerSpinEditor.Properties.Mask.ShowPlaceHolders = (bool) resources.GetObject("fftPowerSpinEditor.Properties.Mask.ShowPlaceHolders");
            this.fftPowerSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = (bool) resources.GetObject("fftPowerSpinEditor.Properties.Mask.UseMaskAsDisplayFormat");
            this.fftPowerSpinEditor.Properties.MaxValue = 100M;
            this.fftPowerSpinEditor.Properties.NullValuePrompt = resources.GetString("fftPowerSpinEditor.Properties.NullValuePrompt");
            this.fftPowerSpinEditor.Properties.NullValuePromptShowForEmptyValue = (bool) resources.GetObject("fftPowerSpinEditor.Properties.NullValuePromptShowForEmptyValue");
            resources.ApplyResources(this.filterRadioGroup, "filterRadioGroup");
            this.filterRadioGroup.Name = "filterRadioGroup";
            this.filterRadioGroup.Properties.AccessibleDescription = resources.GetString("filterRadioGroup.Properties.AccessibleDescription");
            this.filterRadioGroup.Properties.AccessibleName = resources.GetString("filterRadioGroup.Properties.AccessibleName");
            this.filterRadioGroup.Properties.Appearance.BackColor = (Color) resources.GetObject("filterRadioGroup.Properties.Appearance.BackColor");
            this.filterRadioGroup.Properties.Appearance.FontSizeDelta = (int) resources.GetObject("filterRadioGroup.Properties.Appearance.FontSizeDelta");
            this.filterRadioGroup.Properties.Appearance.FontStyleDelta = (FontStyle) resources.GetObject("filterRadioGroup.Properties.Appearance.FontStyleDelta");
            this.filterRadioGroup.Properties.Appearance.GradientMode = (LinearGradientMode) resources.GetObject("filterRadioGroup.Properties.Appearance.GradientMode");
            this.filterRadioGroup.Properties.Appearance.Image = (Image) resources.GetObject("filterRadioGroup.Properties.Appearance.Image");
            this.filterRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.filterRadioGroup.Properties.BorderStyle = BorderStyles.NoBorder;
            this.filterRadioGroup.Properties.Items.AddRange(new RadioGroupItem[] { new RadioGroupItem(resources.GetObject("filterRadioGroup.Properties.Items"), resources.GetString("filterRadioGroup.Properties.Items1")), new RadioGroupItem(resources.GetObject("filterRadioGroup.Properties.Items2"), resources.GetString("filterRadioGroup.Properties.Items3")) });
            resources.ApplyResources(this.smoothingGroupBox, "smoothingGroupBox");
            this.smoothingGroupBox.Controls.Add(this.movingAvgCheckBox);
            this.smoothingGroupBox.Controls.Add(this.movingAvFrameLabel);
            this.smoothingGroupBox.Controls.Add(this.smoothingSpinEditor);
            this.smoothingGroupBox.Controls.Add(this.smoothingRangeLabel);
            this.smoothingGroupBox.Name = "smoothingGroupBox";
            resources.ApplyResources(this.movingAvgCheckBox, "movingAvgCheckBox");
            this.movingAvgCheckBox.Name = "movingAvgCheckBox";
            this.movingAvgCheckBox.Properties.AccessibleDescription = resources.GetString("movingAvgCheckBox.Properties.AccessibleDescription");
            this.movingAvgCheckBox.Properties.AccessibleName = resources.GetString("movingAvgCheckBox.Properties.AccessibleName");
            this.movingAvgCheckBox.Properties.AutoHeight = (bool) resources.GetObject("movingAvgCheckBox.Properties.AutoHeight");
            this.movingAvgCheckBox.Properties.Caption = resources.GetString("movingAvgCheckBox.Properties.Caption");
            this.movingAvgCheckBox.Properties.DisplayValueChecked = resources.GetString("movingAvgCheckBox.Properties.DisplayValueChecked");
            this.movingAvgCheckBox.Properties.DisplayValueGrayed = resources.GetString("movingAvgCheckBox.Properties.DisplayValueGrayed");
            this.movingAvgCheckBox.Properties.DisplayValueUnchecked = resources.GetString("movingAvgCheckBox.Properties.DisplayValueUnchecked");
            resources.ApplyResources(this.movingAvFrameLabel, "movingAvFrameLabel");
            this.movingAvFrameLabel.Name = "movingAvFrameLabel";
            resources.ApplyResources(this.smoothingSpinEditor, "smoothingSpinEditor");
            this.smoothingSpinEditor.Name = "smoothingSpinEditor";
            this.smoothingSpinEditor.Properties.AccessibleDescription = resources.GetString("smoothingSpinEditor.Properties.AccessibleDescription");
            this.smoothingSpinEditor.Properties.AccessibleName = resources.GetString("smoothingSpinEditor.Properties.AccessibleName");
            this.smoothingSpinEditor.Properties.Appearance.FontSizeDelta = (int) resources.GetObject("smoothingSpinEditor.Properties.Appearance.FontSizeDelta");
            this.smoothingSpinEditor.Properties.Appearance.FontStyleDelta = (FontStyle) resources.GetObject("smoothingSpinEditor.Properties.Appearance.FontStyleDelta");
            this.smoothingSpinEditor.Properties.Appearance.GradientMode = (LinearGradientMode) resources.GetObject("smoothingSpinEditor.Properties.Appearance.GradientMode");
            this.smoothingSpinEditor.Properties.Appearance.Image = (Image) resources.GetObject("smoothingSpinEditor.Properties.Appearance.Image");
            this.smoothingSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.smoothingSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            this.smoothingSpinEditor.Properties.AutoHeight = (bool) resources.GetObject("smoothingSpinEditor.Properties.AutoHeight");
            this.smoothingSpinEditor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton((ButtonPredefines) resources.GetObject("smoothingSpinEditor.Properties.Buttons")) });
            this.smoothingSpinEditor.Properties.IsFloatValue = false;
            this.smoothingSpinEditor.Properties.Mask.AutoComplete = (AutoCompleteType) resources.GetObject("smoothingSpinEditor.Properties.Mask.AutoComplete");
            this.smoothingSpinEditor.Properties.Mask.BeepOnError = (bool) resources.GetObject("smoothingSpinEditor.Properties.Mask.BeepOnError");
            this.smoothingSpinEditor.Properties.Mask.EditMask = resources.GetString("smoothingSpinEditor.Properties.Mask.EditMask");
            this.smoothingSpinEditor.Properties.Mask.IgnoreMaskBlank = (bool) resources.GetObject("smoothingSpinEditor.Properties.Mask.IgnoreMaskBlank");
            this.smoothingSpinEditor.Properties.Mask.MaskType = (MaskType) resources.GetObject("smoothingSpinEditor.Properties.Mask.MaskType");
            this.smoothingSpinEditor.Properties.Mask.PlaceHolder = (char) resources.GetObject("smoothingSpinEditor.Properties.Mask.PlaceHolder");
            this.smoothingSpinEditor.Properties.Mask.SaveLiteral = (bool) resources.GetObject("smoothingSpinEditor.Properties.Mask.SaveLiteral");
            this.smoothingSpinEditor.Properties.Mask.ShowPlaceHolders = (bool) resources.GetObject("smoothingSpinEditor.Properties.Mask.ShowPlaceHolders");
            this.smoothingSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = (bool) resources.GetObject("smoothingSpinEditor.Properties.Mask.UseMaskAsDisplayFormat");
            this.smoothingSpinEditor.Properties.MaxValue = 600M;
            this.smoothingSpinEditor.Properties.NullValuePrompt = resources.GetString("smoothingSpinEditor.Properties.NullValuePrompt");
            this.smoothingSpinEditor.Properties.NullValuePromptShowForEmptyValue = (bool) resources.GetObject("smoothingSpinEditor.Properties.NullValuePromptShowForEmptyValue");
            resources.ApplyResources(this.smoothingRangeLabel, "smoothingRangeLabel");
            this.smoothingRangeLabel.Name = "smoothingRangeLabel";
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            resources.ApplyResources(this.targetTextEdit, "targetTextEdit");
            this.targetTextEdit.Name = "targetTextEdit";
            this.targetTextEdit.Properties.AccessibleDescription = resources.GetString("targetTextEdit.Properties.AccessibleDescription");
            this.targetTextEdit.Properties.AccessibleName = resources.GetString("targetTextEdit.Properties.AccessibleName");
            this.targetTextEdit.Properties.AutoHeight = (bool) resources.GetObject("targetTextEdit.Properties.AutoHeight");
            this.targetTextEdit.Properties.Mask.AutoComplete = (AutoCompleteType) resources.GetObject("targetTextEdit.Properties.Mask.AutoComplete");
            this.targetTextEdit.Properties.Mask.BeepOnError = (bool) resources.GetObject("targetTextEdit.Properties.Mask.BeepOnError");
            this.targetTextEdit.Properties.Mask.EditMask = resources.GetString("targetTextEdit.Properties.Mask.EditMask");
            this.targetTextEdit.Properties.Mask.IgnoreMaskBlank = (bool) resources.GetObject("targetTextEdit.Properties.Mask.IgnoreMaskBlank");
            this.targetTextEdit.Properties.Mask.MaskType = (MaskType) resources.GetObject("targetTextEdit.Properties.Mask.MaskType");
            this.targetTextEdit.Properties.Mask.PlaceHolder = (char) resources.GetObject("targetTextEdit.Properties.Mask.PlaceHolder");
            this.targetTextEdit.Properties.Mask.SaveLiteral = (bool) resources.GetObject("targetTextEdit.Properties.Mask.SaveLiteral");
            this.targetTextEdit.Properties.Mask.ShowPlaceHolders = (bool) resources.GetObject("targetTextEdit.Properties.Mask.ShowPlaceHolders");
            this.targetTextEdit.Properties.Mask.UseMaskAsDisplayFormat = (bool) resources.GetObject("targetTextEdit.Properties.Mask.UseMaskAsDisplayFormat");
            this.targetTextEdit.Properties.NullValuePrompt = resources.GetString("targetTextEdit.Properties.NullValuePrompt");
            this.targetTextEdit.Properties.NullValuePromptShowForEmptyValue = (bool) resources.GetObject("targetTextEdit.Properties.NullValuePromptShowForEmptyValue");
            this.targetTextEdit.Properties.ReadOnly = true;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.targetTextEdit);
            base.Controls.Add(this.cancelButton);
            base.Controls.Add(this.okButton);
            base.Controls.Add(this.filterGroupBox);
            base.Controls.Add(this.smoothingGroupBox);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "SmoothMotionForm";
            base.ShowInTaskbar = false;
            this.filterGroupBox.EndInit();
            this.filterGroupBox.ResumeLayout(false);
            this.filterGroupBox.PerformLayout();
            this.filterCheckBox.Properties.EndInit();
            this.waveletLevelSpinEditor.Properties.EndInit();
            this.fftPowerSpinEditor.Properties.EndInit();
            this.filterRadioGroup.Properties.EndInit();
            this.smoothingGroupBox.EndInit();
            this.smoothingGroupBox.ResumeLayout(false);
            this.smoothingGroupBox.PerformLayout();
            this.movingAvgCheckBox.Properties.EndInit();
            this.smoothingSpinEditor.Properties.EndInit();
            this.targetTextEdit.Properties.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Both branches follow the same pipeline: extract values indexed like the key list,
        /// filter, average, and then rebuild keys by that same index.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            MotionSequence currentSequence = this.Model.CurrentSequence as MotionSequence;
            if (this.TargetBone != null)
            {
                // Takes the bone's keys for this track's StageID only, so other stages of the same
                // bone are left alone.
                List<MotionFrameData> bframerawlist = currentSequence.motiondata[this.TargetBone.Index][this.BoneTrack.StageID];
                Vector3[] theta = new Vector3[bframerawlist.Count];
                for (int i = 0; i < theta.Length; i++)
                {
                    // Splitting each quaternion into three angles lets the filters process every
                    // axis as a plain numeric series.
                    theta[i] = MatrixMath.GetThetaYXZ(bframerawlist[i].quaternion);
                }
                if (this.filterCheckBox.Checked)
                {
                    // A radio value other than 1 or 2 leaves the signal unfiltered, even with the
                    // filter box ticked.
                    switch ((int) this.filterRadioGroup.EditValue)
                    {
                        case 1:
                            // The editor holds a percent that becomes a fraction, so 50 is passed
                            // as 0.5f.
                            theta = FourierTransform.FFT(theta, 0, theta.Length, (float) (this.fftPowerSpinEditor.Value / 100M));
                            break;
                        case 2:
                            theta = DaubechiesWavelet.FastWaveletTransform(theta, 0, theta.Length, (double) ((float) this.waveletLevelSpinEditor.Value));
                            break;
                    }
                }
                // The average runs after any filter, so ticking both boxes chains them. The window
                // size comes from the smoothing editor.
                if (this.movingAvgCheckBox.Checked)
                {
                    theta = MovingAverage.Process(theta, 0, theta.Length, (int) this.smoothingSpinEditor.Value);
                }
                // With neither box ticked nothing is pasted, but the dialog still closes with OK.
                if (this.filterCheckBox.Checked || this.movingAvgCheckBox.Checked)
                {
                    // PasteMotionData takes a map from item name to a map from 0 to the list of
                    // keys, so one entry is built under the bone's Name.
                    Dictionary<string, Dictionary<int, List<FrameData>>> dictionary = new Dictionary<string, Dictionary<int, List<FrameData>>>();
                    List<FrameData> list = new List<FrameData>();
                    for (int j = 0; j < theta.Length; j++)
                    {
                        // Cloning keeps each key's other fields, so only the rotation is replaced.
                        // Indexing the list by j assumes the processed array is no longer than the
                        // key list.
                        MotionFrameData item = bframerawlist[j].Clone();
                        // Order matters: GetThetaYXZ yields the roll (Z), pitch (X) and yaw (Y)
                        // angles in X, Y, Z, so they go back as yaw Z, pitch Y, roll X; any other
                        // order rotates every key on the wrong axes.
                        item.quaternion = Quaternion.RotationYawPitchRoll(theta[j].Z, theta[j].Y, theta[j].X);
                        list.Add(item);
                    }
                    dictionary.Add(this.TargetBone.Name, new Dictionary<int, List<FrameData>>());
                    dictionary[this.TargetBone.Name].Add(0, list);
                    currentSequence.PasteMotionData(FrameItemType.Bone, dictionary, false, 0.0);
                }
            }
            else if (this.TargetMorph != null)
            {
                // Morph keys are taken by morph index alone, with no stage level.
                List<MorphFrameData> mframerawlist = currentSequence.morphdata[this.TargetMorph.Index];
                float[] weights = new float[mframerawlist.Count];
                for (int k = 0; k < weights.Length; k++)
                {
                    weights[k] = mframerawlist[k].weight;
                }
                if (this.filterCheckBox.Checked)
                {
                    switch ((int) this.filterRadioGroup.EditValue)
                    {
                        case 1:
                            weights = FourierTransform.FFT(weights, 0, weights.Length, (float) (this.fftPowerSpinEditor.Value / 100M));
                            break;
                        case 2:
                            weights = DaubechiesWavelet.FastWaveletTransform(weights, 0, weights.Length, (double) ((float) this.waveletLevelSpinEditor.Value));
                            break;
                    }
                }
                if (this.movingAvgCheckBox.Checked)
                {
                    weights = MovingAverage.Process(weights, 0, weights.Length, (int) this.smoothingSpinEditor.Value);
                }
                if (this.filterCheckBox.Checked || this.movingAvgCheckBox.Checked)
                {
                    Dictionary<string, Dictionary<int, List<FrameData>>> dictionary = new Dictionary<string, Dictionary<int, List<FrameData>>>();
                    List<FrameData> list = new List<FrameData>();
                    for (int m = 0; m < weights.Length; m++)
                    {
                        MorphFrameData item = mframerawlist[m].Clone();
                        // Only the weight changes, and everything else on the key is copied from
                        // the original.
                        item.weight = weights[m];
                        list.Add(item);
                    }
                    dictionary.Add(this.TargetMorph.Name, new Dictionary<int, List<FrameData>>());
                    dictionary[this.TargetMorph.Name].Add(0, list);
                    currentSequence.PasteMotionData(FrameItemType.Morph, dictionary, false, 0.0);
                }
            }
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Set in the constructor from whichever track was given, and used on OK to reach
        /// CurrentSequence.
        /// </summary>
        private ModelObject Model { get; set; }

        private PmxBone TargetBone { get; set; }

        private PmxMorph TargetMorph { get; set; }
    }
}
