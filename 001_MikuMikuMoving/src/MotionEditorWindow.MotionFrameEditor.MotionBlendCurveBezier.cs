/*
 * Shows and edits a cubic Bézier blend curve in a WinForms panel; its four control points are
 * stored as normalized coordinates in the 0..1 square. Each point in pointlist is mapped to a
 * pixel position in drawpointlist and to a small hit rectangle in controlRectList, so every change
 * to pointlist has to be followed by UpdateControlRectangles to keep painting and hit-testing in
 * step. Hovering picks targetIndex, pressing the mouse starts a drag, and dragging turns pixels
 * back into normalized values and passes them to SetPosition. SetPosition clamps the values,
 * stores them, raises PositionChanged and repaints.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    internal class MotionBlendCurveBezier : Panel
    {
        protected PointF[] pointlist;
        protected bool enable;
        protected PointF[] drawpointlist;
        protected RectangleF[] controlRectList;
        protected Point mouseDownpos;
        protected int targetIndex;
        protected bool dragging;
        protected InteropControllerType mouseover;
        public SizeF ControlSize;
        protected bool valuechanged;
        protected static Brush backBrush;
        protected static Brush mouseoverBrush;
        protected static Pen linePen;
        public const int PointCount = 4;
        public const float ControllerWidth = 3f;
        public const float MouseMargin = 4f;
        public const float PanelMargin = 4f;

        public PointF[] PointList
        {
            get
            {
                return pointlist;
            }
            set
            {
                pointlist = value;
                UpdateControlRectangles();
            }
        }

        public event PointFEventHandler PositionChanged;

        /// <summary>
        /// The brushes and pen are static, so all instances share them.
        /// </summary>
        static MotionBlendCurveBezier()
        {
            backBrush = new SolidBrush(Color.WhiteSmoke);
            mouseoverBrush = new SolidBrush(Color.Tomato);
            linePen = Pens.Blue;
        }

        public MotionBlendCurveBezier()
            : base()
        {
            Initialize();
        }

        protected void Initialize()
        {
            // A targetIndex of -1 means no point is selected.
            targetIndex = -1;
            DoubleBuffered = true;
            pointlist = new PointF[PointCount];
            controlRectList = new RectangleF[PointCount];
            drawpointlist = new PointF[PointCount];
            InitializeInteropValues();
        }

        public void InitializeInteropValues()
        {
            // All four points sit on the diagonal, so the default curve is a straight line from
            // (0,0) to (1,1).
            pointlist[0] = new PointF(0f, 0f);
            pointlist[1] = new PointF(0.2f, 0.2f);
            pointlist[2] = new PointF(0.8f, 0.8f);
            pointlist[3] = new PointF(1f, 1f);
            UpdateControlRectangles();
        }

        public void SetPointList(PointF[] _pointlist)
        {
            // Arrays shorter than four are ignored. An accepted array is stored by reference, so
            // later edits write into the caller's array.
            if (_pointlist.Length >= PointCount)
            {
                pointlist = _pointlist;
                UpdateControlRectangles();
                Refresh();
            }
        }

        public void UpdateControlRectangles()
        {
            for (int a = 0; a < PointCount; a++)
                UpdateControlRectangles(a);
        }

        protected void UpdateControlRectangles(int idx)
        {
            // X grows to the right and Y is flipped so that 0 is at the bottom. Example with
            // Height 108 and ControlSize 100x100: point (0.2, 0.2) maps to x = 100*0.2+4 = 24 and
            // y = 108-(20+4) = 84.
            drawpointlist[idx] = new PointF(ControlSize.Width * pointlist[idx].X + MouseMargin, Height - (ControlSize.Height * pointlist[idx].Y + MouseMargin));
            // Builds a 6x6 square centred on the point, since ControllerWidth is half its side.
            controlRectList[idx] = new RectangleF(drawpointlist[idx].X - ControllerWidth, drawpointlist[idx].Y - ControllerWidth, ControllerWidth * 2, ControllerWidth * 2);
        }

        public void SetPosition(int index, float x, float y)
        {
            // A negative index (no selection) leaves everything unchanged.
            if (index >= 0)
            {
                // Pins the endpoints to x=0 and x=1 so the curve spans the full width. The two
                // inner points are clamped, so x=1.3 on index 1 becomes 1.
                if (index == 0)
                {
                    x = 0f;
                }
                else if (index == 3)
                {
                    x = 1f;
                }
                else
                {
                    if (x < 0f)
                        x = 0f;
                    else if (x > 1f)
                        x = 1f;
                }
                
                if (y < 0f)
                    y = 0f;
                else if (y > 1f)
                    y = 1f;
                
                pointlist[index] = new PointF(x, y);
                // The rectangle is refreshed before the event fires and before the repaint, so
                // both see the new position.
                UpdateControlRectangles(index);
                OnPositionChanged(pointlist[index]);
                Refresh();
            }
        }

        /// <summary>
        /// Changes the selected point's X and keeps its current Y. SetPositionY does the reverse.
        /// </summary>
        public void SetPositionX(float x)
        {
            if (targetIndex >= 0)
                SetPosition(targetIndex, x, pointlist[targetIndex].Y);
        }

        public void SetPositionY(float y)
        {
            if (targetIndex >= 0)
                SetPosition(targetIndex, pointlist[targetIndex].X, y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.FillRectangle(backBrush, MouseMargin, MouseMargin, ControlSize.Width, ControlSize.Height);
            e.Graphics.DrawRectangle(Pens.DimGray, MouseMargin, MouseMargin, ControlSize.Width, ControlSize.Height);
            float lp;
            const int GridNum = 4;
            // Draws grid lines at the quarters across the whole panel. With ControlSize 100 they
            // fall at 29, 54 and 79.
            for (int a = 1; a < GridNum; a++)
            {
                lp = a * ControlSize.Height / GridNum + MouseMargin;
                e.Graphics.DrawLine(Pens.LightGray, 0, lp, Width, lp);
                lp = a * ControlSize.Width / GridNum + MouseMargin;
                e.Graphics.DrawLine(Pens.LightGray, lp, 0, lp, Height);
            }
            // The curve and its handles are drawn only when enabled; the empty grid is drawn
            // either way.
            if (Enable)
            {
                e.Graphics.DrawBezier(linePen, drawpointlist[0], drawpointlist[1], drawpointlist[2], drawpointlist[3]);
                // Tangent lines join each endpoint to its inner control point.
                e.Graphics.DrawLine(Pens.Black, drawpointlist[0], drawpointlist[1]);
                e.Graphics.DrawLine(Pens.Black, drawpointlist[2], drawpointlist[3]);
                e.Graphics.ResetTransform();

                for (int a = 0; a < PointCount; a++)
                {
                    if (targetIndex == a)
                    {
                        e.Graphics.FillRectangle(mouseoverBrush, controlRectList[a]);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(Brushes.SkyBlue, controlRectList[a]);
                    }
                    e.Graphics.DrawRectangle(Pens.Black, controlRectList[a].X, controlRectList[a].Y, controlRectList[a].Width, controlRectList[a].Height);
                }
                e.Graphics.ResetTransform();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            mouseDownpos = e.Location;
            if (Enable)
            {
                // A drag starts only if a hover has already set targetIndex.
                if (targetIndex >= 0)
                {
                    dragging = true;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Enable)
            {
                int index;
                if (targetIndex >= 0 && dragging)
                {
                    // Inverts the mapping from UpdateControlRectangles. Pixel (24, 84) with
                    // ControlSize 100 gives posx = 20/100 = 0.2 and posy = 1-80/100 = 0.2.
                    // Positions outside the box are clamped by SetPosition.
                    float posx = (e.Location.X - MouseMargin) / ControlSize.Width;
                    float posy = 1 - (e.Location.Y - MouseMargin) / ControlSize.Height;
                    SetPosition(targetIndex, posx, posy);
                }
                else
                {
                    // Keeps the previous target so the panel repaints only when the selection
                    // changes.
                    index = targetIndex;
                    for (int a = 0; a < PointCount; a++)
                    {
                        // The first matching rectangle in index order wins. If the pointer is over
                        // no handle, targetIndex keeps the last hovered point.
                        if (controlRectList[a].Contains(e.Location))
                        {
                            targetIndex = a;
                            // Hovering also raises PositionChanged, reporting the hovered point's
                            // coordinates.
                            OnPositionChanged(pointlist[a]);
                            break;
                        }
                    }
                    if (index != targetIndex)
                        Refresh();
                }
                
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends the drag but keeps the selection.
            dragging = false;
        }

        protected virtual void OnPositionChanged(PointF point)
        {
            if (PositionChanged != null)
            {
                PositionChanged(point);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Example: a 108x108 panel gives a 100x100 curve area.
            ControlSize = new SizeF(Width - MouseMargin * 2, Height - MouseMargin * 2);
            // Skips the update when Initialize has not yet allocated the arrays.
            if (drawpointlist != null)
            {
                UpdateControlRectangles();
                Invalidate();
            }
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                // Repaints only when the value actually changes.
                if (enable != value)
                {
                    enable = value;
                    Refresh();
                }
            }
        }
    }
}
