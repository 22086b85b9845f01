/*
 * Panel for editing the two control points of a Bezier interpolation curve that runs from the
 * bottom-left to the top-right corner. Control points are stored in a 0..127 value space
 * (InterpolSize) and mapped to pixels of ControlSize, offset by PanelMargin, with Y flipped so
 * larger values sit higher. With ControllerEnable off, it only draws every InteropValue added to
 * the list. With it on, it draws the single edited curve with draggable handles. A drag raises
 * StartValueChange on mouse down over a handle, ChangeValue on each move through the
 * InteropA/InteropB setters, and CompleteValueChange on mouse up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// Create interpolate bezier curve.
    /// </summary>
    class InteropControl : PanelControl
    {
        protected List<InteropValue> list;

        /// <summary>
        /// Control points in value space, each coordinate kept within 0..InterpolSize by the
        /// setters.
        /// </summary>
        protected Point interopA;
        protected Point interopB;

        /// <summary>
        /// Pixel positions of the control points relative to the curve area, before PanelMargin is
        /// added.
        /// </summary>
        protected Point positionA;
        protected Point positionB;

        protected bool enable;
        protected bool controllerEnable;

        /// <summary>
        /// Drawn handle squares in control coordinates, PanelMargin already included.
        /// </summary>
        protected Rectangle rectA;
        protected Rectangle rectB;

        /// <summary>
        /// Hit-test boxes: the handle square grown by MouseMargin on every side, 6 + 2 * 4 = 14
        /// pixels across.
        /// </summary>
        protected Rectangle mouseRectA;
        protected Rectangle mouseRectB;

        protected Point mouseDownpos;
        /// <summary>
        /// Handle being dragged, or None; mouseover holds the handle under the cursor and is used
        /// only for highlighting.
        /// </summary>
        protected InteropControllerType type;

        protected InteropControllerType mouseover;
        protected Brush mouseoverBrush;

        protected readonly Size InterpolSize = new Size(127, 127);
        /// <summary>
        /// With the default 127 x 127 size, one value unit maps to one pixel.
        /// </summary>
        protected Size ControlSize = new Size(127, 127);

        public const int ControllerWidth = 6;
        public const int MouseMargin = 4;
        public const int PanelMargin = 3;

        protected bool valuechanged;

        public InteropControl()
        {
            Initialize();
            BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        }

        public InteropControl(Size _controlsize)
        {
            // ControlSize must be set before Initialize, because Initialize derives handle
            // positions from it.
            ControlSize = _controlsize;
            Initialize();
            BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        }

        protected void Initialize()
        {
            // Assigned through the properties so positions and rectangles are computed; the
            // ChangeValue this raises reaches no handlers yet.
            InteropA = SystemController.DefaultInterpol.InterpolA;
            InteropB = SystemController.DefaultInterpol.InterpolB;

            type = InteropControllerType.None;
            mouseover = InteropControllerType.None;

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Together with the empty OnPaintBackground, the control relies on OnPaint to fill its
            // whole area itself.
            this.SetStyle(ControlStyles.Opaque, true);

            mouseoverBrush = new SolidBrush(Color.Tomato);

            enable = false;
            controllerEnable = false;

            list = new List<InteropValue>();
        }

        public void AddInteropValue(InteropValue value)
        {
            // The first value added also becomes the edited curve, set without raising
            // ChangeValue.
            if (list.Count == 0)
            {
                SetInteropAwithoutEvent(value.InteropA);
                SetInteropBwithoutEvent(value.InteropB);
            }

            list.Add(value);
        }

        public void ClearInteropValues()
        {
            // The edited curve is not reset here, so the next AddInteropValue on the empty list
            // replaces it.
            list.Clear();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        // draw control panel
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (Enable)
            {
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, -1, -1, Width + 1, Height + 1);

                // interpolate tracks
                if (!ControllerEnable)
                {
                    e.Graphics.TranslateTransform(PanelMargin,PanelMargin);

                    foreach (InteropValue value in list)
                    {
                        // Maps value space to pixels: x = W * X / 127, y = H * (127 - Y) / 127,
                        // using integer division. Example: with a 127 size, (20, 100) becomes (20,
                        // 27).
                        Point pointA = new Point(ControlSize.Width * value.InteropA.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - value.InteropA.Y) / InterpolSize.Height);
                        Point pointB = new Point(ControlSize.Width * value.InteropB.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - value.InteropB.Y) / InterpolSize.Height);

                        e.Graphics.DrawBezier(Pens.Blue, new Point(0, ControlSize.Height), pointA, pointB, new Point(ControlSize.Width, 0));
                    }

                    e.Graphics.ResetTransform();
                }
                else
                {
                    // paint control panel
                    e.Graphics.TranslateTransform(PanelMargin, PanelMargin);
                    // draw track
                    e.Graphics.DrawBezier(Pens.Blue, new Point(0, ControlSize.Height), positionA, positionB, new Point(ControlSize.Width, 0));

                    // draw control lines
                    e.Graphics.DrawLine(Pens.Black, new Point(0, ControlSize.Height), positionA);
                    e.Graphics.DrawLine(Pens.Black, new Point(ControlSize.Width, 0), positionB);

                    e.Graphics.ResetTransform();

                    // draw mouse over
                    if (mouseover == InteropControllerType.InteropA)
                    {
                        // The hovered handle is filled with the highlight brush and the other with
                        // sky blue. The handles are drawn after ResetTransform because rectA and
                        // rectB already include the margin.
                        e.Graphics.FillRectangle(mouseoverBrush, rectA);
                        e.Graphics.FillRectangle(Brushes.SkyBlue, rectB);
                    }
                    else if (mouseover == InteropControllerType.InteropB)
                    {
                        e.Graphics.FillRectangle(Brushes.SkyBlue, rectA);
                        e.Graphics.FillRectangle(mouseoverBrush, rectB);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(Brushes.SkyBlue, rectA);
                        e.Graphics.FillRectangle(Brushes.SkyBlue, rectB);
                    }

                    // draw controllers
                    e.Graphics.DrawRectangle(Pens.Black, rectA);
                    e.Graphics.DrawRectangle(Pens.Black, rectB);
                }
            }
            else
            {
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, -1, -1, Width + 1, Height + 1);
            }
        }

        // MouseDown event
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            mouseDownpos = e.Location;

            if (Enable && ControllerEnable)
            {
                // click controller
                if (mouseRectA.Contains(e.Location))
                {
                    type = InteropControllerType.InteropA;
                    OnStartValueChange();
                }
                else if (mouseRectB.Contains(e.Location))
                {
                    type = InteropControllerType.InteropB;
                    OnStartValueChange();
                }
                // others...
                else
                {
                    type = InteropControllerType.None;
                }
            }
            else
            {
                type = InteropControllerType.None;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (Enable && ControllerEnable)
            {
                switch (type)
                {
                    case InteropControllerType.InteropA:
                        // Inverse mapping from mouse to value space: X = 127 * (mx - 3) / W, Y =
                        // 127 * (H - my + 3) / H. Example at size 127: mouse (50, 30) gives (47,
                        // 100). Out-of-range results are clamped by the setter.
                        InteropA = new Point(InterpolSize.Width * (e.Location.X - PanelMargin) / ControlSize.Width, InterpolSize.Height * (ControlSize.Height - e.Location.Y + PanelMargin) / ControlSize.Height);
                        Refresh();
                        break;

                    case InteropControllerType.InteropB:
                        InteropB = new Point(InterpolSize.Width * (e.Location.X - PanelMargin) / ControlSize.Width, InterpolSize.Height * (ControlSize.Height - e.Location.Y + PanelMargin) / ControlSize.Height);
                        Refresh();
                        break;

                    default:
                        // When not dragging, only the hover state is updated, with a repaint on
                        // every move.
                        if (mouseRectA.Contains(e.Location))
                        {
                            mouseover = InteropControllerType.InteropA;
                        }
                        else if (mouseRectB.Contains(e.Location))
                        {
                            mouseover = InteropControllerType.InteropB;
                        }
                        else
                        {
                            mouseover = InteropControllerType.None;
                        }
                        
                        Refresh();
                        break;
                }

            }
        }

        // MouseUp event
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // CompleteValueChange fires on every mouse up, including clicks that hit no handle.
            type = InteropControllerType.None;

            OnCompleteValueChange();
        }

        // Leave event
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Leaving the control ends a drag without raising CompleteValueChange.
            type = InteropControllerType.None;
            Refresh();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        // Control changed event
        public event ControlEventHandler ChangeValue;
        public event ControlEventHandler StartValueChange;
        public event ControlEventHandler CompleteValueChange;

        protected virtual void OnStartValueChange()
        {
            if (StartValueChange != null)
            {
                StartValueChange(this, new ControlEventArgs(this));
            }
        }

        protected virtual void OnChangeValue()
        {
            valuechanged = true;

            if (ChangeValue != null)
            {
                ChangeValue(this, new ControlEventArgs(this));
            }
        }

        protected virtual void OnCompleteValueChange()
        {
            valuechanged = false;

            if (CompleteValueChange != null)
            {
                CompleteValueChange(this, new ControlEventArgs(this));
            }
        }

        // Prop : Enable
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                // Repaints only when the value actually changes; the same holds for
                // ControllerEnable.
                if (enable != value)
                {
                    enable = value;

                    Refresh();
                }
            }
        }

        public bool ControllerEnable
        {
            get
            {
                return controllerEnable;
            }
            set
            {
                if (controllerEnable != value)
                {
                    controllerEnable = value;

                    Refresh();
                }
            }
        }

        public void SetInteropAwithoutEvent(Point _interopA)
        {
            interopA = _interopA;

            // Each coordinate is clamped to 0..InterpolSize before the pixel position and
            // rectangles are rebuilt. Example: (-5, 140) becomes (0, 127), which at size 127 gives
            // position (0, 0), rectA (0, 0, 6, 6) and mouseRectA (-4, -4, 14, 14).
            if (interopA.X < 0)
            {
                interopA.X = 0;
            }

            if (interopA.X > InterpolSize.Width)
            {
                interopA.X = InterpolSize.Width;
            }

            if (interopA.Y < 0)
            {
                interopA.Y = 0;
            }

            if (interopA.Y > InterpolSize.Height)
            {
                interopA.Y = InterpolSize.Height;
            }

            positionA = new Point(ControlSize.Width * InteropA.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - InteropA.Y) / InterpolSize.Height);
            rectA = new Rectangle(positionA.X + PanelMargin - ControllerWidth / 2, positionA.Y + PanelMargin - ControllerWidth / 2, ControllerWidth, ControllerWidth);
            mouseRectA = new Rectangle(positionA.X + PanelMargin - ControllerWidth / 2 - MouseMargin, positionA.Y + PanelMargin - ControllerWidth / 2 - MouseMargin, ControllerWidth + MouseMargin * 2, ControllerWidth + MouseMargin * 2);
        }

        public void SetInteropBwithoutEvent(Point _interopB)
        {
            interopB = _interopB;

            if (interopB.X < 0)
            {
                interopB.X = 0;
            }

            if (interopB.X > InterpolSize.Width)
            {
                interopB.X = InterpolSize.Width;
            }

            if (interopB.Y < 0)
            {
                interopB.Y = 0;
            }

            if (interopB.Y > InterpolSize.Height)
            {
                interopB.Y = InterpolSize.Height;
            }

            positionB = new Point(ControlSize.Width * InteropB.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - InteropB.Y) / InterpolSize.Height);
            rectB = new Rectangle(positionB.X + PanelMargin - ControllerWidth / 2, positionB.Y + PanelMargin - ControllerWidth / 2, ControllerWidth, ControllerWidth);
            mouseRectB = new Rectangle(positionB.X + PanelMargin - ControllerWidth / 2 - MouseMargin, positionB.Y + PanelMargin - ControllerWidth / 2 - MouseMargin, ControllerWidth + MouseMargin * 2, ControllerWidth + MouseMargin * 2);
        }

        public Point InteropA
        {
            get
            {
                return interopA;
            }
            set
            {
                // The setter both updates the point and raises ChangeValue;
                // SetInteropAwithoutEvent is the silent variant.
                SetInteropAwithoutEvent(value);
                OnChangeValue();
            }
        }

        public Point InteropB
        {
            get
            {
                return interopB;
            }
            set
            {
                SetInteropBwithoutEvent(value);
                OnChangeValue();
            }
        }
    }

    /// <summary>
    /// Pair of control points for one curve; the parameterless constructor starts from
    /// SystemController.DefaultInterpol.
    /// </summary>
    [Serializable]
    class InteropValue
    {
        public Point InteropA;
        public Point InteropB;

        public InteropValue()
        {
            InteropA = SystemController.DefaultInterpol.InterpolA;
            InteropB = SystemController.DefaultInterpol.InterpolB;
        }

        public InteropValue(Point _a, Point _b)
        {
            InteropA = _a;
            InteropB = _b;
        }
    }

}
