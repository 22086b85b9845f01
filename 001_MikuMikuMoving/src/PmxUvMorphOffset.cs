/*
 * Reads one UV morph entry, a vertex index of vertexidxsize bytes followed by four floats. The
 * floats are kept in the inherited Value quaternion, and UV exposes them as a Vector4 in the same
 * X, Y, Z, W order.
 */
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxUvMorphOffset : PmxMorphOffset
    {
        /// <summary>
        /// Only Clone uses this constructor and then sets Index, Position and Value.
        /// </summary>
        private PmxUvMorphOffset()
        {
        }

        public PmxUvMorphOffset(Stream fs, int vertexidxsize)
        {
            byte[] mem = new byte[16];

            IndexConverter conv = PmxFile.GetUnsignedIndexConverter(vertexidxsize);

            // A short read returns early, leaving Index or Value at their defaults.
            if (fs.Read(mem, 0, vertexidxsize) < vertexidxsize)
            {
                return;
            }

            Index = conv(mem, 0);

            if (fs.Read(mem, 0, 16) < 16)
            {
                return;
            }

            Value = new Quaternion(System.BitConverter.ToSingle(mem, 0), System.BitConverter.ToSingle(mem, 4), System.BitConverter.ToSingle(mem, 8), System.BitConverter.ToSingle(mem, 12));
        }

        public override PmxMorphOffset Clone()
        {
            var clonemorphuvdata = new PmxUvMorphOffset()
            {
                Index = this.Index,
                Position = this.Position,
                Value = this.Value
            };

            return clonemorphuvdata;
        }

        public override Vector4 UV
        {
            get
            {
                return new Vector4(this.Value.X, this.Value.Y, this.Value.Z, this.Value.W);
            }
            protected set
            {
                this.Value = new Quaternion(value.X, value.Y, value.Z, value.W);
            }
        }
    }
}
