/*
 * Exports the active character's keyframes to a motion file chosen by the user, in MVD form
 * through MvdFile.SaveMvdFile or VMD form through VmdFile.SaveVmdFile. The constructor fills a
 * checkable tree from the active sequence panel. Each row carries a name, an image index and an
 * object: a PmxBone, a PmxMorph, or an int marker (0 for root and folders, 1 for a property
 * track). okButton_Click turns the checked rows into index sets, picks the frame range, writes the
 * file, records the output folder in a recent-folder list and closes. The other handlers keep tree
 * checks, the file extension, the spin-editor range and control enabling consistent with each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using IoFile = System.IO.File;
using IoStream = System.IO.Stream;
using IoPath = System.IO.Path;
using MikuMikuMoving.Properties;
using DevExpress.XtraTreeList.Nodes;
using System.ComponentModel;
using MikuMikuMoving;

namespace MikuMikuMoving
{
    /// <summary>
    /// Modal export form; every value it reads at export time comes from its own controls, the
    /// lastframe field and the Controller passed in.
    /// </summary>
    internal class ExportMotionDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set once in the constructor; supplies the active object, the timeline length, the
        /// sequence panel and the persisted settings (OutputMotionFileType, RecentVmdFolders).
        /// </summary>
        SystemController Controller;

        /// <summary>
        /// InitializeComponent must run first, because every control touched below, and every event
        /// handler wiring, is created there.
        /// </summary>
        public ExportMotionDialog(SystemController _controller)
        {
            this.InitializeComponent();
            this.Controller = _controller;
            this.startSpinEditor.Enabled = this.motionFileTypeRadioGroup.SelectedIndex != 0;
            this.endSpinEditor.Enabled = this.motionFileTypeRadioGroup.SelectedIndex != 0;
            // Snapshot of the timeline end, used by okButton_Click as the end of the whole-range
            // export.
            this.lastframe = Controller.LastFrame;

            // With no frames there is nothing to export, so the dialog warns, hides itself and
            // returns before the tree is built, leaving the tree empty.
            if (lastframe <= 0)
            {
                MessageBox.Show(this.Parent, Resources.LastFrameExceptionMessage,
                    Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Hide();
                return;
            }

            // The integrate option is used only by the VMD branch of okButton_Click, so it is
            // enabled only for item 1; mvdFileRadioButton_ToggleStateChanged repeats this rule
            // when the type changes.
            this.integrateCheckBox.Enabled = this.motionFileTypeRadioGroup.SelectedIndex == 1;

            // Only a Character gets a tree; for any other active object the tree stays empty, so
            // pressing OK reports that nothing is selected.
            if (Controller.ActiveObject as Character != null)
            {
                Character ch = Controller.ActiveObject as Character;
                // Later edits to the path keep this in step through outputFileTextBox_TextChanged.
                this.okButton.Enabled = !string.IsNullOrEmpty(this.outputFileTextBox.Text);
                // Clamps into the end editor's bounds (MaxValue 99999999 from
                // InitializeComponent), e.g. a LastFrame of 120000000 becomes 99999999; the field
                // itself is clamped, so the whole-range export also ends there.
                if (lastframe < (long)this.endSpinEditor.Properties.MinValue)
                {
                    lastframe = (long)this.endSpinEditor.Properties.MinValue;
                }
                else if (lastframe > (long)this.endSpinEditor.Properties.MaxValue)
                {
                    lastframe = (long)this.endSpinEditor.Properties.MaxValue;
                }
                this.endSpinEditor.Value = lastframe;

                // Restores the last used format. When this changes the index, SelectedIndexChanged
                // runs mvdFileRadioButton_ToggleStateChanged, which also resets the integrate
                // checkbox's enabled state.
                switch (Controller.settings.OutputMotionFileType)
                {
                    case OutputMotionFileType.VMD:
                        motionFileTypeRadioGroup.SelectedIndex = 1;
                        break;
                    case OutputMotionFileType.MVD:
                        motionFileTypeRadioGroup.SelectedIndex = 0;
                        break;
                }

                // The image order 0 folder, 1 bone, 2 morph matches the ImageIndex and
                // second-column values given to the nodes below; this list replaces imageList1 set
                // in InitializeComponent.
                ImageList imageList = new ImageList();
                imageList.Images.Add(Resources.Folder_s);
                imageList.Images.Add(Resources.DispBoneMarker);
                imageList.Images.Add(Resources.Morphs_s);
                this.boneListTreeView.StateImageList = imageList;
                this.boneListTreeView.SelectImageList = imageList;
                bool isAllBonesChecked = true;
                // Every AppendNode below sits between BeginUnboundLoad and EndUnboundLoad, so the
                // tree is filled in one batch.
                this.boneListTreeView.BeginUnboundLoad();
                // 根ノードを作成
                var rootNode = boneListTreeView.AppendNode(new object[] { "All", 0, 0 }, null);
                // Only the panel's top-level tracks and one level of folder contents are shown;
                // bone tracks with a StageID other than 0 are skipped.
                foreach (SequenceControl sequenceControl in Controller.ActiveSequencePanel.SequenceControls)
                {
                    if (sequenceControl as BoneSequenceTrack != null && (sequenceControl as BoneSequenceTrack).StageID == 0)
                    {
                        // The PmxBone object is stored in the third column so okButton_Click can
                        // read its Index; the row starts checked when the track is selected in the
                        // panel.
                        var node = this.boneListTreeView.AppendNode(new object[] { ch.Bones[(sequenceControl as BoneSequenceTrack).BoneIndex].DisplayName, 1, ch.Bones[(sequenceControl as BoneSequenceTrack).BoneIndex] }, rootNode);
                        node.ImageIndex = 1;
                        node.Checked = (sequenceControl as BoneSequenceTrack).Selected;
                        isAllBonesChecked &= (sequenceControl as BoneSequenceTrack).Selected;
                    }
                    else if (sequenceControl as CharacterPropertySequenceTrack != null)
                    {
                        // The int 1 in the third column is the marker that okButton_Click turns
                        // into isPropertySelected.
                        var node = this.boneListTreeView.AppendNode(new object[] { sequenceControl.DisplayName, 1, 1 }, rootNode);
                        node.ImageIndex = 1;
                        node.Checked = (sequenceControl as CharacterPropertySequenceTrack).Selected;
                        isAllBonesChecked &= (sequenceControl as CharacterPropertySequenceTrack).Selected;
                    }
                    else if (sequenceControl as MorphSequenceTrack != null)
                    {
                        // Stores the PmxMorph so okButton_Click can read its Index.
                        var node = this.boneListTreeView.AppendNode(new object[] { ch.modelfile.Morphs[(sequenceControl as MorphSequenceTrack).MorphIndex].DisplayName, 2, ch.modelfile.Morphs[(sequenceControl as MorphSequenceTrack).MorphIndex] }, rootNode);
                        node.ImageIndex = 2;
                        node.Checked = (sequenceControl as MorphSequenceTrack).Selected;
                        isAllBonesChecked &= (sequenceControl as MorphSequenceTrack).Selected;
                    }
                    else if (sequenceControl as SequenceFolder != null)
                    {
                        // checkcount only decides whether the folder opens expanded;
                        // isAllFolderBonesChecked decides its check mark.
                        int checkcount = 0;
                        bool isAllFolderBonesChecked = true;
                        // The int 0 marker tells okButton_Click to look inside this row at its
                        // children instead of using the row itself; inside a folder only stage-0
                        // bone tracks and morph tracks are listed.
                        var folderNode = this.boneListTreeView.AppendNode(new object[] { sequenceControl.DisplayName, 0, 0 }, rootNode);
                        folderNode.ImageIndex = 0;
                        foreach (SequenceControl folderChildSequenceControl in (sequenceControl as SequenceFolder).Tracks)
                        {
                            if (folderChildSequenceControl as BoneSequenceTrack != null && (folderChildSequenceControl as BoneSequenceTrack).StageID == 0)
                            {
                                var node = this.boneListTreeView.AppendNode(new object[] { ch.Bones[(folderChildSequenceControl as BoneSequenceTrack).BoneIndex].DisplayName, 1, ch.Bones[(folderChildSequenceControl as BoneSequenceTrack).BoneIndex] }, folderNode);
                                node.ImageIndex = 1;
                                node.Checked = (folderChildSequenceControl as BoneSequenceTrack).Selected;
                                isAllFolderBonesChecked &= (folderChildSequenceControl as BoneSequenceTrack).Selected;
                                if ((folderChildSequenceControl as BoneSequenceTrack).Selected)
                                {
                                    checkcount++;
                                }
                            }
                            else if (folderChildSequenceControl as MorphSequenceTrack != null)
                            {
                                var node = this.boneListTreeView.AppendNode(new object[] { ch.modelfile.Morphs[(folderChildSequenceControl as MorphSequenceTrack).MorphIndex].DisplayName, 2, ch.modelfile.Morphs[(folderChildSequenceControl as MorphSequenceTrack).MorphIndex] }, folderNode);
                                node.ImageIndex = 2;
                                node.Checked = (folderChildSequenceControl as MorphSequenceTrack).Selected;
                                isAllFolderBonesChecked &= (folderChildSequenceControl as MorphSequenceTrack).Selected;
                                if ((folderChildSequenceControl as MorphSequenceTrack).Selected)
                                {
                                    checkcount++;
                                }
                            }
                        }
                        // A folder is checked only if all its listed children are selected; an
                        // empty folder ends up checked because the flag starts true.
                        folderNode.Checked = isAllFolderBonesChecked;
                        folderNode.Expanded = checkcount > 0;
                        isAllBonesChecked &= isAllFolderBonesChecked;
                    }
                }
                // The root is checked only if every top-level row and every folder was fully
                // selected.
                rootNode.Checked = isAllBonesChecked;
                rootNode.Expanded = true;
                this.boneListTreeView.EndUnboundLoad();
            }
        }

        /// <summary>
        /// Moving focus first makes the focused editor commit its value; leaving outputFileTextBox
        /// runs outputFileTextBox_Leave, which may append the extension before the path is read
        /// below.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.SelectNextControl(this.ActiveControl, true, true, true, true);
            bool isPropertySelected = false;
            // Used as index sets keyed by PmxBone.Index and PmxMorph.Index; the VMD branch matches
            // these keys against the stage loop counters of motiondata and morphdata.
            Dictionary<int, bool> selectedPmxBoneList = new Dictionary<int, bool>();
            Dictionary<int, bool> selectedPmxMorphList = new Dictionary<int, bool>();

            // チェックボックスをチェックしたトラックをモーションファイルに吐き出す
            foreach (var parentNode in boneListTreeView.Nodes)
            {
                foreach (TreeListNode childNode in ((TreeListNode)parentNode).Nodes)
                {
                    // Column 2 is the object column: a PmxBone, a PmxMorph, or an int marker.
                    object obj = childNode.GetValue(2);
                    if (obj != null)
                    {
                        //Rootのノードは加算しない
                        if (obj is int && (Int32)obj == 0)
                        {
                            // フォルダならその中の子ノードをチェック
                            foreach (TreeListNode folderChildNode in childNode.Nodes)
                            {
                                if (folderChildNode.Checked)
                                {
                                    object foldobj = folderChildNode.GetValue(2);
                                    // ContainsKey keeps each bone or morph index once even if it
                                    // is reached through more than one checked row.
                                    if (foldobj as PmxBone != null && !selectedPmxBoneList.ContainsKey((foldobj as PmxBone).Index))
                                    {
                                        selectedPmxBoneList.Add((foldobj as PmxBone).Index, true);
                                    }
                                    else if (foldobj as PmxMorph != null && !selectedPmxMorphList.ContainsKey((foldobj as PmxMorph).Index))
                                    {
                                        selectedPmxMorphList.Add((foldobj as PmxMorph).Index, true);
                                    }
                                    else if (foldobj is int && (Int32)foldobj == 1)
                                    {
                                        isPropertySelected = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside folders a row counts only when it is checked itself.
                            if (childNode.Checked)
                            {
                                if (obj as PmxBone != null && !selectedPmxBoneList.ContainsKey((obj as PmxBone).Index))
                                {
                                    selectedPmxBoneList.Add((obj as PmxBone).Index, true);
                                }
                                else if (obj as PmxMorph != null && !selectedPmxMorphList.ContainsKey((obj as PmxMorph).Index))
                                {
                                    selectedPmxMorphList.Add((obj as PmxMorph).Index, true);
                                }
                                else if (obj is int && (Int32)obj == 1)
                                {
                                    isPropertySelected = true;
                                }
                            }
                        }
                    }
                }
            }
            // With nothing checked the error is shown and the dialog stays open, with no file
            // written and no settings changed.
            if (selectedPmxBoneList.Count + selectedPmxMorphList.Count == 0 && !isPropertySelected)
            {
                MessageBox.Show(this,
                    Resources.NoSelectedBonesMessage,
                    Resources.ErrorCaption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
            else
            {
                long firstFrame;
                long lastFrame;
                // Item 0 means the whole timeline, 0 to lastframe; otherwise the two spin editors
                // give an inclusive range.
                if (this.keyframeRangeRadioGroup.SelectedIndex == 0)
                {
                    firstFrame = 0;
                    lastFrame = lastframe;
                }
                else
                {
                    firstFrame = (long)startSpinEditor.Value;
                    lastFrame = (long)endSpinEditor.Value;
                }

                // Item 0 is MVD. The chosen format is stored in settings before writing, so the
                // next dialog restores it.
                if (this.motionFileTypeRadioGroup.SelectedIndex == 0)
                {
                    Controller.settings.OutputMotionFileType = OutputMotionFileType.MVD;
                    // FileMode.Create replaces an existing file without asking; only the browse
                    // dialog prompts about overwriting.
                    using (var stream = new System.IO.FileStream(outputFileTextBox.Text, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        List<ModelObject> objs = new List<ModelObject>();
                        objs.Add(Controller.ActiveObject);
                        // The selection sets and frame range are handed over unchanged, together
                        // with a one-item list holding the active object.
                        MvdFile.SaveMvdFile(stream, objs, selectedPmxBoneList, selectedPmxMorphList, firstFrame, lastFrame);
                    }
                }
                else
                {
                    Character ch = Controller.ActiveObject as Character;
                    // From here on the VMD path reads the character's current MotionSequence and
                    // fills exportMotionDataList and exportMorphDataList.
                    Controller.settings.OutputMotionFileType = OutputMotionFileType.VMD;
                    bool integrateAnimations = this.integrateCheckBox.Checked;

                    List<MotionFrameData> slct_motionDataList = new List<MotionFrameData>();
                    List<MorphFrameData> slct_morphDataList = new List<MorphFrameData>();

                    List<MotionFrameData> exportMotionDataList = new List<MotionFrameData>();
                    List<MorphFrameData> exportMorphDataList = new List<MorphFrameData>();

                    MotionSequence motionseq = ch.CurrentSequence as MotionSequence;
                    // Set only by the non-integrated branch, so the layer confirmation below never
                    // appears when integrating.
                    bool hasExceptIndepentSequence = false;
                    // Integrating evaluates the sequence at every frame of the range and records
                    // one key per frame for each selected bone and morph, instead of copying the
                    // stored keyframes.
                    if (integrateAnimations)
                    {
                        // One list per stage, so each stage's samples can be rescaled and appended
                        // as a group below.
                        List<MotionFrameData>[] fullsequencedata = new List<MotionFrameData>[motionseq.motiondata.Length];
                        for (int i = 0; i < motionseq.motiondata.Length; ++i)
                        { fullsequencedata[i] = new List<MotionFrameData>(); }

                        List<MorphFrameData>[] fullmorphdata = new List<MorphFrameData>[motionseq.morphdata.Length];
                        for (int i = 0; i < motionseq.morphdata.Length; ++i)
                        { fullmorphdata[i] = new List<MorphFrameData>(); }

                        // Frames before 0 are skipped. SaveVmdFile shifts the output frames so
                        // the range starts at 0; for example, a range of 100..130 is written as
                        // frames 0..30.
                        for (long frame = firstFrame; frame <= lastFrame; frame++)
                        {
                            if (frame >= 0)
                            {
                                // The pose values read in the loops below are taken after these
                                // two calls for the current frame.
                                motionseq.MotionWithTemp(frame, null);
                                ch.MotionBeforePhysics(0.0f);
                                for (int stage = 0; stage < motionseq.motiondata.Length; stage++)
                                {
                                    // The stage index is looked up directly in the bone index set,
                                    // so stage n is exported under ch.Bones[n].Name.
                                    if (selectedPmxBoneList.ContainsKey(stage))
                                    {
                                        MotionFrameData mfdata = new MotionFrameData(ch.Bones[stage].Name, 0, frame, motionseq.motionvalues[stage].Move, motionseq.motionvalues[stage].Quaternion, false, true);
                                        fullsequencedata[stage].Add(mfdata);
                                    }
                                }
                                for (int stage = 0; stage < motionseq.morphdata.Length; stage++)
                                {
                                    if (selectedPmxMorphList.ContainsKey(stage))
                                    {
                                        // Each baked morph sample takes the name of
                                        // ch.modelfile.Morphs[stage] and the value in
                                        // morphvalues[stage].
                                        MorphFrameData mfdata = new MorphFrameData(ch.modelfile.Morphs[stage].Name, frame, motionseq.morphvalues[stage]);
                                        fullmorphdata[stage].Add(mfdata);
                                    }
                                }
                            }
                        }
                        // At a project FPS other than 30 each stage list gets the factor 30/FPS,
                        // e.g. 60 fps gives 0.5 and 24 fps gives 1.25.
                        for (int stage = 0; stage < motionseq.motiondata.Length; stage++)
                        {
                            // If we're not using 30fps, we're modifying frame numbers.
                            if (SystemController.FPS != 30)
                                Sequencer.MultiplyTimeline(fullsequencedata[stage], 30f / (Single)SystemController.FPS);

                            for (int index = 0; index < fullsequencedata[stage].Count; index++)
                            { exportMotionDataList.Add(fullsequencedata[stage][index]); }
                        }
                        for (int stage = 0; stage < motionseq.morphdata.Length; stage++)
                        {
                            // If we're not using 30fps, we're modifying frame numbers.
                            if (SystemController.FPS != 30)
                                Sequencer.MultiplyTimeline(fullmorphdata[stage], 30f / (Single)SystemController.FPS);

                            for (int index = 0; index < fullmorphdata[stage].Count; index++)
                            { exportMorphDataList.Add(fullmorphdata[stage][index]); }
                        }
                    }
                    else
                    {
                        // stage0以外が独立ステージなら処理を抜ける
                        for (int stage = 0; stage < motionseq.motiondata.Length; stage++)
                        {
                            // A stage with more than one entry in motiondata[stage] has data
                            // beyond entry 0, which is the only entry exported below; any such
                            // stage triggers the confirmation before saving.
                            hasExceptIndepentSequence |= (motionseq.motiondata[stage].Count > 1);

                            // ボーンモーションデータ
                            slct_motionDataList.Clear();
                            // Only the keyframes of entry 0 of each stage are considered, with
                            // both range ends inclusive.
                            for (int index = 0; index < motionseq.motiondata[stage][0].Count; index++)
                            {
                                // The range test uses the original frame numbers. As in baking mode,
                                // SaveVmdFile shifts these keyframes by firstFrame.
                                if (selectedPmxBoneList.ContainsKey(stage) && motionseq.motiondata[stage][0][index].frameNumber >= firstFrame && motionseq.motiondata[stage][0][index].frameNumber <= lastFrame)
                                {
                                    // The bone name is assigned on the element of the sequence's
                                    // own data before it is added to the export list.
                                    motionseq.motiondata[stage][0][index].boneName = ch.Bones[stage].Name;
                                    slct_motionDataList.Add(motionseq.motiondata[stage][0][index]);
                                }
                            }
                            // If we're not using 30fps, we're modifying frame numbers.
                            if (SystemController.FPS != 30)
                                Sequencer.MultiplyTimeline(slct_motionDataList, 30f / (Single)SystemController.FPS);

                            for (int index = 0; index < slct_motionDataList.Count; index++)
                            { exportMotionDataList.Add(slct_motionDataList[index]); }
                        }
                    }

                    // モーフ
                    for (int stage = 0; stage < motionseq.morphdata.Length; stage++)
                    {
                        slct_morphDataList.Clear();
                        for (int index = 0; index < motionseq.morphdata[stage].Count; index++)
                        {
                            // Same inclusive range test as for bones, applied to the morph
                            // keyframes of each selected stage.
                            if (selectedPmxMorphList.ContainsKey(stage) && motionseq.morphdata[stage][index].frameNumber >= firstFrame && motionseq.morphdata[stage][index].frameNumber <= lastFrame)
                            {
                                motionseq.morphdata[stage][index].boneName = ch.modelfile.Morphs[stage].Name;
                                slct_morphDataList.Add(motionseq.morphdata[stage][index]);
                            }
                        }
                        // If we're not using 30fps, we're modifying frame numbers.
                        if (SystemController.FPS != 30)
                            Sequencer.MultiplyTimeline(slct_morphDataList, 30f / (Single)SystemController.FPS);

                        for (int index = 0; index < slct_morphDataList.Count; index++)
                        { exportMorphDataList.Add(slct_morphDataList[index]); }
                    }

                    // Cancelling returns with the dialog still open and no file written;
                    // OutputMotionFileType has already been set to VMD by then.
                    if (hasExceptIndepentSequence)
                    {
                        if (MessageBox.Show(this,
                                Resources.VmdCompatibleMessage,
                                Resources.ComfirmCaption,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    // Stays null when the property row is unchecked, and is passed to SaveVmdFile
                    // as null in that case.
                    List<CharacterPropertyData> exportCharacterProperyDataList = null;
                    if (isPropertySelected)
                    {
                        // If the property track is checked, a copy of its whole data list is passed
                        // on, without the frame-range filter used for bones and morphs.
                        exportCharacterProperyDataList = new List<CharacterPropertyData>(ch.propSequence.propdatalist);
                        // If we're not using 30fps, we're modifying frame numbers.
                        if (SystemController.FPS != 30)
                            Sequencer.MultiplyTimeline(exportCharacterProperyDataList, 30f / (Single)SystemController.FPS);
                    }
                    // The keys above are in 30 fps frames, so the start frame is rescaled the same way.
                    if (SystemController.FPS != 30)
                        firstFrame = (int)Math.Round(firstFrame * (30f / (Single)SystemController.FPS), MidpointRounding.ToEven);
                    // At 60 fps a start of 101 becomes 101 × 0.5 = 50.5, which rounds to even as
                    // 50. The model name and IK list come from the character's model file.
                    VmdFile.SaveVmdFile(this.outputFileTextBox.Text, ch.modelfile.ModelName,
                    firstFrame, lastFrame, exportMotionDataList, exportMorphDataList, null, null, null, exportCharacterProperyDataList, ch.modelfile.IKList);
                }

                // The recent-folder list is kept most-recent-last: an existing entry is moved to
                // the end, and past ten entries the oldest at index 0 is dropped. A bare file name
                // yields an empty directory string, which the browse handler skips as the initial
                // folder.
                string outputDir = System.IO.Path.GetDirectoryName(this.outputFileTextBox.Text);
                if (Controller.settings.RecentVmdFolders.Contains(outputDir))
                {
                    Controller.settings.RecentVmdFolders.Remove(outputDir);
                }
                Controller.settings.RecentVmdFolders.Add(outputDir);
                if (Controller.settings.RecentVmdFolders.Count > 10)
                {
                    Controller.settings.RecentVmdFolders.RemoveAt(0);
                }
                // The success message shows the full output path before the dialog closes.
                MessageBox.Show(this,
                    this.outputFileTextBox.Text + Environment.NewLine + Resources.MotionFileSaveCompleteMessage,
                    Resources.CompleteCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Closed rather than hidden: under Mono a modal form that only hides leaves its owner disabled.
                Close();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is written or stored in settings on cancel.
            Close();
        }

        /// <summary>
        /// Opens a save dialog seeded from the current text and the recent folders; on OK the
        /// chosen name replaces the text, which re-enables the OK button through
        /// outputFileTextBox_TextChanged.
        /// </summary>
        private void outputFileTextBox_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.FileName = this.outputFileTextBox.Text;
                if (Controller.settings.RecentVmdFolders.Count > 0)
                {
                    // The last entry is the most recent one, because okButton_Click appends there;
                    // it is used only if it is non-empty and still exists.
                    if (!string.IsNullOrEmpty(Controller.settings.RecentVmdFolders[Controller.settings.RecentVmdFolders.Count - 1])
                        && System.IO.Directory.Exists(Controller.settings.RecentVmdFolders[Controller.settings.RecentVmdFolders.Count - 1]))
                    {
                        saveFileDialog.InitialDirectory = Controller.settings.RecentVmdFolders[Controller.settings.RecentVmdFolders.Count - 1];
                    }

                    // Every recent folder, oldest first, is offered as a shortcut in the dialog.
                    for (int i = 0; i < Controller.settings.RecentVmdFolders.Count; i++)
                    {
                        saveFileDialog.CustomPlaces.Add(Controller.settings.RecentVmdFolders[i]);
                    }
                }

                // Item 0 uses the MVD filter and anything else the VMD filter, matching the
                // branches in okButton_Click.
                if (this.motionFileTypeRadioGroup.SelectedIndex == 0)
                {
                    saveFileDialog.Filter = Resources.MvdFileFilter;
                }
                else
                {
                    saveFileDialog.Filter = Resources.VmdFileFilter;
                }

                saveFileDialog.OverwritePrompt = true;
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    outputFileTextBox.Text = saveFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Rewrites the extension of a path that already has one to match the new type. A path
        /// without an extension is left alone and gets one later in outputFileTextBox_Leave.
        /// </summary>
        private void mvdFileRadioButton_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!string.IsNullOrEmpty(outputFileTextBox.Text) && !string.IsNullOrEmpty(IoPath.GetExtension(this.outputFileTextBox.Text)))
            {
                string path = "";
                if (!string.IsNullOrEmpty(IoPath.GetDirectoryName(outputFileTextBox.Text)))
                {
                    // For a file directly under a root, e.g. "C:\a.vmd", the directory is "C:\",
                    // which already ends in a separator. For "C:\motions\walk.vmd" the result is
                    // "C:\motions\" + "walk" + ".mvd". A bare "walk.vmd" has no directory and
                    // becomes "walk.mvd".
                    if (IoPath.GetPathRoot(outputFileTextBox.Text) == IoPath.GetDirectoryName(outputFileTextBox.Text))
                    {
                        path = IoPath.GetDirectoryName(outputFileTextBox.Text);
                    }
                    else
                    {
                        path = IoPath.GetDirectoryName(outputFileTextBox.Text) + @"\";
                    }
                }
                outputFileTextBox.Text = path + IoPath.GetFileNameWithoutExtension(outputFileTextBox.Text);
                if (this.motionFileTypeRadioGroup.SelectedIndex == 0)
                {
                    this.outputFileTextBox.Text += ".mvd";
                }
                else
                {
                    this.outputFileTextBox.Text += ".vmd";
                }
            }
            // Runs even when the path was left untouched, so the checkbox always follows the
            // selected type.
            this.integrateCheckBox.Enabled = this.motionFileTypeRadioGroup.SelectedIndex == 1;
        }

        /// <summary>
        /// The spin editors and the hyphen between them are usable only for the custom range (any
        /// item but 0).
        /// </summary>
        private void rangeRadioButton_ToggleStateChanged(object sender, EventArgs args)
        {
            this.startSpinEditor.Enabled = keyframeRangeRadioGroup.SelectedIndex != 0;
            this.endSpinEditor.Enabled = keyframeRangeRadioGroup.SelectedIndex != 0;
            this.hyphenLabel.Enabled = keyframeRangeRadioGroup.SelectedIndex != 0;
        }

        private void outputFileTextBox_TextChanged(object sender, EventArgs e)
        {
            // Wired to EditValueChanged, so every edit, including changes made by the other
            // handlers, updates the button.
            okButton.Enabled = !string.IsNullOrEmpty(outputFileTextBox.Text);
        }

        /// <summary>
        /// Appends the extension for the current type when the user typed a name without one;
        /// okButton_Click triggers this by moving focus.
        /// </summary>
        private void outputFileTextBox_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(outputFileTextBox.Text) && string.IsNullOrEmpty(IoPath.GetExtension(outputFileTextBox.Text)))
            {
                if (this.motionFileTypeRadioGroup.SelectedIndex == 0)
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
        /// Keeps start not above end: start 50 with end 40 moves end to 51. Setting end then runs
        /// endSpinEditor_ValueChanged, which finds the order valid and changes nothing.
        /// </summary>
        private void startSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (this.startSpinEditor.Value > this.endSpinEditor.Value)
            {
                this.endSpinEditor.Value = this.startSpinEditor.Value + decimal.One;
            }
        }

        /// <summary>
        /// Pulls start down to one below end, e.g. end 20 with start 30 gives start 19. An end of 0
        /// sets start to 0 instead of -1.
        /// </summary>
        private void endSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (this.startSpinEditor.Value > this.endSpinEditor.Value)
            {
                if (this.endSpinEditor.Value == decimal.Zero)
                {
                    this.startSpinEditor.Value = decimal.Zero;
                }
                else
                {
                    this.startSpinEditor.Value = this.endSpinEditor.Value - decimal.One;
                }
            }
        }
        /// <summary>
        /// Checking a row checks its whole subtree. Unchecking clears its subtree and every
        /// ancestor, so a folder or the root is never left checked over an unchecked child;
        /// checking the last child does not re-check the parents.
        /// </summary>
        private void boneListTreeView_AfterCheckNode(object sender, NodeEventArgs e)
        {
            var node = e.Node;
            if (node.Checked)
            {
                CheckChildNode(node, true);
            }
            else
            {
                CheckChildNode(node, false);
                CheckParentNode(node, false);
            }
        }

        /// <summary>
        /// 親ノードを含むすべての子ノードをチェック状態を一致させる
        /// </summary>
        /// <param name="node"></param>
        /// <param name="check"></param>
        private void CheckChildNode(TreeListNode node, bool check)
        {
            // The node itself is set first, then each child recursively, depth first; the tree
            // here is at most three levels deep (root, folder, track).
            node.Checked = check;
            foreach (TreeListNode childNode in node.Nodes)
            {
                CheckChildNode(childNode, check);
            }
        }

        /// <summary>
        /// Walks up from the node's parent to the root, setting each ancestor; the node itself is
        /// not changed.
        /// </summary>
        private void CheckParentNode(TreeListNode node, bool check)
        {
            if (node.ParentNode != null)
            {
                node.ParentNode.Checked = check;
                CheckParentNode(node.ParentNode, check);
            }
        }

        /// <summary>
        /// The components container owns imageList1, so disposing it releases that list along with
        /// the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls, loads localized text and layout from the form's
        /// resources, and wires every event handler the rest of the class relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportMotionDialog));
            this.outputFileTextBox = new DevExpress.XtraEditors.ButtonEdit();
            this.outputFileLabel = new DevExpress.XtraEditors.LabelControl();
            this.motionFileTypeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.integrateCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.exportSettingsGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.hyphenLabel = new DevExpress.XtraEditors.LabelControl();
            this.endSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.startSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.keyframeRangeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.boneListTreeView = new DevExpress.XtraTreeList.TreeList();
            this.boneNameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageIndexColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.objectColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.motionFileTypeRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integrateCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportSettingsGroupControl)).BeginInit();
            this.exportSettingsGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyframeRangeRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneListTreeView)).BeginInit();
            this.SuspendLayout();
            // 
            // outputFileTextBox
            // 
            resources.ApplyResources(this.outputFileTextBox, "outputFileTextBox");
            this.outputFileTextBox.Name = "outputFileTextBox";
            this.outputFileTextBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.outputFileTextBox.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.outputFileTextBox_ButtonClick);
            this.outputFileTextBox.EditValueChanged += new System.EventHandler(this.outputFileTextBox_TextChanged);
            this.outputFileTextBox.Leave += new System.EventHandler(this.outputFileTextBox_Leave);
            // 
            // outputFileLabel
            // 
            resources.ApplyResources(this.outputFileLabel, "outputFileLabel");
            this.outputFileLabel.Name = "outputFileLabel";
            // 
            // motionFileTypeRadioGroup
            // 
            resources.ApplyResources(this.motionFileTypeRadioGroup, "motionFileTypeRadioGroup");
            this.motionFileTypeRadioGroup.Name = "motionFileTypeRadioGroup";
            this.motionFileTypeRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("motionFileTypeRadioGroup.Properties.Appearance.BackColor")));
            this.motionFileTypeRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.motionFileTypeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.motionFileTypeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("motionFileTypeRadioGroup.Properties.Items"), resources.GetString("motionFileTypeRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("motionFileTypeRadioGroup.Properties.Items2"), resources.GetString("motionFileTypeRadioGroup.Properties.Items3"))});
            this.motionFileTypeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.mvdFileRadioButton_ToggleStateChanged);
            // 
            // groupControl1
            // 
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Controls.Add(this.integrateCheckBox);
            this.groupControl1.Controls.Add(this.motionFileTypeRadioGroup);
            this.groupControl1.Name = "groupControl1";
            // 
            // integrateCheckBox
            // 
            resources.ApplyResources(this.integrateCheckBox, "integrateCheckBox");
            this.integrateCheckBox.Name = "integrateCheckBox";
            this.integrateCheckBox.Properties.Caption = resources.GetString("integrateCheckBox.Properties.Caption");
            // 
            // exportSettingsGroupControl
            // 
            resources.ApplyResources(this.exportSettingsGroupControl, "exportSettingsGroupControl");
            this.exportSettingsGroupControl.Controls.Add(this.hyphenLabel);
            this.exportSettingsGroupControl.Controls.Add(this.endSpinEditor);
            this.exportSettingsGroupControl.Controls.Add(this.startSpinEditor);
            this.exportSettingsGroupControl.Controls.Add(this.keyframeRangeRadioGroup);
            this.exportSettingsGroupControl.Name = "exportSettingsGroupControl";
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
            this.endSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("endSpinEditor.Properties.Buttons"))))});
            this.endSpinEditor.Properties.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.endSpinEditor.Properties.IsFloatValue = false;
            this.endSpinEditor.Properties.Mask.EditMask = resources.GetString("endSpinEditor.Properties.Mask.EditMask");
            this.endSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.endSpinEditor.EditValueChanged += new System.EventHandler(this.endSpinEditor_ValueChanged);
            // 
            // startSpinEditor
            // 
            resources.ApplyResources(this.startSpinEditor, "startSpinEditor");
            this.startSpinEditor.Name = "startSpinEditor";
            this.startSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("startSpinEditor.Properties.Buttons"))))});
            this.startSpinEditor.Properties.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.startSpinEditor.Properties.IsFloatValue = false;
            this.startSpinEditor.Properties.Mask.EditMask = resources.GetString("startSpinEditor.Properties.Mask.EditMask");
            this.startSpinEditor.Properties.MaxValue = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.startSpinEditor.EditValueChanged += new System.EventHandler(this.startSpinEditor_ValueChanged);
            // 
            // keyframeRangeRadioGroup
            // 
            resources.ApplyResources(this.keyframeRangeRadioGroup, "keyframeRangeRadioGroup");
            this.keyframeRangeRadioGroup.Name = "keyframeRangeRadioGroup";
            this.keyframeRangeRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("keyframeRangeRadioGroup.Properties.Appearance.BackColor")));
            this.keyframeRangeRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.keyframeRangeRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.keyframeRangeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("keyframeRangeRadioGroup.Properties.Items"), resources.GetString("keyframeRangeRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("keyframeRangeRadioGroup.Properties.Items2"), resources.GetString("keyframeRangeRadioGroup.Properties.Items3"))});
            this.keyframeRangeRadioGroup.SelectedIndexChanged += new System.EventHandler(this.rangeRadioButton_ToggleStateChanged);
            // 
            // boneListTreeView
            // 
            resources.ApplyResources(this.boneListTreeView, "boneListTreeView");
            this.boneListTreeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.boneNameColumn,
            this.imageIndexColumn,
            this.objectColumn});
            this.boneListTreeView.ImageIndexFieldName = "";
            this.boneListTreeView.KeyFieldName = "";
            this.boneListTreeView.Name = "boneListTreeView";
            this.boneListTreeView.OptionsView.ShowCheckBoxes = true;
            this.boneListTreeView.SelectImageList = this.imageList1;
            this.boneListTreeView.StateImageList = this.imageList1;
            boneListTreeView.AfterCheckNode += boneListTreeView_AfterCheckNode;
            // 
            // boneNameColumn
            // 
            resources.ApplyResources(this.boneNameColumn, "boneNameColumn");
            this.boneNameColumn.FieldName = "Name";
            this.boneNameColumn.Name = "boneNameColumn";
            this.boneNameColumn.OptionsColumn.AllowEdit = false;
            this.boneNameColumn.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            // 
            // imageIndexColumn
            // 
            resources.ApplyResources(this.imageIndexColumn, "imageIndexColumn");
            this.imageIndexColumn.FieldName = "ImageIndex";
            this.imageIndexColumn.Name = "imageIndexColumn";
            this.imageIndexColumn.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Integer;
            // 
            // objectColumn
            // 
            resources.ApplyResources(this.objectColumn, "objectColumn");
            this.objectColumn.FieldName = "Object";
            this.objectColumn.Name = "objectColumn";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // The resx holds no image stream, so the list is empty here; the constructor sets its own images.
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
            // ExportMotionDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.boneListTreeView);
            this.Controls.Add(this.exportSettingsGroupControl);
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.outputFileLabel);
            this.Controls.Add(this.outputFileTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportMotionDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.motionFileTypeRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.integrateCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportSettingsGroupControl)).EndInit();
            this.exportSettingsGroupControl.ResumeLayout(false);
            this.exportSettingsGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyframeRangeRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneListTreeView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Container for components that need disposal with the form, such as imageList1.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.ButtonEdit outputFileTextBox;
        private DevExpress.XtraEditors.LabelControl outputFileLabel;
        /// <summary>
        /// Item 0 is MVD and item 1 is VMD, as read by the constructor, okButton_Click and the
        /// extension handlers.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup motionFileTypeRadioGroup;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        /// <summary>
        /// Read only by the VMD branch of okButton_Click, where it switches to per-frame
        /// integration.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit integrateCheckBox;
        private DevExpress.XtraEditors.GroupControl exportSettingsGroupControl;
        private DevExpress.XtraEditors.LabelControl hyphenLabel;
        private DevExpress.XtraEditors.SpinEdit endSpinEditor;
        private DevExpress.XtraEditors.SpinEdit startSpinEditor;
        /// <summary>
        /// Item 0 exports 0 to lastframe; item 1 uses the two spin editors.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup keyframeRangeRadioGroup;
        /// <summary>
        /// Its three unbound columns hold the display name, the image index and the object
        /// described in the constructor.
        /// </summary>
        private TreeList boneListTreeView;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraTreeList.Columns.TreeListColumn boneNameColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn imageIndexColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn objectColumn;
        /// <summary>
        /// Filled from resources here, but the constructor assigns its own image list to the tree
        /// in its place.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Clamped timeline end taken in the constructor; okButton_Click reads it for the
        /// whole-range export.
        /// </summary>
        private long lastframe;
    }
}
