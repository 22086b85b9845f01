/*
 * Provides a ModelObject with no model behind it. Every override either does nothing or returns a
 * neutral value: null, zero, an empty object, identity, or the input it was given. Code that works
 * through ModelObject can therefore hold this object in place of a real model. Some results are
 * null, such as Bones, GetSelectedKeyFrames, GetCurrentProperty and RegistFrame, so callers of
 * those members must handle null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SlimDX;


namespace MikuMikuMoving
{
	class DummyObject : ModelObject
	{
		/// <summary>
		/// No model file is set, and the bone marker array is empty rather than null, so loops over
		/// the markers run zero times.
		/// </summary>
		public DummyObject()
		{
			this.modelfile = null;
			this.HasCenter = false;
			this.bonemarkercontrols = new BoneMarkerControl[0];
		}

		public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
		{
		}
		public override void AddSelectedToAddFrameData()
		{
		}
		public override void AddSelectedToRemoveFrameData()
		{
		}
		public override void AddUndoFrameData(UndoFrameData fdata)
		{
		}
		public override void RemoveUndoFrameData(UndoFrameData fdata)
		{
		}

		public override void InsertColumn(long frame, EditColumnType type)
		{
		}
		public override void RemoveColumn(long frame, EditColumnType type)
		{
		}

		public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
		{
		}
		public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
		{
		}
		public override void ClearFrames()
		{
		}
		public override void ClearFrames(int boneIndex, int stageId)
		{
		}
		public override void ClearAllData()
		{
		}
		/// <summary>
		/// Returns null rather than an empty copy, so a copy from this object yields nothing.
		/// </summary>
		public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
		{
			return null;
		}
		public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
		{
		}
		public override void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate)
		{
		}

		/// <summary>
		/// Hands the VMD data back unchanged, with nothing applied to this object.
		/// </summary>
		public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
		{
			return vmddata;
		}
		/// <summary>
		/// Returns null rather than an empty dictionary when asked to select from VMD data.
		/// </summary>
		public override Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> SelectFromVmdFile(VmdData vmddata)
		{
			return null;
		}
		public override void SetTemporaryMotion(int index, int stage, MotionData mdata)
		{
		}
		public override void SetTemporaryProperty(PropertyData propdata)
		{
		}
		public override void SelectAllBones(bool select)
		{
		}

		public override PropertyData GetCurrentProperty()
		{
			return null;
		}

		public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
		{
		}
		public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
		{
			return null;
		}

		public override void ClearControlSelections()
		{
		}

		public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update)
		{
		}
		public override void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime)
		{
		}

		public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime)
		{
		}
		public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime)
		{
		}

		public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
		{
		}

		public override void UpdateControl(float elapsedTime, Camera camera, Size windowsize)
		{
		}
		public override void UpdateMotion()
		{
		}
		public override void Seek(double frame)
		{
		}
		
		/// <summary>
		/// Passes the incoming surface straight through, so the rendering chain carries on as if
		/// nothing had been drawn.
		/// </summary>
		public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
		{
			return currentSurface;
		}

		public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface)
		{
		}
		public override void RenderOffscreen(
			ModelObject parentEffect, int effectID, MikuMikuEffect effect, 
			RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
		{
		}

		public override void UpdateBoneMatricies()
		{
		}

		public override void InitializeRigids(bool withSoftBody)
		{
		}
		/// <summary>
		/// Each read creates a new default BoundingSphere.
		/// </summary>
		public override BoundingSphere BoundingSphere
		{
            get
            {
                return new BoundingSphere();
            }
        }

		public override long LastFrame
		{
			get
			{
				return 0;
			}
		}

		public override void Dispose(PhysicsContext physics)
		{
		}

		/// <summary>
		/// Always reports -1, and any assigned ID is discarded.
		/// </summary>
		public override int ID
		{
			get
			{
				return -1;
			}
			set
			{
			}
		}
		public override string Name
		{
			get
			{
				return "Dummy";
			}
		}
		public override string EnglishName
		{
			get
			{
				return "Dummy";
			}
		}
		public override int BoneCount
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Returns null, not an empty array, even though BoneCount reports 0.
		/// </summary>
		public override PmxBone[] Bones
		{
			get
			{
				return null;
			}
		}
		public override Vector3 ObjectPosition
		{
			get
			{
				return Vector3.Zero;
			}
		}
		public override float GetZPosition(Camera camera)
		{
			return 0;
		}
		public override float Scaling
		{
			get
			{
				return 1f;
			}
		}
		/// <summary>
		/// Always false, so this object never reports itself as visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return false;
			}
		}
		public override Matrix WorldMatrix
		{
			get
			{
				return Matrix.Identity;
			}
		}
	}
}
