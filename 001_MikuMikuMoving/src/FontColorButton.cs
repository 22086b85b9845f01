/*
 * A Button that paints a fixed vector shape, filled with a settable color, over its normal face.
 * One GraphicsPath is built once in the static constructor and shared by every instance. Each
 * instance keeps its own color and a brush made from it, and OnPaint fills the shared path with
 * that brush after the base paint.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    class FontColorButton : Button
    {
        /// <summary>
        /// Shared by all instances and drawn at fixed coordinates from the control's origin; the
        /// shape is not scaled to the button's size.
        /// </summary>
        protected static GraphicsPath path;

        static FontColorButton()
        {
            path = new GraphicsPath();
            path.StartFigure();
            path.AddPolygon(new PointF[] {
                new PointF(8.12f, 1.58f),
                new PointF(2.67f, 19.61f),
                new PointF(6.42f, 19.61f),
                new PointF(7.74f, 14.85f),
                new PointF(12.89f, 14.85f),
                new PointF(14.27f, 19.61f),
                new PointF(18.14f, 19.61f),
                new PointF(12.77f, 1.58f)
            });
            // The inner triangle is part of the same figure, so the default alternate fill mode
            // leaves it unfilled as a hole in the outer shape.
            path.AddPolygon(new PointF[] {
                new PointF(10.34f, 4.44f),
                new PointF(8.27f, 12.23f),
                new PointF(12.37f, 12.23f)
            });
            path.CloseFigure();
        }

        protected Color color = Color.Black;
        protected Brush colorBrush = new SolidBrush(Color.Black);

        public FontColorButton()
            : base()
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first so the shape lands over the standard button face.
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillPath(colorBrush, path);
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                // Each set makes a new brush for the next paint; the setter does not repaint the
                // button by itself.
                colorBrush = new SolidBrush(color);
            }
        }
    }
}
