// Stand-in for SlimDX (math part): planes, rays, bounding volumes and viewports, computed for real.
using System;

namespace SlimDX
{
	[Serializable]
	public struct Plane
	{
		public Vector3 Normal;
		public float D;
		public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
		public Plane(Vector3 point, Vector3 normal) { Normal = normal; D = -Vector3.Dot(normal, point); }
		internal static Plane Normalize(Plane p)
		{
			float l = p.Normal.Length();
			return l == 0 ? p : new Plane(p.Normal / l, p.D / l);
		}
	}

	[Serializable]
	public struct Ray
	{
		public Vector3 Position, Direction;
		public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }
		public static bool Intersects(Ray ray, Plane plane, out float distance)
		{
			float dir = Vector3.Dot(plane.Normal, ray.Direction);
			if (Math.Abs(dir) < 1e-6f) { distance = 0; return false; }
			distance = (-plane.D - Vector3.Dot(plane.Normal, ray.Position)) / dir;
			if (distance < 0)
			{
				if (distance < -1e-6f) { distance = 0; return false; }
				distance = 0;
			}
			return true;
		}
		// Moller-Trumbore; used by Mesh.Intersects.
		internal static bool Triangle(Ray r, Vector3 v0, Vector3 v1, Vector3 v2, out float distance)
		{
			distance = 0;
			Vector3 e1 = v1 - v0, e2 = v2 - v0, p = Vector3.Cross(r.Direction, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-10f) return false;
			float inv = 1 / det;
			Vector3 t = r.Position - v0;
			float u = Vector3.Dot(t, p) * inv;
			if (u < 0 || u > 1) return false;
			Vector3 q = Vector3.Cross(t, e1);
			float v = Vector3.Dot(r.Direction, q) * inv;
			if (v < 0 || u + v > 1) return false;
			distance = Vector3.Dot(e2, q) * inv;
			return distance >= 0;
		}
	}

	/// <summary>
	/// Only the corners are stored here. SlimDX's BoundingBox also has static helpers such as
	/// FromPoints, Contains and Intersects, which this stub lacks.
	/// </summary>
	[Serializable]
	public struct BoundingBox
	{
		public Vector3 Minimum, Maximum;
		public BoundingBox(Vector3 minimum, Vector3 maximum) { Minimum = minimum; Maximum = maximum; }
	}

	[Serializable]
	public struct BoundingSphere
	{
		public Vector3 Center;
		public float Radius;
		public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
	}

	[Serializable]
	public struct Viewport
	{
		public int X, Y, Width, Height;
		public float MinZ, MaxZ;
		public Viewport(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; MinZ = 0; MaxZ = 1; }
		public Viewport(int x, int y, int width, int height, float minZ, float maxZ) { X = x; Y = y; Width = width; Height = height; MinZ = minZ; MaxZ = maxZ; }
	}
}
