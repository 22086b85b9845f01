/*
 * Holds a material's colors, draw flags, texture slots, toon choice and face count, built from PMD
 * or PMX data, a DirectX .x material, an MQO material or plain defaults. Every public constructor
 * creates an adding morph offset set by Zero and a multiplying one set by One, and Clone gives the
 * copy its own clones of both. Texture, sphere and toon values are indices into a texture list
 * kept outside this class, with -1 for an empty slot. In both file readers a short read returns
 * early and leaves the rest of the fields at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxMaterial
    {
        public string Name;
        public string EnglishName;

        public Color4 Diffuse;
        public Color3 Specular;
        public float SpecularPower;
        public Color3 Ambient;
        public Color3 Emissive;

        /// <summary>
        /// The protected constructor leaves both offsets null; Clone fills them with clones of the
        /// source's offsets.
        /// </summary>
        public PmxMaterialMorphOffset AddingMorph;
        public PmxMaterialMorphOffset MultipleMorph;

        public bool DrawBothFace;
        public bool DrawGroundShadow;
        public bool DrawSelfShadowMap;
        public bool DrawSelfShadow;
        public bool DrawEdge;
        public bool DrawVertexColor;
        public bool DrawPointDraw;
        public bool DrawLineDraw;
        public bool IsScreen;

        public Color4 EdgeColor;
        public float EdgeSize;
        public int TextureIndex;
        public int SphereTextureIndex;
        public int NormalMapTextureIndex;
        public SphereType SphereMode;

        public bool CommonToon;
        public int ToonIndex;
        public string Memo;
        public int FaceCount;

        public bool UseToon;
        public bool UseTexture;
        public bool UseSphere;
        public bool UseVertexColor;
        public bool UseNormalMap;
        public bool SoftBody;
        /// <summary>
        /// Stays -1 unless set from outside; Clone does not copy it.
        /// </summary>
        public int SoftBodyIndex = -1;

        /// <summary>
        /// only make "clone" method
        /// </summary>
        protected PmxMaterial()
        {
        }
        /// <summary>
        /// pmd file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="enc">encoding</param>
        /// <param name="texturePathes">all texture paths list</param>
        public PmxMaterial(Stream fs, Encoding enc, List<string> texturePathes)
        {
            // PMD reader: Name and EnglishName are not set here. texturePathes is changed: names
            // not yet in it are appended, so equal names in several materials share one index.
            AddingMorph = new PmxMaterialMorphOffset();
            AddingMorph.Zero();

            MultipleMorph = new PmxMaterialMorphOffset();
            MultipleMorph.One();

            byte[] buff = new byte[70];
            // The 70-byte record holds eleven floats at 0 to 43 (diffuse RGBA, specular power,
            // specular RGB, emissive RGB), the toon byte at 44, the edge flag at 45, the 32-bit
            // face count at 46 and a 20-byte texture name at 50.
            if (fs.Read(buff, 0, 70) < 70) { return; }

            // SlimDX's Color4 takes alpha first, so the float at offset 12 is passed before the
            // RGB values at 0, 4 and 8.
            Diffuse = new Color4(BitConverter.ToSingle(buff, 3 * 4), BitConverter.ToSingle(buff, (0 + 0) * 1),
                BitConverter.ToSingle(buff, (0 + 4) * 1), BitConverter.ToSingle(buff, (0 + 8) * 1));
            SpecularPower = BitConverter.ToSingle(buff, 4 * 4);
            Specular = new Color3(BitConverter.ToSingle(buff, 5 * 4),
                BitConverter.ToSingle(buff, 6 * 4), BitConverter.ToSingle(buff, 7 * 4));
            Emissive = new Color3(BitConverter.ToSingle(buff, 8 * 4),
                BitConverter.ToSingle(buff, 9 * 4), BitConverter.ToSingle(buff, 10 * 4));
            // Ambient is not read from the record but copied from the diffuse RGB.
            Ambient = new Color3(Diffuse.Red, Diffuse.Green, Diffuse.Blue);

            CommonToon = true;
            ToonIndex = buff[44];

            DrawEdge = buff[45] == 1;
            // No separate ground shadow value is read, so it copies the edge flag.
            DrawGroundShadow = DrawEdge;
            EdgeSize = 1.0f;
            EdgeColor = new Color4(0, 0, 0);
            // Any alpha below 1, such as 0.5, turns on drawing both faces; the self-shadow map is
            // turned off only when alpha equals 0.98f exactly.
            DrawBothFace = Diffuse.Alpha < 1.0;
            DrawSelfShadow = true;
            DrawSelfShadowMap = (Diffuse.Alpha == 0.98f) ? false : true;

            FaceCount = BitConverter.ToInt32(buff, 46);

            string tex = PmdFile.GetString(enc, buff, 50, 20);
            // The field may hold two names joined by '*'. The first counts as a sphere map when
            // its third- and second-to-last characters are "sp" (for "x.sph", Substring(2, 2)
            // gives "sp") and as a normal texture otherwise. The second name is used only if it
            // passes the same test.
            string[] texlist = tex.Split('*');

            TextureIndex = -1;
            SphereTextureIndex = -1;
            NormalMapTextureIndex = -1;
            // Split always returns at least one element, so texlist[0] exists even when the name
            // is empty.
            if (!string.IsNullOrEmpty(texlist[0]) == true)
            {
                //'.sp'
                if (((texlist[0].Length > 3) && (texlist[0].Substring(texlist[0].Length - 3, 2) == "sp")))
                {
                    // The lookup is an exact, case-sensitive match. A hit reuses that index; a
                    // miss appends the name and uses the new last index, so a list of 3 names
                    // gives index 3.
                    int idx = texturePathes.FindIndex(str => str == texlist[0]);
                    string ext = Path.GetExtension(texlist[0]);
                    // Only the lowercase extensions .spa and .sph set SphereMode; any other
                    // extension leaves it as it was.
                    if (ext == ".spa") { SphereMode = SphereType.Adding; }
                    else if (ext == ".sph") { SphereMode = SphereType.Multiple; }

                    if (idx >= 0)
                    {
                        SphereTextureIndex = idx;
                    }
                    else
                    {
                        texturePathes.Add(texlist[0]);
                        SphereTextureIndex = texturePathes.Count - 1;
                    }
                }
                else
                {
                    int idx = texturePathes.FindIndex(str => str == texlist[0]);
                    if (idx >= 0)
                    {
                        TextureIndex = idx;
                    }
                    else
                    {
                        texturePathes.Add(texlist[0]);
                        TextureIndex = texturePathes.Count - 1;
                    }
                }
            }
            // A second name that passes the sphere test overrides any sphere index set from the
            // first name.
            if ((texlist.Length > 1) && (texlist[1].Length > 3) && (texlist[1].Substring(texlist[1].Length - 3, 2) == "sp"))
            {
                int idx = texturePathes.FindIndex(str => str == texlist[1]);
                string ext = Path.GetExtension(texlist[1]);
                if (ext == ".spa") { SphereMode = SphereType.Adding; }
                else if (ext == ".sph") { SphereMode = SphereType.Multiple; }

                if (idx >= 0)
                {
                    SphereTextureIndex = idx;
                }
                else
                {
                    texturePathes.Add(texlist[1]);
                    SphereTextureIndex = texturePathes.Count - 1;
                }
            }
        }
        /// <summary>
        /// pmx file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="enc">encoding</param>
        /// <param name="texidxsize">texture index size</param>
        public PmxMaterial(Stream fs, Encoding enc, int texidxsize)
        {
            // PMX reader: each read must end exactly where the next field begins, so changing the
            // order or the size of any read shifts every later field.
            AddingMorph = new PmxMaterialMorphOffset();
            AddingMorph.Zero();

            MultipleMorph = new PmxMaterialMorphOffset();
            MultipleMorph.One();

            byte[] buff = new byte[4 * 17];

            Name = PmxFile.GetString(enc, fs);
            EnglishName = PmxFile.GetString(enc, fs);

            // 44 bytes: diffuse RGBA at 0, specular RGB at 16, specular power at 28 and emissive
            // RGB at 32. Power and specular are in the opposite order to PMD.
            if (fs.Read(buff, 0, 4 * 11) < 4 * 11) { return; }
            Diffuse = new Color4(BitConverter.ToSingle(buff, 3 * 4), BitConverter.ToSingle(buff, 0),
                BitConverter.ToSingle(buff, 4), BitConverter.ToSingle(buff, 8));
            Specular = new Color3(BitConverter.ToSingle(buff, 4 * 4), BitConverter.ToSingle(buff, 5 * 4), BitConverter.ToSingle(buff, 6 * 4));
            SpecularPower = BitConverter.ToSingle(buff, 7 * 4);
            Emissive = new Color3(BitConverter.ToSingle(buff, 8 * 4), BitConverter.ToSingle(buff, 9 * 4), BitConverter.ToSingle(buff, 10 * 4));

            Ambient = new Color3(Diffuse.Red, Diffuse.Green, Diffuse.Blue);

            if (fs.Read(buff, 0, 1) < 1) { return; }
            // One bit per draw option, from bit 0 (both faces) to bit 7 (line draw); for example,
            // 0x13 turns on both faces, ground shadow and edge.
            DrawBothFace = (buff[0] & 0x01) > 0;
            DrawGroundShadow = (buff[0] & 0x02) > 0;
            DrawSelfShadowMap = (buff[0] & 0x04) > 0;
            DrawSelfShadow = (buff[0] & 0x08) > 0;
            DrawEdge = (buff[0] & 0x10) > 0;
            DrawVertexColor = (buff[0] & 0x20) > 0;
            DrawPointDraw = (buff[0] & 0x40) > 0;
            DrawLineDraw = (buff[0] & 0x80) > 0;

            if (fs.Read(buff, 0, 4 * 5) < 4 * 5) { return; }
            // Edge RGBA is passed alpha first, as for diffuse, and the edge size follows at offset
            // 16.
            EdgeColor = new Color4(BitConverter.ToSingle(buff, 3 * 4), BitConverter.ToSingle(buff, 0), BitConverter.ToSingle(buff, 4), BitConverter.ToSingle(buff, 8));
            EdgeSize = BitConverter.ToSingle(buff, 16);

            // Texture and sphere indices are read together, texidxsize bytes each.
            if (fs.Read(buff, 0, texidxsize * 2) < texidxsize * 2) { return; }
            IndexConverter gfunc = PmxFile.GetIndexConverter(texidxsize);
            TextureIndex = gfunc(buff, 0 * 0);
            SphereTextureIndex = gfunc(buff, texidxsize);
            if (fs.Read(buff, 0, 2) < 2) { return; }
            // Sphere mode values 0 to 3 are mapped; any other value leaves SphereMode unchanged.
            switch (buff[0])
            {
                case 0:
                    SphereMode = SphereType.Disable;
                    break;
                case 1:
                    SphereMode = SphereType.Multiple;
                    break;
                case 2:
                    SphereMode = SphereType.Adding;
                    break;
                case 3:
                    SphereMode = SphereType.SubTexture;
                    break;
                default:
                    break;
            }
            // The second byte is the shared-toon flag, and only 1 counts as shared. A shared toon
            // is one byte; otherwise a texture index of texidxsize bytes follows, so this flag
            // decides how many bytes are read next.
            CommonToon = buff[1] == 1;
            if (CommonToon == true)
            {
                if (fs.Read(buff, 0, 1) < 1) { return; }
                ToonIndex = buff[0];
            }
            else
            {
                if (fs.Read(buff, 0, texidxsize) < texidxsize) { return; }
                ToonIndex = gfunc(buff, 0);
            }
            // The memo and then the 32-bit face count close the record.
            Memo = PmxFile.GetString(enc, fs);
            if (fs.Read(buff, 0, 4) < 4) { return; }
            FaceCount = BitConverter.ToInt32(buff, 0);
        }
        /// <summary>
        /// x file constructor
        /// </summary>
        /// <param name="name">material name</param>
        /// <param name="engname">material english name</param>
        /// <param name="material">x file material</param>
        /// <param name="_spheremode">sphere mode</param>
        /// <param name="texindex">texture index</param>
        /// <param name="sphereindex">sphere index</param>
        public PmxMaterial(string name, string engname, SlimDX.Direct3D9.ExtendedMaterial material, SphereType _spheremode, int texindex, int sphereindex)
        {
            // Colors come straight from the D3D material, with alpha only from diffuse; all draw
            // flags start off, and the edge is opaque black (alpha first) with size 1.
            Name = name;
            EnglishName = engname;
            Diffuse = material.MaterialD3D.Diffuse;
            Specular = new Color3(material.MaterialD3D.Specular.Red, material.MaterialD3D.Specular.Green, material.MaterialD3D.Specular.Blue);
            Emissive = new Color3(material.MaterialD3D.Emissive.Red, material.MaterialD3D.Emissive.Green, material.MaterialD3D.Emissive.Blue);
            Ambient = new Color3(material.MaterialD3D.Ambient.Red, material.MaterialD3D.Ambient.Green, material.MaterialD3D.Ambient.Blue);
            SpecularPower = material.MaterialD3D.Power;
            SphereMode = _spheremode;
            TextureIndex = texindex;
            SphereTextureIndex = sphereindex;

            DrawBothFace = false;
            DrawGroundShadow = false;
            DrawSelfShadowMap = false;
            DrawSelfShadow = false;
            DrawEdge = false;
            EdgeColor = new Color4(1.0f, 0, 0, 0);
            EdgeSize = 1.0f;

            AddingMorph = new PmxMaterialMorphOffset();
            AddingMorph.Zero();

            MultipleMorph = new PmxMaterialMorphOffset();
            MultipleMorph.One();
        }
        /// <summary>
        /// mqo file constructor
        /// </summary>
        /// <param name="name">material name</param>
        /// <param name="engname">material english name</param>
        /// <param name="material">mqo file material</param>
        /// <param name="_spheremode">sphere mode</param>
        /// <param name="texindex">texture index</param>
        /// <param name="sphereindex">sphere index</param>
        public PmxMaterial(string name, string engname, MqoMaterial material, SphereType _spheremode, int texindex, int sphereindex)
        {
            Name = name;
            EnglishName = engname;
            // One base color is scaled by each factor: red 0.8 with a diffuse factor of 0.5 gives
            // a diffuse red of 0.4. Alpha comes from the base color unscaled.
            Diffuse = new Color4(material.Color.Alpha, material.Color.Red * material.Diffuse, material.Color.Green * material.Diffuse, material.Color.Blue * material.Diffuse);
            Specular = new Color3(material.Color.Red * material.Specular, material.Color.Green * material.Specular, material.Color.Blue * material.Specular);
            Emissive = new Color3(material.Color.Red * material.Emissive, material.Color.Green * material.Emissive, material.Color.Blue * material.Emissive);
            Ambient = new Color3(material.Color.Red * material.Ambient, material.Color.Green * material.Ambient, material.Color.Blue * material.Ambient);
            SpecularPower = material.Power;
            SphereMode = _spheremode;
            TextureIndex = texindex;
            SphereTextureIndex = sphereindex;

            // This is the only constructor that sets UseVertexColor.
            UseVertexColor = material.VertexColor;

            DrawBothFace = false;
            DrawGroundShadow = false;
            DrawSelfShadowMap = false;
            DrawSelfShadow = false;
            DrawEdge = false;
            EdgeColor = new Color4(1.0f, 0, 0, 0);
            EdgeSize = 1.0f;

            AddingMorph = new PmxMaterialMorphOffset();
            AddingMorph.Zero();

            MultipleMorph = new PmxMaterialMorphOffset();
            MultipleMorph.One();
        }
        /// <summary>
        /// create only new standard material
        /// </summary>
        /// <param name="name">material name</param>
        /// <param name="engname">material english name</param>
        public PmxMaterial(string name, string engname)
        {
            Name = name;
            EnglishName = engname;
            Diffuse = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            Specular = new Color3(1.0f, 1.0f, 1.0f);
            Emissive = new Color3(0.0f, 0.0f, 0.0f);
            Ambient = new Color3(1.0f, 1.0f, 1.0f);
            SpecularPower = 1.0f;
            SphereMode = SphereType.Disable;
            TextureIndex = -1;

            DrawBothFace = false;
            DrawGroundShadow = false;
            DrawSelfShadowMap = false;
            DrawSelfShadow = false;
            DrawEdge = false;
            EdgeColor = new Color4(1.0f, 0, 0, 0);
            EdgeSize = 1.0f;

            AddingMorph = new PmxMaterialMorphOffset();
            AddingMorph.Zero();

            MultipleMorph = new PmxMaterialMorphOffset();
            MultipleMorph.One();
        }

        /// <summary>
        /// Copies the render settings and flags. Name, EnglishName, Memo and FaceCount are not
        /// copied, so they keep their defaults in the clone.
        /// </summary>
        public PmxMaterial Clone()
        {
            PmxMaterial newobj = new PmxMaterial();
            newobj.Diffuse = Diffuse;
            newobj.Specular = Specular;
            newobj.SpecularPower = SpecularPower;
            newobj.Ambient = Ambient;
            newobj.Emissive = Emissive;
            newobj.DrawBothFace = DrawBothFace;
            newobj.DrawGroundShadow = DrawGroundShadow;
            newobj.DrawSelfShadow = DrawSelfShadow;
            newobj.DrawSelfShadowMap = DrawSelfShadowMap;
            newobj.DrawEdge = DrawEdge;
            newobj.IsScreen = IsScreen;
            newobj.EdgeColor = EdgeColor;
            newobj.EdgeSize = EdgeSize;
            newobj.SphereMode = SphereMode;
            newobj.DrawVertexColor = DrawVertexColor;
            newobj.DrawPointDraw = DrawPointDraw;
            newobj.DrawLineDraw = DrawLineDraw;
            newobj.TextureIndex = TextureIndex;
            newobj.SphereTextureIndex = SphereTextureIndex;
            newobj.NormalMapTextureIndex = NormalMapTextureIndex;
            newobj.ToonIndex = ToonIndex;
            newobj.CommonToon = CommonToon;
            newobj.UseToon = UseToon;
            newobj.UseTexture = UseTexture;
            newobj.UseSphere = UseSphere;
            newobj.UseVertexColor = UseVertexColor;
            newobj.UseNormalMap = UseNormalMap;
            newobj.SoftBody = SoftBody;
            newobj.AddingMorph = (PmxMaterialMorphOffset)AddingMorph.Clone();
            newobj.MultipleMorph = (PmxMaterialMorphOffset)MultipleMorph.Clone();

            return (newobj);
        }
    }
}
