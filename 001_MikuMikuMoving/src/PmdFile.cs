/*
 * Loads a PMD model from a plain file, or from a named entry inside a zip archive, and poses it
 * each frame. Open reads the sections in file order: header, vertices, face indices, materials,
 * bones, IK, morphs, display frames, then optional English names, toon textures, rigid bodies and
 * joints. It returns null on a short read, a bad count or an out-of-range index, and hands the
 * parsed parts to ConstructFrames. Posing runs BaseMotion, Morphing, UpdateMatrix and UpdateIK in
 * that order: rotations are set, matrices are rebuilt down the frame tree, and IK then overwrites
 * the chain matrices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using SlimDX;
using SlimDX.Direct3D9;

using Ionic.Zip;

using BulletSharp;

namespace MikuMikuMoving
{
    /// <summary>
    /// Sdefの計算で使う頂点のペア
    /// </summary>
    unsafe struct SdefPair
    {
        /// <summary>
        /// The two bone indices of a pair, kept in the order given to the constructor.
        /// </summary>
        public int bone0;
        public int bone1;
        public SdefPair(int _bone0, int _bone1)
        {
            bone0 = _bone0;
            bone1 = _bone1;
        }

        /// <summary>
        /// Equality compares both fields in order, so the pairs (3,5) and (5,3) are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return bone0 == (( SdefPair )obj).bone0 && bone1 == (( SdefPair )obj).bone1;
        }
    }

    /// <summary>
    /// Holds two vectors with their squared lengths. The constructor stores all four exactly as
    /// passed and does not compute or check the lengths against the vectors.
    /// </summary>
    unsafe struct Sdef_R0R1
    {
        public Vector3 Sdef_R0;
        public Vector3 Sdef_R1;
        /// <summary>
        /// Kept next to the vectors so users can read the squared lengths without recomputing them.
        /// </summary>
        public float r0LengthSq;
        public float r1LengthSq;

        public Sdef_R0R1( Vector3 _r0, Vector3 _r1, float _r0lensq, float _r1lensq )
        {
            Sdef_R0 = _r0;
            Sdef_R1 = _r1;
            r0LengthSq = _r0lensq;
            r1LengthSq = _r1lensq;
        }
    }


    /// <summary>
    /// Pairs a soft body index with a vertex index. The constructor only stores the two values.
    /// </summary>
    unsafe struct SoftBodyVertex
    {
        public int SoftBodyIndex;
        public int VertexIndex;

        public SoftBodyVertex( int _softbodyindex, int _vertexindex )
        {
            SoftBodyIndex = _softbodyindex;
            VertexIndex = _vertexindex;
        }
    }

    /// <summary>
    /// モーフデータ
    /// </summary>
    unsafe struct MorphingData
    {
        /// <summary>
        /// Pairs a morph index with the weight to apply. The constructor stores both unchanged.
        /// </summary>
        public int FacialIndex;
        public float Weight;

        public MorphingData( int _index, float _weight )
        {
            FacialIndex = _index;
            Weight = _weight;
        }
    }

    /// <summary>
    /// PMDモデルファイルのクラス
    /// </summary>
    internal class PmdFile : ModelFile
    {
        /// <summary>
        /// ファイルを開いてモデルを生成
        /// </summary>
        /// <param name="device">Direct3Dデバイス</param>
        /// <param name="filename">ファイル名</param>
        /// <param name="modelfilename">圧縮ファイルを開く時に指定したいファイル名</param>
        /// <returns>モデルデータ</returns>
        public static PmdFile Open( Device device, string filename, string modelfilename )
        {
            // Stays null on every early exit, so each parse failure below makes Open return null
            // instead of throwing.
            PmdFile result = null;
            Stream fileStream = null;

            bool compressed = false;
            // The archive path is taken only when IsCompressedFile accepts the file and an entry
            // name is given. Otherwise filename is opened directly as a file stream.
            if ( SystemController.IsCompressedFile( filename ) && !string.IsNullOrEmpty( modelfilename ) )
            {
                var readOptions = new ReadOptions();
                // Entry names are decoded as Shift_JIS, so they can be compared with modelfilename
                // as text.
                readOptions.Encoding = Encoding.GetEncoding( "Shift_JIS" );

                try
                {
                    using ( var zip = ZipFile.Read( filename, readOptions ) )
                    {
                        foreach ( ZipEntry zipEntry in zip )
                        {
                            // Entry names are matched exactly, after decoding them as Shift_JIS
                            // through ReadOptions. If no entry matches, fileStream stays null and
                            // Open returns null.
                            if ( zipEntry.FileName == modelfilename )
                            {
                                // The entry is extracted into memory and rewound to offset 0.
                                // Without the seek, the parser would start reading at the end of
                                // the stream and fail the header check.
                                fileStream = new MemoryStream();
                                zipEntry.Extract( fileStream );
                                fileStream.Seek( 0, SeekOrigin.Begin );
                                // Recorded on the result as CompressedFile, so later code can tell
                                // the model came from an archive.
                                compressed = true;
                                break;
                            }
                        }
                    }
                }
                catch ( BadPasswordException )
                {
                    // A password-protected archive shows a warning box and yields null. The using
                    // block has already disposed the zip by this point.
                    System.Windows.Forms.MessageBox.Show( Properties.Resources.ZipPasswordMessage, Properties.Resources.ErrorCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
                    return null;
                }
                if ( fileStream == null )
                {
                    return null;
                }
            }
            else
            {
                // Open errors here, such as a missing file, are not caught and reach the caller.
                fileStream = new FileStream( filename, FileMode.Open, FileAccess.Read );
            }

            // Disposes the stream on every return, including the early null returns during
            // parsing.
            using ( fileStream )
            {
                result = new PmdFile();
                result.FileName = filename;
                result.ModelFileName = modelfilename;
                result.CompressedFile = compressed;

                // Scratch buffer that is reused for every read. The largest single read is 283
                // bytes.
                byte[] tmp = new byte[512];
                Encoding enc = Encoding.GetEncoding( "Shift_JIS" );

                // Header layout: 3-byte magic at offset 0, 4-byte float version at 3, 20-byte name
                // at 7, 256-byte comment at 27. 27 + 256 = 283.
                if ( fileStream.Read( tmp, 0, 283 ) < 283 )
                {
                    return null;
                }
                if ( enc.GetString( tmp, 0, 3 ) != "Pmd" )
                {
                    return null;
                }

                result.Version = BitConverter.ToSingle( tmp, 3 );
                result.ModelName = GetString( enc, tmp, 7, 20 );
                result.Comment = GetString( enc, tmp, 27, 256 );

                if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                {
                    return null;
                }
                int VertexCount = BitConverter.ToInt32( tmp, 0 );
                // A count must be non-negative and no larger than the bytes left. For example, a
                // count of 200 with 100 bytes remaining is rejected before any array is allocated.
                if ( !IsValidCount( fileStream, VertexCount ) )
                {
                    return null;
                }
                PmxAnalyzableVertex[] vertices = new PmxAnalyzableVertex[ VertexCount ];
                for ( int i = 0; i < VertexCount; i++ )
                {
                    // Each vertex reads its own record from the stream and is given its position
                    // in the array.
                    vertices[ i ] = new PmxAnalyzableVertex( fileStream, i );
                }

                int[] faces = null;
                if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                {
                    return null;
                }
                int FaceCount = BitConverter.ToInt32( tmp, 0 );
                if ( !IsValidCount( fileStream, FaceCount ) )
                {
                    return null;
                }
                faces = new int[ FaceCount ];
                for ( int i = 0; i < faces.Length; i++ )
                {
                    if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                    {
                        return null;
                    }
                    // Each entry is a 16-bit unsigned vertex index, so FaceCount counts indices
                    // rather than triangles, and each value lies in 0..65535.
                    faces[ i ] = BitConverter.ToUInt16( tmp, 0 );
                }

                if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                {
                    return null;
                }
                int MaterialCount = BitConverter.ToInt32( tmp, 0 );
                if ( !IsValidCount( fileStream, MaterialCount ) )
                {
                    return null;
                }
                result.Materials = new PmxMaterial[ MaterialCount ];
                List<string> TexturePathList = new List<string>();

                for ( int i = 0; i < MaterialCount; i++ )
                {
                    // Every material receives the same TexturePathList. Positions in that list
                    // later become indices into Textures and TextureFileNames.
                    result.Materials[ i ] = new PmxMaterial( fileStream, enc, TexturePathList );
                }

                if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                {
                    return null;
                }
                // The bone count is a signed 16-bit value. Raw values above 32767 read as negative
                // and are rejected by IsValidCount.
                int boneCount = BitConverter.ToInt16( tmp, 0 );
                if ( !IsValidCount( fileStream, boneCount ) )
                {
                    return null;
                }
                result.Bones = new PmxBone[ boneCount ];
                for ( int i = 0; i < boneCount; i++ )
                {
                    result.Bones[ i ] = new PmxBone( fileStream, enc, i );
                }

                for ( int i = 0; i < boneCount; i++ )
                {
                    // For a fixed-axis bone, Axis becomes the unit direction from its link bone to
                    // itself. For example, a bone at (0,2,0) linked to (0,1,0) gets (0,1,0). A
                    // link index out of range leaves Axis unchanged.
                    if ( ( result.Bones[ i ].BoneFlags & BoneType.FixAxis ) > 0 )
                    {
                        if ( result.Bones[ i ].LinkBoneIndex >= 0 && result.Bones[ i ].LinkBoneIndex < result.Bones.Length )
                        {
                            result.Bones[ i ].Axis = Vector3.Normalize( result.Bones[ i ].Position - result.Bones[ result.Bones[ i ].LinkBoneIndex ].Position );
                        }
                    }
                }

                //ルートフレームを決める

                int RootFrameIndex = result.Bones.Length > 0 ? result.Bones[ 0 ].Parent : -1;
                // The walk starts at bone 0's parent and follows parents until it reaches a bone
                // with a negative parent. For example, bone 0 → 3 → 1 → -1 gives root 1. If bone 0
                // has no parent, the root is 0.
                if ( RootFrameIndex >= 0 )
                {
                    for ( int depth = 0; ; depth++ )
                    {
                        // Rejects parent indices past the bone array. The depth cap ends cyclic
                        // parent chains with null instead of looping forever.
                        if ( RootFrameIndex >= result.Bones.Length || depth > result.Bones.Length )
                        {
                            return null;
                        }
                        int parentIndex = result.Bones[ RootFrameIndex ].Parent;
                        if ( parentIndex < 0 )
                        {
                            break;
                        }
                        RootFrameIndex = parentIndex;
                    }
                }
                else
                {
                    RootFrameIndex = 0;
                }
                result.RootFrameIndex = RootFrameIndex;

                if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                {
                    return null;
                }

                // The IK count is not checked against the remaining bytes. Each record is instead
                // bounded by its own reads and by its bone index check.
                int IKCount = BitConverter.ToInt16( tmp, 0 );
                for ( int i = 0; i < IKCount; i++ )
                {
                    if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                    {
                        return null;
                    }
                    int boneIndex = BitConverter.ToInt16( tmp, 0 );
                    if ( boneIndex < 0 || boneIndex >= result.Bones.Length )
                    {
                        return null;
                    }
                    // SetIK reads the rest of the IK record from the stream into the bone named by
                    // the record's first field.
                    result.Bones[ boneIndex ].SetIK( fileStream );
                }

                if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                {
                    return null;
                }
                int MorphCount = BitConverter.ToInt16( tmp, 0 );
                if ( !IsValidCount( fileStream, MorphCount ) )
                {
                    return null;
                }
                int morph_base_index = 0;
                result.Morphs = new PmxMorph[ MorphCount ];
                result.ValidMorphList = new List<int>();
                for ( int i = 0; i < MorphCount; i++ )
                {
                    result.Morphs[ i ] = new PmxMorph( fileStream, enc, i );
                    // If several morphs are marked Base, the last one wins for both
                    // morph_base_index and MorphBase. If none is, the index stays 0.
                    if ( result.Morphs[ i ].PanelType == PanelType.Base )
                    {
                        morph_base_index = i;
                        result.MorphBase = new PmxMorphBase( result.Morphs[ i ], vertices );
                    }
                    if ( result.Morphs[ i ].PanelType != PanelType.Base && result.Morphs[ i ].PanelType != PanelType.None )
                    {
                        // ValidMorphList keeps only morphs whose panel is neither Base nor None.
                        result.ValidMorphList.Add( i );
                    }
                }

                // This pass must run after every morph is read, because the base index is only
                // final once the loop ends.
                for ( int i = 0; i < result.Morphs.Length; i++ )
                {
                    if ( result.Morphs[ i ].PanelType != PanelType.Base )
                    {
                        for ( int j = 0; j < result.Morphs[ i ].Offsets.Length; j++ )
                        {
                            var offsetIndex = result.Morphs[ i ].Offsets[ j ].Index;
                            if ( offsetIndex < 0 || offsetIndex >= result.Morphs[ morph_base_index ].Offsets.Length )
                            {
                                return null;
                            }
                            // A non-base offset's Index points into the base morph's offsets and
                            // is replaced by that entry's own Index. For example, 2 becomes
                            // Offsets[2].Index of the base morph, say 150.
                            result.Morphs[ i ].Offsets[ j ].Index = result.Morphs[ morph_base_index ].Offsets[ offsetIndex ].Index;
                        }
                    }
                }

                if ( fileStream.Read( tmp, 0, 1 ) < 1 )
                {
                    return null;
                }

                // The count is one byte, so 0..255 entries follow. Each entry is a signed 16-bit
                // morph index that is added to the facial frame below.
                int DisplayBoneFrameCount = tmp[ 0 ];
                int[] DisplayBoneFrameList = new int[ DisplayBoneFrameCount ];
                for ( int i = 0; i < DisplayBoneFrameCount; i++ )
                {
                    if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                    {
                        return null;
                    }
                    DisplayBoneFrameList[ i ] = BitConverter.ToInt16( tmp, 0 );
                }

                if ( fileStream.Read( tmp, 0, 1 ) < 1 )
                {
                    return null;
                }
                int DisplayFrameCount = tmp[ 0 ];
                // One extra slot is allocated: index 0 is the facial frame built here, and the
                // file's frames occupy 1..DisplayFrameCount.
                result.DisplayFrames = new PmxDisplayFrame[ DisplayFrameCount + 1 ];

                // This frame is created in code, not read from the stream, and FacialFrameIndex
                // points at it.
                result.DisplayFrames[ 0 ] = new PmxDisplayFrame( 0, "表情", "Facial", true );
                result.FacialFrameIndex = 0;

                for ( int i = 1; i < result.DisplayFrames.Length; i++ )
                {
                    result.DisplayFrames[ i ] = new PmxDisplayFrame( fileStream, enc, i );
                }

                for ( int i = 0; i < DisplayBoneFrameList.Length; i++ )
                {
                    // Added only after all frames exist, so the facial frame receives the morph
                    // entries read earlier.
                    result.DisplayFrames[ 0 ].Items.Add( new PmxDisplayFrameItem( FrameItemType.Morph, DisplayBoneFrameList[ i ] ) );
                }

                if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                {
                    return null;
                }

                // Each item is 3 bytes: a signed 16-bit bone index in bytes 0–1, then a one-byte
                // frame number in byte 2.
                int DisplayFrameItemCount = BitConverter.ToInt32( tmp, 0 );

                for ( int i = 0; i < DisplayFrameItemCount; i++ )
                {
                    if ( fileStream.Read( tmp, 0, 3 ) < 3 )
                    {
                        return null;
                    }
                    // Frame numbers past the array end abort the load with null.
                    if ( tmp[ 2 ] >= result.DisplayFrames.Length )
                    {
                        return null;
                    }

                    result.DisplayFrames[ tmp[ 2 ] ].Items.Add( new PmxDisplayFrameItem( FrameItemType.Bone, BitConverter.ToInt16( tmp, 0 ) ) );
                }

                // Each remaining section is read only when bytes remain, so a file that ends early
                // still loads without the later sections.
                if ( fileStream.Position < fileStream.Length )
                {
                    if ( fileStream.Read( tmp, 0, 1 ) < 1 )
                    {
                        return null;
                    }
                    // A flag byte of 1 means English names follow. Any other value leaves them
                    // unset but still consumes the byte.
                    if ( tmp[ 0 ] == 1 )
                    {
                        // 276 bytes = a 20-byte English model name plus a 256-byte English
                        // comment.
                        if ( fileStream.Read( tmp, 0, 276 ) < 276 )
                        {
                            return null;
                        }

                        result.ModelEnglishName = GetString( enc, tmp, 0, 20 );
                        result.CommentEnglish = GetString( enc, tmp, 20, 256 );

                        for ( int i = 0; i < result.Bones.Length; i++ )
                        {
                            if ( fileStream.Read( tmp, 0, 20 ) < 20 )
                            {
                                return null;
                            }
                            result.Bones[ i ].EnglishName = GetString( enc, tmp, 0, 20 );
                        }

                        // Starts at 1, so the first morph gets no English name record.
                        for ( int i = 1; i < result.Morphs.Length; i++ )
                        {
                            if ( fileStream.Read( tmp, 0, 20 ) < 20 )
                            {
                                return null;
                            }
                            result.Morphs[ i ].EnglishName = GetString( enc, tmp, 0, 20 );
                        }

                        // Starts at 1, skipping the built-in facial frame at slot 0. Each file
                        // frame's English name is 50 bytes.
                        for ( int i = 1; i < result.DisplayFrames.Length; i++ )
                        {
                            if ( fileStream.Read( tmp, 0, 50 ) < 50 )
                            {
                                return null;
                            }
                            result.DisplayFrames[ i ].EnglishName = GetString( enc, tmp, 0, 50 );
                        }
                    }
                }

                if ( fileStream.Position < fileStream.Length )
                {
                    bool[] ToonTextureDuplicated = new bool[ 10 ];
                    // Ten toon slots of 100 bytes each, where slot i corresponds to a material
                    // ToonIndex of i.
                    for ( int i = 0; i < 10; i++ )
                    {
                        if ( fileStream.Read( tmp, 0, 100 ) < 100 )
                        {
                            return null;
                        }
                        string toontexturename = GetString( enc, tmp, 0, 100 );
                        // Names matching the toon pattern are left as shared toons. Any other
                        // non-empty name is appended, and materials using that shared slot are
                        // redirected to it. For example, slot 3 added as list entry 5 turns
                        // ToonIndex 3 into 5 with CommonToon false.
                        if ( !string.IsNullOrEmpty( toontexturename ) &&  !Regex.IsMatch( toontexturename, "^toon[01][0-9].bmp" ) )
                        {
                            TexturePathList.Add( toontexturename );
                            for ( int j = 0; j < result.Materials.Length; j++ )
                            {
                                if ( result.Materials[ j ].CommonToon && result.Materials[ j ].ToonIndex == i )
                                {
                                    result.Materials[ j ].CommonToon = false;
                                    result.Materials[ j ].ToonIndex = TexturePathList.Count - 1;
                                }
                            }
                        }
                    }
                }

                if ( fileStream.Position < fileStream.Length )
                {
                    if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                    {
                        return null;
                    }
                    // The rigid body count is a 32-bit value checked like the other counts. When
                    // the section is absent, RigidBodies is not assigned here.
                    int RigidBodyCount = BitConverter.ToInt32( tmp, 0 );
                    if ( !IsValidCount( fileStream, RigidBodyCount ) )
                    {
                        return null;
                    }
                    result.RigidBodies = new PmxRigidBody[ RigidBodyCount ];

                    for ( int i = 0; i < RigidBodyCount; i++ )
                    {
                        result.RigidBodies[ i ] = new PmxRigidBody( fileStream, enc );
                    }
                }

                if ( fileStream.Position < fileStream.Length )
                {
                    if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                    {
                        return null;
                    }
                    // Joints follow the rigid bodies and are read the same way. When the section
                    // is absent, Joints is not assigned here.
                    int JointCount = BitConverter.ToInt32( tmp, 0 );
                    if ( !IsValidCount( fileStream, JointCount ) )
                    {
                        return null;
                    }
                    result.Joints = new PmxJoint[ JointCount ];

                    for ( int i = 0; i < JointCount; i++ )
                    {
                        result.Joints[ i ] = new PmxJoint( fileStream, enc );
                    }
                }

                if ( TexturePathList.Count > 0 )
                {
                    // Both arrays match TexturePathList position for position, so material texture
                    // and toon indices stay aligned. A load that fails leaves a null in both
                    // slots.
                    result.Textures = new Texture[ TexturePathList.Count ];
                    result.TextureFileNames = new string[ TexturePathList.Count ];

                    for ( int i = 0; i < result.Textures.Length; i++ )
                    {
                        result.Textures[ i ] = null;
                        if ( !string.IsNullOrEmpty( TexturePathList[ i ] ) )
                        {
                            try
                            {
                                // Given both the model file name and the entry name, so the
                                // texture path can be resolved against where the model came from.
                                Texture texture = LoadTextureFromFile( device, filename, modelfilename, TexturePathList[ i ] );

                                if ( texture != null )
                                {
                                    result.Textures[ i ] = texture;
                                    result.TextureFileNames[ i ] = TexturePathList[ i ];
                                }
                            }
                            catch ( Direct3D9Exception )
                            {
                                // Only Direct3D errors are absorbed. Other exceptions from loading
                                // reach the caller.
                                result.Textures[ i ] = null;
                            }
                        }
                    }
                }
                // Vertices and faces are passed to ConstructFrames. Open does not store them on
                // the result itself.
                ConstructFrames( device, result, vertices, faces );

                faces = null;
            }
            return result;
        }

        /// <summary>
        /// Re-reads only the header, vertices and face indices from FileName into _vertices and
        /// _faces. FileName is opened directly as a file stream, not through the archive path that
        /// Open uses.
        /// </summary>
        public override void GetVerticesAndFaces()
        {
            if ( !File.Exists( FileName ) )
            {
                return;
            }

            try
            {
                using ( FileStream fileStream = new FileStream( FileName, FileMode.Open, FileAccess.Read ) )
                {
                    byte[] tmp = new byte[ 512 ];
                    Encoding enc = Encoding.GetEncoding( "Shift_JIS" );

                    if ( fileStream.Read( tmp, 0, 283 ) < 283 )
                    {
                        // An early return keeps whatever arrays were already filled. For example,
                        // _vertices can be set while _faces is missing or partly filled.
                        return;
                    }
                    if ( enc.GetString( tmp, 0, 3 ) != "Pmd" )
                    {
                        return;
                    }

                    float Version = BitConverter.ToSingle( tmp, 3 );
                    string ModelName = GetString( enc, tmp, 7, 20 );
                    string Comment = GetString( enc, tmp, 27, 256 );

                    if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                    {
                        return;
                    }
                    int VertexCount = BitConverter.ToInt32( tmp, 0 );
                    if ( !IsValidCount( fileStream, VertexCount ) )
                    {
                        return;
                    }
                    _vertices = new PmxAnalyzableVertex[ VertexCount ];
                    for ( int i = 0; i < VertexCount; i++ )
                    {
                        _vertices[ i ] = new PmxAnalyzableVertex( fileStream, i );
                    }

                    if ( fileStream.Read( tmp, 0, 4 ) < 4 )
                    {
                        return;
                    }
                    int FaceCount = BitConverter.ToInt32( tmp, 0 );
                    if ( !IsValidCount( fileStream, FaceCount ) )
                    {
                        return;
                    }
                    _faces = new int[ FaceCount ];
                    for ( int i = 0; i < _faces.Length; i++ )
                    {
                        if ( fileStream.Read( tmp, 0, 2 ) < 2 )
                        {
                            return;
                        }
                        _faces[ i ] = BitConverter.ToUInt16( tmp, 0 );
                    }
                }
            }
            catch ( IOException )
            {
                // Only IOException clears both arrays, so callers see null rather than half-read
                // data.
                _vertices = null;
                _faces = null;
            }
        }

        public override void InitializeModel()
        {
            // The base initialization runs first, before the leg IK default matrices are set.
            base.InitializeModel();

            InitializeRightLegIkDefaultMatrix();
            InitializeLeftLegIkDefaultMatrix();
        }

        public override void InitializeFrame( MotionData[] motionlist, float[] morphvalues, PropertyData property )
        {
            // Poses the model in the same order as MotionBeforePhysics and then moves the physics
            // bodies onto the posed bones.
            BaseMotion( motionlist );
            Morphing( morphvalues );
            UpdateMatrix( property );
            UpdateIK( property );
            if ( physicsRigidbodies != null && physicsRigidbodies.Length > 0 )
            {
                for ( int i = 0; i < physicsRigidbodies.Length; i++ )
                {
                    ( ( DefaultMotionState )( physicsRigidbodies[ i ].MotionState ) ).WorldTransform
                            = RigidBodies[ i ].InitialTransformMatrix
                            * Matrix.Translation( Bones[ RigidBodies[ i ].RelatedBoneIndex ].Position )
                            * FrameList[ RigidBodies[ i ].RelatedBoneIndex ].CombinedMatrix;
                }
            }
        }

        public override void MotionBeforePhysics( MotionData[] motionlist, float[] morphvalues, PropertyData property )
        {
            BaseMotion( motionlist );
            Morphing( morphvalues );
            UpdateMatrix( property );

            UpdateIK( property );
        }

        public override void MotionBeforePhysicsWithoutMotion( MotionData[] motionlist, float[] morphvalues, PropertyData property )
        {
            // Skips BaseMotion and Morphing, so frame rotations set by earlier calls are reused
            // and only the matrices and IK are rebuilt.
            UpdateMatrix( property );

            UpdateIK( property );
        }

        public override void MotionBeforePhysicsAlways( MotionData[] motionlist, float[] morphvalues, PropertyData property, float elapsedTime )
        {
        }

        /// <summary>
        /// Delegates to UpdatePhysicsBefore with the same context and time step.
        /// </summary>
        public override void UpdatePhysics( PhysicsContext physics, float elapsedTime )
        {
            UpdatePhysicsBefore( physics, elapsedTime );

        }

        /// <summary>
        /// Delegates to UpdateAfterPhysics, which also receives the still-mode flag.
        /// </summary>
        public override void MotionAfterPhysics( PhysicsContext physics, bool stillMode, float elapsedTime )
        {
            UpdateAfterPhysics( physics, stillMode, elapsedTime );
        }
        /// <summary>
        /// Same as MotionBeforePhysics without the Morphing step.
        /// </summary>
        public override void Motion( MotionData[] motionlist, PropertyData property )
        {
            BaseMotion( motionlist );
            UpdateMatrix( property );
            UpdateIK( property );
        }

        /// <summary>
        /// Resets frames that physics does not drive, applies inherited rotations, and stores each
        /// frame's user rotation and move. A frame counts as physics-driven only when physics is on
        /// globally and for the model, is not disabled by size, and its related rigid body is
        /// non-static with a related bone. Physics-driven frames keep their current state.
        /// </summary>
        private void BaseMotion( MotionData[] motionlist )
        {
            // Indexed by bone index, which relies on frames and bones sharing indices.
            Quaternion[] inheresq = new Quaternion[ FrameList.Length ];
            for ( int i = 0; i < FrameList.Length; i++ )
            {
                if ( !RenderPanel.EnablePhysics || !EnablePhysics || DisabledPhysicsFromSize || FrameList[ i ].RelatedRigidBody <= -1 || RigidBodies[ FrameList[ i ].RelatedRigidBody ].DynamicsType == DynamicsType.Static || RigidBodies[ FrameList[ i ].RelatedRigidBody ].NoRelatedBone )
                {
                    FrameList[ i ].InitFrameMatrix();
                }
                // A placeholder only. The bone loop below overwrites this entry with Identity or
                // an inherited rotation.
                inheresq[ i ] = new Quaternion();
            }

            for ( int i = 0; i < Bones.Length; i++ )
            {
                inheresq[ i ] = Quaternion.Identity;
                if ( ( Bones[ i ].BoneFlags & BoneType.InhereRotate ) > 0 && ( ( Bones[ i ].BoneFlags & BoneType.InhereRotate ) > 0 ) && Bones[ i ].InhereBoneIndex >= 0 )
                {
                    // Copies the source bone's motion rotation. A rate of exactly 1 keeps that
                    // rotation unchanged.
                    inheresq[ i ] = motionlist[ Bones[ i ].InhereBoneIndex ].Quaternion;	//一旦内部変数に保持
                    if ( Bones[ i ].InhereRate < 1.0f )
                    {
                        // A rate below 1 interpolates from Identity. For example, 0.5 applied to a
                        // 60° rotation gives 30°.
                        inheresq[ i ] = Quaternion.Slerp( Quaternion.Identity, inheresq[ i ], Bones[ i ].InhereRate );
                    }
                    else if ( Bones[ i ].InhereRate > 1.0f )
                    {
                        // A rate above 1 scales the angle about the same axis. For example, 2
                        // applied to 60° gives 120°.
                        inheresq[ i ] = Quaternion.RotationAxis( inheresq[ i ].Axis, inheresq[ i ].Angle * Bones[ i ].InhereRate );
                    }
                }
            }

            for ( int i = 0; i < motionlist.Length; i++ )
            {
                if ( !RenderPanel.EnablePhysics || !EnablePhysics || DisabledPhysicsFromSize || FrameList[ i ].RelatedRigidBody <= -1 || RigidBodies[ FrameList[ i ].RelatedRigidBody ].DynamicsType == DynamicsType.Static || RigidBodies[ FrameList[ i ].RelatedRigidBody ].NoRelatedBone )
                {
                    // The frame's own motion rotation is combined with the inherited rotation
                    // computed above.
                    FrameList[ i ].SetUserMotion( motionlist[ i ].Quaternion * inheresq[ i ], motionlist[ i ].Move );
                }
                // The per-frame physics switch is taken from the motion's ValueB being greater
                // than zero.
                FrameList[ i ].EnablePhysics = motionlist[ i ].ValueB > 0.0f;
            }
        }

        /// <summary>
        /// Runs every IK chain enabled in the character property, whose ikEnableList is indexed
        /// like IKList. A chain whose first link is physics-driven is skipped. The property is
        /// expected to be a CharacterPropertyData.
        /// </summary>
        public void UpdateIK( PropertyData property )
        {
            CharacterPropertyData cpd = property as CharacterPropertyData;
            for ( int i = 0; i < IKList.Count; i++ )
            {
                if ( cpd.ikEnableList[ i ] )
                {
                    if ( !RenderPanel.EnablePhysics || !EnablePhysics || DisabledPhysicsFromSize || !cpd.physics || IKList[ i ].NextFrame.Frame.RelatedRigidBody <= -1 || RigidBodies[ IKList[ i ].NextFrame.Frame.RelatedRigidBody ].DynamicsType == DynamicsType.Static || RigidBodies[ IKList[ i ].NextFrame.Frame.RelatedRigidBody ].NoRelatedBone )
                    {
                        IKList[ i ].EndFrame.Frame.IKmat_local = Matrix.RotationQuaternion( IKList[ i ].EndFrame.Frame.UserRotation );
                        // Translating by the negative bone position, rotating, then translating
                        // back rotates the end frame about its own bone position.
                        IKList[ i ].EndFrame.Frame.IKmat = Matrix.Translation( -IKList[ i ].EndFrame.Frame.Bone.Position ) * IKList[ i ].EndFrame.Frame.IKmat_local * Matrix.Translation( IKList[ i ].EndFrame.Frame.Bone.Position );

                        for ( int j = 0; j < IKList[ i ].IK.LoopCount; j++ )
                        {
                            // The loop number j is passed so that only the first iteration folds
                            // in each link's user rotation.
                            UpdateIK( IKList[ i ].NextFrame, IKList[ i ].Frame, IKList[ i ].EndFrame, IKList[ i ].IK.RestrictRadian, j, 0 );
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Performs one solving step per chain link, starting at ikframe and following NextFrame
        /// with depth increasing. Each link is rotated so that the direction toward the end frame
        /// turns toward the target.
        /// </summary>
        private bool UpdateIK( PmxIKFrameChild ikframe, PmxFrame target, PmxIKFrameChild endframe, float restrictRadian, int loop, int depth )
        {
            Vector3 vec_start = Vector3.Normalize( ikframe.Frame.Position - endframe.Frame.Position );
            Vector3 vec_end = Vector3.Normalize( ikframe.Frame.Position - target.Position );
            // If the two directions already agree within 1e-07 squared, it returns false and does
            // not visit the rest of the chain on this iteration.
            if ( ( vec_start - vec_end ).LengthSquared() < 1e-07f )
            {
                return false;
            }
            // The rotation axis is found in world space from the cross product of the two
            // directions.
            Vector3 axis = Vector3.Normalize( Vector3.Cross( vec_start, vec_end ) );
            float rot;
            // Knees rotate only about the local X axis. The sign is chosen by comparing the world
            // axis with the first row of the parent's normal matrix.
            if ( ikframe.Frame.Bone.Index == RightKneeIndex || ikframe.Frame.Bone.Index == LeftKneeIndex )
            {
                if ( axis.X * ikframe.Frame.ParentFrame.mat_normal.M11 + axis.Y * ikframe.Frame.ParentFrame.mat_normal.M12 + axis.Z * ikframe.Frame.ParentFrame.mat_normal.M13 >= 0.0f )
                {
                    axis.X = 1.0f;
                }
                else
                {
                    axis.X = -1.0f;
                }
                axis.Y = 0.0f;
                axis.Z = 0.0f;
            }
            else
            {
                Vector3 axis_tmp;
                // Projects the world axis onto each row of mat_normal, giving its coordinates in
                // the link's local axes.
                axis_tmp.X = axis.X * ikframe.Frame.mat_normal.M11
                                   + axis.Y * ikframe.Frame.mat_normal.M12
                                   + axis.Z * ikframe.Frame.mat_normal.M13;
                axis_tmp.Y = axis.X * ikframe.Frame.mat_normal.M21
                                   + axis.Y * ikframe.Frame.mat_normal.M22
                                   + axis.Z * ikframe.Frame.mat_normal.M23;
                axis_tmp.Z = axis.X * ikframe.Frame.mat_normal.M31
                                   + axis.Y * ikframe.Frame.mat_normal.M32
                                   + axis.Z * ikframe.Frame.mat_normal.M33;
                axis = Vector3.Normalize( axis_tmp );
            }
            rot = Vector3.Dot( vec_start, vec_end );
            // Clamped because rounding can push the dot product slightly outside [-1,1], where
            // Acos returns NaN.
            if ( rot > 1.0f )
            {
                rot = 1.0f;
            }
            else if ( rot < -1.0f )
            {
                rot = -1.0f;
            }
            rot = ( float )Math.Acos( rot );

            // The step cap grows with depth. For example, a limit of 0.5 rad at depth 2 allows up
            // to 1.5 rad.
            if ( rot > restrictRadian * ( depth + 1 ) )
            {
                rot = restrictRadian * ( depth + 1 );
            }
            // Accumulates onto IKQuat, which UpdateMatrixProcess resets to Identity on each
            // rebuild.
            ikframe.Frame.IKQuat = Quaternion.RotationAxis( axis, rot ) * ikframe.Frame.IKQuat;
            if ( loop == 0 )
            {
                // The animated user rotation is folded in once, on the first iteration only.
                ikframe.Frame.IKQuat = ikframe.Frame.IKQuat * ikframe.Frame.UserRotation;
            }

            Matrix ikrotmat = Matrix.RotationQuaternion( ikframe.Frame.IKQuat );
            if ( ikframe.Frame.Bone.Index == RightKneeIndex || ikframe.Frame.Bone.Index == LeftKneeIndex )
            {
                // If the knee's X rotation reads as negative through Atan2(M32,M33), the code
                // negates M23, M32 and the quaternion's X, flipping the sign of the rotation about
                // X.
                if ( Math.Atan2( ikrotmat.M32, ikrotmat.M33 ) < 0.0 )
                {
                    ikrotmat.M23 = -ikrotmat.M23;
                    ikrotmat.M32 = -ikrotmat.M32;
                    ikframe.Frame.IKQuat.X = -ikframe.Frame.IKQuat.X;
                }
            }

            ikframe.Frame.IKmat_local = ikrotmat;
            // The rotation is applied about the bone position, chained to the parent's matrix, and
            // mirrored into the normal matrix used by later steps.
            ikframe.Frame.IKmat = Matrix.Translation( -ikframe.Frame.Bone.Position ) * ikrotmat * Matrix.Translation( ikframe.Frame.Bone.Position );
            ikframe.Frame.CombinedMatrix = ikframe.Frame.IKmat * ikframe.Frame.ParentFrame.CombinedMatrix;
            ikframe.Frame.mat_normal = ikframe.Frame.IKmat_local * ikframe.Frame.ParentFrame.mat_normal;
            ikframe.Frame.IKFlag = true;

            if ( ikframe.Frame.FirstChild != null )
            {
                // Pushes the new matrices down to descendants, stopping descent at the end frame.
                UpdateIKChildMatrix( ikframe.Frame.FirstChild, ikframe.Frame.CombinedMatrix, ikframe.Frame.mat_normal, endframe.Frame, target );
            }
            if ( ikframe.NextFrame != null )
            {
                // Continues to the next link with depth + 1, which raises the rotation cap for
                // that link.
                UpdateIK( ikframe.NextFrame, target, endframe, restrictRadian, loop, depth + 1 );
            }


            return true;
        }

        /// <summary>
        /// Rebuilds a frame's matrices from its IK matrices and the given parent matrices, then
        /// recurses into siblings and children. Descent stops at the end frame, which is itself
        /// updated.
        /// </summary>
        protected void UpdateIKChildMatrix( PmxFrame frame, Matrix matrix, Matrix mat_normal, PmxFrame endframe, PmxFrame target )
        {
            frame.CombinedMatrix = frame.IKmat * matrix;
            frame.mat_normal = frame.IKmat_local * mat_normal;
            frame.IKFlag = true;

            // A sibling flagged IK_Child is also updated, even at the end frame, when the target
            // bone links by bone index.
            if ( frame.Sibling != null && ( frame.Sibling.Bone.BoneFlags & BoneType.IK_Child ) > 0 && ( target.Bone.BoneFlags & BoneType.LinkTargetByBoneIndex ) > 0 )
            {
                UpdateIKChildMatrix( frame.Sibling, matrix, mat_normal, endframe, target );
            }


            if ( frame != endframe )	//再帰プログラムとしての終了位置
            {
                if ( frame.Sibling != null )
                {
                    UpdateIKChildMatrix( frame.Sibling, matrix, mat_normal, endframe, target );
                }	//処理を兄弟リンクへ伝搬

                if ( frame.FirstChild != null )
                {
                    UpdateIKChildMatrix( frame.FirstChild, frame.CombinedMatrix, frame.mat_normal, endframe, target );
                }	//処理を子リンクへ伝搬
            }

        }

        /// <summary>
        /// The model rotation and position form the root matrix, and the rotation alone serves as
        /// the parent rotation.
        /// </summary>
        public override void UpdateMatrix( PropertyData property )
        {
            Matrix rotmat = Matrix.RotationQuaternion( rotation );
            UpdateMatrix( RootFrame, rotmat * Matrix.Translation( position ), rotmat );
        }

        /// <summary>
        /// Processes the frame and then each of its siblings, all under the same parent matrices.
        /// Children are handled inside UpdateMatrixProcess.
        /// </summary>
        public void UpdateMatrix( PmxFrame frame, Matrix matrix, Matrix parentrotate )
        {
            UpdateMatrixProcess( frame, matrix, parentrotate );

            for ( PmxFrame sibling = frame; sibling.Sibling != null; sibling = sibling.Sibling )
            {
                UpdateMatrixProcess( sibling.Sibling, matrix, parentrotate );
            }
        }

        protected void UpdateMatrixProcess( PmxFrame frame, Matrix matrix, Matrix parentrotate )
        {
            Matrix scalemat = Matrix.Identity;
            if ( frame.ParentFrame == null )
            {
                // The root frame takes its matrices from the relatedBonesMatrices entry keyed by
                // RootFrameIndex, when one exists.
                if ( relatedBonesMatrices.ContainsKey( RootFrameIndex ) )
                {
                    matrix = relatedBonesMatrices[ RootFrameIndex ].CombinedMatrix;
                    parentrotate = relatedBonesMatrices[ RootFrameIndex ].RotateMatrix;
                    scalemat = Matrix.Scaling( relatedBonesMatrices[ RootFrameIndex ].Scale, relatedBonesMatrices[ RootFrameIndex ].Scale, relatedBonesMatrices[ RootFrameIndex ].Scale );
                }

                // The uniform model scale is applied only at the root. Children inherit it through
                // the parent matrix.
                scalemat = Matrix.Scaling( scale, scale, scale );
            }
            else if ( relatedBonesMatrices.ContainsKey( frame.Bone.Index ) )
            {
                // A non-root frame with an entry keyed by its bone index uses those matrices
                // instead of the ones passed in.
                matrix = relatedBonesMatrices[ frame.Bone.Index ].CombinedMatrix;
                parentrotate = relatedBonesMatrices[ frame.Bone.Index ].RotateMatrix;
            }

            frame.ParentMatrix = matrix;
            Matrix rotmat = Matrix.RotationQuaternion( frame.UserRotation );
            // IK state is reset on every rebuild, so UpdateIK always starts from the plain pose.
            frame.IKmat = Matrix.Identity;
            frame.IKmat_local = Matrix.Identity;
            frame.mat_normal = rotmat * parentrotate;
            frame.IKQuat = Quaternion.Identity;
            frame.ParentRotationMatrix = parentrotate;
            frame.RotationMatrix = frame.mat_normal;
            // The order is: scale, move the bone position to the origin, rotate, move to the
            // position plus the user and inherited offsets, then apply the parent. For example, a
            // bone at (0,10,0) with no rotation and UserXYZ (1,0,0) maps its position to (1,10,0)
            // before the parent matrix.
            frame.CombinedMatrix = scalemat * Matrix.Translation( -frame.Bone.Position ) * rotmat * Matrix.Translation( frame.Bone.Position + frame.UserXYZ + frame.InhereXYZ ) * matrix;

            if ( frame.FirstChild != null )
            {
                // Children receive this frame's combined and rotation matrices as their parent
                // matrices.
                UpdateMatrix( frame.FirstChild, frame.CombinedMatrix, frame.RotationMatrix );
            }
        }

        protected override void CreateInhereBoneList()
        {
            // Both lists are left empty, because rotation inheritance is applied directly in
            // BaseMotion instead.
            InhereAngleBoneList = new List<PmxBone>( 0 );
            InhereMoveBoneList = new List<PmxBone>( 0 );
        }

        private static bool IsValidCount( Stream stream, int count )
        {
            // Compares the count with the bytes left in the stream. For example, a count of 10
            // with 8 bytes left returns false.
            return count >= 0 && count <= stream.Length - stream.Position;
        }

        /// <summary>
        /// Decodes a zero-terminated fixed-width field. The length stops at the first zero byte or
        /// at count. For example, bytes "abc" followed by zeros decode to "abc", and a leading zero
        /// gives an empty string.
        /// </summary>
        public static string GetString( Encoding enc, byte[] buf, int start, int count )
        {
            int len = 0;
            for ( ; buf[ start + len ] != 0 && len < count; len++ ) ;
            return enc.GetString( buf, start, len );
        }
    }
}
