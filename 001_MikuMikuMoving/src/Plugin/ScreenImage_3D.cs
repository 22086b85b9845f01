/*
 * Wraps a plugin's 3D screen image. It loads the image's texture, keeps a ScreenImage3DBuffer quad
 * sized to the image, and listens to the image's ImageChanged and SizeChanged events so the
 * texture and geometry are rebuilt when the image changes. ScreenObjectCollection assigns
 * Transform each frame before calling Draw, and uses Contains for ray picking.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving.Plugin
{
    class ScreenImage_3D : IDisposable
    {
        public PluginProxy Parent;
        public Device Device;
        public MikuMikuPlugin.ScreenImage_3D Image;
        public Texture texture;
        public System.Drawing.Size texSize;
        public Vector2 UVsize;
        public Vector3 Initial;
        /// <summary>
        /// Written by ScreenObjectCollection.Render3D on every render pass; Contains uses whatever
        /// value was set last.
        /// </summary>
        public Matrix Transform;
        public ScreenImage3DBuffer iBuffer;

        public ScreenImage_3D(PluginProxy parent, Device device, MikuMikuPlugin.ScreenImage_3D image)
        {
            Parent = parent;
            Device = device;
            Image = image;
            Image.ImageChanged += new EventHandler(Image_ImageChanged);
            Image.SizeChanged += new EventHandler(Image_SizeChanged);
            // Left null here so that the first UpdateSize, reached through UpdateImage, creates
            // the buffer.
            iBuffer = null;
            UpdateImage();
        }

        void Image_SizeChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        void Image_ImageChanged(object sender, EventArgs e)
        {
            UpdateImage();
        }

        /// <summary>
        /// Disposes the old texture before loading the new one, then recomputes sizes, because the
        /// new texture's dimensions may differ.
        /// </summary>
        public void UpdateImage()
        {
            if (texture != null && !texture.Disposed)
            {
                texture.Dispose();
            }
            texture = ScreenControl.LoadTexture(Device, Image.Image);
            UpdateSize();
        }
        public void UpdateSize()
        {
            using (Surface	surface = texture.GetSurfaceLevel(0))
            {
                texSize = new System.Drawing.Size(surface.Description.Width, surface.Description.Height);
            }
            // The fraction of the texture the image fills. For example, a 300x200 image in a
            // 512x256 texture gives (0.5859375, 0.78125).
            UVsize = new Vector2((float)Image.ImageSize.Width / (float)texSize.Width, (float)Image.ImageSize.Height / (float)texSize.Height);
            // The buffer is created once and afterwards only has its vertices rewritten.
            if (iBuffer == null)
            {
                iBuffer = new ScreenImage3DBuffer(Device, CommonAPI.ConvertTo(Image.Size), UVsize);
            }
            else
            {
                iBuffer.SetSize(CommonAPI.ConvertTo(Image.Size), UVsize);
            }

            Initial = new Vector3(Image.Size.X / 2.0f, Image.Size.Y / 2.0f, 0.0f);
        }

        public void Draw(RenderPanel renderpanel)
        {
            iBuffer.Draw(renderpanel, this);
        }

        public bool Contains(RenderPanel renderpanel, Ray ray, out float dist)
        {
            // Moves the ray into the quad's local space. The position goes through the full
            // inverse transform. The direction uses only the inverse's rotation, so translation
            // does not shift it, and is then renormalised. Because Render3D builds Transform from
            // a rotation and a translation only, the returned distance is in world units.
            Matrix inv_trans = Matrix.Invert(Transform);
            Matrix inv_rot = Matrix.RotationQuaternion(Quaternion.RotationMatrix(inv_trans));
            Vector3 dir = Vector3.Normalize(Vector3.TransformCoordinate(ray.Direction, inv_rot));
            Vector3 pos = Vector3.TransformCoordinate(ray.Position, inv_trans);
            ray = new Ray(pos, dir);
            return iBuffer.mesh.Intersects(ray, out dist);
        }



        /// <summary>
        /// Releases the texture and quad, and nulls iBuffer so a second Dispose skips the buffer.
        /// </summary>
        public void Dispose()
        {
            if (texture != null && !texture.Disposed)
            {
                texture.Dispose();
            }
            if (iBuffer != null)
            {
                iBuffer.Dispose();
            }
            iBuffer = null;
        }

        public override bool Equals(object obj)
        {
            return (obj as ScreenImage_3D).Image.Equals(Image);
        }
    }
}
