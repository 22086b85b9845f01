/*
 * Builds a MeshObject from a DirectX .x model, read either from a plain file or from one named
 * entry of a zip archive, and returns null when the entry is missing or the archive needs a
 * password. Meshes whose vertices don't match TexturedNormalVertex are cloned into the XfileFVF
 * layout, given normals if they had none, and numbered in vertex order. Each material's
 * '*'-separated texture names are loaded once into a shared list, and a material refers to them by
 * list index. Last, a bounding sphere is taken from the vertex positions and scaled by 10.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SlimDX;
using SlimDX.Direct3D9;

using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ionic.Zip;

namespace MikuMikuMoving
{
    class XFileLoader
    {
        /// <summary>
        /// Vertex layout for converted meshes: position (bytes 0–11), normal (12–23), texture
        /// coordinate (24–31) and one float at 32, giving a 36-byte stride that the vertex loops
        /// below read and write as TexturedNormalVertex.
        /// </summary>
        internal static VertexElement[] XfileFVF = new VertexElement[]
        {
            new VertexElement(0,0,DeclarationType.Float3,DeclarationMethod.Default,DeclarationUsage.Position,0),
            new VertexElement(0,12,DeclarationType.Float3,DeclarationMethod.Default,DeclarationUsage.Normal,0),
            new VertexElement(0,24,DeclarationType.Float2,DeclarationMethod.Default,DeclarationUsage.TextureCoordinate,0),
            new VertexElement(0,32,DeclarationType.Float1,DeclarationMethod.Default,DeclarationUsage.PointSize,15),
            VertexElement.VertexDeclarationEnd
        };

        /// <summary>
        /// fname is the file on disk; for an archive, modelfilename is the entry path inside it.
        /// The returned object owns the mesh and all loaded textures.
        /// </summary>
        public static MeshObject LoadMesh(Device device, string fname, string modelfilename)
        {
            MeshObject meshdata = new MeshObject();
            meshdata.Name = fname;
            Stream stream = null;
            // Both conditions are needed for the zip path; a compressed file with an empty
            // modelfilename falls to the FileStream branch below.
            if (SystemController.IsCompressedFile(fname) && !string.IsNullOrEmpty(modelfilename))
            {
                ReadOptions ropt = new ReadOptions();
                // Entry names are decoded as Shift_JIS so that the comparison with modelfilename
                // matches archives written with that encoding.
                ropt.Encoding = System.Text.Encoding.GetEncoding("Shift_JIS");
                try
                {
                    using (ZipFile zipfile = ZipFile.Read(fname, ropt))
                    {
                        foreach (ZipEntry entry in zipfile)
                        {
                            // Exact, case-sensitive match on the full entry path; the first match
                            // wins and the loop stops.
                            if (entry.FileName == modelfilename)
                            {
                                stream = new MemoryStream();
                                entry.Extract(stream);
                                // Extract leaves the position at the end, so the stream is rewound
                                // before Mesh.FromStream reads it.
                                stream.Seek(0, SeekOrigin.Begin);
                                break;
                            }
                        }
                    }
                }
                catch (BadPasswordException)
                {
                    MessageBox.Show(Properties.Resources.ZipPasswordMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
            }
            else
            {
                stream = new FileStream(fname, FileMode.Open, FileAccess.Read);
            }

            Mesh mesh;
            // Null only when the archive had no entry named modelfilename.
            if (stream == null)
            {
                return null;
            }
            // The stream is disposed once the mesh is created; nothing later reads from it.
            using (stream)
            {
                mesh = Mesh.FromStream(device,stream, MeshFlags.Managed);
            }

            ExtendedMaterial[] ExtendedMaterial = mesh.GetMaterials();

            // One material slot per mesh material, so slot i always matches attribute subset i.
            meshdata.Materials = new PmxMaterial[ExtendedMaterial.Length];

            // Conversion runs when either the FVF flags or the vertex size differ from
            // TexturedNormalVertex, so the later ReadRange of TexturedNormalVertex sees the
            // expected stride.
            if (mesh.VertexFormat != (VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1) || mesh.BytesPerVertex != Marshal.SizeOf(typeof(TexturedNormalVertex)))
            {
                try
                {
                    Mesh converted = mesh.Clone(device, mesh.CreationOptions, XfileFVF);
                    if ((mesh.VertexFormat & VertexFormat.Normal) == 0)//法線が見つからなかった場合の根効果処理
                    {
                        converted.ComputeNormals();
                    }

                    // Each vertex is read, seeked back by its own size and rewritten, so vertex k
                    // ends up with Index k (0, 1, 2, …).
                    int t = 0;
                    using (DataStream datastream = converted.LockVertexBuffer(LockFlags.None))
                    {
                        datastream.Seek(0, SeekOrigin.Begin);
                        for (int i = 0; i < converted.VertexCount; i++)
                        {
                            TexturedNormalVertex vertex = datastream.Read<TexturedNormalVertex>();
                            vertex.Index = t;
                            t++;
                            datastream.Seek(-Marshal.SizeOf(typeof(TexturedNormalVertex)), SeekOrigin.Current);
                            datastream.Write<TexturedNormalVertex>(vertex);
                        }
                        converted.UnlockVertexBuffer();
                    }
                    // The original mesh is released only after the converted copy is complete; if
                    // any step above throws, mesh is still the unconverted one.
                    mesh.Dispose();
                    mesh = converted;
                }
                catch (System.Exception)
                {
                }
            }
            meshdata.Mesh = mesh;

            // spaid holds the index of the material's plain texture and sphid that of its sphere
            // map, both as positions in texturelist; -1 means none.
            int spaid = -1, sphid = -1;
            // Maps a texture name to its index in texturelist so that a name used by several
            // materials is loaded once and its index shared.
            Dictionary<string, int> loadedtextures = new Dictionary<string, int>();
            List<SlimDX.Direct3D9.Texture> texturelist = new List<SlimDX.Direct3D9.Texture>();
            List<string> texturefnamelist = new List<string>();
            if (meshdata.Materials.Length >= 1)
            {
                for (int i = 0; i < meshdata.Materials.Length; i++)
                {
                    if (!string.IsNullOrEmpty(ExtendedMaterial[i].TextureFileName))
                    {
                        // A texture name may carry two parts split by '*', e.g.
                        // "body.png*shine.sph": part 0 is checked as either texture, part 1 only
                        // as a sphere map.
                        string[] filename = ExtendedMaterial[i].TextureFileName.Split(new char[] { '*' });
                        // Reset per material so that indices from the previous material never
                        // carry over.
                        spaid = -1;
                        sphid = -1;
                        SphereType sphtype = SphereType.Disable;
                        bool _isScreen = false;
                        if (!string.IsNullOrEmpty(filename[0]))
                        {
                            // Tests the two characters before the last one, e.g. "a.spa" (length
                            // 5) gives Substring(2, 2) = "sp"; a name like "x.spx" passes this
                            // test but ends up as SphereType.Disable.
                            if (filename[0].Length > 3 && filename[0].Substring(filename[0].Length - 3, 2) == "sp")//スフィアートかどうか
                            {
                                string ext = Path.GetExtension(filename[0]);
                                if (ext == ".spa")
                                {
                                    sphtype = SphereType.Adding;
                                }
                                else if (ext == ".sph")
                                {
                                    sphtype = SphereType.Multiple;
                                }
                                else
                                {
                                    sphtype = SphereType.Disable;
                                }
                                if (!loadedtextures.ContainsKey(filename[0]))
                                {
                                    // Loaded relative to the model file or archive; a null result
                                    // marks the sphere map off rather than failing the load.
                                    SlimDX.Direct3D9.Texture texture = ModelFile.LoadTextureFromFile(device, fname,modelfilename, filename[0]);
                                    if (texture != null)
                                    {
                                        texturelist.Add(texture);
                                        texturefnamelist.Add(filename[0]);
                                        sphid = texturelist.Count - 1;
                                        loadedtextures.Add(filename[0], sphid);
                                        // _isScreen follows the last part that was examined,
                                        // whether or not its texture loaded.
                                        _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                                    }
                                    else
                                    {
                                        sphtype = SphereType.Disable;
                                        sphid = -1;
                                        _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                                    }
                                }
                                else
                                {
                                    sphid = loadedtextures[filename[0]];
                                    _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                                }
                            }
                            else if (!loadedtextures.ContainsKey(filename[0]))
                            {
                                SlimDX.Direct3D9.Texture texture = ModelFile.LoadTextureFromFile(device, fname,modelfilename, filename[0]);
                                if (texture != null)
                                {
                                    texturelist.Add(texture);
                                    texturefnamelist.Add(filename[0]);
                                    spaid = texturelist.Count - 1;
                                    loadedtextures.Add(filename[0], spaid);
                                    _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                                }
                                else
                                {
                                    spaid = -1;
                                    _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                                }
                            }
                            else
                            {
                                spaid = loadedtextures[filename[0]];
                                _isScreen = Path.GetFileName(filename[0]) == "screen.bmp";
                            }
                        }
                        // The second part is checked only for the sphere pattern; when it doesn't
                        // match, the sphere settings from part 0 stay as they are.
                        if (filename.Length > 1 && filename[1].Length > 3 && filename[1].Substring(filename[1].Length - 3, 2) == "sp")
                        {
                            string ext = Path.GetExtension(filename[1]);
                            if (ext == ".spa")
                            {
                                sphtype = SphereType.Adding;
                            }
                            else if (ext == ".sph")
                            {
                                sphtype = SphereType.Multiple;
                            }
                            else
                            {
                                sphtype = SphereType.Disable;
                            }
                            if (!loadedtextures.ContainsKey(filename[1]))
                            {
                                SlimDX.Direct3D9.Texture texture = ModelFile.LoadTextureFromFile(device, fname,modelfilename, filename[1]);
                                if (texture != null)
                                {
                                    texturelist.Add(texture);
                                    texturefnamelist.Add(filename[1]);
                                    sphid = texturelist.Count - 1;
                                    loadedtextures.Add(filename[1], sphid);
                                    _isScreen = Path.GetFileName(filename[1]) == "screen.bmp";
                                }
                                else
                                {
                                    sphtype = SphereType.Disable;
                                    sphid = -1;
                                    _isScreen = Path.GetFileName(filename[1]) == "screen.bmp";
                                }
                            }
                            else
                            {
                                sphid = loadedtextures[filename[1]];
                                _isScreen = Path.GetFileName(filename[1]) == "screen.bmp";
                            }
                        }

                        // Materials get generated names "_material0", "_material1", … in subset
                        // order.
                        meshdata.Materials[i] = new PmxMaterial("_material" + i.ToString(), "_material" + i.ToString(),ExtendedMaterial[i], sphtype, spaid, sphid);
                        meshdata.Materials[i].IsScreen = _isScreen;
                    }
                    else
                    {
                        meshdata.Materials[i] = new PmxMaterial("_material" + i.ToString(), "_material" + i.ToString(),ExtendedMaterial[i], SphereType.Disable, -1, -1);
                    }
                }
                // Textures and TextureFileNames are parallel arrays; they are only assigned when
                // the mesh has at least one material.
                meshdata.Textures = texturelist.ToArray();
                meshdata.TextureFileNames = texturefnamelist.ToArray();
                // Clearing the list leaves the textures alive, since the array built above still
                // holds them.
                texturelist.Clear();
            }

            using (DataStream stmVertex = mesh.LockVertexBuffer(LockFlags.ReadOnly))
            {
                // Reads all vertices as TexturedNormalVertex, which matches the stride checked or
                // produced above.
                TexturedNormalVertex[] vertices = stmVertex.ReadRange<TexturedNormalVertex>(mesh.VertexCount);

                //バウンディングスフィアの算出
                Vector3 maxCoordinate = Vector3.Zero;
                Vector3 minCoordinate = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                float maxLength = 0f;
                for (int i = 0; i < vertices.Length; i++)
                {
                    // Vertices with any NaN coordinate are left out of the box.
                    if (float.IsNaN(vertices[i].Position.X) || float.IsNaN(vertices[i].Position.Y) || float.IsNaN(vertices[i].Position.Z))
                    {
                        continue;
                    }
                    
                    maxCoordinate = new Vector3(Math.Max(maxCoordinate.X, vertices[i].Position.X), Math.Max(maxCoordinate.Y, vertices[i].Position.Y), Math.Max(maxCoordinate.Z, vertices[i].Position.Z));
                    minCoordinate = new Vector3(Math.Min(minCoordinate.X, vertices[i].Position.X), Math.Min(minCoordinate.Y, vertices[i].Position.Y), Math.Min(minCoordinate.Z, vertices[i].Position.Z)); 
                }

                Vector3 center =Vector3.Zero;
                
                // The minimum stays at float.MaxValue when there are no vertices or all are NaN,
                // so min > max flags an empty box; the sphere then becomes center zero with radius
                // √10 × 10 ≈ 31.6.
                if (minCoordinate.X > maxCoordinate.X || minCoordinate.Y > maxCoordinate.Y || minCoordinate.Z > maxCoordinate.Z)
                {
                    center = Vector3.Zero;
                    maxLength = 10f;
                }
                else
                {
                    // Center is the middle of the box; maxLength then holds the largest squared
                    // distance from it, and NaN positions never win the comparison.
                    center = (maxCoordinate + minCoordinate) * 0.5f;                    
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        float currentlength = (vertices[i].Position - center).LengthSquared();
                        if (maxLength < currentlength)
                        {
                            maxLength = currentlength;
                        }
                    }                    
                }
                
                // Both values are scaled by 10. Example: vertices (0,0,0) and (2,0,0) give center
                // (1,0,0) and maxLength 1, so the sphere is center (10,0,0), radius 10.
                meshdata.BoundingSphere.Center = center * 10;
                meshdata.BoundingSphere.Radius = (float)Math.Sqrt(maxLength) * 10;

                mesh.UnlockVertexBuffer();
            }

            return meshdata;
        }

        
    }
}
