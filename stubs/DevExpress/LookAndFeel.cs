// Stand-in for DevExpress (LookAndFeel part): keeps the chosen skin name and reports changes.
using System;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

	public class UserLookAndFeel
	{
		static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
		string skinName = "DevExpress Style";
		public static UserLookAndFeel Default => defaultLookAndFeel;
		public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
		public bool UseDefaultLookAndFeel { get; set; } = true;
		public string SkinName
		{
			get => skinName;
			set { if (skinName == value) return; skinName = value; StyleChanged?.Invoke(this, EventArgs.Empty); }
		}
		/// <summary>
		/// Ignores UseDefaultLookAndFeel; DevExpress then reports the default look and feel's skin.
		/// </summary>
		public string ActiveSkinName => skinName;
		public event EventHandler StyleChanged;
		public void SetSkinStyle(string name) { Style = LookAndFeelStyle.Skin; SkinName = name; }
	}
}
