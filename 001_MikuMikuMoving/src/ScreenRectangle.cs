/*
 * Owns a four-vertex managed vertex buffer holding a full-screen quad in clip space, with
 * positions from -1 to 1 and texture coordinates from 0 to 1, and draws it as a two-triangle
 * strip. The constructor fills the buffer, and ChangeScreenSize rewrites it with the left and top
 * edges pushed out by one pixel for the given size and the UVs on those edges shifted negative by
 * one texel. Draw sets the stream source and vertex format on every call, so it does not depend on
 * earlier device state. Dispose releases the buffer.
 */
using SlimDX;
using SlimDX.Direct3D9;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    // 矩形作成クラス
    // ほぼScreen展開専用
    class ScreenRectangle
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_device"></param>
        public ScreenRectangle(Device _device)
        {
            this.Device = _device;
            // Pool.Managed keeps the buffer's contents across device resets, so it is created only
            // once, here.
            this.vb = new VertexBuffer(
                this.Device,
                Marshal.SizeOf(typeof(TexturedVertex)) * 4, // 四点ぶん割り当て
                Usage.None,
                VertexFormat.Position | VertexFormat.Texture1,
                Pool.Managed
                );
            using (var s = this.vb.Lock(0, Marshal.SizeOf(typeof(TexturedVertex)) * 4, LockFlags.None))
            {
                // The order top-left, top-right, bottom-left, bottom-right is what a triangle
                // strip of two triangles needs to cover the quad.
                s.WriteRange(new TexturedVertex[] {
                    new TexturedVertex(new Vector3(-1.0f, 1.0f, 0), new Vector2(0, 0)),
                    new TexturedVertex(new Vector3(1.0f, 1.0f, 0), new Vector2(1, 0)),
                    new TexturedVertex(new Vector3(-1.0f, -1.0f, 0), new Vector2(0, 1.0f)),
                    new TexturedVertex(new Vector3(1.0f, -1.0f, 0), new Vector2(1, 1.0f))
                });
            }
            this.vb.Unlock();
        }

        /// <summary>
        /// 矩形を描画
        /// </summary>
        public void Draw()
        {
            this.Device.SetStreamSource(0, vb, 0, Marshal.SizeOf(typeof(TexturedVertex)));
            this.Device.VertexFormat = VertexFormat.Position | VertexFormat.Texture1;
            this.Device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2); // 三角２つ
        }

        public void ChangeScreenSize(int width, int height)
        {
            // Clip space spans 2 units, so one pixel is 2/size; e.g. width 800 gives plusX 0.0025
            // and uvplusX 1/800 = 0.00125.
            float plusX = 2.0f / (float)width;         // 広げる分
            float plusY = 2.0f / (float)height;

            float uvplusX = 1.0f / (float)width;
            float uvplusY = 1.0f / (float)height;

            // よくわからぬ現象。UVが若干ずれるっぽいので（ブラウン色確認
            // ため、negativeとして-側のUVは減らしておく。
            // rgbsumのPSが悪い可能性もあり。
            using (var s = this.vb.Lock(0, Marshal.SizeOf(typeof(TexturedVertex)) * 4, LockFlags.None))
            {
                TexturedVertex[] v = {
                    new TexturedVertex(new Vector3(-1.0f - plusX, 1.0f + plusY, 0), new Vector2(-uvplusX, -uvplusY)),
                    new TexturedVertex(new Vector3(1.0f, 1.0f + plusY, 0), new Vector2(1, -uvplusY)),
                    new TexturedVertex(new Vector3(-1.0f - plusX, -1.0f, 0), new Vector2(-uvplusX, 1.0f)),
                    new TexturedVertex(new Vector3(1.0f, -1.0f, 0), new Vector2(1, 1.0f))
                };
                s.WriteRange<TexturedVertex>(v);
            }
            this.vb.Unlock();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            this.vb.Dispose();
        }

        private Device Device;
        private VertexBuffer vb;
    }
}
