/*
 * Reads a group morph entry from PMX data: the index of another morph and a weight, with the
 * weight kept in the X part of the inherited Value quaternion.
 */
using System.IO;
using System;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxGroupMorphOffset : PmxMorphOffset
    {
        #region Property
        /// <summary>
        /// Maps the rate onto Value.X, so Clone, which copies Value whole, carries the rate with
        /// it.
        /// </summary>
        public override float MorphRate
        {
            get
            {
                return (Value.X);
            }
            protected set
            {
                Value.X = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// only make "clone" method
        /// </summary>
        PmxGroupMorphOffset()
        {

        }
        /// <summary>
        /// pmx file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="morphidxsize">index size</param>
        public PmxGroupMorphOffset(Stream fs, int morphidxsize)
        {
            byte[] buffer = new byte[4];
            IndexConverter gfunc = PmxFile.GetIndexConverter(morphidxsize);

            // A short read returns at once and leaves Index and Value at their defaults; the
            // 4-byte buffer fits index sizes up to four.
            if (fs.Read(buffer, 0, morphidxsize) < morphidxsize) { return; }
            Index = gfunc(buffer, 0);

            if (fs.Read(buffer, 0, 4) < 4) { return; }
            Value = new Quaternion(BitConverter.ToSingle(buffer, 0), 0.0f, 0.0f, 0.0f);
        }
        #endregion

        #region Method
        public override PmxMorphOffset Clone()
        {
            PmxGroupMorphOffset result = new PmxGroupMorphOffset();
            result.Index = Index;
            result.Position = Position;
            result.Value = Value;
            return (result);
        }
        #endregion
    }
}
