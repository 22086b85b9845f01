/*
 * Builds a silver ground grid and red, green and blue axis lines once, in a managed Direct3D 9
 * vertex buffer, then draws them as a line list on each Render call while Enable is true. The
 * constructor fills the buffer and Render only binds and draws it. The number of vertices written
 * in the constructor must therefore match the primitive count passed to DrawPrimitives. Dispose
 * releases the buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    class GroundLine : IDisposable
    {
        #region Properties
        public bool Enable { get; set; }
        #endregion

        /// <summary>
        /// Grid divisions per side: n + 1 = 21 lines run each way across a 100-unit square.
        /// </summary>
        const int n = 20;
        SlimDX.Direct3D9.VertexBuffer vertex;

        public GroundLine(SlimDX.Direct3D9.Device device)
        {
            Enable = true;

            int color = System.Drawing.Color.Silver.ToArgb();
            float physicalsize = 50;
            // With physicalsize 50 and n 20, gap is 100 / 20 = 5, so lines sit at -50, -45, …, 45,
            // 50.
            float gap = (float)((physicalsize * 2.0f) / (float)n);

            // Two vertices per line: 21 + 21 grid lines plus 3 axis lines make 45 lines, or 90
            // vertices of 16 bytes each. The managed pool lets the buffer outlive device loss.
            vertex = new SlimDX.Direct3D9.VertexBuffer(device, 2 * (2 * (n + 1) + 3) * Marshal.SizeOf(typeof(ColoredVertex)), SlimDX.Direct3D9.Usage.None, SlimDX.Direct3D9.VertexFormat.None, SlimDX.Direct3D9.Pool.Managed);
            using (SlimDX.DataStream vstream = vertex.Lock(0, 0, SlimDX.Direct3D9.LockFlags.None))
            {
                for (int i = 0; i <= n; i++)
                {
                    // At i == 10 the line sits at x = 0 and starts at the origin rather than at z
                    // = -50, which leaves the -z half to the blue axis line.
                    if (i == 10)
                    {
                        vstream.Write(new ColoredVertex(new SlimDX.Vector3((gap * i) - physicalsize, 0, 0), color));
                    }
                    else
                    {
                        vstream.Write(new ColoredVertex(new SlimDX.Vector3((gap * i) - physicalsize, 0, -physicalsize), color));
                    }
                    vstream.Write(new ColoredVertex(new SlimDX.Vector3((gap * i) - physicalsize, 0, physicalsize), color));
                }
                for (int i = 0; i <= n; i++)
                {
                    // The middle cross line likewise spans only x from 0 to -50, which leaves +x
                    // to the red axis line.
                    if (i == 10)
                    {
                        vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, 0, (gap * i) - physicalsize), color));
                    }
                    else
                    {
                        vstream.Write(new ColoredVertex(new SlimDX.Vector3(physicalsize, 0, (gap * i) - physicalsize), color));
                    }
                    vstream.Write(new ColoredVertex(new SlimDX.Vector3(-physicalsize, 0, (gap * i) - physicalsize), color));
                }


                // axis lines
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, 0, 0), System.Drawing.Color.Red.ToArgb()));
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(physicalsize * 1.2f, 0, 0), System.Drawing.Color.Red.ToArgb()));
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, 0, 0), System.Drawing.Color.Green.ToArgb()));
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, physicalsize * 1.2f, 0), System.Drawing.Color.Green.ToArgb()));
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, 0, 0), System.Drawing.Color.Blue.ToArgb()));
                vstream.Write(new ColoredVertex(new SlimDX.Vector3(0, 0, -physicalsize * 1.2f), System.Drawing.Color.Blue.ToArgb()));
                vertex.Unlock();
            }
        }

        public void Render(SlimDX.Direct3D9.Device device)
        {
            if (Enable)
            {
                device.SetRenderState(SlimDX.Direct3D9.RenderState.AlphaBlendEnable, false);
                device.SetRenderState(SlimDX.Direct3D9.RenderState.Lighting, false);

                device.SetTransform(SlimDX.Direct3D9.TransformState.World, SlimDX.Matrix.Identity);
                device.SetStreamSource(0, vertex, 0, Marshal.SizeOf(typeof(ColoredVertex)));
                // The format is set here rather than at buffer creation. It matches the struct's
                // layout, position first and then the 32-bit color.
                device.VertexFormat = SlimDX.Direct3D9.VertexFormat.Diffuse | SlimDX.Direct3D9.VertexFormat.Position;
                // Draws 45 lines, the same count of vertex pairs the constructor wrote.
                device.DrawPrimitives(SlimDX.Direct3D9.PrimitiveType.LineList, 0, (2 * (n + 1) + 3));
            }
        }

        public void Dispose()
        {
            if (vertex != null)
            {
                vertex.Dispose();
            }
        }

    }
}
