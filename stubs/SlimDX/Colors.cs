// Stand-in for SlimDX (math part): floating-point colours.
using System;
using System.Globalization;

namespace SlimDX
{
	[Serializable]
	public struct Color3
	{
		public float Red, Green, Blue;
		public Color3(float red, float green, float blue) { Red = red; Green = green; Blue = blue; }
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "Red:{0} Green:{1} Blue:{2}", Red, Green, Blue);
	}

	[Serializable]
	public struct Color4
	{
		public float Alpha, Red, Green, Blue;
		public Color4(float alpha, float red, float green, float blue) { Alpha = alpha; Red = red; Green = green; Blue = blue; }
		public Color4(float red, float green, float blue) { Alpha = 1; Red = red; Green = green; Blue = blue; }
		public Color4(System.Drawing.Color c) { Alpha = c.A / 255f; Red = c.R / 255f; Green = c.G / 255f; Blue = c.B / 255f; }
		public Color4(Color3 c) { Alpha = 1; Red = c.Red; Green = c.Green; Blue = c.Blue; }

		static int B(float f) => (int)(Math.Max(0, Math.Min(1, f)) * 255);
		public int ToArgb() => (B(Alpha) << 24) | (B(Red) << 16) | (B(Green) << 8) | B(Blue);

		public static Color4 operator +(Color4 a, Color4 b) => new Color4(a.Alpha + b.Alpha, a.Red + b.Red, a.Green + b.Green, a.Blue + b.Blue);
		public static Color4 operator -(Color4 a, Color4 b) => new Color4(a.Alpha - b.Alpha, a.Red - b.Red, a.Green - b.Green, a.Blue - b.Blue);
		public static Color4 operator *(Color4 a, Color4 b) => new Color4(a.Alpha * b.Alpha, a.Red * b.Red, a.Green * b.Green, a.Blue * b.Blue);
		public static bool operator ==(Color4 a, Color4 b) => a.Alpha == b.Alpha && a.Red == b.Red && a.Green == b.Green && a.Blue == b.Blue;
		public static bool operator !=(Color4 a, Color4 b) => !(a == b);
		public static implicit operator Color4(System.Drawing.Color c) => new Color4(c);
		public static explicit operator Color4(Vector4 v) => new Color4(v.W, v.X, v.Y, v.Z);

		public override bool Equals(object o) => o is Color4 c && this == c;
		public override int GetHashCode() => Alpha.GetHashCode() ^ (Red.GetHashCode() * 397) ^ (Green.GetHashCode() * 7919) ^ (Blue.GetHashCode() * 31);
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "A:{0} R:{1} G:{2} B:{3}", Alpha, Red, Green, Blue);
	}
}
