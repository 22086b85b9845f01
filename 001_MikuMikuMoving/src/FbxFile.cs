/*
 * Loads an FBX scene through FbxLib and turns it into a Direct3D 9 mesh with materials, textures
 * and a bounding sphere. The constructor runs ReadFbxFile, which imports the scene, converts it to
 * the DirectX axis system, resets the vertex and index lists and walks the scene from its root
 * node through GetNode. GetMesh must be called afterwards. It copies the vertex, index and
 * per-triangle material lists into a managed mesh, loads the textures the materials refer to,
 * optimizes the mesh and measures its bounds. If the FbxLib manager is not active, the lists stay
 * null and GetMesh returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;


namespace MikuMikuMoving
{
    partial class FbxFile
    {
        /// <summary>
        /// Set first thing in ReadFbxFile. GetMesh uses it as the mesh name and as the base path
        /// handed to ModelFile.LoadTextureFromFile.
        /// </summary>
        public string FileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Passed on to the texture loader. When it is non-empty and FileName is a compressed file,
        /// ReadFbxFile refuses to load.
        /// </summary>
        public string ModelFileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Stays null until ReadFbxFile gets past both import steps, and GetMesh treats null as
        /// nothing loaded. Its items are copied byte for byte into the vertex buffer, so their
        /// layout has to match FbxFVF.
        /// </summary>
        private List<TexturedNormalColoredVertex> vertices = null;
        /// <summary>
        /// Triangle-list indices, three per triangle. Their count decides between 16-bit and 32-bit
        /// index buffers in GetMesh.
        /// </summary>
        private List<int> faces = null;
        private Dictionary<string, Vector2[]> uvdic = new Dictionary<string, Vector2[]>();
        /// <summary>
        /// Each material's TextureIndex points into TextureFileNameList. A value outside that list,
        /// such as a negative one, means the material has no texture.
        /// </summary>
        private List<PmxMaterial> Materials = new List<PmxMaterial>();
        private List<string> TextureFileNameList = new List<string>();
        private Dictionary<PmxMaterial, string> TextureUv = new Dictionary<PmxMaterial, string>();
        /// <summary>
        /// One material number per triangle. It is written to the mesh attribute buffer, and
        /// Optimize with AttributeSort groups triangles by it.
        /// </summary>
        private List<int> MaterialIndices = new List<int>();
        private bool hasNormal = false;


        /// <summary>
        /// Vertex stride is 76 bytes: position at 0, normal at 12, UV at 24, a four-float color at
        /// 32, tangent at 48, binormal at 60, and one float at 72 under PointSize usage index 15.
        /// </summary>
        internal static VertexElement[] FbxFVF = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
            new VertexElement(0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            new VertexElement(0, 32, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 48, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Tangent, 0),
            new VertexElement(0, 60, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Binormal, 0),
			new VertexElement(0, 72, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 15),
            VertexElement.VertexDeclarationEnd
        };

        /// <summary>
        /// Any false result from ReadFbxFile becomes an Exception. Its message is always empty,
        /// because ReadFbxFile only ever assigns "" to it.
        /// </summary>
        public FbxFile(string filename, string modelfilename)
        {
            string message;
            if (!ReadFbxFile(filename, modelfilename, out message))
            {
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Returns null unless ReadFbxFile produced at least one vertex and one index.
        /// </summary>
        public MeshObject GetMesh(Device device)
        {
            if (vertices != null && vertices.Count > 0 && faces.Count > 0)
            {
                bool enableShowWarning = false;
                MeshFlags opts = MeshFlags.Managed;
                // The check is on the index count. For example, 70,000 indices (about 23,333
                // triangles) exceed 65,535, so 32-bit indices are used and the int list is written
                // directly.
                if (faces.Count > System.UInt16.MaxValue)
                {
                    opts |= MeshFlags.Use32Bit;
                    enableShowWarning = true;
                }
                // faces holds three indices per triangle, so 300 indices give 100 faces.
                Mesh mesh = new Mesh(device, faces.Count / 3, vertices.Count, opts, FbxFVF);
                MeshObject mo = new MeshObject();
                mo.Name = this.FileName;
                mo.Materials = Materials.ToArray();

                Texture texture;
                bool Screen;
                bool ReverseNormal = false;

                // The array is sized by the file list and filled by TextureIndex. Files that no
                // material references stay null. When several materials share a file, it is loaded
                // once per material and the last load is kept.
                Texture[] textures = new Texture[TextureFileNameList.Count];
                if (mo.Materials.Length >= 1)
                {
                    for (int i = 0; i < mo.Materials.Length; i++)
                    {
                        // A material whose TextureIndex is outside the list skips this block, so
                        // its IsScreen keeps whatever value it had.
                        if (Materials[i].TextureIndex >= 0 && Materials[i].TextureIndex < TextureFileNameList.Count)
                        {
                            Screen = false;
                            texture = ModelFile.LoadTextureFromFile(device, FileName, ModelFileName, TextureFileNameList[Materials[i].TextureIndex]);
                            if (texture != null)
                            {
                                textures[Materials[i].TextureIndex] = texture;
                                // IsScreen depends only on the file name being exactly screen.bmp.
                                // The other branch sets it the same way, so it is set even when
                                // loading failed.
                                Screen = Path.GetFileName(TextureFileNameList[Materials[i].TextureIndex]) == "screen.bmp";
                            }
                            else
                            {
                                Screen = Path.GetFileName(TextureFileNameList[Materials[i].TextureIndex]) == "screen.bmp";
                            }
                            Materials[i].IsScreen = Screen;
                        }
                    }
                    mo.Textures = textures;
                    mo.TextureFileNames = TextureFileNameList.ToArray();
                }

                if (enableShowWarning)
                {
                    using (DataStream ds = mesh.LockIndexBuffer(LockFlags.None))
                    {
                        ds.WriteRange(faces.ToArray());
                        mesh.UnlockIndexBuffer();
                    }
                }
                else
                {
                    // Each index is cast to short, which keeps its low 16 bits. The 16-bit index
                    // buffer reads those bits as unsigned, so values up to 65,535 come through
                    // unchanged.
                    using (DataStream ds = mesh.LockIndexBuffer(LockFlags.None))
                    {
                        for (int i = 0; i < faces.Count; i++)
                        {
                            ds.Write((short)faces[i]);
                        }
                        mesh.UnlockIndexBuffer();
                    }
                }

                using (DataStream ds = mesh.LockVertexBuffer(LockFlags.None))
                {
                    ds.WriteRange(vertices.ToArray());
                    mesh.UnlockVertexBuffer();
                }

                // Written one int per triangle in face order, before Optimize reorders the faces.
                using (DataStream ds = mesh.LockAttributeBuffer(LockFlags.None))
                {
                    ds.WriteRange(MaterialIndices.ToArray());
                    mesh.UnlockAttributeBuffer();
                }

                // ComputeNormals recalculates each vertex normal from the faces, replacing the
                // normals copied from vertices.
                mesh.GenerateAdjacency(float.Epsilon);
                mesh.ComputeNormals();

                mo.Mesh = mesh;
                if (ReverseNormal)
                {
                    mo.Mesh.ComputeTangent(0, 0, 0, false);
                }

                // Optimize returns a new mesh. The old one is disposed, and mo.Mesh is pointed at
                // the new one so the result does not hold a disposed mesh.
                Mesh meshOpt = mesh.Optimize(MeshOptimizeFlags.VertexCache | MeshOptimizeFlags.AttributeSort);
                mesh.Dispose();
                mesh = meshOpt;
                mo.Mesh = mesh;

                // Bounds are measured on the optimized vertex buffer, read back as
                // TexturedNormalColoredVertex.
                using (DataStream ds = mesh.LockVertexBuffer(LockFlags.ReadOnly))
                {
                    TexturedNormalColoredVertex[] stream = ds.ReadRange<TexturedNormalColoredVertex>(mesh.VertexCount);

                    // max starts at zero, so each max component is never below 0. min starts at
                    // float.MaxValue.
                    Vector3 max = Vector3.Zero;
                    Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                    float distance = 0.0f;
                    for (int i = 0; i < stream.Length; i++)
                    {
                        max = new Vector3(Math.Max(max.X, stream[i].Position.X), Math.Max(max.Y, stream[i].Position.Y), Math.Max(max.Z, stream[i].Position.Z));
                        min = new Vector3(Math.Min(min.X, stream[i].Position.X), Math.Min(min.Y, stream[i].Position.Y), Math.Min(min.Z, stream[i].Position.Z));
                    }
                    // Example: min (-1,0,-1) and max (1,2,1) give center (0,1,0). The farthest
                    // vertex, (1,2,1), is at squared distance 3, so the radius is sqrt(3).
                    Vector3 center = (max + min) * 0.5f;
                    for (int i = 0; i < stream.Length; i++)
                    {
                        float tmp = (stream[i].Position - center).LengthSquared();
                        if (distance < tmp)
                        {
                            distance = tmp;
                        }
                    }
                    // Center and radius are both scaled by 10. The example above becomes center
                    // (0,10,0) and radius of about 17.32.
                    mo.BoundingSphere.Center = center * 10.0f;
                    mo.BoundingSphere.Radius = (float)Math.Sqrt(distance) * 10.0f;

                    mesh.UnlockVertexBuffer();
                }
                return mo;
            }
            return null;
        }

        /// <summary>
        /// Returns false only on the compressed-file refusal or a failed importer step. An inactive
        /// manager and node errors still return true.
        /// </summary>
        protected bool ReadFbxFile(string filename, string modelfilename, out string errormessage)
        {
            FileName = filename;
            ModelFileName = modelfilename;
            errormessage = "";
            // A compressed source combined with a model file name is refused before FbxLib is
            // touched.
            if (SystemController.IsCompressedFile(filename) && !String.IsNullOrEmpty(modelfilename))
            {
                return false;
            }
            // If the manager is not active, nothing is imported and the method returns true with
            // vertices still null.
            FbxLib.Manager fbxmanager = new FbxLib.Manager();
            if (fbxmanager.IsActive())
            {
                FbxLib.Scene scene = new FbxLib.Scene(fbxmanager, "");
                FbxLib.IOSettings iosetting = new FbxLib.IOSettings(fbxmanager, "");
                // Materials, textures, shapes, gobos and global settings are imported; embedded
                // media and animation are not.
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_MATERIAL, true);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_TEXTURE, true);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_EMBEDDED, false);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_SHAPE, true);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_GOBO, true);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_ANIMATION, false);
                iosetting.SetBoolProp(FbxLib.Literals.MEXP_FBX_GLOBAL_SETTINGS, true);
                fbxmanager.SetIOSettings(iosetting);
                FbxLib.Importer importer = FbxLib.Importer.Create(fbxmanager, "");
                // Either importer failure shows a warning box and returns false, which the
                // constructor turns into an exception.
                if (importer.Initialize(filename, -1, iosetting) != true)
                {
                    MessageBox.Show(Properties.Resources.FbxErrorMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (importer.Import(scene, false) != true)
                {
                    MessageBox.Show(Properties.Resources.FbxErrorMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                importer.Dispose();

                // The lists are recreated only after a successful import, right before the node
                // walk fills them.
                faces = new List<int>();
                vertices = new List<TexturedNormalColoredVertex>();
                string errorinfo = "";
                FbxLib.Node rootnode = scene.GetRootNode();
                if (rootnode != null)
                {
                    scene.GetSceneInfo();
                    // The axis conversion runs before the walk, so GetNode sees coordinates
                    // already in the DirectX system.
                    FbxLib.AxisSystem.DirectX.ConvertScene(scene);
                    // The walk starts from the root with an identity parent transform. Non-empty
                    // returned text is shown as a warning, but loading still counts as successful.
                    errorinfo = GetNode(fbxmanager, scene, rootnode, Matrix.Identity, errorinfo);
                    if (!String.IsNullOrEmpty(errorinfo))
                    {
                        MessageBox.Show(errorinfo, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Converts degrees to radians and negates X and Y but not Z. It applies X, then Y, then Z.
        /// For example, (90,0,0) becomes RotationX(-π/2).
        /// </summary>
        protected Matrix GetRotationMatrix(Vector3 rotate)
        {
            return Matrix.RotationX((float)(-Math.PI * rotate.X / 180.0)) * Matrix.RotationY((float)(-Math.PI * rotate.Y / 180.0)) * Matrix.RotationZ((float)(Math.PI * rotate.Z / 180.0));
        }
    }
}
