/*
 * Reads one vertex-morph entry, made of a vertex index and a position offset, from either a PMD or
 * a PMX stream. If the stream ends early, a constructor returns without assigning the fields it
 * had not yet read.
 */
using System;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxVertexMorphOffset : PmxMorphOffset
    {
        /// <summary>
        /// Used only by Clone, which fills in the fields itself.
        /// </summary>
        private PmxVertexMorphOffset()
        {
        }

        /// <summary>
        /// PMD skin vertex: uint index and three floats.
        /// </summary>
        public PmxVertexMorphOffset(Stream fs)
        {
            byte[] mem = new byte[16];
            if (fs.Read(mem, 0, 16) < 16)
            {
                return;
            }
            Index = (int)BitConverter.ToUInt32(mem, 0);
            Position = new Vector3(BitConverter.ToSingle(mem, 4), BitConverter.ToSingle(mem, 8), BitConverter.ToSingle(mem, 12));
        }

        public PmxVertexMorphOffset(Stream fs, int vertexidxsize)
        {
            byte[] mem = new byte[12];

            // Reads vertexidxsize bytes and turns them into an index with the unsigned converter
            // for that width. The same 12-byte buffer is then reused for the three floats.
            IndexConverter conv = PmxFile.GetUnsignedIndexConverter(vertexidxsize);

            if (fs.Read(mem, 0, vertexidxsize) < vertexidxsize)
            {
                return;
            }

            Index = conv(mem, 0);

            if (fs.Read(mem, 0, 12) < 12)
            {
                return;
            }

            Position = new Vector3(BitConverter.ToSingle(mem, 0), BitConverter.ToSingle(mem, 4), BitConverter.ToSingle(mem, 8));
        }

        /// <summary>
        /// Copies Index and Position into a new offset.
        /// </summary>
        public override PmxMorphOffset Clone()
        {
            return new PmxVertexMorphOffset()
            {
                Index = this.Index,
                Position = this.Position
            };
        }
    }
}
