/*
 * Lets the user reorder a model's display frames, reorder the bone and morph entries inside each
 * frame, and move entries between a frame and a pool of entries that no frame references.
 * InitializeDisplayFrame builds the working copies: a new frame array, one new item list per frame
 * name, and the unassigned pool. The three Update methods redraw the list views from these copies.
 * Selecting a frame sets current, which every item edit and drag-drop uses as its key into
 * itemList. Edits stay in the working lists until OK copies each list back into its frame's Items,
 * and the frame order stays in the public displayFrame array.
 */
namespace MikuMikuMoving
{
    using DevExpress.XtraEditors;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class SequenceSettingDialog : XtraForm
    {
        /// <summary>
        /// Name (not DisplayName) of the frame whose items itemListView shows; it is the key into
        /// itemList. It stays null until a frame is selected, and drops into the item list are
        /// refused while it is null or empty.
        /// </summary>
        protected string current;
        /// <summary>
        /// Working frame order that the up/down moves permute; it is a new array, but its elements
        /// are the model's own frame objects.
        /// </summary>
        public PmxDisplayFrame[] displayFrame;
        /// <summary>
        /// Working item lists keyed by frame Name. When several frames share a name, only the first
        /// one's items are copied, and OK writes that single list into every frame with the name.
        /// </summary>
        public Dictionary<string, List<PmxDisplayFrameItem>> itemList;
        /// <summary>
        /// Bones and morphs that no frame referenced at initialization, bones first, each group in
        /// ascending index order.
        /// </summary>
        public List<PmxDisplayFrameItem> unassignedList;
        public Character Model;
        /// <summary>
        /// Set when any frame is named "Root"; it then pins position 0 of displayFrame, which the
        /// up/down moves never swap.
        /// </summary>
        public bool root;
        /// <summary>
        /// While set, the selection handler and both item redraw methods do nothing, so reselecting
        /// a row in code does not reload the lists.
        /// </summary>
        private bool updating;
        private IContainer components;
        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private GroupControl displayFrameGroup;
        private SimpleButton itemDownButton;
        private SimpleButton itemUpButton;
        private SimpleButton dfDownButton;
        private SimpleButton dfUpButton;
        private DoubleBufferedListView itemListView;
        private DoubleBufferedListView displayFrameListView;
        private DoubleBufferedListView unassignedListView;
        private SimpleButton moveToUnassignedButton;
        private SimpleButton moveToItemListButton;
        private SimpleButton resetButton;
        private LabelControl unassignedItemsLabel;
        private ColumnHeader itemListHeader;
        private ColumnHeader displayFrameHeader;
        private ColumnHeader unassignedHeader;

        public SequenceSettingDialog(Character model)
        {
            // The controls must exist before Initialize, because Initialize assigns their image
            // lists and fills them.
            this.InitializeComponent();
            this.Initialize(model);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The frames' Items are left untouched, because only okButton_Click writes the working
            // lists back.
            base.DialogResult = DialogResult.Cancel;
            base.Hide();
        }

        private void dfDownButton_Click(object sender, EventArgs e)
        {
            this.displayFrameDown();
        }

        private void displayFrameDown()
        {
            // Tags are set only by UpdateDisplayFrameList and are always the frame Name, so this
            // only checks that a frame row is selected.
            if (((this.displayFrameListView.SelectedItems.Count > 0) && (this.displayFrameListView.SelectedItems[0].Tag != null)) && (this.displayFrameListView.SelectedItems[0].Tag is string))
            {
                // index is the row to reselect after the redraw, and -1 means nothing is
                // reselected. A selected last row cannot move, so it keeps its place.
                int index = -1;
                if (this.displayFrameListView.Items[this.displayFrame.Length - 1].Selected)
                {
                    index = this.displayFrame.Length - 1;
                }
                int first = 0;
                if (this.root)
                {
                    first = 1;
                }
                // The loop runs from the second-to-last position down to first, swapping the
                // matching frame with its successor. With frames [Root, A, B] and A selected, i=1
                // matches and the order becomes [Root, B, A] with index 2. Stopping at first keeps
                // a Root-pinned position 0 in place.
                for (int i = this.displayFrame.Length - 2; i >= first; i--)
                {
                    if (((string) this.displayFrameListView.SelectedItems[0].Tag) == this.displayFrame[i].Name)
                    {
                        PmxDisplayFrame frame = this.displayFrame[i];
                        this.displayFrame[i] = this.displayFrame[i + 1];
                        this.displayFrame[i + 1] = frame;
                        index = i + 1;
                    }
                }
                // The redraw clears the view and its selection, so the moved frame is selected
                // again under updating, which leaves current and the item list as they were.
                this.UpdateDisplayFrameList();
                this.displayFrameListView.Focus();
                if (index >= 0)
                {
                    this.updating = true;
                    this.displayFrameListView.Items[index].Selected = true;
                    this.updating = false;
                    this.displayFrameListView.EnsureVisible(index);
                }
            }
        }

        private void displayFrameListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+Up and Ctrl+Down are handled. SuppressKeyPress keeps the list view from
            // also treating the arrow as navigation, which would move the selection off the frame
            // that was just moved.
            if ((e.Modifiers & Keys.Control) > Keys.None)
            {
                if (e.KeyData == (Keys.Control | Keys.Up))
                {
                    this.displayFrameUp();
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyData == (Keys.Control | Keys.Down))
                {
                    this.displayFrameDown();
                    e.SuppressKeyPress = true;
                }
            }
        }

        private void displayFrameListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.updating && ((this.displayFrameListView.SelectedItems.Count > 0) && (this.displayFrameListView.SelectedItems[0].Tag != null)))
            {
                if (this.displayFrameListView.SelectedItems[0].Tag is string)
                {
                    // This is the only place current changes; the item list is then rebuilt for
                    // the newly selected frame.
                    this.current = this.displayFrameListView.SelectedItems[0].Tag as string;
                    this.UpdateItemList(this.current);
                }
            }
        }

        private void dfUpButton_Click(object sender, EventArgs e)
        {
            this.displayFrameUp();
        }

        private void displayFrameUp()
        {
            if (((this.displayFrameListView.SelectedItems.Count > 0) && (this.displayFrameListView.SelectedItems[0].Tag != null)) && (this.displayFrameListView.SelectedItems[0].Tag is string))
            {
                int index = -1;
                int first = 0;
                if (this.root)
                {
                    first = 1;
                }
                // When root is set, the first movable position is 1, so a frame there is
                // reselected in place instead of being swapped with position 0.
                if ((this.displayFrameListView.Items.Count > first) &&
                    this.displayFrameListView.Items[first].Selected)
                {
                    index = first;
                }
                // The frame matching the selected Tag swaps with its predecessor. With [Root, A,
                // B] and B selected, i=2 matches, giving [Root, B, A] with index 1.
                for (int i = 1 + first; i < this.displayFrame.Length; i++)
                {
                    if (((string) this.displayFrameListView.SelectedItems[0].Tag) == this.displayFrame[i].Name)
                    {
                        PmxDisplayFrame frame = this.displayFrame[i];
                        this.displayFrame[i] = this.displayFrame[i - 1];
                        this.displayFrame[i - 1] = frame;
                        index = i - 1;
                    }
                }
                this.UpdateDisplayFrameList();
                this.displayFrameListView.Focus();
                if (index >= 0)
                {
                    this.updating = true;
                    this.displayFrameListView.Items[index].Selected = true;
                    this.updating = false;
                    this.displayFrameListView.EnsureVisible(index);
                }
            }

        }

        /// <summary>
        /// Sets the three icons in an order that fixes the image indexes used by the Update
        /// methods: 0 frame, 1 bone, 2 morph.
        /// </summary>
        protected void Initialize(Character model)
        {
            this.Model = model;
            ImageList list = new ImageList();
            list.Images.Add(Properties.Resources.DisplayFrame_Folder_s);
            list.Images.Add(Properties.Resources.Bone_s);
            list.Images.Add(Properties.Resources.Morph_s);
            this.displayFrameListView.SmallImageList = list;
            this.itemListView.SmallImageList = list;
            this.unassignedListView.SmallImageList = list;
            this.InitializeDisplayFrame(model.modelfile.DisplayFrames);
        }

        /// <summary>
        /// Rebuilds all working state from the given frames. The constructor calls it, and
        /// resetButton_Click calls it with the model's original frames, discarding unsaved edits.
        /// </summary>
        protected void InitializeDisplayFrame(PmxDisplayFrame[] tgtDisplayFrames)
        {
            this.itemList = new Dictionary<string, List<PmxDisplayFrameItem>>();
            this.displayFrame = new PmxDisplayFrame[tgtDisplayFrames.Length];
            for (int i = 0; i < this.displayFrame.Length; i++)
            {
                this.displayFrame[i] = tgtDisplayFrames[i];
                if (!this.itemList.ContainsKey(this.displayFrame[i].Name))
                {
                    // A new list is made, so reordering or moving entries does not touch the
                    // frame's own Items before OK.
                    List<PmxDisplayFrameItem> list = new List<PmxDisplayFrameItem>(tgtDisplayFrames[i].Items.Count);
                    for (int j = 0; j < tgtDisplayFrames[i].Items.Count; j++)
                    {
                        list.Add(tgtDisplayFrames[i].Items[j]);
                    }
                    this.itemList.Add(this.displayFrame[i].Name, list);
                    if (this.displayFrame[i].Name == "Root")
                    {
                        this.root = true;
                    }
                }
            }
            this.unassignedList = new List<PmxDisplayFrameItem>();
            // These flags are sized to the model's bone and morph counts. Any index a frame
            // references is marked, and indexes outside those ranges are ignored.
            bool[] boneAssigned = new bool[this.Model.Bones.Length];
            bool[] morphAssigned = new bool[this.Model.modelfile.Morphs.Length];
            for (int k = 0; k < this.displayFrame.Length; k++)
            {
                for (int m = 0; m < this.displayFrame[k].Items.Count; m++)
                {
                    switch (this.displayFrame[k].Items[m].Type)
                    {
                        case FrameItemType.Bone:
                            if ((this.displayFrame[k].Items[m].Index >= 0) && (this.displayFrame[k].Items[m].Index < boneAssigned.Length))
                            {
                                boneAssigned[this.displayFrame[k].Items[m].Index] = true;
                            }
                            break;

                        case FrameItemType.Morph:
                            if ((this.displayFrame[k].Items[m].Index >= 0) && (this.displayFrame[k].Items[m].Index < morphAssigned.Length))
                            {
                                morphAssigned[this.displayFrame[k].Items[m].Index] = true;
                            }
                            break;
                    }
                }
            }
            // Every bone or morph left unmarked becomes an unassigned entry. For example, with 3
            // bones and frames referencing bones 0 and 2, bone 1 is added.
            for (int n = 0; n < boneAssigned.Length; n++)
            {
                if (!boneAssigned[n])
                {
                    this.unassignedList.Add(new PmxDisplayFrameItem(FrameItemType.Bone, n));
                }
            }
            for (int n = 0; n < morphAssigned.Length; n++)
            {
                if (!morphAssigned[n])
                {
                    this.unassignedList.Add(new PmxDisplayFrameItem(FrameItemType.Morph, n));
                }
            }
            this.UpdateUnassignedList();
            this.UpdateDisplayFrameList();
            // Selecting the first frame goes through the selection handler, which is where current
            // gets its value.
            if (this.displayFrameListView.Items.Count > 0)
            {
                this.displayFrameListView.Items[0].Selected = true;
                this.displayFrameListView.Focus();
            }
        }

        /// <summary>
        /// Designer setup. Only itemListView has DragDrop and DragEnter handlers, so drops land
        /// there alone, while both itemListView and unassignedListView can start a drag.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SequenceSettingDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.displayFrameGroup = new DevExpress.XtraEditors.GroupControl();
            this.itemDownButton = new DevExpress.XtraEditors.SimpleButton();
            this.itemUpButton = new DevExpress.XtraEditors.SimpleButton();
            this.dfDownButton = new DevExpress.XtraEditors.SimpleButton();
            this.dfUpButton = new DevExpress.XtraEditors.SimpleButton();
            this.itemListView = new DoubleBufferedListView();
            this.itemListHeader = new System.Windows.Forms.ColumnHeader();
            this.displayFrameListView = new DoubleBufferedListView();
            this.displayFrameHeader = new System.Windows.Forms.ColumnHeader();
            this.moveToUnassignedButton = new DevExpress.XtraEditors.SimpleButton();
            this.moveToItemListButton = new DevExpress.XtraEditors.SimpleButton();
            this.resetButton = new DevExpress.XtraEditors.SimpleButton();
            this.unassignedItemsLabel = new DevExpress.XtraEditors.LabelControl();
            this.unassignedListView = new DoubleBufferedListView();
            this.unassignedHeader = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.displayFrameGroup)).BeginInit();
            this.displayFrameGroup.SuspendLayout();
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
            // displayFrameGroup
            // 
            resources.ApplyResources(this.displayFrameGroup, "displayFrameGroup");
            this.displayFrameGroup.Controls.Add(this.itemDownButton);
            this.displayFrameGroup.Controls.Add(this.itemUpButton);
            this.displayFrameGroup.Controls.Add(this.dfDownButton);
            this.displayFrameGroup.Controls.Add(this.dfUpButton);
            this.displayFrameGroup.Controls.Add(this.itemListView);
            this.displayFrameGroup.Controls.Add(this.displayFrameListView);
            this.displayFrameGroup.Name = "displayFrameGroup";
            // 
            // itemDownButton
            // 
            resources.ApplyResources(this.itemDownButton, "itemDownButton");
            this.itemDownButton.Image = global::MikuMikuMoving.Properties.Resources.DownArrow;
            this.itemDownButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.itemDownButton.Name = "itemDownButton";
            this.itemDownButton.Click += new System.EventHandler(this.itemDownButton_Click);
            // 
            // itemUpButton
            // 
            resources.ApplyResources(this.itemUpButton, "itemUpButton");
            this.itemUpButton.Image = global::MikuMikuMoving.Properties.Resources.UpArrow;
            this.itemUpButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.itemUpButton.Name = "itemUpButton";
            this.itemUpButton.Click += new System.EventHandler(this.itemUpButton_Click);
            // 
            // dfDownButton
            // 
            resources.ApplyResources(this.dfDownButton, "dfDownButton");
            this.dfDownButton.Image = global::MikuMikuMoving.Properties.Resources.DownArrow;
            this.dfDownButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.dfDownButton.Name = "dfDownButton";
            this.dfDownButton.Click += new System.EventHandler(this.dfDownButton_Click);
            // 
            // dfUpButton
            // 
            resources.ApplyResources(this.dfUpButton, "dfUpButton");
            this.dfUpButton.Image = global::MikuMikuMoving.Properties.Resources.UpArrow;
            this.dfUpButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.dfUpButton.Name = "dfUpButton";
            this.dfUpButton.Click += new System.EventHandler(this.dfUpButton_Click);
            // 
            // itemListView
            // 
            resources.ApplyResources(this.itemListView, "itemListView");
            this.itemListView.AllowDrop = true;
            this.itemListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.itemListHeader });
            this.itemListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.itemListView.Name = "itemListView";
            this.itemListView.UseCompatibleStateImageBehavior = false;
            this.itemListView.View = System.Windows.Forms.View.Details;
            this.itemListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.itemListView_ItemDrag);
            this.itemListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.itemListView_DragDrop);
            this.itemListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.itemListView_DragEnter);
            this.itemListView.DragOver += new System.Windows.Forms.DragEventHandler(this.itemListView_DragOver);
            this.itemListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.itemListView_KeyDown);
            // 
            // itemListHeader
            // 
            resources.ApplyResources(this.itemListHeader, "itemListHeader");
            // 
            // displayFrameListView
            // 
            resources.ApplyResources(this.displayFrameListView, "displayFrameListView");
            this.displayFrameListView.AllowDrop = true;
            this.displayFrameListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.displayFrameHeader });
            this.displayFrameListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.displayFrameListView.Name = "displayFrameListView";
            this.displayFrameListView.UseCompatibleStateImageBehavior = false;
            this.displayFrameListView.View = System.Windows.Forms.View.Details;
            this.displayFrameListView.SelectedIndexChanged += new System.EventHandler(this.displayFrameListView_SelectedIndexChanged);
            this.displayFrameListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.displayFrameListView_KeyDown);
            // 
            // displayFrameHeader
            // 
            resources.ApplyResources(this.displayFrameHeader, "displayFrameHeader");
            // 
            // moveToUnassignedButton
            // 
            resources.ApplyResources(this.moveToUnassignedButton, "moveToUnassignedButton");
            this.moveToUnassignedButton.Image = global::MikuMikuMoving.Properties.Resources.rightArrow;
            this.moveToUnassignedButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.moveToUnassignedButton.Name = "moveToUnassignedButton";
            this.moveToUnassignedButton.Click += new System.EventHandler(this.moveToUnassignedButton_Click);
            // 
            // moveToItemListButton
            // 
            resources.ApplyResources(this.moveToItemListButton, "moveToItemListButton");
            this.moveToItemListButton.Image = global::MikuMikuMoving.Properties.Resources.leftArrow;
            this.moveToItemListButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.moveToItemListButton.Name = "moveToItemListButton";
            this.moveToItemListButton.Click += new System.EventHandler(this.moveToItemListButton_Click);
            // 
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Image = global::MikuMikuMoving.Properties.Resources.InitBone;
            this.resetButton.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.resetButton.Name = "resetButton";
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // unassignedItemsLabel
            // 
            resources.ApplyResources(this.unassignedItemsLabel, "unassignedItemsLabel");
            this.unassignedItemsLabel.Name = "unassignedItemsLabel";
            // 
            // unassignedListView
            // 
            resources.ApplyResources(this.unassignedListView, "unassignedListView");
            this.unassignedListView.AllowDrop = true;
            this.unassignedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.unassignedHeader });
            this.unassignedListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.unassignedListView.Name = "unassignedListView";
            this.unassignedListView.UseCompatibleStateImageBehavior = false;
            this.unassignedListView.View = System.Windows.Forms.View.Details;
            this.unassignedListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.unassignedListView_ItemDrag);
            // 
            // unassignedHeader
            // 
            resources.ApplyResources(this.unassignedHeader, "unassignedHeader");
            // 
            // SequenceSettingDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.unassignedItemsLabel);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.moveToItemListButton);
            this.Controls.Add(this.moveToUnassignedButton);
            this.Controls.Add(this.unassignedListView);
            this.Controls.Add(this.displayFrameGroup);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SequenceSettingDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.displayFrameGroup)).EndInit();
            this.displayFrameGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void itemDownButton_Click(object sender, EventArgs e)
        {
            this.itemDown();
        }

        /// <summary>
        /// Moves each selected row down by one, keeping a selected block together. Row numbers from
        /// the view are used directly as indexes into itemList[current], so they line up only while
        /// UpdateItemList shows every entry. list collects the rows to reselect afterwards.
        /// </summary>
        private void itemDown()
        {
            List<int> list = new List<int>();
            if ((this.itemListView.Items.Count > 0) && this.itemListView.Items[this.itemListView.Items.Count - 1].Selected)
            {
                list.Add(this.itemListView.Items.Count - 1);
            }
            // Going upward, a selected row whose lower neighbour was already claimed stays put.
            // For [a,b,c,d] with b and c selected, c swaps with d, then b swaps with d, giving
            // [a,d,b,c] with rows 3 and 2 reselected. If c and d are selected instead, d is last
            // and c stays blocked.
            for (int i = this.itemListView.Items.Count - 2; i >= 0; i--)
            {
                if (this.itemListView.Items[i].Selected)
                {
                    if (!list.Contains(i + 1))
                    {
                        PmxDisplayFrameItem item = this.itemList[this.current][i];
                        this.itemList[this.current][i] = this.itemList[this.current][i + 1];
                        this.itemList[this.current][i + 1] = item;
                        list.Add(i + 1);
                    }
                    else
                    {
                        list.Add(i);
                    }
                }
            }
            // The redraw drops the selection, so the rows in list are selected again and the first
            // of them is scrolled into view.
            this.UpdateItemList(this.current);
            this.itemListView.Focus();
            foreach (int row in list)
            {
                this.itemListView.Items[row].Selected = true;
            }
            if (list.Count > 0)
            {
                this.itemListView.EnsureVisible(list[0]);
            }
        }

        private void itemListView_DragDrop(object sender, DragEventArgs e)
        {
            ListView source = sender as ListView;
            // sender is the view receiving the drop, which is itemListView, the only view with
            // this handler.
            if (((source != null) && !string.IsNullOrEmpty(this.current)) && e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                ListViewItem data = (ListViewItem) e.Data.GetData(typeof(ListViewItem));
                Point point = source.PointToClient(new Point(e.X, e.Y));
                ListViewItem itemAt = source.GetItemAt(point.X, point.Y);
                // The insert position is the row under the drop point, or the end of the list when
                // no row is there. It is one past that row when the row number exceeds the dragged
                // item's own row number.
                int index = source.Items.IndexOf(itemAt);
                if (index == -1)
                {
                    index = source.Items.Count;
                }
                else if (index > data.Index)
                {
                    index++;
                }
                // The direction is decided by which list has focus. A drag that started in
                // unassignedListView leaves that list focused, so its selected entries are
                // inserted into the current frame.
                if (this.itemListView.Focused && (source != this.itemListView))
                {
                    this.moveToUnassigned(index);
                }
                else if (this.unassignedListView.Focused && (source != this.unassignedListView))
                {
                    this.moveToItemList(index);
                }
            }
        }

        private void itemListView_DragEnter(object sender, DragEventArgs e)
        {
            // Only ListViewItem payloads get the Move effect. Any other payload keeps no effect,
            // so the drop is refused.
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void itemListView_DragOver(object sender, DragEventArgs e)
        {
        }

        private void itemListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            this.itemListView.DoDragDrop((ListViewItem) e.Item, DragDropEffects.Move);
        }

        private void itemListView_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Control) > Keys.None)
            {
                if (e.KeyData == (Keys.Control | Keys.Up))
                {
                    this.itemUp();
                }
                else if (e.KeyData == (Keys.Control | Keys.Down))
                {
                    this.itemDown();
                }
            }
        }

        private void itemUp()
        {
            // This is the mirror of itemDown. Walking downward, each selected row swaps with its
            // predecessor unless that row was already claimed. For [a,b,c,d] with b and c
            // selected, the result is [b,c,a,d] with rows 0 and 1 reselected.
            List<int> list = new List<int>();
            if ((this.itemListView.Items.Count > 0) && this.itemListView.Items[0].Selected)
            {
                list.Add(0);
            }
            for (int i = 1; i < this.itemListView.Items.Count; i++)
            {
                if (this.itemListView.Items[i].Selected)
                {
                    if (!list.Contains(i - 1))
                    {
                        PmxDisplayFrameItem item = this.itemList[this.current][i];
                        this.itemList[this.current][i] = this.itemList[this.current][i - 1];
                        this.itemList[this.current][i - 1] = item;
                        list.Add(i - 1);
                    }
                    else
                    {
                        list.Add(i);
                    }
                }
            }
            this.UpdateItemList(this.current);
            this.itemListView.Focus();
            foreach (int row in list)
            {
                this.itemListView.Items[row].Selected = true;
            }
            if (list.Count > 0)
            {
                this.itemListView.EnsureVisible(list[0]);
            }
        }

        private void itemUpButton_Click(object sender, EventArgs e)
        {
            this.itemUp();
        }

        private void moveToItemList(int index)
        {
            PmxDisplayFrameItem item;
            List<int> list = new List<int>();
            // Walking selected rows from the bottom up and inserting each at the same index keeps
            // their original order. Selected rows 1 and 4 end up as ..., row1, row4, ... at index.
            // The collected rows are descending, so removing them in that order leaves the indexes
            // still to be removed valid.
            for (int i = this.unassignedListView.Items.Count - 1; i >= 0; i--)
            {
                if (this.unassignedListView.Items[i].Selected)
                {
                    item = this.unassignedList[i];
                    list.Add(i);
                    this.itemList[this.current].Insert(index, item);
                }
            }
            for (int j = 0; j < list.Count; j++)
            {
                this.unassignedList.RemoveAt(list[j]);
            }
            this.UpdateItemList(this.current);
            this.UpdateUnassignedList();
            this.unassignedListView.Focus();
        }

        private void moveToItemListButton_Click(object sender, EventArgs e)
        {
            // The button appends the selected unassigned entries to the end of the current frame.
            this.moveToItemList(this.itemListView.Items.Count);
        }

        private void moveToUnassigned(int index)
        {
            PmxDisplayFrameItem item;
            List<int> list = new List<int>();
            // The same bottom-up insert and descending removal as moveToItemList, moving in the
            // other direction. Unassigned rows map one-to-one to unassignedList entries only while
            // every entry is in range.
            for (int i = this.itemListView.Items.Count - 1; i >= 0; i--)
            {
                if (this.itemListView.Items[i].Selected)
                {
                    item = this.itemList[this.current][i];
                    list.Add(i);
                    this.unassignedList.Insert(index, item);
                }
            }
            for (int j = 0; j < list.Count; j++)
            {
                this.itemList[this.current].RemoveAt(list[j]);
            }
            this.UpdateItemList(this.current);
            this.UpdateUnassignedList();
            this.itemListView.Focus();
        }

        private void moveToUnassignedButton_Click(object sender, EventArgs e)
        {
            // The button appends the selected frame entries to the end of the unassigned pool.
            this.moveToUnassigned(this.unassignedListView.Items.Count);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Each frame whose Name has a working list gets its Items replaced in full by that
            // list, in the edited order. Entries left in the unassigned pool are not written
            // anywhere.
            for (int i = 0; i < this.displayFrame.Length; i++)
            {
                if (this.itemList.ContainsKey(this.displayFrame[i].Name))
                {
                    this.displayFrame[i].Items.Clear();
                    for (int j = 0; j < this.itemList[this.displayFrame[i].Name].Count; j++)
                    {
                        this.displayFrame[i].Items.Add(this.itemList[this.displayFrame[i].Name][j]);
                    }
                }
            }
            base.DialogResult = DialogResult.OK;
            base.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            // Restores the original assignment and order in the working copies only; the model
            // changes only if OK follows.
            this.InitializeDisplayFrame(this.Model.modelfile.OriginalDisplayFrames);
        }

        private void unassignedListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            this.unassignedListView.DoDragDrop((ListViewItem) e.Item, DragDropEffects.Move);
        }

        private void UpdateDisplayFrameList()
        {
            this.displayFrameListView.Items.Clear();
            // The row text is the DisplayName and the Tag is the Name. The move and selection
            // handlers match frames by Tag.
            for (int i = 0; i < this.displayFrame.Length; i++)
            {
                ListViewItem item = new ListViewItem(this.displayFrame[i].DisplayName, 0) {
                    Tag = this.displayFrame[i].Name
                };
                this.displayFrameListView.Items.Add(item);
            }
        }

        private void UpdateItemList(string displayFrameName)
        {
            // An unknown name, such as a null current, leaves the view as it is. Entries whose
            // Index is outside the model's bone or morph range get no row.
            if (!this.updating && this.itemList.ContainsKey(displayFrameName))
            {
                this.itemListView.Items.Clear();
                List<PmxDisplayFrameItem> list = this.itemList[displayFrameName];
                for (int i = 0; i < list.Count; i++)
                {
                    ListViewItem item;
                    switch (list[i].Type)
                    {
                        case FrameItemType.Bone:
                            if ((list[i].Index >= 0) && (list[i].Index < this.Model.Bones.Length))
                            {
                                // Image 1 is the bone icon and the Tag keeps the entry itself.
                                item = new ListViewItem(this.Model.Bones[list[i].Index].DisplayName, 1) {
                                    Tag = list[i]
                                };
                                this.itemListView.Items.Add(item);
                            }
                            break;

                        case FrameItemType.Morph:
                            if ((list[i].Index >= 0) && (list[i].Index < this.Model.modelfile.Morphs.Length))
                            {
                                item = new ListViewItem(this.Model.modelfile.Morphs[list[i].Index].DisplayName, 2) {
                                    Tag = list[i]
                                };
                                this.itemListView.Items.Add(item);
                            }
                            break;
                    }
                }
            }
        }

        private void UpdateUnassignedList()
        {
            // Same filtering as UpdateItemList: out-of-range entries stay in unassignedList but
            // get no row.
            if (!this.updating)
            {
                this.unassignedListView.Items.Clear();
                for (int i = 0; i < this.unassignedList.Count; i++)
                {
                    ListViewItem item;
                    switch (this.unassignedList[i].Type)
                    {
                        case FrameItemType.Bone:
                            if ((this.unassignedList[i].Index >= 0) && (this.unassignedList[i].Index < this.Model.Bones.Length))
                            {
                                item = new ListViewItem(this.Model.Bones[this.unassignedList[i].Index].DisplayName, 1) {
                                    Tag = this.unassignedList[i]
                                };
                                this.unassignedListView.Items.Add(item);
                            }
                            break;

                        case FrameItemType.Morph:
                            if ((this.unassignedList[i].Index >= 0) && (this.unassignedList[i].Index < this.Model.modelfile.Morphs.Length))
                            {
                                // Image 2 is the morph icon set in Initialize.
                                item = new ListViewItem(this.Model.modelfile.Morphs[this.unassignedList[i].Index].DisplayName, 2) {
                                    Tag = this.unassignedList[i]
                                };
                                this.unassignedListView.Items.Add(item);
                            }
                            break;
                    }
                }
            }
        }
    }
}
