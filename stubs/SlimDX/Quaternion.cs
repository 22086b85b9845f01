// Stand-in for SlimDX (math part): quaternions in the Direct3D convention (a * b = rotate by a, then by b).
using System;
using System.Globalization;

namespace SlimDX
{
	[Serializable]
	public struct Quaternion
	{
		public float X, Y, Z, W;
		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
		public Quaternion(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }
		public static Quaternion Identity => new Quaternion(0, 0, 0, 1);
		public bool IsIdentity => X == 0 && Y == 0 && Z == 0 && W == 1;
		public float Angle => X * X + Y * Y + Z * Z == 0 ? 0 : (float)(2 * Math.Acos(Math.Max(-1, Math.Min(1, W))));
		public Vector3 Axis
		{
			get
			{
				float l = X * X + Y * Y + Z * Z;
				if (l == 0) return Vector3.UnitX;
				float inv = (float)(1 / Math.Sqrt(l));
				return new Vector3(X * inv, Y * inv, Z * inv);
			}
		}
		float LengthSquared() => X * X + Y * Y + Z * Z + W * W;
		static Quaternion Normalize(Quaternion q) { float l = (float)Math.Sqrt(q.LengthSquared()); return l == 0 ? q : Scale(q, 1 / l); }
		static Quaternion Scale(Quaternion q, float s) => new Quaternion(q.X * s, q.Y * s, q.Z * s, q.W * s);
		/// <summary>
		/// Conjugate is internal and Normalize private here, and the struct defines no == or !=
		/// operators. SlimDX's Quaternion makes Conjugate and Normalize public and has both
		/// operators.
		/// </summary>
		internal static Quaternion Conjugate(Quaternion q) => new Quaternion(-q.X, -q.Y, -q.Z, q.W);
		public static Quaternion Invert(Quaternion q)
		{
			float l = q.LengthSquared();
			return l == 0 ? q : Scale(Conjugate(q), 1 / l);
		}
		public static float Dot(Quaternion a, Quaternion b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;

		public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
			r.X * l.W + l.X * r.W + r.Y * l.Z - r.Z * l.Y,
			r.Y * l.W + l.Y * r.W + r.Z * l.X - r.X * l.Z,
			r.Z * l.W + l.Z * r.W + r.X * l.Y - r.Y * l.X,
			r.W * l.W - (r.X * l.X + r.Y * l.Y + r.Z * l.Z));
		public static Quaternion operator +(Quaternion a, Quaternion b) => new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
		public static Quaternion RotationAxis(Vector3 axis, float angle)
		{
			Vector3 n = Vector3.Normalize(axis);
			float h = angle * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(n.X * s, n.Y * s, n.Z * s, (float)Math.Cos(h));
		}
		public static Quaternion RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			double hr = roll * 0.5, hp = pitch * 0.5, hy = yaw * 0.5;
			float sr = (float)Math.Sin(hr), cr = (float)Math.Cos(hr), sp = (float)Math.Sin(hp), cp = (float)Math.Cos(hp), sy = (float)Math.Sin(hy), cy = (float)Math.Cos(hy);
			return new Quaternion(cy * sp * cr + sy * cp * sr, sy * cp * cr - cy * sp * sr, cy * cp * sr - sy * sp * cr, cy * cp * cr + sy * sp * sr);
		}
		public static Quaternion RotationMatrix(Matrix m)
		{
			float scale = m.M11 + m.M22 + m.M33, sq, half;
			if (scale > 0)
			{
				sq = (float)Math.Sqrt(scale + 1); half = 0.5f / sq;
				return new Quaternion((m.M23 - m.M32) * half, (m.M31 - m.M13) * half, (m.M12 - m.M21) * half, sq * 0.5f);
			}
			if (m.M11 >= m.M22 && m.M11 >= m.M33)
			{
				sq = (float)Math.Sqrt(1 + m.M11 - m.M22 - m.M33); half = 0.5f / sq;
				return new Quaternion(0.5f * sq, (m.M12 + m.M21) * half, (m.M13 + m.M31) * half, (m.M23 - m.M32) * half);
			}
			if (m.M22 > m.M33)
			{
				sq = (float)Math.Sqrt(1 + m.M22 - m.M11 - m.M33); half = 0.5f / sq;
				return new Quaternion((m.M21 + m.M12) * half, 0.5f * sq, (m.M32 + m.M23) * half, (m.M31 - m.M13) * half);
			}
			sq = (float)Math.Sqrt(1 + m.M33 - m.M11 - m.M22); half = 0.5f / sq;
			return new Quaternion((m.M31 + m.M13) * half, (m.M32 + m.M23) * half, 0.5f * sq, (m.M12 - m.M21) * half);
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b), inv, opp;
			bool flip = dot < 0;
			if (flip) dot = -dot;
			if (dot > 0.999999f) { inv = 1 - t; opp = flip ? -t : t; }
			else
			{
				double ac = Math.Acos(dot), invSin = 1 / Math.Sin(ac);
				inv = (float)(Math.Sin((1 - t) * ac) * invSin);
				opp = (float)(flip ? -Math.Sin(t * ac) * invSin : Math.Sin(t * ac) * invSin);
			}
			return Scale(a, inv) + Scale(b, opp);
		}
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			float inv = 1 - t;
			return Normalize(Scale(a, inv) + Scale(b, Dot(a, b) >= 0 ? t : -t));
		}
		public static Quaternion Logarithm(Quaternion q)
		{
			if (Math.Abs(q.W) < 1)
			{
				double angle = Math.Acos(q.W), s = Math.Sin(angle);
				if (Math.Abs(s) >= 1e-6)
				{
					float c = (float)(angle / s);
					return new Quaternion(q.X * c, q.Y * c, q.Z * c, 0);
				}
			}
			return new Quaternion(q.X, q.Y, q.Z, 0);
		}
		public override bool Equals(object o) => o is Quaternion q && X == q.X && Y == q.Y && Z == q.Z && W == q.W;
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919) ^ (W.GetHashCode() * 31);
		public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
	}
}
