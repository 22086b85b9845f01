/*
 * Exposes the layers of the camera motion as plugin objects. The collection counts stages on
 * channel 0 of Controller.CameraObject's current sequence and creates one CameraLayer per index.
 * Each layer reads its current motion and name from that sequence, sets a temporary motion and
 * raises UpdatedCameraFromPlugin, renames through the controller, and builds frame collections for
 * its own layer ID.
 */
using System.Collections;
using System.Collections.Generic;
using DxMath;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class CameraLayerCollection : MikuMikuPlugin.CameraLayerCollection
    {
        internal SystemController Controller;
        internal int CameraID { get; set; }

        internal CameraLayerCollection(SystemController _controller, int _cameraID)
        {
            Controller = _controller;
            CameraID = _cameraID;
        }

        public IEnumerator<MikuMikuPlugin.CameraLayer> GetEnumerator()
        {
            for (int i = 0; i < Controller.CameraObject.CurrentSequence.StageCount[0]; i++)
            {
                yield return new CameraLayer(Controller, CameraID, i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Read live from the sequence, so it changes as layers are added or removed.
        /// </summary>
        public int Count { get { return Controller.CameraObject.CurrentSequence.StageCount[0]; } }

        public MikuMikuPlugin.CameraLayer this[int index] {
            get {
                if (index >= 0 && index < Count)
                {
                    return new CameraLayer(Controller, CameraID, index);
                }
                else return null;
            }
        }
    }

    public class CameraLayer : MikuMikuPlugin.CameraLayer
    {
        internal SystemController Controller;
        internal int CameraID { get; set; }
        public int LayerID { get; protected set; }

        internal CameraLayer(SystemController _controller, int _cameraID, int _layerID)
        {
            Controller = _controller;
            CameraID = _cameraID;
            LayerID = _layerID;
        }

        /// <summary>
        /// Uses the same field mapping as Camera.CurrentMotion: angle in quaternion X, Y and Z,
        /// radius and field of view in ValueA and ValueB. It reads through GetCurrentMotion for
        /// this layer and writes with SetTemporaryMotion instead of replacing motionvalues.
        /// </summary>
        public CameraMotionData CurrentLocalMotion
        {
            get {
                MikuMikuMoving.MotionData mdata = Controller.CameraObject.GetCurrentMotion(0, LayerID);
                return new CameraMotionData(CommonAPI.ConvertTo(mdata.Move),
                    new Vector3(mdata.Quaternion.X, mdata.Quaternion.Y, mdata.Quaternion.Z),
                    mdata.ValueA, mdata.ValueB);
            }
            set
            {
                Controller.CameraObject.SetTemporaryMotion(0, LayerID, new MikuMikuMoving.MotionData(
                        CommonAPI.ConvertTo(value.Position),
                        new SlimDX.Quaternion(value.Angle.X, value.Angle.Y, value.Angle.Z, 1.0f),
                        SlimDX.Vector3.Zero, value.Radius, value.Fov));
                Controller.UpdatedCameraFromPlugin = true;
            }
        }

        public string Name
        {
            get
            {
                return (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).stageNames[0][LayerID];
            }
            // Layer 0 cannot be renamed, and null or empty names are ignored.
            set
            {
                if (LayerID > 0 && !string.IsNullOrEmpty(value))
                {
                    Controller.RenameCameraMotionStage(LayerID, value);
                }
            }
        }

        /// <summary>
        /// A new collection on each access, bound to this layer's ID.
        /// </summary>
        public MikuMikuPlugin.CameraFrameCollection Frames { 
            get { return new CameraFrameCollection(Controller, CameraID, LayerID); } 
        }

        public MikuMikuPlugin.CameraSelectedFrameCollection SelectedFrames {
            get { return new CameraSelectedFrameCollection(Controller, CameraID, LayerID); } 
        }
    }
}
