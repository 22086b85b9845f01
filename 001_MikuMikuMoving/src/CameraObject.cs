/*
 * Holds one animatable camera as a timeline object. Camera keys live in a CameraSequence as lists
 * indexed by bone and stage, and a separate CameraPropertySequence keeps a flat list of property
 * keys. Editing calls (selection, undo, column insert and remove, key deletion, copy, VMD import)
 * touch both lists and announce each change through the add and remove frame events. Seek and
 * UpdateBeforePhysics move both sequences to the current frame. Render draws a shared camera mesh
 * plus a wireframe view frustum using the static CameraMesh and vb, which LoadCameraMesh must set
 * up first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
	/// <summary>
	/// A ModelObject with no model file, no center and exactly one bone; most physics, bone and
	/// depth-render overrides are empty.
	/// </summary>
	class CameraObject : ModelObject
    {
        /// <summary>
        /// Set once by the constructor and used to build Name and EnglishName.
        /// </summary>
        private int cameraID;
        public int CameraID { get { return cameraID; } }

        public bool Selected { set; get; }
        public bool IsDefaultCamera { set; get; }

        /// <summary>
        /// Property keys kept apart from the motion keys in sequence; nearly every edit below is
        /// applied to both.
        /// </summary>
        public CameraPropertySequence propSequence;

        public CameraBoneType SelectedBone;

        /// <summary>
        /// The device argument is not used here; the mesh and vertex buffer come from the static
        /// LoadCameraMesh.
        /// </summary>
        public CameraObject(Device device, int _cameraID)
        {
            cameraID = _cameraID;
            modelfile = null;
            HasCenter = false;
            Selected = false;
            propSequence = new CameraPropertySequence();
            // Seeds a frame-0 property key, so propdatalist is never empty after construction;
            // RemoveSelectedKeyFrame and RemoveKeyFrame reset the first key with these same
            // trailing arguments.
            propSequence.propdatalist.Add(new CameraPropertyData(-1, 0, true, true, 1, true, false, 0.1f, 1, -1, -1));
            effects = null;
            sequence = new CameraSequence();
            CurrentSequence = sequence;
            
            CurrentSequence.CreateBoneSelect();
            // One list of temporary motions per bone, with one MotionData per stage; AddStage
            // appends to the inner list so stage indexes stay valid.
            tempmotions = new List<MotionData>[1];
			
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                tempmotions[i] = new List<MotionData>();
				tempmotions[i].Add(new MotionData(Vector3.Zero, Quaternion.Identity));
            }
			// A camera has no bones to pick in the viewport, so the marker array is empty.
			bonemarkercontrols = new BoneMarkerControl[0];
        }

        /// <summary>
        /// Both sequences share the same handlers, so a listener sees camera keys and property keys
        /// through one pair of events.
        /// </summary>
        public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
        {
            sequence.AddFrameData += addHandler;
            sequence.RemoveFrameData += removeHandler;
            propSequence.AddFrameData += addHandler;
            propSequence.RemoveFrameData += removeHandler;
        }

        /// <summary>
        /// Reports every selected key on selected bone/stage tracks to the add event; property keys
        /// follow on bone 0, stage 0.
        /// </summary>
        public override void AddSelectedToAddFrameData()
        {
            var seq = sequence as CameraSequence;
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                {
                    if (CurrentSequence.GetBoneSelect(i, j))
                    {
                        for (int f = 0; f < seq.motiondata[i][j].Count; f++)
                        {
                            if (seq.motiondata[i][j][f].Selected)
                                sequence.OnAddFrameData(seq.motiondata[i][j][f], i, j);
                        }
                    }
                }
            }

            // Property keys are raised through sequence's event, not propSequence's, so they reach
            // whatever handler SetFrameEventHandlers attached.
            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (propSequence.propdatalist[i].Selected)
                    sequence.OnAddFrameData(propSequence.propdatalist[i], 0, 0);
            }
        }

        /// <summary>
        /// Mirror of AddSelectedToAddFrameData that raises the remove event for the same set of
        /// keys.
        /// </summary>
        public override void AddSelectedToRemoveFrameData()
        {
            var seq = sequence as CameraSequence;
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                {
                    if (CurrentSequence.GetBoneSelect(i, j))
                    {
                        for (int f = 0; f < seq.motiondata[i][j].Count; f++)
                        {
                            if (seq.motiondata[i][j][f].Selected)
                                sequence.OnRemoveFrameData(seq.motiondata[i][j][f], i, j);
                        }
                    }
                }
            }

            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (propSequence.propdatalist[i].Selected)
                    sequence.OnRemoveFrameData(propSequence.propdatalist[i], 0, 0);
            }
        }

        /// <summary>
        /// Puts an undone key back into its list at the position that keeps frame order, choosing
        /// the list by the runtime type of the stored frame.
        /// </summary>
        public override void AddUndoFrameData(UndoFrameData fdata)
        {
            if (fdata.framedata is CameraFrameData)
            {
                var cseq = sequence as CameraSequence;
                // The index from GetFrameNumber is used as an anchor: the new key goes before it
                // when its frame is earlier, otherwise directly after it.
                int inspos = Sequencer.GetFrameNumber(cseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                if (cseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Count == 0)
                    cseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Add(fdata.framedata as CameraFrameData);
                else
                {
                    // For camera keys an earlier frame is inserted at index 0, not at inspos.
                    if (fdata.framedata.FrameNumber < cseq.motiondata[fdata.BoneIndex][fdata.StageIndex][inspos].FrameNumber)
                        cseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(0, fdata.framedata as CameraFrameData);
                    else
                        cseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(inspos + 1, fdata.framedata as CameraFrameData);
                }
            }
            else if (fdata.framedata is CameraPropertyData)
            {
                var pseq = propSequence;
                int inspos = Sequencer.GetFrameNumber(pseq.propdatalist, fdata.framedata.FrameNumber);
                if (pseq.propdatalist.Count == 0)
                    pseq.propdatalist.Add(fdata.framedata as CameraPropertyData);
                else
                {
                    // Example: keys at 0, 10 and 20 with the anchor at 10 (index 1) and a restored
                    // frame 15 gives insertion at index 2, between 10 and 20.
                    if (fdata.framedata.FrameNumber < pseq.propdatalist[inspos].FrameNumber)
                        pseq.propdatalist.Insert(inspos, fdata.framedata as CameraPropertyData);
                    else
                        pseq.propdatalist.Insert(inspos + 1, fdata.framedata as CameraPropertyData);
                }
            }
        }

        /// <summary>
        /// Removes a key recorded by undo, but only when the key found at that frame number is the
        /// recorded object itself.
        /// </summary>
        public override void RemoveUndoFrameData(UndoFrameData fdata)
        {
            if (fdata.framedata is CameraFrameData)
            {
                var bseq = sequence as CameraSequence;
                int inspos = Sequencer.GetFrameNumber(bseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                // If the list changed and a different key now sits at that frame, nothing is
                // removed.
                if (bseq.motiondata[fdata.BoneIndex][fdata.StageIndex][inspos] == (CameraFrameData)fdata.framedata)
                    bseq.motiondata[fdata.BoneIndex][fdata.StageIndex].RemoveAt(inspos);
            }
            else if (fdata.framedata is CameraPropertyData)
            {
                var nseq = propSequence;
                int inspos = Sequencer.GetFrameNumber(nseq.propdatalist, fdata.framedata.FrameNumber);
                if (nseq.propdatalist[inspos] == fdata.framedata)
                    nseq.propdatalist.RemoveAt(inspos);
            }
        }

        /// <summary>
        /// Column edits shift both the motion keys and the property keys, so the two timelines stay
        /// aligned.
        /// </summary>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            sequence.InsertColumn(frame, type);
            propSequence.InsertColumn(frame, type);
        }

        public override void RemoveColumn(long frame, EditColumnType type)
        {
            sequence.RemoveColumn(frame, type);
            propSequence.RemoveColumn(frame, type);
        }

        /// <summary>
        /// Deletes selected keys on one bone/stage track and on the property list; the first key of
        /// each list is reset instead of deleted, so neither list becomes empty.
        /// </summary>
        public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
        {
            var seq = sequence as CameraSequence;

            // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
            for (int f = seq.motiondata[boneIndex][stageId].Count - 1; f >= 0; f--)
            {
                if (seq.motiondata[boneIndex][stageId][f].Selected)
                {
                    if (f > 0)
                    {
                        seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][f], boneIndex, stageId);
                        seq.motiondata[boneIndex][stageId].RemoveAt(f);
                    }
                    else if (f == 0)
                    {
                        seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][f], boneIndex, stageId);
                        // Stage 0 falls back to the Camera default pose, radius and FoV; any other
                        // stage gets all-zero vectors with radius and FoV of 0. Type and StageID
                        // are carried over from the old key.
                        if (stageId == 0)
                            seq.motiondata[boneIndex][stageId][0] = new CameraFrameData(seq.motiondata[boneIndex][stageId][0].cameraType, seq.motiondata[boneIndex][stageId][0].StageID, 0, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
                        else
                            seq.motiondata[boneIndex][stageId][0] = new CameraFrameData(seq.motiondata[boneIndex][stageId][0].cameraType, seq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Vector3.Zero, Vector3.Zero, 0, 0);
                        // The remove event fires for the old key and the add event for its
                        // replacement, so listeners see a swap rather than a deletion.
                        seq.OnAddFrameData(seq.motiondata[boneIndex][stageId][f], boneIndex, stageId);
                    }
                }
            }

            // Property keys are always scanned, whichever bone and stage were passed.
            for (int f = propSequence.propdatalist.Count - 1; f >= 0; f--)
            {
                if (propSequence.propdatalist[f].Selected)
                {
                    if (f > 0)
                    {
                        propSequence.OnRemoveFrameData(propSequence.propdatalist[f], 0, 0);
                        propSequence.propdatalist.RemoveAt(f);
                    }
                    else if (f == 0)
                    {
                        propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);
                        // ModelID is kept from the key being replaced; the frame goes back to 0.
                        propSequence.propdatalist[0] = new CameraPropertyData(propSequence.propdatalist[0].ModelID, 0, true, true, 1, true, false, 0.1f, 1, -1, -1);
                        propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the key at one exact frame on a track and the property key at the same frame; a
        /// key at index 0 is reset to defaults as in RemoveSelectedKeyFrame.
        /// </summary>
        public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
        {
            var cseq = sequence as CameraSequence;
            // A negative result is treated as no key at that frame, and both branches are skipped.
            int p = Sequencer.GetSameFrameIndex(cseq.motiondata[boneIndex][stageId], frame);
            if (p == 0)
            {
                cseq.OnRemoveFrameData(cseq.motiondata[boneIndex][stageId][p], boneIndex, stageId);
                if (stageId == 0)
                    cseq.motiondata[boneIndex][stageId][0] = new CameraFrameData(cseq.motiondata[boneIndex][stageId][0].cameraType, cseq.motiondata[boneIndex][stageId][0].StageID, 0, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
                else
                    cseq.motiondata[boneIndex][stageId][0] = new CameraFrameData(cseq.motiondata[boneIndex][stageId][0].cameraType, cseq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Vector3.Zero, Vector3.Zero, 0, 0);
                cseq.OnAddFrameData(cseq.motiondata[boneIndex][stageId][p], boneIndex, stageId);
            }
            else if (p > 0)
            {
                cseq.OnRemoveFrameData(cseq.motiondata[boneIndex][stageId][p], boneIndex, stageId);
                cseq.motiondata[boneIndex][stageId].RemoveAt(p);
            }

            // The property list is checked at the same frame independently, so either list, both
            // or neither may change.
            p = Sequencer.GetSameFrameIndex(propSequence.propdatalist, frame);
            if (p == 0)
            {
                propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);
                propSequence.propdatalist[0] = new CameraPropertyData(propSequence.propdatalist[0].ModelID, 0, true, true, 1, true, false, 0.1f, 1, -1, -1);
                propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
            }
            else if (p > 0)
            {
                propSequence.OnRemoveFrameData(propSequence.propdatalist[p], 0, 0);
                propSequence.propdatalist.RemoveAt(p);
            }
        }

        public override void ClearFrames()
        {
            sequence.ClearFrames();
            propSequence.ClearFrames();
        }

        /// <summary>
        /// The property list is cleared only along with stage 0; clearing any other stage leaves
        /// the property keys alone.
        /// </summary>
        public override void ClearFrames(int boneIndex, int stageId)
        {
            sequence.ClearFrames(boneIndex, stageId);
            if (stageId == 0)
                propSequence.ClearFrames();
        }

        public override void ClearAllData()
        {
            sequence.ClearAllData();
            propSequence.ClearAllData();
        }
		
		/// <summary>
		/// Gathers keys for copy into a nested map: model ID, then item type, then display name,
		/// then stage, then list of frames. Returns null when the stage does not exist or nothing
		/// qualifies.
		/// </summary>
		public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
		{
			// Stages are bounded per bone, for example StageCount[0] = 2 rejects stageId 2.
			if (stageId >= sequence.StageCount[boneIndex])
				return null;
			FrameData fdata;
			var dataDic = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
            List<FrameData> fdl = new List<FrameData>();
            List<FrameData> pdpl = new List<FrameData>();
			var seq = sequence as CameraSequence;
			for (int i = 0; i < seq.motiondata[boneIndex][stageId].Count; i++)
			{
				// force takes every key on the track, not only the selected ones.
				if (force || seq.motiondata[boneIndex][stageId][i].Selected)
				{
					fdata = seq.motiondata[boneIndex][stageId][i];
                    // The stored key objects themselves get ModelID, Name and Type written on them
                    // before being added to the copy list.
                    fdata.ModelID = ID;
                    fdata.Name = DisplayName;
                    fdata.Type = FrameItemType.Bone;
                    fdl.Add(fdata);
				}
			}
            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (force || propSequence.propdatalist[i].Selected)
                {
                    fdata = propSequence.propdatalist[i];
                    fdata.ModelID = ID;
                    fdata.Type = FrameItemType.CameraProperty;
                    pdpl.Add(fdata);
                }
            }

			// The returned count adds both lists, for example 3 camera keys and 1 property key
			// give 4.
			if (fdl.Count + pdpl.Count > 0)
			{
                Vector3 foc = Vector3.Zero;
				// Only the item-type entries that actually have keys are added under this ID.
				dataDic.Add(ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
                if (fdl.Count > 0)
                {
                    dataDic[ID].Add(FrameItemType.Camera, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                    dataDic[ID][FrameItemType.Camera].Add(DisplayName, new Dictionary<int, List<FrameData>>());
                    dataDic[ID][FrameItemType.Camera][DisplayName].Add(stageId, fdl);
                    MotionData mdata = seq.motionvalues[boneIndex];
                    // foc is a point ValueA units along Z from Move, turned by the X and Y
                    // components read as angles. Example: X = Y = 0, ValueA = 10, Move (1,2,3)
                    // gives foc (1,2,13). With no camera keys it stays zero.
                    foc = mdata.Move + Vector3.TransformCoordinate(Vector3.UnitZ * mdata.ValueA, Matrix.RotationX(-mdata.Quaternion.X) * Matrix.RotationY(-mdata.Quaternion.Y));
                }

                if (pdpl.Count > 0)
                {
                    dataDic[ID].Add(FrameItemType.CameraProperty, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                    dataDic[ID][FrameItemType.CameraProperty].Add(DisplayName, new Dictionary<int, List<FrameData>>());
                    // Property keys are always filed under stage key 0.
                    dataDic[ID][FrameItemType.CameraProperty][DisplayName].Add(0, pdpl);
                }

				return new CopiedData(dataDic, foc, fdl.Count + pdpl.Count);
			}
			return null;
		}

        /// <summary>
        /// Shifts one key by dx frames, for example 30 with dx = -5 becomes 25, by storing a
        /// shifted Clone in the same slot; the list is not re-sorted here.
        /// </summary>
        public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
        {
            var seq = sequence as CameraSequence;
            var newFrame = seq.motiondata[boneIndex][stageId][frameindex].Clone() as CameraFrameData;
            newFrame.frameNumber = newFrame.frameNumber + dx;
            seq.motiondata[boneIndex][stageId][frameindex] = newFrame;
        }

        /// <summary>
        /// Rescales key timing between start and end on one track; the property list is rescaled
        /// only together with bone 0.
        /// </summary>
        public override void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate)
        {
            var cseq = sequence as CameraSequence;
            Sequencer.MultiplyTimeline(cseq.motiondata[boneidx][sidx], start, end, rate);
            if (boneidx == 0)
                Sequencer.MultiplyTimeline(propSequence.propdatalist, start, end, rate);
        }

        /// <summary>
        /// Property-list counterpart of MoveKeyFrame, with the same clone-and-replace step and no
        /// re-sort.
        /// </summary>
        public void MovePropertyKeyFrame(int frameindex, long dx)
        {
            var seq = propSequence;
            var newFrame = (seq.propdatalist[frameindex].Clone()) as CameraPropertyData;
            newFrame.frameNumber = newFrame.frameNumber + dx;
            seq.propdatalist[frameindex] = newFrame;
        }
				
		/// <summary>
		/// The incoming keys are renumbered in place and then either replace the key at the same
		/// frame or get appended; vmddata is returned with those changes.
		/// </summary>
		public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
		{
			var cseq = sequence as CameraSequence;
			//カメラに関してはキーフレーム置き換えしかない
			foreach(var cf in vmddata.CameraData)
			{
				cf.ModelID = ID;
				// Example: startframe 100, rate 0.5 maps frame 30 to 115 and frame 31 to 115 as
				// well, since the cast truncates 15.5; the second then replaces the first.
				cf.frameNumber = startframe + (long)(cf.frameNumber  * rate);
				
				// All imported camera keys go to bone 0, stage 0.
				int ind = Sequencer.GetSameFrameIndex(cseq.motiondata[0][0],cf.frameNumber);
				if(ind >= 0)
				{
					cseq.OnRemoveFrameData(cseq.motiondata[0][0][ind],0,0);
					cseq.motiondata[0][0][ind] = cf;
					cseq.OnAddFrameData(cf,0,0);
				}
				else
				{
					// Appended keys go to the end of the list without re-sorting.
					cseq.motiondata[0][0].Add(cf);
					cseq.OnAddFrameData(cf,0,0);
				}
			}
			// Property keys follow the same replace-or-append rule against propdatalist.
			foreach(var cp in vmddata.CameraPropertyData)
			{
				cp.ModelID = ID;
				// Property frames are scaled and offset as the camera frames are.
				cp.frameNumber = startframe + (long)(cp.frameNumber * rate);
				int ind = Sequencer.GetSameFrameIndex(propSequence.propdatalist,cp.frameNumber);
				if(ind >= 0)
				{
					propSequence.OnRemoveFrameData(propSequence.propdatalist[ind],0,0);
					propSequence.propdatalist[ind] = cp;
					propSequence.OnAddFrameData(cp,0,0);
				}
				else
				{
					propSequence.propdatalist.Add(cp);
					propSequence.OnAddFrameData(cp,0,0);
				}
			}
			return vmddata;
			
		}
		
		/// <summary>
		/// Camera data offers no VMD-based selection; the result is always null.
		/// </summary>
		public override Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> SelectFromVmdFile(VmdData vmddata)
		{
			return null;
		}
		
        /// <summary>
        /// Camera selection is a single flag, with no per-bone state.
        /// </summary>
        public override void SelectAllBones(bool select)
        {
            Selected = select;
        }

        public override void SetTemporaryMotion(int index, int stage, MotionData mdata)
        {
            sequence.SetTemporaryMotion(index, stage, mdata);
        }

        /// <summary>
        /// Only camera property data is accepted; other PropertyData types are ignored.
        /// </summary>
        public override void SetTemporaryProperty(PropertyData propdata)
        {
            if (propdata is CameraPropertyData)
                propSequence.SetTemporary(propdata as CameraPropertyData);
        }

        public override PropertyData GetCurrentProperty()
        {
            return (propSequence.Propdata);
        }

        /// <summary>
        /// The loop keeps i at 0 and walks the stages of bone 0, registering a key at _position for
        /// each selected stage from motionlist and stamping this ID on it.
        /// </summary>
        public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
        {
            for (int i = 0, count = 0; count < sequence.StageCount[i]; count++)
            {
                if (CurrentSequence.GetBoneSelect(i, count))
                    sequence.RegistCurrentFrame(i, count, _position, (sequence as CameraSequence).motionlist[i][count], light).ModelID = ID;
            }
        }

        /// <summary>
        /// index and stage are ignored; the key always goes to bone 0, stage 0 from
        /// tempmotions[0][0].
        /// </summary>
        public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
        {
            return sequence.RegistCurrentFrame(0, 0, position, tempmotions[0][0], light);
        }

        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata, PropertyData pdata)
        {
            sequence.RegistFrame(boneindex, stage, frame, mdata);
        }

        public void RegistCurrentPropertyFrame(long _position)
        {
            propSequence.RegistCurrentProperty(_position);
        }

        public FrameData RegistPropertyFrame(long position)
        {
            return propSequence.RegistCurrentProperty(position);
        }

        /// <summary>
        /// mdata is not used. With no pdata, the property at that frame is read back from
        /// propSequence and registered; otherwise pdata is registered only when it is camera
        /// property data.
        /// </summary>
        public void RegistPropertyFrame(long frame, FrameData mdata, PropertyData pdata)
        {
            if (pdata == null)
            {
                pdata = propSequence.GetProperty(frame);
                if (pdata is CameraPropertyData)
                    propSequence.RegistProperty(pdata as CameraPropertyData);
            }
            else if (pdata is CameraPropertyData)
                propSequence.RegistProperty(pdata as CameraPropertyData);
        }

        public override void ClearControlSelections()
        {
            CurrentSequence.SequencePanel.ClearSelectTitle();
        }

        /// <summary>
        /// Selects the title of the first CameraSequenceTrack in the panel, passing whether Shift
        /// or Ctrl is held.
        /// </summary>
        public void SelectFirstTrack()
        {
            foreach (var trc in CurrentSequence.SequencePanel.SequenceControls)
            {
                if (trc as CameraSequenceTrack != null)
                {
                    trc.SelectTitle(true, (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0);
                    trc.SelectTitle(true, (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds one stage only when stageid is at or past the current count, for example count 2
        /// and stageid 5 still adds just one stage, along with its selection entry and a zero temp
        /// motion.
        /// </summary>
        public override void AddStage(int boneindex, int stageid)
        {
            if (stageid >= sequence.StageCount[boneindex])
            {
                sequence.AddStage(boneindex);
                CurrentSequence.AddBoneLayerSelect(boneindex);
                tempmotions[boneindex].Add(new MotionData(Vector3.Zero, Quaternion.Identity));
            }
        }
		
		/// <summary>
		/// Only the property sequence is moved; motion keys are not re-evaluated here.
		/// </summary>
		public override void UpdateProperty(double frame)
		{
            propSequence.Seek(frame);
		}
        public CameraKeyType SelectedType { set; get; }

        /// <summary>
        /// Static and shared by every camera object; LoadCameraMesh fills both, and Render reads
        /// them.
        /// </summary>
        public static MeshObject CameraMesh;
        public static VertexBuffer vb;
		
        public static bool IsRender { get; set; }

        /// <summary>
        /// Nothing is evaluated unless update is set and the frame is not negative.
        /// </summary>
        public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime,bool update)
        {
			if (update)
			{
				if (currentFrame >= 0f)
				{
					sequence.Seek(currentFrame);
					propSequence.Seek(currentFrame);
				}
			}
        }
		
		/// <summary>
		/// A camera takes part in neither physics nor bone motion, so these overrides do nothing.
		/// </summary>
		public override void UpdateBeforePhysics_Absolute(PhysicsContext physics,double current, float motionElapsedTime,float physicsElapsedTime)
		{
		}

        public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime) { }

        public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime) { }

        public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
        {}

        public override void OverrideMotion(int bidx, MotionData motion)
        {}

        public override void UpdateControl(float elapsedTime, Camera camera, Size windowsize)
        {
            base.UpdateControl(elapsedTime, camera, windowsize);
        }

        /// <summary>
        /// Runs the base motion update and then refreshes the property sequence as well.
        /// </summary>
        public override void UpdateMotion()
        {
            base.UpdateMotion();
            propSequence.UpdateMotion();
        }
        
        /// <summary>
        /// Seeks both sequences and then raises the property-change notification, so listeners read
        /// the values at the new frame.
        /// </summary>
        public override void Seek(double frame)
        {
            sequence.Seek(frame);
            propSequence.Seek(frame);
            OnChangeProperty();
        }

        /// <summary>
        /// Resets every temporary motion to a zero pose and clears any temporary morph flags.
        /// </summary>
        public override void ClearTempMotions()
        {
            if (tempmotions != null)
            {
                for (int i = 0; i < tempmotions.Length; i++)
                {
                    for (int j = 0; j < tempmotions[i].Count; j++)
						tempmotions[i][j] = new MotionData(Vector3.Zero, Quaternion.Identity, Vector3.Zero, 0, 0);
                }
            }

            if (tempmorphs != null)
            {
                for (int i = 0; i < tempmorphs.Length; i++)
                    tempmorphs[i] = false;
            }
        }

        /// <summary>
        /// Draws only when IsRender is set and the mesh is loaded and not disposed; the surface
        /// passed in is returned unchanged.
        /// </summary>
        public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
        {
            if (IsRender && CameraMesh != null && !CameraMesh.Mesh.Disposed)
            {
                var effect = renderdata.DefaultAccessoryEffect.effect;
                var data = renderdata.DefaultAccessoryEffect;
                // Camera motion is sampled on bone 0 at the render panel's current frame.
                var mdata = (sequence as CameraSequence).GetMotionData(0, (float)renderdata.renderpanel.CurrentFrame);


                var tgpos = Vector3.Zero;
                var tgrot = Matrix.Identity;
                // When the property points at an existing model, the frustum follows that model's
                // frame: its position minus Camera.DefaultMove offsets the camera and its rotation
                // turns the view offset.
                if (propSequence.Propdata.RelatedModelID >= 0 && renderdata.renderpanel.modelDic.ContainsKey(propSequence.Propdata.RelatedModelID))
                {
                    var tgmodel = renderdata.renderpanel.modelDic[propSequence.Propdata.RelatedModelID];
                    // The bone index is bounded by Bones.Length, but the position and rotation are
                    // taken from modelfile.FrameList.
                    if (tgmodel.modelfile != null && propSequence.Propdata.RelatedBoneID < tgmodel.Bones.Length)
                    {
                        var relatedframe = tgmodel.modelfile.FrameList[propSequence.Propdata.RelatedBoneID];
                        tgpos = relatedframe.Position - Camera.DefaultMove;
                        tgrot = relatedframe.RotationMatrix;
                    }
                }
                // tgv is the offset from the target to the camera body: ValueA along Z, turned by
                // the X and Y angles and then by the related rotation. Example: angles 0, ValueA
                // -45, no relation gives (0,0,-45).
                var tgv = Vector3.TransformCoordinate(Vector3.UnitZ * mdata.ValueA, Matrix.RotationX(-mdata.Quaternion.X) * Matrix.RotationY(-mdata.Quaternion.Y) * tgrot);

                // In SlimDX's row-vector order the mesh is first rolled by Z, then aimed by the
                // matrix built from tgv and the origin, then moved to target plus offset (Move +
                // tgpos + tgv).
                Matrix transforms = Matrix.RotationZ(-mdata.Quaternion.Z)
                    * MatrixMath.LookAtMatrix(tgv, Vector3.Zero, Vector3.UnitY)
                    * Matrix.Translation(tgv + mdata.Move + tgpos);

                // WorldViewProj, View and World are set on the shared accessory effect before
                // Begin so every subset uses the same placement.
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldViewProjMatrix, transforms * renderdata.Camera.View * renderdata.Camera.Projection);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.ViewMatrix, renderdata.Camera.View);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldMatrix, transforms);

                effect.Technique = effect.GetTechnique(0);
                effect.Begin();
                for (int i = 0; i < CameraMesh.Materials.Length; i++)
                {
                    var mat = CameraMesh.Materials[i];

                    effect.SetValue(data.MaterialDiffuse, mat.Diffuse);
                    effect.SetValue(data.MaterialAmbient, mat.Ambient);
                    effect.SetValue(data.MaterialEmissive, mat.Emissive);
                    effect.SetValue(data.MaterialSpecular, mat.Specular);
                    effect.SetValue(data.SpecularPower, mat.SpecularPower);

                    // The pass index encodes the maps in use: 4 for a texture, 2 for a sphere map,
                    // so 0, 2, 4 or 6.
                    int flag = 0;
                    if (mat.TextureIndex >= 0)
                    {
                        effect.SetTexture(data.ObjectTexture, CameraMesh.Textures[mat.TextureIndex]);
                        flag += 4;
                    }
                    if (mat.SphereMode != SphereType.Disable && mat.SphereTextureIndex >= 0)
                    {
                        // Adding sets spadd to true and Multiple sets it to false; any other
                        // enabled mode leaves spadd as it was.
                        if (mat.SphereMode == SphereType.Adding)
                            effect.SetValue(data.spadd, true);
                        else if (mat.SphereMode == SphereType.Multiple)
                            effect.SetValue(data.spadd, false);
                        effect.SetTexture(data.ObjectSphereMap, CameraMesh.Textures[mat.SphereTextureIndex]);
                        flag += 2;
                    }

                    effect.BeginPass(flag);
                    CameraMesh.Mesh.DrawSubset(i);
                    effect.EndPass();
                }
                effect.End();

                // Eight frustum corners in camera space: 0 to 3 on the near plane at ZNear and 4
                // to 7 at distance ValueA, each set ordered +X+Y, -X+Y, -X-Y, +X-Y.
                Vector3[] vertices = new Vector3[8];
                // ValueB is used as the full view angle in radians. Example: ValueB = π/2 gives t
                // = 1, so with ZNear 1 and Aspect 1.5 corner 0 is (1.5, 1, 1).
                float t = (float)Math.Tan(mdata.ValueB / 2);
                vertices[0] = new Vector3(renderdata.Camera.ZNear * t * renderdata.Camera.Aspect, renderdata.Camera.ZNear * t, renderdata.Camera.ZNear);
                vertices[1] = new Vector3(-vertices[0].X, vertices[0].Y, vertices[0].Z);
                vertices[2] = new Vector3(-vertices[0].X, -vertices[0].Y, vertices[0].Z);
                vertices[3] = new Vector3(vertices[0].X, -vertices[0].Y, vertices[0].Z);
                vertices[4] = new Vector3(mdata.ValueA * t * renderdata.Camera.Aspect, mdata.ValueA * t, mdata.ValueA);
                vertices[5] = new Vector3(-vertices[4].X, vertices[4].Y, vertices[4].Z);
                vertices[6] = new Vector3(-vertices[4].X, -vertices[4].Y, vertices[4].Z);
                vertices[7] = new Vector3(vertices[4].X, -vertices[4].Y, vertices[4].Z);

                // The corners get the same transform as the mesh, so the frustum lines up with it.
                for (int i = 0; i < vertices.Length; i++)
                    vertices[i] = Vector3.TransformCoordinate(vertices[i], transforms);

                // 24 vertices make 12 line segments: 4 near edges, 4 far edges and 4 joining near
                // to far, which matches the 8 * 3 vertex size set in LoadCameraMesh.
                using (var stream = vb.Lock(0, 0, LockFlags.None))
                {
                    stream.Write(new ColoredVertex(vertices[0], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[1], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[1], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[2], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[2], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[3], System.Drawing.Color.DarkSeaGreen.ToArgb())); 
                    stream.Write(new ColoredVertex(vertices[3], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[0], System.Drawing.Color.DarkSeaGreen.ToArgb()));

                    stream.Write(new ColoredVertex(vertices[4], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[5], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[5], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[6], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[6], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[7], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[7], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[4], System.Drawing.Color.DarkSeaGreen.ToArgb()));

                    stream.Write(new ColoredVertex(vertices[0], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[4], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[1], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[5], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[2], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[6], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[3], System.Drawing.Color.DarkSeaGreen.ToArgb()));
                    stream.Write(new ColoredVertex(vertices[7], System.Drawing.Color.DarkSeaGreen.ToArgb()));

                    vb.Unlock();
                }

                // The lines are drawn with the fixed-function pipeline, so view and projection
                // come from the render panel's camera and the world transform is identity, because
                // the corners are already in world space.
                renderdata.Device.SetTransform(TransformState.View, renderdata.renderpanel.camera.View);
                renderdata.Device.SetTransform(TransformState.Projection, renderdata.renderpanel.camera.Projection);
                renderdata.Device.SetTransform(TransformState.World, Matrix.Identity);
                renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, false);
                renderdata.Device.SetRenderState(RenderState.Lighting, false);
                // Wireframe with no culling and no lighting keeps the lines visible from any side
                // in the vertex colour.
                renderdata.Device.SetRenderState(RenderState.FillMode, FillMode.Wireframe);
                renderdata.Device.SetRenderState(RenderState.CullMode, Cull.None);
                renderdata.Device.SetStreamSource(0, vb, 0, Marshal.SizeOf(typeof(ColoredVertex)));
                renderdata.Device.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
                renderdata.Device.DrawPrimitives(PrimitiveType.LineList, 0, 12);
                // Culling, blending and fill mode are set back to these fixed values afterwards;
                // lighting is left off.
                renderdata.Device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
                renderdata.Device.SetRenderState(RenderState.FillMode, FillMode.Solid);
            }
            return currentSurface;
        }

        /// <summary>
        /// Must run before any camera is rendered; the mesh is read from System\Camera.x next to
        /// the running assembly.
        /// </summary>
        public static void LoadCameraMesh(Device device)
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string tpath = path + "\\System\\Camera.x";
            CameraMesh = XFileLoader.LoadMesh(device, tpath, tpath);
            // Room for 24 coloured vertices, the exact number Render writes on each frame.
            vb = new VertexBuffer(device, 8 * 3 * Marshal.SizeOf(typeof(ColoredVertex)),
                Usage.None, VertexFormat.None, Pool.Managed);
        }

        public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface)
        { }

        public override void RenderOffscreen(ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata,
            MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
        {
        }

		public override void UpdateBoneMatricies()
		{
		}
		
		public override void InitializeRigids(bool withSoftBody)
		{
		}

		/// <summary>
		/// Render target sized to the viewport, rebuilt by CreateSurface and released on device
		/// loss and dispose.
		/// </summary>
		public Surface Surface;

        /// <summary>
        /// Any existing surface is disposed first, so calling this again does not keep two targets
        /// alive.
        /// </summary>
        public void CreateSurface(Device device)
        {
            if (Surface != null && !Surface.Disposed)
                Surface.Dispose();
            Surface = Surface.CreateRenderTarget(device, device.Viewport.Width, device.Viewport.Height, Format.A8R8G8B8,
                RenderPanel.pp.Multisample, RenderPanel.pp.MultisampleQuality, false);
        }

        /// <summary>
        /// Render targets have to be released before a Direct3D 9 device reset and created again
        /// after it, which is why this pairs with OnLostDevice.
        /// </summary>
        public override void OnResetDevice(Device device, bool updateEffectTexture)
        {
            base.OnResetDevice(device, updateEffectTexture);
            CreateSurface(device);
        }

        public override void OnLostDevice(bool updateEffectTexture)
        {
            base.OnLostDevice(updateEffectTexture);
            if (Surface != null && !Surface.Disposed)
                Surface.Dispose();
        }

        /// <summary>
        /// A camera reports an empty default bounding sphere.
        /// </summary>
        public override BoundingSphere BoundingSphere
        {
            get { return new BoundingSphere(); }
        }

        /// <summary>
        /// The end of the timeline is the later of the last motion key and the last property key.
        /// </summary>
        public override long LastFrame
        {
            get { return Math.Max(sequence.LastFrame , propSequence.LastFrame); }
        }

        public override void Dispose(PhysicsContext physics)
        {
            base.Dispose(physics);
            if (Surface != null && !Surface.Disposed)
                Surface.Dispose();
        }
		
		
		/// <summary>
		/// Setting the ID also stamps it on both sequences, so keys they create carry this camera's
		/// model ID.
		/// </summary>
		public override int ID
		{
			set{ sequence.ModelID = value; propSequence.ModelID = value; modelid = value;}
			get { return modelid; }
		}
		
        /// <summary>
        /// cameraID is padded to two digits, for example 3 becomes "カメラ03"; 123 stays "123".
        /// </summary>
        public override string Name
        {
            get { return "カメラ" + cameraID.ToString("00"); }
        }

        public override string EnglishName
        {
            get { return "Camera" + cameraID.ToString("00"); }
        }

        /// <summary>
        /// Always one bone, which matches the bone 0 used by RegistFrame, ImportVmdFile and Render.
        /// </summary>
        public override int BoneCount
        {
            get { return 1; }
        }

        public override PmxBone[] Bones
        {
            get { return null; }
        }

        public override bool Visible
        {
            get { return true; }
        }

        public override Matrix WorldMatrix
        {
            get{ return Matrix.Identity;}
        }

        /// <summary>
        /// The position is the Move of bone 0's current motion values, not the target offset Render
        /// adds on top.
        /// </summary>
        public override Vector3 ObjectPosition
        {
            get { return (sequence as CameraSequence).motionvalues[0].Move; }
        }

        public override float GetZPosition(Camera camera)
        {
            return 0.0f;
        }

        public override float Scaling
        {
            get { return 1.0f; }
        }
	}
}
