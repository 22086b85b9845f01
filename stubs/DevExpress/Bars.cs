// Stand-in for DevExpress (XtraBars part): bar items, links, bars and a bar manager on WinForms ToolStrips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; }
		public BarItemLink Link { get; }
	}

	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	public enum CheckBoxVisibility { None, BeforeText, AfterText }

	[Serializable]
	public class BarManagerCategory
	{
		public BarManagerCategory() { }
		public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
		public string Name { get; set; }
		public Guid Guid { get; set; }
		public bool Visible { get; set; } = true;
	}

	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarItem : Component
	{
		string caption = "", hint = "";
		bool enabled = true;
		Image glyph, largeGlyph;
		internal readonly List<ToolStripItem> Views = new List<ToolStripItem>();
		public int Id { get; set; }
		public string Name { get; set; } = "";
		public object Tag { get; set; }
		public string Description { get; set; } = "";
		public Guid CategoryGuid { get; set; }
		public RibbonItemStyles RibbonStyle { get; set; } = RibbonItemStyles.All;
		/// <summary>
		/// AllowGlyphSkinning, GlyphDisabled and LargeGlyphDisabled are only stored here;
		/// DevExpress draws the disabled glyphs and can tint glyphs by skin.
		/// </summary>
		public DefaultBoolean AllowGlyphSkinning { get; set; } = DefaultBoolean.Default;
		public Image GlyphDisabled { get; set; }
		public Image LargeGlyphDisabled { get; set; }
		public BarManager Manager { get; set; }
		public string Caption { get => caption; set { caption = value ?? ""; OnChanged(); } }
		public string Hint { get => hint; set { hint = value ?? ""; OnChanged(); } }
		public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
		public Image Glyph { get => glyph; set { glyph = value; OnChanged(); } }
		public Image LargeGlyph { get => largeGlyph; set { largeGlyph = value; OnChanged(); } }
		public event ItemClickEventHandler ItemClick;

		public BarItem() { }
		public BarItem(BarManager manager) { manager?.Items.Add(this); }

		public void PerformClick() { PerformClick(null); }
		public virtual void PerformClick(BarItemLink link) { if (Enabled) OnItemClick(link); }
		protected virtual void OnItemClick(BarItemLink link) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, link)); }

		protected void OnChanged() { foreach (var v in Views.ToArray()) UpdateView(v); }

		internal virtual ToolStripItem CreateView(BarItemLink link, bool large)
		{
			var b = new ToolStripButton { Tag = link };
			b.Click += (s, e) => PerformClick(link);
			return AttachView(b, large);
		}

		internal ToolStripItem AttachView(ToolStripItem v, bool large)
		{
			if (large) { v.ImageScaling = ToolStripItemImageScaling.None; v.TextImageRelation = TextImageRelation.ImageAboveText; }
			v.Name = Name;
			Views.Add(v);
			v.Disposed += (s, e) => Views.Remove(v);
			UpdateView(v);
			return v;
		}

		internal virtual void UpdateView(ToolStripItem v)
		{
			bool large = v.TextImageRelation == TextImageRelation.ImageAboveText;
			v.Text = Caption;
			v.ToolTipText = Hint.Length > 0 ? Hint : Caption;
			v.Enabled = Enabled;
			v.Image = large && LargeGlyph != null ? LargeGlyph : Glyph;
			if (v.Image == null) v.DisplayStyle = ToolStripItemDisplayStyle.Text;
			else if (!large && (RibbonStyle == RibbonItemStyles.SmallWithoutText || v.Owner?.Tag is Bar)) v.DisplayStyle = ToolStripItemDisplayStyle.Image;
			else v.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
		}
	}

	public class BarButtonItem : BarItem
	{
		public BarButtonItem() { }
		public BarButtonItem(BarManager manager, string caption) : base(manager) { Caption = caption; }
	}

	/// <summary>
	/// DevExpress's button group holds its own item links shown side by side; this one has none and
	/// shows as a single button.
	/// </summary>
	public class BarButtonGroup : BarItem { }

	public class BarCheckItem : BarItem
	{
		bool isChecked;
		public BarCheckItem() { }
		public BarCheckItem(BarManager manager, bool check) : base(manager) { isChecked = check; }
		/// <summary>
		/// Only stored here: the check state shows as a pressed button, never as a check box as in
		/// DevExpress.
		/// </summary>
		public CheckBoxVisibility CheckBoxVisibility { get; set; }
		public event ItemClickEventHandler CheckedChanged;
		public bool Checked
		{
			get => isChecked;
			set { if (isChecked == value) return; isChecked = value; OnChanged(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
		}
		public bool BindableChecked { get => Checked; set => Checked = value; }
		public override void PerformClick(BarItemLink link)
		{
			if (!Enabled) return;
			Checked = !Checked;
			OnItemClick(link);
		}
		internal override void UpdateView(ToolStripItem v)
		{
			base.UpdateView(v);
			if (v is ToolStripButton b) b.Checked = isChecked;
		}
	}

	public class BarStaticItem : BarItem
	{
		/// <summary>
		/// Only stored here; the label ignores it, whereas DevExpress aligns the text by it.
		/// </summary>
		public StringAlignment TextAlignment { get; set; }
		internal override ToolStripItem CreateView(BarItemLink link, bool large) => AttachView(new ToolStripLabel { Tag = link }, large);
	}

	public class BarItemAppearances
	{
		public AppearanceObject Normal { get; } = new AppearanceObject();
		public AppearanceObject Hovered { get; } = new AppearanceObject();
		public AppearanceObject Pressed { get; } = new AppearanceObject();
		public AppearanceObject Disabled { get; } = new AppearanceObject();
	}

	public class BarEditItem : BarItem
	{
		object editValue;
		/// <summary>
		/// Any repository item shows as a plain text box, whereas DevExpress hosts the matching
		/// editor. Only a spin item changes anything here, by turning values into decimals.
		/// </summary>
		public RepositoryItem Edit { get; set; }
		/// <summary>
		/// Only stored here; unlike DevExpress, these appearances never reach the text box.
		/// </summary>
		public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
		public int Width { get; set; } = 80;
		public event EventHandler EditValueChanged;
		public object EditValue
		{
			get => editValue;
			set
			{
				if (Edit is RepositoryItemSpinEdit && value is IConvertible && !(value is string)) value = Convert.ToDecimal(value);
				if (Equals(editValue, value)) return;
				editValue = value;
				OnChanged();
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		internal override ToolStripItem CreateView(BarItemLink link, bool large)
		{
			var t = new ToolStripTextBox { Tag = link, AutoSize = false, Width = Width };
			// Mono sizes a strip text box by its text, so the designer's width is held as its minimum and maximum
			t.Control.MinimumSize = t.Control.MaximumSize = new Size(Width, 0);
			void commit()
			{
				if (Edit is RepositoryItemSpinEdit) { if (decimal.TryParse(t.Text, out var d)) EditValue = d; else UpdateView(t); }
				else EditValue = t.Text;
			}
			t.Leave += (s, e) => commit();
			t.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) commit(); };
			return AttachView(t, false);
		}
		internal override void UpdateView(ToolStripItem v)
		{
			if (!(v is ToolStripTextBox t)) { base.UpdateView(v); return; }
			t.Enabled = Enabled;
			t.ToolTipText = Caption;
			t.Text = Convert.ToString(editValue);
		}
	}

	public class BarItemLink
	{
		internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public BarItem Item { get; }
		public bool BeginGroup { get; set; }
	}

	public class BarItemLinkCollection : IEnumerable
	{
		readonly List<BarItemLink> list = new List<BarItemLink>();
		internal event EventHandler Changed;
		public int Count => list.Count;
		public BarItemLink this[int index] => list[index];
		public BarItemLink Add(BarItem item) => Add(item, false);
		public BarItemLink Add(BarItem item, bool beginGroup)
		{
			var l = new BarItemLink(item, beginGroup);
			list.Add(l);
			Changed?.Invoke(this, EventArgs.Empty);
			return l;
		}
		public void RemoveAt(int index) { list.RemoveAt(index); Changed?.Invoke(this, EventArgs.Empty); }
		public void Clear() { list.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();

		internal void Fill(ToolStrip strip, bool large)
		{
			foreach (var l in list)
			{
				if (l.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
				strip.Items.Add(l.Item.CreateView(l, large));
			}
		}
	}

	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public BarItem Item { get; }
		public bool BeginGroup { get; }
	}

	public class LinksInfo : List<LinkPersistInfo>
	{
		internal event EventHandler Added;
		public new void AddRange(IEnumerable<LinkPersistInfo> infos) { base.AddRange(infos); Added?.Invoke(this, EventArgs.Empty); }
	}

	public class OptionsBar
	{
		/// <summary>
		/// Only stored here; no rename is offered.
		/// </summary>
		public bool AllowRename { get; set; }
	}

	public class Bar
	{
		BarDockStyle dockStyle = BarDockStyle.Top;
		StandaloneBarDockControl standalone;
		bool visible = true;
		internal ToolStrip Strip;
		public Bar()
		{
			ItemLinks.Changed += (s, e) => Manager?.Relayout();
			LinksPersistInfo.Added += (s, e) => { foreach (var i in LinksPersistInfo) ItemLinks.Add(i.Item, i.BeginGroup); LinksPersistInfo.Clear(); };
		}
		public BarManager Manager { get; internal set; }
		public string BarName { get; set; } = "";
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		/// <summary>
		/// Offset is only stored and saved here; DevExpress uses it to place the bar along its row.
		/// </summary>
		public int Offset { get; set; }
		public Point FloatLocation { get; set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
		public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
		public OptionsBar OptionsBar { get; } = new OptionsBar();
		public event EventHandler DockChanged;
		public bool Visible { get => visible; set { visible = value; Manager?.Relayout(); } }
		public BarDockStyle DockStyle
		{
			get => dockStyle;
			set { if (dockStyle == value) return; dockStyle = value; Manager?.Relayout(); DockChanged?.Invoke(this, EventArgs.Empty); }
		}
		public StandaloneBarDockControl StandaloneBarDockControl
		{
			get => standalone;
			set
			{
				standalone = value;
				if (value != null) DockStyle = BarDockStyle.Standalone;
				else if (dockStyle == BarDockStyle.Standalone) DockStyle = BarDockStyle.Top;
				Manager?.Relayout();
			}
		}
	}

	public class Bars : IEnumerable
	{
		readonly BarManager manager;
		readonly List<Bar> list = new List<Bar>();
		internal Bars(BarManager manager) { this.manager = manager; }
		public int Count => list.Count;
		public Bar this[int index] => list[index];
		public Bar this[string name] => list.FirstOrDefault(b => b.BarName == name);
		public void Add(Bar bar) { bar.Manager = manager; list.Add(bar); manager.Relayout(); }
		public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class BarItems : IEnumerable
	{
		readonly BarManager manager;
		readonly List<BarItem> list = new List<BarItem>();
		internal BarItems(BarManager manager) { this.manager = manager; }
		public int Count => list.Count;
		public BarItem this[int index] => list[index];
		public BarItem this[string name] => list.FirstOrDefault(i => i.Name == name);
		public void Add(BarItem item) { if (list.Contains(item)) return; item.Manager = manager; list.Add(item); }
		public void AddRange(BarItem[] items) { foreach (var i in items) if (i != null) Add(i); }
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class BarManagerCategoryCollection : List<BarManagerCategory> { }

	public class BarDockControls : List<BarDockControl>
	{
		readonly BarManager manager;
		internal BarDockControls(BarManager manager) { this.manager = manager; }
		public new void Add(BarDockControl c) { c.Manager = manager; base.Add(c); manager.Relayout(); }
	}

	[ToolboxItem(false)]
	public class BarDockControl : Panel
	{
		public BarDockControl() { AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; }
		public BarManager Manager { get; internal set; }
		public virtual bool IsVertical { get; set; }
		internal bool Vertical => IsVertical || Dock == DockStyle.Left || Dock == DockStyle.Right;
	}

	public class StandaloneBarDockControl : BarDockControl
	{
		public StandaloneBarDockControl() { AutoSize = false; }
	}

	public class BarManager : Component, ISupportInitialize
	{
		int initCount;
		Control form;
		public BarManager() { Bars = new Bars(this); Items = new BarItems(this); DockControls = new BarDockControls(this); }
		public BarManager(IContainer container) : this() { container?.Add(this); }
		public Bars Bars { get; }
		public BarItems Items { get; }
		public BarDockControls DockControls { get; }
		public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
		public int MaxItemId { get; set; }
		/// <summary>
		/// Only stored here; the Alt key does nothing.
		/// </summary>
		public bool UseAltKeyForMenu { get; set; } = true;
		public Control Form { get => form; set { form = value; Relayout(); } }

		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; Relayout(); } }

		BarDockControl DockControlFor(Bar bar)
		{
			if (bar.DockStyle == BarDockStyle.Standalone && bar.StandaloneBarDockControl != null) return bar.StandaloneBarDockControl;
			DockStyle want = bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right
				: bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
			var plain = DockControls.Where(c => !(c is StandaloneBarDockControl)).ToList();
			return plain.FirstOrDefault(c => c.Dock == want) ?? plain.FirstOrDefault();
		}

		internal void Relayout()
		{
			if (initCount > 0) return;
			foreach (var c in DockControls) c.SuspendLayout();
			foreach (Bar bar in Bars)
			{
				if (bar.Strip != null) { foreach (ToolStripItem i in bar.Strip.Items.Cast<ToolStripItem>().ToArray()) i.Dispose(); bar.Strip.Parent?.Controls.Remove(bar.Strip); bar.Strip.Dispose(); bar.Strip = null; }
				var host = DockControlFor(bar);
				// a bar without items takes no room (an empty tool strip would keep its default 100 px)
				if (host == null || !bar.Visible || bar.DockStyle == BarDockStyle.None || bar.ItemLinks.Count == 0) continue;
				var strip = new ToolStrip { Name = bar.BarName, Text = bar.BarName, GripStyle = ToolStripGripStyle.Hidden, Tag = bar };
				if (host.Vertical) { strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow; strip.Dock = DockStyle.Left; }
				else strip.Dock = DockStyle.Top;
				bar.ItemLinks.Fill(strip, false);
				foreach (ToolStripItem i in strip.Items) if (i.Tag is BarItemLink l) l.Item.UpdateView(i);
				bar.Strip = strip;
				host.Controls.Add(strip);
			}
			foreach (var c in DockControls)
			{
				// Row/column order: later controls in the collection dock first, so add in reverse order.
				var strips = c.Controls.OfType<ToolStrip>().Where(s => s.Tag is Bar).OrderBy(s => ((Bar)s.Tag).DockRow).ThenBy(s => ((Bar)s.Tag).DockCol).ToList();
				for (int i = 0; i < strips.Count; i++) c.Controls.SetChildIndex(strips[i], strips.Count - 1 - i);
				c.ResumeLayout();
			}
		}

		public void SaveLayoutToXml(string xmlFile) { using (var s = File.Create(xmlFile)) SaveLayoutToStream(s); }
		/// <summary>
		/// The XML is this stub's own BarLayout format, not the one DevExpress writes, and
		/// RestoreLayoutFromStream ignores a document with any other root.
		/// </summary>
		public void SaveLayoutToStream(Stream stream)
		{
			var root = new XElement("BarLayout");
			foreach (Bar b in Bars)
				root.Add(new XElement("Bar", new XAttribute("Name", b.BarName), new XAttribute("DockStyle", b.DockStyle), new XAttribute("DockRow", b.DockRow),
					new XAttribute("DockCol", b.DockCol), new XAttribute("Offset", b.Offset), new XAttribute("Visible", b.Visible),
					new XAttribute("FloatX", b.FloatLocation.X), new XAttribute("FloatY", b.FloatLocation.Y),
					b.ItemLinks.Cast<BarItemLink>().Select(l => new XElement("Link", new XAttribute("Item", l.Item.Name), new XAttribute("BeginGroup", l.BeginGroup)))));
			new XDocument(root).Save(stream);
		}
		public void RestoreLayoutFromXml(string xmlFile) { using (var s = File.OpenRead(xmlFile)) RestoreLayoutFromStream(s); }
		public void RestoreLayoutFromStream(Stream stream)
		{
			XDocument doc;
			try { doc = XDocument.Load(stream); } catch (System.Xml.XmlException) { return; }
			if (doc.Root == null || doc.Root.Name != "BarLayout") return;
			initCount++;
			foreach (var e in doc.Root.Elements("Bar"))
			{
				var bar = Bars[(string)e.Attribute("Name")];
				if (bar == null) continue;
				if (Enum.TryParse((string)e.Attribute("DockStyle"), out BarDockStyle ds) && (ds != BarDockStyle.Standalone || bar.StandaloneBarDockControl != null)) bar.DockStyle = ds;
				bar.DockRow = (int?)e.Attribute("DockRow") ?? bar.DockRow;
				bar.DockCol = (int?)e.Attribute("DockCol") ?? bar.DockCol;
				bar.Offset = (int?)e.Attribute("Offset") ?? bar.Offset;
				bar.Visible = (bool?)e.Attribute("Visible") ?? true;
				bar.FloatLocation = new Point((int?)e.Attribute("FloatX") ?? 0, (int?)e.Attribute("FloatY") ?? 0);
				var links = e.Elements("Link").Select(l => new { Item = Items[(string)l.Attribute("Item")], Begin = (bool?)l.Attribute("BeginGroup") ?? false }).Where(l => l.Item != null).ToList();
				if (links.Count == 0) continue;
				bar.ItemLinks.Clear();
				foreach (var l in links) bar.ItemLinks.Add(l.Item, l.Begin);
			}
			initCount--;
			Relayout();
		}
	}

	public class PopupMenu : Component, ISupportInitialize
	{
		public PopupMenu() { }
		public PopupMenu(IContainer container) { container?.Add(this); }
		public string Name { get; set; } = "";
		public BarManager Manager { get; set; }
		public RibbonControl Ribbon { get; set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
		public void BeginInit() { }
		public void EndInit() { }
		/// <summary>
		/// Manager and Ribbon are not used here: a new context menu strip is built from the links
		/// on each call, whereas DevExpress shows the menu through its Manager or Ribbon.
		/// </summary>
		public void ShowPopup(Point screenPoint)
		{
			var menu = new ContextMenuStrip();
			ItemLinks.Fill(menu, false);
			menu.Closed += (s, e) => menu.BeginInvoke((Action)menu.Dispose);
			menu.Show(screenPoint);
		}
	}
}
