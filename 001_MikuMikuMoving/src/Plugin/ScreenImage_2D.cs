/*
 * Pairs a plugin's 2D screen image with the Direct3D texture loaded from it. It also records the
 * texture's actual size and an offset that ScreenObjectCollection.Render2D uses when composing the
 * sprite transform.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving.Plugin
{
    class ScreenImage_2D : IDisposable
    {
        public PluginProxy Parent;
        public MikuMikuPlugin.ScreenImage_2D Image;
        public Texture texture;
        public System.Drawing.Size texSize;
        public Vector3 Initial;

        public ScreenImage_2D(PluginProxy parent, Device device, MikuMikuPlugin.ScreenImage_2D image)
        {
            Parent = parent;
            Image = image;
            texture = ScreenControl.LoadTexture(device, image.Image);
            using (Surface surface = texture.GetSurfaceLevel(0))
            {
                texSize = new System.Drawing.Size(surface.Description.Width, surface.Description.Height);
            }

            // Half the difference between the loaded texture size and the image size. For example,
            // a 256x128 texture holding a 200x100 image gives (28, 14).
            Initial = new Vector3((texSize.Width - Image.Size.Width) / 2.0f, (texSize.Height - Image.Size.Height) / 2.0f, 0.0f);
        }

        public bool VisibleWhenPlaying { get { return Image.VisibleWhenPlaying; } }

        /// <summary>
        /// Hit testing is delegated to the plugin image, and dist is always 0. In
        /// GetMouseTargetObject, any later candidate therefore needs a distance below 0 to replace
        /// the first 2D image hit.
        /// </summary>
        public bool Contains(System.Drawing.Point point, out float dist)
        {
            dist = 0;
            return Image.Contains(point);
        }

        public void Dispose()
        {
            if (texture != null && !texture.Disposed)
            {
                texture.Dispose();
            }
        }

        public override bool Equals(object obj)
        {
            return (obj as ScreenImage_2D).Image.Equals(Image);
        }
    }
}
