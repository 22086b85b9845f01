/*
 * Shows an editable tone curve in a 128×128 box centred in the panel, with control points the user
 * adds, selects and drags with the mouse, and fills Values with 256 outputs in 0..255. Control
 * points live in box coordinates with Y pointing up; mouse positions are converted by subtracting
 * the box's left edge and flipping Y against its bottom edge. Mouse down picks or inserts points,
 * mouse move shifts every selected point and marks inner ones that leave their slot, and mouse up
 * deletes the marked ones. Each change passes through UpdateCurve, which fits a polynomial through
 * the kept points, samples it into Values and rebuilds the drawn path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    class ToneCurvePanel : Panel
    {
        /// <summary>
        /// Expected in ascending X from 0 to 127, with the first and last points as endpoints; the
        /// insertion search in OnMouseDown and the neighbour check during a drag both rely on that
        /// order.
        /// </summary>
        public List<PointF> ControlPoints;
        /// <summary>
        /// Maps a selected point's index to its anchor position at mouse down; drags add the mouse
        /// offset to this anchor, so keys are shifted whenever points are inserted or removed.
        /// </summary>
        protected Dictionary<int, PointF> SelectedControlPoints;
        /// <summary>
        /// Indices of inner points dragged out of the box or past a neighbour; they are skipped
        /// when drawing and fitting, and deleted on mouse up.
        /// </summary>
        protected List<int> RemovedControlPoints;
        /// <summary>
        /// Fitted output for each input 0..255, clamped to 0..255.
        /// </summary>
        public float[] Values;
        protected bool Dragging;
        protected Point mouseDownPos;
        /// <summary>
        /// Curve polyline with box-local X and panel Y, built by CreateCurve and shifted sideways
        /// when painted.
        /// </summary>
        protected GraphicsPath path;
        public event EventHandler ValueChanged;

        public ToneCurvePanel()
        {
            this.ControlPoints = new List<PointF>();
            this.SelectedControlPoints = new Dictionary<int, PointF>();
            this.RemovedControlPoints = new List<int>();
            this.Values = new float[256];
            DoubleBuffered = true;
            // Default identity line from (0,0) to (127,127).
            this.ControlPoints.Add(new PointF(0.0f, 0.0f));
            this.ControlPoints.Add(new PointF(127.0f, 127.0f));
            this.path = new GraphicsPath();
            this.UpdateCurve();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Dragging = true;
            this.mouseDownPos = e.Location;
            this.RemovedControlPoints.Clear();

            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                // Hit area is 11 pixels square around the point, reaching 5 pixels below and 6
                // above it on each axis.
                RectangleF rect = new RectangleF(this.ControlPoints[i].X - 5.0f, this.ControlPoints[i].Y - 5.0f, 11.0f, 11.0f);
                // Box-local click position: a 200×200 panel puts the box at 36..164, so a click at
                // (100,100) becomes (64,64).
                Point pos = new Point(e.Location.X - (this.Width - 128) / 2, (this.Height + 128) / 2 - e.Location.Y);
                if (rect.Contains(pos))
                {
                    // A plain click on an unselected point starts a new selection; Shift or Ctrl
                    // adds to it, and clicking an already selected point keeps the group so it can
                    // be dragged together.
                    if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0 && !this.SelectedControlPoints.ContainsKey(i))
                    {
                        this.SelectedControlPoints.Clear();
                    }
                    if (!SelectedControlPoints.ContainsKey(i))
                    {
                        this.SelectedControlPoints.Add(i, ControlPoints[i]);
                    }
                    // Rebuilds the anchors: the clicked point anchors at the raw click position
                    // and the others at their current positions, so OnMouseMove measures every
                    // offset from this same mouse down.
                    Dictionary<int, PointF> indexNumPoint = new Dictionary<int, PointF>();
                    foreach (int j in SelectedControlPoints.Keys)
                    {
                        if (j == i)
                        {
                            indexNumPoint.Add(i, pos);
                        }
                        else
                        {
                            indexNumPoint.Add(j, ControlPoints[j]);
                        }
                    }
                    SelectedControlPoints = indexNumPoint;
                    this.Refresh();
                    return;
                }
            }

            // No point was hit; next test whether the click lies within 5 pixels vertically of the
            // drawn curve, reading the path point whose index equals the local X.
            this.Dragging = false;
            int centerPos = (this.Width - 128) / 2;
            if (this.path.PathPoints != null && e.Location.X > centerPos && e.Location.X - centerPos < this.path.PathPoints.Length - 1 && Math.Abs(e.Location.Y - this.path.PathPoints[new Point(e.Location.X - (this.Width - 128) / 2, (this.Height + 128) / 2 - e.Location.Y).X].Y) < 5.0f)
            {
                // Starts at 1 because point 0 sits at X 0 and the click is right of the box edge;
                // stops at the first point whose X is not left of the click.
                int k = 1;
                while (new Point(e.Location.X - (this.Width - 128) / 2, (this.Height + 128) / 2 - e.Location.Y).X > this.ControlPoints[k].X)
                {
                    k++;
                }

                // A new point is inserted only when the click falls strictly between two points; a
                // click at an existing point's X reuses that point at index k.
                if (new Point(e.Location.X - (this.Width - 128) / 2, (this.Height + 128) / 2 - e.Location.Y).X < this.ControlPoints[k].X)
                {
                    this.ControlPoints.Insert(k, new PointF(e.Location.X - (this.Width - 128) / 2, (this.Height + 128) / 2 - e.Location.Y));
                }

                if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                {
                    this.SelectedControlPoints.Clear();
                }
                else
                {
                    // Keeps the existing selection, moving indices at or above k up by one to
                    // follow the insertion.
                    Dictionary<int, PointF> index_Point = new Dictionary<int, PointF>();
                    foreach (int j in this.SelectedControlPoints.Keys)
                    {
                        if (j >= k)
                        {
                            index_Point.Add(j + 1, this.SelectedControlPoints[j]);
                        }
                        else
                        {
                            index_Point.Add(j, this.SelectedControlPoints[j]);
                        }
                    }
                    this.SelectedControlPoints = index_Point;
                }
                // The new or reused point is selected with its own position as anchor, and
                // dragging starts at once.
                this.SelectedControlPoints.Add(k, this.ControlPoints[k]);

                this.UpdateCurve();
                this.Dragging = true;
                return;
            }

            // Clicking empty space clears the selection.
            this.SelectedControlPoints.Clear();
            this.Refresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Dragging = false;
            // Removal runs from the highest index down, so each RemoveAt leaves the indices still
            // to be removed unchanged; selection keys above a removed index drop by one and the
            // removed one is deselected.
            this.RemovedControlPoints.Sort();

            for (int i = this.RemovedControlPoints.Count - 1; i >= 0; i--)
            {
                int removedPos = this.RemovedControlPoints[i];
                Dictionary<int, PointF> indexNumPoint = new Dictionary<int, PointF>();
                foreach (int j in this.SelectedControlPoints.Keys)
                {
                    if (j > removedPos)
                    {
                        indexNumPoint.Add(j - 1, this.SelectedControlPoints[j]);
                    }
                    else if (j < removedPos)
                    {
                        indexNumPoint.Add(j, this.SelectedControlPoints[j]);
                    }
                }
                this.SelectedControlPoints = indexNumPoint;
                this.ControlPoints.RemoveAt(removedPos);
            }
            this.RemovedControlPoints.Clear();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.Dragging)
            {
                foreach (int i in this.SelectedControlPoints.Keys)
                {
                    // Offsets are taken from the mouse-down position, not the last move; an anchor
                    // X of 64 with the mouse 10 pixels right of mouseDownPos gives 74.
                    float x = this.SelectedControlPoints[i].X - (this.mouseDownPos.X - e.Location.X);
                    // The endpoints keep X at 0 and 127 and move only vertically.
                    if (i == 0)
                    {
                        x = 0.0f;
                    }
                    else if (i == (this.ControlPoints.Count - 1))
                    {
                        x = 127.0f;
                    }
                    // value is the distance from the top of the box: anchor Y 64 with the mouse 10
                    // pixels below mouseDownPos gives 127 - 64 + 10 = 73, stored back as Y 54.
                    float value = 127.0f - this.SelectedControlPoints[i].Y - ((float)(this.mouseDownPos.Y - e.Location.Y));
                    if ((i > 0) && (i < (this.ControlPoints.Count - 1)))
                    {
                        // An inner point leaving the box vertically or reaching a neighbour's X is
                        // marked for removal rather than clamped; dragging it back unmarks it.
                        if ((((value < 0.0f) || (value > 127.0f)) || (x <= this.ControlPoints[i - 1].X)) || (this.ControlPoints[i + 1].X <= x))
                        {
                            if (!this.RemovedControlPoints.Contains(i))
                            {
                                this.RemovedControlPoints.Add(i);
                            }
                        }
                        else if (this.RemovedControlPoints.Contains(i))
                        {
                            this.RemovedControlPoints.Remove(i);
                        }
                    }
                    else if (value < 0.0f)
                    {
                        // Endpoints are clamped to the box vertically instead.
                        value = 0.0f;
                    }
                    else if (value > 127.0f)
                    {
                        value = 127.0f;
                    }
                    this.ControlPoints[i] = new PointF(x, 127.0f - value);
                }
                this.UpdateCurve();
                // In this class ValueChanged is raised only here, on every drag step; inserting a
                // point or calling Initialize does not raise it.
                this.OnValueChanged();
            }
        }

        public void UpdateCurve()
        {
            this.CreateCurve();
            this.Refresh();
        }

        public void ClearSelectedPoints()
        {
            this.SelectedControlPoints.Clear();
        }

        /// <summary>
        /// Resets to the same two-point identity line as the constructor and clears the selection.
        /// </summary>
        public void Initialize()
        {
            this.ControlPoints.Clear();
            this.SelectedControlPoints.Clear();
            this.ControlPoints.Add(new PointF(0.0f, 0.0f));
            this.ControlPoints.Add(new PointF(127.0f, 127.0f));
            this.UpdateCurve();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // スムージング
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            e.Graphics.ResetTransform();

            // Grid spacing of 32 pixels splits the 128-pixel box into four cells each way.
            float frame = 32.0f;
            float posLeft = (this.Width - 128) / 2;
            float posTop = (this.Height - 128) / 2;

            e.Graphics.FillRectangle(Brushes.WhiteSmoke, posLeft, posTop, this.Width - posLeft * 2 + 1.0f, this.Height - posTop * 2 + 1.0f);
            e.Graphics.DrawRectangle(Pens.Gray, posLeft, posTop, this.Width - posLeft * 2 + 1.0f, this.Height - posTop * 2 + 1.0f);
            e.Graphics.DrawLine(Pens.LightGray, posLeft + frame, posTop, posLeft + frame, this.Height - posTop);
            e.Graphics.DrawLine(Pens.LightGray, posLeft + frame * 2, (this.Height - 128) / 2, posLeft + frame * 2, this.Height - posTop);
            e.Graphics.DrawLine(Pens.LightGray, posLeft + frame * 3, (this.Height - 128) / 2, posLeft + frame * 3, this.Height - posTop);

            e.Graphics.DrawLine(Pens.LightGray, posLeft, posTop + frame, this.Width - posLeft, posTop + frame);
            e.Graphics.DrawLine(Pens.LightGray, posLeft, posTop + frame * 2, this.Width - posLeft, posTop + frame * 2);
            e.Graphics.DrawLine(Pens.LightGray, posLeft, posTop + frame * 3, this.Width - posLeft, posTop + frame * 3);

            // Shifts X so the path and markers, stored in box-local X, land inside the box; their
            // Y is already in panel coordinates.
            e.Graphics.TranslateTransform((float)((this.Width - 128) / 2), 0.0f);
            e.Graphics.DrawPath(Pens.MidnightBlue, this.path);

            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                if (!this.RemovedControlPoints.Contains(i))
                {
                    if (this.SelectedControlPoints.ContainsKey(i))
                    {
                        // Selected points are drawn filled and others outlined; Y is flipped
                        // against the box bottom at (Height+128)/2.
                        e.Graphics.FillRectangle(Brushes.Black, this.ControlPoints[i].X - 2.0f, (this.Height + 128) / 2 - this.ControlPoints[i].Y - 3.0f, 5.0f, 5.0f);
                    }
                    else
                    {
                        e.Graphics.DrawRectangle(Pens.Black, this.ControlPoints[i].X - 2.0f, (this.Height + 128) / 2 - this.ControlPoints[i].Y - 3.0f, 5.0f, 5.0f);
                    }
                }
            }
        }

        protected void CreateCurve()
        {
            // Kept points are doubled to the 0..254 range so the fit works on the same scale as
            // the 256 entries of Values.
            List<PointF> list = new List<PointF>(this.ControlPoints.Count);
            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                if (!this.RemovedControlPoints.Contains(i))
                {
                    list.Add(new PointF(this.ControlPoints[i].X * 2.0f, this.ControlPoints[i].Y * 2.0f));
                }
            }
            int count = list.Count;
            // Augmented system with one column per equation: rows 0..count-1 hold the coefficients
            // of powers count-1 down to 0, and row count holds the right-hand side.
            double[,] matrix = new double[count + 1, count];
            for (int i = 0; i < (count - 1); i++)
            {
                matrix[i, count - 1] = 0.0;
            }
            // This equation fixes the constant term to the first point's Y, which is the curve's
            // value at X 0 while the first point sits at X 0, as the drag code keeps it.
            matrix[count - 1, count - 1] = 1.0;
            matrix[count, count - 1] = list[0].Y;
            // Each remaining equation makes the polynomial pass through one of the other points,
            // giving a curve of degree count-1 through all kept points.
            for (int i = 0; i < (count - 1); i++)
            {
                for (int j = 0; j < count; j++)
                {
                    matrix[j, i] = Math.Pow(list[i + 1].X, (count - 1) - j);
                }
                matrix[count, i] = list[i + 1].Y;
            }
            // The solved coefficients are read from row count below; when GaussJordan returns
            // false, Values and the path keep their previous contents.
            if (FilterObject.GaussJordan(matrix, count))
            {
                PointF tf = new PointF(0f, 0f);
                // With the default points, scaled to (0,0) and (254,254), the coefficients come
                // out as 1 and 0, so Values[k] is k for every k.
                for (int k = 0; k < 256; k++)
                {
                    double value = 0.0;
                    for (int j = 0; j < count; j++)
                    {
                        value += Math.Pow(k, (count - 1) - j) * matrix[count, j];
                    }
                    if (value < 0.0)
                    {
                        value = 0.0;
                    }
                    else if (value > 255.0)
                    {
                        value = 255.0;
                    }
                    this.Values[k] = (float)value;
                }

                this.path.Reset();
                // The path takes every second sample at half scale, one X step per box pixel; the
                // first point is placed 1 pixel lower.
                tf = new PointF(0.0f, (this.Height + 128) / 2 - this.Values[0] / 2.0f + 1.0f);

                for (int i = 1; i < 127; i++)
                {
                    PointF pf2 = new PointF((float)i, (this.Height + 128) / 2 - this.Values[i * 2] / 2.0f);
                    this.path.AddLine(tf, pf2);
                    tf = pf2;
                }
                PointF pf3 = new PointF(127.0f, (this.Height + 128) / 2 - this.Values[255] / 2.0f);
                this.path.AddLine(tf, pf3);
            }
        }

        /// <summary>
        /// Raises ValueChanged with empty arguments when any handler is attached.
        /// </summary>
        protected void OnValueChanged()
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new EventArgs());
            }
        }
    }
}
