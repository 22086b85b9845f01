/*
 * An editable tone curve on a 256x256 square centred in the panel. The user clicks and drags
 * control points, and clicking near the curve adds a point. Dragging an inner point out of the
 * square, or past a neighbour, marks it to be deleted on mouse up. After each change CreateCurve
 * fits one polynomial through the points that are not marked and samples it into Values[0..255].
 * OnPaint draws the cached path. During a drag, ControlPoints, SelectedControlPoints and
 * RemovedControlPoints must stay consistent by index, because insertions and deletions renumber
 * them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MikuMikuMoving.Controls
{
    internal class MotionBlendCurvePanel : Panel
    {
        /// <summary>
        /// Curve coordinates: X runs 0..255 to the right and Y 0..255 upward. Dragging pins the
        /// first point at X 0 and the last at X 255, and marks any inner point that crosses a
        /// neighbour, so X stays ascending.
        /// </summary>
        public List<PointF> ControlPoints;
        /// <summary>
        /// Maps each selected index to its position when the drag began; OnMouseMove offsets from
        /// these, so movements do not accumulate between events.
        /// </summary>
        protected Dictionary<int, PointF> SelectedControlPoints;
        /// <summary>
        /// Indices of inner points dragged out of range; they are hidden and left out of the curve
        /// until mouse up deletes them, or removed from this list if dragged back.
        /// </summary>
        protected List<int> RemovedControlPoints;

        /// <summary>
        /// The curve sampled at each integer X from 0 to 255, clamped to 0..255.
        /// </summary>
        public float[] Values;

        protected bool Dragging;
        /// <summary>
        /// Screen position of the press, used as the origin for drag offsets.
        /// </summary>
        protected Point mouseDownPos;
        /// <summary>
        /// Screen-space polyline of Values, with x relative to the square's left edge; OnMouseDown
        /// indexes its points by curve X to hit-test the line.
        /// </summary>
        protected GraphicsPath path;

        public event EventHandler ValueChanged;

        public MotionBlendCurvePanel()
        {
            this.ControlPoints = new List<PointF>();
            this.SelectedControlPoints = new Dictionary<int, PointF>();
            this.RemovedControlPoints = new List<int>();

            this.Values = new float[256];

            this.DoubleBuffered = true;

            // The default straight line from (0,0) to (255,255) gives Values[x] = x.
            this.ControlPoints.Add(new PointF(0F, 0F));
            this.ControlPoints.Add(new PointF(255F, 255F));

            this.path = new GraphicsPath();
            this.UpdateCurve();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Dragging = true;
            this.mouseDownPos = e.Location;

            this.RemovedControlPoints.Clear();

            RectangleF rect;
            // Converts to curve coordinates. For Width 300 and Height 300, a click at (50, 200)
            // becomes (50-22, 278-200) = (28, 78).
            Point pos = new Point(e.Location.X - ((this.Width - 256) / 2), (this.Height + 256) / 2 - e.Location.Y);
            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                // An 11x11 box centred on the control point.
                rect = new RectangleF(this.ControlPoints[i].X - 5, this.ControlPoints[i].Y - 5, 11, 11);
                if (rect.Contains(pos))
                {
                    // A plain click on an unselected point replaces the selection. With Ctrl or
                    // Shift, or on a point already selected, the selection is kept so several
                    // points drag together.
                    if ((ModifierKeys & (Keys.Control | Keys.Shift)) == 0 && !this.SelectedControlPoints.ContainsKey(i)) this.SelectedControlPoints.Clear();
                    if (!this.SelectedControlPoints.ContainsKey(i)) this.SelectedControlPoints.Add(i, this.ControlPoints[i]);

                    // Rebuilds the drag origins: the clicked point takes the press position and
                    // the others take their current positions.
                    Dictionary<int, PointF> sdic = new Dictionary<int, PointF>();
                    foreach (int ii in this.SelectedControlPoints.Keys)
                    {
                        if (ii == i) sdic.Add(i, pos);
                        else sdic.Add(ii, this.ControlPoints[ii]);
                    }
                    this.SelectedControlPoints = sdic;

                    this.Refresh();
                    return;
                }
            }
            // No control point was hit.
            this.Dragging = false;

            int edge = (this.Width - 256) / 2;
            if (this.path.PathPoints != null)
            {
                // A click within 5 px vertically of the drawn curve adds a point; pos.X picks the
                // path vertex for that column.
                if (e.Location.X > edge && e.Location.X - edge < this.path.PathPoints.Length - 1 && Math.Abs(e.Location.Y - this.path.PathPoints[pos.X].Y) < 5)
                {
                    // Finds the first point at or right of the click, starting after the left end;
                    // the right end at X 255 ends the search.
                    int idx = 1;
                    while (pos.X > this.ControlPoints[idx].X) idx++;
                    // Inserts only when no point already has this X, so X values stay strictly
                    // ascending.
                    if (pos.X < this.ControlPoints[idx].X)
                    {
                        this.ControlPoints.Insert(idx, new PointF(e.Location.X - ((this.Width - 256) / 2), (this.Height + 256) / 2 - e.Location.Y));
                    }

                    if ((ModifierKeys & (Keys.Control | Keys.Shift)) == 0) this.SelectedControlPoints.Clear();
                    else
                    {
                        // With a modifier the selection is kept, and indices at or after idx move
                        // up by one to follow the shifted list.
                        Dictionary<int, PointF> sdic = new Dictionary<int, PointF>();
                        foreach (int ii in this.SelectedControlPoints.Keys)
                        {
                            if (ii >= idx) sdic.Add(ii + 1, this.SelectedControlPoints[ii]);
                            else sdic.Add(ii, this.SelectedControlPoints[ii]);
                        }
                        this.SelectedControlPoints = sdic;
                    }
                    this.SelectedControlPoints.Add(idx, this.ControlPoints[idx]);
                    this.UpdateCurve();

                    // The new point can be dragged at once without a second press.
                    this.Dragging = true;
                    return;
                }
            }

            // A click on empty space deselects everything.
            this.SelectedControlPoints.Clear();
            this.Refresh();

            return;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.Dragging = false;

            // Deletes from the highest index down, so the lower pending indices stay valid. Each
            // step drops the removed index from the selection and shifts higher indices down.
            // Example: pending {2,4} with selection {1,2,4,5} gives {1,2,4} after removing 4, then
            // {1,3} after removing 2.
            this.RemovedControlPoints.Sort();
            for (int i = this.RemovedControlPoints.Count - 1; i >= 0; i--)
            {
                int idx = this.RemovedControlPoints[i];
                Dictionary<int, PointF> sdic = new Dictionary<int, PointF>();
                foreach (int ii in this.SelectedControlPoints.Keys)
                {
                    if (ii > idx) sdic.Add(ii - 1, this.SelectedControlPoints[ii]);
                    else if (ii < idx) sdic.Add(ii, this.SelectedControlPoints[ii]);
                }
                this.SelectedControlPoints = sdic;

                this.ControlPoints.RemoveAt(idx);
            }
            this.RemovedControlPoints.Clear();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.Dragging)
            {
                foreach (int i in this.SelectedControlPoints.Keys)
                {
                    // X follows the horizontal mouse offset from the press.
                    float x = this.SelectedControlPoints[i].X - (this.mouseDownPos.X - e.Location.X);
                    // The end points never move sideways.
                    if (i == 0) x = 0;
                    else if (i == this.ControlPoints.Count - 1) x = 255;

                    // y is measured downward, so adding the screen offset works directly; in
                    // effect the point's Y drops by as many pixels as the mouse moves down.
                    float y = 255 - this.SelectedControlPoints[i].Y - (this.mouseDownPos.Y - e.Location.Y);
                    if (0 < i && i < this.ControlPoints.Count - 1)
                    {
                        // An inner point dragged outside the square or past a neighbour's X is
                        // marked for deletion. It still follows the mouse, so dragging it back
                        // keeps it.
                        if (y < 0 || y > 255 || x <= this.ControlPoints[i - 1].X || this.ControlPoints[i + 1].X <= x)
                        {
                            if (!this.RemovedControlPoints.Contains(i)) this.RemovedControlPoints.Add(i);
                        }
                        else
                        {
                            if (this.RemovedControlPoints.Contains(i)) this.RemovedControlPoints.Remove(i);
                        }
                    }
                    else
                    {
                        // The end points are clamped to the square instead of being deleted.
                        if (y < 0) y = 0;
                        else if (y > 255) y = 255;
                    }
                    this.ControlPoints[i] = new PointF(x, 255 - y);
                }
                // The curve is refitted on every move, so Values and ValueChanged follow the drag
                // live.
                this.UpdateCurve();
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

        public void Initialize()
        {
            this.ControlPoints.Clear();
            this.SelectedControlPoints.Clear();

            this.ControlPoints.Add(new PointF(0F, 0F));
            this.ControlPoints.Add(new PointF(255F, 255F));

            this.UpdateCurve();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.ResetTransform();

            // Grid lines fall at each quarter, every 64 px.
            int split = 256 / 4;
            int edgeh = (this.Width - 256) / 2;
            int edgev = (this.Height - 256) / 2;
            e.Graphics.FillRectangle(System.Drawing.Brushes.WhiteSmoke, edgeh, edgev, this.Width - (edgeh * 2) + 1, this.Height - (edgev * 2) + 1);
            e.Graphics.DrawRectangle(System.Drawing.Pens.Gray, edgeh, edgev, this.Width - (edgeh * 2) + 1, this.Height - (edgev * 2) + 1);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh + split, edgev, edgeh + split, this.Height - edgev);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh + split * 2, (this.Height - 256) / 2, edgeh + split * 2, this.Height - edgev);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh + split * 3, (this.Height - 256) / 2, edgeh + split * 3, this.Height - edgev);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh, edgev + split, this.Width - edgeh, edgev + split);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh, edgev + split * 2, this.Width - edgeh, edgev + split * 2);
            e.Graphics.DrawLine(System.Drawing.Pens.LightGray, edgeh, edgev + split * 3, this.Width - edgeh, edgev + split * 3);

            // Shifts the drawing so curve X lands on the square; path Y is already in screen
            // coordinates.
            e.Graphics.TranslateTransform((this.Width - 256) / 2, 0);
            e.Graphics.DrawPath(System.Drawing.Pens.MidnightBlue, this.path);

            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                if (!this.RemovedControlPoints.Contains(i))
                {
                    // Selected points are drawn filled and the others as outlines.
                    if (this.SelectedControlPoints.ContainsKey(i))
                    {
                        e.Graphics.FillRectangle(System.Drawing.Brushes.Black, this.ControlPoints[i].X - 2, (this.Height + 256) / 2 - this.ControlPoints[i].Y - 3, 5, 5);
                    }
                    else
                    {
                        e.Graphics.DrawRectangle(System.Drawing.Pens.Black, this.ControlPoints[i].X - 2, (this.Height + 256) / 2 - this.ControlPoints[i].Y - 3, 5, 5);
                    }
                }
            }
        }

        /// <summary>
        /// Fits a single polynomial of degree n-1 through the n points that are not marked, so
        /// moving any point reshapes the whole curve.
        /// </summary>
        protected void CreateCurve()
        {
            List<PointF> cpoints = new List<PointF>(this.ControlPoints.Count);
            for (int i = 0; i < this.ControlPoints.Count; i++)
            {
                if (!this.RemovedControlPoints.Contains(i)) cpoints.Add(new PointF(this.ControlPoints[i].X, this.ControlPoints[i].Y));
            }
            int n = cpoints.Count;

            // Builds an augmented system indexed column first: matrix[i, j] is the coefficient of
            // x^(n-1-i) in row j, and matrix[n, j] is the right-hand side. The last row sets the
            // constant term to the first point's Y, which holds because that point stays at X 0.
            // With the two default points, 255a+b=255 and b=0 give a=1 and b=0, so Values[x]=x.
            double[,] matrix = new double[n + 1, n];
            for (int j = 0; j < n - 1; j++) matrix[j, n - 1] = 0;
            matrix[n - 1, n - 1] = 1;
            matrix[n, n - 1] = cpoints[0].Y;
            for (int j = 0; j < n - 1; j++)
            {
                for (int i = 0; i < n; i++)
                {
                    matrix[i, j] = Math.Pow(cpoints[j + 1].X, (n - 1) - i);
                }
                matrix[n, j] = cpoints[j + 1].Y;
            }

            // The coefficients are read from matrix[n, i]. If GaussJordan returns false, Values
            // and path keep the previous curve.
            if (FilterObject.GaussJordan(matrix, n))
            {
                PointF pe = new PointF(0, 0), pd = new PointF(0, 0);
                double y;
                for (int x = 0; x < 256; x++)
                {
                    y = 0;
                    for (int i = 0; i < n; i++)
                    {
                        y += Math.Pow(x, (n - 1) - i) * matrix[n, i];
                    }
                    // A high-degree fit can overshoot, so each sample is clamped to 0..255.
                    if (y < 0) y = 0;
                    else if (y > 255) y = 255;
                    this.Values[x] = (float)y;
                }

                this.path.Reset();
                // The first vertex is drawn 1 px lower than the others.
                pe = new PointF(0, (this.Height + 256) / 2 - this.Values[0] + 1);
                for (int x = 1; x < 255; x++)
                {
                    pd = new PointF(x, (this.Height + 256) / 2 - this.Values[x]);
                    this.path.AddLine(pe, pd);
                    pe = pd;
                }
                pd = new PointF(255F, (this.Height + 256) / 2 - this.Values[255]);
                this.path.AddLine(pe, pd);
            }
        }

        /// <summary>
        /// In this class only OnMouseMove calls this, so Initialize and point insertion or deletion
        /// do not raise ValueChanged.
        /// </summary>
        protected void OnValueChanged()
        {
            if (this.ValueChanged != null) this.ValueChanged(this, new EventArgs());
        }
    }
}
