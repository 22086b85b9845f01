/*
 * Screen control that shows one fixed image: the constructor encodes the Image to bytes with
 * ImageConverter and loads them into a Direct3D texture, Render draws that texture at the
 * control's position and size, and the cursor shows a hand while the mouse is over it.
 */
using System.Windows.Forms;
using SlimDX.Direct3D9;
using SlimDX;
using System.Drawing;

namespace MikuMikuMoving
{
    class ImageScreenControl : ScreenControl
    {
        protected static Color4 BackColor = new Color4(Color.White);
        protected Texture imageTexture;

        public ImageScreenControl(Device device, Image image, float x, float y, float z, int width, int height, ScreenDock dock)
            : base(x, y, z, width, height, dock)
        {
            this.ControlType = ScreenControlType.None;

            ImageConverter imgcv = new ImageConverter();
            // ImageConverter yields the image's encoded bytes, which Texture.FromMemory decodes
            // into a texture on the given device.
            this.imageTexture = Texture.FromMemory(device, (byte[])imgcv.ConvertTo(image, typeof(byte[])));
        }

        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            sprite.Draw(imageTexture, (int)position.X, (int)position.Y, (int)size.Width, (int)size.Height, 0f, BackColor);
        }

        public override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            Cursor.Current = Cursors.Hand;
        }

        public override void OnMouseLeft(MouseEventArgs e)
        {
            base.OnMouseLeft(e);

            Cursor.Current = Cursors.Default;
        }

        public override void Dispose()
        {
            //テクスチャが破棄されていなかったら
            if (imageTexture != null && !imageTexture.Disposed)
            {
                // The Disposed check lets Dispose be called more than once.
                imageTexture.Dispose();
            }
        }
    }
}
