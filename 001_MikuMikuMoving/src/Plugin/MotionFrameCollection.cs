/*
 * Gives plugins access to the keyframes of one bone layer, stored in motiondata[BoneID][LayerID]
 * of the model's current MotionSequence. Reads walk that list directly and convert each
 * MotionFrameData with CommonAPI.ConvertTo. Writes never touch the list themselves. They convert
 * plugin frames using the bone's name and the layer ID and pass them to the model object's
 * RegistFrame, ClearFrames and RemoveKeyFrame. Every add or remove then refreshes the active
 * sequence panel, but ReplaceAllKeyFrames does not. Enumeration and the indexer return
 * CMotionFrameData views addressed by model, bone, layer and index, and the selected variant
 * yields only entries whose Selected flag is set.
 */
using MikuMikuPlugin;
using SlimDX;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving.Plugin
{
    public class MotionFrameCollection : MikuMikuPlugin.MotionFrameCollection, System.Collections.Generic.IEnumerable<IMotionFrameData>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        /// <summary>
        /// Indexes both the model's Bones array, which supplies frame names, and the first level of
        /// motiondata.
        /// </summary>
        internal int BoneID { get; set; }
        /// <summary>
        /// Picks one layer within the bone and is passed along to every registration, removal and
        /// view.
        /// </summary>
        internal int LayerID { get; set; }

        internal MotionFrameCollection(SystemController _controller, int _modelID, int _boneID, int _layerID) {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
            LayerID = _layerID;
        }

        /// <summary>
        /// Only the reading members cast CurrentSequence to MotionSequence. GetFrame and the
        /// writers go through CurrentSequence or the model object without that cast.
        /// </summary>
        public List<MikuMikuPlugin.MotionFrameData> GetKeyFrames() {
            List<MikuMikuPlugin.MotionFrameData> framelist = new List<MikuMikuPlugin.MotionFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count; i++) {
                framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][i]));
            }
            return framelist;
        }
        public List<MikuMikuPlugin.MotionFrameData> GetSelectedKeyFrames() {
            List<MikuMikuPlugin.MotionFrameData> framelist = new List<MikuMikuPlugin.MotionFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count; i++) {
                if ((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][i].Selected) {
                    framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][i]));
                }
            }
            return framelist;
        }
        /// <summary>
        /// The cast assumes GetMotion returns an MikuMikuMoving.MotionFrameData; a different type makes
        /// the cast throw.
        /// </summary>
        public MikuMikuPlugin.MotionFrameData GetFrame(long frameNumber) {
            return CommonAPI.ConvertTo((MikuMikuMoving.MotionFrameData)Controller.ObjectList[ModelID].CurrentSequence.GetMotion(BoneID, LayerID, frameNumber));
        }

        /// <summary>
        /// RegistFrame receives the frame number as a separate argument alongside the converted
        /// frame, and null as its last argument.
        /// </summary>
        public void AddKeyFrame(MikuMikuPlugin.MotionFrameData fdata) {
            Controller.ObjectList[ModelID].RegistFrame(BoneID, LayerID, fdata.FrameNumber, CommonAPI.ConvertTo(fdata, Controller.ObjectList[ModelID].Bones[BoneID].Name, LayerID), null);
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        /// <summary>
        /// Registers every frame, then refreshes the panel once.
        /// </summary>
        public void AddKeyFrame(List<MikuMikuPlugin.MotionFrameData> framelist) {
            for (int i = 0; i < framelist.Count; i++) {
                Controller.ObjectList[ModelID].RegistFrame(BoneID, LayerID, framelist[i].FrameNumber, CommonAPI.ConvertTo(framelist[i], Controller.ObjectList[ModelID].Bones[BoneID].Name, LayerID), null);
            }
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        public void ReplaceAllKeyFrames(List<MikuMikuPlugin.MotionFrameData> framelist) {
            // Sorts the caller's list in place by FrameNumber, so frames are registered in
            // ascending order.
            framelist.Sort(delegate(MikuMikuPlugin.MotionFrameData f1, MikuMikuPlugin.MotionFrameData f2) { return f1.FrameNumber.CompareTo(f2.FrameNumber); });
            // Empties the layer through the model object before registering the new frames. Unlike
            // the add methods, this method does not refresh the panel.
            Controller.ObjectList[ModelID].ClearFrames(BoneID, LayerID);
            for (int i = 0; i < framelist.Count; i++) {
                Controller.ObjectList[ModelID].RegistFrame(BoneID, LayerID, framelist[i].FrameNumber, CommonAPI.ConvertTo(framelist[i], Controller.ObjectList[ModelID].Bones[BoneID].Name, LayerID), null);
            }
        }
        public void RemoveKeyFrame(long frameNumber) {
            // Whether the first key can be removed is decided by the model object's
            // RemoveKeyFrame. The panel refresh below runs whether or not a key was found.
            Controller.ObjectList[ModelID].RemoveKeyFrame(BoneID, LayerID, frameNumber);
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        /// <summary>
        /// Views are index-based, and the count is read again on each step.
        /// </summary>
        public IEnumerator<IMotionFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count; n++) {
                yield return new CMotionFrameData(Controller, ModelID, BoneID, LayerID, n);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get { return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count; }
        }

        /// <summary>
        /// An index outside 0..Count-1 returns null.
        /// </summary>
        public IMotionFrameData this[int index] {
            get {
                if (index >= 0 && index < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count) {
                    return new CMotionFrameData(Controller, ModelID, BoneID, LayerID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Supports enumeration only, yielding selected keys at their original list indexes.
    /// </summary>
    public class SelectedMotionFrameCollection : MikuMikuPlugin.SelectedMotionFrameCollection, System.Collections.Generic.IEnumerable<IMotionFrameData>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int BoneID { get; set; }
        internal int LayerID { get; set; }

        internal SelectedMotionFrameCollection(SystemController _controller, int _modelID, int _boneID, int _layerID) {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
            LayerID = _layerID;
        }

        public IEnumerator<IMotionFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID].Count; n++) {
                if ((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).motiondata[BoneID][LayerID][n].Selected) {
                    yield return new CMotionFrameData(Controller, ModelID, BoneID, LayerID, n);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
