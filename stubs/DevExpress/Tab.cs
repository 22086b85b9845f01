// Stand-in for DevExpress (XtraTab part): a tab control on WinForms TabControl whose pages can be hidden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
	public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
		public XtraTabPage PrevPage { get; }
		public XtraTabPage Page { get; }
	}

	public class TabPageChangingEventArgs : TabPageChangedEventArgs
	{
		public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
		public bool Cancel { get; set; }
	}

	public class PageAppearance
	{
		/// <summary>
		/// Header settings are kept but never applied to drawing in this stub, whereas the real
		/// page paints its header with them.
		/// </summary>
		public AppearanceObject Header { get; } = new AppearanceObject();
	}

	[ToolboxItem(false), DesignTimeVisible(false)]
	public class XtraTabPage : TabPage
	{
		bool pageVisible = true;
		Image image;
		public XtraTabControl TabControl { get; internal set; }
		public PageAppearance Appearance { get; } = new PageAppearance();
		public string Tooltip { get => ToolTipText; set => ToolTipText = value; }
		public Image Image { get => image; set { image = value; TabControl?.Sync(); } }
		public bool PageVisible { get => pageVisible; set { if (pageVisible == value) return; pageVisible = value; TabControl?.Sync(); } }
	}

	public class XtraTabPageCollection : IEnumerable
	{
		readonly XtraTabControl owner;
		readonly List<XtraTabPage> list = new List<XtraTabPage>();
		internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
		internal List<XtraTabPage> List => list;
		public int Count => list.Count;
		public XtraTabPage this[int index] => list[index];
		public void Add(XtraTabPage page) { if (list.Contains(page)) return; page.TabControl = owner; list.Add(page); owner.Sync(); }
		public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) { if (list.Contains(p)) continue; p.TabControl = owner; list.Add(p); } owner.Sync(); }
		public void Clear() { foreach (var p in list) p.TabControl = null; list.Clear(); owner.Sync(); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		XtraTabPage prevPage, pending, from;
		bool syncing;
		public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }
		public new XtraTabPageCollection TabPages { get; }
		/// <summary>
		/// Stored only, and nothing in this stub reads it, while the real control uses it to paint
		/// disabled pages in a disabled state.
		/// </summary>
		public bool UseDisabledStatePainter { get; set; } = true;
		public event TabPageChangedEventHandler SelectedPageChanged;
		public event TabPageChangingEventHandler SelectedPageChanging;
		public void BeginInit() { }
		public void EndInit() { }

		public XtraTabPage SelectedTabPage
		{
			get => from ?? SelectedTab as XtraTabPage;
			set
			{
				if (value != null && !TabPages.List.Contains(value)) { pending = value; return; }
				if (value != null && !value.PageVisible || value == SelectedTabPage) return;
				var args = new TabPageChangingEventArgs(SelectedTabPage, value);
				SelectedPageChanging?.Invoke(this, args);
				if (args.Cancel) return;
				from = null;
				syncing = true;
				try { SelectedTab = value; } finally { syncing = false; }
				if (SelectedTabPage != prevPage) RaiseChanged();
			}
		}

		internal void Sync()
		{
			if (syncing) return;
			syncing = true;
			try
			{
				var selected = SelectedTab;
				var visible = TabPages.List.Where(p => p.PageVisible).ToList();
				var images = visible.Where(p => p.Image != null).ToList();
				if (images.Count > 0)
				{
					if (ImageList == null) ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
					ImageList.Images.Clear();
					foreach (var p in images) { ImageList.Images.Add(p.Image); p.ImageIndex = ImageList.Images.Count - 1; }
				}
				var current = base.TabPages.Cast<TabPage>().ToList();
				if (!current.SequenceEqual(visible))
				{
					foreach (var p in current.Except(visible)) base.TabPages.Remove(p);
					for (int i = 0; i < visible.Count; i++)
					{
						int at = base.TabPages.IndexOf(visible[i]);
						if (at == i) continue;
						if (at >= 0) base.TabPages.Remove(visible[i]);
						base.TabPages.Insert(i, visible[i]);
					}
				}
				if (pending != null && base.TabPages.Contains(pending)) { selected = pending; pending = null; }
				if (selected != null && base.TabPages.Contains(selected)) SelectedTab = selected;
			}
			finally { syncing = false; }
			if (SelectedTabPage != prevPage) RaiseChanged();
		}

		void RaiseChanged()
		{
			var old = prevPage;
			prevPage = SelectedTabPage;
			SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(old, prevPage));
		}

		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			base.OnSelecting(e);
			if (syncing || e.Cancel) return;
			// Mono has selected the new page already; as in the real control, the page stays the old one while Changing runs.
			from = prevPage;
			var args = new TabPageChangingEventArgs(SelectedTabPage, e.TabPage as XtraTabPage);
			try { SelectedPageChanging?.Invoke(this, args); } finally { from = null; }
			e.Cancel = args.Cancel;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (!syncing && SelectedTabPage != prevPage) RaiseChanged();
		}
	}
}
