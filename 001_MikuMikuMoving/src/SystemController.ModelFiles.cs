/*
 * Loads content into the scene and builds the per-character timeline UI. VPD pose files are
 * applied to the active character. Model and accessory files are picked through dialogs, loaded
 * into the render panel and registered under the next CurrentID. AVI output and physics recording
 * are started by switching the controller state. For each character, UpdateDisplayFrame builds a
 * SequencePanel of bone, property and morph tracks from the model's display frames, and
 * UpdateMotionLayer adds extra layers to it. The recent-folder lists in settings, the CurrentID
 * counter, markerPanel's position, the Changed flag and UndoSystem are shared by all of these
 * paths. Objects are wired to the undo handlers before AddCharacter or AddAccessory registers
 * them.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.IO;
using Ionic.Zip;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    #region system controller

    partial class SystemController : IDisposable
    {
        #region VPD読み込み

        /// <summary>
        /// Applies a VPD pose to the active character and records the file's folder as recent. If
        /// the file parses but the active object is not a Character, nothing is applied, yet the
        /// folder is still recorded. Any exception, including a parse failure, is shown as a
        /// warning box owned by parent.
        /// </summary>
        public void OpenVpdFile(Control parent, string filename)
        {
            try
            {
                PoseFileData poseFile = VpdFile.OpenVpdFile(filename);
                // The pose is applied only when parsing produced data and a Character is active;
                // otherwise control goes straight to the folder bookkeeping.
                if (poseFile != null && ActiveObject != null && ActiveObject is Character)
                {
                    Character pmd = ActiveObject as Character;
                    pmd.SetTemporaryMotion(poseFile.poseData);
                    pmd.SetTemporaryMorph(poseFile.morphData);
                    
                    // When the pose carries morphs, builds a selection map keyed as object ID,
                    // then item type, then name, then frame, then frames. It passes the map to
                    // SelectTitle so the affected morph rows are selected in the active sequence
                    // panel.
                    if(poseFile.morphData.Count > 0) {
                        var framedata = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
                        framedata.Add(ActiveObject.ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
                        framedata[ActiveObject.ID].Add(FrameItemType.Morph, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                        foreach(string key in poseFile.morphData.Keys) {
                            MorphFrameData item = poseFile.morphData[key];
                            if (!framedata[ActiveObject.ID][FrameItemType.Morph].ContainsKey(key)) {
                                framedata[ActiveObject.ID][FrameItemType.Morph].Add(key, new Dictionary<int, List<FrameData>>());
                            }
                            // Every morph entry is filed under frame key 0, so each morph ends up
                            // with a single list at that frame.
                            if (!framedata[ActiveObject.ID][FrameItemType.Morph][item.boneName].ContainsKey(0)) {
                                framedata[ActiveObject.ID][FrameItemType.Morph][item.boneName].Add(0, new List<FrameData>());
                            }
                            framedata[ActiveObject.ID][FrameItemType.Morph][item.boneName][0].Add(item);
                        }
                        ActiveSequencePanel.SelectTitle(framedata);
                    }

                    // Rigid bodies are reinitialized after the new pose is set. The GUI is
                    // refreshed, the scene is marked changed, and the undo snapshot is pushed
                    // last, so it captures the applied pose.
                    pmd.InitializeRigids(true);
                    OnUpdateGUI();
                    Changed = true;
                    UndoSystem.PushUndo();
                }
                // The recent-folder list works as most-recent-last: an existing entry is removed
                // and re-added at the end. When an 11th entry appears, the oldest at index 0 is
                // dropped. Example: with 10 folders, oldest A, adding new K gives 11 entries, and
                // A is removed.
                string folder = System.IO.Path.GetDirectoryName(filename);
                if (this.settings.RecentVpdFolders.Contains(folder) == true)
                {
                    this.settings.RecentVpdFolders.Remove(folder);
                }
                this.settings.RecentVpdFolders.Add(folder);
                if (this.settings.RecentVpdFolders.Count > 10)
                {
                    this.settings.RecentVpdFolders.RemoveAt(0);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(parent, e.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
        #region AVI出力

        // AVI出力
        public void RenderAviToFile(RenderAviFileInfo info)
        {
            // When the target file exists, opening it for write and closing it at once checks that
            // it can be overwritten. On failure the message is shown and the method returns before
            // any state change. A file that does not exist yet is not checked.
            if (File.Exists(info.Filename) == true)
            {
                try
                {
                    using (FileStream fs = File.OpenWrite(info.Filename)) { fs.Close(); }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(null, ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // The rendering is carried out by the new controller state, so this method returns as
            // soon as the state is switched.
            ChangeState(new RenderingFileControllerState(info));
        }

        #endregion
        #region 物理レンダリング

        /// <summary>
        /// 物理レンダリング（全員）
        /// </summary>
        /// <param name="selectedBonesOnly"></param>
        public void RecordPhysics(bool selectedBonesOnly)
        {
            // Acts as a toggle. While playing, a call stops recording: it raises the stop flag,
            // returns to the normal state, fires the stop event, marks the scene changed and
            // pushes undo so the recorded physics can be undone. Otherwise it starts recording
            // from the marker to the last frame.
            if (Playing)
            {
                PushStopButton = true;
                ChangeState(new NormalControllerState());
                OnStopRecordPhysics(RecordPhysicsType.None);
                Playing = false;
                Changed = true;
                UndoSystem.PushUndo();
            }
            else
            {
                if (selectedBonesOnly == true)
                {
                    // Recording only selected bones needs a Character to be active; otherwise a
                    // warning is shown and nothing starts.
                    if (this.ActiveObject == null || (this.ActiveObject is Character) == false)
                    {
                        MessageBox.Show(this.RenderPanel, Resources.RecordPhysicsSelectedBoneOnlyWarningMessage, Resources.WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // Recording runs from the current marker position to LastFrame.
                StartFrame = markerPanel.MarkerPosition;
                EndFrame = LastFrame;
                // PushStopButton is cleared before the recording state starts and is set true only
                // on the stop branch above.
                PushStopButton = false;
                OnStartRecordPhysics(RecordPhysicsType.None);
                ChangeState(new RenderingPhysicsControllerState(RecordPhysicsType.None, selectedBonesOnly));
                Playing = true;
            }
        }

        /// <summary>
        /// 物理レンダリング（しおり間のみ）
        /// </summary>
        /// <param name="selectedBonesOnly"></param>
        public void RecordPhysics_Bookmark(bool selectedBonesOnly)
        {
            // Same toggle as RecordPhysics, but the recorded range is the bookmark interval that
            // contains the marker instead of marker to end.
            if (Playing)
            {
                PushStopButton = true;
                ChangeState(new NormalControllerState());
                OnStopRecordPhysics(RecordPhysicsType.Bookmark);
                Playing = false;
                Changed = true;
                UndoSystem.PushUndo();
            }
            else
            {
                if (selectedBonesOnly == true)
                {
                    if (this.ActiveObject == null || (this.ActiveObject is Character) == false)
                    {
                        MessageBox.Show(this.RenderPanel, Resources.RecordPhysicsSelectedBoneOnlyWarningMessage, Resources.WarningTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                long startframe = 0;
                long endframe = 0;
                int i = 0;
                // Sorting is required because the scan below assumes ascending positions and stops
                // at the first bookmark past the marker.
                markerPanel.SortBookmark();
                // Finds the last bookmark at or before the marker as the start and the next one as
                // the end. Example: bookmarks 0, 100 and 200 with the marker at 150 give start
                // 100; the loop breaks with i = 2, so end is 200.
                for (; i < markerPanel.bookmarks.Count; i++)
                {
                    if (markerPanel.bookmarks[i].position <= markerPanel.MarkerPosition)
                    {
                        startframe = markerPanel.bookmarks[i].position;
                    }
                    else
                    {
                        break;
                    }
                }
                // If no bookmark lies after the marker, i equals Count and endframe stays 0. If
                // none lies at or before the marker, startframe stays 0.
                if (i < markerPanel.bookmarks.Count)
                {
                    endframe = markerPanel.bookmarks[i].position;
                }
                StartFrame = startframe;
                EndFrame = endframe;
                PushStopButton = false;
                OnStartRecordPhysics(RecordPhysicsType.Bookmark);
                ChangeState(new RenderingPhysicsControllerState(RecordPhysicsType.Bookmark, selectedBonesOnly));
                Playing = true;
            }
        }

        #endregion
        #region ファイル読み込み

        #region モデル

        /// <summary>
        /// モデルを読み込む
        /// </summary>
        /// <returns></returns>
        public ModelObject OpenModelFile(Control parent)
        {
            // The dialog opens in the most recent model folder if that folder still exists, and
            // lists every recent folder as a custom place.
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = Resources.ModelFileFilter;
                ofd.Multiselect = false;
                if (this.settings.RecentModelFolders.Count > 0)
                {
                    // The last list element is the most recent, because the folder bookkeeping
                    // appends on each successful load.
                    if (string.IsNullOrEmpty(this.settings.RecentModelFolders[this.settings.RecentModelFolders.Count - 1]) == false && Directory.Exists(this.settings.RecentModelFolders[this.settings.RecentModelFolders.Count - 1]) == true)
                    {
                        ofd.InitialDirectory = this.settings.RecentModelFolders[this.settings.RecentModelFolders.Count - 1];
                    }
                    for (int i = 0; i < this.settings.RecentModelFolders.Count; i++)
                    {
                        ofd.CustomPlaces.Add(this.settings.RecentModelFolders[i]);
                    }
                }

                if (ofd.ShowDialog(parent) == DialogResult.OK)
                {
                    // Layout is suspended while the model loads. The overload called catches its
                    // own exceptions and returns null, so ResumeLayout is always reached.
                    parent.SuspendLayout();
                    var obj = OpenModelFile(parent, ofd.FileName);
                    parent.ResumeLayout();
                    return obj;
                }
            }

            // A cancelled dialog returns null without touching any state.
            return null;
        }

        /// <summary>
        /// モデルを開く
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public ModelObject OpenModelFile(Control parent, string filename)
        {
            // Resolves which model file to read, loads it, and asks for confirmation through
            // ModelInfoDialog. On OK it records the folder, creates the character under CurrentID,
            // registers it and advances the counter. On cancel it disposes the loaded model.
            // Errors are shown as a warning and yield null.
            try
            {
                ModelFile modelfile;
                string modelFileName;
                // GetModelFileName returns false when an archive holds no model or the user
                // cancels the choice, and then nothing is loaded.
                if (GetModelFileName(parent, filename, out modelFileName))
                {
                    modelfile = RenderPanel.GetModelFile(filename, modelFileName);
                }
                else
                {
                    return null;
                }

                // A null model from the render panel returns null without a message.
                if (modelfile != null)
                {
                    ModelInfoDialog dialog = new ModelInfoDialog(modelfile);
                    if (dialog.ShowDialog(parent) == DialogResult.OK)
                    {
                        string folder = System.IO.Path.GetDirectoryName(filename);
                        if (this.settings.RecentModelFolders.Contains(folder) == true)
                        {
                            this.settings.RecentModelFolders.Remove(folder);
                        }

                        this.settings.RecentModelFolders.Add(folder);
                        if (this.settings.RecentModelFolders.Count > 10)
                        {
                            this.settings.RecentModelFolders.RemoveAt(0);
                        }

                        // The character is created and registered under the current CurrentID. The
                        // counter is incremented only afterwards, so the next loaded object
                        // receives a new id.
                        Character obj = OpenModelFile(modelfile, CurrentID);
                        AddCharacter(CurrentID, obj);
                        CurrentID++;
                        Changed = true;
                        return obj;
                    }
                    else
                    {
                        // A rejected model is disposed, with the render panel's physics object
                        // passed in, because it is never added to the scene.
                        modelfile.Dispose(RenderPanel.physics);
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                MessageBox.Show(parent, e.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// モデルを開く（セーブファイルから）
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public void OpenModelFileFromSaveFile(string filename, string modelfilename, int id)
        {
            // Restores a model from a save file. It uses the stored id, shows no dialog, records
            // no recent folder and leaves CurrentID unchanged. There is no try/catch here, so
            // exceptions reach the caller.
            var modelfile = RenderPanel.GetModelFile(filename, modelfilename);
            if (modelfile != null)
            {
                var obj = OpenModelFile(modelfile, id);
                AddCharacter(id, obj);
            }
         }

        /// <summary>
        /// モデルを開く（内部利用）
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        protected Character OpenModelFile(ModelFile modelfile, int id)
        {
            // Creates the character in the render panel. When it exists, the character is
            // subscribed to property changes and given the frame and clip undo callbacks, so its
            // later edits reach the undo system.
            Character obj = RenderPanel.AddPmdFile(modelfile, id);
            if (obj != null)
            {
                obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                obj.SetFrameEventHandlers(
                     AddUndoFrameData,
                     RemoveUndoFrameData
                    );
                obj.SetClipEventHandlers(
                     AddUndoClipData,
                     RemoveUndoClipData,
                     AddUndoMotionBlend,
                     RemoveUndoMotionBlend,
                     AddUndoMotionClipProperty,
                     RemoveUndoMotionClipProperty
                    );
            }
            return obj;
        }

        /// <summary>
        /// Decides which entry to load from filename. For an archive, it collects the .pmd and .pmx
        /// entries, and the output becomes the chosen entry's name. For any other file, it returns
        /// true and leaves the output null.
        /// </summary>
        public bool GetModelFileName(Control parent, string filename, out string modelfilename)
        {
            modelfilename = null;
            if (IsCompressedFile(filename) == true)
            {
                var options = new ReadOptions();

                // WindowsのZIP圧縮を解凍するとShiftJISコードでエンコード
                options.Encoding = Encoding.GetEncoding("Shift_JIS");

                using (var zip = ZipFile.Read(filename, options))
                {
                    List<ZipEntry> modelfiles = new List<ZipEntry>();
                    foreach (var entry in zip)
                    {
                        // Extensions are lower-cased first, so ".PMX" and ".pmx" match alike.
                        string extension = System.IO.Path.GetExtension(entry.FileName).ToLower();
                        if (extension == ".pmd" || extension == ".pmx")
                        {
                            modelfiles.Add(entry);
                        }
                    }
                    // With no model entry it returns false. With more than one, the user picks one
                    // in a dialog. With exactly one, that entry is taken without asking.
                    if (modelfiles.Count == 0)
                    {
                        return false;
                    }
                    else if (modelfiles.Count > 1)
                    {
                        ZipModelSelectDialog dialog = new ZipModelSelectDialog(modelfiles);
                        if (dialog.ShowDialog(parent) == DialogResult.OK)
                        {
                            // An index outside the list is treated like a cancel and returns
                            // false.
                            if (dialog.ModelIndex >= 0 && dialog.ModelIndex < modelfiles.Count)
                            {
                                modelfilename = modelfiles[dialog.ModelIndex].FileName;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        modelfilename = modelfiles[0].FileName;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works like GetModelFileName, but collects accessory entries with .x or .mqo extensions.
        /// </summary>
        public bool GetAccessoryFileName(Control parent, string filename, out string modelfilename)
        {
            modelfilename = null;
            if (IsCompressedFile(filename) == true)
            {
                var options = new ReadOptions();

                // WindowsのZIP圧縮を解凍するとShiftJISコードでエンコード
                options.Encoding = Encoding.GetEncoding("Shift_JIS");

                using (var zip = ZipFile.Read(filename, options))
                {
                    List<ZipEntry> modelfiles = new List<ZipEntry>();
                    foreach (var entry in zip)
                    {
                        string extension = System.IO.Path.GetExtension(entry.FileName).ToLower();
                        if (extension == ".x" || extension == ".mqo")
                        {
                            modelfiles.Add(entry);
                        }
                    }
                    // With no accessory entry it returns false. With several, a dialog picks one.
                    // With exactly one, it is used directly.
                    if (modelfiles.Count == 0)
                    {
                        return false;
                    }
                    else if (modelfiles.Count > 1)
                    {
                        ZipModelSelectDialog dialog = new ZipModelSelectDialog(modelfiles);
                        if (dialog.ShowDialog(parent) == DialogResult.OK)
                        {
                            if (dialog.ModelIndex >= 0 && dialog.ModelIndex < modelfiles.Count)
                            {
                                modelfilename = modelfiles[dialog.ModelIndex].FileName;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        modelfilename = modelfiles[0].FileName;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 圧縮ファイルかどうか
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsCompressedFile(string filename)
        {
            return false;
        }

        /// <summary>
        /// テキストファイルかどうか
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsTextFile(string filename)
        {
            // Checks the extension case-insensitively. A name without an extension gives an empty
            // string and returns false.
            string extension = System.IO.Path.GetExtension(filename).ToLower();
            if (extension == ".txt" || extension == ".text" || extension == ".html" || extension == ".pdf")
            {
                return true;
            }
            return false;
        }

        #endregion

        #region アクセサリ

        /// <summary>
        /// アクセサリを読み込む
        /// </summary>
        /// <returns></returns>
        public Accessory OpenAccessoryFile(Control parent)
        {
            // Same dialog setup as for models, but driven by the accessory recent-folder list and
            // filter.
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = Resources.AccessoryFileFilter;
                ofd.Multiselect = false;
                if (this.settings.RecentAccessoryFolders.Count > 0)
                {
                    if (string.IsNullOrEmpty(this.settings.RecentAccessoryFolders[this.settings.RecentAccessoryFolders.Count - 1]) == false && Directory.Exists(this.settings.RecentAccessoryFolders[this.settings.RecentAccessoryFolders.Count - 1]) == true)
                    {
                        ofd.InitialDirectory = this.settings.RecentAccessoryFolders[this.settings.RecentAccessoryFolders.Count - 1];
                    }
                    for (int i = 0; i < this.settings.RecentAccessoryFolders.Count; i++)
                    {
                        ofd.CustomPlaces.Add(this.settings.RecentAccessoryFolders[i]);
                    }
                }

                if (ofd.ShowDialog(parent) == DialogResult.OK)
                {
                    // OpenAccessoryFile catches its own exceptions, so the layout is always
                    // resumed.
                    parent.SuspendLayout();
                    var obj = OpenAccessoryFile(parent, ofd.FileName);
                    parent.ResumeLayout();
                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// アクセサリを開く
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public Accessory OpenAccessoryFile(Control parent, string filename)
        {
            // Unlike models, accessories are added at once, without a confirmation dialog. If the
            // file name cannot be resolved, obj stays null and null is returned without a message.
            // The folder is recorded only after a successful add.
            try
            {
                Accessory obj = null;
                string modelFilename;
                if (GetAccessoryFileName(parent, filename, out modelFilename))
                {
                    obj = RenderPanel.AddAccessoryFile(filename, modelFilename, CurrentID);
                }

                if (obj != null)
                {
                    // Accessories receive only the frame undo callbacks; no clip handlers are
                    // attached to them.
                    obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                    obj.SetFrameEventHandlers(
                         AddUndoFrameData,
                         RemoveUndoFrameData
                        );
                    // Registered under CurrentID, which is then advanced so the next object gets a
                    // new id.
                    AddAccessory(CurrentID, obj);
                    CurrentID++;
                    Changed = true;
                    string folder = System.IO.Path.GetDirectoryName(filename);
                    if (this.settings.RecentAccessoryFolders.Contains(folder) == true)
                    {
                        this.settings.RecentAccessoryFolders.Remove(folder);
                    }
                    this.settings.RecentAccessoryFolders.Add(folder);
                    if (this.settings.RecentAccessoryFolders.Count > 10)
                    {
                        this.settings.RecentAccessoryFolders.RemoveAt(0);
                    }
                }
                return obj;
            }
            catch (Exception e)
            {
                MessageBox.Show(parent, e.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// アクセサリを開く
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public Accessory OpenAccessoryFileFromSaveFile(string filename, string modelfilename, int id)
        {
            // Restores an accessory from a save file under the stored id. CurrentID and the recent
            // folders are left unchanged. Errors are shown in a message box with no owner window
            // and yield null.
            try
            {
                Accessory obj = RenderPanel.AddAccessoryFile(filename, modelfilename, id);
                if (obj != null)
                {
                    obj.ChangeProperty += new ModelObjectEventHandler(obj_ChangeProperty);
                    obj.SetFrameEventHandlers(
                         AddUndoFrameData,
                         RemoveUndoFrameData
                        );
                    AddAccessory(id, obj);
                }
                return obj;
            }
            catch (Exception e)
            {
                MessageBox.Show(null, e.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        #endregion

        #endregion
        #region モーション

        /// <summary>
        /// キャラクタートラックを新規に作成する
        /// </summary>
        /// <param name="obj"></param>
        protected void AddCharacter(int id, Character obj)
        {
            // The sequence panel is built first, because the selection and seek steps below work
            // through obj.CurrentSequence.SequencePanel.
            UpdateDisplayFrame(obj);

            // The id is written onto the character before it is stored in ObjectList under the
            // same key, so the two stay in agreement.
            obj.ID = id;
            ObjectList.Add(id, obj as ModelObject);

            OnAddModel(obj);
            SelectModelObject((ModelObject)obj);

            foreach (var marker in obj.bonemarkercontrols)
            {
                marker.ChangeSelectState += new BoneMarkerControlEventHandler(bonemarker => {
                });
            }

            // Selects the first bone row, layer 0, as the initial track in the new panel.
            obj.CurrentSequence.SequencePanel.SelectBoneTrack(FrameItemType.Bone, 0, 0);

            // ↓これはCurrentSequenceがこのCharacterのSequencePanelとして更新された後に実行する必要がある
            obj.Seek(markerPanel.MarkerPosition);
            OnUpdateProperty(obj);
            OnUpdateBone();
            OnUpdateGUI();
        }

        /// <summary>
        /// シーケンスパネル検知を更新
        /// </summary>
        public void UpdateDisplayFrame(Character obj)
        {
            // CurrentSequence must be a MotionSequence; the cast result is dereferenced directly
            // to read IsMotionClip.
            UpdateDisplayFrame(obj, obj.CurrentSequence as MotionSequence, (obj.CurrentSequence as MotionSequence).IsMotionClip);
        }

        /// <summary>
        /// シーケンスパネル検知を更新
        /// </summary>
        protected void UpdateDisplayFrame(Character obj, MotionSequence seq, bool motionclip)
        {
            // Rebuilds the panel from scratch. The old panel is disposed, and title_MouseDown is
            // detached from the bone markers because it is attached again at the end; without
            // that, each rebuild would add one more subscription.
            if (seq.SequencePanel != null)
            {
                seq.SequencePanel.Dispose();
            }
            ModelObjOperationControls c = new ModelObjOperationControls();

            if (obj.bonemarkercontrols != null)
            {
                foreach (var marker in obj.bonemarkercontrols)
                {
                    marker.MouseDown -= new MouseEventHandler(title_MouseDown);
                }
            }
            // シーケンスパネル
            SequencePanel panel = new SequencePanel(obj.Name, obj.EnglishName);;
            panel.SplitterMoved += new SplitterEventHandler(panel_SplitterMoved);
            panel.MovePosition +=  new ControlEventHandler(panel_MovePosition);
            panel.MoveFrameStartUndo +=  new ControlEventHandler(panel_MoveFrameStartUndo);
            panel.MoveFramePushUndo +=  new ControlEventHandler(panel_MoveFramePushUndo);
            panel.MoveFrameClearUndo +=  new ControlEventHandler(panel_MoveFrameClearUndo);
            panel.ShowKeyFrameContextMenu += new KeyFrameEventHandler(panel_ShowKeyFrameContextMenu);
            panel.ShowMotionClipContextMenu += new KeyFrameEventHandler(panel_ShowMotionClipContextMenu);
            panel.ShowMotionBlendContextMenu += new KeyFrameEventHandler(panel_ShowMotionBlendContextMenu);
            panel.ZoomTimeline += new FloatValueEventHandler(SequencePanel_ZoomTimeline);

            // These maps give a bone or morph that appears in several display frames one shared
            // layer list, so every track for that item uses the same list.
            Dictionary<int, List<int>> boneFrameLayer = new Dictionary<int,List<int>>();
            Dictionary<int, List<int>> morphFrameLayer = new Dictionary<int, List<int>>();

            // 最初にルートボーンを表示
            int rootindex = -1;
            // Looks for the first display frame whose name is exactly "Root"; rootindex stays -1
            // if there is none.
            for (int i = 0; i < obj.modelfile.DisplayFrames.Length; i++)
            {
                if (obj.modelfile.DisplayFrames[i].Name == "Root")
                {
                    rootindex = i;
                    break;
                }
            }
            SequenceControl sc;
            // The top track is the first item of the Root frame when that item exists and has a
            // valid index; otherwise it is obj.RootBoneIndex. Either way, it takes row 0 with the
            // even-row colors.
            if (rootindex >= 0 && obj.modelfile.DisplayFrames[rootindex].Items != null
                && obj.modelfile.DisplayFrames[rootindex].Items.Count > 0 && obj.modelfile.DisplayFrames[rootindex].Items[0].Index >= 0)
            {
                sc = CreateCharacterBoneTrack(obj, panel, seq, obj.Bones[obj.modelfile.DisplayFrames[rootindex].Items[0].Index], 0,
                    SequencePanel.EvenRowTitleColor, SequencePanel.EvenRowColor, new List<int>());
            }
            else
            {
                sc = CreateCharacterBoneTrack(obj, panel, seq, obj.Bones[obj.RootBoneIndex], 0,
                    SequencePanel.EvenRowTitleColor, SequencePanel.EvenRowColor, new List<int>());
            }
            panel.AddTrack(sc);

            // モーションクリップの場合はプロパティは作成しない
            if (!motionclip)
            {
                // キャラクタープロパティのトラック
                var tsc2 = CreateCharacterPropertyTrack(obj, panel, SequencePanel.OddRowTitleColor, SequencePanel.OddRowColor, new List<int>());
                panel.AddTrack(tsc2);
            }

            // Every display frame with items becomes a folder of tracks in the panel.
            for (int i = 0; i < obj.modelfile.DisplayFrames.Length; i++)
            {
                if (obj.modelfile.DisplayFrames[i].Items.Count > 0)
                {
                    // ルートボーンは上で検知したとき
                    if (!obj.modelfile.DisplayFrames[i].Special || obj.modelfile.DisplayFrames[i].Name != "Root")
                    {
                        var nsequenceFolder = new SequenceFolder(panel, obj.modelfile.DisplayFrames[i].Name, obj.modelfile.DisplayFrames[i].EnglishName, SequencePanel.FolderRowTitleColor, SequencePanel.FolderRowColor);
                        nsequenceFolder.TitleMouseDown += new MouseEventHandler(title_MouseDown);

                        // li counts only the tracks actually created, so the row colors alternate
                        // over visible rows. Example: items Bone, Morph, Bone give even, odd,
                        // even.
                        int li = 0;
                        for (int j = 0; j < obj.modelfile.DisplayFrames[i].Items.Count; j++)
                        {
                            SequenceControl ssc = null;

                            int index = obj.modelfile.DisplayFrames[i].Items[j].Index;
                            Color titlecolor;
                            Color rowcolor;
                            if (li % 2 == 0)
                            {
                                titlecolor = SequencePanel.EvenRowTitleColor;
                                rowcolor = SequencePanel.EvenRowColor;
                            }
                            else
                            {
                                titlecolor = SequencePanel.OddRowTitleColor;
                                rowcolor = SequencePanel.OddRowColor;
                            }

                            // Item types other than Bone and Morph produce no track, so ssc stays
                            // null and li does not advance.
                            switch (obj.modelfile.DisplayFrames[i].Items[j].Type)
                            {
                                case FrameItemType.Bone:
                                    PmxBone bone = obj.modelfile.Bones[index];
                                    List<int> clayer;
                                    if (boneFrameLayer.ContainsKey(bone.Index))
                                    {
                                        clayer = boneFrameLayer[bone.Index];
                                    }
                                    else
                                    {
                                        clayer = new List<int>();
                                        boneFrameLayer.Add(bone.Index, clayer);
                                    }
                                    ssc = CreateCharacterBoneTrack(obj, panel, seq, bone, 0, titlecolor, rowcolor, clayer);
                                    break;

                                case FrameItemType.Morph:
                                    PmxMorph morph = obj.modelfile.Morphs[index];
                                    List<int> clayer2;
                                    if (morphFrameLayer.ContainsKey(morph.Index))
                                    {
                                        clayer2 = morphFrameLayer[morph.Index];
                                    }
                                    else
                                    {
                                        clayer2 = new List<int>();
                                        morphFrameLayer.Add(morph.Index, clayer2);
                                    }
                                    ssc = CreateMorphTrack(obj, panel, seq, morph, titlecolor, rowcolor, clayer2);
                                    break;
                            }
                            if (ssc != null)
                            {
                                li++;
                                nsequenceFolder.AddTrack(ssc);
                            }
                        }
                        panel.AddTrack(nsequenceFolder);
                    }
                }  
            }

            // The panel's splitter is aligned with the marker split container, so the track titles
            // line up with the marker area.
            panel.SplitterDistance = markerSplitContainer.SplitterDistance;
            panel.KeyFrameSelected += new ControlEventHandler(panel_KeyFrameSelected);
            panel.SelectUpdated += new ControlEventHandler(panel_SelectUpdated);
            panel.KeyFrameMoved += new ControlEventHandler(panel_KeyFrameMoved);
            panel.MouseEnter += (o, e) => { FocusedPanel = FocusPanelType.Sequence; };
            
            // The panel is attached to the sequence only after all its tracks and handlers are in
            // place.
            seq.SequencePanel = panel;

            // Re-attaches the handler removed at the start, leaving each marker with a single
            // subscription.
            foreach (var marker in obj.bonemarkercontrols)
            {
                marker.MouseDown += new MouseEventHandler(title_MouseDown);
            }

            // モーションクリップのシーケンスパネルも作成
            foreach (MotionSequence s in seq.motionClips)
            {
                UpdateDisplayFrame(obj, s, s.IsMotionClip);
            }
        }

        /// <summary>
        /// Offers only Remove, enabled only when a keyframe is selected. The menu opens at the
        /// cursor's screen position rather than at mouseposition.
        /// </summary>
        private void panel_ShowMotionBlendContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Resources.KFContextMenu_Remove, Resources.Delete, new EventHandler(MotionBlendContextMenu_Remove));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            menu.Show(Control.MousePosition);
        }

        /// <summary>
        /// Copy, Cut and Remove are enabled only with a selected keyframe. Paste is enabled only
        /// when the clipboard holds data in the ClipboardMotionDataName format. This menu has no
        /// paste-to-other-bone or reversed-paste entries.
        /// </summary>
        private void panel_ShowMotionClipContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Resources.KFContextMenu_Copy, Resources.Copy_s, new EventHandler(KeyFrameContextMenu_Copy));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            menu.Items.Add(Resources.KFContextMenu_Cut, Resources.Cut_s, new EventHandler(KeyFrameContextMenu_Cut));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            menu.Items.Add(Resources.KFContextMenu_Paste, Resources.Paste_s, new EventHandler(KeyFrameContextMenu_Paste));
            menu.Items[menu.Items.Count - 1].Enabled = Clipboard.ContainsData(ClipboardMotionDataName);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(Resources.KFContextMenu_Remove, Resources.Delete, new EventHandler(KeyFrameContextMenu_Remove));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            menu.Show(Control.MousePosition);
        }

        /// <summary>
        /// モーションのレイヤーをシーケンスパネルに反映する
        /// </summary>
        public void UpdateMotionLayer(Character obj)
        {
            // As with UpdateDisplayFrame, CurrentSequence must be a MotionSequence.
            UpdateMotionLayer(obj, obj.CurrentSequence as MotionSequence);
        }

        /// <summary>
        /// モーションのレイヤーをシーケンスパネルに反映する
        /// </summary>
        protected void UpdateMotionLayer(Character obj, MotionSequence seq)
        {
            // For each bone, adds the layers from 1 to StageCount[j] - 1 and gives each its stored
            // name; layer 0 is not added here. Example: StageCount[j] = 3 adds layers 1 and 2.
            for (int j = 0; j < obj.Bones.Length; j++)
            {
                for (int k = 1; k < seq.StageCount[j]; k++)
                {
                    AddBoneMotionStage(obj, j, k);
                    seq.SequencePanel.RenameBoneTrack(j, k, seq.stageNames[j][k]);
                }
            }
            // The panel is refreshed once, after all bones are processed, rather than after each
            // added layer.
            seq.SequencePanel.Refresh();

            // モーションクリップのレイヤーも反映
            foreach (MotionSequence s in seq.motionClips)
            {
                // Motion clips are handled recursively, so their panels receive their own layers
                // as well.
                UpdateMotionLayer(obj, s);
            }
        }

        /// <summary>
        /// キーフレームのコンテキストメニューを表示する
        /// </summary>
        /// <param name="parent"></param>
        private void panel_ShowKeyFrameContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            // Builds the menu with the same enabling rules as the clip menu, plus the other-bone
            // and reversed paste entries, which are gated on clipboard content. After showing the
            // menu, it moves the marker to the clicked frame.
            ContextMenuStrip menu = new ContextMenuStrip();
            // コピー
            menu.Items.Add(Resources.KFContextMenu_Copy, Resources.Copy_s, new EventHandler(KeyFrameContextMenu_Copy));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            // 切り取り
            menu.Items.Add(Resources.KFContextMenu_Cut, Resources.Cut_s, new EventHandler(KeyFrameContextMenu_Cut));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            // 貼り付け
            menu.Items.Add(Resources.KFContextMenu_Paste, Resources.Paste_s, new EventHandler(KeyFrameContextMenu_Paste));
            menu.Items[menu.Items.Count - 1].Enabled = Clipboard.ContainsData(ClipboardMotionDataName);
            menu.Items.Add(new ToolStripSeparator());
            // 他ボーンに
            menu.Items.Add(Resources.KFContextMenu_OtherFramePaste, Resources.OtherFrameCopy_s, new EventHandler(KeyFrameContextMenu_OtherFramePaste));
            menu.Items[menu.Items.Count - 1].Enabled = Clipboard.ContainsData(ClipboardMotionDataName);
            // 反転
            menu.Items.Add(Resources.KFContextMenu_ReversePaste, Resources.ReversalPaste_s, new EventHandler(KeyFrameContextMenu_ReversalPaste));
            menu.Items[menu.Items.Count - 1].Enabled = Clipboard.ContainsData(ClipboardMotionDataName);
            menu.Items.Add(new ToolStripSeparator());
            // 削除
            menu.Items.Add(Resources.KFContextMenu_Remove, Resources.Delete, new EventHandler(KeyFrameContextMenu_Remove));
            menu.Items[menu.Items.Count - 1].Enabled = keyframeselected;
            menu.Show(Control.MousePosition);

            // キーフレーム上でクリックしたらそのフレームに移動する
            markerPanel.MarkerPosition = frame;
            // The marker position is set even when no panel is active; only the repaint depends on
            // an active panel.
            if (ActiveSequencePanel != null)
            {
                markerPanel.Refresh();
                ActiveSequencePanel.Refresh();
            }
        }

        /// <summary>
        /// カメラパネルをクリックしたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraSequencePanel_SequenceClicked(object sender, ControlEventArgs e)
        {
            // Runs only when DeselectEmptyClick is set. It makes the camera the active object and
            // then checks whether any layer of row 0 has a selected key.
            if (DeselectEmptyClick)
            {
                SelectModelObject(CameraObject);
                if (ActiveObject != null && ActiveSequencePanel != null)
                {
                    bool selected = false;
                    // Scans every layer of row 0 and stops at the first one with a selection.
                    for (int j = 0; j < ActiveObject.CurrentSequence.StageCount[0]; j++)
                    {
                        if (ActiveObject.CurrentSequence.GetBoneSelect(0, j))
                        {
                            selected = true;
                            break;
                        }
                    }
                    // キーフレームが選択されていなければ、カメラ移動Zのルートを選択
                    if (!selected)
                    {
                        ActiveObject.CurrentSequence.SetBoneSelect(0, 0, true);
                    }
                    // The active panel's title highlighting is updated to match the camera's
                    // selection.
                    ActiveSequencePanel.UpdateSelectedTitles(CameraObject);
                }
            }
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// コピー
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_Copy(Object obj, EventArgs args)
        {
            // These handlers forward to the shared keyframe operations with no checks of their
            // own. Whether each item can be clicked is decided when the menu is built.
            CopySelectedKeyFrames();
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// 切り取り
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_Cut(Object obj, EventArgs args)
        {
            CutKeyFrames();
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// 貼り付け
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_Paste(Object obj, EventArgs args)
        {
            PasteKeyFrames();
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// 他ボーンに貼り付け
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_OtherFramePaste(Object obj, EventArgs args)
        {
            // Passes null to PasteOtherBone, which is the only argument this menu supplies.
            PasteOtherBone(null);
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// 反転して貼り付け
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_ReversalPaste(Object obj, EventArgs args)
        {
            ReversalPaste();
        }

        /// <summary>
        /// キーフレームのコンテキストメニュー
        /// 削除
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void KeyFrameContextMenu_Remove(Object obj, EventArgs args)
        {
            // Removal goes through the same RemoveKeyFrames path as the clip menu's Remove item.
            RemoveKeyFrames();
        }

        #endregion
    }

    #endregion
}
