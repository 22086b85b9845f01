/*
 * Reads a physics joint linking two rigid bodies from PMD or PMX data. Both formats end with the
 * same 96-byte block of eight float vectors: position, rotation, the linear and angular limits,
 * and the linear and angular stiffness. A short read ends the constructor and leaves the later
 * fields at their defaults. Neither constructor fills Constraint, RigidDistance, JointRotate,
 * FrameInA or FrameInB.
 */
using System;
using System.Text;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxJoint
    {
        public string Name;
        public string EnglishName;
        public JointType Type;
        public BulletSharp.TypedConstraint Constraint;

        public int RigidA;
        public int RigidB;
        public float RigidDistance;

        public Vector3 Position, RotateRadian;
        public Vector3 LinearLowerLimit, LinearUpperLimit;
        public Vector3 AngularLowerLimit, AngularUpperLimit;

        public Vector3 LinearStiffness, AngularStiffness;
        public Matrix JointRotate;
        public Matrix FrameInA, FrameInB;

        /// <summary>
        /// pmd File Loader
        /// </summary>
        /// <param name="fs">stream</param>
        /// <param name="enc">encoding</param>
        public PmxJoint(Stream fs, Encoding enc)
        {
            byte[] buff = new byte[4 * 24];

            // The PMD record starts with 28 bytes: a fixed 20-byte name, then RigidA at offset 20
            // and RigidB at 24 as 32-bit values. This constructor sets neither EnglishName nor
            // Type.
            if (fs.Read(buff, 0, 28) < 28) { return; }

            Name = PmdFile.GetString(enc, buff, 0, 20);
            RigidA = BitConverter.ToInt32(buff, (20 + 0) * 1);
            RigidB = BitConverter.ToInt32(buff, (20 + 4) * 1);

            if (fs.Read(buff, 0, 4 * 24) < 4 * 24) { return; }

            // Offsets step by 12 per vector: 0 position, 12 rotation, 24 and 36 linear lower and
            // upper, 48 and 60 angular lower and upper, 72 linear stiffness, 84 angular stiffness.
            Position = new Vector3(BitConverter.ToSingle(buff, 0),
                BitConverter.ToSingle(buff, 4), BitConverter.ToSingle(buff, 8));
            RotateRadian = new Vector3(BitConverter.ToSingle(buff, 12),
                BitConverter.ToSingle(buff, 16), BitConverter.ToSingle(buff, 20));

            LinearLowerLimit = new Vector3(BitConverter.ToSingle(buff, 24),
                BitConverter.ToSingle(buff, 28), BitConverter.ToSingle(buff, 32));
            LinearUpperLimit = new Vector3(BitConverter.ToSingle(buff, 36),
                BitConverter.ToSingle(buff, 40), BitConverter.ToSingle(buff, 44));

            AngularLowerLimit = new Vector3(BitConverter.ToSingle(buff, 48),
                BitConverter.ToSingle(buff, 52), BitConverter.ToSingle(buff, 56));
            AngularUpperLimit = new Vector3(BitConverter.ToSingle(buff, 60),
                BitConverter.ToSingle(buff, 64), BitConverter.ToSingle(buff, 68));

            LinearStiffness = new Vector3(BitConverter.ToSingle(buff, 72),
                BitConverter.ToSingle(buff, 76), BitConverter.ToSingle(buff, 80));
            AngularStiffness = new Vector3(BitConverter.ToSingle(buff, 84),
                BitConverter.ToSingle(buff, 88), BitConverter.ToSingle(buff, 92));
        }
        public PmxJoint(Stream fs, Encoding enc, int rigididxsize)
        {
            // PMX order: both names, a type byte, two rigid body indices of rigididxsize bytes
            // each, then the same 96-byte block as PMD, which is also the largest read into this
            // buffer.
            byte[] buff = new byte[4 * 24];
            IndexConverter gfunc = PmxFile.GetIndexConverter(rigididxsize);

            Name = PmxFile.GetString(enc, fs);
            EnglishName = PmxFile.GetString(enc, fs);
            if (fs.Read(buff, 0, 1) < 1) { return; }
            // Type bytes 0 to 5 map to the six joint kinds; any other value falls back to
            // Spring6DOF, the same as 0.
            switch (buff[0])
            {
                case 0:
                    Type = JointType.Spring6DOF;
                    break;
                case 1:
                    Type = JointType.SixDOF;
                    break;
                case 2:
                    Type = JointType.P2P;
                    break;
                case 3:
                    Type = JointType.ConeTwist;
                    break;
                case 4:
                    Type = JointType.Slider;
                    break;
                case 5:
                    Type = JointType.Hinge;
                    break;
                default:
                    Type = JointType.Spring6DOF;
                    break;
            }
            // Each index is read on its own into the start of the buffer, so gfunc always decodes
            // from offset 0.
            if (fs.Read(buff, 0, rigididxsize) < rigididxsize) { return; }
            RigidA = gfunc(buff, 0);
            if (fs.Read(buff, 0, rigididxsize) < rigididxsize) { return; }
            RigidB = gfunc(buff, 0);

            if (fs.Read(buff, 0, 4 * 24) < 4 * 24) { return; }
            Position = new Vector3(BitConverter.ToSingle(buff, 0),
                BitConverter.ToSingle(buff, 4), BitConverter.ToSingle(buff, 8));
            RotateRadian = new Vector3(BitConverter.ToSingle(buff, 12),
                BitConverter.ToSingle(buff, 16), BitConverter.ToSingle(buff, 20));

            LinearLowerLimit = new Vector3(BitConverter.ToSingle(buff, 24),
                BitConverter.ToSingle(buff, 28), BitConverter.ToSingle(buff, 32));
            LinearUpperLimit = new Vector3(BitConverter.ToSingle(buff, 36),
                BitConverter.ToSingle(buff, 40), BitConverter.ToSingle(buff, 44));

            AngularLowerLimit = new Vector3(BitConverter.ToSingle(buff, 48),
                BitConverter.ToSingle(buff, 52), BitConverter.ToSingle(buff, 56));
            AngularUpperLimit = new Vector3(BitConverter.ToSingle(buff, 60),
                BitConverter.ToSingle(buff, 64), BitConverter.ToSingle(buff, 68));

            LinearStiffness = new Vector3(BitConverter.ToSingle(buff, 72),
                BitConverter.ToSingle(buff, 76), BitConverter.ToSingle(buff, 80));
            AngularStiffness = new Vector3(BitConverter.ToSingle(buff, 84),
                BitConverter.ToSingle(buff, 88), BitConverter.ToSingle(buff, 92));
        }
    }
}
