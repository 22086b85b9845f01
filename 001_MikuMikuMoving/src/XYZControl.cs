/*
 * Draws an axis gizmo mesh, loaded from the XYZ resource, at a target frame's position and scaled
 * with its distance from the camera. Render calls a delegate that is switched between DoRender and
 * NoRender each time Enable, Frame or SetMotionData runs, so drawing happens only while enabled
 * with a frame set. SetMotionData stores the model and frame, chooses InitialMatrix from the
 * bone's axes, and refreshes LocalTransformMatrix. In Local mode the gizmo turns with the frame's
 * rotation, otherwise it is only translated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class XYZControl : IDisposable
    {
        protected Mesh mesh;
        protected ModelObject model;
        protected PmxFrame targetframe;
        public Matrix GlobalTransformMatrix;
        public Matrix LocalTransformMatrix;
        public Matrix InitialMatrix;
        protected List<MotionData> motiondata;
        protected Matrix[] invertMatrices;
        protected int StageID;

        protected bool enable;
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
                if (enable && targetframe != null)
                {
                    RenderHandler = new XYZControlRenderHandler(DoRender);
                }
                else
                {
                    RenderHandler = new XYZControlRenderHandler(NoRender);
                }
            }
        }

        public bool Visible { get; set; }

        public float Length = 15.0f;

        /// <summary>
        /// Never null after construction, because the constructor sets Enable, which always assigns
        /// one of the two handlers.
        /// </summary>
        private XYZControlRenderHandler RenderHandler;

        public XYZControl(Device device)
        {
            mesh= Mesh.FromMemory(device, Properties.Resources.XYZ, MeshFlags.Managed);            
            this.Enable = false;
        }

        public PmxFrame Frame
        {
            get
            {
                return targetframe;
            }
            set
            {
                targetframe = value;
                if (enable && targetframe != null)
                {
                    RenderHandler = new XYZControlRenderHandler(DoRender);
                }
                else
                {
                    RenderHandler = new XYZControlRenderHandler(NoRender);
                }
            }
        }

        /// <summary>
        /// Combines morph, inherited and parent rotation, then multiplies in the motion quaternions
        /// from the last one down to the one just above stageid and returns the inverse rotation.
        /// Example: 5 entries and stageid 2 apply entries 4 and 3.
        /// </summary>
        public Matrix GetAxisMatrix(ModelObject model, PmxFrame targetframe, int stageid)
        {
            Matrix resultmatrix = Matrix.Identity;
            if (model is Character)
            {
                Matrix ScalingMatrix = Matrix.Scaling(1 / model.Scaling, 1 / model.Scaling, 1 / model.Scaling);
            }
            Quaternion q = targetframe.MorphRotation * targetframe.InherehRotation * Quaternion.RotationMatrix(targetframe.ParentRotationMatrix);
            List<MotionData> data = ((MotionSequence)model.CurrentSequence).motionlist[targetframe.Bone.Index];            
            for (int i = (data.Count - 1); i > stageid; i--)
            {
                q = data[i].Quaternion * q;
            }
            return Matrix.RotationQuaternion(Quaternion.Invert(q));        
        }

        public void Render(Device device,RenderPanel renderpanel,Size windowsize, BoneAxisMode mode)
        {        
            RenderHandler(device, renderpanel, windowsize,mode);
        }

        protected virtual void DoRender(Device device, RenderPanel renderpanel, Size windowsize, BoneAxisMode mode)
        {
            if (Visible)
            {
                // The camera distance is divided by fovAdjust before it is used as the scaling
                // radius.
                Matrix WorldMatrix = GetBoneAxisMatrix((renderpanel.camera.GlobalPosition - targetframe.Position).Length() / renderpanel.camera.fovAdjust, Length, mode);
                
                // Clearing only the depth buffer lets the gizmo draw on top of the scene without
                // erasing its colors.
                device.Clear(ClearFlags.ZBuffer, new SlimDX.Color4(), 1.0f, 0);
                device.SetTransform(TransformState.View, renderpanel.camera.View);
                device.SetTransform(TransformState.Projection, renderpanel.camera.Projection);
                device.SetTransform(TransformState.World, WorldMatrix);
                mesh.DrawSubset(0);
            }        
        }
        
        public Matrix GetBoneAxisMatrix(float camRadius, float Length,BoneAxisMode mode)
        {            
            if (targetframe == null)
            {
                return Matrix.Identity;
            }
            else
            {
                // Keeps the gizmo at a steady on-screen size. Example: distance 30, fovAdjust 1
                // and Length 15 give a factor of 1.5 × 30 / 15 = 3.
                float ScalFactor = 1.5f * camRadius / Length;
                
                // Row-vector order: the scale is applied first, then the axis rotation and
                // translation.
                return Matrix.Scaling(ScalFactor, ScalFactor, ScalFactor) * GetBoneAxisMatrix(mode);

            }
        }
        
        /// <summary>
        /// Needs targetframe to be non-null; the overload above checks this before calling it.
        /// </summary>
        public Matrix GetBoneAxisMatrix(BoneAxisMode mode)
        {
            Matrix resultmatrix;
            if(mode  ==  BoneAxisMode.Local)
            {
                resultmatrix = targetframe.RotationMatrix;
                
                // InitialMatrix aligns the gizmo with the bone's own axes before the frame
                // rotation and position are applied.
                resultmatrix = InitialMatrix * resultmatrix * Matrix.Translation(targetframe.Position);

            }
            else
            {
                resultmatrix =  Matrix.Translation(targetframe.Position);
            }

            return resultmatrix;
        }
        

        protected virtual void NoRender(Device device, RenderPanel renderpanel, Size windowsize, BoneAxisMode mode)
        { 
        }

        public void SetMotionData(List<MotionData> _motiondata, int stage, ModelObject _model, PmxFrame _targetframe)
        {
            this.StageID = stage;
            this.model = _model;
            this.motiondata = _motiondata;
            this.targetframe = _targetframe;
            // Accessories and effect objects use identity; other models build a look-at matrix
            // from the bone's Z and Y axes.
            if (model is Accessory || model is EffectObject)
            {
                this.InitialMatrix = Matrix.Identity;
            }
            else
            {
                this.InitialMatrix = MatrixMath.LookAtMatrix(Vector3.Zero, targetframe.Bone.ZAxis, targetframe.Bone.YAxis);
            }
            UpdateTargetMotionData();
            if (enable && targetframe != null)
            {
                RenderHandler = new XYZControlRenderHandler(DoRender);
            }
            else
            {
                RenderHandler = new XYZControlRenderHandler(NoRender);
            }
        }
        
        public void UpdateTargetMotionData()
        {
            // Does nothing while hidden, so LocalTransformMatrix keeps its previous value until it
            // is called again with Visible set.
            if (Visible)
            {
                Matrix ScalingMatrix = Matrix.Identity;
                if (model is Character)
                {
                    ScalingMatrix = Matrix.Scaling(1 / model.Scaling, 1 / model.Scaling, 1 / model.Scaling);
                }

                LocalTransformMatrix = InitialMatrix * targetframe.RotationMatrix;
            }            
        }
        
        public void Dispose()
        {
            // The Disposed check lets Dispose be called more than once.
            if (this.mesh != null && !this.mesh.Disposed)
            {
                this.mesh.Dispose();
            }
        }        
    }

   abstract class MeshLoader
    {
       public abstract ModelDataObject LoadMesh(string fname);
    }
}
