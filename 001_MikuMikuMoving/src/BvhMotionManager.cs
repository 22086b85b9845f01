using System;
using System.Collections.Generic;
using SlimDX;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// One joint of the BVH hierarchy. Parent is null for the top joint. The role flags and rate
    /// start false and 1 unless set.
    /// </summary>
    class BvhFrame
    {
        /// <summary>
        /// 骨名のキャッシュ用
        /// </summary>
        public string Name;

        /// <summary>
        /// 親ボーン
        /// </summary>
        public BvhFrame Parent;

        /// <summary>
        /// 子ボーン
        /// </summary>
        public List<BvhFrame> Childs;

        /// <summary>
        /// Bvh骨名と紐づいているモデルのボーンリスト
        /// </summary>
        public List<PmxBone> bones;

        /// <summary>
        /// オフセット値
        /// </summary>
        public Vector3 Offset;

        /// <summary>
        /// 取り込みチャンネル
        /// </summary>
        public BvhChannelType[] Channels;

        /// <summary>
        /// 上半身骨チェックフラグ
        /// </summary>
        public Boolean IsChest;

        /// <summary>
        /// 足骨チェックフラグ
        /// </summary>
        public Boolean IsLeg;

        /// <summary>
        /// 足首骨チェックフラグ
        /// </summary>
        public Boolean IsFoot;

        /// <summary>
        /// IK計算除外対象の骨
        /// </summary>
        public Boolean IsRoot;

        /// <summary>
        /// BVH骨とIKの関連度
        /// </summary>
        public float rate = 1;

        /// <summary>
        /// 移動オフセット値
        /// </summary>
        public Vector3 MoveOffset = Vector3.Zero;

        /// <summary>
        /// 回転オフセット値
        /// </summary>
        public Quaternion RoteOffset = Quaternion.Identity;

        /// <summary>
        /// BVHファイルの回転オフセット値（計算調整前）
        /// </summary>
        public Quaternion OriginalRoteOffset = Quaternion.Identity;

        /// <summary>
        /// Builds a joint with no offset, no channels and empty child and bone lists. Channels
        /// stays null until assigned, so callers must set it before reading it. Linking to the
        /// parent's Childs list is left to the caller.
        /// </summary>
        public BvhFrame(string _name, BvhFrame _parent)
        {
            Parent = _parent;
            Childs = new List<BvhFrame>();
            Name = _name;
            bones = new List<PmxBone>();
            Offset = Vector3.Zero;
        }
    }

    class BvhMotionData
    {
        /// <summary>
        /// 移動量
        /// </summary>
        public Vector3 Move;

        /// <summary>
        /// 回転量
        /// </summary>
        public Quaternion Rote;

        /// <summary>
        /// 回転量の補差量
        /// </summary>
        public Quaternion RoteOffset;

        /// <summary>
        /// BVH骨データへの参照
        /// </summary>
        public BvhFrame Frame;

        /// <summary>
        /// RoteOffset is not set here and keeps the default all-zero quaternion rather than
        /// Identity, and Frame stays null. Use SetData when an offset is needed.
        /// </summary>
        public BvhMotionData(Vector3 _move, Quaternion _rote)
        {
            this.Move = _move;
            this.Rote = _rote;
        }

        /// <summary>
        /// Overwrites all three values but leaves Frame untouched, so one instance can be refilled
        /// for each frame of the same joint.
        /// </summary>
        public void SetData(Vector3 _move, Quaternion _rote, Quaternion _offset)
        {
            this.Move = _move;
            this.Rote = _rote;
            this.RoteOffset = _offset;
        }
    }

    /// <summary>
    /// Holds only a movement and a rotation, without the offset or joint reference of
    /// BvhMotionData.
    /// </summary>
    class BvhTempMotionData
    {
        public Vector3 Move;
        public Quaternion Rote;

        public BvhTempMotionData(Vector3 _move, Quaternion _rote)
        {
            this.Move = _move;
            this.Rote = _rote;
        }
    }
}
