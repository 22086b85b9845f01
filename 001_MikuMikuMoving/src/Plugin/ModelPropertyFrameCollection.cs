/*
 * Exposes a model's property keyframes to plugins by reading and writing the propSequence of the
 * Character stored at Controller.ObjectList[ModelID]. Nothing is cached: every member looks the
 * character up again, so results follow whatever the list holds at call time. Reads turn internal
 * CharacterPropertyData entries into plugin ModelPropertyFrameData through CommonAPI.ConvertTo.
 * Writes convert back, using the ik-enable and related list lengths of the first stored keyframe,
 * and then call RegistProperty. Enumeration and the indexer return CModelPropertyFrameData objects
 * built from the controller, the model ID and a list index. The selected variant filters the same
 * list by each entry's Selected flag.
 */
using MikuMikuPlugin;
using SlimDX;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// Every member reaches the sequence through 'as Character', which yields null for any other
    /// object type, so ObjectList[ModelID] has to hold a Character before any member is used.
    /// </summary>
    public class ModelPropertyFrameCollection : MikuMikuPlugin.ModelPropertyFrameCollection, System.Collections.Generic.IEnumerable<IModelPropertyFrameData>
    {
        /// <summary>
        /// Shared controller whose ObjectList is indexed by ModelID on every access and whose
        /// ActiveSequencePanel is refreshed after edits.
        /// </summary>
        internal SystemController Controller;
        internal int ModelID { get; set; }

        internal ModelPropertyFrameCollection(SystemController _controller, int _modelID) {
            Controller = _controller;
            ModelID = _modelID;
        }

        /// <summary>
        /// Builds a new list on every call, in the order propdatalist stores the frames. Adding
        /// items to the returned list or removing them leaves the sequence unchanged.
        /// </summary>
        public List<ModelPropertyFrameData> GetKeyFrames() {
            List<ModelPropertyFrameData> framelist = new List<ModelPropertyFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count; i++) {
                framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[i]));
            }
            return framelist;
        }
        /// <summary>
        /// Walks the list the same way as GetKeyFrames but keeps only entries whose Selected flag
        /// is set. The result is an empty list when nothing is selected.
        /// </summary>
        public List<ModelPropertyFrameData> GetSelectedKeyFrames() {
            List<ModelPropertyFrameData> framelist = new List<ModelPropertyFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count; i++) {
                if ((Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[i].Selected) {
                    framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[i]));
                }
            }
            return framelist;
        }
        /// <summary>
        /// The result of GetProperty is cast to CharacterPropertyData before conversion, so the
        /// cast throws if GetProperty returns another type.
        /// </summary>
        public ModelPropertyFrameData GetFrame(long frameNumber) {
            return CommonAPI.ConvertTo((CharacterPropertyData)(Controller.ObjectList[ModelID] as Character).propSequence.GetProperty(frameNumber));
        }

        public void AddKeyFrame(ModelPropertyFrameData fdata) {
            // Converted frames need ik-enable and related arrays sized to match the model, and
            // keyframe 0 supplies both lengths. RemoveKeyFrame resets that entry rather than
            // deleting it, but an empty propdatalist would make this index throw.
            int ik = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].ikEnableList.Length;
            int rl = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].relatedList.Length;
            (Controller.ObjectList[ModelID] as Character).propSequence.RegistProperty(CommonAPI.ConvertTo(fdata, ModelID, ik, rl));

            // The panel refresh runs only while a sequence panel is active.
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        /// <summary>
        /// The batch form reads the two sizes once and registers every frame before a single panel
        /// refresh.
        /// </summary>
        public void AddKeyFrame(List<ModelPropertyFrameData> framelist) {
            int ik = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].ikEnableList.Length;
            int rl = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].relatedList.Length;
            for (int i = 0; i < framelist.Count; i++) {
                (Controller.ObjectList[ModelID] as Character).propSequence.RegistProperty(CommonAPI.ConvertTo(framelist[i], ModelID, ik, rl));
            }
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        public void ReplaceAllKeyFrames(List<ModelPropertyFrameData> framelist) {
            // Sorts the caller's own list in place by FrameNumber, so the caller sees the new
            // order afterwards. For example, frames 30, 0, 10 are registered as 0, 10, 30.
            framelist.Sort(delegate(ModelPropertyFrameData f1, ModelPropertyFrameData f2) { return f1.FrameNumber.CompareTo(f2.FrameNumber); });

            (Controller.ObjectList[ModelID] as Character).propSequence.ClearFrames();
            // The sizes are read after ClearFrames, so propdatalist must still hold an entry at
            // index 0 once it is cleared.
            int ik = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].ikEnableList.Length;
            int rl = (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[0].relatedList.Length;

            // No panel refresh follows this loop, which differs from both AddKeyFrame overloads.
            for (int i = 0; i < framelist.Count; i++) {
                (Controller.ObjectList[ModelID] as Character).propSequence.RegistProperty(CommonAPI.ConvertTo(framelist[i], ModelID, ik, rl));
            }
        }

        public void RemoveKeyFrame(long frameNumber) {
            // プロパティキーフレームを削除する。フレーム番号0のキーフレームは削除できない。
            CharacterPropertySequence propseq = (Controller.ObjectList[ModelID] as Character).propSequence;

            // The frame_i >= 0 check treats a negative result as no key at exactly frameNumber,
            // and in that case nothing changes.
            int frame_i = Sequencer.GetSameFrameIndex<CharacterPropertyData>(propseq.propdatalist, frameNumber);
            if (frame_i >= 0) {
                if (frame_i > 0) {
                    // OnRemoveFrameData receives the frame while it is still in the list, and the
                    // list entry is removed afterwards.
                    propseq.OnRemoveFrameData(propseq.propdatalist[frame_i], 0, 0);
                    propseq.propdatalist.RemoveAt(frame_i);

                    if (Controller.ActiveSequencePanel != null) {
                        Controller.ActiveSequencePanel.UpdateSelectedList();
                    }
                }
                else if (frame_i == 0) {
                    //つまり生成時の状態に戻す。
                    propseq.OnRemoveFrameData(propseq.propdatalist[frame_i], 0, 0);
                    // The replacement CharacterPropertyData is sized from the old first key's
                    // ik-enable and related lengths. OnAddFrameData then announces it, so index 0
                    // always stays filled.
                    propseq.propdatalist[frame_i] = new CharacterPropertyData(propseq.propdatalist[0].ikEnableList.Length, propseq.propdatalist[0].relatedList.Length);
                    propseq.OnAddFrameData(propseq.propdatalist[frame_i], 0, 0);
                }
                if (Controller.ActiveSequencePanel != null) {
                    Controller.ActiveSequencePanel.UpdateSelectedList();
                }
            }
        }
        /// <summary>
        /// Yields index-based views. The count is read again on each step, so adding or removing
        /// keys during enumeration changes what gets visited.
        /// </summary>
        public IEnumerator<IModelPropertyFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count; n++) {
                yield return new CModelPropertyFrameData(Controller, ModelID, n);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get { return (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count; }
        }

        /// <summary>
        /// An index outside 0..Count-1 returns null instead of throwing.
        /// </summary>
        public IModelPropertyFrameData this[int index] {
            get {
                if (index >= 0 && index < (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count) {
                    return new CModelPropertyFrameData(Controller, ModelID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Offers enumeration only. Its views keep the original list indexes: if entries 1 and 4 are
    /// selected, views for indexes 1 and 4 are yielded.
    /// </summary>
    public class SelectedModelPropertyFrameCollection : MikuMikuPlugin.SelectedModelPropertyFrameCollection, System.Collections.Generic.IEnumerable<IModelPropertyFrameData>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }

        internal SelectedModelPropertyFrameCollection(SystemController _controller, int _modelID) {
            Controller = _controller;
            ModelID = _modelID;
        }
        
        public IEnumerator<IModelPropertyFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID] as Character).propSequence.propdatalist.Count; n++) {
                if ((Controller.ObjectList[ModelID] as Character).propSequence.propdatalist[n].Selected) {
                    yield return new CModelPropertyFrameData(Controller, ModelID, n);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
