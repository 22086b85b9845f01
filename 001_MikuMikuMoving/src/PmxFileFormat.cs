/*
 * Reads the soft-body section of a PMX stream, together with flip and impulse morph offsets.
 * PmxSoftBody reads names, shape, material, collision data and physics parameters in a fixed
 * order, then a counted list of PmxAnchor records and a counted list of PmxPin records, each of
 * which reads itself. Index widths come from the sizes passed in and are decoded by PmxFile's
 * converters. Any short read returns at once, leaving later fields at their defaults. Clone and
 * CopyPalette build independent copies.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using SlimDX;


namespace MikuMikuMoving
{
    // 接点変位変換テーブル
    internal class PmxAnchor
    {
        public int RelatedRigidIndex; // 体インデックス
        public int RelatedVertexIndex; // 頂点インデックス
        public bool NearMode; // Near Mode 利用

        private PmxAnchor()
        {

        }

        /// <summary>
        /// Record layout: rigid index, vertex index, then one flag byte, for rigididxsize +
        /// vertexidxsize + 1 bytes. IsValidCount in PmxSoftBody uses that total.
        /// </summary>
        public PmxAnchor(Stream fs, Encoding enc, int vertexidxsize, int rigididxsize)
        {
            // Eight bytes are enough for any index width passed in here.
            byte[] buffer = new byte[8];
            IndexConverter idxconv = PmxFile.GetIndexConverter(rigididxsize);
            if (fs.Read(buffer, 0, rigididxsize) < rigididxsize)
            {
                return;
            }
            // The rigid index goes through the signed converter, the vertex index through the
            // unsigned one.
            RelatedRigidIndex = idxconv(buffer, 0); 

            idxconv = PmxFile.GetUnsignedIndexConverter(vertexidxsize);
            if (fs.Read(buffer, 0, vertexidxsize) < vertexidxsize)
            {
                return;
            }
            RelatedVertexIndex = idxconv(buffer, 0);

            if (fs.Read(buffer, 0, 1) < 1) { return; }
            // Only a byte value of 1 turns Near Mode on; every other value turns it off.
            if (buffer[0] == 1)
            {
                NearMode = true;
            }
            else
            {
                NearMode = false;
            }
        }

        public PmxAnchor Clone()
        {
            return new PmxAnchor()
            {
                RelatedRigidIndex = this.RelatedRigidIndex,
                RelatedVertexIndex = this.RelatedVertexIndex,
                NearMode = this.NearMode
            };
        }
    }

    // フリップモーフオフセット
    internal class PmxFlipMorphOffset : PmxMorphOffset
    {
        private PmxFlipMorphOffset()
        {

        }

        /// <summary>
        /// Layout: morph index, then one four-byte float. The float is stored in Value.X, with the
        /// other components zero.
        /// </summary>
        public PmxFlipMorphOffset(Stream fs, int morphidxsize)
        {
            byte[] buffer = new byte[4];
            IndexConverter idxconv = PmxFile.GetIndexConverter(morphidxsize);
            if (fs.Read(buffer, 0, morphidxsize) < morphidxsize)
            {
                return;
            }
            Index = idxconv(buffer, 0);
            // Value: Flip Morph Value
            if (fs.Read(buffer, 0, 4) < 4) { return; }
            Value = new Quaternion(BitConverter.ToSingle(buffer, 0), 0.0f, 0.0f, 0.0f);
        }

        public override PmxMorphOffset Clone()
        {
            return new PmxFlipMorphOffset()
            {
                Index = this.Index,
                Position = this.Position,
                Value = this.Value
            };
        }

        /// <summary>
        /// MorphRate reads and writes Value.X, the float this constructor read.
        /// </summary>
        public override float MorphRate
        {
            get { return this.Value.X; }
            protected set { this.Value.X = value; }
        }
    }

    // インパルスモーフオフセット
    internal class PmxImpulseMorphOffset : PmxMorphOffset
    {
        private PmxImpulseMorphOffset()
        {

        }

        /// <summary>
        /// Layout: rigid index, one flag byte, then two three-float vectors, for rigididxsize + 25
        /// bytes in all.
        /// </summary>
        public PmxImpulseMorphOffset(Stream fs, int rigididxsize)
        {
            byte[] buffer = new byte[12];
            IndexConverter idxconv = PmxFile.GetIndexConverter(rigididxsize);
            if (fs.Read(buffer, 0, rigididxsize) < rigididxsize)
            {
                return;
            }
            Index = idxconv(buffer, 0); ;
            // Local flag: Impulse moment flag
            if (fs.Read(buffer, 0, 1) < 1) { return; }
            // The flag is true only when the byte equals 1.
            if (buffer[0] == 1)
            {
                this.BoolValue = true;
            }
            else
            {
                this.BoolValue = false;
            }
            // Position, Value: Impulse Morph Value
            if (fs.Read(buffer, 0, 12) < 12) { return; }
            Position = new Vector3(BitConverter.ToSingle(buffer, 0),
                BitConverter.ToSingle(buffer, 4),
                BitConverter.ToSingle(buffer, 8));
            if (fs.Read(buffer, 0, 12) < 12) { return; }
            // The second vector goes into Value with W set to 0. Rotation exposes that same Value.
            Value = new Quaternion(BitConverter.ToSingle(buffer, 0),
                BitConverter.ToSingle(buffer, 4),
                BitConverter.ToSingle(buffer, 8),
                0.0f);
        }

        public override PmxMorphOffset Clone()
        {
            return new PmxImpulseMorphOffset()
            {
                Index = this.Index,
                Position = this.Position,
                Value = this.Value,
                BoolValue = this.BoolValue
            };
        }

        // インパルスモーメントフラグ
        public bool LocalFlug
        {
            get { return this.BoolValue; }
            protected set { this.BoolValue = value; }
        }

        public override Quaternion Rotation
        {
            get { return this.Value; }
            protected set { this.Value = value; }
        }
    }

    internal class PmxPin
    {
        public int RelatedVertexIndex; // Pin Relational vertex's index

        /// <summary>
        /// Each pin is just one vertex index of vertexidxsize bytes, read with the unsigned
        /// converter.
        /// </summary>
        public PmxPin(Stream fs, Encoding enc, int vertexidxsize)
        {
            byte[] buffer = new byte[8];
            IndexConverter idxconv = PmxFile.GetUnsignedIndexConverter(vertexidxsize);
            if (fs.Read(buffer, 0, vertexidxsize) < vertexidxsize) { return; }
            RelatedVertexIndex = idxconv(buffer, 0);
        }

        private PmxPin()
        {

        }

        public PmxPin Clone()
        {
            return new PmxPin()
            {
                RelatedVertexIndex = this.RelatedVertexIndex,
            };
        }
    }

    // ソフトボディ
    internal class PmxSoftBody
    {
        public string Name; // ソフトボディ名
        public string EnglishName; // ソフトボディ名
        public SoftBodyFigureType FigureType; // ソフトボディ形状タイプ
        public int MaterialIndex; // 材質Index
        public int Group; // 衝突判定Group
        public ushort NonCollisionGroupFlags; // 非衝突対象Group Flags
        public SoftBodyFlag bitFlag; // Bit Flags
        public float RigidDistance; // Distance of rigid body
        public int BLinkDistance; // Distance of fix point (グルーファンクションで参照)
        public int ClusterCount; // クラスター数
        public float Mass; // 重量
        public float CollisionMargin; // 衝突Margin
        public AeroModel AeroModel; // 空力モデル
        public PmxMeshContainer Palette; // モデル
        public float VCF;
        public float DP;
        public float DG;
        public float LF;
        public float PR;
        public float VC;
        public float DF;
        public float MT;
        public float CHR;
        public float KHR;
        public float SHR;
        public float AHR;
        public float SRHR_CL;
        public float SKHR_CL;
        public float SSHR_CL;
        public float SR_SPLT_CL;
        public float SK_SPLT_CL;
        public float SS_SPLT_CL;
        public int V_IT;
        public int P_IT;
        public int D_IT;
        public int C_IT;
        public float LST;
        public float AST;
        public float VST;
        public PmxAnchor[] Anchors; // 接点変位変換テーブル
        public PmxPin[] Pins; // ピン固定

        private PmxSoftBody()
        {

        }

        /// <summary>
        /// Reads nothing, so every field keeps its default and Anchors and Pins stay null.
        /// </summary>
        public PmxSoftBody(FileStream fs, Encoding enc)
        {

        }

        /// <summary>
        /// After the two strings, the fixed part takes 125 bytes plus materialidxsize. After that
        /// come two counted lists.
        /// </summary>
        public PmxSoftBody(Stream fs, Encoding enc, int vertexidxsize, int materialidxsize, int rigididxsize)
        {
            // The largest single read is 48 bytes, well inside this 96-byte buffer.
            byte[] buffer = new byte[4 * 24];

            // インポート段階で、サイズの確認を行っているので、
            // 読みだしバッファサイズの確認を行わず、
            // すべて固定値とする

            this.Name = PmxFile.GetString(enc, fs); // ソフトボディ名
            this.EnglishName = PmxFile.GetString(enc, fs); // ソフトボディ名記事よう
            // Each read is still length-checked. A short read returns early, leaving later fields
            // at their defaults and Anchors and Pins null.
            if (fs.Read(buffer, 0, 1) < 1)
            {
                return;
            }
            switch (buffer[0])
            {
                case 0: // TriMesh
                    this.FigureType = SoftBodyFigureType.TriMesh;
                    break;
                case 1: // Rope
                    this.FigureType = SoftBodyFigureType.Rope;
                    break;
                default:
                    // 0、あるいは1以外、すなわちpmd変換の場合は、
                    // 0(Trimesh)を登録しておく
                    this.FigureType = SoftBodyFigureType.TriMesh;
                    break;
            }

            IndexConverter idxconv = PmxFile.GetIndexConverter(materialidxsize);
            if (fs.Read(buffer, 0, materialidxsize) < materialidxsize)
            {
                return;
            }
            MaterialIndex = idxconv(buffer, 0); // 材質Index

            if (fs.Read(buffer, 0, 1) < 1)
            {
                return;
            }
            // The group is a single unsigned byte, so it falls between 0 and 255.
            this.Group = buffer[0];

            if (fs.Read(buffer, 0, 2) < 2)
            {
                return;
            }
            this.NonCollisionGroupFlags = BitConverter.ToUInt16(buffer, 0);

            if (fs.Read(buffer, 0, 1) < 1)
            {
                return;
            }
            this.bitFlag = (SoftBodyFlag)buffer[0];

            // Distance はここには存在しない
            if (fs.Read(buffer, 0, (16 + 4)) < (16 + 4))
            {
                return;
            }
            // These 20 bytes are two ints, two floats and one int for the aero model.
            // RigidDistance is not read and keeps its default.
            this.BLinkDistance = BitConverter.ToInt32(buffer, 0);
            this.ClusterCount = BitConverter.ToInt32(buffer, 4);
            this.Mass = BitConverter.ToSingle(buffer, 8);
            this.CollisionMargin = BitConverter.ToSingle(buffer, 12);
            this.AeroModel = (AeroModel)BitConverter.ToInt32(buffer, 16);

            if (fs.Read(buffer, 0, (12 * 4)) < (12 * 4))
            {
                return;
            }
            this.VCF = BitConverter.ToSingle(buffer, 0);
            this.DP = BitConverter.ToSingle(buffer, 4);
            this.DG = BitConverter.ToSingle(buffer, 8);
            this.LF = BitConverter.ToSingle(buffer, 12);
            this.PR = BitConverter.ToSingle(buffer, 16);
            this.VC = BitConverter.ToSingle(buffer, 20);
            this.DF = BitConverter.ToSingle(buffer, 24);
            this.MT = BitConverter.ToSingle(buffer, 28);
            this.CHR = BitConverter.ToSingle(buffer, 32);
            this.KHR = BitConverter.ToSingle(buffer, 36);
            this.SHR = BitConverter.ToSingle(buffer, 40);
            this.AHR = BitConverter.ToSingle(buffer, 44);

            if (fs.Read(buffer, 0, (6 * 4)) < (6 * 4))
            {
                return;
            }
            this.SRHR_CL = BitConverter.ToSingle(buffer, 0);
            this.SKHR_CL = BitConverter.ToSingle(buffer, 4);
            this.SSHR_CL = BitConverter.ToSingle(buffer, 8);
            this.SR_SPLT_CL = BitConverter.ToSingle(buffer, 12);
            this.SK_SPLT_CL = BitConverter.ToSingle(buffer, 16);
            this.SS_SPLT_CL = BitConverter.ToSingle(buffer, 20);

            if (fs.Read(buffer, 0, (4 * 4)) < (4 * 4))
            {
                return;
            }
            this.V_IT = BitConverter.ToInt32(buffer, 0);
            this.P_IT = BitConverter.ToInt32(buffer, 4);
            this.D_IT = BitConverter.ToInt32(buffer, 8);
            this.C_IT = BitConverter.ToInt32(buffer, 12);

            if (fs.Read(buffer, 0, (3 * 4)) < (3 * 4))
            {
                return;
            }
            this.LST = BitConverter.ToSingle(buffer, 0);
            this.AST = BitConverter.ToSingle(buffer, 4);
            this.VST = BitConverter.ToSingle(buffer, 8);

            if (fs.Read(buffer, 0, 4) < 4)
            {
                return;
            }
            // The anchor count is an Int32 read straight from the file. It is checked before
            // allocation so a negative or oversized value does not cause a huge array.
            int num = BitConverter.ToInt32(buffer, 0);
            // Example: with vertex size 2 and rigid size 1, each anchor takes 4 bytes, so 10
            // anchors need at least 40 bytes left in the stream.
            if (!IsValidCount(fs, num, rigididxsize + vertexidxsize + 1))
            {
                return;
            }
            this.Anchors = new PmxAnchor[num];
            for (int i = 0; i < num; ++i)
            {
                this.Anchors[i] = new PmxAnchor(fs, enc, vertexidxsize, rigididxsize);
            }

            if (fs.Read(buffer, 0, 4) < 4)
            {
                return;
            }
            num = BitConverter.ToInt32(buffer, 0);
            // Pins are checked the same way, at vertexidxsize bytes each. A failed check leaves
            // Pins null.
            if (!IsValidCount(fs, num, vertexidxsize))
            {
                return;
            }
            this.Pins = new PmxPin[num];
            for (int i = 0; i < num; ++i)
            {
                this.Pins[i] = new PmxPin(fs, enc, vertexidxsize);
            }
        }

        /// <summary>
        /// Negative counts fail. When the stream cannot seek or the item size is not positive, the
        /// check cannot be made and passes.
        /// </summary>
        private static bool IsValidCount(Stream fs, int count, int itemsize)
        {
            if (count < 0)
            {
                return false;
            }
            if (!fs.CanSeek || itemsize <= 0)
            {
                return true;
            }
            // The product is computed as a long, so a count near int.MaxValue times a few bytes
            // cannot overflow before it is compared.
            return (long)count * itemsize <= fs.Length - fs.Position;
        }

        /// <summary>
        /// Copies every field into a fresh instance and deep-copies anchors and pins. The palette
        /// argument is assigned to Palette. This throws if Anchors or Pins is null, as happens
        /// after a truncated read.
        /// </summary>
        public PmxSoftBody CopyPalette(PmxMeshContainer palette)
        {
            PmxSoftBody result = new PmxSoftBody();
            result.Name = this.Name;
            result.EnglishName = this.EnglishName;
            result.FigureType = this.FigureType;
            result.MaterialIndex = this.MaterialIndex;
            result.Group = this.Group;
            result.NonCollisionGroupFlags = this.NonCollisionGroupFlags;
            result.bitFlag = this.bitFlag;
            result.RigidDistance = this.RigidDistance;
            result.BLinkDistance = this.BLinkDistance;
            result.ClusterCount = this.ClusterCount;
            result.Mass = this.Mass;
            result.CollisionMargin = this.CollisionMargin;
            result.AeroModel = this.AeroModel;
            result.Palette = palette;
            result.VCF = this.VCF;
            result.DP = this.DP;
            result.DG = this.DG;
            result.LF = this.LF;
            result.PR = this.PR;
            result.VC = this.VC;
            result.DF = this.DF;
            result.MT = this.MT;
            result.CHR = this.CHR;
            result.KHR = this.KHR;
            result.SHR = this.SHR;
            result.AHR = this.AHR;
            result.SRHR_CL = this.SRHR_CL;
            result.SKHR_CL = this.SKHR_CL;
            result.SSHR_CL = this.SSHR_CL;
            result.SR_SPLT_CL = this.SR_SPLT_CL;
            result.SK_SPLT_CL = this.SK_SPLT_CL;
            result.SS_SPLT_CL = this.SS_SPLT_CL;
            result.V_IT = this.V_IT;
            result.P_IT = this.P_IT;
            result.D_IT = this.D_IT;
            result.C_IT = this.C_IT;
            result.LST = this.LST;
            result.AST = this.AST;
            result.VST = this.VST;
            result.Anchors = new PmxAnchor[this.Anchors.Length];
            for (int i = 0; i < result.Anchors.Length; ++i)
            {
                result.Anchors[i] = this.Anchors[i].Clone();
            }
            result.Pins = new PmxPin[this.Pins.Length];
            for (int i = 0; i < result.Pins.Length; ++i)
            {
                result.Pins[i] = this.Pins[i].Clone();
            }
            return result;
        }
    }
}
