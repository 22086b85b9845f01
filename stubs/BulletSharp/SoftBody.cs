// Stand-in for BulletSharp.SoftBody: soft bodies keep their nodes, settings, materials and anchors; they are not simulated.
using System;
using System.Collections.Generic;
using SlimDX;

namespace BulletSharp.SoftBody
{
	public enum AeroModel { VPoint, VTwoSided, VTwoSidedLiftDrag, VOneSided, FTwoSided, FTwoSidedLiftDrag, FOneSided }

	[Flags]
	public enum FCollisions { None = 0, SdfRS = 1, ClRS = 2, RVSmask = 15, VFSS = 16, ClSS = 32, SVSmask = 48, ClSelf = 64, Default = SdfRS }

	public class SparseSdf
	{
		/// <summary>
		/// Empty here; in Bullet these set up and prune the sparse distance-field cache.
		/// </summary>
		public void Initialize() { }
		public void GarbageCollect() { }
	}

	public class SoftBodyWorldInfo
	{
		public float AirDensity { get; set; } = 1.2f;
		public float WaterDensity { get; set; }
		public float WaterOffset { get; set; }
		public Vector3 WaterNormal { get; set; }
		public Vector3 Gravity { get; set; } = new Vector3(0, -10, 0);
		public Dispatcher Dispatcher { get; set; }
		public BroadphaseInterface Broadphase { get; set; }
		public SparseSdf SparseSdf { get; } = new SparseSdf();
	}

	public class SoftBodyRigidBodyCollisionConfiguration : DefaultCollisionConfiguration { }

	public class Material
	{
		public float Lst { get; set; } = 1;
		public float Ast { get; set; } = 1;
		public float Vst { get; set; } = 1;
	}

	public class Node
	{
		public Vector3 X { get; set; }
		public Vector3 Normal { get; set; }
		public float InverseMass { get; set; }
	}

	public class NodeArray
	{
		private readonly List<Node> nodes;
		internal NodeArray(List<Node> nodes) { this.nodes = nodes; }
		public int Count => nodes.Count;
		public Node this[int index] => nodes[index];
	}

	public class Config
	{
		public AeroModel AeroModel { get; set; }
		public FCollisions Collisions { get; set; } = FCollisions.Default;
		public float VCF { get; set; } = 1;
		public float DP { get; set; }
		public float DG { get; set; }
		public float LF { get; set; }
		public float PR { get; set; }
		public float VC { get; set; }
		public float DF { get; set; } = 0.2f;
		public float MT { get; set; }
		public float Chr { get; set; } = 1;
		public float Khr { get; set; } = 0.1f;
		public float Shr { get; set; } = 1;
		public float Ahr { get; set; } = 0.7f;
		public float SrhrCl { get; set; } = 0.1f;
		public float SkhrCl { get; set; } = 1;
		public float SshrCl { get; set; } = 0.5f;
		public float SRSplitCl { get; set; } = 0.5f;
		public float SKSplitCl { get; set; } = 0.5f;
		public float SSSplitCl { get; set; } = 0.5f;
		public int VIterations { get; set; }
		public int PIterations { get; set; } = 1;
		public int DIterations { get; set; }
		public int CIterations { get; set; } = 4;
	}

	public class SoftBodyCollisionShape : CollisionShape { }

	public class SoftBody : CollisionObject
	{
		private readonly List<Node> nodes = new List<Node>();
		private readonly List<int[]> links = new List<int[]>();
		private readonly List<Material> materials = new List<Material>();
		private readonly List<KeyValuePair<int, RigidBody>> anchors = new List<KeyValuePair<int, RigidBody>>();

		public SoftBodyWorldInfo WorldInfo { get; }
		public Config Cfg { get; } = new Config();
		public NodeArray Nodes { get; }
		public int ClusterCount { get; private set; }
		public int LinkCount => links.Count;
		public int AnchorCount => anchors.Count;

		// Each node gets mass 1 (inverse mass 1) unless its mass is given as 0.
		public SoftBody(SoftBodyWorldInfo worldInfo, Vector3[] x, float[] m)
		{
			WorldInfo = worldInfo;
			CollisionShape = new SoftBodyCollisionShape();
			for (int i = 0; i < x.Length; i++)
			{
				float mass = m != null ? m[i] : 1;
				nodes.Add(new Node { X = x[i], InverseMass = mass > 0 ? 1 / mass : 0 });
			}
			Nodes = new NodeArray(nodes);
			materials.Add(new Material());
		}

		internal void AppendLink(int a, int b) { links.Add(new[] { a, b }); }

		public void SetMass(int node, float mass) { nodes[node].InverseMass = mass > 0 ? 1 / mass : 0; }

		// Spreads the total over the nodes that are not pinned, as the engine does.
		public void SetTotalMass(float mass, bool fromFaces = false)
		{
			// fromFaces is ignored here; in Bullet a true value takes the node masses from the
			// face areas.
			int free = nodes.FindAll(n => n.InverseMass > 0).Count;
			if (free == 0 || mass <= 0) return;
			foreach (Node n in nodes) if (n.InverseMass > 0) n.InverseMass = free / mass;
		}

		public Material AppendMaterial()
		{
			Material m = new Material();
			materials.Add(m);
			return m;
		}

		// Links every node pair that is 2..distance link steps apart.
		public int GenerateBendingConstraints(int distance, Material mat = null)
		{
			if (distance < 2) return 0;
			int n = nodes.Count, added = 0;
			int[,] d = new int[n, n];
			for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) d[i, j] = i == j ? 0 : int.MaxValue / 2;
			foreach (int[] l in links) { d[l[0], l[1]] = 1; d[l[1], l[0]] = 1; }
			for (int k = 0; k < n; k++) for (int i = 0; i < n; i++) for (int j = 0; j < n; j++)
				if (d[i, k] + d[k, j] < d[i, j]) d[i, j] = d[i, k] + d[k, j];
			for (int i = 0; i < n; i++) for (int j = i + 1; j < n; j++)
				if (d[i, j] >= 2 && d[i, j] <= distance) { links.Add(new[] { i, j }); added++; }
			return added;
		}

		/// <summary>
		/// No clusters are built and maxIterations is ignored. Only min(k, node count) is kept, so
		/// k = 5 on 3 nodes gives 3, whereas Bullet actually builds the clusters.
		/// </summary>
		public int GenerateClusters(int k, int maxIterations = 8192) { ClusterCount = Math.Min(k, nodes.Count); return ClusterCount; }
		/// <summary>
		/// Empty here; in Bullet this shuffles the order of the links and faces.
		/// </summary>
		public void RandomizeConstraints() { }
		/// <summary>
		/// The flag is ignored here; in Bullet it stops the anchored body colliding with this soft
		/// body.
		/// </summary>
		public void AppendAnchor(int node, RigidBody body, bool disableCollisionBetweenLinkedBodies = false) { anchors.Add(new KeyValuePair<int, RigidBody>(node, body)); }
	}

	public static class SoftBodyHelpers
	{
		// res inner nodes between from and to; bit 1 of fixeds pins the first node, bit 2 the last.
		public static SoftBody CreateRope(SoftBodyWorldInfo worldInfo, Vector3 from, Vector3 to, int res, int fixeds)
		{
			int r = res + 2;
			Vector3[] x = new Vector3[r];
			float[] m = new float[r];
			for (int i = 0; i < r; i++)
			{
				float t = i / (float)(r - 1);
				x[i] = from + (to - from) * t;
				m[i] = 1;
			}
			SoftBody body = new SoftBody(worldInfo, x, m);
			if ((fixeds & 1) != 0) body.SetMass(0, 0);
			if ((fixeds & 2) != 0) body.SetMass(r - 1, 0);
			for (int i = 1; i < r; i++) body.AppendLink(i - 1, i);
			return body;
		}

		// One node per vertex, one link per triangle edge, node normals from the area-weighted face normals.
		public static SoftBody CreateFromTriMesh(SoftBodyWorldInfo worldInfo, Vector3[] vertices, int[] triangles, bool randomizeConstraints = true)
		{
			// randomizeConstraints is ignored and no faces are made, unlike Bullet, which also
			// adds each triangle as a face.
			SoftBody body = new SoftBody(worldInfo, vertices, null);
			Vector3[] normals = new Vector3[vertices.Length];
			HashSet<long> edges = new HashSet<long>();
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 fn = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				normals[a] += fn; normals[b] += fn; normals[c] += fn;
				foreach (var e in new[] { (a, b), (b, c), (c, a) })
				{
					int lo = Math.Min(e.Item1, e.Item2), hi = Math.Max(e.Item1, e.Item2);
					if (edges.Add(((long)lo << 32) | (uint)hi)) body.AppendLink(lo, hi);
				}
			}
			for (int i = 0; i < vertices.Length; i++) body.Nodes[i].Normal = Vector3.Normalize(normals[i]);
			return body;
		}
	}

	public class SoftRigidDynamicsWorld : DiscreteDynamicsWorld
	{
		public SoftRigidDynamicsWorld(Dispatcher dispatcher, BroadphaseInterface pairCache, ConstraintSolver constraintSolver, CollisionConfiguration collisionConfiguration)
			: base(dispatcher, pairCache, constraintSolver, collisionConfiguration) { }
		/// <summary>
		/// The body is kept only as a plain collision object, so it is never simulated, unlike
		/// Bullet, where this world steps the soft bodies added to it.
		/// </summary>
		public void AddSoftBody(SoftBody body, CollisionFilterGroups collisionFilterGroup, CollisionFilterGroups collisionFilterMask) { AddCollisionObject(body, collisionFilterGroup, collisionFilterMask); }
		public void RemoveSoftBody(SoftBody body) { RemoveCollisionObject(body); }
	}
}
