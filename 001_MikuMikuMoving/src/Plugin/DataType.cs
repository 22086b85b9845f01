    /*
     * Exposes the editor's accessories and audio tracks to plugins through the MikuMikuPlugin
     * types, using thin wrappers that store only the SystemController and an index or ID. Every
     * property and method looks the live object up again through the controller on each call. As a
     * result a wrapper sees current data, but its index can point at a different item, or past the
     * end, once the underlying lists change. Collections build new wrapper objects for every
     * enumeration step and indexer call, and their indexers return null instead of throwing when
     * out of range.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MikuMikuPlugin;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    
    namespace MikuMikuMoving.Plugin
    {
        /// <summary>
        /// Live view over RenderPanel.accessorylist; Count is re-read on each access.
        /// </summary>
        public class AccessoryCollection : MikuMikuPlugin.AccessoryCollection {
            internal SystemController Controller;
            internal AccessoryCollection(SystemController _controller) {
                Controller = _controller;
            }
            /// <summary>
            /// Walks the list by position, but hands each Accessory the entry's ID, which is then
            /// used as a key into ObjectList rather than as a list position.
            /// </summary>
            public System.Collections.Generic.IEnumerator<MikuMikuPlugin.Accessory> GetEnumerator() {
                for (int i = 0; i < Count; i++) {
                    yield return (MikuMikuPlugin.Accessory)new Accessory(Controller, Controller.RenderPanel.accessorylist[i].ID);
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
            public int Count { get { return Controller.RenderPanel.accessorylist.Count; } }
            /// <summary>
            /// Out-of-range indexes, including negatives, return null.
            /// </summary>
            public MikuMikuPlugin.Accessory this[int index] {
                get
                {
                    if (index >= 0 && index < Count) {
                        return new Accessory(Controller, Controller.RenderPanel.accessorylist[index].ID);
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Accessory wrapper keyed by its object ID. Its motion lives in slot 0 of the object, the
        /// same slot that Bone(Controller, ID, 0) addresses, so the layer calls all pass 0.
        /// </summary>
        public class Accessory : MikuMikuPlugin.Accessory {
            internal SystemController Controller;
            public Guid GUID { get { return Controller.ObjectList[ID].GUID; } }
            public int ID { get; protected set; }
            internal Accessory(SystemController _controller, int _id) {
                Controller = _controller;
                ID = _id;
            }
            /// <summary>
            /// The new layer goes at the end: with three stages in slot 0, stageIndex is 3, a stage
            /// is added there and renamed, and a MotionLayer for index 3 is returned.
            /// </summary>
            public MikuMikuPlugin.MotionLayer AddLayer(string name) {
                int stageIndex = Controller.ObjectList[ID].CurrentSequence.StageCount[0];
    
                Controller.AddBoneMotionStage(Controller.ObjectList[ID], 0, stageIndex);
                Controller.RenameBoneMotionStage(Controller.ObjectList[ID], 0, stageIndex, name);
                return new MotionLayer(Controller, ID, 0, stageIndex);
            }
            /// <summary>
            /// Indexes at or past the stage count are ignored silently.
            /// </summary>
            public void RemoveLayer(int layerID) {
                if (layerID < Controller.ObjectList[ID].CurrentSequence.StageCount[0]) {
                    Controller.RemoveBoneMotionStage(Controller.ObjectList[ID], 0, layerID);
                }
            }
            public void RemoveLayer(MikuMikuPlugin.MotionLayer layer) {
                RemoveLayer(layer.LayerID);
            }
            /// <summary>
            /// Reads and writes go through a temporary Bone wrapper for slot 0.
            /// </summary>
            public MikuMikuPlugin.MotionData CurrentLocalMotion {
                get { return new Bone(Controller, ID, 0).CurrentLocalMotion; }
                set { new Bone(Controller, ID, 0).CurrentLocalMotion = value; }
            }
            public MikuMikuPlugin.MotionLayerCollection Layers {
                get { return new MotionLayerCollection(Controller, ID, 0); }
            }
            public MikuMikuPlugin.SelectedMotionLayerCollection SelectedLayers {
                get { return new SelectedMotionLayerCollection(Controller, ID, 0); }
            }
            /// <summary>
            /// The plugin enum is cast to the internal EditColumnType by numeric value, so the two
            /// enums must keep matching values.
            /// </summary>
            public void InsertColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType) {
                Controller.InsertColumn(Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
            }
            public void RemoveColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType) {
                Controller.RemoveColumn(Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
            }
        }
    
    
    
    
        /// <summary>
        /// Adds and removes tracks only at the end of AudioSequence.Tracks.
        /// </summary>
        public class AudioTrackCollection : MikuMikuPlugin.AudioTrackCollection {
            internal SystemController Controller;
            internal AudioTrackCollection(SystemController _controller) {
                Controller = _controller;
            }
            /// <summary>
            /// The returned wrapper points at index Count - 1, which is the last track after
            /// adding.
            /// </summary>
            public MikuMikuPlugin.AudioTrack AddTrack() {
                Controller.AddAudioTrack();
                return new AudioTrack(Controller, Controller.AudioSequence.Tracks.Count - 1);
            }
            /// <summary>
            /// Removes the last track.
            /// </summary>
            public void RemoveTrack() {
                Controller.RemoveAudioTrack(Controller.AudioSequence.Tracks.Count - 1, false);
            }
            public System.Collections.Generic.IEnumerator<MikuMikuPlugin.AudioTrack> GetEnumerator() {
                for (int i = 0; i < Controller.AudioSequence.Tracks.Count; i++) {
                    yield return (MikuMikuPlugin.AudioTrack)new AudioTrack(Controller, i);
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
            public int Count { get { return Controller.AudioSequence.Tracks.Count; } }
            public MikuMikuPlugin.AudioTrack this[int index] {
                get {
                    if (index >= 0 && index < Count) {
                        return new AudioTrack(Controller, index);
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Track wrapper keyed by its position in AudioSequence.Tracks; each call checks that this
        /// position is still in range.
        /// </summary>
        internal class AudioTrack : MikuMikuPlugin.AudioTrack {
            internal SystemController Controller;
            public int TrackID { get; protected set; }
            internal AudioTrack(SystemController _controller, int _trackid) {
                Controller = _controller;
                TrackID = _trackid;
            }
            /// <summary>
            /// Returns false without calling the controller when the track index is out of range;
            /// otherwise it returns the controller's result.
            /// </summary>
            public bool AddAudio(string filename, double startFrame) {
                if (TrackID < Controller.AudioSequence.Tracks.Count)
                {
                    return Controller.AddAudioFile(filename, TrackID, startFrame);
                }
                return false;
            }
            public void RemoveAudio(MikuMikuPlugin.Audio audio) {
                RemoveAudio(audio.AudioID);
            }
            /// <summary>
            /// Removes only when both the track and audio positions are in range; otherwise nothing
            /// happens.
            /// </summary>
            public void RemoveAudio(int audioID) {
                if (TrackID < Controller.AudioSequence.Tracks.Count && audioID < Controller.AudioSequence.Tracks[TrackID].mediaList.Count) {
                    Controller.AudioSequence.RemoveMediaFileFromPlugin(TrackID, Controller.AudioSequence.Tracks[TrackID].mediaList[audioID]);
                }
            }
    
            public MikuMikuPlugin.AudioCollection Audios {
                get { return new AudioCollection(Controller, TrackID); }
            }
        }
        /// <summary>
        /// Live view over one track's mediaList, addressed by track position.
        /// </summary>
        internal class AudioCollection : MikuMikuPlugin.AudioCollection {
            internal SystemController Controller;
            internal int TrackID { get; set; }
            internal AudioCollection(SystemController _controller, int _trackid) {
                Controller = _controller;
                TrackID = _trackid;
            }
            public System.Collections.Generic.IEnumerator<MikuMikuPlugin.Audio> GetEnumerator() {
                for (int i = 0; i < Controller.AudioSequence.Tracks[TrackID].mediaList.Count; i++) {
                    yield return new Audio(Controller, TrackID, i);
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
            public int Count { get { return Controller.AudioSequence.Tracks[TrackID].mediaList.Count; } }
            public MikuMikuPlugin.Audio this[int index] {
                get
                {
                    if (index >= 0 && index < Count) {
                        return new Audio(Controller, TrackID, index);
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Audio clip wrapper addressed by track position and by position in that track's
        /// mediaList.
        /// </summary>
        internal class Audio : MikuMikuPlugin.Audio {
            internal SystemController Controller;
            internal int TrackID { get; set; }
            public int AudioID { get; protected set; }
            internal Audio(SystemController _controller, int _trackID, int _audioID) {
                Controller = _controller;
                TrackID = _trackID;
                AudioID = _audioID;
            }
            /// <summary>
            /// Moves the clip within its own track. The frame is converted to time at ten million
            /// units per second: if FPS were 30, frame 60 would be 2 s and destTime 20,000,000. The
            /// move is refused if any other file on the track overlaps the new span, and touching
            /// ends count as overlap, so a file ending at 100 blocks a move to destTime 100. A
            /// successful move refreshes the sequence and the wave panel.
            /// </summary>
            public bool Move(double destFrame) {
                if (TrackID < Controller.AudioSequence.Tracks.Count && AudioID < Controller.AudioSequence.Tracks[TrackID].mediaList.Count) {
                    MediaFile movingAudio = Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID];
                    long destTime = (long)((destFrame / SystemController.FPS) * 10000000);
                    foreach (MediaFile file in Controller.AudioSequence.Tracks[TrackID].mediaList) {
                        if (file != movingAudio && ((file.StartTime <= destTime + movingAudio.Duration && file.StartTime + file.Duration >= destTime))) {
                            return false;
                        }
                    }
                    Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].StartTime = destTime;
                    Controller.AudioSequence.Refresh();
                    Controller.audioWavePanel.Refresh();
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Uses the destination wrapper's TrackID.
            /// </summary>
            public bool Move(MikuMikuPlugin.AudioTrack destTrack, double destFrame) {
                return Move(destTrack.TrackID, destFrame);
            }
            /// <summary>
            /// Moves the clip to another track. Negative frames are refused here, and selections
            /// are cleared even when the move is then refused. Overlap is checked on the
            /// destination track only; the file is then added there, the track is re-sorted, and
            /// the file is removed from the source. This wrapper's TrackID and AudioID are left
            /// unchanged, so after a move they may no longer refer to the moved file.
            /// </summary>
            public bool Move(int destTrackID, double destFrame) {
                if (TrackID < Controller.AudioSequence.Tracks.Count && destTrackID < Controller.AudioSequence.Tracks.Count && destFrame >= 0) {
                    Controller.AudioSequence.ClearSelections();
                    AudioSequenceTrack SrcTrack = Controller.AudioSequence.Tracks[TrackID];
                    AudioSequenceTrack DstTrack = Controller.AudioSequence.Tracks[destTrackID];
    
                    if (AudioID < SrcTrack.mediaList.Count) {
                        MediaFile movingAudio = SrcTrack.mediaList[AudioID];
                        long destTime = (long)((destFrame / SystemController.FPS) * 10000000);
                        foreach (MediaFile file in DstTrack.mediaList) {
                            if (file != movingAudio && ((file.StartTime <= destTime + movingAudio.Duration && file.StartTime + file.Duration >= destTime))) {
                                return false;
                            }
                        }
                        movingAudio.StartTime = destTime;
                        DstTrack.mediaList.Add(movingAudio);
                        DstTrack.SortMediaItem();
                        SrcTrack.mediaList.Remove(movingAudio);
                        Controller.AudioSequence.Refresh();
                        Controller.audioWavePanel.Refresh();
                        return true;
                    }
                }
                return false;
            }
    
            /// <summary>
            /// Decodes the file at FileName through MediaFile.GetAudioBuffer; the format it reports
            /// is discarded.
            /// </summary>
            public byte[] GetAudioBuffer() {
                MediaWaveFormat Format;
                return MediaFile.GetAudioBuffer(FileName, out Format);
            }
            /// <summary>
            /// The setter calls the same-track Move and discards its result, so a refused move
            /// leaves StartFrame as it was.
            /// </summary>
            public double StartFrame {
                get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].StartFrame; }
                set { Move(value); }
            }
            public double DurationFrame {
                get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].DurationFrame; }
            }
            public string FileName { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].FilePath; } }
            /// <summary>
            /// These pass through the clip's WaveFormat fields, read anew on each access.
            /// </summary>
            public short wFormatTag { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.wFormatTag; } }
            public short nChannels { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.nChannels; } }
            public int nSamplesPerSec { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.nSamplesPerSec; } }
            public int nAvgBytesPerSec { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.nAvgBytesPerSec; } }
            public int nBlockAlign { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.nBlockAlign; } }
            public int wBitsPerSample { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.wBitsPerSample; } }
            public short cbSize { get { return Controller.AudioSequence.Tracks[TrackID].mediaList[AudioID].WaveFormat.cbSize; } }
    
        }
    }
