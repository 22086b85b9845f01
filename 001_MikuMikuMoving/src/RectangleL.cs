/*
 * Axis-aligned rectangle with long coordinates whose Contains tests count the right and bottom
 * edges as inside.
 */
using System.Drawing;

namespace MikuMikuMoving
{
    class RectangleL
    {
        public long X { get; set; }
        public long Y { get; set; }
        public long Width { get; set; }
        public long Height { get; set; }

        public RectangleL()
        {
            X = 0;
            Y = 0;
            Width = 0;
            Height = 0;
        }

        public RectangleL(long x, long y, long width, long height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public long Left { get { return X; } }
        public long Right { get { return X + Width; } }
        public long Top { get { return Y; } }
        public long Bottom { get { return Y + Height; } }

        /// <summary>
        /// Both edges are inclusive: with X 0 and Width 10, x values 0 through 10 are inside.
        /// </summary>
        public bool Contains(PointL point)
        {
            return (point.X >= X && point.X <= Right && point.Y >= Y && point.Y <= Bottom);
        }

        public bool Contains(long x, long y)
        {
            return (x >= X && x <= Right && y >= Y && y <= Bottom);
        }

        /// <summary>
        /// True when the two rectangles overlap or touch, not only when rect lies inside. For
        /// example, X 0 with Width 10 and a rect whose Left is 10 gives true.
        /// </summary>
        public bool Contains(Rectangle rect)
        {
            return (X + Width >= rect.Left && X <= rect.Right && Y <= rect.Bottom && Y + Height >= rect.Top);
        }

    }
}
