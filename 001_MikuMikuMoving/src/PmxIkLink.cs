/*
 * Reads one IK link, a bone index with optional rotation limits, from PMD or PMX data; PmxIK calls
 * it once per link record.
 */
using System;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxIkLink
    {
        public int LinkBoneIndex;
        public bool Restrict;
        public Vector3 Upper;
        public Vector3 Lower;
        /// <summary>
        /// pmd file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        public PmxIkLink(Stream fs)
        {
            byte[] buffer = new byte[2];

            // A PMD link is only a 16-bit bone index, so limits are always off and zero.
            if (fs.Read(buffer, 0, 2) < 2) { return; }
            LinkBoneIndex = BitConverter.ToInt16(buffer, 0);
            Restrict = false;
            Upper = Vector3.Zero;
            Lower = Vector3.Zero;
        }
        /// <summary>
        /// pmx file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="boneidxsize">bone index size</param>
        public PmxIkLink(Stream fs, int boneidxsize)
        {
            byte[] buffer = new byte[4 * 6];
            IndexConverter gfunc = PmxFile.GetIndexConverter(boneidxsize);

            if (fs.Read(buffer, 0, boneidxsize) < boneidxsize) { return; }
            LinkBoneIndex = gfunc(buffer, 0);

            if (fs.Read(buffer, 0, 1) < 1) { return; }
            // Only a flag byte of exactly 1 enables limits. When it is off, no limit bytes follow
            // and Lower and Upper stay zero.
            Restrict = buffer[0] == 1;

            if (Restrict == true)
            {
                // Lower comes first, then Upper, three floats each; the 24-byte buffer also fits
                // the index read before.
                if (fs.Read(buffer, 0, 4 * 6) < 4 * 6) { return; }
                Lower = new Vector3(BitConverter.ToSingle(buffer, 0),
                    BitConverter.ToSingle(buffer, 4), BitConverter.ToSingle(buffer, 8));
                Upper = new Vector3(BitConverter.ToSingle(buffer, 12),
                    BitConverter.ToSingle(buffer, 16), BitConverter.ToSingle(buffer, 20));
            }
        }
    }
}
