/*
 * Collects Bullet's debug lines into a list and copies them into a reusable managed vertex buffer.
 * They are then drawn as one line list. DrawDebugWorld clears the list before asking the world to
 * draw, so any line added outside that call is discarded.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using BulletSharp;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Rigid-body view: Bullet reports its debug lines through DrawLine while DrawDebugWorld runs,
    /// and they are drawn as one line list in world space with the view and projection the
    /// caller has set.
    /// </summary>
    class PhysicsDebugDraw : DebugDraw
    {
        private Device device;
        private VertexBuffer vb;
        /// <summary>
        /// Holds the number of vertices, not bytes, that the current buffer can take.
        /// </summary>
        private int vbCapacity;
        private List<ColoredVertex> lines = new List<ColoredVertex>();

        public PhysicsDebugDraw(Device _device)
        {
            device = _device;
        }

        public override DebugDrawModes DebugMode { get; set; }

        public override void DrawLine(ref Vector3 from, ref Vector3 to, Color color)
        {
            // Each line adds two vertices with the same colour, so the list length stays even and
            // the primitive count is half of it.
            int argb = color.ToArgb();
            lines.Add(new ColoredVertex(from, argb));
            lines.Add(new ColoredVertex(to, argb));
        }

        public override void Draw3dText(ref Vector3 location, string textString)
        {
        }

        public override void ReportErrorWarning(string warningString)
        {
            System.Diagnostics.Debug.WriteLine(warningString);
        }

        public void DrawDebugWorld(DynamicsWorld world)
        {
            lines.Clear();
            world.DebugDrawWorld();
            // Fewer than two vertices means there is no complete line, so nothing is drawn and
            // device state is left untouched.
            if (lines.Count < 2) return;

            int stride = Marshal.SizeOf(typeof(ColoredVertex));
            if (vb == null || vbCapacity < lines.Count)
            {
                if (vb != null) vb.Dispose();
                // The buffer is sized to twice the vertices needed; for example, 300 vertices give
                // room for 600. It is recreated only when a frame needs more than that.
                vbCapacity = lines.Count * 2;
                vb = new VertexBuffer(device, vbCapacity * stride, Usage.None, VertexFormat.None, Pool.Managed);
            }
            // Only the bytes of this frame's vertices are locked and written; any spare capacity
            // is left as it was.
            using (DataStream s = vb.Lock(0, lines.Count * stride, LockFlags.None))
            {
                s.WriteRange(lines.ToArray());
            }
            vb.Unlock();

            device.SetRenderState(RenderState.Lighting, false);
            device.SetTexture(0, null);
            // World is set to identity because Bullet's line ends are already in world space.
            device.SetTransform(TransformState.World, Matrix.Identity);
            device.SetStreamSource(0, vb, 0, stride);
            // This vertex format has to describe ColoredVertex, whose marshalled size is the
            // stride.
            device.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;
            device.DrawPrimitives(PrimitiveType.LineList, 0, lines.Count / 2);
        }
    }
}
