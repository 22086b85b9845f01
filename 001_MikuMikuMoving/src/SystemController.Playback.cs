/*
 * Runs the editor's playback, timeline scrubbing and effect-debug stepping, and keeps the many
 * timeline views in step with each other. Play and PlayEffectDebug switch controller states
 * through ChangeState. The audio Timeline is driven in 100-nanosecond ticks converted from frames
 * with FPS. MoveMarker is the hub for every marker move: it seeks objects, mirrors the position
 * into the other marker panels, scroll bars and text boxes, then updates the render panel and
 * plugins, guarded by the shared `updating` flag so mirrored updates cannot re-enter it. Effect
 * debugging parks the calling thread in a polling loop until SetEffectDebugStep supplies a step
 * under EffectDebugStep_Lock. Undo and Redo replay popped item lists, and the Add/Remove helpers
 * append entries to the current frame undo item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using SlimDX;
using MikuMikuPlugin;
using MikuMikuMoving.Plugin;

namespace MikuMikuMoving
{
    internal partial class SystemController : IDisposable
    {
        /// <summary>
        /// Called per effect command; first consumes the step chosen at the previous pause
        /// (DebugEffectStep), then raises DebugCommandProcessing and blocks until the user picks
        /// the next step, which it returns.
        /// </summary>
        private DebugStep RenderPanel_DebugCommandProcessing(MikuMikuEffect effect, MMETechnique technique, MMECommand command, int commandIndex, ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // With the device lost, the command is let through without raising the event or
            // waiting, so rendering cannot stall on a device that is gone.
            if (this.RenderPanel.deviceLost)
            {
                return DebugStep.None;
            }
            else
            {
                // NextStep and None both just reset, which means this command pauses again; only
                // StepOut can skip the pause.
                switch (DebugEffectStep)
                {
                    case DebugStep.None:
                        DebugEffectStep = DebugStep.None;
                        break;
                    case DebugStep.NextStep:
                        DebugEffectStep = DebugStep.None;
                        break;
                    case DebugStep.StepOut:
                        // While stepping out of the same effect, commands run without pausing.
                        // Example: a technique with 5 commands and StepOut chosen at index 1 makes
                        // indices 2 and 3 return at once; at index 4 (Count - 1) DebugTargetEffect
                        // is cleared, so the next command of any effect pauses again.
                        if (effect == DebugTargetEffect)
                        {
                            if (commandIndex == technique.Commands.Count - 1)
                            {
                                DebugTargetEffect = null;
                            }
                            return DebugStep.StepOut;
                        }
                        else
                        {
                            // A different effect ends the step-out and falls through to a normal
                            // pause.
                            DebugEffectStep = DebugStep.None;
                        }
                        break;
                }
                if (DebugCommandProcessing != null)
                {
                    DebugCommandProcessing(effect, technique, command, commandIndex, model, attid, mat, currentSurface);
                }
                // In the debug-effect render state, the current render target 0 is handed to that
                // state at every pause.
                if (this.RenderPanel.state is RenderPanelDebugEffectState && currentSurface != null)
                {
                    SlimDX.Direct3D9.Surface target = this.RenderPanel.Device.GetRenderTarget(0);
                    (this.RenderPanel.state as RenderPanelDebugEffectState).SetSurface(this.RenderPanel, target);
                }
                // Busy-waits in 1 ms sleeps; it ends when a step is set, debugging is turned off,
                // or the device is lost. The read here is outside the lock, and the value is read
                // again under it below.
                while (EffectDebugStep == DebugStep.None
                    && this.DebuggingEffect && !this.RenderPanel.deviceLost)
                {
                    Thread.Sleep(1);
                }
                DebugStep ret = DebugStep.None;
                // Remembered so that a StepOut chosen now can be matched against the effect of
                // later commands.
                DebugTargetEffect = effect;
                lock (EffectDebugStep_Lock)
                {
                    // Turns the requested step into both the return value and the state for the
                    // next call, then clears the request so the next command waits for a new one.
                    // If the loop ended for another reason, None is returned.
                    switch (EffectDebugStep)
                    {
                        case DebugStep.NextStep:
                            ret = DebugStep.NextStep;
                            DebugEffectStep = DebugStep.NextStep;
                            break;
                        case DebugStep.StepOut:
                            ret = DebugStep.StepOut;
                            DebugEffectStep = DebugStep.StepOut;
                            break;
                    }
                    EffectDebugStep = DebugStep.None;
                }
                return ret;
            }
        }
        /// <summary>
        /// Uses the same lock as the consuming side, so a request cannot be lost between its read
        /// and its reset.
        /// </summary>
        public void SetEffectDebugStep(DebugStep debugstep)
        {
            lock (EffectDebugStep_Lock)
            {
                EffectDebugStep = debugstep;
            }
        }
        /// <summary>
        /// Each plugin in HaveCtrlPluginList builds a new control, which OnAddPluginControl
        /// receives together with its plugin.
        /// </summary>
        public void SetPluginControls()
        {
            for (int i = 0; i < pluginManager.HaveCtrlPluginList.Count; i++)
            {
                OnAddPluginControl(pluginManager.HaveCtrlPluginList[i], pluginManager.HaveCtrlPluginList[i].CreateControl());
            }
        }
        public void RefreshShaderTree()
        {
            // The tree is initialized from the render panel before it is refreshed.
            ShaderTree.Initialize(this.RenderPanel);
            ShaderTree.Refresh();
        }
        /// <summary>
        /// The lists are replaced only on OK. The swap happens under RenderLockObject so a render
        /// pass never sees one list updated without the other.
        /// </summary>
        void ShaderTree_OffscreenSelected(OffscreenRenderTarget offscreen)
        {
            using (OffscreenAssignDialog dlg = new OffscreenAssignDialog(RenderPanel.modellist, this, offscreen))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    lock (RenderPanel.RenderLockObject)
                    {
                        offscreen.modelEffectList = dlg.modelEffectList;
                        offscreen.PostEffectList = dlg.PostEffectList;
                    }
                    Changed = true;
                }
            }
        }
        void ShaderTree_RenderModelsSelected(object sender, EventArgs e)
        {
            using (EffectAssignDialog dlg = new EffectAssignDialog(RenderPanel.modellist, this))
            {
                // Live preview: each Update from the dialog applies its current model, material
                // and main-screen assignments straight away.
                dlg.Update += new ControlEventHandler((o, args) =>
                {
                    AssignEffect(ShaderTree, dlg.ModelEffectAssign, dlg.MaterialEffectAssign, dlg.PostEffectMainScreenList);
                });
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // OK commits with the overload that also takes the dialog's effect list;
                    // Cancel re-applies the o_ lists, undoing the preview.
                    AssignEffect(ShaderTree, dlg.EffectList, dlg.ModelEffectAssign, dlg.MaterialEffectAssign, dlg.PostEffectMainScreenList);
                    Changed = true;
                }
                else
                {
                    AssignEffect(ShaderTree, dlg.o_ModelEffectAssign, dlg.o_MaterialEffectAssign, dlg.o_PostEffectMainScreenList);
                }
            }
        }
        public void CheckExistRecoveryProject(Control parent)
        {
            // The recovery file is checked only for existence; whatever the answer, it is deleted
            // below, so the prompt comes up only once.
            if (File.Exists(RecoveryProjectFileName))
            {
                DialogResult res = DialogResult.No;
                // When called off the UI thread, the message box is shown through Invoke. Invoke
                // waits for the delegate, so `res` is already set when it is checked.
                if (parent.InvokeRequired)
                {
                    parent.Invoke(new NoArgsEventHandler(() =>
                    {
                        res = MessageBox.Show(parent, Properties.Resources.RecoveryProjectMessage, Properties.Resources.ComfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }));
                }
                else
                {
                    res = MessageBox.Show(parent, Properties.Resources.RecoveryProjectMessage, Properties.Resources.ComfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                if (res == DialogResult.Yes)
                {
                    LoadProjectFile(RecoveryProjectFileName);
                    // As for a backup: saving the recovered project asks for a location, so the
                    // recovery file is not written again.
                    Changed = true;
                    settings.NewProject = true;
                }
                File.Delete(RecoveryProjectFileName);
            }
        }
        /// <summary>
        /// Writes the recovery project when the handler is raised; LoadProjectFile in
        /// CheckExistRecoveryProject reads it back.
        /// </summary>
        void cylelorError_SaveRecoveryProject(object sender, EventArgs e)
        {
            SaveRecoveryProject();
        }
        public void LoadPlugins(Form form)
        {
            pluginManager.LoadPlugins(this, form);
        }
        public void ClearPlugins()
        {
            pluginManager.UnloadPlugins();
        }
        /// <summary>
        /// A MemberAccessException from the plugin is shown as a version message instead of
        /// propagating. After Run, every object is updated before physics either way, and the
        /// project is marked changed unless the plugin set Cancel.
        /// </summary>
        public void RunCommandPlugin(ICommandPlugin plugin)
        {
            CommandArgs args = new CommandArgs();
            try
            {
                plugin.Run(args);
            }
            catch (MemberAccessException)
            {
                MessageBox.Show(Properties.Resources.PlugInVersionMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            foreach (int id in ObjectList.Keys)
            {
                ObjectList[id].UpdateBeforePhysics(RenderPanel.physics, true);
                // The active panel is refreshed inside the loop, once per object.
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.Refresh();
                }
            }
            if (!args.Cancel)
            {
                Changed = true;
            }
        }
        /// <summary>
        /// Ends scrub sound once SoundStopWatch reaches SoundWhenMovingLength, which MoveMarker
        /// sets to 150 (milliseconds, compared with ElapsedMilliseconds).
        /// </summary>
        private void SoundTimer_Tick(object sender, EventArgs e)
        {
            if (SoundStopWatch.ElapsedMilliseconds >= SoundWhenMovingLength)
            {
                SoundTimer.Stop();
                SoundTimer.Enabled = false;
                Timeline.Stop();
                SoundStopWatch.Stop();
            }
        }
        void RenderPanel_ClearUndo(object sender, ControlEventArgs e)
        {
            UndoSystem.RemoveTempMotions();
        }
        /// <summary>
        /// Creates the project and filter objects, three lights and one camera, in that order; the
        /// camera takes CurrentID, which is then advanced.
        /// </summary>
        public void Initialize(Control parent)
        {
            ProjectObject = (ProjectObject)AddProjectProperty(parent);
            FilterObject = (FilterObject)AddFilterProperty(parent);
            bool init = true;
            for (int i = 0; i < 3; i++)
            {
                AddLight(parent, init, i);
                // Every light's position comes from its first motion value.
                RenderPanel.lightPosition[i] = RenderPanel.lightlist[i].CurrentSequence.motionvalues[0].Move;
                // Only light 0 has init set. Its direction is the negated normalized position,
                // e.g. a position of (0, 10, 0) gives a direction of (0, -1, 0). Its ambient color
                // is the X, Y, Z of that motion value's quaternion, and the accessory ambient is
                // that color times AccessoryAmbientRate.
                if (init)
                {
                    RenderPanel.lightDirection[i] = -Vector3.Normalize(RenderPanel.lightPosition[i]);
                    RenderPanel.lightAmbient[i] = new SlimDX.Color3(RenderPanel.lightlist[i].CurrentSequence.motionvalues[0].Quaternion.X, RenderPanel.lightlist[i].CurrentSequence.motionvalues[0].Quaternion.Y, RenderPanel.lightlist[i].CurrentSequence.motionvalues[0].Quaternion.Z);
                    RenderPanel.lightAccessoryAmbient[i] = new SlimDX.Color3(
                        RenderPanel.lightAmbient[i].Red * LightInfo.AccessoryAmbientRate,
                        RenderPanel.lightAmbient[i].Green * LightInfo.AccessoryAmbientRate,
                        RenderPanel.lightAmbient[i].Blue * LightInfo.AccessoryAmbientRate);
                }
                else
                {
                    // Lights 1 and 2 get only the default diffuse; their direction and ambient are
                    // not set here.
                    RenderPanel.lightDiffuse[i] = LightInfo.DefaultDiffuse;
                }
                init = false;
            }
            AddCamera(parent, true, CurrentID);
            CurrentID++;
        }
        public void Undo()
        {
            // PopUndo returns null when there is nothing to undo, and then no view is refreshed.
            // The items of a popped list are undone in list order.
            UndoItemList undo = UndoSystem.PopUndo();
            if (undo != null)
            {
                foreach (UndoItem item in undo.List)
                {
                    item.Undo(this);
                }
                if (ActiveSequencePanel != null)
                {
                    KeyFrameSelected(ActiveSequencePanel);
                }
                OnUpdateCaptionProperty();
                OnUpdateProjectProperty();
                OnUpdateFilterProperty();
                OnUpdateCamera();
                OnUpdateBone();
                audioWavePanel.Refresh();
                wavePanel.Refresh();
            }
        }
        public void Redo()
        {
            // Mirrors Undo: every item of the popped list is redone in order, then the same set of
            // views is refreshed.
            UndoItemList redo = UndoSystem.PopRedo();
            if (redo != null)
            {
                foreach (UndoItem item in redo.List)
                {
                    item.Redo(this);
                }
                if (ActiveSequencePanel != null)
                {
                    KeyFrameSelected(ActiveSequencePanel);
                }
                OnUpdateCaptionProperty();
                OnUpdateProjectProperty();
                OnUpdateFilterProperty();
                OnUpdateCamera();
                OnUpdateBone();
                audioWavePanel.Refresh();
                wavePanel.Refresh();
            }
        }
        void AudioSequence_PushUndo(object sender, ControlEventArgs e)
        {
            // Before-snapshot of the audio tracks; it pairs with AudioSequence_SetCurrentUndo,
            // which must follow to push the entry.
            UndoSystem.CurrentAudioUndoItem.SetBefore(AudioSequence.Tracks);
        }
        void AudioSequence_SetCurrentUndo(object sender, ControlEventArgs e)
        {
            // The after-snapshot has to be taken before PushUndo, so the pushed item holds both
            // states.
            UndoSystem.CurrentAudioUndoItem.SetAfter(AudioSequence.Tracks);
            Changed = true;
            UndoSystem.PushUndo();
        }
        void CaptionSequence_SetBefore(object sender, ControlEventArgs e)
        {
            // Caption counterpart of the audio pair: this snapshot and CaptionSequence_SetAfter
            // must bracket an edit.
            UndoSystem.CurrentCaptionUndoItem.SetBefore(CaptionSequence.Tracks);
        }
        void CaptionSequence_SetAfter(object sender, ControlEventArgs e)
        {
            UndoSystem.CurrentCaptionUndoItem.SetAfter(CaptionSequence.Tracks);
            Changed = true;
            UndoSystem.PushUndo();
        }
        /// <summary>
        /// These helpers only append to CurrentFrameUndoItem; the entry becomes undoable once
        /// something calls PushUndo. Key frames are recorded with model id, bone index and sidx so
        /// they can be put back in place.
        /// </summary>
        protected void AddUndoFrameData(int modelid , int bidx, int sidx, FrameData framedata)
        {
            UndoSystem.CurrentFrameUndoItem.AddAddEntity(new UndoFrameData (framedata, modelid, bidx , sidx ));
        }
        protected void RemoveUndoFrameData(int modelid, int bidx, int sidx, FrameData framedata)
        {
            UndoSystem.CurrentFrameUndoItem.AddRemoveEntity(new UndoFrameData(framedata, modelid, bidx, sidx ));
        }
        protected void AddUndoClipData(MotionSequence seq)
        {
            UndoSystem.CurrentFrameUndoItem.AddAddEntity(seq);
        }
        protected void RemoveUndoClipData(MotionSequence seq)
        {
            UndoSystem.CurrentFrameUndoItem.AddRemoveEntity(seq);
        }
        protected void AddUndoMotionBlend(MotionBlendLink link)
        {
            UndoSystem.CurrentFrameUndoItem.AddAddEntity(link);
        }
        protected void RemoveUndoMotionBlend(MotionBlendLink link)
        {
            UndoSystem.CurrentFrameUndoItem.AddRemoveEntity(link);
        }
        protected void AddUndoMotionClipProperty(MotionSequenceProperties prop)
        {
            UndoSystem.CurrentFrameUndoItem.AddAddEntity(prop);
        }
        protected void RemoveUndoMotionClipProperty(MotionSequenceProperties prop)
        {
            UndoSystem.CurrentFrameUndoItem.AddRemoveEntity(prop);
        }

        /// <summary>
        /// Toggles effect debugging. Starting calls OnStartPlay before entering the debug state;
        /// stopping returns to the normal state before OnStopPlay.
        /// </summary>
        public void PlayEffectDebug()
        {
            if (!this.DebuggingEffect)
            {
                OnStartPlay();
                ChangeState(new DebugEffectControllerState());
            }
            else
            {
                ChangeState(new NormalControllerState());
                OnStopPlay();
            }
        }
        public void Play()
        {
            // An end frame of 0 means playing from the marker to LastFrame.
            Play(markerPanel.MarkerPosition, 0);
        }
        /// <summary>
        /// The same call starts and stops. A stop records PushStopButton and returns to the normal
        /// state.
        /// </summary>
        public void Play(long startframe, long endframe)
        {
            if (Playing)
            {
                PushStopButton = true;
                ChangeState(new NormalControllerState());
                OnStopPlay();
                Playing = false;
            }
            else
            {
                PushStopButton = false;
                StartFrame = startframe;
                // An end frame of 0 or less plays to LastFrame with EndToFrame 0. A positive end,
                // e.g. Play(50, 89), sets both EndFrame and EndToFrame to 89.
                if (endframe <= 0)
                {
                    EndFrame = LastFrame;
                    EndToFrame = 0;
                }
                else
                {
                    EndFrame = endframe;
                    EndToFrame = EndFrame;
                }
                OnStartPlay();
                ChangeState(new PlayingControllerState());
                Playing = true;
            }
        }
        /// <summary>
        /// Plays the bookmark section that contains the marker. With bookmarks at 10, 50 and 90 and
        /// the marker at 60, start is 50 and end is 90, so Play(50, 89) runs.
        /// </summary>
        public void BookmarkPlay()
        {
            long start = 0;
            long end = 0;
            int i = 0;
            markerPanel.SortBookmark();
            // A bookmark exactly at the marker counts as the start. With the marker before the
            // first bookmark, start stays 0.
            while (i < markerPanel.bookmarks.Count && markerPanel.bookmarks[i].position <= markerPanel.MarkerPosition)
            {
                start = markerPanel.bookmarks[i].position;
                i++;
            }
            // Past the last bookmark, end stays 0 and Play gets -1, which plays to LastFrame.
            if (i < markerPanel.bookmarks.Count)
            {
                end = markerPanel.bookmarks[i].position;
            }
            Play(start, end - 1);
        }
        public void ReadyAudio()
        {
            if (Timeline != null)
            {
                // Frames become 100 ns ticks via frame * 1e7 / FPS: at 30 FPS frame 60 is
                // 20,000,000 ticks (2 s). The end position gets 30 added.
                Timeline.RefreshAudioSequence(AudioSequence.Tracks , (long)(StartFrame*1.0e+7 / FPS), (long)(EndFrame * 1.0e+7 / FPS)+30, LastFrame);
                Timeline.SetVolume(Volume);
            }
        }
        public void UpdateTimeline()
        {
            if (Timeline != null)
            {
                Timeline.Update(AudioSequence.Tracks);
                Timeline.SetVolume(Volume);
            }
        }
        public void PlayAudio()
        {
            // Rendering is started only when the timeline reports itself enabled.
            if (Timeline.Enable)
            {
                Timeline.StartRendering();
            }
        }
        public long StopAudio()
        {
            if (Timeline != null)
            {
                // Converts the tick position back to frames, e.g. 20,000,000 ticks at 30 FPS gives
                // frame 60. Without a timeline the result is 0.
                return (long)(Timeline.StopRendering() * FPS / 1.0e+7f);
            }
            return 0;
        }

        /// <summary>
        /// Scrolling changes only the visible position, not the marker. Scroll bars are set without
        /// events so they do not raise another scroll.
        /// </summary>
        void scroll_Scroll(ScrollEventType type, long pos)
        {
            markerPanel.Position = pos;
            markerPanel.Refresh();
            audioMarkerPanel.Position = pos;
            audioMarkerPanel.Refresh();
            captionMarkerPanel.Position = pos;
            captionMarkerPanel.Refresh();
            boneScroll.SetPositionWithoutEvent(pos);
            boneScroll.UpdateScrollBar(false);
            audioScroll.SetPositionWithoutEvent(pos);
            audioScroll.UpdateScrollBar(false);
            captionScroll.SetPositionWithoutEvent(pos);
            captionScroll.UpdateScrollBar(false);
            wavePanel.Position = pos;
            if (wavePanel.Visible)
            {
                wavePanel.Refresh();
            }
            audioWavePanel.Position = pos;
            if (audioWavePanel.Visible)
            {
                audioWavePanel.Refresh();
            }
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
        }
        void markerPanel_MovePosition(SequenceMarkerPanel posctrl)
        {
            // The `updating` guard stops the position changes below from echoing back into this
            // handler or into MoveMarker.
            if (!updating)
            {
                updating = true;
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.Position = posctrl.Position;
                }
                AudioSequence.Position = posctrl.Position;
                if (AudioSequence.Visible)
                {
                    AudioSequence.Refresh();
                }
                CaptionSequence.Position = posctrl.Position;
                if (CaptionSequence.Visible)
                {
                    CaptionSequence.Refresh();
                }
                wavePanel.Position = posctrl.Position;
                audioWavePanel.Position = posctrl.Position;
                interopSequencePanel.Position = posctrl.Position;
                if (audioWavePanel.Visible)
                {
                    audioWavePanel.Refresh();
                }
                boneScroll.SetPositionWithoutEvent(posctrl.Position);
                boneScroll.UpdateScrollBar(false);
                audioScroll.SetPositionWithoutEvent(posctrl.Position);
                audioScroll.UpdateScrollBar(false);
                captionScroll.SetPositionWithoutEvent(posctrl.Position);
                captionScroll.UpdateScrollBar(false);
                updating = false;
            }
        }
        public void UpdateMarker()
        {
            // Moves from the main marker panel and also clears undo temp motions, which the
            // MoveMarker event path does not.
            MoveMarker(markerPanel, true, true);
        }
        public void UpdateMarker(bool clearTempMotion)
        {
            MoveMarker(markerPanel, clearTempMotion, true);
        }
        /// <summary>
        /// After the marker move, one frame step is rendered, unless rigid bodies are being forced
        /// to reinitialize or the camera was just updated by a plugin.
        /// </summary>
        public void markerPanel_MoveMarker(object sender, EventArgs e)
        {
            MoveMarker(sender, true , false);
            if (!this.ForceInitRigids && !UpdatedCameraFromPlugin)
            {
                this.RenderPanel.Render(1f / FPS, 1f / FPS, true);
            }
        }
        /// <summary>
        /// Central marker-move path. `sender` says which panel moved so the others can be synced to
        /// it, and the shared `updating` flag turns away re-entrant calls.
        /// </summary>
        protected void MoveMarker(object sender, bool clearTempMotion, bool clearUndoTempMotion)
        {
            if (updating)
            {
                return;
            }
            bool oldNoSeek = false;
            // Holding Ctrl moves the marker without seeking objects. oldNoSeek records whether
            // this call is the one that set noseek, so only this call clears it again.
            if ((Control.ModifierKeys & Keys.Control) > 0)
            {
                oldNoSeek = noseek == false;
                noseek = true;
            }
            updating = true;
            if (Timeline != null)
            {
                // Scrub sound plays only when stopped, at a marker above 0, and not suppressed.
                // Example at 30 FPS with offset 0: frame 30 is 10,000,000 ticks, so 1,250,000
                // ticks (0.125 s) are played starting at 8,750,000, ending at the marker.
                if (this.SoundWhenMoving && markerPanel.MarkerPosition > 0 && !this.RestrictSound && !this.Playing)
                {
                    long markerpos = (long)((markerPanel.MarkerPosition + wavePanel.OffsetFrame) * 1.0e+7f / FPS);
                    SoundWhenMovingLength = 150;
                    long cas = 1250000;
                    Timeline.Sound(markerpos - cas, cas);
                    SoundEndPosition = markerpos;
                }
            }
            int seek = 0;
            if (ActiveSequencePanel != null)
            {
                // Distance of the jump. Later, a jump of more than one frame, e.g. 10 to 40,
                // reinitializes rigid bodies, while a single step 10 to 11 keeps the physics
                // state.
                seek = (int)Math.Abs(ActiveSequencePanel.MarkerPosition - markerPanel.MarkerPosition);
            }
            if (!noseek & clearTempMotion)
            {
                foreach (int key in ObjectList.Keys)
                {
                    // In camera mode every object is seeked. Otherwise only non-camera, non-light
                    // objects seek, and cameras and lights just refresh their properties at the
                    // marker.
                    if ((RenderPanel.SequenceMode == SequenceMode.Camera && !noseek) || (!(ObjectList[key] is CameraObject) && !(ObjectList[key] is LightObject)))
                    {
                        ObjectList[key].Seek(markerPanel.MarkerPosition);
                        // The order matters: seek, then pose before physics, then drop temporary
                        // motions made at the old frame.
                        ObjectList[key].UpdateBeforePhysics(RenderPanel.physics, update: true);
                        ObjectList[key].ClearTempMotions();
                    }
                    else
                    {
                        ObjectList[key].UpdateProperty(markerPanel.MarkerPosition);
                    }
                    RenderPanel.TempMotionStarted = false;
                }
            }
            if (ActiveObject != null && ActiveSequencePanel != null)
            {
                // Painting is held off while properties and camera views update, then re-enabled
                // below.
                ActiveSequencePanel.RestrictPaint = true;
                ActiveSequencePanel.MarkerPosition = markerPanel.MarkerPosition;
                OnUpdateProperty(ActiveObject);

                if (RenderPanel.SequenceMode == SequenceMode.Camera)
                {
                    if (!noseek && ActiveObject is CameraObject)
                    {
                        OnUpdateCamera();
                    }
                    OnUpdateProjectProperty();
                    OnUpdateFilterProperty();
                }
                ActiveSequencePanel.RestrictPaint = false;
                if (!noseek & clearUndoTempMotion)
                {
                    this.RenderPanel_ClearUndo(this.RenderPanel, new ControlEventArgs(this.RenderPanel));
                }
            }
            // Mirrors the moved panel's position into the others without raising their events.
            if (sender == markerPanel)
            {
                audioMarkerPanel.SetMarkerPositionWithoutEvent(markerPanel.MarkerPosition);
                audioMarkerPanel.Refresh();
                captionMarkerPanel.SetMarkerPositionWithoutEvent(markerPanel.MarkerPosition);
                captionMarkerPanel.Refresh();
            }
            else if (sender == audioMarkerPanel)
            {
                markerPanel.SetMarkerPositionWithoutEvent(audioMarkerPanel.MarkerPosition);
                markerPanel.Refresh();
                captionMarkerPanel.SetMarkerPositionWithoutEvent(audioMarkerPanel.MarkerPosition);
                captionMarkerPanel.Refresh();
            }
            else if (sender == captionMarkerPanel)
            {
                audioMarkerPanel.SetMarkerPositionWithoutEvent(captionMarkerPanel.MarkerPosition);
                audioMarkerPanel.Refresh();
                markerPanel.SetMarkerPositionWithoutEvent(captionMarkerPanel.MarkerPosition);
                markerPanel.Refresh();
            }
            else if(sender == frameTimeLine)
            {
                markerPanel.SetMarkerPositionWithoutEvent(frameTimeLine.MarkerPosition);
                markerPanel.Refresh();
                audioMarkerPanel.SetMarkerPositionWithoutEvent(markerPanel.MarkerPosition);
                audioMarkerPanel.Refresh();
                captionMarkerPanel.SetMarkerPositionWithoutEvent(markerPanel.MarkerPosition);
                captionMarkerPanel.Refresh();
            }
            // The frame timeline is set for every sender.
            frameTimeLine.MarkerPosition = markerPanel.MarkerPosition;
            frameTimeLine.Refresh();
            if (this.RenderPanel.CameraFollowView && !noseek)
            {
                this.RenderPanel.CameraObject.Seek(markerPanel.MarkerPosition);
            }
            foreach (int key in ObjectList.Keys)
            {
                if (ObjectList[key] is Character)
                {
                    if (seek > 1 || this.ForceInitRigids)
                    {
                        (ObjectList[key] as Character).InitializeRigids(withSoftBody: false);
                    }
                }
            }
            this.CaptionManager.Seek(markerPanel.MarkerPosition);
            timelineFrametextbox.Value = markerPanel.MarkerPosition;
            audioFrametextbox.Value = markerPanel.MarkerPosition;
            captionFrametextbox.Value = markerPanel.MarkerPosition;
            // Frames to milliseconds, e.g. frame 60 at 30 FPS is 2000 ms.
            boneScroll.Milliseconds = (long)(markerPanel.MarkerPosition/ FPS * 1000);
            audioScroll.Milliseconds = (long)(markerPanel.MarkerPosition / FPS * 1000);
            captionScroll.Milliseconds = (long)(markerPanel.MarkerPosition / FPS * 1000);
            // The locus is flagged for rebuild before the render panel updates at the new frame,
            // and plugins are updated after it.
            RenderPanel.NeedUpdateLocus = true;
            RenderPanel.Update(0, 1f / FPS , markerPanel.MarkerPosition);
            RenderPanel.MarkerMoved();
            pluginManager.Update(markerPanel.MarkerPosition, 0f);
            // noseek is reset only when Ctrl set it in this call.
            if (oldNoSeek)
            {
                noseek = false;
            }
            updating = false;
        }
        void markerPanel_UpdatePageView(object sender, EventArgs e)
        {
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.Refresh();
            }
        }
        /// <summary>
        /// The four split containers share one splitter distance: the one that moved is copied to
        /// the other three.
        /// </summary>
        void markerSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (sender == markerSplitContainer)
            {
                audioMarkerSplitContainer.SplitterDistance = markerSplitContainer.SplitterDistance;
                captionMarkerSplitContainer.SplitterDistance = markerSplitContainer.SplitterDistance;
                interopSequenceSplitContainer.SplitterDistance = markerSplitContainer.SplitterDistance;
            }
            else if(sender == audioMarkerSplitContainer)
            {
                markerSplitContainer.SplitterDistance = audioMarkerSplitContainer.SplitterDistance;
                captionMarkerSplitContainer.SplitterDistance = audioMarkerSplitContainer.SplitterDistance;
                interopSequenceSplitContainer.SplitterDistance = audioMarkerSplitContainer.SplitterDistance;
            }
            else if (sender == captionMarkerSplitContainer)
            {
                audioMarkerSplitContainer.SplitterDistance = captionMarkerSplitContainer.SplitterDistance;
                markerSplitContainer.SplitterDistance = captionMarkerSplitContainer.SplitterDistance;
                interopSequenceSplitContainer.SplitterDistance = captionMarkerSplitContainer.SplitterDistance;
            }
            else if (sender == interopSequenceSplitContainer)
            {
                markerSplitContainer.SplitterDistance = interopSequenceSplitContainer.SplitterDistance;
                audioMarkerSplitContainer.SplitterDistance = interopSequenceSplitContainer.SplitterDistance;
                captionMarkerSplitContainer.SplitterDistance = interopSequenceSplitContainer.SplitterDistance;
            }
            // A motion sequence also moves the splitters of its clips.
            if (ActiveObject != null)
            {
                if (ActiveObject.sequence is MotionSequence)
                {
                    SplitterMoved(ActiveObject.sequence as MotionSequence);
                }
                else
                {
                    ActiveObject.sequence.SequencePanel.MoveSplitter(markerSplitContainer.SplitterDistance);
                }
            }
            // Audio and caption sequences always follow markerSplitContainer's distance.
            AudioSequence.SplitterDistance = markerSplitContainer.SplitterDistance;
            CaptionSequence.SplitterDistance = markerSplitContainer.SplitterDistance;
            markerSplitContainer.Panel1.Refresh();
            audioMarkerSplitContainer.Panel1.Refresh();
            captionMarkerSplitContainer.Panel1.Refresh();
        }
        /// <summary>
        /// Applies markerSplitContainer's distance to the sequence's panel and to each of its
        /// motion clips' panels.
        /// </summary>
        protected void SplitterMoved(MotionSequence seq)
        {
            seq.SequencePanel.MoveSplitter(markerSplitContainer.SplitterDistance);
            foreach (MotionSequence m in seq.motionClips)
            {
                m.SequencePanel.MoveSplitter(markerSplitContainer.SplitterDistance);
            }
        }
        void panel_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // A panel's own splitter change is pushed into markerSplitContainer.
            markerSplitContainer.SplitterDistance = (sender as SplitContainer).SplitterDistance;
        }
        /// <summary>
        /// The old state's End runs before the new state's Start.
        /// </summary>
        public void ChangeState(ControllerState nextState)
        {
            MainState.End(this);
            MainState = nextState;
            MainState.Start(this);
        }
        /// <summary>
        /// A negative id clears the selection. Otherwise the object is selected only if the id is
        /// in ObjectList, and unknown ids do nothing.
        /// </summary>
        public void SelectModelObject(int id)
        {
            if (id < 0)
            {
                ActiveObject = null;
                OnChangeActiveObject(null);
                RenderPanel.ActiveModel = null;
                RenderPanel.UpdateBoneControl();
                KeyFrameSelected(ActiveSequencePanel);
            }
            if (ObjectList.ContainsKey(id))
            {
                SelectModelObject(ObjectList[id]);
                OnUpdateProperty(ObjectList[id]);
            }
        }
        /// <summary>
        /// noGuiUpdate is raised for the whole selection change. Most work runs only when the
        /// object actually changes; re-selecting the active camera just refreshes the camera view.
        /// </summary>
        public void SelectModelObject(ModelObject obj)
        {
            noGuiUpdate = true;
            if (ActiveSequencePanel != null)
            {
                ActiveSequencePanel.UpdateExpanded();
            }
            if (ActiveObject != obj)
            {
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.RestrictPaint = true;
                }
                ActiveObject = obj;
                RenderPanel.NeedUpdateLocus = true;
                if (ActiveObject != null)
                {
                    // Characters drop the bone handle target and show their own locus bone.
                    if (ActiveObject is Character)
                    {
                        RenderPanel.boneHandle.TargetBoneControl = null;
                        RenderPanel.UpdateBoneControl();
                        RenderPanel.LocusBoneIndex = ActiveObject.LocusBoneIndex;
                        RenderPanel.NeedUpdateLocus = true;
                    }
                    // Accessories select their first bone marker control, both in the panel title
                    // and in the sequence.
                    if (ActiveObject is Accessory)
                    {
                        ActiveObject.ClearControlSelections();
                        RenderPanel.boneHandle.TargetBoneControl = null;
                        RenderPanel.UpdateBoneControl();
                        RenderPanel.LocusBoneIndex = ActiveObject.LocusBoneIndex;
                        RenderPanel.NeedUpdateLocus = true;
                        ActiveObject.CurrentSequence.SequencePanel.SelectTitle(ActiveObject.ID, ActiveObject.bonemarkercontrols[0].BoneIndex, ActiveObject.bonemarkercontrols[0].StageID);
                        ActiveObject.CurrentSequence.SetBoneSelect(ActiveObject.bonemarkercontrols[0].BoneIndex,ActiveObject.bonemarkercontrols[0].StageID, true);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        // Selecting a camera deselects the project and all lights and makes it the
                        // render camera.
                        ProjectObject.Selected = false;
                        for (int i = 0; i < RenderPanel.lightlist.Count; i++)
                        {
                            RenderPanel.lightlist[i].Selected = false;
                        }
                        RenderPanel.CameraObject = ActiveObject as CameraObject;
                        RenderPanel.LocusBoneIndex = ActiveObject.LocusBoneIndex;
                        RenderPanel.NeedUpdateLocus = true;
                    }
                    else if (ActiveObject is LightObject)
                    {
                        // Lights deselect the other scene objects, build a fresh LightInfo from
                        // the light, select the first track, and show no locus (index -1).
                        ActiveObject.ClearControlSelections();
                        CameraObject.Selected = false;
                        ProjectObject.Selected = false;
                        FilterObject.Selected = false;
                        light = new LightInfo(ActiveObject as LightObject);
                        ActiveObject.CurrentSequence.SequencePanel.ClearSelectTitle();
                        (ActiveObject as LightObject).SelectFirstTrack();
                        RenderPanel.LocusBoneIndex = -1;
                        RenderPanel.NeedUpdateLocus = true;
                    }
                    else if (ActiveObject is EffectObject)
                    {  
                        // Effect objects select only their first bone marker control and its
                        // title.
                        ActiveObject.CurrentSequence.SequencePanel.ClearSelectTitle();
                        ActiveObject.ClearControlSelections();
                        ActiveObject.bonemarkercontrols[0].Selected = true;
                        RenderPanel.boneHandle.TargetBoneControl = null;
                        RenderPanel.UpdateBoneControl();
                        RenderPanel.LocusBoneIndex = ActiveObject.LocusBoneIndex;
                        RenderPanel.NeedUpdateLocus = true;
                        ActiveObject.CurrentSequence.SequencePanel.SelectTitle(ActiveObject.ID, ActiveObject.bonemarkercontrols[0].BoneIndex, ActiveObject.bonemarkercontrols[0].StageID);
                        ActiveObject.CurrentSequence.SetBoneSelect(ActiveObject.bonemarkercontrols[0].BoneIndex, ActiveObject.bonemarkercontrols[0].StageID, true);
                    }
                    else if (ActiveObject is ProjectObject)
                    {
                        // Project and filter objects deselect the camera, all lights and each
                        // other, clear title selection and show no locus.
                        ActiveObject.ClearControlSelections();
                        CameraObject.Selected = false;
                        FilterObject.Selected = false;
                        for (int i = 0; i < RenderPanel.lightlist.Count; i++)
                        {
                            RenderPanel.lightlist[i].Selected = false;
                        }
                        ActiveObject.CurrentSequence.SequencePanel.ClearSelectTitle();
                        RenderPanel.LocusBoneIndex = -1;
                        RenderPanel.NeedUpdateLocus = true;
                    }
                    else if (ActiveObject is FilterObject)
                    {
                        ActiveObject.ClearControlSelections();
                        CameraObject.Selected = false;
                        ProjectObject.Selected = false;
                        for (int i = 0; i < RenderPanel.lightlist.Count; i++)
                        {
                            RenderPanel.lightlist[i].Selected = false;
                        }
                        ActiveObject.CurrentSequence.SequencePanel.ClearSelectTitle();
                        RenderPanel.LocusBoneIndex = -1;
                        RenderPanel.NeedUpdateLocus = true;
                    }
                }
                OnChangeActiveObject(obj);
                if (ActiveObject.CurrentSequence.SequencePanel != null)
                {
                    markerSplitContainer.SplitterDistance = ActiveObject.CurrentSequence.SequencePanel.SplitterDistance;
                }
                // Replays the marker move with sound and seeking suppressed, so selecting only
                // refreshes views at the current frame without moving objects.
                this.RestrictSound = true;
                noseek = true;
                markerPanel_MoveMarker(markerPanel, new EventArgs());
                noseek = false;
                this.RestrictSound = false;
                RenderPanel.UpdateBoneControl();
                UpdateInterpolSequence(ActiveSequencePanel);
                panel_KeyFrameSelected(ActiveSequencePanel, new ControlEventArgs(ActiveSequencePanel));
                // The panel is re-synced to the main marker and scroll position, and focus goes
                // back to the render panel.
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.RestrictPaint = false;
                    ActiveSequencePanel.MarkerPosition = markerPanel.MarkerPosition;
                    ActiveSequencePanel.Position = markerPanel.Position;
                    ActiveSequencePanel.Refresh();
                    RenderPanel.Focus();
                }
            }
            else if (ActiveObject is CameraObject)
            {
                OnUpdateCamera();
            }
            noGuiUpdate = false;
        }
        public void SelectBoneMarker(int modelid, int boneindex)
        {
            // Sets the indexed marker control of an existing model as selected; other controls
            // keep their selection.
            if (ObjectList.ContainsKey(modelid))
            {
                ObjectList[modelid].bonemarkercontrols[boneindex].Selected = true;
            }
        }
    }
}
