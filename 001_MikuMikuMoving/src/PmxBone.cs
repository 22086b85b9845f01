/*
 * Holds one skeleton bone and fills it either from a fixed 39-byte PMD record or from a PMX record
 * whose optional parts are present according to the bone flags. The PMD path turns a single bone
 * type byte into a set of flags. The PMX path reads the flags directly, then reads the link,
 * inherit, fixed axis, local axis, external parent key and IK blocks in that order, each only when
 * its flag is set. SetAxis needs the filled bones array, because it reads the positions of link
 * target bones to derive this bone's local X, Y and Z axes.
 */
using System;
using System.Text;
using SlimDX;
using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// Pmxボーンデータを格納します。
    /// </summary>
    class PmxBone
    {
        public int Index;
        /// <summary>ボーンの日本語名称</summary>
        public string Name;
        /// <summary>ボーンの英語名称</summary>
        public string EnglishName;
        /// <summary>ボーンの原点</summary>
        public Vector3 Position;
        /// <summary>親ボーンのインデックス</summary>
        public int Parent;
        /// <summary>変形階層</summary>
        public int TransformRank;
        /// <summary>接続先の表示方法</summary>
        public BoneLinkDisplayType LinkDisplayType;
        /// <summary>ボーンのフラグ</summary>
        public BoneType BoneFlags;
        /// <summary>物理演算後に変形のフラグ</summary>
        public bool TransformAfterPhysics;
        /// <summary>[接続先の表示方法[PositionOffsetの場合]]接続先ボーンの相対位置オフセット</summary>
        public Vector3 LinkOffset;
        /// <summary>[接続先の表示方法[BoneIndexの場合]]接続先ボーンIndex</summary>
        public int LinkBoneIndex;
        /// <summary>[BoneType.InhereRotate/BoneType.InhereXYZの場合]付与親ボーンIndex</summary>
        public int InhereBoneIndex;
        /// <summary>[BoneType.InhereRotate/BoneType.InhereXYZの場合]付与率</summary>
        public float InhereRate;
        /// <summary>[BoneType.FixAxisの場合の捩り軸ベクトル</summary>
        public Vector3 Axis;
        /// <summary>[BoneType.LocalAxisがONの場合のX軸ベクトル</summary>
        public Vector3 XAxis;
        /// <summary>[BoneType.LocalAxisがONの場合のY軸ベクトル</summary>
        public Vector3 YAxis;
        /// <summary>[BoneType.LocalAxisがONの場合のZ軸ベクトル</summary>
        public Vector3 ZAxis;
        /// <summary>[BoneType.ParentTransformがONの場合の外部親ボーンキー値</summary>
        public int Key;
        /// <summary>IK</summary>
        public PmxIK IK;

        /// <summary>表示名</summary>
        public string DisplayName
        {
            // Falls back to the Japanese name when the UI language is Japanese or when the English
            // name is null, empty or only whitespace.
            get
            {
                if (SystemController.Language == Language.ja || EnglishName == null || string.IsNullOrEmpty(EnglishName.Trim()))
                    return Name;
                else
                    return EnglishName;
            }
        }

        /// <summary>
        /// Reads the PMD layout listed below. A short read returns with every field except Index at
        /// its default.
        /// </summary>
        public PmxBone(Stream fs, Encoding enc, int _index)
        {
            #region Pmdボーンのコンストラクタ

            Index = _index;

            // PMD-b0		[byte*20]
            // b20	[unsigned short]	親ボーン
            // b22	[unsigned short]	接続先
            // b24	[byte]			ボーン種別
            // b25	[short]			IKボーン番号[物理演算で変形する場合は変形後の親ボーンのボーン番号]
            // b27  [float*3]    	ボーンの基準点
            byte[] buf = new byte[39];
            if (fs.Read(buf, 0, 39) < 39)
                return;

            Name = PmdFile.GetString(enc, buf, 0, 20);

            // The parent is read as a signed 16-bit value, so 0xFFFF becomes -1.
            Parent = BitConverter.ToInt16(buf, 20);

            LinkBoneIndex = BitConverter.ToInt16(buf, 22);
            // Bytes 25 and 26 are first taken as the inherit source; bone type 9 reinterprets them
            // below.
            InhereBoneIndex = BitConverter.ToInt16(buf, 25);
            // A link index of 0 or less counts as no link target. In that case the tail is a zero
            // offset and LinkBoneIndex becomes -1.
            if(LinkBoneIndex > 0)
                LinkDisplayType = BoneLinkDisplayType.BoneIndex;
            else
            {
                LinkDisplayType = BoneLinkDisplayType.PositionOffset;
                LinkOffset = Vector3.Zero;
                LinkBoneIndex = -1;
            }

            // Maps the PMD bone type byte to PMX-style flags. Types not listed, such as 3, get
            // plain rotate and draw.
            switch (buf[24])
            {
                case 0:
                    BoneFlags = BoneType.Rotate | BoneType.Draw;
                    break;

                case 1:
                    BoneFlags = BoneType.Rotate | BoneType.XYZ | BoneType.Draw;
                    break;

                case 2:
                    BoneFlags = BoneType.Rotate | BoneType.XYZ | BoneType.Draw | BoneType.IK;
                    break;

                case 4:
                    BoneFlags = BoneType.Rotate | BoneType.Draw | BoneType.IK_Child;
                    break;

                // Rotation is inherited in full from the bone named in bytes 25 and 26.
                case 5:
                    BoneFlags = BoneType.Rotate | BoneType.Draw | BoneType.InhereRotate;
                    InhereRate = 1.0f;
                    break;

                case 6:
                    BoneFlags = BoneType.LinkTargetByBoneIndex;
                    break;

                case 7:
                    BoneFlags = BoneType.Unvisible;
                    break;

                case 8:
                    BoneFlags = BoneType.Rotate | BoneType.Draw | BoneType.FixAxis;
                    break;

                // Type 9 stores a percentage in bytes 25 and 26 and takes the source bone from the
                // link field, so 30 gives InhereRate 0.3. The rate must be computed before
                // InhereBoneIndex is overwritten.
                case 9:
                    BoneFlags = BoneType.Rotate | BoneType.InhereRotate;
                    InhereRate = InhereBoneIndex / 100.0f;
                    InhereBoneIndex = LinkBoneIndex;
                    break;

                default:
                    BoneFlags = BoneType.Rotate | BoneType.Draw;
                    break;
            }

            Position = new Vector3(BitConverter.ToSingle(buf, 27), BitConverter.ToSingle(buf, 31), BitConverter.ToSingle(buf, 35));

            #endregion
        }

        /// <summary>
        /// Attaches an IK read from fs in the PMD layout. If the bone already has one, a new PmxIK
        /// is still built from the stream but then discarded, so the first IK is kept.
        /// </summary>
        public void SetIK(Stream fs)
        {
            if (IK == null)
                IK = new PmxIK(fs);
            else
                new PmxIK(fs);
        }

        /// <summary>
        /// Reads a PMX bone. The blocks after the flags must be read in exactly this order, because
        /// each one is present only when its flag is set.
        /// </summary>
        public PmxBone(Stream fs, Encoding enc, int boneidxsize, int _index)
        {
            #region Pmxボーンのコンストラクタ

            Index = _index;
            byte[] buf = new byte[24];

            IndexConverter ic = PmxFile.GetIndexConverter(boneidxsize);

            // Pmxボーンのフォーマット
            // [string]	ボーンの名称
            // [string]	ボーンの英語名称
            // [float*3]ボーンの原点
            // [byte/ushort/int]		親ボーンIndex
            // [int]	変形階層
            // [ushort]	ボーンのフラグ
            Name = PmxFile.GetString(enc, fs);
            EnglishName = PmxFile.GetString(enc, fs);

            if (fs.Read(buf, 0, 12) < 12)
                return;
            Position = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));

            if (fs.Read(buf, 0, boneidxsize) < boneidxsize)
                return;
            Parent = ic(buf, 0);

            // These six bytes hold a 32-bit transform rank, followed by the 16-bit flags at offset
            // 4.
            if (fs.Read(buf, 0, 6) < 6)
                return;
            TransformRank = BitConverter.ToInt32(buf, 0);
            BoneFlags = (BoneType)BitConverter.ToInt16(buf, 4);
            TransformAfterPhysics = (BoneFlags & BoneType.TransformAfterPhysics) > 0;

            // [Pmxボーン接続先の表示方法の指定]が0:オフセット、1:ボーン指定
            if ((BoneFlags & BoneType.LinkTargetByBoneIndex) > 0)
            {
                LinkDisplayType = BoneLinkDisplayType.BoneIndex;
                if (fs.Read(buf, 0, boneidxsize) < boneidxsize)
                    return;
                LinkBoneIndex = ic(buf, 0);
            }
            else
            {
                LinkDisplayType = BoneLinkDisplayType.PositionOffset;
                if (fs.Read(buf, 0, 12) < 12)
                    return;
                LinkOffset = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
                LinkBoneIndex = -1;
            }

            // [BoneType.InhereRotate又はBoneType.InhereXYZ]が
            // オンの場合、回転付与か移動付与の付与親と付与率
            if ((BoneFlags & (BoneType.InhereRotate | BoneType.InhereXYZ)) > 0)
            {
                // The inherit source index and rate come in one read, with the rate float directly
                // after the index. For example, with 2-byte indices the rate occupies bytes 2 to
                // 5.
                if (fs.Read(buf, 0, boneidxsize + 4) < boneidxsize + 4)
                    return;
                InhereBoneIndex = ic(buf, 0);
                InhereRate = BitConverter.ToSingle(buf, boneidxsize);
            }
            if ((BoneFlags & BoneType.FixAxis) > 0)
            {
                if (fs.Read(buf, 0, 12) < 12)
                    return;
                Axis = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
            }
            // Only the X and Z axes are stored here; YAxis is left for SetAxis, which derives it
            // from them. A local axis also turns the Rotate flag on.
            if ((BoneFlags & BoneType.LocalAxis) > 0)
            {
                if (fs.Read(buf, 0, 24) < 24)
                    return;
                BoneFlags |= BoneType.Rotate;
                XAxis = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
                ZAxis = new Vector3(BitConverter.ToSingle(buf, 12), BitConverter.ToSingle(buf, 16), BitConverter.ToSingle(buf, 20));
            }
            if ((BoneFlags & BoneType.ParentTransform) > 0)
            {
                if (fs.Read(buf, 0, 4) < 4)
                    return;
                Key = BitConverter.ToInt32(buf, 0);
            }
            // The IK block comes last and is read by PmxIK using the same index width.
            if ((BoneFlags & BoneType.IK) > 0)
                IK = new PmxIK(fs, boneidxsize);

            #endregion
        }

        /// <summary>名前を指定してボーンを作成する</summary>
        public PmxBone(int _index,string _name,string _engname)
        {
            this.Index = _index;
            this.Name=_name;
            this.EnglishName = _engname;
            // A bone built this way can rotate and move, has its tail one unit up through
            // LinkOffset, and uses the world axes.
            this.BoneFlags = BoneType.Rotate | BoneType.XYZ | BoneType.Draw;
            this.Position=Vector3.Zero;
            this.Parent=0;
            this.TransformRank=0;
            this.LinkDisplayType = BoneLinkDisplayType.PositionOffset;
            this.LinkOffset=new Vector3(0,1,0);
            this.XAxis=Vector3.UnitX;
            this.YAxis=Vector3.UnitY;
            this.ZAxis=Vector3.UnitZ;
        }

        /// <summary>ボーンを構成する軸を求める</summary>
        public virtual void SetAxis(ModelFile modelfile, PmxBone[] bones)
        {
            // X is normalized, then Y is rebuilt as Z×X and Z as X×Y. This makes the three axes
            // mutually perpendicular even if the stored X and Z were not.
            if ((this.BoneFlags & BoneType.LocalAxis) > 0)
            {
                this.XAxis = Vector3.Normalize(this.XAxis);
                this.YAxis = Vector3.Normalize(Vector3.Cross(this.ZAxis, this.XAxis));
                this.ZAxis = Vector3.Normalize(Vector3.Cross(this.XAxis, this.YAxis));
            }
            else
            {
                // The left and right shoulder, arm, elbow and wrist bones take X along the
                // direction toward the link target, or along LinkOffset when there is none. Z is
                // kept as world Z and Y is set to Z×X. A link index of 0 or more must be a valid
                // position in bones.
                if (this.Name == "左肩" || this.Name == "左腕" || this.Name == "左ひじ" || this.Name == "左手首" ||
                    this.Name == "右肩" || this.Name == "右腕" || this.Name == "右ひじ" || this.Name == "右手首")
                {
                    if (this.LinkBoneIndex >= 0)
                        this.XAxis = Vector3.Normalize(bones[this.LinkBoneIndex].Position - this.Position);
                    else
                        this.XAxis = Vector3.Normalize(this.LinkOffset);

                    this.ZAxis = Vector3.UnitZ;
                    this.YAxis = Vector3.Normalize(Vector3.Cross(this.ZAxis, this.XAxis));
                }
                else if (this.Name == "センター" || this.Name == "すべての親" || this.Index == modelfile.RootFrameIndex || this.Parent == modelfile.RootFrameIndex)
                {
                    // Center, all-parent and root-frame bones, and direct children of the root
                    // frame, keep the world axes.
                    this.XAxis = Vector3.UnitX;
                    this.YAxis = Vector3.UnitY;
                    this.ZAxis = Vector3.UnitZ;
                }
                else
                {
                    // Other bones use the vector from this bone to its link target, or LinkOffset
                    // when there is no target.
                    Vector3 v = this.LinkBoneIndex >= 0 ? bones[this.LinkBoneIndex].Position - this.Position : this.LinkOffset;

                    if (v == Vector3.Zero)
                    {
                        // リンクボーンオフセットが0の場合はとりあえずXYZ軸にしておく
                        this.XAxis = Vector3.UnitX;
                        this.YAxis = Vector3.UnitY;
                        this.ZAxis = Vector3.UnitZ;
                    }
                    else
                    {
                        // The axis matching the largest absolute component of v is set along v, a
                        // second axis is set to a world axis, and the third comes from a cross
                        // product. Ties go to X first, then Y. For example, v = (0.2, -1, 0.1) has
                        // the largest |Y|, so Y = normalize(v), X = world X and Z = X×Y.
                        float maxval=Math.Max(Math.Abs(v.X), Math.Max(Math.Abs(v.Y), Math.Abs(v.Z)));

                        if (Math.Abs(v.X) == maxval)
                        {
                            this.XAxis = Vector3.Normalize(v);
                            this.ZAxis = Vector3.UnitZ;
                            this.YAxis = Vector3.Normalize(Vector3.Cross(this.ZAxis, this.XAxis));
                        }
                        else if (Math.Abs(v.Y) == maxval)
                        {
                            this.YAxis = Vector3.Normalize(v);
                            this.XAxis = Vector3.UnitX;
                            this.ZAxis = Vector3.Normalize(Vector3.Cross(this.XAxis, this.YAxis));
                        }
                        else
                        {
                            this.ZAxis = Vector3.Normalize(v);
                            this.YAxis = Vector3.UnitY;
                            this.XAxis = Vector3.Normalize(Vector3.Cross(this.YAxis, this.ZAxis));
                        }

                    }
                }
            }
        }
    }
}
