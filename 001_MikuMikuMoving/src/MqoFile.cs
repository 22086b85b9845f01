/*
 * Loads a Metasequoia text model (a plain file, or one entry inside a zip archive) and turns it
 * into a Direct3D9 mesh with PMX-style materials. The constructor calls ReadMqoFile, which checks
 * the two header lines and hands the reader to ReadChunk. ReadChunk sends each top-level keyword
 * to a chunk reader that fills Materials and ObjectList. GetMesh must run only after a successful
 * load. It computes face and smoothed vertex normals per object, triangulates quads, builds
 * vertex, index and attribute buffers, loads each referenced texture once, optimizes the mesh and
 * derives a bounding sphere. GetString is the shared quoted-or-space token splitter that both this
 * parser and MqoMaterial use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Parsing state lives in the protected-set properties, which ReadMqoFile and the chunk readers
    /// fill; GetMesh only reads them and builds new GPU objects.
    /// </summary>
    internal class MqoFile
    {
        /// <summary>
        /// Vertex declaration used for every mesh built here: position, normal, UV, RGBA colour,
        /// tangent, binormal and a point-size slot at byte offsets 0, 12, 24, 32, 48, 60 and 72,
        /// giving a 76-byte stride. GetMesh writes TexturedNormalColoredVertex structs straight
        /// into the vertex buffer, so that struct's layout has to match these offsets.
        /// </summary>
        internal static VertexElement[] MqoFVF = new VertexElement[]{
            new VertexElement( 0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0 ),
            new VertexElement( 0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0 ),
            new VertexElement( 0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0 ),
            new VertexElement( 0, 32, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.Color, 0 ),
            new VertexElement( 0, 48, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Tangent, 0 ),
            new VertexElement( 0, 60, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Binormal, 0 ),
            new VertexElement( 0, 72, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 15 ),
            VertexElement.VertexDeclarationEnd
        };

        /// <summary>
        /// MQOファイル全体の名称
        /// </summary>
        public string FileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// モデルファイル名
        /// </summary>
        public string ModelFileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public float Version
        {
            get;
            protected set;
        }

        /// <summary>
        /// Xmlファイルの名件
        /// </summary>
        public string IncludeXmlFilePath
        {
            get;
            protected set;
        }

        /// <summary>
        /// マテリアルリスト
        /// </summary>
        public List<MqoMaterial> Materials
        {
            get;
            protected set;
        }

        /// <summary>
        /// オブジェクトリスト
        /// </summary>
        public List<MqoObject> ObjectList
        {
            get;
            protected set;
        }

        /// <summary>
        /// Construction is the load: any failure in ReadMqoFile surfaces as an Exception carrying
        /// its error message, so a constructed instance always holds parsed data.
        /// </summary>
        public MqoFile( String filename, String modelfilename )
        {
            String errormessage;

            if ( !ReadMqoFile( filename, modelfilename, out errormessage ) )
                throw new Exception( errormessage );
        }

        /// <summary>
        /// Builds a managed mesh in two passes. The first computes unit face normals and the faces
        /// touching each vertex; the second emits render vertices with smoothed normals and
        /// triangle indices. Materials and textures are then resolved, tangents are computed when
        /// any bump map is used, and the mesh is re-optimized. Vertex positions are scaled by 0.01,
        /// while the bounding sphere is scaled back up by 10.
        /// </summary>
        public MeshObject GetMesh( Device device )
        {
            Mesh mesh = null;

            int facecount = 0;
            int vertexcount = 0;

            List<TexturedNormalColoredVertex> vertexList = new List<TexturedNormalColoredVertex>();
            List<int> indexList = new List<int>();
            List<int> attributes = new List<int>();

            // Keyed by an object's source vertex index; each inner dictionary maps a fully built
            // render vertex to the output index already given to it, so splits by UV, colour or
            // normal stay separate.
            Dictionary<int, Dictionary<TexturedNormalColoredVertex, int>> VertexDicList = new Dictionary<int, Dictionary<TexturedNormalColoredVertex, int>>();
            int n;
            int found;
            // Holds the output indices of the current face's corners; four slots cover both
            // triangles and quads.
            int[] indices = new int[4];

            //面法線と頂点ごとの隣接面を求める
            List<List<int>[]> vertexFaceLists = new List<List<int>[]>();
            List<Vector3[]> faceNormalLists = new List<Vector3[]>();
            // One adjacency array and one face-normal array per object, stored by object position
            // so the second pass can pick them up with the same objindex.
            for ( int objindex = 0; objindex < this.ObjectList.Count; objindex++ )
            {
                MqoObject o = this.ObjectList[ objindex ];
                List<int>[] vertexFaces = new List<int>[ o.VertexList.Count ];
                Vector3[] faceNormals = new Vector3[ o.FaceList.Count ];
                for ( int i = 0; i < vertexFaces.Length; i++ )
                    vertexFaces[ i ] = new List<int>();

                vertexFaceLists.Add( vertexFaces );
                faceNormalLists.Add( faceNormals );

                for ( int fi = 0; fi < o.FaceList.Count; fi++ )
                {
                    MqoFace f = o.FaceList[ fi ];
                    Vector3 normal;
                    // Triangle normal from the cross product (p1-p0)×(p2-p0), normalized.
                    if ( f.VertexCount == 3 )
                    {
                        Vector3 p0 = o.VertexList[ f.VertexIndexList[ 0 ] ].Position;
                        Vector3 p1 = o.VertexList[ f.VertexIndexList[ 1 ] ].Position;
                        Vector3 p2 = o.VertexList[ f.VertexIndexList[ 2 ] ].Position;
                        normal = Vector3.Normalize( Vector3.Cross( p1 - p0, p2 - p0 ) );
                    }
                    else
                    {
                        Vector3 p0 = o.VertexList[ f.VertexIndexList[ 0 ] ].Position;
                        Vector3 p1 = o.VertexList[ f.VertexIndexList[ 1 ] ].Position;
                        Vector3 p2 = o.VertexList[ f.VertexIndexList[ 2 ] ].Position;
                        Vector3 p3 = o.VertexList[ f.VertexIndexList[ 3 ] ].Position;
                        // A quad gets the normalized sum of the normals of triangle (p0,p1,p2),
                        // taken at p1, and triangle (p2,p3,p0), taken at p3, which averages out a
                        // slightly non-planar quad.
                        Vector3 normal1 = Vector3.Normalize( Vector3.Cross( p2 - p1, p0 - p1 ) );
                        Vector3 normal2 = Vector3.Normalize( Vector3.Cross( p0 - p3, p2 - p3 ) );
                        normal = Vector3.Normalize( normal1 + normal2 );
                    }
                    faceNormals[ fi ] = normal;

                    // Records this face against each of its corners; the second pass uses these
                    // lists to find a vertex's neighbouring faces.
                    for ( int i = 0; i < f.VertexCount; i++ )
                        vertexFaces[ f.VertexIndexList[ i ] ].Add( fi );
                }
            }

            facecount = 0;
            vertexcount = 0;
            for ( int objindex = 0; objindex < this.ObjectList.Count; objindex++ )
            {
                MqoObject o = this.ObjectList[ objindex ];
                List<int>[] vertexFaces = vertexFaceLists[ objindex ];
                Vector3[] faceNormals = faceNormalLists[ objindex ];
                // Cosine of the object's smoothing angle in degrees. For example, 60° gives 0.5,
                // so only neighbour faces whose unit normal has a dot product above 0.5 with the
                // current face take part in the average.
                double smoothcos = Math.Cos( Math.PI * o.SmoothingAngle / 180.0 );

                // Source vertex indices are per object, so the dedup map is emptied before each
                // object; otherwise vertices of different objects with the same index would be
                // confused.
                VertexDicList.Clear();
                for ( int fi = 0; fi < o.FaceList.Count; fi++ )
                {
                    MqoFace f = o.FaceList[ fi ];
                    MqoVertex t;
                    TexturedNormalColoredVertex v;
                    Vector2 uv;
                    Color4 c;
                    Vector3 normal;
                    for ( int i = 0; i < f.VertexCount; i++ )
                    {
                        n = f.VertexIndexList[ i ];

                        //スムージング角内の隣接面の法線を平均する
                        normal = Vector3.Zero;
                        // The smoothed normal for this corner is the normalized sum of the normals
                        // of the faces around vertex n that lie within the smoothing angle of face
                        // fi. Faces beyond the angle are left out, which produces a hard edge.
                        for ( int a = 0; a < vertexFaces[ n ].Count; a++ )
                        {
                            if ( Vector3.Dot( faceNormals[ fi ], faceNormals[ vertexFaces[ n ][ a ] ] ) > smoothcos )
                                normal += faceNormals[ vertexFaces[ n ][ a ] ];
                        }
                        normal = Vector3.Normalize( normal );

                        // Creates the inner dictionary on first use of source vertex n.
                        if ( !VertexDicList.ContainsKey( n ) )
                            VertexDicList.Add( n, new Dictionary<TexturedNormalColoredVertex, int>() );

                        t = o.VertexList[ n ];
                        // Faces without UV or colour lists fall back to UV (0,0) and opaque white
                        // per corner.
                        if ( f.UvList != null )
                            uv = f.UvList[ i ];
                        else
                            uv = Vector2.Zero;
                        if ( f.ColorList != null )
                            c = f.ColorList[ i ];
                        else
                            c = new Color4( 1.0f, 1.0f, 1.0f, 1.0f );

                        // Positions shrink by 0.01; a file coordinate of 100 becomes 1.0 in the
                        // mesh. The running vertexcount is passed along as the vertex's own index.
                        v = new TexturedNormalColoredVertex(
                            t.Position * 0.01f,
                            uv,
                            normal,
                            c,
                            vertexcount );
                        // If a vertex equal to v was already emitted for the same source vertex,
                        // its index is reused; otherwise v is appended and receives the next
                        // output index.
                        if ( !VertexDicList[ n ].TryGetValue( v, out found ) )
                        {
                            VertexDicList[ n ].Add( v, vertexcount );
                            vertexList.Add( v );
                            indices[ i ] = vertexcount;
                            vertexcount++;
                        }
                        else
                        {
                            indices[ i ] = found;
                        }
                    }

                    // Each emitted triangle appends three indices and one attribute entry holding
                    // the face's material index, so attributes stays in step with facecount.
                    if ( f.VertexCount == 3 )
                    {
                        indexList.Add( indices[ 0 ] );
                        indexList.Add( indices[ 1 ] );
                        indexList.Add( indices[ 2 ] );
                        attributes.Add( f.MaterialIndex );
                        facecount++;
                    }
                    else
                    {
                        // A quad 0-1-2-3 is split along the 0-2 diagonal into (0,1,2) and (0,2,3);
                        // both triangles carry the same material index.
                        indexList.Add( indices[ 0 ] );
                        indexList.Add( indices[ 1 ] );
                        indexList.Add( indices[ 2 ] );
                        attributes.Add( f.MaterialIndex );
                        facecount++;

                        indexList.Add( indices[ 0 ] );
                        indexList.Add( indices[ 2 ] );
                        indexList.Add( indices[ 3 ] );
                        attributes.Add( f.MaterialIndex );
                        facecount++;
                    }
                }
            }

            bool is32bit = false;
            MeshFlags flag = MeshFlags.Managed;
            // The index format is chosen from the total index count. For example, 30,000 triangles
            // give 90,000 indices, which exceeds 65535 and switches the mesh to 32-bit indices.
            if ( facecount * 3 > 65535 )
            {
                flag |= MeshFlags.Use32Bit;
                is32bit = true;
            }
            // A managed mesh sized from the counts gathered above; the buffers filled below must
            // hold exactly facecount*3 indices and vertexcount vertices.
            mesh = new Mesh( device, facecount, vertexcount, flag, MqoFVF );
            {
                if ( is32bit )
                {
                    using ( DataStream stream = mesh.LockIndexBuffer( LockFlags.None ) )
                    {
                        stream.WriteRange( indexList.ToArray() );
                        mesh.UnlockIndexBuffer();
                    }
                }
                else
                {
                    using ( DataStream stream = mesh.LockIndexBuffer( LockFlags.None ) )
                    {
                        // In 16-bit mode each index is narrowed to short one at a time to match
                        // the 2-byte index buffer.
                        for ( int i = 0; i < indexList.Count; i++ )
                            stream.Write( ( short )indexList[ i ] );
                        mesh.UnlockIndexBuffer();
                    }
                }
                // Copies the vertex structs in emission order, so the indices built above point
                // straight at their slots.
                using ( DataStream stream = mesh.LockVertexBuffer( LockFlags.None ) )
                {
                    stream.WriteRange( vertexList.ToArray() );
                    mesh.UnlockVertexBuffer();
                }
                // One material index per triangle, in the same order as the triangles in the index
                // buffer.
                using ( DataStream stream = mesh.LockAttributeBuffer( LockFlags.None ) )
                {
                    stream.WriteRange( attributes.ToArray() );
                    mesh.UnlockAttributeBuffer();
                }
                // Adjacency is generated with an epsilon of float.Epsilon, so only positions that
                // are effectively identical count as shared.
                mesh.GenerateAdjacency( float.Epsilon );
            }
            MeshObject m = new MeshObject();
            m.Name = FileName;
            m.Mesh = mesh;
            // One PmxMaterial is created for each parsed material, so the face attributes index
            // this array.
            m.Materials = new PmxMaterial[ this.Materials.Count ];

            bool use_normalmap = false;
            int normaltexindex = -1;

            Texture tex;
            int texid, sphid;
            string ext;
            SphereType spht;
            bool isScreen;

            string[] spts;

            // Maps a texture path to its slot in texlist, so a file named by several materials, or
            // used both as a texture and a sphere map, is loaded once. texid, sphid and the
            // normal-map index all refer to that shared list.
            Dictionary<string, int> texNameDictionary = new Dictionary<string, int>();
            List<Texture> texlist = new List<Texture>();
            List<String> texfilenamelist = new List<String>();
            if ( m.Materials.Length >= 1 )
            {
                for ( int i = 0; i < m.Materials.Length; i++ )
                {
                    if ( !String.IsNullOrEmpty( this.Materials[ i ].TextureName ) )
                    {
                        // A texture entry can be "main*sphere": part 0 is a colour texture or a
                        // shared sphere map, and part 1, when present, is a local sphere map.
                        spts = this.Materials[ i ].TextureName.Split( '*' );

                        texid = -1;
                        sphid = -1;
                        spht = SphereType.Disable;
                        isScreen = false;

                        // An empty part 0, as in "*x.sph", leaves texid, sphid and spht at their
                        // defaults and goes on to the sphere part.
                        if ( String.IsNullOrEmpty( spts[ 0 ] ) )
                        {
                            //とりあえず無視
                        }
                        else
                        {
                            // Two characters before the last one equal to "sp" mark a sphere map.
                            // For example, "x.spa" (length 5) yields "sp" at index 2; the
                            // extension then picks Adding for .spa and Multiple for .sph.
                            if ( spts[ 0 ].Length > 3 && spts[ 0 ].Substring( spts[ 0 ].Length - 3, 2 ) == "sp" )
                            {
                                //シェアードスフィアマップ
                                ext = Path.GetExtension( spts[ 0 ] );
                                if ( ext == ".spa" )
                                    spht = SphereType.Adding;
                                else if ( ext == ".sph" )
                                    spht = SphereType.Multiple;
                                else
                                    spht = SphereType.Disable;

                                // Loads a texture only on first sight. A failed load leaves the
                                // path uncached and disables the sphere mode, so the next material
                                // that names it will try again.
                                if ( !texNameDictionary.ContainsKey( spts[ 0 ] ) )
                                {
                                    tex = ModelFile.LoadTextureFromFile( device, FileName, ModelFileName, spts[ 0 ] );
                                    if ( tex != null )
                                    {
                                        texlist.Add( tex );
                                        texfilenamelist.Add( spts[ 0 ] );
                                        sphid = texlist.Count - 1;
                                        texNameDictionary.Add( spts[ 0 ], sphid );

                                        // isScreen is true when the file name is exactly
                                        // "screen.bmp", whether or not the load succeeded.
                                        isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                    }
                                    else
                                    {
                                        spht = SphereType.Disable;
                                        sphid = -1;

                                        isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                    }
                                }
                                else
                                {
                                    sphid = texNameDictionary[ spts[ 0 ] ];

                                    isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                }


                            }
                            else
                            {
                                if ( !texNameDictionary.ContainsKey( spts[ 0 ] ) )
                                {
                                    tex = ModelFile.LoadTextureFromFile( device, FileName, ModelFileName, spts[ 0 ] );
                                    if ( tex != null )
                                    {
                                        texlist.Add( tex );
                                        texfilenamelist.Add( spts[ 0 ] );
                                        texid = texlist.Count - 1;
                                        texNameDictionary.Add( spts[ 0 ], texid );

                                        isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                    }
                                    else
                                    {
                                        texid = -1;

                                        isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                    }
                                }
                                else
                                {
                                    texid = texNameDictionary[ spts[ 0 ] ];

                                    isScreen = Path.GetFileName( spts[ 0 ] ) == "screen.bmp";
                                }
                            }
                        }

                        // A local sphere map in part 1 overrides any sphere type and id set from
                        // part 0, using the same load-once cache.
                        if ( spts.Length > 1 && spts[ 1 ].Substring( spts[ 1 ].Length - 3, 2 ) == "sp" )
                        {
                            //ローカルスフィアマップ
                            ext = Path.GetExtension( spts[ 1 ] );
                            if ( ext == ".spa" )
                                spht = SphereType.Adding;
                            else if ( ext == ".sph" )
                                spht = SphereType.Multiple;
                            else
                                spht = SphereType.Disable;

                            if ( !texNameDictionary.ContainsKey( spts[ 1 ] ) )
                            {
                                tex = ModelFile.LoadTextureFromFile( device, FileName, ModelFileName, spts[ 1 ] );
                                if ( tex != null )
                                {
                                    texlist.Add( tex );
                                    texfilenamelist.Add( spts[ 1 ] );
                                    sphid = texlist.Count - 1;
                                    texNameDictionary.Add( spts[ 1 ], sphid );

                                    isScreen = Path.GetFileName( spts[ 1 ] ) == "screen.bmp";
                                }
                                else
                                {
                                    spht = SphereType.Disable;
                                    sphid = -1;

                                    isScreen = Path.GetFileName( spts[ 1 ] ) == "screen.bmp";
                                }
                            }
                            else
                            {
                                sphid = texNameDictionary[ spts[ 1 ] ];

                                isScreen = Path.GetFileName( spts[ 1 ] ) == "screen.bmp";
                            }
                        }

                        // Materials are named "_material" plus their position, for example
                        // "_material0", and texid and sphid are -1 when no texture is bound.
                        m.Materials[ i ] = new PmxMaterial(
                            "_material" + i.ToString(),
                            "_material" + i.ToString(),
                            this.Materials[ i ],
                            spht,
                            texid,
                            sphid );
                        m.Materials[ i ].IsScreen = isScreen;
                    }
                    else
                    {
                        // A material with no texture name gets no texture and no sphere map.
                        m.Materials[ i ] = new PmxMaterial(
                            "_material" + i.ToString(),
                            "_material" + i.ToString(),
                            this.Materials[ i ],
                            SphereType.Disable,
                            -1, -1 );
                    }

                    //法線マップ
                    if ( !String.IsNullOrEmpty( this.Materials[ i ].BumpMapName ) )
                    {
                        // Bump maps share the same cache and texture list. A material is marked as
                        // using a normal map only if its bump texture loaded now or was cached
                        // earlier.
                        if ( !texNameDictionary.ContainsKey( this.Materials[ i ].BumpMapName ) )
                        {
                            tex = ModelFile.LoadTextureFromFile( device, FileName, ModelFileName, this.Materials[ i ].BumpMapName );
                            if ( tex != null )
                            {
                                texlist.Add( tex );
                                texfilenamelist.Add( this.Materials[ i ].BumpMapName );
                                normaltexindex = texlist.Count - 1;
                                texNameDictionary.Add( this.Materials[ i ].BumpMapName, normaltexindex );

                                use_normalmap = true;

                                m.Materials[ i ].NormalMapTextureIndex = normaltexindex;
                                m.Materials[ i ].UseNormalMap = true;
                            }
                        }
                        else
                        {
                            normaltexindex = texNameDictionary[ this.Materials[ i ].BumpMapName ];

                            use_normalmap = true;

                            m.Materials[ i ].NormalMapTextureIndex = normaltexindex;
                            m.Materials[ i ].UseNormalMap = true;
                        }
                    }


                }

                // Textures and their file names are stored in parallel arrays indexed by texid,
                // sphid and NormalMapTextureIndex.
                m.Textures = texlist.ToArray();
                m.TextureFileNames = texfilenamelist.ToArray();
            }

            //法線マップをセットしている場合は接線を計算する
            if ( use_normalmap )
            {
                // Tangents are filled in only when some material uses a normal map, and this
                // happens before optimization so the reordered copy keeps them.
                m.Mesh.ComputeTangent( 0, 0, 0, false );
            }

            //Meshを最適化する
            Mesh newmesh = mesh.Optimize( MeshOptimizeFlags.VertexCache | MeshOptimizeFlags.AttributeSort );
            // Optimize returns a new mesh with vertex-cache ordering and faces grouped by
            // material; the original is disposed once the copy exists.
            mesh.Dispose();
            mesh = newmesh;

            m.Mesh = mesh;

            //境界球を計算しておく
            using ( DataStream dataStream = mesh.LockVertexBuffer( LockFlags.ReadOnly ) )
            {
                // Reads back the optimized vertices, since Optimize may have reordered them.
                TexturedNormalColoredVertex[] stream = dataStream.ReadRange<TexturedNormalColoredVertex>( mesh.VertexCount );

                // Axis-aligned bounds of all vertex positions, in the scaled-down mesh units.
                Vector3 maxPos = Vector3.Zero, minPos = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );
                float distSquared = 0.0f;
                float temp;
                for ( int v = 0; v < stream.Length; v++ )
                {
                    maxPos = new Vector3( Math.Max( maxPos.X, stream[ v ].Position.X ), Math.Max( maxPos.Y, stream[ v ].Position.Y ), Math.Max( maxPos.Z, stream[ v ].Position.Z ) );
                    minPos = new Vector3( Math.Min( minPos.X, stream[ v ].Position.X ), Math.Min( minPos.Y, stream[ v ].Position.Y ), Math.Min( minPos.Z, stream[ v ].Position.Z ) );
                }
                // The sphere is centred on the box midpoint. For example, bounds from (-1,0,-1) to
                // (1,2,1) give a centre of (0,1,0).
                Vector3 center = ( maxPos + minPos ) * 0.5f;

                // The radius is the largest distance from that centre to any vertex, tracked
                // squared to avoid a square root per vertex.
                for ( int v = 0; v < stream.Length; v++ )
                {
                    temp = ( stream[ v ].Position - center ).LengthSquared();
                    if ( distSquared < temp )
                        distSquared = temp;
                }

                // Centre and radius are multiplied by 10. A mesh-space radius of 1.5 is reported
                // as 15.
                m.BoundingSphere.Center = center * 10.0f;
                m.BoundingSphere.Radius = ( float )Math.Sqrt( distSquared ) * 10.0f;
                mesh.UnlockVertexBuffer();
            }

            return m;
        }


        /// <summary>
        /// MQOファイルを読み込む
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="errormessage"></param>
        /// <returns></returns>
        protected bool ReadMqoFile( string filename, string modelfilename, out String errormessage )
        {
            // Stores the paths first because GetMesh later uses FileName and ModelFileName to
            // locate textures. The source is opened as a stream, the two header lines are
            // validated, and the rest is handed to ReadChunk; any header problem returns false
            // with a message.
            this.FileName = filename;
            this.ModelFileName = modelfilename;

            errormessage = "";

            Stream fs = null;
            // The zip route is taken only when a model entry name is given; otherwise filename is
            // opened directly as a file.
            if( SystemController.IsCompressedFile( filename ) && !String.IsNullOrEmpty( modelfilename ) )
            {
                ReadOptions readOptions = new ReadOptions();
                // Entry names inside the archive are decoded as Shift_JIS, so modelfilename must
                // match the decoded name exactly.
                readOptions.Encoding = Encoding.GetEncoding("Shift_JIS");
                try
                {
                    using( ZipFile z = ZipFile.Read( filename, readOptions ) )
                    {
                        foreach( ZipEntry e in z )
                        {
                            // The matching entry is extracted fully into memory, so the stream
                            // survives the disposal of the ZipFile.
                            if( e.FileName == modelfilename )
                            {
                                fs = new MemoryStream();
                                e.Extract( fs );
                                // Rewinds the memory stream, which Extract leaves positioned at
                                // its end, so reading starts at the first byte.
                                fs.Seek( 0, SeekOrigin.Begin );
                                break;
                            }
                        }
                    }
                }
                catch( BadPasswordException )
                {
                    // A password-protected archive shows a warning dialog and fails the load with
                    // an empty error message.
                    System.Windows.Forms.MessageBox.Show(MikuMikuMoving.Properties.Resources.ZipPasswordMessage,MikuMikuMoving.Properties.Resources.ErrorCaption,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                fs = new FileStream(filename,FileMode.Open,FileAccess.Read);
            }

            using( fs )
            {
                // The text is decoded with the system's default ANSI code page.
                using( TextReader tr = new StreamReader( fs, Encoding.Default ) )
                {
                    // The first line must be exactly "Metasequoia Document", with no trimming.
                    if( tr.ReadLine() != "Metasequoia Document" )
                    {
                        errormessage = "No Metasequoia document";
                        return false;
                    }

                    // The second line must be four space-separated tokens, for example "Format
                    // Text Ver 1.0", which sets Version to 1.0.
                    string[ ] buf = tr.ReadLine().Split( ' ' );
                    if( buf.Length != 4 )
                    {
                        errormessage = "Invalid version header";
                        return false;
                    }
                    if( buf[ 0 ] != "Format" || buf[ 1 ] != "Text" || buf[ 2 ] != "Ver" )
                    {
                        errormessage = "Invalid format";
                        return false;
                    }
                    float ver;
                    if( !float.TryParse( buf[ 3 ], out ver ) )
                    {
                        errormessage = "Invalid version format";
                        return false;
                    }

                    this.Version = ver;

                    // Everything after the header is chunk data, read from the same reader.
                    if( !ReadChunk( tr, out errormessage ) )
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// チャンクデータを読み込む
        /// </summary>
        /// <param name="tr"></param>
        /// <returns></returns>
        protected bool ReadChunk( TextReader tr, out string errormessage )
        {
            // Walks the remaining lines. The text before the first space, lowercased, names the
            // chunk and the rest is its parameter; each known chunk reader consumes its own body
            // lines from the same reader before this loop reads on. Unknown keywords are skipped
            // line by line.
            errormessage = "";

            // The lists are created fresh here, so chunk readers always have somewhere to add to.
            this.Materials = new List<MqoMaterial>();
            this.ObjectList = new List<MqoObject>();

            string line = tr.ReadLine();
            int index;
            String parent, param;
            while( line != null )
            {
                // A line without a space becomes the keyword as it stands, without lowercasing,
                // and has no parameter.
                index = line.IndexOf( ' ' );
                if( index < 0 )
                {
                    parent = line;
                    param = null;
                }
                else
                {
                    // For example, "Material 2 {" gives the keyword "material" and the parameter
                    // "2 {".
                    parent = line.Substring( 0, index ).ToLower();
                    param = line.Substring( index + 1, line.Length - index - 1 );
                }

                switch( parent )
                {
                    // A "trialnoise" chunk ends the whole load with an error.
                    case "trialnoise":
                        errormessage = "Invalid MQO File";
                        return false;
                    case "includexml":
                        // For "includexml", parsing carries on from the next line on the same
                        // reader through a nested ReadChunk call, and its result is passed up.
                        if( !ReadChunk( tr, out errormessage ) )
                            return false;
                        break;
                    // Scene, backimage and blob chunks are read only to skip past their bodies.
                    case "scene":
                        if( !ReadGeneralChunk( tr, param, out errormessage ) )
                            return false;
                        break;
                    case "backimage":
                        if( !ReadGeneralChunk( tr, param, out errormessage ) )
                            return false;
                        break;
                    case "blob":
                        if( !ReadGeneralChunk( tr, param, out errormessage ) )
                            return false;
                        break;
                    case "material":
                        if( !ReadMaterialChunk( tr, param, out errormessage ) )
                            return false;
                        break;
                    case "object":
                        if( !ReadObjectChunk( tr, param, out errormessage ) )
                            return false;
                        break;
                    default:
                        break;
                }
                line = tr.ReadLine();
            }

            return true;
        }

        /// <summary>
        /// Skips a chunk body when the parameter ends with "{", reading lines until one that trims
        /// to "}" or the end of input. The first such line ends the skip, and no data is kept.
        /// </summary>
        protected bool ReadGeneralChunk( TextReader tr, string param, out string errormessage )
        {
            if ( param != null )
            {
                string[] arr = param.Split( new char[] { ' ' } );
                // A header that does not end in "{" has no body, so nothing is consumed.
                if ( arr[ arr.Length - 1 ] == "{" )
                {
                    string line = tr.ReadLine();
                    while ( line != null && line.Trim() != "}" )
                    {
                        line = tr.ReadLine();
                    }
                }
            }
            errormessage = null;
            return true;
        }

        /// <summary>
        /// Xmlデータを読み込む
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="param"></param>
        /// <param name="errormessage"></param>
        /// <returns></returns>
        protected bool ReadIncludeXmlChunk( TextReader tr, string param, out string errormessage )
        {
            // Takes the parameter as a double-quoted path and stores it without the quotes, for
            // example "\"a.xml\"" becomes a.xml; a parameter not wrapped in quotes is rejected.
            if ( param != null )
            {
                // The parameter must start and end with a double quote.
                if ( param.Substring( 0, 1 ) != "\"" || param.Substring( param.Length - 1, 1 ) != "\"" )
                {
                    errormessage = "Invalid IncludeXml format";
                    return false;
                }
                this.IncludeXmlFilePath = param.Substring( 1, param.Length - 2 );
            }
            errormessage = null;
            return true;
        }

        /// <summary>
        /// マテリアルチャンクを読み取る
        /// </summary>
        /// <param name="tr">読み込むテキストリーダ</param>
        /// <param name="param">マテリアルチャンクとして読み込んだ文字列</param>
        /// <param name="errormessage">エラー発生時のエラーメッセージ</param>
        /// <returns></returns>
        protected bool ReadMaterialChunk( TextReader tr, string param, out string errormessage )
        {
            // Reads a material block such as "2 {": the count and the trailing "{" are validated,
            // then every following line up to one that trims to "}" becomes one MqoMaterial.
            if ( param != null )
            {
                string[] arr = param.Split( new char[] { ' ' } );
                if ( arr.Length < 2 )
                {
                    errormessage = "Invalid material chunk";
                    return false;
                }
                int count;
                // The count must be an integer, but the loop below stops on "}" rather than on
                // this number.
                if ( !int.TryParse( arr[ 0 ], out count ) )
                {
                    errormessage = "Invalid material chunk";
                    return false;
                }
                if ( arr[ arr.Length - 1 ] != "{" )
                {
                    errormessage = "Invalid material chunk";
                    return false;
                }
                //マテリアルを読んでゆく
                string line = tr.ReadLine();
                // Each body line is parsed on its own by the MqoMaterial constructor, in file
                // order, so face material indices line up with list positions.
                while ( line != null && line.Trim() != "}" )
                {
                    this.Materials.Add( new MqoMaterial( line ) );
                    line = tr.ReadLine();
                }
            }

            errormessage = null;
            return true;
        }


        /// <summary>
        /// オブジェクトチャンクを読み取る
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="param"></param>
        /// <param name="errormessage"></param>
        /// <returns></returns>
        protected bool ReadObjectChunk( TextReader tr, string param, out string errormessage )
        {
            // Parses an object header such as "\"body\" {", giving the name body, and lets
            // MqoObject read the body from the same reader.
            if ( param != null )
            {
                string name = "";
                // The name is taken first and whatever follows it must be exactly "{", so stray
                // tokens after the name are rejected.
                param = GetString( param, out name );
                if ( param.Trim() != "{" )
                {
                    errormessage = "Invalid object chunk";
                    return false;
                }

                MqoObject obj = new MqoObject( name );
                // The object is added only if its body parsed successfully.
                if ( !obj.ReadMqoObject( tr, out errormessage ) )
                    return false;

                this.ObjectList.Add( obj );
            }
            errormessage = null;
            return true;
        }

        /// <summary>
        /// Splits off the first token of text into result and returns the rest. A leading quoted
        /// token loses its quotes, for example "\"mat 1\" col(1 1 1 1)" gives result "mat 1" and
        /// returns "col(1 1 1 1)". Otherwise the token ends at the first space, and a text with no
        /// space becomes result with "" returned.
        /// </summary>
        public static string GetString(string text, out string result)
        {
            int index1 = 0, index2 = 0;

            result = null;
            if (!String.IsNullOrEmpty(text))
            {
                // Leading whitespace is removed first so a quoted token must begin at index 0.
                text = text.Trim();
                index1 = text.IndexOf('"');
                index2 = text.IndexOf('"', index1 + 1);
                // The quoted branch falls through to the final return, which hands back the text
                // after the closing quote, trimmed.
                if (index1 == 0 && index2 >= 0)
                {
                    result = text.Substring(1, index2 - 1);
                }
                else
                {
                    // Unquoted: split at the first space; the remainder is returned as it stands,
                    // without trimming.
                    index1 = text.IndexOf(' ');
                    if (index1 < 0)
                    {
                        result = text;
                        return "";
                    }
                    else
                    {
                        result = text.Substring(0, index1);
                        return text.Substring(index1 + 1, text.Length - index1 - 1);
                    }
                }
            }
            return text.Substring(index2 + 1, text.Length - index2 - 1).Trim();
        }
    }
}
