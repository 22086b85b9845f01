/*
 * Reads an IK setting (target bone, loop count, angle limit and link list) from PMD or PMX data;
 * the link records follow the header and are each read by PmxIkLink.
 */
using System;
using System.IO;

namespace MikuMikuMoving
{
    class PmxIK
    {
        public int TargetBoneIndex;
        public int LoopCount;
        public float RestrictRadian;
        public PmxIkLink[] Links;
        public int IKListIndex;

        /// <summary>
        /// pmd file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        public PmxIK(Stream fs)
        {
            byte[] buffer = new byte[9];

            // PMD header layout: 16-bit target at 0, link count as one byte at 2, 16-bit loop
            // count at 3 and the angle float at 5, which is stored multiplied by four. A zero
            // count leaves Links null.
            if (fs.Read(buffer, 0, 9) < 9) { return; }
            TargetBoneIndex = BitConverter.ToInt16(buffer, 0);
            LoopCount = BitConverter.ToInt16(buffer, 3);
            RestrictRadian = BitConverter.ToSingle(buffer, 5) * 4.0f;
            int count = buffer[2];

            if (count > 0)
            {
                Links = new PmxIkLink[count];
                for (int i = 0; i < count; i++)
                {
                    Links[i] = new PmxIkLink(fs);
                }
            }
        }
        /// <summary>
        /// pmx file constructor
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="boneidxsize">bone index size</param>
        public PmxIK(Stream fs, int boneidxsize)
        {
            byte[] buffer = new byte[12];
            IndexConverter gfunc = PmxFile.GetIndexConverter(boneidxsize);

            if (fs.Read(buffer, 0, boneidxsize) < boneidxsize) { return; }
            TargetBoneIndex = gfunc(buffer, 0);

            if (fs.Read(buffer, 0, 12) < 12) { return; }
            LoopCount = BitConverter.ToInt32(buffer, 0);
            RestrictRadian = BitConverter.ToSingle(buffer, 4);
            int count = BitConverter.ToInt32(buffer, 8);
            // Negative counts, and on seekable streams counts that can't fit in the bytes left,
            // stop before allocating. Each link takes at least its index plus one flag byte, so a
            // count of 1000 with 2-byte indices needs 3000 bytes. The long cast keeps the product
            // from overflowing.
            if (count < 0) { return; }
            if (fs.CanSeek && (long)count * (boneidxsize + 1) > fs.Length - fs.Position) { return; }
            Links = new PmxIkLink[count];

            for (int i = 0; i < count; i++)
            {
                Links[i] = new PmxIkLink(fs, boneidxsize);
            }
        }
    }
}
