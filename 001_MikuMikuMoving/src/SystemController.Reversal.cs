/*
 * Holds the controller's shared settings, its event list and the left/right mirroring operations.
 * ReverseBone mirrors the selected keyframes of the active model or camera into temporary motions
 * and marks them Dirty. ReversalPaste reads motion data from the clipboard, shifts it to start at
 * frame 0, mirrors it and pastes it into the matching sequences. Mirroring negates a position's X
 * and rebuilds the rotation from its Euler angles with yaw and roll negated. Bone or morph names
 * starting with 右 or 左 are redirected to their opposite-side counterpart when the model has one.
 * The finger methods start a temporary motion on RenderPanel and then hand the model's tempmotions
 * to its finger list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// アクティブオブジェクト及びファイル操作を管理する
    /// </summary>
    partial class SystemController : IDisposable
    {
        #region Property

        /// <summary>
        /// 1秒間に何回フレームを更新するか
        /// </summary>
        public static float FPS
        {
            get;
            set;
        }

        /// <summary>
        /// アクティブオブジェクト
        /// </summary>
        internal ModelObject ActiveObject
        {
            get
            {
                return activeObject;
            }

            set
            {
                // Keeps RenderPanel.ActiveModel pointing at the same object, so the methods below
                // can write through ActiveObject and read back through
                // RenderPanel.ActiveModel.tempmotions. Assigning the field directly would skip
                // this and split the two.
                activeObject = value;
                RenderPanel.ActiveModel = activeObject;
            }
        }

        internal SequencePanel ActiveSequencePanel
        {
            get;
            set;
        }

        /// <summary>
        /// 再生しているか
        /// </summary>
        public bool Playing
        {
            get;
            set;
        }

        /// <summary>
        /// 再生を停止するか
        /// </summary>
        /// <remarks>Playingと合わせて<br/>
        /// 停止して再生が押されたら最初から<br/>
        /// 停止ボタンが押され再生中なら最初から戻すのに使用</remarks>
        public bool PushStopButton
        {
            get;
            set;
        }

        /// <summary>
        /// プロジェクトに変更があるか
        /// </summary>
        public bool Changed
        {
            get
            {
                return changed;
            }

            set
            {
                // Raises OnSavedFileNameChanged only on a real change, so setting true repeatedly
                // notifies subscribers once.
                if (changed != value)
                {
                    changed = value;
                    OnSavedFileNameChanged();
                }
            }
        }

        //フィルター用変数
        public bool DebuggingEffect
        {
            get;
            set;
        }

        public bool UpdatedCameraFromPlugin
        {
            get { return _updatedCameraFromPlugin; }

            set
            {
                // Stored here and also forwarded to RenderPanel, so both sides read the same flag.
                _updatedCameraFromPlugin = value;
                RenderPanel.UpdatedCameraFromPlugin = value;
            }
        }

        public bool UpdatedLightFromPlugin
        {
            get { return _updateLightFromPlugin; }

            set
            {
                // Same pattern as UpdatedCameraFromPlugin: the local field and RenderPanel are
                // updated together.
                _updateLightFromPlugin = value;
                RenderPanel.UpdatedLightFromPlugin = value;
            }
        }

        public static bool DeselectEmptyClick
        {
            get;
            set;
        }

        public static bool DonotMoveMousePointer
        {
            get;
            set;
        }

        public static double MeasuredFPS
        {
            get;
            set;
        }

        public static int ProcessorCount
        {
            get;
            set;
        }

        #endregion

        #region Event

        /// <summary>
        /// Methods below raise several of these through helpers such as OnUpdateGUI, OnUpdateCamera
        /// and OnUpdateProperty.
        /// </summary>
        public event ModelObjectControlEventHandler ChangeActiveObject;
        public event ModelObjectEventHandler UpdateProperty;
        public event EventHandler NewProject;
        public event EventHandler UpdateGUI;
        public event BooleanEventHandler UpdateCaptionGUI;
        public event EventHandler FocusActiveSequence;
        public event EventHandler FocusAudioSequence;
        public event EventHandler FocusCaptionSequence;
        public event EventHandler UpdateBone;
        public event EventHandler UpdateCamera;
        public event EventHandler UpdateProjectProperty;
        public event EventHandler UpdateFilterProperty;
        public event EventHandler UpdateCaptionProperty;
        public event EventHandler UpdateSelectedCaptionCount;
        public event CaptionEventHandler UpdateCaptionLocation;
        public event ModelObjectEventHandler RemoveObject;
        public event ModelObjectEventHandler AddModel;
        public event BooleanEventHandler ChangeBoneMarkerShow;
        public event BooleanEventHandler ChangePoseHandleShow;
        public event EventHandler ShowCenterBiasDialog;
        public event EventHandler ChangeToneCurve;
        public event BooleanEventHandler ChangeOculusRift;
        public event EventHandler ChangeVolume;
        public event EventHandler StartPlay;
        public event EventHandler StopPlay;
        public event EventHandler StartRecordPhysics;
        public event EventHandler StopRecordPhysics;
        public event EventHandler RenamedModel;
        public event EventHandler ChangeLanguage;
        public event EventHandler LoadedProjectFile;
        public event EventHandler SavedFileNameChanged;
        public event EventHandler StartAutoSave;
        public event EventHandler EndAutoSave;
        public event EventHandler CompleteAutoSave;
        public event EventHandler OpenFileSelected;
        public event DebugEffectInvokeHandler DebugCommandProcessing;
        public event MotionClipChangedEventHandler MotionClipChanged;
        public event MotionClipEventHandler MotionClipTrackAdded;
        public event MotionClipItemEventHandler MotionClipSelectChanged;
        public event MotionClipItemEventHandler MotionClipUnselected;
        public event MotionClipItemEventHandler MotionClipPropertyChanged;

        public event BonePropEventHandler SelectedBonePropChanged;

        public event InteropTypeHandler ChangeInteropSequenceType;
        public event TabChangeHandler TabChanged;

        public event InterpolControlHandler FocusInteropControl;

        public event PluginHandler AddCommandPlugin;
        public event PluginHandler AddResidentPlugin;
        public event UserControlHandler AddPluginControl;

        #endregion

        #region Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static SystemController()
        {
            // Runs once, before the class is first used, and sets the default interpolation
            // control points to (20, 20) and (107, 107).
            DefaultInterpol.InterpolA = new Point(20, 20);
            DefaultInterpol.InterpolB = new Point(107, 107);
        }

        /// <summary>
        /// 左と右で動きを逆転させる
        /// </summary>
        public void ReverseBone()
        {
            // With no active object there is nothing to mirror.
            if (ActiveObject == null)
            {
                return;
            }

            // Only characters and the camera are handled here; any other object type returns
            // without change.
            if (!(ActiveObject is Character || ActiveObject is CameraObject))
            {
                return;
            }

            // Visits every bone index i and every stage j of the current sequence, acting only on
            // pairs that GetBoneSelect reports as selected.
            for (int i = 0; i < ActiveObject.CurrentSequence.BoneCount; i++)
            {
                for (int j = 0; j < ActiveObject.CurrentSequence.StageCount[i]; j++)
                {
                    // character is null for the camera, which routes the camera down its own
                    // branch below.
                    Character character = ActiveObject as Character;
                    if (!ActiveObject.CurrentSequence.GetBoneSelect(i, j))
                    {
                        continue;
                    }

                    if (character != null)
                    {
                        string str = ActiveObject.Bones[i].Name;

                        // A bone whose name starts with 右 gets its mirrored motion written to the
                        // 左 bone of the same name, for example 右腕 into 左腕. The source bone's
                        // temporary motion is left unchanged. If FrameIndexDic has no counterpart,
                        // nothing happens for this entry.
                        if (str.Substring(0, 1) == "右")
                        {
                            string key = "左" + str.Substring(1, str.Length - 1);
                            if (ActiveObject.modelfile.FrameIndexDic.ContainsKey(key))
                            {
                                int mirrorIndex = ActiveObject.modelfile.FrameIndexDic[key];
                                // Mirrors the keyframe at stage j of bone i. The result goes to
                                // the same stage j of the counterpart bone.
                                MotionData md = ReverseMotionFrameData(((MotionSequence) ActiveObject.CurrentSequence).motionlist[i][j]);
                                ActiveObject.SetTemporaryMotion(mirrorIndex, j, new MotionData(md.Move, md.Quaternion, true));
                                // The stored entry is read, flagged Dirty and written back, so the
                                // flag lands on the value held in tempmotions.
                                md = RenderPanel.ActiveModel.tempmotions[mirrorIndex][j];
                                md.Dirty = true;
                                RenderPanel.ActiveModel.tempmotions[mirrorIndex][j] = md;
                                // Adds the counterpart's track to the selection so the user sees
                                // where the mirrored data went.
                                ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, mirrorIndex, j);
                            }
                        }
                        else if (str.Substring(0, 1) == "左")
                        {
                            // The mirror case of the branch above: a 左 bone writes into its 右
                            // counterpart, found through FrameIndexDic.
                            string key = "右" + str.Substring(1, str.Length - 1);
                            if (ActiveObject.modelfile.FrameIndexDic.ContainsKey(key))
                            {
                                int mirrorIndex = ActiveObject.modelfile.FrameIndexDic[key];
                                MotionData md = ReverseMotionFrameData(((MotionSequence)ActiveObject.CurrentSequence).motionlist[i][j]);
                                ActiveObject.SetTemporaryMotion(mirrorIndex, j, new MotionData(md.Move, md.Quaternion, true));
                                md = RenderPanel.ActiveModel.tempmotions[mirrorIndex][j];
                                md.Dirty = true;
                                RenderPanel.ActiveModel.tempmotions[mirrorIndex][j] = md;
                                ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, mirrorIndex, j);
                            }
                        }
                        else
                        {
                            // A bone with neither prefix has no counterpart. It is mirrored in
                            // place at its own index i.
                            MotionData motionData = ReverseMotionFrameData(((MotionSequence)ActiveObject.CurrentSequence).motionlist[i][j]);
                            ActiveObject.SetTemporaryMotion(i, j, new MotionData(motionData.Move, motionData.Quaternion, true));
                            motionData = RenderPanel.ActiveModel.tempmotions[i][j];
                            motionData.Dirty = true;
                            RenderPanel.ActiveModel.tempmotions[i][j] = motionData;
                        }
                    }
                    else if (ActiveObject is CameraObject)
                    {
                        // The camera is not mirrored from its keyframe. Instead the live
                        // RenderPanel.camera has its Theta negated, and that camera state is
                        // stored as the temporary motion.
                        MotionData motionData = ((CameraSequence)ActiveObject.CurrentSequence).motionlist[i][j];
                        RenderPanel.camera.Theta = -RenderPanel.camera.Theta;
                        ((CameraObject)ActiveObject).SetTemporaryMotion(i, j, new MotionData(RenderPanel.camera, true));
                        // Same Dirty read-modify-write as the model branches, but through
                        // CameraObject.tempmotions.
                        motionData = CameraObject.tempmotions[i][j];
                        motionData.Dirty = true;
                        CameraObject.tempmotions[i][j] = motionData;
                        // Rebuilds the view from the sequence's first motion value, with an
                        // identity matrix as the final argument.
                        RenderPanel.camera.UpdateView(RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Move, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].VectorA, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueA, RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueB, Matrix.Identity);
                        OnUpdateCamera();
                        OnUpdateProperty(ActiveObject);
                    }
                    else
                    {
                        MotionData motionData = ReverseMotionFrameData(((MotionSequence)ActiveObject.CurrentSequence).motionlist[i][j]);
                        ActiveObject.SetTemporaryMotion(i, j, new MotionData(motionData.Move, motionData.Quaternion, true));
                        motionData = RenderPanel.ActiveModel.tempmotions[i][j];
                        motionData.Dirty = true;
                        RenderPanel.ActiveModel.tempmotions[i][j] = motionData;
                    }

                    // These refreshes run once per processed selected entry, not once per call.
                    RenderPanel.UpdateBoneControl();
                    ActiveSequencePanel.Refresh();
                    OnUpdateGUI();
                }
            }

            // After all edits, every object in ObjectList is prepared for physics, not only the
            // active one.
            foreach (int indexA in ObjectList.Keys)
            {
                ObjectList[indexA].UpdateBeforePhysics(RenderPanel.physics, true);
            }

            OnUpdateGUI();
        }

        /// <summary>
        /// クリップボードに保存はされてるモーションデータを反転させて貼り付ける
        /// </summary>
        public void ReversalPaste()
        {
            // Nothing can be pasted without an active object.
            if (ActiveObject == null)
            {
                return;
            }

            // Pasting is accepted only while the sequence panel or the render panel has focus.
            // Otherwise the method returns before any object update.
            if (FocusedPanel != FocusPanelType.Sequence && FocusedPanel != FocusPanelType.RenderPanel)
            {
                return;
            }

            // When the clipboard has no motion data, the paste block is skipped but the object
            // updates at the end still run.
            if (Clipboard.ContainsData(ClipboardMotionDataName))
            {
                ActiveSequencePanel.ClearSelections();

                // Nested as layer, then item type, then name, then an int key, then a list of
                // frames. The frames are edited in place below.
                Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> data
                    = ((MotionClipCopiedData)ClipboardCopy(ClipboardMotionDataName)).motiondata.data;

                // The earliest start is found by checking only the first entry of each non-empty
                // list. For example, first entries at 120 and 135 give min = 120.
                long min = long.MaxValue;

                foreach (int n1 in data.Keys)
                {
                    foreach (FrameItemType e in data[n1].Keys)
                    {
                        foreach (string handle in data[n1][e].Keys)
                        {
                            foreach (int n2 in data[n1][e][handle].Keys)
                            {
                                if (data[n1][e][handle][n2].Count > 0 && data[n1][e][handle][n2][0].FrameNumber < min)
                                {
                                    min = data[n1][e][handle][n2][0].FrameNumber;
                                }
                            }
                        }
                    }
                }

                // Subtracting min moves the earliest frame to 0 and keeps relative spacing: 120
                // and 135 become 0 and 15. If every list is empty, min stays long.MaxValue, but
                // there are also no frames to shift.
                foreach (int n1 in data.Keys)
                {
                    foreach (FrameItemType e in data[n1].Keys)
                    {
                        foreach (string handle in data[n1][e].Keys)
                        {
                            foreach (int n2 in data[n1][e][handle].Keys)
                            {
                                foreach (FrameData fd in data[n1][e][handle][n2])
                                {
                                    fd.FrameNumber -= min;
                                }
                            }
                        }
                    }
                }

                // Called before any names are rewritten below, so it receives the clipboard's
                // names as copied.
                ActiveSequencePanel.SelectTitle(data);

                foreach (int layer in data.Keys)
                {
                    foreach (FrameItemType e in data[layer].Keys)
                    {
                        switch (e)
                        {
                            // Bones and morphs are pasted one name at a time. For a Character, a 右
                            // or 左 prefix is swapped when FrameDic has the opposite name.
                            case FrameItemType.Bone:
                            case FrameItemType.Morph:
                                foreach (string propname in data[layer][e].Keys)
                                {
                                    // n starts as the clipboard name and becomes the key of the
                                    // single-entry dictionary pasted below.
                                    string n = propname;
                                    if (ActiveObject is Character)
                                    {
                                        if (propname.Substring(0, 1) == "右")
                                        {
                                            n = "左" + propname.Substring(1, propname.Length - 1);
                                            if (ActiveObject.modelfile.FrameDic.ContainsKey(n))
                                            {
                                                foreach (int frame in data[layer][e][propname].Keys)
                                                {
                                                    foreach (FrameData fd in data[layer][e][propname][frame])
                                                    {
                                                        // Every frame under this name is renamed so the
                                                        // pasted frame data carries the counterpart's name.
                                                        fd.Name = n;
                                                    }
                                                }
                                            }
                                        }
                                        else if (propname.Substring(0, 1) == "左")
                                        {
                                            n = "右" + propname.Substring(1, propname.Length - 1);
                                            if (ActiveObject.modelfile.FrameDic.ContainsKey(n))
                                            {
                                                foreach (int frame in data[layer][e][propname].Keys)
                                                {
                                                    foreach (FrameData fd in data[layer][e][propname][frame])
                                                    {
                                                        // Same renaming as the 右 case, toward the 右
                                                        // counterpart.
                                                        fd.Name = n;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Only bones get mirrored transforms. Morph frames are pasted
                                    // with at most a name change.
                                    if (e == FrameItemType.Bone)
                                    {
                                        ReverseMotionFrameData(data[layer][e][propname]);
                                    }

                                    // Wrapping each name in its own dictionary lets the key be the
                                    // possibly swapped name n instead of the clipboard key.
                                    Dictionary<string, Dictionary<int, List<FrameData>>> d = new Dictionary<string, Dictionary<int, List<FrameData>>> {{n, data[layer][e][propname]}};
                                    // The third argument is false for every PasteMotionData call
                                    // in this method.
                                    ActiveObject.CurrentSequence.PasteMotionData(e, d, false);
                                }
                                break;
                            // Property frames are pasted unmirrored into the character's property
                            // sequence. The cast requires the active object to be a Character.
                            case FrameItemType.CharacterProperty:
                                ((Character)ActiveObject).propSequence.PasteMotionData(e, data[layer][e], false);
                                break;
                            // Camera frames are mirrored by negating rotate.Y only, then pasted
                            // into CameraObject whatever the active object is.
                            case FrameItemType.Camera:
                                foreach (string key in data[layer][e].Keys)
                                {
                                    // The count is used as dictionary keys i, from Count-1 down to
                                    // 0. Every key in that range must exist or the lookup throws
                                    // KeyNotFoundException.
                                    for (int i = data[layer][e][key].Count - 1; i >= 0; --i)
                                    {
                                        for (int j = data[layer][e][key][i].Count - 1; j >= 0; --j)
                                        {
                                            ((CameraFrameData) data[layer][e][key][i][j]).rotate.Y = -((CameraFrameData) data[layer][e][key][i][j]).rotate.Y;
                                        }
                                    }
                                }
                                CameraObject.CurrentSequence.PasteMotionData(e, data[layer][e], false);
                                break;
                            // Light frames are mirrored and pasted only when a light is the active
                            // object; otherwise they are dropped.
                            case FrameItemType.Light:
                                if (ActiveObject is LightObject)
                                {
                                    foreach (string key in data[layer][e].Keys)
                                    {
                                        // The overload changes only MotionFrameData entries, so
                                        // any other frame type under the light passes through
                                        // unchanged.
                                        ReverseMotionFrameData(data[layer][e][key]);
                                    }
                                    ((LightObject)ActiveObject).CurrentSequence.PasteMotionData(e, data[layer][e], false);
                                }
                                break;
                        }
                    }
                }

                // The project is marked changed and an undo step is pushed only when clipboard
                // data was actually pasted.
                Changed = true;
                UndoSystem.PushUndo();
                ActiveSequencePanel.Refresh();
            }

            // Every object except the camera recomputes its motion and physics setup.
            foreach (int key in ObjectList.Keys)
            {
                if (!(ObjectList[key] is CameraObject))
                {
                    ObjectList[key].UpdateMotion();
                    ObjectList[key].UpdateBeforePhysics(RenderPanel.physics, true);
                }
            }

            OnUpdateGUI();
        }

        /// <summary>
        /// Applies the single-frame mirror to every frame of every list in place; nothing is
        /// returned.
        /// </summary>
        private void ReverseMotionFrameData(Dictionary<int, List<FrameData>> framedata)
        {
            foreach (int indexA in framedata.Keys)
            {
                foreach (FrameData v in framedata[indexA])
                {
                    ReverseMotionFrameData(v);
                }
            }
        }

        private void ReverseMotionFrameData(FrameData framedata)
        {
            // Frames of any other type are left untouched, for example camera frames, which
            // ReversalPaste flips separately through rotate.Y.
            if (!(framedata is MotionFrameData))
            {
                return;
            }

            MotionFrameData _framedata = (MotionFrameData)framedata;

            // Mirrors across the plane X = 0. The rotation is split into Euler angles with
            // MatrixMath.GetTheta, then rebuilt with the Y and Z angles negated and the X angle
            // kept.
            Vector3 theta;
            MatrixMath.GetTheta(Matrix.RotationQuaternion(_framedata.quaternion), out theta);
            _framedata.quaternion = Quaternion.RotationYawPitchRoll(-theta.Y, theta.X, -theta.Z);

            // Only X of the position flips: (1.5, 10, -2) becomes (-1.5, 10, -2).
            _framedata.position = new Vector3(-_framedata.position.X, _framedata.position.Y, _framedata.position.Z);
        }

        /// <summary>
        /// Same mirror as the FrameData overload, applied to fdata. Callers use the returned value.
        /// </summary>
        private MotionData ReverseMotionFrameData(MotionData fdata)
        {
            Vector3 theta;
            MatrixMath.GetTheta(Matrix.RotationQuaternion(fdata.Quaternion), out theta);
            fdata.Quaternion = Quaternion.RotationYawPitchRoll(-theta.Y, theta.X, -theta.Z);
            fdata.Move = new Vector3(-fdata.Move.X, fdata.Move.Y, fdata.Move.Z);
            return fdata;
        }

        /// <summary>
        /// 右指閉じ操作
        /// </summary>
        /// <param name="holdWeight">Target finger rotation weight</param>
        /// <param name="openWeight">Source finger rotation weight</param>
        public void RightFingerHold(float holdWeight, float openWeight)
        {
            // Each finger method needs an active Character that has a model file with the matching
            // finger bone set; otherwise it does nothing.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasRightFingersWKBone)
            {
                return;
            }

            // TempMotionStart is called first, then the right-hand finger list writes into
            // RenderPanel.ActiveModel.tempmotions. By the setter above, that is the active
            // object's temporary motion.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.RightFingersWKList.Hold((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        /// <summary>
        /// 右指半閉じ操作
        /// </summary>
        /// <param name="holdWeight">Target finger rotation weight</param>
        /// <param name="openWeight">Source finger rotation weight</param>
        public void RightFingerHalfHold(float holdWeight, float openWeight)
        {
            // Same guards as RightFingerHold. It differs only in calling HalfHold.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasRightFingersWKBone)
            {
                return;
            }

            // Starts the temporary motion before HalfHold writes the right fingers' poses with the
            // two weights.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.RightFingersWKList.HalfHold((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        /// <summary>
        /// 右指開く操作
        /// </summary>
        /// <param name="holdWeight">Source finger rotation weight</param>
        /// <param name="openWeight">Target finger rotation weight</param>
        public void RightFingerOpen(float holdWeight, float openWeight)
        {
            // Same guards as the other right-hand methods. The documented roles of the two weights
            // are swapped here: holdWeight is the source.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasRightFingersWKBone)
            {
                return;
            }

            // Starts the temporary motion, then Open writes into the same tempmotions array.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.RightFingersWKList.Open((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        /// <summary>
        /// 左指閉じ操作
        /// </summary>
        /// <param name="holdWeight">Target finger rotation weight</param>
        /// <param name="openWeight">Source finger rotation weight</param>
        public void LeftFingerHold(float holdWeight, float openWeight)
        {
            // The left-hand methods use HasLeftFingersWKBone and LeftFingersWKList, but otherwise
            // follow the right-hand pattern.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasLeftFingersWKBone)
            {
                return;
            }

            // TempMotionStart comes first, then the left finger list writes into tempmotions.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.LeftFingersWKList.Hold((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        /// <summary>
        /// 左指半閉じ操作
        /// </summary>
        /// <param name="holdWeight">Target finger rotation weight</param>
        /// <param name="openWeight">Source finger rotation weight</param>
        public void LeftFingerHalfHold(float holdWeight, float openWeight)
        {
            // Guards for the left-hand half hold: an active Character with a model file and the
            // left finger bone set.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasLeftFingersWKBone)
            {
                return;
            }

            // Starts the temporary motion before HalfHold writes the left fingers' poses.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.LeftFingersWKList.HalfHold((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        /// <summary>
        /// 左指開く操作
        /// </summary>
        /// <param name="holdWeight">Source finger rotation weight</param>
        /// <param name="openWeight">Target finger rotation weight</param>
        public void LeftFingerOpen(float holdWeight, float openWeight)
        {
            // Guards for the left-hand open, the last of the six finger operations.
            if (ActiveObject == null)
            {
                return;
            }

            if (!(ActiveObject is Character) || ActiveObject.modelfile == null || !ActiveObject.modelfile.HasLeftFingersWKBone)
            {
                return;
            }

            // Starts the temporary motion, then Open writes the left fingers' poses into
            // tempmotions.
            RenderPanel.TempMotionStart();
            ActiveObject.modelfile.LeftFingersWKList.Open((Character)ActiveObject, RenderPanel.ActiveModel.tempmotions, holdWeight, openWeight);
        }

        #endregion
    }
}
