/*
 * Runs the application's frame loop on SlimDX's MessagePump, calling whichever method the mainloop
 * field holds on every pass. Window events swap that field between a one-time start step, the
 * normal update loop, an empty loop while resizing or after closing, and a 10 ms sleep while
 * minimized. The normal loop delegates to mainloopState, which either updates as often as the pump
 * runs or waits until a per-frame interval has passed. Both variants measure elapsed Stopwatch
 * ticks and pass them to Controller.Update. The constructor must run first, since it sets the
 * static Frequency that turns ticks into seconds.
 */
using System;
using SlimDX.Windows;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    class Game : IDisposable
    {
        /// <summary>
        /// システムコントローラーのインスタンス
        /// </summary>
        public SystemController Controller;

        /// <summary>
        /// Stopwatch timestamp of the previous update, in ticks; it starts at 0 and both update
        /// loops overwrite it after Controller.Update returns.
        /// </summary>
        long lasttime;
        
        /// <summary>
        /// 前フレームからのインターバル[単位:秒]
        /// </summary>
        double dt;

        /// <summary>
        /// State seen at the previous Resize event, so the handler reacts only to transitions such
        /// as Normal to Minimized and not to every size change.
        /// </summary>
        FormWindowState oldWindowState;

        /// <summary>
        /// メインループ(通常動作時)
        /// </summary>
        MainLoop mainloop;

        /// <summary>
        /// メインループ(アイドル時)
        /// </summary>
        MainLoop tmpmainloop;

        /// <summary>
        /// メインループ(通常動作時)
        /// </summary>
        MainLoop mainloopState;

        /// <summary>
        /// ウィンドウサイズ変更時イベント
        /// </summary>
        EventHandler changeWindowsize;

        /// <summary>
        /// フレーム更新時間間隔
        /// </summary>
        double TimeSpan_FPS;

        /// <summary>
        /// ウィンドウのインスタンス
        /// </summary>
        public TopForm Window { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Game()
        {
            // Default cap of 30 updates per second, used by SpecificFpsMainLoop until ChangeFPS
            // sets another interval.
            TimeSpan_FPS = 1.0 / 30.0;
            // Starts uncapped; the FpsChanged handler below may switch it to the capped loop.
            mainloopState = NormalFPSMainLoop;

            // Polls every 100 ms until the logo resource is non-null, and only then shows the
            // splash.
            while (MikuMikuMoving.Properties.Resources.MikuMikuMoving_LOGO == null)
                System.Threading.Thread.Sleep(100);
            SplashForm.ShowSplash();
            Controller = new SystemController();
            Window = new TopForm(Controller);
            Application.AddMessageFilter(Window);

            // The main window's StartForm runs only once the splash reports that it has closed.
            SplashForm.CloseSplashForm += new EventHandler((object o, EventArgs e) =>
            {
                Window.StartForm();
            });

            Window.FpsChanged += new FloatValueEventHandler((float fps) =>
            {
                ChangeFPS(fps);
            });

            // Called after the FpsChanged subscription, so any FpsChanged it raises already
            // reaches ChangeFPS.
            Window.UpdateFps();

            lasttime = 0;
            // Ticks per second of the high-resolution counter; both update loops divide tick
            // differences by it to get seconds.
            Game.Frequency = Stopwatch.Frequency;
            this.WindowMode = true;
        }

        /// <summary>
        /// ループ時間の単位Hz
        /// </summary>
        public static double Frequency { get; private set; }

        
        /// <summary>
        /// ゲーム実行前の準備
        /// </summary>
        public void Run()
        {
            Window.ResizeBegin += new EventHandler((object o, EventArgs args) => {
                // Remembers the active loop so ResizeEnd can restore it; during a drag-resize the
                // empty ResizingMainLoop runs instead of updates.
                tmpmainloop = mainloop;
                mainloop = ResizingMainLoop;
            });
            Window.ResizeEnd += new EventHandler((object o, EventArgs args) => {
                mainloop = tmpmainloop;
                // changeWindowsize is assigned only by ChangeNormalMainLoop, which StartMainLoop
                // runs on the first pump pass, so this relies on that pass having happened.
                changeWindowsize(o, args);
            });
            Window.Resize += new EventHandler((object o, EventArgs args) =>
            {
                // Subscribes Application_Idle, which removes itself on the next idle notification.
                Application.Idle += Application_Idle;
                if (Window.WindowState != oldWindowState)
                {
                    // Leaving minimized: the window is told about the restore, the size-change
                    // handler runs, and updates resume if the minimized loop was active.
                    if (Window.WindowState != FormWindowState.Minimized)
                    {
                        if (oldWindowState == FormWindowState.Minimized)
                        {
                            Window.WindowSizeChangedFromMinimize();
                        }
                        changeWindowsize(o, args);
                        if (mainloop == MinimizeMainLoop)
                        {
                            ChangeNormalMainLoop();
                        }
                    }
                    else
                    {
                        // While minimized the loop only sleeps 10 ms per pass, so no updates run.
                        mainloop = MinimizeMainLoop;
                    }
                    oldWindowState = Window.WindowState;
                }
            });
            Window.Closed += new EventHandler((object o, EventArgs args) => {
                OnClosed();
                // After OnClosed the pump keeps calling an empty loop.
                mainloop = ClosingMainLoop;
            });
            oldWindowState = Window.WindowState;
            mainloop = StartMainLoop;
            // The lambda reads the mainloop field on every call, so assigning the field from the
            // event handlers changes what the next pump pass runs.
            MessagePump.Run(Window, () => { this.mainloop(); });
        }

        /// <summary>
        /// 起動時のループ
        /// </summary>
        void StartMainLoop()
        {
            // Runs once: clears TopMost, then switches to the normal loop for all later passes.
            Window.TopMost = false;
            ChangeNormalMainLoop();
        }

        /// <summary>
        /// 無駄ループ
        /// </summary>
        void NoopMainLoop(){}

        void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
        }
        
        /// <summary>
        /// サイズ変更ループ
        /// </summary>
        void ResizingMainLoop()
        {
        }
        
        /// <summary>
        /// 終了時ループ
        /// </summary>
        void ClosingMainLoop()
        {
        }
        
        /// <summary>
        /// 最小化時ループ
        /// </summary>
        void MinimizeMainLoop()
        {
                // Yields the thread so the pump does not spin while nothing is updated.
                System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// 標準ループ
        /// </summary>
        void NormalMainLoop()
        {
            mainloopState();
        }

        void NormalFPSMainLoop()
        {
            long currentTime = Stopwatch.GetTimestamp();
            // Seconds since the previous update; e.g. 50,000 ticks at a frequency of 10,000,000
            // gives 0.005 s.
            dt = (float)((currentTime - lasttime) / Frequency);
            
            //更新
            Controller.Update(dt, currentTime - lasttime, currentTime / Frequency);

            // Stored only after the update, so the next dt also covers the time Controller.Update
            // took.
            lasttime = currentTime;
        }

        void SpecificFpsMainLoop()
        {
            long currentTime = Stopwatch.GetTimestamp();
            dt = (currentTime - lasttime) / Frequency;
            
            // Yields with Sleep(0) and re-reads the timer until the interval is reached; at 30 fps
            // the interval is about 0.0333 s, so a pass arriving after 0.02 s keeps waiting
            // roughly another 0.0133 s.
            while (dt < this.TimeSpan_FPS)
            {
                System.Threading.Thread.Sleep(0);

                currentTime = Stopwatch.GetTimestamp();
                dt = (currentTime - lasttime) / Frequency;
            }

            //更新
            Controller.Update(dt, currentTime - lasttime, currentTime / Frequency);

            lasttime = currentTime;
        }
        
        /// <summary>
        /// 標準ループへ変更
        /// </summary>
        internal void ChangeNormalMainLoop()
        {
            changeWindowsize = NormalWindowSizeChange;
            mainloop = NormalMainLoop;
            // tmpmainloop is set as well, so a following ResizeEnd restores the normal loop and
            // not an earlier one.
            tmpmainloop = mainloop;
        }

        internal void ChangeFPS(float fps)
        {
            // 60 or any non-positive rate selects the uncapped loop; every other rate uses the
            // capped loop.
            if (fps == 60 || fps <= 0) {
                this.mainloopState = this.NormalFPSMainLoop;
            } else {
                // Interval slightly under 1/fps; e.g. fps 25 gives about 0.0399999996 s.
                this.TimeSpan_FPS = 0.99999999 / fps;
                this.mainloopState = this.SpecificFpsMainLoop;
            }
        }

        /// <summary>
        /// 通常のサイズ変更処理
        /// </summary>
        void NormalWindowSizeChange(object sender, EventArgs e)
        {
            // Forwards the window size event to the overridable WindowSizeChanged.
            WindowSizeChanged();
        }

        /// <summary>
        /// サイズ変更処理
        /// </summary>
        protected internal virtual void WindowSizeChanged(){}

        /// <summary>
        /// ゲームを終了する
        /// </summary>
        public virtual void Exit()
        {
            Window.Close();
        }

        /// <summary>
        /// 終了時に呼ばれるコールバック
        /// </summary>
        /// <returns>falseを返すと終了がキャンセルされる</returns>
        protected virtual bool OnExiting()
        {
            return false;
        }

        /// <summary>
        /// クローズ時に呼ばれるコールバック
        /// </summary>
        protected virtual void OnClosed()
        {
        }

        /// <summary>
        /// ウィンドウモードか？
        /// </summary>
        protected bool WindowMode { get; set; }

        protected System.Drawing.Size InitialWindowSize { get; set; }

        #region 後処理
        public virtual void Dispose()
        {
            Window.Dispose();
            GC.SuppressFinalize(this);
        }

        ~Game()
        {
            this.Dispose();
        }
        #endregion
    }
}
