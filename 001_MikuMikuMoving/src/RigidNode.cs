/*
 * Builds a tree of rigid-body indices, in which each child remembers the joint index linking it to
 * its parent. A root created by the constructor has a null Parent and a JointIndex of 0. AddChild
 * links both directions, so the tree can be walked up or down.
 */
using System.Collections.Generic;

using MikuMikuMoving;

namespace MikuMikuMoving
{
	internal class RigidNode
    {
        public RigidNode Parent;
        public int JointIndex;
        public int RigidBodyIndex;
        public List<RigidNode> Childs;

        public RigidNode(int rigidbody)
        {
            RigidBodyIndex = rigidbody;
            Childs = new List<RigidNode>();
        }

        public RigidNode AddChild(int rigidbody, int joint)
        {
            var node = new RigidNode(rigidbody);
            node.JointIndex = joint;
            node.Parent = this;
            this.Childs.Add(node);
            return node;
        }

        /// <summary>
        /// The index is a position in Childs, not a rigid-body index, and the removed node's Parent
        /// is left as it was.
        /// </summary>
        public void RemoveChild(int index)
        {
            this.Childs.RemoveAt(index);
        }
    }
}
