/*
 * Lets plugins read and edit the key frames of one camera motion layer. Every member goes to
 * Controller.CameraObject's current sequence, casts it to CameraSequence and works on
 * motiondata[0][LayerID]; CameraID is only stored and passed on to the frame handles it creates.
 * Edits go through RegistFrame, RemoveKeyFrame and ClearFrames, and each then asks the active
 * sequence panel, if there is one, to refresh its selection list. The selected-frame collection
 * walks the same list and yields only frames marked Selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class CameraFrameCollection : MikuMikuPlugin.CameraFrameCollection
    {
        internal SystemController Controller;
        internal int LayerID;
        internal int CameraID { get; set; }

        internal CameraFrameCollection(SystemController _controller, int _cameraID, int _layerID)
        {
            Controller = _controller;
            CameraID = _cameraID;
            LayerID = _layerID;
        }

        /// <summary>
        /// Builds a new list of converted frames in stored order; adding to it or removing from it
        /// does not change the layer.
        /// </summary>
        public List<MikuMikuPlugin.CameraFrameData> GetKeyFrames()
        {
            List<MikuMikuPlugin.CameraFrameData> ret = new List<MikuMikuPlugin.CameraFrameData>();
            for (int i = 0; i < (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count; i++)
            {
                ret.Add(CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID][i]));
            }
            return ret;
        }

        /// <summary>
        /// The same walk as GetKeyFrames, keeping only frames whose Selected flag is set.
        /// </summary>
        public List<MikuMikuPlugin.CameraFrameData> GetSelectedKeyFrames()
        {
            List<MikuMikuPlugin.CameraFrameData> ret = new List<MikuMikuPlugin.CameraFrameData>();
            for (int i = 0; i < (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count; i++)
            {
                if ((Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID][i].Selected)
                {
                    ret.Add(CommonAPI.ConvertTo((Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID][i]));
                }
            }
            return ret;
        }

        /// <summary>
        /// Takes whatever GetMotion returns for this frame on channel 0 of this layer and casts it
        /// to the host frame type before converting it.
        /// </summary>
        public MikuMikuPlugin.CameraFrameData GetFrame(long frameNumber)
        {
            return CommonAPI.ConvertTo((MikuMikuMoving.CameraFrameData)Controller.CameraObject.CurrentSequence.GetMotion(0, LayerID, frameNumber));
        }

        /// <summary>
        /// Registers one frame at its own FrameNumber; the panel refresh is skipped when no
        /// sequence panel is active.
        /// </summary>
        public void AddKeyFrame(MikuMikuPlugin.CameraFrameData fdata)
        {
            Controller.CameraObject.RegistFrame(0, LayerID, fdata.FrameNumber, CommonAPI.ConvertTo(fdata), null);
            if (Controller.ActiveSequencePanel != null) Controller.ActiveSequencePanel.UpdateSelectedList();
        }

        /// <summary>
        /// Refreshes the panel once after the whole batch, not once per frame.
        /// </summary>
        public void AddKeyFrame(List<MikuMikuPlugin.CameraFrameData> framelist)
        {
            for (int i = 0; i < framelist.Count; i++)
            {
                Controller.CameraObject.RegistFrame(0, LayerID, framelist[i].FrameNumber, CommonAPI.ConvertTo(framelist[i]), null);
            }
            if (Controller.ActiveSequencePanel != null) Controller.ActiveSequencePanel.UpdateSelectedList();
        }

        public void RemoveKeyFrame(long frameNumber)
        {
            Controller.CameraObject.RemoveKeyFrame(0, LayerID, frameNumber);
            if (Controller.ActiveSequencePanel != null) Controller.ActiveSequencePanel.UpdateSelectedList();
        }

        /// <summary>
        /// Sorts the caller's list in place by frame number, so the caller sees the new order. It
        /// then clears the layer before registering, so an empty list leaves the layer with no
        /// frames. For example, frames 30, 0, 15 are registered as 0, 15, 30.
        /// </summary>
        public void ReplaceAllKeyFrames(List<MikuMikuPlugin.CameraFrameData> framelist)
        {
            framelist.Sort((f1, f2) => { return f1.FrameNumber.CompareTo(f2.FrameNumber); });
            Controller.CameraObject.ClearFrames(0, LayerID);
            for (int i = 0; i < framelist.Count; i++)
            {
                Controller.CameraObject.RegistFrame(0, LayerID, framelist[i].FrameNumber, CommonAPI.ConvertTo(framelist[i]), null);
            }
            if (Controller.ActiveSequencePanel != null) Controller.ActiveSequencePanel.UpdateSelectedList();
        }

        /// <summary>
        /// Each handle gets the frame's position i in the layer list, not a copy of the frame.
        /// </summary>
        public IEnumerator<ICameraFrameData> GetEnumerator()
        {
            for (int i = 0; i < (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count; i++)
            {
                yield return new CCameraFrameData(Controller, CameraID, LayerID, i); 
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { 
                return (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count; 
            }
        }

        /// <summary>
        /// Null for any index outside the layer's frame list.
        /// </summary>
        public ICameraFrameData this[int index]
        {
            get {
                if (index >= 0 && index < (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count)
                {
                    return new CCameraFrameData(Controller, CameraID, LayerID, index);
                }
                else return null;
            }
        }
    }

    public class CameraSelectedFrameCollection : MikuMikuPlugin.CameraSelectedFrameCollection
    {
        internal SystemController Controller;
        internal int LayerID;
        internal int CameraID { get; set; }

        internal CameraSelectedFrameCollection(SystemController _controller, int _cameraID, int _layerID)
        {
            Controller = _controller;
            CameraID = _cameraID;
            LayerID = _layerID;
        }

        /// <summary>
        /// Yields the frame's position in the full list, not its rank among selected frames: if
        /// only frames 1 and 4 are selected, the handles carry 1 and 4.
        /// </summary>
        public IEnumerator<ICameraFrameData> GetEnumerator()
        {
            for (int i = 0; i < (Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID].Count; i++)
            {
                if ((Controller.CameraObject.CurrentSequence as MikuMikuMoving.CameraSequence).motiondata[0][LayerID][i].Selected)
                    yield return new CCameraFrameData(Controller, CameraID, LayerID, i);

            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
