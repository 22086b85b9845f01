/*
 * Plays a movie file as a background sprite, drawing frames from a VideoTexture. It uses the same
 * screen-fraction position and width-based sizing as the image background. SetMovieFile disposes
 * any open video, opens the new file and takes ImageSize from the video's dimensions. Seek moves
 * the video to a time computed from a frame value and the project frame rate. Enable reads false
 * while no video is open, so Render and Seek do nothing then. Clone opens a second VideoTexture on
 * the same file and copies placement and scaling.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 指定した動画を表示するスクリーンコントロールです。
    /// </summary>
    class BackgroundMovieScreenControl : ScreenControl
    {
        protected Device device;
        /// <summary>
        /// The single open video for this control; null means no movie is loaded.
        /// </summary>
        protected VideoTexture video;
        protected bool enable;
        public string ImageFileName { get; set; }
        /// <summary>
        /// Last known client size in pixels, used by Move and GetScreenSize.
        /// </summary>
        public System.Drawing.Size ScreenSize;
        /// <summary>
        /// Video frame size, used only for its aspect ratio.
        /// </summary>
        public System.Drawing.Size ImageSize;
        public float RelatedSize;

        /// <summary>
        /// BackgroundImageScreenControl クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="screensize">このコントロールを配役する画面のサイズです。</param>
        public BackgroundMovieScreenControl(Device _device, System.Drawing.Size screensize)
            : base(0.5f, 0.5f, 1.0f, 0, 0, ScreenDock.None)
        {
            // 画面のどこにも固定しない
            position.X = 0.5f;
            position.Y = 0.5f;
            position.Z = 1.0f;
            device = _device;
            ControlType = ScreenControlType.None;
            Enable = true;
            ScreenSize = screensize;
            ImageSize = new System.Drawing.Size();
            RelatedSize = 1.0f;
        }

        /// <summary>
        /// このスクリーンコントロールを初期化します。
        /// </summary>
        public void Initialize()
        {
            // Resets to centred, full-width placement and recomputes the pixel size.
            position.X = 0.5f;
            position.Y = 0.5f;
            position.Z = 1.0f;
            RelatedSize = 1.0f;
            GetScreenSize(ScreenSize);
        }

        /// <summary>
        /// The copy opens its own VideoTexture from ImageFileName, so the two controls hold
        /// separate video resources that are disposed separately.
        /// </summary>
        public BackgroundMovieScreenControl Clone()
        {
            BackgroundMovieScreenControl c = new BackgroundMovieScreenControl(device, ScreenSize);
            c.SetMovieFile(null, ImageFileName);
            // Placement, the enable flag, image size and scaling are copied after the file is
            // opened, because opening sets ImageSize from the video.
            c.position = position;
            c.enable = enable;
            c.ImageSize = ImageSize;
            c.RelatedSize = RelatedSize;

            return c;
        }

        /// <summary>
        /// このコントロールの位置をずらします。
        /// </summary>
        /// <param name="x">横方向の移動量です。</param>
        /// <param name="y">縦方向の移動量です。</param>
        public void Move(int x, int y)
        {
            // A pixel delta becomes a screen fraction: 64 pixels on a 1280-wide screen adds 0.05.
            position.X += (float)x / (float)ScreenSize.Width;
            position.Y += (float)y / (float)ScreenSize.Height;
        }

        /// <summary>
        /// このコントロールの表示サイズを拡縮します。
        /// </summary>
        /// <param name="scale">相対拡縮量です。</param>
        public void AddScaling(float scale)
        {
            // Additive: 1.0 plus -0.25 gives 0.75 of the screen width.
            RelatedSize += scale;
            GetScreenSize(ScreenSize);
        }

        /// <summary>
        /// 表示する画像を指定した画像に変更し、指定した画像サイズを基準にサイズを取得します。
        /// </summary>
        public void SetMovieFile(System.Windows.Forms.Control control, string filename)
        {
            // Cleared first, then set again below even when filename is empty.
            ImageFileName = "";

            if(video != null)
            {
                // The old video is disposed before any new one is made, so each control holds at
                // most one open VideoTexture.
                video.Dispose();
                video = null;
            }

            ImageFileName = filename;
            // A null or empty name leaves no video open, so Enable reads false afterwards.
            if(!string.IsNullOrEmpty(filename))
            {
                video = new VideoTexture();
                video.OpenMovieFile(device, ImageFileName);

                // The video's frame dimensions become the aspect source for sizing.
                ImageSize = new System.Drawing.Size(video.Width, video.Height);
                GetScreenSize(ScreenSize);
            }
        }

        /// <summary>
        /// 背景画像をスプライトに描画します。
        /// </summary>
        /// <param name="sprite">画像の描画に使用するスプライトです。</param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            if (this.Enable)
            {
                // Same centring maths as the image background: fractions times the screen size,
                // minus half the sprite size, drawn one pixel larger.
                sprite.Draw(video.Texture,
                    (int)(ScreenSize.Width * (position.X - (1.0f / size.Width)) - size.Width / 2),
                    (int)(ScreenSize.Height * (position.Y - (1.0f / size.Height)) - size.Height / 2),
                    (int)size.Width + 1, (int)size.Height + 1,
                    1.0f, BackColor);
            }
        }

        public void Seek(double current)
        {
            // Skipped when no video is open. The value passed is current / FPS * 10,000,000
            // converted to long: current 45 at FPS 30 gives 15,000,000.
            if(Enable)
                video.UpdateTexture((long)(current * 10000000 / SystemController.FPS));
        }

        /// <summary>
        /// クライアントサイズを変更した時にサイズをそれに合わせて変更します。
        /// </summary>
        /// <param name="screensize">新しいクライアントサイズです。</param>
        public override void ScreenSizeChanged(System.Drawing.Size screensize)
        {
            // Stored first so that later moves and scaling use the new size.
            ScreenSize = screensize;
            GetScreenSize(screensize);
        }

        protected static Color4 BackColor = new Color4(System.Drawing.Color.White);
        protected void GetScreenSize(System.Drawing.Size screensize)
        {
            // Screen 1280, RelatedSize 0.5 and a 1920 x 1080 video give 640 x 360.
            this.size.Width = (int)(screensize.Width * RelatedSize);
            this.size.Height = (int)((float)this.size.Width * (float)this.ImageSize.Height / (float)this.ImageSize.Width);
        }
        /// <summary>
        /// True only when requested and a video is open; Render and Seek both depend on this check.
        /// </summary>
        public bool Enable { get { return enable && video != null; } set { enable = value; } }
        /// <summary>
        /// Reads video.Texture directly, so it throws when no video is open.
        /// </summary>
        public Texture Texture { get {return video.Texture; } }
        public bool Opened { get { return video != null; } }
        public Vector3 Position { get { return this.position; } set { this.position = value; } }
        public float Scaling { get { return RelatedSize; } set { RelatedSize = value; GetScreenSize(ScreenSize); } }
        public override void OnMouseEnter(System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void OnMouseLeft(System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Disposes the video but leaves the reference set.
        /// </summary>
        public override void Dispose()
        {
            if(video != null)
                video.Dispose();
        }
    }
}
