/*
 * Captures a snapshot of a Bullet rigid body's accumulated force and torque, its angular and
 * linear velocities, and the interpolation copies of those velocities. Because these are SlimDX
 * Vector3 structs, the snapshot keeps its values while the body keeps simulating.
 */
using MikuMikuMoving;
using BulletSharp;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// RigidBodyのフォースをリセットするための保存用クラス
    /// </summary>
    internal struct RigidForces
    {
        public Vector3 TotalForce;
        public Vector3 TotalTorque;
        public Vector3 AngularVelocity;
        public Vector3 LinearVelocity;
        public Vector3 InterpolationAngularVelocity;
        public Vector3 InterpolationLinearVelocity;

        /// <summary>
        /// Reads the six values from the body at the moment of the call. Nothing is written back to
        /// the body here.
        /// </summary>
        public RigidForces(RigidBody rigid)
        {
            this.TotalForce = rigid.TotalForce;
            this.TotalTorque = rigid.TotalTorque;
            this.AngularVelocity = rigid.AngularVelocity;
            this.LinearVelocity = rigid.LinearVelocity;
            this.InterpolationAngularVelocity = rigid.InterpolationAngularVelocity;
            this.InterpolationLinearVelocity = rigid.InterpolationLinearVelocity;
        }
    }
}
