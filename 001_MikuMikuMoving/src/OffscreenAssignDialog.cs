/*
 * Lets the user pick, for each character or accessory and for each of its materials, which
 * offscreen draw effect applies, and which post effects the offscreen uses. The constructor copies
 * the offscreen's model-effect map. Initialize then builds the effect choices, fills a two-level
 * tree of objects and their materials, and adds a check box for each other post effect. Each tree
 * cell holds an OffscreenDrawEffectListItem whose ID is its position in the combo box and in
 * efflist; effectDic turns that position into an index in Offscreen.DrawEffectList, or -1 for no
 * rendering. Edits go through UpdateEffectComboBox to keep parent and material cells consistent,
 * and okButton_Click writes the tree back into modelEffectList and builds PostEffectList.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using DevExpress.XtraEditors;

using System.Text.RegularExpressions;


namespace MikuMikuMoving
{
    /// <summary>
    /// オフスクリーン描画オブジェクト割り当てダイアログ
    /// </summary>
    class OffscreenAssignDialog : XtraForm
    {
        /// <summary>
        /// オフスクリーン描画効果エフェクトのリスト
        /// </summary>
        protected Dictionary<int, int> effectDic = new Dictionary<int, int>();
        /// <summary>
        /// システム コントローラ
        /// </summary>
        protected SystemController controller;

        /// <summary>
        /// 設定を行うオフスクリーン
        /// </summary>
        protected OffscreenRenderTarget Offscreen;
        /// <summary>
        /// オブジェクトのリスト
        /// </summary>
        protected List<ModelObject> ObjList;
        /// <summary>
        /// ポストエフェクトのリスト
        /// </summary>
        public List<PostEffectItem> PostEffectList;
        /// <summary>
        /// エフェクトのリスト
        /// </summary>
        protected List<OffscreenDrawEffectListItem> efflist;
        /// <summary>
        /// 状態の更新中かを示します。
        /// </summary>
        protected bool Updating;

        /// <summary>
        /// デフォルト設定の要素番号
        /// </summary>
        protected int DefaultID;

        /// <summary>
        /// モデル-エフェクトのリスト
        /// </summary>
        public Dictionary<int, OffscreenTargetModel> modelEffectList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OffscreenAssignDialog(List<ModelObject> objlist, SystemController _controller, OffscreenRenderTarget _offscreen)
        {
            // Must run before Initialize, which fills the combo box, tree list and flow panel that
            // this call creates.
            InitializeComponent();
            controller = _controller;
            ObjList = objlist;
            Offscreen = _offscreen;
            // The dialog works on its own dictionary holding the same entries as the offscreen's
            // map; okButton_Click stores updated entries here, not in Offscreen.modelEffectList.
            modelEffectList = new Dictionary<int, OffscreenTargetModel>();
            foreach(int ID in Offscreen.modelEffectList.Keys)
            {
                modelEffectList.Add(ID, Offscreen.modelEffectList[ID]);
            }
            // Runs after the copy above because the tree reads each object's stored effect names
            // from modelEffectList.
            Initialize();
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public void Initialize()
        {
            {
                OffscreenDrawEffectListItem item;
                // Maps an effect file name, or the default entry's Name, to its choice; it drops
                // duplicate choices and later turns stored names back into items.
                Dictionary<string, OffscreenDrawEffectListItem> temp = new Dictionary<string, OffscreenDrawEffectListItem>();
                efflist = new List<OffscreenDrawEffectListItem>();
                // Choice 0 is always no rendering and maps to -1; null stored names,
                // noRenderButtonEdit and a null parent cell on OK all depend on this position.
                item = new OffscreenDrawEffectListItem(0, "(No Rendering)");
                effectDic.Add(0, -1);
                efflist.Add(item);
                effectComboBox.Items.Add(item);

                int j;
                bool DefaultEffect = false;
                // Example: entries A.fx, default, A.fx, B.fx give choices 0 none, 1 A.fx, 2
                // default, 3 B.fx, so effectDic is {0:-1, 1:0, 2:1, 3:3} and DefaultID is 2; the
                // second A.fx is skipped.
                for (int i = 0; i < Offscreen.DrawEffectList.Count; i++)
                {
                    if (Offscreen.DrawEffectList[i].Effect != null)
                    {
                        // j is read before adding, so an item's ID equals its combo position and
                        // efflist index; a skipped duplicate does not advance the count.
                        j = this.effectComboBox.Items.Count;
                        item = new OffscreenDrawEffectListItem(j, Offscreen.DrawEffectList[i].Effect.EffectFileName);
                        if (!temp.ContainsKey(Offscreen.DrawEffectList[i].Effect.EffectFileName))
                        {
                            temp.Add(Offscreen.DrawEffectList[i].Effect.EffectFileName, item);
                            effectDic.Add(j, i);
                            this.effectComboBox.Items.Add(item);
                            efflist.Add(item);
                        }
                    }
                    else if (!DefaultEffect && Offscreen.DrawEffectList[i].Default && Offscreen.DrawEffectList[i].Regex.ToString() == "")
                    {
                        // Only the first Default entry with an empty Regex pattern becomes a
                        // choice; its position is kept in DefaultID for the default button.
                        j = this.effectComboBox.Items.Count;
                        item = new OffscreenDrawEffectListItem(j, Offscreen.DrawEffectList[i].Name);
                        if (!temp.ContainsKey(Offscreen.DrawEffectList[i].Name))
                        {
                            temp.Add(Offscreen.DrawEffectList[i].Name, item);
                            effectDic.Add(j, i);
                            efflist.Add(item);
                            DefaultID = j;
                            this.effectComboBox.Items.Add(item);
                            DefaultEffect = true;
                        }
                    }
                }
                // Image 0 is the material icon shared by every material node; each object's
                // thumbnail is appended after it.
                System.Windows.Forms.ImageList images = new System.Windows.Forms.ImageList();
                images.Images.Add(MikuMikuMoving.Properties.Resources.Material_s);
                effectTreeList.StateImageList = images;
                effectTreeList.BeginUnboundLoad();
                // Set while nodes are loaded so effectComboBox_EditValueChanged ignores any
                // changes raised during the fill.
                Updating = true;
                for(int i=0;i< ObjList.Count;i++)
                {
                    // Other object kinds get no node and are not touched on OK.
                    if(ObjList[i] is Character || ObjList[i] is Accessory)
                    {
                        OffscreenDrawEffectListItem modeleffectitem = null;
                        int ID = ObjList[i].ID;
                        // If the object has no entry, modeleffectitem stays null and the parent
                        // effect cell starts empty.
                        if(modelEffectList.ContainsKey(ID))
                        {
                            if(modelEffectList[ID].ModelEffect==null)
                            {
                                modeleffectitem = efflist[0];
                            }
                            else if(temp.ContainsKey(modelEffectList[ID].ModelEffect))
                            {
                                modeleffectitem = temp[modelEffectList[ID].ModelEffect];
                            }
                            else
                            {
                                // A stored name that matches no choice falls back to efflist[1],
                                // the first choice after no rendering.
                                modeleffectitem = efflist[1];
                            }
                        }
                        // Values follow column order: ID, display name, effect choice, then the
                        // two button columns.
                        DevExpress.XtraTreeList.Nodes.TreeListNode node = effectTreeList.AppendNode(new object[] { ObjList[i].ID, ObjList[i].DisplayName, modeleffectitem, null, null}, null);
                        images.Images.Add(ObjList[i].Thumbnail_Small);
                        node.StateImageIndex = images.Images.Count - 1;
                        bool nodedefault = false;
                        for(j=0;j< ObjList[i].modelfile.Materials.Length;j++)
                        {
                            PmxMaterial mat = ObjList[i].modelfile.Materials[j];
                            string matname;
                            // Japanese mode, or an empty English name, uses the Japanese name; a
                            // material with neither name shows as "Material" plus its index, e.g.
                            // Material3.
                            if (SystemController.Language == Language.ja || string.IsNullOrEmpty(mat.EnglishName))
                            {
                                matname = mat.Name;
                            }
                            else
                            {
                                matname = mat.EnglishName;
                            }
                            if (string.IsNullOrEmpty(matname))
                            {
                                if (SystemController.Language == Language.ja)
                                {
                                    matname = "材質" + j.ToString();
                                }
                                else
                                {
                                    matname = "Material" + j.ToString();
                                }
                            }
                            OffscreenDrawEffectListItem item1;
                            // Unlike the parent lookup, this indexes modelEffectList[ID] without a
                            // ContainsKey check, so it relies on an entry for this ID.
                            if (modelEffectList[ID].MaterialEffectList[j] == null)
                            {
                                item1 = efflist[0];
                            }
                            else if(temp.ContainsKey(modelEffectList[ID].MaterialEffectList[j]))
                            {
                                item1 = temp[modelEffectList[ID].MaterialEffectList[j]];
                            }
                            else
                            {
                                item1 = efflist[1];
                            }
                            // Any material whose choice differs from the object's marks the object
                            // as mixed.
                            if(item1 != modeleffectitem)
                            {
                                nodedefault = true;
                            }
                            DevExpress.XtraTreeList.Nodes.TreeListNode node1 = effectTreeList.AppendNode(new object[] { j, matname, item1, null, null}, node);
                            node1.StateImageIndex = 0;
                        }
                        if(nodedefault)
                        {
                            // A null parent cell means the materials disagree; okButton_Click
                            // reads that null as choice 0.
                            node.SetValue(2, null);
                        }
                    }
                }
                effectTreeList.EndUnboundLoad();
                Updating = false;
            }
            for (int i=0;i< controller.RenderPanel.postEffectList.Count;i++)
            {
                // The offscreen's own parent effect is left out of the list of post effects.
                if (controller.RenderPanel.postEffectList[i] != Offscreen.ParentEffectObject)
                {
                    DevExpress.XtraEditors.CheckEdit edit = new CheckEdit();
                    edit.Text = controller.RenderPanel.postEffectList[i].DisplayName;
                    edit.AutoSize = true;
                    bool ok = false;
                    // Each check box gets a new PostEffectItem with only the ID and Enable copied,
                    // so toggling it leaves the items in Offscreen.PostEffectList unchanged.
                    for (int j = 0; j < Offscreen.PostEffectList.Count; j++)
                    {
                        if (Offscreen.PostEffectList[j].ID == controller.RenderPanel.postEffectList[i].ID)
                        {
                            PostEffectItem item = new PostEffectItem(controller.RenderPanel.postEffectList[i].ID);
                            item.Enable = Offscreen.PostEffectList[j].Enable;
                            edit.Checked = item.Enable;
                            edit.Tag = item;
                            ok = true;
                        }
                    }
                    if (!ok)
                    {
                        edit.Checked = false;
                        edit.Tag = new PostEffectItem(controller.RenderPanel.postEffectList[i].ID);
                    }
                    postEffectFlowLayoutPanel.Controls.Add(edit);
                }
            }
        }
        /// <summary>
        /// OKボタンを押下したとき、設定を反映して閉じます。
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            int ID, matid;
            int index;
            foreach(DevExpress.XtraTreeList.Nodes.TreeListNode parentnode in effectTreeList.Nodes)
            {
                // Column 0 of a parent node holds the object's ID.
                ID = (int)parentnode.GetValue(0);
                if (ID >= 0)
                {
                    OffscreenTargetModel offmodel = modelEffectList[ID];
                    // Example: a mixed parent cell gives index 0, effectDic[0] is -1, so the
                    // branch at the end sets ModelEffectIndex to -1 and ModelEffect to null; each
                    // material is then written on its own below.
                    if (parentnode.GetValue(2)==null)
                    {
                        index = 0;
                    }
                    else
                    {
                        index = (parentnode.GetValue(2) as OffscreenDrawEffectListItem).ID;
                    }
                    if (effectDic.ContainsKey(index))
                    {
                        offmodel.ModelEffectIndex = effectDic[index];
                        // The -1 of no rendering fails this range test and takes the clearing
                        // branch.
                        if (effectDic[index] >= 0 && effectDic[index] < Offscreen.DrawEffectList.Count)
                        {
                            // A choice with no Effect can only be the default entry here, so its
                            // Name is stored in place of a file name.
                            if (Offscreen.DrawEffectList[effectDic[index]].Effect == null)
                            {
                                if (Offscreen.DrawEffectList[effectDic[index]].Default)
                                {
                                    offmodel.ModelEffect = Offscreen.DrawEffectList[effectDic[index]].Name;
                                    // The entry is read, changed and stored back, which updates
                                    // the map whether OffscreenTargetModel is a class or a struct.
                                    modelEffectList[ID] = offmodel;
                                }
                            }
                            else
                            {
                                offmodel.ModelEffect = Offscreen.DrawEffectList[effectDic[index]].Effect.EffectFileName;
                                modelEffectList[ID] = offmodel;
                            }
                        }
                        else
                        {
                            offmodel.ModelEffectIndex = -1;
                            offmodel.ModelEffect = null;
                            modelEffectList[ID] = offmodel;
                        }
                    }
                }
                // Materials are written into the entry of the parent's ID, using column 0 as the
                // material index.
                foreach(DevExpress.XtraTreeList.Nodes.TreeListNode node in parentnode.Nodes)
                {
                    matid = (int)node.GetValue(0);
                    OffscreenTargetModel offmodel = modelEffectList[ID];
                    index = (node.GetValue(2) as OffscreenDrawEffectListItem).ID;
                    if (effectDic.ContainsKey(index))
                    {
                        // The index is set before the checks, so a choice with no Effect that is
                        // not Default would change only the index.
                        offmodel.MaterialEffectIndexList[matid] = effectDic[index];
                        if (effectDic[index] >= 0 && effectDic[index] < Offscreen.DrawEffectList.Count)
                        {
                            if (Offscreen.DrawEffectList[effectDic[index]].Effect == null)
                            {
                                if (Offscreen.DrawEffectList[effectDic[index]].Default)
                                {
                                    offmodel.MaterialEffectList[matid] = Offscreen.DrawEffectList[effectDic[index]].Name;
                                    offmodel.MaterialEffectIndexList[matid] = effectDic[index];
                                    modelEffectList[ID] = offmodel;
                                }
                            }
                            else
                            {
                                offmodel.MaterialEffectList[matid] = Offscreen.DrawEffectList[effectDic[index]].Effect.EffectFileName;
                                offmodel.MaterialEffectIndexList[matid] = effectDic[index];
                                modelEffectList[ID] = offmodel;
                            }
                        }
                        else
                        {
                            offmodel = modelEffectList[ID];
                            offmodel.MaterialEffectIndexList[matid] = -1;
                            offmodel.MaterialEffectList[matid] = null;
                            modelEffectList[ID] = offmodel;
                        }
                    }
                }
            }
            // Rebuilt on each OK from the check boxes, in panel order, with Enable taken from each
            // box's Checked state.
            PostEffectList = new List<PostEffectItem>();
            for (int i = 0; i < postEffectFlowLayoutPanel.Controls.Count; i++)
            {
                if (postEffectFlowLayoutPanel.Controls[i] is DevExpress.XtraEditors.CheckEdit)
                {
                    DevExpress.XtraEditors.CheckEdit edit = postEffectFlowLayoutPanel.Controls[i] as CheckEdit;
                    PostEffectItem item = edit.Tag as PostEffectItem;
                    item.Enable = edit.Checked;
                    PostEffectList.Add(item);
                }
            }

            DialogResult = System.Windows.Forms.DialogResult.OK;
            // Hide leaves the form undisposed, so modelEffectList and PostEffectList can still be
            // read after it closes.
            Hide();
        }
        /// <summary>
        /// キャンセルボタンを押下したとき、設定を反映せずに閉じます。
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is written: modelEffectList keeps the entries copied in the constructor and
            // PostEffectList is not rebuilt.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Hide();
        }
        /// <summary>
        /// ComboBoxの値が変わった時、フォーカスしたノードに値を書き込みます。
        /// </summary>
        private void effectComboBox_EditValueChanged(object sender, EventArgs e)
        {
            // The flag skips events raised while Initialize loads the tree, and stops nested calls
            // while a change is being propagated.
            if (!Updating)
            {
                Updating = true;
                UpdateEffectComboBox();
                Updating = false;
            }
        }
        /// <summary>
        /// Effect ComboBoxの値を更新します。
        /// </summary>
        private void UpdateEffectComboBox()
        {
            // Commits the open in-place editor's value to the focused node so GetValue(2) below
            // reads the new choice.
            effectTreeList.PostEditor();
            if (effectTreeList.FocusedNode.ParentNode == null)
            {
                // A change on an object node is copied to all of its material nodes.
                foreach(DevExpress.XtraTreeList.Nodes.TreeListNode node in effectTreeList.FocusedNode.Nodes)
                {
                    node.SetValue(2, effectTreeList.FocusedNode.GetValue(2));
                }
            }
            else
            {
                // Each choice is a single shared object, so comparing references tells whether the
                // material now differs from its object.
                if (effectTreeList.FocusedNode.ParentNode.GetValue(2) != effectTreeList.FocusedNode.GetValue(2))
                {
                    // The parent cell is cleared to show a mixed state; it is not set again if the
                    // materials later agree.
                    effectTreeList.FocusedNode.ParentNode.SetValue(2, null);
                }
            }
        }
        /// <summary>
        /// デフォルトボタンを押した時、デフォルトオブジェクトの値を書き込みます。
        /// </summary>
        private void defaultButtonEdit_Click(object sender, EventArgs e)
        {
            // DefaultID stays 0 when no default entry was found, so this button then picks no
            // rendering.
            effectTreeList.FocusedNode.SetValue(2, efflist[DefaultID]);
            UpdateEffectComboBox();
        }
        /// <summary>
        /// 描画しないボタンを押した時、描画しないオブジェクトの値を書き込みます。
        /// </summary>
        private void noRenderButtonEdit_Click(object sender, EventArgs e)
        {
            // Choice 0 is always no rendering.
            effectTreeList.FocusedNode.SetValue(2, efflist[0]);
            UpdateEffectComboBox();
        }

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only set by designer code that needs it, so it can still be null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffscreenAssignDialog));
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
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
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
            this.effectComboBox.EditValueChanged += new System.EventHandler(this.effectComboBox_EditValueChanged);
            // 
            // defaultButtonColumn
            // 
            resources.ApplyResources(this.defaultButtonColumn, "defaultButtonColumn");
            this.defaultButtonColumn.ColumnEdit = this.defaultButtonEdit;
            this.defaultButtonColumn.Name = "defaultButtonColumn";
            // 
            // defaultButtonEdit
            // 
            resources.ApplyResources(this.defaultButtonEdit, "defaultButtonEdit");
            resources.ApplyResources(serializableAppearanceObject3, "serializableAppearanceObject3");
            this.defaultButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("defaultButtonEdit.Buttons"))), resources.GetString("defaultButtonEdit.Buttons1"), ((int)(resources.GetObject("defaultButtonEdit.Buttons2"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons3"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons4"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("defaultButtonEdit.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("defaultButtonEdit.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, resources.GetString("defaultButtonEdit.Buttons8"), resources.GetObject("defaultButtonEdit.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("defaultButtonEdit.Buttons10"))), ((bool)(resources.GetObject("defaultButtonEdit.Buttons11"))))});
            this.defaultButtonEdit.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("defaultButtonEdit.Mask.AutoComplete")));
            this.defaultButtonEdit.Mask.BeepOnError = ((bool)(resources.GetObject("defaultButtonEdit.Mask.BeepOnError")));
            this.defaultButtonEdit.Mask.EditMask = resources.GetString("defaultButtonEdit.Mask.EditMask");
            this.defaultButtonEdit.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("defaultButtonEdit.Mask.IgnoreMaskBlank")));
            this.defaultButtonEdit.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("defaultButtonEdit.Mask.MaskType")));
            this.defaultButtonEdit.Mask.PlaceHolder = ((char)(resources.GetObject("defaultButtonEdit.Mask.PlaceHolder")));
            this.defaultButtonEdit.Mask.SaveLiteral = ((bool)(resources.GetObject("defaultButtonEdit.Mask.SaveLiteral")));
            this.defaultButtonEdit.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("defaultButtonEdit.Mask.ShowPlaceHolders")));
            this.defaultButtonEdit.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("defaultButtonEdit.Mask.UseMaskAsDisplayFormat")));
            this.defaultButtonEdit.Name = "defaultButtonEdit";
            this.defaultButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.defaultButtonEdit.Click += new System.EventHandler(this.defaultButtonEdit_Click);
            // 
            // noRenderColumn
            // 
            resources.ApplyResources(this.noRenderColumn, "noRenderColumn");
            this.noRenderColumn.ColumnEdit = this.noRenderButtonEdit;
            this.noRenderColumn.Name = "noRenderColumn";
            // 
            // noRenderButtonEdit
            // 
            resources.ApplyResources(this.noRenderButtonEdit, "noRenderButtonEdit");
            resources.ApplyResources(serializableAppearanceObject4, "serializableAppearanceObject4");
            this.noRenderButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("noRenderButtonEdit.Buttons"))), resources.GetString("noRenderButtonEdit.Buttons1"), ((int)(resources.GetObject("noRenderButtonEdit.Buttons2"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons3"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons4"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons5"))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject("noRenderButtonEdit.Buttons6"))), ((System.Drawing.Image)(resources.GetObject("noRenderButtonEdit.Buttons7"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject4, resources.GetString("noRenderButtonEdit.Buttons8"), resources.GetObject("noRenderButtonEdit.Buttons9"), ((DevExpress.Utils.SuperToolTip)(resources.GetObject("noRenderButtonEdit.Buttons10"))), ((bool)(resources.GetObject("noRenderButtonEdit.Buttons11"))))});
            this.noRenderButtonEdit.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("noRenderButtonEdit.Mask.AutoComplete")));
            this.noRenderButtonEdit.Mask.BeepOnError = ((bool)(resources.GetObject("noRenderButtonEdit.Mask.BeepOnError")));
            this.noRenderButtonEdit.Mask.EditMask = resources.GetString("noRenderButtonEdit.Mask.EditMask");
            this.noRenderButtonEdit.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("noRenderButtonEdit.Mask.IgnoreMaskBlank")));
            this.noRenderButtonEdit.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("noRenderButtonEdit.Mask.MaskType")));
            this.noRenderButtonEdit.Mask.PlaceHolder = ((char)(resources.GetObject("noRenderButtonEdit.Mask.PlaceHolder")));
            this.noRenderButtonEdit.Mask.SaveLiteral = ((bool)(resources.GetObject("noRenderButtonEdit.Mask.SaveLiteral")));
            this.noRenderButtonEdit.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("noRenderButtonEdit.Mask.ShowPlaceHolders")));
            this.noRenderButtonEdit.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("noRenderButtonEdit.Mask.UseMaskAsDisplayFormat")));
            this.noRenderButtonEdit.Name = "noRenderButtonEdit";
            this.noRenderButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.noRenderButtonEdit.Click += new System.EventHandler(this.noRenderButtonEdit_Click);
            // 
            // OffscreenAssignDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.effectTreeList);
            this.Controls.Add(this.postEffectGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OffscreenAssignDialog";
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

        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private GroupControl postEffectGroupBox;
        private System.Windows.Forms.FlowLayoutPanel postEffectFlowLayoutPanel;
        /// <summary>
        /// Cells are read by column position: 0 ID, 1 name, 2 effect choice, 3 default button, 4
        /// no-render button.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList effectTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn idColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn objectNameColumn;
        private DevExpress.XtraTreeList.Columns.TreeListColumn effectColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox effectComboBox;
        private DevExpress.XtraTreeList.Columns.TreeListColumn defaultButtonColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit defaultButtonEdit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn noRenderColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit noRenderButtonEdit;
    }

    /// <summary>
    /// オフスクリーン描画効果エフェクトの情報
    /// </summary>
    class OffscreenDrawEffectListItem
    {
        /// <summary>
        /// リスト要素番号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName;
        /// <summary>
        /// 表示用の文字列
        /// </summary>
        public string DisplayText { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OffscreenDrawEffectListItem(int _id, string _filename)
        {
            // The ID must be the item's position in efflist and the combo box, because
            // okButton_Click looks it up in effectDic.
            ID = _id;
            FileName = _filename;
            // Only the file name part is shown, e.g. "fx\Glow.fx" shows as "Glow.fx"; a default
            // entry's Name is passed through the same way.
            DisplayText = System.IO.Path.GetFileName(FileName);
        }
        /// <summary>
        /// オブジェクトを表す文字列
        /// </summary>
        public override string ToString()
        {
            // The combo box and the tree's effect cells show each item by this text.
            return DisplayText;
        }
    }
}
