// Plugin API math types (namespace DxMath): plain structs that plugins and the host exchange.
namespace DxMath
{
	/// <summary>
	/// All vectors are mutable structs with public fields: assignment copies them, and default(...)
	/// is all zeros.
	/// </summary>
	public struct Vector2
	{
		public float X, Y;
		public Vector2(float x, float y) { X = x; Y = y; }
	}

	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	/// <summary>
	/// default(Quaternion) is (0,0,0,0), not the identity rotation (0,0,0,1). Use new
	/// Quaternion(0,0,0,1) for "no rotation".
	/// </summary>
	public struct Quaternion
	{
		public float X, Y, Z, W;
		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	// Row-vector convention (v * M): translation sits in M41..M43.
	public struct Matrix
	{
		/// <summary>
		/// new Matrix() or default(Matrix) is all zeros, not the identity; build an identity with
		/// Translation of a zero vector.
		/// </summary>
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		/// <summary>
		/// The formula assumes a unit quaternion; for other lengths the result is not a pure
		/// rotation. Example: q=(0,0,0.7071,0.7071) gives zz=0.5 and zw=0.5, so M11=0, M12=1,
		/// M21=-1, M22=0 and M33=1. Row (1,0,0) becomes (0,1,0), a 90° turn about Z. M41..M43 stay
		/// 0 and M44 is 1.
		/// </summary>
		public static Matrix RotationQuaternion(Quaternion q)
		{
			float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z;
			float xy = q.X * q.Y, zw = q.Z * q.W, xz = q.X * q.Z, yw = q.Y * q.W, yz = q.Y * q.Z, xw = q.X * q.W;
			return new Matrix
			{
				M11 = 1f - 2f * (yy + zz), M12 = 2f * (xy + zw), M13 = 2f * (xz - yw),
				M21 = 2f * (xy - zw), M22 = 1f - 2f * (zz + xx), M23 = 2f * (yz + xw),
				M31 = 2f * (xz + yw), M32 = 2f * (yz - xw), M33 = 1f - 2f * (yy + xx),
				M44 = 1f,
			};
		}

		/// <summary>
		/// Under v * M, a point (x,y,z,1) gains v.X, v.Y and v.Z through row 4, while the diagonal
		/// of 1s keeps x, y and z.
		/// </summary>
		public static Matrix Translation(Vector3 v)
		{
			return new Matrix { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f, M41 = v.X, M42 = v.Y, M43 = v.Z };
		}

		/// <summary>
		/// Each cell is row i of a times column j of b. With row vectors, v * (a * b) applies a
		/// first, then b. For example, RotationQuaternion(q) * Translation(t) rotates and then
		/// moves: a's row 4 is (0,0,0,1), so the product's M41..M43 equal t exactly.
		/// </summary>
		public static Matrix operator *(Matrix a, Matrix b)
		{
			return new Matrix
			{
				M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
				M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
				M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
				M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
				M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
				M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
				M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
				M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
				M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
				M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
				M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
				M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
				M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
				M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
				M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
				M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44,
			};
		}
	}
}
