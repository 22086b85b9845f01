/*
 * Provides three WinForms controls for the editor. cylelorScrollBar is a horizontal scroll bar
 * with a 60-pixel TimePanel strip on its left, arrow buttons and a draggable thumb. Position is
 * kept in content units, and the track is EntireWidth long, which grows to cover Position + Width
 * and RightPosition whenever the bar is not being dragged. Arrow clicks, track clicks and thumb
 * drags all go through the Position setter, which raises Scroll and repaints. cylelorSlideBar maps
 * an integer Value between Minimum and Maximum onto a round knob. NoKeySplitContainer is a split
 * container whose keyboard handlers are emptied.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

#region cylelorScrollBar
namespace MikuMikuMoving {
    /// <summary>
    /// Scroll bar whose thumb width is Width times track width over EntireWidth. The thumb, arrow
    /// buttons and track share one DrawHeight-tall row, and thumb geometry is recalculated on each
    /// paint.
    /// </summary>
    internal class cylelorScrollBar : System.Windows.Forms.Panel {

        /// <summary>
        /// Raised by OnScroll with ScrollEventType.EndScroll and the new Position each time the
        /// Position setter changes the value, whether the change came from the mouse or from code.
        /// </summary>
        public event cylelorScrollEventHandler Scroll;

        public cylelorScrollBar() {
            this.DoubleBuffered = true;
            // Everything below is sized from DrawHeight, so it must be set before the paths and
            // rectangles are built. The control is one pixel taller to leave room for the top
            // border line.
            DrawHeight = 15;
            this.Height = DrawHeight + 1;
            this.Margin = new Padding(MarginWidth, 0, MarginWidth, 1);

            leftTriPath = new GraphicsPath();
            rightTriPath = new GraphicsPath();

            #region 右矢印/左三角描画
            // With DrawHeight 15 and integer division, the right arrow is (5,3),(10,7),(5,11) and
            // the left arrow is (9,3),(4,7),(9,11). Both are relative to the button's top-left
            // corner, and OnPaint translates them into place.
            rightTriPath.Reset();
            rightTriPath.StartFigure();
            rightTriPath.AddLines(new Point[] {
                new Point(DrawHeight / 3,        DrawHeight / 4),
                new Point(DrawHeight * 2 / 3,    DrawHeight / 2),
                new Point(DrawHeight / 3,        DrawHeight * 3 / 4)
            });
            rightTriPath.CloseFigure();

            leftTriPath.Reset();
            leftTriPath.StartFigure();
            leftTriPath.AddLines(new Point[] {
                new Point(DrawHeight * 2 / 3 - 1,    DrawHeight / 4),
                new Point(DrawHeight / 3 - 1,        DrawHeight / 2),
                new Point(DrawHeight * 2 / 3 - 1,    DrawHeight * 3 / 4)
            });
            leftTriPath.CloseFigure();
            #endregion


            // Builds the brushes and button rectangles before the first paint. OnPaint fills with
            // those brushes, so they must exist by then.
            UpdateScrollBar(false);

            timePanel = new TimePanel();
            this.Controls.Add(timePanel);
            // Fills the ScrollBarInfoWidth strip left of the left arrow. It is two pixels taller
            // than the bar.
            timePanel.Size = new Size(ScrollBarInfoWidth, DrawHeight + 2);
            timePanel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            timePanel.Location = new Point(MarginWidth, 0);

            // Repeats page steps while the mouse is held on the track outside the thumb.
            // OnMouseDown starts it and OnMouseUp stops it.
            timer = new System.Windows.Forms.Timer();
            timer.Tick += (o, e) => {
                Point ptControl = this.PointToClient(Control.MousePosition);
                // Converts the current mouse X into content units. With Width 400 and EntireWidth
                // 1000, the track is 400-30-60 = 310 pixels, so mouse X 230 maps to
                // (230-15-60)*1000/310 = 500.
                long x = (ptControl.X - DrawHeight - ScrollBarInfoWidth) * EntireWidth / (this.Width - DrawHeight * 2 - ScrollBarInfoWidth - MarginWidth * 2);
                // Pages by one control width toward the mouse until the visible range covers it.
                // Position is only changed when the mouse lies outside Position..Position+Width.
                if (x < Position) {
                    Position -= this.Width;
                }
                else if (x > Position + this.Width) {
                    Position += this.Width;
                }
                // After the 500 ms first delay set in OnMouseDown, later ticks come every 100 ms.
                timer.Interval = 100;
            };
        }

        /// <summary>
        /// A new width changes the thumb size, the right button rectangle and EntireWidth, so
        /// geometry is rebuilt here.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            UpdateScrollBar(false);
        }

        protected virtual void OnScroll() {
            if (Scroll != null) {
                Scroll(System.Windows.Forms.ScrollEventType.EndScroll, Position);
            }
        }

        /// <summary>
        /// Skips work while the thumb is held, so the thumb keeps its size during a drag, unless
        /// force is true. The non-short-circuit | evaluates both operands.
        /// </summary>
        public void UpdateScrollBar(bool force) {
            if (scrollType == ScrollBarControlType.None | force) {
                // The left button starts right after the info strip, and the right button sits at
                // the far edge.
                leftScrollRec = new RectangleF(ScrollBarInfoWidth, 0, DrawHeight, DrawHeight);
                rightScrollRec = new RectangleF(this.Width - DrawHeight, 0, DrawHeight, DrawHeight);

                // The EntireWidth setter calls back into this method on a change. The nested call
                // computes the same value, so its setter does nothing and the recursion stops
                // after one level.
                EntireWidth = Math.Max(Position + this.Width, rightPosition);

                // Thumb width is the visible fraction of the track. With Width 400, EntireWidth
                // 1000 and a 310-pixel track, this gives 400*310/1000 - 1 = 123.
                ScrollBarOriginWidth = (float)this.Width * (this.Width - DrawHeight * 2 - ScrollBarInfoWidth) / (EntireWidth) - 1;
                // Thumbs narrower than 30 pixels are drawn at 30. ScrollBarOriginWidth keeps the
                // unclamped value so movement math can subtract the extra width from the track.
                ScrollBarWidth = Math.Max(ScrollBarOriginWidth, 30);

                // Vertical gradients spanning DrawHeight. They are rebuilt on every update.
                scrollBarBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, DrawHeight), Color.WhiteSmoke, Color.DimGray);
                scrollBarBrush.GammaCorrection = true;

                scrollOverBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, DrawHeight), Color.WhiteSmoke, Color.FromArgb(160, 160, 160));
                scrollOverBrush.GammaCorrection = true;

                this.Refresh();
            }
        }

        /// <summary>
        /// Hit tests in order: thumb, left arrow, right arrow, then the rest of the track. The
        /// first match wins.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            // scrollBarRec is the rectangle computed by the last OnPaint, so hits follow what was
            // last drawn.
            if (scrollBarRec.Contains(e.Location)) {
                scrollType = ScrollBarControlType.Scroll;
            }
            else if (leftScrollRec.Contains(e.Location)) {
                // Arrow buttons step by a tenth of the control width, for example 40 units at
                // Width 400.
                Position -= (this.Width / 10);
            }
            else if (rightScrollRec.Contains(e.Location)) {
                Position += (this.Width / 10);
            }
            else {
                // Same mouse-to-content conversion as the timer tick. With MarginWidth 0 the
                // divisors are equal.
                long x = (e.Location.X - DrawHeight - ScrollBarInfoWidth) * EntireWidth / (this.Width - DrawHeight * 2 - ScrollBarInfoWidth);
                if (x < Position) {
                    Position -= this.Width;
                }
                else if (x > Position + this.Width) {
                    Position += this.Width;
                }
                // The first repeat waits 500 ms, and the tick then shortens the interval to 100
                // ms.
                timer.Interval = 500;
                timer.Start();
            }

            // Drag baselines for OnMouseMove. They are recorded after any arrow or page step
            // above, so a drag is measured from the stepped position.
            mouseDownPos = e.Location;
            oldPosition = position;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            switch (scrollType) {
                case ScrollBarControlType.MouseDrag:
                    // Moves the content opposite to the mouse, one content unit per pixel.
                    Position = oldPosition - (e.Location.X - mouseDownPos.X);
                    break;

                // Scales the mouse delta by EntireWidth over the track length, so the thumb
                // follows the pointer. The Position setter clamps the result to
                // 0..EntireWidth-Width while dragging.
                case ScrollBarControlType.Scroll:
                    if (ScrollBarOriginWidth > 30)
                        Position = oldPosition + (e.Location.X - mouseDownPos.X) * EntireWidth / (this.Width - DrawHeight * 2 - ScrollBarInfoWidth);
                    else {
                        // When the thumb is widened to 30, the distance the thumb can travel
                        // shrinks by 30 - ScrollBarOriginWidth. That amount is removed from the
                        // divisor, matching the placement in OnPaint. For example, an origin width
                        // of 10 removes 20 pixels.
                        Position = oldPosition + (e.Location.X - mouseDownPos.X) * EntireWidth / (this.Width - DrawHeight * 2 - (int)(30 - ScrollBarOriginWidth) - MarginWidth * 2 - ScrollBarInfoWidth);
                    }

                    break;

                case ScrollBarControlType.None:
                    // Hover tracking only runs when no button is held. It invalidates just the
                    // region that changes.
                    if (scrollBarRec.Contains(e.Location)) {
                        overType = ScrollBarOverType.Scroll;
                        this.Invalidate(new Rectangle(0, (int)scrollBarRec.Y, this.Width, (int)scrollBarRec.Height));
                    }
                    else if (leftScrollRec.Contains(e.Location)) {
                        overType = ScrollBarOverType.Left;
                        this.Invalidate(new Rectangle((int)leftScrollRec.X, (int)leftScrollRec.Y, (int)leftScrollRec.Width, (int)leftScrollRec.Height));
                    }
                    else if (rightScrollRec.Contains(e.Location)) {
                        overType = ScrollBarOverType.Right;
                        this.Invalidate(new Rectangle((int)rightScrollRec.X, (int)rightScrollRec.Y, (int)rightScrollRec.Width, (int)rightScrollRec.Height));
                    }
                    else {
                        overType = ScrollBarOverType.None;
                        // Outside every part, the whole bar row is repainted to clear a previous
                        // highlight.
                        this.Invalidate(new Rectangle(0, 0, this.Width, DrawHeight));
                    }

                    break;

            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);

            // Ends a thumb drag, which lets UpdateScrollBar run again on the next position or size
            // change.
            scrollType = ScrollBarControlType.None;

            timer.Stop();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            // A full refresh clears whichever part was highlighted.
            overType = ScrollBarOverType.None;
            this.Refresh();
        }

        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);

            pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Background of the track area, right of the info strip.
            pe.Graphics.FillRectangle(Brushes.Silver, ScrollBarInfoWidth + MarginWidth, 0, this.Width - MarginWidth, DrawHeight);

            pe.Graphics.DrawLine(Pens.DarkGray, 0, 0, this.Width, 0);

            // Maps position into pixels over the track left for thumb travel. With position 500,
            // EntireWidth 1000, Width 400 and a thumb wider than 30, this gives 500*310/1000 + 15
            // + 60 = 230.
            if (ScrollBarOriginWidth > 30)
                ScrollBarPosition = (float)position * (this.Width - DrawHeight * 2 - ScrollBarInfoWidth - MarginWidth * 2) / (EntireWidth) + DrawHeight + MarginWidth + ScrollBarInfoWidth;
            else
                ScrollBarPosition = position * (this.Width - DrawHeight * 2 - (30 - ScrollBarOriginWidth) - MarginWidth * 2 - ScrollBarInfoWidth) / (EntireWidth) + DrawHeight + MarginWidth + ScrollBarInfoWidth;

            // Stored for hit testing in OnMouseDown and OnMouseMove. Those events rely on this
            // paint having run.
            scrollBarRec = new RectangleF(ScrollBarPosition, 0, ScrollBarWidth, DrawHeight - 1);

            if (overType == ScrollBarOverType.Scroll)
                pe.Graphics.FillRectangle(scrollOverBrush, scrollBarRec);
            else
                pe.Graphics.FillRectangle(scrollBarBrush, scrollBarRec);

            pe.Graphics.DrawRectangle(Pens.DimGray, scrollBarRec.X, scrollBarRec.Y, scrollBarRec.Width, scrollBarRec.Height);
            // Four grip lines two pixels apart, at -3, -1, +1 and +3 from the thumb centre.
            pe.Graphics.DrawLine(Pens.WhiteSmoke, scrollBarRec.X + scrollBarRec.Width / 2 - 3, 4, scrollBarRec.X + scrollBarRec.Width / 2 - 3, DrawHeight - 5);
            pe.Graphics.DrawLine(Pens.WhiteSmoke, scrollBarRec.X + scrollBarRec.Width / 2 - 1, 4, scrollBarRec.X + scrollBarRec.Width / 2 - 1, DrawHeight - 5);
            pe.Graphics.DrawLine(Pens.WhiteSmoke, scrollBarRec.X + scrollBarRec.Width / 2 + 1, 4, scrollBarRec.X + scrollBarRec.Width / 2 + 1, DrawHeight - 5);
            pe.Graphics.DrawLine(Pens.WhiteSmoke, scrollBarRec.X + scrollBarRec.Width / 2 + 3, 4, scrollBarRec.X + scrollBarRec.Width / 2 + 3, DrawHeight - 5);

            if (overType == ScrollBarOverType.Left)
                pe.Graphics.FillRectangle(Brushes.WhiteSmoke, leftScrollRec);
            // Moves the origin to the left button so the path built at (0,0) lands inside it.
            // ResetTransform afterwards keeps the shift from carrying into the right button.
            pe.Graphics.TranslateTransform(ScrollBarInfoWidth, 0);
            pe.Graphics.FillPath(Brushes.DimGray, leftTriPath);
            pe.Graphics.DrawRectangle(Pens.DimGray, 0, 0, DrawHeight - 1, DrawHeight - 1);
            pe.Graphics.ResetTransform();

            if (overType == ScrollBarOverType.Right)
                pe.Graphics.FillRectangle(Brushes.WhiteSmoke, rightScrollRec);
            // Same translation for the right button at Width - DrawHeight.
            pe.Graphics.TranslateTransform(this.Width - DrawHeight, 0);
            pe.Graphics.FillPath(Brushes.DimGray, rightTriPath);
            pe.Graphics.DrawRectangle(Pens.DimGray, 0, 0, DrawHeight - 1, DrawHeight - 1);
            pe.Graphics.ResetTransform();
        }

        /// <summary>
        /// Stores the position with only the lower clamp. It raises no Scroll, does not update
        /// EntireWidth and does not repaint, so the caller must refresh.
        /// </summary>
        public void SetPositionWithoutEvent(long _position) {
            if (_position < 0l)
                _position = 0;
            position = _position;
        }

        /// <summary>
        /// スクロールバーの現在の位置を取得・設定します。
        /// </summary>
        public long Position {
            get { return position; }
            // Negative values become 0.
            set {
                if (value < 0)
                    value = 0;
                // The upper limit applies only while the thumb is held. Arrow and page clicks may
                // pass the end, and UpdateScrollBar then grows EntireWidth to Position + Width.
                if (scrollType != ScrollBarControlType.None && value > EntireWidth - this.Width)
                    value = EntireWidth - this.Width;

                // Scroll listeners run before geometry is updated and the control repaints.
                // Setting an unchanged value does nothing.
                if (position != value) {
                    position = value;
                    OnScroll();

                    UpdateScrollBar(false);

                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// スクロールバーの全体幅を取得・設定します。
        /// </summary>
        public long EntireWidth {
            get { return entireWidth; }
            // Outside a drag, the nested UpdateScrollBar replaces an assigned value with the
            // larger of Position + Width and RightPosition.
            set {
                if (entireWidth != value) {
                    entireWidth = value;
                    UpdateScrollBar(false);
                    // Reapplies the setter's clamping against the new width. This changes
                    // something only while the thumb is held.
                    Position = Position;
                }
            }
        }

        /// <summary>
        /// A lower bound for EntireWidth, so the track always reaches at least this far.
        /// </summary>
        public long RightPosition {
            get { return rightPosition; }
            set {
                if (rightPosition != value) {
                    rightPosition = value;
                    UpdateScrollBar(false);
                }
            }
        }

        /// <summary>
        /// Stored and read entirely by the embedded TimePanel.
        /// </summary>
        public long Milliseconds {
            set {
                timePanel.Milliseconds = value;
            }
            get {
                return timePanel.Milliseconds;
            }
        }

        /// <summary>
        /// Left edge of the visible range in content units. It is never negative.
        /// </summary>
        private long position;
        private long rightPosition;
        private long entireWidth;

        private RectangleF scrollBarRec;
        private RectangleF leftScrollRec;
        private RectangleF rightScrollRec;

        /// <summary>
        /// At 0, every MarginWidth term in the geometry drops out.
        /// </summary>
        public const int MarginWidth = 0;
        /// <summary>
        /// Pixel width reserved at the left for the TimePanel. The left arrow starts here.
        /// </summary>
        private const int ScrollBarInfoWidth = 60;

        /// <summary>
        /// Same 30 that UpdateScrollBar, OnMouseMove and OnPaint write as a literal.
        /// </summary>
        private const int ScrollBarMinWidth = 30;

        private float ScrollBarPosition;
        /// <summary>
        /// Proportional thumb width before the 30-pixel minimum. OnMouseMove and OnPaint compare it
        /// with 30 to pick their formulas.
        /// </summary>
        private float ScrollBarOriginWidth;
        private float ScrollBarWidth;

        private LinearGradientBrush scrollBarBrush;
        private LinearGradientBrush scrollOverBrush;

        private GraphicsPath leftTriPath;
        private GraphicsPath rightTriPath;

        /// <summary>
        /// Tells whether the thumb is held, which suspends UpdateScrollBar and enables the upper
        /// clamp.
        /// </summary>
        private ScrollBarControlType scrollType;
        private ScrollBarOverType overType;
        private Point mouseDownPos;
        private long oldPosition;

        public Timer timer;

        private TimePanel timePanel;

        /// <summary>
        /// Height of the bar row and of each square arrow button. It is set to 15 in the
        /// constructor.
        /// </summary>
        private int DrawHeight;
    }
}
#endregion

#region cylelorSlideBar
namespace MikuMikuMoving {
    /// <summary>
    /// Slider whose value is set by clicking anywhere or by dragging the knob. Drawing and hit
    /// testing go through getX and getY, which map Value to pixels.
    /// </summary>
    public class cylelorSlideBar : UserControl {

        /// <summary>
        /// Constructor
        /// </summary>
        public cylelorSlideBar() {
            this.BackColor = Color.Transparent;
            InitializeComponent();
            this.Width = 50;
            // Runs after InitializeComponent so its height and track length replace the designer
            // size.
            initialize();
        }

        /// <summary>
        /// Initialize the control settings
        /// </summary>
        public void initialize() {
            this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            // Uses the radius left by the previous call. On the constructor's call radius is still
            // 0, so with Width 50 the length is 45. The call from OnHandleCreated gives 50-10-5 =
            // 35.
            length = this.Size.Width - (int)radius - left;
            // 10 pixels at ScalingFactor 1. A later change to ScalingFactor only takes effect the
            // next time initialize runs.
            radius = 10 * ScalingFactor;
            fnt = new Font("Arial", 12 * ScalingFactor);
            // Height becomes twice the radius, 20 at scale 1.
            this.Bounds = new Rectangle(this.Location, new Size(this.Width, Convert.ToInt32(radius * 2)));
            this.Invalidate();
        }

        /// <summary>
        /// OnHandleCreated intialize the attribute
        /// </summary>
        /// <param name="e">Parameter type EventArgs</param>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Runs initialize again once the handle exists, so length is computed with the scaled
            // radius.
            initialize();
        }

        /// <summary>
        /// Virtual function that handle the draw method
        /// </summary>
        /// <param name="e">Paramter type PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            DrawPanel(e.Graphics);
        }

        /// <summary>
        /// Virtual function that handles the Resize method
        /// </summary>
        /// <param name="e">Parameter type EventArgs</param>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            // Only repaints. The track length stays as initialize computed it.
            this.Invalidate();
        }
        /// <summary>
        /// Method that draws the button
        /// </summary>
        /// <param name="g">Handle of the graphic window</param>
        void DrawPanel(Graphics g) {
            float x = getX();
            float y = getY();

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            SolidBrush sb;
            if (this.Enabled) {
                sb = new SolidBrush(_color);
            }
            else {
                sb = new SolidBrush(Color.DarkGray);
            }
            // Track bar a quarter of the radius thick, centred vertically.
            g.FillRectangle(sb, (float)left, this.Height / 2 - radius / 8, (float)length, radius / 4);
            // Knob diameter equals radius. Its left edge is x - radius/2 and its top is getY.
            g.FillEllipse(sb, x - radius / 2, y, radius, radius);
            g.FillEllipse(new SolidBrush(Color.White), x - radius / 4, y + radius / 4, radius / 2, radius / 2);
        }

        /// <summary>
        /// Event handler for the MouseMove Method
        /// if value drag then get value from X coordinate 
        /// and call invalidate()
        /// </summary>
        /// <param name="e">Parameter type MouseEventArgs</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            // Drag only follows a press that started on the knob, as tested in OnMouseDown.
            if (drag) {
                Value = getValue(e.X);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Virtual function handles the mouseclick event 
        /// sets the value from the clicked X coordinate
        /// calls the invalidate() for repainting
        /// </summary>
        /// <param name="e">Parameter type MouseEventArgs</param>
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            float x = getX();
            float y = getY();
            float smallY = radius * 3 / 8;
            // A click jumps the value to the clicked x, wherever on the control it lands.
            Value = getValue(e.X);
            this.Invalidate();
        }

        /// <summary>
        /// Virtual function to handle carry on the mouse press event
        /// and stores in drag variable if mouse is pressed over the pointer on panel
        /// </summary>
        /// <param name="e">Parameter type MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            float x = getX();
            float y = getY();
            // The distance is measured from the point at the knob's horizontal centre and top
            // edge, given by getX and getY. Radius is the limit, so the pressable area reaches
            // beyond the drawn knob.
            if (Math.Sqrt(Math.Pow(e.X - x, 2) + Math.Pow(e.Y - y, 2)) < radius) {
                drag = true;
            }
        }

        /// <summary>
        /// Virtual function that ignores the previewKeyDown event
        /// </summary>
        /// <param name="e">Parameter type PreviewKeyDownEventArgs</param>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
        }

        /// <summary>
        /// Virtual function to set the drag attribute to false
        /// </summary>
        /// <param name="e">Parameter type MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            // Ends a knob drag.
            drag = false;
        }

        /// <summary>
        /// Function to get value for the corresponding x coordinate 
        /// Returns integer type value
        /// </summary>
        /// <param name="x">coordinate value type float</param>
        /// <returns>Returns int type</returns>
        int getValue(float x) {
            int value;
            // Maps x linearly onto Minimum..Maximum, then snaps to a multiple of SmallChange
            // counted from 0. Math.Round rounds halves to even. With left 5, length 35, range
            // 1..100 and SmallChange 1, x 22.5 gives 17.5/35*99+1 = 50.5, which rounds to 50.
            value = (int)(Math.Round((((x - left) / length * (Maximum - Minimum)) + Minimum) * (1f / SmallChange)) / (1f / SmallChange));

            if (value < Minimum)
                value = Minimum;
            if (value > Maximum)
                value = Maximum;

            return value;
        }

        /// <summary>
        /// Method to get the x coordinate for the value
        /// </summary>
        /// <returns>Returns float type</returns>
        float getX() {
            // Integer division makes this a whole pixel. With length 35, Value 50 and range
            // 1..100, 35*49/99 = 17, so x is 22. The result is clamped to the track.
            float x = length * (Value - Minimum) / (Maximum - Minimum);
            if (x < 0) {
                x = 0;
            }
            if (x > length) {
                x = length;
            }
            return left + x;
        }

        /// <summary>
        /// Method to get the y coordinate of the control
        /// Returns type float
        /// </summary>
        /// <returns>Returns type float</returns>
        float getY() {
            // Top of the knob, which centres it vertically. At height 20 and radius 10 this is 5.
            return (float)((this.Height - radius) / 2);
        }

        /// <summary>
        /// Method to get the y coordinate of the small control
        /// Returns type float
        /// </summary>
        /// <returns>Returns type float</returns>
        float getSmallY() {
            return top + (float)(radius * 2);
        }

        /// <summary>
        /// Stores the value without clamping and without raising ValueChanged. It repaints only if
        /// the value changed.
        /// </summary>
        public void SetValueWithoutEvent(int value) {
            if (_Value != value) {
                _Value = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Defaults: range 1..100, value 50, SmallChange 1, LargeChange 5.
        /// </summary>
        private int _Minimum = 1, _Maximum = 100, _Value = 50, _SmallChange = 1, _LargeChange = 5;
        private float _scalingFactor = 1;
        private Color _color = Color.DimGray;
        private bool _zoomOption = true;
        private bool _showZoomOption; 

        /// <summary>
        /// gets and set the _value attribute
        /// </summary>
        [Category("Behavior")]
        [Description("Value")]
        public int Value {
            get {
                return _Value;
            }
            set {
                // Out-of-range values are clamped rather than rejected.
                if (value < Minimum) value = Minimum;
                if (value > Maximum) value = Maximum;

                if (_Value != value) {
                    _Value = value;

                    // Handlers run on the caller's thread before the repaint.
                    if (ValueChanged != null)
                        ValueChanged(this, new System.EventArgs());

                    // A set from another thread repaints through a synchronous Invoke on the
                    // control's thread.
                    if (this.InvokeRequired)
                        this.Invoke(new NoArgsEventHandler(() =>this.Refresh()));
                    else
                        this.Refresh();
                }
            }
        }

        public event System.EventHandler ValueChanged;

        /// <summary>
        /// gets and sets the zoom option
        /// </summary>
        [Category("Behavior")]
        [Description("Zoom Option")]
        public bool ZoomOption {
            get {
                return _zoomOption;
            }
            set {
                _zoomOption = value;
            }
        }

        /// <summary>
        /// gets and sets whether the default zoom option is shown
        /// </summary>
        [Category("Behavior")]
        [Description("Show Default Zoom Option")]
        public bool ShowZoomOption {
            get {
                return _showZoomOption;
            }
            set {
                _showZoomOption = value;
            }
        }
        
        /// <summary>
        /// gets and sets the minimum coordinate value 
        /// </summary>
        [Category("Behavior")]
        [Description("Minimum value")]
        public int Minimum {
            get {
                return _Minimum;
            }
            set {
                // No check against Maximum, and Value is not clamped again.
                _Minimum = value;
            }
        }

        /// <summary>
        /// gets and sets the maximum coordinate value
        /// </summary>
        [Category("Behavior")]
        [Description("Maximum value")]
        public int Maximum {
            get {
                return _Maximum;
            }
            set {
                // Accepted only if above the current Minimum. To move 50..100 to 0..20, set
                // Minimum first, because Maximum 20 would be refused while Minimum is 50.
                if (value > Minimum) {
                    _Maximum = value;
                }
            }
        }

        /// <summary>
        /// gets and sets the small coordinate change value
        /// </summary>
        [Category("Behavior")]
        [Description("Small change value")]
        public int SmallChange {
            get {
                return _SmallChange;
            }
            set {
                // Non-positive values are ignored, keeping 1f/SmallChange in getValue finite.
                if (value > 0) {
                    _SmallChange = value;
                }
            }
        }

        /// <summary>
        /// gets and sets the large coordinate change value
        /// </summary>
        [Category("Behavior")]
        [Description("Large change value")]
        public int LargeChange {
            get {
                return _LargeChange;
            }
            set {
                if (value > 0) {
                    _LargeChange = value;
                }
            }
        }
        /// <summary>
        /// gets and sets the Scaling Factor value
        /// </summary>
        [Category("Behavior")]
        [Description("Scaling Factor of the control")]
        public float ScalingFactor {
            get {
                return _scalingFactor;
            }
            set {
                // Non-positive values are ignored because the factor scales the radius and the
                // font size.
                if (value > 0.0) {
                    _scalingFactor = value;
                }
            }
        }
        /// <summary>
        /// gets and sets the Control Color value
        /// </summary>
        [Category("Behavior")]
        [Description("Control color")]
        public Color ControlColor {
            get {
                return _color;
            }
            set {
                // Used by DrawPanel while the control is enabled. Setting it does not repaint.
                _color = value;
            }
        }

        Font fnt;
        /// <summary>
        /// Track length in pixels, set by initialize.
        /// </summary>
        int length;
        float radius;
        bool drag;
        System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Pixel offset of the track's left end, used by getX and getValue.
        /// </summary>
        int left = 5;
        int top = 10;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup. The constructor and initialize then override its 150x30 size.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // strSlideBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DoubleBuffered = true;
            this.Name = "strSlideBar";
            this.Size = new System.Drawing.Size(150, 30);
            this.ResumeLayout(false);
        }

        public delegate void updateEvent();
    }
}
#endregion

#region NoKeySplitContainer

namespace MikuMikuMoving {

    /// <summary>
    /// Split container that ignores keyboard input addressed to it.
    /// </summary>
    class NoKeySplitContainer : SplitContainer {

        public NoKeySplitContainer() {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Not calling base means no base key handling runs and the KeyDown event is not raised.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {

        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {

        }

        /// <summary>
        /// Returns false without calling base, so dialog keys are neither handled here nor passed
        /// on through this control.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            return false;
        }
    }
}
#endregion
