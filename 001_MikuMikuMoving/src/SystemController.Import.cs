/*
 * Imports data into the editing session and registers new scene objects on the sequencer panels.
 * The import methods load VMD, MVD and BVH motion, audio and VSQ files, either into the active
 * object's current motion at the marker frame or, when a target sequence is given, at frame 0 into
 * that sequence, which then becomes a motion clip of the current motion. The Add methods create
 * camera, light, project, filter, accessory and effect objects, give each a track with alternating
 * row colours, connect undo frame handlers and enter them in ObjectList under an ID. Most
 * successful imports set Changed, push an undo entry and move the chosen folder to the end of a
 * recent-folder list of at most 10 entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal partial class SystemController : IDisposable
    {
        #region カメラ
        /// <summary>
        /// Context-menu handler that removes the motion blend from the active sequence panel. The
        /// undo entry is pushed right after the removal, before the motion and the pre-physics pose
        /// are rebuilt. Focus then returns to the panel's parent so keyboard input goes back to the
        /// sequencer.
        /// </summary>
        private void MotionBlendContextMenu_Remove(object obj, EventArgs args)
        {
            if (ActiveObject != null)
            {
                // Only the blend on the active panel changes; the active object's motion is then
                // recomputed from it.
                ActiveSequencePanel.RemoveMotionBlend();
                this.Changed = true;
                UndoSystem.PushUndo();
                ActiveObject.UpdateMotion();
                // Recomputes the pose against the render panel's physics world so the viewport
                // shows the motion without the removed blend.
                ActiveObject.UpdateBeforePhysics(RenderPanel.physics,true);
                this.OnUpdateGUI();
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.Parent.Focus();
                }
            }
        }

        /// <summary>
        /// Records the currently selected key frames as removal data for the undo system;
        /// panel_MoveFramePushUndo works on the same selection as addition data and then pushes the
        /// entry.
        /// </summary>
        private void panel_MoveFrameStartUndo(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                // A character keeps its own frame selection, so one call covers it; other objects
                // are handled through the selected tracks below.
                if (ActiveObject is Character)
                {
                    ActiveObject.AddSelectedToRemoveFrameData();
                }
                else
                {
                    // Each selected track forwards the call to its Model by concrete track type; a
                    // track of any type not tested here is skipped.
                    List<SequenceControl> controllist = ActiveSequencePanel.GetSelectedTracks();
                    for (int i = 0; i < controllist.Count; i++)
                    {
                        if (controllist[i] is CameraSequenceTrack)
                        {
                            (controllist[i] as CameraSequenceTrack).Model.AddSelectedToRemoveFrameData();
                        }
                        else if (controllist[i] is LightSequenceTrack)
                        {
                            (controllist[i] as LightSequenceTrack).Model.AddSelectedToRemoveFrameData();
                        }
                        else if (controllist[i] is PropertySequenceTrack<ProjectPropertyData>)
                        {
                            (controllist[i] as PropertySequenceTrack<ProjectPropertyData>).Model.AddSelectedToRemoveFrameData();
                        }
                        else if (controllist[i] is BoneSequenceTrack)
                        {
                            (controllist[i] as BoneSequenceTrack).Model.AddSelectedToRemoveFrameData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the selected key frames as addition data, the counterpart of
        /// panel_MoveFrameStartUndo, and then marks the project changed and pushes one undo entry.
        /// </summary>
        private void panel_MoveFramePushUndo(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                if (ActiveObject is Character)
                {
                    ActiveObject.AddSelectedToAddFrameData();
                }
                else
                {
                    // Same dispatch by track type as in panel_MoveFrameStartUndo, so both handlers
                    // cover the same set of tracks.
                    List<SequenceControl> controllist = this.ActiveSequencePanel.GetSelectedTracks();
                    for (int i = 0; i < controllist.Count; i++)
                    {
                        if (controllist[i] is CameraSequenceTrack)
                        {
                            (controllist[i] as CameraSequenceTrack).Model.AddSelectedToAddFrameData();
                        }
                        else if (controllist[i] is LightSequenceTrack)
                        {
                            (controllist[i] as LightSequenceTrack).Model.AddSelectedToAddFrameData();
                        }
                        else if (controllist[i] is PropertySequenceTrack<ProjectPropertyData>)
                        {
                            (controllist[i] as PropertySequenceTrack<ProjectPropertyData>).Model.AddSelectedToAddFrameData();
                        }
                        else if (controllist[i] is BoneSequenceTrack)
                        {
                            (controllist[i] as BoneSequenceTrack).Model.AddSelectedToAddFrameData();
                        }
                    }
                }
            }
            // Runs even when ActiveObject is null, so an undo entry is pushed in that case too.
            this.Changed = true;
            UndoSystem.PushUndo();
        }

        private void panel_MoveFrameClearUndo(object sender, ControlEventArgs e)
        {
            // Discards the undo data pushed by the move handlers without creating an entry.
            this.UndoSystem.ClearPusedUndo();
        }
        #endregion

        #region アクセサリの追加
        #region アクセサリを登録する
        /// <summary>
        /// アクセサリを追加リストに登録する
        /// </summary>
        /// <param name="id">オブジェクトID</param>
        /// <param name="obj">オブジェクトのデータ</param>
        protected void AddAccessory(int id, Accessory obj)
        {
            //シーケンサーに追加する
            Dictionary<string, List<int>> categorydict = new Dictionary<string, List<int>>();
            // The accessory track is built on the first bone of the model file, so the file must
            // have at least one bone or the index throws.
            PmxBone targetbone = obj.modelfile.Bones[0];
            Color titlecolor;
            Color rowcolor;
            // Row colours follow the position the new track will take: with one existing track, 1
            // + 1 = 2 is even and the even-row colours are used; with none, 0 + 1 = 1 selects the
            // odd-row colours.
            if ((this.AccessorySequencePanel.SequenceControls.Count + 1) % 2 == 0)
            {
                titlecolor = SequencePanel.EvenRowTitleColor;
                rowcolor = SequencePanel.EvenRowColor;
            }
            else
            {
                titlecolor = SequencePanel.OddRowTitleColor;
                rowcolor = SequencePanel.OddRowColor;
            }

            List<int> categoryindex = new List<int>();
            // The track is tied to the accessory's current sequence, cast to MotionSequence;
            // categoryindex starts empty.
            BoneSequenceTrack track = CreateAccessoryBoneTrack(obj, AccessorySequencePanel, obj.CurrentSequence as MotionSequence, targetbone, 0, titlecolor, rowcolor, categoryindex);
            this.AccessorySequencePanel.AddTrack(track);
            // The splitter is copied from the marker split container so the new track's title
            // column lines up with the marker panel's.
            this.AccessorySequencePanel.SplitterDistance = this.markerSplitContainer.SplitterDistance;
            //シーケンサーパネル追加
            obj.sequence.SequencePanel = this.AccessorySequencePanel;
            //bonemarkercontrolイベント
            foreach (BoneMarkerControl bmc in obj.bonemarkercontrols)
            {
                // Clicks on a bone marker go to the shared title handler, and any change in its
                // selection state refreshes the GUI.
                bmc.MouseDown += new MouseEventHandler(title_MouseDown);
                bmc.ChangeSelectState += (o) => this.OnUpdateGUI();
            }
            // The ID is set before the object is entered in ObjectList under the same key;
            // ObjectList.Add throws if that ID is already taken.
            obj.ID = id;
            // Seeks to the marker frame so the accessory's pose matches the current frame before
            // listeners are told about the new model.
            obj.Seek(this.markerPanel.MarkerPosition);
            this.ObjectList.Add(id, obj);
            // Notifies listeners of the new model, then selects it; the second Seek and the
            // property and bone updates run with the accessory already selected.
            this.OnAddModel(obj);
            this.SelectModelObject(obj);
            obj.Seek(this.markerPanel.MarkerPosition);
            this.OnUpdateProperty(obj);
            this.OnUpdateBone();

        }
        #endregion
        #endregion

        #region カメラの追加
        /// <summary>
        /// カメラを追加する
        /// </summary>
        /// <param name="parent">親コントロール</param>
        /// <param name="isDefault">デフォルトカメラかどうか</param>
        /// <param name="id">IDの強制指定</param>
        public ModelObject AddCamera(Control parent,bool isDefault,int id)
        {
            // The render panel creates the camera under the given ID; a null result means nothing
            // was created, and the method then returns null without touching any panel.
            CameraObject obj = RenderPanel.AddCameraObject(id);
 
                if (obj != null)
                {
                    // The parent may be null; when given, its layout is suspended while the track
                    // is built and resumed before returning.
                    if (parent != null) parent.SuspendLayout();
                    //生成できたならシーケンサーに追加する
                    obj.IsDefaultCamera = isDefault;
                    // The drawing surface is created on the render device before the track is
                    // made.
                    obj.CreateSurface(RenderPanel.Device);
                    obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                    // Key frames added to or removed from the camera are reported to
                    // AddUndoFrameData and RemoveUndoFrameData so they take part in undo.
                    obj.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData),new FrameDataHandler(RemoveUndoFrameData));

                    Color titlecolor;
                    Color rowcolor;
                    // Parity here comes from ObjectList.Count: with 0 objects the odd-row colours
                    // are used, with 1 the even-row colours.
                    if ((ObjectList.Count) % 2 == 0)
                    {
                        titlecolor = SequencePanel.OddRowTitleColor;
                        rowcolor = SequencePanel.OddRowColor;
                    }
                    else
                    {
                        titlecolor = SequencePanel.EvenRowTitleColor;
                        rowcolor = SequencePanel.EvenRowColor;
                    }
                    string jaty = "";
                    string enty = "";
                    // The default camera gets the plain title; any other camera gets its CameraID
                    // in two digits, for example CameraID 3 gives "Camera03".
                    if (obj.IsDefaultCamera)
                    {
                        jaty = "カメラ";
                        enty = "Camera";
                    }
                    else
                    {
                        jaty = "カメラ" + obj.CameraID.ToString("00");
                        enty = "Camera"+ obj.CameraID.ToString("00");
                    }
                    // Camera tracks are placed on CameraSequencePanel, which also receives the
                    // light, project and filter tracks in this file.
                    CameraSequenceTrack track = CreateCameraBoneTrack(obj, CameraSequencePanel, CameraBoneType.Camera, 0, 
                        jaty,
                        enty,
                        titlecolor,
                        rowcolor, new List<int>()); 
                    this.CameraSequencePanel.AddTrack(track);
                    this.CameraSequencePanel.SplitterDistance = this.markerSplitContainer.SplitterDistance;
                    obj.sequence.SequencePanel = CameraSequencePanel;

                    // The caller's ID is used as it is, unlike the light, project and filter
                    // paths, which take CurrentID and advance it.
                    obj.ID = id;
                    obj.Seek(this.markerPanel.MarkerPosition);
                    ObjectList.Add(id, obj);
                    // CameraIndexList gets the camera's ID in addition to the ObjectList entry.
                    CameraIndexList.Add(obj.ID);
                    // Repositions the panel's tracks after the new one has been added.
                    this.CameraSequencePanel.UpdatePosition();
                    if (parent != null) parent.ResumeLayout();
                    return obj;
                }
            return null;
        }
        #endregion

        #region ライトの追加
        /// <summary>
        /// ライトを追加する
        /// </summary>
        /// <param name="parent">親のコントロール</param>
        /// <param name="enable">有効かどうか</param>
        /// <param name="lightid">管理番号</param>
        /// <returns>追加したライト</returns>
        public ModelObject AddLight(Control parent, bool enable,int lightid)
        {
            // A LightInfo with default values is used for the new light; lightid and the next
            // CurrentID are passed to the render panel separately.
            LightInfo info = new LightInfo();//デフォルト値の光源情報を生成
            LightObject obj = RenderPanel.AddLightObject(info, enable, this.CurrentID, lightid);
            if (obj != null)
            {
                // Unlike AddCamera, parent is used here without a null check, so callers must pass
                // a control.
                parent.SuspendLayout();
                obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                obj.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData), new FrameDataHandler(RemoveUndoFrameData));

                Color titlecolor;
                Color rowcolor;
                // Same colour rule as AddCamera: an even ObjectList.Count gives the odd-row
                // colours.
                if ((ObjectList.Count) % 2 == 0)
                {
                    titlecolor = SequencePanel.OddRowTitleColor;
                    rowcolor = SequencePanel.OddRowColor;
                }
                else
                {
                    titlecolor = SequencePanel.EvenRowTitleColor;
                    rowcolor = SequencePanel.EvenRowColor;
                }
                // The title number is the render panel's light count at this point; with two
                // lights in lightlist the titles are "照明2" and "Light2".
                LightSequenceTrack track = CreateLightBoneTrack(obj, CameraSequencePanel, 
                    0, "照明" + RenderPanel.lightlist.Count, "Light" + RenderPanel.lightlist.Count, 
                    titlecolor, rowcolor, new List<int>());
                    this.CameraSequencePanel.AddTrack(track);
                    this.CameraSequencePanel.SplitterDistance = this.markerSplitContainer.SplitterDistance;
                    obj.sequence.SequencePanel = CameraSequencePanel;

                    // The light takes the next free CurrentID, which is advanced after it is
                    // entered in ObjectList so the next object gets a new key.
                    obj.ID = this.CurrentID;
                    obj.Seek(this.markerPanel.MarkerPosition);
                    ObjectList.Add(this.CurrentID, obj);
                    this.CurrentID++;
                
                    parent.ResumeLayout();
                    return obj;
            }
            return null;
        }
        #endregion

        #region プロジェクトプロパティの追加
        /// <summary>
        /// プロジェクトプロパティを追加する
        /// </summary>
        public ModelObject AddProjectProperty(Control parent)
        {
            // The project object is created under the current CurrentID; on a null result the
            // method returns null and CurrentID is left unchanged.
            ProjectObject obj = RenderPanel.AddProjectObject(this.CurrentID);
            if (obj != null)
            {
                parent.SuspendLayout();
                obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                // Changes to the project object's key frames are reported to the same undo
                // handlers as the camera and lights.
                obj.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData), new FrameDataHandler(RemoveUndoFrameData));

                Color titlecolor;
                Color rowcolor;
                // An even ObjectList.Count selects the odd-row colours, as in the other Add
                // methods that use ObjectList.
                if ((ObjectList.Count) % 2 == 0)
                {
                    titlecolor = SequencePanel.OddRowTitleColor;
                    rowcolor = SequencePanel.OddRowColor;
                }
                else
                {
                    titlecolor = SequencePanel.EvenRowTitleColor;
                    rowcolor = SequencePanel.EvenRowColor;
                }
                // The property track is typed on ProjectPropertyData, the same type
                // panel_MoveFrameStartUndo and panel_MoveFramePushUndo test for.
                PropertySequenceTrack<ProjectPropertyData> track = CreateProjectPropertyTrack(obj, 
                    CameraSequencePanel, titlecolor, rowcolor, new List<int>());
                CameraSequencePanel.AddTrack(track);
                CameraSequencePanel.SplitterDistance = markerSplitContainer.SplitterDistance;
                obj.sequence.SequencePanel = CameraSequencePanel;

                // ID and ObjectList key come from CurrentID, which is then advanced so the next
                // object gets a new key.
                obj.ID = this.CurrentID;
                obj.Seek(this.markerPanel.MarkerPosition);
                this.ObjectList.Add(this.CurrentID, obj);
                this.CurrentID++;

                parent.ResumeLayout();
                return obj;
            }
            return null;
        }
        #endregion

        #region フィルタプロパティの追加
        /// <summary>
        /// フィルタプロパティを追加する
        /// </summary>
        public ModelObject AddFilterProperty(Control parent)
        {
            // Same flow as AddProjectProperty, for a filter object created under the current
            // CurrentID.
            FilterObject obj = RenderPanel.AddFilterObject(this.CurrentID);
            if (obj != null)
            {
                parent.SuspendLayout();
                obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                obj.SetFrameEventHandlers(new FrameDataHandler(AddUndoFrameData), new FrameDataHandler(RemoveUndoFrameData));

                Color titlecolor;
                Color rowcolor;
                if ((ObjectList.Count) % 2 == 0)
                {
                    titlecolor = SequencePanel.OddRowTitleColor;
                    rowcolor = SequencePanel.OddRowColor;
                }
                else
                {
                    titlecolor = SequencePanel.EvenRowTitleColor;
                    rowcolor = SequencePanel.EvenRowColor;
                }
                // The track is typed on FilterPropertyData, a type the move-frame undo handlers do
                // not test for, so their per-track loop skips it.
                PropertySequenceTrack<FilterPropertyData> track = CreateFilterPropertyTrack(obj,
                    CameraSequencePanel, titlecolor, rowcolor, new List<int>());
                CameraSequencePanel.AddTrack(track);
                CameraSequencePanel.SplitterDistance = markerSplitContainer.SplitterDistance;
                obj.sequence.SequencePanel = CameraSequencePanel;

                // CurrentID is advanced only after a successful creation; the ObjectList entry
                // uses the value from before the increment.
                obj.ID = this.CurrentID;
                obj.Seek(this.markerPanel.MarkerPosition);
                this.ObjectList.Add(this.CurrentID, obj);
                this.CurrentID++;

                parent.ResumeLayout();
                return obj;
            }
            return null;
        }
        #endregion

        #region エフェクトの登録
        #region エフェクトを登録する
        /// <summary>
        /// エフェクトを登録する
        /// </summary>
        /// <param name="id">オブジェクトID</param>
        /// <param name="obj">オブジェクトのデータ</param>
        protected void AddEffectObject(int id, EffectObject obj)
        {
            //シーケンサーに追加する
            Dictionary<string, List<int>> categorydict = new Dictionary<string, List<int>>();
            // As for accessories, the effect's track is built on the first bone of its model file.
            PmxBone targetbone = obj.modelfile.Bones[0];
            Color titlecolor;
            Color rowcolor;
            // Parity comes from the effect panel's existing track count plus one: with 2 tracks, 3
            // is odd and the odd-row colours are used.
            if ((this.EffectSequencePanel.SequenceControls.Count + 1) % 2 == 0)
            {
                titlecolor = SequencePanel.EvenRowTitleColor;
                rowcolor = SequencePanel.EvenRowColor;
            }
            else
            {
                titlecolor = SequencePanel.OddRowTitleColor;
                rowcolor = SequencePanel.OddRowColor;
            }
            List<int> categoryindex = new List<int>();
            BoneSequenceTrack track = CreateEffectBoneTrack(obj, EffectSequencePanel, targetbone, 0, titlecolor, rowcolor, categoryindex);
            this.EffectSequencePanel.AddTrack(track);
            // Keeps the effect panel's splitter at the same position as the marker panel's.
            this.EffectSequencePanel.SplitterDistance = this.markerSplitContainer.SplitterDistance;
            //シーケンサーパネル追加
            obj.sequence.SequencePanel = this.EffectSequencePanel;
            //bonemarkercontrolイベント
            foreach (BoneMarkerControl bmc in obj.bonemarkercontrols)
            {
                // Bone markers on the effect forward clicks to the shared title handler and
                // refresh the GUI when their selection changes.
                bmc.MouseDown += new MouseEventHandler(title_MouseDown);
                bmc.ChangeSelectState += (o) => this.OnUpdateGUI();
            }

            // The object is registered under the caller's ID; a duplicate key makes ObjectList.Add
            // throw before listeners are notified.
            obj.ID = id;
            obj.Seek(this.markerPanel.MarkerPosition);
            this.ObjectList.Add(id, obj);

            this.OnAddModel(obj);

            // The new effect becomes the selection, and the property and bone views are refreshed
            // for it.
            this.SelectModelObject(obj);
            obj.Seek(this.markerPanel.MarkerPosition);
            this.OnUpdateProperty(obj);
            this.OnUpdateBone();
        }
        #endregion
        #endregion

        #region VMDファイルの読み込み
        /// <summary>
        /// 表示中のオブジェクト事にSVmdファイルを読み込む
        /// </summary>
        /// <param name="parent">親フォーム</param>
        /// <param name="targetseq">対象のモーション(無ければメインのモーション)</param>
        public void ImportVmdFile(Control parent, Sequencer targetseq)
        {
            // Nothing happens, not even the dialog, unless an object is active.
            if (ActiveObject != null)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = MikuMikuMoving.Properties.Resources.MotionFileFilter;
                    dialog.Multiselect = false;
                    // The last entry of the recent list is the most recently used folder, so the
                    // dialog starts there if it still exists; every stored folder is also offered
                    // as a custom place.
                    if (settings.RecentVmdFolders.Count > 0)
                    {
                        if (!String.IsNullOrEmpty(settings.RecentVmdFolders[settings.RecentVmdFolders.Count - 1]))
                        {
                            if (Directory.Exists(settings.RecentVmdFolders[settings.RecentVmdFolders.Count - 1]))
                            {
                                dialog.InitialDirectory = settings.RecentVmdFolders[settings.RecentVmdFolders.Count - 1];
                            }
                        }
                        foreach (string cp in settings.RecentVmdFolders)
                        {
                            dialog.CustomPlaces.Add(cp);
                        }
                    }
                    if (dialog.ShowDialog(parent) == DialogResult.OK)
                    {
                        // The extension picks the loader; any other extension closes the dialog
                        // with nothing imported.
                        string ext = Path.GetExtension(dialog.FileName);
                        if (ext == ".vmd")
                        {
                            ImportVmdFile(dialog.FileName, targetseq);
                        }
                        else if (ext == ".mvd")
                        {
                            ImportMvdFile(dialog.FileName, targetseq);
                        }
                        else if (ext == ".bvh")
                        {
                            ImportBvhFile(dialog.FileName, targetseq);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a BVH file into the active character, either at the marker frame or at frame 0 of
        /// targetseq, which is then attached as a clip.
        /// </summary>
        public void ImportBvhFile(string filename, Sequencer targetseq)
        {
            if (ActiveObject != null)
            {
                if (ActiveObject is Character)
                {
                    // The current sequence is saved so it can be restored after the load has been
                    // redirected to targetseq.
                    Sequencer oldseq = ActiveObject.CurrentSequence;
                    ActiveObject.CurrentSequence = oldseq;
                    if (targetseq != null)
                    {
                        ActiveObject.CurrentSequence = targetseq;
                        // With a target sequence the motion starts at frame 0 of that sequence;
                        // otherwise it is written into the current motion at the marker frame.
                        BVHFile.LoadBVHFile(filename, ActiveObject, 0);
                    }
                    else
                    {
                        BVHFile.LoadBVHFile(filename, ActiveObject, this.markerPanel.MarkerPosition);
                    }

                    if (ActiveObject is Character)
                    {
                        // The original sequence becomes current again before the loaded one is
                        // attached to it as a clip.
                        ActiveObject.CurrentSequence = oldseq;

                        if (targetseq != null)
                        {
                            //表情とボーンを両方読んだ時は表情だけでアンドゥできるようにしておく
                            this.UndoSystem.ClearPusedUndo();
                            // Repainting is held off while the clip is added to the motion and to
                            // the clip track, then turned back on.
                            ActiveSequencePanel.NoPaint = true;
                            (oldseq as MotionSequence).AddMotionClip(targetseq as MotionSequence);
                            oldseq.SequencePanel.MotionClipTrack.AddClip(targetseq as MotionSequence);
                            (targetseq as MotionSequence).ClipFrameLength = targetseq.LastFrame;
                            ActiveSequencePanel.NoPaint = false;
                        }
                        UpdateMotionClipTrack(ActiveObject as Character);
                        UpdateMotionBlendLink(targetseq as MotionSequence);
                        UpdateBoneStageTracks(ActiveObject, ActiveObject.CurrentSequence as MotionSequence);
                        // Reopens the original motion so the panel shows it with the new clip.
                        OpenMotionClip(oldseq as MotionSequence, false);
                    }
                    else
                    {
                        UpdateBoneStageTracks(ActiveObject);//IKボーンステージを作成する
                    }
                }
            }
            // Changed and the undo push run even when no character was active and nothing was
            // loaded.
            this.Changed = true;
            UndoSystem.PushUndo();
            //最近使ったファイルに追加
            string d = Path.GetDirectoryName(filename);//最近使ったvmdフォルダ
            // Recent-folder rule: an existing entry is moved to the end rather than duplicated,
            // and when an eleventh folder is added the oldest entry at index 0 is dropped.
            if (settings.RecentVmdFolders.Contains(d))
            {
                settings.RecentVmdFolders.Remove(d);
            }
            settings.RecentVmdFolders.Add(d);
            if (settings.RecentVmdFolders.Count > 10)
            {
                settings.RecentVmdFolders.RemoveAt(0);
            }
            // Re-seeks the scene to the marker, widens the timeline to the new last frame and
            // reinitialises the active object's rigid bodies.
            this.RenderPanel.Seek(markerPanel.MarkerPosition);
            this.EntireWidth = this.GetEntireWidth(this.LastFrame);
            this.ActiveObject.InitializeRigids(true);
            this.ActiveSequencePanel.Refresh();
        }

        /// <summary>
        /// Loads an MVD file; the target depends on the render panel's sequence mode: camera and
        /// lights in Camera mode, the active object in Edit mode.
        /// </summary>
        public void ImportMvdFile(string filename, Sequencer targetseq)
        {
            // The file is opened read-only and is closed by the using block before the undo entry
            // is pushed.
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                float delay;
                if (this.RenderPanel.SequenceMode == SequenceMode.Camera)
                {
                    // Objects are keyed by Name so the loader can match the file's data to the
                    // camera and lights; two objects with the same Name would make Dictionary.Add
                    // throw.
                    Dictionary<string, ModelObject> namelist = new Dictionary<string, ModelObject>();
                    namelist.Add(this.RenderPanel.CameraObject.Name, this.RenderPanel.CameraObject);

                    for (int i = 0; i < this.RenderPanel.lightlist.Count; i++)
                    {
                        namelist.Add(this.RenderPanel.lightlist[i].Name, this.RenderPanel.lightlist[i]);
                    }
                    // Camera-mode data is always placed at the marker frame; targetseq is not used
                    // in this branch.
                    MvdFile.LoadMvdFile(stream, namelist, this.markerPanel.MarkerPosition, false, out delay);
                    UpdateBoneStageTracks(this.CameraObject);
                }
                else if (this.RenderPanel.SequenceMode == SequenceMode.Edit)
                {
                    Sequencer oldseq = ActiveObject.CurrentSequence;
                    // The marker frame is saved here and restored after the clip handling for
                    // characters.
                    long currentframe = this.markerPanel.MarkerPosition;
                    string janame;
                    if (targetseq != null)
                    {
                        ActiveObject.CurrentSequence = targetseq;

                        // As with BVH, a target sequence receives the data from frame 0, otherwise
                        // the current motion receives it at the marker frame.
                        MvdFile.LoadMvdFile(stream, ActiveObject, 0, false, out janame, out delay);
                    }
                    else
                    {
                        MvdFile.LoadMvdFile(stream, ActiveObject, this.markerPanel.MarkerPosition, false, out janame, out delay);
                    }

                    if (ActiveObject is Character)
                    {
                        // The original sequence is restored before targetseq is attached to it as
                        // a motion clip.
                        ActiveObject.CurrentSequence = oldseq;

                        if (targetseq != null)
                        {
                            UndoSystem.ClearPusedUndo();
                            ActiveSequencePanel.NoPaint = true;
                            (oldseq as MotionSequence).AddMotionClip(targetseq as MotionSequence);
                            oldseq.SequencePanel.MotionClipTrack.AddClip(targetseq as MotionSequence);
                            (targetseq as MotionSequence).ClipFrameLength = targetseq.LastFrame;
                            ActiveSequencePanel.NoPaint = false;
                        }
                        UpdateMotionClipTrack(ActiveObject as Character);
                        UpdateMotionBlendLink(targetseq as MotionSequence);
                        UpdateBoneStageTracks(ActiveObject, ActiveObject.CurrentSequence as MotionSequence);
                        OpenMotionClip(oldseq as MotionSequence, false);
                        // Puts the marker back on the frame it had before the import.
                        this.markerPanel.MarkerPosition = currentframe;
                    }
                    else
                    {
                        // For a non-character object only its bone stage tracks are rebuilt.
                        UpdateBoneStageTracks(ActiveObject);//IKボーンステージを作成する
                    }
                }
            }
            this.Changed = true;
            UndoSystem.PushUndo();
            //最近使ったファイルに追加
            string d = Path.GetDirectoryName(filename);//最近使ったvmdフォルダ
            if (settings.RecentVmdFolders.Contains(d))
            {
                settings.RecentVmdFolders.Remove(d);
            }
            settings.RecentVmdFolders.Add(d);
            if (settings.RecentVmdFolders.Count > 10)
            {
                settings.RecentVmdFolders.RemoveAt(0);
            }
            this.RenderPanel.Seek(markerPanel.MarkerPosition);
            this.EntireWidth = this.GetEntireWidth(this.LastFrame);
            this.ActiveObject.InitializeRigids(true);
            this.ActiveSequencePanel.Refresh();
        }


        /// <summary>
        /// Imports a parsed VMD file: bone, morph and property data go to the active character,
        /// camera data to the render panel's camera and light data to its light.
        /// </summary>
        public void ImportVmdFile(string filename, Sequencer targetseq)
        {
            // A null result means the file could not be read; it leads to the message box at the
            // end and nothing else changes.
            VmdData data = VmdFile.OpenVmdFile(filename);
            if (data != null)
            {
                // Motion data is applied only to a Character; for any other active object that
                // part of the file is ignored.
                if ((ActiveObject != null) && (ActiveObject is Character))
                {
                    // Character data is imported only when the file has at least one bone, morph
                    // or property key.
                    if (data.MotionData.Count + data.MorphData.Count + data.PropertyData.Count > 0)
                    {
                        Sequencer oldseq = ActiveObject.CurrentSequence;
                        ActiveObject.CurrentSequence = oldseq;
                        if (targetseq != null)
                        {
                            ActiveObject.CurrentSequence = targetseq;
                            // FPS/30 is passed as the time scale; with FPS at 60 the argument is
                            // 2.
                            ActiveObject.ImportVmdFile(data, 0,FPS/30);
                        }
                        else
                        {
                            ActiveObject.ImportVmdFile(data, this.markerPanel.MarkerPosition,FPS/30);
                        }
                        if (ActiveObject is Character)
                        {
                            ActiveObject.CurrentSequence = oldseq;
                            if (targetseq != null)
                            {
                                //表情とボーンを両方読んだ時は表情だけでアンドゥできるようにしておく
                                this.UndoSystem.ClearPusedUndo();
                                ActiveSequencePanel.NoPaint = true;
                                (oldseq as MotionSequence).AddMotionClip(targetseq as MotionSequence);
                                oldseq.SequencePanel.MotionClipTrack.AddClip(targetseq as MotionSequence);
                                (targetseq as MotionSequence).ClipFrameLength = targetseq.LastFrame;
                                ActiveSequencePanel.NoPaint = false;
                            }
                            else
                            {
                                // Without a target sequence the blend links are updated for the
                                // current motion, which is where the data was written.
                                targetseq = ActiveObject.CurrentSequence;
                            }
                            UpdateMotionClipTrack(ActiveObject as Character);
                            UpdateMotionBlendLink(targetseq as MotionSequence);
                            UpdateBoneStageTracks(ActiveObject, ActiveObject.CurrentSequence as MotionSequence);
                            OpenMotionClip(oldseq as MotionSequence, false);
                        }
                        else
                        {
                            UpdateBoneStageTracks(ActiveObject);//IKボーンステージを作成する
                        }
                        // Each data group pushes its own undo entry, so a file with both motion
                        // and camera keys adds two entries.
                        this.Changed = true;
                        UndoSystem.PushUndo();
                    }
                }

                if (data.CameraData.Count + data.CameraPropertyData.Count > 0)
                {
                    // Camera and camera property keys go to the render panel's camera at the
                    // marker frame, even when targetseq is given.
                    this.RenderPanel.CameraObject.ImportVmdFile(data, this.markerPanel.MarkerPosition,FPS/30);
                    this.Changed = true;
                    UndoSystem.PushUndo();
                }
                if (data.LightData.Count > 0)
                {
                    // Light keys go to the render panel's light at the marker frame, with the same
                    // time scale.
                    this.RenderPanel.LightObject.ImportVmdFile(data, this.markerPanel.MarkerPosition, FPS / 30);
                    this.Changed = true;
                    UndoSystem.PushUndo();
                }
                if (data != null)
                {
                    this.EntireWidth = this.GetEntireWidth(this.LastFrame);
                }
                //最近使ったファイルに追加
                string d = Path.GetDirectoryName(filename);//最近使ったvmdフォルダ
                if (settings.RecentVmdFolders.Contains(d))
                {
                    settings.RecentVmdFolders.Remove(d);
                }
                settings.RecentVmdFolders.Add(d);
                if (settings.RecentVmdFolders.Count > 10)
                {
                    settings.RecentVmdFolders.RemoveAt(0);
                }
                this.RenderPanel.Seek(this.markerPanel.MarkerPosition);
                // Uses ActiveObject after the import whether or not a character took the data.
                ActiveObject.InitializeRigids(true);
                this.EntireWidth = this.GetEntireWidth(this.LastFrame);
                this.ActiveSequencePanel.Refresh();
            }
            else
            {
                // A file that could not be parsed only produces this warning; no state or
                // recent-folder list is changed.
                MessageBox.Show(null, 
                    MikuMikuMoving.Properties.Resources.InvalidVmdFileMessage,
                    MikuMikuMoving.Properties.Resources.ErrorCaption,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation);
            }
        }
        #endregion

        #region オーディオの処理
        /// <summary>
        /// オーディオファイルを開く
        /// </summary>
        /// <param name="parent"></param>
        public void OpenAudioFile(Control parent)
        {
            // Same dialog setup as for motion files, using the audio recent-folder list.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = MikuMikuMoving.Properties.Resources.AudioFileFilter;
                dialog.Multiselect = false;
                if (settings.RecentAudioFolders.Count > 0)
                {
                    if (!String.IsNullOrEmpty(settings.RecentAudioFolders[settings.RecentAudioFolders.Count - 1]))
                    {
                        if (Directory.Exists(settings.RecentAudioFolders[settings.RecentAudioFolders.Count - 1]))
                        {
                            dialog.InitialDirectory = settings.RecentAudioFolders[settings.RecentAudioFolders.Count - 1];
                        }
                    }
                    foreach (string cp in settings.RecentAudioFolders)
                    {
                        dialog.CustomPlaces.Add(cp);
                    }
                }
                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    OpenAudioFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Adds the audio file as a new media item starting at the marker frame, then refreshes the
        /// sequence and timeline, pushes undo and records the folder.
        /// </summary>
        public void OpenAudioFile(string filename)
        {
            // The media starts at the marker frame; the constructor's 0 is replaced by this
            // StartFrame.
            MediaFile media = new MediaFile(filename, 0);
            media.StartFrame = this.markerPanel.MarkerPosition;
            this.AudioSequence.AddMediaFile(media);
            this.AudioSequence.Refresh();
            this.UpdateTimeline();
            this.Changed = true;
            this.Changed = true;
            UndoSystem.PushUndo();
            // The timeline is made wide enough for both the audio and the motion; for example
            // audio 5000 wide and motion 3000 wide gives 5000.
            this.EntireWidth = Math.Max(this.AudioSequence.GetMaxWidth(),this.GetEntireWidth(this.LastFrame));
            //最近使ったファイルに追加
            string d = Path.GetDirectoryName(filename);//最近使ったオーディオフォルダ
            // The audio folder list follows the same rule: move to the end, keep at most 10.
            if (settings.RecentAudioFolders.Contains(d))
            {
                settings.RecentAudioFolders.Remove(d);
            }
            settings.RecentAudioFolders.Add(d);
            if (settings.RecentAudioFolders.Count > 10)
            {
                settings.RecentAudioFolders.RemoveAt(0);
            }
        }


        /// <summary>
        /// オーディオファイルを追加する
        /// </summary>
        /// <param name="filename">ファイル名</param>
        /// <param name="trackid">トラック番号(-1はトラックを新規につくる)</param>
        /// <param name="startframe">開始フレーム</param>
        public bool AddAudioFile(string filename, int trackid , double startframe)
        {
            // Unlike OpenAudioFile, this path pushes no undo and updates neither the recent
            // folders nor the timeline width.
            MediaFile media = new MediaFile(filename, 0);
            media.StartFrame = startframe;
            // A negative track number from AddMediaFile means the file was not added, and false is
            // returned without a refresh.
            int track = this.AudioSequence.AddMediaFile(media, trackid, false);
            if (track >= 0)
            {
                this.AudioSequence.Refresh();
                return true;
            }
            return false;
        }
        #endregion

        #region リップシンク

        /// <summary>
        /// リップシンク用のVSQファイルを開く
        /// </summary>
        /// <param name="parent"></param>
        public void OpenVsqFileForLipsync(Control parent)
        {
            // Same dialog setup with the VSQ recent-folder list; a confirmed choice goes to the
            // filename overload.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = MikuMikuMoving.Properties.Resources.VsqFileFilter;
                dialog.Multiselect = false;
                if (settings.RecentVsqFolders.Count > 0)
                {
                    if (!String.IsNullOrEmpty(settings.RecentVsqFolders[settings.RecentVsqFolders.Count - 1]))
                    {
                        if (Directory.Exists(settings.RecentVsqFolders[settings.RecentVsqFolders.Count - 1]))
                        {
                            dialog.InitialDirectory = settings.RecentVsqFolders[settings.RecentVsqFolders.Count - 1];
                        }
                    }
                    // Every stored VSQ folder is offered as a custom place, not just the most
                    // recent one.
                    foreach (string cp in settings.RecentVsqFolders)
                    {
                        dialog.CustomPlaces.Add(cp);
                    }
                }
                if (dialog.ShowDialog(parent) == DialogResult.OK)
                {
                    OpenVsqFileForLipsync(dialog.FileName);
                }
            }
        }

        #endregion
    }
}
