/*
 * Reads one bone morph entry from a PMX stream. The entry is a bone index of boneidxsize bytes,
 * followed by 28 bytes holding a translation vector and a rotation quaternion in x, y, z, w order.
 */
using System;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxBoneMorphOffset:PmxMorphOffset
    {
        private PmxBoneMorphOffset() { }

        public PmxBoneMorphOffset(Stream fs, int boneidxsize)
        {
            byte[] buf = new byte[28];
            IndexConverter ic = PmxFile.GetIndexConverter(boneidxsize);
            if (fs.Read(buf, 0, boneidxsize) < boneidxsize)
                return;
            Index = ic(buf, 0);

            if (fs.Read(buf, 0, 28) < 28)
                return;
            Position = new Vector3(BitConverter.ToSingle(buf, 0), BitConverter.ToSingle(buf, 4), BitConverter.ToSingle(buf, 8));
            Value = new Quaternion(BitConverter.ToSingle(buf, 12), BitConverter.ToSingle(buf, 16), BitConverter.ToSingle(buf, 20), BitConverter.ToSingle(buf, 24));
        }

        /// <summary>
        /// Copies Index, Position and Value into a new offset. All three are value types, so the
        /// copy shares no state with the source.
        /// </summary>
        public override PmxMorphOffset Clone()
        {
            return new PmxBoneMorphOffset()
            {
                Index = Index,
                Position = this.Position,
                Value = this.Value,
            };
        }

        public override Quaternion Rotation
        {
            get { return this.Value; }
            protected set { this.Value = value; }
        }
    }

}
