/*
 * Turns a loaded model into drawable, morphable and simulated state. ConstructFrames builds the
 * bone frame tree, the IK chains, the morph lookup tables and a set of Direct3D palette meshes
 * from the raw vertex and face arrays, and Morphing later writes per-frame morph results into
 * those meshes and into material and frame fields. Physics runs in a fixed order:
 * InitializePhysics creates Bullet bodies and joints once, UpdatePhysicsBefore pushes animated
 * bone poses into kinematic bodies and records history, the world step comes next, and
 * UpdateAfterPhysics copies simulated poses back into bone matrices and soft-body vertices.
 * FrameList, Palettes and the physics arrays are shared state that subclasses fill and read
 * through the abstract posing members. Dispose releases meshes, textures and physics objects and
 * nulls the arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SlimDX;
using SlimDX.Direct3D9;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using BulletSharp;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    /// <summary>
    /// Abstract base for a loaded model. ConstructFrames reads Bones, Morphs, Materials,
    /// DisplayFrames, Textures and RootFrameIndex without null checks, so they must be set before
    /// it runs. After that, the frame, palette and morph tables it builds share the indices of the
    /// arrays they came from.
    /// </summary>
    internal abstract class ModelFile
    {
        /// <summary>
        /// Bone-slot budget per palette. A triangle joins an existing face group only while the
        /// group's bone count plus the triangle's new bones stays below 20, so a group holds at
        /// most 19 bones. Example: a group with 17 bones and a triangle bringing 3 bones, one
        /// already present, reaches 19 and fits; a group with 18 bones would not take it.
        /// </summary>
        public const int MaxMatrices = 20;
        /// <summary>
        /// Multiplier that packs a mesh category and a group number into one int per face, as
        /// category * GroupTH + group. Category 2, group 5 is stored as 20005 and split back with /
        /// and %. Group numbers must stay below this value for the split to work.
        /// </summary>
        public const int GroupTH = 10000;
        public const double Range = 0.001;

        /// <summary>
        /// Vertex declaration for the palette meshes. Each offset starts where the previous element
        /// ends (12-byte position, 12-byte weights, 4-byte indices, and so on up to the 4-byte
        /// element at 156), giving a 160-byte vertex. Buffers are filled with PmxVertex values and
        /// seeked in Marshal.SizeOf(PmxVertex) steps, so this layout and that struct must agree.
        /// </summary>
        internal static VertexElement[] PmxFVF =
{
    new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
    new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.BlendWeight, 0),
    new VertexElement(0, 24, DeclarationType.Ubyte4, DeclarationMethod.Default, DeclarationUsage.BlendIndices, 0),
    new VertexElement(0, 28, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
    new VertexElement(0, 40, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
    new VertexElement(0, 48, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),
    new VertexElement(0, 64, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 2),
    new VertexElement(0, 80, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 3),
    new VertexElement(0, 96, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 4),
    new VertexElement(0, 112, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 5),
    new VertexElement(0, 128, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 6),
    new VertexElement(0, 140, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 7),
    new VertexElement(0, 152, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 8),
    new VertexElement(0, 156, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 15),
    VertexElement.VertexDeclarationEnd
};

        /// <summary>
        /// Texture paths parallel to Textures. SetTextureWatcher, the change handler and
        /// RefreshTextures index both arrays with the same i.
        /// </summary>
        public string[] TextureFileNames;
        /// <summary>
        /// Per-texture colors read from the bottom-left pixel by ConstructFrames and
        /// RefreshTextures. Entries whose texture was missing or unreadable keep the default value.
        /// </summary>
        public Color4[] TextureToonColors;

        public string FileName { get; protected set; }
        public string ModelFileName { get; set; }
        public bool CompressedFile { get; set; }
        public float Version { get; protected set; }
        public int VertexIndexOffset { get; set; }
        public EncodeType EncodeType { get; protected set; }
        public int UvCount { get; protected set; }
        public string ModelName { get; protected set; }
        public string ModelEnglishName { get; protected set; }
        public string Comment { get; protected set; }
        public string CommentEnglish { get; protected set; }

        /// <summary>
        /// Switches checked by InitializeRigids, the physics update passes and Dispose.
        /// EnableSoftBodyPhysics also decides whether soft-body palettes get identity bone matrices
        /// in UpdateBoneMatricies.
        /// </summary>
        public bool EnablePhysics = true;
        public bool EnableSoftBodyPhysics = true;
        /// <summary>
        /// Maximum length of each body's oldTransform and quatExp queue. It starts at 5;
        /// UpdateAfterPhysics sets it to 15 whenever still mode runs, and UpdatePhysicsBefore trims
        /// both queues to it.
        /// </summary>
        protected int SmoothingCount = 5;


        public Vector3 position = Vector3.Zero;
        public Quaternion rotation = Quaternion.Identity;
        /// <summary>
        /// Model scale. InitializePhysics and UpdatePhysicsBefore divide rigid-body transforms by
        /// it, UpdateAfterPhysics multiplies simulated transforms back by it outside still mode,
        /// and values below 1 can disable physics through the size checks in InitializePhysics.
        /// </summary>
        public float scale = 1.0f;

        /// <summary>
        /// Filled by UpdateRelatedMatrices. The key is this model's bone index; the value holds the
        /// matrix placing that bone on another model's bone, plus that bone's rotation matrix and
        /// the other model's scaling.
        /// </summary>
        public Dictionary<int, RelatedMatrices> relatedBonesMatrices = new Dictionary<int, RelatedMatrices>();

        public List<int> ValidMorphList;
        /// <summary>
        /// Name lookups built in ConstructFrames. When two bones share a name, only the first is
        /// entered, though every bone still has its own FrameList entry.
        /// </summary>
        public Dictionary<string, PmxFrame> FrameDic;
        public PmxFrame[] FrameList;
        public Dictionary<string, int> FrameIndexDic;


        public Texture[] Textures { get; protected set; }
        

        public PmxMaterial[] Materials { get; protected set; }
        public PmxMaterial[] OriginalMaterials { get; protected set; }
        public PmxBone[] Bones { get; protected set; }

        public PmxMorphBase MorphBase { get; protected set; }
        public PmxMorph[] Morphs { get; protected set; }
        public PmxDisplayFrame[] DisplayFrames { get; set; }
        /// <summary>
        /// Copies of DisplayFrames taken in ConstructFrames, kept apart from DisplayFrames, which
        /// stays publicly settable.
        /// </summary>
        public PmxDisplayFrame[] OriginalDisplayFrames { get; protected set; }

        /// <summary>
        /// Morph name to index. When names repeat, the first index wins.
        /// </summary>
        public Dictionary<string, int> MorphIndexDic;
        /// <summary>
        /// Indices of every Bone-type morph, collected in ConstructFrames.
        /// </summary>
        public List<int> BoneMorphList;
        /// <summary>
        /// One entry per bone with a usable IK block. That bone's IK.IKListIndex points back to its
        /// entry here.
        /// </summary>
        public List<PmxIkRootFrame> IKList;
        /// <summary>
        /// Sub-meshes built by ConstructFrames. Each owns a bone slot table (its FrameList), a
        /// Direct3D mesh and the material indices it draws. Faces that use SDEF, or that belong to
        /// a soft-body material, go to separate palettes.
        /// </summary>
        public PmxMeshContainer[] Palettes;
        /// <summary>
        /// Set when at least one palette was built from a soft-body material.
        /// </summary>
        public bool HasSoftBody;

        /// <summary>
        /// Index 0 is the root bone, or null when RootFrameIndex is negative, followed by every
        /// bone flagged ParentTransform. UpdateRelatedMatrices pairs entry i with
        /// property.relatedList[i].
        /// </summary>
        public List<PmxBone> RelatedList;
        public List<PmxBone> InhereAngleBoneList;
        public List<PmxBone> InhereMoveBoneList;
        protected PmxFrameTreeNode InhereRotateTree, InhereXYZTree;
        /// <summary>
        /// True when InitializePhysics found a rigid body too small at the current scale. Every
        /// physics pass then skips its work.
        /// </summary>
        public bool DisabledPhysicsFromSize;
        /// <summary>
        /// Bullet bodies parallel to RigidBodies, created in InitializePhysics.
        /// ClearRigidAndConstraint nulls the entries but keeps the array.
        /// </summary>
        public RigidBody[] physicsRigidbodies;
        /// <summary>
        /// Bullet soft bodies parallel to SoftBodies. An entry stays null if the physics context
        /// returned none for it.
        /// </summary>
        public BulletSharp.SoftBody.SoftBody[] physicsSoftBodies;
        /// <summary>
        /// Every constraint added to the world, kept so that ClearRigidAndConstraint can remove and
        /// dispose them.
        /// </summary>
        public List<TypedConstraint> physicsConstraints;
        /// <summary>
        /// Tree of rigid bodies linked by joints. It is reset to a lone root node at each
        /// InitializePhysics.
        /// </summary>
        public RigidNode RigidTree;
        public PmxRigidBody[] RigidBodies { get; protected set; }
        public PmxJoint[] Joints { get; protected set; }
        public PmxSoftBody[] SoftBodies { get; protected set; }
        /// <summary>
        /// Recent world transforms per body. They replace NaN results, restore bodies that have no
        /// contact response, and are averaged in still mode.
        /// </summary>
        protected Queue<Matrix>[] oldTransform;
        /// <summary>
        /// Most recent bone-driven transform given to each kinematic body. It is pushed into
        /// oldTransform before it is replaced.
        /// </summary>
        protected Matrix[] newTransform;
        /// <summary>
        /// Recent rotations of dynamic bodies, blended in still mode by UpdateAfterPhysics.
        /// </summary>
        protected Queue<Quaternion>[] quatExp;

        public int FacialFrameIndex { get; protected set; }
        public PmxFrame RootFrame { get; protected set; }
        public int RootFrameIndex { get; protected set; }

        public bool HasMesh { get; protected set; }
        
        public PmxAnalyzableVertex[] _vertices;
        public int[] _faces, _matindices;

        /// <summary>
        /// Set to the raw vertex count early in ConstructFrames. At its end it is replaced by the
        /// sum of palette mesh vertex counts, which counts a vertex once per palette that uses it.
        /// </summary>
        public int VertexCount;
        public int FaceCount;

        /// <summary>
        /// Frame indices of the leg IK, leg and knee bones found by fixed names, or -1 when the
        /// model lacks that bone.
        /// </summary>
        protected int RightLegIKIndex, LeftLegIKIndex, RightLegIndex, RightKneeIndex, LeftLegIndex, LeftKneeIndex;

        /// <summary>
        /// Last weight sent per morph by Morphing(float[]). Comparing against it lets a morph that
        /// drops back to zero be sent one more time, so its effect is cleared.
        /// </summary>
        protected float[] morphWeight;

        /// <summary>
        /// Other loaded models by ID, read by UpdateRelatedMatrices. While null, no related
        /// matrices are built.
        /// </summary>
        public Dictionary<int, ModelObject> modellist;

        /// <summary>
        /// These flags and the lists below are filled in ConstructFrames only when the named bones
        /// exist and sit in the expected parent order.
        /// </summary>
        public bool HasRightHandWKBone { get; protected set; }
        public bool HasLeftHandWKBone { get; protected set; }
        public bool HasBodyWKBone { get; protected set; }
        public bool HasFixedRightWKBone { get; protected set; }
        public List<WellKnownBoneData> RightHandWKList;
        public List<WellKnownBoneData> LeftHandWKList;
        public List<WellKnownBoneData> BodyHandWKList;
        public List<WellKnownBoneData> FixedRightWKList;

        public bool HasRightFingersWKBone { get; protected set; }
        public bool HasLeftFingersWKBone { get; protected set; }
        public WellKnownFingerData RightFingersWKList;
        public WellKnownFingerData LeftFingersWKList;
        /// <summary>
        /// Sphere around every rest-pose vertex, computed near the end of ConstructFrames.
        /// </summary>
        public BoundingSphere BoundingSphere;
        /// <summary>
        /// Posing pipeline a format subclass supplies. The base class itself calls
        /// CreateInhereBoneList (from ConstructFrames) and MotionBeforePhysicsWithoutMotion (from
        /// SetScale), plus the virtual UpdateMatrix_AfterPhysics after physics.
        /// </summary>
        public abstract void GetVerticesAndFaces();
        public abstract void InitializeFrame(MotionData[] motionlist, float[] morphvalues, PropertyData property);
        public abstract void MotionBeforePhysics(MotionData[] motionlist, float[] morphvalues, PropertyData property);
        public abstract void MotionBeforePhysicsWithoutMotion(MotionData[] motionlist, float[] morphvalues, PropertyData property);
        public abstract void UpdatePhysics(PhysicsContext physics, float elapsedTime);
        public abstract void MotionAfterPhysics(PhysicsContext physics, bool stillMode, float elapsedTime);
        public abstract void Motion(MotionData[] motionlist, PropertyData property);
        protected abstract void CreateInhereBoneList();
        public abstract void UpdateMatrix(PropertyData property);
        /// <summary>
        /// Empty by default. Unlike the abstract members above, overriding it is optional.
        /// </summary>
        public virtual void MotionBeforePhysicsAlways(MotionData[] motionlist, float[] morphvalues, PropertyData property, float elapsedTime) { }
        /// <summary>
        /// Writes the rotation and move straight into the frame's user values, replacing any
        /// earlier user motion for that bone. bidx indexes FrameList.
        /// </summary>
        public virtual void OverrideMotion(int bidx, MotionData motion)
        {
            FrameList[bidx].UserRotation = motion.Quaternion;
            FrameList[bidx].UserXYZ = motion.Move;
        }

        public virtual void OverrideMorph(int midx, float weight)
        {
            List<MorphingData> morphList = new List<MorphingData>();
            morphList.Add(new MorphingData(midx, weight));
        }

        /// <summary>
        /// Resets user rotation to identity and user move to zero for each frame reachable by name
        /// in FrameDic.
        /// </summary>
        public void ClearMatrices()
        {
            foreach (string name in FrameDic.Keys)
            {
                FrameDic[name].SetUserMotion(Quaternion.Identity, Vector3.Zero);
            }
        }

        /// <summary>
        /// Same as the five-argument overload with forceManaged false, so the texture goes into
        /// RenderPanel.TexturePool.
        /// </summary>
        public static Texture LoadTextureFromFile(Device device, string filename, string modelfilename, string texturefilename)
        {
            return LoadTextureFromFile(device, filename, modelfilename, texturefilename, false);
        }

        /// <summary>
        /// Loads one texture for a model. filename is the model file or archive on disk;
        /// modelfilename is the model's path inside an archive; texturefilename is the path stored
        /// in the model. It returns null when filename is missing, when no archive entry matches,
        /// or when the file on disk is missing. Load errors from Direct3D are not caught here;
        /// RefreshTextures catches them.
        /// </summary>
        public static Texture LoadTextureFromFile(Device device, string filename, string modelfilename, string texturefilename, bool forceManaged)
        {
            if (File.Exists(filename))
            {
                string path;
                Pool pool;
                // The Managed pool is forced by ConstructFrames and RefreshTextures for the
                // temporary copies whose pixels they read and then dispose.
                if (forceManaged) pool = Pool.Managed;
                else pool = RenderPanel.TexturePool;

                // Archive branch: taken only when filename is an archive and a texture name is
                // given. The texture is looked up as an entry next to the model inside the
                // archive.
                if (SystemController.IsCompressedFile(filename) && !string.IsNullOrEmpty(texturefilename))
                {
                    string directory = null;
                    if (!string.IsNullOrEmpty(modelfilename)) directory = Path.GetDirectoryName(modelfilename);
                    // Example: modelfilename "chara/model.pmx" and texturefilename "tex\\face.png"
                    // give "chara/tex\\face.png", which the next line turns into
                    // "chara/tex/face.png".
                    if (!string.IsNullOrEmpty(directory)) path = directory + "/" + texturefilename;
                    else path = texturefilename;
                    // Entry names are compared as exact strings with forward slashes, so
                    // backslashes from the model file are converted first.
                    path = path.Replace("\\", "/");

                    // Entry names are decoded with the Shift_JIS code page before they are
                    // compared with the path built above.
                    using (ZipFile zip = ZipFile.Read(filename, new ReadOptions { Encoding = Encoding.GetEncoding("Shift_JIS") }))
                    {
                        foreach (ZipEntry e in zip)
                        {
                            if (e.FileName == path)
                            {
                                using (MemoryStream m = new MemoryStream())
                                {
                                    e.Extract(m);
                                    // Extract leaves the memory stream positioned after the data,
                                    // so it is rewound before the texture is created from it. The
                                    // texture comes back from inside the using blocks, which then
                                    // release the stream and the archive.
                                    m.Seek(0, SeekOrigin.Begin);
                                    return Texture.FromStream(device, m, -1, -1, RenderPanel.MipMap, Usage.None, Format.Unknown, pool, Filter.Default, Filter.Default, 0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Disk branch: a rooted texture path is used as is; otherwise it is taken
                    // relative to the folder holding filename.
                    if (Path.IsPathRooted(texturefilename)) path = texturefilename;
                    else path = Path.GetDirectoryName(filename) + "\\" + texturefilename;
                    if (File.Exists(path))
                    {
                        return Texture.FromFile(device, path, -1, -1, RenderPanel.MipMap, Usage.None, Format.Unknown, pool, Filter.Default, Filter.Default, 0);
                    }
                }
            }
            // Reached when filename is missing, no archive entry matched, or the texture file on
            // disk was not found.
            return null;
        }

        /// <summary>
        /// Lists readable text files that belong to a model: the entry names inside an archive, or
        /// the full paths of every matching file under the model's folder. It returns null when
        /// filename does not exist and an empty list when nothing matches.
        /// </summary>
        public static List<string> GetTextFromFile(string filename, string modelfilename)
        {
            if(File.Exists(filename))
            {
                List<string> textfiles = new List<string>();
                if (SystemController.IsCompressedFile(filename))
                {
                    using (ZipFile zip = ZipFile.Read(filename, new ReadOptions { Encoding = Encoding.GetEncoding("Shift_JIS") }))
                    {
                        foreach (ZipEntry e in zip)
                        {
                            if (SystemController.IsTextFile(e.FileName)) textfiles.Add(e.FileName);
                        }
                    }
                }
                else
                {
                    // Searches all subfolders, so a model in a large folder tree can return many
                    // paths.
                    string[] entries = Directory.GetFiles(Path.GetDirectoryName(filename), "*", SearchOption.AllDirectories);
                    for (int i = 0; i < entries.Length; i++)
                    {
                        if (SystemController.IsTextFile(entries[i])) textfiles.Add(entries[i]);
                    }
                }
                return textfiles;
            }
            return null;
        }

        /// <summary>
        /// Opens a text or image file that belongs to a model. Inside an archive, the matching
        /// entry is first extracted to a temporary file beside the running executable. It shows a
        /// warning and returns when exefile is missing or has an extension outside the allowed set.
        /// </summary>
        public static void ExecuteFile(string filename, string modelfilename, string exefile)
        {
            if (!File.Exists(exefile))
            {
                MessageBox.Show(Properties.Resources.FileNotExistsMessage, Properties.Resources.WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string ext = Path.GetExtension(exefile);
            // Allowed are text files as judged by SystemController.IsTextFile and the listed image
            // extensions. The comparison is an exact string match, so the extensions must be
            // lowercase.
            if (!SystemController.IsTextFile(exefile) && ext != ".bmp" && ext != ".png" && ext != ".jpg" && ext != ".jpeg" && ext != ".gif" && ext != ".tif" && ext != ".tiff")
            {
                MessageBox.Show(Properties.Resources.OpenReademeFileWarningMessage, Properties.Resources.WarningTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                return;
            }
            if (File.Exists(filename))
            {
                if (SystemController.IsCompressedFile(filename))
                {
                    using (ZipFile zip = ZipFile.Read(filename, new ReadOptions { Encoding = Encoding.GetEncoding("Shift_JIS") }))
                    {
                        foreach (ZipEntry e in zip)
                        {
                            if (e.FileName == exefile)
                            {
                                // Every extraction reuses the name "$ziptmp" plus the original
                                // extension, so a later call overwrites the previous temporary
                                // file.
                                string exename = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\$ziptmp" + Path.GetExtension(exefile);
                                using (FileStream fs = new FileStream(exename, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    e.Extract(fs);
                                }
                                // Process.Start with a file path opens it with the program
                                // associated with its extension.
                                Process.Start(exename);
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Launch failures are swallowed, so nothing is reported when no program is
                        // associated with the file.
                        Process.Start(exefile);
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Puts every rigid body back at its rest pose relative to its bone and clears its motion
        /// and history. With withSoftBody, it also moves each soft-body node to its skinned vertex
        /// position. It needs InitializePhysics to have run, because it indexes physicsRigidbodies,
        /// oldTransform and quatExp by rigid-body index.
        /// </summary>
        public void InitializeRigids(bool withSoftBody)
        {
            if (!DisabledPhysicsFromSize && EnablePhysics)
            {
                if (RigidBodies != null && physicsRigidbodies != null)
                {
                    for (int i = 0; i < RigidBodies.Length; i++)
                    {
                        // Transforms are applied left to right: the body's offset from its bone,
                        // then the bone's rest position, then the bone's current combined matrix,
                        // giving the body's world pose for the current bone pose.
                        physicsRigidbodies[i].WorldTransform =
                            RigidBodies[i].InitialTransformMatrix *
                            Matrix.Translation(Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                            FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix;
                        // The motion state is set to the same pose; otherwise the next
                        // UpdatePhysicsBefore would read the old pose from it.
                        physicsRigidbodies[i].MotionState.WorldTransform = physicsRigidbodies[i].WorldTransform;
                        physicsRigidbodies[i].AngularVelocity = Vector3.Zero;
                        physicsRigidbodies[i].LinearVelocity = Vector3.Zero;
                        physicsRigidbodies[i].ClearForces();
                        physicsRigidbodies[i].UpdateInertiaTensor();
                        // Clearing the history stops still-mode averaging and NaN recovery from
                        // pulling the body back toward poses from before the reset.
                        oldTransform[i].Clear();
                        quatExp[i].Clear();
                    }
                }
                if (SoftBodies != null && EnableSoftBodyPhysics && withSoftBody)
                {
                    for (int i = 0; i < physicsSoftBodies.Length; i++)
                    {
                        // Node j is assumed to match Palette.Vertices[j], the position-merged
                        // vertex list built in ConstructFrames.
                        if (physicsSoftBodies[i] != null && physicsSoftBodies[i].Nodes != null)
                        {
                            for (int j = 0; j < physicsSoftBodies[i].Nodes.Count; j++)
                            {
                                physicsSoftBodies[i].Nodes[j].X = GetSkinnedPosition(this, SoftBodies[i].Palette.Vertices[j]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds relatedBonesMatrices, which attaches this model's bones to bones of other
        /// models. For entry i of property.relatedList, when the target model exists in modellist
        /// and the bone id is in range, the matrix offsets by the difference of the two rest
        /// positions and then applies the target bone's combined matrix. The map is cleared first,
        /// so entries whose target disappeared drop out.
        /// </summary>
        protected void UpdateRelatedMatrices(CharacterPropertyData property)
        {
            if (modellist != null)
            {
                relatedBonesMatrices.Clear();
                for (int i = 0; i < property.relatedList.Length; i++)
                {
                    RelatedData related = property.relatedList[i];
                    // Entries with an unknown model ID or an out-of-range bone id are skipped,
                    // leaving that bone without a related matrix.
                    if (modellist.ContainsKey(related.RelatedModelID) && related.RelatedBoneID >= 0 && related.RelatedBoneID < modellist[related.RelatedModelID].Bones.Length)
                    {
                        ModelObject target = modellist[related.RelatedModelID];
                        // Translation by (target rest position minus own rest position), followed
                        // by the target's combined matrix, places this bone where the posed target
                        // bone is.
                        relatedBonesMatrices[RelatedList[i].Index] = new RelatedMatrices(
                            Matrix.Translation(target.Bones[related.RelatedBoneID].Position - Bones[RelatedList[i].Index].Position) * target.modelfile.FrameList[related.RelatedBoneID].CombinedMatrix,
                            target.modelfile.FrameList[related.RelatedBoneID].RotationMatrix,
                            target.Scaling);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a full weight array, one value per morph, into the sparse list the other overload
        /// expects. morphvalues is indexed like Morphs, and impulse morphs are left to
        /// ImpulseMorphing.
        /// </summary>
        public void Morphing(float[] morphvalues)
        {
            List<MorphingData> morphList = new List<MorphingData>();
            for (int i = 0; i < morphvalues.Length; i++)
            {
                if(this.Morphs[i].MorphType != MorphType.Impulse)
                {
                    // A morph is sent when its weight is positive or has changed since the last
                    // call. Example: a morph at 0.7 last frame and 0 now is sent once with 0,
                    // which rebuilds its vertices at zero offset; at 0 again next frame it is
                    // skipped.
                    if (morphvalues[i] > 0 || morphvalues[i] != morphWeight[i])
                    {
                        morphList.Add(new MorphingData(i, morphvalues[i]));
                        morphWeight[i] = morphvalues[i];
                    }
                }
            }
            Morphing(morphList);
        }

        /// <summary>
        /// Applies one frame of morphs in stages. Flip morphs select one target, group morphs
        /// spread their weight to members, material and bone morphs update Materials and FrameList,
        /// and vertex and UV morphs are accumulated per palette and written into the mesh vertex
        /// buffers. The list is edited in place: entries are added, reweighted and removed as each
        /// kind is resolved.
        /// </summary>
        public void Morphing(List<MorphingData> morphList)
        {
            // Nothing happens when there is no morph base data or nothing to apply, so material
            // and frame morph values from the previous call stay in place.
            if (MorphBase == null || morphList.Count == 0) return;

            int fid, vid, c;
            PmxMorphVertex v;
            PmxMaterialMorphOffset mot;
            PmxBoneMorphOffset bof;
            float factor;

            // 初期化
            foreach (PmxMaterial material in Materials)
            {
                // AddingMorph starts at zero and MultipleMorph at one, the neutral values for a
                // sum and a product, so material morphs are rebuilt from scratch each call instead
                // of compounding over frames.
                material.AddingMorph.Zero();
                material.MultipleMorph.One();
            }

            foreach (PmxFrame frame in FrameList)
            {
                // Frame morph offsets are also rebuilt each call from the bone morphs in the list.
                frame.MorphXYZ = Vector3.Zero;
                frame.MorphRotation = Quaternion.Identity;
            }

            // フリップ、グループについて
            for (int i = 0; i < morphList.Count; i++)
            {
                // The loop bound is read again on each pass, so entries appended during the loop,
                // such as a flip's target, are visited too.
                if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Flip)
                {
                    // The weight range is split into Offsets.Length + 1 bins, and the first bin
                    // selects nothing. Example with 3 offsets: weight 0.2 gives (int)0.8 - 1 = -1,
                    // so factor 0 on offset 0; weight 0.5 gives 1, offset 1 at its rate; weight
                    // 1.0 gives 3, clamped to offset 2.
                    int o = (int)((Morphs[morphList[i].FacialIndex].Offsets.Length + 1) * morphList[i].Weight) - 1;
                    if (o < 0)
                    {
                        o = 0;
                        factor = 0;
                    }
                    else if (o >= Morphs[morphList[i].FacialIndex].Offsets.Length)
                    {
                        o = Morphs[morphList[i].FacialIndex].Offsets.Length - 1;
                        factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                    }
                    else factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;

                    // The chosen offset's target morph is set to the factor: added if absent,
                    // overwritten if present. MorphingData is a value held in a list, so it is
                    // copied out, changed and stored back.
                    int newMorphIndex = Morphs[morphList[i].FacialIndex].Offsets[o].Index;
                    int newMorphListIndex = morphList.FindIndex(data => data.FacialIndex == newMorphIndex);
                    if (newMorphListIndex < 0)
                    {
                        morphList.Add(new MorphingData(newMorphIndex, factor));
                    }
                    else
                    {
                        MorphingData md = morphList[newMorphListIndex];
                        md.Weight = factor;
                        morphList[newMorphListIndex] = md;
                    }
                }
                else if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Group)
                {
                    // Inside a group, a flip member uses the same bin rule, computed from the
                    // group's own offset count and weight, and sets the selected offset's target
                    // to that offset's rate.
                    foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                    {
                        if (Morphs[offset.Index].MorphType == MorphType.Flip)
                        {
                            // 一つでもフリップモーフが挟まっていると正しく実行できない
                            int o = (int)((Morphs[morphList[i].FacialIndex].Offsets.Length + 1) * morphList[i].Weight) - 1;
                            if (o < 0)
                            {
                                o = 0;
                                factor = 0;
                            }
                            if (o >= Morphs[morphList[i].FacialIndex].Offsets.Length)
                            {
                                o = Morphs[morphList[i].FacialIndex].Offsets.Length - 1;
                                factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                            }
                            else factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                            int newMorphIndex = Morphs[morphList[i].FacialIndex].Offsets[o].Index;
                            int newMorphListIndex = morphList.FindIndex(data => data.FacialIndex == newMorphIndex);
                            if (newMorphListIndex < 0)
                            {
                                morphList.Add(new MorphingData(newMorphIndex, Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate));
                            }
                            else
                            {
                                MorphingData md = morphList[newMorphListIndex];
                                md.Weight = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                                morphList[newMorphListIndex] = md;
                            }
                        }
                    }
                }
            }

            // フリップだけのモーフを消去する
            for (int i = morphList.Count - 1; i >= 0; i--)
            {
                // Flips have been resolved into weights on their targets, so they are dropped
                // before groups are expanded. Walking backwards keeps RemoveAt from shifting
                // entries not yet visited.
                if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Flip)
                {
                    morphList.RemoveAt(i);
                }
            }

            // Each group adds MorphRate times its own weight to every non-flip member. Example:
            // group weight 0.5 with member A at rate 0.8, where A is already listed at 0.2, leaves
            // A at 0.6. A member group appended here is expanded in a later pass of this same
            // loop.
            for (int i = 0; i < morphList.Count; i++)
            {
                if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Group)
                {
                    // 下請けのモーフにMorphRateを掛けて適用させる
                    foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                    {
                        // フリップも事前に削除しておく
                        if (Morphs[offset.Index].MorphType != MorphType.Flip)
                        {
                            fid = morphList.FindIndex(data => data.FacialIndex == offset.Index);
                            if (fid < 0)
                            {
                                morphList.Add(new MorphingData(offset.Index, offset.MorphRate * morphList[i].Weight));
                            }
                            else
                            {
                                MorphingData md = morphList[fid];
                                md.Weight += offset.MorphRate * morphList[i].Weight;
                                morphList[fid] = md;
                            }
                        }
                    }
                }
            }

            // グループモーフを消去する
            for (int i = morphList.Count - 1; i >= 0; i--)
            {
                // Groups have passed their weight to members and are removed, leaving only morphs
                // that act directly.
                if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Group)
                {
                    morphList.RemoveAt(i);
                }
            }



            // Backward pass that applies material and bone morphs and removes each handled entry,
            // so that only vertex and UV morphs remain afterwards.
            for (int i = morphList.Count - 1; i >= 0; i--)
            {
                if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Material)
                {
                    foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                    {
                        mot = offset as PmxMaterialMorphOffset;
                        // Adding morphs sum their weighted offsets into AddingMorph; Multiple
                        // morphs combine into MultipleMorph. A negative material index applies the
                        // offset to every material.
                        if (mot.CalcType == MaterialMorphType.Adding)
                        {
                            if (mot.Index >= 0) Materials[mot.Index].AddingMorph.Add(mot, morphList[i].Weight);
                            else
                            {
                                foreach (PmxMaterial material in Materials)
                                {
                                    material.AddingMorph.Add(mot, morphList[i].Weight);
                                }
                            }
                        }
                        else if (mot.CalcType == MaterialMorphType.Multiple)
                        {
                            if (mot.Index >= 0) Materials[mot.Index].MultipleMorph.Multiple(mot, morphList[i].Weight);
                            else
                            {
                                foreach (PmxMaterial material in Materials)
                                {
                                    material.MultipleMorph.Multiple(mot, morphList[i].Weight);
                                }
                            }
                        }
                    }
                    morphList.RemoveAt(i);
                }
                else if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Bone)
                {
                    for (int j = 0; j < Morphs[morphList[i].FacialIndex].Offsets.Length; j++)
                    {
                        bof = Morphs[morphList[i].FacialIndex].Offsets[j] as PmxBoneMorphOffset;
                        // Bone morphs add a weighted move and multiply in a rotation about the
                        // offset's axis with its angle scaled by the weight. Example: 90 degrees
                        // at weight 0.5 becomes 45 degrees.
                        FrameList[bof.Index].MorphXYZ += bof.Position * morphList[i].Weight;
                        FrameList[bof.Index].MorphRotation *= Quaternion.RotationAxis(bof.Rotation.Axis, bof.Rotation.Angle * morphList[i].Weight);
                    }
                    morphList.RemoveAt(i);
                }
            }


            // No vertex or UV morphs remain, so the vertex buffers are left as they are.
            if (morphList.Count == 0) return;

            // スキニングモーフの計算
            for (int i = 0; i < Palettes.Length; i++)
            {
                // For each palette, each morph's palette-local offsets (built in ConstructFrames)
                // are added into MorphBase.TempMorphVerticies. Because every morph reads the
                // running value, several morphs on one vertex add up.
                for (int j = 0; j < morphList.Count; j++)
                {                
                    // A negative morph index is skipped.
                    if (morphList[j].FacialIndex < 0) continue;
                    // A morph has per-palette offset lists only if ConstructFrames gave it some;
                    // material, bone and other kinds have none, so they fall through here.
                    if (i >= Morphs[morphList[j].FacialIndex].PaletteOffsets.Count)
                    {
                        continue;
                    }
                    for (int k = 0; k < Morphs[morphList[j].FacialIndex].PaletteOffsets[i].Count; k++)
                    {
                        switch (Morphs[morphList[j].FacialIndex].MorphType)
                        {
                            case MorphType.Vertex:
                                // PaletteVIndicies maps a palette vertex index to that vertex's
                                // slot in the per-palette morph lists.
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                // The entry is rebuilt with the weighted position offset added.
                                // Its first argument, the palette vertex index, is non-negative,
                                // which marks the entry for writing below. Example: position
                                // (1,2,3) plus offset (0,1,0) at weight 0.5 gives (1,2.5,3).
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position + Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Position * morphList[j].Weight,
                                    MorphBase.TempMorphVerticies[i][vid].UV,
                                    MorphBase.TempMorphVerticies[i][vid].UV1,
                                    MorphBase.TempMorphVerticies[i][vid].UV2,
                                    MorphBase.TempMorphVerticies[i][vid].UV3,
                                    MorphBase.TempMorphVerticies[i][vid].UV4);
                                break;
                            case MorphType.UV:
                                // The base UV takes only the X and Y of the offset's UV; the UV1
                                // to UV4 cases below add the whole offset.
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position,
                                    MorphBase.TempMorphVerticies[i][vid].UV + new Vector2(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV.X, Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV.Y) * morphList[j].Weight,
                                    MorphBase.TempMorphVerticies[i][vid].UV1,
                                    MorphBase.TempMorphVerticies[i][vid].UV2,
                                    MorphBase.TempMorphVerticies[i][vid].UV3,
                                    MorphBase.TempMorphVerticies[i][vid].UV4);
                                break;
                            case MorphType.UV1:
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position,
                                    MorphBase.TempMorphVerticies[i][vid].UV,
                                    MorphBase.TempMorphVerticies[i][vid].UV1 + Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV * morphList[j].Weight,
                                    MorphBase.TempMorphVerticies[i][vid].UV2,
                                    MorphBase.TempMorphVerticies[i][vid].UV3,
                                    MorphBase.TempMorphVerticies[i][vid].UV4);
                                break;
                            case MorphType.UV2:
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position,
                                    MorphBase.TempMorphVerticies[i][vid].UV,
                                    MorphBase.TempMorphVerticies[i][vid].UV1,
                                    MorphBase.TempMorphVerticies[i][vid].UV2 + Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV * morphList[j].Weight,
                                    MorphBase.TempMorphVerticies[i][vid].UV3,
                                    MorphBase.TempMorphVerticies[i][vid].UV4);
                                break;
                            case MorphType.UV3:
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position,
                                    MorphBase.TempMorphVerticies[i][vid].UV,
                                    MorphBase.TempMorphVerticies[i][vid].UV1,
                                    MorphBase.TempMorphVerticies[i][vid].UV2,
                                    MorphBase.TempMorphVerticies[i][vid].UV3 + Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV * morphList[j].Weight,
                                    MorphBase.TempMorphVerticies[i][vid].UV4);
                                break;
                            case MorphType.UV4:
                                vid = MorphBase.PaletteVIndicies[i][Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index];
                                MorphBase.TempMorphVerticies[i][vid] = new PmxMorphVertex(Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].Index,
                                    vid,
                                    MorphBase.TempMorphVerticies[i][vid].Vertex,
                                    MorphBase.TempMorphVerticies[i][vid].Position,
                                    MorphBase.TempMorphVerticies[i][vid].UV,
                                    MorphBase.TempMorphVerticies[i][vid].UV1,
                                    MorphBase.TempMorphVerticies[i][vid].UV2,
                                    MorphBase.TempMorphVerticies[i][vid].UV3,
                                    MorphBase.TempMorphVerticies[i][vid].UV4 + Morphs[morphList[j].FacialIndex].PaletteOffsets[i][k].UV * morphList[j].Weight);
                                break;
                        }
                    }
                }
            }

            // Writes back every marked vertex of every palette that has morph data.
            for (int p = 0; p < Palettes.Length; p++)
            {
                if (MorphBase.TempMorphVerticies[p].Count > 0)
                {

                    using (DataStream dstreamBase = Palettes[p].Mesh.LockVertexBuffer(LockFlags.None))
                    {
                        for (int i = 0; i < MorphBase.TempMorphVerticies[p].Count; i++)
                        {
                            if (MorphBase.TempMorphVerticies[p][i].Index >= 0)
                            {
                                // Byte offset of the vertex in the buffer; for example, palette
                                // vertex 10 starts at 10 * Marshal.SizeOf(PmxVertex).
                                c = Marshal.SizeOf(typeof(PmxVertex)) * MorphBase.TempMorphVerticies[p][i].Index;
                                dstreamBase.Seek(c, SeekOrigin.Begin);
                                dstreamBase.Write<PmxVertex>(MorphBase.TempMorphVerticies[p][i].Vertex);
                                // After writing, the slot is reset to its unmorphed copy with
                                // Index -1. The next call therefore starts from the base values,
                                // and only vertices touched again are written.
                                v = MorphBase.PaletteVerticies[p][i];
                                v.Index = -1;
                                MorphBase.TempMorphVerticies[p][i] = v;
                            }
                        }
                        Palettes[p].Mesh.UnlockVertexBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// Applies impulse morphs as one-off pushes to rigid bodies. Flip and group morphs are
        /// resolved first, only to set weights on impulse morphs already present in the list. Then
        /// each positive impulse adds its weighted offsets to per-body accumulators, and those are
        /// applied to the Bullet bodies. ii counts how many impulse-related steps happened; when it
        /// stays 0, no body is touched.
        /// </summary>
        public void ImpulseMorphing(float[] morphvalues)
        {
            if (Morphs != null && morphvalues != null && RigidBodies != null)
            {
                int ii = 0;
                List<MorphingData> morphList = new List<MorphingData>();
                for (int i = 0; i < morphvalues.Length; i++)
                {
                    // Every impulse, flip and group morph is listed with its current value,
                    // including zero; the weight test further down decides what acts.
                    if (Morphs[i].MorphType == MorphType.Impulse || Morphs[i].MorphType == MorphType.Flip || Morphs[i].MorphType == MorphType.Group)
                    {
                        morphList.Add(new MorphingData(i, morphvalues[i]));
                    }
                }
                if(morphList.Count > 0 && RigidBodies != null)
                {
                    float factor;
                    for (int i = 0; i < RigidBodies.Length; i++)
                    {                        
                        // Per-body accumulators are reset before this frame's impulses are summed
                        // into them.
                        RigidBodies[i].InitilImpulseValue();
                    }
                    for (int i = 0; i < morphList.Count; i++)
                    {
                        // Same bin rule as in Morphing. Here the target's weight is only updated
                        // when the target is itself an impulse morph already in the list; nothing
                        // is added.
                        if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Flip)
                        {
                            int o = (int)((Morphs[morphList[i].FacialIndex].Offsets.Length + 1) * morphList[i].Weight) - 1;
                            if (o < 0)
                            {
                                o = 0;
                                factor = 0;
                            }
                            else if (o >= Morphs[morphList[i].FacialIndex].Offsets.Length)
                            {
                                o = Morphs[morphList[i].FacialIndex].Offsets.Length - 1;
                                factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                            }
                            else factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;

                            int newMorphIndex = Morphs[morphList[i].FacialIndex].Offsets[o].Index;

                            if (Morphs[newMorphIndex].MorphType == MorphType.Impulse)
                            {
                                int morphListIndex = -1;
                                for (int j = 0; j < morphList.Count; j++)
                                {
                                    if (morphList[j].FacialIndex == newMorphIndex)
                                    {
                                        morphListIndex = j;
                                        break;
                                    }
                                }
                                if (morphListIndex >= 0)
                                {
                                    MorphingData md = morphList[morphListIndex];
                                    md.Weight = factor;
                                    morphList[morphListIndex] = md;
                                    ii++;
                                }
                            }
                        }
                        else if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Group)
                        {
                            foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                            {
                                // The member index is range-checked before Morphs is indexed, so a
                                // bad group member is skipped.
                                if (offset.Index >= 0 && offset.Index < Morphs.Length &&
                                    Morphs[offset.Index].MorphType == MorphType.Flip)
                                {
                                    // 一つでもフリップモーフが挟まっていると正しく実行できない
                                    int o = (int)((Morphs[morphList[i].FacialIndex].Offsets.Length + 1) * morphList[i].Weight) - 1;
                                    if (o < 0)
                                    {
                                        o = 0;
                                        factor = 0;
                                    }
                                    if (o >= Morphs[morphList[i].FacialIndex].Offsets.Length)
                                    {
                                        o = Morphs[morphList[i].FacialIndex].Offsets.Length - 1;
                                        factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;
                                    }
                                    else factor = Morphs[morphList[i].FacialIndex].Offsets[o].MorphRate;

                                    int newMorphIndex = Morphs[morphList[i].FacialIndex].Offsets[o].Index;

                                    if (Morphs[newMorphIndex].MorphType == MorphType.Impulse)
                                    {
                                        int morphListIndex = -1;
                                        for (int j = 0; j < morphList.Count; j++)
                                        {
                                            if (morphList[j].FacialIndex == newMorphIndex)
                                            {
                                                morphListIndex = j;
                                                break;
                                            }
                                        }
                                        if (morphListIndex >= 0)
                                        {
                                            MorphingData md = morphList[morphListIndex];
                                            md.Weight = factor;
                                            morphList[morphListIndex] = md;
                                            ii++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    for (int i = 0; i < morphList.Count; i++)
                    {
                        // Group members that are impulse morphs gain MorphRate times the group
                        // weight, but only if they are already in the list.
                        if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Group)
                        {
                            foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                            {
                                if (offset.Index >= 0 && offset.Index < Morphs.Length &&
                                    Morphs[offset.Index].MorphType == MorphType.Impulse)
                                {
                                    int morphListIndex = -1;
                                    for (int j = 0; j < morphList.Count; j++)
                                    {
                                        if (morphList[j].FacialIndex == offset.Index)
                                        {
                                            morphListIndex = j;
                                            break;
                                        }
                                    }
                                    if (morphListIndex >= 0)
                                    {
                                        MorphingData md = morphList[morphListIndex];
                                        md.Weight += offset.MorphRate * morphList[i].Weight;
                                        morphList[morphListIndex] = md;
                                        ii++;
                                    }
                                }
                            }
                        }
                    }
                    for (int i = 0; i < morphList.Count; i++)
                    {
                        // Each impulse morph in the list counts toward ii, whatever its weight,
                        // but only positive weights contribute forces.
                        if (Morphs[morphList[i].FacialIndex].MorphType == MorphType.Impulse)
                        {
                            foreach (PmxMorphOffset offset in Morphs[morphList[i].FacialIndex].Offsets)
                            {
                                PmxImpulseMorphOffset io = offset as PmxImpulseMorphOffset;
                                if (io != null && morphList[i].Weight > 0)
                                {
                                    Vector3 rot = new Vector3(io.Rotation.X, io.Rotation.Y, io.Rotation.Z);
                                    Vector3 pos = io.Position;
                                    // An offset with zero rotation and zero move is a request to
                                    // stop the body rather than to push it.
                                    if (rot == Vector3.Zero && pos == Vector3.Zero)
                                    {
                                        RigidBodies[io.Index].ClearForceFlag = true;
                                    }
                                    else
                                    {
                                        // Local impulses are kept apart, because they are rotated
                                        // into the body's initial orientation when applied; global
                                        // ones are applied as given.
                                        if (io.LocalFlug)
                                        {
                                            RigidBodies[io.Index].LocalTorqueImpulse += rot * morphList[i].Weight;
                                            RigidBodies[io.Index].LocalVelocityImpulse += pos * morphList[i].Weight;
                                        }
                                        else
                                        {
                                            RigidBodies[io.Index].GlobalTorqueImpulse += rot * morphList[i].Weight;
                                            RigidBodies[io.Index].GlobalVelocityImpulse += pos * morphList[i].Weight;
                                        }
                                    }
                                }
                            }
                            ii++;
                        }
                    }
                    if (ii > 0)
                    {
                        for (int i = 0; i < RigidBodies.Length; i++)
                        {
                            if (physicsRigidbodies[i] != null)
                            {
                                // A clear request zeroes velocities, interpolation velocities and
                                // forces. It takes the place of any impulse summed for that body
                                // in this call.
                                if (RigidBodies[i].ClearForceFlag)
                                {
                                    physicsRigidbodies[i].LinearVelocity = Vector3.Zero;
                                    physicsRigidbodies[i].AngularVelocity = Vector3.Zero;
                                    physicsRigidbodies[i].InterpolationLinearVelocity = Vector3.Zero;
                                    physicsRigidbodies[i].InterpolationAngularVelocity = Vector3.Zero;
                                    physicsRigidbodies[i].ClearForces();
                                }
                                else
                                {
                                    // The translation row is zeroed so that TransformCoordinate
                                    // only rotates the local vectors by the body's initial
                                    // orientation, without moving them.
                                    Matrix m = RigidBodies[i].InitialTransformMatrix;
                                    m.M41 = m.M42 = m.M43 = 0f;
                                    physicsRigidbodies[i].ApplyCentralImpulse(Vector3.TransformCoordinate(RigidBodies[i].LocalVelocityImpulse, m));
                                    physicsRigidbodies[i].ApplyTorqueImpulse(Vector3.TransformCoordinate(RigidBodies[i].LocalTorqueImpulse, m));
                                    // Global impulses are applied on top of the rotated local
                                    // ones, so a body can receive both in one call.
                                    physicsRigidbodies[i].ApplyCentralImpulse(RigidBodies[i].GlobalVelocityImpulse);
                                    physicsRigidbodies[i].ApplyTorqueImpulse(RigidBodies[i].GlobalTorqueImpulse);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds everything derived from the loaded arrays. Order matters: frames and names first,
        /// then IK chains and the frame tree, bone axes and inherit lists, then the split of
        /// triangles into palettes of at most 19 bones, the per-palette vertex, index and attribute
        /// buffers, per-palette morph offsets, the soft-body vertex tables, the bounding sphere,
        /// toon colors, material flags, related bones, and the named-bone chains used by the WK
        /// lists.
        /// </summary>
        protected static void ConstructFrames(Device device, ModelFile modelfile, PmxAnalyzableVertex[] verticies, int[] faces)
        {
            int idx;
            // Display frames are deep-copied through the PmxDisplayFrame copy constructor.
            modelfile.OriginalDisplayFrames = new PmxDisplayFrame[modelfile.DisplayFrames.Length];
            for (int i = 0; i < modelfile.DisplayFrames.Length; i++) modelfile.OriginalDisplayFrames[i] = new PmxDisplayFrame(modelfile.DisplayFrames[i]);
            modelfile.MorphIndexDic = new Dictionary<string, int>();
            modelfile.morphWeight = new float[modelfile.Morphs.Length];
            for (int i = 0; i < modelfile.Morphs.Length; i++)
            {
                if (!modelfile.MorphIndexDic.ContainsKey(modelfile.Morphs[i].Name))
                    modelfile.MorphIndexDic.Add(modelfile.Morphs[i].Name, i);
                modelfile.morphWeight[i] = 0f;
            }
            // Every bone gets a frame at the same index; names map to the first bone with that
            // name.
            modelfile.FrameList = new PmxFrame[modelfile.Bones.Length];
            modelfile.FrameDic = new Dictionary<string, PmxFrame>();
            modelfile.FrameIndexDic = new Dictionary<string, int>();
            for (int i = 0; i < modelfile.FrameList.Length; i++)
            {
                modelfile.FrameList[i] = new PmxFrame(modelfile.Bones[i]);
                if (!modelfile.FrameIndexDic.ContainsKey(modelfile.Bones[i].Name))
                {
                    modelfile.FrameIndexDic.Add(modelfile.Bones[i].Name, i);
                    modelfile.FrameDic.Add(modelfile.Bones[i].Name, modelfile.FrameList[i]);
                }
            }

            // Reset to -1 first so a model without these bones never keeps indices from an earlier
            // build.
            modelfile.RightLegIKIndex = -1;
            modelfile.LeftLegIKIndex = -1;
            modelfile.RightLegIndex = -1;
            modelfile.RightKneeIndex = -1;
            modelfile.LeftLegIndex = -1;
            modelfile.LeftKneeIndex = -1;
            if (modelfile.FrameIndexDic.ContainsKey("右足ＩＫ"))
                modelfile.RightLegIKIndex = modelfile.FrameIndexDic["右足ＩＫ"];
            if (modelfile.FrameIndexDic.ContainsKey("左足ＩＫ"))
                modelfile.LeftLegIKIndex = modelfile.FrameIndexDic["左足ＩＫ"];
            if (modelfile.FrameIndexDic.ContainsKey("右足"))
                modelfile.RightLegIndex = modelfile.FrameIndexDic["右足"];
            if (modelfile.FrameIndexDic.ContainsKey("右ひざ"))
                modelfile.RightKneeIndex = modelfile.FrameIndexDic["右ひざ"];
            if (modelfile.FrameIndexDic.ContainsKey("左足"))
                modelfile.LeftLegIndex = modelfile.FrameIndexDic["左足"];
            if (modelfile.FrameIndexDic.ContainsKey("左ひざ"))
                modelfile.LeftKneeIndex = modelfile.FrameIndexDic["左ひざ"];

            modelfile.IKList = new List<PmxIkRootFrame>();
            for (int i = 0; i < modelfile.FrameList.Length; i++)
            {
                // A bone becomes an IK root only when it has a target bone and at least one link.
                // Otherwise it is skipped and gets no IKListIndex.
                if (modelfile.Bones[i].IK != null && modelfile.Bones[i].IK.TargetBoneIndex >= 0 && modelfile.Bones[i].IK.Links != null && modelfile.Bones[i].IK.Links.Length > 0)
                {
                    // The root stores the IK bone's frame and the frame of the last link.
                    PmxIkRootFrame root = new PmxIkRootFrame(null,
                        modelfile.FrameList[i], modelfile.FrameList[modelfile.Bones[i].IK.Links[modelfile.Bones[i].IK.Links.Length - 1].LinkBoneIndex]);
                    modelfile.Bones[i].IK.IKListIndex = modelfile.IKList.Count;
                    modelfile.IKList.Add(root);
                    PmxIKFrameChild child = root;
                    float length = 0;
                    // Links are chained in file order. Length sums the rest-pose distances between
                    // consecutive frames, starting from the IK bone itself. Example: IK bone at
                    // (0,0,0) with links at (0,3,0) and (0,7,0) gives 3 + 4 = 7.
                    for (int k = 0; k < modelfile.Bones[i].IK.Links.Length; k++)
                    {
                        PmxIKFrameChild mchild = new PmxIKFrameChild(child, modelfile.FrameList[modelfile.Bones[i].IK.Links[k].LinkBoneIndex], modelfile.Bones[i].IK.Links[k]);
                        child.NextFrame = mchild;
                        length += (child.Frame.Bone.Position - mchild.Frame.Bone.Position).Length();
                        child = mchild;
                    }
                    // The chain ends at the target bone's frame, which has no link data.
                    root.EndFrame = new PmxIKFrameChild(null, modelfile.FrameList[modelfile.Bones[i].IK.TargetBoneIndex], null);
                    root.Length = length;
                }
            }

            for (int i = 0; i < modelfile.FrameList.Length; i++)
            {
                // Parents outside the bone range are ignored, leaving that frame without a parent.
                if (modelfile.Bones[i].Parent < modelfile.FrameList.Length && modelfile.Bones[i].Parent >= 0)
                {
                    modelfile.FrameList[modelfile.Bones[i].Parent].AddChild(modelfile.FrameList[i]);
                    modelfile.FrameList[i].ParentFrame = modelfile.FrameList[modelfile.Bones[i].Parent];
                }
            }
            modelfile.RootFrame = modelfile.FrameList[modelfile.RootFrameIndex];
            for (int i = 0; i < modelfile.FrameList.Length; i++)
            {
                // Every other parentless frame is hung beside the root as a sibling, so a walk
                // from RootFrame over siblings and children reaches all top-level frames.
                if (modelfile.Bones[i].Parent < 0 && modelfile.RootFrameIndex != i)
                    modelfile.FrameList[modelfile.RootFrameIndex].AddSibling(modelfile.FrameList[i]);
            }
            // Axes are set only after the whole tree is linked, then the subclass builds its
            // inherit lists from the finished frames.
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                modelfile.Bones[i].SetAxis(modelfile, modelfile.Bones);
            }
            modelfile.CreateInhereBoneList();

            // Materials used by soft bodies are flagged, so their triangles go to the soft-body
            // palettes below.
            if (modelfile.SoftBodies != null)
            {
                for (int i = 0; i < modelfile.SoftBodies.Length; i++)
                {
                    if (modelfile.SoftBodies[i].MaterialIndex >= 0 && modelfile.SoftBodies[i].MaterialIndex < modelfile.Materials.Length)
                    {
                        modelfile.Materials[modelfile.SoftBodies[i].MaterialIndex].SoftBody = true;
                        modelfile.Materials[modelfile.SoftBodies[i].MaterialIndex].SoftBodyIndex = i;
                    }
                }
            }

            List<int>[] bidxlist = new List<int>[modelfile.Bones.Length];
            for (int i = 0; i < bidxlist.Length; i++) bidxlist[i] = new List<int>();
            modelfile.VertexCount = verticies.Length;
            // Material FaceCount is compared below with positions in the flat faces array, so it
            // counts indices, not triangles.
            modelfile.FaceCount = faces.Length / 3;
            int fl = faces.Length;
            int[] fi = new int[3] { -1, -1, -1 };
            // Mesh categories: 0 for ordinary triangles, 1 for triangles with an SDEF vertex, and
            // 2 plus i for soft body i. Each category starts with one empty group.
            int meshCount = 2;
            if (modelfile.SoftBodies != null) meshCount += modelfile.SoftBodies.Length;
            bool[] mFlag = new bool[meshCount];
            int bidx_tmp_count = 0;
            // A triangle has three vertices with up to four bones each, so it touches at most 12
            // distinct bones.
            int[] bidx_tmp = new int[12];
            // Packed category and group number per triangle, see GroupTH.
            int[] meshFlag = new int[fl / 3];
            List<bool>[] SdefFlag = new List<bool>[meshCount];
            // Per category, a list of groups. Each maps a bone index to its slot in that group's
            // matrix palette, with slots numbered in the order bones were added.
            List<Dictionary<int, int>>[] meshlist = new List<Dictionary<int, int>>[meshCount];
            for (int i = 0; i < meshCount; i++)
            {
                meshlist[i] = new List<Dictionary<int, int>>();
                meshlist[i].Add(new Dictionary<int, int>());
                SdefFlag[i] = new List<bool>();
                SdefFlag[i].Add(false);
            }
            int wh = 0;
            int woh = 0;
            PmxMaterial tmpmat = null;
            if (modelfile.Materials != null && modelfile.Materials.Length > 0) tmpmat = modelfile.Materials[wh];
            for (int i = 0; i < fl; i += 3)
            {
                fi[0] = faces[i];
                fi[1] = faces[i + 1];
                fi[2] = faces[i + 2];
                mFlag[0] = true;
                for (int j = 1; j < meshCount; j++) mFlag[j] = false;
                bool sw = false;
                bidx_tmp_count = 0;

                // Moves to the next material once the running index passes the current material's
                // range. Example: with a first material of FaceCount 6, triangles at indices 0 and
                // 3 belong to it and index 6 starts the second.
                if (modelfile.Materials != null && i >= woh + modelfile.Materials[wh].FaceCount)
                {
                    woh += modelfile.Materials[wh].FaceCount;
                    wh++;
                    tmpmat = modelfile.Materials[wh];
                }

                for (int j = 0; j < 3; j++)
                {
                    int k = 0;
                    // Bone slots are read until the first negative index or the fourth slot,
                    // whichever comes first.
                    idx = verticies[fi[j]].BoneIndices[k];
                    while (idx >= 0)
                    {
                        switch (verticies[fi[j]].WeightType)
                        {
                            // An SDEF vertex moves the whole triangle from category 0 to category
                            // 1.
                            case WeightType.SDEF:
                                mFlag[0] = false;
                                mFlag[1] = true;
                                sw = true;
                                break;
                            case WeightType.BDEF1:
                            case WeightType.BDEF2:
                            case WeightType.BDEF4:
                            case WeightType.QDEF:
                                break;
                        }
                        // A soft-body material overrides both, placing the triangle in that soft
                        // body's category.
                        if (tmpmat.SoftBody)
                        {
                            mFlag[0] = false;
                            mFlag[1] = false;
                            mFlag[tmpmat.SoftBodyIndex + 2] = true;
                        }
                        // Collects the triangle's distinct bone indices, skipping repeats and
                        // indices past the bone array.
                        bool boneExists = true;
                        for (int ii = 0; ii < bidx_tmp_count; ii++)
                        {
                            if (bidx_tmp[ii] == idx)
                            {
                                boneExists = false;
                                break;
                            }
                        }
                        if (boneExists && idx < modelfile.Bones.Length)
                        {
                            bidx_tmp[bidx_tmp_count] = idx;
                            bidx_tmp_count++;
                        }
                        k++;
                        if (k > 3) idx = -1;
                        else idx = verticies[fi[j]].BoneIndices[k];
                    }
                }

                // Only one category is flagged at this point, so each triangle lands in exactly
                // one group.
                for (int k = 0; k < meshCount; k++)
                {
                    if (mFlag[k])
                    {
                        bool addFlag = false;
                        for (int j = 0; j < meshlist[k].Count; j++)
                        {
                            int lc = bidx_tmp_count;
                            for (int l = 0; l < bidx_tmp_count; l++)
                            {
                                if (meshlist[k][j].ContainsKey(bidx_tmp[l])) lc--;
                            }
                            // lc is the number of the triangle's bones the group lacks. The first
                            // group that stays under MaxMatrices after adding them takes the
                            // triangle (first fit).
                            if (meshlist[k][j].Count + lc < MaxMatrices)
                            {
                                for (int l = 0; l < bidx_tmp_count; l++)
                                {
                                    if (!meshlist[k][j].ContainsKey(bidx_tmp[l])) meshlist[k][j].Add(bidx_tmp[l], meshlist[k][j].Count);
                                }
                                // A group is marked SDEF once any triangle in it had an SDEF
                                // vertex.
                                SdefFlag[k][j] = SdefFlag[k][j] || sw;
                                addFlag = true;
                                meshFlag[i / 3] = k * GroupTH + j;
                                break;
                            }
                        }
                        // No group had room, so a new one is opened containing just this
                        // triangle's bones.
                        if (!addFlag)
                        {
                            Dictionary<int, int> dc = new Dictionary<int, int>();
                            for (int l = 0; l < bidx_tmp_count; l++)
                            {
                                if (!dc.ContainsKey(bidx_tmp[l])) dc.Add(bidx_tmp[l], dc.Count);
                            }
                            meshlist[k].Add(dc);
                            SdefFlag[k].Add(sw);
                            SdefFlag[k][meshlist[k].Count - 1] = sw;
                            meshFlag[i / 3] = k * GroupTH + meshlist[k].Count - 1;
                        }
                    }
                }
            }
            List<Dictionary<int, int>> meshesList = new List<Dictionary<int, int>>();
            List<int> loopStart = new List<int>();
            int fnom = 0;
            for (int j = 0; j < meshCount; j++)
            {
                // loopStart[j] is the palette number where category j starts, counting only
                // non-empty groups.
                loopStart.Add(fnom);
                for (int i = 0; i < meshlist[j].Count; i++)
                {
                    if (meshlist[j][i].Count > 0)
                    {
                        meshesList.Add(meshlist[j][i]);
                        fnom++;
                    }
                }
            }
            int numMesh = meshesList.Count;
            modelfile.Palettes = new PmxMeshContainer[numMesh];
            Dictionary<int, int>[] softBodyTable = new Dictionary<int, int>[numMesh];
            idx = 0;
            for (int j = 0; j < meshCount; j++)
            {
                for (int i = 0; i < meshlist[j].Count; i++)
                {
                    if (meshlist[j][i].Count > 0)
                    {
                        // One palette per non-empty group, sized to its bone count. Categories 2
                        // and up become soft-body palettes that also keep source vertices.
                        modelfile.Palettes[idx] = new PmxMeshContainer(meshlist[j][i].Count);
                        modelfile.Palettes[idx].SDEF = SdefFlag[j][i];
                        if (j >= 2)
                        {
                            modelfile.HasSoftBody = true;
                            modelfile.Palettes[idx].IsSoftBody = true;
                            modelfile.Palettes[idx].OriginVertices = new List<PmxAnalyzableVertex>();
                            softBodyTable[idx] = new Dictionary<int, int>();
                        }

                        // Slot s of the palette points at the frame of the bone mapped to s.
                        foreach (int key in meshlist[j][i].Keys)
                        {
                            modelfile.Palettes[idx].FrameList[meshlist[j][i][key]] = modelfile.FrameList[key];
                        }
                        idx++;
                    }

                }
            }
            List<List<PmxVertex>> vlist = new List<List<PmxVertex>>(numMesh);
            List<List<uint>> flist = new List<List<uint>>(numMesh);
            List<List<uint>> alist = new List<List<uint>>(numMesh);
            uint[] nom = new uint[numMesh];
            for (int i = 0; i < numMesh; i++)
            {
                vlist.Add(new List<PmxVertex>());
                flist.Add(new List<uint>());
                alist.Add(new List<uint>());
                nom[i] = 0;
            }
            // vidx[v, p] is 1 plus the index of original vertex v inside palette p, or 0 while v
            // has not been added there. A vertex used by two palettes is copied into each. For
            // 100,000 vertices and 10 palettes the table holds 1,000,000 entries.
            uint[,] vidx = new uint[verticies.Length, numMesh];
            for (int i = 0; i < verticies.Length; i++) for (int j = 0; j < numMesh; j++) vidx[i, j] = 0;
            uint flnom = 0;
            uint curnom = 0;
            for (int i = 0; i < meshFlag.Length; i++)
            {
                // Tracks the material of face i for the attribute buffer, again counting FaceCount
                // in indices.
                if (i * 3 >= modelfile.Materials[flnom].FaceCount + curnom) { curnom += (uint)modelfile.Materials[flnom].FaceCount; flnom++; }
                // Unpacks meshFlag into palette k, group l and category ls. Example: 10003 with
                // loopStart[1] = 4 gives group 3 of category 1, palette 7.
                int k = meshFlag[i] % GroupTH + loopStart[meshFlag[i] / GroupTH];
                int l = meshFlag[i] % GroupTH;
                int ls = meshFlag[i] / GroupTH;
                for (int j = 0; j < 3; j++)
                {
                    // First use of this vertex in palette k: copy it, remap its bone indices to
                    // palette slots and record its new index. Later uses only add the existing
                    // index.
                    if (vidx[faces[i * 3 + j], k] == 0)
                    {
                        flist[k].Add(nom[k]);
                        PmxVertex vt = new PmxVertex(verticies[faces[i * 3 + j]]);
                        switch (verticies[faces[i * 3 + j]].WeightType)
                        {
                            case WeightType.BDEF1:
                                // Global bone indices become byte slots in the palette; a negative
                                // index becomes slot 0.
                                if (verticies[faces[i * 3 + j]].BoneIndices[0] < 0) vt.Index0 = 0;
                                else vt.Index0 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[0]];
                                break;
                            case WeightType.BDEF2:
                                if (verticies[faces[i * 3 + j]].BoneIndices[0] < 0) vt.Index0 = 0;
                                else vt.Index0 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[0]];
                                if (verticies[faces[i * 3 + j]].BoneIndices[1] < 0) vt.Index1 = 0;
                                else vt.Index1 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[1]];
                                break;
                            case WeightType.SDEF:
                                int a1 = verticies[faces[i * 3 + j]].BoneIndices[0];
                                int a2 = verticies[faces[i * 3 + j]].BoneIndices[1];
                                // W of SdefC is set to 0 when the two SDEF bones are not parent
                                // and child of each other; the soft-body copy below records this
                                // in SDSF_PARENT.
                                if (a1 >= 0 && a2 >= 0 && modelfile.Bones[a2].Parent != a1 && modelfile.Bones[a1].Parent != a2)
                                {
                                    vt.SdefC = new Vector4(vt.SdefC.X, vt.SdefC.Y, vt.SdefC.Z, 0);
                                }
                                if (a1 < 0) vt.Index0 = 0;
                                else vt.Index0 = (byte)meshlist[ls][l][a1];
                                if (a2 < 0) vt.Index1 = 0;
                                else vt.Index1 = (byte)meshlist[ls][l][a2];
                                // R0 and R1 are shifted so their weighted average equals C.
                                // Example: C at the origin, R0 (1,0,0), R1 (3,0,0), weights 0.5
                                // and 0.5 give an average of (2,0,0), so R0 becomes (-1,0,0) and
                                // R1 becomes (1,0,0).
                                Vector3 avh = new Vector3(vt.SdefC.X, vt.SdefC.Y, vt.SdefC.Z);
                                Vector3 avh2 = vt.SdefR0 * vt.Weight0 + vt.SdefR1 * vt.Weight1;
                                vt.SdefR0 = avh + vt.SdefR0 - avh2;
                                vt.SdefR1 = avh + vt.SdefR1 - avh2;
                                break;
                            case WeightType.BDEF4:
                                if (verticies[faces[i * 3 + j]].BoneIndices[0] < 0) vt.Index0 = 0;
                                else vt.Index0 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[0]];
                                if (verticies[faces[i * 3 + j]].BoneIndices[1] < 0) vt.Index1 = 0;
                                else vt.Index1 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[1]];
                                if (verticies[faces[i * 3 + j]].BoneIndices[2] < 0) vt.Index2 = 0;
                                else vt.Index2 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[2]];
                                if (verticies[faces[i * 3 + j]].BoneIndices[3] < 0) vt.Index3 = 0;
                                else vt.Index3 = (byte)meshlist[ls][l][verticies[faces[i * 3 + j]].BoneIndices[3]];
                                break;
                        }
                        vlist[k].Add(vt);
                        vidx[faces[i * 3 + j], k] = nom[k] + 1;
                        // For soft-body palettes, OriginVertices gains a clone in the same order
                        // as the vertex list, which InitSoftBodyVertexPositions relies on.
                        if (modelfile.Palettes[k].IsSoftBody)
                        {
                            PmxAnalyzableVertex bv = verticies[faces[i * 3 + j]].Clone();
                            bv.SamePositionVertices = new List<PmxAnalyzableVertex>();
                            softBodyTable[k].Add(faces[i * 3 + j], (int)nom[k]);
                            modelfile.Palettes[k].OriginVertices.Add(bv);
                            if (bv.WeightType == WeightType.SDEF)
                            {
                                bv.SDEF_C = new Vector3(vt.SdefC.X, vt.SdefC.Y, vt.SdefC.Z);
                                bv.SDEF_R0 = vt.SdefR0;
                                bv.SDEF_R1 = vt.SdefR1;
                                bv.SDSF_PARENT = vt.SdefC.W == 0f;
                            }
                            // The clone takes the weights of the converted vertex, so
                            // GetSkinnedPosition sees the same weights as the mesh.
                            bv.BoneWeights[0] = vt.Weight0;
                            bv.BoneWeights[1] = vt.Weight1;
                            bv.BoneWeights[2] = vt.Weight2;
                        }
                        nom[k]++;
                    }
                    else flist[k].Add(vidx[faces[i * 3 + j], k] - 1);
                }
                // One attribute per triangle, the material index. AttributeList holds each
                // material the palette draws, once.
                alist[k].Add(flnom);
                if (!modelfile.Palettes[k].AttributeList.Contains(flnom))
                    modelfile.Palettes[k].AttributeList.Add(flnom);
            }
            // Vertex and UV morph offsets are split per palette and reindexed to palette-local
            // vertices. An offset on a vertex shared by two palettes is cloned into both.
            for (int i = 0; i < modelfile.Morphs.Length; i++)
            {
                if (modelfile.Morphs[i].MorphType == MorphType.Vertex || modelfile.Morphs[i].MorphType == MorphType.UV ||
                    modelfile.Morphs[i].MorphType == MorphType.UV1 || modelfile.Morphs[i].MorphType == MorphType.UV2 ||
                    modelfile.Morphs[i].MorphType == MorphType.UV3 || modelfile.Morphs[i].MorphType == MorphType.UV4)
                {
                    for (int j = 0; j < modelfile.Palettes.Length; j++)
                    {
                        modelfile.Morphs[i].PaletteOffsets.Add(new List<PmxMorphOffset>());
                    }
                    for (int j = 0; j < modelfile.Morphs[i].Offsets.Length; j++)
                    {
                        for (int k = 0; k < modelfile.Palettes.Length; k++)
                        {
                            if (vidx[modelfile.Morphs[i].Offsets[j].Index, k] > 0)
                            {
                                PmxMorphOffset of = modelfile.Morphs[i].Offsets[j].Clone();
                                of.Index = (int)vidx[of.Index, k] - 1;
                                modelfile.Morphs[i].PaletteOffsets[k].Add(of);
                            }
                        }
                    }
                }
            }

            // Builds, per palette, the base copies of morphable vertices (PaletteVerticies), a
            // working copy (TempMorphVerticies) and the index map used by Morphing.
            if (modelfile.MorphBase != null)
            {
                modelfile.MorphBase.TempMorphVerticies = new List<PmxMorphVertex>[modelfile.Palettes.Length];
                for (int i = 0; i < modelfile.Palettes.Length; i++)
                {
                    modelfile.MorphBase.PaletteVIndicies.Add(new Dictionary<int, int>());
                    modelfile.MorphBase.PaletteVerticies.Add(new List<PmxMorphVertex>());
                    modelfile.MorphBase.TempMorphVerticies[i] = new List<PmxMorphVertex>();
                }
                foreach (int key in modelfile.MorphBase.Vertices.Keys)
                {
                    for (int i = 0; i < modelfile.Palettes.Length; i++)
                    {
                        if (vidx[key, i] > 0)
                        {
                            // The working copy starts with a non-negative Index, so the first
                            // Morphing call that reaches the write-back writes every morphable
                            // vertex once.
                            PmxMorphVertex vt = new PmxMorphVertex((int)vidx[key, i] - 1, modelfile.MorphBase.Vertices[key]);
                            vt.Vertex = vlist[i][(int)vidx[key, i] - 1];
                            modelfile.MorphBase.PaletteVIndicies[i].Add((int)vidx[key, i] - 1, modelfile.MorphBase.PaletteVerticies[i].Count);
                            modelfile.MorphBase.PaletteVerticies[i].Add(vt);
                            modelfile.MorphBase.TempMorphVerticies[i].Add(vt);
                        }
                    }
                }
            }

            modelfile.BoneMorphList = new List<int>();
            for (int i = 0; i < modelfile.Morphs.Length; i++)
            {
                if (modelfile.Morphs[i].MorphType == MorphType.Bone)
                {
                    modelfile.BoneMorphList.Add(i);
                }
            }

            for (int i = 0; i < modelfile.Palettes.Length; i++)
            {
                if (flist[i].Count > 0)
                {
                    bool _32BitFlg = false;
                    MeshFlags flags = MeshFlags.Managed;
                    // 16-bit indices are used unless there are more than 65,535 index entries.
                    // Example: 70,000 entries switch to 32-bit indices.
                    if (flist[i].Count > ushort.MaxValue)
                    {
                        _32BitFlg = true;
                        flags |= MeshFlags.Use32Bit;
                    }

                    // Face count is the index count divided by 3.
                    Mesh Mesh = new Mesh(device, flist[i].Count / 3, vlist[i].Count, flags, PmxFVF);
                    if (_32BitFlg)
                    {
                        using (DataStream dstream = Mesh.LockIndexBuffer(LockFlags.None))
                        {
                            dstream.WriteRange(flist[i].ToArray());
                            Mesh.UnlockIndexBuffer();
                        }
                    }
                    else
                    {
                        using (DataStream dstream = Mesh.LockIndexBuffer(LockFlags.None))
                        {
                            for (int j = 0; j < flist[i].Count; j++) dstream.Write<ushort>((ushort)flist[i][j]);
                            Mesh.UnlockIndexBuffer();
                        }
                    }
                    

                    using (DataStream dstream = Mesh.LockVertexBuffer(LockFlags.None))
                    {
                        dstream.WriteRange(vlist[i].ToArray());
                        Mesh.UnlockVertexBuffer();
                    }
                    using (DataStream dstream = Mesh.LockAttributeBuffer(LockFlags.None))
                    {
                        dstream.WriteRange(alist[i].ToArray());
                        Mesh.UnlockAttributeBuffer();
                    }
                    // Adjacency is built with float.Epsilon tolerance, so only vertices with
                    // identical positions count as shared.
                    Mesh.GenerateAdjacency(float.Epsilon);
                    modelfile.Palettes[i].Mesh = Mesh;
                    modelfile.Palettes[i].Use32Bit = _32BitFlg;
                }
            }

            // Builds the simulation mesh for each soft body from its material's faces, merging
            // vertices by exact position.
            if (modelfile.SoftBodies != null)
            {
                for (int i = 0; i < modelfile.SoftBodies.Length; i++)
                {
                    PmxMeshContainer sb = new PmxMeshContainer(0);
                    modelfile.SoftBodies[i].Palette = sb;
                    tmpmat = modelfile.Materials[modelfile.SoftBodies[i].MaterialIndex];
                    sb.Vertices = new List<PmxAnalyzableVertex>();
                    sb.Indices = new List<int>(tmpmat.FaceCount * 3);
                    sb.VertexDic = new int[tmpmat.FaceCount * 3];
                    Dictionary<int, int> vertexDic = new Dictionary<int, int>();
                    int fidx = 0;
                    // Sums the FaceCount values of earlier materials to find where this material's
                    // indices start.
                    for (int j = 0; j < modelfile.SoftBodies[i].MaterialIndex; j++)
                    {
                        fidx += modelfile.Materials[j].FaceCount;
                    }
                    for (int j = 0; j < tmpmat.FaceCount; j++)
                    {
                        // Vertices are merged by exact float equality of position, so seam copies
                        // with the same position become one node. Only the first original vertex
                        // at each position is recorded in vertexDic.
                        idx = sb.Vertices.FindIndex(v => v.Position.X == verticies[faces[fidx + j]].Position.X &&
                            v.Position.Y == verticies[faces[fidx + j]].Position.Y &&
                            v.Position.Z == verticies[faces[fidx + j]].Position.Z);
                        if (idx < 0)
                        {
                            sb.Vertices.Add(verticies[faces[fidx + j]]);
                            idx = sb.Vertices.Count - 1;
                            vertexDic.Add(faces[fidx + j], idx);
                        }
                        sb.Indices.Add(idx);
                        // VertexDic keeps, per index of the material, the original vertex index.
                        sb.VertexDic[j] = faces[fidx + j];
                    }
                    // Pins and anchors are remapped to merged node indices; a vertex not found in
                    // vertexDic gets -1.
                    for (int j = 0; j < modelfile.SoftBodies[i].Pins.Length; j++)
                    {
                        if (vertexDic.ContainsKey(modelfile.SoftBodies[i].Pins[j].RelatedVertexIndex))
                        {
                            modelfile.SoftBodies[i].Pins[j].RelatedVertexIndex = vertexDic[modelfile.SoftBodies[i].Pins[j].RelatedVertexIndex];
                        }
                        else modelfile.SoftBodies[i].Pins[j].RelatedVertexIndex = -1;
                    }
                    for (int j = 0; j < modelfile.SoftBodies[i].Anchors.Length; j++)
                    {
                        if (vertexDic.ContainsKey(modelfile.SoftBodies[i].Anchors[j].RelatedVertexIndex))
                        {
                            modelfile.SoftBodies[i].Anchors[j].RelatedVertexIndex = vertexDic[modelfile.SoftBodies[i].Anchors[j].RelatedVertexIndex];
                        }
                        else modelfile.SoftBodies[i].Anchors[j].RelatedVertexIndex = -1;
                    }
                    // Each soft-body palette vertex is tied to the merged node with the same
                    // position. A later soft body overwrites the entries it can match.
                    for (idx = 0; idx < modelfile.Palettes.Length; idx++)
                    {
                        if (modelfile.Palettes[idx].IsSoftBody)
                        {
                            modelfile.Palettes[idx].SoftBodyVertices = new SoftBodyVertex[vlist[idx].Count];
                            for (int j = 0; j < vlist[idx].Count; j++)
                            {
                                int rt = sb.Vertices.FindIndex(v =>
                                {
                                    if (v.Position.X == vlist[idx][j].Position.X &&
                                    v.Position.Y == vlist[idx][j].Position.Y &&
                                    v.Position.Z == vlist[idx][j].Position.Z) return true;
                                    return false;
                                });
                                if (rt >= 0) modelfile.Palettes[idx].SoftBodyVertices[j] = new SoftBodyVertex(i, rt);
                            }
                        }
                    }
                }
            }
            // rmin starts at float.MaxValue, so the first vertex sets it.
            Vector3 rmax = new Vector3(0, 0, 0);
            Vector3 rmin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            float rad = 0;
            for (int i = 0; i < verticies.Length; i++)
            {
                rmax = new Vector3(Math.Max(rmax.X, verticies[i].Position.X),
                    Math.Max(rmax.Y, verticies[i].Position.Y),
                    Math.Max(rmax.Z, verticies[i].Position.Z));
                rmin = new Vector3(Math.Min(rmin.X, verticies[i].Position.X),
                    Math.Min(rmin.Y, verticies[i].Position.Y),
                    Math.Min(rmin.Z, verticies[i].Position.Z));
            }
            Vector3 center = (rmax + rmin) * 0.5f;
            for (int i = 0; i < verticies.Length; i++)
            {
                // Squared distances are compared and only the largest has its square root taken.
                // Example: center (3,0,0) and farthest vertex (6,4,0) give 25, so the radius is 5.
                float nrad = (verticies[i].Position - center).LengthSquared();
                if (rad < nrad) rad = nrad;
            }

            modelfile.BoundingSphere.Center = center;
            modelfile.BoundingSphere.Radius = (float)Math.Sqrt(rad);

            if (modelfile.Textures != null)
            {
                modelfile.TextureToonColors = new Color4[modelfile.Textures.Length];
                for (int i = 0; i < modelfile.Textures.Length; i++)
                {
                    if (modelfile.Textures[i] != null && !modelfile.Textures[i].Disposed)
                    {
                        // A managed copy is loaded so its pixels can be read, then disposed by the
                        // using block.
                        Texture ct = LoadTextureFromFile(device, modelfile.FileName, modelfile.ModelFileName, modelfile.TextureFileNames[i], true);
                        if (ct != null)
                        {
                            using (ct)
                            {
                                var ss = ct.GetLevelDescription(0);
                                using (DataStream ds = Texture.ToStream(ct, ImageFileFormat.Bmp))
                                {
                                    Bitmap map = new Bitmap(ds);
                                    // Bitmap rows run top to bottom, so (0, Height - 1) is the
                                    // bottom-left pixel. Its channels are scaled from 0..255 to
                                    // 0..1.
                                    Color co = map.GetPixel(0, map.Height - 1);
                                    modelfile.TextureToonColors[i] = new Color4(co.A / 255f, co.R / 255f, co.G / 255f, co.B / 255f);
                                    ds.Close();
                                    map.Dispose();
                                }
                                ct.UnlockRectangle(0);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < modelfile.Materials.Length; i++)
            {
                tmpmat = modelfile.Materials[i];
                // Shared toon indices 0 through 9 are accepted as is; any other toon index must
                // name a loaded texture.
                tmpmat.UseToon = tmpmat.ToonIndex >= 0 && ((tmpmat.CommonToon && tmpmat.ToonIndex < 10) ||
                    (!tmpmat.CommonToon && tmpmat.ToonIndex < modelfile.Textures.Length && modelfile.Textures[tmpmat.ToonIndex] != null));
                // Texture and sphere flags require a loaded texture at the index, and the sphere
                // also needs the Adding or Multiple mode.
                tmpmat.UseTexture = tmpmat.TextureIndex >= 0 && tmpmat.TextureIndex < modelfile.Textures.Length && modelfile.Textures[tmpmat.TextureIndex] != null;
                tmpmat.UseSphere = tmpmat.SphereTextureIndex >= 0 && tmpmat.SphereTextureIndex < modelfile.Textures.Length && modelfile.Textures[tmpmat.SphereTextureIndex] != null
                    && (tmpmat.SphereMode == SphereType.Adding || tmpmat.SphereMode == SphereType.Multiple);
            }
            // OriginalMaterials holds clones taken after the flags above, so they include UseToon,
            // UseTexture and UseSphere.
            modelfile.OriginalMaterials = new PmxMaterial[modelfile.Materials.Length];
            for (int i = 0; i < modelfile.Materials.Length; i++)
            {
                modelfile.OriginalMaterials[i] = modelfile.Materials[i].Clone();
            }
            modelfile.SetTextureWatcher();

            // RelatedList's order is what UpdateRelatedMatrices pairs with property.relatedList.
            modelfile.RelatedList = new List<PmxBone>();
            if (modelfile.RootFrameIndex >= 0) modelfile.RelatedList.Add(modelfile.Bones[modelfile.RootFrameIndex]);
            else modelfile.RelatedList.Add(null);
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                if ((modelfile.Bones[i].BoneFlags & BoneType.ParentTransform) > 0)
                {
                    modelfile.RelatedList.Add(modelfile.Bones[i]);
                }
            }

            modelfile.HasRightHandWKBone = false;
            if (modelfile.FrameDic.ContainsKey("右肩") && modelfile.FrameDic.ContainsKey("右腕") &&
                modelfile.FrameDic.ContainsKey("右ひじ") && modelfile.FrameDic.ContainsKey("右手首"))
            {
                // Walks up from the wrist's parent, checking that the elbow, arm and shoulder
                // appear in that order among its ancestors; other bones may sit between them.
                PmxFrame f = modelfile.FrameDic["右手首"].ParentFrame;
                while (f != null && f.Bone.Name != "右ひじ") f = f.ParentFrame;
                if (f != null)
                {
                    while (f != null && f.Bone.Name != "右腕") f = f.ParentFrame;
                    if (f != null)
                    {
                        while (f != null && f.Bone.Name != "右肩") f = f.ParentFrame;
                        if (f != null)
                        {
                            modelfile.HasRightHandWKBone = true;
                            modelfile.RightHandWKList = new List<WellKnownBoneData>(4);
                            // Entry 0 is the chain end with no limits; the other entries carry two
                            // fixed limit vectors each.
                            modelfile.RightHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右手首"], false, Vector3.Zero, Vector3.Zero));
                            modelfile.RightHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右ひじ"], true, new Vector3(-5, -2, -30), new Vector3(170, 2, 30)));
                            modelfile.RightHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右腕"], true, new Vector3(-20, -89, -85), new Vector3(160, 89, 5)));
                            modelfile.RightHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右肩"], true, new Vector3(-5, -5, -45), new Vector3(5, 5, 10)));
                        }
                    }
                }
            }
            modelfile.HasLeftHandWKBone = false;
            if (modelfile.FrameDic.ContainsKey("左肩") && modelfile.FrameDic.ContainsKey("左腕") &&
                modelfile.FrameDic.ContainsKey("左ひじ") && modelfile.FrameDic.ContainsKey("左手首"))
            {
                PmxFrame f = modelfile.FrameDic["左手首"].ParentFrame;
                while (f != null && f.Bone.Name != "左ひじ") f = f.ParentFrame;
                if (f != null)
                {
                    while (f != null && f.Bone.Name != "左腕") f = f.ParentFrame;
                    if (f != null)
                    {
                        while (f != null && f.Bone.Name != "左肩") f = f.ParentFrame;
                        if (f != null)
                        {
                            modelfile.HasLeftHandWKBone = true;
                            modelfile.LeftHandWKList = new List<WellKnownBoneData>(4);
                            modelfile.LeftHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["左手首"], false, Vector3.Zero, Vector3.Zero));
                            modelfile.LeftHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["左ひじ"], true, new Vector3(-5, -2, -30), new Vector3(170, 2, 30)));
                            modelfile.LeftHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["左腕"], true, new Vector3(-20, -89, -5), new Vector3(160, 89, 85)));
                            modelfile.LeftHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["左肩"], true, new Vector3(-5, -5, -10), new Vector3(5, 5, 45)));
                        }
                    }
                }
            }

            // Built from the right-arm chain plus the named center bone; it matches the right-hand
            // list except for the narrower middle component of the elbow limits.
            modelfile.HasFixedRightWKBone = false;
            if (modelfile.HasRightHandWKBone && modelfile.FrameDic.ContainsKey("センター"))
            {
                modelfile.HasFixedRightWKBone = true;
                modelfile.FixedRightWKList = new List<WellKnownBoneData>(4);
                modelfile.FixedRightWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右手首"], false, Vector3.Zero, Vector3.Zero));
                modelfile.FixedRightWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右ひじ"], true, new Vector3(-5, -0.1f, -30), new Vector3(170, 0.1f, 30)));
                modelfile.FixedRightWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右腕"], true, new Vector3(-20, -89, -85), new Vector3(160, 89, 5)));
                modelfile.FixedRightWKList.Add(new WellKnownBoneData(modelfile.FrameDic["右肩"], true, new Vector3(-5, -5, -45), new Vector3(5, 5, 10)));
            }

            modelfile.HasBodyWKBone = false;
            if (modelfile.FrameDic.ContainsKey("頭") &&
                modelfile.FrameDic.ContainsKey("首") && modelfile.FrameDic.ContainsKey("上半身"))
            {
                // Tries the chain head, neck, upper body 2, upper body; when the middle bone is
                // not an ancestor, it falls back to head, neck, upper body with wider limits on
                // the last entry.
                PmxFrame f = modelfile.FrameDic["頭"].ParentFrame;
                while (f != null && f.Bone.Name != "首") f = f.ParentFrame;
                if (f != null)
                {
                    while (f != null && f.Bone.Name != "上半身2") f = f.ParentFrame;
                    if (f != null)
                    {
                        while (f != null && f.Bone.Name != "上半身") f = f.ParentFrame;
                        if (f != null)
                        {
                            modelfile.HasBodyWKBone = true;
                            modelfile.BodyHandWKList = new List<WellKnownBoneData>(4);
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["頭"], false, Vector3.Zero, Vector3.Zero));
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["首"], true, new Vector3(-10, -5, -10), new Vector3(10, 5, 10)));
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["上半身2"], true, new Vector3(-15, -10, -5), new Vector3(40, 10, 10)));
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["上半身"], true, new Vector3(-15, -10, -10), new Vector3(40, 10, 10)));
                        }
                    }
                    else
                    {
                        f = modelfile.FrameDic["首"].ParentFrame;
                        while (f != null && f.Bone.Name != "上半身") f = f.ParentFrame;
                        if (f != null)
                        {
                            modelfile.HasBodyWKBone = true;
                            modelfile.BodyHandWKList = new List<WellKnownBoneData>(4);
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["頭"], false, Vector3.Zero, Vector3.Zero));
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["首"], true, new Vector3(-10, -5, -10), new Vector3(10, 5, 10)));
                            modelfile.BodyHandWKList.Add(new WellKnownBoneData(modelfile.FrameDic["上半身"], true, new Vector3(-30, -20, -20), new Vector3(80, 20, 20)));
                        }
                    }
                }
            }

            // Finger data is built only when all fourteen named bones for that side are present.
            modelfile.HasRightFingersWKBone = false;
            if (modelfile.FrameDic.ContainsKey("右親指１") && modelfile.FrameDic.ContainsKey("右親指２") &&
                modelfile.FrameDic.ContainsKey("右人指１") && modelfile.FrameDic.ContainsKey("右人指２") &&
                modelfile.FrameDic.ContainsKey("右人指３") && modelfile.FrameDic.ContainsKey("右中指１") &&
                modelfile.FrameDic.ContainsKey("右中指２") && modelfile.FrameDic.ContainsKey("右中指３") &&
                modelfile.FrameDic.ContainsKey("右薬指１") && modelfile.FrameDic.ContainsKey("右薬指２") &&
                modelfile.FrameDic.ContainsKey("右薬指３") && modelfile.FrameDic.ContainsKey("右小指１") &&
                modelfile.FrameDic.ContainsKey("右小指２") && modelfile.FrameDic.ContainsKey("右小指３"))
            {
                modelfile.RightFingersWKList = new WellKnownFingerData(modelfile, true);
                modelfile.HasRightFingersWKBone = true;
            }

            modelfile.HasLeftFingersWKBone = false;
            if (modelfile.FrameDic.ContainsKey("左親指１") && modelfile.FrameDic.ContainsKey("左親指２") &&
                modelfile.FrameDic.ContainsKey("左人指１") && modelfile.FrameDic.ContainsKey("左人指２") &&
                modelfile.FrameDic.ContainsKey("左人指３") && modelfile.FrameDic.ContainsKey("左中指１") &&
                modelfile.FrameDic.ContainsKey("左中指２") && modelfile.FrameDic.ContainsKey("左中指３") &&
                modelfile.FrameDic.ContainsKey("左薬指１") && modelfile.FrameDic.ContainsKey("左薬指２") &&
                modelfile.FrameDic.ContainsKey("左薬指３") && modelfile.FrameDic.ContainsKey("左小指１") &&
                modelfile.FrameDic.ContainsKey("左小指２") && modelfile.FrameDic.ContainsKey("左小指３"))
            {
                modelfile.LeftFingersWKList = new WellKnownFingerData(modelfile, false);
                modelfile.HasLeftFingersWKBone = true;
            }

            // Recounted from the meshes, so vertices copied into several palettes count once per
            // palette.
            modelfile.VertexCount = 0;
            for (int i = 0; i < modelfile.Palettes.Length; i++)
            {
                if (modelfile.Palettes[i].Mesh != null)
                {
                    modelfile.VertexCount += modelfile.Palettes[i].Mesh.VertexCount;
                }
            }
            verticies = null;
        }

        /// <summary>
        /// One watcher per texture, null where the texture file was not found on disk.
        /// </summary>
        public FileSystemWatcher[] textureWatcher;
        /// <summary>
        /// Watches each texture file next to the model for writes. Only the texture file's own
        /// folder and name are watched.
        /// </summary>
        public void SetTextureWatcher()
        {
            if (Textures != null)
            {
                textureWatcher = new FileSystemWatcher[Textures.Length];
                for (int i = 0; i < textureWatcher.Length; i++)
                {
                    // The path is built from the model's folder and the stored name, so textures
                    // inside an archive usually have no file here and get no watcher.
                    string path = Path.GetDirectoryName(FileName) + "\\" + TextureFileNames[i];
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        textureWatcher[i] = new FileSystemWatcher();
                        textureWatcher[i].NotifyFilter = NotifyFilters.LastWrite;
                        textureWatcher[i].Path = Path.GetDirectoryName(path);
                        textureWatcher[i].Filter = Path.GetFileName(path);
                        textureWatcher[i].Changed += ModelFile_Changed;
                        textureWatcher[i].EnableRaisingEvents = true;
                    }
                }
            }
        }

        /// <summary>
        /// Index of the texture whose file changed, or -1. Set by the watcher callback and consumed
        /// by TextureUpdate.
        /// </summary>
        public int textureUpdatedIndex = -1;
        /// <summary>
        /// FileSystemWatcher raises this on a worker thread, so it only records the index and
        /// leaves the event to TextureUpdate. The first texture whose path matches wins.
        /// </summary>
        private void ModelFile_Changed(object sender, FileSystemEventArgs e)
        {
            textureUpdatedIndex = -1;
            for (int i = 0; i < TextureFileNames.Length; i++)
            {
                if (Path.GetDirectoryName(FileName) + "\\" + TextureFileNames[i] == e.FullPath)
                {
                    textureUpdatedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Raises TextureChanged for the recorded index and clears it. Two changes before one call
        /// report only the later one.
        /// </summary>
        public virtual void TextureUpdate()
        {
            if (textureUpdatedIndex >= 0 && textureUpdatedIndex < Textures.Length)
            {
                if (TextureChanged != null) TextureChanged(this, textureUpdatedIndex);
            }
            textureUpdatedIndex = -1;
        }

        public event TextureWatcherHandler TextureChanged;
        public virtual void InitializeModel()
        {

        }

        /// <summary>
        /// Reloads every texture from disk or archive. A Direct3D load error leaves that slot null
        /// instead of aborting the loop. With updateToonColor, toon colors are read again from a
        /// managed copy by locking its bottom-left texel.
        /// </summary>
        public virtual void RefreshTextures(Device device, bool updateToonColor)
        {
            if (Textures != null)
            {
                for (int i = 0; i < Textures.Length; i++)
                {
                    // The old texture is disposed before reloading, so the slot is never left
                    // holding a disposed texture.
                    if (Textures[i] != null && !Textures[i].Disposed) Textures[i].Dispose();
                    try
                    {
                        Textures[i] = LoadTextureFromFile(device, FileName, ModelFileName, TextureFileNames[i]);
                    }
                    catch (Direct3D9Exception)
                    {
                        Textures[i] = null;
                    }
                }
                if (updateToonColor && TextureToonColors != null)
                {
                    byte[] col = new byte[4];
                    TextureToonColors = new Color4[Textures.Length];
                    for (int i = 0; i < Textures.Length; i++)
                    {
                        if (Textures[i] != null && !Textures[i].Disposed && File.Exists(Path.Combine(Path.GetDirectoryName(FileName), TextureFileNames[i])))
                        {
                            Texture ct = LoadTextureFromFile(device, FileName, ModelFileName, TextureFileNames[i], true);
                            if (ct != null)
                            {
                                using (ct)
                                {
                                    var ss = ct.GetLevelDescription(0);
                                    // Locks a 1x1 rectangle at x 0 on the last row and reads 4
                                    // bytes; colors are only updated when all 4 bytes were read.
                                    if (ct.LockRectangle(0, new Rectangle(0, ss.Height - 1, 1, 1), LockFlags.ReadOnly).Data.Read(col, 0, 4) == 4)
                                    {
                                        // Bytes are passed in reverse memory order as alpha, red,
                                        // green, blue: the fourth byte becomes alpha and the first
                                        // becomes blue.
                                        TextureToonColors[i] = new Color4(col[3] / 255f, col[2] / 255f, col[1] / 255f, col[0] / 255f);
                                    }
                                    ct.UnlockRectangle(0);
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual void InitializeRightLegIkDefaultMatrix()
        {

        }

        public virtual void InitializeLeftLegIkDefaultMatrix()
        {

        }

        /// <summary>
        /// Creates the Bullet bodies, joints and soft bodies for this model at the current scale,
        /// or sets DisabledPhysicsFromSize and returns early. Joint frames are computed from the
        /// bodies' initial world transforms, so bodies must exist before joints. The history queues
        /// are created last and sized to the body count.
        /// </summary>
        public void InitializePhysics(PhysicsContext physics)
        {
            RigidTree = new RigidNode(-1);
            DisabledPhysicsFromSize = false;
            // Size checks run only when scale is below 1. The first body that fails disables
            // physics for the whole model.
            if (RigidBodies != null && scale < 1f)
            {
                for (int i = 0; i < RigidBodies.Length; i++)
                {
                    // Example: at scale 0.5 a box of (0.06, 0.1, 0.1) passes this test, because
                    // 0.05 is not below 0.05, but fails the box test below since 0.03 < 0.035.
                    if (RigidBodies[i].Size.X * scale < 0.05 && RigidBodies[i].Size.Y * scale < 0.05 && RigidBodies[i].Size.Z * scale < 0.05)
                    {
                        DisabledPhysicsFromSize = true;
                        return;
                    }

                    switch (RigidBodies[i].FigureType)
                    {
                        case RigidFigureType.Box:
                            if (RigidBodies[i].Size.X * scale < 0.035
                                || RigidBodies[i].Size.Y * scale < 0.035
                                || RigidBodies[i].Size.Z * scale < 0.035)
                            {
                                DisabledPhysicsFromSize = true;
                                return;
                            }
                            break;
                        case RigidFigureType.Capsule:
                            if (RigidBodies[i].Size.X * scale < 0.02
                                || RigidBodies[i].Size.Y * scale < 0.035)
                            {
                                DisabledPhysicsFromSize = true;
                                return;
                            }
                            break;
                        case RigidFigureType.Sphere:
                            if (RigidBodies[i].Size.X * scale < 0.02)
                            {
                                DisabledPhysicsFromSize = true;
                                return;
                            }
                            break;
                    }
                }
            }
            if (RigidBodies == null)
            {
                physicsRigidbodies = new RigidBody[] { };
            }
            else
            {
                physicsRigidbodies = new RigidBody[RigidBodies.Length];
                for (int i = 0; i < RigidBodies.Length; i++)
                {
                    // A body without a bone is attached to the root frame and flagged, so its pose
                    // is never copied back to a bone.
                    if (RigidBodies[i].RelatedBoneIndex >= 0)
                    {
                        physicsRigidbodies[i] = physics.AddRigid(FrameList[RigidBodies[i].RelatedBoneIndex], RigidBodies[i], scale);
                    }
                    else
                    {
                        RigidBodies[i].RelatedBoneIndex = RootFrameIndex;
                        RigidBodies[i].NoRelatedBone = true;
                        physicsRigidbodies[i] = physics.AddRigid(FrameList[RigidBodies[i].RelatedBoneIndex], RigidBodies[i], scale);
                    }
                    // Initial world pose: undo the scale, undo the body's bone-local offset, move
                    // to the bone's rest position, then apply the bone's combined matrix.
                    physicsRigidbodies[i].WorldTransform =
                        Matrix.Scaling(1f / scale, 1f / scale, 1f / scale) *
                        Matrix.Invert(RigidBodies[i].BoneLocalPosition) *
                        Matrix.Translation(Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                        FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix;
                }
                physicsConstraints = new List<TypedConstraint>();
                for (int i = 0; i < Joints.Length; i++)
                {
                    Joints[i].Constraint = null;
                    TypedConstraint tc;
                    // Every joint type below skips joints whose rigid indices are out of range,
                    // leaving their Constraint null.
                    switch (Joints[i].Type)
                    {
                        case JointType.Spring6DOF:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            // Rotation from yaw Y, pitch X and roll Z, in that argument order.
                            Matrix jr = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            // Frame in A: the joint's rotation and position carried by the bone
                            // matrix of A, then expressed in A's local space through the inverse
                            // of A's world transform; frame in B is built the same way.
                            Matrix mat2A = jr * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform);
                            Matrix mat2B = jr * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform);
                            Joints[i].JointRotate = jr;
                            Joints[i].FrameInA = mat2A;
                            Joints[i].FrameInB = mat2B;
                            // RigidDistance is the rest distance from joint to A plus joint to B,
                            // scaled. The separation checks later compare live distances against
                            // it.
                            Vector3 jpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 jpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((jpAA - Joints[i].Position).Length() + (jpAB - Joints[i].Position).Length()) * scale;

                            // If A is static, B is marked as rooted on a static body; otherwise a
                            // static B marks A.
                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new Generic6DofSpringConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], mat2A, mat2B, true);
                            // Linear springs 0 to 2 are enabled only on axes with non-zero
                            // stiffness; angular springs 3 to 5 are always enabled with the given
                            // stiffness.
                            if (Joints[i].LinearStiffness.X != 0f)
                            {
                                (tc as Generic6DofSpringConstraint).SetStiffness(0, Joints[i].LinearStiffness.X);
                                (tc as Generic6DofSpringConstraint).EnableSpring(0, true);
                            }
                            else
                                (tc as Generic6DofSpringConstraint).EnableSpring(0, false);
                            if (Joints[i].LinearStiffness.Y != 0f)
                            {
                                (tc as Generic6DofSpringConstraint).SetStiffness(1, Joints[i].LinearStiffness.Y);
                                (tc as Generic6DofSpringConstraint).EnableSpring(1, true);
                            }
                            else
                                (tc as Generic6DofSpringConstraint).EnableSpring(1, false);
                            if (Joints[i].LinearStiffness.Z != 0f)
                            {
                                (tc as Generic6DofSpringConstraint).SetStiffness(2, Joints[i].LinearStiffness.Z);
                                (tc as Generic6DofSpringConstraint).EnableSpring(2, true);
                            }
                            else
                                (tc as Generic6DofSpringConstraint).EnableSpring(2, false);
                            (tc as Generic6DofSpringConstraint).SetStiffness(3, Joints[i].AngularStiffness.X);
                            (tc as Generic6DofSpringConstraint).EnableSpring(3, true);
                            (tc as Generic6DofSpringConstraint).SetStiffness(4, Joints[i].AngularStiffness.Y);
                            (tc as Generic6DofSpringConstraint).EnableSpring(4, true);
                            (tc as Generic6DofSpringConstraint).SetStiffness(5, Joints[i].AngularStiffness.Z);
                            (tc as Generic6DofSpringConstraint).EnableSpring(5, true);
                            (tc as Generic6DofSpringConstraint).LinearLowerLimit = Joints[i].LinearLowerLimit;
                            (tc as Generic6DofSpringConstraint).LinearUpperLimit = Joints[i].LinearUpperLimit;
                            (tc as Generic6DofSpringConstraint).AngularLowerLimit = Joints[i].AngularLowerLimit;
                            (tc as Generic6DofSpringConstraint).AngularUpperLimit = Joints[i].AngularUpperLimit;
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);
                            
                            break;
                        // Plain 6DOF joint: the same frames as the spring joint, with limits only.
                        case JointType.SixDOF:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            Matrix jrx = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            Matrix xmat2A = jrx * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform);
                            Matrix xmat2B = jrx * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform);
                            Joints[i].JointRotate = jrx;
                            Joints[i].FrameInA = xmat2A;
                            Joints[i].FrameInB = xmat2B;
                            Vector3 xjpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 xjpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((xjpAA - Joints[i].Position).Length() + (xjpAB - Joints[i].Position).Length()) * scale;

                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new Generic6DofConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], xmat2A, xmat2B, true);
                            (tc as Generic6DofConstraint).LinearLowerLimit = Joints[i].LinearLowerLimit;
                            (tc as Generic6DofConstraint).LinearUpperLimit = Joints[i].LinearUpperLimit;
                            (tc as Generic6DofConstraint).AngularLowerLimit = Joints[i].AngularLowerLimit;
                            (tc as Generic6DofConstraint).AngularUpperLimit = Joints[i].AngularUpperLimit;
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);
                            break;
                        // Point-to-point joint: the joint position is expressed in each body's
                        // local space as a pivot, and rotation frames stay identity.
                        case JointType.P2P:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            Matrix jrp = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            Joints[i].JointRotate = jrp;
                            Joints[i].FrameInA = Matrix.Identity;
                            Joints[i].FrameInB = Matrix.Identity;
                            Vector3 pmat2A = Vector3.TransformCoordinate(Joints[i].Position, Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform));
                            Vector3 pmat2B = Vector3.TransformCoordinate(Joints[i].Position, Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform));
                            Vector3 pjpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 pjpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((pjpAA - Joints[i].Position).Length() + (pjpAB - Joints[i].Position).Length()) * scale;

                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new Point2PointConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], pmat2A, pmat2B);
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);

                            break;
                        // Cone-twist joint: fields are reused. SetLimit takes AngularLowerLimit Z,
                        // Y and X followed by LinearStiffness X and Y; damping comes from
                        // LinearLowerLimit.X and the fix threshold from LinearUpperLimit.X.
                        case JointType.ConeTwist:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            Matrix jrc = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            Matrix cmat2A = jrc * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform);
                            Matrix cmat2B = jrc * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform);
                            Joints[i].JointRotate = jrc;
                            Joints[i].FrameInA = cmat2A;
                            Joints[i].FrameInB = cmat2B;
                            Vector3 cjpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 cjpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((cjpAA - Joints[i].Position).Length() + (cjpAB - Joints[i].Position).Length()) * scale;

                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new ConeTwistConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], cmat2A, cmat2B);
                            (tc as ConeTwistConstraint).SetLimit(Joints[i].AngularLowerLimit.Z, Joints[i].AngularLowerLimit.Y, Joints[i].AngularLowerLimit.X,
                                Joints[i].LinearStiffness.X, Joints[i].LinearStiffness.Y);
                            (tc as ConeTwistConstraint).SetDamping(Joints[i].LinearLowerLimit.X);
                            (tc as ConeTwistConstraint).FixThresh = Joints[i].LinearUpperLimit.X;
                            (tc as ConeTwistConstraint).EnableMotor(Joints[i].LinearLowerLimit.Z == 1f);
                            // LinearLowerLimit.Z equal to 1 turns the motor on, with max impulse
                            // from AngularUpperLimit.Z and a target rotation built from
                            // AngularStiffness as yaw Y, pitch X, roll Z.
                            if (Joints[i].LinearLowerLimit.Z == 1f)
                            {
                                (tc as ConeTwistConstraint).SetMaxMotorImpulse(Joints[i].AngularUpperLimit.Z);
                                (tc as ConeTwistConstraint).SetMotorTargetInConstraintSpace(Quaternion.RotationYawPitchRoll(Joints[i].AngularStiffness.Y, Joints[i].AngularStiffness.X, Joints[i].AngularStiffness.Z));
                            }
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);

                            break;
                        // Slider joint: only the X components of the limits are used.
                        case JointType.Slider:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            Matrix jrs = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            Matrix smat2A = jrs * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform);
                            Matrix smat2B = jrs * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform);
                            Joints[i].JointRotate = jrs;
                            Joints[i].FrameInA = smat2A;
                            Joints[i].FrameInB = smat2B;
                            Vector3 sjpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 sjpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((sjpAA - Joints[i].Position).Length() + (sjpAB - Joints[i].Position).Length()) * scale;

                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new SliderConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], smat2A, smat2B, true);
                            (tc as SliderConstraint).LowerLinLimit = Joints[i].LinearLowerLimit.X;
                            (tc as SliderConstraint).UpperLinLimit = Joints[i].LinearUpperLimit.X;
                            (tc as SliderConstraint).LowerAngularLimit = Joints[i].AngularLowerLimit.X;
                            (tc as SliderConstraint).UpperAngularLimit = Joints[i].AngularUpperLimit.X;
                            (tc as SliderConstraint).PoweredLinMotor = Joints[i].LinearStiffness.X == 1;
                            // A stiffness X of exactly 1 turns a motor on; Y then gives the target
                            // velocity and Z the maximum force, for both the linear and the
                            // angular motor.
                            if (Joints[i].LinearStiffness.X == 1)
                            {
                                (tc as SliderConstraint).TargetLinMotorVelocity = Joints[i].LinearStiffness.Y;
                                (tc as SliderConstraint).MaxLinMotorForce = Joints[i].LinearStiffness.Z;
                            }
                            (tc as SliderConstraint).PoweredAngularMotor = Joints[i].AngularStiffness.X == 1;
                            if (Joints[i].AngularStiffness.X == 1)
                            {
                                (tc as SliderConstraint).TargetAngularMotorVelocity = Joints[i].AngularStiffness.Y;
                                (tc as SliderConstraint).MaxAngularMotorForce = Joints[i].AngularStiffness.Z;
                            }
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);

                            break;
                        // Hinge joint: limits from the X angular limits, with the three
                        // LinearStiffness values passed as the remaining SetLimit arguments.
                        case JointType.Hinge:
                            if (Joints[i].RigidA < 0 || Joints[i].RigidA >= RigidBodies.Length ||
                                Joints[i].RigidB < 0 || Joints[i].RigidB >= RigidBodies.Length) break;
                            Matrix jrh = Matrix.RotationYawPitchRoll(Joints[i].RotateRadian.Y, Joints[i].RotateRadian.X, Joints[i].RotateRadian.Z);
                            Matrix hmat2A = jrh * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidA].WorldTransform);
                            Matrix hmat2B = jrh * Matrix.Translation(Joints[i].Position) *
                                FrameList[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].CombinedMatrix * Matrix.Invert(physicsRigidbodies[Joints[i].RigidB].WorldTransform);
                            Joints[i].JointRotate = jrh;
                            Joints[i].FrameInA = hmat2A;
                            Joints[i].FrameInB = hmat2B;
                            Vector3 hjpAA = RigidBodies[Joints[i].RigidA].RelatedPosition + Bones[RigidBodies[Joints[i].RigidA].RelatedBoneIndex].Position;
                            Vector3 hjpAB = RigidBodies[Joints[i].RigidB].RelatedPosition + Bones[RigidBodies[Joints[i].RigidB].RelatedBoneIndex].Position;
                            Joints[i].RigidDistance = ((hjpAA - Joints[i].Position).Length() + (hjpAB - Joints[i].Position).Length()) * scale;

                            if (RigidBodies[Joints[i].RigidA].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidB].StaticBoneRoot = true;
                            else if (RigidBodies[Joints[i].RigidB].DynamicsType == DynamicsType.Static)
                                RigidBodies[Joints[i].RigidA].StaticBoneRoot = true;

                            tc = new HingeConstraint(physicsRigidbodies[Joints[i].RigidA], physicsRigidbodies[Joints[i].RigidB], hmat2A, hmat2B, true);
                            (tc as HingeConstraint).SetLimit(Joints[i].AngularLowerLimit.X, Joints[i].AngularUpperLimit.X, Joints[i].LinearStiffness.X,
                                Joints[i].LinearStiffness.Y, Joints[i].LinearStiffness.Z);
                            (tc as HingeConstraint).EnableMotor = Joints[i].AngularStiffness.X == 1;
                            // AngularStiffness.X equal to 1 enables the motor, with Y as the
                            // target velocity and Z as the maximum impulse.
                            if (Joints[i].AngularStiffness.X == 1)
                            {
                                (tc as HingeConstraint).EnableAngularMotor(true, Joints[i].AngularStiffness.Y, Joints[i].AngularStiffness.Z);
                            }
                            Joints[i].Constraint = tc;
                            physics.AddContraint(tc, false);
                            physicsConstraints.Add(tc);

                            break;
                    }
                }
                oldTransform = new Queue<Matrix>[physicsRigidbodies.Length];
                newTransform = new Matrix[physicsRigidbodies.Length];
                quatExp = new Queue<Quaternion>[physicsRigidbodies.Length];
                for (int i = 0; i < physicsRigidbodies.Length; i++)
                {
                    // The center of mass is placed at the initial world pose as well.
                    physicsRigidbodies[i].CenterOfMassTransform = physicsRigidbodies[i].WorldTransform;
                    // Dynamic and StaticDynamic bodies mark their bone as physics-driven, unless
                    // the body had no bone, and record which body drives it; UpdatePhysics(frame)
                    // reads both.
                    switch (RigidBodies[i].DynamicsType)
                    {
                        case DynamicsType.Dynamic:
                        case DynamicsType.StaticDynamic:
                            FrameList[RigidBodies[i].RelatedBoneIndex].PhysicsBone = !RigidBodies[i].NoRelatedBone;
                            FrameList[RigidBodies[i].RelatedBoneIndex].RelatedRigidBody = i;
                            break;
                    }
                    oldTransform[i] = new Queue<Matrix>();
                    quatExp[i] = new Queue<Quaternion>();
                }
            }
            if(SoftBodies == null || SoftBodies.Length == 0)
            {
                physicsSoftBodies = new BulletSharp.SoftBody.SoftBody[] { };
            }
            else
            {
                physicsSoftBodies = new BulletSharp.SoftBody.SoftBody[SoftBodies.Length];
                for (int i = 0; i < SoftBodies.Length; i++)
                {
                    // A soft body is kept only when the context returned one; otherwise its slot
                    // stays null.
                    var ms = physics.AddSoftBody(this, SoftBodies[i].Palette, SoftBodies[i], physicsRigidbodies);
                    if (ms != null && i < physicsSoftBodies.Length) physicsSoftBodies[i] = ms;
                }
            }
        }

        /// <summary>
        /// Builds RigidTree from joints. A body is a root when it is first seen as a joint's A and
        /// never later as a B; roots are then grown depth first through their joints, and roots
        /// that gain no children are dropped.
        /// </summary>
        private void CreateRigidTree()
        {
            Dictionary<int, bool> rootnodelist = new Dictionary<int, bool>();
            for (int i = 0; i < Joints.Length; i++)
            {
                if (!rootnodelist.ContainsKey(Joints[i].RigidA)) rootnodelist.Add(Joints[i].RigidA, true);
                // A B side only clears a body already recorded, so a body first seen as B and
                // later as A stays a root.
                if (rootnodelist.ContainsKey(Joints[i].RigidB)) rootnodelist[Joints[i].RigidB] = false;
            }
            Dictionary<int, bool> registList = new Dictionary<int, bool>();
            foreach (int key in rootnodelist.Keys)
            {
                if (rootnodelist[key]) { RigidTree.AddChild(key, -1); registList.Add(key, true); }
            }
            // Walking backwards lets RemoveChild drop childless roots without skipping entries.
            for (int i = RigidTree.Childs.Count - 1; i >= 0; i--)
            {
                CreateRigidTree(RigidTree.Childs[i], registList);
                if (RigidTree.Childs[i].Childs.Count == 0) RigidTree.RemoveChild(i);
            }
        }

        /// <summary>
        /// Adds every body reached through a joint from parentnode's body, depth first.
        /// registedlist stops a body from being added twice, so loops in the joint graph end.
        /// </summary>
        private void CreateRigidTree(RigidNode parentnode, Dictionary<int, bool> registedlist)
        {
            for (int i = 0; i < Joints.Length; i++)
            {
                if (parentnode.RigidBodyIndex == Joints[i].RigidA && Joints[i].RigidB >= 0 && Joints[i].RigidB < RigidBodies.Length && !registedlist.ContainsKey(Joints[i].RigidB))
                {
                    registedlist.Add(Joints[i].RigidB, true);
                    RigidNode newnode = parentnode.AddChild(Joints[i].RigidB, i);
                    CreateRigidTree(newnode, registedlist);
                }
            }
        }

        /// <summary>
        /// Starts from the grandchildren of the tree root and pulls each joint's B body back toward
        /// its A body when they drift apart.
        /// </summary>
        private void PreventSeparate()
        {
            for (int i = 0; i < RigidTree.Childs.Count; i++)
            {
                for (int j = 0; j < RigidTree.Childs[i].Childs.Count; j++)
                {
                    PreventSeparate(RigidTree.Childs[i].Childs[j]);
                }
            }
        }

        /// <summary>
        /// Uses the joint at index node.RigidBodyIndex. When the distance between the A and B body
        /// origins exceeds RigidDistance by more than 2, B moves by the excess toward A and loses
        /// its velocity and forces. Example: distance 7 and RigidDistance 4 give an excess of 3, so
        /// B moves 3 units toward A.
        /// </summary>
        private void PreventSeparate(RigidNode node)
        {
            Vector3 pv1 = new Vector3(physicsRigidbodies[Joints[node.RigidBodyIndex].RigidA].WorldTransform.M41,
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidA].WorldTransform.M42,
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidA].WorldTransform.M43);
            Vector3 pv2 = new Vector3(physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform.M41,
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform.M42,
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform.M43);
            Vector3.TransformCoordinate((Bones[RigidBodies[Joints[node.RigidBodyIndex].RigidB].RelatedBoneIndex].Position + RigidBodies[Joints[node.RigidBodyIndex].RigidB].RelatedPosition - Joints[node.RigidBodyIndex].Position),
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform);
            Vector3 novu1 = Vector3.Normalize(pv1 - pv2);
            float dif = (pv1 - pv2).Length();
            if (dif - Joints[node.RigidBodyIndex].RigidDistance > 2)
            {
                Matrix m = physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform;
                novu1 *= dif - Joints[node.RigidBodyIndex].RigidDistance;
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].WorldTransform = m *
                    Matrix.Translation(novu1);
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].LinearVelocity = Vector3.Zero;
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].AngularVelocity = Vector3.Zero;
                physicsRigidbodies[Joints[node.RigidBodyIndex].RigidB].ClearForces();
            }
            for (int i = 0; i < node.Childs.Count; i++)
            {
                PreventSeparate(node.Childs[i]);
            }
        }

        /// <summary>
        /// Prepares one physics step. Bone-driven bodies are set kinematic and moved to their
        /// bones, dynamic bodies have their current pose recorded, joints with a StaticDynamic body
        /// far beyond their rest distance are snapped back, and pinned soft-body nodes follow the
        /// skinned mesh.
        /// </summary>
        protected void UpdatePhysicsBefore(PhysicsContext physics, float elapsedTime)
        {            
            if (EnablePhysics && !DisabledPhysicsFromSize)
            {
                if(physicsRigidbodies != null && physicsRigidbodies.Length > 0)
                {
                    for (int i = 0; i < physicsRigidbodies.Length; i++)
                    {
                        // A frame with physics turned off keeps its body kinematic and bone-driven
                        // in the else branch, whatever its dynamics type.
                        if (FrameList[RigidBodies[i].RelatedBoneIndex].EnablePhysics)
                        {
                            Matrix TargetMatrix = physicsRigidbodies[i].MotionState.WorldTransform;
                            // A NaN in the last simulated pose is replaced with the oldest pose
                            // still queued.
                            if (float.IsNaN(TargetMatrix.M11) || float.IsNaN(TargetMatrix.M12) || float.IsNaN(TargetMatrix.M13) || float.IsNaN(TargetMatrix.M14) ||
                                    float.IsNaN(TargetMatrix.M21) || float.IsNaN(TargetMatrix.M22) || float.IsNaN(TargetMatrix.M23) || float.IsNaN(TargetMatrix.M24) ||
                                    float.IsNaN(TargetMatrix.M31) || float.IsNaN(TargetMatrix.M32) || float.IsNaN(TargetMatrix.M33) || float.IsNaN(TargetMatrix.M34) ||
                                    float.IsNaN(TargetMatrix.M34) || float.IsNaN(TargetMatrix.M41) || float.IsNaN(TargetMatrix.M42) || float.IsNaN(TargetMatrix.M43) || float.IsNaN(TargetMatrix.M44))
                            {
                                TargetMatrix = oldTransform[i].Dequeue();
                            }

                            switch (RigidBodies[i].DynamicsType)
                            {
                                // Static bodies follow their bone: the previous target is queued,
                                // the new one is computed from the bone, and velocities are zeroed
                                // so the solver does not carry motion over.
                                case DynamicsType.Static:
                                    oldTransform[i].Enqueue(newTransform[i]);
                                    newTransform[i] =
                                        Matrix.Scaling(1f/scale, 1f / scale, 1f / scale) *
                                        RigidBodies[i].InitialTransformMatrix *
                                        Matrix.Translation(Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                                        FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix;
                                    physicsRigidbodies[i].MotionState.WorldTransform = newTransform[i];
                                    physicsRigidbodies[i].LinearVelocity = Vector3.Zero;
                                    physicsRigidbodies[i].AngularVelocity = Vector3.Zero;
                                    break;
                                default:
                                    // Dynamic bodies leave kinematic mode and their current pose
                                    // and rotation are queued for recovery and smoothing.
                                    physicsRigidbodies[i].CollisionFlags &= ~CollisionFlags.KinematicObject;
                                    Matrix col = TargetMatrix;
                                    oldTransform[i].Enqueue(col);
                                    quatExp[i].Enqueue(Quaternion.RotationMatrix(col));
                                    if (quatExp[i].Count > SmoothingCount) quatExp[i].Dequeue();
                                    break;
                            }
                        }
                        else
                        {
                            physicsRigidbodies[i].CollisionFlags |= CollisionFlags.KinematicObject;
                            oldTransform[i].Enqueue(newTransform[i]);
                            newTransform[i] =
                                Matrix.Scaling(1f / scale, 1f / scale, 1f / scale) *
                                RigidBodies[i].InitialTransformMatrix *
                                Matrix.Translation(Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                                FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix;
                            physicsRigidbodies[i].MotionState.WorldTransform = newTransform[i];
                            physicsRigidbodies[i].LinearVelocity = Vector3.Zero;
                            physicsRigidbodies[i].AngularVelocity = Vector3.Zero;
                        }
                        // The transform history is trimmed to SmoothingCount entries, dropping the
                        // oldest.
                        if (oldTransform[i].Count > SmoothingCount) oldTransform[i].Dequeue();
                    }
                    for (int j = 0; j < Joints.Length; j++)
                    {
                        // Only joints with at least one StaticDynamic body are checked, and
                        // sliders are exempt.
                        if (Joints[j].RigidA >= 0 && Joints[j].RigidA < RigidBodies.Length && Joints[j].RigidB >= 0 && Joints[j].RigidB < RigidBodies.Length &&
                            (RigidBodies[Joints[j].RigidA].DynamicsType == DynamicsType.StaticDynamic || RigidBodies[Joints[j].RigidB].DynamicsType == DynamicsType.StaticDynamic))
                        {
                            Vector3 v1 = new Vector3(physicsRigidbodies[Joints[j].RigidA].WorldTransform.M41,
                                physicsRigidbodies[Joints[j].RigidA].WorldTransform.M42,
                                physicsRigidbodies[Joints[j].RigidA].WorldTransform.M43);
                            Vector3 v2 = new Vector3(physicsRigidbodies[Joints[j].RigidB].WorldTransform.M41,
                                physicsRigidbodies[Joints[j].RigidB].WorldTransform.M42,
                                physicsRigidbodies[Joints[j].RigidB].WorldTransform.M43);
                            Vector3 nov1 = Vector3.Normalize(v1 - v2);
                            float d = (v1 - v2).Length();
                            // The threshold here is 20 units beyond RigidDistance. Example:
                            // RigidDistance 5 and a live distance of 30 give an excess of 25, so B
                            // moves 25 units toward A.
                            if (d - Joints[j].RigidDistance > 20f && Joints[j].Type != JointType.Slider)
                            {
                                Matrix m = physicsRigidbodies[Joints[j].RigidB].WorldTransform;
                                nov1 *= d - Joints[j].RigidDistance;
                                physicsRigidbodies[Joints[j].RigidB].WorldTransform = m * Matrix.Translation(nov1);
                                physicsRigidbodies[Joints[j].RigidB].LinearVelocity = Vector3.Zero;
                                physicsRigidbodies[Joints[j].RigidB].AngularVelocity = Vector3.Zero;
                                physicsRigidbodies[Joints[j].RigidB].ClearForces();
                            }
                        }
                    }
                }
                // Soft-body work runs only in a context that supports soft bodies.
                if (physicsSoftBodies.Length > 0 && physics is SoftBodyPhysicsContext)
                {
                    for (int i = 0; i < physicsSoftBodies.Length; i++)
                    {
                        if (physicsSoftBodies[i] != null && physicsSoftBodies[i].Nodes != null)
                        {
                            for (int j = 0; j < physicsSoftBodies[i].Nodes.Count; j++)
                            {
                                // Nodes with zero inverse mass do not move under the simulation,
                                // so they are placed at the skinned position of their vertex each
                                // step.
                                if (physicsSoftBodies[i].Nodes[j].InverseMass == 0)
                                {
                                    physicsSoftBodies[i].Nodes[j].X = GetSkinnedPosition(this, SoftBodies[i].Palette.Vertices[j]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the simulated result back after a step. Each Dynamic or StaticDynamic body with a
        /// bone writes its pose into that bone's combined matrix, the frame tree is then updated
        /// from the root, and soft-body node positions and normals are written into the soft-body
        /// palette vertex buffers.
        /// </summary>
        protected void UpdateAfterPhysics(PhysicsContext physics, bool stillMode, float elapsedTime)
        {            
            if(EnablePhysics && !DisabledPhysicsFromSize)
            {
                if(physicsRigidbodies != null && physicsRigidbodies.Length > 0)
                {
                    for (int i = 0; i < physicsRigidbodies.Length; i++)
                    {
                        Matrix col = physicsRigidbodies[i].MotionState.WorldTransform;
                        switch (RigidBodies[i].DynamicsType)
                        {
                            case DynamicsType.StaticDynamic:
                            case DynamicsType.Dynamic:
                                // Bodies are kept awake so they respond to bone motion on the next
                                // step.
                                physicsRigidbodies[i].Activate(true);
                                // Bodies without contact response are restored to their oldest
                                // queued pose instead of keeping the simulated one.
                                if ((physicsRigidbodies[i].CollisionFlags & CollisionFlags.NoContactResponse) > 0)
                                {
                                    physicsRigidbodies[i].MotionState.WorldTransform = oldTransform[i].Dequeue();
                                }
                                else
                                {
                                    // Still mode raises the queue limit to 15 and smooths the
                                    // pose: position is averaged and rotation blended over the
                                    // history.
                                    if (stillMode)
                                    {
                                        SmoothingCount = 15;
                                        Matrix mb = physicsRigidbodies[i].WorldTransform;
                                        Vector3 vb = new Vector3(mb.M41, mb.M42, mb.M43);
                                        // Example: a current x of 3 with queued x values 1 and 2
                                        // gives (3 + 1 + 2) / 3 = 2.
                                        foreach (Matrix m in oldTransform[i])
                                        {
                                            vb.X += m.M41;
                                            vb.Y += m.M42;
                                            vb.Z += m.M43;
                                        }
                                        // The logarithm of the current rotation is slerped halfway
                                        // toward each queued rotation in queue order, so the
                                        // newest queued rotation carries half the weight, the one
                                        // before a quarter, and so on.
                                        Quaternion qb = Quaternion.RotationMatrix(mb);
                                        qb = Quaternion.Logarithm(qb);
                                        foreach (Quaternion qu in quatExp[i])
                                        {
                                            qb = Quaternion.Slerp(qb, qu, 0.5f);
                                        }
                                        mb = Matrix.RotationQuaternion(qb);
                                        mb.M41 = vb.X / (oldTransform[i].Count + 1);
                                        mb.M42 = vb.Y / (oldTransform[i].Count + 1);
                                        mb.M43 = vb.Z / (oldTransform[i].Count + 1);
                                        col = mb;
                                    }
                                    else
                                    {
                                        // Outside still mode the simulated pose is scaled back by
                                        // the model scale.
                                        col = Matrix.Scaling(scale, scale, scale) * physicsRigidbodies[i].MotionState.WorldTransform;
                                    }
                                    // A NaN pose falls back to identity instead of reaching the
                                    // bone.
                                    if (float.IsNaN(col.M11) || float.IsNaN(col.M12) || float.IsNaN(col.M13) || float.IsNaN(col.M14) ||
                                        float.IsNaN(col.M21) || float.IsNaN(col.M22) || float.IsNaN(col.M23) || float.IsNaN(col.M24) ||
                                        float.IsNaN(col.M31) || float.IsNaN(col.M32) || float.IsNaN(col.M33) || float.IsNaN(col.M34) ||
                                        float.IsNaN(col.M34) || float.IsNaN(col.M41) || float.IsNaN(col.M42) || float.IsNaN(col.M43) || float.IsNaN(col.M44))
                                    {
                                        col = Matrix.Identity;
                                    }
                                    
                                    if(!RigidBodies[i].NoRelatedBone)
                                    {
                                        // The bone matrix is the body pose with the body's
                                        // bone-local offset and the bone's rest position taken
                                        // back out, the reverse of the setup in InitializePhysics.
                                        Matrix mat = Matrix.Translation(-Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                                            RigidBodies[i].BoneLocalPosition *
                                            col;
                                        FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix = mat;
                                    }
                                }
                                break;
                        }
                    }
                    // Bone matrices are now physics-driven; the tree walk turns them into local
                    // rotations and fixes StaticDynamic bones.
                    UpdatePhysics();
                }
                if (physicsSoftBodies.Length > 0 && physics is SoftBodyPhysicsContext)
                    {
                    for (int h = 0; h < Palettes.Length; h++)
                    {
                        if (Palettes[h].IsSoftBody)
                        {
                            using (DataStream dstream = Palettes[h].Mesh.LockVertexBuffer(LockFlags.None))
                            {
                                for (int i = 0; i < Palettes[h].Mesh.VertexCount; i++)
                                {
                                    // Every vertex is read and written back in place, so the
                                    // stream position advances one PmxVertex per loop whether or
                                    // not it is changed.
                                    BulletSharp.SoftBody.SoftBody bd = physicsSoftBodies[Palettes[h].SoftBodyVertices[i].SoftBodyIndex];
                                    if (bd != null && bd.Nodes != null)
                                    {
                                        int vid = Palettes[h].SoftBodyVertices[i].VertexIndex;
                                        // Pinned nodes take the skinned vertex position; free
                                        // nodes take the simulated position. Both take the node's
                                        // normal.
                                        PmxVertex vt = dstream.Read<PmxVertex>();
                                        if (bd.Nodes[vid].InverseMass == 0)
                                        {
                                            vt.Position = GetSkinnedPosition(this, SoftBodies[Palettes[h].SoftBodyVertices[i].SoftBodyIndex].Palette.Vertices[vid]);
                                        }
                                        else vt.Position = bd.Nodes[vid].X;
                                        vt.Normal = bd.Nodes[vid].Normal;

                                        // After the read the stream sits on the next vertex, so it
                                        // steps back one vertex size before writing.
                                        dstream.Seek(-Marshal.SizeOf(typeof(PmxVertex)), SeekOrigin.Current);
                                        dstream.Write<PmxVertex>(vt);
                                    }
                                    else dstream.Seek(Marshal.SizeOf(typeof(PmxVertex)), SeekOrigin.Current);
                                }
                                Palettes[h].Mesh.UnlockVertexBuffer();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the frame tree from the root with the root's current matrix as parent, then lets a
        /// subclass react after physics.
        /// </summary>
        protected void UpdatePhysics()
        {
            UpdatePhysics(RootFrame, RootFrame.CombinedMatrix);
            UpdateMatrix_AfterPhysics();
        }

        /// <summary>
        /// For each physics-driven frame, derives its local transform relative to its parent and
        /// stores that as the user rotation, so the posing code sees the physics result. Siblings
        /// share the parent matrix; the first child receives this frame's updated combined matrix.
        /// </summary>
        protected void UpdatePhysics(PmxFrame frame, Matrix parentMat)
        {
            if (frame.PhysicsBone)
            {
                Matrix parentInv = Matrix.Invert(parentMat);
                Matrix nc = frame.CombinedMatrix;
                // With row-vector matrices, combined = local * parent, so local = combined *
                // inverse(parent).
                Matrix mc = nc* parentInv;
                // StaticDynamic bones keep only the rotation from physics. The local translation
                // is subtracted from the body's motion state and dropped from the bone, which is
                // rebuilt as a rotation about its rest position under the parent.
                if (RigidBodies[frame.RelatedRigidBody].DynamicsType == DynamicsType.StaticDynamic)
                {
                    physicsRigidbodies[frame.RelatedRigidBody].MotionState.WorldTransform *= Matrix.Translation(-mc.M41, -mc.M42, -mc.M43);
                    mc.M41 = 0;
                    mc.M42 = 0;
                    mc.M43 = 0;
                    frame.CombinedMatrix = Matrix.Translation(-frame.Bone.Position) * mc * Matrix.Translation(frame.Bone.Position) * parentMat;
                }
                frame.UserRotation = Quaternion.RotationMatrix(mc);
                // Bones flagged to transform after physics also take the move that physics gave
                // them, relative to their rest position under the parent.
                if ((frame.Bone.BoneFlags & BoneType.TransformAfterPhysics) > 0)
                {
                    frame.UserXYZ = frame.Position - Vector3.TransformCoordinate(frame.Bone.Position, parentMat);
                }
                frame.LocalQuaternion = Quaternion.RotationMatrix(frame.CombinedMatrix);
            }
            if (frame.Sibling != null) UpdatePhysics(frame.Sibling, parentMat);
            if (frame.FirstChild != null) UpdatePhysics(frame.FirstChild, frame.CombinedMatrix);
        }

        public virtual void UpdateMatrix_AfterPhysics()
        {

        }

        /// <summary>
        /// Copies each palette slot's frame matrix and local quaternion into the arrays used for
        /// skinning. Soft-body palettes get identity values while soft-body physics is active,
        /// because their vertex buffers already hold world positions from UpdateAfterPhysics.
        /// </summary>
        public virtual void UpdateBoneMatricies()
        {
            for (int i = 0; i < Palettes.Length; i++)
            {
                for (int j = 0; j < Palettes[i].FrameList.Length; j++)
                {
                    if(EnablePhysics && EnableSoftBodyPhysics && !DisabledPhysicsFromSize && Palettes[i].IsSoftBody)
                    {
                        Palettes[i].boneMatricies[j] = Matrix.Identity;
                        Palettes[i].boneLocalQuaternions[j] = new Vector4(0f, 0f, 0f, 1f);
                    }
                    else
                    {
                        Palettes[i].boneMatricies[j] = Palettes[i].FrameList[j].CombinedMatrix;
                        Quaternion q = Palettes[i].FrameList[j].LocalQuaternion;
                        Palettes[i].boneLocalQuaternions[j] = new Vector4(q.X, q.Y, q.Z, q.W);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the model scale and rebuilds the physics objects for it. Each body's forces and
        /// velocities are saved, the bodies and joints are recreated at the new scale, and the
        /// saved values are applied again. This runs under the physics lock so the world is not
        /// stepped mid-rebuild.
        /// </summary>
        public void SetScale(PhysicsContext physics, CharacterPropertyData property)
        {
            scale = property.scale;
            // The model is posed without motion first, so the new bodies are created on current
            // bone matrices.
            MotionBeforePhysicsWithoutMotion(null, null, property);
            if(EnablePhysics)
            {
                lock(physics.LockObject)
                {
                    RigidForces[] frs = null;
                    if (!DisabledPhysicsFromSize)
                    {
                        frs = new RigidForces[physicsRigidbodies.Length];
                        for (int i = 0; i < physicsRigidbodies.Length; i++)
                        {
                            // Forces are saved only when physics was active at the old scale.
                            frs[i] = new RigidForces(physicsRigidbodies[i]);
                        }
                        ClearRigidAndConstraint(physics);
                    }
                    // The restore needs the body count to match, which holds because the same
                    // RigidBodies array is rebuilt. It is skipped when the new scale disables
                    // physics.
                    InitializePhysics(physics);
                    if (frs != null && !DisabledPhysicsFromSize)
                    {
                        for (int i = 0; i < physicsRigidbodies.Length; i++)
                        {
                            physicsRigidbodies[i].ApplyForce(frs[i].TotalForce, physicsRigidbodies[i].CenterOfMassPosition);
                            physicsRigidbodies[i].ApplyTorque(frs[i].TotalTorque);
                            physicsRigidbodies[i].AngularVelocity = frs[i].AngularVelocity;
                            physicsRigidbodies[i].LinearVelocity = frs[i].LinearVelocity;
                            physicsRigidbodies[i].InterpolationAngularVelocity = frs[i].InterpolationAngularVelocity;
                            physicsRigidbodies[i].InterpolationLinearVelocity = frs[i].InterpolationLinearVelocity;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves each bone-bound body onto its bone's current pose without the scale division used
        /// in InitializePhysics, and clears forces on every body. It needs physicsRigidbodies to
        /// exist.
        /// </summary>
        public void AdjustRigidBodies()
       {
            for (int i = 0; i < RigidBodies.Length; i++)
            {
                if (RigidBodies[i].RelatedBoneIndex >= 0)
                {
                    physicsRigidbodies[i].WorldTransform =
                        Matrix.Invert(RigidBodies[i].BoneLocalPosition) *
                        Matrix.Translation(Bones[RigidBodies[i].RelatedBoneIndex].Position) *
                        FrameList[RigidBodies[i].RelatedBoneIndex].CombinedMatrix;
                }                
                physicsRigidbodies[i].ClearForces();
            }
        }

        /// <summary>
        /// Removes and disposes all constraints, rigid bodies and soft bodies. Constraints go
        /// first, in reverse order, because they reference the bodies. Slots are nulled but the
        /// arrays are kept, so their lengths stay valid.
        /// </summary>
        public void ClearRigidAndConstraint(PhysicsContext physics)
        {
            if (physicsConstraints != null)
            {
                for (int i = physicsConstraints.Count - 1; i >= 0; i--)
                {
                    physics.RemoveJoint(physicsConstraints[i]);
                    if (physicsConstraints[i] != null && !physicsConstraints[i].IsDisposed) physicsConstraints[i].Dispose();
                }
                physicsConstraints.Clear();
            }
            if (physicsRigidbodies != null)
            {
                for (int i = 0; i < physicsRigidbodies.Length; i++)
                {
                    if (physicsRigidbodies[i] != null)
                    {
                        physics.RemoveRigid(physicsRigidbodies[i]);
                        // The collision shape is disposed after removing the body from the world,
                        // then the body itself.
                        if (physicsRigidbodies[i].CollisionShape != null && !physicsRigidbodies[i].CollisionShape.IsDisposed)
                            physicsRigidbodies[i].CollisionShape.Dispose();
                        if (physicsRigidbodies[i] != null && !physicsRigidbodies[i].IsDisposed) physicsRigidbodies[i].Dispose();
                    }
                }
                for (int i = 0; i < physicsRigidbodies.Length; i++) physicsRigidbodies[i] = null;
            }
            if (SoftBodies != null && physicsSoftBodies != null)
            {
                for (int i = 0; i < physicsSoftBodies.Length; i++)
                {
                    if (physicsSoftBodies[i] != null)
                    {
                        physics.RemoveSoftBody(physicsSoftBodies[i]);
                        if (physicsSoftBodies[i].CollisionShape != null && !physicsSoftBodies[i].CollisionShape.IsDisposed)
                            physicsSoftBodies[i].CollisionShape.Dispose();
                        if (physicsSoftBodies[i] != null && !physicsSoftBodies[i].IsDisposed) physicsSoftBodies[i].Dispose();
                    }
                }
                for (int i = 0; i < physicsSoftBodies.Length; i++) physicsSoftBodies[i] = null;
            }
        }

        /// <summary>
        /// Restores soft-body palette vertices to their rest positions and normals. OriginVertices
        /// was filled in the same order as each palette's vertex buffer, so index i matches in
        /// both.
        /// </summary>
        public void InitSoftBodyVertexPositions()
        {
            if (physicsSoftBodies.Length > 0)
            {
                for (int h = 0; h < Palettes.Length; h++)
                {
                    if (Palettes[h].IsSoftBody)
                    {
                        using (DataStream dstream = Palettes[h].Mesh.LockVertexBuffer(LockFlags.None))
                        {
                            for (int i = 0; i < Palettes[h].Mesh.VertexCount; i++)
                            {
                                PmxVertex vt = dstream.Read<PmxVertex>();
                                vt.Position = Palettes[h].OriginVertices[i].Position;
                                vt.Normal = Palettes[h].OriginVertices[i].Normal;
                                dstream.Seek(-Marshal.SizeOf(typeof(PmxVertex)), SeekOrigin.Current);
                                dstream.Write<PmxVertex>(vt);
                            }
                            Palettes[h].Mesh.UnlockVertexBuffer();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CPU skinning of one vertex with the model's current combined matrices, used to place
        /// pinned soft-body nodes. The cases mirror the weight types: linear blends for BDEF and
        /// QDEF, and the C, R0, R1 blend for SDEF.
        /// </summary>
        public static Vector3 GetSkinnedPosition(ModelFile modelfile, PmxAnalyzableVertex vertex)
        {
            Vector3 v4 = Vector3.Zero;
            switch (vertex.WeightType)
            {
                case WeightType.BDEF1:
                    v4 = Vector3.TransformCoordinate(vertex.Position, modelfile.FrameList[vertex.BoneIndices[0]].CombinedMatrix);
                    break;
                case WeightType.BDEF2:
                    // BDEF2 uses the first weight and gives the second bone the remainder.
                    // Example: weight 0.7 blends 70% and 30%.
                    v4 = Vector3.TransformCoordinate(vertex.Position, modelfile.FrameList[vertex.BoneIndices[0]].CombinedMatrix) * vertex.BoneWeights[0];
                    v4 += Vector3.TransformCoordinate(vertex.Position, modelfile.FrameList[vertex.BoneIndices[1]].CombinedMatrix) * (1 - vertex.BoneWeights[0]);
                    break;
                case WeightType.BDEF4:
                case WeightType.QDEF:
                    // Four-bone blending takes three stored weights and gives the fourth bone the
                    // rest. Example: 0.5, 0.3 and 0.1 leave 0.1 for the fourth bone.
                    float tw = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        v4 += Vector3.TransformCoordinate(vertex.Position, modelfile.FrameList[vertex.BoneIndices[i]].CombinedMatrix) * vertex.BoneWeights[i];
                        tw += vertex.BoneWeights[i];
                    }
                    v4 += Vector3.TransformCoordinate(vertex.Position, modelfile.FrameList[vertex.BoneIndices[3]].CombinedMatrix) * (1 - tw);
                    break;
                // SDEF: the R points are transformed by their bones and averaged by weight, the
                // center C is moved by the weighted displacement of both bones, and the two
                // results are averaged. The vertex offset from C is rotated by the slerp of the
                // two local rotations, then added to that center.
                case WeightType.SDEF:
                    Vector3 ajd = vertex.SDEF_C;
                    float a0 = vertex.BoneWeights[0];
                    float a1 = vertex.BoneWeights[1];
                    Vector4 a2 = new Vector4(vertex.SDEF_R0, 1);
                    Vector4 a3 = new Vector4(vertex.SDEF_R1, 1);
                    Vector4 v1 = Vector4.Transform(a2, modelfile.FrameList[vertex.BoneIndices[0]].CombinedMatrix);
                    Vector4 v2 = Vector4.Transform(a3, modelfile.FrameList[vertex.BoneIndices[1]].CombinedMatrix);
                    // With both bones at identity, p2 equals the weighted R average, which is C
                    // after the adjustment in ConstructFrames, so adt is C and the vertex comes
                    // back unchanged.
                    Vector4 p2 = v1 * a0 + v2 * a1;
                    Vector3 cd = Vector3.TransformCoordinate(ajd, modelfile.FrameList[vertex.BoneIndices[0]].CombinedMatrix);
                    Vector3 ABmod = (cd - ajd) * a0;
                    cd = Vector3.TransformCoordinate(ajd, modelfile.FrameList[vertex.BoneIndices[1]].CombinedMatrix);
                    ABmod += (cd - ajd) * a1;
                    Vector3 adt = ajd + ABmod;
                    adt = (adt + new Vector3(p2.X, p2.Y, p2.Z)) * 0.5f;
                    // The rotation is interpolated from bone 0 to bone 1 by the second weight.
                    Matrix ke = Matrix.RotationQuaternion(Quaternion.Slerp(modelfile.FrameList[vertex.BoneIndices[0]].LocalQuaternion, modelfile.FrameList[vertex.BoneIndices[1]].LocalQuaternion, a1));
                    v4 = Vector3.TransformCoordinate(vertex.Position - ajd, ke) + adt;
                    break;
            }
            return v4;
        }

        /// <summary>
        /// Normalized linear interpolation between two quaternions. Example: identity and 180
        /// degrees about X at t 0.5 give (0.5, 0, 0, 0.5), normalized to 90 degrees about X.
        /// </summary>
        public static Quaternion Qlerp(Quaternion q1, Quaternion q2, float t)
        {
            Quaternion result;

            // if cos(theta) < 0, use -t
            if ((q1.W * q2.W + q1.X * q2.X + q1.Y * q2.Y + q1.Z * q2.Z) < 0.0f)
            {
                // With a negative dot product the result is q1 - t*(q2 + q1), that is, a blend
                // toward -q2, which takes the shorter path; the opposite of q1 at t 0.5 gives back
                // q1.
                t = -t;
                result.X = q1.X + t * (q2.X + q1.X);
                result.Y = q1.Y + t * (q2.Y + q1.Y);
                result.Z = q1.Z + t * (q2.Z + q1.Z);
                result.W = q1.W + t * (q2.W + q1.W);
            }
            else
            {
                result.X = q1.X + t * (q2.X - q1.X);
                result.Y = q1.Y + t * (q2.Y - q1.Y);
                result.Z = q1.Z + t * (q2.Z - q1.Z);
                result.W = q1.W + t * (q2.W - q1.W);
            }

            // The blend is normalized in double precision; a zero-length result falls back to
            // identity.
            double length = Math.Sqrt(result.X * result.X + result.Y * result.Y + result.Z * result.Z + result.W * result.W);

            if (length > 0)
            {
                double inverse = 1 / length;
                result.X = (float)(result.X * inverse);
                result.Y = (float)(result.Y * inverse);
                result.Z = (float)(result.Z * inverse);
                result.W = (float)(result.W * inverse);
            }
            else
            {
                result.X = 0.0f;
                result.Y = 0.0f;
                result.Z = 0.0f;
                result.W = 1.0f;
            }
            return result;
        }

        /// <summary>
        /// Releases GPU meshes and textures, clears morph, frame and physics data, and nulls the
        /// arrays. ClearRigidAndConstraint runs only when physics was active, before SoftBodies is
        /// nulled further down, because it reads SoftBodies and the physics arrays. Texture
        /// watchers are disposed so they stop raising events.
        /// </summary>
        public virtual void Dispose(PhysicsContext physics)
        {
            if (Palettes != null)
            {
                for (int i = 0; i < Palettes.Length; i++)
                {
                    if (Palettes[i].Mesh != null) Palettes[i].Mesh.Dispose();
                }
                Palettes = null;
            }
            if (Textures != null)
            {
                for (int i = 0; i < Textures.Length; i++)
                {
                    if (Textures[i] != null && !Textures[i].Disposed) Textures[i].Dispose();
                }
            }
            if (MorphBase != null)
            {
                for (int i = 0; i < MorphBase.PaletteVerticies.Count; i++)
                {
                    MorphBase.PaletteVerticies[i].Clear();
                    MorphBase.PaletteVerticies[i] = null;
                }
                for (int i = 0; i < MorphBase.PaletteVIndicies.Count; i++)
                {
                    MorphBase.PaletteVIndicies[i].Clear();
                    MorphBase.PaletteVIndicies[i] = null;
                }
                for (int i = 0; i < MorphBase.TempMorphVerticies.Length; i++)
                {
                    MorphBase.TempMorphVerticies[i].Clear();
                    MorphBase.TempMorphVerticies[i] = null;
                }
                MorphBase.Vertices.Clear();
                MorphBase.Vertices = null;
            }
            if (Morphs != null)
            {
                for (int i = 0; i < Morphs.Length; i++)
                {
                    for (int j = 0; j < Morphs[i].Offsets.Length; j++)
                    {
                        Morphs[i].Offsets[j] = null;
                    }
                    Morphs[i].Offsets = null;
                    for (int j = 0; j < Morphs[i].PaletteOffsets.Count; j++)
                    {
                        for (int k = 0; k < Morphs[i].PaletteOffsets[j].Count; k++)
                            Morphs[i].PaletteOffsets[j][k] = null;
                        Morphs[i].PaletteOffsets[j].Clear();
                    }
                    Morphs[i].PaletteOffsets.Clear();
                }
                Morphs = null;
            }
            if (MorphIndexDic != null)
            {
                MorphIndexDic.Clear();
                MorphIndexDic = null;
            }
            if (BoneMorphList != null)
            {
                BoneMorphList.Clear();
                BoneMorphList = null;
            }
            if (FrameList != null)
            {
                for (int i = 0; i < FrameList.Length; i++) FrameList[i] = null;
                FrameList = null;
                FrameDic.Clear();
                FrameDic = null;
                FrameIndexDic.Clear();
                FrameIndexDic = null;
            }
            if (!DisabledPhysicsFromSize && EnablePhysics)
            {
                ClearRigidAndConstraint(physics);
            }
            if (RigidBodies != null)
            {
                for (int i = 0; i < RigidBodies.Length; i++) RigidBodies[i] = null;
                RigidBodies = null;
            }
            if (physicsRigidbodies != null)
            {
                physicsRigidbodies = null;
            }
            if (Joints != null)
            {
                for (int i = 0; i < Joints.Length; i++) Joints[i] = null;
                Joints = null;
            }
            if (physicsConstraints != null)
            {
                physicsConstraints = null;
            }
            RigidTree = null;
            if (Bones != null)
            {
                for (int i = 0; i < Bones.Length; i++) Bones[i] = null;
                Bones = null;
            }
            if (IKList != null)
            {
                IKList.Clear();
                IKList = null;
            }
            if (Palettes != null)
            {
                for (int i = 0; i < Palettes.Length; i++) Palettes[i] = null;
                Palettes = null;
            }
            InhereRotateTree = null;
            InhereXYZTree = null;
            if (Materials != null)
            {
                for (int i = 0; i < Materials.Length; i++) Materials[i] = null;
                Materials = null;
            }
            if (OriginalMaterials != null)
            {
                for (int i = 0; i < OriginalMaterials.Length; i++) OriginalMaterials[i] = null;
                OriginalMaterials = null;
            }
            if (DisplayFrames != null)
            {
                for (int i = 0; i < DisplayFrames.Length; i++) DisplayFrames[i] = null;
                DisplayFrames = null;
            }
            if (OriginalDisplayFrames != null)
            {
                for (int i = 0; i < OriginalDisplayFrames.Length; i++) OriginalDisplayFrames[i] = null;
                OriginalDisplayFrames = null;
            }
            if (SoftBodies != null)
            {
                for (int i = 0; i < SoftBodies.Length; i++) SoftBodies[i] = null;
                SoftBodies = null;
            }
            if (RightHandWKList != null)
            {
                RightHandWKList.Clear();
                RightHandWKList = null;
            }
            if (LeftHandWKList != null)
            {
                LeftHandWKList.Clear();
                LeftHandWKList = null;
            }
            if (BodyHandWKList != null)
            {
                BodyHandWKList.Clear();
                BodyHandWKList = null;
            }
            if (RightFingersWKList != null)
            {
                RightFingersWKList = null;
            }
            if (LeftFingersWKList != null)
            {
                LeftFingersWKList = null;
            }
            if(textureWatcher != null)
            {
                for (int i = 0; i < textureWatcher.Length; i++)
                {
                    if (textureWatcher[i] != null) textureWatcher[i].Dispose();
                }
                textureWatcher = null;
            }
            if(RootFrame != null)
            {
                RootFrame = null;
            }
        }
    }
}
