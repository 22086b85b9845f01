/*
 * States of SystemController: Update receives the elapsed time and a clock value, while Start and
 * End bracket a state's lifetime. Normal shows the frame under the marker. The playing, Kinect
 * playing, file rendering, physics recording and effect debugging states save RenderPanel.state,
 * switch the panel to their own render state and put the saved one back on leaving. The playing
 * and recording states pose every Character at the start frame, rebuild its rigid bodies and reset
 * physics with the configured seed. After each render the camera's copiedMotionvalues are written
 * back into motionvalues.
 */
namespace MikuMikuMoving
{
using System.Collections.Generic;
using System.Drawing;

    abstract class ControllerState
    {
        /// <summary>
        /// current is a running clock value that the playing states scale by FPS into a frame
        /// number.
        /// </summary>
        public abstract void Update(SystemController controller, float elapsedTime, double current);

        public virtual void Start(SystemController controller)
        {
        }

        public virtual void End(SystemController controller)
        {
        }
    }

    class NormalControllerState : ControllerState
    {
        /// <summary>
        /// Shows the marker's frame without advancing; the first argument is 0 where playback
        /// passes elapsedTime.
        /// </summary>
        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            controller.RenderPanel.Update(0, elapsedTime, controller.markerPanel.MarkerPosition);
            controller.RenderPanel.Render(0, elapsedTime, false);
            // CurrentSequence must be a CameraSequence and copiedMotionvalues at least as long as
            // motionvalues, or this loop throws.
            for (var i = 0; i < controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
            {
                controller.CameraObject.CurrentSequence.motionvalues[i] = (controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];
            }
        }
    }

    class PlayingControllerState : ControllerState
    {
        /// <summary>
        /// Clock value at which the start frame would have played, so (current - start) * FPS gives
        /// the frame.
        /// </summary>
        private double start;
        private double currenttime;
        private long lastframe;
        private bool started;
        /// <summary>
        /// Set when Repeat passes this same instance back to ChangeState.
        /// </summary>
        private bool repeating;
        private RenderPanelState previousRenderPanelState;

        /// <summary>
        /// Once repeating is set, the saved panel state is left alone, so it still holds the state
        /// from before the first pass rather than the playing state. A negative EndFrame switches
        /// straight back to Normal.
        /// </summary>
        public override void Start(SystemController controller)
        {
            if (!repeating)
            {
                previousRenderPanelState = controller.RenderPanel.state;
            }
            controller.RenderPanel.ChangeState(new RenderPanelPlayingState());

            lastframe = controller.EndFrame;
            started = false;

            if (lastframe >= 0)
            {
                controller.markerPanel.MarkerPosition = controller.StartFrame;
                // Each Character is posed at the start frame, then its rigid bodies are rebuilt,
                // then its pre-physics pass runs, in that order.
                foreach (var oid in controller.ObjectList.Keys)
                {
                    if (controller.ObjectList[oid] is Character)
                    {
                        (controller.ObjectList[oid] as Character).UpdateBeforePhysics_Absolute(controller.RenderPanel.physics, controller.markerPanel.MarkerPosition, 0, 0);
                        (controller.ObjectList[oid] as Character).InitializeRigids(true);
                        (controller.ObjectList[oid] as Character).UpdateBeforePhysics(controller.RenderPanel.physics, true);
                    }
                }
                // With PhysicsType None the physics reset is skipped.
                if (controller.PhysicsType != PhysicsType.None)
                {
                    controller.RenderPanel.physics.Reset(controller.settings.PhysicsSeed);
                }
                controller.SetVolume(controller.Volume);
                controller.ReadyAudio();
            }
            else
            {
                controller.ChangeState(new NormalControllerState());
            }
        }

        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            // The first Update starts audio and anchors the clock. Without the timeline, FPS 30,
            // marker 60 and current 100 give start 98, so a later current of 101 gives frame 90.
            if (!started)
            {
                controller.PlayAudio();
                started = true;
                if (!controller.Timeline.Enable)
                {
                    start = current - (controller.markerPanel.MarkerPosition / SystemController.FPS);
                }
                else
                {
                    start = 0;
                }
                SystemController.PlayTime = 0;
                controller.StartPlayTime = current;
                controller.RenderPanel.StartPlayTime = current;
            }

            // With the timeline, the frame is its position divided by 1e7, times FPS, plus
            // StartFrame: 20,000,000 at FPS 30 from StartFrame 10 gives frame 70.
            if (controller.Timeline.Enable)
            {
                currenttime = controller.StartFrame + (controller.Timeline.GetCurrentPosition() / 1e7) * SystemController.FPS;
            }
            else
            {
                currenttime = (current - start) * SystemController.FPS;
            }
            controller.RenderPanel.Update(elapsedTime, elapsedTime, currenttime);
            controller.RenderPanel.Render(elapsedTime, elapsedTime, false);
            for (var i = 0; i < controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
            {
                controller.CameraObject.CurrentSequence.motionvalues[i] = (controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];
            }

            // Reaching lastframe with Repeat on hands this same instance back to ChangeState after
            // repeating is set, so the saved render state is kept and Playing stays true;
            // otherwise Normal takes over.
            if (currenttime >= lastframe)
            {
                if (controller.Repeat)
                {
                    repeating = true;
                    controller.OnStartPlay();
                    controller.ChangeState(this);
                    controller.Playing = true;
                }
                else
                {
                    controller.ChangeState(new NormalControllerState());
                }
                current = 0;
            }
        }

        /// <summary>
        /// Stops audio in every case. The rest runs only when Repeat is off or the stop button was
        /// pressed, so a repeat keeps the playing render state.
        /// </summary>
        public override void End(SystemController controller)
        {
            // BGMを停止する
            controller.StopAudio();

            if (!controller.Repeat || controller.PushStopButton)
            {
                // 状態を戻す
                controller.RenderPanel.ChangeState(previousRenderPanelState);
                // A natural end puts the marker on EndToFrame, with ForceInitRigids raised only
                // around that call. A stop-button end leaves it on the frame reached, truncated to
                // a whole frame.
                if (!controller.PushStopButton)
                {
                    controller.ForceInitRigids = true;
                    controller.markerPanel.SetMarkerPosition(controller.EndToFrame);
                    controller.ForceInitRigids = false;
                }
                else
                {
                    controller.markerPanel.SetMarkerPosition((long)currenttime);
                }
                controller.markerPanel.Refresh();
                if (controller.ActiveSequencePanel != null)
                {
                    controller.ActiveSequencePanel.Refresh();
                }
                controller.Playing = false;
                controller.OnStopPlay();
            }
        }
    }

    /// <summary>
    /// Like PlayingControllerState but with no end-frame check, no repeat and no physics-off test.
    /// It renders until the state is changed elsewhere, and End marks the project changed and
    /// pushes an undo step.
    /// </summary>
    class KinectPlayingControllerState : ControllerState
    {
        private double start;
        private double currenttime;
        private bool started;
        private RenderPanelState previousRenderPanelState;

        public override void Start(SystemController controller)
        {
            previousRenderPanelState = controller.RenderPanel.state;
            started = false;

            // Kinect用に物理演算を強制リセット
            controller.RenderPanel.physics.Reset(controller.settings.PhysicsSeed);

            // モデルの初期化
            controller.markerPanel.MarkerPosition = controller.StartFrame;
            foreach (var oid in controller.ObjectList.Keys)
            {
                if (controller.ObjectList[oid] is Character)
                {
                    (controller.ObjectList[oid] as Character).UpdateBeforePhysics_Absolute(controller.RenderPanel.physics, controller.markerPanel.MarkerPosition, 0, 0);
                    (controller.ObjectList[oid] as Character).InitializeRigids(true);
                    (controller.ObjectList[oid] as Character).UpdateBeforePhysics(controller.RenderPanel.physics, true);
                }
            }
            controller.SetVolume(controller.Volume);
            controller.ReadyAudio();
        }

        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            if (!started)
            {
                controller.PlayAudio();
                started = true;
                if (!controller.Timeline.Enable)
                {
                    start = current - (controller.markerPanel.MarkerPosition / SystemController.FPS);
                }
                else
                {
                    start = 0;
                }
                SystemController.PlayTime = 0;
                controller.StartPlayTime = current;
                controller.RenderPanel.StartPlayTime = current;
            }

            if (controller.Timeline.Enable)
            {
                // Unlike Playing, the timeline position here is not offset by StartFrame.
                currenttime = (controller.Timeline.GetCurrentPosition() / 1e7) * SystemController.FPS;
            }
            else
            {
                currenttime = (current - start) * SystemController.FPS;
            }
            controller.RenderPanel.Update(elapsedTime, elapsedTime, currenttime);
            controller.RenderPanel.Render(elapsedTime, elapsedTime, false);
            for (var i = 0; i < controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
            {
                controller.CameraObject.CurrentSequence.motionvalues[i] = (controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];
            }
        }

        public override void End(SystemController controller)
        {
            // BGMを停止する
            controller.StopAudio();

            // レンダリングパネルを戻す
            controller.RenderPanel.ChangeState(previousRenderPanelState);

            // キーフレームの最初に戻す
            controller.ForceInitRigids = true;
            // Returns the marker to frame 0, not StartFrame, with ForceInitRigids raised only for
            // that call.
            controller.markerPanel.SetMarkerPosition(0);
            controller.ForceInitRigids = false;
            controller.markerPanel.Refresh();
            if (controller.ActiveSequencePanel != null)
            {
                controller.ActiveSequencePanel.Refresh();
            }

            // 通常ステートを戻す
            controller.Playing = false;
            controller.OnStopPlay();

            // 記録したモーションをアンドゥに送って戻れるようにしておく
            controller.Changed = true;
            controller.UndoSystem.PushUndo();
        }
    }

    class RenderingFileControllerState : ControllerState
    {
        private VideoRenderer renderer;
        private RenderPanelState previousRenderPanelState;
        private RenderAviFileInfo info;

        public RenderingFileControllerState(RenderAviFileInfo _info)
        {
            info = _info;
        }

        public override void Start(SystemController controller)
        {
            previousRenderPanelState = controller.RenderPanel.state;
            controller.RenderPanel.ChangeState(new RenderPanelRenderingFileState());
            controller.CaptionManager.ScreenSizeChanged(new Size(info.Width, info.Height));
            controller.RenderPanel.sprite.OnWindowSizeChanged(new Size(info.Width, info.Height));

            // 物理演算とモデル移動を初期化
            foreach (var oid in controller.ObjectList.Keys)
            {
                // Here the pre-physics pass runs before InitializeRigids, the reverse of the
                // playing states' order.
                if (controller.ObjectList[oid] is Character)
                {
                    (controller.ObjectList[oid] as Character).Seek(info.StartFrame);
                    (controller.ObjectList[oid] as Character).UpdateBeforePhysics(controller.RenderPanel.physics, true);
                    (controller.ObjectList[oid] as Character).InitializeRigids(true);
                }
            }

            controller.RenderPanel.physics.Reset(controller.settings.PhysicsSeed);
            controller.RenderPanel.UpdateModelBones_Absolute(info.StartFrame, 0, 0.0166666f);

            SystemController.PlayTime = 0;
            controller.StartPlayTime = controller.Time;
            controller.RenderPanel.StartPlayTime = controller.Time;

            VideoRenderer r = new VideoRenderer();
            r.Render(controller.RenderPanel, info, controller.AudioSequence);
            renderer = r;
        }

        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            // Mono: Application.DoEvents in the render loop also runs the frame loop, so this mode is left only after Render.
            if (renderer == null) return;
            // This state restores the saved render state itself; End does not.
            controller.RenderPanel.ChangeState(previousRenderPanelState);
            controller.ChangeState(new NormalControllerState());
        }

        /// <summary>
        /// Disposes the renderer and returns the caption and sprite sizes to the panel's own size,
        /// undoing the output-size change from Start. It then calls InitializeRigids(false) on each
        /// Character.
        /// </summary>
        public override void End(SystemController controller)
        {
            renderer.Dispose();
            controller.UpdateMarker();
            controller.CaptionManager.ScreenSizeChanged(controller.RenderPanel.Size);
            controller.RenderPanel.sprite.OnWindowSizeChanged(controller.RenderPanel.Size);
            // モデルのリグをリセット
            foreach (var oid in controller.ObjectList.Keys)
            {
                if (controller.ObjectList[oid] is Character)
                {
                    (controller.ObjectList[oid] as Character).InitializeRigids(false);
                }
            }
        }
    }

    class RenderingPhysicsControllerState : ControllerState
    {
        private RecordPhysicsType type;
        private long startframe;
        private long frame;
        private double lastframe;
        private bool selectedBonesOnly;
        /// <summary>
        /// Maps a bone index to the first selected stage of that bone, or is null outside
        /// selected-bones mode. For example, bone 3 with stages 0–2 and stage 1 selected gives 3 →
        /// 1; bones with no selected stage are absent.
        /// </summary>
        private Dictionary<int, int> selectedBonesList;
        private RenderPanelState previousRenderPanelState;

        public RenderingPhysicsControllerState(RecordPhysicsType _type, bool _selectedBonesOnly)
        {
            type = _type;
            selectedBonesOnly = _selectedBonesOnly;
        }

        public override void Start(SystemController controller)
        {
            selectedBonesList = null;
            // Built only when the option is on and the active object is a Character; otherwise
            // null goes to the recording state.
            if (controller.ActiveObject != null && controller.ActiveObject is Character && selectedBonesOnly)
            {
                // 選択したボーンのみモード
                var chara = controller.ActiveObject as Character;
                selectedBonesList = new Dictionary<int, int>();
                for (var i = 0; i < chara.CurrentSequence.BoneCount; i++)
                {
                    for (var j = 0; j < chara.CurrentSequence.StageCount[i]; j++)
                    {
                        if (chara.CurrentSequence.GetBoneSelect(i, j))
                        {
                            selectedBonesList.Add(i, j);
                            // Each bone index is reached once, so Add never meets a duplicate key.
                            break;
                        }
                    }
                }
            }

            previousRenderPanelState = controller.RenderPanel.state;
            controller.RenderPanel.ChangeState(new RenderPanelRecordingPhysicsState(selectedBonesList));

            lastframe = controller.EndFrame;
            frame = controller.StartFrame;

            // A negative EndFrame hands over to Normal, but the physics reset and timing setup
            // below run in both cases.
            if (lastframe >= 0)
            {
                controller.RenderPanel.physics.Reset(controller.settings.PhysicsSeed);
                controller.markerPanel.MarkerPosition = controller.StartFrame;
                foreach (var oid in controller.ObjectList.Keys)
                {
                    if (controller.ObjectList[oid] is Character)
                    {
                        (controller.ObjectList[oid] as Character).UpdateBeforePhysics_Absolute(controller.RenderPanel.physics, controller.markerPanel.MarkerPosition, 0, 0);
                        (controller.ObjectList[oid] as Character).InitializeRigids(true);
                        (controller.ObjectList[oid] as Character).UpdateBeforePhysics(controller.RenderPanel.physics, true);
                    }
                }
            }
            else
            {
                controller.ChangeState(new NormalControllerState());
            }

            controller.RenderPanel.physics.Reset(controller.settings.PhysicsSeed);
            controller.RenderPanel.UpdateModelBones(0, 0.0166666f);

            SystemController.PlayTime = 0;
            controller.StartPlayTime = controller.Time;
            controller.RenderPanel.StartPlayTime = controller.Time;
        }

        /// <summary>
        /// Steps a fixed 1/FPS per call, renders with the third argument true, then advances frame.
        /// StartFrame 0 and EndFrame 3 render frames 0, 1 and 2. After that, OnStopRecordPhysics
        /// receives the recording type and an undo step is pushed.
        /// </summary>
        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            float elapsed = 1f / SystemController.FPS; // 描画の時間を無視するため、あえて固定値
            controller.RenderPanel.Update(elapsed, elapsed, frame);
            controller.RenderPanel.Render(elapsed, elapsed, true);
            for (var i = 0; i < controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
            {
                controller.CameraObject.CurrentSequence.motionvalues[i] = (controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];
            }
            frame++;

            if (frame >= lastframe)
            {
                // キー記録
                controller.ChangeState(new NormalControllerState());
                controller.OnStopRecordPhysics(type);
                // As for a stop by the button: the recorded keys become one undo step.
                controller.Changed = true;
                controller.UndoSystem.PushUndo();
                current = startframe;
            }
        }

        public override void End(SystemController controller)
        {
            controller.RenderPanel.ChangeState(previousRenderPanelState);
            controller.UpdateMarker();
            controller.Playing = false;
            foreach (var oid in controller.ObjectList.Keys)
            {
                if (controller.ObjectList[oid] is Character)
                {
                    (controller.ObjectList[oid] as Character).InitializeRigids(false);
                }
            }
        }
    }

    class DebugEffectControllerState : ControllerState
    {
        System.Threading.Thread RenderThread;
        /// <summary>
        /// 描画第2スレッドの描画パネル
        /// </summary>
        RenderPanel RenderPanel;
        /// <summary>
        /// Guards the write of Ended in End; RenderProcess checks Ended before each render.
        /// </summary>
        object LockEnded = new object();
        bool Ended = false;
        private RenderPanelState previousRenderPanelState;

        public override void Start(SystemController controller)
        {
            base.Start(controller);

            // 描画状態を変更
            previousRenderPanelState = controller.RenderPanel.state;
            controller.RenderPanel.ChangeState(new RenderPanelDebugEffectState());

            // 開始フラグを立てる
            controller.DebuggingEffect = true;

            // 描画スレッド生成
            this.RenderPanel = controller.RenderPanel;
            RenderThread = new System.Threading.Thread(RenderProcess);
            RenderThread.Start();
        }

        /// <summary>
        /// Holds RenderLockObject around each Render, so other code taking that lock never runs
        /// during a frame; the loop exits after the Render in progress once Ended is true.
        /// </summary>
        private void RenderProcess()
        {
            while (!Ended)
            {
                lock (this.RenderPanel.RenderLockObject)
                {
                    this.RenderPanel.Render(0, 0, false);
                }
            }
        }

        /// <summary>
        /// Ended is set first so the loop can finish. The panel state is then restored, and Join
        /// waits for the thread's last Render before UpdateMarker runs.
        /// </summary>
        public override void End(SystemController controller)
        {
            base.End(controller);

            // 描画スレッド停止
            lock (LockEnded)
            {
                Ended = true;
            }

            // 開始フラグを降ろす
            controller.DebuggingEffect = false;
            // 描画状態を戻す
            controller.RenderPanel.ChangeState(previousRenderPanelState);

            // スレッドが終了するのを待つ
            if (RenderThread != null)
            {
                RenderThread.Join();
            }

            controller.UpdateMarker();
        }

        /// <summary>
        /// RenderThread does the rendering, so nothing happens here.
        /// </summary>
        public override void Update(SystemController controller, float elapsedTime, double current)
        {
        }
    }
}
