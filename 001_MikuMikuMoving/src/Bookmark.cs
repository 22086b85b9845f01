/*
 * Holds a bookmark's position and memo plus the rectangle used for hit testing; Clone copies
 * position and memo, leaving bounds at its default until set again.
 */
namespace MikuMikuMoving
{
using System;
using System.Drawing;

    class Bookmark
    {
        public long position;
        public string Memo;
        public Rectangle bounds;

        public Bookmark(long _position, string memo)
        {
            this.position = _position;
            this.Memo = memo;
        }

        public bool Contains(Point point)
        {
            return bounds.Contains(point);
        }

        public Bookmark Clone()
        {
            return new Bookmark(position, Memo);
        }
    }
}
