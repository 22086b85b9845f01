// Stand-in for DevExpress (XtraBars.Ribbon part): a ribbon form and a ribbon drawn with WinForms ToolStrips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars.Ribbon
{
	/// <summary>
	/// RibbonControl draws itself with three docked ToolStrips. It disposes and rebuilds all of
	/// them, outside BeginInit/EndInit, whenever pages, groups, links, the selected page, the
	/// minimized state or the toolbar location change. The application button shows
	/// ApplicationButtonDropDownControl. That can be a BackstageViewControl, whose menu strip and
	/// tab content panels are rebuilt the same way.
	/// </summary>
	[Flags]
	public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
	public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, MacOffice, OfficeUniversal }
	public enum RibbonControlColorScheme { Default, Yellow, Blue, Green, Orange, Purple, DarkBlue }
	public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

	public class RibbonForm : XtraForm
	{
		public RibbonControl Ribbon { get; set; }
		public DefaultBoolean AllowFormGlass { get; set; } = DefaultBoolean.Default;
	}

	public class RibbonBarManager : BarManager
	{
		internal RibbonBarManager(RibbonControl ribbon) { Ribbon = ribbon; }
		public RibbonControl Ribbon { get; }
	}

	public class RibbonQuickAccessToolbar
	{
		internal RibbonQuickAccessToolbar(RibbonControl ribbon) { ItemLinks.Changed += (s, e) => ribbon.Rebuild(); }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
	}

	public class RibbonPageGroup : Component
	{
		string text = "";
		bool visible = true;
		public RibbonPageGroup() { ItemLinks.Changed += (s, e) => Page?.Ribbon?.Rebuild(); }
		public string Name { get; set; } = "";
		public string Text { get => text; set { text = value ?? ""; Page?.Ribbon?.Rebuild(); } }
		public bool Visible { get => visible; set { visible = value; Page?.Ribbon?.Rebuild(); } }
		public RibbonPage Page { get; internal set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
	}

	public class RibbonPageGroupCollection : IEnumerable
	{
		readonly RibbonPage page;
		readonly List<RibbonPageGroup> list = new List<RibbonPageGroup>();
		internal RibbonPageGroupCollection(RibbonPage page) { this.page = page; }
		public int Count => list.Count;
		public RibbonPageGroup this[int index] => list[index];
		public void Add(RibbonPageGroup group) { group.Page = page; list.Add(group); page.Ribbon?.Rebuild(); }
		public void AddRange(RibbonPageGroup[] groups) { foreach (var g in groups) Add(g); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class RibbonPage : Component
	{
		string text = "";
		bool visible = true;
		public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
		public string Name { get; set; } = "";
		public string Text { get => text; set { text = value ?? ""; Ribbon?.Rebuild(); } }
		public bool Visible { get => visible; set { visible = value; Ribbon?.Rebuild(); } }
		public RibbonControl Ribbon { get; internal set; }
		public RibbonPageGroupCollection Groups { get; }
	}

	public class RibbonPageCollection : IEnumerable
	{
		readonly RibbonControl ribbon;
		readonly List<RibbonPage> list = new List<RibbonPage>();
		internal RibbonPageCollection(RibbonControl ribbon) { this.ribbon = ribbon; }
		public int Count => list.Count;
		public RibbonPage this[int index] => list[index];
		public void Add(RibbonPage page) { page.Ribbon = ribbon; list.Add(page); ribbon.Rebuild(); }
		public void AddRange(RibbonPage[] pages) { foreach (var p in pages) Add(p); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	// A container control, so that the form's ActiveControl chain reaches a focused edit item's text box.
	public class RibbonControl : ContainerControl, ISupportInitialize
	{
		int initCount;
		bool minimized;
		RibbonPage selectedPage;
		RibbonQuickAccessToolbarLocation toolbarLocation;
		readonly ToolStrip header = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, Name = "header" };
		readonly ToolStrip body = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, Name = "body" };
		readonly ToolStrip below = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, Name = "quickAccess" };

		public RibbonControl()
		{
			Manager = new RibbonBarManager(this);
			Pages = new RibbonPageCollection(this);
			Toolbar = new RibbonQuickAccessToolbar(this);
			ExpandCollapseItem = new BarButtonItem { Name = "expandCollapseItem", Caption = "^" };
			ExpandCollapseItem.ItemClick += (s, e) => Minimized = !Minimized;
			Dock = DockStyle.Top;
			Controls.Add(below);
			Controls.Add(body);
			Controls.Add(header);
			Rebuild();
		}

		public RibbonBarManager Manager { get; }
		public BarItems Items => Manager.Items;
		public RibbonPageCollection Pages { get; }
		public RibbonQuickAccessToolbar Toolbar { get; }
		public BarButtonItem ExpandCollapseItem { get; }
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		public Control ApplicationButtonDropDownControl { get; set; }
		public string ApplicationButtonText { get; set; } = "File";
		public bool AutoSizeItems { get; set; }
		public int MaxItemId { get; set; }
		public RibbonControlStyle RibbonStyle { get; set; }
		public event EventHandler BeforeApplicationButtonContentControlShow;
		public bool Minimized { get => minimized; set { minimized = value; Rebuild(); } }
		public RibbonQuickAccessToolbarLocation ToolbarLocation { get => toolbarLocation; set { toolbarLocation = value; Rebuild(); } }
		public RibbonPage SelectedPage
		{
			get => selectedPage;
			set { if (selectedPage == value) return; selectedPage = value; Rebuild(); }
		}

		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; Rebuild(); } }

		public void ShowApplicationButtonContentControl()
		{
			BeforeApplicationButtonContentControlShow?.Invoke(this, EventArgs.Empty);
			if (ApplicationButtonDropDownControl is BackstageViewControl bv) { bv.Dock = DockStyle.Fill; bv.Visible = true; bv.BringToFront(); }
			else if (ApplicationButtonDropDownControl != null) { ApplicationButtonDropDownControl.Visible = true; ApplicationButtonDropDownControl.BringToFront(); }
			else ApplicationMenu?.ShowPopup(PointToScreen(new Point(0, header.Height)));
		}
		public void HideApplicationButtonContentControl()
		{
			if (ApplicationButtonDropDownControl != null) ApplicationButtonDropDownControl.Visible = false;
		}
		internal ApplicationMenu ApplicationMenu { get; set; }

		static void Clear(ToolStrip strip) { foreach (var i in strip.Items.Cast<ToolStripItem>().ToArray()) i.Dispose(); strip.Items.Clear(); }

		internal void Rebuild()
		{
			if (initCount > 0) return;
			SuspendLayout();
			Clear(header); Clear(body); Clear(below);
			var app = new ToolStripButton(ApplicationButtonText) { Name = "applicationButton" };
			app.Click += (s, e) => ShowApplicationButtonContentControl();
			header.Items.Add(app);
			var visiblePages = Pages.Cast<RibbonPage>().Where(p => p.Visible).ToList();
			if (selectedPage == null || !visiblePages.Contains(selectedPage)) selectedPage = visiblePages.FirstOrDefault();
			foreach (var p in visiblePages)
			{
				var tab = new ToolStripButton(p.Text.Length > 0 ? p.Text : p.Name) { Name = p.Name, Checked = p == selectedPage, Tag = p };
				var page = p;
				tab.Click += (s, e) => { if (Minimized) Minimized = false; SelectedPage = page; };
				header.Items.Add(tab);
			}
			var qat = toolbarLocation == RibbonQuickAccessToolbarLocation.Below ? below : header;
			if (toolbarLocation != RibbonQuickAccessToolbarLocation.Hidden)
			{
				if (qat == header) header.Items.Add(new ToolStripSeparator());
				Toolbar.ItemLinks.Fill(qat, false);
			}
			var exp = ExpandCollapseItem.CreateView(null, false);
			exp.Alignment = ToolStripItemAlignment.Right;
			header.Items.Add(exp);
			if (selectedPage != null)
				foreach (RibbonPageGroup g in selectedPage.Groups)
				{
					if (!g.Visible) continue;
					if (body.Items.Count > 0) body.Items.Add(new ToolStripSeparator());
					body.Items.Add(new ToolStripLabel(g.Text) { Name = g.Name, ForeColor = SystemColors.GrayText });
					foreach (BarItemLink l in g.ItemLinks)
					{
						if (l.BeginGroup) body.Items.Add(new ToolStripSeparator());
						// A large view is used only for Large, Default or All. DevExpress treats
						// RibbonItemStyles as the allowed set and picks among them by available
						// width, which this ToolStrip layout never does.
						body.Items.Add(l.Item.CreateView(l, (l.Item.RibbonStyle & RibbonItemStyles.Large) != 0 || l.Item.RibbonStyle == RibbonItemStyles.Default || l.Item.RibbonStyle == RibbonItemStyles.All));
					}
				}
			body.Visible = !minimized;
			below.Visible = toolbarLocation == RibbonQuickAccessToolbarLocation.Below;
			Height = header.PreferredSize.Height + (body.Visible ? body.PreferredSize.Height : 0) + (below.Visible ? below.PreferredSize.Height : 0);
			ResumeLayout();
		}
	}

	public class ApplicationMenu : PopupMenu
	{
		RibbonControl ribbon;
		public ApplicationMenu() { }
		public ApplicationMenu(IContainer container) : base(container) { }
		public new RibbonControl Ribbon { get => ribbon; set { ribbon = value; base.Ribbon = value; if (value != null) value.ApplicationMenu = this; } }
	}

	public delegate void BackstageViewItemEventHandler(object sender, BackstageViewItemEventArgs e);

	public class BackstageViewItemEventArgs : EventArgs
	{
		public BackstageViewItemEventArgs(BackstageViewItemBase item) { Item = item; }
		public BackstageViewItemBase Item { get; }
	}

	public class BackstageViewItemBase : BarItem
	{
		internal BackstageViewControl Owner;
		public new event BackstageViewItemEventHandler ItemClick;
		public override void PerformClick(BarItemLink link)
		{
			if (!Enabled) return;
			base.PerformClick(link);
			ItemClick?.Invoke(this, new BackstageViewItemEventArgs(this));
		}
	}

	public class BackstageViewButtonItem : BackstageViewItemBase
	{
		public override void PerformClick(BarItemLink link)
		{
			if (Enabled) Owner?.Ribbon?.HideApplicationButtonContentControl();
			base.PerformClick(link);
		}
	}

	public class BackstageViewItemSeparator : BackstageViewItemBase
	{
		internal override ToolStripItem CreateView(BarItemLink link, bool large) => new ToolStripSeparator();
	}

	public class BackstageViewTabItem : BackstageViewItemBase
	{
		bool selected;
		public BackstageViewClientControl ContentControl { get; set; }
		public bool Selected { get => selected; set { selected = value; if (value && Owner != null) Owner.SelectedTab = this; OnChanged(); } }
		public override void PerformClick(BarItemLink link) { if (!Enabled) return; Selected = true; base.PerformClick(link); }
		internal void SetSelected(bool value) { if (selected == value) return; selected = value; OnChanged(); }
		internal override void UpdateView(ToolStripItem v) { base.UpdateView(v); if (v is ToolStripButton b) b.Checked = selected; }
	}

	public class BackstageViewClientControl : ScrollableControl
	{
		public event EventHandler Load;
		bool loaded;
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && !loaded && IsHandleCreated) { loaded = true; Load?.Invoke(this, EventArgs.Empty); }
		}
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (Visible && !loaded) { loaded = true; Load?.Invoke(this, EventArgs.Empty); }
		}
	}

	public class BackstageViewItemCollection : IEnumerable
	{
		readonly BackstageViewControl owner;
		readonly List<BackstageViewItemBase> list = new List<BackstageViewItemBase>();
		internal BackstageViewItemCollection(BackstageViewControl owner) { this.owner = owner; }
		public int Count => list.Count;
		public BackstageViewItemBase this[int index] => list[index];
		public void Add(BackstageViewItemBase item) { item.Owner = owner; list.Add(item); owner.Rebuild(); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class BackstageViewControl : Control, ISupportInitialize
	{
		int initCount;
		BackstageViewTabItem selectedTab;
		readonly ToolStrip menu = new ToolStrip { Dock = DockStyle.Left, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow, Width = 150, Name = "backstageMenu" };
		public BackstageViewControl()
		{
			Items = new BackstageViewItemCollection(this);
			Visible = false;
			Controls.Add(menu);
		}
		public BackstageViewItemCollection Items { get; }
		public RibbonControl Ribbon { get; set; }
		public RibbonControlColorScheme ColorScheme { get; set; }
		public int SelectedTabIndex
		{
			get => selectedTab == null ? -1 : Items.Cast<BackstageViewItemBase>().OfType<BackstageViewTabItem>().ToList().IndexOf(selectedTab);
			set { var tabs = Items.Cast<BackstageViewItemBase>().OfType<BackstageViewTabItem>().ToList(); if (value >= 0 && value < tabs.Count) SelectedTab = tabs[value]; }
		}
		public BackstageViewTabItem SelectedTab
		{
			get => selectedTab;
			set
			{
				if (selectedTab == value) return;
				selectedTab = value;
				foreach (var t in Items.Cast<BackstageViewItemBase>().OfType<BackstageViewTabItem>()) t.SetSelected(t == value);
				ShowContent();
			}
		}
		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; Rebuild(); } }

		void ShowContent()
		{
			foreach (var t in Items.Cast<BackstageViewItemBase>().OfType<BackstageViewTabItem>())
				if (t.ContentControl != null)
				{
					if (t.ContentControl.Parent != this) Controls.Add(t.ContentControl);
					t.ContentControl.Dock = DockStyle.Fill;
					t.ContentControl.Visible = t == selectedTab;
					if (t == selectedTab) t.ContentControl.BringToFront();
				}
		}

		internal void Rebuild()
		{
			if (initCount > 0) return;
			foreach (var i in menu.Items.Cast<ToolStripItem>().ToArray()) i.Dispose();
			menu.Items.Clear();
			var back = new ToolStripButton("<") { Name = "back" };
			back.Click += (s, e) => Ribbon?.HideApplicationButtonContentControl();
			menu.Items.Add(back);
			foreach (BackstageViewItemBase i in Items) menu.Items.Add(i.CreateView(null, false));
			if (selectedTab == null) selectedTab = Items.Cast<BackstageViewItemBase>().OfType<BackstageViewTabItem>().FirstOrDefault(t => t.Selected);
			ShowContent();
		}
	}
}
