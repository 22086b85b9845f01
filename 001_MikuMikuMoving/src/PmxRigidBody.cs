/*
 * Describes one physics rigid body and reads it from one of two binary layouts. One is a fixed
 * 83-byte record; the other is two length-read strings, a bone index of boneidxsize bytes and 61
 * fixed bytes. Both derive Angular and InitialTransformMatrix from the stored angles and the
 * bone-relative RelatedPosition, then set BoneLocalPosition to that matrix's inverse. The impulse
 * fields form a separate per-body accumulator that InitilImpulseValue clears and IsZeroImpulse
 * tests.
 */
using System.Text;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxRigidBody
    {
        public string Name;
        public string EnglishName;
        public int RelatedBoneIndex;
        public bool NoRelatedBone;
        public int Group;
        public ushort NonCollisionGroupFlags;
        public RigidFigureType FigureType;
        public Vector3 Size;
        public Vector3 Position;
        public Vector3 RelatedPosition;
        public Quaternion Angular;
        public Matrix InitialTransformMatrix;
        public Matrix BoneLocalPosition;
        public float Mass;
        public float LinearDamping;
        public float AngularDamping;
        public float HitFraction;
        public float Friction;
        public DynamicsType DynamicsType;

        public bool ClearForceFlag;

        public Vector3 LocalVelocityImpulse;
        public Vector3 GlobalVelocityImpulse;
        public Vector3 LocalTorqueImpulse;
        public Vector3 GlobalTorqueImpulse;

        public bool StaticBoneRoot = false;

        /// <summary>
        /// Reads the 83-byte layout: a 20-byte name, a 16-bit bone index at 20, a group byte at 22,
        /// 16-bit flags at 23 and a shape byte at 25. Floats follow for size, position, angles,
        /// mass, two dampings, hit fraction and friction, then the dynamics byte at 82. A short
        /// read returns with every field at its default.
        /// </summary>
        public PmxRigidBody(Stream fs, Encoding enc)
        {
            var mem = new byte[83];

            if (fs.Read(mem, 0, 83) < 83)
            {
                return;
            }

            Name = PmdFile.GetString(enc, mem, 0, 20);
            RelatedBoneIndex = System.BitConverter.ToInt16(mem, 20);
            Group = mem[22];
            NonCollisionGroupFlags = System.BitConverter.ToUInt16(mem, 23);
            // An unknown shape byte leaves FigureType at its default, and the same holds for the
            // dynamics byte below.
            switch (mem[25])
            {
                case 0:
                    FigureType = RigidFigureType.Sphere;
                    break;
                case 1:
                    FigureType = RigidFigureType.Box;
                    break;
                case 2:
                    FigureType = RigidFigureType.Capsule;
                    break;
            }
            Size = new Vector3(System.BitConverter.ToSingle(mem, 26), System.BitConverter.ToSingle(mem, 30), System.BitConverter.ToSingle(mem, 34));
            // This layout's position is used directly as RelatedPosition with no bone subtraction,
            // and Position stays zero.
            RelatedPosition = new Vector3(System.BitConverter.ToSingle(mem, 38), System.BitConverter.ToSingle(mem, 42), System.BitConverter.ToSingle(mem, 46));
            var angular = new Vector3(System.BitConverter.ToSingle(mem, 50), System.BitConverter.ToSingle(mem, 54), System.BitConverter.ToSingle(mem, 58));
            // Angles are stored as X, Y, Z but passed as yaw Y, pitch X, roll Z, so the Y angle is
            // yaw, X is pitch and Z is roll.
            Angular = Quaternion.RotationYawPitchRoll(angular.Y, angular.X, angular.Z);
            // With SlimDX's row-vector matrices, R * T rotates first and then translates by
            // RelatedPosition; BoneLocalPosition undoes both steps.
            InitialTransformMatrix = Matrix.RotationYawPitchRoll(angular.Y, angular.X, angular.Z) * Matrix.Translation(RelatedPosition);
            BoneLocalPosition = Matrix.Invert(InitialTransformMatrix);
            Mass = System.BitConverter.ToSingle(mem, 62);
            LinearDamping = System.BitConverter.ToSingle(mem, 66);
            AngularDamping = System.BitConverter.ToSingle(mem, 70);
            HitFraction = System.BitConverter.ToSingle(mem, 74);
            Friction = System.BitConverter.ToSingle(mem, 78);
            switch (mem[82])
            {
                case 0:
                    DynamicsType = DynamicsType.Static;
                    break;
                case 1:
                    DynamicsType = DynamicsType.Dynamic;
                    break;
                case 2:
                    DynamicsType = DynamicsType.StaticDynamic;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the layout with a variable-width bone index. bones and rootBoneIndex are needed to
        /// turn the stored Position into one relative to a bone.
        /// </summary>
        public PmxRigidBody(Stream fs, Encoding enc, int boneidxsize, PmxBone[] bones, int rootBoneIndex)
        {
            var mem = new byte[61];

            Name = PmxFile.GetString(enc, fs);

            EnglishName = PmxFile.GetString(enc, fs);

            var boneidxconv = PmxFile.GetIndexConverter(boneidxsize);
            if (fs.Read(mem, 0, boneidxsize) < boneidxsize)
            {
                return;
            }
            RelatedBoneIndex = boneidxconv(mem, 0);

            if (fs.Read(mem, 0, 61) < 61)
            {
                return;
            }

            Group = mem[0];
            NonCollisionGroupFlags = System.BitConverter.ToUInt16(mem, 1);
            switch (mem[3])
            {
                case 0:
                    FigureType = RigidFigureType.Sphere;
                    break;
                case 1:
                    FigureType = RigidFigureType.Box;
                    break;
                case 2:
                    FigureType = RigidFigureType.Capsule;
                    break;
            }
            Size = new Vector3(System.BitConverter.ToSingle(mem, 4), System.BitConverter.ToSingle(mem, 8), System.BitConverter.ToSingle(mem, 12));
            Position = new Vector3(System.BitConverter.ToSingle(mem, 16), System.BitConverter.ToSingle(mem, 20), System.BitConverter.ToSingle(mem, 24));
            var angular = new Vector3(System.BitConverter.ToSingle(mem, 28), System.BitConverter.ToSingle(mem, 32), System.BitConverter.ToSingle(mem, 36));

            // NaN angles become 0, so they cannot spread into Angular or either matrix.
            if (float.IsNaN(angular.X)) angular.X = 0.0f;
            if (float.IsNaN(angular.Y)) angular.Y = 0.0f;
            if (float.IsNaN(angular.Z)) angular.Z = 0.0f;

            Angular = Quaternion.RotationYawPitchRoll(angular.Y, angular.X, angular.Z);

            // A negative index measures from the root bone instead. For example, a Position of (0,
            // 10, 0) with the bone at (0, 8, 0) gives a RelatedPosition of (0, 2, 0).
            if (RelatedBoneIndex >= 0)
            {
                RelatedPosition = Position - bones[RelatedBoneIndex].Position;
            }
            else
            {
                RelatedPosition = Position - bones[rootBoneIndex].Position;
            }

            InitialTransformMatrix = Matrix.RotationYawPitchRoll(angular.Y, angular.X, angular.Z) * Matrix.Translation(RelatedPosition);
            BoneLocalPosition = Matrix.Invert(InitialTransformMatrix);
            Mass = System.BitConverter.ToSingle(mem, 40);
            LinearDamping = System.BitConverter.ToSingle(mem, 44);
            AngularDamping = System.BitConverter.ToSingle(mem, 48);
            HitFraction = System.BitConverter.ToSingle(mem, 52);
            Friction = System.BitConverter.ToSingle(mem, 56);
            switch (mem[60])
            {
                case 0:
                    DynamicsType = DynamicsType.Static;
                    break;
                case 1:
                    DynamicsType = DynamicsType.Dynamic;
                    break;
                case 2:
                    DynamicsType = DynamicsType.StaticDynamic;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the flag and all four impulse vectors, which makes IsZeroImpulse return true
        /// again.
        /// </summary>
        public void InitilImpulseValue()
        {
            ClearForceFlag = false;
            LocalVelocityImpulse = Vector3.Zero;
            GlobalVelocityImpulse = Vector3.Zero;
            LocalTorqueImpulse = Vector3.Zero;
            GlobalTorqueImpulse = Vector3.Zero;
        }

        /// <summary>
        /// Uses exact equality, so any non-zero component, however small, counts as an impulse.
        /// </summary>
        public bool IsZeroImpulse()
        {
            return (LocalVelocityImpulse == Vector3.Zero && GlobalVelocityImpulse == Vector3.Zero && LocalTorqueImpulse == Vector3.Zero && GlobalTorqueImpulse == Vector3.Zero);
        }
    }
}
