// Stand-in for DevExpress (XtraEditors part): editors built from plain WinForms controls; each keeps its settings and does the same job.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	internal static class ToolTipHost
	{
		static ToolTip tip;
		public static void Set(Control c, string text)
		{
			if (tip == null) { if (string.IsNullOrEmpty(text)) return; tip = new ToolTip(); }
			tip.SetToolTip(c, text);
			foreach (Control ch in c.Controls) tip.SetToolTip(ch, text);
		}
	}

	public class XtraForm : Form
	{
		/// <summary>
		/// The constructor adds nothing to Form, so the window keeps the plain WinForms frame; a
		/// DevExpress XtraForm paints its window and title bar with the current skin.
		/// </summary>
		public XtraForm() { }
	}

	public class XtraScrollableControl : ScrollableControl
	{
		public XtraScrollableControl() { AutoScroll = true; }
	}

	public class BaseControl : Control
	{
		string toolTip = ""; bool showToolTips = true;
		public BaseControl() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
		public string ToolTip { get => toolTip; set { toolTip = value ?? ""; UpdateToolTip(); } }
		public bool ShowToolTips { get => showToolTips; set { showToolTips = value; UpdateToolTip(); } }
		/// <summary>
		/// SuperTip and ToolTipController are only stored and never read in this stub. In
		/// DevExpress, a SuperTip is shown as a rich tooltip through a tooltip controller. Here,
		/// only the plain ToolTip text reaches the screen, through one shared WinForms ToolTip.
		/// </summary>
		public SuperToolTip SuperTip { get; set; }
		public ToolTipController ToolTipController { get; set; }
		protected void UpdateToolTip() => ToolTipHost.Set(this, showToolTips ? toolTip : "");
	}

	// Editors host one WinForms control (Inner) and keep their value in EditValue.
	public class BaseEdit : BaseControl, ISupportInitialize
	{
		readonly RepositoryItem properties;
		object editValue;
		int initCount;
		protected bool updatingView;
		public BaseEdit()
		{
			properties = CreateRepositoryItem();
			properties.OwnerEdit = this;
		}
		protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();
		protected override Size DefaultSize => new Size(100, 20);
		public RepositoryItem Properties => properties;
		protected Control Inner { get; private set; }
		/// <summary>
		/// MenuManager is only stored and never read in this stub. In DevExpress, a menu manager
		/// assigned here controls the editor's context menu.
		/// </summary>
		public object MenuManager { get; set; }
		public BorderStyles BorderStyle { get => properties.BorderStyle; set => properties.BorderStyle = value; }
		public bool IsInitializing => initCount > 0 || properties.IsLoading;
		public virtual string EditorTypeName => properties.EditorTypeName;

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;

		public virtual object EditValue { get => editValue; set => SetEditValue(value, true); }
		// Sets the value; updateView false: the hosted control already shows it (user input).
		protected bool SetEditValue(object value, bool updateView)
		{
			value = NormalizeEditValue(value);
			if (Equals(editValue, value)) { if (updateView) UpdateView(); return false; }
			ChangingEventArgs ch = new ChangingEventArgs(editValue, value);
			OnEditValueChanging(ch);
			if (ch.Cancel) { UpdateView(); return false; }
			editValue = ch.NewValue;
			if (updateView) UpdateView();
			OnEditValueChanged();
			return true;
		}
		protected virtual object NormalizeEditValue(object value) => value;
		protected virtual void OnEditValueChanging(ChangingEventArgs e) => EditValueChanging?.Invoke(this, e);
		protected virtual void OnEditValueChanged() => EditValueChanged?.Invoke(this, EventArgs.Empty);
		protected virtual void UpdateView() { }
		public virtual void Reset() => EditValue = null;

		protected void Host(Control c)
		{
			Inner = c;
			c.Dock = DockStyle.Fill;
			c.KeyDown += (s, e) => OnKeyDown(e);
			c.KeyUp += (s, e) => OnKeyUp(e);
			c.KeyPress += (s, e) => OnKeyPress(e);
			c.PreviewKeyDown += (s, e) => OnPreviewKeyDown(e);
			c.Click += (s, e) => OnClick(e);
			c.DoubleClick += (s, e) => OnDoubleClick(e);
			c.MouseDown += (s, e) => OnMouseDown(Relay(c, e));
			c.MouseUp += (s, e) => OnMouseUp(Relay(c, e));
			c.MouseMove += (s, e) => OnMouseMove(Relay(c, e));
			c.MouseWheel += (s, e) => OnMouseWheel(e);
			c.TextChanged += (s, e) => OnTextChanged(e);
			Controls.Add(c);
		}
		MouseEventArgs Relay(Control c, MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + c.Left, e.Y + c.Top, e.Delta);

		public override string Text
		{
			get => Inner != null ? Inner.Text : base.Text;
			set { if (Inner != null) Inner.Text = value; else base.Text = value; }
		}
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (Inner != null && Inner.CanFocus && !Inner.ContainsFocus) Inner.Focus();
		}
		public override Size GetPreferredSize(Size proposedSize) => Inner != null ? Inner.GetPreferredSize(proposedSize) : base.GetPreferredSize(proposedSize);
		protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); ApplyProperties(); UpdateView(); }

		public virtual void BeginInit() { initCount++; }
		public virtual void EndInit() { if (initCount > 0 && --initCount == 0) OnPropertiesChangedCore(); }
		protected internal virtual void OnPropertiesChangedCore()
		{
			if (IsInitializing) return;
			ApplyProperties();
			object v = NormalizeEditValue(editValue);
			// Applying properties brings the value into range without raising EditValueChanged.
			editValue = v;
			UpdateView();
		}
		protected virtual void ApplyProperties()
		{
			if (!string.IsNullOrEmpty(properties.AccessibleName)) AccessibleName = properties.AccessibleName;
			if (!string.IsNullOrEmpty(properties.AccessibleDescription)) AccessibleDescription = properties.AccessibleDescription;
			if (Inner == null) return;
			AppearanceObject a = properties.Appearance;
			Font f = a.GetFont(Font);
			if (f != null && !f.Equals(Inner.Font)) Inner.Font = f;
			if (!a.ForeColor.IsEmpty) Inner.ForeColor = a.ForeColor;
			if (!a.BackColor.IsEmpty && a.Options.UseBackColor) { Inner.BackColor = a.BackColor; BackColor = a.BackColor; }
			UpdateToolTip();
		}
	}

	public class TextEdit : BaseEdit
	{
		public TextEdit()
		{
			Control box = CreateInnerControl();
			box.TextChanged += (s, e) => { if (!updatingView) { typing = true; try { OnInnerTextChanged(); } finally { typing = false; } } };
			box.KeyPress += (s, e) => OnInnerKeyPress(e);
			box.Leave += (s, e) => UpdateView();
			Host(box);
		}
		bool typing; // the typed text is being told: a value written back meanwhile leaves the text and caret as typed
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();
		public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;
		protected virtual Control CreateInnerControl() => new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
		protected TextBoxBase TextBox => Inner as TextBoxBase;
		protected virtual void OnInnerTextChanged() => SetEditValue(ParseText(Inner.Text), false);
		protected virtual object ParseText(string text) => text;
		protected virtual void OnInnerKeyPress(KeyPressEventArgs e)
		{
			if (Properties.Mask.MaskType == MaskType.Numeric && !MaskProperties.IsNumericChar(e.KeyChar, true))
			{
				e.Handled = true;
				if (Properties.Mask.BeepOnError) System.Media.SystemSounds.Beep.Play();
			}
		}
		protected virtual string GetViewText() => Properties.GetDisplayText(EditValue);
		protected override void UpdateView()
		{
			if (Inner == null || typing || (Inner.ContainsFocus && Equals(ParseText(Inner.Text), EditValue))) return;
			string t = GetViewText();
			if (Inner.Text == t) return;
			updatingView = true;
			try { Inner.Text = t; } finally { updatingView = false; }
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (TextBox is TextBox tb)
			{
				tb.ReadOnly = Properties.ReadOnly || (Properties is RepositoryItemButtonEdit be && be.TextEditStyle == TextEditStyles.DisableTextEditor);
				tb.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
				if (Properties.PasswordChar != '\0') tb.PasswordChar = Properties.PasswordChar;
				if (Properties.Appearance.Options.UseTextOptions) tb.TextAlign = Properties.Appearance.TextOptions.ToHorizontalAlignment();
			}
		}
		public int SelectionStart
		{
			get => TextBox != null ? TextBox.SelectionStart : Inner is ComboBox c ? c.SelectionStart : 0;
			set { if (TextBox != null) TextBox.SelectionStart = value; else if (Inner is ComboBox c) c.SelectionStart = value; }
		}
		public int SelectionLength
		{
			get => TextBox != null ? TextBox.SelectionLength : Inner is ComboBox c ? c.SelectionLength : 0;
			set { if (TextBox != null) TextBox.SelectionLength = value; else if (Inner is ComboBox c) c.SelectionLength = value; }
		}
		public string SelectedText
		{
			get => TextBox != null ? TextBox.SelectedText : Inner is ComboBox c ? c.SelectedText : "";
			set { if (TextBox != null) TextBox.SelectedText = value; else if (Inner is ComboBox c) c.SelectedText = value; }
		}
		public void SelectAll() { if (TextBox != null) TextBox.SelectAll(); else if (Inner is ComboBox c) c.SelectAll(); }
		public void Select(int start, int length) { SelectionStart = start; SelectionLength = length; }
	}

	public class MemoEdit : TextEdit
	{
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();
		public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
		protected override Control CreateInnerControl() =>
			new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
		protected override Size DefaultSize => new Size(100, 96);
		// Mono's multiline TextBox takes back its first one-line height once its handle is made: lay it out again to fill the memo.
		protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }
		public bool UseOptimizedRendering { get; set; }
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (TextBox is TextBox tb) { tb.ScrollBars = Properties.ScrollBars; tb.WordWrap = Properties.WordWrap; }
		}
	}

	public class ButtonEdit : TextEdit
	{
		readonly System.Collections.Generic.List<Button> buttonControls = new System.Collections.Generic.List<Button>();
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();
		public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;
		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;
		protected virtual bool ShowEditorButtons => true;
		protected virtual void OnClickButton(EditorButton button) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
		protected virtual void OnPressButton(EditorButton button) => ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(button));
		public void PerformClick(EditorButton button) { OnPressButton(button); OnClickButton(button); }
		bool buttonsDirty = true;
		TextEditStyles shownStyle;
		public ButtonEdit() { Properties.Buttons.Changed += (s, e) => buttonsDirty = true; }
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (Inner != null) Inner.Visible = Properties.TextEditStyle != TextEditStyles.HideTextEditor;
			if (!buttonsDirty && shownStyle == Properties.TextEditStyle) return;
			buttonsDirty = false; shownStyle = Properties.TextEditStyle;
			foreach (Button b in buttonControls) { Controls.Remove(b); b.Dispose(); }
			buttonControls.Clear();
			if (!ShowEditorButtons) return;
			foreach (EditorButton eb in Properties.Buttons)
			{
				if (!eb.Visible) continue;
				EditorButton cur = eb;
				Button b = new Button
				{
					Width = eb.Width > 0 ? eb.Width : 20, Dock = eb.IsLeft ? DockStyle.Left : DockStyle.Right, Enabled = eb.Enabled,
					Image = eb.Image, Text = eb.Image == null ? eb.DisplayText : eb.Caption, TabStop = false, Tag = eb.Tag,
					FlatStyle = FlatStyle.Standard, Margin = Padding.Empty, UseVisualStyleBackColor = true
				};
				if (Properties.TextEditStyle == TextEditStyles.HideTextEditor && Properties.Buttons.Count == 1) b.Dock = DockStyle.Fill;
				b.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) OnPressButton(cur); };
				// the real editor draws its buttons inside itself: a click on one is also a click on the editor
				b.Click += (s, e) => { OnClickButton(cur); OnClick(e); };
				if (!string.IsNullOrEmpty(eb.ToolTip)) ToolTipHost.Set(b, eb.ToolTip);
				buttonControls.Add(b);
				Controls.Add(b);
			}
		}
	}

	public class BaseSpinEdit : ButtonEdit
	{
		protected override bool ShowEditorButtons => false;
	}

	public class SpinEdit : BaseSpinEdit
	{
		readonly SpinButtons spin;
		public SpinEdit()
		{
			spin = new SpinButtons(this) { Dock = DockStyle.Right, Width = 16, TabStop = false };
			Controls.Add(spin);
			Inner.KeyDown += InnerKeyDown;
			Inner.MouseWheel += InnerMouseWheel;
			SetEditValue(0m, true);
		}
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();
		public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;
		public event EventHandler ValueChanged;
		public decimal Value
		{
			get { object v = EditValue; if (v == null) return 0m; try { return Convert.ToDecimal(v); } catch (Exception) { return 0m; } }
			set => EditValue = value;
		}
		protected override object NormalizeEditValue(object value)
		{
			if (value == null || value is DBNull) return 0m;
			decimal d;
			if (value is string s) { if (!TryParse(s, out d)) return EditValue ?? 0m; }
			else { try { d = Convert.ToDecimal(value); } catch (Exception) { return EditValue ?? 0m; } }
			return IsInitializing ? d : Properties.CheckValue(d);
		}
		static bool TryParse(string s, out decimal d) =>
			decimal.TryParse(s, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out d)
			|| decimal.TryParse(s, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out d);
		protected override object ParseText(string text) => TryParse(text, out decimal d) ? (object)d : EditValue;
		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
		protected override void OnInnerKeyPress(KeyPressEventArgs e)
		{
			if (!MaskProperties.IsNumericChar(e.KeyChar, Properties.IsFloatValue)) e.Handled = true;
			else if (e.KeyChar == '\r') e.Handled = true;
		}
		public void PerformSpin(bool up)
		{
			if (Properties.ReadOnly || !Enabled) return;
			decimal inc = Properties.Increment;
			Value = Value + (up ? inc : -inc);
			if (Inner.ContainsFocus) { updatingView = true; try { Inner.Text = GetViewText(); } finally { updatingView = false; } }
		}
		void InnerKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up: PerformSpin(true); e.Handled = true; break;
				case Keys.Down: PerformSpin(false); e.Handled = true; break;
				case Keys.Enter:
					if (TryParse(Inner.Text, out decimal d)) Value = d;
					updatingView = true; try { Inner.Text = GetViewText(); } finally { updatingView = false; }
					e.SuppressKeyPress = true;
					break;
			}
		}
		void InnerMouseWheel(object sender, MouseEventArgs e)
		{
			if (!Inner.Focused || !Properties.AllowMouseWheel || e.Delta == 0) return;
			PerformSpin(e.Delta > 0);
			if (e is HandledMouseEventArgs h) h.Handled = true;
		}

		sealed class SpinButtons : Control
		{
			readonly SpinEdit owner;
			readonly Timer repeat = new Timer();
			int pressed; // 1 up, -1 down
			public SpinButtons(SpinEdit owner)
			{
				this.owner = owner;
				SetStyle(ControlStyles.Selectable, false);
				SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
				repeat.Tick += (s, e) => { repeat.Interval = 50; if (pressed != 0) owner.PerformSpin(pressed > 0); };
			}
			protected override void OnPaint(PaintEventArgs e)
			{
				int h = Height / 2;
				ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, 0, Width, h), ScrollButton.Up, pressed > 0 ? ButtonState.Pushed : Enabled ? ButtonState.Normal : ButtonState.Inactive);
				ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, h, Width, Height - h), ScrollButton.Down, pressed < 0 ? ButtonState.Pushed : Enabled ? ButtonState.Normal : ButtonState.Inactive);
			}
			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				if (e.Button != MouseButtons.Left) return;
				pressed = e.Y < Height / 2 ? 1 : -1;
				owner.PerformSpin(pressed > 0);
				repeat.Interval = 400; repeat.Start();
				Invalidate();
			}
			protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); pressed = 0; repeat.Stop(); Invalidate(); }
			protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
			protected override void Dispose(bool disposing) { if (disposing) repeat.Dispose(); base.Dispose(disposing); }
		}
	}

	public class PopupBaseEdit : ButtonEdit
	{
		protected override bool ShowEditorButtons => false;
		/// <summary>
		/// ShowPopup and ClosePopup act only when the hosted control is a ComboBox and do nothing
		/// otherwise. A DevExpress popup editor opens or closes its own popup window in either
		/// case.
		/// </summary>
		public void ShowPopup() { if (Inner is ComboBox c) c.DroppedDown = true; }
		public void ClosePopup() { if (Inner is ComboBox c) c.DroppedDown = false; }
	}

	public class ComboBoxEdit : PopupBaseEdit
	{
		int lastIndex = -1;
		public ComboBoxEdit()
		{
			ComboBox c = (ComboBox)Inner;
			c.SelectedIndexChanged += (s, e) =>
			{
				if (updatingView || c.SelectedIndex < 0 || c.SelectedIndex >= Properties.Items.Count) return;
				SetEditValue(ItemToEditValue(Properties.Items[c.SelectedIndex]), false);
			};
			Properties.Items.CollectionChanged += (s, e) => RebuildItems();
		}
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();
		public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;
		protected override Control CreateInnerControl() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, IntegralHeight = false };
		protected ComboBox ComboBox => (ComboBox)Inner;
		public event EventHandler SelectedIndexChanged;
		public event EventHandler SelectedValueChanged;

		protected virtual object ItemToEditValue(object item) => item;
		protected virtual int IndexOfEditValue(object value) => value == null ? -1 : Properties.Items.IndexOf(value);
		protected override object ParseText(string text)
		{
			ComboBoxItemCollection items = Properties.Items;
			for (int i = 0; i < items.Count; i++) if (items[i]?.ToString() == text) return ItemToEditValue(items[i]);
			return text;
		}
		protected override string GetViewText()
		{
			int i = IndexOfEditValue(EditValue);
			return i >= 0 ? Properties.Items[i]?.ToString() ?? "" : EditValue?.ToString() ?? "";
		}
		public int SelectedIndex
		{
			get => IndexOfEditValue(EditValue);
			set => EditValue = value >= 0 && value < Properties.Items.Count ? ItemToEditValue(Properties.Items[value]) : null;
		}
		public object SelectedItem
		{
			get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : EditValue; }
			set { int i = Properties.Items.IndexOf(value); if (i >= 0) SelectedIndex = i; else EditValue = value; }
		}
		protected override void OnEditValueChanged()
		{
			int i = SelectedIndex;
			if (i != lastIndex)
			{
				lastIndex = i;
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
				SelectedValueChanged?.Invoke(this, EventArgs.Empty);
			}
			base.OnEditValueChanged();
		}
		protected override void UpdateView()
		{
			int i = SelectedIndex;
			if (Inner == null) return;
			updatingView = true;
			try
			{
				if (i >= 0 && i < ComboBox.Items.Count) { if (ComboBox.SelectedIndex != i) ComboBox.SelectedIndex = i; }
				else
				{
					if (ComboBox.SelectedIndex != -1) ComboBox.SelectedIndex = -1;
					if (ComboBox.DropDownStyle != ComboBoxStyle.DropDownList) ComboBox.Text = GetViewText();
				}
			}
			finally { updatingView = false; }
		}
		void RebuildItems()
		{
			if (Inner == null) return;
			updatingView = true;
			try
			{
				ComboBox.BeginUpdate();
				ComboBox.Items.Clear();
				foreach (object o in Properties.Items) ComboBox.Items.Add(o ?? "");
				ComboBox.EndUpdate();
			}
			finally { updatingView = false; }
			lastIndex = SelectedIndex;
			UpdateView();
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			ComboBox.MaxDropDownItems = Math.Max(1, Math.Min(100, Properties.DropDownRows));
			if (ComboBox.DropDownStyle != DesiredStyle) ComboBox.DropDownStyle = DesiredStyle;
			ComboBox.Enabled = !Properties.ReadOnly;
			AutoCompleteMode mode = Properties.AutoComplete && DesiredStyle == ComboBoxStyle.DropDown ? AutoCompleteMode.Append : AutoCompleteMode.None;
			if (ComboBox.AutoCompleteMode != mode) ComboBox.AutoCompleteMode = mode;
			AutoCompleteSource src = mode == AutoCompleteMode.None ? AutoCompleteSource.None : AutoCompleteSource.ListItems;
			if (ComboBox.AutoCompleteSource != src) ComboBox.AutoCompleteSource = src;
		}
		protected virtual ComboBoxStyle DesiredStyle => Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
		protected override void OnInnerTextChanged()
		{
			int i = ComboBox.SelectedIndex;
			// a pick from the list shows the item's text selected (the page reads SelectedText) before the change is told
			if (i >= 0 && i < Properties.Items.Count) ComboBox.SelectAll();
			SetEditValue(i >= 0 && i < Properties.Items.Count ? ItemToEditValue(Properties.Items[i]) : ParseText(ComboBox.Text), false);
		}
	}

	public class ImageComboBoxEdit : ComboBoxEdit
	{
		public ImageComboBoxEdit()
		{
			ComboBox.DrawItem += DrawItem;
		}
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemImageComboBox();
		public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;
		protected override Control CreateInnerControl() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, IntegralHeight = false };
		protected override ComboBoxStyle DesiredStyle => ComboBoxStyle.DropDownList;
		protected override object ItemToEditValue(object item) => item is ImageComboBoxItem i ? i.Value : item;
		protected override int IndexOfEditValue(object value)
		{
			ComboBoxItemCollection items = Properties.Items;
			for (int i = 0; i < items.Count; i++) if (items[i] is ImageComboBoxItem it && Equals(it.Value, value)) return i;
			return -1;
		}
		public new ImageComboBoxItem SelectedItem
		{
			get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : null; }
			set { base.SelectedItem = value; }
		}
		Image ImageOf(ImageComboBoxItem item)
		{
			object list = Properties.LargeImages ?? Properties.SmallImages;
			int idx = item?.ImageIndex ?? -1;
			if (idx < 0) return null;
			if (list is ImageCollection ic) return idx < ic.Images.Count ? ic.Images[idx] : null;
			if (list is ImageList il) return idx < il.Images.Count ? il.Images[idx] : null;
			return null;
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			bool images = Properties.LargeImages != null || Properties.SmallImages != null;
			DrawMode dm = images ? DrawMode.OwnerDrawFixed : DrawMode.Normal;
			if (ComboBox.DrawMode != dm) ComboBox.DrawMode = dm;
			if (images && Properties.DropDownItemHeight > 0 && ComboBox.ItemHeight != Properties.DropDownItemHeight) ComboBox.ItemHeight = Properties.DropDownItemHeight;
		}
		void DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= Properties.Items.Count) return;
			ImageComboBoxItem item = Properties.Items[e.Index] as ImageComboBoxItem;
			Rectangle r = e.Bounds;
			Image img = ImageOf(item);
			int x = r.X + 2;
			if (img != null)
			{
				int h = r.Height - 2;
				int w = img.Height > 0 ? Math.Max(1, img.Width * h / img.Height) : h;
				e.Graphics.DrawImage(img, new Rectangle(x, r.Y + 1, w, h));
				x += w + 4;
			}
			TextRenderer.DrawText(e.Graphics, item?.ToString() ?? Properties.Items[e.Index]?.ToString(), e.Font,
				new Rectangle(x, r.Y, r.Right - x, r.Height), e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			e.DrawFocusRectangle();
		}
	}

	public class BaseCheckEdit : BaseEdit
	{
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();
	}

	public class CheckEdit : BaseCheckEdit
	{
		public CheckEdit()
		{
			CheckBox box = new CheckBox { AutoSize = false, UseVisualStyleBackColor = true };
			box.CheckStateChanged += (s, e) =>
			{
				if (!updatingView) SetEditValue(box.CheckState == CheckState.Indeterminate ? null : (object)box.Checked, false);
			};
			Host(box);
			SetEditValue(false, true);
		}
		public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;
		protected override Size DefaultSize => new Size(75, 19);
		public event EventHandler CheckedChanged;
		public event EventHandler CheckStateChanged;
		public bool Checked { get => EditValue is bool b && b; set => EditValue = value; }
		public CheckState CheckState
		{
			get => EditValue is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
			set => EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked);
		}
		public override string Text
		{
			get => base.Properties is RepositoryItemCheckEdit p ? p.Caption : base.Text;
			set { if (base.Properties is RepositoryItemCheckEdit p) p.Caption = value; else base.Text = value; }
		}
		protected override object NormalizeEditValue(object value)
		{
			if (value == null || value is DBNull) return Properties.AllowGrayed ? null : (object)false;
			if (Equals(value, Properties.ValueChecked)) return true;
			if (Equals(value, Properties.ValueUnchecked)) return false;
			try { return Convert.ToBoolean(value); } catch (Exception) { return false; }
		}
		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			CheckedChanged?.Invoke(this, EventArgs.Empty);
			CheckStateChanged?.Invoke(this, EventArgs.Empty);
		}
		protected override void UpdateView()
		{
			if (!(Inner is CheckBox box)) return;
			updatingView = true;
			try { box.CheckState = CheckState; } finally { updatingView = false; }
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			if (!(Inner is CheckBox box)) return;
			box.ThreeState = Properties.AllowGrayed;
			box.AutoCheck = !Properties.ReadOnly;
			if (box.Text != Properties.Caption) box.Text = Properties.Caption;
			if (Properties.Appearance.Options.UseTextOptions) box.TextAlign = Properties.Appearance.TextOptions.ToContentAlignment();
		}
		protected internal override void OnPropertiesChangedCore()
		{
			if (Inner is CheckBox box && box.Text != Properties.Caption) box.Text = Properties.Caption;
			base.OnPropertiesChangedCore();
		}
	}

	public class RadioGroup : BaseEdit
	{
		readonly Panel panel = new Panel();
		int lastIndex = -1;
		public RadioGroup()
		{
			Host(panel);
			Properties.Items.CollectionChanged += (s, e) => RebuildItems();
			panel.Resize += (s, e) => LayoutItems();
		}
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemRadioGroup();
		public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;
		protected override Size DefaultSize => new Size(100, 96);
		public event EventHandler SelectedIndexChanged;
		public int SelectedIndex
		{
			get => Properties.Items.GetItemIndexByValue(EditValue);
			set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
		}
		protected override void OnEditValueChanged()
		{
			int i = SelectedIndex;
			if (i != lastIndex) { lastIndex = i; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }
			base.OnEditValueChanged();
		}
		void RebuildItems()
		{
			foreach (Control c in panel.Controls) c.Dispose();
			panel.Controls.Clear();
			for (int i = 0; i < Properties.Items.Count; i++)
			{
				int index = i;
				RadioGroupItem item = Properties.Items[i];
				RadioButton rb = new RadioButton { Text = item.Description, AutoCheck = false, Enabled = item.Enabled, UseVisualStyleBackColor = true };
				rb.Click += (s, e) => { if (!Properties.ReadOnly) SelectedIndex = index; };
				rb.KeyDown += (s, e) => OnKeyDown(e);
				panel.Controls.Add(rb);
			}
			lastIndex = SelectedIndex;
			LayoutItems();
			UpdateView();
		}
		void LayoutItems()
		{
			int n = panel.Controls.Count;
			if (n == 0) return;
			Size cs = panel.ClientSize;
			int cols = Properties.Columns > 0 ? Properties.Columns : (cs.Width >= cs.Height * 2 ? n : 1);
			int rows = (n + cols - 1) / cols;
			int w = Math.Max(1, cs.Width / cols), h = Math.Max(1, cs.Height / rows);
			for (int i = 0; i < n; i++)
				panel.Controls[i].Bounds = new Rectangle((i % cols) * w + 2, (i / cols) * h, w - 2, h);
		}
		protected override void UpdateView()
		{
			int sel = SelectedIndex;
			for (int i = 0; i < panel.Controls.Count; i++) ((RadioButton)panel.Controls[i]).Checked = i == sel;
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			panel.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			LayoutItems();
		}
	}

	public class TrackBarControl : BaseEdit
	{
		readonly TrackBar bar = new TrackBar();
		public TrackBarControl()
		{
			bar.ValueChanged += (s, e) => { if (!updatingView) SetEditValue(bar.Value, false); };
			Host(bar);
			SetEditValue(0, true);
		}
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTrackBar();
		public new RepositoryItemTrackBar Properties => (RepositoryItemTrackBar)base.Properties;
		protected override Size DefaultSize => new Size(104, 45);
		public event EventHandler ValueChanged;
		public int Value
		{
			get { object v = EditValue; try { return v == null ? 0 : Convert.ToInt32(v); } catch (Exception) { return 0; } }
			set => EditValue = value;
		}
		protected override object NormalizeEditValue(object value)
		{
			int v;
			try { v = value == null || value is DBNull ? 0 : Convert.ToInt32(value); } catch (Exception) { return EditValue ?? 0; }
			return IsInitializing ? v : Properties.CheckValue(v);
		}
		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
		protected override void UpdateView()
		{
			updatingView = true;
			try { int v = Value; if (v >= bar.Minimum && v <= bar.Maximum) bar.Value = v; }
			finally { updatingView = false; }
		}
		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			RepositoryItemTrackBar p = Properties;
			updatingView = true;
			try
			{
				bar.SetRange(p.Minimum, p.Maximum);
				bar.LargeChange = Math.Max(0, p.LargeChange);
				bar.SmallChange = Math.Max(0, p.SmallChange);
				bar.TickFrequency = Math.Max(1, p.TickFrequency);
				bar.TickStyle = p.TickStyle;
				bar.Orientation = p.Orientation;
				bar.AutoSize = p.AutoSize;
				bar.Enabled = !p.ReadOnly;
			}
			finally { updatingView = false; }
		}
	}

	public class ZoomTrackBarControl : TrackBarControl
	{
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemZoomTrackBar();
		public new RepositoryItemZoomTrackBar Properties => (RepositoryItemZoomTrackBar)base.Properties;
		/// <summary>
		/// Only the default size differs from TrackBarControl in this stub. The DevExpress
		/// ZoomTrackBarControl also shows zoom-out and zoom-in buttons at the ends of its track.
		/// </summary>
		protected override Size DefaultSize => new Size(104, 23);
	}

	public class LabelControl : Label
	{
		public LabelControl()
		{
			AutoSize = true;
			Appearance.Changed += (s, e) => ApplyAppearance();
		}
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		void ApplyAppearance()
		{
			if (Appearance.Font != null && !Appearance.Font.Equals(Font)) Font = Appearance.Font;
			else { Font f = Appearance.GetFont(Font); if (f != null && !f.Equals(Font)) Font = f; }
			if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (!Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
			if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
			if (Appearance.Image != null) Image = Appearance.Image;
		}
	}

	public class BaseButton : Button
	{
		string toolTip = "";
		public string ToolTip { get => toolTip; set { toolTip = value ?? ""; ToolTipHost.Set(this, toolTip); } }
		public SuperToolTip SuperTip { get; set; }
	}

	public class SimpleButton : BaseButton
	{
		ImageLocation imageLocation;
		BorderStyles buttonStyle = BorderStyles.Default, borderStyle = BorderStyles.Default;
		public SimpleButton()
		{
			UseVisualStyleBackColor = true;
			Appearance.Changed += (s, e) => ApplyStyle();
		}
		protected override Size DefaultSize => new Size(75, 23);
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public new Image Image { get => base.Image; set { base.Image = value; ApplyStyle(); } }
		public ImageLocation ImageLocation { get => imageLocation; set { imageLocation = value; ApplyStyle(); } }
		public BorderStyles ButtonStyle { get => buttonStyle; set { buttonStyle = value; ApplyStyle(); } }
		public BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; ApplyStyle(); } }
		public bool AllowFocus { get => GetStyle(ControlStyles.Selectable); set => SetStyle(ControlStyles.Selectable, value); }
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); ApplyStyle(); }
		void ApplyStyle()
		{
			bool noText = string.IsNullOrEmpty(Text);
			switch (imageLocation)
			{
				case ImageLocation.TopLeft: ImageAlign = ContentAlignment.TopLeft; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.ImageBeforeText; break;
				case ImageLocation.TopCenter: ImageAlign = ContentAlignment.TopCenter; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.ImageAboveText; break;
				case ImageLocation.TopRight: ImageAlign = ContentAlignment.TopRight; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.TextBeforeImage; break;
				case ImageLocation.MiddleRight: ImageAlign = ContentAlignment.MiddleRight; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.TextBeforeImage; break;
				case ImageLocation.BottomLeft: ImageAlign = ContentAlignment.BottomLeft; TextImageRelation = TextImageRelation.Overlay; break;
				case ImageLocation.BottomCenter: ImageAlign = ContentAlignment.BottomCenter; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.TextAboveImage; break;
				case ImageLocation.BottomRight: ImageAlign = ContentAlignment.BottomRight; TextImageRelation = TextImageRelation.Overlay; break;
				case ImageLocation.MiddleCenter: ImageAlign = ContentAlignment.MiddleCenter; TextImageRelation = TextImageRelation.Overlay; break;
				default: ImageAlign = noText ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft; TextImageRelation = noText ? TextImageRelation.Overlay : TextImageRelation.ImageBeforeText; break;
			}
			bool flat = borderStyle == BorderStyles.NoBorder || buttonStyle == BorderStyles.NoBorder || buttonStyle == BorderStyles.Flat
				|| buttonStyle == BorderStyles.UltraFlat || buttonStyle == BorderStyles.HotFlat || borderStyle == BorderStyles.Flat || borderStyle == BorderStyles.UltraFlat;
			FlatStyle = flat ? FlatStyle.Flat : FlatStyle.Standard;
			FlatAppearance.BorderSize = borderStyle == BorderStyles.NoBorder || buttonStyle == BorderStyles.NoBorder ? 0 : 1;
			Font f = Appearance.GetFont(Font);
			if (f != null && !f.Equals(Font)) Font = f;
			if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (!Appearance.BackColor.IsEmpty && Appearance.Options.UseBackColor) { BackColor = Appearance.BackColor; UseVisualStyleBackColor = false; }
			if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
		}
	}

	public class CheckButton : SimpleButton
	{
		bool isChecked;
		public CheckButton() { }
		public CheckButton(bool check) { isChecked = check; }
		public event EventHandler CheckedChanged;
		public int GroupIndex { get; set; } = -1;
		public bool AllowAllUp { get; set; }
		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				if (value && GroupIndex >= 0 && Parent != null)
					foreach (Control c in Parent.Controls)
						if (c != this && c is CheckButton cb && cb.GroupIndex == GroupIndex) cb.Checked = false;
				Invalidate();
				OnCheckedChanged(EventArgs.Empty);
			}
		}
		protected virtual void OnCheckedChanged(EventArgs e) => CheckedChanged?.Invoke(this, e);
		protected override void OnClick(EventArgs e)
		{
			if (!(isChecked && GroupIndex >= 0 && !AllowAllUp)) Checked = !isChecked;
			base.OnClick(e);
		}
		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			if (!isChecked) return;
			Rectangle r = ClientRectangle;
			using (SolidBrush b = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight))) pevent.Graphics.FillRectangle(b, r);
			r.Width--; r.Height--;
			using (Pen p = new Pen(SystemColors.Highlight)) pevent.Graphics.DrawRectangle(p, r);
		}
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		BorderStyles borderStyle = BorderStyles.Default;
		public PanelControl()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
		}
		protected override Size DefaultSize => new Size(200, 100);
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public new BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; Invalidate(); } }
		public void BeginInit() { }
		public void EndInit() { }
		protected bool HasBorder => borderStyle != BorderStyles.NoBorder;
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!HasBorder) return;
			Rectangle r = ClientRectangle; r.Width--; r.Height--;
			if (borderStyle == BorderStyles.Style3D) ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
			else using (Pen p = new Pen(SystemColors.ControlDark)) e.Graphics.DrawRectangle(p, r);
		}
	}

	public class GroupControl : PanelControl
	{
		bool showCaption = true;
		Locations captionLocation = Locations.Default;
		public GroupControl()
		{
			AppearanceCaption.Changed += (s, e) => Invalidate();
		}
		public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
		public bool ShowCaption { get => showCaption; set { showCaption = value; PerformLayout(); Invalidate(); } }
		public Locations CaptionLocation { get => captionLocation; set { captionLocation = value; PerformLayout(); Invalidate(); } }
		bool Vertical => captionLocation == Locations.Left || captionLocation == Locations.Right;
		int CaptionSize => showCaption ? CaptionFont.Height + 6 : 0;
		Font CaptionFont => AppearanceCaption.GetFont(Font) ?? Font;
		Rectangle CaptionBounds
		{
			get
			{
				Rectangle r = ClientRectangle; int s = CaptionSize;
				switch (captionLocation)
				{
					case Locations.Left: return new Rectangle(r.X, r.Y, s, r.Height);
					case Locations.Right: return new Rectangle(r.Right - s, r.Y, s, r.Height);
					case Locations.Bottom: return new Rectangle(r.X, r.Bottom - s, r.Width, s);
					default: return new Rectangle(r.X, r.Y, r.Width, s);
				}
			}
		}
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle r = base.DisplayRectangle; int s = CaptionSize;
				switch (captionLocation)
				{
					case Locations.Left: r.X += s; r.Width -= s; break;
					case Locations.Right: r.Width -= s; break;
					case Locations.Bottom: r.Height -= s; break;
					default: r.Y += s; r.Height -= s; break;
				}
				r.Inflate(-2, -2);
				r.Width = Math.Max(0, r.Width); r.Height = Math.Max(0, r.Height);
				return r;
			}
		}
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
		protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); PerformLayout(); Invalidate(); }
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle all = ClientRectangle; all.Width--; all.Height--;
			using (Pen p = new Pen(SystemColors.ControlDark)) e.Graphics.DrawRectangle(p, all);
			if (!showCaption) return;
			Rectangle cap = CaptionBounds;
			Color back = AppearanceCaption.BackColor.IsEmpty ? SystemColors.ControlLight : AppearanceCaption.BackColor;
			Color fore = AppearanceCaption.ForeColor.IsEmpty ? ForeColor : AppearanceCaption.ForeColor;
			using (SolidBrush b = new SolidBrush(back)) e.Graphics.FillRectangle(b, cap);
			HorzAlignment h = AppearanceCaption.Options.UseTextOptions ? AppearanceCaption.TextOptions.HAlignment : HorzAlignment.Near;
			using (StringFormat sf = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
			using (SolidBrush tb = new SolidBrush(fore))
			{
				sf.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
				if (Vertical)
				{
					var state = e.Graphics.Save();
					e.Graphics.TranslateTransform(cap.X, cap.Bottom);
					e.Graphics.RotateTransform(-90);
					e.Graphics.DrawString(Text, CaptionFont, tb, new RectangleF(4, 0, cap.Height - 8, cap.Width), sf);
					e.Graphics.Restore(state);
				}
				else e.Graphics.DrawString(Text, CaptionFont, tb, new RectangleF(cap.X + 4, cap.Y, cap.Width - 8, cap.Height), sf);
			}
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo { public class BaseEditViewInfo { } }
namespace DevExpress.XtraEditors.Filtering { public class FilterControl : System.Windows.Forms.Control { } }
namespace DevExpress.XtraEditors.Registrator { public class EditorClassInfo { public EditorClassInfo(string name) { Name = name; } public string Name { get; } } }
namespace DevExpress.XtraEditors.SpinEditors { public enum SpinStyles { Vertical, Horizontal } }
namespace DevExpress.XtraEditors.ButtonPanel { public enum ButtonPanelAlignment { Default, Left, Right } }
