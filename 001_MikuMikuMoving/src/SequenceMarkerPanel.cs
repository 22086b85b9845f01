/*
 * Draws the frame ruler, the bookmark boxes and the current-frame marker over a horizontally
 * scrolled timeline, and turns left-button clicks and drags into marker moves. FrameToX and
 * XToFrame convert between frames and screen x using KeyFrameSize.Width and the scroll Position,
 * so painting, clicking and dragging all use the same mapping. Marker changes raise MoveMarker and
 * scroll changes raise MovePosition. UpdatePageView tells the pages to redraw after the marker is
 * moved by the mouse or by bookmark navigation. The bookmark list is kept in ascending frame order
 * by sorting after each insertion and before each next or previous search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// Frame ruler above the timeline with the current-frame marker and the bookmarks. Frame f is
    /// drawn at x = (f + 1) * KeyFrameSize.Width - Position, as in SequencePanel. Clicking or
    /// dragging moves the marker; dragging past either edge scrolls.
    /// </summary>
    class SequenceMarkerPanel : Panel
    {
        #region フィールド
        /// <summary>
        /// Current frame, never negative: every setter clamps it at 0.
        /// </summary>
        private long markerPos;
        /// <summary>
        /// Horizontal scroll in pixels, subtracted from every unscrolled x before drawing; never
        /// negative.
        /// </summary>
        private long position;
        /// <summary>
        /// The list is public, so entries can arrive in any order; the navigation methods sort it
        /// again before searching.
        /// </summary>
        public List<Bookmark> bookmarks;
        /// <summary>
        /// True only between a left-button press and the next mouse-up; mouse moves drag the marker
        /// only while it is set.
        /// </summary>
        private bool mouseDowned;

        private GraphicsPath markerPath;
        private Brush markerBrush;
        private Pen markerPen;
        private Brush bookmarkBrush;
        private Pen bookmarkPen;
        private Size bookmarkSize;
        private Font font;

        public event EventHandler MoveMarker;
        public event SequenceMarkerControlEventHandler MovePosition;
        public event EventHandler UpdatePageView;
        #endregion

        public SequenceMarkerPanel()
            : base()
        {
            bookmarks = new List<Bookmark>();
            markerPath = new GraphicsPath();
            // A downward-pointing triangle 10 px wide and 6 px tall, with its tip on x 0; OnPaint
            // shifts it to the marker's x.
            markerPath.AddPolygon(new Point[] { new Point(-5, 0), new Point(5, 0), new Point(0, 6) });
            markerBrush = Brushes.OrangeRed;
            markerPen = new Pen(Color.OrangeRed, 1f);
            bookmarkBrush = Brushes.LightSkyBlue;
            bookmarkPen = new Pen(Color.CornflowerBlue, 1f);
            bookmarkSize = new Size(6, 6);
            font = new Font("Arial", 7.0f);
            this.BackColor = Color.White;
            // Double buffering avoids flicker, and ResizeRedraw repaints the whole ruler when the
            // panel is resized.
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
        }

        #region プロパティ
        /// <summary>
        /// Negative values clamp to 0; MoveMarker is raised only on a change.
        /// </summary>
        public long MarkerPosition
        {
            get { return markerPos; }
            set
            {
                if (value < 0) value = 0;
                if (markerPos != value)
                {
                    markerPos = value;
                    OnMoveMarker();
                }
            }
        }

        /// <summary>
        /// Horizontal scroll in pixels. Negative values clamp to 0; MovePosition is raised only on a
        /// change.
        /// </summary>
        public long Position
        {
            get { return position; }
            set
            {
                if (value < 0) value = 0;
                if (position != value)
                {
                    position = value;
                    OnMovePosition();
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region メソッド
        private float FrameToX(long frame)
        {
            // With a width of 10 and Position 0, frame 0 is at x 10 and frame 3 is at x 40; the +
            // 1 leaves a one-frame margin before frame 0.
            return (frame + 1) * SequenceControl.KeyFrameSize.Width - position;
        }

        private long XToFrame(int x)
        {
            // Subtracting half a frame width before dividing picks the frame whose tick is nearest
            // to x. With width 10 and Position 0, x from 35 to 44 gives frame 3 and x 34 gives
            // frame 2. Small or negative x is clamped to frame 0.
            long frame = (long)((x + position - SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
            return frame < 0 ? 0 : frame;
        }

        /// <summary>
        /// Moves the marker and always raises MoveMarker, even when the frame is unchanged.
        /// </summary>
        public void SetMarkerPosition(long pos)
        {
            markerPos = pos < 0 ? 0 : pos;
            OnMoveMarker();
        }

        public void SetMarkerPositionWithoutEvent(long pos)
        {
            // Only invalidates the ruler; unlike SetMarkerPosition, it raises no MoveMarker event.
            markerPos = pos < 0 ? 0 : pos;
            this.Invalidate();
        }

        /// <summary>
        /// Scrolls so the marker is in view, then asks the pages to redraw.
        /// </summary>
        public void OnUpdatePageView()
        {
            float w = SequenceControl.KeyFrameSize.Width;
            // x is the marker's unscrolled pixel position.
            long x = (long)((markerPos + 1) * w);
            // The marker is within one frame of the left edge, so the view scrolls until the
            // marker sits two frames in. With width 10, marker 5 and Position 100, x is 60,
            // Position becomes 40 and the marker is drawn at 20. Marker 0 gives -10, which the
            // Position setter clamps to 0.
            if (x - w < position)
            {
                Position = (long)(x - w * 2);
            }
            else if (x + w > position + this.Width)
            {
                // The marker is within one frame of the right edge, so the view scrolls until the
                // marker sits at Width minus two frame widths.
                Position = (long)(x + w * 2 - this.Width);
            }
            // This event is raised even when no scroll was needed.
            if (UpdatePageView != null)
            {
                UpdatePageView(this, EventArgs.Empty);
            }
        }

        public void SortBookmark()
        {
            // Sorts by frame in ascending order. List.Sort is not stable, so bookmarks on the same
            // frame may change their relative order.
            bookmarks.Sort((a, b) => a.position.CompareTo(b.position));
        }

        /// <summary>
        /// Toggles a bookmark at the marker.
        /// </summary>
        public void PutBookmark()
        {
            // Only the first match on the marker's frame is removed. A new bookmark gets an empty
            // string as its second argument, and re-sorting keeps the list ascending.
            int index = bookmarks.FindIndex(b => b.position == markerPos);
            if (index >= 0)
            {
                bookmarks.RemoveAt(index);
            }
            else
            {
                bookmarks.Add(new Bookmark(markerPos, ""));
                SortBookmark();
            }
            this.Refresh();
        }

        public void NextBookmark()
        {
            SortBookmark();
            // Find returns the first match, and that is the nearest later bookmark only because
            // the list was just sorted. Past the last bookmark, nothing changes.
            Bookmark next = bookmarks.Find(b => b.position > markerPos);
            if (next != null)
            {
                // SetMarkerPosition raises MoveMarker, then OnUpdatePageView scrolls the marker
                // into view before the repaint.
                SetMarkerPosition(next.position);
                OnUpdatePageView();
                this.Refresh();
            }
        }

        public void PreviousBookmark()
        {
            SortBookmark();
            // On the sorted list, FindLast gives the nearest earlier bookmark.
            Bookmark prev = bookmarks.FindLast(b => b.position < markerPos);
            if (prev != null)
            {
                SetMarkerPosition(prev.position);
                OnUpdatePageView();
                this.Refresh();
            }
        }

        public void DeleteAllBookmarks()
        {
            bookmarks.Clear();
            this.Refresh();
        }
        #endregion

        #region イベント
        protected virtual void OnMoveMarker()
        {
            if (MoveMarker != null)
            {
                MoveMarker(this, EventArgs.Empty);
            }
        }

        protected virtual void OnMovePosition()
        {
            if (MovePosition != null)
            {
                // The handler receives only this panel.
                MovePosition(this);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            float w = SequenceControl.KeyFrameSize.Width;
            // Same grid density as SequencePanel: a tick every mulframe frames, a long tick and a
            // number every mul10frame frames.
            int mulframe = (int)Math.Max(Math.Floor(12 / w), 1);
            int mul10frame = mulframe * 5;
            // Only frames from one before the left edge to one past the right edge are drawn;
            // start is clamped to 0 so no negative frames appear.
            long start = Math.Max(0, (long)(position / w) - 1);
            long end = (long)((position + this.Width) / w) + 1;
            int bottom = this.Height - 1;

            g.DrawLine(Pens.Gray, 0, bottom, this.Width, bottom);
            for (long f = start; f <= end; f++)
            {
                float x = FrameToX(f);
                if (f % mul10frame == 0)
                {
                    g.DrawLine(Pens.DimGray, x, bottom - 8, x, bottom);
                    // The number is drawn just right of the long tick, above its top.
                    g.DrawString(f.ToString(), font, Brushes.DimGray, x + 1, bottom - 8 - font.Height);
                }
                else if (f % mulframe == 0)
                {
                    g.DrawLine(Pens.DarkGray, x, bottom - 3, x, bottom);
                }
            }

            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Bookmark bm in bookmarks)
            {
                float x = FrameToX(bm.position);
                // bounds is recomputed on every paint in current screen coordinates: a 6 by 6 px
                // box centred on the frame's x, 1 px below the top.
                bm.bounds = new Rectangle((int)x - bookmarkSize.Width / 2, 1, bookmarkSize.Width, bookmarkSize.Height);
                g.FillRectangle(bookmarkBrush, bm.bounds);
                g.DrawRectangle(bookmarkPen, bm.bounds);
            }

            float mx = FrameToX(markerPos);
            g.DrawLine(markerPen, mx, 0, mx, bottom);
            // The triangle is defined around x 0, so it is moved to the marker. Resetting the
            // transform afterwards keeps later drawing from being offset.
            g.TranslateTransform(mx, 0);
            g.FillPath(markerBrush, markerPath);
            g.ResetTransform();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts a drag.
            if (e.Button != MouseButtons.Left) return;
            mouseDowned = true;
            // A click on a bookmark jumps to it exactly.
            Bookmark hit = bookmarks.Find(b => b.Contains(e.Location));
            // When no bookmark is hit, the frame nearest to the click is used.
            MoveMarkerTo(hit != null ? hit.position : XToFrame(e.X));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!mouseDowned) return;
            if (e.X < 0)
            {
                // Left of the panel, the view scrolls left by the overshoot in pixels on each
                // mouse move, so it scrolls faster the further out the pointer is. The setter
                // stops it at 0.
                Position = position + e.X;
            }
            else if (e.X > this.Width)
            {
                // Right of the panel, the view scrolls right by the overshoot.
                Position = position + e.X - this.Width;
            }
            // x is clamped into the panel so the marker follows the visible edge while the view
            // scrolls.
            MoveMarkerTo(XToFrame(Math.Max(0, Math.Min(e.X, this.Width))));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mouseDowned = false;
        }

        private void MoveMarkerTo(long frame)
        {
            // Nothing is raised or repainted when the frame is unchanged, so a pointer held still
            // on one frame does no work.
            if (frame != markerPos)
            {
                // Setting the property clamps the value and raises MoveMarker before
                // UpdatePageView; Refresh then paints at once.
                MarkerPosition = frame;
                if (UpdatePageView != null)
                {
                    UpdatePageView(this, EventArgs.Empty);
                }
                this.Refresh();
            }
        }
        #endregion
    }
}
