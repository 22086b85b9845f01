/*
 * Shows a countdown over the render panel before Kinect capture begins, then hands over to the
 * capturing state. Start builds a square texture sized from the panel height and draws the first
 * number on it. Update starts the stopwatch, at once or only when the Kinect is tracking if
 * CaptureWhenTrack is set. It redraws the number whenever the whole seconds left change, and
 * switches to KinectCapturingCaptureState when none remain. Render draws the texture centered on
 * the panel.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal class KinectWaitingCaptureState : KinectCapturingState
    {
        protected Texture TimeTexture;
        protected Size texSize;//テクスチャのサイズ
        protected Point texPosition;//テクスチャの位置
        public const long StartWaitTime = 3000;
        protected Stopwatch sw = null;
        protected long time;

        public KinectWaitingCaptureState(RenderPanelKinectCapturingState _parentState) : base(_parentState) { }

        public override void Start(RenderPanel renderpanel)
        {
            //2のべき乗の中から、大きさがRenderpanelのサイズ未満であるサイズのうち最も大きいもの
            int size = renderpanel.Height;
            // Example: a height of 600 is not a power of two, so the loop stops at 1024 and
            // halving gives 512; a height of 512 skips the loop and gives 256.
            if ((size & (size - 1)) != 0)
            {
                for (size = 1; size < renderpanel.Height; size *= 2) ;
            }
            size /= 2;

            //テクスチャ作成
            if (TimeTexture != null && !TimeTexture.Disposed) TimeTexture.Dispose();
            TimeTexture = new Texture(renderpanel.Device, size, size, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
            texSize = new System.Drawing.Size(size, size);
            texPosition = new System.Drawing.Point((renderpanel.Width - texSize.Width) / 2, (renderpanel.Height - texSize.Height) / 2);

            // 3000 ms gives a first display of 3; sw is created here but stays stopped until
            // Update starts it.
            time = StartWaitTime / 1000;
            UpdateImage(time.ToString());

            sw = new Stopwatch();
        }

        private void UpdateImage(string timestring)
        {
            //テクスチャ塗りつぶし
            Bitmap bmp = new Bitmap(texSize.Width, texSize.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            float em = texSize.Height * 72 / g.DpiY;
            GraphicsPath gp = new GraphicsPath();
            gp.StartFigure();
            gp.AddString(timestring, new FontFamily("Arial"), 1,
                em, new Point(0, 0), new StringFormat());
            gp.CloseFigure();

            g.FillRectangle(Brushes.Transparent, 0, 0, bmp.Width, bmp.Height);
            // The 8-pixel white outline is drawn before the black fill, so the fill covers its
            // inner half and the digit shows black with a white border.
            g.DrawPath(new Pen(Color.FromArgb(255, 255, 255), 8), gp);
            g.FillPath(Brushes.Black, gp);

            DataRectangle drect = TimeTexture.LockRectangle(0, new System.Drawing.Rectangle(0, 0, texSize.Width, texSize.Height), LockFlags.None);

            BitmapData bmpdata = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height)
            , ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            IntPtr ptr = bmpdata.Scan0;
            // This is a single contiguous copy of width * height * 4 bytes, so it depends on the
            // bitmap stride and the texture pitch both being width * 4; Format32bppArgb and
            // A8R8G8B8 share the same byte order.
            drect.Data.WriteRange(ptr, bmp.Width * bmp.Height * 4);

            bmp.UnlockBits(bmpdata);
            g.Dispose();
            bmp.Dispose();

            TimeTexture.UnlockRectangle(0);
        }

        public override void End(RenderPanel renderpanel)
        {
            sw.Stop();
            if (TimeTexture != null && !TimeTexture.Disposed) TimeTexture.Dispose();
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            // Once started, the stopwatch is never stopped here, so losing tracking later does not
            // pause the countdown.
            if (!sw.IsRunning)
            {
                if (!renderpanel.CaptureWhenTrack || (renderpanel.CaptureWhenTrack && renderpanel.kinect.IsTracking()))
                {
                    sw.Reset();
                    sw.Start();
                }
            }

            // Whole seconds left, rounded up: 1200 ms elapsed gives ceil(1.8) = 2, 2999 ms gives
            // 1, and 3000 ms gives 0, which switches state.
            long next = (long)Math.Ceiling(((double)StartWaitTime - sw.ElapsedMilliseconds) / 1000);
            if (next <= 0)
            {
                // ChangeKinectState calls this state's End first, which disposes TimeTexture, so
                // nothing after this call may use the texture.
                ParentState.ChangeKinectState(renderpanel, new KinectCapturingCaptureState(ParentState));
            }
            else if (time != next)
            {
                time = next;
                UpdateImage(time.ToString());
            }
        }

        public override void Render(RenderPanel renderpanel, Device device)
        {
            renderpanel.sprite.Draw(TimeTexture, texPosition.X, texPosition.Y, texSize.Width, texSize.Height, 0f, new SlimDX.Color4(1f, 1f, 1f));
        }

        public override void Dispose()
        {
            // The Disposed check lets Dispose follow End without disposing the texture twice.
            if (TimeTexture != null && !TimeTexture.Disposed) TimeTexture.Dispose();
        }
    }
}
