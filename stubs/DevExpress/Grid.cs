// Stand-in for DevExpress (XtraGrid part): a grid control showing its bound list in a WinForms DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
	/// <summary>
	/// GridView turns these column settings into DataGridView text columns. It does so when a
	/// column, the main view or the data source changes. The DataGridView's clicks and selection
	/// changes come back as GridView events.
	/// </summary>
	public class GridColumn
	{
		string caption;
		bool visible = true;
		public string Name { get; set; } = "";
		public string FieldName { get; set; } = "";
		public string Caption { get => caption ?? FieldName; set { caption = value; View?.RefreshColumns(); } }
		/// <summary>
		/// Hiding a column leaves VisibleIndex unchanged, while DevExpress sets VisibleIndex to -1.
		/// </summary>
		public bool Visible { get => visible; set { visible = value; View?.RefreshColumns(); } }
		public int VisibleIndex { get; set; }
		public int Width { get; set; } = 100;
		public int AbsoluteIndex { get; internal set; } = -1;
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public ColumnView View { get; internal set; }
	}

	public class GridColumnCollection : IEnumerable
	{
		readonly ColumnView view;
		readonly List<GridColumn> list = new List<GridColumn>();
		internal GridColumnCollection(ColumnView view) { this.view = view; }
		public int Count => list.Count;
		public GridColumn this[int index] => list[index];
		public GridColumn this[string fieldName] => list.FirstOrDefault(c => c.FieldName == fieldName);
		public void Add(GridColumn column) { column.AbsoluteIndex = list.Count; column.View = view; list.Add(column); view.RefreshColumns(); }
		public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public class BaseView : Component, ISupportInitialize
	{
		GridControl grid;
		public string Name { get; set; } = "";
		public GridControl GridControl { get => grid; set { grid = value; OnGridControlChanged(); } }
		public virtual void BeginInit() { }
		public virtual void EndInit() => OnGridControlChanged();
		protected internal virtual void OnGridControlChanged() { }
		protected internal virtual void OnDataSourceChanged() { }
	}

	public class ColumnView : BaseView
	{
		public ColumnView() { Columns = new GridColumnCollection(this); }
		public GridColumnCollection Columns { get; }
		internal void RefreshColumns() => OnGridControlChanged();
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridEditingMode { Default, Inplace, EditForm, EditFormInplace, EditFormInplaceHideCurrentRow }

	public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

	public class RowClickEventArgs : MouseEventArgs
	{
		public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
		public int RowHandle { get; }
		public bool Handled { get; set; }
	}

	public class GridOptionsBehavior
	{
		public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
		public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
		public DefaultBoolean AllowFixedGroups { get; set; } = DefaultBoolean.Default;
		public bool Editable { get; set; } = true;
		public bool ReadOnly { get; set; }
		public GridEditingMode EditingMode { get; set; }
	}

	public class GridOptionsView
	{
		public bool ShowGroupPanel { get; set; } = true;
		public bool ShowGroupExpandCollapseButtons { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
		public bool ShowColumnHeaders { get; set; } = true;
	}

	public class GridView : ColumnView
	{
		public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public event RowClickEventHandler RowClick;
		public event SelectionChangedEventHandler SelectionChanged;

		DataGridView Grid => GridControl?.Table;
		public int RowCount => Grid?.RowCount ?? 0;
		public int SelectedRowsCount => Grid?.SelectedRows.Count ?? 0;
		public int[] GetSelectedRows() => Grid == null ? new int[0] : Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
		/// <summary>
		/// Here a row handle is simply the DataGridView row index, with -1 when there is no current
		/// row. In DevExpress, group rows and the new-item row take negative handles, and handles
		/// need not match the data source order.
		/// </summary>
		public int FocusedRowHandle
		{
			get => Grid?.CurrentRow?.Index ?? -1;
			set { if (Grid != null && value >= 0 && value < Grid.RowCount) { Grid.CurrentCell = Grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible); } }
		}
		public object GetRow(int rowHandle) => Grid != null && rowHandle >= 0 && rowHandle < Grid.RowCount ? Grid.Rows[rowHandle].DataBoundItem : null;
		public object GetFocusedRow() => GetRow(FocusedRowHandle);
		/// <summary>
		/// IndexOf returns the first equal object, so a list holding the same item twice gives the
		/// first position for both rows.
		/// </summary>
		public int GetDataSourceRowIndex(int rowHandle) => (GridControl?.DataSource as IList)?.IndexOf(GetRow(rowHandle)) ?? -1;

		protected internal override void OnGridControlChanged()
		{
			var g = Grid;
			if (g == null || GridControl.MainView != this) return;
			g.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
			g.AllowUserToAddRows = OptionsBehavior.AllowAddRows == DefaultBoolean.True;
			g.AllowUserToDeleteRows = OptionsBehavior.AllowDeleteRows == DefaultBoolean.True;
			g.RowHeadersVisible = OptionsView.ShowIndicator;
			g.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
			if (Columns.Count == 0) { g.AutoGenerateColumns = true; return; }
			g.AutoGenerateColumns = false;
			g.Columns.Clear();
			foreach (GridColumn c in Columns.Cast<GridColumn>().OrderBy(c => c.VisibleIndex))
			{
				var fmt = c.DisplayFormat.FormatString ?? "";
				if (fmt.Length > 1 && fmt[0] == '"' && fmt[fmt.Length - 1] == '"') fmt = fmt.Substring(1, fmt.Length - 2);
				g.Columns.Add(new DataGridViewTextBoxColumn
				{
					Name = c.Name, DataPropertyName = c.FieldName, HeaderText = c.Caption, Visible = c.Visible, Width = c.Width,
					DefaultCellStyle = { Format = c.DisplayFormat.FormatType == FormatType.None ? "" : fmt },
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
				});
			}
		}

		internal void RaiseRowClick(MouseEventArgs e, int row) => RowClick?.Invoke(this, new RowClickEventArgs(e, row));
		internal void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
	}
}

namespace DevExpress.XtraGrid
{
	public class ViewRepositoryCollection : List<BaseView> { }

	public class GridControl : Control, ISupportInitialize
	{
		BaseView mainView;
		internal readonly DataGridView Table = new DataGridView
		{
			Dock = DockStyle.Fill, Name = "table", SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = true,
			AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, ReadOnly = true
		};

		public GridControl()
		{
			Controls.Add(Table);
			Table.CellMouseClick += (s, e) => { if (e.RowIndex >= 0) (mainView as GridView)?.RaiseRowClick(e, e.RowIndex); };
			Table.CellMouseDoubleClick += (s, e) =>
			{
				if (e.RowIndex >= 0) (mainView as GridView)?.RaiseRowClick(new MouseEventArgs(e.Button, 2, e.X, e.Y, e.Delta), e.RowIndex);
			};
			Table.SelectionChanged += (s, e) => (mainView as GridView)?.RaiseSelectionChanged();
		}

		public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
		public BaseView MainView
		{
			get => mainView;
			set { mainView = value; if (value != null) { if (!ViewCollection.Contains(value)) ViewCollection.Add(value); if (value.GridControl != this) value.GridControl = this; else value.OnGridControlChanged(); } }
		}
		public object DataSource
		{
			get => Table.DataSource;
			set { Table.DataSource = value; mainView?.OnGridControlChanged(); mainView?.OnDataSourceChanged(); }
		}
		public void BeginInit() { }
		public void EndInit() => mainView?.OnGridControlChanged();
	}
}
