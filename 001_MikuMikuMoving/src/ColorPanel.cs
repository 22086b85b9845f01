/*
 * Panel that tiles a texture resource as its background, paints its BackColor over it so a partly
 * transparent color lets the texture show through, and outlines the edge in dim gray.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;


namespace MikuMikuMoving
{
    class ColorPanel : Panel
    {
        TextureBrush transBrush;

        public ColorPanel()
            : base()
        {
            transBrush = new TextureBrush(MikuMikuMoving.Properties.Resources.TransparentBack);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(transBrush, 0, 0, this.Width, this.Height);
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, 0, this.Width, this.Height);

            // Width - 1 and Height - 1 keep the outline inside the panel, since the pen draws one
            // pixel beyond the given size.
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, this.Width - 1, this.Height - 1);
        }
    }
}
