/*
 * Tree node that draws its body through the abstract DrawBody and then one Bezier connector from
 * its right edge to each child's left edge, both at vertical middles. AddChild also sets the
 * child's Parent. Setting Size rebuilds a rounded-rectangle outline in the item's own coordinates.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    abstract class ShaderTreeItem : ShaderItem
    {
        protected static Pen OutlinePen;
        protected static Pen LinePen;

        static ShaderTreeItem()
        {
            LinePen = new Pen(Color.DarkGray, 2.5f);
            OutlinePen = new Pen(Color.DimGray, 2.0f);
        }

        protected GraphicsPath outlinePath = new GraphicsPath();
        public ShaderTreeItem Parent { get; set; }
        public List<ShaderTreeItem> Childs = new List<ShaderTreeItem>();

        private SizeF size;
        public override SizeF Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                CreateOutlinePath();
            }
        }

        public override void Draw(Graphics g)
        {
            DrawBody(g);
            DrawChildLine(g);
        }

        public abstract void DrawBody(Graphics g);

        public virtual void DrawChildLine(Graphics g)
        {
            // Connectors use untransformed panel coordinates, so any transform left on the
            // Graphics is cleared first.
            g.ResetTransform();
            PointF p1, p2;
            foreach (ShaderTreeItem item in Childs)
            {
                float margin = ShaderTreePanel.WidthMargin;
                // dist is the gap from this item's right edge to the child's left edge, and it
                // sets how far the first control point reaches right. For example, an edge at 200
                // and a child at 240 gives 40. A child that starts left of the edge gives a
                // negative gap, which is replaced by 20.
                float dist = item.Position.X - (Position.X + Size.Width);
                if (dist < 0)
                {
                    dist = 20;
                }
                p1 = new PointF(this.Position.X + this.Size.Width, this.Position.Y + this.Size.Height / 2);
                p2 = new PointF(item.Position.X, item.Position.Y + item.Size.Height / 2);
                // The last control point sits WidthMargin left of the child, at the child's
                // height, so the curve enters the child horizontally.
                g.DrawBezier(LinePen, p1, new PointF(p1.X + dist, p1.Y), new PointF(p2.X - margin, p2.Y), p2);
            }
        }

        public virtual void AddChild(ShaderTreeItem item)
        {
            Childs.Add(item);
            item.Parent = this;
        }

        protected virtual void CreateOutlinePath()
        {
            // Corners are 16-unit arcs inset 2 from each edge. A size under 20 in either direction
            // makes the opposite arcs overlap.
            int space = 2;
            int radius = 16;
            outlinePath.Reset();
            outlinePath.StartFigure();
            outlinePath.AddArc(space, space, radius, radius, 180.0f, 90.0f);
            outlinePath.AddArc(Size.Width - radius - space, space, radius, radius, 270.0f, 90.0f);
            outlinePath.AddArc(Size.Width - radius - space, Size.Height - radius - space, radius, radius, 0.0f, 90.0f);
            outlinePath.AddArc(space, Size.Height - radius - space, radius, radius, 90.0f, 90.0f);
            outlinePath.CloseFigure();
        }
    }
}
