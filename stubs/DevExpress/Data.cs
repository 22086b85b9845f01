// Stand-in for DevExpress (Data part): selection-change event shapes.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -1) { }
		public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
		public CollectionChangeAction Action { get; }
		public int ControllerRow { get; }
	}
}

namespace DevExpress.Data.Filtering
{
	/// <summary>
	/// Empty here; DevExpress's CriteriaOperator parses and combines filter expressions.
	/// </summary>
	public abstract class CriteriaOperator { }
}
