// Stand-in for FbxLib (FBX file SDK wrapper): a plain stand-in. Scenes keep the nodes, meshes and materials built in them;
// importing an existing file gives an empty scene; exporting writes nothing and reports success.
using System;
using System.Collections.Generic;
using System.IO;
using SlimDX;

namespace FbxLib
{
	public enum MappingMode { None, ByControlPoint, ByPolygonVertex, ByPolygon, ByEdge, AllSame }
	public enum ReferenceMode { Direct, Index, IndexToDirect }
	public enum MappingType { Null, Planar, Spherical, Cylindrical, Box, Face, UV, Environment }
	public enum TextureUse { Standard, ShadowMap, LightMap, SphericalReflectionMap, SphereReflectionMap, BumpNormalMap }
	public enum MaterialUse { ModelMaterial, DefaultMaterial }
	public enum ShadingMode { HardShading, WireFrame, FlatShading, LightShading, TextureShading, FullShading }
	public enum ECameraFormat { eCUSTOM_FORMAT, eCAMERA_FORMAT_D1_NTSC, eCAMERA_FORMAT_NTSC, eCAMERA_FORMAT_PAL, eCAMERA_FORMAT_D1_PAL, eCAMERA_FORMAT_HD, eCAMERA_FORMAT_640x480, eCAMERA_FORMAT_320x200, eCAMERA_FORMAT_320x240, eCAMERA_FORMAT_128x128, eCAMERA_FORMAT_FULL_SCREEN, eCAMERA_FORMAT_HDTV }

	public static class Literals
	{
		public const string MEXP_FBX_MATERIAL = "Export|IncludeGrp|Material";
		public const string MEXP_FBX_TEXTURE = "Export|IncludeGrp|Texture";
		public const string MEXP_FBX_EMBEDDED = "Export|IncludeGrp|EmbedTexture";
		public const string MEXP_FBX_SHAPE = "Export|IncludeGrp|Shape";
		public const string MEXP_FBX_GOBO = "Export|IncludeGrp|Gobo";
		public const string MEXP_FBX_ANIMATION = "Export|IncludeGrp|Animation";
		public const string MEXP_FBX_GLOBAL_SETTINGS = "Export|IncludeGrp|GlobalSettings";
	}

	public class IOPluginRegistry
	{
		/// <summary>
		/// The count is fixed at 2 in this stub, while the FBX SDK returns the number of writer
		/// plug-ins actually registered with the manager.
		/// </summary>
		public int GetWriterFormatCount() { return 2; }
	}

	public class Manager : IDisposable
	{
		private IOSettings settings;
		public bool IsActive() { return true; }
		public void SetIOSettings(IOSettings ios) { settings = ios; }
		public IOSettings GetIOSettings() { return settings; }
		public IOPluginRegistry GetIOPluginRegistory() { return new IOPluginRegistry(); }
		public void Dispose() { }
	}

	public class IOSettings
	{
		private readonly Dictionary<string, bool> props = new Dictionary<string, bool>();
		public IOSettings(Manager manager, string name) { }
		/// <summary>
		/// Values are only stored in this stub and nothing reads them, whereas the FBX SDK exporter
		/// uses these include flags to decide which materials, textures, animation and settings it
		/// writes.
		/// </summary>
		public void SetBoolProp(string name, bool value) { props[name] = value; }
	}

	public class GlobalSettings
	{
		public string DefaultCamera { get; private set; }
		public void SetDefaultCamera(string name) { DefaultCamera = name; }
	}

	public class DocumentInfo { }

	public class Scene : IDisposable
	{
		private readonly Node root;
		private readonly GlobalSettings globalSettings = new GlobalSettings();
		private readonly DocumentInfo info = new DocumentInfo();
		public string Name { get; }
		public Scene(Manager manager, string name) { Name = name; root = new Node(this, "RootNode"); }
		public Node GetRootNode() { return root; }
		public DocumentInfo GetSceneInfo() { return info; }
		public GlobalSettings GetGlobalSettings() { return globalSettings; }
		internal void Clear() { root.Children.Clear(); }
		public void Dispose() { }
	}

	public class AxisSystem
	{
		public static AxisSystem DirectX { get; } = new AxisSystem();
		/// <summary>
		/// The scene is left unchanged in this stub, unlike the FBX SDK, where this conversion
		/// rewrites the scene's transforms into the target axis system.
		/// </summary>
		public void ConvertScene(Scene scene) { }
	}

	public class Importer : IDisposable
	{
		private string file;
		public static Importer Create(Manager manager, string name) { return new Importer(); }
		public bool Initialize(string fileName, int fileFormat, IOSettings settings) { file = fileName; return File.Exists(fileName); }
		/// <summary>
		/// The call succeeds after any Initialize call, even one that returned false for a missing
		/// file, because the name is stored before the existence check; the FBX SDK import fails
		/// when initialisation failed. Only the root node's children are cleared.
		/// </summary>
		public bool Import(Scene scene, bool nonBlocking) { scene.Clear(); return file != null; }
		public void Dispose() { }
	}

	public class Exporter : IDisposable
	{
		public Exporter(Manager manager, string name) { }
		public bool Initialize(string fileName, int fileFormat, IOSettings settings) { return !string.IsNullOrEmpty(fileName); }
		public bool Export(Scene scene, bool nonBlocking) { return true; }
		public void Dispose() { }
	}

	public class Node
	{
		public string Name { get; }
		public bool IsValid { get; }
		public List<Node> Children { get; } = new List<Node>();
		public List<SurfacePhong> Materials { get; } = new List<SurfacePhong>();
		public NodeAttribute NodeAttribute { get; private set; }
		public ShadingMode ShadingMode { get; private set; }
		public Node Target { get; private set; }
		public Vector3 LclTranslation { get; set; }

		public Node(Scene scene, string name) { Name = name; IsValid = scene != null; }
		private Node() { }
		internal static readonly Node Invalid = new Node();

		public void SetNodeAttribute(NodeAttribute attribute) { NodeAttribute = attribute; attribute.Nodes.Add(this); }
		public void SetShadingMode(ShadingMode mode) { ShadingMode = mode; }
		public int AddMaterial(SurfacePhong material) { Materials.Add(material); return Materials.Count - 1; }
		/// <summary>
		/// The node is only appended here, so one node can sit in several parents' lists, whereas
		/// the FBX SDK first detaches a node from its current parent.
		/// </summary>
		public bool AddChild(Node node) { Children.Add(node); return true; }
		public void SetTarget(Node node) { Target = node; }
	}

	public abstract class NodeAttribute
	{
		internal readonly List<Node> Nodes = new List<Node>();
		public string Name { get; }
		protected NodeAttribute(Scene scene, string name) { Name = name; }
		public Node GetNode(int index) { return index >= 0 && index < Nodes.Count ? Nodes[index] : Node.Invalid; }
	}

	public class Marker : NodeAttribute
	{
		public Marker(Scene scene, string name) : base(scene, name) { }
	}

	public class Camera : NodeAttribute
	{
		public Camera(Scene scene, string name) : base(scene, name) { }
		public float PixelAspectRatio { get; set; } = 1;
		public float NearPlane { get; set; } = 10;
		public float FarPlane { get; set; } = 4000;
		public ECameraFormat CameraFormat { get; set; }
		public Vector3 Position { get; set; }
		public Vector3 UpVector { get; set; } = new Vector3(0, 1, 0);

		// Up vector perpendicular to the view direction, in the plane of that direction and the world Y axis.
		public Vector4 ComputeUpVector(Vector4 position, Vector4 interestPosition)
		{
			Vector3 dir = new Vector3(interestPosition.X - position.X, interestPosition.Y - position.Y, interestPosition.Z - position.Z);
			Vector3 right = Vector3.Cross(dir, new Vector3(0, 1, 0));
			if (dir.Length() == 0 || right.Length() < 1e-6f) return new Vector4(0, 1, 0, 0);
			Vector3 up = Vector3.Normalize(Vector3.Cross(right, dir));
			return new Vector4(up.X, up.Y, up.Z, 0);
		}
	}

	public class LayerElementArray<T>
	{
		public List<T> Items { get; } = new List<T>();
		public int Add(T item) { Items.Add(item); return Items.Count - 1; }
		public void SetCount(int count)
		{
			if (count < Items.Count) Items.RemoveRange(count, Items.Count - count);
			while (Items.Count < count) Items.Add(default(T));
		}
	}

	public abstract class LayerElement
	{
		public MappingMode MappingMode { get; private set; }
		public ReferenceMode ReferenceMode { get; private set; }
		public void SetMappingMode(MappingMode mode) { MappingMode = mode; }
		public void SetReferenceMode(ReferenceMode mode) { ReferenceMode = mode; }
	}

	public class LayerElementNormal : LayerElement
	{
		private readonly LayerElementArray<Vector4> direct = new LayerElementArray<Vector4>();
		public LayerElementArray<Vector4> GetDirectArray() { return direct; }
	}

	public class LayerElementUV : LayerElement
	{
		private readonly LayerElementArray<Vector2> direct = new LayerElementArray<Vector2>();
		private readonly LayerElementArray<int> index = new LayerElementArray<int>();
		public string Name { get; }
		public LayerElementUV(string name) { Name = name; }
		public LayerElementArray<Vector2> GetDirectArray() { return direct; }
		public LayerElementArray<int> GetIndexArray() { return index; }
	}

	public class LayerElementMaterial : LayerElement
	{
		private readonly LayerElementArray<int> index = new LayerElementArray<int>();
		public LayerElementArray<int> GetIndexArray() { return index; }
	}

	public class Mesh : NodeAttribute
	{
		private List<int> current;
		private int polygonVertexCount;
		public Mesh(Scene scene, string name) : base(scene, name) { }
		public Vector4[] ControlPoints { get; private set; } = new Vector4[0];
		public List<LayerElement> Elements { get; } = new List<LayerElement>();
		public List<int[]> Polygons { get; } = new List<int[]>();
		public List<int> PolygonMaterials { get; } = new List<int>();

		public void InitControlPoints(int count) { ControlPoints = new Vector4[count]; }
		public LayerElementNormal CreateElementNormal() { LayerElementNormal e = new LayerElementNormal(); Elements.Add(e); return e; }
		public LayerElementUV CreateElementUV(string name) { LayerElementUV e = new LayerElementUV(name); Elements.Add(e); return e; }
		public LayerElementMaterial CreateElementMaterial() { LayerElementMaterial e = new LayerElementMaterial(); Elements.Add(e); return e; }

		// The material index goes to the mesh's material element, as the SDK does when one exists.
		public void BeginPolygon(int material, int texture, int group, bool legacy)
		{
			// The texture, group and legacy arguments are ignored in this stub, whereas the FBX
			// SDK records group as the new polygon's group index.
			current = new List<int>();
			PolygonMaterials.Add(material);
			LayerElementMaterial m = (LayerElementMaterial)Elements.Find(e => e is LayerElementMaterial);
			if (m != null && material >= 0) m.GetIndexArray().Add(material);
		}

		// index is the control point; textureUVIndex is written to the UV element's index array.
		public void AddPolygon(int index, int textureUVIndex)
		{
			current?.Add(index);
			int slot = polygonVertexCount++;
			LayerElementUV uv = (LayerElementUV)Elements.Find(e => e is LayerElementUV);
			if (uv != null && textureUVIndex >= 0)
			{
				LayerElementArray<int> ia = uv.GetIndexArray();
				if (slot < ia.Items.Count) ia.Items[slot] = textureUVIndex; else ia.Add(textureUVIndex);
			}
		}

		public void EndPolygon()
		{
			if (current != null) Polygons.Add(current.ToArray());
			current = null;
		}
	}

	public class PropertyColor3
	{
		public Color3 Value { get; set; }
		public List<object> Sources { get; } = new List<object>();
		public bool ConnectSrcObject(object source) { Sources.Add(source); return true; }
	}

	public class PropertyDouble
	{
		public double Value { get; set; }
	}

	public class SurfacePhong
	{
		public SurfacePhong(Scene scene, string name) { Name = name; }
		public string Name { get; }
		public string ShadingModel { get; set; } = "phong";
		public PropertyColor3 Emissive { get; } = new PropertyColor3();
		public PropertyColor3 Ambient { get; } = new PropertyColor3();
		public PropertyColor3 Diffuse { get; } = new PropertyColor3();
		public PropertyColor3 Specular { get; } = new PropertyColor3();
		public PropertyColor3 TransparentColor { get; } = new PropertyColor3();
		public PropertyDouble AmbientFactor { get; } = new PropertyDouble();
		public PropertyDouble DiffuseFactor { get; } = new PropertyDouble();
		public PropertyDouble SpecularFactor { get; } = new PropertyDouble();
		public PropertyDouble TransparencyFactor { get; } = new PropertyDouble();
		public PropertyDouble Shininess { get; } = new PropertyDouble();
	}

	public class FileTexture
	{
		public FileTexture(Scene scene, string name) { Name = name; }
		public string Name { get; }
		public string FileName { get; private set; }
		public TextureUse TextureUse { get; private set; }
		public MappingType MappingType { get; private set; }
		public MaterialUse MaterialUse { get; private set; }
		public bool SwapUV { get; private set; }
		public Vector2 Translation { get; private set; }
		public Vector2 Scale { get; private set; } = new Vector2(1, 1);
		public Vector3 Rotation { get; private set; }
		public bool SetFileName(string name) { FileName = name; return true; }
		public void SetTextureUse(TextureUse use) { TextureUse = use; }
		public void SetMappingType(MappingType type) { MappingType = type; }
		public void SetMaterialUse(MaterialUse use) { MaterialUse = use; }
		public void SetSwapUV(bool swap) { SwapUV = swap; }
		public void SetTranslation(double u, double v) { Translation = new Vector2((float)u, (float)v); }
		public void SetScale(double u, double v) { Scale = new Vector2((float)u, (float)v); }
		public void SetRotation(double u, double v, double w) { Rotation = new Vector3((float)u, (float)v, (float)w); }
	}
}
