// Stand-in for DevExpress (XtraEditors.Repository part): editor settings objects shared by stand-alone and in-place editors.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// RepositoryItem holds editor settings and raises PropertiesChanged, telling OwnerEdit after
	/// each tracked setter unless it is inside BeginInit/EndInit. Assign overrides copy settings
	/// down the class chain. CreateEditor builds the matching editor, copies the item into its
	/// Properties, and forwards that editor's events through the item's own events.
	/// </summary>
	public enum ScrollThumbStyle { Rectangle, ArrowDownRight }

	public class RepositoryItem : Component, ISupportInitialize
	{
		int initCount;
		bool readOnly, autoHeight = true;
		BorderStyles borderStyle = BorderStyles.Default;
		public RepositoryItem()
		{
			Appearance.Changed += (s, e) => OnPropertiesChanged();
		}
		// The stand-alone editor that owns these settings (null for in-place items in bars/grids/trees).
		public BaseEdit OwnerEdit { get; internal set; }
		public string Name { get; set; } = "";
		public object Tag { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
		public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo EditFormat { get; } = new FormatInfo();
		public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
		public string AccessibleName { get; set; }
		public string AccessibleDescription { get; set; }
		public bool AutoHeight { get => autoHeight; set { autoHeight = value; OnPropertiesChanged(); } }
		public bool ReadOnly { get => readOnly; set { readOnly = value; OnPropertiesChanged(); } }
		public BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; OnPropertiesChanged(); } }
		public bool IsLoading => initCount > 0;
		public virtual string EditorTypeName => "BaseEdit";

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event EventHandler Click;
		public event EventHandler PropertiesChanged;

		public virtual void BeginInit() { initCount++; }
		public virtual void EndInit() { if (initCount > 0 && --initCount == 0) OnPropertiesChanged(); }
		public void BeginUpdate() => BeginInit();
		public void EndUpdate() => EndInit();
		protected internal void OnPropertiesChanged()
		{
			if (initCount > 0) return;
			PropertiesChanged?.Invoke(this, EventArgs.Empty);
			OwnerEdit?.OnPropertiesChangedCore();
		}
		// Raised by the editor that shows this item (stand-alone or in place); sender is that editor.
		public void RaiseEditValueChanged(object sender, EventArgs e) => EditValueChanged?.Invoke(sender, e);
		public void RaiseEditValueChanging(object sender, ChangingEventArgs e) => EditValueChanging?.Invoke(sender, e);
		public void RaiseClick(object sender, EventArgs e) => Click?.Invoke(sender, e);
		// Text an editor of this kind shows for a value.
		public virtual string GetDisplayText(object value) => DisplayFormat.GetDisplayText(value);
		/// <summary>
		/// AppearanceDisabled, AppearanceFocused and some subclass settings are never copied. These
		/// are MemoEdit ScrollBars and WordWrap, PopupBase ShowDropDown, SpinEdit AllowMouseWheel,
		/// CheckEdit ValueChecked and ValueUnchecked, and TrackBar ShowValueToolTip. DevExpress
		/// Assign also copies these appearance and editor settings.
		/// </summary>
		public virtual void Assign(RepositoryItem item)
		{
			if (item == null) return;
			BeginInit();
			Appearance.Assign(item.Appearance);
			DisplayFormat.FormatString = item.DisplayFormat.FormatString; DisplayFormat.FormatType = item.DisplayFormat.FormatType;
			EditFormat.FormatString = item.EditFormat.FormatString; EditFormat.FormatType = item.EditFormat.FormatType;
			EditValueChangedFiringMode = item.EditValueChangedFiringMode; AccessibleName = item.AccessibleName; AccessibleDescription = item.AccessibleDescription;
			autoHeight = item.autoHeight; readOnly = item.readOnly; borderStyle = item.borderStyle;
			EndInit();
		}
		public virtual BaseEdit CreateEditor()
		{
			BaseEdit e = CreateEditorCore();
			e.Properties.Assign(this);
			e.EditValueChanged += (s, a) => RaiseEditValueChanged(s, a);
			e.EditValueChanging += (s, a) => RaiseEditValueChanging(s, a);
			e.Click += (s, a) => RaiseClick(s, a);
			return e;
		}
		protected virtual BaseEdit CreateEditorCore() => new TextEdit();
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		int maxLength;
		public RepositoryItemTextEdit() { Mask.Changed += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "TextEdit";
		public MaskProperties Mask { get; } = new MaskProperties();
		public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value; }
		public int MaxLength { get => maxLength; set { maxLength = value; OnPropertiesChanged(); } }
		public string NullValuePrompt { get; set; }
		public bool NullValuePromptShowForEmptyValue { get; set; }
		public char PasswordChar { get; set; }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemTextEdit t)
			{
				Mask.Assign(t.Mask); maxLength = t.maxLength; NullValuePrompt = t.NullValuePrompt;
				NullValuePromptShowForEmptyValue = t.NullValuePromptShowForEmptyValue; PasswordChar = t.PasswordChar;
			}
		}
		protected override BaseEdit CreateEditorCore() => new TextEdit();
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		public override string EditorTypeName => "MemoEdit";
		public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
		public bool WordWrap { get; set; } = true;
		protected override BaseEdit CreateEditorCore() => new MemoEdit();
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		TextEditStyles textEditStyle;
		public RepositoryItemButtonEdit() { Buttons.Changed += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "ButtonEdit";
		public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
		public TextEditStyles TextEditStyle { get => textEditStyle; set { textEditStyle = value; OnPropertiesChanged(); } }
		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;
		public void RaiseButtonClick(object sender, ButtonPressedEventArgs e) => ButtonClick?.Invoke(sender, e);
		public void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) => ButtonPressed?.Invoke(sender, e);
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemButtonEdit b)
			{
				textEditStyle = b.textEditStyle;
				Buttons.Clear();
				foreach (EditorButton eb in b.Buttons) Buttons.Add(eb);
			}
		}
		public override BaseEdit CreateEditor()
		{
			BaseEdit e = base.CreateEditor();
			if (e is ButtonEdit be)
			{
				be.ButtonClick += (s, a) => RaiseButtonClick(s, a);
				be.ButtonPressed += (s, a) => RaiseButtonPressed(s, a);
			}
			return e;
		}
		protected override BaseEdit CreateEditorCore() => new ButtonEdit();
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		decimal minValue, maxValue, increment = 1m;
		bool isFloatValue = true;
		public RepositoryItemSpinEdit() { Mask.MaskType = MaskType.Numeric; }
		public override string EditorTypeName => "SpinEdit";
		public decimal MinValue { get => minValue; set { minValue = value; OnPropertiesChanged(); } }
		public decimal MaxValue { get => maxValue; set { maxValue = value; OnPropertiesChanged(); } }
		public decimal Increment { get => increment; set { increment = value; OnPropertiesChanged(); } }
		public bool IsFloatValue { get => isFloatValue; set { isFloatValue = value; OnPropertiesChanged(); } }
		public bool AllowMouseWheel { get; set; } = true;
		// Range check as the editor does it: no limits while MinValue == MaxValue.
		public decimal CheckValue(decimal v)
		{
			if (!isFloatValue) v = Math.Round(v, MidpointRounding.AwayFromZero);
			if (maxValue > minValue)
			{
				if (v < minValue) v = minValue;
				if (v > maxValue) v = maxValue;
			}
			return v;
		}
		public override string GetDisplayText(object value)
		{
			if (value == null) return "";
			decimal v;
			try { v = Convert.ToDecimal(value); } catch (Exception) { return value.ToString(); }
			if (DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(DisplayFormat.FormatString)) return DisplayFormat.GetDisplayText(v);
			if (Mask.MaskType == MaskType.Numeric && !string.IsNullOrEmpty(Mask.EditMask))
			{
				try { return v.ToString(Mask.EditMask, System.Globalization.CultureInfo.CurrentCulture); }
				catch (FormatException) { }
			}
			return isFloatValue ? v.ToString(System.Globalization.CultureInfo.CurrentCulture) : decimal.Truncate(v).ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemSpinEdit s) { minValue = s.minValue; maxValue = s.maxValue; increment = s.increment; isFloatValue = s.isFloatValue; }
		}
		protected override BaseEdit CreateEditorCore() => new SpinEdit();
	}

	public class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		public int DropDownRows { get; set; } = 7;
		public bool ShowDropDown { get; set; } = true;
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemPopupBase p) DropDownRows = p.DropDownRows;
		}
	}

	public class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		protected virtual ComboBoxItemCollection CreateItemCollection() => new ComboBoxItemCollection();
		ComboBoxItemCollection items;
		public ComboBoxItemCollection Items => items ?? (items = CreateItemCollection());
		public override string EditorTypeName => "ComboBoxEdit";
		public bool AutoComplete { get; set; } = true;
		public bool Sorted { get; set; }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemComboBox c)
			{
				AutoComplete = c.AutoComplete; Sorted = c.Sorted;
				Items.BeginUpdate();
				Items.Clear();
				foreach (object o in c.Items) Items.Add(o);
				Items.EndUpdate();
			}
		}
		protected override BaseEdit CreateEditorCore() => new ComboBoxEdit();
	}

	public class RepositoryItemImageComboBox : RepositoryItemComboBox
	{
		object largeImages, smallImages; int dropDownItemHeight;
		protected override ComboBoxItemCollection CreateItemCollection() => new ImageComboBoxItemCollection();
		public new ImageComboBoxItemCollection Items => (ImageComboBoxItemCollection)base.Items;
		public override string EditorTypeName => "ImageComboBoxEdit";
		public object LargeImages { get => largeImages; set { largeImages = value; OnPropertiesChanged(); } }
		public object SmallImages { get => smallImages; set { smallImages = value; OnPropertiesChanged(); } }
		public int DropDownItemHeight { get => dropDownItemHeight; set { dropDownItemHeight = value; OnPropertiesChanged(); } }
		public override string GetDisplayText(object value)
		{
			ImageComboBoxItem i = Items.GetItem(value);
			return i != null ? i.Description : base.GetDisplayText(value);
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemImageComboBox c) { largeImages = c.largeImages; smallImages = c.smallImages; dropDownItemHeight = c.dropDownItemHeight; }
		}
		protected override BaseEdit CreateEditorCore() => new ImageComboBoxEdit();
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		string caption = "";
		public override string EditorTypeName => "CheckEdit";
		public string Caption { get => caption; set { caption = value ?? ""; OnPropertiesChanged(); } }
		public object DisplayValueChecked { get; set; }
		public object DisplayValueUnchecked { get; set; }
		public object DisplayValueGrayed { get; set; }
		public bool AllowGrayed { get; set; }
		public object ValueChecked { get; set; } = true;
		public object ValueUnchecked { get; set; } = false;
		public override string GetDisplayText(object value)
		{
			// Every non-bool value falls to DisplayValueGrayed, including ValueChecked or
			// ValueUnchecked values of other types. DevExpress instead compares the value with
			// ValueChecked and ValueUnchecked to choose the text.
			object shown = value is bool b ? (b ? DisplayValueChecked : DisplayValueUnchecked) : DisplayValueGrayed;
			return shown?.ToString() ?? Convert.ToString(value);
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemCheckEdit c)
			{
				caption = c.caption; DisplayValueChecked = c.DisplayValueChecked; DisplayValueUnchecked = c.DisplayValueUnchecked;
				DisplayValueGrayed = c.DisplayValueGrayed; AllowGrayed = c.AllowGrayed;
			}
		}
		protected override BaseEdit CreateEditorCore() => new CheckEdit();
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		int columns;
		public RepositoryItemRadioGroup() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "RadioGroup";
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
		public int Columns { get => columns; set { columns = value; OnPropertiesChanged(); } }
		public override string GetDisplayText(object value)
		{
			int i = Items.GetItemIndexByValue(value);
			return i >= 0 ? Items[i].Description : base.GetDisplayText(value);
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemRadioGroup r)
			{
				columns = r.columns;
				Items.Clear();
				foreach (RadioGroupItem i in r.Items) Items.Add(i);
			}
		}
		protected override BaseEdit CreateEditorCore() => new RadioGroup();
	}

	public class RepositoryItemTrackBar : RepositoryItem
	{
		int minimum, maximum = 10, largeChange = 5, smallChange = 1, tickFrequency = 1;
		TickStyle tickStyle = TickStyle.BottomRight;
		bool autoSize = true;
		public RepositoryItemTrackBar() { LabelAppearance.Changed += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "TrackBarControl";
		public int Minimum { get => minimum; set { minimum = value; if (maximum < value) maximum = value; OnPropertiesChanged(); } }
		public int Maximum { get => maximum; set { maximum = value; if (minimum > value) minimum = value; OnPropertiesChanged(); } }
		public int LargeChange { get => largeChange; set { largeChange = value; OnPropertiesChanged(); } }
		public int SmallChange { get => smallChange; set { smallChange = value; OnPropertiesChanged(); } }
		public int TickFrequency { get => tickFrequency; set { tickFrequency = value; OnPropertiesChanged(); } }
		public TickStyle TickStyle { get => tickStyle; set { tickStyle = value; OnPropertiesChanged(); } }
		public Orientation Orientation { get; set; } = Orientation.Horizontal;
		public bool AutoSize { get => autoSize; set { autoSize = value; OnPropertiesChanged(); } }
		public bool HighlightSelectedRange { get; set; } = true;
		public bool ShowValueToolTip { get; set; }
		public AppearanceObject LabelAppearance { get; } = new AppearanceObject();
		public int CheckValue(int v) => v < minimum ? minimum : v > maximum ? maximum : v;
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemTrackBar t)
			{
				minimum = t.minimum; maximum = t.maximum; largeChange = t.largeChange; smallChange = t.smallChange; tickFrequency = t.tickFrequency;
				tickStyle = t.tickStyle; Orientation = t.Orientation; autoSize = t.autoSize; HighlightSelectedRange = t.HighlightSelectedRange;
				LabelAppearance.Assign(t.LabelAppearance);
			}
		}
		protected override BaseEdit CreateEditorCore() => new TrackBarControl();
	}

	public class RepositoryItemZoomTrackBar : RepositoryItemTrackBar
	{
		public override string EditorTypeName => "ZoomTrackBarControl";
		public int Middle { get; set; }
		public ScrollThumbStyle ScrollThumbStyle { get; set; }
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemZoomTrackBar z) { Middle = z.Middle; ScrollThumbStyle = z.ScrollThumbStyle; }
		}
		protected override BaseEdit CreateEditorCore() => new ZoomTrackBarControl();
	}
}
