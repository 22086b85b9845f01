/*
 * Holds each bone's runtime pose state and links frames into a first-child/next-sibling tree, so
 * that matrices can be pushed from each parent down to its descendants. A frame's CombinedMatrix
 * holds its local transform first. UpdateMatrix or UpdatePhysicalMatrix then multiplies in the
 * parent's matrix and recurses. Every assignment through CombinedMatrix also moves Position to the
 * bone's rest position transformed by the new matrix. PmxFrameTreeNode keeps a second tree over
 * the same frames with parent links, and its Search tells whether a frame is an ancestor of a
 * node.
 */
using System;
using SlimDX;
using System.Collections.Generic;
using System.Linq;

namespace MikuMikuMoving
{
    class PmxFrame
    {
        public Quaternion LocalQuaternion = Quaternion.Identity;
        public int RelatedRigidBody = -1;
        public bool PhysicsBone;
        public Matrix DynamicStaticMatrix;

        public string BoneName => Bone.Name;
        public Quaternion UserRotation { get; set; }
        public Quaternion UserAbsoluteRotation { get; set; }
        public Vector3 UserXYZ { get; set; }
        public Quaternion MorphRotation { get; set; }
        public Vector3 MorphXYZ { get; set; }
        public float BoneScale { get; set; }

        public Quaternion InherehRotation { get; set; }
        public Vector3 InhereXYZ { get; set; }
        public bool EnablePhysics { get; set; }
        public Vector3 DynamicStaticXYZ { get; set; }

        public Matrix IKmat { get; set; }
        public Matrix IKmat_local { get; set; }
        public Quaternion I_LocalRotate { get; set; }
        public Quaternion I_Rotate { get; set; }
        public int BoneHierarchy { get; set; }

        private Matrix combinedMatrix;
        /// <summary>
        /// The setter is what keeps Position in step with the matrix; writing combinedMatrix
        /// directly, as the constructor does, leaves Position unchanged.
        /// </summary>
        public Matrix CombinedMatrix
        {
            get => combinedMatrix;
            set
            {
                combinedMatrix = value;
                Position = Vector3.TransformCoordinate(Bone.Position, combinedMatrix);
            }
        }

        public PmxFrame(PmxBone _bone)
        {
            Bone = _bone;
            RotationMatrix = Matrix.Identity;
            combinedMatrix = Matrix.Identity;
            DynamicStaticMatrix = Matrix.Identity;

            MorphRotation = Quaternion.Identity;
            UserRotation = Quaternion.Identity;

            InherehRotation = Quaternion.Identity;
            InhereXYZ = Vector3.Zero;
            BoneScale = 1.0f;

            EnablePhysics = true;

            IKmat = Matrix.Identity;
            IKmat_local = Matrix.Identity;

            mat_normal = Matrix.Identity;
            IKQuat = Quaternion.Identity;
            IKCombinedMatrix = Matrix.Identity;
        }

        /// <summary>
        /// Clears only the user and inherited offsets and turns physics back on; MorphRotation,
        /// BoneScale and all matrices keep their values.
        /// </summary>
        public void InitFrameMatrix()
        {
            UserRotation = Quaternion.Identity;
            UserXYZ = Vector3.Zero;

            InherehRotation = Quaternion.Identity;
            InhereXYZ = Vector3.Zero;

            EnablePhysics = true;
        }

        /// <summary>
        /// CombinedMatrix must hold the local transform when this runs, because the parent matrix
        /// is multiplied onto whatever is there; a second call without a reset applies the parent
        /// twice. Siblings share this frame's parent and get the same matrix, while the first child
        /// gets the new combined one, so one call on the root covers the tree.
        /// </summary>
        public void UpdateMatrix(Matrix matrix)
        {
            CombinedMatrix *= matrix;
            if (Sibling != null) { Sibling.UpdateMatrix(matrix); }
            if (FirstChild != null) { FirstChild.UpdateMatrix(combinedMatrix); }
        }

        public void UpdatePhysicalMatrix(Matrix matrix)
        {
            // The physics offset goes before the parent matrix, and this frame's resulting
            // combined matrix is passed on to the children.
            CombinedMatrix *= DynamicStaticMatrix * matrix;
            if (Sibling != null) { Sibling.UpdatePhysicalMatrix(matrix); }
            if (FirstChild != null) { FirstChild.UpdatePhysicalMatrix(combinedMatrix); }
        }

        /// <summary>
        /// Accumulates rather than replaces: the offset is added and the rotation is composed onto
        /// the current user values, so InitFrameMatrix must run first to start from rest.
        /// </summary>
        public void SetUserMotion(Quaternion rotate, Vector3 xyz)
        {
            UserXYZ += xyz;
            UserRotation *= rotate;
        }

        /// <summary>
        /// A new child goes to the end of FirstChild's sibling chain; ParentFrame is not set here.
        /// </summary>
        public void AddChild(PmxFrame child)
        {
            if (FirstChild == null)
            {
                FirstChild = child;
            }
            else
            {
                FirstChild.AddSibling(child);
            }
        }

        public void AddSibling(PmxFrame sibling)
        {
            if (Sibling == null)
            {
                Sibling = sibling;
            }
            else
            {
                PmxFrame Work = Sibling;
                while (Work.Sibling != null)
                {
                    Work = Work.Sibling;
                }
                Work.Sibling = sibling;
            }
        }

        public PmxFrame Sibling;
        public PmxFrame FirstChild;
        public SlimDX.Matrix mat_normal;
        public SlimDX.Quaternion IKQuat;
        public PmxBone Bone;
        public bool IKFlag;
        public PmxFrame ParentFrame;
        public Vector3 Position;
        public Matrix ParentMatrix;
        public Matrix RotationMatrix;
        public Vector3 Move;
        public Matrix ParentRotationMatrix;
        public Matrix IKCombinedMatrix;
        public override string ToString()
        {
            return (BoneName);
        }
    }

    class PmxFrameTreeNode
    {
        #region Property
        public PmxFrameTreeNode Parent
        {
            get;
            protected set;
        }
        public PmxFrameTreeNode FirstChild
        {
            get;
            protected set;
        }
        public PmxFrameTreeNode Sibling
        {
            get;
            set;
        }
        public PmxFrame Frame
        {
            get;
            protected set;
        }
        #endregion

        #region Constructor
        public PmxFrameTreeNode(PmxFrame _frame)
        {
            this.Frame = _frame;
        }
        #endregion

        #region Method
        /// <summary>
        /// Appends node at the end of the child list and makes this node its parent; node's own
        /// Sibling is not cleared, so anything already chained after it comes along.
        /// </summary>
        public void AddChild(PmxFrameTreeNode node)
        {
            if (FirstChild == null)
            {
                node.Parent = this;
                FirstChild = node;
            }
            else
            {
                PmxFrameTreeNode work = FirstChild;
                while (work.Sibling != null)
                {
                    work = work.Sibling;
                }
                work.Sibling = node;
                node.Parent = this;
            }
        }

        /// <summary>
        /// Returns true only if a strict ancestor holds _frame; this node's own frame is not
        /// checked. It stops with false at the root, on returning to this node, or on meeting a
        /// bone index already seen, which ends a looping parent chain. Example: for the chain C to
        /// B to A, C.Search(A.Frame) checks B, then A, and returns true.
        /// </summary>
        public bool Search(PmxFrame _frame)
        {
            PmxFrameTreeNode work = this;
            Dictionary<int, bool> history = new Dictionary<int, bool>();

            while (work.Parent != null && (work.Parent != this))
            {
                if (work.Parent.Frame == _frame)
                {
                    return (true);
                }
                if (history.ContainsKey(work.Parent.Frame.Bone.Index))
                {
                    return (false);
                }

                work = work.Parent;
                history.Add(work.Frame.Bone.Index, true);
            }

            return (false);
        }
        #endregion
    }
}
