/*
 * Lists a model's morphs for plugins by index, by name, or filtered by selection. The model file's
 * Morphs array gives both the count and the order. Each access creates a new Morph wrapper that
 * holds only the controller, the model ID and the morph index. Name lookup goes through the model
 * file's MorphIndexDic, and the selected variant reads the Character's morphSelected flags at the
 * same index.
 */
using MikuMikuPlugin;
using SlimDX;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving.Plugin
{
    public class MorphCollection : MikuMikuPlugin.MorphCollection, System.Collections.Generic.IEnumerable<MikuMikuPlugin.Morph>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }

        internal MorphCollection(SystemController _controller, int _modelID) {
            Controller = _controller;
            ModelID = _modelID;
        }

        public IEnumerator<MikuMikuPlugin.Morph> GetEnumerator() {
            for (int n = 0; n < Controller.ObjectList[ModelID].modelfile.Morphs.Length; n++) {
                yield return new Morph(Controller, ModelID, n);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get { return Controller.ObjectList[ModelID].modelfile.Morphs.Length; }
        }

        /// <summary>
        /// An index outside 0..Count-1 gives null. For example, with 12 morphs, index 12 or -1
        /// returns null.
        /// </summary>
        public MikuMikuPlugin.Morph this[int index] {
            get {
                if (index >= 0 && index < Count) {
                    return new Morph(Controller, ModelID, index);
                }
                return null;
            }
        }
        /// <summary>
        /// Returns null for a null or empty name, a missing model file, or a name that
        /// MorphIndexDic lacks, so callers have to check the result.
        /// </summary>
        public MikuMikuPlugin.Morph this[string name] {
            get {
                if (!string.IsNullOrEmpty(name)) {
                    if (Controller.ObjectList[ModelID].modelfile != null) {
                        if (Controller.ObjectList[ModelID].modelfile.MorphIndexDic.ContainsKey(name)) {
                            return new Morph(Controller, ModelID, Controller.ObjectList[ModelID].modelfile.MorphIndexDic[name]);
                        }
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Implements ISelectedMorphCollection and supports enumeration only. Selected morphs are
    /// yielded in morph index order.
    /// </summary>
    public class SelectedMorphCollection : MikuMikuPlugin.ISelectedMorphCollection, System.Collections.Generic.IEnumerable<MikuMikuPlugin.Morph>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }

        internal SelectedMorphCollection(SystemController _controller, int _modelID) {
            Controller = _controller;
            ModelID = _modelID;
        }
        
        public IEnumerator<MikuMikuPlugin.Morph> GetEnumerator() {
            for (int n = 0; n < Controller.ObjectList[ModelID].modelfile.Morphs.Length; n++) {
                // morphSelected is read with the same index as Morphs, so it must be at least as
                // long as Morphs.
                if ((Controller.ObjectList[ModelID] as Character).morphSelected[n]) {
                    yield return new Morph(Controller, ModelID, n);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
