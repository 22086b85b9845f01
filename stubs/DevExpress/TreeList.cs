// Stand-in for DevExpress (XtraTreeList part): an unbound tree list on a WinForms TreeView with an editor row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraTreeList.Columns
{
	public class OptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
	}

	public class TreeListColumn
	{
		string caption;
		public string Name { get; set; } = "";
		public string FieldName { get; set; } = "";
		public string Caption { get => caption ?? FieldName; set => caption = value; }
		public bool Visible { get; set; } = true;
		public int VisibleIndex { get; set; }
		public int Width { get; set; } = 75;
		public int AbsoluteIndex { get; internal set; } = -1;
		public RepositoryItem ColumnEdit { get; set; }
		public UnboundColumnType UnboundType { get; set; }
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
		public TreeList TreeList { get; internal set; }
	}

	public class TreeListColumnCollection : IEnumerable
	{
		readonly TreeList owner;
		readonly List<TreeListColumn> list = new List<TreeListColumn>();
		internal TreeListColumnCollection(TreeList owner) { this.owner = owner; }
		public int Count => list.Count;
		public TreeListColumn this[int index] => list[index];
		public TreeListColumn this[string fieldName] => list.FirstOrDefault(c => c.FieldName == fieldName);
		public void Add(TreeListColumn column) { column.AbsoluteIndex = list.Count; column.TreeList = owner; list.Add(column); owner.RefreshAll(); }
		public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNodes : IEnumerable
	{
		readonly List<TreeListNode> list = new List<TreeListNode>();
		public TreeListNodes(TreeList treeList, TreeListNode parentNode) { TreeList = treeList; ParentNode = parentNode; }
		public TreeList TreeList { get; }
		public TreeListNode ParentNode { get; }
		public int Count => list.Count;
		public TreeListNode this[int index] => list[index];
		internal void Add(TreeListNode node) => list.Add(node);
		internal void Remove(TreeListNode node) => list.Remove(node);
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class TreeListNode
	{
		bool isChecked, expanded;
		int imageIndex = -1, stateImageIndex = -1;
		internal object[] Values = new object[0];
		internal TreeNode View;
		public TreeListNode(int id, TreeListNodes owner)
		{
			Id = id;
			Owner = owner;
			Nodes = new TreeListNodes(owner?.TreeList, this);
		}
		public int Id { get; }
		public TreeListNodes Owner { get; }
		public TreeListNodes Nodes { get; }
		public TreeList TreeList => Owner?.TreeList;
		public TreeListNode ParentNode => Owner?.ParentNode;
		public bool Checked { get => isChecked; set { isChecked = value; if (View != null && View.Checked != value) View.Checked = value; } }
		public bool Expanded { get => expanded; set { expanded = value; if (View != null) { if (value) View.Expand(); else View.Collapse(); } } }
		public int ImageIndex { get => imageIndex; set { imageIndex = value; TreeList?.UpdateView(this); } }
		public int StateImageIndex { get => stateImageIndex; set { stateImageIndex = value; TreeList?.UpdateView(this); } }

		public object GetValue(int columnIndex) => columnIndex >= 0 && columnIndex < Values.Length ? Values[columnIndex] : null;
		public object GetValue(TreeListColumn column) => column == null ? null : GetValue(column.AbsoluteIndex);
		public void SetValue(int columnIndex, object value)
		{
			if (columnIndex < 0) return;
			if (columnIndex >= Values.Length) Array.Resize(ref Values, columnIndex + 1);
			if (Equals(Values[columnIndex], value)) return;
			Values[columnIndex] = value;
			TreeList?.OnNodeValueSet(this, columnIndex, value);
		}
		public void SetValue(TreeListColumn column, object value) { if (column != null) SetValue(column.AbsoluteIndex, value); }
	}
}

namespace DevExpress.XtraTreeList
{
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(TreeListNode node) { Node = node; }
		public TreeListNode Node { get; }
	}

	public class CellValueChangedEventArgs : NodeEventArgs
	{
		public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node) { Column = column; Value = value; }
		public TreeListColumn Column { get; }
		public object Value { get; }
	}

	public class TreeListOptionsView
	{
		internal event EventHandler Changed;
		bool checkBoxes;
		public bool ShowCheckBoxes { get => checkBoxes; set { checkBoxes = value; Changed?.Invoke(this, EventArgs.Empty); } }
	}

	/// <summary>
	/// Unlike the real control, which draws columns as a grid with in-place cell editors, this stub
	/// shows each node as one line of text in a tree view and edits the focused node's cells in a
	/// row of editors below it.
	/// </summary>
	public class TreeList : Control, ISupportInitialize
	{
		int nextId, loadCount;
		TreeListNode focusedNode;
		object stateImageList, selectImageList;
		readonly TreeView view = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Name = "view" };
		readonly FlowLayoutPanel editors = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Name = "editors" };
		readonly List<KeyValuePair<TreeListColumn, BaseEdit>> openEditors = new List<KeyValuePair<TreeListColumn, BaseEdit>>();

		public TreeList()
		{
			Columns = new TreeListColumnCollection(this);
			Nodes = new TreeListNodes(this, null);
			Controls.Add(view);
			Controls.Add(editors);
			OptionsView.Changed += (s, e) => { view.CheckBoxes = OptionsView.ShowCheckBoxes; RefreshAll(); };
			view.AfterSelect += (s, e) => FocusedNode = e.Node?.Tag as TreeListNode;
			view.AfterCheck += (s, e) =>
			{
				if (!(e.Node.Tag is TreeListNode n) || e.Action == TreeViewAction.Unknown) return;
				n.Checked = e.Node.Checked;
				AfterCheckNode?.Invoke(this, new NodeEventArgs(n));
			};
			view.AfterExpand += (s, e) => { if (e.Node.Tag is TreeListNode n) n.Expanded = true; };
			view.AfterCollapse += (s, e) => { if (e.Node.Tag is TreeListNode n) n.Expanded = false; };
		}

		public TreeListColumnCollection Columns { get; }
		public TreeListNodes Nodes { get; }
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		/// <summary>
		/// KeyFieldName is stored only, and nothing in this stub reads it, whereas the real control
		/// uses it to link bound records by key.
		/// </summary>
		public string KeyFieldName { get; set; } = "";
		public string ImageIndexFieldName { get; set; } = "";
		public object StateImageList { get => stateImageList; set { stateImageList = value; UpdateImages(); } }
		public object SelectImageList { get => selectImageList; set { selectImageList = value; UpdateImages(); } }
		public event NodeEventHandler AfterCheckNode;
		public event CellValueChangedEventHandler CellValueChanged;

		/// <summary>
		/// BeginInit does nothing here, and EndInit only redraws every node's text and image.
		/// </summary>
		public void BeginInit() { }
		public void EndInit() => RefreshAll();
		public void BeginUnboundLoad() { loadCount++; view.BeginUpdate(); }
		public void EndUnboundLoad() { if (loadCount > 0) loadCount--; view.EndUpdate(); }

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
		{
			var owner = parentNode?.Nodes ?? Nodes;
			var node = new TreeListNode(nextId++, owner);
			if (nodeData is object[] values) node.Values = (object[])values.Clone();
			else if (nodeData != null) node.Values = new[] { nodeData };
			owner.Add(node);
			node.View = new TreeNode { Tag = node };
			UpdateView(node);
			(parentNode?.View?.Nodes ?? view.Nodes).Add(node.View);
			if (focusedNode == null && parentNode == null) FocusedNode = node;
			return node;
		}

		static IEnumerable<TreeListNode> All(TreeListNodes nodes)
		{
			foreach (TreeListNode n in nodes) { yield return n; foreach (var c in All(n.Nodes)) yield return c; }
		}

		public object GetDataRecordByNode(TreeListNode node) => node == null ? null : new ArrayList(node.Values);

		public TreeListNode FocusedNode
		{
			get => focusedNode;
			set
			{
				if (focusedNode == value) return;
				PostEditor();
				focusedNode = value;
				if (value?.View != null && view.SelectedNode != value.View) view.SelectedNode = value.View;
				BuildEditors();
			}
		}

		public void PostEditor()
		{
			if (focusedNode == null) return;
			foreach (var e in openEditors)
				if (!Equals(focusedNode.GetValue(e.Key.AbsoluteIndex), e.Value.EditValue)) focusedNode.SetValue(e.Key.AbsoluteIndex, e.Value.EditValue);
		}

		void BuildEditors()
		{
			foreach (Control c in editors.Controls.Cast<Control>().ToArray()) c.Dispose();
			openEditors.Clear();
			if (focusedNode == null) return;
			foreach (TreeListColumn col in Columns)
			{
				if (col.ColumnEdit == null || !col.OptionsColumn.AllowEdit || !col.Visible) continue;
				if (col.ColumnEdit is RepositoryItemButtonEdit be && be.TextEditStyle == TextEditStyles.HideTextEditor)
				{
					var text = be.Buttons.Count > 0 && be.Buttons[0].Caption.Length > 0 ? be.Buttons[0].Caption : col.Caption;
					var b = new Button { Text = text, AutoSize = true, Name = col.Name };
					var item = be;
					b.Click += (s, e) => item.RaiseClick(b, e);
					editors.Controls.Add(b);
					continue;
				}
				var editor = col.ColumnEdit.CreateEditor();
				editor.Name = col.Name;
				editor.Width = Math.Max(col.Width, 150);
				editor.EditValue = focusedNode.GetValue(col.AbsoluteIndex);
				var column = col;
				editor.EditValueChanged += (s, e) =>
				{
					if (focusedNode == null || Equals(focusedNode.GetValue(column.AbsoluteIndex), editor.EditValue)) return;
					focusedNode.SetValue(column.AbsoluteIndex, editor.EditValue);
					CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, focusedNode, editor.EditValue));
				};
				openEditors.Add(new KeyValuePair<TreeListColumn, BaseEdit>(col, editor));
				editors.Controls.Add(new Label { Text = col.Caption, AutoSize = true, Margin = new Padding(3, 6, 0, 0) });
				editors.Controls.Add(editor);
			}
		}

		internal void OnNodeValueSet(TreeListNode node, int columnIndex, object value)
		{
			UpdateView(node);
			if (node == focusedNode)
				foreach (var e in openEditors)
					if (e.Key.AbsoluteIndex == columnIndex && !Equals(e.Value.EditValue, value)) e.Value.EditValue = value;
		}

		internal void UpdateView(TreeListNode node)
		{
			var v = node.View;
			if (v == null) return;
			var parts = new List<string>();
			for (int i = 0; i < Math.Max(Columns.Count, 1); i++)
			{
				var col = i < Columns.Count ? Columns[i] : null;
				if (col != null && (!col.Visible || col.ColumnEdit is RepositoryItemButtonEdit b && b.TextEditStyle == TextEditStyles.HideTextEditor)) continue;
				var value = node.GetValue(i);
				if (col != null && (col.FieldName == ImageIndexFieldName && ImageIndexFieldName.Length > 0)) continue;
				parts.Add(col?.ColumnEdit != null ? col.ColumnEdit.GetDisplayText(value) : Convert.ToString(value));
			}
			// Cells are joined into one string with empty ones dropped, since the tree view has no
			// columns, whereas the real control shows each value in its own cell.
			v.Text = Columns.Count == 0 ? Convert.ToString(node.GetValue(0)) : string.Join(" | ", parts.Where(p => p.Length > 0));
			// The tree view has a single image slot, so the select image wins and the state image
			// shows only when no select image is set, whereas the real control draws both images
			// side by side.
			int image = node.ImageIndex >= 0 ? node.ImageIndex : node.StateImageIndex;
			v.ImageIndex = image;
			v.SelectedImageIndex = image;
			if (v.Checked != node.Checked) v.Checked = node.Checked;
			if (node.Expanded && !v.IsExpanded) v.Expand();
		}

		void UpdateImages()
		{
			// Only a WinForms ImageList is used here, with the select list preferred, whereas the
			// real control also accepts DevExpress image collections and keeps the two lists
			// apart.
			view.ImageList = (selectImageList ?? stateImageList) as ImageList;
			RefreshAll();
		}

		internal void RefreshAll() { foreach (var n in All(Nodes)) UpdateView(n); }
	}
}
