// Stand-in for DevExpress (XtraEditors.Controls / .Mask part): editor buttons, list items and mask settings as plain data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
	/// <summary>
	/// Models DevExpress editor buttons, combo, list and radio items, their collections, and mask
	/// settings as plain data that raises change events. EditorButtonCollection renumbers each
	/// button's Index and raises Changed after every insert, remove and clear.
	/// ComboBoxItemCollection raises CollectionChanged after inserts, removals, sets and clears,
	/// but holds it back between BeginUpdate and the matching EndUpdate. Its indexer hands back a
	/// plain ComboBoxItem's Value instead of the wrapper, and IndexOf first looks for the exact
	/// object and then compares unwrapped values. ImageComboBoxItemCollection keeps its items as
	/// they are. In MaskProperties only the EditMask and MaskType setters and Assign raise Changed.
	/// </summary>
	public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003, Default }
	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Combo, SpinUp, SpinDown, SpinRight, SpinLeft, Ellipsis, Delete, DropDown, Search, Clear }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum EditValueChangedFiringMode { Default, Buffered }

	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; set; }
	}
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class EditorButton
	{
		public EditorButton() : this(ButtonPredefines.Ellipsis) { }
		public EditorButton(ButtonPredefines kind) { Kind = kind; }
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation,
			Image image, KeyShortcut shortcut, SerializableAppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
		{
			Kind = kind; Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageLocation = imageLocation;
			Image = image; Shortcut = shortcut; if (appearance != null) Appearance.Assign(appearance); ToolTip = toolTip; Tag = tag;
			SuperTip = superTip; EnableImageTransparency = enableImageTransparency;
		}
		public ButtonPredefines Kind { get; set; }
		public string Caption { get; set; } = "";
		public int Width { get; set; } = -1;
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool IsLeft { get; set; }
		public ImageLocation ImageLocation { get; set; }
		public Image Image { get; set; }
		public KeyShortcut Shortcut { get; set; } = KeyShortcut.Empty;
		public AppearanceObject Appearance { get; } = new SerializableAppearanceObject();
		public string ToolTip { get; set; } = "";
		public object Tag { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public bool EnableImageTransparency { get; set; }
		public int Index { get; internal set; } = -1;
		// Text shown on the button face when it has no image.
		public string DisplayText
		{
			get
			{
				if (!string.IsNullOrEmpty(Caption)) return Caption;
				switch (Kind)
				{
					case ButtonPredefines.Ellipsis: return "...";
					case ButtonPredefines.Plus: return "+";
					case ButtonPredefines.Minus: return "-";
					case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "x";
					case ButtonPredefines.OK: return "OK";
					case ButtonPredefines.Left: case ButtonPredefines.SpinLeft: return "<";
					case ButtonPredefines.Right: case ButtonPredefines.SpinRight: return ">";
					case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "\u25B2";
					case ButtonPredefines.Down: case ButtonPredefines.SpinDown: case ButtonPredefines.Combo: case ButtonPredefines.DropDown: return "\u25BC";
					default: return "";
				}
			}
		}
	}

	public class EditorButtonCollection : CollectionBase
	{
		public event EventHandler Changed;
		public EditorButton this[int index] => (EditorButton)List[index];
		public int Add(EditorButton button) => List.Add(button);
		public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) List.Add(b); }
		public void Insert(int index, EditorButton button) => List.Insert(index, button);
		public void Remove(EditorButton button) => List.Remove(button);
		public int IndexOf(EditorButton button) => List.IndexOf(button);
		protected override void OnValidate(object value) { if (!(value is EditorButton)) throw new ArgumentException("EditorButton expected"); }
		protected override void OnInsertComplete(int index, object value) { Reindex(); }
		protected override void OnRemoveComplete(int index, object value) { ((EditorButton)value).Index = -1; Reindex(); }
		protected override void OnClearComplete() { Reindex(); }
		void Reindex() { for (int i = 0; i < Count; i++) this[i].Index = i; Changed?.Invoke(this, EventArgs.Empty); }
	}

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button) { Button = button; }
		public EditorButton Button { get; }
	}
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ComboBoxItem
	{
		public ComboBoxItem() { }
		public ComboBoxItem(object value) { Value = value; }
		public object Value { get; set; }
		public override string ToString() => Value?.ToString() ?? "";
	}

	public class ImageComboBoxItem : ComboBoxItem
	{
		public ImageComboBoxItem() : this("", null, -1) { }
		public ImageComboBoxItem(object value) : this(value?.ToString() ?? "", value, -1) { }
		public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }
		public ImageComboBoxItem(string description, object value, int imageIndex) : base(value) { Description = description; ImageIndex = imageIndex; }
		public string Description { get; set; }
		public int ImageIndex { get; set; }
		public override string ToString() => string.IsNullOrEmpty(Description) ? base.ToString() : Description;
	}

	// Holds any objects (strings, the program's own item classes); a plain ComboBoxItem is a wrapper and reads back as its Value.
	// The editor shows each entry's ToString().
	public class ComboBoxItemCollection : CollectionBase
	{
		int lockCount;
		public event EventHandler CollectionChanged;
		protected virtual object Unwrap(object item) => item is ComboBoxItem c ? c.Value : item;
		public object this[int index] { get => Unwrap(List[index]); set => List[index] = value; }
		public int Add(object item) => List.Add(item);
		public void AddRange(object[] items) { BeginUpdate(); try { foreach (object o in items) List.Add(o); } finally { EndUpdate(); } }
		public void Insert(int index, object item) => List.Insert(index, item);
		public void Remove(object item) { int i = IndexOf(item); if (i >= 0) RemoveAt(i); }
		public bool Contains(object item) => IndexOf(item) >= 0;
		public int IndexOf(object item)
		{
			int i = List.IndexOf(item);
			if (i >= 0 || item == null) return i;
			for (i = 0; i < Count; i++) if (Equals(Unwrap(List[i]), item)) return i;
			return -1;
		}
		public void BeginUpdate() { lockCount++; }
		public void EndUpdate() { if (--lockCount <= 0) { lockCount = 0; Raise(); } }
		void Raise() { if (lockCount == 0) CollectionChanged?.Invoke(this, EventArgs.Empty); }
		protected override void OnInsertComplete(int index, object value) { Raise(); }
		protected override void OnRemoveComplete(int index, object value) { Raise(); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { Raise(); }
		protected override void OnClearComplete() { Raise(); }
	}

	public class ImageComboBoxItemCollection : ComboBoxItemCollection
	{
		protected override object Unwrap(object item) => item;
		public new ImageComboBoxItem this[int index] { get => (ImageComboBoxItem)base[index]; set => base[index] = value; }
		public int Add(ImageComboBoxItem item) => base.Add(item);
		public void AddRange(ImageComboBoxItem[] items) => base.AddRange(items);
		public ImageComboBoxItem GetItem(object value)
		{
			foreach (ImageComboBoxItem i in List) if (Equals(i.Value, value)) return i;
			return null;
		}
	}

	public class ListBoxItem
	{
		public ListBoxItem() { }
		public ListBoxItem(object value) { Value = value; }
		public object Value { get; set; }
		public override string ToString() => Value?.ToString() ?? "";
	}

	public class RadioGroupItem
	{
		public RadioGroupItem() { }
		public RadioGroupItem(object value, string description) { Value = value; Description = description; }
		public object Value { get; set; }
		public string Description { get; set; } = "";
		public bool Enabled { get; set; } = true;
		public override string ToString() => Description ?? "";
	}

	public class RadioGroupItemCollection : CollectionBase
	{
		public event EventHandler CollectionChanged;
		public RadioGroupItem this[int index] => (RadioGroupItem)List[index];
		public int Add(RadioGroupItem item) => List.Add(item);
		public void AddRange(RadioGroupItem[] items) { foreach (RadioGroupItem i in items) InnerList.Add(i); OnClearComplete(); }
		public int GetItemIndexByValue(object value)
		{
			for (int i = 0; i < Count; i++) if (Equals(this[i].Value, value)) return i;
			return -1;
		}
		protected override void OnInsertComplete(int index, object value) { CollectionChanged?.Invoke(this, EventArgs.Empty); }
		protected override void OnRemoveComplete(int index, object value) { CollectionChanged?.Invoke(this, EventArgs.Empty); }
		protected override void OnClearComplete() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom, TimeSpan }
	public enum AutoCompleteType { Default, None, Strong, Optimistic }

	public class MaskProperties
	{
		public event EventHandler Changed;
		string editMask = ""; MaskType maskType;
		public string EditMask { get => editMask; set { editMask = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
		public MaskType MaskType { get => maskType; set { maskType = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public AutoCompleteType AutoComplete { get; set; }
		public bool BeepOnError { get; set; }
		public bool IgnoreMaskBlank { get; set; } = true;
		public char PlaceHolder { get; set; } = '_';
		public bool SaveLiteral { get; set; } = true;
		public bool ShowPlaceHolders { get; set; } = true;
		public bool UseMaskAsDisplayFormat { get; set; }
		public void Assign(MaskProperties m)
		{
			editMask = m.editMask; maskType = m.maskType; AutoComplete = m.AutoComplete; BeepOnError = m.BeepOnError; IgnoreMaskBlank = m.IgnoreMaskBlank;
			PlaceHolder = m.PlaceHolder; SaveLiteral = m.SaveLiteral; ShowPlaceHolders = m.ShowPlaceHolders; UseMaskAsDisplayFormat = m.UseMaskAsDisplayFormat;
			Changed?.Invoke(this, EventArgs.Empty);
		}
		// Whether a typed character may enter a numeric mask.
		public static bool IsNumericChar(char c, bool allowFraction)
		{
			if (char.IsControl(c) || char.IsDigit(c) || c == '-' || c == '+') return true;
			if (!allowFraction) return false;
			string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			return sep.IndexOf(c) >= 0 || c == '.' || c == 'e' || c == 'E';
		}
	}
}
