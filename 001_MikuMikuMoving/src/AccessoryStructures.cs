/*
 * Two serializable integer size structs, one with two components and one with three. The
 * single-value constructors fill every component with the same number, so new Int3(4) gives Width,
 * Height and Depth all equal to 4.
 */
using System;


namespace MikuMikuMoving
{
    [Serializable()]
    public struct Int2
    {
        public int Width;
        public int Height;

        public Int2(int value)
        {
            this.Width = this.Height = value;
        }

        public Int2(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }
    }

    [Serializable()]
    public struct Int3
    {
        public int Width;
        public int Height;
        public int Depth;

        public Int3(int value)
        {
            this.Width = this.Height = Depth = value;
        }

        public Int3(int width, int height, int depth)
        {
            this.Width = width;
            this.Height = height;
            this.Depth = depth;
        }
    }
}
