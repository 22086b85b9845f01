/*
 * Abstract base for items drawn on a panel. Subclasses implement Draw and may override the mouse
 * handlers, whose bool result tells the caller the event was handled. Bounds is built from the
 * virtual Position and Size, so any override of either changes it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    abstract class ShaderItem
    {
        protected static Font Font;

        static ShaderItem()
        {
            // One 8-point font is shared by every item.
            Font = new Font(Properties.Resources.FontFamilyName, 8f);
        }

        public abstract void Draw(Graphics g);

        public virtual bool MouseMove(MouseEventArgs e) { return false; }
        public virtual bool MouseDown(MouseEventArgs e) { return false; }
        public virtual void MouseUp(MouseEventArgs e) { }
        public virtual void Left(EventArgs e) { }

        public virtual PointF Position
        {
            get;
            set;
        }

        public virtual SizeF Size
        {
            get;
            set;
        }

        public RectangleF Bounds
        {
            get
            {
                return new RectangleF(Position, Size);
            }
        }
    }
}
