/*
 * Draws and hit-tests a handle centred on a target bone: a ring for Z, a vertical pair of bars for
 * X, a horizontal pair for Y and a centre square. The constructor builds the four shapes once as
 * GraphicsPaths in control-local pixels. The same paths both paint the 128-by-128 image in
 * UpdateImage and decide in Contains which part the pointer is over. The hovered part (overed) is
 * painted gold. A press copies it into moving, and OnMouseMove routes each drag to the matching
 * base handler until OnMouseUp clears it.
 */
namespace MikuMikuMoving
{
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MikuMikuMoving.Properties;
using SlimDX;
using SlimDX.Direct3D9;

    class BoneNormalHandleControl : BoneHandleControl
    {
        protected static Color4 BackColor = new Color4(0.7f, 1f, 1f, 1f);
        protected GraphicsPath xPath;
        protected GraphicsPath yPath;
        protected GraphicsPath zPath;
        protected GraphicsPath centerPath;
        protected Texture imageTexture;
        protected Brush xBrush;
        protected Brush yBrush;
        protected Brush zBrush;
        protected Brush centerBrush;
        protected Brush selectBrush;

        protected const float PenWidth = 1f;
        /// <summary>
        /// Fraction of Width or Height that sets the bar thickness, the centre square's size and
        /// the inner ring offset; 0.12 of 100 pixels is 12.
        /// </summary>
        protected const float HandleWidth = 0.12f;

        public bool CenterOnly { get; set; }

        public Vector3 Center
        {
            get
            {
                return new Vector3(Location.X + Width / 2f, Location.Y + Height / 2f, 0f);
            }
        }

        public BoneNormalHandleControl(Device _device, float x, float y, float z) 
            :base(_device, x, y, z, 100, 100)
        {
            ControlType = ScreenControlType.Motion;
            CenterOnly = false;

            xPath = new GraphicsPath();
            yPath = new GraphicsPath();
            zPath = new GraphicsPath();
            centerPath = new GraphicsPath();

            xBrush = Brushes.Tomato;
            yBrush = Brushes.SteelBlue;
            zBrush = Brushes.LightGreen;
            centerBrush = Brushes.PaleVioletRed;
            selectBrush = Brushes.Gold;
            CreatePath();
            UpdateImage(device);
        }

        /// <summary>
        /// Repaints into a fresh 128-by-128 bitmap and swaps it into imageTexture. Shapes are
        /// filled z, y, x, then centre, so later fills lie on top, and only the part named by
        /// overed gets selectBrush.
        /// </summary>
        protected void UpdateImage(Device device)
        {
            var bmp = new Bitmap(128, 128);
            var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            switch (overed)
            {
                case Orientation3D.Rrote_X:
                    g.FillPath(zBrush, zPath);
                    g.FillPath(yBrush, yPath);
                    g.FillPath(selectBrush, xPath);
                    g.FillPath(centerBrush, centerPath);
                    break;
                case Orientation3D.Rrote_Y:
                    g.FillPath(zBrush, zPath);
                    g.FillPath(selectBrush, yPath);
                    g.FillPath(xBrush, xPath);
                    g.FillPath(centerBrush, centerPath);
                    break;
                case Orientation3D.Rrote_Z:
                    g.FillPath(selectBrush, zPath);
                    g.FillPath(yBrush, yPath);
                    g.FillPath(xBrush, xPath);
                    g.FillPath(centerBrush, centerPath);
                    break;
                case Orientation3D.Center:
                    // While the centre is dragged (CenterOnly is set in OnMouseDown), the axis
                    // shapes are left out so only the gold square shows.
                    if (!CenterOnly)
                    {
                        g.FillPath(zBrush, zPath);
                        g.FillPath(yBrush, yPath);
                        g.FillPath(xBrush, xPath);
                    }
                    g.FillPath(selectBrush, centerPath);
                    break;
                case Orientation3D.None:
                default:
                    g.FillPath(zBrush, zPath);
                    g.FillPath(yBrush, yPath);
                    g.FillPath(xBrush, xPath);
                    g.FillPath(centerBrush, centerPath);
                    break;
            }
            // The old texture is released before the reference is replaced; the Disposed check
            // skips one that Dispose has already released.
            if (imageTexture != null && !imageTexture.Disposed)
            {
                imageTexture.Dispose();
            }
            imageTexture = ScreenControl.LoadTexture(device, bmp);
            g.Dispose();
            bmp.Dispose();
        }

        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            if (this.Enable && this.Visible)
            {
                sprite.Draw(imageTexture, (int)position.X, (int)position.Y, 128, 128, 0, BackColor);
            }
        }

        public override void Render(RenderPanel renderpanel)
        {
        }

        /// <summary>
        /// Keeps the control centred on its target. With a 100-by-100 control and the target at
        /// (300, 200), Location becomes (250, 150) and Center returns (300, 200). Without a target
        /// the location is left unchanged.
        /// </summary>
        public override void UpdateLocation(RenderPanel renderpanel)
        {
            if (Enable &&TargetBoneControl != null)
            {
                Location = new Vector3(TargetBoneControl.Location.X - Width / 2f, TargetBoneControl.Location.Y - Height / 2f, 0f);
            }
        }

        /// <summary>
        /// Starts a drag on the part that Contains last reported. A centre press sets CenterOnly
        /// and repaints at once, hiding the axes for the whole drag.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (Enable)
            {
                moving = overed;
                if (moving == Orientation3D.Center)
                {
                    CenterOnly = true;
                    UpdateImage(device);
                }
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// moving and CenterOnly are cleared before the repaint, so the axes return. overed is
        /// kept, so the part under the pointer stays gold.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (Enable)
            {
                moving = Orientation3D.None;
                CenterOnly = false;
                UpdateImage(device);
                base.OnMouseUp(e);
            }
        }

        public override  void OnMouseMove(MouseEventArgs e)
        {
            if (Enable)
            {
                switch (moving)
                {
                    case Orientation3D.Rrote_X:
                        OnXEyeAxisRote(e);
                        break;
                    case Orientation3D.Rrote_Y:
                        OnYEyeAxisRote(e);
                        break;
                    case Orientation3D.Rrote_Z:
                        OnZEyeAxisRote(e);
                        break;
                    case Orientation3D.Center:
                        OnCenterMove(e);
                        break;
                }
                base.OnMouseMove(e);
            }
        }

        public override void OnMouseOver(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Tests the parts in the order centre, X, Y, Z, and the first hit wins. Only a change of
        /// part updates overed and moving and repaints. Returns true over any part and false when
        /// disabled.
        /// </summary>
        public override bool Contains(RenderPanel renderpanel, Point location)
        {
            if (Enable)
            {
                // 座標を左上からのものに直す
                location = new Point((int)(location.X - position.X), (int)(location.Y - position.Y));
                Orientation3D _new = overed;
                if (centerPath.IsVisible(location))
                {
                    _new = Orientation3D.Center;
                }
                else if (xPath.IsVisible(location))
                {
                    _new = Orientation3D.Rrote_X;
                }
                else if (yPath.IsVisible(location))
                {
                    _new = Orientation3D.Rrote_Y;
                }
                else if (zPath.IsVisible(location))
                {
                    _new = Orientation3D.Rrote_Z;
                }
                else
                {
                    _new = Orientation3D.None;
                }
                if (overed != _new)
                {
                    overed = _new;
                    moving = overed;
                    UpdateImage(device);
                }
                return _new != Orientation3D.None;
            }
            return false;
        }

        /// <summary>
        /// Tests the centre square alone. When the point misses and something was hovered, it
        /// repaints using the current overed. It then sets overed to Center whether or not the
        /// point hit, and returns the hit result.
        /// </summary>
        public override bool CenterContains(RenderPanel renderpanel, Point location)
        {
            if (Enable)
            {
                // 座標を左上からのものに直す
                location = new Point((int)(location.X - position.X), (int)(location.Y - position.Y));
                var b = centerPath.IsVisible(location);
                if (!b && overed != Orientation3D.None)
                {
                    UpdateImage(device);
                }
                overed = Orientation3D.Center;
                return b;
            }
            return false;
        }

        public override void OnMouseLeft(MouseEventArgs e)
        {
            if (Enable)
            {
                overed = Orientation3D.None;
                UpdateImage(device);
                base.OnMouseLeft(e);
            }
        }

        /// <summary>
        /// For 100 by 100: X is two 12-wide bars at x 44, spanning y 12–43 and 57–88; Y is the same
        /// turned sideways; the centre is the 12-pixel square at (44, 44). Z is an ellipse inset 1
        /// pixel plus one 76 across at (12, 12). The path's default alternate fill mode leaves the
        /// overlap unfilled, so Z paints and hit-tests as a ring.
        /// </summary>
        protected void CreatePath()
        {
            xPath.Reset();
            xPath.StartFigure();
            xPath.AddRectangle(new RectangleF(Width * 0.88f / 2f, Height * (HandleWidth), Width * (HandleWidth), Height * (0.32f) - PenWidth));
            xPath.AddRectangle(new RectangleF(Width * 0.88f / 2f, Height * 1.12f / 2f + PenWidth, Width * (HandleWidth), Height * (0.32f) - PenWidth));
            xPath.CloseFigure();

            yPath.Reset();
            yPath.StartFigure();
            yPath.AddRectangle(new RectangleF(Width * HandleWidth, Height * 0.88f / 2f, Width * (0.32f) - PenWidth, Height * (HandleWidth)));
            yPath.AddRectangle(new RectangleF(Width * 1.12f / 2f + PenWidth, Height * 0.88f / 2f, Width * (0.32f) - PenWidth, Height * (HandleWidth)));
            yPath.CloseFigure();

            zPath.Reset();
            zPath.StartFigure();
            zPath.AddEllipse(PenWidth, PenWidth, Width - PenWidth * 2, Height - PenWidth * 2);
            zPath.AddEllipse(Width * HandleWidth, (Height * HandleWidth), Width * (0.76f), Height * (0.76f));
            zPath.CloseFigure();

            centerPath.Reset();
            centerPath.StartFigure();
            centerPath.AddRectangle(new RectangleF(Width * 0.88f / 2f, Height * 0.88f / 2f, Width * (HandleWidth), Height * (HandleWidth)));
            centerPath.CloseFigure();
        }

        public override void Dispose()
        {
            if (imageTexture != null && !imageTexture.Disposed)
            {
                imageTexture.Dispose();
            }
        }
    }
}
