/*
 * Static helpers that pull Euler angles out of SlimDX rotation matrices or a quaternion, build a
 * rotation-only look-at matrix and strip translation. Each matrix extractor tests one element for
 * exactly ±1, where the middle angle is ±π/2. In that case it reports 0 for one of the other
 * angles and puts the remaining turn in the last. Otherwise it uses asin for the middle angle and
 * atan2 for the other two. The matrix extractors replace any NaN angle with 0, and
 * Camera.UpdateViewFromOculusRift uses GetThetaXYZ.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    class MatrixMath
    {
        const float RadiansOf90Degrees = (float)(Math.PI / 2);

        /// <summary>
        /// Only exact ±1 hit the special cases; a value such as 0.9999999 goes through Asin.
        /// </summary>
        public static float GetThetaX(Matrix mat)
        {
            float thetaX;
            if (mat.M32 == 1)
            {
                thetaX = RadiansOf90Degrees;
            }
            else if (mat.M32 == -1)
            {
                thetaX = -RadiansOf90Degrees;
            }
            else
            {
                // A rounding error that pushes M32 past ±1 makes Asin return NaN, which the next
                // check turns into 0.
                thetaX = (float)Math.Asin(mat.M32);
            }
            if (float.IsNaN(thetaX))
                thetaX = 0;
            return thetaX;
        }

        /// <summary>
        /// Returns 0 at M32 = ±1, leaving the whole turn to GetThetaZ; M31 = -1 and M33 = 0 give
        /// π/2.
        /// </summary>
        public static float GetThetaY(Matrix mat)
        {
            if (mat.M32 == 1)
            {
                return 0;
            }
            else if (mat.M32 == -1)
            {
                return 0;
            }
            var a = (float)Math.Atan2(-mat.M31, mat.M33);
            if (float.IsNaN(a))
                a = 0;
            return a;
        }

        public static float GetThetaZ(Matrix mat)
        {
            float a;
            if (mat.M32 == 1)
            {
                // With Y reported as 0, Z takes the whole turn left in the first column. For
                // example, M21 = -1 and M11 = 0 give -π/2.
                a = (float)Math.Atan2(mat.M21, mat.M11);
            }
            else if (mat.M32 == -1)
            {
                a = (float)Math.Atan2(mat.M21, mat.M11);
            }
            else
            {
                // Outside the lock, Z comes from the second column's top two entries; M12 = 0 and
                // M22 = 1 give 0.
                a = (float)Math.Atan2(-mat.M12, mat.M22);
            }
            if (float.IsNaN(a))
                a = 0;
            return a;
        }

        /// <summary>
        /// Signs are negated relative to GetThetaX/Y/Z: M32 = -1 gives X = +π/2 here where
        /// GetThetaX gives -π/2, and the lock case reads M13 instead of M21 for Z.
        /// </summary>
        public static void GetTheta(Matrix mat,out Vector3 radian)
        {
            if (mat.M32 == -1)
            {
                radian.X = RadiansOf90Degrees;
                radian.Y = 0;
                radian.Z = (float)Math.Atan2(mat.M13, mat.M11);
            }
            else if (mat.M32 == 1)
            {
                radian.X = -RadiansOf90Degrees;
                radian.Y = 0;
                radian.Z = -(float)Math.Atan2(mat.M13, mat.M11);
            }
            else
            {
                radian.X = -(float)Math.Asin(mat.M32);
                radian.Y = -(float)Math.Atan2(-mat.M31, mat.M33);
                radian.Z = -(float)Math.Atan2(-mat.M12, mat.M22);
            }
            if (float.IsNaN(radian.X))
                radian.X = 0;
            if (float.IsNaN(radian.Y))
                radian.Y = 0;
            if (float.IsNaN(radian.Z))
                radian.Z = 0;
        }

        /// <summary>
        /// Keyed on M13, whose asin is Y. At M13 = 1, Y is π/2, Z is 0 and X takes atan2(M21, M22);
        /// the identity matrix gives all three angles 0.
        /// </summary>
        public static void GetThetaXYZ(Matrix mat, out Vector3 radian)
        {
            if (mat.M13 == 1)
            {
                radian.X = (float)Math.Atan2(mat.M21, mat.M22);
                radian.Y = RadiansOf90Degrees;
                radian.Z = 0;
            }
            else if (mat.M13 == -1)
            {
                radian.X = -(float)Math.Atan2(mat.M21, mat.M22);
                radian.Y = -RadiansOf90Degrees;
                radian.Z = 0;
            }
            else
            {
                radian.Y = (float)Math.Asin(mat.M13);
                radian.X = (float)Math.Atan2(-mat.M23, mat.M33);
                radian.Z = (float)Math.Atan2(-mat.M12, mat.M11);
            }
            if (float.IsNaN(radian.X))
                radian.X = 0;
            if (float.IsNaN(radian.Y))
                radian.Y = 0;
            if (float.IsNaN(radian.Z))
                radian.Z = 0;
        }
        /// <summary>
        /// モデルのクォータニオン回転の変換
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        public static Vector3 GetThetaYXZ(Quaternion q)
        {
            // The five quaternion expressions feed threeaxisrot, which returns atan2(r31, r32),
            // asin(r21) and atan2(r11, r12) in that order. A turn about X with w = cos(a/2) and x
            // = sin(a/2) makes r21 = sin a with zero numerators elsewhere, so for |a| < π/2 the
            // result is (0, a, 0).
            var a = threeaxisrot(
              2 * (q.X * q.Z + q.W * q.Y),
              q.W * q.W - q.X * q.X - q.Y * q.Y + q.Z * q.Z,
              -2 * (q.Y * q.Z - q.W * q.X),
              2 * (q.X * q.Y + q.W * q.Z),
              q.W * q.W - q.X * q.X + q.Y * q.Y - q.Z * q.Z);
            return new Vector3((float)a[0], (float)a[1], (float)a[2]);

        }

        /// <summary>
        /// Keyed on M31, with Y = asin(-M31); at M31 = 1, Y is -π/2, X takes atan2(-M23, M22) and Z
        /// is 0.
        /// </summary>
        public static void GetThetaZYX(Matrix mat, out Vector3 radian)
        {
            if (mat.M31 == 1)
            {
                radian.X = (float)Math.Atan2(-mat.M23, mat.M22);
                radian.Y = -RadiansOf90Degrees;
                radian.Z = 0;
            }
            else if (mat.M31 == -1)
            {
                radian.X = -(float)Math.Atan2(-mat.M23, mat.M22);
                radian.Y = RadiansOf90Degrees;
                radian.Z = 0;
            }
            else
            {
                radian.Y = (float)Math.Asin(-mat.M31);
                radian.Z = (float)Math.Atan2(mat.M21, mat.M11);
                radian.X = (float)Math.Atan2(mat.M32, mat.M33);
            }
            if (float.IsNaN(radian.X))
                radian.X = 0;
            if (float.IsNaN(radian.Y))
                radian.Y = 0;
            if (float.IsNaN(radian.Z))
                radian.Z = 0;
        }

        /// <summary>
        /// The rows hold the side, up and forward axes with no translation, so the result carries
        /// only orientation; forward is lookat - position, normalized. When the side axis compares
        /// equal to zero, fixed axes (0, 0, -1) and (1, 0, 0) are used and forward is left as it
        /// is. Otherwise up is re-derived so the three axes are mutually perpendicular.
        /// </summary>
        internal static Matrix LookAtMatrix(Vector3 position, Vector3 lookat, Vector3 up)
        {
            Matrix ev;
            Vector3 xaxis, yaxis;
            var zaxis = Vector3.Normalize(lookat - position);
            yaxis = Vector3.Normalize(up);
            xaxis = Vector3.Normalize(Vector3.Cross(yaxis, zaxis));
            if (xaxis == Vector3.Zero)
            {
                xaxis = new Vector3(0, 0, -1);
                yaxis = new Vector3(1, 0, 0);
            }
            else
            {
                yaxis = Vector3.Normalize(Vector3.Cross(zaxis, xaxis));
            }
            ev.M11 = xaxis.X;
            ev.M12 = xaxis.Y;
            ev.M13 = xaxis.Z;
            ev.M14 = 0.0f;
            ev.M21 = yaxis.X;
            ev.M22 = yaxis.Y;
            ev.M23 = yaxis.Z;
            ev.M24 = 0.0f;
            ev.M31 = zaxis.X;
            ev.M32 = zaxis.Y;
            ev.M33 = zaxis.Z;
            ev.M34 = 0.0f;
            ev.M41 = 0; ev.M42 = 0; ev.M43 = 0; ev.M44 = 1;
            return ev;
        }

        internal static Matrix GetRotateMatrix(Matrix matrix)
        {
            // Matrix is a struct passed by value, so zeroing M41–M43 strips translation from the
            // returned copy only, while rotation and scale stay.
            matrix.M41 = matrix.M42 = matrix.M43 = 0;
            return matrix;
        }
        /// <summary>
        /// Returns atan2(r11, r12), acos(r21) and atan2(r31, r32); acos keeps the middle angle
        /// within [0, π].
        /// </summary>
        static double[] twoaxisrot(double r11, double
            r12, double r21, double r31, double r32)
        {
            double[] res = new double[3];
            res[0] = Math.Atan2(r11, r12);
            res[1] = Math.Acos(r21);
            res[2] = Math.Atan2(r31, r32);
            return res;
        }
        // third method
        // well suited to extracting Euler angles from a
        // rotation matrix, where y-axis rotation is in the
        // range [-pi/2, pi/2]
        // returns your Euler angles, in the range [-pi, pi]
        static double[] threeaxisrot(double r11, double r12, double r21, double
                       r31, double r32)
        {
            double[] res = new double[3];
            res[0] = Math.Atan2(r31, r32);
            res[1] = Math.Asin(r21);
            res[2] = Math.Atan2(r11, r12);
            return res;
        }
    }
}
