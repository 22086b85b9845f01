/*
 * PointL is a mutable point with 64-bit X and Y coordinates; FramePositions holds two Vector3
 * arrays allocated together with the same length.
 */
namespace MikuMikuMoving
{
    using SlimDX;

    internal struct PointL
    {
        long _x;
        long _y;

        public PointL( long x, long y )
        {
            _x = x;
            _y = y;
        }

        public long X
        {
            get { return _x; }
            set { _x = value; }
        }

        public long Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }

    internal class FramePositions
    {
        public Vector3[] BaseFramePositions;
        public Vector3[] TargetFramePositions;

        /// <summary>
        /// Both arrays start filled with zero vectors; count must not be negative.
        /// </summary>
        public FramePositions(int count)
        {
            this.BaseFramePositions = new Vector3[count];
            this.TargetFramePositions = new Vector3[count];
        }
    }
}
