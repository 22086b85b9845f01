/*
 * Builds one model vertex from a binary stream, either from a fixed 38-byte PMD record or from a
 * PMX record whose length depends on the extra UV count, the bone index width and the weight type.
 * Each reading constructor fills position, normal and UV first, then the bone indices and weights,
 * then the edge value, and stops at the first short read, so the later fields keep their defaults.
 * Another constructor builds a vertex from geometry alone. Clone copies a vertex field by field,
 * starting from the protected empty constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Pmxモデル解析用の頂点です。
    /// </summary>
    class PmxAnalyzableVertex
    {
        /// <summary>頂点位置</summary>
        public Vector3 Position;
        /// <summary>法線</summary>
        public Vector3 Normal;
        /// <summary>UV座標</summary>
        public Vector2 UV;
        /// <summary>追加UV座標</summary>
        public Vector4[] AddingUV;
        /// <summary>ウエイトの計算方式</summary>
        public WeightType WeightType;
        /// <summary>ボーンのインデックス</summary>
        public int[] BoneIndices;
        /// <summary>ボーンウェイト値</summary>
        public float[] BoneWeights;
        /// <summary>SDEF_C</summary>
        public Vector3 SDEF_C;
        /// <summary>SDEF_R0</summary>
        public Vector3 SDEF_R0;
        /// <summary>SDEF_R1</summary>
        public Vector3 SDEF_R1;
        /// <summary>SDEFのフラグ</summary>
        public bool SDSF_PARENT;
        /// <summary>エッジ有効値</summary>
        public float EdgeRate;

        /// <summary>オリジナルインデックス</summary>
        public float Index;

        // 解析用のフィールド

        public List<PmxAnalyzableVertex> SamePositionVertices;

        /// <summary>
        /// Used by Clone, which then fills in the copied fields itself.
        /// </summary>
        protected PmxAnalyzableVertex(){}

        /// <summary>
        /// Reads one 38-byte PMD vertex: position floats at 0, normal floats at 12, two UV floats
        /// at 24, two 16-bit bone indices at 32, a weight byte at 36 and an edge flag byte at 37.
        /// </summary>
        public PmxAnalyzableVertex(Stream fs, int _index)
        {
            #region Pmdモデル用の頂点を作成

            byte[] buf = new byte[38];
            // A short read returns before any field is set, so Position stays zero, BoneIndices
            // stays null and Index stays 0.
            if (fs.Read(buf, 0, 38) < 38)
                return;

            // 各種のPMDが用いているウエイトの計算方式
            WeightType = WeightType.BDEF2;

            Position = new SlimDX.Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
            Normal = new SlimDX.Vector3(BitConverter.ToSingle(buf, 12), BitConverter.ToSingle(buf, 16), BitConverter.ToSingle(buf, 20));
            UV = new SlimDX.Vector2(BitConverter.ToSingle(buf, 24), BitConverter.ToSingle(buf, 28));

            BoneIndices = new int[4];
            BoneWeights = new float[4];

            BoneIndices[0] = BitConverter.ToInt16(buf, 32);
            BoneIndices[1] = BitConverter.ToInt16(buf, 34);
            // Slots 2 and 3 are set to -1 to mark them unused, because the PMD record names only
            // two bones.
            BoneIndices[2] = -1;
            BoneIndices[3] = -1;
            // The weight byte is a percentage for the first bone, so 75 becomes 0.75.
            // BoneWeights[1] is left at 0.
            BoneWeights[0] = buf[36] / 100f;

            // The flag maps inversely: byte 0 gives EdgeRate 1, and any other value, for example
            // 1, gives EdgeRate 0.
            if (buf[37] == 0)
                EdgeRate = 1;
            else
                EdgeRate = 0;

            Index = _index;

            #endregion
        }

        /// <summary>
        /// Reads one PMX vertex in this order: 32 bytes of position, normal and UV; uvcount extra
        /// UVs of 16 bytes each; a weight type byte; the bone data for that type, with indices
        /// boneidxsize bytes wide; and a 4-byte edge float.
        /// </summary>
        public PmxAnalyzableVertex(Stream fs, int uvcount, int boneidxsize, int _index)
        {
            #region Pmxモデル用の頂点を作成

            // 頂点
            byte[] buf = new byte[64];
            if (fs.Read(buf, 0, 32) < 32)
                return;

            Position = new SlimDX.Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
            Normal = new SlimDX.Vector3(BitConverter.ToSingle(buf, 12), BitConverter.ToSingle(buf, 16), BitConverter.ToSingle(buf, 20));
            UV = new SlimDX.Vector2(BitConverter.ToSingle(buf, 24), BitConverter.ToSingle(buf, 28));
            IndexConverter ic;
            int i;

            // 追加UV
            if (uvcount > 0)
            {
                // All extra UVs come in one read. Each is four floats starting at 16 * i, so the
                // second UV spans bytes 16 to 31.
                if (fs.Read(buf, 0, 16 * uvcount) < 16 * uvcount)
                    return;
                AddingUV = new SlimDX.Vector4[uvcount];
                for (i = 0; i < uvcount; i++)
                {
                    AddingUV[i] = new SlimDX.Vector4(
                        BitConverter.ToSingle(buf, 16 * i + 0),
                        BitConverter.ToSingle(buf, 16 * i + 4),
                        BitConverter.ToSingle(buf, 16 * i + 8),
                        BitConverter.ToSingle(buf, 16 * i + 12));
                }
            }

            // ウエイト
            if (fs.Read(buf, 0, 1) < 1)
                return;

            // Weight type codes 0 to 4 map to BDEF1, BDEF2, BDEF4, SDEF and QDEF in that order.
            // Any other code returns with BoneIndices still null and EdgeRate and Index unset.
            switch (buf[0])
            {
                case 0: WeightType = WeightType.BDEF1; break;
                case 1: WeightType = WeightType.BDEF2; break;
                case 2: WeightType = WeightType.BDEF4; break;
                case 3: WeightType = WeightType.SDEF; break;
                case 4: WeightType = WeightType.QDEF; break;
                default: return;
            }

            BoneIndices = new int[4];
            BoneWeights = new float[4];

            // ic reads a bone index of boneidxsize bytes at the given offset in buf, so the k-th
            // index of a run starts at boneidxsize * k.
            ic = PmxFile.GetIndexConverter(boneidxsize);
            switch (WeightType)
            {
                case WeightType.BDEF1:
                    if (fs.Read(buf, 0, boneidxsize) < boneidxsize)
                        return;
                    BoneIndices[0] = ic(buf, 0);
                    // BDEF1 keeps a single bone with full weight. Slot 1 is set to 0, and slots 2
                    // and 3 are set to -1.
                    BoneIndices[1] = 0;
                    BoneIndices[2] = -1;
                    BoneIndices[3] = -1;
                    BoneWeights[0] = 1f;
                    break;

                case WeightType.BDEF2:
                    if (fs.Read(buf, 0, boneidxsize * 2) < boneidxsize * 2)
                        return;
                    BoneIndices[0] = ic(buf, 0);
                    BoneIndices[1] = ic(buf, boneidxsize);
                    BoneIndices[2] = -1;
                    BoneIndices[3] = -1;
                    // Only the first bone's weight is stored, so BoneWeights[1] stays 0.
                    if (fs.Read(buf, 0, 4) < 4) return;
                    BoneWeights[0] = BitConverter.ToSingle(buf, 0);
                    break;

                case WeightType.BDEF4:
                // QDEF uses the same layout as BDEF4: four indices, then four float weights at 4 *
                // i.
                case WeightType.QDEF:
                    if (fs.Read(buf, 0, boneidxsize * 4) < boneidxsize * 4)
                        return;
                    for (i = 0; i < 4; i++)
                        BoneIndices[i] = ic(buf, boneidxsize * i);
                        
                    if (fs.Read(buf, 0, 16) < 16)
                        return;
                    for (i = 0; i < 4; i++)
                        BoneWeights[i] = BitConverter.ToSingle(buf, 4 * i);
                    break;

                case WeightType.SDEF:
                    // SDEF starts like BDEF2, with two indices and one weight. It then adds 36
                    // bytes holding C, R0 and R1 as three float triples.
                    if (fs.Read(buf, 0, boneidxsize * 2) < boneidxsize * 2) return;
                    BoneIndices[0] = ic(buf, 0);
                    BoneIndices[1] = ic(buf, boneidxsize);
                    BoneIndices[2] = -1;
                    BoneIndices[3] = -1;

                    if (fs.Read(buf, 0, 4) < 4) return;
                    BoneWeights[0] = BitConverter.ToSingle(buf, 0);

                    if (fs.Read(buf, 0, 36) < 36) return;
                    SDEF_C = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
                    SDEF_R0 = new Vector3(BitConverter.ToSingle(buf, 12), BitConverter.ToSingle(buf, 16), BitConverter.ToSingle(buf, 20));
                    SDEF_R1 = new Vector3(BitConverter.ToSingle(buf, 24), BitConverter.ToSingle(buf, 28), BitConverter.ToSingle(buf, 32));
                    break;
            }

            // エッジ
            if (fs.Read(buf, 0, 4) < 4)
                return;

            // Index is set only after the whole record has been read, so a vertex cut short keeps
            // Index 0.
            EdgeRate = BitConverter.ToSingle(buf, 0);

            Index = _index;

            #endregion
        }

        /// <summary>
        /// Builds a vertex from geometry alone. WeightType, the bone arrays, EdgeRate and Index
        /// stay at their defaults.
        /// </summary>
        public PmxAnalyzableVertex(SlimDX.Vector3 _position,SlimDX.Vector3 _normal,SlimDX.Vector2 _uv)
        {
            Position = _position;
            Normal = _normal;
            UV = _uv;
        }

        /// <summary>
        /// BoneIndices and BoneWeights get new arrays, so later edits to the copy leave the source
        /// unchanged. AddingUV and SamePositionVertices are not copied and stay null in the clone.
        /// </summary>
        public PmxAnalyzableVertex Clone()
        {
            PmxAnalyzableVertex v = new PmxAnalyzableVertex();

            v.Position = this.Position;
            v.Normal = this.Normal;
            v.UV = this.UV;
            v.WeightType = this.WeightType;
            if (this.BoneIndices != null)
            {
                v.BoneIndices = new int[this.BoneIndices.Length];
                for (int i = 0; i < this.BoneIndices.Length; i++)
                {
                    v.BoneIndices[i] = this.BoneIndices[i];
                }
            }
            if (this.BoneWeights != null)
            {
                v.BoneWeights = new float[this.BoneWeights.Length];
                for (int i = 0; i < this.BoneWeights.Length; i++)
                {
                    v.BoneWeights[i] = this.BoneWeights[i];
                }
            }
            v.SDEF_C = this.SDEF_C;
            v.SDEF_R0 = this.SDEF_R0;
            v.SDEF_R1 = this.SDEF_R1;
            v.EdgeRate = this.EdgeRate;
            v.Index = this.Index;

            return v;
        }
    }
}
