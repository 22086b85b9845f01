using System.Runtime.InteropServices;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Position and UV only; matches VertexFormat.Position | VertexFormat.Texture1 (20 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TexturedVertex
    {
        public Vector3 Position;
        public Vector2 Texture;

        public TexturedVertex(Vector3 position, Vector2 texture)
        {
            Position = position;
            Texture = texture;
        }
    }
}
