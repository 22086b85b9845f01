/*
 * Handles files dropped on the main form, resets the scene for a new project, saves and loads
 * project files, opens background images and movies and pose files through dialogs, and renders
 * the current frame to an image file. Drag-and-drop runs in order: DragEnter picks a drag image
 * and accepts or rejects, DragOver moves that image, and DragLeave ends it, while DragDrop sends
 * each file to its opener. NewFile and LoadProjectFile both rebuild the shared state (object list,
 * sequence panels, undo buffer, saved file name, Changed flag) and end by raising GUI-update
 * notifications. Each recent-folder list keeps its newest entry last, holds at most 10 entries,
 * and supplies the starting folder for its dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using SlimDX.Direct3D9;
using System.Collections.Concurrent;

namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        /// <summary>
        /// Only the first dropped file's extension decides whether the drop is accepted and which
        /// drag image is shown. Motion, pose and lipsync files also need a suitable ActiveObject.
        /// Each rejecting branch sets Effect to None and returns before ImageList_DragEnter, so a
        /// refused drop shows no drag image.
        /// </summary>
        public void TopForm_DragEnter(Control sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                // The extension keeps its leading dot and is lowercased, so "Dance.VMD" matches
                // the ".vmd" case.
                string ext = Path.GetExtension(filenames[0]).ToLower();
                switch (ext)
                {
                    case ".mpj":
                        // The second argument picks an image from dragImageList by index, and
                        // files of one group share an index. The hotspot is at 0,0.
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 7, 0, 0);
                        break;
                    case ".pmd":
                    case ".pmx":
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 0, 0, 0);
                        break;
                    case ".x":
                    case ".mqo":
                    case ".fbx":
                    case ".obj":
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 1, 0, 0);
                        break;
                    case ".vmd":
                    case ".mvd":
                        // .vmd and .mvd motions can go onto a character, a camera or a light.
                        // .bvh, .vpd and the lipsync formats below accept only a Character.
                        if (ActiveObject != null && (ActiveObject is Character || ActiveObject is CameraObject || ActiveObject is LightObject))
                        {
                            DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 2, 0, 0);
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        break;
                    case ".bvh":
                        if (ActiveObject != null && ActiveObject is Character)
                        {
                            DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 2, 0, 0);
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        break;
                    case ".vpd":
                        if (ActiveObject != null && ActiveObject is Character)
                        {
                            DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 3, 0, 0);
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        break;
                    case ".wav":
                    case ".mp3":
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 4, 0, 0);
                        break;
                    case ".avi":
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 6, 0, 0);
                        break;
                    case ".vsq":
                    case ".vsqx":
                        if (ActiveObject != null && ActiveObject is Character)
                        {
                            DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 5, 0, 0);
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        break;
                    case ".fx":
                    case ".fxm":
                        DragImage.ImageList_BeginDrag(this.dragImageList.Handle, 8, 0, 0);
                        break;
                    // Any extension not listed refuses the whole drop, however many other files
                    // come with it.
                    default:
                        e.Effect = DragDropEffects.None;
                        return;
                }
                // Only accepted cases reach this point, because every refusal has already
                // returned.
                e.Effect = DragDropEffects.Copy;
                DragImage.ImageList_DragEnter(sender.Handle, e.X, e.Y);
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// If the first file is a project (.mpj), only that file is loaded and the others are
        /// ignored. Otherwise each file goes to its own opener in order. An unknown extension
        /// returns at once: remaining files are skipped and the render panel is not refreshed.
        /// Example: [a.pmx, b.txt, c.vmd] opens a.pmx, stops at b.txt, and never imports c.vmd.
        /// </summary>
        public void TopForm_DragDrop(Control sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                // An empty drop list returns before filenames[0] is read.
                if (filenames.Length <= 0)
                {
                    return;
                }

                string ext = Path.GetExtension(filenames[0]).ToLower();
                if (ext == ".mpj")
                {
                    // LoadProjectFile is called directly, so this path shows no unsaved-changes
                    // prompt and does not touch RecentProjectFolders, unlike Load.
                    LoadProjectFile(filenames[0]);
                }
                else
                {
                    for (int i = 0; i < filenames.Length; i++)
                    {
                        ext = Path.GetExtension(filenames[i]).ToLower();
                        switch (ext)
                        {
                            case ".pmd":
                            case ".pmx":
                                OpenModelFile(sender, filenames[i]);
                                break;
                            case ".x":
                            case ".mqo":
                            case ".fbx":
                            case ".obj":
                                OpenAccessoryFile(sender, filenames[i]);
                                break;
                            case ".vmd":
                                // Motions are imported with a null sequencer argument. The cast
                                // fixes which ImportVmdFile overload the null binds to.
                                ImportVmdFile(filenames[i], (Sequencer)null);
                                break;
                            case ".mvd":
                                ImportMvdFile(filenames[i], null);
                                break;
                            case ".bvh":
                                ImportBvhFile(filenames[i], null);
                                break;
                            case ".vpd":
                                OpenVpdFile(sender, filenames[i]);
                                break;
                            case ".wav":
                            case ".mp3":
                                OpenAudioFile(filenames[i]);
                                break;
                            case ".avi":
                                OpenBackgroundMovie(sender, filenames[i]);
                                break;
                            case ".vsq":
                            case ".vsqx":
                                OpenVsqFileForLipsync(filenames[i]);
                                break;
                            case ".fx":
                            case ".fxm":
                                OpenEffectFile(sender, filenames[i]);
                                break;
                            default:
                                return;
                        }
                    }
                }
                // The view is redrawn once, after every dropped file has been handled.
                this.RenderPanel.Refresh();
            }
        }

        /// <summary>
        /// The drop position comes in screen coordinates and is changed to sender's client
        /// coordinates. The image is drawn 16 pixels right of and below the cursor: a cursor at
        /// client (100, 50) puts it at (116, 66).
        /// </summary>
        public void TopForm_DragOver(Control sender, DragEventArgs e)
        {
            Point pp = sender.PointToClient(new Point(e.X, e.Y));
            DragImage.ImageList_DragMove(pp.X + 16, pp.Y + 16);
        }

        /// <summary>
        /// Hides the drag image started in DragEnter and ends the drag operation.
        /// </summary>
        public void TopForm_DragLeave(Control sender, EventArgs e)
        {
            DragImage.ImageList_DragLeave(sender.Handle);
            DragImage.ImageList_EndDrag();
        }

        /// <summary>
        /// Returns the scene to an empty project. A confirmation is asked only when parent is
        /// non-null and there are unsaved changes, so a null parent resets without asking.
        /// Everything else runs under RenderLockObject, so rendering that takes the same lock never
        /// sees a half-cleared scene.
        /// </summary>
        public void NewFile(Control parent)
        {
            if (parent != null)
            {
                if (Changed)
                {
                    if (MessageBox.Show(parent, Properties.Resources.EditingDestroyContinueMessage, Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            lock (this.RenderPanel.RenderLockObject)
            {
                this.ActiveObject = null;
                // Keys are gathered first and removed in a second pass, so ObjectList is not
                // changed while its keys are being enumerated.
                List<int> removelist = new List<int>();
                foreach (int key in ObjectList.Keys)
                {
                    // Characters, accessories, effect objects and non-default cameras are removed
                    // here. Other kinds stay in the list and are reset further down.
                    if (ObjectList[key] is Character || ObjectList[key] is Accessory || ObjectList[key] is EffectObject || (ObjectList[key] is CameraObject && !(ObjectList[key] as CameraObject).IsDefaultCamera) )
                    {
                        this.OnRemoveObject(ObjectList[key]);
                        removelist.Add(key);
                    }
                }
                foreach (int key in removelist)
                {
                    ObjectList.Remove(key);
                }


                // The loop runs backwards so RemoveAt never shifts an entry that has not been
                // visited yet. The same backward pattern is used for each sequence-panel loop
                // below.
                for (int i = this.RenderPanel.cameralist.Count - 1; i >= 0; i--)
                {
                    if (this.RenderPanel.cameralist[i].IsDefaultCamera == false )
                    {
                        this.RenderPanel.cameralist[i].Dispose(this.RenderPanel.physics);
                        this.RenderPanel.cameralist.RemoveAt(i);
                    }
                }

                this.RenderPanel.ClearAllModel();

                this.OnChangeActiveObject(null);
                this.OnMotionClipChanged(null);

                for (int i = this.AccessorySequencePanel.SequenceControls.Count - 1; i >= 0; i--)
                {
                    if (this.AccessorySequencePanel.SequenceControls[i] is BoneSequenceTrack)
                    {
                        this.AccessorySequencePanel.RemoveTrack(this.AccessorySequencePanel.SequenceControls[i] as BoneSequenceTrack);
                    }
                }

                //+++++CAMERA CENTered Design++++++++
                foreach (ModelObject o in this.ObjectList.Values)
                {
                    if (o is CameraObject && (o as CameraObject).IsDefaultCamera)
                    {
                        CameraObject co = o as CameraObject;
                        // Camera tracks are removed from StageCount[0] down to 1. From the second
                        // track upward, each also removes stage i-1. Example with StageCount[0] =
                        // 3: i=3 removes track 3 and stage 2, i=2 removes track 2 and stage 1, and
                        // i=1 removes only track 1.
                        for (int i = co.CurrentSequence.StageCount[0]; i >= 1; i--)
                        {
                            co.CurrentSequence.SequencePanel.RemoveCameraTrack(co, i);
                            if (i > 1)
                            {
                                co.CurrentSequence.RemoveStage(0, i-1);
                            }
                        }
                    }
                }
                // Camera tracks of the default camera stay, while tracks for cameras removed above
                // are dropped.
                for (int i = this.CameraSequencePanel.SequenceControls.Count - 1; i >= 0; i--)
                {
                    if (this.CameraSequencePanel.SequenceControls[i] is CameraSequenceTrack && !(this.CameraSequencePanel.SequenceControls[i] as CameraSequenceTrack).CameraObject.IsDefaultCamera )
                    {
                        this.CameraSequencePanel.RemoveTrack(this.CameraSequencePanel.SequenceControls[i] as CameraSequenceTrack);
                    }
                }
                // The render panel is pointed back at the default camera, because the other
                // cameras were disposed above.
                foreach (ModelObject o in this.ObjectList.Values)
                {
                    if (o is CameraObject && (o as CameraObject).IsDefaultCamera)
                    {
                        this.RenderPanel.CameraObject = o as CameraObject;
                    }
                }

                // These calls follow the camera reassignment above, so they act on the default
                // camera.
                this.CameraObject.CurrentSequence.CreateBoneSelect();
                this.CameraObject.SetName(null);

                this.RenderPanel.EnableColorCompensation(true);//ColorCompensationを初期化時は効かせるようにする

                for (int i = this.EffectSequencePanel.SequenceControls.Count - 1; i >= 0; i--)
                {
                    if (this.EffectSequencePanel.SequenceControls[i] is BoneSequenceTrack)
                    {
                        this.EffectSequencePanel.RemoveTrack(this.EffectSequencePanel.SequenceControls[i] as BoneSequenceTrack);
                    }
                }

                // The camera's motion is cleared before InitCameraTemporaryMotion rebuilds the
                // temporary camera motion.
                this.CameraObject.InitializeAllMotion();
                this.CameraObject.ClearAllData();

                this.RenderPanel.InitCameraTemporaryMotion();

                // Lights stay in lightlist and are kept, but their motion is reset.
                foreach (LightObject o in this.RenderPanel.lightlist)
                {
                    o.InitializeAllMotion();
                    o.ClearAllMotion();
                }

                foreach (ModelObject obj in this.ObjectList.Values)
                {
                    if (obj is EffectObject)
                    {
                        (obj as EffectObject).InitializeAllMotion();
                        (obj as EffectObject).ClearAllMotion();
                    }
                }
                // Effects and offscreen targets are disposed before their lists are cleared,
                // because once the lists are cleared nothing here can reach them.
                foreach (MikuMikuEffect m in this.RenderPanel.effectList)
                {
                    m.Dispose();
                }
                foreach (OffscreenRenderTarget offscreen in this.RenderPanel.offscreenList)
                {
                    offscreen.Dispose();
                }


                this.RenderPanel.effectList.Clear();
                this.RenderPanel.postEffectList.Clear();
                this.RenderPanel.offscreenList.Clear();
                
                // The background colour comes from the stored default settings, and the shader
                // tree is then rebuilt for the emptied effect lists.
                BackgroundColor = settings.DefaultBackgroundColor;
                RefreshShaderTree();

                //+++Clear Locus+++
                this.RenderPanel.locus.ClearPoints();

                //2015.9.1+++ Clear PostEffects +++
                foreach (ModelObject obj in this.ObjectList.Values)
                {
                    // Project and filter objects are kept but have their motion reset.
                    if (obj is ProjectObject || obj is FilterObject)
                    {
                        obj.InitializeAllMotion();
                        obj.ClearAllMotion();
                    }
                }

                //+++Set UI+++
                this.markerPanel.MarkerPosition = 0;
                // The viewpoint goes back to rotation (0, π) with the camera's default radius and
                // move.
                this.SetCameraView(0, (float)Math.PI, Camera.DefaultRadius, Camera.DefaultMove);

                // Loaded audio, its cached waveforms and the panels that draw them are cleared
                // together. The audio panels are refreshed only when visible.
                this.AudioSequence.RemoveAllMediaFile();
                MediaFile.manager.mediaWaveList.Clear();
                wavePanel.Refresh();
                if (audioWavePanel.Visible)
                {
                    audioWavePanel.Refresh();
                    AudioSequence.Refresh();
                }

                this.CaptionManager.RemoveAllCaptions();
                this.RemoveAllBookmarks();

                // Background image and movie are unset with an empty name and then reinitialised.
                this.RenderPanel.backgroundImageControl.SetImage(null, "");
                this.RenderPanel.backgroundImageControl.Initialize();

                this.RenderPanel.backgroundMovieControl.SetMovieFile(null, "");
                this.RenderPanel.backgroundMovieControl.Initialize();
                
                //+++clear undo buffer+++
                UndoSystem.Clear();

                // NewProject = true makes the next Save go through SaveAs instead of writing to
                // the placeholder name.
                settings.SavedFileName = Properties.Resources.NewProjectName;
                settings.NewProject = true;

                // Changed is cleared before OnSavedFileNameChanged runs, so handlers of that
                // notification see an unmodified project.
                Changed = false;

                this.OnSavedFileNameChanged();

                // Camera and lights seek to the marker, which is 0 at this point, so their cleared
                // motion takes effect in the view.
                this.CameraObject.Seek(this.markerPanel.MarkerPosition);
                foreach (LightObject o in this.RenderPanel.lightlist)
                {
                    o.Seek(this.markerPanel.MarkerPosition);
                }
                // Ground shadow depth is read from the project object's self-shadow property.
                this.RenderPanel.GroundShadowDeep = this.ProjectObject.propSequence.Propdata.SelfShadowDeep;

                this.OnNewProject();

                // CurrentID is recomputed from the keys that remain after the removals.
                UpdateCurrentID();

                this.OnUpdateGUI();
            }
        }

        /// <summary>
        /// Sets CurrentID to one more than the largest key in ObjectList. Keys {3, 7, 5} give 8. An
        /// empty list, or only keys of 0 or below, gives 1, because the search starts at 0.
        /// </summary>
        protected void UpdateCurrentID()
        {
            int id = 0;
            foreach (int oid in ObjectList.Keys)
            {
                if (oid > id)
                {
                    id = oid;
                }
            }
            CurrentID = id+1;
        }

        /// <summary>
        /// A project never saved goes to SaveAs. Otherwise the project is written over
        /// SavedFileName, and Changed is cleared only once SaveFile.Save has returned.
        /// </summary>
        public void Save(Control parent)
        {
            if (settings.NewProject)
            {
                this.SaveAs(parent);
                return;
            }
            SaveFile.Save(settings.SavedFileName, this);
            this.Changed = false;
        }

        public DialogResult SaveAs(Control parent)
        {
            // The last entry of RecentProjectFolders is the most recent, so the dialog opens
            // there.
            if (this.settings.RecentProjectFolders.Count > 0)
            {
                return SaveAs(parent, this.settings.RecentProjectFolders[settings.RecentProjectFolders.Count - 1]);
            }
            else
            {
                return SaveAs(parent, null);
            }
        }

        //+++SaveAs+++
        public DialogResult SaveAs(Control parent, string folder)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Properties.Resources.ProjectFileFilter;
                dialog.OverwritePrompt = true;

                // A null, empty or no-longer-existing folder leaves the dialog at its default
                // start directory.
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }

                // If the dialog is cancelled, nothing is saved, the settings stay untouched, and
                // Cancel is returned to the caller.
                DialogResult result = dialog.ShowDialog(parent);
                if (result == DialogResult.OK)
                {
                    SaveFile.Save(dialog.FileName, this);
                    this.settings.SavedFileName = dialog.FileName;
                    this.settings.NewProject = false;
                    this.Changed = false;

                    this.OnSavedFileNameChanged();

                    // The folder moves to the end of the recent list, and the oldest entry at
                    // index 0 is dropped once there are more than 10. Example: [A, B, C] saved
                    // into B becomes [A, C, B].
                    string open = System.IO.Path.GetDirectoryName(dialog.FileName);
                    if (this.settings.RecentProjectFolders.Contains(open))
                    {
                        this.settings.RecentProjectFolders.Remove(open);
                    }
                    this.settings.RecentProjectFolders.Add(open);
                    if (this.settings.RecentProjectFolders.Count > 10)//10は適当
                    {
                        this.settings.RecentProjectFolders.RemoveAt(0);
                    }
                    
                }
                return result;
            }
        }
        //-------

        //+++Load+++
        public void Load(Control parent)
        {
            // Opens the dialog in the most recently used project folder, if one is recorded.
            if (this.settings.RecentProjectFolders.Count > 0)
            {
                Load(parent, this.settings.RecentProjectFolders[settings.RecentProjectFolders.Count - 1]);
            }
            else
            {
                Load(parent, null);
            }
        }

        /// <summary>
        /// Uses the same unsaved-changes confirmation as NewFile, skipped when parent is null.
        /// After a file is chosen, OnOpenFileSelected is raised before the project is loaded.
        /// </summary>
        public void Load(Control parent, string folder)
        {
            if (parent != null)
            {
                if (Changed)
                {
                    if (MessageBox.Show(parent, Properties.Resources.EditingDestroyContinueMessage, Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.ProjectFileFilter;

                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }

                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    this.OnOpenFileSelected();

                    LoadProjectFile(dialog.FileName);

                    // Shadow depth and marker are updated from the newly loaded project.
                    this.RenderPanel.GroundShadowDeep = this.ProjectObject.propSequence.Propdata.SelfShadowDeep;

                    this.UpdateMarker();

                    // The recent-folder list is updated the same way as in SaveAs: move to the
                    // end, and keep at most 10 entries.
                    string open = System.IO.Path.GetDirectoryName(dialog.FileName);
                    if (this.settings.RecentProjectFolders.Contains(open))
                    {
                        this.settings.RecentProjectFolders.Remove(open);
                    }
                    this.settings.RecentProjectFolders.Add(open);
                    if (this.settings.RecentProjectFolders.Count > 10)//10は適当
                    {
                        this.settings.RecentProjectFolders.RemoveAt(0);
                    }
                    
                }
            }
        }
        //-------

        /// <summary>
        /// ファイルを読み込んで全パラメータを初期化する。
        /// 読み込み失敗の場合は初期化後の状態と同様になるので新規ファイル
        /// </summary>
        /// <param name="filename">ファイルのあるパス</param>
        public void LoadProjectFile(string filename)
        {
            // SaveFile.Load fills this controller's state from the file. The frame rate it sets is
            // then copied to the settings and shown in the label.
            SaveFile.Load(filename,this);
            settings.KeyFramePerSec = FPS;
            kfpslabel.Text = "KeyFPS: " + FPS.ToString();

            //+++SaveName+++
            this.settings.SavedFileName = filename;
            // The loaded file becomes the save target, so a later Save writes over it without a
            // dialog.
            this.settings.NewProject = false;
            this.Changed = false;
            //-----

            //+++Set Locus Bone+++
            if (this.ActiveObject != null)
            {
                // The trajectory follows the active object's bone and is marked for recalculation.
                this.RenderPanel.LocusBoneIndex = this.ActiveObject.LocusBoneIndex;
                this.RenderPanel.NeedUpdateLocus = true;
            }

            //+++Update Sequence screen+++
            this.markerPanel.Refresh();
            this.audioMarkerPanel.Refresh();
            this.captionMarkerPanel.Refresh();
            this.OnSavedFileNameChanged();

            // Each object is brought to the marker frame step by step: rigid bodies are
            // initialised, motion is sought and evaluated, and the pre-physics update runs with
            // zero time steps. Then bone matrices are built, related models (looked up through
            // modelDic) before the object's own.
            foreach (int key in this.ObjectList.Keys)
            {
                this.ObjectList[key].InitializeRigids(true);
                this.ObjectList[key].Seek(this.markerPanel.MarkerPosition);
                this.ObjectList[key].UpdateMotion();
                this.ObjectList[key].UpdateBeforePhysics_Absolute(this.RenderPanel.physics, markerPanel.MarkerPosition, 0, 0);
                this.ObjectList[key].UpdateRelatedBoneMatricies(this.RenderPanel.modelDic);
                this.ObjectList[key].UpdateBoneMatricies();
            }
            // The timeline and selections are refreshed only after every object has been posed.
            UpdateTimeline();
            this.CaptionManager.ClearAllSelections();
            //+++Wave画面の更新+++
            if (wavePanel.Visible)
            {
                // Wave panels are refreshed only when visible, while the audio sequence is always
                // refreshed.
                wavePanel.Refresh();
            }
            if (this.audioWavePanel.Visible)
            {
                this.audioWavePanel.Refresh();
            }
            this.AudioSequence.Refresh();
            //-------

            if (this.ActiveSequencePanel != null)
            {
                this.ActiveSequencePanel.Refresh();
            }

            // The current self-shadow on/off state is applied again, with the shadow size from the
            // settings.
            this.RenderPanel.EnableSelfShadow(this.RenderPanel.SelfShadow, settings.SelfShadowSize, true);
            

            //+++update CurrentID+++
            UpdateCurrentID();

            //+++Update Scene Container Length+++
            EntireWidth = GetEntireWidth(LastFrame);
            //-------

            //+++update cameraMotion+++
            this.RenderPanel.UpdateCameraMotion(false);
            // The camera motion is rebuilt without the flag, and colour compensation is switched
            // on just as NewFile does. After that the load notification fires, the undo history is
            // emptied, and the GUI is updated.
            this.RenderPanel.EnableColorCompensation(true);
            //-------

            OnLoadedProjectFile();

            //+++clear undo buffer+++
            UndoSystem.Clear();

            //+++Update GUI+++
            this.OnUpdateGUI();
        }

        //-------

        public void OpenBackgroundImage(Control parent)
        {
            // The dialog starts in the newest recent image folder if it still exists, and every
            // recent folder is added as a shortcut place.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.ImageFilter;
                dialog.Multiselect = false;

                //+++Folders+++
                if (settings.RecentBackImageFolders.Count > 0)
                {
                    if(!String.IsNullOrEmpty(settings.RecentBackImageFolders[settings.RecentBackImageFolders.Count-1]) && Directory.Exists(settings.RecentBackImageFolders[settings.RecentBackImageFolders.Count-1]))
                    {
                        dialog.InitialDirectory = settings.RecentBackImageFolders[settings.RecentBackImageFolders.Count-1];
                    }
                    for (int i = 0; i < settings.RecentBackImageFolders.Count; i++)
                    {
                        dialog.CustomPlaces.Add(settings.RecentBackImageFolders[i]);
                    }
                }
                //-------

                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    OpenBackgroundImage(parent, dialog.FileName);
                }
            }
        }

        /// <summary>
        /// A missing file clears the background image without an error and leaves Changed as it is.
        /// For an existing file, Image.FromFile throws OutOfMemoryException when it cannot read the
        /// image, which is the only exception caught here and is shown as a warning.
        /// </summary>
        public void OpenBackgroundImage(Control parent, string filename)
        {
            if(File.Exists(filename))
            {
                try
                {
                    Image image = Image.FromFile(filename);
                    this.RenderPanel.backgroundImageControl.SetImage(image, filename);

                    // The folder is recorded only after the image is set, so a failed load does
                    // not change the recent list.
                    string folder = System.IO.Path.GetDirectoryName(filename);
                    if (settings.RecentBackImageFolders.Contains(folder))
                    {
                        settings.RecentBackImageFolders.Remove(folder);
                    }
                    settings.RecentBackImageFolders.Add(folder);
                    if (settings.RecentBackImageFolders.Count > 10)//10は適当
                    {
                        settings.RecentBackImageFolders.RemoveAt(0);
                    }

                    // A background change counts as an unsaved edit.
                    this.Changed = true;
                    this.OnUpdateGUI();
                }
                catch (OutOfMemoryException er)
                {
                    MessageBox.Show(parent, er.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                this.RenderPanel.backgroundImageControl.SetImage(null, null);
            }
        }

        /// <summary>
        /// Same dialog pattern as for background images, using RecentBackMovieFolders.
        /// </summary>
        public void OpenBackgroundMovie(Control parent)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.MovieFileFilter;
                dialog.Multiselect = false;

                //+++Folders+++
                if (settings.RecentBackMovieFolders.Count > 0)
                {
                    if (!String.IsNullOrEmpty(settings.RecentBackMovieFolders[settings.RecentBackMovieFolders.Count - 1]) && Directory.Exists(settings.RecentBackMovieFolders[settings.RecentBackMovieFolders.Count - 1]))
                    {
                        dialog.InitialDirectory = settings.RecentBackMovieFolders[settings.RecentBackMovieFolders.Count - 1];
                    }
                    for (int i = 0; i < settings.RecentBackMovieFolders.Count; i++)
                    {
                        dialog.CustomPlaces.Add(settings.RecentBackMovieFolders[i]);
                    }
                }
                //-------

                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    OpenBackgroundMovie(parent, dialog.FileName);
                }
            }
        }

        /// <summary>
        /// A missing file clears the background movie. Only OutOfMemoryException thrown while
        /// setting the movie is caught and shown, and in that case the recent folders and the
        /// Changed flag stay as they were.
        /// </summary>
        public void OpenBackgroundMovie(Control parent, string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    this.RenderPanel.backgroundMovieControl.SetMovieFile(parent, filename);

                    string folder = System.IO.Path.GetDirectoryName(filename);
                    if (settings.RecentBackMovieFolders.Contains(folder))
                    {
                        settings.RecentBackMovieFolders.Remove(folder);
                    }
                    settings.RecentBackMovieFolders.Add(folder);
                    if (settings.RecentBackMovieFolders.Count > 10)//10は適当
                    {
                        settings.RecentBackMovieFolders.RemoveAt(0);
                    }

                    this.Changed = true;
                    this.OnUpdateGUI();

                }
                catch (OutOfMemoryException er)
                {
                    MessageBox.Show(parent, er.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                this.RenderPanel.backgroundMovieControl.SetMovieFile(parent, null);
            }
        }

        /// <summary>
        /// Returns false if the target cannot be opened for writing or if capture fails, and true
        /// otherwise. The existing-file check only opens and closes the file, so an error such as a
        /// locked or read-only file is reported before any render state is changed. A file that
        /// does not exist yet skips this check.
        /// </summary>
        public bool RenderToPicture(Control parent, string filename, int width, int height, bool transparent)
        {
            bool result = true;
            //+++chack file access+++
            if (File.Exists(filename))
            {
                try
                {
                    using (FileStream fs = File.OpenWrite(filename))
                    {
                        fs.Close();
                    }
                }
                catch (Exception er)
                {
                    MessageBox.Show(parent, er.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            //-------

            lock (this)
            {
                //+++temporary initialize play time+++
                PlayTime = 0f;
                // Play time starts again from the current time for the controller and the render
                // panel, before rendering the picture.
                this.StartPlayTime = this.Time;
                this.RenderPanel.StartPlayTime = this.Time;
                //-------

                RenderPanelState current = this.RenderPanel.state;

                // The render panel switches to a picture state of the requested size and
                // transparency. The previous state is kept in current and restored in the finally
                // block, even if capture fails.
                RenderPanelRenderPictureState newstate = new RenderPanelRenderPictureState(RenderPanel.pp, width, height, transparent);
                this.RenderPanel.ChangeState(newstate);

                // Two frames are rendered, each with a 1/30 second step, before the back buffer is
                // read.
                this.RenderPanel.Render(1.0f / 30, 1.0f / 30, true);
                this.RenderPanel.Render(1.0f / 30, 1.0f / 30, true);

                Device device = this.RenderPanel.Device;
                device.SetRenderState(RenderState.AlphaBlendEnable, true);

                try
                {
                    ImageFileFormat format = ImageFileFormat.Bmp;
                    // The match is case-sensitive and Bmp is the default, so "shot.png" gives Png,
                    // while "shot.PNG" or an unknown extension is written as Bmp under the given
                    // name.
                    switch (Path.GetExtension(filename))
                    {
                        case ".bmp":
                            format = ImageFileFormat.Bmp;
                            break;
                        case ".png":
                            format = ImageFileFormat.Png;
                            break;
                        case ".jpg":
                            format = ImageFileFormat.Jpg;
                            break;
                        case ".dds":
                            format = ImageFileFormat.Dds;
                            break;
                    }

                    Texture texture = new Texture(device, width, height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
                    Surface surface = texture.GetSurfaceLevel(0);
                    Surface back_buffer = device.GetRenderTarget(0);
                    device.StretchRectangle(back_buffer, surface, TextureFilter.None);
                    // The current render target, the back buffer, is written to the file in the
                    // chosen format.
                    Surface.ToFile(back_buffer, filename, format);

                    surface = null;
                    back_buffer.Dispose();
                    texture.Dispose();

                }
                catch (Exception er)
                {
                    MessageBox.Show(parent, er.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    result = false;
                }
                finally
                {
                    this.RenderPanel.ChangeState(current);
                }
            }
            return result;
        }
        //-------

        //+++Import Vpd File+++
        public void OpenVpdFile(Control parent)
        {
            // Same dialog pattern as the background dialogs, using RecentVpdFolders. Only one file
            // can be picked.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Properties.Resources.PoseFileFilter;
                dialog.Multiselect = false;

                //+++Folders+++
                if (settings.RecentVpdFolders.Count > 0)
                {
                    if(!String.IsNullOrEmpty(settings.RecentVpdFolders[settings.RecentVpdFolders.Count-1]) && Directory.Exists(settings.RecentVpdFolders[settings.RecentVpdFolders.Count-1]))
                    {
                        dialog.InitialDirectory = settings.RecentVpdFolders[settings.RecentVpdFolders.Count-1];
                    }
                    for (int i = 0; i < settings.RecentVpdFolders.Count; i++)
                    {
                        dialog.CustomPlaces.Add(settings.RecentVpdFolders[i]);
                    }
                }
                //-------

                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    // The chosen file goes to the overload that takes a file name, which is also
                    // the one DragDrop uses for .vpd files.
                    OpenVpdFile(parent, dialog.FileName);
                }

            }
        }
    }
}
