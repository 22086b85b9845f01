using System;
using System.Drawing;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 2D overlay drawer for the render panel and its screen controls. Quads are written as
    /// pre-transformed (screen pixel) vertices into one dynamic vertex buffer, appended with
    /// NoOverwrite and restarted with Discard when full, and each quad is drawn at once, so render
    /// states a caller changes between two Draw calls apply to the next quad. The texture is
    /// multiplied by the colour, alpha included.
    /// </summary>
    class cylelorSprite : IDisposable
    {
        [StructLayout(LayoutKind.Sequential)]
        struct SpriteVertex
        {
            public Vector4 Position;
            public int Color;
            public Vector2 Texture;

            public SpriteVertex(float x, float y, float z, int color, float u, float v)
            {
                // Half-pixel shift maps texel centres onto pixel centres.
                Position = new Vector4(x - 0.5f, y - 0.5f, z, 1f);
                Color = color;
                Texture = new Vector2(u, v);
            }
        }

        const VertexFormat SpriteFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
        const int MaxQuads = 256;
        static readonly int VertexSize = Marshal.SizeOf(typeof(SpriteVertex));

        private Device device;
        private VertexBuffer vb;
        private int nextQuad;
        private Size windowSize;

        public cylelorSprite(Device _device, Size size)
        {
            device = _device;
            windowSize = size;
            CreateBuffer();
        }

        private void CreateBuffer()
        {
            vb = new VertexBuffer(device, VertexSize * 4 * MaxQuads, Usage.Dynamic | Usage.WriteOnly, SpriteFormat, Pool.Default);
            nextQuad = 0;
        }

        public void Begin()
        {
            device.SetRenderState(RenderState.AlphaBlendEnable, true);
            device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
            device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
            device.SetRenderState(RenderState.CullMode, Cull.None);
            device.SetRenderState(RenderState.Lighting, false);
            device.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate);
            device.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate);
        }

        /// <summary>
        /// Begin, plus an alpha test that drops fully transparent texels so they leave the depth
        /// buffer untouched.
        /// </summary>
        public void BeginWithAlphaTest()
        {
            Begin();
            device.SetRenderState(RenderState.AlphaTestEnable, true);
            device.SetRenderState(RenderState.AlphaRef, 0);
            device.SetRenderState(RenderState.AlphaFunc, Compare.Greater);
        }

        public void End()
        {
            device.SetTexture(0, null);
            device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
        }

        /// <summary>
        /// Draws tex over the pixel rectangle (x, y, w, h) at depth z.
        /// </summary>
        public void Draw(Texture tex, float x, float y, float w, float h, float z, Color4 color)
        {
            DrawQuad(tex, new Vector3[] {
                new Vector3(x, y, z), new Vector3(x + w, y, z), new Vector3(x, y + h, z), new Vector3(x + w, y + h, z)
            }, color);
        }

        /// <summary>
        /// Draws tex over the pixel rectangle (x, y, w, h), transformed by matrix first. The matrix
        /// works in coordinates centred on the rectangle with Y up, so Matrix.RotationZ turns it
        /// about its centre.
        /// </summary>
        public void Draw(Texture tex, float x, float y, float w, float h, Color4 color, Matrix matrix)
        {
            float cx = x + w / 2f;
            float cy = y + h / 2f;
            Vector3[] corners = new Vector3[] {
                new Vector3(-w / 2f, h / 2f, 0), new Vector3(w / 2f, h / 2f, 0), new Vector3(-w / 2f, -h / 2f, 0), new Vector3(w / 2f, -h / 2f, 0)
            };
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = Vector3.TransformCoordinate(corners[i], matrix);
                corners[i] = new Vector3(cx + p.X, cy - p.Y, 0);
            }
            DrawQuad(tex, corners, color);
        }

        /// <summary>
        /// corners are top-left, top-right, bottom-left, bottom-right in screen pixels.
        /// </summary>
        private void DrawQuad(Texture tex, Vector3[] corners, Color4 color)
        {
            if (tex == null || tex.Disposed || vb == null) return;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector3 c in corners)
            {
                minX = Math.Min(minX, c.X); maxX = Math.Max(maxX, c.X);
                minY = Math.Min(minY, c.Y); maxY = Math.Max(maxY, c.Y);
            }
            if (maxX < 0 || maxY < 0 || minX > windowSize.Width || minY > windowSize.Height) return;

            int argb = (ToByte(color.Alpha) << 24) | (ToByte(color.Red) << 16) | (ToByte(color.Green) << 8) | ToByte(color.Blue);
            LockFlags flags = LockFlags.NoOverwrite;
            if (nextQuad >= MaxQuads)
            {
                nextQuad = 0;
                flags = LockFlags.Discard;
            }
            int offset = nextQuad * 4 * VertexSize;
            using (DataStream s = vb.Lock(offset, 4 * VertexSize, flags))
            {
                s.WriteRange(new SpriteVertex[] {
                    new SpriteVertex(corners[0].X, corners[0].Y, corners[0].Z, argb, 0, 0),
                    new SpriteVertex(corners[1].X, corners[1].Y, corners[1].Z, argb, 1, 0),
                    new SpriteVertex(corners[2].X, corners[2].Y, corners[2].Z, argb, 0, 1),
                    new SpriteVertex(corners[3].X, corners[3].Y, corners[3].Z, argb, 1, 1)
                });
            }
            vb.Unlock();

            device.SetTexture(0, tex);
            device.SetStreamSource(0, vb, 0, VertexSize);
            device.VertexFormat = SpriteFormat;
            device.DrawPrimitives(PrimitiveType.TriangleStrip, nextQuad * 4, 2);
            nextQuad++;
        }

        private static int ToByte(float v)
        {
            return (int)(Math.Max(0f, Math.Min(1f, v)) * 255f + 0.5f);
        }

        public void OnWindowSizeChanged(Size size)
        {
            windowSize = size;
        }

        /// <summary>
        /// The buffer lives in the default pool, so it is released before a device reset and
        /// made again afterwards.
        /// </summary>
        public void OnLostDevice()
        {
            if (vb != null)
            {
                vb.Dispose();
                vb = null;
            }
        }

        public void OnResetDevice()
        {
            if (vb == null)
            {
                CreateBuffer();
            }
        }

        public void Dispose()
        {
            OnLostDevice();
        }
    }
}
