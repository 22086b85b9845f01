using System;
using System.Drawing;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Surface holder for the VMR9 renderer: a render-target texture that video frames are
    /// copied into. The texture is rounded up to powers of two, so VideoSize can be smaller than
    /// TextureSize.
    /// </summary>
    class Allocator : IDisposable
    {
        public Texture Texture { get; private set; }
        public Size TextureSize { get; private set; }
        public Size VideoSize { get; private set; }

        public Allocator(Device device, Size videoSize)
        {
            VideoSize = videoSize;
            TextureSize = new Size(PowerOfTwo(videoSize.Width), PowerOfTwo(videoSize.Height));
            Texture = new Texture(device, TextureSize.Width, TextureSize.Height, 1, Usage.RenderTarget, Format.X8R8G8B8, Pool.Default);
        }

        private static int PowerOfTwo(int n)
        {
            int p = 1;
            while (p < n) p <<= 1;
            return p;
        }

        public void Dispose()
        {
            if (Texture != null && !Texture.Disposed)
            {
                Texture.Dispose();
            }
            Texture = null;
        }
    }
}
