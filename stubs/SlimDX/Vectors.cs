// Stand-in for SlimDX (math part): vectors with real Direct3D-convention arithmetic.
using System;
using System.Globalization;

namespace SlimDX
{
	/// <summary>
	/// This Vector2 has no Length, Dot or Transform, which SlimDX's Vector2 provides.
	/// </summary>
	[Serializable]
	public struct Vector2
	{
		public float X, Y;
		public Vector2(float x, float y) { X = x; Y = y; }
		public static Vector2 Zero => new Vector2();
		public static Vector2 Normalize(Vector2 v) { float l = (float)Math.Sqrt(v.X * v.X + v.Y * v.Y); return l == 0 ? v : v * (1 / l); }
		public static Vector2 CatmullRom(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, float t) =>
			new Vector2(Vector3.CR(v1.X, v2.X, v3.X, v4.X, t), Vector3.CR(v1.Y, v2.Y, v3.Y, v4.Y, t));
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.X * s, a.Y * s);
		public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public override bool Equals(object o) => o is Vector2 v && this == v;
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1}", X, Y);
	}

	[Serializable]
	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float value) { X = Y = Z = value; }
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(Vector2 v, float z) { X = v.X; Y = v.Y; Z = z; }
		public static Vector3 Zero => new Vector3();
		public static Vector3 UnitX => new Vector3(1, 0, 0);
		public static Vector3 UnitY => new Vector3(0, 1, 0);
		public static Vector3 UnitZ => new Vector3(0, 0, 1);
		public static int SizeInBytes => 12;
		public float Length() => (float)Math.Sqrt(X * X + Y * Y + Z * Z);
		public float LengthSquared() => X * X + Y * Y + Z * Z;
		public void Normalize() { this = Normalize(this); }
		public static Vector3 Normalize(Vector3 v) { float l = v.Length(); return l == 0 ? v : v / l; }
		public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		public static Vector3 Minimize(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
		public static Vector3 Maximize(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
		internal static float CR(float p1, float p2, float p3, float p4, float t)
		{
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2 * p2 + (-p1 + p3) * t + (2 * p1 - 5 * p2 + 4 * p3 - p4) * t2 + (-p1 + 3 * p2 - 3 * p3 + p4) * t3);
		}
		public static Vector3 CatmullRom(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, float t) =>
			new Vector3(CR(v1.X, v2.X, v3.X, v4.X, t), CR(v1.Y, v2.Y, v3.Y, v4.Y, t), CR(v1.Z, v2.Z, v3.Z, v4.Z, t));
		public static Vector4 Transform(Vector3 v, Matrix m) => new Vector4(
			v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41,
			v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42,
			v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43,
			v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44);
		public static Vector3 TransformCoordinate(Vector3 v, Matrix m)
		{
			Vector4 r = Transform(v, m);
			float w = r.W == 0 ? 1 : 1 / r.W;
			return new Vector3(r.X * w, r.Y * w, r.Z * w);
		}
		public static Vector3 TransformNormal(Vector3 v, Matrix m) => new Vector3(
			v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
			v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
			v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
		public static Vector3 Project(Vector3 v, float x, float y, float width, float height, float minZ, float maxZ, Matrix worldViewProjection)
		{
			Vector3 p = TransformCoordinate(v, worldViewProjection);
			return new Vector3((1 + p.X) * 0.5f * width + x, (1 - p.Y) * 0.5f * height + y, p.Z * (maxZ - minZ) + minZ);
		}
		public static Vector3 Unproject(Vector3 v, float x, float y, float width, float height, float minZ, float maxZ, Matrix worldViewProjection)
		{
			Vector3 p = new Vector3((v.X - x) / width * 2 - 1, -((v.Y - y) / height * 2 - 1), (v.Z - minZ) / (maxZ - minZ));
			return TransformCoordinate(p, Matrix.Invert(worldViewProjection));
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
		public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
		public static Vector3 operator *(float s, Vector3 a) => a * s;
		public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.X / s, a.Y / s, a.Z / s);
		public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);
	}

	/// <summary>
	/// This Vector4 has no == or != operators and keeps the default field-by-field Equals, while
	/// SlimDX's Vector4 defines both operators and its own Equals.
	/// </summary>
	[Serializable]
	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
		public Vector4(Vector2 v, float z, float w) { X = v.X; Y = v.Y; Z = z; W = w; }
		public Vector4(Vector3 v, float w) { X = v.X; Y = v.Y; Z = v.Z; W = w; }
		public static Vector4 Zero => new Vector4();
		public static Vector4 Normalize(Vector4 v) { float l = (float)Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z + v.W * v.W); return l == 0 ? v : v * (1 / l); }
		public static Vector4 Transform(Vector4 v, Matrix m) => new Vector4(
			v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
			v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
			v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
			v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);
		public static Vector4 CatmullRom(Vector4 v1, Vector4 v2, Vector4 v3, Vector4 v4, float t) => new Vector4(
			Vector3.CR(v1.X, v2.X, v3.X, v4.X, t), Vector3.CR(v1.Y, v2.Y, v3.Y, v4.Y, t),
			Vector3.CR(v1.Z, v2.Z, v3.Z, v4.Z, t), Vector3.CR(v1.W, v2.W, v3.W, v4.W, t));
		public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
		public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W);
		public static Vector4 operator *(Vector4 a, float s) => new Vector4(a.X * s, a.Y * s, a.Z * s, a.W * s);
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919) ^ (W.GetHashCode() * 31);
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
	}
}
