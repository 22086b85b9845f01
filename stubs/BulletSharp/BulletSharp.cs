// Stand-in for BulletSharp: a plain physics stand-in. Worlds, shapes, bodies and constraints keep what they are given;
// stepping leaves every body at the transform its motion state gives it (kinematic); the debug drawer draws nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;

namespace BulletSharp
{
	public enum ActivationState { ActiveTag = 1, IslandSleeping = 2, WantsDeactivation = 3, DisableDeactivation = 4, DisableSimulation = 5 }

	[Flags]
	public enum CollisionFlags { None = 0, StaticObject = 1, KinematicObject = 2, NoContactResponse = 4, CustomMaterialCallback = 8, CharacterObject = 16, DisableVisualizeObject = 32 }

	[Flags]
	public enum CollisionFilterGroups { None = 0, DefaultFilter = 1, StaticFilter = 2, KinematicFilter = 4, DebrisFilter = 8, SensorTrigger = 16, CharacterFilter = 32, AllFilter = -1 }

	[Flags]
	public enum DebugDrawModes { None = 0, DrawWireframe = 1, DrawAabb = 2, DrawFeaturesText = 4, DrawContactPoints = 8, DrawConstraints = 2048, DrawConstraintLimits = 4096 }

	public interface IDebugDraw
	{
		DebugDrawModes DebugMode { get; set; }
		void DrawLine(ref Vector3 from, ref Vector3 to, Color color);
		void Draw3dText(ref Vector3 location, string textString);
		void ReportErrorWarning(string warningString);
	}

	public abstract class DebugDraw : IDebugDraw, IDisposable
	{
		public abstract DebugDrawModes DebugMode { get; set; }
		public abstract void DrawLine(ref Vector3 from, ref Vector3 to, Color color);
		public abstract void Draw3dText(ref Vector3 location, string textString);
		public abstract void ReportErrorWarning(string warningString);
		public virtual void Dispose() { }
	}

	public abstract class Disposable : IDisposable
	{
		public bool IsDisposed { get; private set; }
		/// <summary>
		/// This only sets the flag here; BulletSharp's Dispose frees the native Bullet object
		/// behind the wrapper.
		/// </summary>
		public virtual void Dispose() { IsDisposed = true; }
	}

	public abstract class MotionState : Disposable
	{
		public abstract Matrix WorldTransform { get; set; }
	}

	public class DefaultMotionState : MotionState
	{
		public DefaultMotionState() : this(Matrix.Identity) { }
		public DefaultMotionState(Matrix startTrans) { WorldTransform = startTrans; }
		public override Matrix WorldTransform { get; set; }
	}

	public abstract class CollisionShape : Disposable
	{
		public float Margin { get; set; } = 0.04f;

		// Inertia of the shape's bounding box, as the engine computes it for boxes and capsules.
		protected static Vector3 BoxInertia(float mass, Vector3 half)
		{
			float x = 4 * half.X * half.X, y = 4 * half.Y * half.Y, z = 4 * half.Z * half.Z;
			return new Vector3(mass / 12 * (y + z), mass / 12 * (x + z), mass / 12 * (x + y));
		}

		public virtual void CalculateLocalInertia(float mass, out Vector3 inertia) { inertia = Vector3.Zero; }
	}

	public class BoxShape : CollisionShape
	{
		public Vector3 HalfExtentsWithoutMargin { get; }
		public BoxShape(Vector3 boxHalfExtents) { HalfExtentsWithoutMargin = boxHalfExtents; }
		public BoxShape(float boxHalfExtentsX, float boxHalfExtentsY, float boxHalfExtentsZ) : this(new Vector3(boxHalfExtentsX, boxHalfExtentsY, boxHalfExtentsZ)) { }
		/// <summary>
		/// This uses the half extents without margin; Bullet's box adds the margin first, so the
		/// inertia here comes out slightly smaller.
		/// </summary>
		public override void CalculateLocalInertia(float mass, out Vector3 inertia) { inertia = BoxInertia(mass, HalfExtentsWithoutMargin); }
	}

	public class SphereShape : CollisionShape
	{
		public float Radius { get; }
		public SphereShape(float radius) { Radius = radius; }
		public override void CalculateLocalInertia(float mass, out Vector3 inertia) { float i = 0.4f * mass * Radius * Radius; inertia = new Vector3(i, i, i); }
	}

	public class CapsuleShape : CollisionShape
	{
		public float Radius { get; }
		public float HalfHeight { get; }
		public CapsuleShape(float radius, float height) { Radius = radius; HalfHeight = height / 2; }
		public override void CalculateLocalInertia(float mass, out Vector3 inertia) { inertia = BoxInertia(mass, new Vector3(Radius, Radius + HalfHeight, Radius)); }
	}

	public class StaticPlaneShape : CollisionShape
	{
		public Vector3 PlaneNormal { get; }
		public float PlaneConstant { get; }
		public StaticPlaneShape(Vector3 planeNormal, float planeConstant) { PlaneNormal = planeNormal; PlaneConstant = planeConstant; }
	}

	public abstract class CollisionConfiguration : Disposable { }
	public class DefaultCollisionConstructionInfo { }
	public class DefaultCollisionConfiguration : CollisionConfiguration
	{
		public DefaultCollisionConfiguration() { }
		public DefaultCollisionConfiguration(DefaultCollisionConstructionInfo constructionInfo) { }
	}

	public abstract class Dispatcher : Disposable { }
	public class CollisionDispatcher : Dispatcher
	{
		public CollisionConfiguration CollisionConfiguration { get; }
		public CollisionDispatcher(CollisionConfiguration collisionConfiguration) { CollisionConfiguration = collisionConfiguration; }
	}

	public abstract class BroadphaseInterface : Disposable
	{
		public virtual void ResetPool(Dispatcher dispatcher) { }
	}
	public class DbvtBroadphase : BroadphaseInterface { }

	public abstract class ConstraintSolver : Disposable
	{
		public virtual void Reset() { }
	}
	public class SequentialImpulseConstraintSolver : ConstraintSolver
	{
		public uint RandSeed { get; set; }
		public override void Reset() { RandSeed = 0; }
	}

	public class CollisionObject : Disposable
	{
		public virtual Matrix WorldTransform { get; set; } = Matrix.Identity;
		public CollisionShape CollisionShape { get; protected set; }
		public CollisionFlags CollisionFlags { get; set; }
		public ActivationState ActivationState { get; set; } = ActivationState.ActiveTag;
		public float Friction { get; set; }
		public float Restitution { get; set; }
		public void Activate(bool forceActivation = false)
		{
			// This tests the activation state where Bullet tests the static and kinematic flags,
			// and forceActivation here also lifts DisableDeactivation and DisableSimulation, which
			// Bullet's Activate keeps.
			if (forceActivation || ActivationState != ActivationState.DisableDeactivation && ActivationState != ActivationState.DisableSimulation)
				ActivationState = ActivationState.ActiveTag;
		}
	}

	public class RigidBodyConstructionInfo : IDisposable
	{
		public float Mass { get; set; }
		public MotionState MotionState { get; set; }
		public CollisionShape CollisionShape { get; set; }
		public Vector3 LocalInertia { get; set; }
		public bool AdditionalDamping { get; set; }
		public float Friction { get; set; } = 0.5f;
		public float LinearDamping { get; set; }
		public float AngularDamping { get; set; }
		public float Restitution { get; set; }

		public RigidBodyConstructionInfo(float mass, MotionState motionState, CollisionShape collisionShape) : this(mass, motionState, collisionShape, Vector3.Zero) { }
		public RigidBodyConstructionInfo(float mass, MotionState motionState, CollisionShape collisionShape, Vector3 localInertia)
		{
			Mass = mass;
			MotionState = motionState;
			CollisionShape = collisionShape;
			LocalInertia = localInertia;
		}
		public void Dispose() { }
	}

	public class RigidBody : CollisionObject
	{
		private readonly float inverseMass;
		private Vector3 invInertiaLocal;

		public MotionState MotionState { get; set; }
		public Vector3 LinearVelocity { get; set; }
		public Vector3 AngularVelocity { get; set; }
		public Vector3 InterpolationLinearVelocity { get; set; }
		public Vector3 InterpolationAngularVelocity { get; set; }
		public Vector3 TotalForce { get; private set; }
		public Vector3 TotalTorque { get; private set; }
		public float LinearDamping { get; }
		public float AngularDamping { get; }
		public float LinearSleepingThreshold { get; private set; } = 0.8f;
		public float AngularSleepingThreshold { get; private set; } = 1f;

		public RigidBody(RigidBodyConstructionInfo constructionInfo)
		{
			MotionState = constructionInfo.MotionState;
			CollisionShape = constructionInfo.CollisionShape;
			inverseMass = constructionInfo.Mass != 0 ? 1 / constructionInfo.Mass : 0;
			if (constructionInfo.Mass == 0) CollisionFlags |= CollisionFlags.StaticObject;
			Vector3 li = constructionInfo.LocalInertia;
			invInertiaLocal = new Vector3(li.X != 0 ? 1 / li.X : 0, li.Y != 0 ? 1 / li.Y : 0, li.Z != 0 ? 1 / li.Z : 0);
			Friction = constructionInfo.Friction;
			Restitution = constructionInfo.Restitution;
			// Damping is kept as given; Bullet clamps both values to the range 0 to 1.
			LinearDamping = constructionInfo.LinearDamping;
			AngularDamping = constructionInfo.AngularDamping;
			if (MotionState != null) WorldTransform = MotionState.WorldTransform;
		}

		public Matrix CenterOfMassTransform { get => WorldTransform; set => WorldTransform = value; }
		public Vector3 CenterOfMassPosition { get { Matrix m = WorldTransform; return new Vector3(m.M41, m.M42, m.M43); } }

		public void SetSleepingThresholds(float linear, float angular) { LinearSleepingThreshold = linear; AngularSleepingThreshold = angular; }
		/// <summary>
		/// This is empty here; Bullet recomputes the world inverse inertia from the current
		/// orientation, which InvInertiaWorld instead does on every call.
		/// </summary>
		public void UpdateInertiaTensor() { }
		public void ClearForces() { TotalForce = Vector3.Zero; TotalTorque = Vector3.Zero; }
		public void ApplyForce(Vector3 force, Vector3 relPos) { TotalForce += force; TotalTorque += Vector3.Cross(relPos, force); }
		public void ApplyTorque(Vector3 torque) { TotalTorque += torque; }
		public void ApplyCentralImpulse(Vector3 impulse) { LinearVelocity += impulse * inverseMass; }
		public void ApplyTorqueImpulse(Vector3 torque) { AngularVelocity += InvInertiaWorld(torque); }

		// World-space inverse inertia applied to v: the local diagonal tensor rotated by the body's orientation.
		private Vector3 InvInertiaWorld(Vector3 v)
		{
			Matrix m = WorldTransform;
			Vector3 r1 = new Vector3(m.M11, m.M12, m.M13), r2 = new Vector3(m.M21, m.M22, m.M23), r3 = new Vector3(m.M31, m.M32, m.M33);
			return r1 * (Vector3.Dot(v, r1) * invInertiaLocal.X) + r2 * (Vector3.Dot(v, r2) * invInertiaLocal.Y) + r3 * (Vector3.Dot(v, r3) * invInertiaLocal.Z);
		}
	}

	public abstract class TypedConstraint : Disposable
	{
		public RigidBody RigidBodyA { get; }
		public RigidBody RigidBodyB { get; }
		protected TypedConstraint(RigidBody rbA, RigidBody rbB) { RigidBodyA = rbA; RigidBodyB = rbB; }
	}

	public class Point2PointConstraint : TypedConstraint
	{
		public Vector3 PivotInA { get; set; }
		public Vector3 PivotInB { get; set; }
		public Point2PointConstraint(RigidBody rbA, RigidBody rbB, Vector3 pivotInA, Vector3 pivotInB) : base(rbA, rbB) { PivotInA = pivotInA; PivotInB = pivotInB; }
	}

	public class Generic6DofConstraint : TypedConstraint
	{
		public Matrix FrameOffsetA { get; }
		public Matrix FrameOffsetB { get; }
		public Vector3 LinearLowerLimit { get; set; }
		public Vector3 LinearUpperLimit { get; set; }
		public Vector3 AngularLowerLimit { get; set; }
		public Vector3 AngularUpperLimit { get; set; }
		public Generic6DofConstraint(RigidBody rbA, RigidBody rbB, Matrix frameInA, Matrix frameInB, bool useLinearReferenceFrameA) : base(rbA, rbB) { FrameOffsetA = frameInA; FrameOffsetB = frameInB; }
	}

	public class Generic6DofSpringConstraint : Generic6DofConstraint
	{
		private readonly bool[] springEnabled = new bool[6];
		private readonly float[] stiffness = new float[6];
		public Generic6DofSpringConstraint(RigidBody rbA, RigidBody rbB, Matrix frameInA, Matrix frameInB, bool useLinearReferenceFrameA) : base(rbA, rbB, frameInA, frameInB, useLinearReferenceFrameA) { }
		public void EnableSpring(int index, bool onOff) { springEnabled[index] = onOff; }
		public void SetStiffness(int index, float stiffness) { this.stiffness[index] = stiffness; }
		public bool IsSpringEnabled(int index) => springEnabled[index];
		public float GetStiffness(int index) => stiffness[index];
	}

	public class ConeTwistConstraint : TypedConstraint
	{
		public Matrix AFrame { get; }
		public Matrix BFrame { get; }
		public float SwingSpan1 { get; private set; }
		public float SwingSpan2 { get; private set; }
		public float TwistSpan { get; private set; }
		public float Softness { get; private set; }
		public float BiasFactor { get; private set; }
		public float Damping { get; private set; }
		public float FixThresh { get; set; }
		public bool IsMotorEnabled { get; private set; }
		public float MaxMotorImpulse { get; private set; }
		public Quaternion MotorTarget { get; private set; }
		public ConeTwistConstraint(RigidBody rbA, RigidBody rbB, Matrix rbAFrame, Matrix rbBFrame) : base(rbA, rbB) { AFrame = rbAFrame; BFrame = rbBFrame; }
		public void SetLimit(float swingSpan1, float swingSpan2, float twistSpan, float softness, float biasFactor)
		{
			SwingSpan1 = swingSpan1; SwingSpan2 = swingSpan2; TwistSpan = twistSpan; Softness = softness; BiasFactor = biasFactor;
		}
		public void SetDamping(float damping) { Damping = damping; }
		public void EnableMotor(bool b) { IsMotorEnabled = b; }
		public void SetMaxMotorImpulse(float maxMotorImpulse) { MaxMotorImpulse = maxMotorImpulse; }
		public void SetMotorTargetInConstraintSpace(Quaternion q) { MotorTarget = q; }
	}

	public class SliderConstraint : TypedConstraint
	{
		public Matrix FrameOffsetA { get; }
		public Matrix FrameOffsetB { get; }
		public float LowerLinLimit { get; set; }
		public float UpperLinLimit { get; set; }
		public float LowerAngularLimit { get; set; }
		public float UpperAngularLimit { get; set; }
		public bool PoweredLinMotor { get; set; }
		public float TargetLinMotorVelocity { get; set; }
		public float MaxLinMotorForce { get; set; }
		public bool PoweredAngularMotor { get; set; }
		public float TargetAngularMotorVelocity { get; set; }
		public float MaxAngularMotorForce { get; set; }
		public SliderConstraint(RigidBody rbA, RigidBody rbB, Matrix frameInA, Matrix frameInB, bool useLinearReferenceFrameA) : base(rbA, rbB) { FrameOffsetA = frameInA; FrameOffsetB = frameInB; }
	}

	public class HingeConstraint : TypedConstraint
	{
		public Matrix AFrame { get; }
		public Matrix BFrame { get; }
		public float LowerLimit { get; private set; }
		public float UpperLimit { get; private set; }
		public float Softness { get; private set; }
		public float BiasFactor { get; private set; }
		public float RelaxationFactor { get; private set; }
		public bool EnableMotor { get; set; }
		public float MotorTargetVelocity { get; private set; }
		public float MaxMotorImpulse { get; private set; }
		public HingeConstraint(RigidBody rbA, RigidBody rbB, Matrix rbAFrame, Matrix rbBFrame, bool useReferenceFrameA) : base(rbA, rbB) { AFrame = rbAFrame; BFrame = rbBFrame; }
		public void SetLimit(float low, float high, float softness, float biasFactor, float relaxationFactor)
		{
			// Limits are kept as given; Bullet's hinge first normalizes low and high into the
			// range minus pi to pi.
			LowerLimit = low; UpperLimit = high; Softness = softness; BiasFactor = biasFactor; RelaxationFactor = relaxationFactor;
		}
		public void EnableAngularMotor(bool enableMotor, float targetVelocity, float maxMotorImpulse)
		{
			EnableMotor = enableMotor; MotorTargetVelocity = targetVelocity; MaxMotorImpulse = maxMotorImpulse;
		}
	}

	public class DispatcherInfo { public bool EnableSpu { get; set; } }
	public class ContactSolverInfo { public int NumIterations { get; set; } = 10; }

	public abstract class DynamicsWorld : Disposable
	{
		private readonly List<CollisionObject> objects = new List<CollisionObject>();
		private readonly List<TypedConstraint> constraints = new List<TypedConstraint>();
		private float localTime;

		protected DynamicsWorld(Dispatcher dispatcher, BroadphaseInterface pairCache, ConstraintSolver constraintSolver, CollisionConfiguration collisionConfiguration)
		{
			Dispatcher = dispatcher;
			Broadphase = pairCache;
			ConstraintSolver = constraintSolver;
		}

		public Dispatcher Dispatcher { get; }
		public BroadphaseInterface Broadphase { get; }
		public ConstraintSolver ConstraintSolver { get; }
		public IDebugDraw DebugDrawer { get; set; }
		public Vector3 Gravity { get; set; } = new Vector3(0, -10, 0);
		public DispatcherInfo DispatchInfo { get; } = new DispatcherInfo();
		public ContactSolverInfo SolverInfo { get; } = new ContactSolverInfo();
		public IList<CollisionObject> CollisionObjectArray => objects.AsReadOnly();
		public int NumCollisionObjects => objects.Count;
		public int NumConstraints => constraints.Count;

		/// <summary>
		/// group and mask are ignored; Bullet uses them to filter collision pairs.
		/// </summary>
		public void AddCollisionObject(CollisionObject collisionObject, CollisionFilterGroups group, CollisionFilterGroups mask) { if (!objects.Contains(collisionObject)) objects.Add(collisionObject); }
		public void AddRigidBody(RigidBody body) { AddCollisionObject(body, CollisionFilterGroups.DefaultFilter, CollisionFilterGroups.AllFilter); }
		public void AddRigidBody(RigidBody body, CollisionFilterGroups group, CollisionFilterGroups mask) { AddCollisionObject(body, group, mask); }
		public void RemoveRigidBody(RigidBody body) { objects.Remove(body); }
		public void RemoveCollisionObject(CollisionObject collisionObject) { objects.Remove(collisionObject); }
		/// <summary>
		/// The flag is ignored; in Bullet, true stops the two linked bodies from colliding.
		/// </summary>
		public void AddConstraint(TypedConstraint constraint, bool disableCollisionsBetweenLinkedBodies = false) { constraints.Add(constraint); }
		public void RemoveConstraint(TypedConstraint constraint) { constraints.Remove(constraint); }
		public TypedConstraint GetConstraint(int index) { return constraints[index]; }

		public void ClearForces()
		{
			foreach (CollisionObject o in objects) (o as RigidBody)?.ClearForces();
		}

		// Counts fixed substeps as the engine does and moves every body to its motion state's transform.
		public int StepSimulation(float timeStep, int maxSubSteps = 1, float fixedTimeStep = 1f / 60f)
		{
			int steps;
			if (maxSubSteps > 0)
			{
				localTime += timeStep;
				steps = (int)(localTime / fixedTimeStep);
				localTime -= steps * fixedTimeStep;
				steps = Math.Min(steps, maxSubSteps);
			}
			else steps = timeStep > 0 ? 1 : 0;
			// No gravity, force, velocity or constraint is applied: each body just takes its
			// motion state's transform. This is the reverse of Bullet, which moves dynamic bodies
			// and writes the result into their motion states.
			foreach (CollisionObject o in objects)
			{
				RigidBody body = o as RigidBody;
				if (body?.MotionState != null) body.WorldTransform = body.MotionState.WorldTransform;
			}
			return steps;
		}

		/// <summary>
		/// This draws nothing; Bullet sends lines for objects and constraints to DebugDrawer
		/// according to its DebugMode.
		/// </summary>
		public void DebugDrawWorld() { }
	}

	public class DiscreteDynamicsWorld : DynamicsWorld
	{
		public DiscreteDynamicsWorld(Dispatcher dispatcher, BroadphaseInterface pairCache, ConstraintSolver constraintSolver, CollisionConfiguration collisionConfiguration)
			: base(dispatcher, pairCache, constraintSolver, collisionConfiguration) { }
	}
}
