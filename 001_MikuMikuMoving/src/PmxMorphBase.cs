/*
 * Pairs morph-target vertices with their indices. PmxMorphVertex wraps a PmxVertex with its vertex
 * Index and a MorphIndex, and PmxMorphBase keeps these in a dictionary keyed by vertex index.
 * Vertices are added either in bulk from a morph's offsets or one at a time through Add, and both
 * paths take each vertex's first four additional UVs.
 */
using System.Collections.Generic;
using SlimDX;

namespace MikuMikuMoving
{
    struct PmxMorphVertex
    {
        public int Index;
        public int MorphIndex;
        public PmxVertex Vertex;

        public Vector3 Position { get { return Vertex.Position; } }
        public Vector2 UV { get { return Vertex.TextureCoordinate; } }
        public Vector4 UV1 { get { return Vertex.UV1; } }
        public Vector4 UV2 { get { return Vertex.UV2; } }
        public Vector4 UV3 { get { return Vertex.UV3; } }
        public Vector4 UV4 { get { return Vertex.UV4; } }

        /// <summary>
        /// MorphIndex starts at -1 here and in the copy constructor; only the last constructor sets
        /// it from an argument. The UV and the four extra UV vectors are taken from the arguments
        /// after the PmxVertex is built.
        /// </summary>
        public PmxMorphVertex(int _index, PmxAnalyzableVertex _vertex, Vector4 _uv1, Vector4 _uv2, Vector4 _uv3, Vector4 _uv4)
        {
            Index = _index;
            MorphIndex = -1;
            Vertex = new PmxVertex(_vertex);
            Vertex.TextureCoordinate = _vertex.UV;
            Vertex.UV1 = _uv1;
            Vertex.UV2 = _uv2;
            Vertex.UV3 = _uv3;
            Vertex.UV4 = _uv4;
        }

        public PmxMorphVertex(int _index, PmxMorphVertex _mvertex)
        {
            Index = _index;
            MorphIndex = -1;
            Vertex = _mvertex.Vertex;
        }

        public PmxMorphVertex(int _index, int _morphindex, PmxVertex _vertex, Vector3 _position, Vector2 _uv, Vector4 _uv1, Vector4 _uv2, Vector4 _uv3, Vector4 _uv4)
        {
            Index = _index;
            MorphIndex = _morphindex;
            Vertex = _vertex;
            Vertex.Position = _position;
            Vertex.TextureCoordinate = _uv;
            Vertex.UV1 = _uv1;
            Vertex.UV2 = _uv2;
            Vertex.UV3 = _uv3;
            Vertex.UV4 = _uv4;
        }
    }

    class PmxMorphBase
    {
        public Dictionary<int, PmxMorphVertex> Vertices;
        public List<Dictionary<int, int>> PaletteVIndicies;
        public List<List<PmxMorphVertex>> PaletteVerticies;

        public List<PmxMorphVertex>[] TempMorphVerticies;

        public PmxMorphBase()
        {
            Vertices = new Dictionary<int, PmxMorphVertex>();

            PaletteVIndicies = new List<Dictionary<int, int>>();
            PaletteVerticies = new List<List<PmxMorphVertex>>();
        }

        /// <summary>
        /// Adds one entry per offset in morph.Offsets, using each offset's Index both as the key
        /// and as the position in verticies. Dictionary.Add throws on a repeated key, so two
        /// offsets naming the same vertex make this constructor throw, unlike Add below.
        /// </summary>
        public PmxMorphBase(PmxMorph morph, PmxAnalyzableVertex[] verticies)
        {
            Vector4[] uv = new Vector4[4];

            Vertices = new Dictionary<int, PmxMorphVertex>();

            for (int j = 0; j < morph.Offsets.Length; j++)
            {
                // A missing or short AddingUV array is padded with Vector4.Zero, so all four slots
                // are set. uv is reused between offsets, and every slot is rewritten on each pass.
                for (int k = 0; k < 4; k++)
                {
                    if (verticies[morph.Offsets[j].Index].AddingUV != null && verticies[morph.Offsets[j].Index].AddingUV.Length > k)
                    {
                        uv[k] = verticies[morph.Offsets[j].Index].AddingUV[k];
                    }
                    else
                    {
                        uv[k] = Vector4.Zero;
                    }
                }
                Vertices.Add(morph.Offsets[j].Index, new PmxMorphVertex(morph.Offsets[j].Index, verticies[morph.Offsets[j].Index], uv[0], uv[1], uv[2], uv[3]));
            }

            PaletteVIndicies = new List<Dictionary<int,int>>();
            PaletteVerticies = new List<List<PmxMorphVertex>>();
        }

        /// <summary>
        /// Ignores an index that is already present, so the first vertex stored for an index is
        /// kept.
        /// </summary>
        public void Add(int index, PmxAnalyzableVertex vertex)
        {
            if (!Vertices.ContainsKey(index))
            {
                Vector4[] uv = new Vector4[4];

                for (int j = 0; j < 4; j++)
                {
                    if (vertex.AddingUV != null && vertex.AddingUV.Length > j)
                    {
                        uv[j] = vertex.AddingUV[j];
                    }
                    else
                    {
                        uv[j] = Vector4.Zero;
                    }
                }

                Vertices.Add(index, new PmxMorphVertex(index, vertex, uv[0], uv[1], uv[2], uv[3]));
            }
        }
    }
}
