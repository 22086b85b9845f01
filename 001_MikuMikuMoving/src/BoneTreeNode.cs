/*
 * A tree-list node that carries one bone, one morph, or only a label. Name holds its display text
 * and ImageIndex selects its icon.
 */
using DevExpress.XtraTreeList.Nodes;

namespace MikuMikuMoving
{
    class BoneTreeNode : TreeListNode
    {
        #region member and properity

        //　表示名
        public string Name { get; set; }

        //　ボーン
        public PmxBone Bone;

        //　モーフ
        public PmxMorph Morph;

        //　プロパティノードかどうか
        public bool Property;


        #endregion//member and properity


        /// <summary>
        /// A bone node takes its text from the bone's DisplayName and leaves Morph null, so callers
        /// can tell which of Bone or Morph is set.
        /// </summary>
        public BoneTreeNode(int id, TreeListNodes owner, PmxBone _bone, int _imageid)
            : base(id, owner)
        {
            this.Bone = _bone;
            this.Morph = null;
            this.Name = _bone.DisplayName;
            this.ImageIndex =_imageid;
        }

        public BoneTreeNode(int id, TreeListNodes owner, PmxMorph _morph, int _imageid)
            : base(id, owner)
        {
            this.Bone = null;
            this.Morph = _morph;
            this.Name = _morph.DisplayName;
            this.ImageIndex = _imageid;
        }

        /// <summary>
        /// Neither Bone nor Morph is set, so only Name identifies this node.
        /// </summary>
        public BoneTreeNode(int id, TreeListNodes owner, string _text,int _imageid)
            : base(id, owner)
        {
            this.Bone = null;
            this.Morph = null;
            this.Name = _text;
            this.ImageIndex = _imageid;
        }

        /// <summary>
        /// Only this overload sets Property; the other constructors leave it at its default of
        /// false.
        /// </summary>
        public BoneTreeNode(int id, TreeListNodes owner, string _text, bool property, int _imageid)
            : base(id, owner)
        {
            this.Bone = null;
            this.Morph = null;
            this.Name = _text;
            this.ImageIndex = _imageid;
            this.Property = property;
        }
    }
}
