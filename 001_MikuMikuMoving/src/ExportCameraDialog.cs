/*
 * Exports the camera, its view-angle keys and lighting keyframes over a chosen frame range, either
 * as an MVD file or as a VMD file. The constructor reads the controller's last frame and the saved
 * file type. Event handlers keep the path box, the file-type radio and the two range spin editors
 * consistent with each other. okButton_Click reads all of them, writes the file and stores the
 * chosen type back into the controller settings. It then records the output folder in a
 * recent-folders list, which the browse button reads on its next use, and closes the form.
 */
namespace MikuMikuMoving
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    class ExportCameraDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Shared application state: supplies the last frame, the camera and light objects and the
        /// settings that this dialog both reads and writes.
        /// </summary>
        SystemController Controller;

        /// <summary>
        /// Last frame of the project, read once in the constructor; it is the end of the range when
        /// "all frames" (index 0) is chosen, and the initial end spin value.
        /// </summary>
        long lastframe;

        private IContainer components;
        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private LabelControl outputFileLabel;
        private ButtonEdit outputFileTextBox;
        private GroupControl motionFileTypeGroup;
        private RadioGroup fileTypeRadioGroup;
        private GroupControl exportSettingsGroup;
        private RadioGroup keyframeRadioGroup;
        private SpinEdit endSpinEditor;
        private SpinEdit startSpinEditor;
        private LabelControl hyphenLabel;

        public ExportCameraDialog(SystemController _controller)
        {
            InitializeComponent();
            this.Controller = _controller;

            //キーフレーム範囲の設定
            this.startSpinEditor.Enabled = (this.keyframeRadioGroup.SelectedIndex != 0);
            // The range editors are editable only when the second keyframe option (index non-zero)
            // is selected, the same rule rangeRadioButton_ToggleStateChanged applies on each
            // change.
            this.endSpinEditor.Enabled = (this.keyframeRadioGroup.SelectedIndex != 0);

            //最終フレームを取得
            this.lastframe = this.Controller.LastFrame;
            // With no frames to export, the dialog warns, hides and returns early, so the file
            // type, OK state and end value below are never set.
            if (this.lastframe <= 0)
            {
                MessageBox.Show(this.Parent, Properties.Resources.LastFrameExceptionMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.Hide();
                return;
            }

            //設定からモーションファイル種類を開く
            switch (this.Controller.settings.OutputMotionFileType)
            {
                // The MVD value maps to radio index 0 and VMD to index 1; every other handler here
                // reads the index with that same mapping, and any other setting value leaves the
                // designer default.
                case OutputMotionFileType.MVD:
                    {
                        this.fileTypeRadioGroup.SelectedIndex = 0;
                        break;
                    }
                case OutputMotionFileType.VMD:
                    {
                        this.fileTypeRadioGroup.SelectedIndex = 1;
                        break;
                    }
            }

            //ファイル保存パスの設定
            this.okButton.Enabled = !string.IsNullOrEmpty(this.outputFileTextBox.Text);

            //範囲フレームの設定
            this.endSpinEditor.Value = (decimal)lastframe;
        }

        /// <summary>
        /// OKボタンが押された時の処理
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Moving focus away first makes the path box's Leave handler run when it has focus, so
            // a missing extension is appended before the path is read below.
            this.SelectNextControl(this.ActiveControl, true, true, true, true);

            long startFrame, endFrame;

            // Index 0 exports the whole timeline 0..lastframe; otherwise the spin values are
            // truncated to whole frames.
            if (this.keyframeRadioGroup.SelectedIndex == 0)
            {
                startFrame = 0;
                endFrame = lastframe;
            }
            else
            {
                startFrame = (long)this.startSpinEditor.Value;
                endFrame = (long)this.endSpinEditor.Value;
            }

            if (this.fileTypeRadioGroup.SelectedIndex == 0)
            {
                //mvdファイル

                //設定
                this.Controller.settings.OutputMotionFileType = OutputMotionFileType.MVD;

                // One-entry map (key 0 set to true) handed to SaveMvdFile together with the object
                // list.
                Dictionary<int, bool> cmraList = new Dictionary<int, bool>();
                cmraList.Add(0, true);

                // FileMode.Create replaces any existing file; the using block closes the stream
                // even if saving throws.
                using (FileStream fs = new FileStream(this.outputFileTextBox.Text, FileMode.Create, FileAccess.Write))
                {

                    // The camera goes first, followed by every light in lightlist order.
                    List<ModelObject> objectlist = new List<ModelObject>();
                    objectlist.Add(this.Controller.CameraObject);
                    foreach (LightObject obj in this.Controller.RenderPanel.lightlist)
                    {
                        objectlist.Add(obj);
                    }

                    MvdFile.SaveMvdFile(fs, objectlist, cmraList, null, startFrame, endFrame);
                }
            }
            else
            {
                //vmdファイル

                //確認
                if (MessageBox.Show(this, Properties.Resources.CameraVmdCompatibleMessage, Properties.Resources.ComfirmCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    // Declining the VMD warning leaves the dialog open, with no file written and
                    // the settings unchanged.
                    return;
                }

                //設定
                this.Controller.settings.OutputMotionFileType = OutputMotionFileType.VMD;

                //キーフレーム取得
                //カメラ
                CameraSequence camera = this.Controller.CameraObject.CurrentSequence as CameraSequence;
                // Keeps camera keys from motiondata[0][0] whose frame lies inside the inclusive
                // range, e.g. start 10 and end 20 keep frames 10 and 20 but drop 21.
                List<CameraFrameData> cfdlist = new List<CameraFrameData>();
                cfdlist.Clear();
                for (int i = 0; i < camera.motiondata[0][0].Count; i++)
                {
                    if (camera.motiondata[0][0][i].frameNumber < startFrame || camera.motiondata[0][0][i].frameNumber > endFrame)
                    {
                        continue;
                    }

                    cfdlist.Add(camera.motiondata[0][0][i]);
                }
                //フレームレートの補正
                if (SystemController.FPS != 30.0f)
                {
                    // Filtering uses the project's own frame numbers; only afterwards is the list
                    // passed with the factor 30/FPS, e.g. 0.5 at 60 fps and 1 at 30 fps, where the
                    // call is skipped.
                    Sequencer.MultiplyTimeline<CameraFrameData>(cfdlist, 30.0f / SystemController.FPS);
                }

                //視野角
                CameraPropertySequence cam = this.Controller.CameraObject.propSequence;
                // View-angle keys come from the camera's property sequence and go through the same
                // inclusive filter and 30/FPS factor.
                List<CameraPropertyData> cpdlist = new List<CameraPropertyData>();
                cpdlist.Clear();
                for (int i = 0; i < cam.propdatalist.Count; i++)
                {
                    if (cam.propdatalist[i].frameNumber < startFrame || cam.propdatalist[i].frameNumber > endFrame)
                    {
                        continue;
                    }

                    cpdlist.Add(cam.propdatalist[i]);
                }
                //フレームレートの補正
                if (SystemController.FPS != 30.0f)
                {
                    Sequencer.MultiplyTimeline<CameraPropertyData>(cpdlist, 30.0f / SystemController.FPS);
                }

                //照明
                LightSequence light = this.Controller.RenderPanel.lightlist[0].CurrentSequence as LightSequence;
                List<LightFrameData> lfdlist = new List<LightFrameData>();
                lfdlist.Clear();
                for (int i = 0; i < light.motiondata[0][0].Count; i++)
                {
                    if (light.motiondata[0][0][i].frameNumber < startFrame || light.motiondata[0][0][i].frameNumber > endFrame)
                    {
                        continue;
                    }

                    lfdlist.Add(light.motiondata[0][0][i]);
                }
                //フレームレートの補正
                if (SystemController.FPS != 30.0f)
                {
                    Sequencer.MultiplyTimeline<LightFrameData>(lfdlist, 30.0f / SystemController.FPS);
                }

                //vmdファイルに出力
                VmdFile.SaveVmdFile(this.outputFileTextBox.Text, "カメラ・照明", startFrame, endFrame, null, null, cfdlist, cpdlist, lfdlist, null, null);
            }

            //vmd保存場所の記録
            string folder = Path.GetDirectoryName(this.outputFileTextBox.Text);
            // Removing an existing entry before appending moves a reused folder to the end, so the
            // list stays duplicate-free and ordered oldest to newest.
            if (this.Controller.settings.RecentVmdFolders.Contains(folder))
            {
                this.Controller.settings.RecentVmdFolders.Remove(folder);
            }
            this.Controller.settings.RecentVmdFolders.Add(folder);
            // Caps the list at 10: an 11th distinct folder drops the oldest at index 0.
            if (this.Controller.settings.RecentVmdFolders.Count > 10)
            {
                this.Controller.settings.RecentVmdFolders.RemoveAt(0);
            }

            MessageBox.Show(this, this.outputFileTextBox.Text + Environment.NewLine + Properties.Resources.MotionFileSaveCompleteMessage, Properties.Resources.CompleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);

            // Closed rather than hidden: under Mono a modal form that only hides leaves its owner disabled.
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンが押された時の処理
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel, so the caller sees Cancel.
            this.Close();
        }

        /// <summary>
        /// ボタンが押されたら
        /// </summary>
        private void outputFileTextBox_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            //保存パス設定の設定
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // Pre-fills the current path; the newest recent folder becomes the start directory
                // only if it still exists, and all recent folders are offered as shortcuts.
                dialog.FileName = this.outputFileTextBox.Text;

                if (this.Controller.settings.RecentVmdFolders.Count > 0)
                {
                    if (!string.IsNullOrEmpty(this.Controller.settings.RecentVmdFolders[this.Controller.settings.RecentVmdFolders.Count - 1]) && Directory.Exists(this.Controller.settings.RecentVmdFolders[this.Controller.settings.RecentVmdFolders.Count - 1]))
                    {
                        dialog.InitialDirectory = this.Controller.settings.RecentVmdFolders[this.Controller.settings.RecentVmdFolders.Count - 1];
                    }
                    for (int i = 0; i < this.Controller.settings.RecentVmdFolders.Count; i++)
                    {
                        dialog.CustomPlaces.Add(this.Controller.settings.RecentVmdFolders[i]);
                    }
                }

                if (this.fileTypeRadioGroup.SelectedIndex == 0)
                {
                    dialog.Filter = Properties.Resources.MvdFileFilter;
                }
                else
                {
                    dialog.Filter = Properties.Resources.VmdFileFilter;
                }
                dialog.OverwritePrompt = true;

                // The path box changes only when the user confirms with OK.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.outputFileTextBox.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// 範囲指定ラジオトグル
        /// </summary>
        private void rangeRadioButton_ToggleStateChanged(object sender, EventArgs args)
        {
            //コンポーネントの有効無効を操作
            this.startSpinEditor.Enabled = (this.keyframeRadioGroup.SelectedIndex != 0);
            this.endSpinEditor.Enabled = (this.keyframeRadioGroup.SelectedIndex != 0);
            // The hyphen between the two spin editors follows the same enabled state.
            this.hyphenLabel.Enabled = (this.keyframeRadioGroup.SelectedIndex != 0);
        }

        /// <summary>
        /// ファイルパス変更イベント
        /// </summary>
        private void outputFileTextBox_TextChanged(object sender, EventArgs e)
        {
            //保存パス設定の設定
            this.okButton.Enabled = !string.IsNullOrEmpty(this.outputFileTextBox.Text);
        }

        /// <summary>
        /// ファイルパスからフォーカスがはずれた
        /// </summary>
        private void outputFileTextBox_Leave(object sender, EventArgs e)
        {
            //拡張子がない場合は補って
            if (!string.IsNullOrEmpty(this.outputFileTextBox.Text) && string.IsNullOrEmpty(Path.GetExtension(this.outputFileTextBox.Text)))
            {
                // Appends an extension only when the path has none, e.g. "cam" becomes "cam.vmd"
                // with VMD selected.
                if (this.fileTypeRadioGroup.SelectedIndex == 0)
                {
                    this.outputFileTextBox.Text += ".mvd";
                }
                else
                {
                    this.outputFileTextBox.Text += ".vmd";
                }
            }
        }

        /// <summary>
        /// ファイルトグル
        /// </summary>
        private void mvdFileRadioButton_ToggleStateChanged(object sender, EventArgs args)
        {
            //拡張子を設定
            if (!string.IsNullOrEmpty(this.outputFileTextBox.Text) && !string.IsNullOrEmpty(Path.GetExtension(this.outputFileTextBox.Text)))
            {
                // Swaps an existing extension for the newly chosen type, e.g. "C:\a\cam.vmd"
                // becomes "C:\a\cam.mvd"; a null directory becomes an empty string, so "cam.vmd"
                // becomes "cam.mvd".
                this.outputFileTextBox.Text =
                    Path.Combine(Path.GetDirectoryName(this.outputFileTextBox.Text) ?? string.Empty, Path.GetFileNameWithoutExtension(this.outputFileTextBox.Text));
                if (this.fileTypeRadioGroup.SelectedIndex == 0)
                {
                    this.outputFileTextBox.Text += ".mvd";
                }
                else
                {
                    this.outputFileTextBox.Text += ".vmd";
                }
            }
        }

        /// <summary>
        /// フレーム開始数値が変更されたら
        /// </summary>
        private void startSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // Pushes the end past the start, e.g. start 50 with end 40 gives end 51; the end
            // handler then sees start below end and changes nothing, so the handlers do not loop.
            if (this.startSpinEditor.Value > this.endSpinEditor.Value)
            {
                this.endSpinEditor.Value = this.startSpinEditor.Value + 1;
            }
        }

        /// <summary>
        /// フレーム終了数値が変更されたら
        /// </summary>
        private void endSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // Pulls the start one frame below the end, e.g. end 5 with start 9 gives start 4, but
            // end 0 forces start to 0 because a start of -1 cannot be used.
            if (this.startSpinEditor.Value > this.endSpinEditor.Value)
            {
                if (this.endSpinEditor.Value == 0)
                {
                    this.startSpinEditor.Value = 0;
                }
                else
                {
                    this.startSpinEditor.Value = this.endSpinEditor.Value - 1;
                }
            }
        }

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナ
        /// <summary>
        /// Designer setup: wires the handlers above, limits both spin editors to whole numbers up
        /// to 9999999, and maps Enter and Escape to the OK and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportCameraDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.outputFileLabel = new DevExpress.XtraEditors.LabelControl();
            this.outputFileTextBox = new DevExpress.XtraEditors.ButtonEdit();
            this.motionFileTypeGroup = new DevExpress.XtraEditors.GroupControl();
            this.fileTypeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.exportSettingsGroup = new DevExpress.XtraEditors.GroupControl();
            this.hyphenLabel = new DevExpress.XtraEditors.LabelControl();
            this.endSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.startSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.keyframeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.motionFileTypeGroup)).BeginInit();
            this.motionFileTypeGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileTypeRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportSettingsGroup)).BeginInit();
            this.exportSettingsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyframeRadioGroup.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Image = global::MikuMikuMoving.Properties.Resources.ExportVMD;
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
            // outputFileLabel
            // 
            resources.ApplyResources(this.outputFileLabel, "outputFileLabel");
            this.outputFileLabel.Name = "outputFileLabel";
            // 
            // outputFileTextBox
            // 
            resources.ApplyResources(this.outputFileTextBox, "outputFileTextBox");
            this.outputFileTextBox.Name = "outputFileTextBox";
            this.outputFileTextBox.Properties.AccessibleDescription = resources.GetString("outputFileTextBox.Properties.AccessibleDescription");
            this.outputFileTextBox.Properties.AccessibleName = resources.GetString("outputFileTextBox.Properties.AccessibleName");
            this.outputFileTextBox.Properties.AutoHeight = (bool)(resources.GetObject("outputFileTextBox.Properties.AutoHeight"));
            this.outputFileTextBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.outputFileTextBox.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("outputFileTextBox.Properties.Mask.AutoComplete")));
            this.outputFileTextBox.Properties.Mask.BeepOnError = (bool)(resources.GetObject("outputFileTextBox.Properties.Mask.BeepOnError"));
            this.outputFileTextBox.Properties.Mask.EditMask = resources.GetString("outputFileTextBox.Properties.Mask.EditMask");
            this.outputFileTextBox.Properties.Mask.IgnoreMaskBlank = (bool)(resources.GetObject("outputFileTextBox.Properties.Mask.IgnoreMaskBlank"));
            this.outputFileTextBox.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("outputFileTextBox.Properties.Mask.MaskType")));
            this.outputFileTextBox.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("outputFileTextBox.Properties.Mask.PlaceHolder")));
            this.outputFileTextBox.Properties.Mask.SaveLiteral = (bool)(resources.GetObject("outputFileTextBox.Properties.Mask.SaveLiteral"));
            this.outputFileTextBox.Properties.Mask.ShowPlaceHolders = (bool)(resources.GetObject("outputFileTextBox.Properties.Mask.ShowPlaceHolders"));
            this.outputFileTextBox.Properties.Mask.UseMaskAsDisplayFormat = (bool)(resources.GetObject("outputFileTextBox.Properties.Mask.UseMaskAsDisplayFormat"));
            this.outputFileTextBox.Properties.NullValuePrompt = resources.GetString("outputFileTextBox.Properties.NullValuePrompt");
            this.outputFileTextBox.Properties.NullValuePromptShowForEmptyValue = (bool)(resources.GetObject("outputFileTextBox.Properties.NullValuePromptShowForEmptyValue"));
            this.outputFileTextBox.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.outputFileTextBox_ButtonClick);
            this.outputFileTextBox.EditValueChanged += new System.EventHandler(this.outputFileTextBox_TextChanged);
            this.outputFileTextBox.Leave += new System.EventHandler(this.outputFileTextBox_Leave);
            // 
            // motionFileTypeGroup
            // 
            resources.ApplyResources(this.motionFileTypeGroup, "motionFileTypeGroup");
            this.motionFileTypeGroup.Controls.Add(this.fileTypeRadioGroup);
            this.motionFileTypeGroup.Name = "motionFileTypeGroup";
            // 
            // fileTypeRadioGroup
            // 
            resources.ApplyResources(this.fileTypeRadioGroup, "fileTypeRadioGroup");
            this.fileTypeRadioGroup.Name = "fileTypeRadioGroup";
            this.fileTypeRadioGroup.Properties.AccessibleDescription = resources.GetString("fileTypeRadioGroup.Properties.AccessibleDescription");
            this.fileTypeRadioGroup.Properties.AccessibleName = resources.GetString("fileTypeRadioGroup.Properties.AccessibleName");
            this.fileTypeRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("fileTypeRadioGroup.Properties.Appearance.BackColor")));
            this.fileTypeRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("fileTypeRadioGroup.Properties.Appearance.GradientMode")));
            this.fileTypeRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("fileTypeRadioGroup.Properties.Appearance.Image")));
            this.fileTypeRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.fileTypeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.fileTypeRadioGroup.Properties.Columns = 2;
            this.fileTypeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("fileTypeRadioGroup.Properties.Items"), resources.GetString("fileTypeRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("fileTypeRadioGroup.Properties.Items2"), resources.GetString("fileTypeRadioGroup.Properties.Items3"))});
            this.fileTypeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.mvdFileRadioButton_ToggleStateChanged);
            // 
            // exportSettingsGroup
            // 
            resources.ApplyResources(this.exportSettingsGroup, "exportSettingsGroup");
            this.exportSettingsGroup.Controls.Add(this.hyphenLabel);
            this.exportSettingsGroup.Controls.Add(this.endSpinEditor);
            this.exportSettingsGroup.Controls.Add(this.startSpinEditor);
            this.exportSettingsGroup.Controls.Add(this.keyframeRadioGroup);
            this.exportSettingsGroup.Name = "exportSettingsGroup";
            // 
            // hyphenLabel
            // 
            resources.ApplyResources(this.hyphenLabel, "hyphenLabel");
            this.hyphenLabel.Name = "hyphenLabel";
            // 
            // endSpinEditor
            // 
            resources.ApplyResources(this.endSpinEditor, "endSpinEditor");
            this.endSpinEditor.Name = "endSpinEditor";
            this.endSpinEditor.Properties.AccessibleDescription = resources.GetString("endSpinEditor.Properties.AccessibleDescription");
            this.endSpinEditor.Properties.AccessibleName = resources.GetString("endSpinEditor.Properties.AccessibleName");
            this.endSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("endSpinEditor.Properties.Appearance.GradientMode")));
            this.endSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("endSpinEditor.Properties.Appearance.Image")));
            this.endSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.endSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.endSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.endSpinEditor.Properties.AutoHeight = (bool)(resources.GetObject("endSpinEditor.Properties.AutoHeight"));
            this.endSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("endSpinEditor.Properties.Buttons"))))});
            this.endSpinEditor.Properties.IsFloatValue = false;
            this.endSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("endSpinEditor.Properties.Mask.AutoComplete")));
            this.endSpinEditor.Properties.Mask.BeepOnError = (bool)(resources.GetObject("endSpinEditor.Properties.Mask.BeepOnError"));
            this.endSpinEditor.Properties.Mask.EditMask = resources.GetString("endSpinEditor.Properties.Mask.EditMask");
            this.endSpinEditor.Properties.Mask.IgnoreMaskBlank = (bool)(resources.GetObject("endSpinEditor.Properties.Mask.IgnoreMaskBlank"));
            this.endSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("endSpinEditor.Properties.Mask.MaskType")));
            this.endSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("endSpinEditor.Properties.Mask.PlaceHolder")));
            this.endSpinEditor.Properties.Mask.SaveLiteral = (bool)(resources.GetObject("endSpinEditor.Properties.Mask.SaveLiteral"));
            this.endSpinEditor.Properties.Mask.ShowPlaceHolders = (bool)(resources.GetObject("endSpinEditor.Properties.Mask.ShowPlaceHolders"));
            this.endSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = (bool)(resources.GetObject("endSpinEditor.Properties.Mask.UseMaskAsDisplayFormat"));
            this.endSpinEditor.Properties.MaxValue = new decimal(new int[] { 9999999, 0, 0, 0 });
            this.endSpinEditor.Properties.NullValuePrompt = resources.GetString("endSpinEditor.Properties.NullValuePrompt");
            this.endSpinEditor.Properties.NullValuePromptShowForEmptyValue = (bool)(resources.GetObject("endSpinEditor.Properties.NullValuePromptShowForEmptyValue"));
            this.endSpinEditor.EditValueChanged += new System.EventHandler(this.endSpinEditor_ValueChanged);
            // 
            // startSpinEditor
            // 
            resources.ApplyResources(this.startSpinEditor, "startSpinEditor");
            this.startSpinEditor.Name = "startSpinEditor";
            this.startSpinEditor.Properties.AccessibleDescription = resources.GetString("startSpinEditor.Properties.AccessibleDescription");
            this.startSpinEditor.Properties.AccessibleName = resources.GetString("startSpinEditor.Properties.AccessibleName");
            this.startSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("startSpinEditor.Properties.Appearance.GradientMode")));
            this.startSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("startSpinEditor.Properties.Appearance.Image")));
            this.startSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.startSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.startSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.startSpinEditor.Properties.AutoHeight = (bool)(resources.GetObject("startSpinEditor.Properties.AutoHeight"));
            this.startSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startSpinEditor.Properties.Buttons"))))});
            this.startSpinEditor.Properties.IsFloatValue = false;
            this.startSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("startSpinEditor.Properties.Mask.AutoComplete")));
            this.startSpinEditor.Properties.Mask.BeepOnError = (bool)(resources.GetObject("startSpinEditor.Properties.Mask.BeepOnError"));
            this.startSpinEditor.Properties.Mask.EditMask = resources.GetString("startSpinEditor.Properties.Mask.EditMask");
            this.startSpinEditor.Properties.Mask.IgnoreMaskBlank = (bool)(resources.GetObject("startSpinEditor.Properties.Mask.IgnoreMaskBlank"));
            this.startSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("startSpinEditor.Properties.Mask.MaskType")));
            this.startSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("startSpinEditor.Properties.Mask.PlaceHolder")));
            this.startSpinEditor.Properties.Mask.SaveLiteral = (bool)(resources.GetObject("startSpinEditor.Properties.Mask.SaveLiteral"));
            this.startSpinEditor.Properties.Mask.ShowPlaceHolders = (bool)(resources.GetObject("startSpinEditor.Properties.Mask.ShowPlaceHolders"));
            this.startSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = (bool)(resources.GetObject("startSpinEditor.Properties.Mask.UseMaskAsDisplayFormat"));
            this.startSpinEditor.Properties.MaxValue = new decimal(new int[] { 9999999, 0, 0, 0 });
            this.startSpinEditor.Properties.NullValuePrompt = resources.GetString("startSpinEditor.Properties.NullValuePrompt");
            this.startSpinEditor.Properties.NullValuePromptShowForEmptyValue = (bool)(resources.GetObject("startSpinEditor.Properties.NullValuePromptShowForEmptyValue"));
            this.startSpinEditor.EditValueChanged += new System.EventHandler(this.startSpinEditor_ValueChanged);
            // 
            // keyframeRadioGroup
            // 
            resources.ApplyResources(this.keyframeRadioGroup, "keyframeRadioGroup");
            this.keyframeRadioGroup.Name = "keyframeRadioGroup";
            this.keyframeRadioGroup.Properties.AccessibleDescription = resources.GetString("keyframeRadioGroup.Properties.AccessibleDescription");
            this.keyframeRadioGroup.Properties.AccessibleName = resources.GetString("keyframeRadioGroup.Properties.AccessibleName");
            this.keyframeRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("keyframeRadioGroup.Properties.Appearance.BackColor")));
            this.keyframeRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("keyframeRadioGroup.Properties.Appearance.GradientMode")));
            this.keyframeRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("keyframeRadioGroup.Properties.Appearance.Image")));
            this.keyframeRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.keyframeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.keyframeRadioGroup.Properties.Columns = 1;
            this.keyframeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("keyframeRadioGroup.Properties.Items"), resources.GetString("keyframeRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("keyframeRadioGroup.Properties.Items2"), resources.GetString("keyframeRadioGroup.Properties.Items3"))});
            this.keyframeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.rangeRadioButton_ToggleStateChanged);
            // 
            // ExportCameraDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.exportSettingsGroup);
            this.Controls.Add(this.motionFileTypeGroup);
            this.Controls.Add(this.outputFileTextBox);
            this.Controls.Add(this.outputFileLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportCameraDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.motionFileTypeGroup)).EndInit();
            this.motionFileTypeGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fileTypeRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportSettingsGroup)).EndInit();
            this.exportSettingsGroup.ResumeLayout(false);
            this.exportSettingsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyframeRadioGroup.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
