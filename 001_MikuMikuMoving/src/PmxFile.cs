/*
 * Loads PMX model data from a plain file or from one entry of a zip archive, then poses the bone
 * hierarchy each frame. Open reads the binary sections in file order and hands vertices and faces
 * to ModelFile.ConstructFrames; GetVerticesAndFaces rereads only the geometry. Posing runs
 * BaseMotion to write user motion into frames not driven by dynamic rigid bodies, then Morphing,
 * then UpdateMatrix over the matrixframes order that CreateInhereBoneList builds. In that pass
 * each frame takes its inherited rotation or offset, builds its matrices from its parent's, and
 * runs iterative IK when it owns a chain. After the physics step, UpdateMatrix_AfterPhysics
 * repeats the pass over the after-physics frames using the property saved by the last UpdateMatrix
 * call.
 */
namespace MikuMikuMoving
{
    using BulletSharp;
    using Ionic.Zip;
    using SlimDX;
    using SlimDX.Direct3D9;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// PMX model that keeps per-frame pose state (user motion, morph offsets, inherited rotation
    /// and offset, IK matrices) in its PmxFrame objects and rebuilds the CombinedMatrix of each
    /// frame from its parent's.
    /// </summary>
    internal class PmxFile : ModelFile
    {
        /// <summary>
        /// Largest absolute value, in radians, that the IK Euler decomposition lets the asin angle
        /// reach; it sits just below π/2 (about 1.5708), so the cosine used as a divisor in the
        /// following Atan2 calls never reaches zero.
        /// </summary>
        protected const float FLIMIT = 1.535889f;
        protected int maxTransformRank;
        /// <summary>
        /// Frames posed before the physics step, in the sorted order built by CreateInhereBoneList.
        /// </summary>
        protected PmxFrame[] matrixframes;
        /// <summary>
        /// Frames flagged to transform after physics, posed by UpdateMatrix_AfterPhysics once the
        /// physics step has run.
        /// </summary>
        protected PmxFrame[] matrixframes_after;

        /// <summary>
        /// Property from the last UpdateMatrix(PropertyData) call, kept so the after-physics pass
        /// uses the same IK enable list and physics flag.
        /// </summary>
        private CharacterPropertyData currentprop;

        /// <summary>
        /// Resets and reapplies user motion for the frames that physics does not drive; frames
        /// bound to a dynamic rigid body keep whatever matrices physics left them. The morphvalues
        /// argument is not read here; morphs are applied separately by Morphing.
        /// </summary>
        private void BaseMotion(MotionData[] motionlist, float[] morphvalues)
        {
            for (int i = 0; i < this.FrameList.Length; i++)
            {
                // A frame counts as user-driven when physics is off globally or for this model,
                // disabled for size, the frame has no rigid body, or that body is static or has
                // NoRelatedBone. The || chain stops before indexing RigidBodies when
                // RelatedRigidBody is negative.
                if (((!RenderPanel.EnablePhysics || !this.EnablePhysics) || (this.DisabledPhysicsFromSize || (this.FrameList[i].RelatedRigidBody < 0))) || (((this.RigidBodies[this.FrameList[i].RelatedRigidBody].DynamicsType == DynamicsType.Static) || this.RigidBodies[this.FrameList[i].RelatedRigidBody].NoRelatedBone)))
                {
                    this.FrameList[i].InitFrameMatrix();
                }
            }
            // motionlist[j] is taken to describe FrameList[j]; the list must not be longer than
            // FrameList or the indexing throws.
            for (int j = 0; j < motionlist.Length; j++)
            {
                if (((!RenderPanel.EnablePhysics || !this.EnablePhysics) || (this.DisabledPhysicsFromSize || (this.FrameList[j].RelatedRigidBody < 0))) || (((this.RigidBodies[this.FrameList[j].RelatedRigidBody].DynamicsType == DynamicsType.Static) || this.RigidBodies[this.FrameList[j].RelatedRigidBody].NoRelatedBone)))
                {
                    this.FrameList[j].SetUserMotion(motionlist[j].Quaternion, motionlist[j].Move);
                }
                // The per-frame physics switch is updated for every listed frame, physics-driven
                // or not; a ValueB of 0 or less turns it off.
                this.FrameList[j].EnablePhysics = motionlist[j].ValueB > 0f;
            }
        }

        /// <summary>
        /// Builds a text dump of an inheritance tree: siblings are chained after the node with "-",
        /// and each node with children appends "(name)" followed by its children's dump and a line
        /// break. A node without a frame prints as "root".
        /// </summary>
        private string DebugInhereTree(PmxFrameTreeNode tree, string text)
        {
            string name;
            if (tree.Frame == null)
            {
                name = "root";
            }
            else
            {
                name = tree.Frame.Bone.Name;
            }
            text = text + "-" + name;
            if (tree.Sibling != null)
            {
                text = this.DebugInhereTree(tree.Sibling, text);
            }
            if (tree.FirstChild != null)
            {
                text = text + "(" + name + ")" + this.DebugInhereTree(tree.FirstChild, "") + Environment.NewLine;
            }
            return text;
        }

        /// <summary>
        /// Clamps an angle to [lower, upper]. When loopFlag is set, an out-of-range angle is first
        /// mirrored about the violated limit and kept if the mirror lands inside the range. Example
        /// with lower -1 and upper 1: -1.5 mirrors to -0.5 and is kept; with loopFlag false it
        /// becomes -1.
        /// </summary>
        protected float GetUpperLowerRadian(float fR, float lower, float upper, bool loopFlag)
        {
            if (fR < lower)
            {
                float mirrored = (2f * lower) - fR;
                if ((mirrored <= upper) && loopFlag)
                {
                    fR = mirrored;
                }
                else
                {
                    fR = lower;
                }
            }
            // Runs after the lower check, which can only leave fR inside the range, so only an
            // angle that started above upper reaches this branch. Example with upper 1: 1.3
            // mirrors to 0.7, and 3.5 mirrors to -1.5, which is below lower -1, so it clamps to 1.
            if (fR > upper)
            {
                float mirrored = (2f * upper) - fR;
                if ((mirrored >= lower) && loopFlag)
                {
                    fR = mirrored;
                }
                else
                {
                    fR = upper;
                }
            }
            return fR;
        }

        /// <summary>
        /// Rereads only the vertex and face arrays from FileName into _vertices and _faces,
        /// skipping the names and comments. It returns silently on a short read, a negative count
        /// or an unsupported index size, and leaves both arrays null on an IOException. Unlike
        /// Open, it does not check the version value.
        /// </summary>
        public override void GetVerticesAndFaces()
        {
            if (System.IO.File.Exists(this.FileName))
            {
                try
                {
                    using (FileStream stream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read))
                    {
                        string directoryName = System.IO.Path.GetDirectoryName(this.FileName);
                        byte[] data = new byte[0x10];
                        // The first 8 bytes are the 4-byte "PMX " signature followed by a float
                        // version.
                        if (stream.Read(data, 0, 8) >= 8)
                        {
                            if (Encoding.ASCII.GetString(data, 0, 4) == "PMX ")
                            {
                                BitConverter.ToSingle(data, 4);
                                if (stream.Read(data, 0, 1) >= 1)
                                {
                                    // The header length comes from a single byte; the 16-byte
                                    // buffer is reused unless the header is longer, and the buffer
                                    // is later reused for 4-byte counts and index reads.
                                    int headersize = data[0];
                                    if (headersize > data.Length)
                                    {
                                        data = new byte[headersize];
                                    }
                                    if (stream.Read(data, 0, headersize) >= headersize)
                                    {
                                        IndexConverter convert;
                                        Encoding encoding;
                                        // Header byte 0 selects the text encoding: 1 means UTF-8,
                                        // and any other value is read as UTF-16 little-endian
                                        // (Encoding.Unicode).
                                        if (data[0] == 1)
                                        {
                                            encoding = Encoding.UTF8;
                                            this.EncodeType = EncodeType.UTF8;
                                        }
                                        else
                                        {
                                            encoding = Encoding.Unicode;
                                            this.EncodeType = EncodeType.UTF16;
                                        }
                                        // Header bytes 1, 2 and 5 give the additional UV count,
                                        // the vertex index width and the bone index width; the
                                        // other widths are not needed for geometry.
                                        int uvcount = data[1];
                                        int vertexidxsize = data[2];
                                        int boneidxsize = data[5];
                                        // Discards model name, English name, comment and English
                                        // comment so the stream reaches the vertex count.
                                        GetString(encoding, stream);
                                        GetString(encoding, stream);
                                        GetString(encoding, stream);
                                        GetString(encoding, stream);
                                        if (stream.Read(data, 0, 4) >= 4)
                                        {
                                            int count = BitConverter.ToInt32(data, 0);
                                            // A negative count ends the read and leaves earlier
                                            // arrays untouched, so _vertices may keep an older
                                            // value.
                                            if (count < 0)
                                            {
                                                return;
                                            }
                                            this._vertices = new PmxAnalyzableVertex[count];
                                            for (int i = 0; i < count; i++)
                                            {
                                                this._vertices[i] = new PmxAnalyzableVertex(stream, uvcount, boneidxsize, i);
                                                // SDEF vertices get their two bone weights completed
                                                // and their R0/R1 points rebased before use.
                                                if (this._vertices[i].WeightType == WeightType.SDEF)
                                                {
                                                    // A zero second weight is filled from the first so
                                                    // the pair sums to 1, for example 0.7 and 0 becomes
                                                    // 0.7 and 0.3.
                                                    if (this._vertices[i].BoneWeights[1] == 0f)
                                                    {
                                                        this._vertices[i].BoneWeights[1] = 1f - this._vertices[i].BoneWeights[0];
                                                    }
                                                    Vector3 center = new Vector3(this._vertices[i].SDEF_C.X, this._vertices[i].SDEF_C.Y, this._vertices[i].SDEF_C.Z);
                                                    // Rebases R0 and R1 around C minus their weighted
                                                    // mean. Example: C = (0,0,0), R0 = (1,0,0), R1 =
                                                    // (0,1,0), weights 0.7/0.3 give a mean of
                                                    // (0.7,0.3,0), so R0 becomes (0.3,-0.3,0) and R1
                                                    // becomes (-0.7,0.7,0).
                                                    Vector3 weightedR = (this._vertices[i].SDEF_R0 * this._vertices[i].BoneWeights[0]) + (this._vertices[i].SDEF_R1 * this._vertices[i].BoneWeights[1]);
                                                    this._vertices[i].SDEF_R0 = (center + this._vertices[i].SDEF_R0) - weightedR;
                                                    this._vertices[i].SDEF_R1 = (center + this._vertices[i].SDEF_R1) - weightedR;
                                                }
                                            }
                                            if (stream.Read(data, 0, 4) >= 4)
                                            {
                                                count = BitConverter.ToInt32(data, 0);
                                                // Face indices are vertex indices, read unsigned at
                                                // the header's width; a width other than 1, 2 or 4
                                                // yields null and stops the read.
                                                convert = GetUnsignedIndexConverter(vertexidxsize);
                                                if ((count < 0) || (convert == null))
                                                {
                                                    return;
                                                }
                                                this._faces = new int[count];
                                                for (int j = 0; j < count; j++)
                                                {
                                                    if (stream.Read(data, 0, vertexidxsize) < vertexidxsize)
                                                    {
                                                        return;
                                                    }
                                                    this._faces[j] = convert(data, 0);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    // On an I/O failure both arrays are cleared so callers do not see half-read
                    // geometry.
                    this._vertices = null;
                    this._faces = null;
                }
            }
        }

        /// <summary>
        /// Returns a signed reader for 1-, 2- or 4-byte indices and null for any other width;
        /// callers must check for null before use.
        /// </summary>
        public static IndexConverter GetIndexConverter(int size)
        {
            switch (size)
            {
                case 1:
                    return new IndexConverter(PmxFile.ToInt8);

                case 2:
                    return new IndexConverter(PmxFile.ToInt16);

                case 4:
                    return new IndexConverter(PmxFile.ToInt32);
            }
            return null;
        }

        /// <summary>
        /// Walks an inheritance tree depth-first. quat and localquat are the rotation and local
        /// rotation of the source node; siblings receive the same pair, and children receive the
        /// pair this node computes. Frames driven by dynamic physics only pass on their current
        /// rotation matrix and keep their stored inheritance.
        /// </summary>
        private void InhereRotateBone(PmxFrameTreeNode node, Quaternion quat, Quaternion localquat)
        {
            Quaternion rotate = quat;
            Quaternion localRotate = Quaternion.Identity;
            if (node.Frame != null)
            {
                // Same user-driven test as BaseMotion, except that a frame flagged
                // TransformAfterPhysics always takes this path.
                if ((((node.Frame.Bone.BoneFlags & BoneType.TransformAfterPhysics) > BoneType.NONE) || !RenderPanel.EnablePhysics || !this.EnablePhysics || this.DisabledPhysicsFromSize) || ((node.Frame.RelatedRigidBody < 0) || (this.RigidBodies[node.Frame.RelatedRigidBody].DynamicsType == DynamicsType.Static) || this.RigidBodies[node.Frame.RelatedRigidBody].NoRelatedBone))
                {
                    if ((node.Frame.Bone.BoneFlags & BoneType.InhereRotate) > BoneType.NONE)
                    {
                        Quaternion rotation;
                        // With InhereLocalRotate the frame inherits the source's local rotation
                        // instead of its full rotation.
                        if ((node.Frame.Bone.BoneFlags & BoneType.InhereLocalRotate) > BoneType.NONE)
                        {
                            rotation = localquat;
                        }
                        else
                        {
                            rotation = quat;
                        }
                        // The rate scales the inherited rotation. Example with a 60° source: rate
                        // 0.5 slerps from identity to 30°, rate 2 rebuilds the axis-angle as 120°,
                        // and rate 1 copies the rotation unchanged.
                        if (node.Frame.Bone.InhereRate < 1f)
                        {
                            node.Frame.InherehRotation = Quaternion.Slerp(Quaternion.Identity, rotation, node.Frame.Bone.InhereRate);
                        }
                        else if (node.Frame.Bone.InhereRate > 1f)
                        {
                            node.Frame.InherehRotation = Quaternion.RotationAxis(rotation.Axis, rotation.Angle * node.Frame.Bone.InhereRate);
                        }
                        else
                        {
                            node.Frame.InherehRotation = rotation;
                        }
                        // A frame already solved by IK passes its IK-local rotation down instead
                        // of user × morph × inherited.
                        if (node.Frame.IKFlag)
                        {
                            rotate = Quaternion.RotationMatrix(node.Frame.IKmat_local);
                        }
                        else
                        {
                            rotate = (node.Frame.UserRotation * node.Frame.MorphRotation) * node.Frame.InherehRotation;
                        }
                        localRotate = rotate;
                    }
                    else
                    {
                        // Without rotation inheritance the frame passes on its own rotation, while
                        // its children's local input comes from the frame's current
                        // RotationMatrix.
                        if (node.Frame.IKFlag)
                        {
                            rotate = Quaternion.RotationMatrix(node.Frame.IKmat_local);
                        }
                        else
                        {
                            rotate = node.Frame.UserRotation * node.Frame.MorphRotation;
                        }
                        localRotate = Quaternion.RotationMatrix(node.Frame.RotationMatrix);
                    }
                    node.Frame.LocalQuaternion = Quaternion.RotationMatrix(node.Frame.RotationMatrix);
                }
                else
                {
                    localRotate = Quaternion.RotationMatrix(node.Frame.RotationMatrix);
                }
            }
            // Siblings share this node's source, so they receive the incoming pair; children
            // inherit from this frame, so they receive the newly computed pair.
            if (node.Sibling != null)
            {
                this.InhereRotateBone(node.Sibling, quat, localquat);
            }
            if (node.FirstChild != null)
            {
                this.InhereRotateBone(node.FirstChild, rotate, localRotate);
            }
        }

        /// <summary>
        /// Translation counterpart of InhereRotateBone. vector and localvector come from the source
        /// node; children receive this frame's user + morph offset and its accumulated Move. Frames
        /// driven by dynamic physics pass the incoming vector on unchanged.
        /// </summary>
        private void InhereXYZBone(PmxFrameTreeNode node, Vector3 vector, Vector3 localvector)
        {
            Vector3 xyz = vector;
            Vector3 move = Vector3.Zero;
            if (node.Frame != null)
            {
                move = node.Frame.Move;
                if ((((node.Frame.Bone.BoneFlags & BoneType.TransformAfterPhysics) > BoneType.NONE) || !RenderPanel.EnablePhysics || !this.EnablePhysics || this.DisabledPhysicsFromSize) || ((node.Frame.RelatedRigidBody < 0) || (this.RigidBodies[node.Frame.RelatedRigidBody].DynamicsType == DynamicsType.Static) || this.RigidBodies[node.Frame.RelatedRigidBody].NoRelatedBone))
                {
                    xyz = node.Frame.UserXYZ + node.Frame.MorphXYZ;
                    if ((node.Frame.Bone.BoneFlags & BoneType.InhereXYZ) > BoneType.NONE)
                    {
                        // The world-space inherited offset is set first and is replaced by the
                        // local one when InhereLocalRotate is also set. Only in that case is the
                        // offset added to xyz and Move, so children see it.
                        node.Frame.InhereXYZ = vector * node.Frame.Bone.InhereRate;
                        if ((node.Frame.Bone.BoneFlags & BoneType.InhereLocalRotate) > BoneType.NONE)
                        {
                            node.Frame.InhereXYZ = localvector * node.Frame.Bone.InhereRate;
                            xyz = ((node.Frame.UserXYZ + node.Frame.MorphXYZ) + node.Frame.InhereXYZ);
                            move += node.Frame.InhereXYZ;
                        }
                    }
                }
            }
            if (node.Sibling != null)
            {
                this.InhereXYZBone(node.Sibling, vector, localvector);
            }
            if (node.FirstChild != null)
            {
                this.InhereXYZBone(node.FirstChild, xyz, move);
            }
        }

        /// <summary>
        /// Poses the model from scratch: user motion goes to every listed frame with no physics
        /// check, then morphs, matrices and IK, and finally each rigid body is placed on its bone.
        /// The order matters because the body placement reads the CombinedMatrix values that
        /// UpdateMatrix and UpdateIK have just produced.
        /// </summary>
        public override void InitializeFrame(MotionData[] motionlist, float[] morphvalues, PropertyData property)
        {
            for (int i = 0; i < motionlist.Length; i++)
            {
                this.FrameList[i].SetUserMotion(motionlist[i].Quaternion, motionlist[i].Move);
                this.FrameList[i].EnablePhysics = motionlist[i].ValueB > 0f;
            }
            this.Morphing(morphvalues);
            this.UpdateMatrix(property);
            this.UpdateIK(property);
            if ((this.physicsRigidbodies != null) && (this.physicsRigidbodies.Length != 0))
            {
                // Each body's world transform is its initial transform, moved to its bone's rest
                // position, then carried by that bone's posed CombinedMatrix.
                // physicsRigidbodies[j] is paired with RigidBodies[j] by index.
                for (int j = 0; j < this.physicsRigidbodies.Length; j++)
                {
                    (this.physicsRigidbodies[j].MotionState as DefaultMotionState).WorldTransform = (this.RigidBodies[j].InitialTransformMatrix * Matrix.Translation(this.Bones[this.RigidBodies[j].RelatedBoneIndex].Position)) * this.FrameList[this.RigidBodies[j].RelatedBoneIndex].CombinedMatrix;
                }
            }
        }

        /// <summary>
        /// After the base setup, precomputes the default leg IK matrices for the right leg and then
        /// the left.
        /// </summary>
        public override void InitializeModel()
        {
            base.InitializeModel();
            this.InitializeRightLegIkDefaultMatrix();
            this.InitializeLeftLegIkDefaultMatrix();
        }

        /// <summary>
        /// Reads a PMX 2.0 or 2.1 model from filename, or from the zip entry named modelfilename
        /// when the file is compressed. It returns null for a missing file, a missing zip entry, a
        /// wrong password, a bad signature or version, any short read, a negative count, or a bad
        /// bone or morph index. Textures are loaded from disk through the device as they are met.
        /// </summary>
        public static PmxFile Open(SlimDX.Direct3D9.Device device, string filename, string modelfilename)
        {
            if (!System.IO.File.Exists(filename))
            {
                return null;
            }
            PmxFile model = null;
            Stream stream = null;
            // An archive is read only when an entry name is given; otherwise even a compressed
            // file is opened directly as a stream.
            if (SystemController.IsCompressedFile(filename) && !string.IsNullOrEmpty(modelfilename))
            {
                ReadOptions options = new ReadOptions();
                // Entry names are decoded as Shift_JIS so they can be compared with modelfilename.
                options.Encoding = Encoding.GetEncoding("Shift_JIS");
                try
                {
                    using (ZipFile zip = ZipFile.Read(filename, options))
                    {
                        foreach (ZipEntry entry in zip)
                        {
                            if (entry.FileName == modelfilename)
                            {
                                // The matching entry is extracted whole into memory and rewound,
                                // so the later parsing can read it like a file and GetString's
                                // length check can use Length.
                                stream = new MemoryStream();
                                entry.Extract(stream);
                                stream.Seek(0L, SeekOrigin.Begin);
                                break;
                            }
                        }
                    }
                }
                catch (BadPasswordException)
                {
                    // A password-protected archive shows a message and yields null instead of a
                    // model.
                    MessageBox.Show(Properties.Resources.ZipPasswordMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
            }
            else
            {
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            }
            try
            {
                // A using block on a null reference is legal in C#, so a missing entry reaches the
                // null check inside and returns null.
                using (stream)
                {
                    if (stream == null)
                    {
                        return null;
                    }
                    model = new PmxFile();
                    model.FileName = filename;
                    model.ModelFileName = modelfilename;
                    byte[] data = new byte[0x10];
                    if (stream.Read(data, 0, 8) < 8)
                    {
                        return null;
                    }
                    if (Encoding.ASCII.GetString(data, 0, 4) != "PMX ")
                    {
                        return null;
                    }
                    // The version is compared exactly as a float; any value other than 2.0 or 2.1
                    // is rejected.
                    model.Version = BitConverter.ToSingle(data, 4);
                    if ((model.Version != 2f) && (model.Version != 2.1f))
                    {
                        return null;
                    }
                    if (stream.Read(data, 0, 1) < 1)
                    {
                        return null;
                    }
                    // The header length is one byte, so the buffer grows only for headers longer
                    // than 16 bytes; it then serves for every later 4-byte count and index read.
                    int headerSize = data[0];
                    if (headerSize > data.Length)
                    {
                        data = new byte[headerSize];
                    }
                    if (stream.Read(data, 0, headerSize) < headerSize)
                    {
                        return null;
                    }
                    Encoding encoding;
                    if (data[0] == 1)
                    {
                        encoding = Encoding.UTF8;
                        model.EncodeType = EncodeType.UTF8;
                    }
                    else
                    {
                        encoding = Encoding.Unicode;
                        model.EncodeType = EncodeType.UTF16;
                    }
                    // Header layout after the encoding byte: additional UV count, then index
                    // widths for vertex, texture, material, bone, morph and rigid body, one byte
                    // each.
                    model.UvCount = data[1];
                    int vertexIndexSize = data[2];
                    int textureIndexSize = data[3];
                    int materialIndexSize = data[4];
                    int boneIndexSize = data[5];
                    int morphIndexSize = data[6];
                    int rigidBodyIndexSize = data[7];
                    // Each string is a 4-byte length followed by that many encoded bytes;
                    // GetString returns null for a string it cannot read and the load continues.
                    model.ModelName = GetString(encoding, stream);
                    model.ModelEnglishName = GetString(encoding, stream);
                    model.Comment = GetString(encoding, stream);
                    model.CommentEnglish = GetString(encoding, stream);

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    // Every section starts with a 4-byte element count; a short read or a negative
                    // count aborts the whole load.
                    int count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    PmxAnalyzableVertex[] vertices = new PmxAnalyzableVertex[count];
                    for (int i = 0; i < count; i++)
                    {
                        vertices[i] = new PmxAnalyzableVertex(stream, model.UvCount, boneIndexSize, i);
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    // Faces use the unsigned reader, so with a 2-byte width an index of 0xFFFF
                    // reads as 65535, not -1.
                    IndexConverter convert = GetUnsignedIndexConverter(vertexIndexSize);
                    if ((count < 0) || (convert == null))
                    {
                        return null;
                    }
                    int[] faces = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        if (stream.Read(data, 0, vertexIndexSize) < vertexIndexSize)
                        {
                            return null;
                        }
                        faces[i] = convert(data, 0);
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    // A texture that fails to load leaves both its slot and its file name null; a
                    // null file name therefore marks a texture that did not load.
                    model.Textures = new Texture[count];
                    model.TextureFileNames = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        model.Textures[i] = null;
                        string textureName = GetString(encoding, stream);
                        try
                        {
                            Texture texture = ModelFile.LoadTextureFromFile(device, filename, modelfilename, textureName);
                            if (texture != null)
                            {
                                model.Textures[i] = texture;
                                model.TextureFileNames[i] = textureName;
                            }
                        }
                        catch (Direct3D9Exception)
                        {
                            model.Textures[i] = null;
                        }
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    // Materials read their texture references at the header's texture index width.
                    model.Materials = new PmxMaterial[count];
                    for (int i = 0; i < count; i++)
                    {
                        model.Materials[i] = new PmxMaterial(stream, encoding, textureIndexSize);
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    // At least one bone is required, since the root search reads Bones[0].
                    if (count <= 0)
                    {
                        return null;
                    }
                    model.Bones = new PmxBone[count];
                    for (int i = 0; i < count; i++)
                    {
                        model.Bones[i] = new PmxBone(stream, encoding, boneIndexSize, i);
                    }
                    // Finds the root by following Parent links from bone 0. Example: bone 0 has
                    // parent 2, bone 2 has parent 1, bone 1 has parent -1, so the walk moves 2 → 1
                    // and stops with root 1. If bone 0 has no parent, it is the root.
                    int rootIndex = model.Bones[0].Parent;
                    if (rootIndex < 0)
                    {
                        rootIndex = 0;
                    }
                    else
                    {
                        if (rootIndex >= count)
                        {
                            return null;
                        }
                        // The step counter stops a cyclic parent chain: a walk longer than the
                        // bone count is treated as a loop and the load fails, as does any parent
                        // index past the end.
                        int steps = 0;
                        while (model.Bones[rootIndex].Parent >= 0)
                        {
                            if ((model.Bones[rootIndex].Parent >= count) || (++steps > count))
                            {
                                return null;
                            }
                            rootIndex = model.Bones[rootIndex].Parent;
                        }
                    }
                    model.RootFrameIndex = rootIndex;

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    // Morphs are read with every index width because their offsets can refer to
                    // vertices, bones, other morphs, materials or rigid bodies.
                    model.Morphs = new PmxMorph[count];
                    model.MorphBase = new PmxMorphBase();
                    model.ValidMorphList = new List<int>();
                    for (int i = 0; i < count; i++)
                    {
                        PmxMorph morph = new PmxMorph(stream, encoding, vertexIndexSize, boneIndexSize, morphIndexSize, materialIndexSize, rigidBodyIndexSize, i);
                        model.Morphs[i] = morph;
                        // Vertex and UV morphs register the base vertex of each offset in
                        // MorphBase; an offset index outside the vertex array aborts the load.
                        if ((morph.MorphType == MorphType.Vertex) || (morph.MorphType == MorphType.UV) || (morph.MorphType == MorphType.UV1) || (morph.MorphType == MorphType.UV2) || (morph.MorphType == MorphType.UV3) || (morph.MorphType == MorphType.UV4))
                        {
                            for (int j = 0; j < morph.Offsets.Length; j++)
                            {
                                if ((morph.Offsets[j].Index < 0) || (morph.Offsets[j].Index >= vertices.Length))
                                {
                                    return null;
                                }
                                model.MorphBase.Add(morph.Offsets[j].Index, vertices[morph.Offsets[j].Index]);
                            }
                        }
                        // Only morphs on a non-base, non-default panel are listed in
                        // ValidMorphList.
                        if ((morph.PanelType != PanelType.Base) && (morph.PanelType != default(PanelType)))
                        {
                            model.ValidMorphList.Add(i);
                        }
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    model.DisplayFrames = new PmxDisplayFrame[count];
                    for (int i = 0; i < count; i++)
                    {
                        model.DisplayFrames[i] = new PmxDisplayFrame(stream, encoding, i, boneIndexSize, morphIndexSize);
                    }
                    // -1 marks that no facial display frame has been picked.
                    model.FacialFrameIndex = -1;

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    model.RigidBodies = new PmxRigidBody[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Rigid bodies receive the bone array and root index while being read, so
                        // bones and root must be resolved before this section.
                        model.RigidBodies[i] = new PmxRigidBody(stream, encoding, boneIndexSize, model.Bones, model.RootFrameIndex);
                    }

                    if (stream.Read(data, 0, 4) < 4)
                    {
                        return null;
                    }
                    count = BitConverter.ToInt32(data, 0);
                    if (count < 0)
                    {
                        return null;
                    }
                    model.Joints = new PmxJoint[count];
                    for (int i = 0; i < count; i++)
                    {
                        model.Joints[i] = new PmxJoint(stream, encoding, rigidBodyIndexSize);
                    }

                    // Soft bodies exist only from version 2.1, which is the only version above 2.0
                    // that passes the earlier check.
                    if (model.Version >= 2.1f)
                    {
                        if (stream.Read(data, 0, 4) < 4)
                        {
                            return null;
                        }
                        count = BitConverter.ToInt32(data, 0);
                        if (count < 0)
                        {
                            return null;
                        }
                        model.SoftBodies = new PmxSoftBody[count];
                        for (int i = 0; i < count; i++)
                        {
                            model.SoftBodies[i] = new PmxSoftBody(stream, encoding, vertexIndexSize, materialIndexSize, rigidBodyIndexSize);
                        }
                    }
                    // Builds the frame hierarchy and GPU resources from the parsed data; this runs
                    // only when every section has been read.
                    ModelFile.ConstructFrames(device, model, vertices, faces);
                }
            }
            catch (IOException exception)
            {
                // I/O errors while parsing are shown to the user and yield null.
                MessageBox.Show(exception.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            return model;
        }

        /// <summary>
        /// Applies user motion and rebuilds matrices without morphs; MotionBeforePhysics is the
        /// variant that also morphs.
        /// </summary>
        public override void Motion(MotionData[] motionlist, PropertyData property)
        {
            this.BaseMotion(motionlist, null);
            this.MotionBeforePhysicsWithoutMotion(motionlist, null, property);
        }

        /// <summary>
        /// Hands the after-physics work to UpdateAfterPhysics.
        /// </summary>
        public override void MotionAfterPhysics(PhysicsContext physics, bool stillMode, float elapsedTime)
        {
            this.UpdateAfterPhysics(physics, stillMode, elapsedTime);
        }

        /// <summary>
        /// Order matters: user motion first, then morphs, then matrices, because UpdateMatrix reads
        /// both the user and the morph rotations and offsets.
        /// </summary>
        public override void MotionBeforePhysics(MotionData[] motionlist, float[] morphvalues, PropertyData property)
        {
            this.BaseMotion(motionlist, morphvalues);
            this.Morphing(morphvalues);
            this.MotionBeforePhysicsWithoutMotion(motionlist, morphvalues, property);
        }

        public override void MotionBeforePhysicsWithoutMotion(MotionData[] motionlist, float[] morphvalues, PropertyData property)
        {
            this.UpdateMatrix(property);
        }

        /// <summary>
        /// Starts a full matrix rebuild from the root frame, with the model's rotation and position
        /// as the parent transform.
        /// </summary>
        public void LastUpdateMatrix()
        {
            Matrix rootRotate = Matrix.RotationQuaternion(this.rotation);
            this.LastUpdateMatrix(this.RootFrame, rootRotate * Matrix.Translation(this.position), rootRotate);
        }

        /// <summary>
        /// Processes the frame and each of its siblings with the same parent transform; each one
        /// then recurses into its own children.
        /// </summary>
        public void LastUpdateMatrix(PmxFrame frame, Matrix matrix, Matrix parentrotate)
        {
            this.LastUpdateMatrixProcess(frame, matrix, parentrotate);
            PmxFrame sibling = frame;
            while (sibling.Sibling != null)
            {
                sibling = sibling.Sibling;
                this.LastUpdateMatrixProcess(sibling, matrix, parentrotate);
            }
        }

        /// <summary>
        /// Rebuilds one frame's matrices from the given parent transform. An entry in
        /// relatedBonesMatrices replaces the parent transform (for the root, the entry keyed by
        /// RootFrameIndex), and the model scale is applied only at a frame with no parent, so it
        /// reaches every descendant through the parent chain.
        /// </summary>
        protected void LastUpdateMatrixProcess(PmxFrame frame, Matrix matrix, Matrix parentrotate)
        {
            Matrix scaling = Matrix.Identity;
            if (frame.ParentFrame == null)
            {
                if (this.relatedBonesMatrices.ContainsKey(this.RootFrameIndex))
                {
                    matrix = this.relatedBonesMatrices[this.RootFrameIndex].CombinedMatrix;
                    parentrotate = this.relatedBonesMatrices[this.RootFrameIndex].RotateMatrix;
                }
                scaling = Matrix.Scaling(this.scale, this.scale, this.scale);
            }
            else if (this.relatedBonesMatrices.ContainsKey(frame.Bone.Index))
            {
                matrix = this.relatedBonesMatrices[frame.Bone.Index].CombinedMatrix;
                parentrotate = this.relatedBonesMatrices[frame.Bone.Index].RotateMatrix;
            }
            frame.ParentMatrix = matrix;
            frame.ParentRotationMatrix = parentrotate;
            if (!frame.IKFlag)
            {
                // The local rotation is morph × inherited × user, which differs from
                // UpdateMatrixProcess, where it is morph × user × inherited.
                Matrix localRotation = Matrix.RotationQuaternion((frame.MorphRotation * frame.InherehRotation) * frame.UserRotation);
                frame.RotationMatrix = localRotation * parentrotate;
                frame.LocalQuaternion = Quaternion.RotationMatrix(frame.RotationMatrix);
                // Moves the bone to the origin, rotates, moves it back to its rest position plus
                // the user, morph and inherited offsets, then applies the parent. Example: a bone
                // at (0,10,0) with no rotation and UserXYZ (1,0,0) maps its rest point to (1,10,0)
                // before the parent transform.
                frame.CombinedMatrix = ((((scaling * Matrix.Translation(-frame.Bone.Position)) * localRotation) * Matrix.Translation(((frame.Bone.Position + frame.UserXYZ) + frame.MorphXYZ) + frame.InhereXYZ)) * matrix);
            }
            else
            {
                // IK-solved frames reuse IKmat, which already contains the rest position and user
                // offset, so only the morph and inherited offsets are added.
                frame.RotationMatrix = frame.IKmat_local * parentrotate;
                frame.CombinedMatrix = (frame.IKmat * Matrix.Translation(frame.MorphXYZ + frame.InhereXYZ)) * matrix;
                frame.LocalQuaternion = Quaternion.RotationMatrix(frame.RotationMatrix);
                frame.I_LocalRotate = Quaternion.RotationMatrix(frame.IKmat_local);
            }
            if (frame.FirstChild != null)
            {
                this.LastUpdateMatrix(frame.FirstChild, frame.CombinedMatrix, frame.RotationMatrix);
            }
        }

        /// <summary>
        /// Remembers the property for the after-physics pass, then poses the before-physics frames.
        /// </summary>
        public override void UpdateMatrix(PropertyData property)
        {
            this.currentprop = property as CharacterPropertyData;
            this.UpdateMatrix(property, this.matrixframes);
        }

        /// <summary>
        /// Must follow an UpdateMatrix(PropertyData) call, since it reuses the property that call
        /// stored.
        /// </summary>
        public override void UpdateMatrix_AfterPhysics()
        {
            this.UpdateMatrix(this.currentprop, this.matrixframes_after);
        }

        /// <summary>
        /// Frames are processed in array order, which CreateInhereBoneList sorts by transform rank,
        /// then hierarchy depth, then bone index.
        /// </summary>
        public void UpdateMatrix(PropertyData property, PmxFrame[] frames)
        {
            foreach (PmxFrame frame in frames)
            {
                if (frame.IKFlag)
                {
                    frame.IKFlag = false;
                }
                // Seeds IKQuat with morph × user rotation; UpdateMatrixProcess builds the local
                // rotation from IKQuat, so frames untouched by IK keep this value.
                frame.IKQuat = frame.MorphRotation * frame.UserRotation;
            }
            for (int i = 0; i < frames.Length; i++)
            {
                this.UpdateMatrixProcess(frames[i], property as CharacterPropertyData);
            }
        }

        /// <summary>
        /// Rank-filtered variant: processes the frame and its siblings at one transform rank and
        /// recurses through children of every rank.
        /// </summary>
        public void UpdateMatrix(PmxFrame frame, Matrix matrix, Matrix parentrotate, Vector3 parentmove, CharacterPropertyData prop, int rank)
        {
            this.UpdateMatrixProcess(frame, matrix, parentrotate, parentmove, prop, rank);
            PmxFrame sibling = frame;
            while (sibling.Sibling != null)
            {
                sibling = sibling.Sibling;
                this.UpdateMatrixProcess(sibling, matrix, parentrotate, parentmove, prop, rank);
            }
        }

        /// <summary>
        /// Recomputes a frame only when its TransformRank equals rank, but always descends, so
        /// children at other ranks still receive this frame's current matrices. A bone that owns an
        /// IK chain runs the solver right after its own matrices are set.
        /// </summary>
        protected void UpdateMatrixProcess(PmxFrame frame, Matrix matrix, Matrix parentrotate, Vector3 parentmove, CharacterPropertyData prop, int rank)
        {
            if (frame.Bone.TransformRank == rank)
            {
                Matrix scaling = Matrix.Identity;
                if (frame.ParentFrame == null)
                {
                    if (this.relatedBonesMatrices.ContainsKey(this.RootFrameIndex))
                    {
                        matrix = this.relatedBonesMatrices[this.RootFrameIndex].CombinedMatrix;
                        parentrotate = this.relatedBonesMatrices[this.RootFrameIndex].RotateMatrix;
                    }
                    scaling = Matrix.Scaling(this.scale, this.scale, this.scale);
                }
                else if (this.relatedBonesMatrices.ContainsKey(frame.Bone.Index))
                {
                    matrix = this.relatedBonesMatrices[frame.Bone.Index].CombinedMatrix;
                    parentrotate = this.relatedBonesMatrices[frame.Bone.Index].RotateMatrix;
                }
                frame.ParentMatrix = matrix;
                frame.ParentRotationMatrix = parentrotate;
                frame.Move = (parentmove + frame.UserXYZ) + frame.MorphXYZ;
                Matrix localRotation = Matrix.RotationQuaternion((frame.MorphRotation * frame.UserRotation) * frame.InherehRotation);
                frame.LocalQuaternion = Quaternion.RotationMatrix(localRotation * parentrotate);
                frame.mat_normal = localRotation * parentrotate;
                frame.IKmat_local = Matrix.Identity;
                frame.IKQuat = Quaternion.Identity;
                frame.IKFlag = false;
                frame.RotationMatrix = frame.mat_normal;
                frame.CombinedMatrix = ((((scaling * Matrix.Translation(-frame.Bone.Position)) * localRotation) * Matrix.Translation(((frame.Bone.Position + frame.UserXYZ) + frame.MorphXYZ) + frame.InhereXYZ)) * matrix);
                // The chain is solved only if enabled in prop and its first link is not driven by
                // dynamic physics; prop must therefore be non-null when an IK bone is reached.
                if (frame.Bone.IK != null)
                {
                    int ikListIndex = frame.Bone.IK.IKListIndex;
                    if (prop.ikEnableList[ikListIndex] && ((((this.IKList[ikListIndex].NextFrame.Frame.RelatedRigidBody < 0) || !RenderPanel.EnablePhysics) || (!this.EnablePhysics || this.DisabledPhysicsFromSize)) || ((!prop.physics || (this.RigidBodies[this.IKList[ikListIndex].NextFrame.Frame.RelatedRigidBody].DynamicsType == DynamicsType.Static)) || this.RigidBodies[this.IKList[ikListIndex].NextFrame.Frame.RelatedRigidBody].NoRelatedBone)))
                    {
                        this.IKList[ikListIndex].EndFrame.Frame.IKmat_local = Matrix.RotationQuaternion(this.IKList[ikListIndex].EndFrame.Frame.UserRotation);
                        this.IKList[ikListIndex].EndFrame.Frame.IKmat = ((Matrix.Translation(-this.IKList[ikListIndex].EndFrame.Frame.Bone.Position) * this.IKList[ikListIndex].EndFrame.Frame.IKmat_local) * Matrix.Translation(this.IKList[ikListIndex].EndFrame.Frame.Bone.Position));
                        // Runs LoopCount solver passes; ikt = LoopCount / 2 allows the axis
                        // snapping and angle mirroring only during the first half. Example:
                        // LoopCount 40 gives mirroring in passes 0–19 and plain clamping in passes
                        // 20–39.
                        for (int j = 0; j < this.IKList[ikListIndex].IK.LoopCount; j++)
                        {
                            this.UpdateIK(this.IKList[ikListIndex].NextFrame, this.IKList[ikListIndex].Frame, this.IKList[ikListIndex].EndFrame, this.IKList[ikListIndex].IK.RestrictRadian, j, this.IKList[ikListIndex].IK.LoopCount / 2, 0);
                        }
                    }
                }
            }
            if (frame.FirstChild != null)
            {
                this.UpdateMatrix(frame.FirstChild, frame.CombinedMatrix, frame.RotationMatrix, frame.Move, prop, rank);
            }
        }

        /// <summary>
        /// Rank-filtered rebuild without the IK step; it passes a null property to its children.
        /// </summary>
        protected void UpdateMatrixProcess_Old(PmxFrame frame, Matrix matrix, Matrix parentrotate, Vector3 parentmove, int rank)
        {
            if (frame.Bone.TransformRank == rank)
            {
                Matrix scaling = Matrix.Identity;
                if (frame.ParentFrame == null)
                {
                    if (this.relatedBonesMatrices.ContainsKey(this.RootFrameIndex))
                    {
                        matrix = this.relatedBonesMatrices[this.RootFrameIndex].CombinedMatrix;
                        parentrotate = this.relatedBonesMatrices[this.RootFrameIndex].RotateMatrix;
                    }
                    scaling = Matrix.Scaling(this.scale, this.scale, this.scale);
                }
                else if (this.relatedBonesMatrices.ContainsKey(frame.Bone.Index))
                {
                    matrix = this.relatedBonesMatrices[frame.Bone.Index].CombinedMatrix;
                    parentrotate = this.relatedBonesMatrices[frame.Bone.Index].RotateMatrix;
                }
                frame.ParentMatrix = matrix;
                frame.ParentRotationMatrix = parentrotate;
                frame.Move = (parentmove + frame.UserXYZ) + frame.MorphXYZ;
                Matrix localRotation = Matrix.RotationQuaternion((frame.MorphRotation * frame.UserRotation) * frame.InherehRotation);
                // The quaternion comes from parentrotate × localRotation, the reverse of the
                // product stored in mat_normal on the next line.
                frame.LocalQuaternion = Quaternion.RotationMatrix(parentrotate * localRotation);
                frame.mat_normal = localRotation * parentrotate;
                frame.IKmat_local = Matrix.Identity;
                frame.IKQuat = Quaternion.Identity;
                frame.IKFlag = false;
                frame.RotationMatrix = frame.mat_normal;
                frame.CombinedMatrix = ((((scaling * Matrix.Translation(-frame.Bone.Position)) * localRotation) * Matrix.Translation(((frame.Bone.Position + frame.UserXYZ) + frame.MorphXYZ) + frame.InhereXYZ)) * matrix);
            }
            if (frame.FirstChild != null)
            {
                this.UpdateMatrix(frame.FirstChild, frame.CombinedMatrix, frame.RotationMatrix, frame.Move, null, rank);
            }
        }

        /// <summary>
        /// Main per-frame pose step used by UpdateMatrix. It picks the parent transform, computes
        /// the inherited rotation and offset from the source frame, builds the rotation and
        /// combined matrices, and runs the bone's IK chain if it owns one. The inheritance source
        /// must already be posed in this pass for its values to be current.
        /// </summary>
        protected void UpdateMatrixProcess(PmxFrame frame, CharacterPropertyData prop)
        {
            Matrix parentMatrix;
            Matrix parentRotationMatrix;
            Vector3 parentMove;
            if (frame.ParentFrame != null)
            {
                parentMatrix = frame.ParentFrame.CombinedMatrix;
                parentRotationMatrix = frame.ParentFrame.RotationMatrix;
                parentMove = frame.ParentFrame.Move;
            }
            else
            {
                // A frame with no parent is placed by the model's rotation and position; the
                // rotation input then also carries that translation.
                parentMatrix = Matrix.RotationQuaternion(this.rotation) * Matrix.Translation(this.position);
                parentRotationMatrix = parentMatrix;
                parentMove = this.position;
            }
            Matrix scaling = Matrix.Identity;
            // Overrides from relatedBonesMatrices win over the parent chain; the model scale
            // applies only at a parentless frame.
            if (frame.ParentFrame == null)
            {
                if (this.relatedBonesMatrices.ContainsKey(this.RootFrameIndex))
                {
                    parentMatrix = this.relatedBonesMatrices[this.RootFrameIndex].CombinedMatrix;
                    parentRotationMatrix = this.relatedBonesMatrices[this.RootFrameIndex].RotateMatrix;
                }
                scaling = Matrix.Scaling(this.scale, this.scale, this.scale);
            }
            else if (this.relatedBonesMatrices.ContainsKey(frame.Bone.Index))
            {
                parentMatrix = this.relatedBonesMatrices[frame.Bone.Index].CombinedMatrix;
                parentRotationMatrix = this.relatedBonesMatrices[frame.Bone.Index].RotateMatrix;
            }
            if (frame.Bone.InhereBoneIndex >= 0)
            {
                PmxFrame inhereFrame = this.FrameList[frame.Bone.InhereBoneIndex];
                if ((frame.Bone.BoneFlags & BoneType.InhereRotate) > BoneType.NONE)
                {
                    float inhereRate = frame.Bone.InhereRate;
                    Quaternion inhereRotate;
                    if ((frame.Bone.BoneFlags & BoneType.InhereLocalRotate) > BoneType.NONE)
                    {
                        // The rotation source depends on flags: with InhereLocalRotate it is the
                        // source's full combined matrix, with an IK-solved source it is IKQuat ×
                        // inherited rotation, and otherwise it is the source's I_LocalRotate.
                        inhereRotate = Quaternion.RotationMatrix(inhereFrame.CombinedMatrix);
                    }
                    else if (inhereFrame.IKFlag)
                    {
                        inhereRotate = inhereFrame.IKQuat * inhereFrame.InherehRotation;
                    }
                    else
                    {
                        inhereRotate = inhereFrame.I_LocalRotate;
                    }
                    // A negative rate flips the axis and continues with the positive rate.
                    // Example: rate -0.5 on a 40° turn about +X becomes a 20° turn about -X after
                    // the slerp below.
                    if (frame.Bone.InhereRate < 0f)
                    {
                        inhereRotate = Quaternion.RotationAxis(-inhereRotate.Axis, inhereRotate.Angle);
                        inhereRate = -inhereRate;
                    }
                    // Above 1 the angle is scaled about the same axis, below 1 the rotation is
                    // slerped from identity, and exactly 1 copies it.
                    if (inhereRate > 1f)
                    {
                        frame.InherehRotation = Quaternion.RotationAxis(inhereRotate.Axis, inhereRotate.Angle * inhereRate);
                    }
                    else if (inhereRate < 1f)
                    {
                        frame.InherehRotation = Quaternion.Slerp(Quaternion.Identity, inhereRotate, inhereRate);
                    }
                    else
                    {
                        frame.InherehRotation = inhereRotate;
                    }
                }
                if ((frame.Bone.BoneFlags & BoneType.InhereXYZ) > BoneType.NONE)
                {
                    // The inherited offset is the source's user offset plus the source's own
                    // inherited offset, so chains of inheritance add up; the rate is not applied
                    // here.
                    frame.InhereXYZ = inhereFrame.UserXYZ + inhereFrame.InhereXYZ;
                }
            }
            frame.ParentMatrix = parentMatrix;
            frame.ParentRotationMatrix = parentRotationMatrix;
            frame.Move = parentMove + frame.UserXYZ;
            frame.Move += frame.MorphXYZ;
            // IKQuat holds morph × user from the seeding step, or the solved rotation when IK has
            // already run on this frame this pass.
            frame.I_LocalRotate = frame.IKQuat * frame.InherehRotation;
            Matrix localRotation = Matrix.RotationQuaternion(frame.I_LocalRotate);
            frame.RotationMatrix = localRotation * parentRotationMatrix;
            frame.LocalQuaternion = Quaternion.RotationMatrix(frame.RotationMatrix);
            frame.mat_normal = frame.RotationMatrix;
            // The same rest-position sandwich as LastUpdateMatrixProcess, with the scale applied
            // first and the parent last.
            frame.CombinedMatrix = (((scaling * Matrix.Translation(-frame.Bone.Position)) * localRotation) * Matrix.Translation(((frame.Bone.Position + frame.UserXYZ) + frame.MorphXYZ) + frame.InhereXYZ)) * parentMatrix;
            if (frame.Bone.IK != null)
            {
                int index = frame.Bone.IK.IKListIndex;
                // Same physics test as UpdateIK(PropertyData), plus prop.physics: a chain whose
                // first link rides a dynamic body is left to physics.
                if (prop.ikEnableList[index] && ((((this.IKList[index].NextFrame.Frame.RelatedRigidBody < 0) || !RenderPanel.EnablePhysics) || (!this.EnablePhysics || this.DisabledPhysicsFromSize)) || ((!prop.physics || (this.RigidBodies[this.IKList[index].NextFrame.Frame.RelatedRigidBody].DynamicsType == DynamicsType.Static)) || this.RigidBodies[this.IKList[index].NextFrame.Frame.RelatedRigidBody].NoRelatedBone)))
                {
                    // The end frame is posed first so the solver measures from its current
                    // position.
                    this.UpdateMatrixProcess(this.IKList[index].EndFrame.Frame, prop);
                    // Every link's IKQuat is reset to identity so each solve starts fresh; pass 0
                    // folds the user rotation back in.
                    for (PmxIKFrameChild child = this.IKList[index].NextFrame; child != null; child = child.NextFrame)
                    {
                        child.Frame.IKQuat = Quaternion.Identity;
                    }
                    // The end frame gets a rotation-only IK matrix about its rest position built
                    // from its user rotation.
                    this.IKList[index].EndFrame.Frame.IKmat_local = Matrix.RotationQuaternion(this.IKList[index].EndFrame.Frame.UserRotation);
                    this.IKList[index].EndFrame.Frame.IKmat = ((Matrix.Translation(-this.IKList[index].EndFrame.Frame.Bone.Position) * this.IKList[index].EndFrame.Frame.IKmat_local) * Matrix.Translation(this.IKList[index].EndFrame.Frame.Bone.Position));
                    for (int i = 0; i < this.IKList[index].IK.LoopCount; i++)
                    {
                        this.UpdateIK(this.IKList[index].NextFrame, this.IKList[index].Frame, this.IKList[index].EndFrame, this.IKList[index].IK.RestrictRadian, i, this.IKList[index].IK.LoopCount / 2, 0);
                    }
                }
                else
                {
                    // A disabled chain clears this bone's own IK matrices and quaternion so stale
                    // solver output does not remain.
                    frame.IKmat_local = Matrix.Identity;
                    frame.IKmat = Matrix.Identity;
                    frame.IKQuat = Quaternion.Identity;
                }
            }
        }

        /// <summary>
        /// Physics before the step is handled by UpdatePhysicsBefore.
        /// </summary>
        public override void UpdatePhysics(PhysicsContext physics, float elapsedTime)
        {
            this.UpdatePhysicsBefore(physics, elapsedTime);
        }

        /// <summary>
        /// Offsets are propagated before rotations; both trees start with zero offset and identity
        /// rotation at their frame-less roots.
        /// </summary>
        public void UpdateInhereBones()
        {
            this.InhereXYZBone(this.InhereXYZTree, Vector3.Zero, Vector3.Zero);
            this.InhereRotateBone(this.InhereRotateTree, Quaternion.Identity, Quaternion.Identity);
        }

        /// <summary>
        /// Rebuilds combined matrices over a frame tree after inheritance: bones with InhereRotate
        /// use user × morph × inherited, and the others use user × morph followed by IKmat_local.
        /// InherehRotation is cleared to identity only after siblings and children are done, so the
        /// next pass starts from none.
        /// </summary>
        public void UpdateMatrixAfterInhere(PmxFrame frame, Matrix matrix, Matrix parentrotate)
        {
            Matrix mat;
            if ((frame.Bone.BoneFlags & BoneType.InhereRotate) > BoneType.NONE)
            {
                mat = Matrix.RotationQuaternion((frame.UserRotation * frame.MorphRotation) * frame.InherehRotation);
            }
            else
            {
                mat = Matrix.RotationQuaternion(frame.UserRotation * frame.MorphRotation) * frame.IKmat_local;
            }
            frame.CombinedMatrix = ((Matrix.Translation(-frame.Bone.Position) * mat) * Matrix.Translation(((frame.Bone.Position + frame.UserXYZ) + frame.MorphXYZ) + frame.InhereXYZ)) * matrix;
            if (frame.Sibling != null)
            {
                this.UpdateMatrixAfterInhere(frame.Sibling, matrix, parentrotate);
            }
            if (frame.FirstChild != null)
            {
                this.UpdateMatrixAfterInhere(frame.FirstChild, frame.CombinedMatrix, frame.mat_normal);
            }
            frame.InherehRotation = Quaternion.Identity;
        }

        /// <summary>
        /// Solves every enabled IK chain in IKList order; the property must be a
        /// CharacterPropertyData whose ikEnableList has an entry for each chain.
        /// </summary>
        public void UpdateIK(PropertyData property)
        {
            CharacterPropertyData prop = property as CharacterPropertyData;
            for (int i = 0; i < this.IKList.Count; i++)
            {
                if (prop.ikEnableList[i])
                {
                    if ((((this.IKList[i].NextFrame.Frame.RelatedRigidBody < 0) || !RenderPanel.EnablePhysics) || (!this.EnablePhysics || this.DisabledPhysicsFromSize)) || ((!prop.physics || (this.RigidBodies[this.IKList[i].NextFrame.Frame.RelatedRigidBody].DynamicsType == DynamicsType.Static)) || this.RigidBodies[this.IKList[i].NextFrame.Frame.RelatedRigidBody].NoRelatedBone))
                    {
                        this.IKList[i].EndFrame.Frame.IKmat_local = Matrix.RotationQuaternion(this.IKList[i].EndFrame.Frame.UserRotation);
                        this.IKList[i].EndFrame.Frame.IKmat = ((Matrix.Translation(-this.IKList[i].EndFrame.Frame.Bone.Position) * this.IKList[i].EndFrame.Frame.IKmat_local) * Matrix.Translation(this.IKList[i].EndFrame.Frame.Bone.Position));
                        for (int j = 0; j < this.IKList[i].IK.LoopCount; j++)
                        {
                            this.UpdateIK(this.IKList[i].NextFrame, this.IKList[i].Frame, this.IKList[i].EndFrame, this.IKList[i].IK.RestrictRadian, j, this.IKList[i].IK.LoopCount / 2, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One solver step for one link, which then recurses down the chain with depth + 1. It
        /// rotates the link so the direction toward endframe turns toward the direction toward
        /// target, capped per step, then applies axis and angle limits, updates the chain's
        /// matrices, and returns false only when the link was already aligned.
        /// </summary>
        private bool UpdateIK(PmxIKFrameChild ikframe, PmxFrame target, PmxIKFrameChild endframe, float restrictRadian, int loop, int ikt, int depth)
        {
            // Both vectors point from the link toward endframe and toward target and are
            // normalized, so their difference is small only when the directions nearly match.
            Vector3 endDir = Vector3.Normalize(ikframe.Frame.Position - endframe.Frame.Position);
            Vector3 targetDir = Vector3.Normalize(ikframe.Frame.Position - target.Position);
            ikframe.Frame.IKFlag = true;
            // An aligned link is skipped, but later links still get their turn.
            if (((endDir - targetDir).LengthSquared() < 1E-07f))
            {
                if (ikframe.NextFrame != null)
                {
                    this.UpdateIK(ikframe.NextFrame, target, endframe, restrictRadian, loop, ikt, depth + 1);
                }
                return false;
            }
            // The cross product is perpendicular to both directions, so turning about it moves one
            // direction toward the other.
            Vector3 rotationAxis = Vector3.Cross(endDir, targetDir);
            if ((ikframe.Frame.Bone.BoneFlags & BoneType.FixAxis) > BoneType.NONE)
            {
                // For a fixed-axis bone, both directions are viewed along the axis (a look-at view
                // from the axis point toward the origin), their view-space Z is dropped, and the
                // turn sense decides between +axis and -axis.
                Vector3 axis = Vector3.Normalize(Vector3.TransformCoordinate(ikframe.Frame.Bone.Axis, ikframe.Frame.ParentFrame.mat_normal));
                Matrix lookAt = Matrix.LookAtLH(axis, Vector3.Zero, Vector3.UnitY);
                endDir = Vector3.TransformNormal(endDir, lookAt);
                targetDir = Vector3.TransformNormal(targetDir, lookAt);
                endDir.Z = 0f;
                targetDir.Z = 0f;
                // A projection with squared length 0.1 or less gives no usable direction; the axis
                // is then zeroed and endDir is set to targetDir, so the angle computed below is 0.
                if ((endDir.LengthSquared() > 0.1) && (targetDir.LengthSquared() > 0.1))
                {
                    endDir = Vector3.Normalize(endDir);
                    targetDir = Vector3.Normalize(targetDir);
                    if (Vector3.Cross(endDir, targetDir).Z < 0f)
                    {
                        rotationAxis = axis;
                    }
                    else
                    {
                        rotationAxis = -axis;
                    }
                }
                else
                {
                    rotationAxis = Vector3.Zero;
                    endDir = targetDir;
                }
            }
            // During the first half of the passes, a link whose limits allow only one axis has its
            // turn snapped to that local axis, with the sign chosen by projecting onto the
            // matching row of the parent's mat_normal.
            if (ikframe.Link.Restrict && (loop < ikt))
            {
                // All Y and Z limits are zero, so only X can turn.
                if (((((ikframe.Link.Lower.Y == 0f) && (ikframe.Link.Upper.Y == 0f)) && (ikframe.Link.Lower.Z == 0f)) && (ikframe.Link.Upper.Z == 0f)))
                {
                    if (((((rotationAxis.X * ikframe.Frame.ParentFrame.mat_normal.M11) + (rotationAxis.Y * ikframe.Frame.ParentFrame.mat_normal.M12)) + (rotationAxis.Z * ikframe.Frame.ParentFrame.mat_normal.M13)) >= 0f))
                    {
                        rotationAxis.X = 1f;
                    }
                    else
                    {
                        rotationAxis.X = -1f;
                    }
                    rotationAxis.Y = 0f;
                    rotationAxis.Z = 0f;
                }
                else if (((((ikframe.Link.Lower.X == 0f) && (ikframe.Link.Upper.X == 0f)) && (ikframe.Link.Lower.Z == 0f)) && (ikframe.Link.Upper.Z == 0f)))
                {
                    if (((((rotationAxis.X * ikframe.Frame.ParentFrame.mat_normal.M21) + (rotationAxis.Y * ikframe.Frame.ParentFrame.mat_normal.M22)) + (rotationAxis.Z * ikframe.Frame.ParentFrame.mat_normal.M23)) >= 0f))
                    {
                        rotationAxis.Y = 1f;
                    }
                    else
                    {
                        rotationAxis.Y = -1f;
                    }
                    rotationAxis.X = 0f;
                    rotationAxis.Z = 0f;
                }
                else if (((((ikframe.Link.Lower.X == 0f) && (ikframe.Link.Upper.X == 0f)) && (ikframe.Link.Lower.Y == 0f)) && (ikframe.Link.Upper.Y == 0f)))
                {
                    if (((((rotationAxis.X * ikframe.Frame.ParentFrame.mat_normal.M31) + (rotationAxis.Y * ikframe.Frame.ParentFrame.mat_normal.M32)) + (rotationAxis.Z * ikframe.Frame.ParentFrame.mat_normal.M33)) >= 0f))
                    {
                        rotationAxis.Z = 1f;
                    }
                    else
                    {
                        rotationAxis.Z = -1f;
                    }
                    rotationAxis.X = 0f;
                    rotationAxis.Y = 0f;
                }
                else
                {
                    // Limits on several axes: the axis is projected onto the rows of the link's
                    // mat_normal to express it in local terms, then normalized.
                    Vector3 localAxis;
                    localAxis.X = ((rotationAxis.X * ikframe.Frame.mat_normal.M11) + (rotationAxis.Y * ikframe.Frame.mat_normal.M12)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M13);
                    localAxis.Y = ((rotationAxis.X * ikframe.Frame.mat_normal.M21) + (rotationAxis.Y * ikframe.Frame.mat_normal.M22)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M23);
                    localAxis.Z = ((rotationAxis.X * ikframe.Frame.mat_normal.M31) + (rotationAxis.Y * ikframe.Frame.mat_normal.M32)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M33);
                    rotationAxis.X = localAxis.X;
                    rotationAxis.Y = localAxis.Y;
                    rotationAxis.Z = localAxis.Z;
                    rotationAxis = Vector3.Normalize(rotationAxis);
                }
            }
            else
            {
                // Same projection onto the rows of mat_normal for unrestricted links and for
                // restricted links in the later passes.
                Vector3 localAxis;
                localAxis.X = ((rotationAxis.X * ikframe.Frame.mat_normal.M11) + (rotationAxis.Y * ikframe.Frame.mat_normal.M12)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M13);
                localAxis.Y = ((rotationAxis.X * ikframe.Frame.mat_normal.M21) + (rotationAxis.Y * ikframe.Frame.mat_normal.M22)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M23);
                localAxis.Z = ((rotationAxis.X * ikframe.Frame.mat_normal.M31) + (rotationAxis.Y * ikframe.Frame.mat_normal.M32)) + (rotationAxis.Z * ikframe.Frame.mat_normal.M33);
                rotationAxis.X = localAxis.X;
                rotationAxis.Y = localAxis.Y;
                rotationAxis.Z = localAxis.Z;
                rotationAxis = Vector3.Normalize(rotationAxis);
            }
            // The dot is clamped because rounding can push it just past ±1, where Acos would
            // return NaN.
            float dot = ((endDir.X * targetDir.X) + (endDir.Y * targetDir.Y)) + (endDir.Z * targetDir.Z);
            if (dot > 1f)
            {
                dot = 1f;
            }
            if (dot < -1f)
            {
                dot = -1f;
            }
            // Half the angle between the directions, capped at 2 × restrictRadian × (depth + 1).
            // Example: restrictRadian 0.2 allows a half-angle of 0.4 (0.8 rad of turn) at depth 0
            // and 0.8 at depth 1.
            float halfAngle = (float)(0.5 * Math.Acos(dot));
            if (halfAngle > (restrictRadian * (depth + 1)) * 2f)
            {
                halfAngle = (restrictRadian * (depth + 1)) * 2f;
            }
            float sinHalf = (float)Math.Sin(halfAngle);
            // Builds a unit quaternion from the axis and half-angle; a zero axis from the
            // fixed-axis case gives identity.
            Quaternion stepQuat = new Quaternion
            {
                X = rotationAxis.X * sinHalf,
                Y = rotationAxis.Y * sinHalf,
                Z = rotationAxis.Z * sinHalf,
                W = (float)Math.Cos(halfAngle)
            };
            // The step is premultiplied onto the link's accumulated IK rotation.
            ikframe.Frame.IKQuat = stepQuat * ikframe.Frame.IKQuat;
            // IKQuat was reset to identity before the passes, so on pass 0 the user × morph ×
            // inherited rotation is multiplied in once.
            if (loop == 0)
            {
                ikframe.Frame.IKQuat *= (ikframe.Frame.UserRotation * ikframe.Frame.MorphRotation) * ikframe.Frame.InherehRotation;
            }
            Matrix ikRotation = Matrix.RotationQuaternion(ikframe.Frame.IKQuat);
            // For restricted links the rotation is split into Euler angles, each angle is limited,
            // and the matrix and IKQuat are rebuilt.
            if (ikframe.Link.Restrict)
            {
                float angleX;
                float cosX;
                float angle;
                bool loopFlag;
                // The decomposition order is chosen by which axis has both X limits strictly
                // inside ±π/2: X first, else Y, else Z. That axis takes the asin term, which is
                // only defined within ±π/2.
                if (((ikframe.Link.Lower.X > -1.5707963267948966) && (ikframe.Link.Upper.X < 1.5707963267948966)))
                {
                    angleX = (float)Math.Asin(-ikRotation.M32);
                    // The asin angle is clamped to ±FLIMIT so cosX stays away from zero in the
                    // divisions below.
                    if (Math.Abs(angleX) > FLIMIT)
                    {
                        if (angleX < 0f)
                        {
                            angleX = -1.535889f;
                        }
                        else
                        {
                            angleX = FLIMIT;
                        }
                    }
                    cosX = (float)Math.Cos(angleX);
                    angle = (float)Math.Atan2(ikRotation.M31 / cosX, ikRotation.M33 / cosX);
                    float z = (float)Math.Atan2(ikRotation.M12 / cosX, ikRotation.M22 / cosX);
                    // Mirroring at the limits is allowed only in the first half of the passes;
                    // after that angles are clamped.
                    loopFlag = loop < ikt;
                    angleX = this.GetUpperLowerRadian(angleX, ikframe.Link.Lower.X, ikframe.Link.Upper.X, loopFlag);
                    angle = this.GetUpperLowerRadian(angle, ikframe.Link.Lower.Y, ikframe.Link.Upper.Y, loopFlag);
                    z = this.GetUpperLowerRadian(z, ikframe.Link.Lower.Z, ikframe.Link.Upper.Z, loopFlag);
                    // The matrix is rebuilt in the order that matches this decomposition, Z then X
                    // then Y.
                    ikRotation = (Matrix.RotationZ(z) * Matrix.RotationX(angleX)) * Matrix.RotationY(angle);
                }
                else if (((ikframe.Link.Lower.Y > -1.5707963267948966) && (ikframe.Link.Upper.Y < 1.5707963267948966)))
                {
                    angle = (float)Math.Asin(-ikRotation.M13);
                    if (Math.Abs(angle) > FLIMIT)
                    {
                        if (angle < 0f)
                        {
                            angle = -1.535889f;
                        }
                        else
                        {
                            angle = FLIMIT;
                        }
                    }
                    float cos = (float)Math.Cos(angle);
                    float x = (float)Math.Atan2(ikRotation.M23 / cos, ikRotation.M33 / cos);
                    float z = (float)Math.Atan2(ikRotation.M12 / cos, ikRotation.M11 / cos);
                    loopFlag = loop < ikt;
                    x = this.GetUpperLowerRadian(x, ikframe.Link.Lower.X, ikframe.Link.Upper.X, loopFlag);
                    angle = this.GetUpperLowerRadian(angle, ikframe.Link.Lower.Y, ikframe.Link.Upper.Y, loopFlag);
                    z = this.GetUpperLowerRadian(z, ikframe.Link.Lower.Z, ikframe.Link.Upper.Z, loopFlag);
                    ikRotation = (Matrix.RotationX(x) * Matrix.RotationY(angle)) * Matrix.RotationZ(z);
                }
                else
                {
                    // Remaining case: Z takes the asin term, and the rebuild order is Y, Z, X.
                    angle = (float)Math.Asin(-ikRotation.M21);
                    if (Math.Abs(angle) > FLIMIT)
                    {
                        if (angle < 0f)
                        {
                            angle = -1.535889f;
                        }
                        else
                        {
                            angle = FLIMIT;
                        }
                    }
                    float cos = (float)Math.Cos(angle);
                    float x = (float)Math.Atan2(ikRotation.M23 / cos, ikRotation.M22 / cos);
                    float y = (float)Math.Atan2(ikRotation.M31 / cos, ikRotation.M11 / cos);
                    loopFlag = loop < ikt;
                    x = this.GetUpperLowerRadian(x, ikframe.Link.Lower.X, ikframe.Link.Upper.X, loopFlag);
                    y = this.GetUpperLowerRadian(y, ikframe.Link.Lower.Y, ikframe.Link.Upper.Y, loopFlag);
                    angle = this.GetUpperLowerRadian(angle, ikframe.Link.Lower.Z, ikframe.Link.Upper.Z, loopFlag);
                    ikRotation = (Matrix.RotationY(y) * Matrix.RotationZ(angle)) * Matrix.RotationX(x);
                }
                ikframe.Frame.IKQuat = Quaternion.RotationMatrix(ikRotation);
            }
            // IKmat rotates about the rest position and then adds the user, morph and inherited
            // offsets, the same layout as CombinedMatrix without the parent.
            ikframe.Frame.IKmat_local = ikRotation;
            ikframe.Frame.IKmat = (Matrix.Translation(-ikframe.Frame.Bone.Position) * ikRotation) * Matrix.Translation(((ikframe.Frame.Bone.Position + ikframe.Frame.UserXYZ) + ikframe.Frame.MorphXYZ) + ikframe.Frame.InhereXYZ);
            // Follows the chain's ParentFrame links starting at this link, recomputing each
            // combined matrix from its bone parent; the last entry, whose ParentFrame is null, is
            // not updated.
            for (PmxIKFrameChild child = ikframe; child.ParentFrame != null; child = child.ParentFrame)
            {
                if (child.Frame.ParentFrame != null)
                {
                    child.Frame.CombinedMatrix = child.Frame.IKmat * child.Frame.ParentFrame.CombinedMatrix;
                    child.Frame.mat_normal = child.Frame.IKmat_local * child.Frame.ParentFrame.CombinedMatrix;
                    // mat_normal keeps the rotational part: the translation row is zeroed and M44
                    // is set to 1.
                    child.Frame.mat_normal.M41 = child.Frame.mat_normal.M42 = child.Frame.mat_normal.M43 = 0f;
                    child.Frame.mat_normal.M44 = 1f;
                }
                else
                {
                    child.Frame.CombinedMatrix = child.Frame.IKmat;
                    child.Frame.mat_normal = child.Frame.IKmat_local;
                }
            }
            // The end frame is refreshed so the next link measures from its new position.
            PmxIKFrameChild frame = endframe;
            if (frame.Frame.ParentFrame != null)
            {
                frame.Frame.CombinedMatrix = frame.Frame.IKmat * frame.Frame.ParentFrame.CombinedMatrix;
                frame.Frame.mat_normal = frame.Frame.IKmat_local * frame.Frame.ParentFrame.CombinedMatrix;
                frame.Frame.mat_normal.M41 = frame.Frame.mat_normal.M42 = frame.Frame.mat_normal.M43 = 0f;
                frame.Frame.mat_normal.M44 = 1f;
            }
            else
            {
                frame.Frame.CombinedMatrix = frame.Frame.IKmat;
                frame.Frame.mat_normal = frame.Frame.IKmat_local;
            }
            ikframe.Frame.I_Rotate = ikframe.Frame.IKQuat;
            ikframe.Frame.LocalQuaternion = Quaternion.RotationMatrix(ikframe.Frame.mat_normal);
            // The subtree below the link is carried along, stopping at endframe.
            if (ikframe.Frame.FirstChild != null)
            {
                this.UpdateIKChildMatrix(ikframe.Frame.FirstChild, ikframe.Frame.CombinedMatrix, ikframe.Frame.mat_normal, endframe.Frame, target);
            }
            // Moves on to the next link with a larger per-step angle cap.
            if (ikframe.NextFrame != null)
            {
                this.UpdateIK(ikframe.NextFrame, target, endframe, restrictRadian, loop, ikt, depth + 1);
            }
            return true;
        }

        /// <summary>
        /// Pushes IK matrices down a subtree and flags each visited frame as IK-solved. Descent
        /// through children and siblings stops at endframe.
        /// </summary>
        protected void UpdateIKChildMatrix(PmxFrame frame, Matrix matrix, Matrix mat_normal, PmxFrame endframe, PmxFrame target)
        {
            frame.CombinedMatrix = (frame.IKmat * matrix);
            frame.mat_normal = (frame.IKmat_local * mat_normal);
            frame.IKFlag = true;
            // With a target flagged LinkTargetByBoneIndex, a sibling flagged IK_Child is updated
            // even when this frame is endframe.
            if (((frame.Sibling != null) && ((frame.Sibling.Bone.BoneFlags & BoneType.IK_Child) > BoneType.NONE)) && ((target.Bone.BoneFlags & BoneType.LinkTargetByBoneIndex) > BoneType.NONE))
            {
                this.UpdateIKChildMatrix(frame.Sibling, matrix, mat_normal, endframe, target);
            }
            if (frame != endframe)
            {
                if (frame.Sibling != null)
                {
                    this.UpdateIKChildMatrix(frame.Sibling, matrix, mat_normal, endframe, target);
                }
                if (frame.FirstChild != null)
                {
                    this.UpdateIKChildMatrix(frame.FirstChild, frame.CombinedMatrix, frame.mat_normal, endframe, target);
                }
            }
        }

        /// <summary>
        /// Re-applies stored IK matrices for every enabled chain; ikenablelist needs an entry for
        /// each chain.
        /// </summary>
        public void RecalcIKCombinedMatrix(bool[] ikenablelist)
        {
            for (int i = 0; i < this.IKList.Count; i++)
            {
                if (ikenablelist[i])
                {
                    this.RecalcIKCombinedMatrix(this.IKList[i].StartFrame, this.IKList[i].EndFrame.Frame);
                }
            }
        }

        /// <summary>
        /// Recomputes the start frame from its parent's combined matrix and then clears its IKmat
        /// to identity, so a second call without a new solve applies no IK. The start frame must
        /// have a parent.
        /// </summary>
        private bool RecalcIKCombinedMatrix(PmxFrame ikframe, PmxFrame endframe)
        {
            ikframe.CombinedMatrix = ikframe.IKmat * ikframe.ParentFrame.CombinedMatrix;
            if (ikframe.FirstChild != null)
            {
                this.RecalcIKChildMatrix(ikframe.FirstChild, ikframe.CombinedMatrix, endframe);
            }
            ikframe.IKmat = Matrix.Identity;
            return true;
        }

        /// <summary>
        /// Recursive child pass: each frame's IKmat is applied and cleared after its subtree is
        /// done; descent stops at endframe.
        /// </summary>
        protected void RecalcIKChildMatrix(PmxFrame frame, Matrix matrix, PmxFrame endframe)
        {
            frame.CombinedMatrix = frame.IKmat * matrix;
            if (frame != endframe)
            {
                if (frame.Sibling != null)
                {
                    this.RecalcIKChildMatrix(frame.Sibling, matrix, endframe);
                }
                if (frame.FirstChild != null)
                {
                    this.RecalcIKChildMatrix(frame.FirstChild, frame.CombinedMatrix, endframe);
                }
            }
            frame.IKmat = Matrix.Identity;
        }

        /// <summary>
        /// Builds the frame processing order and both inheritance trees. Frames are split into
        /// before- and after-physics arrays, and the rotation and offset trees link each
        /// inheritance source node to the frames that inherit from it.
        /// </summary>
        protected override void CreateInhereBoneList()
        {
            PmxFrame[] framelist = new PmxFrame[this.FrameList.Length];
            for (int i = 0; i < framelist.Length; i++)
            {
                framelist[i] = this.FrameList[i];
            }
            // Sort keys: the after-physics flag, then transform rank, then hierarchy depth, then
            // bone index; the flag comes first so all after-physics frames end up at the tail.
            framelist = framelist.OrderBy((PmxFrame f) => f.Bone.BoneFlags & BoneType.TransformAfterPhysics).ThenBy((PmxFrame f) => f.Bone.TransformRank).ThenBy((PmxFrame f) => f.BoneHierarchy).ThenBy((PmxFrame f) => f.Bone.Index).ToArray();
            List<PmxFrame> beforePhysics = new List<PmxFrame>();
            List<PmxFrame> afterPhysics = new List<PmxFrame>();
            int j = 0;
            // Frames go to the before-physics list until the first one with
            // Bone.TransformAfterPhysics set; that frame and every later one go to the
            // after-physics list.
            for (; j < framelist.Length; j++)
            {
                if (framelist[j].Bone.TransformAfterPhysics)
                {
                    break;
                }
                beforePhysics.Add(framelist[j]);
            }
            for (; j < framelist.Length; j++)
            {
                afterPhysics.Add(framelist[j]);
            }
            this.matrixframes = beforePhysics.ToArray();
            this.matrixframes_after = afterPhysics.ToArray();
            // Both tree roots carry a null frame; DebugInhereTree prints such a node as "root".
            this.InhereRotateTree = new PmxFrameTreeNode(null);
            this.InhereXYZTree = new PmxFrameTreeNode(null);
            Dictionary<int, PmxFrameTreeNode> nodes = new Dictionary<int, PmxFrameTreeNode>();
            // Bones[n] and FrameList[n] are paired by index. Each inheriting bone becomes a child
            // of its source's node, and the nodes dictionary keeps a single node per frame index.
            for (int n = 0; n < this.FrameList.Length; n++)
            {
                if (((this.Bones[n].BoneFlags & BoneType.InhereRotate) > BoneType.NONE) && (this.Bones[n].InhereBoneIndex >= 0))
                {
                    PmxFrameTreeNode parentNode;
                    if (nodes.ContainsKey(this.FrameList[n].Bone.InhereBoneIndex))
                    {
                        parentNode = nodes[this.FrameList[n].Bone.InhereBoneIndex];
                        // If the source node already contains this frame, the loop ends here and
                        // no later bones are added to the rotation tree.
                        if (parentNode.Search(this.FrameList[n]))
                        {
                            break;
                        }
                    }
                    else
                    {
                        parentNode = new PmxFrameTreeNode(this.FrameList[this.FrameList[n].Bone.InhereBoneIndex]);
                        nodes.Add(this.FrameList[n].Bone.InhereBoneIndex, parentNode);
                    }
                    PmxFrameTreeNode childNode;
                    if (nodes.ContainsKey(n))
                    {
                        childNode = nodes[n];
                    }
                    else
                    {
                        childNode = new PmxFrameTreeNode(this.FrameList[n]);
                        nodes.Add(n, childNode);
                    }
                    parentNode.AddChild(childNode);
                }
            }
            // Nodes that never became a child, meaning sources that do not inherit from anything,
            // hang directly under the root.
            foreach (int index in nodes.Keys)
            {
                if (nodes[index].Parent == null)
                {
                    this.InhereRotateTree.AddChild(nodes[index]);
                }
            }
            nodes.Clear();
            // Same construction for offset inheritance, started from an empty dictionary.
            for (int n = 0; n < this.FrameList.Length; n++)
            {
                if (((this.Bones[n].BoneFlags & BoneType.InhereXYZ) > BoneType.NONE) && (this.Bones[n].InhereBoneIndex >= 0))
                {
                    PmxFrameTreeNode parentNode;
                    if (nodes.ContainsKey(this.FrameList[n].Bone.InhereBoneIndex))
                    {
                        parentNode = nodes[this.FrameList[n].Bone.InhereBoneIndex];
                        if (parentNode.Search(this.FrameList[n]))
                        {
                            break;
                        }
                    }
                    else
                    {
                        parentNode = new PmxFrameTreeNode(this.FrameList[this.FrameList[n].Bone.InhereBoneIndex]);
                        nodes.Add(this.FrameList[n].Bone.InhereBoneIndex, parentNode);
                    }
                    // Reuses an existing node for the frame, or creates one and stores it by
                    // index.
                    PmxFrameTreeNode childNode = nodes.ContainsKey(n) ? nodes[n] : new PmxFrameTreeNode(this.FrameList[n]);
                    nodes[n] = childNode;
                    parentNode.AddChild(childNode);
                }
            }
            foreach (int index in nodes.Keys)
            {
                if (nodes[index].Parent == null)
                {
                    this.InhereXYZTree.AddChild(nodes[index]);
                }
            }
        }

        /// <summary>
        /// Assigns depth hnum to the frame and all its siblings, and hnum + 1 to their children.
        /// Example: a root with depth 0 gives its children 1 and their children 2.
        /// </summary>
        private void SetFrameHierarchy(PmxFrame frame, int hnum)
        {
            this.SetFrameHierarchyProcess(frame, hnum);
            PmxFrame sibling = frame;
            while (sibling.Sibling != null)
            {
                sibling = sibling.Sibling;
                this.SetFrameHierarchyProcess(sibling, hnum);
            }
        }

        private void SetFrameHierarchyProcess(PmxFrame frame, int hnum)
        {
            frame.BoneHierarchy = hnum;
            if (frame.FirstChild != null)
            {
                this.SetFrameHierarchy(frame.FirstChild, hnum + 1);
            }
        }

        /// <summary>
        /// Unsigned reader for 1-, 2- or 4-byte indices; any other width gives null.
        /// </summary>
        public static IndexConverter GetUnsignedIndexConverter(int size)
        {
            switch (size)
            {
                case 1:
                    return new IndexConverter(PmxFile.ToUInt8);

                case 2:
                    return new IndexConverter(PmxFile.ToUInt16);

                case 4:
                    return new IndexConverter(PmxFile.ToUInt32);
            }
            return null;
        }

        /// <summary>
        /// Reads a 4-byte length prefix and that many bytes, decoded with enc. It returns null on a
        /// short read, a negative length, or, for seekable streams, a length past the end of the
        /// stream, so the buffer is never sized beyond the data.
        /// </summary>
        public static string GetString(Encoding enc, Stream fs)
        {
            byte[] data = new byte[4];
            if (fs.Read(data, 0, 4) < 4)
            {
                return null;
            }
            int count = BitConverter.ToInt32(data, 0);
            if ((count < 0) || (fs.CanSeek && (count > (fs.Length - fs.Position))))
            {
                return null;
            }
            data = new byte[count];
            // A short read of the body also yields null, and the stream stays past the bytes that
            // were read.
            return (fs.Read(data, 0, count) < count) ? null : enc.GetString(data, 0, count);
        }

        /// <summary>
        /// Only 0xFF maps to -1; every other byte, including 0x80–0xFE, returns as 0–254.
        /// </summary>
        public static int ToInt8(byte[] data, int start)
        {
            byte value = data[start];
            return ((value != 0xff) ? value : (value - 0x100));
        }

        /// <summary>
        /// Reads two bytes as a signed short in the machine's byte order, so 0xFFFF becomes -1.
        /// </summary>
        public static int ToInt16(byte[] data, int start)
        {
            return BitConverter.ToInt16(data, start);
        }

        public static int ToInt32(byte[] data, int start)
        {
            return BitConverter.ToInt32(data, start);
        }

        /// <summary>
        /// Returns the byte as 0–255.
        /// </summary>
        public static int ToUInt8(byte[] data, int start)
        {
            return data[start];
        }

        public static int ToUInt16(byte[] data, int start)
        {
            return BitConverter.ToUInt16(data, start);
        }

        /// <summary>
        /// Reads the four bytes with BitConverter.ToInt32, so the result matches ToInt32 and values
        /// from 0x80000000 up come back negative.
        /// </summary>
        public static int ToUInt32(byte[] data, int start)
        {
            return BitConverter.ToInt32(data, start);
        }
    }
}
