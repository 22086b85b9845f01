// Stand-in for DevExpress (XtraBars.Docking part): dock panels on WinForms panels, floating in small tool forms.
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
using DevExpress.XtraBars.Docking.Helpers;
using DevExpress.XtraBars.Docking2010;

namespace DevExpress.XtraBars.Docking2010
{
	public enum HorizontalImageLocation { Default, BeforeText, AfterText }
	public enum ButtonStyle { PushButton, CheckButton }

	public interface IButton
	{
		IButtonProperties Properties { get; }
		bool? IsChecked { get; }
	}

	public interface IButtonProperties
	{
		string Caption { get; set; }
		bool Checked { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		object Tag { get; set; }
	}

	public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);

	public class ButtonEventArgs : EventArgs
	{
		public ButtonEventArgs(IButton button) { Button = button; }
		public IButton Button { get; }
	}
}

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
	public enum DockVisibility { Visible, Hidden, AutoHide }

	public class CustomHeaderButton : IButton, IButtonProperties
	{
		bool isChecked, enabled = true, visible = true;
		string caption;
		internal event EventHandler Changed;
		public CustomHeaderButton() { }
		/// <summary>
		/// imageIndexOffset is dropped. Of these values the header uses only caption, image,
		/// tooltip, UseCaption, style, checked, enabled and visible, whereas DevExpress also orders
		/// buttons by VisibleIndex and applies the image index, appearance and super tip.
		/// </summary>
		public CustomHeaderButton(string caption, Image image, int imageIndex, HorizontalImageLocation imageLocation, ButtonStyle style, string toolTip,
			bool useCaption, int visibleIndex, bool enabled, SuperToolTip superTip, bool visible, bool isChecked, bool useImage,
			SerializableAppearanceObject appearance, object tag, object groupIndex, int imageIndexOffset)
		{
			this.caption = caption; Image = image; ImageIndex = imageIndex; ImageLocation = imageLocation; Style = style; ToolTip = toolTip;
			UseCaption = useCaption; VisibleIndex = visibleIndex; this.enabled = enabled; SuperTip = superTip; this.visible = visible;
			this.isChecked = isChecked; UseImage = useImage; Appearance = appearance; Tag = tag; GroupIndex = groupIndex;
		}
		public IButtonProperties Properties => this;
		public bool? IsChecked => Style == ButtonStyle.CheckButton ? isChecked : (bool?)null;
		public string Caption { get => caption; set { caption = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public bool Checked { get => isChecked; set { isChecked = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public bool Enabled { get => enabled; set { enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public object Tag { get; set; }
		public Image Image { get; set; }
		public int ImageIndex { get; set; }
		public HorizontalImageLocation ImageLocation { get; set; }
		public ButtonStyle Style { get; set; }
		public string ToolTip { get; set; }
		public bool UseCaption { get; set; }
		public bool UseImage { get; set; }
		public int VisibleIndex { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public SerializableAppearanceObject Appearance { get; set; }
		public object GroupIndex { get; set; }
	}

	public class CustomHeaderButtonCollection : IEnumerable
	{
		readonly List<CustomHeaderButton> list = new List<CustomHeaderButton>();
		internal event EventHandler Changed;
		public int Count => list.Count;
		public CustomHeaderButton this[int index] => list[index];
		public void Add(IButton button) { var b = (CustomHeaderButton)button; b.Changed += (s, e) => Changed?.Invoke(this, e); list.Add(b); Changed?.Invoke(this, EventArgs.Empty); }
		public void AddRange(IButton[] buttons) { foreach (var b in buttons) Add(b); }
		public IEnumerator GetEnumerator() => list.GetEnumerator();
	}

	public class DockPanelOptions
	{
		internal event EventHandler Changed;
		bool close = true;
		public bool ShowCloseButton { get => close; set { close = value; Changed?.Invoke(this, EventArgs.Empty); } }
		/// <summary>
		/// Only stored here; unlike DevExpress, the header has no auto-hide button.
		/// </summary>
		public bool ShowAutoHideButton { get; set; } = true;
	}

	public class DockingOptions
	{
		/// <summary>
		/// Has no effect here, whereas in DevExpress captions then appear on mouse hover.
		/// </summary>
		public bool ShowCaptionOnMouseHover { get; set; }
	}

	public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
	public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);
	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
		public DockPanel Panel { get; }
	}
	public class DockPanelCancelEventArgs : DockPanelEventArgs
	{
		public DockPanelCancelEventArgs(DockPanel panel) : base(panel) { }
		public bool Cancel { get; set; }
	}

	// A container control, as the real one: the form's ActiveControl is the container and its own
	// ActiveControl is the focused control inside (an editor's text box).
	[ToolboxItem(false)]
	public class ControlContainer : ContainerControl
	{
		public ControlContainer() { Dock = System.Windows.Forms.DockStyle.Fill; }
	}

	[ToolboxItem(false)]
	public class DockPanel : Panel
	{
		DockingStyle dock = DockingStyle.Left;
		DockPanel activeChild;
		Size floatSize = new Size(200, 200);
		Point floatLocation;
		Form floatForm;
		readonly ToolStrip header = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Top, Name = "caption" };
		readonly ToolStrip tabs = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Bottom, Name = "tabs", Visible = false };

		public DockPanel()
		{
			Controls.Add(tabs);
			Controls.Add(header);
			CustomHeaderButtons.Changed += (s, e) => UpdateHeader();
			Options.Changed += (s, e) => UpdateHeader();
			base.Dock = System.Windows.Forms.DockStyle.Left;
			UpdateHeader();
		}

		public DockManager DockManager { get; internal set; }
		public Guid ID { get; set; } = Guid.NewGuid();
		public Size OriginalSize { get; set; }
		/// <summary>
		/// Only stored here; DevExpress uses it to stack a floating panel's children vertically.
		/// </summary>
		public bool FloatVertical { get; set; }
		public DockPanelOptions Options { get; } = new DockPanelOptions();
		public CustomHeaderButtonCollection CustomHeaderButtons { get; } = new CustomHeaderButtonCollection();
		public DockPanel ParentPanel => Parent as DockPanel;
		public DockPanel[] ChildPanels => Controls.OfType<DockPanel>().ToArray();
		internal bool hidden;
		/// <summary>
		/// AutoHide is treated as Visible: any value other than Hidden just shows the panel, and
		/// the getter never returns AutoHide. DevExpress collapses such a panel to a tab at the
		/// form edge.
		/// </summary>
		public DockVisibility Visibility { get => hidden ? DockVisibility.Hidden : DockVisibility.Visible; set { if (value == DockVisibility.Hidden) Hide(); else Show(); } }
		public Form FloatForm => floatForm;
		public event ButtonEventHandler CustomButtonClick, CustomButtonChecked, CustomButtonUnchecked;
		public event DockPanelEventHandler ClosedPanel, VisibilityChanged;
		public event DockPanelCancelEventHandler ClosingPanel;

		bool tabbed;
		public bool Tabbed { get => tabbed; set { tabbed = value; UpdateTabs(); } }

		public new DockingStyle Dock
		{
			get => dock;
			set
			{
				if (value == DockingStyle.Float) { MakeFloat(floatLocation); return; }
				if (floatForm != null) Dock2(value);
				dock = value;
				base.Dock = value == DockingStyle.Fill ? System.Windows.Forms.DockStyle.Fill : value == DockingStyle.Top ? System.Windows.Forms.DockStyle.Top
					: value == DockingStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom : value == DockingStyle.Right ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Left;
			}
		}

		void Dock2(DockingStyle value)
		{
			var f = floatForm; floatForm = null;
			f.Controls.Remove(this);
			(DockManager?.Form ?? f.Owner)?.Controls.Add(this);
			f.FormClosing -= FloatFormClosing;
			f.Dispose();
		}

		public Size FloatSize
		{
			get => floatForm != null ? floatForm.Size : floatSize;
			set { floatSize = value; if (floatForm != null) floatForm.Size = value; }
		}
		public Point FloatLocation
		{
			get => floatForm != null ? floatForm.Location : floatLocation;
			set { floatLocation = value; if (floatForm != null) floatForm.Location = value; }
		}

		public void MakeFloat() => MakeFloat(floatLocation);
		public void MakeFloat(Point location)
		{
			floatLocation = location;
			dock = DockingStyle.Float;
			if (floatForm == null)
			{
				var owner = DockManager?.Form?.FindForm();
				floatForm = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Text = Text, Owner = owner };
				floatForm.FormClosing += FloatFormClosing;
				Parent?.Controls.Remove(this);
				base.Dock = System.Windows.Forms.DockStyle.Fill;
				floatForm.Controls.Add(this);
			}
			floatForm.Size = floatSize;
			floatForm.Location = location;
		}

		void FloatFormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Close();
		}

		public new void Show()
		{
			hidden = false;
			base.Show();
			if (floatForm != null && !floatForm.Visible) floatForm.Show(floatForm.Owner);
			if (ParentPanel != null && ParentPanel.Tabbed) ParentPanel.ActiveChild = this;
			VisibilityChanged?.Invoke(this, new DockPanelEventArgs(this));
		}
		public new void Hide()
		{
			hidden = true;
			if (floatForm != null) floatForm.Hide();
			base.Hide();
			VisibilityChanged?.Invoke(this, new DockPanelEventArgs(this));
		}
		public void Close()
		{
			var c = new DockPanelCancelEventArgs(this);
			ClosingPanel?.Invoke(this, c);
			if (c.Cancel) return;
			Hide();
			ClosedPanel?.Invoke(this, new DockPanelEventArgs(this));
		}

		public DockPanel ActiveChild
		{
			get => activeChild ?? ChildPanels.FirstOrDefault();
			set { activeChild = value; UpdateTabs(); }
		}

		public override string Text { get => base.Text; set { base.Text = value; if (floatForm != null) floatForm.Text = value; UpdateHeader(); ParentPanel?.UpdateTabs(); } }

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is DockPanel p)
			{
				p.base_Dock(System.Windows.Forms.DockStyle.Fill);
				DockManager?.Register(p);
				UpdateTabs();
			}
			if (e.Control != header && e.Control != tabs)
			{
				// caption and tab strips dock first so the content fills the rest
				header.SendToBack();
				tabs.SendToBack();
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			if (e.Control is DockPanel p) { if (activeChild == p) activeChild = null; UpdateTabs(); }
		}

		internal void base_Dock(System.Windows.Forms.DockStyle d) { dock = DockingStyle.Fill; base.Dock = d; }

		protected override ControlCollection CreateControlsInstance() => new DockPanelControls(this);

		// As in the real dock panel, a control added to the panel goes into its control container,
		// so it shares one client area with the container's own controls.
		class DockPanelControls : ControlCollection
		{
			public DockPanelControls(DockPanel owner) : base(owner) { }
			public override void Add(Control value)
			{
				var container = value is DockPanel || value is ControlContainer ? null : this.OfType<ControlContainer>().FirstOrDefault();
				if (container != null) container.Controls.Add(value); else base.Add(value);
			}
		}

		internal void UpdateHeader()
		{
			foreach (var i in header.Items.Cast<ToolStripItem>().ToArray()) i.Dispose();
			header.Items.Clear();
			header.Items.Add(new ToolStripLabel(Text) { Name = "text" });
			foreach (CustomHeaderButton b in CustomHeaderButtons)
			{
				var btn = new ToolStripButton(b.UseCaption || b.Image == null ? b.Caption : "", b.Image) { Alignment = ToolStripItemAlignment.Right, ToolTipText = b.ToolTip ?? b.Caption,
					Checked = b.Checked, Enabled = b.Enabled, Visible = b.Visible, Tag = b };
				var button = b;
				btn.Click += (s, e) => PerformButtonClick(button);
				header.Items.Add(btn);
			}
			if (Options.ShowCloseButton)
			{
				var close = new ToolStripButton("x") { Alignment = ToolStripItemAlignment.Right, Name = "close" };
				close.Click += (s, e) => Close();
				header.Items.Add(close);
			}
			header.Visible = ChildPanels.Length == 0 && (DockManager?.LayoutManager.CaptionHelper.CanShowCaption(this) ?? true);
			// a new strip item is first placed by its size before measuring, so the rightmost button sat past the edge: lay out again
			header.PerformLayout();
		}

		public void PerformButtonClick(CustomHeaderButton button)
		{
			if (button.Style == ButtonStyle.CheckButton)
			{
				button.Checked = !button.Checked;
				(button.Checked ? CustomButtonChecked : CustomButtonUnchecked)?.Invoke(this, new ButtonEventArgs(button));
			}
			else CustomButtonClick?.Invoke(this, new ButtonEventArgs(button));
		}

		void UpdateTabs()
		{
			var children = ChildPanels;
			foreach (var i in tabs.Items.Cast<ToolStripItem>().ToArray()) i.Dispose();
			tabs.Items.Clear();
			tabs.Visible = tabbed && children.Length > 1;
			var active = ActiveChild;
			foreach (var c in children)
			{
				if (tabbed) c.Visible = c == active && !c.hidden;
				var b = new ToolStripButton(c.Text) { Checked = c == active };
				var child = c;
				b.Click += (s, e) => { ActiveChild = child; DockManager?.SetActive(child); };
				tabs.Items.Add(b);
			}
			if (tabbed && active != null) active.BringToFront();
			UpdateHeader();
		}
	}

	public class DockPanelCollection : IEnumerable
	{
		readonly List<DockPanel> list = new List<DockPanel>();
		public int Count => list.Count;
		public DockPanel this[int index] => list[index];
		public DockPanel this[Guid id] => list.FirstOrDefault(p => p.ID == id);
		internal void Add(DockPanel p) { if (!list.Contains(p)) list.Add(p); }
		internal void Remove(DockPanel p) => list.Remove(p);
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class RootPanelCollection : IEnumerable
	{
		readonly DockManager manager;
		readonly List<DockPanel> list = new List<DockPanel>();
		internal RootPanelCollection(DockManager manager) { this.manager = manager; }
		public int Count => list.Count;
		public DockPanel this[int index] => list[index];
		public void AddRange(DockPanel[] panels) { foreach (var p in panels) { list.Add(p); manager.Register(p); } }
		internal void Remove(DockPanel p) => list.Remove(p);
		public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
	}

	public class DockManager : Component, ISupportInitialize
	{
		DockPanel activePanel;
		DockLayoutManager layoutManager;
		public DockManager() { RootPanels = new RootPanelCollection(this); }
		public DockManager(ContainerControl form) : this() { Form = form; }
		public DockManager(IContainer container) : this() { container?.Add(this); }
		public Control Form { get; set; }
		public DockPanelCollection Panels { get; } = new DockPanelCollection();
		public RootPanelCollection RootPanels { get; }
		/// <summary>
		/// Only stored here; DevExpress keeps the named controls above docked panels in z-order.
		/// </summary>
		public List<string> TopZIndexControls { get; } = new List<string>();
		public DockingOptions DockingOptions { get; } = new DockingOptions();
		public DockLayoutManager LayoutManager => layoutManager ?? (layoutManager = CreateLayoutManager());
		public event DockPanelEventHandler ActivePanelChanged;
		public void BeginInit() { }
		public void EndInit() { foreach (DockPanel p in Panels) p.UpdateHeader(); }

		protected virtual DockLayoutManager CreateLayoutManager() => new DockLayoutManager(this);

		internal void Register(DockPanel p)
		{
			p.DockManager = this;
			Panels.Add(p);
			foreach (var c in p.ChildPanels) Register(c);
			p.UpdateHeader();
		}

		internal void SetActive(DockPanel p) { activePanel = p; ActivePanelChanged?.Invoke(this, new DockPanelEventArgs(p)); }

		public DockPanel ActivePanel
		{
			get => activePanel;
			set
			{
				if (value != null)
				{
					if (value.hidden) value.Show();
					if (value.ParentPanel != null && value.ParentPanel.Tabbed) value.ParentPanel.ActiveChild = value;
				}
				SetActive(value);
			}
		}

		public DockPanel AddPanel(DockingStyle dock) => AddPanel(dock, null);
		public DockPanel AddPanel(DockingStyle dock, Control content)
		{
			var p = new DockPanel();
			Register(p);
			RootPanels.AddRange(new[] { p });
			if (content != null) p.Controls.Add(content);
			if (dock == DockingStyle.Float) p.MakeFloat(Form != null ? Form.PointToScreen(Point.Empty) : Point.Empty);
			else { Form?.Controls.Add(p); p.Dock = dock; }
			return p;
		}

		public void RemovePanel(DockPanel panel)
		{
			Panels.Remove(panel);
			RootPanels.Remove(panel);
			if (activePanel == panel) activePanel = null;
			var f = panel.FloatForm;
			panel.Parent?.Controls.Remove(panel);
			f?.Dispose();
			panel.Dispose();
		}

		public void SaveLayoutToXml(string xmlFile) { using (var s = File.Create(xmlFile)) SaveLayoutToStream(s); }
		/// <summary>
		/// The XML is this stub's own DockLayout format, not the one DevExpress writes, and
		/// restoring ignores a document with any other root.
		/// </summary>
		public void SaveLayoutToStream(Stream stream)
		{
			var root = new XElement("DockLayout");
			foreach (DockPanel p in Panels)
				root.Add(new XElement("Panel", new XAttribute("ID", p.ID), new XAttribute("Name", p.Name ?? ""), new XAttribute("Text", p.Text ?? ""),
					new XAttribute("Dock", p.Dock), new XAttribute("Visible", p.Visibility == DockVisibility.Visible),
					new XAttribute("Width", p.Width), new XAttribute("Height", p.Height),
					new XAttribute("Parent", p.ParentPanel?.ID.ToString() ?? ""), new XAttribute("Active", p.ParentPanel?.ActiveChild == p),
					new XAttribute("FloatX", p.FloatLocation.X), new XAttribute("FloatY", p.FloatLocation.Y),
					new XAttribute("FloatWidth", p.FloatSize.Width), new XAttribute("FloatHeight", p.FloatSize.Height)));
			new XDocument(root).Save(stream);
		}
		public void RestoreLayoutFromXml(string xmlFile) { using (var s = File.OpenRead(xmlFile)) RestoreLayoutFromStream(s); }
		/// <summary>
		/// Panels are only matched by ID: none is created or re-parented, and the saved Parent is
		/// never read. DevExpress instead rebuilds the panel tree from the layout.
		/// </summary>
		public void RestoreLayoutFromStream(Stream stream)
		{
			XDocument doc;
			try { doc = XDocument.Load(stream); } catch (System.Xml.XmlException) { return; }
			if (doc.Root == null || doc.Root.Name != "DockLayout") return;
			foreach (var e in doc.Root.Elements("Panel"))
			{
				if (!Guid.TryParse((string)e.Attribute("ID"), out var id)) continue;
				var p = Panels[id];
				if (p == null) continue;
				if (Enum.TryParse((string)e.Attribute("Dock"), out DockingStyle d) && p.ParentPanel == null)
				{
					if (d == DockingStyle.Float)
					{
						p.FloatSize = new Size((int?)e.Attribute("FloatWidth") ?? p.FloatSize.Width, (int?)e.Attribute("FloatHeight") ?? p.FloatSize.Height);
						p.MakeFloat(new Point((int?)e.Attribute("FloatX") ?? 0, (int?)e.Attribute("FloatY") ?? 0));
					}
					else p.Dock = d;
				}
				if (p.ParentPanel == null)
				{
					if (p.Dock == DockingStyle.Left || p.Dock == DockingStyle.Right) p.Width = (int?)e.Attribute("Width") ?? p.Width;
					if (p.Dock == DockingStyle.Top || p.Dock == DockingStyle.Bottom) p.Height = (int?)e.Attribute("Height") ?? p.Height;
				}
				if ((bool?)e.Attribute("Active") == true) p.ParentPanel.ActiveChild = p;
				if ((bool?)e.Attribute("Visible") == false) p.Hide(); else if (p.hidden) p.Show();
			}
		}
	}
}

namespace DevExpress.XtraBars.Docking.Helpers
{
	public class DockLayoutManager
	{
		CaptionMouseHoverHelper captionHelper;
		public DockLayoutManager(DockManager manager) { DockManager = manager; }
		public DockManager DockManager { get; }
		public CaptionMouseHoverHelper CaptionHelper => captionHelper ?? (captionHelper = CreateCaptionMouseHoverHelper());
		protected virtual CaptionMouseHoverHelper CreateCaptionMouseHoverHelper() => new CaptionMouseHoverHelper(this);
	}

	public class CaptionMouseHoverHelper
	{
		public CaptionMouseHoverHelper(DockLayoutManager manager) { LayoutManager = manager; }
		public DockLayoutManager LayoutManager { get; }
		public virtual bool CanShowCaption(DockPanel panel) => true;
	}
}
