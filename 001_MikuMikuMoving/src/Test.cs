/*
 * Reads a Wavefront OBJ file and its MTL material libraries and builds a SlimDX Direct3D 9 mesh
 * from them. Open parses the file line by line into groupInfo buckets that hold positions, texture
 * coordinates, normals and a FaceList of Face objects, and openMtlFile appends materials and
 * texture paths to lists that Open owns. Open then gives each group running index offsets and fans
 * every face into triangles. It deduplicates the triangle corners into a vertex list, fills the
 * mesh's vertex, index and attribute buffers, loads textures and computes a bounding sphere.
 * Attribute packs a group and a material index into one int, and Materials is a name-keyed list of
 * ExtendedMaterial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Static loader; Open is the entry point and the other members support it.
    /// </summary>
    public class ObjFile
    {
        /// <summary>
        /// Single-stream vertex layout: position as 3 floats at byte 0, normal as 3 floats at 12,
        /// texture coordinate as 2 floats at 24 and one more float at 32, so a vertex spans 36
        /// bytes. The vertex struct written into the mesh must match this layout.
        /// </summary>
        internal static VertexElement[] ObjfileFVF = new VertexElement[]{
			//  頂点の座標
			new VertexElement((Int16)0,  0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, (Byte)0),
			//  頂点の法線
			new VertexElement((Int16)0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal,   (Byte)0),
			//　テクスチャ座標
			new VertexElement((Int16)0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate,    (Byte)0),
			new VertexElement((Int16)0, 32, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize,    (Byte)15),
			// FVF終了を表す
			VertexElement.VertexDeclarationEnd
        };


        /// <summary>
        /// objファイルを読み込み、メッシュを生成する。
        /// </summary>
        internal static MeshObject Open(Device device, string fname, string modelfilename)
        {
			// lineNum is declared outside the try so the catch can report the 1-based line that
			// parsing had reached.
			int lineNum = 0;

            // A missing file returns null rather than throwing, so callers have to check the
            // result.
            if (!System.IO.File.Exists(fname))
            {
                return null;
            }

            // Parsing state: stored groups, the material and texture lists that openMtlFile
            // appends to, and nowGroup, which every v, vt, vn and f line is added to.
            List<groupInfo> groups = new List<groupInfo>();
            List<PmxMaterial> material = new List<PmxMaterial>();
            List<string> textures = new List<string>();
            List<int> errorLine = new List<int>();
            groupInfo nowGroup = new groupInfo();

            try
            {
                String folderPath = System.IO.Path.GetDirectoryName(fname);


                // att collects distinct group/material pairs as packed Attribute IDs. materialID
                // starts at -1, so faces before any usemtl carry -1, which is later mapped to
                // material 0.
                List<Attribute> att = new List<Attribute>();
                int groupID = 0, materialID = -1;

                using (System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                {
                    List<string> matLoaded = new List<string>();
                    // The .mtl with the OBJ's base name in the same folder is loaded first, even
                    // when no mtllib line names it; if it is missing, openMtlFile just returns
                    // false. Only this path goes into matLoaded, so a mtllib line naming the same
                    // file is skipped.
                    openMtlFile(folderPath+"\\"+System.IO.Path.GetFileNameWithoutExtension(fname)+".mtl", material, textures);
                    matLoaded.Add(folderPath + "\\" + System.IO.Path.GetFileNameWithoutExtension(fname) + ".mtl");
                    for (lineNum = 1; !sr.EndOfStream; lineNum++)
                    {
                        // Splits on single spaces and drops empty tokens, so runs of spaces
                        // collapse: "v  1 2 3" gives ["v","1","2","3"].
                        String[] strArray = sr.ReadLine().Split(' ');

						List<String> trimList = new List<String>();
						for (int i = 0; i < strArray.Length; i++)
						{
							if (!String.IsNullOrEmpty(strArray[i].Trim()))
							{
								trimList.Add(strArray[i].Trim());
							}
						}
						strArray = trimList.ToArray();

                        if (strArray.Length == 0)
                        {
                            continue;
                        }
                        // Keywords must match the first token exactly. Anything unlisted,
                        // including a "#" joined to its text, falls through the switch and is
                        // ignored.
                        switch (strArray[0])
                        {
                            case "#":
                                break;
                            case "mtllib":
                                for (int i = 1; i < strArray.Length; i++)
                                {
                                    // Library names are joined to the OBJ's folder with a
                                    // backslash.
                                    if (!matLoaded.Contains(folderPath + "\\" + strArray[i]))
                                    {
                                        openMtlFile(folderPath + "\\" + strArray[i], material, textures);
                                    }
                                }
                                break;
                            case "usemtl":
                                // Names with spaces are rejoined with single spaces, the same way
                                // openMtlFile builds material names, so the two compare equal. An
                                // unknown name gives index -1.
                                if (strArray.Length >= 2)
                                {
                                    string str = strArray[1];
                                    for (int i = 2; i < strArray.Length; i++)
                                    {
                                        str += " " + strArray[i];
                                    }
                                    materialID = material.FindIndex(delegate(PmxMaterial _mat) { return _mat.Name == str; });
                                    Attribute _att = new Attribute(groupID, materialID);
                                    // Attribute equality compares the packed IDs, so each
                                    // group/material pair is stored once.
                                    if (!att.Contains(_att))
                                    {
                                        att.Add(_att);
                                    }
                                }
                                break;
                            case "g":
                                // The current group is closed only once it has a name. A group
                                // with faces is stored and a new one started, and a group with
                                // neither faces nor vertices is replaced. A group holding vertices
                                // but no faces is kept and only renamed below, so its vertices
                                // pass to the new name.
                                if (!String.IsNullOrEmpty(nowGroup.name))
                                {
                                    Attribute _att = new Attribute(groupID, materialID);
                                    if (!att.Contains(_att))
                                    {
                                        att.Add(_att);
                                    }
                                    if (nowGroup.f.Count > 0)
                                    {
                                        // Contains compares by name through groupInfo.Equals, so a
                                        // group that was reopened by name is not added twice.
                                        if (!groups.Contains(nowGroup))
                                        {
                                            groups.Add(nowGroup);
                                        }
                                        nowGroup = new groupInfo();
                                        // groupID is set to the index the new group will have once
                                        // it is stored.
                                        groupID = groups.Count;
                                    }
                                    else if (nowGroup.v.Count == 0)
                                    {
                                        nowGroup = new groupInfo();
                                        groupID = groups.Count;
                                    }
                                }
                                if (strArray.Length > 1)
                                {
                                    nowGroup.name = strArray[1];
                                    for (int i = 2; i < strArray.Length; i++)
                                    {
                                        nowGroup.name += " " + strArray[i];
                                    }
                                }
                                else
                                {
                                    // A g line without a name gets a generated one: with three
                                    // stored groups it becomes "Group_003".
                                    nowGroup.name = String.Format("Group_{0:000}", groups.Count);
                                }

                                // If the name matches a stored group, that group is reopened,
                                // later data is appended to it, and groupID points at its existing
                                // index.
                                for (int i = 0; i < groups.Count; i++)
                                {
                                    if (nowGroup.name == groups[i].name)
                                    {
                                        nowGroup = groups[i];
                                        groupID = i;
                                    }

                                }
                                break;
                            case "v":
                                if (strArray.Length >= 4)
                                {
                                    // Z is negated on read, which mirrors positions along Z;
                                    // normals below are kept as written.
                                    nowGroup.v.Add(new Vector3(toSingle(strArray[1]), toSingle(strArray[2]), -toSingle(strArray[3])));
                                }
                                else
                                {
                                    errorLine.Add(lineNum);
                                }
                                break;
                            case "vt":
                                if (strArray.Length >= 3)
                                {
                                    nowGroup.vt.Add(new Vector2(toSingle(strArray[1]), toSingle(strArray[2])));
                                }
                                else
                                {
                                    errorLine.Add(lineNum);
                                }
                                break;
                            case "vn":
                                if (strArray.Length >= 4)
                                {
                                    nowGroup.vn.Add(new Vector3(toSingle(strArray[1]), toSingle(strArray[2]), toSingle(strArray[3])));
                                }
                                else
                                {
                                    errorLine.Add(lineNum);
                                }
                                break;
                            case "f":
                                if (strArray.Length >= 4)
                                {
                                    // Corners are stored in reverse order, so "f 1 2 3" becomes
                                    // corners 3, 2, 1. Reversing the winding goes with the Z
                                    // mirroring of positions, keeping the front side of each face.
                                    String[] faceStr = new String[strArray.Length - 1];

                                    for (int i = 1; i < strArray.Length; i++)
                                    {
                                        faceStr[strArray.Length - i - 1] = strArray[i];
                                    }

                                    // Face converts the 1-based indices to 0-based ones, and the
                                    // face takes the material that is active at this line.
                                    Face face = new Face(faceStr);
                                    face.matID = materialID;
                                    nowGroup.f.Add(face);
                                    
                                }
                                else
                                {
                                    // Lines that are too short, here faces with fewer than three
                                    // corners, are only recorded in errorLine and skipped.
                                    errorLine.Add(lineNum);
                                }
                                break;
                        }
                    }
                    {
                        // The group still open at end of file gets its attribute pair too.
                        Attribute _att = new Attribute(groupID, materialID);
                        if (!att.Contains(_att))
                        {
                            att.Add(_att);
                        }
                    }

                    // A file with no g line leaves nowGroup unnamed, so it gets a generated name
                    // here.
                    if (String.IsNullOrEmpty(nowGroup.name))
                    {
                        nowGroup.name = String.Format("Group_{0:000}", groups.Count);
                    }
                    // The final group is stored only if it holds faces or vertices and no stored
                    // group has the same name.
                    if (!groups.Contains(nowGroup))
                    {
                        if ((nowGroup.f.Count > 0) || (nowGroup.v.Count > 0))
                        {
                            groups.Add(nowGroup);
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // Any parse error is rethrown as a plain Exception carrying the file name, the
                // line reached and the original message; the original exception type is not kept.
                throw new Exception(fname + ", line:" + lineNum + Environment.NewLine + e.Message);
            }
            // A file that produced no stored groups, for example one with only comments, yields
            // null.
            if (groups.Count == 0)
            {
                return null;
            }

            // Each group gets the running totals of v, vt and vn counts from the groups before it,
            // so a file-wide index can be mapped to its group. For example, groups with 4 and 3
            // positions get v_idx 0 and 4.
            int v_i = 0;
            int vt_i = 0;
            int vn_i = 0;

            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].v_idx = v_i;
                groups[i].vt_idx = vt_i;
                groups[i].vn_idx = vn_i;

                v_i += groups[i].v.Count;
                vt_i += groups[i].vt.Count;
                vn_i += groups[i].vn.Count;
            }

            MeshObject mesh = new MeshObject();
            try
            {
            {
                // With no materials loaded, a gray default is added, so material index 0, which
                // faces with matID -1 map to, always exists.
                if (material.Count == 0)
                {
                    PmxMaterial _material = new PmxMaterial("Material", "Material");
                    _material.Diffuse = new Color4(0.3f, 0.3f, 0.3f);
                    _material.Ambient = new Color3(0.3f, 0.3f, 0.3f);
                    _material.Emissive = new Color3(0.3f, 0.3f, 0.3f);
                    _material.Specular = new Color3(0.3f, 0.3f, 0.3f);
                    _material.SpecularPower = 0f;
                    material.Add(_material);
                }
                mesh.Materials = material.ToArray();
            }

            int groupIndex = 0;

            // lv holds unique vertices, indexes holds three entries per triangle, and
            // indexMaterial holds one material per triangle. dict maps a vertex value to its
            // position in lv.
            List<TexturedNormalVertex> lv = new List<TexturedNormalVertex>();
            List<int> indexes = new List<int>();
            List<int> indexMaterial = new List<int>();

            Dictionary<TexturedNormalVertex, int> dict = new Dictionary<TexturedNormalVertex, int>();
            bool meshHasNormal = true;

            int faceCount = 0;

            {
                foreach (groupInfo g in groups)
                {
                    for (int j = 0; j < g.f.flist.Count; j++)
                    {
                        // Faces with fewer than three corners produce no triangles.
                        if (g.f[j].n < 3)
                        {
                            continue;
                        }
                        // A face with n corners is fanned into n-2 triangles.
                        for (int t = 0; t < g.f[j].n - 2; t++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                int idxtmp;
                                // idxtmp is 0 for the first corner and t for the others, so the
                                // corners read are 0, 1+t and 2+t. A quad (n=4) gives triangles
                                // (0,1,2) and (0,2,3).
                                if (i == 0)
                                {
                                    idxtmp = 0;
                                }
                                else
                                {
                                    idxtmp = t;
                                }

                                {
                                    Vector2 tc;
                                    // A negative stored index means the corner had no texture
                                    // part, and gives (0,0).
                                    if (g.f[j].vt[i + t] >= 0)
                                    {
                                        // An index below this group's own count is read from this
                                        // group's list directly. Otherwise the groups are walked
                                        // from the first until the index falls below a group's
                                        // count plus its offset, and that offset is subtracted.
                                        // For groups with 4 and 3 coordinates and index 5: 5 >=
                                        // 0+4, move on; 5 < 4+3, so the result is entry 1 of group
                                        // 1.
                                        if (g.f[j].vt[i + idxtmp] < g.vt.Count)
                                        {
                                            tc = g.vt[g.f[j].vt[i + idxtmp]];
                                        }
                                        else if (g.f[j].vt[i + idxtmp] >= g.vt.Count)
                                        {
                                            groupIndex = 0;
                                            groupInfo _g = groups[groupIndex];
                                            while (g.f[j].vt[i + idxtmp] >= _g.vt.Count + _g.vt_idx)
                                            {
                                                groupIndex++;
                                                _g = groups[groupIndex];
                                            }
                                            tc = _g.vt[(int)(g.f[j].vt[i + idxtmp] - _g.vt_idx)];
                                        }
                                        else
                                        {
                                            tc = new Vector2(0f, 0f);
                                        }
                                    }
                                    else
                                    {
                                        tc = new Vector2(0f, 0f);
                                    }
                                    Vector3 vn;
                                    // Normals are resolved the same way, and missing ones become
                                    // the zero vector.
                                    if (g.f[j].vn[i + t] >= 0)
                                    {
                                        if (g.f[j].vn[i + idxtmp] < g.vn.Count)
                                        {
                                            vn = g.vn[g.f[j].vn[i + idxtmp]];
                                        }
                                        else if (g.f[j].vn[i + idxtmp] >= g.vn.Count)
                                        {
                                            groupIndex = 0;
                                            groupInfo _g = groups[groupIndex];
                                            while (g.f[j].vn[i + idxtmp] >= _g.vn.Count + _g.vn_idx)
                                            {
                                                groupIndex++;
                                                _g = groups[groupIndex];
                                            }
                                            vn = _g.vn[(int)(g.f[j].vn[i + idxtmp] - _g.vn_idx)];
                                        }
                                        else
                                        {
                                            vn = Vector3.Zero;
                                        }
                                    }
                                    else
                                    {
                                        vn = Vector3.Zero;
                                    }
                                    Vector3 v;
                                    // Positions are resolved the same way as texture coordinates.
                                    if (g.f[j].v[i] >= 0)
                                    {
                                        
                                        if (g.f[j].v[i + idxtmp] < g.v.Count)
                                        {
                                            v = g.v[g.f[j].v[i + idxtmp]];
                                        }
                                        else if (g.f[j].v[i + idxtmp] >= g.v.Count)
                                        {
                                            groupIndex = 0;
                                            groupInfo _g = groups[groupIndex];
                                            while (g.f[j].v[i + idxtmp] >= _g.v.Count + _g.v_idx)
                                            {
                                                groupIndex++;
                                                _g = groups[groupIndex];
                                            }
                                            v = _g.v[(int)(g.f[j].v[i + idxtmp] - _g.v_idx)];
                                        }
                                        else
                                        {
                                            v = Vector3.Zero;
                                        }
                                    }
                                    else
                                    {
                                        v = Vector3.Zero;
                                    }

                                    TexturedNormalVertex _v = new TexturedNormalVertex(v, tc, vn);
                                    // A single face without normals clears meshHasNormal, which
                                    // triggers ComputeNormals for the whole mesh further down.
                                    meshHasNormal &= g.f[j].hasNormal;
                                    int idx;

                                    // A corner equal in position, texture coordinate and normal to
                                    // an earlier one reuses that index, so shared corners are
                                    // written once.
                                    if (dict.TryGetValue(_v, out idx))
                                    {
                                        indexes.Add(idx);
                                    }
                                    else
                                    {
                                        lv.Add(_v);
                                        idx = lv.Count - 1;
                                        _v.Index = idx;
                                        dict.Add(_v, idx);
                                        indexes.Add(idx);
                                    }
                                }
                            }
                            // matID -1, from a face before any usemtl or with an unknown material
                            // name, maps to material 0.
                            if (g.f[j].matID < 0)
                            {
                                indexMaterial.Add(0);
                            }
                            else
                            {
                                indexMaterial.Add(g.f[j].matID);
                            }

                            faceCount++;

                        }
                    }
                }
            }

#region mesh生成
            // Managed pool, switched to 32-bit indices at 32767 or more unique vertices: 40000
            // vertices use 32-bit indices, while 30000 stay 16-bit.
            MeshFlags flags = MeshFlags.Managed;

            if (lv.Count >= Int16.MaxValue)
            {
                flags = flags | MeshFlags.Use32Bit;
            }
            
            // One mesh face per triangle, and lv.Count vertices laid out as ObjfileFVF declares.
            Mesh objMesh = new Mesh(device,faceCount, lv.Count, flags, ObjfileFVF);

            using (DataStream ds = objMesh.VertexBuffer.Lock(0, 0, LockFlags.None))
            {
                ds.WriteRange<TexturedNormalVertex>(lv.ToArray());
                objMesh.VertexBuffer.Unlock();
            }

            using (DataStream ds = objMesh.IndexBuffer.Lock(0, 0, LockFlags.None))
            {
                // The same threshold as the flags decides the index width, so the written data
                // matches the buffer format; below it every index fits in Int16.
                if (lv.Count >= Int16.MaxValue)
                {
                    ds.WriteRange(indexes.ToArray());
                }
                else
                {
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        ds.Write((Int16)indexes[i]);
                    }
                }
                objMesh.IndexBuffer.Unlock();
            }

            // One attribute per triangle, in the same order as the index buffer; the value is the
            // material index for that triangle.
            using (DataStream ds = objMesh.LockAttributeBuffer(LockFlags.None))
            {
                ds.WriteRange<int>(indexMaterial.ToArray());
                objMesh.UnlockAttributeBuffer();

            }

            if(!meshHasNormal)
            {
                objMesh.ComputeNormals();
            }


            // _textures is indexed like textures. Entries that no material refers to, or that fail
            // to load, stay null.
            Texture[] _textures = new Texture[textures.Count];

            if (mesh.Materials.Length >= 1)
            {
                for (int i = 0; i < (mesh.Materials.Length); i++)
                {
                    // Only a TextureIndex inside the texture list is loaded; other materials keep
                    // their IsScreen value.
                    if ((material[i]).TextureIndex >= 0 && (material[i]).TextureIndex < textures.Count)
                    {
                        bool isScreen = false;
                        Texture tex = ModelFile.LoadTextureFromFile(device, fname, modelfilename, textures[(material[i]).TextureIndex]);
                        if (tex != null)
                        {
                            _textures[(material[i]).TextureIndex] = tex;
                            // IsScreen depends only on the file name being "screen.bmp", whether
                            // or not the load succeeded.
                            isScreen = System.IO.Path.GetFileName(textures[(material[i]).TextureIndex]) == "screen.bmp";
                        }
                        else
                        {
                            isScreen = System.IO.Path.GetFileName(textures[(material[i]).TextureIndex]) == "screen.bmp";
                        }
                        (material[i]).IsScreen = isScreen;
                    }
                }
                mesh.Textures = _textures;
                mesh.TextureFileNames = textures.ToArray();
            }
            // Positions are read back from the vertex buffer. The center is the midpoint of the
            // axis-aligned box, and the radius is the largest distance from that center.
            using (DataStream ds = objMesh.LockVertexBuffer(LockFlags.ReadOnly))
            {
                TexturedNormalColoredVertex[] vs = ds.ReadRange<TexturedNormalColoredVertex>(objMesh.VertexCount);
                // max starts at zero and min at Single.MaxValue, so every max component is at
                // least 0. X values from -5 to -1 give max.X 0, min.X -5 and a center X of -2.5.
                Vector3 max = Vector3.Zero;
                Vector3 min = new Vector3(Single.MaxValue, Single.MaxValue, Single.MaxValue);
                float _len = 0f;
                for (int i = 0; i < vs.Length; i++)
                {
                    max = new Vector3(Math.Max(max.X, vs[i].Position.X), Math.Max(max.Y, vs[i].Position.Y), Math.Max(max.Z, vs[i].Position.Z));
                    min = new Vector3(Math.Min(min.X, vs[i].Position.X), Math.Min(min.Y, vs[i].Position.Y), Math.Min(min.Z, vs[i].Position.Z));
                }
                Vector3 center = (max + min) * 0.5f;
                for (int i = 0; i < vs.Length; i++)
                {
                    // Squared lengths are compared, and one square root is taken at the end.
                    float tmp = (vs[i].Position - center).LengthSquared();
                    if (_len < tmp)
                    {
                        _len = tmp;
                    }
                }
                // Center and radius are both multiplied by 10.
                mesh.BoundingSphere.Center = center * 10;
                mesh.BoundingSphere.Radius = (float)Math.Sqrt((double)_len) * 10;

                objMesh.UnlockVertexBuffer();
            }


            mesh.Mesh = objMesh;
            mesh.Name = fname;
#endregion
            }
            catch (Exception e)
            {
                throw e;
            }


            return mesh;
        }

        /// <summary>
        /// Appends parsed materials and texture paths to the caller's lists. It returns false when
        /// the file is missing or on any exception, and materials finished before a failure stay
        /// appended.
        /// </summary>
        private static Boolean openMtlFile(String filename, List<PmxMaterial> material, List<string> textures)
        {
            try
            {

                if (!System.IO.File.Exists(filename))
                {
                    return false;
                }
                String folderPath = System.IO.Path.GetDirectoryName(filename);

                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    String[] strArray;
                    
                    String name = "";

                    int materialCount = 0;

                    PmxMaterial mat = null;
                    // dTransparent starts at 1 and is not reset at newmtl, so a material without d
                    // or Tr takes the previous material's value.
                    float dTransparent = 1.0f;

                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fs))
                    {
                        while (!sr.EndOfStream)
                        {

                            strArray = sr.ReadLine().Split(' ');

							List<String> trimList = new List<String>();
							for (int i = 0; i < strArray.Length; i++)
							{
								if (!String.IsNullOrEmpty(strArray[i].Trim()))
								{
									trimList.Add(strArray[i].Trim());
								}
							}
							strArray = trimList.ToArray();

                            if (strArray.Length == 0)
                            {
                                continue;
                            }
                            switch (strArray[0])
                            {
                                case "newmtl":
                                    // Starting a new material finishes the previous one: its
                                    // diffuse color is rebuilt with dTransparent as alpha
                                    // (SlimDX's four-value Color4 constructor takes alpha first),
                                    // and the material is appended.
                                    if (materialCount>0)
                                    {
                                        Color4 col = mat.Diffuse;

                                        mat.Diffuse = new Color4((float)dTransparent, col.Red, col.Green, col.Blue);

                                        material.Add(mat);
                                    }
                                    if (strArray.Length > 1)
                                    {
										name = strArray[1];
										for (int i = 2; i < strArray.Length; i++)
										{
											name += " " + strArray[i];
										}

									}
                                    else
                                    {
                                        // An unnamed newmtl gets a counter-based name; the first
                                        // material becomes "Mtl_001".
                                        name = String.Format("Mtl_{0:000}", materialCount+1);
                                    }

                                    mat = new PmxMaterial(name, name);

                                    materialCount++;
                                    break;
                                case "Ka":
                                    // Color lines need exactly three values, and other counts are
                                    // ignored. A color, Ns or map line before the first newmtl
                                    // hits a null mat, throws, and ends parsing with false through
                                    // the catch.
                                    if (strArray.Length != 4)
                                    {
                                        break;
                                    }
                                    mat.Ambient = new Color3((float)(toSingle(strArray[1])), (float)(toSingle(strArray[2])), (float)(toSingle(strArray[3])));
                                    break;
                                case "Kd":
                                    if (strArray.Length != 4)
                                    {
                                        break;
                                    }
                                    // The three-value Color4 alpha is replaced with dTransparent
                                    // when the material is finished.
                                    mat.Diffuse = new Color4((float)(toSingle(strArray[1])), (float)(toSingle(strArray[2])), (float)(toSingle(strArray[3])));
                                    break;
                                case "Ks":
                                    if (strArray.Length != 4)
                                    {
                                        break;
                                    }
                                    mat.Specular = new Color3((float)(toSingle(strArray[1])), (float)(toSingle(strArray[2])), (float)(toSingle(strArray[3])));
                                    break;
                                case "d":
                                case "Tr":
                                    // d and Tr are both stored as they are as the opacity. A d or
                                    // Tr line without a value throws and ends parsing with false.
                                    dTransparent = toSingle(strArray[1]);
                                    break;
                                case "Ns":
                                    mat.SpecularPower = toSingle(strArray[1]);
                                    break;
                                case "map_Ka":
                                case "map_Kd":
                                    {
                                        if (strArray.Length != 0)
                                        {
                                            // Every map line appends a path, even a repeated one,
                                            // relative to the .mtl's folder, and the material
                                            // points at the newest. map_Ka and map_Kd share the
                                            // slot, so whichever comes later wins.
                                            textures.Add(folderPath + "\\" + strArray[1]);
                                            mat.TextureIndex = textures.Count-1;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The last material is finished the same way, taking the last d/Tr value
                        // read.
                        if (mat != null)
                        {
                            Color4 col = mat.Diffuse;
                            mat.Diffuse = new Color4((float)dTransparent, col.Red, col.Green, col.Blue);
                            material.Add(mat);
                        }
                    }


                }
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private static float toSingle(string s)
        {
            float d;
            // Parse failures give 0. The invariant culture decides the decimal separator.
            float.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d);

            return d;
        }
    }

    /// <summary>
    /// One OBJ group: its own positions, texture coordinates, normals and faces. The *_idx fields
    /// are the running offsets that Open assigns after parsing.
    /// </summary>
    internal class groupInfo
    {
        public String name;
        public List<Vector3> v;
        public List<Vector2> vt;
        public List<Vector3> vn;
        public FaceList f;

        public int v_idx;
        public int vt_idx;
        public int vn_idx;

        public groupInfo()
        {
            v = new List<Vector3>();
            vt = new List<Vector2>();
            vn = new List<Vector3>();
            f = new FaceList();
        }

        /// <summary>
        /// Equality is by name only, which List.Contains in Open relies on. GetHashCode stays
        /// reference-based, so hashed collections will not merge groups that share a name.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            return (this.name == (obj as groupInfo).name) ? true : false;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Faces of a group plus a running triangle count.
    /// </summary>
    public class FaceList
    {
        public List<Face> flist;

        /// <summary>
        /// Count is the number of triangles, the sum of n-2 over all faces. Only Add keeps it up to
        /// date; the indexer setter leaves it unchanged.
        /// </summary>
        public int Count;

        public FaceList()
        {
            flist = new List<Face>();
        }

        /// <summary>
        /// Fans every face into triangles of position indices, taking 1 from each stored index and
        /// adding addIndex; the result holds Count*3 entries. If any corner plus addIndex exceeds
        /// Int16.MaxValue, an empty array is returned instead.
        /// </summary>
        public Int16[] ToArrayInt16(int addIndex)
        {
            Int16[] result = new Int16[this.Count * 3];

            int resultIndex = 0;
            foreach (Face face in this.flist)
            {
                for (int i = 0; i < face.n; i++)
                {
                    if (face.v[i] + addIndex > Int16.MaxValue)
                    {
                        return new Int16[0];
                    }
                }
            }

            foreach (Face face in this.flist)
            {
                for (int i = 0; i < face.n - 2; i++)
                {
                    // Same fan order as in Open: corners 0, 1+i and 2+i. Convert.ToInt16 throws
                    // OverflowException for values below Int16.MinValue.
                    result[resultIndex] = Convert.ToInt16(face.v[0] - 1 + addIndex);
                    resultIndex++;
                    result[resultIndex] = Convert.ToInt16(face.v[1 + i] - 1 + addIndex);
                    resultIndex++;
                    result[resultIndex] = Convert.ToInt16(face.v[2 + i] - 1 + addIndex);
                    resultIndex++;
                }
            }
            return result;

        }

        /// <summary>
        /// Same as ToArrayInt16, but with Int32 entries.
        /// </summary>
        public Int32[] ToArrayInt32(int addIndex)
        {
            Int32[] result = new Int32[this.Count * 3];

            int resultIndex = 0;
            foreach (Face face in this.flist)
            {
                for (int i = 0; i < face.n; i++)
                {
                    if (face.v[i] + addIndex > Int32.MaxValue)
                    {
                        return new Int32[0];
                    }
                }
            }

            foreach (Face face in this.flist)
            {
                for (int i = 0; i < face.n - 2; i++)
                {
                    result[resultIndex] = Convert.ToInt32(face.v[0] - 1 + addIndex);
                    resultIndex++;
                    result[resultIndex] = Convert.ToInt32(face.v[1 + i] - 1 + addIndex);
                    resultIndex++;
                    result[resultIndex] = Convert.ToInt32(face.v[2 + i] - 1 + addIndex);
                    resultIndex++;
                }
            }
            return result;

        }

        /// <summary>
        /// One matID per triangle, in the same order as the index arrays above.
        /// </summary>
        public int[] getAttIdArray()
        {
            int[] result = new int[this.Count];

            int resultIndex = 0;

            foreach (Face face in this.flist)
            {
                for (int i = 0; i < face.n - 2; i++)
                {
                    result[resultIndex] = face.matID;
                    resultIndex++;
                }
            }
            return result;
        }

        public void Add(Face f)
        {
            this.flist.Add(f);
            // A face with n corners adds n-2 triangles, so a 4-corner face adds 2.
            Count += f.n-2;
        }

        public Face this[Int32 index]
        {
            get
            {

                return this.flist[index];
            }

            set
            {
                this.flist[index] = value;
            }
        }

    }

    /// <summary>
    /// One f line: per-corner 0-based indices into positions, texture coordinates and normals, with
    /// -1 where a part is absent.
    /// </summary>
    public class Face
    {
        public int[] v;
        public int[] vn;
        public int[] vt;
        public int matID;

        public int n;

        public bool hasNormal;

        public Face(String[] vertices)
        {
            n = vertices.Length;
            v = new int[n];
            vn = new int[n];
            vt = new int[n];
            for (int i = 0; i < n; i++)
            {
                // Each corner token is split on '/'. "3//5" gives v 2, vt -1 (the middle part is
                // empty) and vn 4, while "7" alone gives v 6 and -1 for both vt and vn.
                String[] args = vertices[i].Split('/');
                v[i] = this.toInt32(args[0]) - 1;
                if(args.Length >1 && !String.IsNullOrEmpty(args[1].Trim()))
                {
                    vt[i] = this.toInt32(args[1]) - 1;
                }
                else
                {
                    vt[i] = -1;
                }
                if (args.Length > 2 && !String.IsNullOrEmpty(args[2].Trim()))
                {
                    vn[i] = this.toInt32(args[2]) - 1;
                    // hasNormal is true if at least one corner has a normal index.
                    hasNormal = true;
                }
                else
                {
                    vn[i] = -1;
                }

            }
        }
        public static int numberFace;
        /// <summary>
        /// An unparsable string gives 0, which becomes -1 after the subtraction in the constructor.
        /// The null format provider means the current culture is used.
        /// </summary>
        private int toInt32(String s)
        {
            Int32 d;
            Int32.TryParse(s, System.Globalization.NumberStyles.Any, null, out d);

            return (Int32)d;
        }
    }

    /// <summary>
    /// Parallel lists of materials and their names, kept aligned by Add.
    /// </summary>
    internal class Materials
    {
        public List<ExtendedMaterial> material;
        public List<String> name;

        public Materials()
        {
            material = new List<ExtendedMaterial>();
            name = new List<string>();
        }

        public void Add(String n, ExtendedMaterial m)
        {
            material.Add(m);
            name.Add(n);
        }

        /// <summary>
        /// Linear search returning the first matching name, or -1 if none matches.
        /// </summary>
        public int getIndex(String key)
        {
            for (int i = 0; i < material.Count; i++)
            {
                if (name[i] == key)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An unknown name returns a new default ExtendedMaterial instead of throwing.
        /// </summary>
        public ExtendedMaterial this[String key]
        {
            get
            {
                for (int i = 0; i < material.Count; i++)
                {
                    if (name[i] == key)
                    {
                        return material[i];
                    }

                }
                return new ExtendedMaterial();
            }
        }

        /// <summary>
        /// An index out of range throws from the underlying List.
        /// </summary>
        public ExtendedMaterial this[int index]
        {
            get
            {
                return material[index];
            }
        }


    }

    /// <summary>
    /// A group and a material index packed into one int ID, with equality by that ID.
    /// </summary>
    public class Attribute
    {
        public int ID;
        public int GroupID;
        public int MaterialID;
        int reserve;

        public Attribute(int groupid, int materialid)
        {
            GroupID = groupid;
            MaterialID = materialid;
            reserve = 0;
            ID = ToInt(reserve, GroupID, MaterialID);
        }

        public Attribute(int id)
        {
            this.fromInt(id);
        }

        /// <summary>
        /// Bits 24-31 hold reserve, bits 12-23 the group and bits 0-11 the material. Group 2 and
        /// material 5 give 0x2005, which is 8197. Material -1 masks to 0xFFF, and group 4096 masks
        /// to 0.
        /// </summary>
        public static int ToInt(int _reserve, int _groupID, int _materialID)
        {
            return (_reserve & 0xFF) << 24 | 
                    (_groupID & 0xFFF) << 12 |
                    (_materialID & 0xFFF);
        }

        public void fromInt(int att)
        {
            ID = att;
            MaterialID = getMaterialID(att);
            GroupID = getGroupID(att);
            // reserve is read with mask 0x7F000000 and shifted down, giving a value from 0 to 127.
            reserve = (att & 0x7F000000);
            reserve = reserve >> 24;
        }

        public static int getGroupID(int att)
        {
            return (att & 0x00FFF000) >> 12;
        }

        public static int getMaterialID(int att)
        {
            int ret = (att & 0x0FFF);
            // 0xFFF is decoded back to -1, the inverse of how ToInt stores -1, so a real material
            // index 4095 also reads as -1.
            if(ret==0x0FFF)
            {
                ret = -1;
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            // Passing an object that is not an Attribute throws InvalidCastException. GetHashCode
            // stays reference-based, so List.Contains, which uses Equals, is what matches IDs.
            Attribute testObj = (Attribute)obj;

            if (this.ID == testObj.ID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
