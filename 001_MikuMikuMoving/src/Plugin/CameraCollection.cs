/*
 * Wraps the render panel's camera list for plugins. The collection hands out Camera objects that
 * keep only a list index and resolve the CameraObject through the controller on every access. A
 * Camera forwards layer and column edits to controller methods, reads or writes the motion of
 * channel 0 in the camera's current sequence, and reads its matrices from the render panel's
 * active camera. Writing the motion sets UpdatedCameraFromPlugin, so the host can tell that a
 * plugin changed the camera.
 */
using System.Collections;
using System.Collections.Generic;
using DxMath;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class CameraCollection : MikuMikuPlugin.CameraCollection
    {
        internal SystemController Controller;

        internal CameraCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        public IEnumerator<MikuMikuPlugin.Camera> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return new Camera(Controller, i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get { return Controller.RenderPanel.cameralist.Count; } }

        public MikuMikuPlugin.Camera this[int index] {
            get {
                if (index >= 0 && index < Count)
                {
                    return new Camera(Controller, index);
                }
                else return null;
            }
        }
    }

    public class Camera : MikuMikuPlugin.Camera
    {
        internal SystemController Controller;
        public int ID { get; protected set; }

        /// <summary>
        /// Resolved on each use, so it follows whatever object sits at ID in cameralist at that
        /// moment.
        /// </summary>
        private CameraObject CameraObj { get { return Controller.RenderPanel.cameralist[ID]; } }

        internal Camera(SystemController _controller, int _id)
        {
            Controller = _controller;
            ID = _id;
        }

        public MikuMikuPlugin.CameraLayer AddLayer(string name)
        {
            // Camera motion uses channel 0 only. The new layer takes the current stage count as
            // its ID, so 2 existing layers give ID 2; the count must be read before the stage is
            // added.
            int newLayer = CameraObj.CurrentSequence.StageCount[0];
            Controller.AddCameraMotionStage(CameraObj, newLayer);
            Controller.RenameCameraMotionStage(newLayer, name);
            return new CameraLayer(Controller, ID, newLayer);
        }

        /// <summary>
        /// Any ID outside 1..count-1 is ignored silently.
        /// </summary>
        public void RemoveLayer(int layerID)
        {
            //0番レイヤは削除できない
            if (layerID > 0 && layerID < CameraObj.CurrentSequence.StageCount[0])
                Controller.RemoveCameraMotionStage(layerID);
        }

        public void RemoveLayer(MikuMikuPlugin.CameraLayer layer)
        {
            RemoveLayer(layer.LayerID);
        }

        /// <summary>
        /// The camera angle travels in the X, Y and Z of the motion's quaternion field: W is set to
        /// 1.0 on write and dropped on read. ValueA and ValueB carry radius and field of view. The
        /// setter replaces motionvalues[0] directly instead of going through a temporary motion.
        /// </summary>
        public CameraMotionData CurrentMotion
        {
            get
            {
                MikuMikuMoving.MotionData mdata = CameraObj.CurrentSequence.motionvalues[0];
                return new CameraMotionData(CommonAPI.ConvertTo(mdata.Move),
                    new Vector3(mdata.Quaternion.X, mdata.Quaternion.Y, mdata.Quaternion.Z),
                    mdata.ValueA, mdata.ValueB);
            }
            set
            {
                (CameraObj.CurrentSequence as MikuMikuMoving.CameraSequence).motionvalues[0] = new MikuMikuMoving.MotionData(
                        CommonAPI.ConvertTo(value.Position),
                        new SlimDX.Quaternion(value.Angle.X, value.Angle.Y, value.Angle.Z, 1.0f),
                        SlimDX.Vector3.Zero, value.Radius, value.Fov);
                Controller.UpdatedCameraFromPlugin = true;
            }
        }

        /// <summary>
        /// Taken from RenderPanel.camera, not from the cameralist entry at ID.
        /// </summary>
        public Matrix ProjectionMatrix 
        { 
            get{ 
                return CommonAPI.ConvertTo(Controller.RenderPanel.camera.Projection); 
            }
        }

        public Matrix ViewMatrix
        {
            get
            {
                return CommonAPI.ConvertTo(Controller.RenderPanel.camera.View);
            }
        }

        public MikuMikuPlugin.CameraLayerCollection Layers
        {
            get { return new CameraLayerCollection(Controller, ID); }
        }

        /// <summary>
        /// The column type is cast to the host enum by numeric value, so both enums must use the
        /// same values.
        /// </summary>
        public void InsertColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            Controller.InsertColumn(CameraObj, frameposition, (EditColumnType)columnType);
        }

        public void RemoveColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            Controller.RemoveColumn(CameraObj, frameposition, (EditColumnType)columnType);
        }
    }
}
