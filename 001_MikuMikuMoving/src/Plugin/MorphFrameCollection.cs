/*
 * Gives plugins read and write access to the keyframes of one morph, held in morphdata[MorphID] of
 * the model's current MotionSequence. Every member finds that list again through
 * Controller.ObjectList, so switching the current sequence changes what the collection sees. Reads
 * convert internal MorphFrameData to plugin form with CommonAPI.ConvertTo. Writes convert back,
 * stamping each frame with the morph's name from the model file, and insert it through
 * Sequencer.AddSort, or in ReplaceAllKeyFrames by appending directly after sorting. Enumeration
 * and the indexer return CMorphFrameData views by list index, and the selected variant keeps only
 * entries whose Selected flag is set.
 */
using MikuMikuPlugin;
using SlimDX;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MikuMikuMoving.Plugin
{
    public class MorphFrameCollection : MikuMikuPlugin.MorphFrameCollection, System.Collections.Generic.IEnumerable<IMorphFrameData>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int MorphID { get; set; }

        internal MorphFrameCollection(SystemController _controller, int _modelID, int _morphID) {
            Controller = _controller;
            ModelID = _modelID;
            MorphID = _morphID;
        }

        /// <summary>
        /// Returns a new list in stored order. The 'as MotionSequence' cast yields null for any
        /// other sequence type, and the member then throws on morphdata.
        /// </summary>
        public List<MikuMikuPlugin.MorphFrameData> GetKeyFrames() {
            List<MikuMikuPlugin.MorphFrameData> framelist = new List<MikuMikuPlugin.MorphFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count; i++) {
                framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][i]));
            }
            return framelist;
        }
        public List<MikuMikuPlugin.MorphFrameData> GetSelectedKeyFrames() {
            List<MikuMikuPlugin.MorphFrameData> framelist = new List<MikuMikuPlugin.MorphFrameData>();
            for (int i = 0; i < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count; i++) {
                if ((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][i].Selected) {
                    framelist.Add(CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][i]));
                }
            }
            return framelist;
        }
        public MikuMikuPlugin.MorphFrameData GetFrame(long frameNumber) {
            return CommonAPI.ConvertTo((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).GetMorph(MorphID, frameNumber));
        }

        /// <summary>
        /// The converted frame takes its name from the model file's morph entry rather than from
        /// fdata. The panel refresh runs after the insert.
        /// </summary>
        public void AddKeyFrame(MikuMikuPlugin.MorphFrameData fdata) {
            Sequencer.AddSort<MikuMikuMoving.MorphFrameData>((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID], CommonAPI.ConvertTo(fdata, Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].Name));
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        /// <summary>
        /// Inserts every frame in turn, then refreshes the active panel once.
        /// </summary>
        public void AddKeyFrame(List<MikuMikuPlugin.MorphFrameData> framelist) {
            for (int i = 0; i < framelist.Count; i++) {
                Sequencer.AddSort<MikuMikuMoving.MorphFrameData>((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID], CommonAPI.ConvertTo(framelist[i], Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].Name));
            }
            if (Controller.ActiveSequencePanel != null) {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        public void ReplaceAllKeyFrames(List<MikuMikuPlugin.MorphFrameData> framelist) {
            // Sorts the caller's list in place by FrameNumber, which the overwrite check below
            // relies on so that equal frame numbers sit next to each other.
            framelist.Sort(delegate(MikuMikuPlugin.MorphFrameData f1, MikuMikuPlugin.MorphFrameData f2) { return f1.FrameNumber.CompareTo(f2.FrameNumber); });
            // mFrame starts at 0, so an incoming frame 0 counts as a repeat and overwrites the
            // last entry that remains after ClearMorphFrames. This relies on ClearMorphFrames
            // leaving at least one entry.
            long mFrame = 0;
            (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).ClearMorphFrames();
            for (int i = 0; i < framelist.Count; i++) {
                // When consecutive sorted frames share a non-negative number, the later one
                // replaces the last entry instead of adding another. For example, frames 0, 5, 5,
                // 8 give overwrite, add, overwrite, add, so only the second frame 5 in sorted
                // order survives.
                if (mFrame == framelist[i].FrameNumber && framelist[i].FrameNumber >= 0) {
                    //上書き
                    (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][(Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count - 1] = CommonAPI.ConvertTo(framelist[i], Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].Name);//ソートはそのまま。
                }
                else {
                    //登録
                    (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Add(CommonAPI.ConvertTo(framelist[i], Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].Name));
                }
                mFrame = framelist[i].FrameNumber;
            }
        }

        public void RemoveKeyFrame(long frameNumber) {
            // モーフキーフレームを削除する。先頭のキーフレームは削除できない
            MotionSequence motseq = Controller.ObjectList[ModelID].CurrentSequence as MotionSequence;

            // A negative index means no key sits at exactly frameNumber, and then nothing changes
            // and no refresh runs.
            int frame_i = Sequencer.GetSameFrameIndex<MikuMikuMoving.MorphFrameData>(motseq.morphdata[MorphID], frameNumber);
            if (frame_i >= 0) {
                if (frame_i > 0) {
                    // The remove event receives the frame and MorphID while the frame is still in
                    // the list, and RemoveAt follows.
                    motseq.OnRemoveFrameData(motseq.morphdata[MorphID][frame_i], MorphID, 0);
                    motseq.morphdata[MorphID].RemoveAt(frame_i);
                }
                else if (frame_i == 0) {
                    motseq.OnRemoveFrameData(motseq.morphdata[MorphID][frame_i], MorphID, 0);
                    // The new entry keeps the old first key's boneName and passes zeros for the
                    // other two constructor values. OnAddFrameData then announces it, so the list
                    // never loses index 0.
                    motseq.morphdata[MorphID][frame_i] = new MikuMikuMoving.MorphFrameData(motseq.morphdata[MorphID][0].boneName,0,0);
                    motseq.OnAddFrameData(motseq.morphdata[MorphID][frame_i], MorphID, 0);
                }
                // One refresh covers both branches.
                if (Controller.ActiveSequencePanel != null) {
                    Controller.ActiveSequencePanel.UpdateSelectedList();
                }
            }
        }
        /// <summary>
        /// The count is read again on each step, so keys added or removed during enumeration change
        /// which views come out.
        /// </summary>
        public IEnumerator<IMorphFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count; n++) {
                yield return new CMorphFrameData(Controller, ModelID, MorphID, n);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        public int Count {
            get { return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count; }
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public IMorphFrameData this[int index] {
            get {
                if (index >= 0 && index < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count) {
                    return new CMorphFrameData(Controller, ModelID, MorphID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Supports enumeration only. It yields views at the original list indexes of the selected
    /// keys, in list order.
    /// </summary>
    public class SelectedMorphFrameCollection : MikuMikuPlugin.SelectedMorphFrameCollection, System.Collections.Generic.IEnumerable<IMorphFrameData>
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int MorphID { get; set; }

        internal SelectedMorphFrameCollection(SystemController _controller, int _modelID, int _morphID) {
            Controller = _controller;
            ModelID = _modelID;
            MorphID = _morphID;
        }

        public IEnumerator<IMorphFrameData> GetEnumerator() {
            for (int n = 0; n < (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID].Count; n++) {
                if ((Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphdata[MorphID][n].Selected) {
                    yield return new CMorphFrameData(Controller, ModelID, MorphID, n);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
