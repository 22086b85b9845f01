// Stand-in for SlimDX (math part): row-vector, left-handed matrices computed as Direct3D does.
using System;
using System.Globalization;

namespace SlimDX
{
	[Serializable]
	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity => new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
		static Matrix FromArray(float[] a) => new Matrix
		{
			M11 = a[0], M12 = a[1], M13 = a[2], M14 = a[3], M21 = a[4], M22 = a[5], M23 = a[6], M24 = a[7],
			M31 = a[8], M32 = a[9], M33 = a[10], M34 = a[11], M41 = a[12], M42 = a[13], M43 = a[14], M44 = a[15]
		};

		static Matrix Multiply(Matrix a, Matrix b)
		{
			float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
			return FromArray(r);
		}
		/// <summary>
		/// Among the operators only *, == and != exist here. SlimDX's Matrix also defines +, -,
		/// negation and scalar * and /, so expressions using those do not compile against this
		/// stub.
		/// </summary>
		public static Matrix operator *(Matrix a, Matrix b) => Multiply(a, b);
		public static bool operator ==(Matrix a, Matrix b) => a.Equals(b);
		public static bool operator !=(Matrix a, Matrix b) => !a.Equals(b);

		public void Invert() { this = Invert(this); }
		public static Matrix Invert(Matrix m)
		{
			double[] a = new double[16], inv = new double[16];
			float[] f = m.ToArray();
			for (int i = 0; i < 16; i++) a[i] = f[i];
			inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
			inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
			inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
			inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
			inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
			inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
			inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
			inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
			inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
			inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
			inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
			inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
			inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
			inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
			inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
			inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
			double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
			if (det == 0) return new Matrix();
			float[] r = new float[16];
			for (int i = 0; i < 16; i++) r[i] = (float)(inv[i] / det);
			return FromArray(r);
		}
		public static Matrix Transpose(Matrix m) => new Matrix
		{
			M11 = m.M11, M12 = m.M21, M13 = m.M31, M14 = m.M41, M21 = m.M12, M22 = m.M22, M23 = m.M32, M24 = m.M42,
			M31 = m.M13, M32 = m.M23, M33 = m.M33, M34 = m.M43, M41 = m.M14, M42 = m.M24, M43 = m.M34, M44 = m.M44
		};

		public static Matrix Translation(float x, float y, float z) { Matrix m = Identity; m.M41 = x; m.M42 = y; m.M43 = z; return m; }
		public static Matrix Translation(Vector3 v) => Translation(v.X, v.Y, v.Z);
		public static Matrix Scaling(float x, float y, float z) => new Matrix { M11 = x, M22 = y, M33 = z, M44 = 1 };
		public static Matrix RotationX(float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			Matrix m = Identity; m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c; return m;
		}
		public static Matrix RotationY(float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			Matrix m = Identity; m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c; return m;
		}
		public static Matrix RotationZ(float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			Matrix m = Identity; m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c; return m;
		}
		public static Matrix RotationAxis(Vector3 axis, float angle) => RotationQuaternion(Quaternion.RotationAxis(axis, angle));
		public static Matrix RotationQuaternion(Quaternion q)
		{
			float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z, xy = q.X * q.Y, zw = q.Z * q.W, zx = q.Z * q.X, yw = q.Y * q.W, yz = q.Y * q.Z, xw = q.X * q.W;
			Matrix m = Identity;
			m.M11 = 1 - 2 * (yy + zz); m.M12 = 2 * (xy + zw); m.M13 = 2 * (zx - yw);
			m.M21 = 2 * (xy - zw); m.M22 = 1 - 2 * (zz + xx); m.M23 = 2 * (yz + xw);
			m.M31 = 2 * (zx + yw); m.M32 = 2 * (yz - xw); m.M33 = 1 - 2 * (yy + xx);
			return m;
		}
		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll) => RotationQuaternion(Quaternion.RotationYawPitchRoll(yaw, pitch, roll));

		public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up)
		{
			Vector3 z = Vector3.Normalize(target - eye), x = Vector3.Normalize(Vector3.Cross(up, z)), y = Vector3.Cross(z, x);
			return new Matrix
			{
				M11 = x.X, M12 = y.X, M13 = z.X, M21 = x.Y, M22 = y.Y, M23 = z.Y, M31 = x.Z, M32 = y.Z, M33 = z.Z,
				M41 = -Vector3.Dot(x, eye), M42 = -Vector3.Dot(y, eye), M43 = -Vector3.Dot(z, eye), M44 = 1
			};
		}
		public static Matrix PerspectiveFovLH(float fov, float aspect, float znear, float zfar)
		{
			float ys = (float)(1 / Math.Tan(fov * 0.5)), xs = ys / aspect;
			return new Matrix { M11 = xs, M22 = ys, M33 = zfar / (zfar - znear), M34 = 1, M43 = -znear * zfar / (zfar - znear) };
		}
		public static Matrix OrthoLH(float width, float height, float znear, float zfar) =>
			new Matrix { M11 = 2 / width, M22 = 2 / height, M33 = 1 / (zfar - znear), M43 = znear / (znear - zfar), M44 = 1 };
		public static Matrix OrthoOffCenterLH(float left, float right, float bottom, float top, float znear, float zfar) => new Matrix
		{
			M11 = 2 / (right - left), M22 = 2 / (top - bottom), M33 = 1 / (zfar - znear),
			M41 = (left + right) / (left - right), M42 = (top + bottom) / (bottom - top), M43 = znear / (znear - zfar), M44 = 1
		};
		public static Matrix Billboard(Vector3 objectPosition, Vector3 cameraPosition, Vector3 cameraUpVector, Vector3 cameraForwardVector)
		{
			Vector3 d = objectPosition - cameraPosition;
			float l = d.LengthSquared();
			d = l < 1e-4f ? -cameraForwardVector : d * (float)(1 / Math.Sqrt(l));
			Vector3 c = Vector3.Normalize(Vector3.Cross(cameraUpVector, d)), f = Vector3.Cross(d, c);
			return new Matrix
			{
				M11 = c.X, M12 = c.Y, M13 = c.Z, M21 = f.X, M22 = f.Y, M23 = f.Z, M31 = d.X, M32 = d.Y, M33 = d.Z,
				M41 = objectPosition.X, M42 = objectPosition.Y, M43 = objectPosition.Z, M44 = 1
			};
		}
		public static Matrix Shadow(Vector4 light, Plane plane)
		{
			Plane p = Plane.Normalize(plane);
			float dot = p.Normal.X * light.X + p.Normal.Y * light.Y + p.Normal.Z * light.Z + p.D * light.W;
			float x = -p.Normal.X, y = -p.Normal.Y, z = -p.Normal.Z, d = -p.D;
			return new Matrix
			{
				M11 = x * light.X + dot, M21 = y * light.X, M31 = z * light.X, M41 = d * light.X,
				M12 = x * light.Y, M22 = y * light.Y + dot, M32 = z * light.Y, M42 = d * light.Y,
				M13 = x * light.Z, M23 = y * light.Z, M33 = z * light.Z + dot, M43 = d * light.Z,
				M14 = x * light.W, M24 = y * light.W, M34 = z * light.W, M44 = d * light.W + dot
			};
		}

		public override bool Equals(object o) => o is Matrix m && System.Linq.Enumerable.SequenceEqual(ToArray(), m.ToArray());
		public override int GetHashCode() { int h = 0; foreach (float f in ToArray()) h = h * 31 + f.GetHashCode(); return h; }
		public override string ToString() => string.Format(CultureInfo.CurrentCulture,
			"[[M11:{0} M12:{1} M13:{2} M14:{3}] [M21:{4} M22:{5} M23:{6} M24:{7}] [M31:{8} M32:{9} M33:{10} M34:{11}] [M41:{12} M42:{13} M43:{14} M44:{15}]]",
			M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
	}
}
