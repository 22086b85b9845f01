/*
 * Builds and drives a Bullet physics world for PMX model rigid bodies, joints and soft bodies. It
 * comes in two forms: SoftBodyPhysicsContext creates a soft-rigid world that also accepts soft
 * bodies, and DynamicsPhysicsContext creates a plain discrete world with four solver iterations.
 * Each constructor creates the collision configuration, dispatcher, broadphase and solver, then
 * the world, then a ground body in collision group 15. Callers add bodies and constraints, advance
 * time with Update while LockObject is held, and tear down with ClearPhysics or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BulletSharp;
using BulletSharp.SoftBody;
using SlimDX;

namespace MikuMikuMoving
{
	/// <summary>
	/// Subclass constructors must assign rigidBodyList, the Bullet helpers and World before any
	/// base method runs, because the base methods use them directly.
	/// </summary>
	abstract class PhysicsContext : IDisposable
	{
		/// <summary>
		/// Magnitude is multiplied by 10 whenever it is applied, so 9.8 becomes 98 units per second
		/// squared.
		/// </summary>
		protected float gravity = 9.8f;
		protected Vector3 gravityDir = -Vector3.UnitY;
		protected CollisionConfiguration CollisionConf;
		protected CollisionDispatcher Dispatcher;
		protected BroadphaseInterface Broadphase;
		protected SequentialImpulseConstraintSolver Solver;
		/// <summary>
		/// Created by CreateGround and recreated by ClearPhysics; EnableGround toggles only its
		/// contact response.
		/// </summary>
		protected RigidBody ground;
		public DynamicsWorld World { get; protected set; }
		/// <summary>
		/// Update holds this lock for the whole simulation step.
		/// </summary>
		public object LockObject = new object();

		/// <summary>
		/// Records the bodies created by the PmxFrame overload of AddRigid with their filter group
		/// and mask; the other AddRigid overload does not add entries.
		/// </summary>
		protected List<RigidBodyData> rigidBodyList;

		public abstract void Reset(uint seed);
		public abstract void ResetWorld();
		public abstract void ClearPhysics();
		protected abstract void CreateGround();
		public abstract void EnableGround(bool enable);
		/// <summary>
		/// Returns the number of fixed substeps Bullet actually simulated.
		/// </summary>
		public abstract int Update(float elapsedTime);
		public abstract void Dispose();

		public virtual void SetGravity(float gravity, Vector3 gravityDirection)
		{
			// Example: gravity 9.8 with direction (0,-2,0) normalizes to (0,-1,0) and gives world
			// gravity (0,-98,0).
			this.gravityDir = Vector3.Normalize(gravityDirection);
			World.Gravity = gravityDir * gravity * 10.0f;
		}

		public virtual void SetSeed(uint seed)
		{
			// Changes only the solver seed; unlike Reset, forces and caches are left as they are.
			Solver.RandSeed = seed;
		}

		/// <summary>
		/// Converts one PMX rigid body into a Bullet body, scaling size, mass and position by
		/// scale, and adds it to the world with its group bit and mask.
		/// </summary>
		public virtual RigidBody AddRigid(PmxFrame frame, PmxRigidBody rigid, float scale)
		{
			CollisionShape shape;
			// Box size is passed as Bullet half-extents, capsules use X as radius and Y as height,
			// and spheres use X as radius; any other figure type falls back to a box.
			switch (rigid.FigureType)
			{
				case RigidFigureType.Box: shape = new BoxShape(rigid.Size * scale); break;
				case RigidFigureType.Capsule: shape = new CapsuleShape(rigid.Size.X * scale, rigid.Size.Y * scale); break;
				case RigidFigureType.Sphere: shape = new SphereShape(rigid.Size.X * scale); break;
				default: shape = new BoxShape(rigid.Size * scale); break;
			}

			float restitution, friction, hitFraction, linearDamping, angularDamping;
			// Mass scales linearly, for example mass 2 at scale 0.5 gives 1.
			float mass = rigid.Mass * scale;
			Vector3 localInertia = Vector3.Zero;

			// Only Dynamic and StaticDynamic bodies get inertia from their shape.
			if (rigid.DynamicsType == DynamicsType.Dynamic || rigid.DynamicsType == DynamicsType.StaticDynamic)
			{
				// 剛体物理
				shape.CalculateLocalInertia(mass, out localInertia);

				hitFraction = rigid.HitFraction;
				friction = rigid.Friction;
				restitution = rigid.HitFraction;
				linearDamping = rigid.LinearDamping;
				angularDamping = rigid.AngularDamping;
			}
			else
			{
				// ボーン追従
				localInertia = Vector3.Zero;
				// Zero mass and zero inertia make Bullet treat the body as immovable by
				// simulation.
				mass = 0;

				hitFraction = rigid.HitFraction;
				friction = rigid.Friction;
				restitution = rigid.HitFraction;
				linearDamping = rigid.LinearDamping;
				angularDamping = rigid.AngularDamping;
			}

			// Only the translation row M41–M43 is scaled; rotation stays untouched, so M41 = 3 at
			// scale 2 becomes 6.
			Matrix initialTransform = rigid.InitialTransformMatrix;
			initialTransform.M41 *= scale;
			initialTransform.M42 *= scale;
			initialTransform.M43 *= scale;

			// In both branches the motion state that is used places the body at the scaled initial
			// transform, followed by a translation by the scaled bone position.
			MotionState motion;
			if (rigid.DynamicsType == DynamicsType.Dynamic || rigid.DynamicsType == DynamicsType.StaticDynamic)
			{
				// 剛体物理
				motion = new DefaultMotionState(Matrix.Invert(rigid.BoneLocalPosition) * Matrix.Translation(frame.Bone.Position) * frame.CombinedMatrix);
				motion = new DefaultMotionState(initialTransform * Matrix.Translation(frame.Bone.Position * scale));
			}
			else
			{
				// ボーン追従
				motion = new DefaultMotionState(initialTransform * Matrix.Translation(frame.Bone.Position * scale));
			}

			RigidBody body = new RigidBody(new RigidBodyConstructionInfo(mass, motion, shape, localInertia)
			{
				AdditionalDamping = true,
				Friction = friction,
				LinearDamping = linearDamping,
				AngularDamping = angularDamping,
				Restitution = restitution
			});
			// Zero thresholds together with DisableDeactivation keep every body awake, so none
			// stops simulating while it is at rest.
			body.SetSleepingThresholds(0f, 0f);
			// Static (bone-following) bodies become kinematic, so Bullet reads their pose from the
			// motion state instead of integrating it.
			if (rigid.DynamicsType == DynamicsType.Static)
			{
				body.CollisionFlags = CollisionFlags.KinematicObject;
				body.ActivationState = ActivationState.DisableDeactivation;
			}
			else
			{
				body.ActivationState = ActivationState.DisableDeactivation;
			}

			// The group is a single bit, so Group 3 gives 8; NonCollisionGroupFlags is used
			// unchanged as the mask.
			World.AddRigidBody(body, (CollisionFilterGroups)(1 << rigid.Group), (CollisionFilterGroups)rigid.NonCollisionGroupFlags);
			rigidBodyList.Add(new RigidBodyData(body, (CollisionFilterGroups)(1 << rigid.Group), (CollisionFilterGroups)rigid.NonCollisionGroupFlags));
			return body;
		}

		/// <summary>
		/// Adds an already built body without recording it in rigidBodyList.
		/// </summary>
		public virtual void AddRigid(RigidBody body, PmxRigidBody rigidbody)
		{
			World.AddRigidBody(body, (CollisionFilterGroups)(1 << rigidbody.Group), (CollisionFilterGroups)(int)rigidbody.NonCollisionGroupFlags);
		}

		/// <summary>
		/// When the flag is true, Bullet stops collisions between the two bodies the constraint
		/// links.
		/// </summary>
		public virtual void AddContraint(TypedConstraint constraint, bool disableCollisionsBetweenLinkedBodies)
		{
			World.AddConstraint(constraint, disableCollisionsBetweenLinkedBodies);
		}

		/// <summary>
		/// Null is ignored; the body is removed from the world and the list but is not disposed.
		/// </summary>
		public virtual void RemoveRigid(RigidBody rigid)
		{
			if (rigid != null)
			{
				World.RemoveRigidBody(rigid);
				rigidBodyList.RemoveAll(rdata => rdata.rigidBody == rigid);
			}
		}

		/// <summary>
		/// Null is ignored; the constraint is removed but not disposed.
		/// </summary>
		public virtual void RemoveJoint(TypedConstraint constraint)
		{
			if (constraint != null)
			{
				World.RemoveConstraint(constraint);
			}
		}

		/// <summary>
		/// The base context does not build soft bodies and returns null.
		/// </summary>
		public virtual BulletSharp.SoftBody.SoftBody AddSoftBody(ModelFile modelfile, PmxMeshContainer palette, PmxSoftBody data, RigidBody[] rigidBodies)
		{
			return null;
		}

		public virtual void RemoveSoftBody(BulletSharp.SoftBody.SoftBody body)
		{

		}

		/// <summary>
		/// Bullet's rope helper places Length-2 inner nodes between the first and last vertex, so 5
		/// vertices give 5 nodes; each node is then moved onto its real vertex so the rope follows
		/// the polyline. The final 0 fixes neither end.
		/// </summary>
		public static BulletSharp.SoftBody.SoftBody CreateRope(SoftBodyWorldInfo softbodyworldinfo, Vector3[] vertices)
		{
			BulletSharp.SoftBody.SoftBody softbody = SoftBodyHelpers.CreateRope(softbodyworldinfo, vertices[0], vertices[vertices.Length - 1], vertices.Length - 2, 0);
			for (int i = 0; i < vertices.Length; i++)
			{
				softbody.Nodes[i].X = vertices[i];
			}
			return softbody;
		}
	}

	class SoftBodyPhysicsContext : PhysicsContext
	{
		/// <summary>
		/// Shared by every soft body this context creates; SetGravity keeps its gravity in step
		/// with the world.
		/// </summary>
		protected BulletSharp.SoftBody.SoftBodyWorldInfo softBodyWorldInfo;
		protected int NodeCount;

		public SoftBodyPhysicsContext()
		{
			rigidBodyList = new List<RigidBodyData>();
			// Collision configuration contains default setup for memory, collision setup
			CollisionConf = new SoftBodyRigidBodyCollisionConfiguration();
			Dispatcher = new CollisionDispatcher(CollisionConf);
			Broadphase = new DbvtBroadphase();
			Solver = new SequentialImpulseConstraintSolver();
			softBodyWorldInfo = new SoftBodyWorldInfo();
			// Air density is 1.2 and water density is zero, so only air affects soft bodies.
			softBodyWorldInfo.AirDensity = 1.2f;
			softBodyWorldInfo.WaterDensity = 0;
			softBodyWorldInfo.WaterOffset = 0;
			softBodyWorldInfo.WaterNormal = Vector3.Zero;
			// Matches the world gravity, (0,-98,0), from the start.
			softBodyWorldInfo.Gravity = new Vector3(0f, -gravity * 10.0f, 0f);
			softBodyWorldInfo.Dispatcher = Dispatcher;
			softBodyWorldInfo.Broadphase = Broadphase;
			// Must be initialized before any soft body is simulated; Update garbage-collects it
			// after each step.
			softBodyWorldInfo.SparseSdf.Initialize();
			World = new SoftRigidDynamicsWorld(Dispatcher, Broadphase, Solver, CollisionConf);
			World.Gravity = new Vector3(0f, -gravity * 10.0f, 0f);
			World.DispatchInfo.EnableSpu = true;

			CreateGround();
		}

		/// <summary>
		/// Builds a soft body from the palette's vertices in their current skinned pose, pins
		/// nodes, copies the PMX settings, adds material, clusters and anchors, and registers it in
		/// the world.
		/// </summary>
		public override BulletSharp.SoftBody.SoftBody AddSoftBody(ModelFile modelfile, PmxMeshContainer palette, PmxSoftBody data, RigidBody[] rigidBodies)
		{
			BulletSharp.SoftBody.SoftBody body = null;
			switch (data.FigureType)
			{
				case SoftBodyFigureType.TriMesh:
					Vector3[] vertices = new Vector3[palette.Vertices.Count];
					int[] indices = new int[palette.Indices.Count];

					for (int i = 0; i < palette.Vertices.Count; i++)
					{
						vertices[i] = ModelFile.GetSkinnedPosition(modelfile, palette.Vertices[i]);
					}

					indices = palette.Indices.ToArray();

					body = SoftBodyHelpers.CreateFromTriMesh(softBodyWorldInfo, vertices, indices);
					vertices = null;
					indices = null;

					for (int i = 0; i < data.Pins.Length; i++)
					{
						// Pins whose vertex index is outside the node range are skipped; a zero
						// inverse mass fixes the node in place.
						if (data.Pins[i].RelatedVertexIndex >= 0 && data.Pins[i].RelatedVertexIndex < body.Nodes.Count)
						{
							body.Nodes[data.Pins[i].RelatedVertexIndex].InverseMass = 0;
						}
					}
					break;
				case SoftBodyFigureType.Rope:
					Vector3[] v = new Vector3[palette.Vertices.Count];
					for (int i = 0; i < palette.Vertices.Count; i++)
					{
						v[i] = ModelFile.GetSkinnedPosition(modelfile, palette.Vertices[i]);
					}

					body = PhysicsContext.CreateRope(softBodyWorldInfo, v);
					for (int i = 0; i < data.Pins.Length; i++)
					{
						if (data.Pins[i].RelatedVertexIndex >= 0 && data.Pins[i].RelatedVertexIndex < body.Nodes.Count)
						{
							// For ropes, setting the node's mass to 0 pins it in the same way.
							body.SetMass(data.Pins[i].RelatedVertexIndex, 0);
						}
					}
					break;
				default:
					// Unsupported figure types return null before anything is added to the world.
					return null;
			}

			body.SetTotalMass(data.Mass);
			body.CollisionShape.Margin = data.CollisionMargin;
			// VFSS adds vertex-face soft-soft collisions to the collision flags already set.
			body.Cfg.Collisions |= FCollisions.VFSS;
			// Cast directly, so the PMX enum values must match Bullet's AeroModel values.
			body.Cfg.AeroModel = (BulletSharp.SoftBody.AeroModel)data.AeroModel;
			body.Cfg.VCF = data.VCF;
			body.Cfg.DP = data.DP;
			body.Cfg.DG = data.DG;
			body.Cfg.LF = data.LF;
			body.Cfg.PR = data.PR;
			body.Cfg.VC = data.VC;
			body.Cfg.DF = data.DF;
			body.Cfg.MT = data.MT;
			body.Cfg.Chr = data.CHR;
			body.Cfg.Khr = data.KHR;
			body.Cfg.Shr = data.SHR;
			body.Cfg.Ahr = data.AHR;
			body.Cfg.SrhrCl = data.SRHR_CL;
			body.Cfg.SkhrCl = data.SKHR_CL;
			body.Cfg.SshrCl = data.SSHR_CL;
			body.Cfg.SRSplitCl = data.SR_SPLT_CL;
			body.Cfg.SKSplitCl = data.SK_SPLT_CL;
			body.Cfg.SSSplitCl = data.SS_SPLT_CL;
			body.Cfg.VIterations = data.V_IT;
			body.Cfg.PIterations = data.P_IT;
			body.Cfg.DIterations = data.D_IT;
			body.Cfg.CIterations = data.C_IT;

			// Bending links created here keep a reference to material m, so the stiffness values
			// set afterwards also apply to them.
			Material m = body.AppendMaterial();
			if ((data.bitFlag & SoftBodyFlag.BLink) > 0)
			{
				body.GenerateBendingConstraints(data.BLinkDistance, m);
			}
			m.Lst = data.LST;
			m.Ast = data.AST;
			m.Vst = data.VST;

			if ((data.bitFlag & SoftBodyFlag.Cluster) > 0)
			{
				// Cluster collisions are switched on for rigid-soft and soft-soft contacts, in
				// addition to the existing flags.
				body.GenerateClusters(data.ClusterCount);
				body.Cfg.Collisions |= FCollisions.ClRS | FCollisions.ClSS;
			}

			if ((data.bitFlag & SoftBodyFlag.Linked) > 0)
			{
				body.RandomizeConstraints();
			}

			// Anchors are attached only when the vertex index, the rigid index and rigidBodies are
			// all valid; the rest are skipped, and NearMode is passed on as the collision flag for
			// linked bodies.
			for (int i = 0; i < data.Anchors.Length; i++)
			{
				if (data.Anchors[i].RelatedVertexIndex >= 0 && data.Anchors[i].RelatedVertexIndex < body.Nodes.Count
					&& rigidBodies != null && data.Anchors[i].RelatedRigidIndex >= 0 && data.Anchors[i].RelatedRigidIndex < rigidBodies.Length)
				{
					body.AppendAnchor(data.Anchors[i].RelatedVertexIndex, rigidBodies[data.Anchors[i].RelatedRigidIndex], data.Anchors[i].NearMode);
				}
			}

			((World as SoftRigidDynamicsWorld)).AddSoftBody(body, (CollisionFilterGroups)(1 << data.Group), (CollisionFilterGroups)(int)data.NonCollisionGroupFlags);
			return body;
		}

		public override void RemoveSoftBody(BulletSharp.SoftBody.SoftBody body)
		{
			if (body != null)
			{
				((World as SoftRigidDynamicsWorld)).RemoveSoftBody(body);
			}
		}

		public override void SetGravity(float gravity, Vector3 gravityDirection)
		{
			base.SetGravity(gravity, gravityDirection);
			softBodyWorldInfo.Gravity = gravityDir * gravity * 10.0f;
		}

		public override void Reset(uint seed)
		{
			ResetWorld();
			Solver.RandSeed = seed;
		}

		/// <summary>
		/// Clears forces, the broadphase pair cache and solver state without removing any body.
		/// </summary>
		public override void ResetWorld()
		{
			World.ClearForces();
			Broadphase.ResetPool(Dispatcher);
			Solver.Reset();
		}

		/// <summary>
		/// Removes and disposes every constraint and collision object, including ground and soft
		/// bodies, in reverse order so the remaining indices stay valid. Rigid bodies' motion
		/// states are disposed first, and a new ground is then created because the old one was
		/// disposed.
		/// </summary>
		public override void ClearPhysics()
		{
			rigidBodyList.Clear();

			for (int i = World.NumConstraints - 1; i >= 0; i--)
			{
				TypedConstraint constraint = World.GetConstraint(i);
				World.RemoveConstraint(constraint);
				constraint.Dispose();
			}

			for (int i = World.NumCollisionObjects - 1; i >= 0; i--)
			{
				CollisionObject co = World.CollisionObjectArray[i];
				var body = co as RigidBody;
				if (body != null && body.MotionState != null)
				{
					body.MotionState.Dispose();
				}
				World.RemoveCollisionObject(co);
				co.Dispose();
			}

			CreateGround();
		}

		protected override void CreateGround()
		{
			// Half-extents 10000×1000×10000 centred at y = -1000 put the top face at y = 0.
			CollisionShape groundShape = new BoxShape(10000f, 1000f, 10000f);
			DefaultMotionState motion = new DefaultMotionState(Matrix.Translation(0f, -1000f, 0f));

			ground = new RigidBody(new RigidBodyConstructionInfo(0f, motion, groundShape, Vector3.Zero));
			// Group 15 is bit 32768; mask 0xffff lets it collide with groups 0 to 15.
			World.AddRigidBody(ground, (CollisionFilterGroups)(1 << 15), (CollisionFilterGroups)0xffff);
		}

		public override void EnableGround(bool enable)
		{
			if (enable == false)
			{
				// With NoContactResponse set, the ground still reports contacts but pushes nothing
				// back.
				ground.CollisionFlags |= CollisionFlags.NoContactResponse;
			}
			else
			{
				ground.CollisionFlags &= ~CollisionFlags.NoContactResponse;
			}
		}

		public override int Update(float elapsedTime)
		{
			int r = 0;
			lock (LockObject)
			{
				// Fixed substeps of 1/120 s, at most 120 of them: an elapsedTime of 1/30 s gives 4
				// substeps, and time beyond 1 s is not simulated.
				r = World.StepSimulation(elapsedTime, 120, 1f / 120f);
				softBodyWorldInfo.SparseSdf.GarbageCollect();
			}

			return r;
		}

		/// <summary>
		/// The world is disposed before the broadphase, dispatcher and configuration it was built
		/// on.
		/// </summary>
		public override void Dispose()
		{
			ClearPhysics();
			rigidBodyList.Clear();
			World.Dispose();
			Broadphase.Dispose();
			Dispatcher.Dispose();
			CollisionConf.Dispose();
		}
	}

	/// <summary>
	/// Supports no soft bodies; it keeps the base AddSoftBody, which returns null.
	/// </summary>
	class DynamicsPhysicsContext : PhysicsContext
	{
		public DynamicsPhysicsContext()
		{
			rigidBodyList = new List<RigidBodyData>();
			var defaultCollisionConstructionInfo = new DefaultCollisionConstructionInfo();
			CollisionConf = new DefaultCollisionConfiguration(defaultCollisionConstructionInfo);
			Dispatcher = new CollisionDispatcher(CollisionConf);
			Solver = new SequentialImpulseConstraintSolver();
			Broadphase = new DbvtBroadphase();
			World = new DiscreteDynamicsWorld(Dispatcher, Broadphase, Solver, CollisionConf);
			World.Gravity = new Vector3(0f, -gravity * 10.0f, 0f);
			// Four solver iterations per substep.
			World.SolverInfo.NumIterations = 4;
			CreateGround();
		}

		public override void Reset(uint seed)
		{
			ResetWorld();
			Solver.RandSeed = seed;
		}

		public override void ResetWorld()
		{
			World.ClearForces();
			Broadphase.ResetPool(Dispatcher);
			Solver.Reset();
		}

		public override void ClearPhysics()
		{
			rigidBodyList.Clear();

			for (int i = World.NumConstraints - 1; i >= 0; i--)
			{
				TypedConstraint constraint = World.GetConstraint(i);
				World.RemoveConstraint(constraint);
				constraint.Dispose();
			}

			for (int i = World.NumCollisionObjects - 1; i >= 0; i--)
			{
				CollisionObject co = World.CollisionObjectArray[i];
				var body = co as RigidBody;
				if (body != null && body.MotionState != null)
				{
					body.MotionState.Dispose();
				}
				World.RemoveCollisionObject(co);
				co.Dispose();
			}

			CreateGround();
		}

		protected override void CreateGround()
		{
			// An infinite plane with normal +Y through the origin, the same ground height as the
			// box in the soft-body context.
			CollisionShape shape = new StaticPlaneShape(Vector3.UnitY, 0);
			ground = new RigidBody(new RigidBodyConstructionInfo(0f, new DefaultMotionState(Matrix.Identity), shape, Vector3.Zero));
			World.AddRigidBody(ground, (CollisionFilterGroups)(1 << 15), (CollisionFilterGroups)0xffff);
		}

		public override void EnableGround(bool enable)
		{
			if (enable == false)
			{
				ground.CollisionFlags |= CollisionFlags.NoContactResponse;
			}
			else
			{
				ground.CollisionFlags &= ~CollisionFlags.NoContactResponse;
			}
		}

		public override int Update(float elapsedTime)
		{
			int r = 0;
			lock (LockObject)
			{
				r = World.StepSimulation(elapsedTime, 120, 1f / 120f);
			}

			return r;
		}

		public override void Dispose()
		{
			ClearPhysics();
			rigidBodyList.Clear();
			World.Dispose();
			Broadphase.Dispose();
			Dispatcher.Dispose();
			CollisionConf.Dispose();
		}
	}

	/// <summary>
	/// Pairs a rigid body with the filter group and mask it was added to the world with.
	/// </summary>
	struct RigidBodyData
	{
		public RigidBody rigidBody;
		public CollisionFilterGroups collistionFilterGroup;
		public CollisionFilterGroups collistionFilterMask;

		public RigidBodyData(RigidBody _rigidBody, CollisionFilterGroups _collistionFilterGroup, CollisionFilterGroups _collistionFilterMask)
		{
			this.rigidBody = _rigidBody; this.collistionFilterGroup = _collistionFilterGroup; this.collistionFilterMask = _collistionFilterMask;
		}
	}
}
