/*
 * Lists the layers of one bone of a model for plugins, taking the count from StageCount[BoneID] of
 * the model's current sequence. Each access builds a new MotionLayer wrapper for the layer index,
 * so nothing is cached and the results follow the current sequence. The selected variant walks the
 * same range and keeps the layers for which GetBoneSelect returns true.
 */
using MikuMikuPlugin;
using SlimDX;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving.Plugin
{
    public class MotionLayerCollection : MikuMikuPlugin.MotionLayerCollection, System.Collections.Generic.IEnumerable<MikuMikuPlugin.MotionLayer>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int BoneID { get; set; }

        internal MotionLayerCollection(SystemController _controller, int _modelID, int _boneID) {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
        }

        public IEnumerator<MikuMikuPlugin.MotionLayer> GetEnumerator() {
            // StageCount is read again on each step, so adding or removing layers during
            // enumeration changes how many wrappers come out.
            for (int n = 0; n < Controller.ObjectList[ModelID].CurrentSequence.StageCount[BoneID]; n++) {
                yield return new MotionLayer(Controller, ModelID, BoneID, n);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get {
                return Controller.ObjectList[ModelID].CurrentSequence.StageCount[BoneID];
            }
        }

        /// <summary>
        /// An index outside 0..Count-1 gives null. For example, a bone with 3 layers returns null
        /// for index 3 or -1.
        /// </summary>
        public MikuMikuPlugin.MotionLayer this[int index] {
            get {
                if (index >= 0 && index < Count) {
                    return new MotionLayer(Controller, ModelID, BoneID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Supports enumeration only, and selected layers come out in index order. For example, with
    /// layers 0 and 2 of 3 selected, the wrappers hold LayerID 0 and then 2.
    /// </summary>
    public class SelectedMotionLayerCollection : MikuMikuPlugin.SelectedMotionLayerCollection, System.Collections.Generic.IEnumerable<MikuMikuPlugin.MotionLayer>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int BoneID { get; set; }

        internal SelectedMotionLayerCollection(SystemController _controller, int _modelID, int _boneID) {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
        }

        public IEnumerator<MikuMikuPlugin.MotionLayer> GetEnumerator() {
            for (int n = 0; n < Controller.ObjectList[ModelID].CurrentSequence.StageCount[BoneID]; n++) {
                if (Controller.ObjectList[ModelID].CurrentSequence.GetBoneSelect(BoneID, n)) {
                    yield return new MotionLayer(Controller, ModelID, BoneID, n);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
