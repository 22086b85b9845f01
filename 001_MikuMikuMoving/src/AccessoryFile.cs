/*
 * Wraps an already loaded mesh object as a one-bone model, so that an accessory can run through
 * the same motion and matrix pipeline as a full model. Open builds one palette holding the mesh,
 * one attribute per material and a single root bone, and registers that bone's frame in the frame
 * list and both dictionaries. GetVerticesAndFaces reads the mesh's vertex, index and attribute
 * buffers back into plain arrays. The per-frame methods reset frames, apply user motion, then walk
 * the frame tree to build combined matrices. If a related-bone entry exists for a bone index, it
 * replaces the parent matrices for that frame.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	class AccessoryFile : ModelFile
	{

		public static AccessoryFile Open(MeshObject meshobj)
		{
			AccessoryFile PmxOpen = new AccessoryFile();

			PmxOpen.FileName = meshobj.Name;

			PmxOpen.Version = 1.00F;

			PmxOpen.ModelName = Path.GetFileName(meshobj.Name);
			PmxOpen.ModelEnglishName = Path.GetFileName(meshobj.Name);

			// When there is no mesh, VertexCount and FaceCount are left unset, but the palette
			// below still receives the null mesh.
			PmxOpen.HasMesh = (meshobj.Mesh != null) ? true : false;
			if (PmxOpen.HasMesh)
			{
				PmxOpen.VertexCount = meshobj.Mesh.VertexCount;
				PmxOpen.FaceCount = meshobj.Mesh.FaceCount;
			}

			PmxOpen.Palettes = new PmxMeshContainer[1];
			PmxOpen.Palettes[0] = new PmxMeshContainer(1);
			PmxOpen.Palettes[0].Mesh = meshobj.Mesh;

			// Attribute ids run from 0 to the material count minus one, so three materials give 0,
			// 1 and 2.
			for (uint i = 0; i < meshobj.Materials.Length; i++)
			{
				PmxOpen.Palettes[0].AttributeList.Add(i);
			}

			PmxBone legacyBone = new PmxBone(0, PmxOpen.ModelName, PmxOpen.ModelEnglishName);
			PmxBone[] legacyBones = new PmxBone[1];
			// A parent of -1 marks the only bone as root, so the frame tree has a single node.
			legacyBone.Parent = -1;
			legacyBones[0] = legacyBone;

			PmxOpen.Bones = legacyBones;
			PmxOpen.RootFrame = new PmxFrame(legacyBone);
			PmxOpen.RootFrameIndex = 0;
			PmxOpen.FrameList = new PmxFrame[1];
			PmxOpen.FrameList[0] = PmxOpen.RootFrame;
			PmxOpen.FrameDic = new Dictionary<String, PmxFrame>();
			// Both dictionaries are keyed by the bone name, which is the file name part of
			// meshobj.Name.
			PmxOpen.FrameDic.Add(PmxOpen.RootFrame.Bone.Name, PmxOpen.RootFrame);
			PmxOpen.FrameIndexDic = new Dictionary<String, int>();
			PmxOpen.FrameIndexDic.Add(PmxOpen.RootFrame.Bone.Name, 0);

			PmxOpen.Palettes[0].FrameList[0] = PmxOpen.RootFrame;

			PmxOpen.Materials = meshobj.Materials;
			PmxOpen.Textures = meshobj.Textures;
			PmxOpen.TextureFileNames = meshobj.TextureFileNames;

            PmxOpen.SetTextureWatcher();

            PmxOpen.BoundingSphere = new BoundingSphere(meshobj.BoundingSphere.Center, meshobj.BoundingSphere.Radius);


			return PmxOpen;
		}
		public override void GetVerticesAndFaces()
		{
			if (Palettes.Length == 0)
			{
				return;
			}

			try
			{
				int pnum = 0;

				_vertices = new PmxAnalyzableVertex[Palettes[pnum].Mesh.VertexCount];
				using (DataStream vStream = Palettes[pnum].Mesh.LockVertexBuffer(LockFlags.ReadOnly))
				{
					// The vertex layout is chosen by comparing the mesh stride with each struct
					// size; if neither matches, no vertex is read and no element of _vertices is
					// written.
					if (Palettes[pnum].Mesh.BytesPerVertex == Marshal.SizeOf(typeof(TexturedNormalVertex)))
					{//BytesPerVertexPositionNormal
						TexturedNormalVertex vertex;
						for (int i = 0; i < _vertices.Length; i++)
						{
							vertex = vStream.Read<TexturedNormalVertex>();
							// Positions are scaled by ten, so (0.5, 1, 0) becomes (5, 10, 0),
							// while normals and texture coordinates are kept as they are.
							this._vertices[i] = new PmxAnalyzableVertex(vertex.Position * 10F, vertex.Normal, vertex.Texture);
						}
					}
					else if (Palettes[pnum].Mesh.BytesPerVertex == Marshal.SizeOf(typeof(TexturedNormalColoredVertex)))
					{//BytesPerVertexPositionNormalColored
						TexturedNormalColoredVertex vertex;
						for (int i = 0; i < _vertices.Length; i++)
						{
							vertex = vStream.Read<TexturedNormalColoredVertex>();
							this._vertices[i] = new PmxAnalyzableVertex(vertex.Position * 10F, vertex.Normal, vertex.Texture);
						}
					}
					Palettes[pnum].Mesh.UnlockVertexBuffer();
				}
				this._faces = new int[Palettes[pnum].Mesh.FaceCount * 3];
				using (DataStream iStream = Palettes[pnum].Mesh.LockIndexBuffer(LockFlags.ReadOnly))
				{
					// This is the byte count per index, using integer division: 100 faces give 300
					// indices, so 600 bytes means 16-bit and 1200 bytes means 32-bit.
					if (iStream.Length / this._faces.Length == 2)
					{
						for (int i = 0; i < this._faces.Length; i++)
						{//Tight16BitsIB
							// 16-bit indices are read as unsigned short, so values of 32768 and
							// above stay positive after the cast.
							this._faces[i] = (int)iStream.Read<ushort>();
						}
					}
					else
					{
						for (int i = 0; i < this._faces.Length; i++)
						{//Tight32BitsIB
							this._faces[i] = iStream.Read<int>();
						}
					}
					Palettes[pnum].Mesh.UnlockIndexBuffer();
				}
				// Each face gets one material index, read from the attribute buffer as an int.
				this._matindices = new int[Palettes[pnum].Mesh.FaceCount];
				using (DataStream aStream = Palettes[pnum].Mesh.LockAttributeBuffer(LockFlags.ReadOnly))
				{
					for (int i = 0; i < this._matindices.Length; i++)
					{
						this._matindices[i] = (int)aStream.Read<int>();
					}
					Palettes[pnum].Mesh.UnlockAttributeBuffer();
				}
			}
			catch (Exception)
			{
				// On any exception, vertices and faces are set to null, but _matindices keeps
				// whatever it held.
				_vertices = null;
				_faces = null;
			}

			return;
		}
		public override void InitializeModel()
		{
			base.InitializeModel();
		}
		public override void InitializeFrame(MotionData[] motionlist, float[] morphvalues, PropertyData property)
		{
			// The property is passed on, but the UpdateMatrix override ignores it and always
			// starts from RootFrame with identity matrices.
			BaseMotion(motionlist);
			UpdateMatrix(property);
		}
		public override void MotionBeforePhysics(MotionData[] motionlist, float[] morphvalues, PropertyData property)
		{
			BaseMotion(motionlist);
			UpdateMatrix(null);
		}
		public override void MotionBeforePhysicsWithoutMotion(MotionData[] motionlist, float[] morphvalues, PropertyData property)
		{
			// With no motion step, frames keep the user rotation and offset from the last call.
			UpdateMatrix(null);
		}
		protected void UpdateRelatedMatrices(AccessoryPropertyData property)
		{
			// Only the first related entry is used; it needs at least one entry in relatedList, a
			// known model id and a bone index within that model's bone range.
			if(modellist != null && property != null)
			{
				relatedBonesMatrices.Clear();

				if (modellist.ContainsKey(property.relatedList[0].RelatedModelID) && property.relatedList[0].RelatedBoneID >= 0 && property.relatedList[0].RelatedBoneID < modellist[property.relatedList[0].RelatedModelID].Bones.Length)
				{
					// The result is stored under key 0, the accessory's only bone. It offsets by
					// the difference between the two bone positions, then applies the related
					// frame's combined matrix.
					relatedBonesMatrices[0] = new RelatedMatrices(Matrix.Translation(modellist[property.relatedList[0].RelatedModelID].Bones[property.relatedList[0].RelatedBoneID].Position - Bones[0].Position) * modellist[property.relatedList[0].RelatedModelID].modelfile.FrameList[property.relatedList[0].RelatedBoneID].CombinedMatrix, modellist[property.relatedList[0].RelatedModelID].modelfile.FrameList[property.relatedList[0].RelatedBoneID].RotationMatrix, modellist[property.relatedList[0].RelatedModelID].Scaling);
				}
				
			}
		}

		public override void UpdatePhysics(PhysicsContext physics, float elapsedTime)
		{
			//do nothing
		}
		public override void MotionAfterPhysics(PhysicsContext physics, bool stillMode, float elapsedTime)
		{
			//do nothing
		}
		public override void Motion(MotionData[] motionlist, PropertyData property)
		{
			BaseMotion(motionlist);
			UpdateMatrix(property);
		}

		private void BaseMotion(MotionData[] motionlist)
		{
			// Each frame is reset before motion is applied, and motion entry i goes to frame i.
			for (int i = 0; i < FrameList.Length; i++)
			{
				FrameList[i].InitFrameMatrix();
			}

			for (int i = 0; i < motionlist.Length; i++)
			{
				FrameList[i].SetUserMotion(motionlist[i].Quaternion, motionlist[i].Move);
			}
		}
		public override void UpdateMatrix(PropertyData property)
		{
			UpdateMatrix(RootFrame, Matrix.Identity, Matrix.Identity);
		}
		public void UpdateMatrix(PmxFrame frame, Matrix matrix, Matrix parentrotate)
		{
			// A related entry replaces both the parent matrix and the parent rotation passed in.
			if(relatedBonesMatrices.ContainsKey(frame.Bone.Index))
			{
				matrix = relatedBonesMatrices[frame.Bone.Index].CombinedMatrix;
				parentrotate = relatedBonesMatrices[frame.Bone.Index].RotateMatrix;
			}
			Matrix rotatematrix = Matrix.RotationQuaternion(frame.UserRotation);
			frame.ParentMatrix = matrix;
			frame.ParentRotationMatrix = parentrotate;
			frame.RotationMatrix = rotatematrix * parentrotate;

			// The frame rotates about its bone position: for a bone at (0,10,0) with no rotation
			// and UserXYZ (1,0,0), translating by -10 and then +11 leaves a net (1,0,0) before the
			// parent matrix.
			frame.CombinedMatrix = Matrix.Translation(-frame.Bone.Position) * rotatematrix * Matrix.Translation(frame.Bone.Position + frame.UserXYZ + frame.InhereXYZ) * matrix;

			if (frame.Sibling != null)
			{
				// Siblings receive the same parent matrices as this frame.
				UpdateMatrix(frame.Sibling, matrix, parentrotate);
			}

			if (frame.FirstChild != null)
			{
				// Children take this frame's combined matrix as parent, with the parent rotation
				// this frame received.
				UpdateMatrix(frame.FirstChild, frame.CombinedMatrix, parentrotate);
			}

		}

		protected override void CreateInhereBoneList()
		{
			// Empty lists mean there are no bones with inherited rotation or inherited movement.
			InhereAngleBoneList = new List<PmxBone>(0);
			InhereMoveBoneList = new List<PmxBone>(0);
		}


	}

}
