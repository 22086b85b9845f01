/*
 * Keeps a rolling history of up to MaxCount 3D positions (30 by default), each marked as on a
 * keyframe or not, and draws it as a red line strip with point markers on top. AddPoints appends
 * and drops the oldest entry once the limit is passed; changing MaxCount trims the oldest entries
 * and recreates the vertex buffer at the new capacity. Render copies every stored point into that
 * buffer on each call, draws with lighting and depth testing off, then sets cull, alpha, fill and
 * depth states again. LookAtMatrix is a separate static helper that builds an orientation matrix
 * from a viewing direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.Runtime.InteropServices;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// 軌跡情報の位置
    /// </summary>
    struct LocusPoint
    {
        /// <summary>
        /// 座標
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// キーフレーム上か
        /// </summary>
        public bool IsKeyFrame;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_position">位置</param>
        /// <param name="_isKeyFrame">キーフレームか</param>
        public LocusPoint(Vector3 _position, bool _isKeyFrame)
        {
            this.Position = _position;
            this.IsKeyFrame = _isKeyFrame;
        }
    }

    /// <summary>
    /// 軌跡情報
    /// </summary>
    class Locus
    {
        Device device;
        Light light;
        Material keyframeMaterial;
        Material positionMaterial;
        Material lineMaterial;

        VertexBuffer vb;

        List<LocusPoint> positions;

        /// <summary>
        /// 最高軌跡保存数
        /// </summary>
        int maxcount;
        /// <summary>
        /// 最高軌跡保存数
        /// </summary>
        public int MaxCount
        {
            get { return maxcount; }
            set { this.SetMaxCount(value); }
        }

        public float PointSize { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_device">描画デバイス</param>
        public Locus(Device _device)
        {
            device = _device;

            light = new Light();
            light.Type = LightType.Directional;
            light.Diffuse = new Color4(Color.White);
            light.Ambient = new Color4(Color.GhostWhite);
            light.Direction = new Vector3(0, -1f, 0);
            // The light is device-wide state at index 0, so it applies to anything else drawn with
            // this device.
            device.SetLight(0, light);
            device.EnableLight(0, true);

            // Material is a struct, so its fields are set directly without constructing it.
            keyframeMaterial.Diffuse = new Color4(Color.Pink);
            positionMaterial.Diffuse = new Color4(Color.LightBlue);
            lineMaterial.Diffuse = new Color4(Color.GhostWhite);

            positions = new List<LocusPoint>();
            // Set only after positions exists, because SetMaxCount reads positions.Count and
            // allocates the buffer.
            MaxCount = 30;
        }

        /// <summary>
        /// 保存する軌跡情報の最大数を設定する
        /// </summary>
        /// <param name="count">保存数</param>
        private void SetMaxCount(int count)
        {
            // Zero or negative counts are ignored, and the previous limit and buffer stay.
            if (count > 0)
            {
                // maxcount is updated first so the buffer below is sized by the new value; e.g.
                // with 50 stored points and count 30, the 20 oldest are removed.
                this.maxcount = count;
                //設定された数より多い古い軌跡を削除する
                if (positions.Count > count)
                    positions.RemoveRange(0, positions.Count - count);
                //頂点配列を破棄していなければ
                if (vb != null && !vb.Disposed) vb.Dispose();
                //頂点バッファを作成(大きさは最大軌跡保存数分)
                vb = new VertexBuffer(device, MaxCount * Marshal.SizeOf(typeof(ColoredVertex)),
                    Usage.None, VertexFormat.None, Pool.Managed);
            }
        }

        /// <summary>
        /// 軌跡情報をすべて削除する
        /// </summary>
        public void ClearPoints()
        {
            positions.Clear();
        }

        /// <summary>
        /// 軌跡情報を1個追加する
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="isKeyFrame">キーフレームか</param>
        public void AddPoints(Vector3 position, bool isKeyFrame)
        {
            // Each call adds one point, so removing a single oldest entry is enough to keep the
            // count at MaxCount.
            positions.Add(new LocusPoint(position, isKeyFrame));

            //設定されている数より多かったら
            if (positions.Count > MaxCount)
                //一番古い軌跡を削除する
                positions.RemoveAt(0);
        }

        /// <summary>
        /// 軌跡を描画する
        /// </summary>
        /// <param name="renderpanel">描画パネル</param>
        public void Render(RenderPanel renderpanel)
        {

            // Nothing is locked or drawn when the list is empty.
            if (positions.Count > 0)
            {
                // Offset and size 0 lock the whole buffer; points are written from its start,
                // oldest first.
                using (DataStream ds = vb.Lock(0, 0, LockFlags.None))
                {
                    for (int i = 0; i < positions.Count; i++)
                        ds.Write(new ColoredVertex(positions[i].Position, Color.Red.ToArgb()));
                    vb.Unlock();
                }

                //描画変換をセット
                device.SetTransform(TransformState.View, renderpanel.camera.View);
                device.SetTransform(TransformState.Projection, renderpanel.camera.Projection);
                device.SetTransform(TransformState.World, Matrix.Identity);

                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                // With lighting off, vertices take the red diffuse color written into them.
                device.SetRenderState(RenderState.Lighting, false);

                //まず線を描く
                device.SetRenderState(RenderState.FillMode, FillMode.Wireframe);
                device.SetRenderState(RenderState.CullMode, Cull.None);
                // Depth testing is off, so the trail stays visible in front of the scene.
                device.SetRenderState(RenderState.ZEnable, false);
                device.SetStreamSource(0, vb, 0, Marshal.SizeOf(typeof(ColoredVertex)));
                // Position plus diffuse color per vertex, matching the ColoredVertex values
                // written above.
                device.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
                // A strip of n points has n − 1 segments; e.g. 5 points draw 4 lines.
                device.DrawPrimitives(PrimitiveType.LineStrip, 0, positions.Count - 1);

                //その上に点を描く
                device.SetRenderState(RenderState.FillMode, FillMode.Point);
                device.SetRenderState(RenderState.PointSize, PointSize);
                device.SetRenderState(RenderState.CullMode, Cull.None);
                // Same buffer again, one point per stored position, drawn over the lines at
                // PointSize.
                device.DrawPrimitives(PrimitiveType.PointList, 0, positions.Count);

                // Culling, alpha blending, solid fill and depth testing are set to these values
                // for later drawing.
                device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.FillMode, FillMode.Solid);
                device.SetRenderState(RenderState.ZEnable, true);
            }
        }

        /// <summary>
        /// 後片付け
        /// </summary>
        public void Dispose()
        {
            if (vb != null && !vb.Disposed) vb.Dispose();
        }


        /// <summary>
        /// Creates a left-handed, look-at matrix.
        /// </summary>
        /// <param name="position">The position of the viewer's eye.</param>
        /// <param name="lookat">The camera look-at target.</param>
        /// <param name="up">The camera's up vector.</param>
        /// <returns>A left-handed, look-at matrix.</returns>
        internal static Matrix LookAtMatrix(Vector3 position, Vector3 lookat, Vector3 up)
        {
            Matrix result;
            Vector3 xaxis, yaxis;

            // Forward axis points from the eye to the target; x is perpendicular to up and
            // forward, and y is rebuilt from them so all three axes are orthogonal.
            Vector3 zaxis = Vector3.Normalize(lookat - position);
            yaxis = Vector3.Normalize(up);
            xaxis = Vector3.Normalize(Vector3.Cross(yaxis, zaxis));

            // A zero x axis means up was parallel to the viewing direction, so fixed x and y axes
            // are used while z keeps the viewing direction.
            if (xaxis == Vector3.Zero)
            {
                xaxis = new Vector3(0, 0, -1);
                yaxis = new Vector3(1, 0, 0);
            }
            else
            {
                yaxis = Vector3.Normalize(Vector3.Cross(zaxis, xaxis));
            }

            // Axes are stored as rows with no translation, so the result only rotates; e.g.
            // looking from the origin along +z with up +y gives x (1,0,0), y (0,1,0), z (0,0,1),
            // the identity.
            result.M11 = xaxis.X;
            result.M12 = xaxis.Y;
            result.M13 = xaxis.Z;
            result.M14 = 0.0f;
            result.M21 = yaxis.X;
            result.M22 = yaxis.Y;
            result.M23 = yaxis.Z;
            result.M24 = 0.0f;
            result.M31 = zaxis.X;
            result.M32 = zaxis.Y;
            result.M33 = zaxis.Z;
            result.M34 = 0.0f;
            result.M41 = 0; result.M42 = 0; result.M43 = 0; result.M44 = 1;

            return result;
        }
    }
}
