/*
 * Routes keyboard input for the editor and manages effect files and motion-capture sessions on the
 * shared SystemController state. PreviewKeyDown strips Ctrl and Shift from the key, checks a fixed
 * series of configurable assignments in order and runs the first matching action. KeyUp ends any
 * transform drag that a key started. The effect methods load .fx files into ObjectList through
 * RenderPanel, then bind them to whole models, single materials or the main screen under the
 * render lock. The capture methods switch the `kinect` device on and off and swap RenderPanel and
 * controller states; EndKinectCapture restores what StartKinectCapture saved, so Start must come
 * before End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using System.IO;
using System.Security.Cryptography;

namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        /// <summary>
        /// Tests the key against each assignment in settings.KeyAssigns in a fixed order and runs
        /// only the first match, so if two actions share a key the earlier test wins. The result
        /// differs per action. Selection, editing, playback, frame navigation and several debug
        /// toggles return true. Camera presets, display toggles, bookmarks, key registration and
        /// the transform keys return false, as does any unmatched key. Caption editing and a
        /// focused plugin page make it return false before any key is examined.
        /// </summary>
        public bool PreviewKeyDown(Control parent, Keys keys, bool frommainform)
        {
            // Ctrl and Shift bits are subtracted only when present, so matchKeyAssign receives the
            // bare key code plus any Alt bit; branches below that need Ctrl or Shift read
            // Control.ModifierKeys instead.
            if ((keys & Keys.Control) > 0)
                keys -= Keys.Control;
            if ((keys & Keys.Shift) > 0)
                keys -= Keys.Shift;
            // In caption mode with CaptionManager.Editing set, every shortcut is skipped, Tab
            // included.
            if ((RenderPanel.SequenceMode == SequenceMode.Caption) && CaptionManager.Editing)
                return false;
            // Shortcuts are also skipped when the TopForm's active control is the container of
            // pluginPageView.
            if ((parent is TopForm) && (parent as TopForm).ActiveControl == (parent as TopForm).pluginPageView.Parent)
                return false;
            // Tab is tested before any assignment, so no assignment can take it over here.
            if (keys == Keys.Tab)
            {
                TabChange();
                return false;
            }
            // The preset views differ only in SetCameraView's arguments. Top and bottom pass the
            // same first value with opposite signs and Vector3.Zero. The other four step the
            // second argument by quarter turns (rear 0, right PI/2, frontal PI, left 3*PI/2), all
            // with Camera.DefaultMove.
            if (matchKeyAssign(keys, settings.KeyAssigns.TopView))
            {
                SetCameraView(1.5706964f, (float)Math.PI, Camera.DefaultRadius, Vector3.Zero);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.BottomView))
            {
                SetCameraView(-1.5706964f, (float)Math.PI, Camera.DefaultRadius, Vector3.Zero);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.FrontalView))
            {
                SetCameraView(0, (float)Math.PI, Camera.DefaultRadius, Camera.DefaultMove);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.RearView))
            {
                SetCameraView(0, 0, Camera.DefaultRadius, Camera.DefaultMove);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.RightSideView))
            {
                SetCameraView(0, (float)Math.PI / 2, Camera.DefaultRadius, Camera.DefaultMove);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.LeftSideView))
            {
                SetCameraView(0, (float)Math.PI / 2 * 3, Camera.DefaultRadius, Camera.DefaultMove);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.SelectAll))
            {
                SelectAllKeyFrames();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.SelectAllBones))
            {
                SelectAllTitles();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Copy))
            {
                CopySelectedKeyFrames();
                return true;
            }

            if (matchKeyAssign(keys, settings.KeyAssigns.BoneMarker))
            {
                // The bone-marker state is read back from RenderPanel.IsDrawBone after
                // ShowBoneMarker, so OnChangeBoneMarkerShow receives the value actually applied.
                ShowBoneMarker(!RenderPanel.IsDrawBone);
                OnChangeBoneMarkerShow(RenderPanel.IsDrawBone);
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.CenterBias))
            {
                OnShowCenterBiasDialog();
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.GlobalLocal))
            {
                RenderPanel.boneAxisModeButton.ToggleMode();
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.InitPose))
            {
                InitializeBone();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.InsertColumn))
            {
                InsertColumn();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.DelColumn))
            {
                RemoveColumn();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Play))
            {
                Play();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Save))
            {
                Save(parent);
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.SelectUnregisted))
            {
                SelectUnregistedBone();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Paste))
            {
                PasteKeyFrames();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Translucence))
            {
                Translucently = !Translucently;
                OnUpdateGUI();
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.ReversePaste))
            {
                ReversalPaste();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.ReversePose))
            {
                ReverseBone();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Cut))
            {
                CutKeyFrames();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.PoseHandle))
            {
                // PoseHandle is flipped on RenderPanel and the resulting value is passed on to
                // OnChangePoseHandleShow.
                RenderPanel.PoseHandle = !RenderPanel.PoseHandle;
                OnChangePoseHandleShow(RenderPanel.PoseHandle);
                return false;
            }



            if (matchKeyAssign(keys, settings.KeyAssigns.Redo))
            {
                Redo();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.Undo))
            {
                Undo();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.CameraEnable))
            {
                // Flips the Enable flag of camera property keyframes selected in
                // CameraSequencePanel; the fetched selection is stored in the selectedKeyFrames
                // field, replacing whatever it held before.
                CopiedData copiedData = CameraSequencePanel.GetSelectedKeyFrames(false);
                this.selectedKeyFrames = copiedData.data;
                if (copiedData.Count > 0)
                {
                    foreach (int key in selectedKeyFrames.Keys)
                    {
                        if (ObjectList.ContainsKey(key))
                        {
                            ModelObject obj = ObjectList[key];
                            if (obj is CameraObject)
                            {
                                CameraObject cam = obj as CameraObject;
                                // selectedKeyFrames is nested by object ID, then FrameItemType,
                                // then part name, then an int key, then a list of frames; only
                                // FrameItemType.CameraProperty entries of a CameraObject are
                                // touched.
                                foreach (FrameItemType type in selectedKeyFrames[key].Keys)
                                {
                                    if (type == FrameItemType.CameraProperty)
                                    {
                                        foreach (string partName in selectedKeyFrames[key][type].Keys)
                                        {
                                            foreach(int k in selectedKeyFrames[key][type][partName].Keys)
                                                for (int i = 0; i < selectedKeyFrames[key][type][partName][k].Count; i++)
                                                {
                                                    // GetSameFrameIndex maps the selected frame's
                                                    // FrameNumber to an index in propdatalist, and the
                                                    // flag is flipped only when idx is above zero.
                                                    int idx = Sequencer.GetSameFrameIndex<CameraPropertyData>(cam.propSequence.propdatalist, selectedKeyFrames[key][type][partName][k][i].FrameNumber);
                                                    if (idx > 0)
                                                    {
                                                        CameraObject.propSequence.propdatalist[idx].Enable = !CameraObject.propSequence.propdatalist[idx].Enable;
                                                    }
                                                }
                                        }
                                    }
                                }
                            }
                            // After toggling, the property sequence is re-sought to the marker and
                            // the panel and property view are refreshed so the current frame
                            // reflects the new flags; this runs once for each selected ID found in
                            // ObjectList.
                            CameraObject.propSequence.Seek(this.markerPanel.MarkerPosition);
                            this.CameraSequencePanel.Refresh();
                            OnUpdateProperty(CameraObject);
                        }
                    }
                }
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.NextBookmark))
            {
                BookmarkNext();
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.PrevBookmark))
            {
                BookmarkBack();
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.RegistBookmark))
            {
                Bookmark();
                return false;
            }

            if (matchKeyAssign(keys, settings.KeyAssigns.DelKeyFrame))
            {
                RemoveKeyFrames();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.ZeroFrame))
            {
                // Moves the marker to frame 0, then redraws the active sequence panel (if there is
                // one) and the marker panel.
                this.markerPanel.MarkerPosition = 0;
                if (ActiveSequencePanel != null)
                    ActiveSequencePanel.Refresh();
                this.markerPanel.Refresh();
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.SelectProjProp))
            {
                // Acts only while CameraSequencePanel is the active panel: it clears the row
                // selection, selects the row of ProjectObject.ID and makes ProjectObject the
                // selected object. The key is reported as handled either way.
                if (ActiveSequencePanel == CameraSequencePanel)
                {
                    ActiveSequencePanel.ClearSelectTitle();
                    ActiveSequencePanel.SelectTitle(ProjectObject.ID, 0, 0);
                    SelectModelObject(ProjectObject);
                    ActiveSequencePanel.Refresh();
                }
                return true;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.RegistKeyframe))
            {
                RegistFrame();
                return false;
            }
            // The six transform keys share one pattern. Setup runs only when editorAction isn't
            // already that action, so auto-repeat from a held key doesn't restart the drag. The
            // current mouse position is then stored as the drag origin, and KeyUp ends the drag.
            if (matchKeyAssign(keys, settings.KeyAssigns.XRote))
            {
                if (RenderPanel.editorAction != EditorActionType.XRote)
                {
                    // Mouse capture keeps RenderPanel receiving mouse moves during the key-started
                    // drag until KeyUp releases it.
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        // For models, accessories and effects, a temporary motion edit begins, the
                        // xyz control reloads its target motion data and the bone control gets an
                        // enter notification, which the leave notification in KeyUp balances.
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        // Cameras start a temporary camera edit instead; any other active object,
                        // or none, gets only the capture and the action change.
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.XRote;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.YRote))
            {
                if (RenderPanel.editorAction != EditorActionType.YRote)
                {
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.YRote;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.ZRote))
            {
                if (RenderPanel.editorAction != EditorActionType.ZRote)
                {
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.ZRote;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.XMove))
            {

                if (RenderPanel.editorAction != EditorActionType.XMove)
                {
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.XMove;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.YMove))
            {

                if (RenderPanel.editorAction != EditorActionType.YMove)
                {
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.YMove;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }
            if (matchKeyAssign(keys, settings.KeyAssigns.ZMove))
            {

                if (RenderPanel.editorAction != EditorActionType.ZMove)
                {
                    RenderPanel.Capture = true;
                    if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                    {
                        RenderPanel.TempMotion_MouseDown(this, null);
                        RenderPanel.xyzControl.UpdateTargetMotionData();
                        RenderPanel.boneMotionControl_MouseEnter(this.RenderPanel, null);
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        RenderPanel.TempCamera_MouseDown(this, null);
                    }
                    RenderPanel.editorAction = EditorActionType.ZMove;
                    RenderPanel.mouseDownPos = Control.MousePosition;
                }
                return false;
            }

            if (keys == Keys.Up)
            {
                if (ActiveSequencePanel != null)
                {
                    // UpDownSelecting is true only while the previous row is selected and the
                    // interpolation view is updated; layout is suspended over the same span and
                    // the panel is refreshed once before resuming.
                    UpDownSelecting = true;
                    ActiveSequencePanel.SuspendLayout();
                    ActiveSequencePanel.SelectPrevTitle();
                    UpdateInterpolSequence(ActiveSequencePanel);
                    ActiveSequencePanel.Refresh();
                    ActiveSequencePanel.ResumeLayout();
                    UpDownSelecting = false;
                }
                return true;
            }
            if (keys == Keys.Down)
            {
                if (ActiveSequencePanel != null)
                {
                    // Same sequence as Up, moving to the next row instead.
                    UpDownSelecting = true;
                    ActiveSequencePanel.SuspendLayout();
                    ActiveSequencePanel.SelectNextTitle();
                    UpdateInterpolSequence(ActiveSequencePanel);
                    ActiveSequencePanel.Refresh();
                    ActiveSequencePanel.ResumeLayout();
                    UpDownSelecting = false;
                }
                return true;
            }
            if (keys == Keys.Right)
            {
                // Ctrl was stripped from keys at the top, so Control.ModifierKeys decides between
                // a keyframe jump (Ctrl held) and a single-frame step.
                if ((Control.ModifierKeys & Keys.Control) > 0)
                    NextKeyFrame();
                else
                    NextFrame();
                return true;
            }
            if (keys == Keys.Left)
            {
                if ((Control.ModifierKeys & Keys.Control) > 0)
                    BackKeyFrame();
                else
                    BackFrame();
                return true;
            }
            // Only the key code is compared, so Alt+Enter toggles full screen even if Enter is
            // combined with modifier bits.
            if ((keys & Keys.KeyCode) == Keys.Enter
            && (Control.ModifierKeys & Keys.Alt) > 0)
            {
                ToggleFullScreen();
                return true;

            }
            if (keys == Keys.Escape)
            {
                // With OculusRift set, Play is called while Playing is true. The mode is then
                // turned off with fresh options, and full screen left, only when the render state
                // is RenderPanelOculusRiftState. Without OculusRift, Escape only leaves full
                // screen.
                if (RenderPanel.OculusRift)
                {
                    if (Playing)
                        Play();
                    if (RenderPanel.state is RenderPanelOculusRiftState)
                    {
                        SetOculusRift(false, new OculusRiftOptions());
                        if (RenderPanel.FullScreen)
                            ToggleFullScreen();
                    }
                }
                else if (RenderPanel.FullScreen)
                    ToggleFullScreen();
            }
            else if (keys == Keys.F8 && (Control.ModifierKeys & Keys.Shift) > 0)
            {
                // Switches the controller to SecretControllerState, but only when the active
                // object is a Character.
                if (ActiveObject != null && ActiveObject is Character)
                    ChangeState(new SecretControllerState());
            }
            else if (keys == Keys.G && (Control.ModifierKeys & Keys.Shift) > 0)
            {
                // Shift+G cycles DebugDepthShadow through 0, 1, 2, 3 and back to 0; the test is
                // keys == Keys.G, so holding Alt as well prevents a match.
                RenderPanel.DebugDepthShadow = (RenderPanel.DebugDepthShadow + 1) % 4;
            }
            else if (keys == Keys.L && (Control.ModifierKeys & Keys.Shift) > 0)
            {
                // Shift+L cycles DebugDepthNormal through 0, 1, 2: from 2, adding 1 gives 3, and 3
                // % 3 gives 0.
                RenderPanel.DebugDepthNormal = (RenderPanel.DebugDepthNormal + 1) % 3;
                return true;
            }
            else if (keys == Keys.M && (Control.ModifierKeys & Keys.Control) > 0)
            {
                RenderPanel.EnableVertexColor = !RenderPanel.EnableVertexColor;
                return true;
            }
            else if (keys == Keys.O && (Control.ModifierKeys & Keys.Shift) > 0)
            {
                // DebugOffscreen only grows here; nothing in this method wraps it.
                RenderPanel.DebugOffscreen += 1;
                return true;
            }
            else if (keys == Keys.Q && (Control.ModifierKeys & Keys.Control) > 0)
            {
                // Ctrl+Q steps PhysicsDebugDrawIdx from 0 to 1 to 2 and back to 0, and sets
                // BulletSharp debug drawing to match: 0 draws wireframe with constraints and
                // limits, 1 draws wireframe only, 2 draws constraints and limits only. Starting
                // from 0, the first press gives 1, so wireframe only.
                PhysicsDebugDrawIdx = (PhysicsDebugDrawIdx + 1) % 3;
                switch(PhysicsDebugDrawIdx)
                {
                    case 0:
                        RenderPanel.physics.World.DebugDrawer.DebugMode = BulletSharp.DebugDrawModes.DrawWireframe | BulletSharp.DebugDrawModes.DrawConstraints | BulletSharp.DebugDrawModes.DrawConstraintLimits;
                        break;
                    case 1:
                        RenderPanel.physics.World.DebugDrawer.DebugMode = BulletSharp.DebugDrawModes.DrawWireframe;
                        break;
                    case 2:
                        RenderPanel.physics.World.DebugDrawer.DebugMode = BulletSharp.DebugDrawModes.DrawConstraints | BulletSharp.DebugDrawModes.DrawConstraintLimits;
                        break;
                }
            }
            // Unmatched keys, Escape, Shift+F8, Shift+G and Ctrl+Q all end here with false.
            return false;
        }

        /// <summary>
        /// Ends any key-started drag on every key release, whichever key was released: editorAction
        /// returns to None, mouse capture is released and the bone control gets its leave
        /// notification.
        /// </summary>
        public void KeyUp(Control parent, KeyEventArgs e)
        {
            RenderPanel.editorAction = EditorActionType.None;
            RenderPanel.Capture = false;
            RenderPanel.boneMotionControl_MouseLeft(this.RenderPanel, null);
        }

        /// <summary>
        /// Loads every list item flagged NewItem, then delegates to the dictionary overload. Each
        /// successful load writes the new object ID back into its EffectListItem, so a binding that
        /// holds the same item instance sees the real ID; a failed load leaves the ID unchanged.
        /// The waiting dialog appears only when at least one item is new, and the using block
        /// disposes it.
        /// </summary>
        public void AssignEffect(System.Windows.Forms.Control parent,
             List<EffectListItem> EffectList,
            Dictionary<int, EffectListItem> modelEffectList,
            Dictionary<int, Dictionary<int, EffectListItem>> materialEffectList,
            Dictionary<int, bool> postEffectMainScreenList)
        {
            WaitingDialog dialog = null;
            int count = 0;
            for (int i = 0; i < EffectList.Count; i++)
            {
                if (EffectList[i].NewItem)
                {
                    count++;
                }
            }
            if (count > 0)
            {
                using (dialog = new WaitingDialog())
                {
                    dialog.Show(parent);
                    int finishCount = 0;
                    for (int i = 0; i < EffectList.Count; i++)
                    {
                        if (EffectList[i].NewItem)
                        {
                            if (dialog != null)
                            {
                                finishCount++;
                                dialog.Refresh();
                            }
                            // OpenEffectFile shows its own error box and returns null, so after a
                            // failure the loop goes on with the next item.
                            EffectObject ntvo = OpenEffectFile(parent, EffectList[i].FileName);
                            if (ntvo != null)
                            {
                                EffectList[i].ID = ntvo.ID;
                            }

                        }
                    }
                }
            }
            AssignEffect(parent, modelEffectList, materialEffectList, postEffectMainScreenList);
        }

        /// <summary>
        /// Rebuilds effect bindings from scratch while holding RenderPanel.RenderLockObject, so
        /// other code that locks that object can't see a half-applied set.
        /// </summary>
        public void AssignEffect(Control parent, Dictionary<int, EffectListItem> modelEffectList, Dictionary<int, Dictionary<int, EffectListItem>> materialEffectList
            , Dictionary<int, bool> postEffectMainScreenList)
        {

            lock (RenderPanel.RenderLockObject)
            {
                // Every Character and Accessory is cleared first, so a model or material left out
                // of the dictionaries ends up with no effect.
                foreach (int modelKey in ObjectList.Keys)
                {
                    if (ObjectList[modelKey] is Character || ObjectList[modelKey] is Accessory)
                    {
                        ObjectList[modelKey].EntireEffectObject = null;
                        for (int matIdx = 0; matIdx < ObjectList[modelKey].MaterialEffects.Length; matIdx++)
                        {
                            ObjectList[modelKey].MaterialEffects[matIdx] = null;
                        }
                    }
                }
                // Model entries resolve this way. A null entry or ID -3 gives null. Any other
                // negative ID gives null when Default is set, and a NoRenderEffectObject
                // otherwise. A non-negative ID binds the EffectObject it names; if ObjectList has
                // no EffectObject under that ID, the cleared null stays. Keys naming other object
                // kinds are ignored.
                foreach (int modelKey in modelEffectList.Keys)
                {
                    if (ObjectList[modelKey] is Character || ObjectList[modelKey] is Accessory)
                    {
                        if (modelEffectList[modelKey] == null || modelEffectList[modelKey].ID == -3)
                        {
                            ObjectList[modelKey].EntireEffectObject = null;
                        }
                        else if (modelEffectList[modelKey].ID < 0)
                        {
                            if (modelEffectList[modelKey].Default)
                            {
                                ObjectList[modelKey].EntireEffectObject = null;
                            }
                            else
                            {
                                ObjectList[modelKey].EntireEffectObject = new NoRenderEffectObject();
                            }

                        }
                        else
                        {
                            if (ObjectList.ContainsKey(modelEffectList[modelKey].ID) && ObjectList[modelEffectList[modelKey].ID] is EffectObject)
                                ObjectList[modelKey].EntireEffectObject = ObjectList[modelEffectList[modelKey].ID] as EffectObject;
                        }
                    }
                }
                // Material entries follow the same rules per material index; indexes outside the
                // model file's Materials range are skipped, so with 5 materials a matKey of 5 or
                // -1 changes nothing.
                foreach (int modelKey in materialEffectList.Keys)
                {
                    if (ObjectList[modelKey] is Character || ObjectList[modelKey] is Accessory)
                    {
                        foreach (int matKey in materialEffectList[modelKey].Keys)
                        {
                            if (matKey >= 0 && matKey < ObjectList[modelKey].modelfile.Materials.Length)
                            {
                                if (materialEffectList[modelKey][matKey] == null || materialEffectList[modelKey][matKey].ID == -3)
                                {
                                    ObjectList[modelKey].MaterialEffects[matKey] = null;
                                }
                                else if (materialEffectList[modelKey][matKey].ID < 0)
                                {
                                    if (materialEffectList[modelKey][matKey].Default)
                                    {
                                        ObjectList[modelKey].MaterialEffects[matKey] = null;
                                    }
                                    else
                                    {
                                        ObjectList[modelKey].MaterialEffects[matKey] = new NoRenderEffectObject();
                                    }
                                }
                                else if (ObjectList.ContainsKey(materialEffectList[modelKey][matKey].ID) && ObjectList[materialEffectList[modelKey][matKey].ID] is EffectObject)
                                {
                                    ObjectList[modelKey].MaterialEffects[matKey] = ObjectList[materialEffectList[modelKey][matKey].ID] as EffectObject;
                                }
                            }
                        }
                    }
                }
                // Post-effect entries only set ApplyMainScreen, and only for IDs that name an
                // EffectObject.
                foreach (int modelKey in postEffectMainScreenList.Keys)
                {
                    if (ObjectList.ContainsKey(modelKey) && ObjectList[modelKey] is EffectObject)
                    {
                        (ObjectList[modelKey] as EffectObject).ApplyMainScreen = postEffectMainScreenList[modelKey];
                    }
                }

            }
        }

        /// <summary>
        /// Opens a file picker that starts in the last entry of RecentEffectFolders, but only when
        /// that entry is non-empty and still exists, and lists every recent folder as a custom
        /// place. After OK, the file is loaded with the parent's layout suspended.
        /// </summary>
        public void OpenEffectFile(Control parent)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.FxFileFilter;
                if (settings.RecentEffectFolders.Count > 0)
                {
                    if (!String.IsNullOrEmpty(settings.RecentEffectFolders[settings.RecentEffectFolders.Count - 1]) && (Directory.Exists(settings.RecentEffectFolders[settings.RecentEffectFolders.Count - 1])))
                        dialog.InitialDirectory = settings.RecentEffectFolders[settings.RecentEffectFolders.Count - 1];
                    for (int i = 0; i < settings.RecentEffectFolders.Count; i++)
                    {
                        dialog.CustomPlaces.Add(settings.RecentEffectFolders[i]);
                    }
                }
                //ダイアログを表示する
                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    parent.SuspendLayout();
                    OpenEffectFile(parent, dialog.FileName);
                    parent.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Loads an effect as a new object under CurrentID and returns it, or returns null on
        /// failure. The material file is derived from the effect path by keeping the directory and
        /// base name and using a .x extension, so dir\glow.fx pairs with dir\glow.x. Any exception
        /// turns into a warning box owned by parent and a null result.
        /// </summary>
        public EffectObject OpenEffectFile(Control parent, string filename)
        {
            try
            {
                string materialFilename = System.IO.Path.GetDirectoryName(filename) + "\\"
                    + System.IO.Path.GetFileNameWithoutExtension(filename) + ".x";
                EffectObject entireEffect = RenderPanel.AddEffectFile(filename, materialFilename, CurrentID);
                if (entireEffect != null)
                {
                    // Property changes are wired to this controller, and frame add and remove
                    // callbacks go to the undo frame recorders, before the object is registered.
                    entireEffect.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                    entireEffect.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData), new FrameDataHandler(RemoveUndoFrameData));
                    RefreshShaderTree();
                    AddEffectObject(CurrentID, entireEffect);

                    // CurrentID advances only after a successful load, so a failed file doesn't
                    // use up an ID; Changed marks the project as modified.
                    CurrentID++;
                    Changed = true;
                    // RecentEffectFolders is kept in most-recent-last order. A directory already
                    // in the list is moved to the end, and a new eleventh entry pushes out the
                    // oldest at index 0, so at most 10 remain.
                    string directory = Path.GetDirectoryName(filename);
                    if (settings.RecentEffectFolders.Contains(directory))
                        settings.RecentEffectFolders.Remove(directory);
                    settings.RecentEffectFolders.Add(directory);
                    if (settings.RecentEffectFolders.Count > 10)
                        settings.RecentEffectFolders.RemoveAt(0);
                    return entireEffect;
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                MessageBox.Show(parent, e.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Loads an effect under an ID taken from a saved project instead of CurrentID. Unlike
        /// OpenEffectFile, it leaves CurrentID, Changed and the recent folders untouched and
        /// returns whatever AddEffectFile gave, null included.
        /// </summary>
        public EffectObject OpenEffectFileFromSaveFile(string filename, int id)
        {
            try
            {
                string materialFilename = System.IO.Path.GetDirectoryName(filename) + "\\"
                    + System.IO.Path.GetFileNameWithoutExtension(filename) + ".x";
                EffectObject entireEffect = RenderPanel.AddEffectFile(filename, materialFilename, id);
                if (entireEffect != null)
                {
                    entireEffect.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                    entireEffect.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData), new FrameDataHandler(RemoveUndoFrameData));
                    RefreshShaderTree();
                    AddEffectObject(id, entireEffect);
                }

                return entireEffect;

            }
            catch (Exception e)
            {
                // With no parent at hand, the warning box is shown without an owner.
                MessageBox.Show(null, e.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        public event EventHandler ChangeKinectEnable;

        public event EventHandler StartKinectCapturing;

        public event EventHandler EndKinectCapturing;

        /// <summary>
        /// Initializes the device only when it isn't started and enable is true, and cleans it up
        /// only when it is started and enable is false; other combinations change nothing.
        /// ChangeKinectEnable is raised in every case, including a failed Initialize, so listeners
        /// are notified even when nothing changed.
        /// </summary>
        public void EnableKinect(Control parent, bool enable)
        {
            if (!kinect.Started & enable)
            {
                // The waiting dialog stays visible while Initialize runs and is hidden and
                // disposed afterwards, whatever the result.
                WaitingDialog dialog = new WaitingDialog();
                dialog.Text = Properties.Resources.InitializingKinectMessage;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.Show(parent);
                if (kinect.Initialize(parent, RenderPanel.Device))
                {
                    RenderPanel.EnableKinect = true;
                }
                dialog.Hide();
                dialog.Dispose();
            }
            else if (kinect.Started && !enable)
            {

                kinect.Clean();
                RenderPanel.EnableKinect = false;

            }

            OnChangeKinectEnable();
        }


        /// <summary>
        /// Saves the current RenderPanel state in previousState before switching to the capturing
        /// state. EndKinectCapture restores it, so the two calls must be paired in that order. The
        /// capture start frame is the marker position at this moment.
        /// </summary>
        public void StartKinectCapture()
        {
            KinectCapturing = true;
            kinect.StartFrame = markerPanel.MarkerPosition;
            previousState = RenderPanel.state;
            RenderPanel.ChangeState(new RenderPanelKinectCapturingState());
            OnStartKinectCapturing();
        }

        /// <summary>
        /// When PlayWhenCapture is set, starts playback from the marker up to an EndFrame of
        /// KNCAPMIN * 60 * FPS cast to long, with EndToFrame set to the same value. It then
        /// switches the controller to KinectPlayingControllerState, which EndKinectCapture leaves
        /// again.
        /// </summary>
        public void StartKinectCapturingEvent()
        {
            if (PlayWhenCapture)
            {
                StartFrame = markerPanel.MarkerPosition;
                EndFrame = (long)(Kinect.KNCAPMIN * 60 * FPS);
                EndToFrame = EndFrame;
                ChangeState(new KinectPlayingControllerState());
            }
        }

        /// <summary>
        /// Undoes StartKinectCapture. The playing state, when active, is replaced by
        /// NormalControllerState, the saved render state is restored and cleared, and the marker
        /// goes back to frame 0 rather than to the capture start.
        /// </summary>
        public void EndKinectCapture()
        {
            KinectCapturing = false;
            if( MainState is KinectPlayingControllerState)
                ChangeState(new NormalControllerState());
            RenderPanel.ChangeState(previousState);
            previousState = null;
            markerPanel.MarkerPosition = 0;
            OnEndKinectCapturing();
        }

        /// <summary>
        /// Each of the three raisers invokes its event with a fresh EventArgs and does nothing when
        /// there are no subscribers.
        /// </summary>
        protected virtual void OnChangeKinectEnable()
        {
            if (ChangeKinectEnable != null)
                ChangeKinectEnable(this, new EventArgs());
        }

        protected virtual void OnStartKinectCapturing()
        {
            if (StartKinectCapturing != null)
                StartKinectCapturing(this, new EventArgs());
        }

        protected virtual void OnEndKinectCapturing()
        {
            if (EndKinectCapturing != null)
                EndKinectCapturing(this, new EventArgs());
        }

        /// <summary>
        /// Only this class and its subclasses can set it; StartKinectCapture sets it to true and
        /// EndKinectCapture back to false.
        /// </summary>
        public bool KinectCapturing
        {
            get;
            protected set;
        }

        /// <summary>
        /// Passes straight through to RenderPanel.EnableKinect, so setting it doesn't run
        /// Initialize or Clean the way EnableKinect does.
        /// </summary>
        public bool KinectEnabled
        {
            get
            {
                return RenderPanel.EnableKinect;
            }
            set
            {
                RenderPanel.EnableKinect = value;
            }
        }

        /// <summary>
        /// Forwards to kinect.LR; the value is stored on the device object, not in this class.
        /// </summary>
        public bool ReverseKinectBone    
        {
            get
            {
                return kinect.LR;
            }
            set
            {
                kinect.LR = value;
            }
        }

        public bool InitLostBone
        {
            get
            {
                return kinect.InitLostBone;
            }
            set
            {
                kinect.InitLostBone = value;
            }
        }

        public bool ShowKinectPlayer
        {
            get
            {
                return RenderPanel.ShowKinectPlayer;
            }
            set
            {
                RenderPanel.ShowKinectPlayer = value;
            }
        }

        /// <summary>
        /// StartKinectCapturingEvent reads this to decide whether a capture also starts playback.
        /// </summary>
        public bool PlayWhenCapture
        {
            get;
            set;
        }

        public bool CaptureWhenTrack
        {
            get
            { return RenderPanel.CaptureWhenTrack; }
            set
            { RenderPanel.CaptureWhenTrack = value; }
        }
    }
}
