/*
 * Presents a model's bones as a plugin collection, reachable by position or by name, and creates a
 * new Bone wrapper for each lookup from the model found in Controller.ObjectList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class BoneCollection : MikuMikuPlugin.BoneCollection
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }

        internal BoneCollection(SystemController _controller, int _modelID)
        {
            Controller = _controller;
            ModelID = _modelID;
        }

        public MikuMikuPlugin.Bone RootBone
        {
            // The root is whatever bone index the model file reports as RootFrameIndex.
            get { return new Bone(Controller, ModelID, Controller.ObjectList[ModelID].modelfile.RootFrameIndex); }
        }

        /// <summary>
        /// Bones.Length is re-read on each loop test, so the enumeration follows the model's
        /// current bone count.
        /// </summary>
        public IEnumerator<MikuMikuPlugin.Bone> GetEnumerator()
        {
            for (int i = 0; i < Controller.ObjectList[ModelID].Bones.Length; i++)
            {
                yield return new Bone(Controller, ModelID, i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get { return Controller.ObjectList[ModelID].Bones.Length; } }

        /// <summary>
        /// Returns null rather than throwing for any index outside 0..Count-1.
        /// </summary>
        public MikuMikuPlugin.Bone this[int index] {
            get {
                if (index >= 0 && index < Count)
                {
                    return new Bone(Controller, ModelID, index);
                }
                else return null;
            }
        }
        /// <summary>
        /// Looks the name up in the model file's FrameDic and takes the bone index from the matched
        /// entry. A null or empty name, a model without a model file, or an unknown name all give
        /// null.
        /// </summary>
        public MikuMikuPlugin.Bone this[string name]
        {
            get
            {
                if (!string.IsNullOrEmpty(name)
                    && Controller.ObjectList[ModelID].modelfile != null
                    && Controller.ObjectList[ModelID].modelfile.FrameDic.ContainsKey(name))
                {
                    return new Bone(Controller, ModelID, Controller.ObjectList[ModelID].modelfile.FrameDic[name].Bone.Index);
                }
                else return null;
            }
        }
    }
}
