using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;


namespace MikuMikuMoving
{
    internal partial class SystemController : IDisposable
    {
        protected Stopwatch neuronStopWatch = new Stopwatch();
        public EditColumnType EditColumnType = EditColumnType.All;
        private List<ModelObject> deletingModels = new List<ModelObject>();
        private object lockObject = new object();
        private object EffectDebugStep_Lock = new object();
        #region // constructor
        /// <summary>
        /// Construction order carries dependencies. Settings must exist before the sequence panels
        /// and split containers read settings.SplitterWidth. CaptionManager must exist before
        /// RenderPanel is given it. RenderPanel must exist before its camera planes are copied into
        /// settings near the end. Handlers attached here read fields when they fire, not when they
        /// are attached, so they may use fields that are assigned further down.
        /// </summary>
        public SystemController()
        {
            // 先にエラー設定しとく(設定ファイル読み込んでバージョンアップ処理をするかどうかってので外だしした方がいいかもしれないけど
            cylelorError.SaveRecoveryProject += cylelorError_SaveRecoveryProject;

            // 設定
            settings = new Settings();
            // The flag is set after Settings is built, so it overrides whatever value the Settings
            // constructor leaves.
            settings.NewProject = true; // 新規プロジェクト

            // Undoシステム初期化
            UndoSystem = new UndoRedo();

            // ObjectListのIDは0からfps設定
            FPS = 30.0f;

            // UIの言語に合わせる
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "ja")
                Language = Language.ja;
            else
                Language = Language.en;

            // 再生中ではない
            Playing = false;

            // いろいろ初期化
            CurrentID = 0;
            // The controller begins in the normal editing state with an empty object table.
            MainState = new NormalControllerState();
            ObjectList = new Dictionary<int, ModelObject>();

            // MikuMikuPluginのインタフェースを初期化しておく
            CaptionManager = new CaptionManager();
            // When the caption manager adds a caption, the caption is first placed on the caption
            // timeline. A negative StartFrame is treated as unset and replaced by the marker
            // frame, so StartFrame -1 with the marker at frame 120 becomes 120. CaptionSequence
            // and markerPanel are read when the event fires; both are created further down in this
            // constructor.
            CaptionManager.AddCaptionItem += (caption, withoutUndo) =>
            {
                CaptionSequence.AddCaption(caption, true, withoutUndo);
                if (caption.StartFrame < 0)
                {
                    caption.StartFrame = markerPanel.MarkerPosition;
                }
                // OnSetAfter is called only when withoutUndo is false, so a call that passes
                // withoutUndo adds no history entry here.
                if (!withoutUndo)
                {
                    CaptionManager.OnSetAfter();
                }
                // Seeking the new caption to the marker frame brings its state in line with the
                // frame on screen before the timeline repaints and the property view refreshes.
                caption.Seek((float)markerPanel.MarkerPosition);
                CaptionSequence.Refresh();

                OnUpdateCaptionProperty();
            };

            // Removal mirrors addition: the caption leaves the timeline track and the timeline is
            // repainted.
            CaptionManager.RemoveCaptionItem += (caption) =>
            {
                CaptionSequence.RemoveCaption(caption, true);
                CaptionSequence.Refresh();
            };

            // Selection in the preview is copied onto the timeline so both views highlight the
            // same caption, and then the property view is refreshed.
            CaptionManager.SelectCaptionItem += (caption) =>
            {
                CaptionSequence.SelectCaption(caption);
                OnUpdateCaptionProperty();
            };

            CaptionManager.ClearAllSelectCaptionItem += (o, e) =>
            {
                CaptionSequence.ClearAllSelectedCaption();
                OnUpdateCaptionProperty();
            };

            CaptionManager.UpdateCaptionSelection += (o, e) =>
            {
                CaptionSequence.UpdateCaptionSelection();
            };

            // Only senders derived from ToolStripDropDownItem are handled; any other sender is
            // ignored. The owning tool strip's top-left corner is converted with PointToClient
            // into RenderPanel coordinates, so the caption appears where the menu was opened. Its
            // StartFrame is then set to the marker frame. RenderPanel.CaptionManager is this same
            // CaptionManager, assigned below.
            CaptionManager.AddCaptionItemFromContexMenu += (o, e) =>
            {
                if (o is ToolStripDropDownItem)
                {
                    ToolStrip sender = (o as ToolStripDropDownItem).GetCurrentParent();
                    System.Drawing.Point p = RenderPanel.PointToClient(new System.Drawing.Point(sender.Bounds.X, sender.Bounds.Y));

                    RenderPanel.CaptionManager.AddCaption(
                        RenderPanel.Device,
                        RenderPanel,
                        p.X, p.Y,
                        0, 100, 10, RenderPanel.Size).StartFrame = markerPanel.MarkerPosition;
                }
            };

            // The selection count arrives boxed in the sender argument and is unboxed as an int.
            // The single-caption GUI is enabled only for exactly one selection: a count of 1
            // passes true, while 0 or 3 pass false.
            CaptionManager.UpdateSelectedItemCount += (o, e) =>
            {
                OnUpdateSelectedCaptionCount((int)o);
                OnUpdateCaptionGUI((int)o == 1);
            };

            CaptionManager.UpdateGUI += (o, e) =>
            {
                OnUpdateCaptionProperty();
            };

            CaptionManager.UpdateLocation += (caption) =>
            {
                OnUpdateCaptionLocation(caption);
            };

            // SetBefore and SetAfter bracket a caption edit and must be raised in that order. The
            // before handler snapshots the caption tracks into the current caption undo item. The
            // after handler snapshots them again, marks the project changed and pushes the item.
            CaptionManager.SetBefore += (o, e) =>
            {
                UndoSystem.CurrentCaptionUndoItem.SetBefore(CaptionSequence.Tracks);
            };

            CaptionManager.SetAfter += (o, e) =>
            {
                UndoSystem.CurrentCaptionUndoItem.SetAfter(CaptionSequence.Tracks);
                Changed = true;
                UndoSystem.PushUndo();
            };

            // The trailing numbers are image indices. ImageList assigns indices in Add order, so
            // inserting or reordering an image shifts every index after it. All images are scaled
            // to 32 by 32 pixels.
            dragImageList = new ImageList();
            dragImageList.ImageSize = new System.Drawing.Size(32, 32);
            dragImageList.Images.Add(Properties.Resources.ModelDragIcon); //0
            dragImageList.Images.Add(Properties.Resources.AccDragIcon); //1
            dragImageList.Images.Add(Properties.Resources.VmdDragIcon); //2
            dragImageList.Images.Add(Properties.Resources.PoseDragIcon); //3
            dragImageList.Images.Add(Properties.Resources.MediaDragIcon); //4
            dragImageList.Images.Add(Properties.Resources.VsqDragIcon_L); //5
            dragImageList.Images.Add(Properties.Resources.MovieDragIcon_L); //6
            dragImageList.Images.Add(Properties.Resources.MpjDragIcon_L); //7
            dragImageList.Images.Add(Properties.Resources.FxmDragIcon_L); //8

            // No sequence panel is active at start, which is why the handlers below check
            // ActiveSequencePanel for null before using it.
            ActiveSequencePanel = null;

            // プレビュー描画
            RenderPanel = new RenderPanel();
            // RenderPanel shares this controller's caption manager; the context-menu handler above
            // relies on this when it calls RenderPanel.CaptionManager.AddCaption.
            RenderPanel.CaptionManager = CaptionManager;

            RenderPanel.Dock = DockStyle.None;
            RenderPanel.Initialize(Properties.Resources.FontFamilyName);
            // Drag events are forwarded to the TopForm_ drag handlers with RenderPanel as the
            // sender, so a drop on the preview runs the same code as a drop handled by those
            // methods.
            RenderPanel.DragEnter += (o, e) => TopForm_DragEnter(RenderPanel, e);
            RenderPanel.DragOver += (o, e) => TopForm_DragOver(RenderPanel, e);
            RenderPanel.DragDrop += (o, e) => TopForm_DragDrop(RenderPanel, e);
            RenderPanel.DragLeave += (o, e) => TopForm_DragLeave(RenderPanel, e);
            // Clicking empty space in the preview clears title selections on the active sequence
            // panel, recolours and repaints it, and updates the GUI; with no active panel nothing
            // happens.
            RenderPanel.ClearControlSelections += (o, e) =>
            {
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.ClearSelectTitle();
                    ActiveSequencePanel.UpdateSelectionColor();
                    ActiveSequencePanel.Refresh();
                    OnUpdateGUI();
                }
            };
            RenderPanel.UpdateGUI += (o, e) => OnUpdateGUI();
            // A bone selection made in the preview refreshes the interpolation curves and
            // selection colours of the active sequence panel so the timeline matches the preview.
            RenderPanel.UpdateBoneSelected += (o, e) =>
            {
                if(ActiveSequencePanel != null)
                {
                    UpdateInterpolSequence(ActiveSequencePanel);
                    ActiveSequencePanel.UpdateSelectionColor();
                }
            };
            RenderPanel.UpdateBone += (o, e) => OnUpdateBone();
            RenderPanel.UpdateCamera += (o, e) => OnUpdateCamera();
            RenderPanel.UpdateProject += (o, e) => OnUpdateProjectProperty();
            RenderPanel.UpdateFilter += (o, e) => OnUpdateFilterProperty();
            // Motion undo from the preview is recorded only when the active object is a Character.
            // PushUndo snapshots its state before a manipulation. SetCurrentUndo snapshots it
            // afterwards, marks the project changed, pushes the item and updates the GUI. For any
            // other active object, or for none, both events do nothing.
            RenderPanel.PushUndo += (o, e) =>
            {
                if (ActiveObject != null && ActiveObject is Character)
                {
                    UndoSystem.CurrentTempMotionUndoItem.SetBefore(ActiveObject as Character, false);
                }
            };
            RenderPanel.SetCurrentUndo += (o, e) =>
            {
                if (ActiveObject != null && ActiveObject is Character)
                {
                    UndoSystem.CurrentTempMotionUndoItem.SetAfter(ActiveObject as Character, false);
                    Changed = true;
                    UndoSystem.PushUndo();
                    OnUpdateGUI();
                }
            };
            // Key presses in the preview first mark it as the focused panel, then go to the shared
            // PreviewKeyDown with false as the third argument, and only afterwards set
            // keypreviewing.
            RenderPanel.PreviewKeyDown += (o, e) =>
                {
                    FocusedPanel = FocusPanelType.RenderPanel;
                    PreviewKeyDown(RenderPanel, e.KeyCode, false);
                    keypreviewing = true;
                };
            RenderPanel.ClearUndo += RenderPanel_ClearUndo;
            RenderPanel.StartKinectCapturing += (o, e) =>
            {
                StartKinectCapturingEvent();
            };
			// The preview starts with the no-physics state.
			RenderPanel.PhysicsState = new NoPhysicsState();
			RenderPanel.UpdateEffect += (o, e) => RefreshShaderTree();
            RenderPanel.DebugCommandProcessing += RenderPanel_DebugCommandProcessing;
            RenderPanel.AddMotionLayer += RenderPanel_AddMotionLayer;
            // Any change reported by the preview only sets the Changed flag; no undo item is
            // pushed by this handler.
            RenderPanel.Changed += (o, e) =>
                {
                    Changed = true;
                };
            // Hovering gives the preview keyboard focus, so key shortcuts reach it without a
            // click; the Focused check skips panels that already have focus.
            RenderPanel.MouseHover += (o, e) =>
                {
                    if (!RenderPanel.Focused)
                    {
                        RenderPanel.Focus();
                    }
                };

            // Audioシーケンス
            AudioSequence = new AudioSequencePanel();
            // Entering the audio panel marks it as focused. Any item move, addition or removal
            // rebuilds the timeline through UpdateTimeline.
            AudioSequence.MouseEnter += (o, e) => FocusedPanel = FocusPanelType.Audio;
            AudioSequence.ItemMoved += (o, e) => UpdateTimeline();
            AudioSequence.AddMediaItem += (o) => UpdateTimeline();
            AudioSequence.RemoveMediaItem += (o, e) => UpdateTimeline();
            // Scrolling the audio timeline copies its position into the audio ruler and repaints
            // it; audioMarkerPanel is created further down in this constructor.
            AudioSequence.MovePosition += (o, e) =>
            {
                audioMarkerPanel.Position = ((AudioSequencePanel)o).Position;
                audioMarkerPanel.Refresh();
            };
            AudioSequence.PushUndo += AudioSequence_PushUndo;
            AudioSequence.SetCurrentUndo += AudioSequence_SetCurrentUndo;
            // The splitter starts at the saved width, and four empty audio tracks are created up
            // front.
            AudioSequence.SplitterDistance = settings.SplitterWidth;
            AudioSequence.AddTrack();
            AudioSequence.AddTrack();
            AudioSequence.AddTrack();
            AudioSequence.AddTrack();

            // Wave波形
            wavePanel = new WavePanel(AudioSequence);
            wavePanel.MouseDown += (o, e) => OnFocusActiveSequence();
            wavePanel.Height = 50;

            // Captionシーケンス
            CaptionSequence = new CaptionSequencePanel();
            CaptionSequence.MouseEnter += (o, e) => FocusedPanel = FocusPanelType.Caption;
            // Moving a caption on the timeline seeks the caption manager to the marker frame, so
            // the preview shows the new timing at once.
            CaptionSequence.ItemMoved += (o, e) =>
            {
                CaptionManager.Seek(markerPanel.MarkerPosition);
                OnUpdateCaptionProperty();
            };
            // The caption timeline and CaptionManager are wired in both directions. Additions and
            // removals made on the timeline are passed to CaptionManager with true. Those made
            // through CaptionManager are passed to CaptionSequence. Both therefore end up holding
            // the same captions.
            CaptionSequence.AddCaptionItem += (o) =>
                {
                    CaptionManager.AddCaption(o, true);
                    CaptionSequence.Refresh();
                };
            CaptionSequence.RemoveCaptionItem += (o) =>
            {
                CaptionManager.RemoveCaption(o, true);
                CaptionSequence.Refresh();
            };

            CaptionSequence.SelectCaptionItem += (o) =>
                {
                    OnUpdateCaptionProperty();
                };

            CaptionSequence.AllSelectCaptionItem += (o, e) =>
            {
                OnUpdateCaptionProperty();
            };

            // Scrolling the caption timeline copies its position into the caption ruler, mirroring
            // the audio panel above.
            CaptionSequence.MovePosition += (o, e) =>
            {
                captionMarkerPanel.Position = ((CaptionSequencePanel)o).Position;
                captionMarkerPanel.Refresh();
            };
            CaptionSequence.SetBefore += CaptionSequence_SetBefore;
            CaptionSequence.SetAfter += CaptionSequence_SetAfter;
            // Like the audio panel, the caption timeline starts at the saved splitter width with
            // four empty tracks.
            CaptionSequence.SplitterDistance = settings.SplitterWidth;
            CaptionSequence.AddTrack();
            CaptionSequence.AddTrack();
            CaptionSequence.AddTrack();
            CaptionSequence.AddTrack();

            // シェーダーパネル
            ShaderTree = new ShaderTreePanel();
            // A texture selected in the shader tree is handed to RenderPanel for display.
            // RefreshShaderTree fills the tree once here, and again whenever RenderPanel raises
            // UpdateEffect.
            ShaderTree.TextureSelected += (param) =>
                {
                    RenderPanel.ShaderTreeTexture = param;
                };
            ShaderTree.OffscreenSelected += ShaderTree_OffscreenSelected;
            ShaderTree.RenderModelsSelected += ShaderTree_RenderModelsSelected;
            RefreshShaderTree();

            // The interpolation curve track reports edits in three phases, start, change and
            // complete, and each phase goes to its own handler.
            interopSequencePanel = new InteropSequenceTrack();
            interopSequencePanel.Height = 200;
            interopSequencePanel.Dock = DockStyle.Fill;
            interopSequencePanel.StartValueChange += interopSequencePanelList_StartValueChange;
            interopSequencePanel.ChangeValue += interopSequencePanelList_ChangeValue;
            interopSequencePanel.CompleteValueChange += interopSequencePanelList_CompleteValueChange;

            // An Interval of 1 asks for the shortest period. A Windows Forms timer ticks through
            // the UI message loop, so the real spacing between ticks is coarser. The Stopwatch
            // beside it measures elapsed time on its own.
            SoundTimer = new System.Windows.Forms.Timer();
            SoundTimer.Interval = 1;
            SoundTimer.Tick += new EventHandler(SoundTimer_Tick);
            SoundStopWatch = new Stopwatch();

            // The keyframe ruler area is a vertical split. Panel1 is a column at least 70 pixels
            // wide that holds the frame labels, the frame box and the step buttons; Panel2 holds
            // the marker ruler and waveform. FixedPanel.Panel1 keeps that column's width when the
            // window resizes, and a click anywhere in it focuses the active sequence.
            markerSplitContainer = new NoKeySplitContainer();
            markerSplitContainer.Margin = new Padding(0);
            markerSplitContainer.Orientation = Orientation.Vertical;
            markerSplitContainer.FixedPanel = FixedPanel.Panel1;
            markerSplitContainer.SplitterWidth = 1;
            markerSplitContainer.Panel1MinSize = 70;
            markerSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0);
            markerSplitContainer.SplitterMoved += markerSplitContainer_SplitterMoved;
            markerSplitContainer.MouseDown += (o, e) => OnFocusActiveSequence();
            markerSplitContainer.Panel1.MouseDown += (o, e) => OnFocusActiveSequence();

            // マーカー
            markerPanel = new SequenceMarkerPanel();
            // The ruler's marker, position and page-view events go to shared markerPanel_
            // handlers, which the audio and caption rulers below also use.
            markerPanel.MoveMarker += markerPanel_MoveMarker;
            markerPanel.MovePosition += markerPanel_MovePosition;
            markerPanel.UpdatePageView += markerPanel_UpdatePageView;
            markerPanel.MouseDown += (o, e) => OnFocusActiveSequence();
            markerSplitContainer.Panel2.Controls.Add(markerPanel);
            markerPanel.Dock = DockStyle.Fill;

            markerSplitContainer.Panel2.Controls.Add(wavePanel);
            wavePanel.Dock = DockStyle.Top;
            wavePanel.Height = 50;

            // フレームコントロールパネル
            kfpslabel = new Label();
            kfpslabel.AutoSize = true;
            kfpslabel.ForeColor = System.Drawing.Color.WhiteSmoke;
            kfpslabel.MouseDown += (o, e) => OnFocusActiveSequence();
            markerSplitContainer.Panel1.BackColor = System.Drawing.Color.DimGray;
            markerSplitContainer.Panel1.Controls.Add(kfpslabel);
            kfpslabel.Dock = DockStyle.None;
            kfpslabel.Location = new System.Drawing.Point(0, 0);

            // 現在時間ラベル
            framelabel = new Label();
            framelabel.MouseDown += (o, e) => OnFocusActiveSequence();
            framelabel.AutoSize = false;
            framelabel.Size = new System.Drawing.Size(60, 20);
            framelabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            framelabel.ForeColor = System.Drawing.Color.WhiteSmoke;
            markerSplitContainer.Panel1.Controls.Add(framelabel);
            framelabel.Dock = DockStyle.None;
            framelabel.Location = new System.Drawing.Point(5, 20);
            framelabel.Text = Properties.Resources.FrameLabelText;

            // フレームコントロールテキストボックス
            timelineFrametextbox = new EnterSpinEditor();
            timelineFrametextbox.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            timelineFrametextbox.Properties.EditMask = "F00";
            timelineFrametextbox.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            timelineFrametextbox.Size = new System.Drawing.Size(60, 20);
            timelineFrametextbox.ForeColor = System.Drawing.Color.Black;
            timelineFrametextbox.EditValueChanged += frametextbox_TextChanged;
            timelineFrametextbox.Properties.MinValue = 0;
            timelineFrametextbox.Properties.MaxValue = decimal.MaxValue;
            timelineFrametextbox.Value = 0;

            markerSplitContainer.Panel1.Controls.Add(timelineFrametextbox);
            timelineFrametextbox.Dock = DockStyle.None;
            timelineFrametextbox.Location = new System.Drawing.Point(5, 40);

            // フレームコントロールボタン
            nextFrameButton = new Button();
            nextFrameButton.UseVisualStyleBackColor = true;
            nextFrameButton.Image = Properties.Resources.NextFrame;
            nextFrameButton.Size = new System.Drawing.Size(17, 17);
            nextFrameButton.Click += nextFrameButton_Click;
            markerSplitContainer.Panel1.Controls.Add(nextFrameButton);
            nextFrameButton.Dock = DockStyle.None;
            nextFrameButton.Location = new System.Drawing.Point(35, 60);
            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(nextFrameButton, Properties.Resources.NextFrameToolTipText);
            backFrameButton = new Button();
            backFrameButton.UseVisualStyleBackColor = true;
            backFrameButton.Image = Properties.Resources.BackFrame;
            backFrameButton.Size = new System.Drawing.Size(17, 17);
            backFrameButton.Click += backFrameButton_Click;
            markerSplitContainer.Panel1.Controls.Add(backFrameButton);
            backFrameButton.Dock = DockStyle.None;
            backFrameButton.Location = new System.Drawing.Point(18, 60);
            ToolTip toolTip2 = new ToolTip();
            toolTip2.SetToolTip(backFrameButton, Properties.Resources.BackFrameToolTipText);
            nextKeyFrameButton = new Button();
            nextKeyFrameButton.UseVisualStyleBackColor = true;
            nextKeyFrameButton.Image = Properties.Resources.NextKeyFrame;
            nextKeyFrameButton.Size = new System.Drawing.Size(17, 17);
            nextKeyFrameButton.Click += nextKeyFrameButton_Click;
            markerSplitContainer.Panel1.Controls.Add(nextKeyFrameButton);
            nextKeyFrameButton.Dock = DockStyle.None;
            nextKeyFrameButton.Location = new System.Drawing.Point(50, 60);
            ToolTip toolTip3 = new ToolTip();
            toolTip3.SetToolTip(nextKeyFrameButton, Properties.Resources.NextKeyFrameToolTipText);
            backKeyFrameButton = new Button();
            backKeyFrameButton.UseVisualStyleBackColor = true;
            backKeyFrameButton.Image = Properties.Resources.BackKeyFrame;
            backKeyFrameButton.Size = new System.Drawing.Size(17, 17);
            backKeyFrameButton.Click += backKeyFrameButton_Click;
            markerSplitContainer.Panel1.Controls.Add(backKeyFrameButton);
            backKeyFrameButton.Dock = DockStyle.None;
            backKeyFrameButton.Location = new System.Drawing.Point(3, 60);
            ToolTip toolTip4 = new ToolTip();
            toolTip4.SetToolTip(backKeyFrameButton, Properties.Resources.BackKeyFrameToolTipText);

            // markerAdjustPanel stacks the ruler area along the top at 80 pixels high.
            // markerAdjustLeftPanel is a hidden left margin, MarkerSideMargin pixels wide, in the
            // same gray as the ruler column.
            markerAdjustPanel = new Panel();
            markerAdjustPanel.Dock = DockStyle.Top;
            markerAdjustPanel.Height = 80;

            markerAdjustLeftPanel = new Panel();
            markerAdjustLeftPanel.Dock = DockStyle.Left;
            markerAdjustLeftPanel.Width = MarkerSideMargin;
            markerAdjustLeftPanel.BackColor = System.Drawing.Color.DimGray;
            markerAdjustLeftPanel.Visible = false;

            markerSplitContainer.Dock = DockStyle.Fill;
            markerAdjustPanel.Controls.Add(markerSplitContainer);
            markerAdjustPanel.Controls.Add(markerAdjustLeftPanel);

            // Scrolling the bone sequence goes to scroll_Scroll, which the audio and caption
            // scroll bars share.
            boneScroll = new cylelorScrollBar();
            boneScroll.Scroll += this.scroll_Scroll;
            boneScroll.Dock = DockStyle.Bottom;
            boneScroll.EntireWidth = boneScroll.Width;

            // ボーンシーケンス
            NullSequencePanel = new SequencePanel("なし", "Empty");
            AccessorySequencePanel = new SequencePanel("アクセサリ", "Accessories");
            AccessorySequencePanel.SplitterMoved += panel_SplitterMoved;
            AccessorySequencePanel.MovePosition += panel_MovePosition;
            AccessorySequencePanel.KeyFrameSelected += panel_KeyFrameSelected;
            AccessorySequencePanel.SelectUpdated += panel_SelectUpdated;
            AccessorySequencePanel.KeyFrameMoved += panel_KeyFrameMoved;
            AccessorySequencePanel.MouseEnter += (o, e) => FocusedPanel = FocusPanelType.Sequence;
            // Dragging keyframes follows three undo phases: start, push on completion, or clear
            // when the move is abandoned.
            AccessorySequencePanel.MoveFrameStartUndo += panel_MoveFrameStartUndo;
            AccessorySequencePanel.MoveFramePushUndo += panel_MoveFramePushUndo;
            AccessorySequencePanel.MoveFrameClearUndo += panel_MoveFrameClearUndo;
            AccessorySequencePanel.ShowKeyFrameContextMenu += panel_ShowKeyFrameContextMenu;
            AccessorySequencePanel.ZoomTimeline += SequencePanel_ZoomTimeline;

            // The camera panel differs from the other panels in two places: its keyframe moves go
            // to CameraSequencePanel_KeyFrameMoved, and clicks on its sequence go to
            // CameraSequencePanel_SequenceClicked. CameraIndexList is created first as an empty
            // list.
            CameraIndexList = new List<int>();
            CameraSequencePanel = new SequencePanel("カメラ", "Camera");
            CameraSequencePanel.SplitterMoved += panel_SplitterMoved;
            CameraSequencePanel.MovePosition += panel_MovePosition;
            CameraSequencePanel.KeyFrameSelected += panel_KeyFrameSelected;
            CameraSequencePanel.SelectUpdated += panel_SelectUpdated;
            CameraSequencePanel.KeyFrameMoved += CameraSequencePanel_KeyFrameMoved;
            CameraSequencePanel.MouseEnter +=(o, e) => FocusedPanel = FocusPanelType.Sequence;
            CameraSequencePanel.MoveFrameStartUndo += panel_MoveFrameStartUndo;
            CameraSequencePanel.MoveFramePushUndo += panel_MoveFramePushUndo;
            CameraSequencePanel.MoveFrameClearUndo += panel_MoveFrameClearUndo;
            CameraSequencePanel.ShowKeyFrameContextMenu += panel_ShowKeyFrameContextMenu;
            CameraSequencePanel.SequenceClicked += CameraSequencePanel_SequenceClicked;
            CameraSequencePanel.ZoomTimeline += SequencePanel_ZoomTimeline;

            EffectSequencePanel = new SequencePanel("エフェクト", "Effects");
            EffectSequencePanel.SplitterMoved += panel_SplitterMoved;
            EffectSequencePanel.MovePosition += panel_MovePosition;
            EffectSequencePanel.KeyFrameSelected += panel_KeyFrameSelected;
            EffectSequencePanel.SelectUpdated += panel_SelectUpdated;
            EffectSequencePanel.KeyFrameMoved += panel_KeyFrameMoved;
            EffectSequencePanel.MouseEnter +=(o, e) => FocusedPanel = FocusPanelType.Sequence;
            EffectSequencePanel.MoveFrameStartUndo += panel_MoveFrameStartUndo;
            EffectSequencePanel.MoveFramePushUndo += panel_MoveFramePushUndo;
            EffectSequencePanel.MoveFrameClearUndo += panel_MoveFrameClearUndo;
            EffectSequencePanel.ShowKeyFrameContextMenu += panel_ShowKeyFrameContextMenu;
            EffectSequencePanel.ZoomTimeline += SequencePanel_ZoomTimeline;

            // The curve area uses the same fixed-left-column split as the rulers and shares
            // markerSplitContainer_SplitterMoved with them.
            interopSequenceSplitContainer = new NoKeySplitContainer();
            interopSequenceSplitContainer.BorderStyle = BorderStyle.FixedSingle;
            interopSequenceSplitContainer.Dock = DockStyle.Fill;
            interopSequenceSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            interopSequenceSplitContainer.Orientation = Orientation.Vertical;
            interopSequenceSplitContainer.FixedPanel = FixedPanel.Panel1;
            interopSequenceSplitContainer.SplitterWidth = 1;
            interopSequenceSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0);
            interopSequenceSplitContainer.Panel1.BackColor = System.Drawing.Color.LightGray;
            interopSequenceSplitContainer.SplitterMoved += markerSplitContainer_SplitterMoved;

            #region 補間曲線選択部分
            // The empty-titled group box holds the four R, X, Y, Z selectors in a 61 by 140
            // column.
            GroupBox interpolGroupBox = new GroupBox();
            interpolGroupBox.Location = new System.Drawing.Point(4, 0);
            interpolGroupBox.Size = new System.Drawing.Size(61, 140);
            interpolGroupBox.Dock = DockStyle.None;
            interpolGroupBox.Text = "";
            interpolGroupBox.UseCompatibleTextRendering = true;

            rInterpolRadioBtn = new RadioButton();
            rInterpolRadioBtn.Appearance = Appearance.Button;
            rInterpolRadioBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            rInterpolRadioBtn.Text = "R";
            rInterpolRadioBtn.Checked = true;
            // CheckedChanged fires both for the button being cleared and for the one being set.
            // The Checked test lets only the newly selected button act, and nothing happens while
            // no object is active. For a camera, R selects CameraMove; for any other object it
            // selects Rotate. R is checked before this handler is attached, so no event fires
            // during construction.
            rInterpolRadioBtn.CheckedChanged += (o, e) =>
                {
                    if (((RadioButton)o).Checked && ActiveObject != null)
                    {
                        if (ActiveObject is CameraObject)
                        {
                            interopSequencePanel.Type = InteropType.CameraMove;
                        }
                        else
                        {
                            interopSequencePanel.Type = InteropType.Rotate;
                        }

                        // After the curve type changes, the track redraws its curve and
                        // OnChangeInteropSequenceType announces the new type.
                        interopSequencePanel.UpdateInterop();
                        OnChangeInteropSequenceType(interopSequencePanel.Type);
                    }
                };
            interpolGroupBox.Controls.Add(rInterpolRadioBtn);
            rInterpolRadioBtn.Size = new System.Drawing.Size(36, 24);
            rInterpolRadioBtn.Location = new System.Drawing.Point(12, 15);
            rInterpolRadioBtn.UseVisualStyleBackColor = true;

            xInterpolRadioBtn = new RadioButton();
            xInterpolRadioBtn.Appearance = Appearance.Button;
            xInterpolRadioBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            xInterpolRadioBtn.Text = "X";
            // Same pattern as R: for a camera X maps to CameraRotate, for any other object to
            // MoveX.
            xInterpolRadioBtn.CheckedChanged += (o, e) =>
            {
                if (((RadioButton)o).Checked && ActiveObject != null)
                {
                    if (ActiveObject is CameraObject)
                    {
                        interopSequencePanel.Type = InteropType.CameraRotate;
                    }
                    else
                    {
                        interopSequencePanel.Type = InteropType.MoveX;
                    }
                    interopSequencePanel.UpdateInterop();
                    OnChangeInteropSequenceType(interopSequencePanel.Type);
                }
            };
            interpolGroupBox.Controls.Add(xInterpolRadioBtn);
            xInterpolRadioBtn.Size = new System.Drawing.Size(36, 24);
            xInterpolRadioBtn.Location = new System.Drawing.Point(12, 45);
            xInterpolRadioBtn.UseVisualStyleBackColor = true;

            yInterpolRadioBtn = new RadioButton();
            yInterpolRadioBtn.Appearance = Appearance.Button;
            yInterpolRadioBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            yInterpolRadioBtn.Text = "Y";
            // Same pattern: for a camera Y maps to CameraDist, otherwise to MoveY.
            yInterpolRadioBtn.CheckedChanged += (o, e) =>
            {
                if (((RadioButton)o).Checked && ActiveObject != null)
                {
                    if (ActiveObject is CameraObject)
                    {
                        interopSequencePanel.Type = InteropType.CameraDist;
                    }
                    else
                    {
                        interopSequencePanel.Type = InteropType.MoveY;
                    }

                    interopSequencePanel.UpdateInterop();
                    OnChangeInteropSequenceType(interopSequencePanel.Type);
                }
            };
            interpolGroupBox.Controls.Add(yInterpolRadioBtn);
            yInterpolRadioBtn.Size = new System.Drawing.Size(36, 24);
            yInterpolRadioBtn.Location = new System.Drawing.Point(12, 75);
            yInterpolRadioBtn.UseVisualStyleBackColor = true;

            zInterpolRadioBtn = new RadioButton();
            zInterpolRadioBtn.Appearance = Appearance.Button;
            zInterpolRadioBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            zInterpolRadioBtn.Text = "Z";
            // Same pattern: for a camera Z maps to CameraFov, otherwise to MoveZ.
            zInterpolRadioBtn.CheckedChanged += (o, e) =>
            {
                if (((RadioButton)o).Checked && ActiveObject != null)
                {
                    if (ActiveObject is CameraObject)
                    {
                        interopSequencePanel.Type = InteropType.CameraFov;
                    }
                    else
                    {
                        interopSequencePanel.Type = InteropType.MoveZ;
                    }
                    interopSequencePanel.UpdateInterop();
                    OnChangeInteropSequenceType(interopSequencePanel.Type);
                }
            };
            interpolGroupBox.Controls.Add(zInterpolRadioBtn);
            zInterpolRadioBtn.Size = new System.Drawing.Size(36, 24);
            // The buttons sit 30 pixels apart at y 15, 45, 75 and 105 inside the 140-pixel group
            // box. Because they share one GroupBox parent, checking one clears the others.
            zInterpolRadioBtn.Location = new System.Drawing.Point(12, 105);
            zInterpolRadioBtn.UseVisualStyleBackColor = true;

            interopSequenceSplitContainer.Panel1.Controls.Add(interpolGroupBox);
            #endregion

            // The audio ruler repeats the keyframe ruler layout with its own marker panel,
            // waveform, scroll bar and frame box. Clicks in it focus the audio sequence instead of
            // the keyframe sequence, and it reuses the same markerPanel_ handlers.
            audioMarkerSplitContainer = new NoKeySplitContainer();
            audioMarkerSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            audioMarkerSplitContainer.Orientation = Orientation.Vertical;
            audioMarkerSplitContainer.FixedPanel = FixedPanel.Panel1;
            audioMarkerSplitContainer.SplitterWidth = 1;
            audioMarkerSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0);
            audioMarkerSplitContainer.Panel1.BackColor = System.Drawing.Color.DimGray;
            audioMarkerSplitContainer.SplitterMoved += markerSplitContainer_SplitterMoved;
            audioMarkerSplitContainer.MouseDown += (o, e) => OnFocusAudioSequence();
            audioMarkerSplitContainer.Panel1.MouseDown += (o, e) => OnFocusAudioSequence();

            audioMarkerPanel = new SequenceMarkerPanel();
            audioMarkerPanel.MoveMarker += markerPanel_MoveMarker;
            audioMarkerPanel.MovePosition += markerPanel_MovePosition;
            audioMarkerPanel.UpdatePageView += markerPanel_UpdatePageView;
            audioMarkerPanel.MouseDown += (o, e) => OnFocusAudioSequence();
            audioMarkerSplitContainer.Panel2.Controls.Add(audioMarkerPanel);
            audioMarkerPanel.Dock = DockStyle.Fill;

            audioWavePanel = new WavePanel(AudioSequence);
            audioWavePanel.MouseDown += (o, e) => OnFocusAudioSequence();
            audioMarkerSplitContainer.Panel2.Controls.Add(audioWavePanel);
            audioWavePanel.Dock = DockStyle.Top;
            audioWavePanel.Height = 50;

            // The audio ruler is given markerPanel's bookmarks, so it shows the same bookmarks as
            // the keyframe ruler; the caption ruler and the frame timeline below are given them
            // the same way.
            audioMarkerPanel.bookmarks = markerPanel.bookmarks;

            audioScroll = new cylelorScrollBar();
            audioScroll.Scroll += this.scroll_Scroll;
            audioScroll.Dock = DockStyle.Bottom;
            // All three scroll bars take their initial EntireWidth from boneScroll's width at this
            // point.
            audioScroll.EntireWidth = boneScroll.Width;

            audioFrametextbox = new EnterSpinEditor();
            audioFrametextbox.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            audioFrametextbox.Properties.EditMask = "F00";
            audioFrametextbox.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            audioFrametextbox.Size = new System.Drawing.Size(60, 20);
            audioFrametextbox.ForeColor = System.Drawing.Color.Black;
            audioFrametextbox.EditValueChanged += frametextbox_TextChanged;
            audioFrametextbox.Properties.MinValue = 0;
            audioFrametextbox.Properties.MaxValue = decimal.MaxValue;
            audioFrametextbox.Value = 0;
            
            // The box is placed 24 pixels above the bottom of Panel1 and anchored bottom-left, so
            // it keeps that gap when the panel's height changes.
            audioFrametextbox.Location = new System.Drawing.Point(5, audioMarkerSplitContainer.Panel1.Height - 24);
            audioFrametextbox.Dock = DockStyle.None;
            audioFrametextbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            audioMarkerSplitContainer.Panel1.Controls.Add(audioFrametextbox);

            #region Caption
            // The caption ruler repeats the same layout again, and clicks in it focus the caption
            // sequence.
            captionMarkerSplitContainer = new NoKeySplitContainer();
            captionMarkerSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            captionMarkerSplitContainer.Orientation = Orientation.Vertical;
            captionMarkerSplitContainer.FixedPanel = FixedPanel.Panel1;
            captionMarkerSplitContainer.SplitterWidth = 1;
            captionMarkerSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0);
            captionMarkerSplitContainer.Panel1.BackColor = System.Drawing.Color.DimGray;
            captionMarkerSplitContainer.SplitterMoved += markerSplitContainer_SplitterMoved;
            captionMarkerSplitContainer.MouseDown += (o, e) => OnFocusCaptionSequence();
            captionMarkerSplitContainer.Panel1.MouseDown += (o, e) => OnFocusCaptionSequence();

            captionMarkerPanel = new SequenceMarkerPanel();
            captionMarkerPanel.MoveMarker += markerPanel_MoveMarker;
            captionMarkerPanel.MovePosition += markerPanel_MovePosition;
            captionMarkerPanel.UpdatePageView += markerPanel_UpdatePageView;
            captionMarkerPanel.MouseDown += (o, e) => OnFocusCaptionSequence();
            captionMarkerSplitContainer.Panel2.Controls.Add(captionMarkerPanel);
            // The splitter is set from the saved width, the same value the caption and audio
            // sequence panels start from.
            captionMarkerSplitContainer.SplitterDistance = settings.SplitterWidth;
            captionMarkerPanel.Dock = DockStyle.Fill;

            captionMarkerPanel.bookmarks = markerPanel.bookmarks;

            captionScroll = new cylelorScrollBar();
            captionScroll.Scroll += this.scroll_Scroll;
            captionScroll.Dock = DockStyle.Bottom;
            captionScroll.EntireWidth = boneScroll.Width;

            captionFrametextbox = new EnterSpinEditor();
            captionFrametextbox.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            captionFrametextbox.Properties.EditMask = "F00";
            captionFrametextbox.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            captionFrametextbox.Size = new System.Drawing.Size(60, 20);
            captionFrametextbox.ForeColor = System.Drawing.Color.Black;
            captionFrametextbox.EditValueChanged += frametextbox_TextChanged;
            captionFrametextbox.Properties.MinValue = 0;
            captionFrametextbox.Properties.MaxValue = decimal.MaxValue;
            captionFrametextbox.Value = 0;

            captionFrametextbox.Location = new System.Drawing.Point(5, audioMarkerSplitContainer.Panel1.Height - 24);
            captionFrametextbox.Dock = DockStyle.None;
            captionFrametextbox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;


            captionMarkerSplitContainer.Panel1.Controls.Add(captionFrametextbox);
            #endregion

            // The frame timeline fills its area and shares the keyframe ruler's bookmarks.
            frameTimeLine = new FrameTimeLinePanel();
            frameTimeLine.Dock = DockStyle.Fill;

            frameTimeLine.bookmarks = markerPanel.bookmarks;

            // Moving the marker on the frame timeline copies its frame into markerPanel and
            // repaints the active sequence panel, if there is one.
            frameTimeLine.MoveMarker += (o, e) =>
            {
                markerPanel.MarkerPosition = frameTimeLine.MarkerPosition;
                if (ActiveSequencePanel != null)
                {
                    ActiveSequencePanel.Refresh();
                }
            };

            // The splitter distance is applied after the ruler column's children have been added,
            // using the saved width that the sequence panels also use.
            markerSplitContainer.SplitterDistance = settings.SplitterWidth;

            // インターポーレーション
            rInterop = new InteropControl();
            rInterop.Click += (o, e) =>
                {
                };
            rInterop.Padding = new Padding(2);
            // The rotation and X, Y and Z curve controls each have their own ChangeValue handler
            // but share StartInteropValueChange and CompleteInteropValueChange, so a curve drag
            // begins and ends the same way whichever axis is edited.
            xInterop = new InteropControl();
            xInterop.Padding = new Padding(2);
            yInterop = new InteropControl();
            yInterop.Padding = new Padding(2);
            zInterop = new InteropControl();
            zInterop.Padding = new Padding(2);

            rInterop.ChangeValue += rInterop_ChangeValue;
            xInterop.ChangeValue += xInterop_ChangeValue;
            yInterop.ChangeValue += yInterop_ChangeValue;
            zInterop.ChangeValue += zInterop_ChangeValue;

            rInterop.StartValueChange += StartInteropValueChange;
            xInterop.StartValueChange += StartInteropValueChange;
            yInterop.StartValueChange += StartInteropValueChange;
            zInterop.StartValueChange += StartInteropValueChange;

            rInterop.CompleteValueChange += CompleteInteropValueChange;
            xInterop.CompleteValueChange += CompleteInteropValueChange;
            yInterop.CompleteValueChange += CompleteInteropValueChange;
            zInterop.CompleteValueChange += CompleteInteropValueChange;

            // 表情インターポーレーション
            morphInterop = new InteropControl();
            morphInterop.Padding = new Padding(2);

            morphInterop.ChangeValue += morphInterop_ChangeValue;
            morphInterop.StartValueChange += StartInteropValueChange;
            morphInterop.CompleteValueChange += CompleteInteropValueChange;

            // The four camera curve controls (move, rotate, distance, field of view) use the
            // camera-specific start and complete handlers rather than the bone ones.
            moveCamInterop = new InteropControl();
            moveCamInterop.Padding = new Padding(2);
            roteCamInterop = new InteropControl();
            roteCamInterop.Padding = new Padding(2);
            distCamInterop = new InteropControl();
            distCamInterop.Padding = new Padding(2);
            fovCamInterop = new InteropControl();
            fovCamInterop.Padding = new Padding(2);

            moveCamInterop.ChangeValue += moveCamInterop_ChangeValue;
            roteCamInterop.ChangeValue += roteCamInterop_ChangeValue;
            distCamInterop.ChangeValue += distCamInterop_ChangeValue;
            fovCamInterop.ChangeValue += fovCamInterop_ChangeValue;

            moveCamInterop.StartValueChange += StartCameraInteropValueChange;
            roteCamInterop.StartValueChange += StartCameraInteropValueChange;
            distCamInterop.StartValueChange += StartCameraInteropValueChange;
            fovCamInterop.StartValueChange += StartCameraInteropValueChange;

            moveCamInterop.CompleteValueChange += CompleteCameraInteropValueChange;
            roteCamInterop.CompleteValueChange += CompleteCameraInteropValueChange;
            distCamInterop.CompleteValueChange += CompleteCameraInteropValueChange;
            fovCamInterop.CompleteValueChange += CompleteCameraInteropValueChange;

            // 補間曲線情報
            InterpolPaletteList = new List<InterpolPalette>(6);
            for (int i = 0; i < 6; i++)
            {
                InterpolPaletteList.Add(new InterpolPalette(i));
            }
            InterpolPaletteList[0].SetPoints(new System.Drawing.Point(64, 0), new System.Drawing.Point(64, 127));
            InterpolPaletteList[1].SetPoints(new System.Drawing.Point(48, 5), new System.Drawing.Point(80, 122));
            InterpolPaletteList[2].SetPoints(new System.Drawing.Point(32, 10), new System.Drawing.Point(96, 117));
            InterpolPaletteList[3].SetPoints(new System.Drawing.Point(96, 0), new System.Drawing.Point(32, 127));
            InterpolPaletteList[4].SetPoints(new System.Drawing.Point(0, 64), new System.Drawing.Point(64, 127));
            InterpolPaletteList[5].SetPoints(new System.Drawing.Point(64, 0), new System.Drawing.Point(127, 64));

            // Settings take their near and far planes from the render camera, which therefore has
            // to exist first. The camera, project and filter notifications run only after settings
            // and RenderPanel are fully set up.
            settings.NearPlane = RenderPanel.camera.ZNear;
            settings.FarPlane = RenderPanel.camera.ZFar;
            OnUpdateCamera();
            OnUpdateProjectProperty();
            OnUpdateFilterProperty();

            // 初期設定
            EnableObjectScreen = true;

            // Kinect初期化
			kinect = new Kinect();
			this.RenderPanel.kinect = kinect;
            Timeline = new MediaTimeLine();
            // The plugin manager is shared with RenderPanel in the same way, after the media
            // timeline is created.
            pluginManager = new PluginManager();
            this.RenderPanel.PluginManager = pluginManager;

            // Effects are enabled as the last step, after every panel and manager above exists.
            EnableEffects = true;
        }
        #endregion
    }

}
