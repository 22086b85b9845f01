/*
 * Vertex layouts for Direct3D 9 drawing. Each struct pairs its fields with a fixed-function vertex
 * format and a byte stride. Together these let buffers be filled and drawn without a vertex
 * declaration.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    public struct Positioned
    {
        public Vector3 Position;

        public Positioned(Vector3 pos)
        {
            Position = pos;
        }

        /// <summary>
        /// Position only: 12 bytes per vertex.
        /// </summary>
        public static readonly VertexFormat FVF = VertexFormat.Position;
        public static readonly int Stride = Vector3.SizeInBytes;
    }

    public struct PositionColored
    {
        public Vector3 Position;
        /// <summary>
        /// Packed diffuse colour. Direct3D 9 fixed-function order puts it after the position, as
        /// the field order does.
        /// </summary>
        public int Color;

        public PositionColored(Vector3 pos, int col)
        {
            Position = pos;
            Color = col;
        }
        
        public static readonly VertexFormat FVF = VertexFormat.Position | VertexFormat.Diffuse;
        /// <summary>
        /// 12 bytes of position plus 4 of colour: 16.
        /// </summary>
        public static readonly int Stride = Vector3.SizeInBytes + 4;
    }

    public struct PositionTextured
    {
        public Vector3 Position;
        public float u;
        public float v;

        public PositionTextured(Vector3 pos, float u, float v)
        {
            Position = pos;
            this.u = u;
            this.v = v;
        }

        public static readonly VertexFormat FVF = VertexFormat.Position | VertexFormat.Texture1;
        /// <summary>
        /// 12 bytes of position plus two 4-byte texture coordinates: 20.
        /// </summary>
        public static readonly int Stride = Vector3.SizeInBytes + 8;
    }
}
