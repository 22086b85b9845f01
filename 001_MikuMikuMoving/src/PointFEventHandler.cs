/*
 * Delegate that hands a System.Drawing PointF to its handler.
 */
namespace MikuMikuMoving
{
    using System.Drawing;

    internal delegate void PointFEventHandler(PointF point);
}
