/*
 * Common base for morph offsets, with a target Index and Position. Rotation, UV and MorphRate
 * return identity or zero and ignore writes unless a subclass overrides them.
 */
using SlimDX;

namespace MikuMikuMoving
{
    abstract class PmxMorphOffset
    {
        protected Quaternion Value;
        protected bool BoolValue;

        public int Index { get; set; }
        public Vector3 Position { get; protected set; }
        public virtual Quaternion Rotation
        {
            get { return Quaternion.Identity; }
            protected set { }
        }
        public virtual Vector4 UV
        {
            get { return Vector4.Zero; }
            protected set { }
        }
        public virtual float MorphRate
        {
            get { return 0.0f; }
            protected set { } 
        }

        protected PmxMorphOffset()
        {
        }

        abstract public PmxMorphOffset Clone();
    }
}
