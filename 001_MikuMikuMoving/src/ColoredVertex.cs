/*
 * Defines a value-type vertex that holds a position and a packed 32-bit color, with value equality
 * over both fields. GroundLine writes these into a Direct3D vertex buffer and sizes that buffer
 * with Marshal.SizeOf of this struct, so adding a field changes the stride the renderer uses.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    // Vertex Struct
    public struct ColoredVertex : IEquatable<ColoredVertex>
    {
        // World/Local position
        public Vector3 Position { get; set; }

        // Per-vertex color
        public int Color { get; set; }

        public ColoredVertex(Vector3 position, int color)
        : this()
        {
            Position = position; Color = color;
        }

        // Overrides
        public static bool operator ==(ColoredVertex left, ColoredVertex right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ColoredVertex left, ColoredVertex right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Sums the two hashes, so equal vertices always give equal hashes, because Equals compares
        /// exactly these two fields.
        /// </summary>
        public override int GetHashCode()
        {
            return Position.GetHashCode() + Color.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((ColoredVertex)obj);
        }

        public bool Equals(ColoredVertex other)
        {
            return Position == other.Position && Color == other.Color;
        }
    }
}
