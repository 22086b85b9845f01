/*
 * Manages nested motion clips, dispatches undo entities, raises the controller's events, runs the
 * per-frame update and applies settings and view options, most of which are passed straight to
 * RenderPanel. Clip work runs on each Character's CurrentSequence, which can be the root motion or
 * a clip nested inside it. The marker position in markerPanel counts frames from that sequence's
 * StartClipFrame. Pasting changes CurrentSequence for the length of the paste and then restores
 * it. Opening a clip moves the marker so that it stays on the same absolute frame. Undo entities
 * go through AddUndoEntity and RemoveUndoEntity, which pick the handler by the entity's runtime
 * type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using System.Runtime.Serialization.Formatters.Binary;


namespace MikuMikuMoving
{
    // Eventhandler to control the systems.
    internal partial class SystemController : IDisposable
    {
        /// <summary>
        /// Puts a clip back into the character's current sequence when an undo entity is
        /// re-applied. It uses AddMotionClipWithoutEvent rather than the sequence's plain
        /// AddMotionClip. Nothing happens if the object is not a Character. CurrentSequence must be
        /// a MotionSequence, or the next lines throw.
        /// </summary>
        public void AddMotionClip(int objectid, MotionSequence addseq)
        {
            if (ObjectList[objectid] is Character)
            {
                Character character = ObjectList[objectid] as Character;
                MotionSequence current = character.CurrentSequence as MotionSequence;
                // Creates the track first, because AddClip below dereferences MotionClipTrack.
                if (current.SequencePanel.MotionClipTrack == null)
                {
                    AddMotionClipTrack();
                }
                current.SequencePanel.MotionClipTrack.AddClip(addseq);
                current.AddMotionClipWithoutEvent(addseq);

                // Updates the displayed frame for the added clip, then repaints the panel so the
                // clip shows up on the track.
                UpdateDisplayFrame(character, addseq, true);

                current.SequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Pastes copied clips into seq, and into the clips nested in each one, at any depth. An
        /// empty or null list does nothing. When top is true, each pasted clip is shifted by the
        /// current marker position. When top is false, the stored start frames are kept.
        /// </summary>
        public void AddMotionClip(Character model, MotionSequence seq,
            List<MotionClipCopiedData> clipdata, bool top)
        {
            if (clipdata != null && clipdata.Count > 0)
            {
                // CurrentSequence is set to seq for the length of the paste, so track creation and
                // name lookup work on seq. It is set back to oldseq before the method returns.
                // GetMotionClipPastedName reads ActiveObject, so it sees seq only when model is
                // the active object.
                Sequencer oldseq = model.CurrentSequence;
                model.CurrentSequence = seq;
                if (seq.SequencePanel.MotionClipTrack == null)
                {
                    // Either a new track is made, or the selections on the existing track are
                    // cleared. In both cases only the clips pasted below end up selected-free
                    // relative to older clips.
                    AddMotionClipTrack(false);
                }
                else
                {
                    seq.SequencePanel.MotionClipTrack.ClearSelections(false);
                }
                for (int i = 0; i < clipdata.Count; i++)
                {
                    // The copied name gets a fresh "(n)" suffix, so the pasted clip never takes
                    // the exact name of a clip already in the sequence.
                    MotionSequence newclip = seq.GetMotionClip(GetMotionClipPastedName(clipdata[i].ClipName), 
                        clipdata[i].properties);
                    if (top)
                    {
                        // Example: a clip copied with StartClipFrame 10 and pasted with the marker
                        // at 100 starts at 110. Nested clips (top false) keep 10 relative to their
                        // parent clip.
                        newclip.StartClipFrame += markerPanel.MarkerPosition;
                    }
                    seq.SequencePanel.MotionClipTrack.AddClip(newclip);
                    // motiondata is keyed first by frame, then by frame item type.
                    foreach (int frame in clipdata[i].motiondata.data.Keys)
                    {
                        foreach (FrameItemType type in clipdata[i].motiondata.data[frame].Keys)
                        {
                            if (type == FrameItemType.Bone)
                            {
                                // Only bone frames are pasted. Other frame
                                // item types in the copied data are skipped.
                                newclip.PasteMotionData(type, clipdata[i].motiondata.data[frame][type], true, 0);
                                // Stage names copied with the clip are matched to this model's
                                // bones by bone name. Bones whose name is missing from
                                // layerNameList keep their current stage names.
                                if (clipdata[i].layerNameList != null)
                                {
                                    for (int j = 0; j < model.Bones.Length; j++)
                                    {
                                        List<string> layerlist;
                                        if (clipdata[i].layerNameList.TryGetValue(model.Bones[j].Name, out layerlist))
                                        {
                                            // Renames only as many stages as both the clip and the
                                            // saved list have. Example: with 3 stages and 5 saved
                                            // names, stages 0–2 are renamed and the last 2 names
                                            // are ignored.
                                            for (int k = 0; k < newclip.StageCount[j] && k < layerlist.Count; k++)
                                            {
                                                newclip.RenameStage(j, k, layerlist[k]);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // ClearPusedUndo is called before the clip is attached to the sequence and
                    // before the display and stage tracks are updated.
                    UndoSystem.ClearPusedUndo();
                    seq.AddMotionClip(newclip);
                    UpdateDisplayFrame(model, newclip, true);
                    UpdateBoneStageTracks(model, newclip);

                    // The children of each copied clip are pasted into the clip just created. top
                    // is false here, so their frames are not shifted by the marker a second time.
                    if (clipdata[i].motionClipData.Count > 0)
                    {
                        this.AddMotionClip(model, newclip, clipdata[i].motionClipData, false);
                    }
                }
                // CurrentSequence goes back to the sequence that was current on entry. Any
                // recursive calls made above have already restored their own value by then.
                model.CurrentSequence = oldseq;
            }
        }
        /// <summary>
        /// The reverse of the undo-path AddMotionClip: removes the clip from the track and from the
        /// current sequence. Both steps run only when a track exists.
        /// </summary>
        public void RemoveMotionClip(int objectid, MotionSequence rmseq)
        {
            if (ObjectList[objectid] is Character)
            {
                MotionSequence current = (ObjectList[objectid] as Character).CurrentSequence as MotionSequence;
                if (current.SequencePanel.MotionClipTrack != null)
                {
                    current.SequencePanel.MotionClipTrack.RemoveMotionClip(rmseq);
                    current.RemoveMotionClipWithoutEvent(rmseq);
                }
                // The panel is repainted even when there was no track and nothing was removed.
                current.SequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Re-adds a blend link through the track's _Undo variant. Nothing is added when the
        /// current sequence has no clip track.
        /// </summary>
        public void AddMotionBlendLink(int objectid, MotionBlendLink addlink)
        {
            if (ObjectList[objectid] is Character)
            {
                MotionSequence current = (ObjectList[objectid] as Character).CurrentSequence as MotionSequence;
                if (current.SequencePanel.MotionClipTrack != null)
                {
                    current.SequencePanel.MotionClipTrack.AddMotionLink_Undo(addlink);
                }
                current.SequencePanel.Refresh();
            }
        }
        /// <summary>
        /// The counterpart of AddMotionBlendLink. The link is removed only when the current
        /// sequence has a clip track.
        /// </summary>
        public void RemoveMotionBlendLink(int objectid, MotionBlendLink rmlink)
        {
            if (ObjectList[objectid] is Character)
            {
                MotionSequence current = (ObjectList[objectid] as Character).CurrentSequence as MotionSequence;
                if (current.SequencePanel.MotionClipTrack != null)
                {
                    current.SequencePanel.MotionClipTrack.RemoveMotionLink_Undo(rmlink);
                }
                current.SequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Writes the stored properties back into the sequence the entity carries, prop.sequence.
        /// This need not be the character's current sequence. Only that sequence's panel is
        /// repainted.
        /// </summary>
        public void SetMotionClipProperty(int objectid, MotionSequenceProperties prop)
        {
            if (ObjectList[objectid] is Character)
            {
                ModelObject model = ObjectList[objectid];
                MotionSequence seq = prop.sequence;
                prop.SetProperties(prop.sequence);
                seq.SequencePanel.Refresh();
            }
        }
        /// <summary>
        /// Opens the clip of a track the user activated. Before switching, it seeks the whole
        /// motion to the marker and zeroes the motion values of the current sequence and of every
        /// parent up to the root.
        /// </summary>
        private void motionClipTrack_Open(MotionClipSequenceTrack track, MouseEventArgs e)
        {
            if (ActiveObject != null && ActiveObject is Character
                && (ActiveObject as Character).CurrentSequence != null)
            {
                Character chr = ActiveObject as Character;
                // Seeks chr.sequence, the character's root motion, not the current clip.
                chr.sequence.Seek(markerPanel.MarkerPosition);
                MotionSequence tramseq = (chr.CurrentSequence as MotionSequence);
                // Walks up through ParentSequence until it reaches null. Each motion value is
                // reset to zero translation and identity rotation, so values left over in the clip
                // being left do not carry into the one being opened.
                while (tramseq != null)
                {
                    for (int i = 0; i < tramseq.motionvalues.Length; i++)
                    {
                        tramseq.motionvalues[i] = new MotionData(Vector3.Zero, Quaternion.Identity);
                    }
                    tramseq = tramseq.ParentSequence;
                }
                // Unlike OpenMotionClip, this path leaves markerPanel.MarkerPosition unchanged.
                // Only the wave panel offset follows the new clip's StartClipFrame.
                chr.CurrentSequence = track.sequence;
                wavePanel.OffsetFrame = (chr.CurrentSequence as MotionSequence).StartClipFrame;
                UpdateMarker();
                EntireWidth = GetEntireWidth(LastFrame);
                markerPanel.Refresh();
                // The new sequence panel takes the marker frame and scroll position of the shared
                // marker panel, so the tracks line up with the ruler.
                chr.CurrentSequence.SequencePanel.MarkerPosition = markerPanel.MarkerPosition;
                chr.CurrentSequence.SequencePanel.Position = markerPanel.Position;
                chr.CurrentSequence.SequencePanel.Refresh();
                OnMotionClipChanged(track.sequence);
            }
        }
        /// <summary>
        /// Switches the active character to seq while keeping the marker on the same absolute
        /// frame. This method is handed to MotionClipChanged subscribers as a callback, so the GUI
        /// can open clips through it. clearundo also empties the undo history and refreshes the
        /// GUI.
        /// </summary>
        public void OpenMotionClip(MotionSequence seq, bool clearundo)
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                Character chr = ActiveObject as Character;
                // The marker counts from the current sequence's start, so it is moved by the
                // difference between the old start and the new start. Example: marker 20 inside a
                // clip that starts at 100 is absolute frame 120. Opening the root (start 0) gives
                // 20 + (100 − 0) = 120. Going from the root at 120 into a clip that starts at 50
                // gives 120 + (0 − 50) = 70.
                markerPanel.MarkerPosition = (long)(markerPanel.MarkerPosition
                    + ((chr.CurrentSequence as MotionSequence).StartClipFrame - seq.StartClipFrame));
                chr.CurrentSequence = seq;
                UpdateMarker();
                wavePanel.OffsetFrame = seq.StartClipFrame;
                EntireWidth = GetEntireWidth(LastFrame);
                markerPanel.Refresh();
                chr.CurrentSequence.SequencePanel.MarkerPosition = markerPanel.MarkerPosition;
                chr.CurrentSequence.SequencePanel.Position = markerPanel.Position;
                chr.CurrentSequence.SequencePanel.Refresh();
                // Undo history is cleared only on request. The history belongs to the sequence
                // that was being edited before the switch.
                if (clearundo)
                {
                    UndoSystem.Clear();
                    OnUpdateGUI();
                }
                OnMotionClipChanged(seq);
            }
        }
        /// <summary>
        /// Creates a new clip named "Clip N" at the marker inside the current sequence, makes sure
        /// a clip track exists, then loads a motion file into that clip through ImportVmdFile.
        /// </summary>
        public void ImportMotionFileAsClip(Control parent)
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                MotionSequence oldseq = ActiveObject.CurrentSequence as MotionSequence;
                // N comes from GetMotionClipNumber, one above the highest "Clip N" already in this
                // sequence. It cannot be −1 here, because the active object was just checked to be
                // a Character.
                MotionSequence seq = oldseq.GetMotionClip("Clip " + GetMotionClipNumber().ToString(),
                    markerPanel.MarkerPosition, 30f);
                if (oldseq.SequencePanel.MotionClipTrack == null)
                {
                    AddMotionClipTrack(false);
                }
                else
                {
                    oldseq.SequencePanel.MotionClipTrack.ClearSelections(false);
                }
                ImportVmdFile(parent, seq);
                UpdateMarker();
                ActiveSequencePanel.Invalidate();
            }
        }
        /// <summary>
        /// Finds the next free number for default clip names. Only names that are exactly "Clip"
        /// plus a space plus an integer count. Returns 1 when no clip has such a name, and −1 when
        /// the active object is not a Character.
        /// </summary>
        protected int GetMotionClipNumber()
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                MotionSequence seq = ActiveObject.CurrentSequence as MotionSequence;
                int maxnumber = 0;
                for (int i = 0; i < seq.motionClips.Count; i++)
                {
                    int index = seq.motionClips[i].ClipName.LastIndexOf(' ');
                    // The last space must sit at index 4 right after "Clip". Example: "Clip 3" and
                    // "Clip 12" count (3 and 12, so the result is 13). "My Clip 5" has its last
                    // space at 7 and is skipped. "Clip x" fails the parse and is skipped.
                    if (index == 4 && seq.motionClips[i].ClipName.Substring(0, 4) == "Clip")
                    {
                        int num;
                        if (int.TryParse(seq.motionClips[i].ClipName.Substring(index + 1), out num))
                        {
                            if (maxnumber < num)
                            {
                                maxnumber = num;
                            }
                        }
                    }
                }
                return maxnumber + 1;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Builds a "base(n)" name for a pasted clip. n is one above the largest number found in
        /// the copied name's own suffix and in every existing clip whose name starts with the same
        /// base and ends in a numeric "(…)" suffix. Returns an empty string when the active object
        /// is not a Character.
        /// </summary>
        protected string GetMotionClipPastedName(string orignname)
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                MotionSequence seq = ActiveObject.CurrentSequence as MotionSequence;
                int maxnum = 0;
                string text;
                int indexl = orignname.LastIndexOf('(');
                int indexr = orignname.LastIndexOf(')');
                // The suffix is split off only when '(' is not the first character and comes
                // before the last ')'. Example: "Walk(2)" gives base "Walk" and number 2. "Walk"
                // and "(3)" are used whole as the base, with number 0.
                if (indexl > 0 && indexl < indexr)
                {
                    int num = 0;
                    string numstr = orignname.Substring(indexl + 1, indexr - indexl - 1);
                    text = orignname.Substring(0, indexl);
                    if (int.TryParse(numstr, out num))
                    {
                        maxnum = num;
                    }
                }
                else
                {
                    text = orignname;
                }
                // Scans the clips of the active sequence for higher numbers. A non-numeric suffix
                // such as "Walk(a)" is skipped.
                for (int i = 0; i < seq.motionClips.Count; i++)
                {
                    indexl = seq.motionClips[i].ClipName.LastIndexOf('(');
                    indexr = seq.motionClips[i].ClipName.LastIndexOf(')');
                    int num;
                    // The match is a plain ordinal prefix test, so "Walking(4)" also counts for
                    // base "Walk".
                    if (indexl > 0 && indexl < indexr && 
                        seq.motionClips[i].ClipName.StartsWith(text, StringComparison.Ordinal) && 
                        int.TryParse(seq.motionClips[i].ClipName.Substring(indexl + 1, indexr - indexl -1), out num))
                    {
                        if (maxnum < num)
                        {
                            maxnum = num;
                        }
                    }
                }
                // Example: pasting "Walk(2)" when "Walk(5)" exists gives "Walk(6)". Pasting "Walk"
                // with no numbered matches gives "Walk(1)".
                return text + "(" + (maxnum + 1).ToString() + ")";
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Re-applies an undo entity, choosing the handler by its runtime type. The target object
        /// always comes from entity.ModelID. Entities of any other type are ignored.
        /// </summary>
        public void AddUndoEntity(int modelid, UndoEntity entity)
        {
            if (entity is UndoFrameData)
            {
                // Frame data is handed to the model object itself. The clip, link and property
                // cases go through the controller methods above.
                ObjectList[entity.ModelID].AddUndoFrameData((UndoFrameData)entity);
            }
            else if (entity is MotionSequence)
            {
                this.AddMotionClip(entity.ModelID, (MotionSequence)entity);
            }
            else if (entity is MotionBlendLink)
            {
                this.AddMotionBlendLink(entity.ModelID, (MotionBlendLink)entity);
            }
            else if (entity is MotionSequenceProperties)
            {
                this.SetMotionClipProperty(entity.ModelID, (MotionSequenceProperties)entity);
            }
        }
        /// <summary>
        /// Takes an undo entity back out, choosing the handler by its runtime type. Frame data,
        /// clips and blend links have handlers here, and any other type is ignored.
        /// </summary>
        public void RemoveUndoEntity(int modelid, UndoEntity entity)
        {
            if (entity is UndoFrameData)
            {
                ObjectList[entity.ModelID].RemoveUndoFrameData((UndoFrameData)entity);
            }
            else if (entity is MotionSequence)
            {
                this.RemoveMotionClip(entity.ModelID, (MotionSequence)entity);
            }
            else if (entity is MotionBlendLink)
            {
                this.RemoveMotionBlendLink(entity.ModelID, (MotionBlendLink)entity);
            }
        }
        /// <summary>
        /// Opens the model file dialog only when originModelId is in range and names a Character.
        /// The id is only checked; OpenModelFile receives parent alone.
        /// </summary>
        public void ExchangeObject(Control parent, int originModelId)
        {
            if (originModelId >= 0 && originModelId < ObjectList.Count && ObjectList[originModelId] is Character)
            {
                OpenModelFile(parent);
            }
        }
        public void AddAudioTrack()
        {
            this.AudioSequence.AddTrack();
        }
        /// <summary>
        /// Removes the last audio track. With no tracks, the index passed on is −1.
        /// </summary>
        public void RemoveAudioTrack(bool showmessage)
        {
            this.RemoveAudioTrack(AudioSequence.Tracks.Count - 1, showmessage);
        }
        public void RemoveAudioTrack(int index, bool showmessage)
        {
            this.AudioSequence.RemoveTrack(index, showmessage);
            // The audio waveform panel is repainted after every removal, so the view matches the
            // new track list.
            audioWavePanel.Refresh();
        }
        public void AddCaptionTrack()
        {
            CaptionSequence.AddTrack();
        }
        public void RemoveCaptionTrack()
        {
            this.CaptionSequence.RemoveTrack();
        }
        /// <summary>
        /// Adds a caption drawn on the render panel's device, sized to the whole panel with its
        /// origin at (0, 0).
        /// </summary>
        public Caption AddCaption(CaptionData data)
        {
            return this.RenderPanel.CaptionManager.AddCaption(this.RenderPanel.Device, this.RenderPanel, 
                data, this.RenderPanel.Size, new System.Drawing.Point(0, 0), true, true);
        }
        /// <summary>
        /// Replaces the caption at index, using the same device, size and origin as AddCaption.
        /// </summary>
        public Caption ReplaceCaption(CaptionData data, int index)
        {
            return this.RenderPanel.CaptionManager.ReplaceCaption(this.RenderPanel.Device,
                this.RenderPanel, index, data, this.RenderPanel.Size, new System.Drawing.Point(0, 0), true, true);
        }
        /// <summary>
        /// Resets the render panel's selected bone, then raises UpdateBone, which also flags the
        /// locus for redraw.
        /// </summary>
        public void InitializeBone()
        {
            this.RenderPanel.InitializeSelectedBone();
            OnUpdateBone();
        }
        public void ShowBoneMarker(bool show)
        {
            this.RenderPanel.IsDrawBone = show;
        }
        /// <summary>
        /// Each On… method below raises its event only when it has subscribers. With none, it does
        /// nothing apart from the side effects written in the method itself.
        /// </summary>
        protected virtual void OnChangeActiveObject(ModelObject obj)
        {
            if (this.ChangeActiveObject != null)
            {
                this.ChangeActiveObject(obj);
            }
        }
        protected virtual void OnRemoveObject(ModelObject obj)
        {
            if (this.RemoveObject != null)
            {
                this.RemoveObject(obj);
            }
        }
        public virtual void OnAddModel(ModelObject obj)
        {
            if (this.AddModel != null)
            {
                this.AddModel(obj);
            }
        }
        public virtual void OnStartPlay()
        {
            if (this.StartPlay != null)
            {
                this.StartPlay(this, new EventArgs());
            }
        }
        public virtual void OnStopPlay()
        {
            if (this.StopPlay != null)
            {
                this.StopPlay(this, new EventArgs());
            }
        }
        public virtual void OnStartRecordPhysics(RecordPhysicsType type)
        {
            if (this.StartRecordPhysics != null)
            {
                this.StartRecordPhysics(type, new EventArgs());
            }
        }
        public virtual void OnStopRecordPhysics(RecordPhysicsType type)
        {
            if (this.StopRecordPhysics != null)
            {
                this.StopRecordPhysics(type, new EventArgs());
            }
        }
        protected virtual void OnRenamedModel(ModelObject model)
        {
            if (this.RenamedModel != null)
            {
                this.RenamedModel(model, new EventArgs());
            }
        }
        protected virtual void OnChangeLanguage()
        {
            if (this.ChangeLanguage != null)
            {
                this.ChangeLanguage(this, new EventArgs());
            }
        }
        /// <summary>
        /// The locus is flagged for redraw before the event is raised, so this happens even when no
        /// handler is attached.
        /// </summary>
        protected virtual void OnUpdateProperty(ModelObject obj)
        {
            this.RenderPanel.NeedUpdateLocus = true;
            if (this.UpdateProperty != null)
            {
                this.UpdateProperty(obj);
            }
        }
        protected virtual void OnNewProject()
        {
            if (this.NewProject != null)
            {
                this.NewProject(this, new EventArgs());
            }
        }
        public virtual void OnAddCommandPlugin(PluginProxy plugin)
        {
            if (this.AddCommandPlugin != null)
            {
                this.AddCommandPlugin(plugin);
            }
        }
        public virtual void OnAddResidentPlugin(PluginProxy plugin)
        {
            if (this.AddResidentPlugin != null)
            {
                this.AddResidentPlugin(plugin);
            }
        }
        public virtual void OnAddPluginControl(PluginProxy plugin, UserControl control)
        {
            if (this.AddPluginControl != null)
            {
                this.AddPluginControl(plugin, control);
            }
        }
        protected virtual void OnUpdateGUI()
        {
            if (this.UpdateGUI != null)
            {
                this.UpdateGUI(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateCaptionGUI(bool enable)
        {
            if (this.UpdateCaptionGUI != null)
            {
                this.UpdateCaptionGUI(enable);
            }
        }
        protected virtual void OnFocusActiveSequence()
        {
            if (this.FocusActiveSequence != null)
            {
                this.FocusActiveSequence(this, new EventArgs());
            }
        }
        protected virtual void OnFocusAudioSequence()
        {
            if (this.FocusAudioSequence != null)
            {
                this.FocusAudioSequence(this, new EventArgs());
            }
        }
        protected virtual void OnFocusCaptionSequence()
        {
            if (this.FocusCaptionSequence != null)
            {
                this.FocusCaptionSequence(this, new EventArgs());
            }
        }
        /// <summary>
        /// As in OnUpdateProperty, the locus redraw flag is set whether or not anyone listens.
        /// </summary>
        protected virtual void OnUpdateBone()
        {
            this.RenderPanel.NeedUpdateLocus = true;
            if (this.UpdateBone != null)
            {
                this.UpdateBone(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateCamera()
        {
            if (this.UpdateCamera != null)
            {
                this.UpdateCamera(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateProjectProperty()
        {
            if (this.UpdateProjectProperty != null)
            {
                this.UpdateProjectProperty(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateFilterProperty()
        {
            if (this.UpdateFilterProperty != null)
            {
                this.UpdateFilterProperty(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateSelectedCaptionCount(int count)
        {
            if (this.UpdateSelectedCaptionCount != null)
            {
                this.UpdateSelectedCaptionCount(count, new EventArgs());
            }
        }
        protected virtual void OnUpdateCaptionProperty()
        {
            if (this.UpdateCaptionProperty != null)
            {
                this.UpdateCaptionProperty(this, new EventArgs());
            }
        }
        protected virtual void OnUpdateCaptionLocation(Caption caption)
        {
            if (this.UpdateCaptionLocation != null)
            {
                this.UpdateCaptionLocation(caption);
            }
        }
        protected virtual void OnChangeBoneMarkerShow(bool show)
        {
            if (this.ChangeBoneMarkerShow != null)
            {
                this.ChangeBoneMarkerShow(show);
            }
        }
        protected virtual void OnChangePoseHandleShow(bool show)
        {
            if (this.ChangePoseHandleShow != null)
            {
                this.ChangePoseHandleShow(show);
            }
        }
        protected virtual void OnShowCenterBiasDialog()
        {
            if (this.ShowCenterBiasDialog != null)
            {
                this.ShowCenterBiasDialog(this, new EventArgs());
            }
        }
        protected virtual void OnChangeToneCurve()
        {
            if (this.ChangeToneCurve != null)
            {
                this.ChangeToneCurve(this, new EventArgs());
            }
        }
        /// <summary>
        /// Handlers receive the current OculusRift state as read from the render panel, not a value
        /// passed in by the caller.
        /// </summary>
        protected virtual void OnChangeOculusRift()
        {
            if (this.ChangeOculusRift != null)
            {
                this.ChangeOculusRift(this.OculusRift);
            }
        }
        public virtual void OnChangeVolume()
        {
            if (this.ChangeVolume != null)
            {
                this.ChangeVolume(this, new EventArgs());
            }
        }
        protected virtual void OnLoadedProjectFile()
        {
            if (this.LoadedProjectFile != null)
            {
                this.LoadedProjectFile(this, new EventArgs());
            }
        }
        protected virtual void OnSavedFileNameChanged()
        {
            if (this.SavedFileNameChanged != null)
            {
                this.SavedFileNameChanged(this, new EventArgs());
            }
        }
        protected virtual void OnStartAutoSave()
        {
            if (this.StartAutoSave != null)
            {
                this.StartAutoSave(this, new EventArgs());
            }
        }
        protected virtual void OnEndAutoSave()
        {
            if (this.EndAutoSave != null)
            {
                this.EndAutoSave(this, new EventArgs());
            }
        }
        protected virtual void OnCompleteAutoSave()
        {
            if (this.CompleteAutoSave != null)
            {
                this.CompleteAutoSave(this, new EventArgs());
            }
        }
        protected virtual void OnOpenFileSelected()
        {
            if (this.OpenFileSelected != null)
            {
                this.OpenFileSelected(this, new EventArgs());
            }
        }
        public virtual void OnTabChanged(TabType tabtype)
        {
            if (this.TabChanged != null)
            {
                this.TabChanged(tabtype);
            }
        }
        /// <summary>
        /// Passes OpenMotionClip along with the sequence, so subscribers can switch clips through
        /// the controller.
        /// </summary>
        public virtual void OnMotionClipChanged(MotionSequence seq)
        {
            if (this.MotionClipChanged != null)
            {
                this.MotionClipChanged(seq, this.OpenMotionClip);
            }
        }
        public virtual void OnMotionClipAdded(MotionSequence seq)
        {
            if (this.MotionClipTrackAdded != null)
            {
                this.MotionClipTrackAdded(seq);
            }
        }
        /// <summary>
        /// SelectedMotionClip is set only when the clip becomes selected. Unselecting raises
        /// MotionClipUnselected and leaves SelectedMotionClip as it was.
        /// </summary>
        public virtual void OnMotionClipSelectChanged(MotionClip clip)
        {
            if (clip.Selected)
            {
                this.SelectedMotionClip = clip;
                if (this.MotionClipSelectChanged != null)
                {
                    this.MotionClipSelectChanged(clip);
                }
            }
            else if (this.MotionClipUnselected != null)
            {
                this.MotionClipUnselected(clip);
            }
        }
        public virtual void OnMotionClipPropertyChanged(MotionClip clip)
        {
            if (this.MotionClipPropertyChanged != null)
            {
                this.MotionClipPropertyChanged(clip);
            }
        }
        public virtual void OnMotionClipUnselected(MotionClipSequenceTrack track)
        {

        }
        public virtual void OnSelectedBonePropChanged(bool bspline, bool physics)
        {
            if (SelectedBonePropChanged != null)
            {
                SelectedBonePropChanged(bspline, physics);
            }
        }
        protected virtual void OnChangeInteropSequenceType(InteropType type)
        {
            if (ChangeInteropSequenceType != null)
            {
                ChangeInteropSequenceType(type);
            }
        }
        protected virtual void OnFocusInteropControl(InteropControl ctrl, bool force)
        {
            if (FocusInteropControl != null)
            {
                FocusInteropControl(ctrl, force);
            }
        }
        // Update Information
        public void Update(double elapsedTime, long dtime, double current)
        {
            // Runs once per frame. NeuronUpdate and the removal of queued objects run before the
            // controller state is updated, so the state never updates objects that are due to be
            // removed.
            this.NeuronUpdate(ActiveObject);
            RemoveObjectByList();

            this.Time = current;
            // PlayTime is the time since StartPlayTime, narrowed to float.
            PlayTime = (float)(current - StartPlayTime);
            this.MainState.Update(this, (float)elapsedTime, current);

            // Measures FPS over windows of at least one second. Example: 61 updates over 1.01 s
            // gives about 60.4. The check runs before this call's elapsed time is added, so the
            // window covers the updates before this one.
            if (this.fpstime >= 1.0)
            {
                MeasuredFPS = (double)this.fpscount / this.fpstime;
                this.fpscount = 0;
                this.fpstime = 0.0;
                // The selection colour in the sequence panel is refreshed at most once per FPS
                // window, and only while the render panel asks for it.
                if (this.RenderPanel.NeedRefreshSequencePanel && ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.UpdateSelectionColor();
                    this.RenderPanel.NeedRefreshSequencePanel = false;
                }
            }
            this.fpstime += elapsedTime;
            this.fpscount++;
        }
        /// <summary>
        /// Sets the stop flag in every case. The state changes back to normal only while playing.
        /// </summary>
        private void Stop()
        {
            PushStopButton = true;
            if (this.MainState is PlayingControllerState)
            {
                this.ChangeState(new NormalControllerState());
            }
        }
        /// <summary>
        /// Stores the volume and passes it to the timeline when one exists. Setting the Volume
        /// property directly does not reach the timeline.
        /// </summary>
        public void SetVolume(int volume)
        {
            this.Volume = volume;
            if (this.Timeline != null)
            {
                this.Timeline.SetVolume(volume);
            }
        }
        /// <summary>
        /// Applies a settings object to the controller, the render panel, the locus, the effect
        /// cache and the autosave timer. The object becomes the controller's settings, so later
        /// property setters such as ShowPhysicsBoneMarker write into it.
        /// </summary>
        public void UpdateSettings(Settings _settings, bool reset)
        {
            this.settings = _settings;
            DeselectEmptyClick = this.settings.DeselectEmptyClick;
            DonotMoveMousePointer = this.settings.DonotMoveMousePointer;
            this.RenderPanel.UpdateSettings(this.settings, reset);
            // The label and waveform graph are refreshed only when the keyframe rate actually
            // changes.
            if (FPS != this.settings.KeyFramePerSec)
            {
                FPS = this.settings.KeyFramePerSec;
                kfpslabel.Text = "KeyFPS: " + FPS.ToString();
                MediaFile.manager.RefreshWaveGraph(false);
            }
            this.RenderPanel.locus.MaxCount = this.settings.LocusFrameCount;
            this.RenderPanel.locus.PointSize = this.settings.LocusPointSize;
            this.RenderPanel.NeedUpdateLocus = true;
            // Goes through the ForcePixelShader2 setter, which writes back into the same settings
            // object and adjusts the render panel's pixel shader version.
            this.ForcePixelShader2 = _settings.ForcePixelShader2;
            this.Anisotropic = _settings.Anisotropic;
            EffectCache.Enable = _settings.EffectCache;
            EffectCache.Limit = _settings.EffectCacheSize;
            // Any existing autosave timer is stopped, unhooked and disposed before a new one is
            // made, so repeated calls never leave two timers firing backupTimer_Tick.
            if (this.autoSaveTimer != null)
            {
                this.autoSaveTimer.Stop();
                this.autoSaveTimer.Tick -= new EventHandler(backupTimer_Tick);
                this.autoSaveTimer.Dispose();
                this.autoSaveTimer = null;
            }
            this.autoSaveTimer = new Timer();
            this.autoSaveTimer.Enabled = this.settings.AutoBackup;
            // Minutes are turned into milliseconds: 5 gives 300000. The Windows Forms Timer
            // rejects an Interval below 1, so AutoBackupPerMin must be at least 1.
            this.autoSaveTimer.Interval = this.settings.AutoBackupPerMin * 60000;
            this.autoSaveTimer.Tick += new EventHandler(backupTimer_Tick);
        }
        /// <summary>
        /// Reapplies the stored settings to the render panel only, with reset false.
        /// </summary>
        public void UpdateSettings()
        {
            this.RenderPanel.UpdateSettings(this.settings, false);
        }
        public void EnableSelfShadow(bool enable)
        {
            this.RenderPanel.EnableSelfShadow(enable, this.settings.SelfShadowSize, false);
        }
        public void EnableColorCompensation()
        {
            this.RenderPanel.EnableColorCompensation(false);
        }
        /// <summary>
        /// Starts or ends the OculusRift mode only when its state differs from the request.
        /// ToggleFullScreen is called whenever the render panel is not in full screen, whichever
        /// way enable points. The cursor is hidden while the mode is active and shown otherwise.
        /// </summary>
        public void SetOculusRift(bool enable, OculusRiftOptions options)
        {
            if (enable)
            {
                if (!this.RenderPanel.OculusRift)
                {
                    this.RenderPanel.StartOculusRift(options);
                }
            }
            else if (this.RenderPanel.OculusRift)
            {
                this.RenderPanel.EndOculusRift();
            }
            if (!this.RenderPanel.FullScreen)
            {
                this.ToggleFullScreen();
            }
            this.OnChangeOculusRift();
            // The cursor choice reads the state after the change, as reported by the render panel.
            if (!this.OculusRift)
            {
                Cursor.Show();
            }
            else
            {
                Cursor.Hide();
            }
        }
        public void UpdateLanguage()
        {
            // Only Language.ja sets the frame label text. For any other value the label is left as
            // it is.
            switch (Language)
            {
                case Language.ja:
                    {
                        this.framelabel.Text = Properties.Resources.FrameLabelText;
                        break;
                    }
            }
        }
        // Objects
        public long LastFrame
        {
            get
            {
                // The largest LastFrame over all objects, and 0 when the list is empty. Reading it
                // also stores the result in CurrentLastFrame, which pushes it to the frame
                // timeline.
                long ret = 0;
                foreach (int num in ObjectList.Keys)
                {
                    if (ret < ObjectList[num].LastFrame)
                    {
                        ret = ObjectList[num].LastFrame;
                    }
                }
                this.CurrentLastFrame = ret;
                return ret;
            }
        }
        /// <summary>
        /// Caches the last computed last frame. Its setter keeps frameTimeLine in step with the
        /// stored value.
        /// </summary>
        public long CurrentLastFrame
        {
            get
            {
                return currentLastFrame;
            }
            protected set
            {
                currentLastFrame = value;
                this.frameTimeLine.LastFrame = value;
            }
        }
        /// <summary>
        /// Sets show ground plane and axes of the world.
        /// </summary>
        public bool ShowGroundAndAxis
        {
            get
            {
                return RenderPanel.ShowGroundAndAxis;
            }
            // Raises UpdateGUI so menu check states follow the change.
            set
            {
                RenderPanel.ShowGroundAndAxis = value;
                this.OnUpdateGUI();
            }
        }
        /// <summary>
        /// Sets shows the metadata of render-panel.
        /// </summary>
        public bool ShowInformation
        {
            get
            {
                return RenderPanel.ShowInformation;
            }
            set
            {
                RenderPanel.ShowInformation = value;
            }
        }
        /// <summary>
        /// Sets shows rigid bodies of the physics models.
        /// </summary>
        public bool ShowPhysicsBoneMarker
        {
            get
            {
                return this.RenderPanel.ShowPhysicsBoneMarker;
            }
            // Stored in the settings as well as on the render panel, so the choice persists with
            // the settings.
            set
            {
                this.RenderPanel.ShowPhysicsBoneMarker = value;
                this.settings.ShowPhysicsBoneMarker = value;
            }
        }
        /// <summary>
        /// Sets shows only expanded bones.
        /// </summary>
        public bool ShowOnlyExpandedBone
        {
            get
            {
                return BoneMarkerControl.ShowOnlyExpandedBone;
            }
            // The expanded-bone display of the active sequence panel is updated at once, when
            // there is one.
            set
            {
                BoneMarkerControl.ShowOnlyExpandedBone = value;
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.UpdateExpanded();
                }
            }
        }
        /// <summary>
        /// Gets or sets physics simutalation type.
        /// </summary>
        public PhysicsType PhysicsType
        {
            get
            {
                return physicsType;
            }
            set
            {
                // Swaps the render panel's physics state to match. Always also updates the model
                // bones once with zero time. For any value other than the three listed, only the
                // rigid bodies below are reset.
                physicsType = value;
                switch (physicsType)
                {
                    case PhysicsType.None:
                        this.RenderPanel.ChangePhysicsState(new NoPhysicsState());
                        break;
                    case PhysicsType.Always:
                        this.RenderPanel.ChangePhysicsState(new AlwaysPhysicsState());
                        this.RenderPanel.UpdateModelBones(0.0, 0.0F);
                        break;
                    case PhysicsType.PlayingOnly:
                        this.RenderPanel.ChangePhysicsState(new OnlyPlayingPhysicsState());
                        break;
                }
                // Rigid bodies are reinitialized on every Character after each change, whatever
                // the new type is.
                foreach (int num in ObjectList.Keys)
                {
                    if (ObjectList[num] is Character)
                    {
                        (ObjectList[num] as Character).InitializeRigids(true);
                    }
                }
            }
        }
        /// <summary>
        /// Zooms the timeline by adding d to the current keyframe width.
        /// </summary>
        private void SequencePanel_ZoomTimeline(float d)
        {
            this.UpdateSequenceSize(SequenceControl.KeyFrameSize.Width + d);
        }
        // Change scale of the keyframe.
        public void UpdateSequenceSize(float width)
        {
            // Keeps the marker at the same screen offset while zooming. The marker's right edge
            // minus the scroll position is measured before the resize and restored after it.
            // Example: marker 9, width 10, scroll 40 gives a distance of 60. At width 20 the
            // scroll becomes 200 − 60 = 140.
            int distance = (int)(((markerPanel.MarkerPosition + 1)
                * SequenceControl.KeyFrameSize.Width) - (markerPanel.Position));
            SequenceControl.SetKeyFrameSize(width);
            boneScroll.Position
                = (long)(((markerPanel.MarkerPosition + 1)
                    * SequenceControl.KeyFrameSize.Width) - distance);
            this.boneScroll.UpdateScrollBar(true);
            // Reassigns the stored width only to run the setter again, which pushes RightPosition
            // to all three scroll bars. The value itself is not recomputed here.
            this.EntireWidth = this._entireWidth;
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
            this.AudioSequence.Refresh();
            this.CaptionSequence.Refresh();
            this.markerPanel.Refresh();
            this.audioMarkerPanel.Refresh();
            this.captionMarkerPanel.Refresh();
            this.wavePanel.Refresh();
            this.audioWavePanel.Refresh();
            // The interop panel is updated only while it is enabled.
            if (this.interopSequencePanel.Enable)
            {
                this.interopSequencePanel.UpdateInterop();
            }
        }
        public Color4 BackgroundColor
        {
            get
            {
                return this.RenderPanel.BackgroundColor;
            }
            set
            {
                this.RenderPanel.BackgroundColor = value;
            }
        }
        /// <summary>
        /// Switches the render panel state for the chosen sequence mode. Camera and Caption also
        /// raise the camera, project and filter update events, and Edit raises none.
        /// </summary>
        public void EnableCameraSequence(SequenceMode mode)
        {
            switch (mode)
            {
                case SequenceMode.Edit:
                    {
                        this.RenderPanel.ChangeState(new RenderPanelEditingState());
                        break;
                    }
                case SequenceMode.Camera:
                    {
                        this.RenderPanel.ChangeState(new RenderPanelCameraState());
                        this.OnUpdateCamera();
                        this.OnUpdateProjectProperty();
                        this.OnUpdateFilterProperty();
                        break;
                    }
                case SequenceMode.Caption:
                    {
                        this.RenderPanel.ChangeState(new RenderPanelCaptionState());
                        this.OnUpdateCamera();
                        this.OnUpdateProjectProperty();
                        this.OnUpdateFilterProperty();
                        break;
                    }
            }
        }
        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public ModelObject GetModel(int id)
        {
            if (ObjectList.ContainsKey(id))
            {
                return ObjectList[id];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Gets or sets the sound volume.
        /// </summary>
        public int Volume
        {
            // A plain stored value. SetVolume is the path that also updates the timeline.
            get;
            set;
        }
        /// <summary>
        /// Sets repeat music.
        /// </summary>
        public bool Repeat
        {
            get
            {
                return repeat;
            }
            set
            {
                repeat = value;
            }
        }
        /// <summary>
        /// Gets a real camera.
        /// </summary>
        public Camera Camera
        {
            get
            {
                return RenderPanel.camera;
            }
        }
        /// <summary>
        /// Gets the visualizable camera.
        /// </summary>
        public CameraObject CameraObject
        {
            get
            {
                return this.RenderPanel.CameraObject;
            }
        }
        /// <summary>
        /// Gets a real light.
        /// </summary>
        public LightInfo Light
        {
            get
            {
                return this.light;
            }
            set
            {
                this.light = value;
            }
        }
        /// <summary>
        /// Gets the visualizable light.
        /// </summary>
        public LightObject LightObject
        {
            get
            {
                return this.RenderPanel.LightObject;
            }
        }
        /// <summary>
        /// Sets shows locus of the active model.
        /// </summary>
        public bool ShowLocus
        {
            get
            {
                return this.RenderPanel.ShowLocus;
            }
            set
            {
                this.RenderPanel.ShowLocus = value;
            }
        }
        /// <summary>
        /// Gets or sets automatic depth sorting of models.
        /// </summary>
        public bool AutoZSort
        {
            get
            {
                return this.RenderPanel.AutoZSort;
            }
            set
            {
                this.RenderPanel.AutoZSort = value;
            }
        }
        /// <summary>
        /// Gets or sets using effect files.
        /// </summary>
        public bool EnableEffects
        {
            get
            {
                return this.RenderPanel.EnableEffects;
            }
            set
            {
                this.RenderPanel.EnableEffects = value;
            }
        }
        /// <summary>
        /// Gets or sets anisotropic filtering.
        /// </summary>
        public bool Anisotropic
        {
            get
            {
                return this.RenderPanel.Anisotropic;
            }
            set
            {
                this.RenderPanel.Anisotropic = value;
            }
        }
        /// <summary>
        /// Gets or sets enable the casting self-shadows.
        /// </summary>
        public bool SoftShadow
        {
            get
            {
                return this.RenderPanel.SoftSelfShadow;
            }
            set
            {
                this.RenderPanel.SoftSelfShadow = value;
            }
        }
        /// <summary>
        /// Gets or sets PoseHandle.
        /// </summary>
        public bool PoseHandle
        {
            get
            {
                return this.RenderPanel.PoseHandle;
            }
            set
            {
                this.RenderPanel.PoseHandle = value;
            }
        }
        /// <summary>
        /// Gets or sets using translucent.
        /// </summary>
        public bool Translucently
        {
            get
            {
                return this.RenderPanel.Translucently;
            }
            set
            {
                this.RenderPanel.Translucently = value;
            }
        }
        /// <summary>
        /// Gets or sets enables soft-body physics.
        /// </summary>
        public bool EnableSoftBodyPhysics
        {
            get
            {
                return this.RenderPanel.EnableSoftBodyPhysics;
            }
            set
            {
                this.RenderPanel.EnableSoftBodyPhysics = value;
            }
        }
        /// <summary>
        /// Gets or sets shows camera object.
        /// </summary>
        public bool ShowCamera
        {
            // Reads and writes the render flag of the CameraObject itself, not a render panel
            // setting.
            get
            {
                return CameraObject.IsRender;
            }
            set
            {
                CameraObject.IsRender = value;
            }
        }
        /// <summary>
        /// Gets or sets shows camera locus.
        /// </summary>
        public bool ShowCameraLocus
        {
            get
            {
                return this.RenderPanel.ShowCameraLocus;
            }
            set
            {
                this.RenderPanel.ShowCameraLocus = value;
            }
        }
        /// <summary>
        /// Gets whether the Oculus Rift output is active.
        /// </summary>
        public bool OculusRift
        {
            get
            {
                return this.RenderPanel.OculusRift;
            }
        }
        /// <summary>
        /// Gets or sets forcing pixel shader version 2.0.
        /// </summary>
        public bool ForcePixelShader2
        {
            get
            {
                return this.settings.ForcePixelShader2;
            }
            // Turning the option on caps the shader version at 2.0 only when the current major
            // version is above 2. Turning it off restores the version the device supports.
            set
            {
                this.settings.ForcePixelShader2 = value;
                if (this.settings.ForcePixelShader2)
                {
                    if (this.RenderPanel.PixelShaderVersion.Major > 2)
                    {
                        this.RenderPanel.PixelShaderVersion = new Version(2, 0);
                    }
                }
                else
                {
                    if (this.RenderPanel.PixelShaderVersion != this.RenderPanel.SupportedPixelShaderVersion)
                    {
                        this.RenderPanel.PixelShaderVersion = this.RenderPanel.SupportedPixelShaderVersion;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the total scrollable width in pixels. Setting it pushes the value to the bone,
        /// audio and caption scroll bars, so all three scroll over the same range.
        /// </summary>
        public long EntireWidth
        {
            get
            {
                return this._entireWidth;
            }
            set
            {
                this._entireWidth = value;
                this.boneScroll.RightPosition = this._entireWidth;
                this.audioScroll.RightPosition = this._entireWidth;
                this.captionScroll.RightPosition = this._entireWidth;
            }
        }
        /// <summary>
        /// Pixel width of the timeline: five frames of padding after the last frame, times the
        /// keyframe width, plus the splitter offset. Example: last frame 100, width 10 and splitter
        /// 200 give 105 × 10 + 200 = 1250.
        /// </summary>
        public int GetEntireWidth(long lastframe)
        {
            return (int)((lastframe + 5) * SequenceControl.KeyFrameSize.Width + markerSplitContainer.SplitterDistance);
        }
    }
}
