/*
 * Draws a horizontal frame timeline. It shows a track between fixed side margins, black bookmark
 * tabs at their frame positions, a round marker at the current frame, and the last frame number at
 * the right. Clicking or dragging maps the mouse x to a frame in 0..LastFrame and moves the
 * marker. MoveMarker is raised only when the frame changes. Paths, pens and the font are built
 * once in the constructor and reused on every paint. Setting LastFrame repaints, marshalling to
 * the UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    /// <summary>
    /// フレームタイムラインまんけつぱねる用
    /// </summary>
    class FrameTimeLinePanel : Panel
    {
        #region フィールド
        /// <summary>
        /// マーカーの左
        /// </summary>
        private static int leftmargin = 20;
        /// <summary>
        /// マーカーの右
        /// </summary>
        private static int rightmargin = 50;

        /// <summary>
        /// マーカー位置
        /// </summary>
        private long markerPos;
        /// <summary>
        /// Last frame of the timeline. At 0 or below, OnPaint draws only the track and the bottom
        /// line.
        /// </summary>
        private long lastframe;

        /// <summary>
        /// Must be non-null whenever lastframe is positive, since OnPaint iterates it. Each entry's
        /// position is a frame number.
        /// </summary>
        public List<Bookmark> bookmarks;

        public Point mouseDownPos;
        /// <summary>
        /// True between mouse down and mouse up. OnMouseMove moves the marker only while it is set.
        /// </summary>
        public bool mouseDowned;

        private GraphicsPath markerPath;
        private Pen markerPen;
        private Brush markerBrush;

        private GraphicsPath bookmarkPath;
        private Pen bookmarkPen;
        private Brush bookmarkBrush;
        private Size bookmarkSize;

        private Font font;

        public event EventHandler MoveMarker;
        #endregion

        #region コンストラクタ

        public FrameTimeLinePanel()
            : base()
        {
            this.markerPath = new GraphicsPath();
            this.markerPen = new Pen(Color.DimGray, 1f);
            this.markerBrush = Brushes.LightSteelBlue;

            this.bookmarkPath = new GraphicsPath();
            this.bookmarkPen = new Pen(Color.CornflowerBlue, 1f);
            this.bookmarkSize = new Size(6, 4);
            this.bookmarkBrush = new LinearGradientBrush(new Point(0, 0), new Point(bookmarkSize.Width, bookmarkSize.Height), Color.WhiteSmoke, Color.LightSkyBlue);

            this.font = new Font("Arial", 8.0f);
            this.DoubleBuffered = true;
            // Builds the marker and bookmark shapes once. OnPaint only translates them into place.
            CreatePath();
        }
        #endregion

        #region イベント
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            //横線
            e.Graphics.DrawRectangle(Pens.DarkGray, leftmargin, bookmarkSize.Height+5, Width - leftmargin - rightmargin, 2);
            //下線
            e.Graphics.DrawLine(Pens.Gray, 0, Height - 1, Width, Height - 1);

            if (lastframe > 0)
            {
                //ブックマーク
                for (int i = 0; i < bookmarks.Count; i++)
                {
                    // The transform is reset for each tab because TranslateTransform accumulates.
                    // Example: Width 270 gives a 200 px track, so frame 50 of 100 maps to 100 - 3
                    // + 20 = 117.
                    e.Graphics.ResetTransform();

                    e.Graphics.TranslateTransform((int)((Width - leftmargin - rightmargin) * ((double)bookmarks[i].position / lastframe) - bookmarkSize.Width / 2) + leftmargin, 2);
                    e.Graphics.FillPath(Brushes.Black, bookmarkPath);
                    e.Graphics.DrawPath(bookmarkPen, bookmarkPath);
                }

                //マーカー
                if (markerPos <= lastframe)
                {
                    // Drawn only when markerPos is at most lastframe. It uses the same mapping
                    // minus 2 px, just under the bookmark row, so frame 50 of 100 lands at x =
                    // 118.
                    e.Graphics.ResetTransform();


                    e.Graphics.TranslateTransform((int)((Width - leftmargin - rightmargin) * ((double)markerPos / lastframe) - 2) + leftmargin, bookmarkSize.Height + 1);
                    e.Graphics.FillPath(markerBrush, markerPath);
                    e.Graphics.DrawPath(markerPen, markerPath);
                }

                e.Graphics.ResetTransform();
                SizeF lfstrsize = e.Graphics.MeasureString(lastframe.ToString(), font);
                // The last frame number is right-aligned 2 px from the edge and vertically
                // centered on the track line at y = bookmark height + 5.
                e.Graphics.DrawString(lastframe.ToString(), font, Brushes.DimGray, Width - lfstrsize.Width - 2, bookmarkSize.Height + 5 - lfstrsize.Height / 2);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.mouseDownPos = e.Location;

            // This is the inverse of the paint mapping. lastframe * (x - left margin) is computed
            // in long arithmetic, then divided as a double and truncated. Example: x = 120 on a
            // 200 px track with lastframe 100 gives 50. Clicks in the left margin go negative and
            // clamp to 0, and clicks past the track clamp to lastframe.
            long pos = (long)((double)(this.lastframe * (e.Location.X - leftmargin)) / (Width - leftmargin - rightmargin));
            if (pos < 0)
            {
                pos = 0;
            }
            else if (pos > this.lastframe)
            {
                pos = this.lastframe;
            }
            // MoveMarker fires and the panel repaints only when the frame actually changes, so
            // clicking the current frame does nothing visible.
            if (this.markerPos != pos)
            {
                this.markerPos = pos;
                this.OnMoveMarker();

                this.Refresh();
            }
            this.mouseDowned = true;

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.mouseDowned)
            {
                // Dragging uses the same mapping and clamping as a click.
                long pos = (long)((double)(this.lastframe * (e.Location.X - leftmargin)) / (Width - leftmargin - rightmargin));
                if (pos < 0)
                {
                    pos = 0;
                }
                else if (pos > this.lastframe)
                {
                    pos = this.lastframe;
                }
                if (this.markerPos != pos)
                {
                    this.markerPos = pos;
                    this.OnMoveMarker();
                    this.Refresh();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.mouseDowned = false;

        }

        protected virtual void OnMoveMarker()
        {
            // Raises MoveMarker with empty args. Handlers read MarkerPosition to get the new
            // frame.
            if (this.MoveMarker != null)
            {
                this.MoveMarker(this, new EventArgs());
            }
        }
        #endregion

        #region メソッド

        protected void CreatePath()
        {
            markerPath.Reset();
            markerPath.StartFigure();

            // The marker is an 8x8 circle whose top-left corner sits at the translated origin.
            markerPath.AddEllipse(0, 0, 8, 8);

            markerPath.CloseFigure();

            bookmarkPath.Reset();

            // cs is the corner arc diameter. Four 90° arcs, going clockwise from the top-left,
            // trace a 6x4 rounded tab, and CloseFigure adds the left edge.
            int cs = 1;

            bookmarkPath.StartFigure();
            bookmarkPath.AddArc(0, 0, cs, cs, 180f, 90f);
            bookmarkPath.AddArc(bookmarkSize.Width - cs, 0, cs, cs, 270f, 90f);
            bookmarkPath.AddArc(bookmarkSize.Width - cs, bookmarkSize.Height - cs, cs, cs, 0, 90f);
            bookmarkPath.AddArc(0, bookmarkSize.Height - cs, cs, cs, 90, 90);
            bookmarkPath.CloseFigure();

        }
        #endregion

        #region プロパティ

        public long MarkerPosition
        {
            get { return this.markerPos; }
            // Setting the position neither repaints nor raises MoveMarker, so the caller has to
            // refresh.
            set { this.markerPos = value; }
        }
        public long LastFrame
        {
            get { return this.lastframe; }
            set 
            { 
                this.lastframe = value;
                // The field is written on the calling thread first. From a non-UI thread, the
                // repaint is marshalled with Invoke, which blocks until the UI thread has painted.
                if (this.InvokeRequired)
                {
                    Invoke(new NoArgsEventHandler(delegate
                    {
                        this.Refresh();
                    }));
                    return;
                }
                this.Refresh();
            }
        }


        #endregion
    }
}
