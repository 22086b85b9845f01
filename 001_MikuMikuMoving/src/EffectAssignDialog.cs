/*
 * Dialog for assigning shader effects to each character or accessory and to each of its materials,
 * and for choosing which post effects apply to the main screen. Initialize builds one shared
 * effect list (slot 0 no rendering, slot 1 default, then each shader EffectObject of the
 * controller). It then fills a two-level tree of object rows and material rows whose effect column
 * holds items from that list, and adds one checkbox per post effect. Edits go through OnUpdate,
 * which re-reads tree and checkboxes into ModelEffectAssign, MaterialEffectAssign and
 * PostEffectMainScreenList and raises Update. The o_ dictionaries keep the state as it stood when
 * Initialize finished, and the Updating flag stops handlers from reacting to values the code
 * writes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraTreeList.Nodes;

using DevExpress.XtraEditors;
using System.IO;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    class EffectAssignDialog : XtraForm
    {
        /// <summary>
        /// Raised only after the result dictionaries are rebuilt, so handlers can read them at
        /// once.
        /// </summary>
        public event ControlEventHandler Update;

        protected SystemController controller;
        /// <summary>
        /// Objects offered to the tree; only Character and Accessory entries get rows.
        /// </summary>
        protected List<ModelObject> ObjList;

        /// <summary>
        /// Every choice of the effect combo box; each item's LocalID equals its index here, and
        /// other methods reach no rendering and default through indexes 0 and 1.
        /// </summary>
        public List<EffectListItem> EffectList;

        /// <summary>
        /// Object ID to the effect of its row; null when the object's materials have differing
        /// effects.
        /// </summary>
        public Dictionary<int, EffectListItem> ModelEffectAssign;
        /// <summary>
        /// Object ID to material index to effect; an object with no materials gets no entry.
        /// </summary>
        public Dictionary<int, Dictionary<int, EffectListItem>> MaterialEffectAssign;
        public Dictionary<int, bool> PostEffectMainScreenList;

        /// <summary>
        /// Filled once at the end of Initialize and not touched by OnUpdate, so it keeps the
        /// opening state for the caller.
        /// </summary>
        public Dictionary<int, EffectListItem> o_ModelEffectAssign;
        public Dictionary<int, Dictionary<int, EffectListItem>> o_MaterialEffectAssign;
        public Dictionary<int, bool> o_PostEffectMainScreenList;

        /// <summary>
        /// True while code writes tree values itself, so the edit handlers skip those changes.
        /// </summary>
        protected bool Updating;

        public EffectAssignDialog(List<ModelObject> objlist, SystemController _controller)
            : base()
        {
            // Initialize reads controller and ObjList, so both are assigned before it runs.
            InitializeComponent();

            this.controller = _controller;
            this.ObjList = objlist;

            Initialize();
        }

        public void Initialize()
        {
            EffectList = new List<EffectListItem>();

            EffectListItem e = new EffectListItem(-1, 0, "(No Rendering)", false);           
            EffectList.Add(e);
            effectComboBox.Items.Add(e);

            e = new EffectListItem(-1, 1, "(Default)", false);
            e.Default = true;
            EffectList.Add(e);
            effectComboBox.Items.Add(e);

            // Only EffectObjects whose EffectType is ShaderEffect are offered; any other object is
            // skipped.
            foreach (int id in controller.ObjectList.Keys)
            {
                if (controller.ObjectList[id] is EffectObject)
                {
                    if ((controller.ObjectList[id] as EffectObject).EffectType != EffectType.ShaderEffect)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                e = new EffectListItem(controller.ObjectList[id].ID, EffectList.Count,
                    controller.ObjectList[id].DisplayName, false);
                EffectList.Add(e);
                effectComboBox.Items.Add(e);
            }
            effectComboBox.EditValueChanged += new EventHandler(effectComboBox_EditValueChanged);

            ImageList stateimagelist = new ImageList();
            stateimagelist.Images.Add(Resources.Material_s);
            effectTreeList.StateImageList = stateimagelist;

            // Unbound load batches node creation, and Updating stays true so values set while
            // filling do not reach OnUpdate.
            effectTreeList.BeginUnboundLoad();
            Updating = true;

            for (int midx = 0; midx < ObjList.Count; midx++)
            {
                if (ObjList[midx] is Character || ObjList[midx] is Accessory)
                {
                    if (ObjList[midx].EntireEffectObject != null)
                    {
                        if (ObjList[midx].EntireEffectObject is NoRenderEffectObject)
                        {
                            e = EffectList[0];
                        }
                        else
                        {
                            // Find returns null when the assigned effect is not in EffectList,
                            // such as a non-shader effect; that object then falls back to Default.
                            e = EffectList.Find(item => item.ID == ObjList[midx].EntireEffectObject.ID);
                        }

                        if (e == null) e = EffectList[1];
                    }
                    else
                    {
                        e = EffectList[1];
                    }

                    string mname;

                    // Values go to columns by position: ID, name, effect, then the two button
                    // columns, which hold nothing.
                    TreeListNode objnode = effectTreeList.AppendNode(new object[] {ObjList[midx].ID, ObjList[midx].DisplayName, e, null, null}, null);
                    // State image 0 is the material icon; each object's thumbnail is appended, so
                    // its index is the count minus one, for example 1 for the first object and 2
                    // for the second.
                    stateimagelist.Images.Add(ObjList[midx].Thumbnail_Small);                  
                    objnode.StateImageIndex = stateimagelist.Images.Count - 1;

                    bool changed = false;

                    for (int midx_ = 0; midx_ < ObjList[midx].modelfile.Materials.Length; midx_++)
                    {
                        var mat = ObjList[midx].modelfile.Materials[midx_];

                        // Japanese mode shows the primary name; other languages prefer EnglishName
                        // when present. A still empty name becomes a localized prefix plus the
                        // index, so material 3 reads Material3 in English.
                        if (SystemController.Language == Language.ja || string.IsNullOrEmpty(mat.EnglishName))
                        {
                            mname = mat.Name;
                        }
                        else
                        {
                            mname = mat.EnglishName;
                        }

                        if (string.IsNullOrEmpty(mname))
                        {
                            if (SystemController.Language == Language.ja)
                            {
                                mname = "材質" + midx_.ToString();
                            }
                            else
                            {
                                mname = "Material" + midx_.ToString();
                            }
                        }

                        // Null means no per-material effect and maps to Default;
                        // NoRenderEffectObject maps to slot 0.
                        if (ObjList[midx].MaterialEffects[midx_] is NoRenderEffectObject)
                        {
                            e = EffectList[0];
                        }
                        else if (ObjList[midx].MaterialEffects[midx_] == null)
                        {
                            e = EffectList[1];
                        }
                        else
                        {
                            e = EffectList.Find(item => item.ID == ObjList[midx].MaterialEffects[midx_].ID);
                        }

                        if (e == null) e = EffectList[1];

                        // Reference comparison holds because both sides are items from EffectList;
                        // one differing material is enough to mark the object row mixed.
                        if (e != objnode.GetValue(2))
                        {
                            changed = true;
                        }

                        effectTreeList.AppendNode(new object[] { midx_, mname, e, null, null }, objnode).StateImageIndex = 0;
                    }

                    // A null effect on the object row shows that its materials do not share one
                    // effect.
                    if (changed) objnode.SetValue(2, null);
                }
            }

            effectTreeList.EndUnboundLoad();
            Updating = false;

            for (int pei = 0; pei < controller.RenderPanel.postEffectList.Count; pei++)
            {
                var eff = controller.RenderPanel.postEffectList[pei];

                CheckEdit chk = new CheckEdit();
                chk.Text = controller.RenderPanel.postEffectList[pei].DisplayName;
                chk.AutoSize = true;
                chk.Checked = eff.ApplyMainScreen;
                chk.Tag = eff.ID;
                chk.CheckedChanged += new EventHandler(chkbox_CheckedChanged);
                postEffectFlowLayoutPanel.Controls.Add(chk);
            }

            // Both sets start from the same state; OnUpdate rewrites only the first.
            CreateResultLists(out ModelEffectAssign, out MaterialEffectAssign, out PostEffectMainScreenList);
            CreateResultLists(out o_ModelEffectAssign, out o_MaterialEffectAssign, out o_PostEffectMainScreenList);
        }

        private void chkbox_CheckedChanged(object sender, EventArgs e)
        {
            OnUpdate();
        }

        /// <summary>
        /// Builds fresh dictionaries from the current tree and checkboxes. Material entries are
        /// keyed by child position, which equals the material index because children were appended
        /// in material order. A repeated object or post effect ID makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        protected void CreateResultLists(
            out Dictionary<int, EffectListItem> modelEffectAssign,
            out Dictionary<int, Dictionary<int, EffectListItem>> materialEffectAssign,
            out Dictionary<int, bool> postEffectMainScreenList)
        {
            modelEffectAssign = new Dictionary<int, EffectListItem>();
            materialEffectAssign = new Dictionary<int, Dictionary<int, EffectListItem>>();

            foreach (TreeListNode item in effectTreeList.Nodes)
            {
                int ID = (int)item.GetValue(0);

                // Stores null for an object row marked mixed.
                modelEffectAssign.Add(ID, item.GetValue(2) as EffectListItem);

                for (int i = 0; i < item.Nodes.Count; i++)
                {
                    if (!materialEffectAssign.ContainsKey(ID))
                    {
                        materialEffectAssign.Add(ID, new Dictionary<int, EffectListItem>());
                    }

                    materialEffectAssign[ID].Add(i, item.Nodes[i].GetValue(2) as EffectListItem);
                }
            }

            postEffectMainScreenList = new Dictionary<int, bool>();

            for (int i = 0; i < postEffectFlowLayoutPanel.Controls.Count; i++)
            {
                // Only CheckEdit children count; each carries its post effect ID in Tag.
                if (postEffectFlowLayoutPanel.Controls[i] is CheckEdit)
                {
                    CheckEdit chk = postEffectFlowLayoutPanel.Controls[i] as CheckEdit;
                    int ID = (int)chk.Tag;

                    postEffectMainScreenList.Add(ID, chk.Checked);
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            // Hide leaves the form undisposed, so the caller can still read its result
            // dictionaries.
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            this.Hide();
        }

        /// <summary>
        /// Adds the chosen file as a list item with ID -3 and NewItem set, so it can be picked in
        /// the combo box although no effect object exists for it yet; its display text is the file
        /// name only. Its folder moves to the end of the recent folder list, which keeps at most 10
        /// entries by dropping the oldest at index 0.
        /// </summary>
        private void newEffectButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog open = new OpenFileDialog())
            {
                open.Filter = Resources.FxFileFilter;

                for (int i = 0; i < controller.settings.RecentEffectFolders.Count; i++)
                {
                    open.CustomPlaces.Add(controller.settings.RecentEffectFolders[i]);
                }

                if (open.ShowDialog(this) == DialogResult.OK)
                {
                    string fn = Path.GetFileName(open.FileName);

                    EffectListItem newItem = new EffectListItem(-3, EffectList.Count, open.FileName, true);
                    EffectList.Add(newItem);
                    effectComboBox.Items.Add(newItem);

                    string dir = Path.GetDirectoryName(open.FileName);

                    if (controller.settings.RecentEffectFolders.Contains(dir)) controller.settings.RecentEffectFolders.Remove(dir);

                    controller.settings.RecentEffectFolders.Add(dir);
                    if (controller.settings.RecentEffectFolders.Count > 10)
                    {
                        controller.settings.RecentEffectFolders.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the current result dictionaries first so subscribers of Update read values that
        /// match the dialog.
        /// </summary>
        protected virtual void OnUpdate()
        {
            CreateResultLists(out ModelEffectAssign, out MaterialEffectAssign, out PostEffectMainScreenList);

            if (Update != null) Update(this, new ControlEventArgs(this));
        }

        private void effectComboBox_EditValueChanged(object sender, EventArgs e)
        {
            // Updating guards against the values UpdateEffectComboBox writes into the tree running
            // this handler again.
            if (!Updating)
            {
                Updating = true;

                UpdateEffectComboBox();

                Updating = false;

                OnUpdate();
            }
        }

        private void effectTreeList_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            // Only cell edits made while Updating is false refresh the results and raise Update.
            if (!Updating)
            {
                Updating = true;

                Updating = false;

                OnUpdate();
            }
        }

        /// <summary>
        /// PostEditor commits the in-place editor's value to the focused cell first; without it
        /// GetValue would still return the previous effect. Choosing on an object row copies that
        /// effect to each of its material rows; choosing on a material row that differs from its
        /// object marks the object row mixed with null.
        /// </summary>
        private void UpdateEffectComboBox()
        {
            effectTreeList.PostEditor();

            if (effectTreeList.FocusedNode.ParentNode == null)
            {
                foreach (TreeListNode item in effectTreeList.FocusedNode.Nodes)
                {
                    item.SetValue(2, effectTreeList.FocusedNode.GetValue(2));
                }
            }
            else
            {
                if (effectTreeList.FocusedNode.ParentNode.GetValue(2) != effectTreeList.FocusedNode.GetValue(2))
                {
                    effectTreeList.FocusedNode.ParentNode.SetValue(2, null);
                }
            }
        }

        private void defaultButtonEdit_Click(object sender, EventArgs e)
        {
            // Sets the focused row to Default, then spreads or marks mixed the same way as a combo
            // box choice.
            effectTreeList.FocusedNode.SetValue(2, EffectList[1]);

            UpdateEffectComboBox();

            OnUpdate();
        }

        private void noRenderButtonEdit_Click(object sender, EventArgs e)
        {
            // Sets the focused row to no rendering, then spreads or marks mixed the same way as a
            // combo box choice.
            effectTreeList.FocusedNode.SetValue(2, EffectList[0]);

            UpdateEffectComboBox();

            OnUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "Form デザイナで生成されたコード"

        private System.ComponentModel.IContainer components;
        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl postEffectGroupBox;
        private System.Windows.Forms.FlowLayoutPanel postEffectFlowLayoutPanel;
        private DevExpress.XtraTreeList.TreeList effectTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn objectNameColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn effectColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn defaultButtonColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit defaultButtonEdit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn noRenderColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn idColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox effectComboBox;
        private SimpleButton newEffectButton;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit noRenderButtonEdit;

        /// <summary>
        /// Layout comes from the form's resources; it wires the tree's CellValueChanged, both
        /// button editors, newEffectButton and okButton, while cancelButton closes the dialog
        /// through its DialogResult and the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectAssignDialog));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.postEffectGroupBox = new DevExpress.XtraEditors.GroupControl();
            this.postEffectFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.effectTreeList = new DevExpress.XtraTreeList.TreeList();
            this.idColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.objectNameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.effectColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.effectComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.defaultButtonColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.defaultButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.noRenderColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.noRenderButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.newEffectButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.postEffectGroupBox)).BeginInit();
            this.postEffectGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.effectTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.effectComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.noRenderButtonEdit)).BeginInit();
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
            // 
            // postEffectGroupBox
            // 
            resources.ApplyResources(this.postEffectGroupBox, "postEffectGroupBox");
            this.postEffectGroupBox.Controls.Add(this.postEffectFlowLayoutPanel);
            this.postEffectGroupBox.Name = "postEffectGroupBox";
            // 
            // postEffectFlowLayoutPanel
            // 
            resources.ApplyResources(this.postEffectFlowLayoutPanel, "postEffectFlowLayoutPanel");
            this.postEffectFlowLayoutPanel.Name = "postEffectFlowLayoutPanel";
            // 
            // effectTreeList
            // 
            resources.ApplyResources(this.effectTreeList, "effectTreeList");
            this.effectTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.idColumn,
            this.objectNameColumn,
            this.effectColumn,
            this.defaultButtonColumn,
            this.noRenderColumn});
            this.effectTreeList.Name = "effectTreeList";
            this.effectTreeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.defaultButtonEdit,
            this.effectComboBox,
            this.noRenderButtonEdit});
            this.effectTreeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.effectTreeList_CellValueChanged);
            // 
            // idColumn
            // 
            resources.ApplyResources(this.idColumn, "idColumn");
            this.idColumn.FieldName = "ID";
            this.idColumn.Name = "idColumn";
            this.idColumn.OptionsColumn.AllowEdit = false;
            // 
            // objectNameColumn
            // 
            resources.ApplyResources(this.objectNameColumn, "objectNameColumn");
            this.objectNameColumn.FieldName = "ObjectName";
            this.objectNameColumn.Name = "objectNameColumn";
            this.objectNameColumn.OptionsColumn.AllowEdit = false;
            // 
            // effectColumn
            // 
            resources.ApplyResources(this.effectColumn, "effectColumn");
            this.effectColumn.ColumnEdit = this.effectComboBox;
            this.effectColumn.FieldName = "Effect";
            this.effectColumn.Name = "effectColumn";
            // 
            // effectComboBox
            // 
            resources.ApplyResources(this.effectComboBox, "effectComboBox");
            this.effectComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effectComboBox.Buttons"))))});
            this.effectComboBox.Name = "effectComboBox";
            // 
            // defaultButtonColumn
            // 
            this.defaultButtonColumn.ColumnEdit = this.defaultButtonEdit;
            resources.ApplyResources(this.defaultButtonColumn, "defaultButtonColumn");
            this.defaultButtonColumn.Name = "defaultButtonColumn";
            // 
            // defaultButtonEdit
            // 
            resources.ApplyResources(this.defaultButtonEdit, "defaultButtonEdit");
            this.defaultButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("defaultButtonEdit.Buttons"))), resources.GetString("defaultButtonEdit.Buttons1"), ((int)(resources.GetObject("defaultButtonEdit.Buttons2"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons3"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons4"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("defaultButtonEdit.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("defaultButtonEdit.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, resources.GetString("defaultButtonEdit.Buttons8"), resources.GetObject("defaultButtonEdit.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("defaultButtonEdit.Buttons10"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons11"))))});
            this.defaultButtonEdit.Name = "defaultButtonEdit";
            this.defaultButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.defaultButtonEdit.Click += new System.EventHandler(this.defaultButtonEdit_Click);
            // 
            // noRenderColumn
            // 
            this.noRenderColumn.ColumnEdit = this.noRenderButtonEdit;
            resources.ApplyResources(this.noRenderColumn, "noRenderColumn");
            this.noRenderColumn.Name = "noRenderColumn";
            // 
            // noRenderButtonEdit
            // 
            resources.ApplyResources(this.noRenderButtonEdit, "noRenderButtonEdit");
            this.noRenderButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("noRenderButtonEdit.Buttons"))), resources.GetString("noRenderButtonEdit.Buttons1"), ((int)(resources.GetObject("noRenderButtonEdit.Buttons2"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons3"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons4"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("noRenderButtonEdit.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("noRenderButtonEdit.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject4, resources.GetString("noRenderButtonEdit.Buttons8"), resources.GetObject("noRenderButtonEdit.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("noRenderButtonEdit.Buttons10"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons11"))))});
            this.noRenderButtonEdit.Name = "noRenderButtonEdit";
            this.noRenderButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.noRenderButtonEdit.Click += new System.EventHandler(this.noRenderButtonEdit_Click);
            // 
            // newEffectButton
            // 
            this.newEffectButton.Image = global::MikuMikuMoving.Properties.Resources.OpenEffect;
            resources.ApplyResources(this.newEffectButton, "newEffectButton");
            this.newEffectButton.Name = "newEffectButton";
            this.newEffectButton.Click += new System.EventHandler(this.newEffectButton_Click);
            // 
            // EffectAssignDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.newEffectButton);
            this.Controls.Add(this.effectTreeList);
            this.Controls.Add(this.postEffectGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EffectAssignDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.postEffectGroupBox)).EndInit();
            this.postEffectGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.effectTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.effectComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.noRenderButtonEdit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
