/*
 * Lists the active character's bone and morph tracks from the active sequence panel as a checkable
 * tree and writes the checked ones to a pose file. The constructor builds the tree under a single
 * "All" root, with top-level tracks and folders as its children and each folder's tracks below the
 * folder. Each node's record holds a display name, an image index and either the PmxBone or
 * PmxMorph it stands for, or the int 0 for the root and folders. The check handlers keep parent
 * and child check marks consistent. On OK the tree is walked, the checked indices go to
 * VpdFile.SaveVpdFile, and the output folder is added to a recent-folders list capped at ten.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace MikuMikuMoving
{
    class ExportPoseDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Supplies ActiveObject, ActiveSequencePanel and settings, which are read both while
        /// building the tree and when saving.
        /// </summary>
        SystemController Controller;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.ButtonEdit outputFileTextBox;
        private DevExpress.XtraEditors.LabelControl outputFileLabel;
        private DevExpress.XtraTreeList.TreeList boneListTreeView;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraTreeList.Columns.TreeListColumn nameColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn imageColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn objectColumn;

        public ExportPoseDialog(SystemController _controller)
        {
            InitializeComponent();
            Controller = _controller;
            // When the active object is not a Character the tree stays empty, so pressing OK finds
            // nothing checked and shows the warning.
            if (Controller.ActiveObject is Character)
            {
                Character character = Controller.ActiveObject as Character;
                // Uses the same rule as outputFileTextBox_TextChanged: OK is enabled only while a
                // path is present.
                okButton.Enabled = !string.IsNullOrEmpty(outputFileTextBox.Text);

                // The order of the images sets the indices: 0 is a folder, 1 a bone and 2 a morph,
                // matching the ImageIndex values and the second record column used below.
                ImageList list = new ImageList();
                list.Images.Add(Properties.Resources.Folder_s);
                list.Images.Add(Properties.Resources.DispBoneMarker);
                list.Images.Add(Properties.Resources.Morphs_s);
                boneListTreeView.StateImageList = list;
                boneListTreeView.SelectImageList = list;
                DevExpress.XtraTreeList.Nodes.TreeListNode node;
                DevExpress.XtraTreeList.Nodes.TreeListNode pnode;

                int count;
                // Starts true and is ANDed with every listed track's Selected state, so the root
                // ends up checked only when all tracks are selected; with no tracks it stays true.
                bool check = true;

                boneListTreeView.BeginUnboundLoad();

                // Record columns are name, image index and object; the root's object is 0, the
                // same marker used for folders, so okButton_Click treats it like a folder.
                node = boneListTreeView.AppendNode(
                    new object[] { "All", 0, 0}, null);

                foreach (SequenceControl sc in Controller.ActiveSequencePanel.SequenceControls)
                {
                    // Only bone tracks whose StageID is 0 are listed; bone tracks with any other
                    // StageID are skipped.
                    if (sc is BoneSequenceTrack && (sc as BoneSequenceTrack).StageID == 0)
                    {
                        pnode = boneListTreeView.AppendNode(
                            new object[] { character.Bones[(sc as BoneSequenceTrack).BoneIndex].DisplayName, 1, character.Bones[(sc as BoneSequenceTrack).BoneIndex]}, node);
                        pnode.ImageIndex = 1;
                        pnode.Checked = (sc as BoneSequenceTrack).Selected;
                        check &= (sc as BoneSequenceTrack).Selected;
                    }
                    else if (sc is MorphSequenceTrack)
                    {
                        pnode = boneListTreeView.AppendNode(
                            new object[] { character.modelfile.Morphs[(sc as MorphSequenceTrack).MorphIndex].DisplayName, 2, character.modelfile.Morphs[(sc as MorphSequenceTrack).MorphIndex] }, node);
                        pnode.ImageIndex = 2;
                        pnode.Checked = (sc as MorphSequenceTrack).Selected;
                        check &= (sc as MorphSequenceTrack).Selected;
                    }
                    else if (sc is SequenceFolder)
                    {
                        // f works like check but for one folder, and count tallies its selected
                        // children. For example, 3 tracks with 1 selected gives f false and count
                        // 1, so the folder is unchecked but expanded; an empty folder is checked
                        // and collapsed.
                        count = 0;
                        bool f = true;
                        pnode = boneListTreeView.AppendNode(new object[] { sc.DisplayName, 0 , 0}, node);
                        pnode.ImageIndex = 0;
                        foreach (SequenceControl csc in (sc as SequenceFolder).Tracks)
                        {
                            if (csc is BoneSequenceTrack && (csc as BoneSequenceTrack).StageID == 0)
                            {
                                DevExpress.XtraTreeList.Nodes.TreeListNode n = boneListTreeView.AppendNode(
                                    new object[] { character.Bones[(csc as BoneSequenceTrack).BoneIndex].DisplayName, 1, character.Bones[(csc as BoneSequenceTrack).BoneIndex] }, pnode);
                                n.ImageIndex = 1;
                                n.Checked = (csc as BoneSequenceTrack).Selected;
                                f &= (csc as BoneSequenceTrack).Selected;
                                if ((csc as BoneSequenceTrack).Selected) count++;
                            }
                            else if (csc is MorphSequenceTrack)
                            {
                                DevExpress.XtraTreeList.Nodes.TreeListNode n = boneListTreeView.AppendNode(
                                    new object[] { character.modelfile.Morphs[(csc as MorphSequenceTrack).MorphIndex].DisplayName, 2, character.modelfile.Morphs[(csc as MorphSequenceTrack).MorphIndex] }, pnode);
                                n.ImageIndex = 2;
                                n.Checked = (csc as MorphSequenceTrack).Selected;
                                f &= (csc as MorphSequenceTrack).Selected;
                                if ((csc as MorphSequenceTrack).Selected) count++;
                            }
                        }
                        pnode.Checked = f;
                        pnode.Expanded = count > 0;
                        // A folder that is not fully selected also leaves the root unchecked.
                        check &= f;
                    }
                }
                node.Checked = check;
                node.Expanded = true;

                boneListTreeView.EndUnboundLoad();
            }
        }

        /// <summary>
        /// Checking a node checks all its descendants but leaves its ancestors as they are, even if
        /// every sibling is now checked. Unchecking clears its descendants and every ancestor up to
        /// the root.
        /// </summary>
        void boneListTreeView_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = e.Node;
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

        void CheckChildNode(DevExpress.XtraTreeList.Nodes.TreeListNode node, bool check)
        {
            node.Checked = check;
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in node.Nodes)
            {
                CheckChildNode(n, check);
            }
        }

        /// <summary>
        /// Recurses upward until it reaches a node with no parent, so the root is always included.
        /// </summary>
        void CheckParentNode(DevExpress.XtraTreeList.Nodes.TreeListNode node, bool check)
        {
            if (node.ParentNode != null)
            {
                node.ParentNode.Checked = check;
                CheckParentNode(node.ParentNode, check);
            }
        }

        void okButton_Click(object sender, EventArgs e)
        {
            // Moving focus off the current control fires Leave on the path box if it had focus,
            // which appends ".vpd" before the path is read below.
            SelectNextControl(ActiveControl, true, true, true, true);
            // Used as sets keyed by Index, with every value true; the ContainsKey checks keep Add
            // from throwing when the same bone or morph appears twice.
            Dictionary<int, bool> bones = new Dictionary<int, bool>();
            Dictionary<int, bool> morphs = new Dictionary<int, bool>();
            // Only the root's children and the children of folders are inspected; the root's own
            // check mark is ignored.
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in boneListTreeView.Nodes)
            {
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode nn in n.Nodes)
                {
                    ArrayList nr;
                    nr = boneListTreeView.GetDataRecordByNode(nn) as ArrayList;
                    if (nr != null && nr[2] != null)
                    {
                        // Folder nodes are never exported themselves, and their own check mark is
                        // ignored. Each child counts by its own mark, so one checked child of an
                        // unchecked folder is still saved.
                        if (nr[2] is int && (int)nr[2] == 0)
                        {
                            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode nnn in nn.Nodes)
                            {
                                if (nnn.Checked)
                                {
                                    nr = boneListTreeView.GetDataRecordByNode(nnn) as ArrayList;
                                    if (nr[2] is PmxBone && !bones.ContainsKey((nr[2] as PmxBone).Index))
                                    {
                                        bones.Add((nr[2] as PmxBone).Index, true);
                                    }
                                    else if (nr[2] is PmxMorph && !morphs.ContainsKey((nr[2] as PmxMorph).Index))
                                    {
                                        morphs.Add((nr[2] as PmxMorph).Index, true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (nn.Checked)
                            {
                                if (nr[2] is PmxBone && !bones.ContainsKey((nr[2] as PmxBone).Index))
                                {
                                    bones.Add((nr[2] as PmxBone).Index, true);
                                }
                                else if (nr[2] is PmxMorph && !morphs.ContainsKey((nr[2] as PmxMorph).Index))
                                {
                                    morphs.Add((nr[2] as PmxMorph).Index, true);
                                }
                            }
                        }
                    }
                }
            }
            // When nothing is checked a warning is shown and the dialog stays open, so the user
            // can change the selection.
            if (bones.Count + morphs.Count == 0)
            {
                MessageBox.Show(this, Properties.Resources.NoSelectedBonesMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                VpdFile.SaveVpdFile(outputFileTextBox.Text, Controller.ActiveObject, bones, morphs);

                // A folder is appended only if it is not already in the list, and a folder already
                // present is not moved. When the list passes 10 entries, the oldest at index 0 is
                // dropped; for example, 10 entries plus a new folder gives 11, then the first is
                // removed.
                string folder = Path.GetDirectoryName(outputFileTextBox.Text);
                if (!Controller.settings.RecentVpdFolders.Contains(folder))
                    Controller.settings.RecentVpdFolders.Add(folder);
                if (Controller.settings.RecentVpdFolders.Count > 10)
                    Controller.settings.RecentVpdFolders.RemoveAt(0);

                MessageBox.Show(this, outputFileTextBox.Text + Environment.NewLine + Properties.Resources.PoseFileSaveCompleteMessage, Properties.Resources.CompleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Closed rather than hidden: under Mono a modal form that only hides leaves its owner
                // disabled. A modal form is not disposed by Close, so its state persists.
                this.Close();
            }
        }

        /// <summary>
        /// The designer also sets this button's DialogResult to Cancel, and CancelButton maps Esc
        /// to it.
        /// </summary>
        void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens in the most recent folder when that entry is non-empty and exists, and lists every
        /// recent folder as a custom place; OverwritePrompt asks before replacing an existing file.
        /// </summary>
        void outputFileTextBox_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Properties.Resources.PoseFileFilter;
                dialog.OverwritePrompt = true;
                if (Controller.settings.RecentVpdFolders.Count > 0)
                {
                    if (!string.IsNullOrEmpty(Controller.settings.RecentVpdFolders[Controller.settings.RecentVpdFolders.Count - 1]) && Directory.Exists(Controller.settings.RecentVpdFolders[Controller.settings.RecentVpdFolders.Count - 1]))
                        dialog.InitialDirectory = Controller.settings.RecentVpdFolders[Controller.settings.RecentVpdFolders.Count - 1];
                    for (int i = 0; i < Controller.settings.RecentVpdFolders.Count; i++)
                        dialog.CustomPlaces.Add(Controller.settings.RecentVpdFolders[i]);
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    outputFileTextBox.Text = dialog.FileName;
                }
            }
        }

        void outputFileTextBox_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrEmpty(outputFileTextBox.Text);
        }

        /// <summary>
        /// Only a path with no extension is changed, so "pose" becomes "pose.vpd" while "pose.txt"
        /// stays as it is. An empty box becomes ".vpd", which also enables OK.
        /// </summary>
        void outputFileTextBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Path.GetExtension(outputFileTextBox.Text)))
                outputFileTextBox.Text = outputFileTextBox.Text + ".vpd";
        }

        /// <summary>
        /// Disposes the designer's component container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires EditValueChanged, ButtonClick and Leave on the path box, plus AfterCheckNode, to
        /// the handlers above. It also sets the tree's columns to the Name, ImageIndex and object
        /// fields, in the order the constructor fills each node's record.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportPoseDialog));
            this.outputFileTextBox = new DevExpress.XtraEditors.ButtonEdit();
            this.outputFileLabel = new DevExpress.XtraEditors.LabelControl();
            this.boneListTreeView = new DevExpress.XtraTreeList.TreeList();
            this.nameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.imageColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.objectColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).BeginInit();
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
            // boneListTreeView
            // 
            resources.ApplyResources(this.boneListTreeView, "boneListTreeView");
            this.boneListTreeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.nameColumn,
            this.imageColumn,
            this.objectColumn});
            this.boneListTreeView.Name = "boneListTreeView";
            this.boneListTreeView.OptionsView.ShowCheckBoxes = true;
            this.boneListTreeView.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.boneListTreeView_AfterCheckNode);
            // 
            // nameColumn
            // 
            resources.ApplyResources(this.nameColumn, "nameColumn");
            this.nameColumn.FieldName = "Name";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.OptionsColumn.AllowEdit = false;
            this.nameColumn.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Image = Properties.Resources.ExportPose;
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
            // imageColumn
            // 
            resources.ApplyResources(this.imageColumn, "imageColumn");
            this.imageColumn.FieldName = "ImageIndex";
            this.imageColumn.Name = "imageColumn";
            // 
            // objectColumn
            // 
            resources.ApplyResources(this.objectColumn, "objectColumn");
            this.objectColumn.FieldName = "object";
            this.objectColumn.Name = "objectColumn";
            // 
            // ExportPoseDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.boneListTreeView);
            this.Controls.Add(this.outputFileLabel);
            this.Controls.Add(this.outputFileTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportPoseDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.outputFileTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneListTreeView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
