/*
 * Shows one image as a background sprite on the render panel. The sprite is stretched to a
 * fraction of the screen width, and its height follows the image's aspect ratio. Position is kept
 * as fractions of the screen, with 0.5, 0.5 as the centre, so Move turns pixel deltas into
 * fractions. Size is kept in pixels, and GetScreenSize recomputes it whenever the screen size, the
 * scaling or the image changes. SetImage loads a Direct3D texture, and RemoveImage or Dispose
 * releases it. Enable reads false while no texture is loaded, so Render draws nothing until an
 * image has been set.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 指定した画像を表示するスクリーンコントロールです。
    /// </summary>
    class BackgroundImageScreenControl : ScreenControl
    {
        protected Device device;
        protected Texture imageTexture;
        /// <summary>
        /// Holds only the requested on/off state; the Enable property also requires a loaded
        /// texture before it reports true.
        /// </summary>
        protected bool enable;
        public string ImageFileName { get; set; }
        /// <summary>
        /// Last known client size in pixels; Move divides by it and GetScreenSize scales from it.
        /// </summary>
        public System.Drawing.Size ScreenSize;
        /// <summary>
        /// Pixel size of the loaded image, used only for its aspect ratio.
        /// </summary>
        public System.Drawing.Size ImageSize;
        /// <summary>
        /// Displayed width as a multiple of the screen width; 1.0 fills the whole width.
        /// </summary>
        public float RelatedSize;

        /// <summary>
        /// BackgroundImageScreenControl クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="screensize">このコントロールを配役する画面のサイズです。</param>
        public BackgroundImageScreenControl(Device _device, System.Drawing.Size screensize)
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
            // Stays 0 x 0 until SetImage reads a real image size.
            ImageSize = new System.Drawing.Size();
            RelatedSize = 1.0f;
            ImageFileName = "";
        }

        /// <summary>
        /// このスクリーンコントロールを初期化します。
        /// </summary>
        public void Initialize()
        {
            // Returns the control to centred, full-width placement and rebuilds the pixel size
            // from that scaling.
            position.X = 0.5f;
            position.Y = 0.5f;
            position.Z = 1.0f;
            RelatedSize = 1.0f;
            GetScreenSize(ScreenSize);
        }

        /// <summary>
        /// このコントロールの位置をずらします。
        /// </summary>
        /// <param name="x">横方向の移動量です。</param>
        /// <param name="y">縦方向の移動量です。</param>
        public void Move(int x, int y)
        {
            // A pixel delta becomes a fraction of the screen: a 64-pixel drag on a 1280-wide
            // screen adds 0.05 to X.
            position.X += (float)x / (float)ScreenSize.Width;
            position.Y += (float)y / (float)ScreenSize.Height;
        }

        /// <summary>
        /// このコントロールの表示サイズを拡縮します。
        /// </summary>
        /// <param name="scale">相対拡縮量です。</param>
        public void AddScaling(float scale)
        {
            // The amount is added, not multiplied: 1.0 plus 0.1 gives 1.1 times the screen width.
            RelatedSize += scale;
            GetScreenSize(ScreenSize);
        }

        /// <summary>
        /// 表示する画像を指定した画像に変更し、指定した画像サイズを基準にサイズを取得します。
        /// </summary>
        /// <param name="image">設定したい画像です。</param>
        public void SetImage(System.Drawing.Image image, string filename)
        {
            // The old texture is released and the name cleared before the new file name is stored.
            RemoveImage();
            ImageFileName = filename;
            // With a null image no texture is created, yet ImageFileName still holds filename.
            if (image != null)
            {
                size = image.Size;
                // The texture is read from filename, while the image object only supplies the
                // size.
                imageTexture = Texture.FromFile(device, filename, -1, -1,
                    RenderPanel.MipMap, Usage.None, Format.Unknown, Pool.Managed, Filter.Default, Filter.Default, 0x00000000);
                ImageSize = new System.Drawing.Size(image.Width, image.Height);

                GetScreenSize(ScreenSize);
                // The caller's image is disposed here, so it must not be used after this call.
                image.Dispose();
            }
        }

        /// <summary>
        /// 現在表示しているイメージファイルを開放します。
        /// </summary>
        public void RemoveImage()
        {
            if (imageTexture != null && !imageTexture.Disposed)
                imageTexture.Dispose();
            imageTexture = null;
            ImageFileName = "";
        }

        /// <summary>
        /// 背景画像をスプライトに描画します。
        /// </summary>
        /// <param name="sprite">画像の描画に使用するスプライトです。</param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            if (this.Enable)
            {
                // Fractions are scaled to pixels and the sprite is centred by subtracting half its
                // size, drawn one pixel larger each way. Example: X 0.5, screen 1280, width 640
                // gives 1280 * (0.5 - 1/640) - 320 = 318.
                sprite.Draw(imageTexture,
                    (int)(ScreenSize.Width * (position.X - (1.0f / size.Width)) - size.Width/2),
                    (int)(ScreenSize.Height * (position.Y - (1.0f / size.Height)) - size.Height/2),
                    (int)size.Width+1, (int)size.Height+1,
                    1.0f, BackColor);
            }
        }

        /// <summary>
        /// クライアントサイズを変更した時にサイズをそれに合わせて変更します。
        /// </summary>
        /// <param name="screensize">新しいクライアントサイズです。</param>
        public override void ScreenSizeChanged(System.Drawing.Size screensize)
        {
            // Stored first so that later Move and AddScaling calls use the new size too.
            ScreenSize = screensize;
            GetScreenSize(screensize);
        }

        protected static Color4 BackColor = new Color4(System.Drawing.Color.White);
        protected void GetScreenSize(System.Drawing.Size screensize)
        {
            // Width follows the screen and height keeps the image aspect: screen 1280, RelatedSize
            // 0.5 and a 1920 x 1080 image give 640 x 360.
            this.size.Width = (int)(screensize.Width * RelatedSize);
            this.size.Height = (int)((float)this.size.Width * (float)this.ImageSize.Height / (float)this.ImageSize.Width);
        }
        /// <summary>
        /// True only when requested and a texture exists; this is what keeps Render from drawing
        /// without an image.
        /// </summary>
        public bool Enable { get { return enable && imageTexture != null; } set { enable = value; } }
        public bool Opened { get { return imageTexture != null; } }
        public Texture Texture { get { return imageTexture; } }
        public Vector3 Position { get { return this.position; } set { this.position = value; } }
        /// <summary>
        /// Setting the scale recomputes the pixel size at once.
        /// </summary>
        public float Scaling { get { return RelatedSize; } set { RelatedSize = value; GetScreenSize(ScreenSize); } }
        public override void OnMouseEnter(System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void OnMouseLeft(System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Releases the texture if it is still live; unlike RemoveImage, it leaves the reference
        /// and the file name in place.
        /// </summary>
        public override void Dispose()
        {
            if (imageTexture != null && !imageTexture.Disposed)
                imageTexture.Dispose();
        }
    }
}
