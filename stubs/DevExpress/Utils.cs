// Stand-in for DevExpress (Utils part): appearance, formats, images and tool tips kept on plain WinForms objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	/// <summary>
	/// Setting fonts, colors, the image, font deltas or any option raises the owning
	/// AppearanceObject's Changed event, and changing any text option also marks text options as in
	/// use. Assign copies another appearance's fields directly and then sets each option flag and
	/// text option in turn. ApplyTo puts GetFont's result and the colors onto a WinForms control.
	/// Each ToolTipController shows its tips through its own WinForms ToolTip.
	/// </summary>
	public enum DefaultBoolean { True, False, Default }
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum WordWrap { Default, Wrap, NoWrap }
	public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum Locations { Default, Top, Bottom, Left, Right }

	public class AppearanceOptions
	{
		readonly Action changed;
		bool useFont, useForeColor, useBackColor, useTextOptions, useImage, useBorderColor;
		public AppearanceOptions() { }
		internal AppearanceOptions(Action changed) { this.changed = changed; }
		bool Set(ref bool f, bool v) { f = v; changed?.Invoke(); return v; }
		public bool UseFont { get => useFont; set => Set(ref useFont, value); }
		public bool UseForeColor { get => useForeColor; set => Set(ref useForeColor, value); }
		public bool UseBackColor { get => useBackColor; set => Set(ref useBackColor, value); }
		public bool UseTextOptions { get => useTextOptions; set => Set(ref useTextOptions, value); }
		public bool UseImage { get => useImage; set => Set(ref useImage, value); }
		public bool UseBorderColor { get => useBorderColor; set => Set(ref useBorderColor, value); }
	}

	public class TextOptions
	{
		readonly Action changed;
		HorzAlignment h; VertAlignment v; WordWrap w; Trimming t;
		public TextOptions() { }
		internal TextOptions(Action changed) { this.changed = changed; }
		public HorzAlignment HAlignment { get => h; set { h = value; changed?.Invoke(); } }
		public VertAlignment VAlignment { get => v; set { v = value; changed?.Invoke(); } }
		public WordWrap WordWrap { get => w; set { w = value; changed?.Invoke(); } }
		public Trimming Trimming { get => t; set { t = value; changed?.Invoke(); } }
		public ContentAlignment ToContentAlignment()
		{
			int col = h == HorzAlignment.Center ? 1 : h == HorzAlignment.Far ? 2 : 0;
			int row = v == VertAlignment.Center || v == VertAlignment.Default ? 1 : v == VertAlignment.Bottom ? 2 : 0;
			return (ContentAlignment)(1 << (row * 4 + col));
		}
		public HorizontalAlignment ToHorizontalAlignment() =>
			h == HorzAlignment.Center ? HorizontalAlignment.Center : h == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
	}

	public class AppearanceObject
	{
		Font font; Color foreColor = Color.Empty, backColor = Color.Empty, backColor2 = Color.Empty, borderColor = Color.Empty;
		Image image; int fontSizeDelta; FontStyle fontStyleDelta;
		// Assigning Font, colors or Image switches the matching Options.UseX on, as the designer code expects.
		public AppearanceObject()
		{
			Options = new AppearanceOptions(OnChanged);
			TextOptions = new TextOptions(() => { Options.UseTextOptions = true; });
		}
		public event EventHandler Changed;
		protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
		public AppearanceOptions Options { get; }
		public TextOptions TextOptions { get; }
		public Font Font { get => font; set { font = value; Options.UseFont = value != null; } }
		public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = !value.IsEmpty; } }
		public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = !value.IsEmpty; } }
		public Color BackColor2 { get => backColor2; set { backColor2 = value; OnChanged(); } }
		public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = !value.IsEmpty; } }
		public Image Image { get => image; set { image = value; Options.UseImage = value != null; } }
		public LinearGradientMode GradientMode { get; set; }
		public int FontSizeDelta { get => fontSizeDelta; set { fontSizeDelta = value; OnChanged(); } }
		public FontStyle FontStyleDelta { get => fontStyleDelta; set { fontStyleDelta = value; OnChanged(); } }

		// The font this appearance asks for on top of a control's own font (null: leave it).
		public Font GetFont(Font baseFont)
		{
			Font f = Options.UseFont && font != null ? font : null;
			if (fontSizeDelta == 0 && fontStyleDelta == FontStyle.Regular) return f;
			Font b = f ?? baseFont;
			if (b == null) return f;
			return new Font(b.FontFamily, Math.Max(1f, b.Size + fontSizeDelta), b.Style | fontStyleDelta, b.Unit);
		}
		// Applies font and colors to a WinForms control, as far as WinForms has them.
		public void ApplyTo(Control c)
		{
			if (c == null) return;
			Font f = GetFont(c.Font);
			if (f != null && !f.Equals(c.Font)) c.Font = f;
			if (!foreColor.IsEmpty && (Options.UseForeColor || foreColor != c.ForeColor)) c.ForeColor = foreColor;
			if (!backColor.IsEmpty && Options.UseBackColor) c.BackColor = backColor;
		}
		public void Assign(AppearanceObject src)
		{
			if (src == null) return;
			font = src.font; foreColor = src.foreColor; backColor = src.backColor; backColor2 = src.backColor2;
			borderColor = src.borderColor; image = src.image; GradientMode = src.GradientMode;
			fontSizeDelta = src.fontSizeDelta; fontStyleDelta = src.fontStyleDelta;
			Options.UseFont = src.Options.UseFont; Options.UseForeColor = src.Options.UseForeColor;
			Options.UseBackColor = src.Options.UseBackColor; Options.UseTextOptions = src.Options.UseTextOptions;
			Options.UseImage = src.Options.UseImage; Options.UseBorderColor = src.Options.UseBorderColor;
			TextOptions.HAlignment = src.TextOptions.HAlignment; TextOptions.VAlignment = src.TextOptions.VAlignment;
			TextOptions.WordWrap = src.TextOptions.WordWrap; TextOptions.Trimming = src.TextOptions.Trimming;
		}
	}

	public class SerializableAppearanceObject : AppearanceObject { }

	public class AppearanceDefault
	{
		public AppearanceDefault() { }
		public AppearanceDefault(Color foreColor, Color backColor) { ForeColor = foreColor; BackColor = backColor; }
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Font Font { get; set; }
		public HorzAlignment HAlignment { get; set; }
	}

	public class FormatInfo
	{
		public string FormatString { get; set; } = "";
		public FormatType FormatType { get; set; }
		public string GetDisplayText(object value)
		{
			if (value == null) return "";
			if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(value, CultureInfo.CurrentCulture);
			string fmt = FormatString.Contains("{") ? FormatString : "{0:" + FormatString + "}";
			try { return string.Format(CultureInfo.CurrentCulture, fmt, value); }
			catch (FormatException) { return Convert.ToString(value, CultureInfo.CurrentCulture); }
		}
	}

	public class KeyShortcut
	{
		public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
		public KeyShortcut(Keys key) { Key = key; }
		public Keys Key { get; }
		public bool IsExist => Key != Keys.None;
		public override string ToString() => IsExist ? new KeysConverter().ConvertToString(Key) : "";
	}

	public class ToolTipItem
	{
		public string Text { get; set; }
	}

	public class SuperToolTip
	{
		public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();
		public string ToolTipText => string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text));
	}

	public class ToolTipController : Component
	{
		readonly ToolTip tip = new ToolTip();
		static ToolTipController defaultController;
		public static ToolTipController DefaultController => defaultController ?? (defaultController = new ToolTipController());
		public void SetToolTip(Control c, string text) { if (c != null) tip.SetToolTip(c, text); }
		public string GetToolTip(Control c) => c == null ? null : tip.GetToolTip(c);
		protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
	}

	public class ImageCollection : Component
	{
		public ImageCollection() { }
		public ImageCollection(IContainer container) { container?.Add(this); }
		public Size ImageSize { get; set; } = new Size(16, 16);
		public List<Image> Images { get; } = new List<Image>();
		public void AddImage(Image image) { Images.Add(image); }
		/// <summary>
		/// The name is dropped here, so an image cannot be looked up by name, whereas DevExpress's
		/// AddImage with a name keeps it as the image's key.
		/// </summary>
		public void AddImage(Image image, string name) { Images.Add(image); }
		protected override void Dispose(bool disposing) { if (disposing) Images.Clear(); base.Dispose(disposing); }
	}
}

namespace DevExpress.Utils.Menu
{
	public interface IDXMenuManager { }
}

namespace DevExpress.Utils.Drawing
{
	public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}
