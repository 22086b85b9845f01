// Stand-in for SlimDX (Direct3D9 part): meshes that keep their vertex, index and attribute data; drawing does nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace SlimDX.Direct3D9
{
	public struct ExtendedMaterial
	{
		public Material MaterialD3D;
		public string TextureFileName;
	}

	public class Mesh : ComObject
	{
		readonly VertexElement[] declaration;
		readonly Block attributes;
		ExtendedMaterial[] materials = new ExtendedMaterial[0];

		public Mesh(Device device, int faceCount, int vertexCount, MeshFlags options, VertexElement[] vertexDeclaration)
		{
			this.device = device; FaceCount = faceCount; VertexCount = vertexCount; CreationOptions = options;
			declaration = (VertexElement[])vertexDeclaration.Clone();
			BytesPerVertex = VertexElement.Stride(declaration);
			VertexFormat = VertexElement.ToFormat(declaration);
			VertexBuffer = new VertexBuffer(device, BytesPerVertex * vertexCount, Usage.None, VertexFormat, Pool.Managed);
			IndexBuffer = new IndexBuffer(device, faceCount * 3 * (Is32 ? 4 : 2));
			attributes = new Block(faceCount * 4L);
		}
		public Mesh(Device device, int faceCount, int vertexCount, MeshFlags options, VertexFormat fvf)
			: this(device, faceCount, vertexCount, options, VertexElement.FromFormat(fvf)) { VertexFormat = fvf; }

		readonly Device device;
		bool Is32 => (CreationOptions & MeshFlags.Use32Bit) != 0;
		public int FaceCount { get; }
		public int VertexCount { get; }
		public int BytesPerVertex { get; }
		public VertexFormat VertexFormat { get; }
		public MeshFlags CreationOptions { get; }
		public VertexBuffer VertexBuffer { get; }
		public IndexBuffer IndexBuffer { get; }

		public DataStream LockVertexBuffer(LockFlags flags) => VertexBuffer.Lock(0, 0, flags);
		public Result UnlockVertexBuffer() => ResultCode.Success;
		public DataStream LockIndexBuffer(LockFlags flags) => IndexBuffer.Lock(0, 0, flags);
		public Result UnlockIndexBuffer() => ResultCode.Success;
		public DataStream LockAttributeBuffer(LockFlags flags) => attributes.Stream(0, 0);
		public Result UnlockAttributeBuffer() => ResultCode.Success;
		public Result DrawSubset(int attributeId) => ResultCode.Success;
		public ExtendedMaterial[] GetMaterials() => (ExtendedMaterial[])materials.Clone();
		internal void SetMaterials(ExtendedMaterial[] value) { materials = value == null ? new ExtendedMaterial[0] : (ExtendedMaterial[])value.Clone(); }

		unsafe int Index(int i) => Is32 ? ((int*)IndexBuffer.Memory.Pointer)[i] : ((ushort*)IndexBuffer.Memory.Pointer)[i];
		unsafe void SetIndex(int i, int v) { if (Is32) ((int*)IndexBuffer.Memory.Pointer)[i] = v; else ((ushort*)IndexBuffer.Memory.Pointer)[i] = (ushort)v; }
		unsafe int Attribute(int face) => ((int*)attributes.Pointer)[face];
		int OffsetOf(DeclarationUsage usage, int index = 0)
		{
			foreach (VertexElement e in declaration)
				if (e.Stream == 0 && e.Type != DeclarationType.Unused && e.Usage == usage && e.UsageIndex == index) return e.Offset;
			return -1;
		}
		unsafe Vector3 Read3(int vertex, int offset) => *(Vector3*)((byte*)VertexBuffer.Memory.Pointer + (long)vertex * BytesPerVertex + offset);
		unsafe Vector2 Read2(int vertex, int offset) => *(Vector2*)((byte*)VertexBuffer.Memory.Pointer + (long)vertex * BytesPerVertex + offset);
		unsafe void Write3(int vertex, int offset, Vector3 v) { *(Vector3*)((byte*)VertexBuffer.Memory.Pointer + (long)vertex * BytesPerVertex + offset) = v; }

		/// <summary>
		/// epsilon is ignored: edges count as shared only when their index pairs match, whereas
		/// D3DX also joins vertices whose positions lie within epsilon.
		/// </summary>
		public int[] GenerateAdjacency(float epsilon)
		{
			int[] adj = new int[FaceCount * 3];
			var edges = new Dictionary<long, int>();
			for (int f = 0; f < FaceCount; f++)
				for (int e = 0; e < 3; e++)
				{
					adj[f * 3 + e] = -1;
					int a = Index(f * 3 + e), b = Index(f * 3 + (e + 1) % 3);
					long key = ((long)Math.Min(a, b) << 32) | (uint)Math.Max(a, b);
					if (edges.TryGetValue(key, out int other))
					{
						adj[f * 3 + e] = other / 3;
						adj[other] = f;
						edges.Remove(key);
					}
					else edges[key] = f * 3 + e;
				}
			return adj;
		}

		public Result ComputeNormals()
		{
			int pos = OffsetOf(DeclarationUsage.Position), nrm = OffsetOf(DeclarationUsage.Normal);
			if (pos < 0 || nrm < 0) return ResultCode.Success;
			Vector3[] sum = new Vector3[VertexCount];
			for (int f = 0; f < FaceCount; f++)
			{
				int a = Index(f * 3), b = Index(f * 3 + 1), c = Index(f * 3 + 2);
				Vector3 n = Vector3.Cross(Read3(b, pos) - Read3(a, pos), Read3(c, pos) - Read3(a, pos));
				sum[a] += n; sum[b] += n; sum[c] += n;
			}
			for (int v = 0; v < VertexCount; v++) Write3(v, nrm, Vector3.Normalize(sum[v]));
			return ResultCode.Success;
		}

		/// <summary>
		/// wrap is ignored, while D3DX uses it to wrap texture coordinates in u and v.
		/// </summary>
		public unsafe Result ComputeTangent(int textureStage, int tangentIndex, int binormalIndex, bool wrap)
		{
			int pos = OffsetOf(DeclarationUsage.Position), uv = OffsetOf(DeclarationUsage.TextureCoordinate, textureStage);
			int tan = OffsetOf(DeclarationUsage.Tangent, tangentIndex), bin = OffsetOf(DeclarationUsage.Binormal, binormalIndex);
			if (pos < 0 || uv < 0 || (tan < 0 && bin < 0)) return ResultCode.Success;
			Vector3[] ts = new Vector3[VertexCount], bs = new Vector3[VertexCount];
			for (int f = 0; f < FaceCount; f++)
			{
				int a = Index(f * 3), b = Index(f * 3 + 1), c = Index(f * 3 + 2);
				Vector3 e1 = Read3(b, pos) - Read3(a, pos), e2 = Read3(c, pos) - Read3(a, pos);
				Vector2 d1 = Read2(b, uv) - Read2(a, uv), d2 = Read2(c, uv) - Read2(a, uv);
				float r = d1.X * d2.Y - d2.X * d1.Y;
				r = r == 0 ? 0 : 1 / r;
				Vector3 t = (e1 * d2.Y - e2 * d1.Y) * r, bt = (e2 * d1.X - e1 * d2.X) * r;
				ts[a] += t; ts[b] += t; ts[c] += t; bs[a] += bt; bs[b] += bt; bs[c] += bt;
			}
			for (int v = 0; v < VertexCount; v++)
			{
				if (tan >= 0) Write3(v, tan, Vector3.Normalize(ts[v]));
				if (bin >= 0) Write3(v, bin, Vector3.Normalize(bs[v]));
			}
			return ResultCode.Success;
		}

		Mesh CopyTo(Device device, MeshFlags options, VertexElement[] decl, int[] faceOrder)
		{
			Mesh m = new Mesh(device, FaceCount, VertexCount, options, decl);
			m.materials = materials;
			unsafe
			{
				byte* src = (byte*)VertexBuffer.Memory.Pointer, dst = (byte*)m.VertexBuffer.Memory.Pointer;
				foreach (VertexElement e in m.declaration)
				{
					if (e.Stream != 0 || e.Type == DeclarationType.Unused) continue;
					int so = -1, size = 0;
					foreach (VertexElement s in declaration)
						if (s.Stream == 0 && s.Usage == e.Usage && s.UsageIndex == e.UsageIndex && s.Type != DeclarationType.Unused)
						{ so = s.Offset; size = Math.Min(VertexElement.SizeOf(s.Type), VertexElement.SizeOf(e.Type)); break; }
					if (so < 0) continue;
					for (int v = 0; v < VertexCount; v++)
						Buffer.MemoryCopy(src + (long)v * BytesPerVertex + so, dst + (long)v * m.BytesPerVertex + e.Offset, size, size);
				}
				for (int f = 0; f < FaceCount; f++)
				{
					int of = faceOrder == null ? f : faceOrder[f];
					for (int k = 0; k < 3; k++) m.SetIndex(f * 3 + k, Index(of * 3 + k));
					((int*)m.attributes.Pointer)[f] = Attribute(of);
				}
			}
			return m;
		}
		public Mesh Clone(Device device, MeshFlags options, VertexElement[] elements) => CopyTo(device, options, elements, null);
		/// <summary>
		/// Only AttributeSort reorders faces, and vertices keep their order; D3DX also reorders for
		/// VertexCache and builds an attribute table.
		/// </summary>
		public Mesh Optimize(MeshOptimizeFlags flags)
		{
			int[] order = new int[FaceCount];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			if ((flags & MeshOptimizeFlags.AttributeSort) != 0)
			{
				int[] keys = new int[FaceCount];
				for (int i = 0; i < keys.Length; i++) keys[i] = Attribute(i);
				order = SortStable(order, keys);
			}
			return CopyTo(device, CreationOptions, declaration, order);
		}
		static int[] SortStable(int[] order, int[] keys)
		{
			var l = new List<int>(order);
			l.Sort((a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
			return l.ToArray();
		}
		public bool Intersects(Ray ray, out float distance) => Hit(ray, -1, out distance);
		public bool IntersectsSubset(Ray ray, int attributeId, out float distance) => Hit(ray, attributeId, out distance);
		bool Hit(Ray ray, int subset, out float distance)
		{
			distance = 0;
			int pos = OffsetOf(DeclarationUsage.Position);
			if (pos < 0) return false;
			bool hit = false;
			float best = float.MaxValue;
			for (int f = 0; f < FaceCount; f++)
			{
				if (subset >= 0 && Attribute(f) != subset) continue;
				if (Ray.Triangle(ray, Read3(Index(f * 3), pos), Read3(Index(f * 3 + 1), pos), Read3(Index(f * 3 + 2), pos), out float d) && d < best)
				{ best = d; hit = true; }
			}
			if (hit) distance = best;
			return hit;
		}

		public static Mesh FromMemory(Device device, byte[] memory, MeshFlags flags) => XFile.Load(device, memory, flags);
		public static Mesh FromStream(Device device, Stream stream, MeshFlags flags) => XFile.Load(device, Images.Read(stream), flags);
	}
}
