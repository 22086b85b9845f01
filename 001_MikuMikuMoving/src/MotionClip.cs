/*
 * Draws one motion clip as a bar on a sequence timeline and keeps its geometry, selection and drag
 * state. OnPaint first calls UpdateFrame to get the clip's width in frames and its repeat count
 * from the sequence's length, scale and repeat. It then decides whether the clip is visible, fills
 * the base and repeated segments, places up to three marker images, and stores the hit rectangle
 * that Contains uses. OnPaintText reads Painted and EntireWidth, which OnPaint sets, so it must
 * run after it. Move offsets the start frame from the snapshot that MoveStart takes.
 */
using System;
using System.Linq;
using System.Drawing;

namespace MikuMikuMoving
{
    class MotionClip
    {
        protected MotionSequence sequence = null;
        public MotionSequence Sequence
        {
            get { return sequence; }
            protected set { sequence = value; }
        }

        public SequencePanel Parent { get; protected set; }

        public int TrackIndex
        {
            get { return this.Sequence.TrackIndex; }
            set { this.Sequence.TrackIndex = value; }
        }

        /// <summary>
        /// Pixel position of the clip start: the start frame times the key frame width, so start 10
        /// with width 6 gives 60.
        /// </summary>
        public float Left
        {
            get { return this.Sequence.StartClipFrame * SequenceControl.KeyFrameSize.Width; }
        }

        /// <summary>
        /// Set only by UpdateFrame. It is float.MaxValue for a clip with negative length, which has
        /// no end.
        /// </summary>
        public float Right { get; protected set; }

        public float LeftFrame
        {
            get { return this.Sequence.StartClipFrame; }
        }

        public float RightFrame
        {
            get { return this.Sequence.StartClipFrame + WidthFrame; }
        }

        /// <summary>
        /// Frames covered by all repeats together, set by UpdateFrame.
        /// </summary>
        public float WidthFrame { get; protected set; }

        /// <summary>
        /// Pixel width of all repeats. OnPaint updates it only when the clip is visible.
        /// </summary>
        public float EntireWidth { get; protected set; }

        protected bool selected = false;

        protected RectangleF rect;

        public bool Painted { get; protected set; }

        public event MotionClipItemEventHandler SelectedChanged;

        /// <summary>
        /// Snapshot taken by MoveStart. Move adds its offset to MoveStartX, and MoveStartY keeps
        /// the track index from that moment.
        /// </summary>
        public float MoveStartX = 0;
        public int MoveStartY = 0;

        /// <summary>
        /// Clip-local hit areas of the marker images. OnPaint sets a rectangle to zero size when
        /// its marker is not drawn.
        /// </summary>
        public RectangleF OpenRect;
        public RectangleF BlendRect;
        public RectangleF TimeWarpRect;

        protected Brush itemBrush;
        protected Brush repeatBrush;
        public static Brush itemNormalBrush = new SolidBrush(Color.SteelBlue);
        public static Brush selectedItemBrush = new SolidBrush(Color.FromArgb(50, 110, 160));
        public static Brush itemRepeatNormalBrush = new SolidBrush(Color.FromArgb(100, 160, 210));
        public static Brush selectedItemRepeatBrush = new SolidBrush(Color.FromArgb(90, 150, 200));
        public static Brush textBrush = new SolidBrush(Color.WhiteSmoke);
        public const int BlendMarkerWidth = 20;
        public const int BlendMarkerMargin = 2;

        /// <summary>
        /// Selected is already false here, so its setter does nothing and raises no event. That is
        /// why the normal brushes are assigned directly afterwards.
        /// </summary>
        public MotionClip(SequencePanel parent, MotionSequence seq)
        {
            this.Parent = parent;
            this.Sequence = seq;
            this.Height = 46;
            this.Selected = false;
            this.itemBrush = itemNormalBrush;
            this.repeatBrush = itemRepeatNormalBrush;
        }

        /// <summary>
        /// Negative ClipFrameLength means an open-ended clip. frame is set just past the visible
        /// right edge, and both widths become float.MaxValue.
        /// </summary>
        public void UpdateFrame(long leftframe, long rightframe, int parentwidth, out float frame, out int repeat)
        {
            repeat = 1;

            if (sequence.ClipFrameLength < 0)
            {
                frame = rightframe + 1;
                this.WidthFrame = float.MaxValue;
                this.Right = float.MaxValue;
                return;
            }

            // Repeat of zero or less gets an automatic count. With rightframe 100, key frame width
            // 6, length 30 and scale 1 this gives 600/30+1 = 21.
            if (sequence.Repeat <= 0)
            {
                repeat = (int)((rightframe * SequenceControl.KeyFrameSize.Width) / (sequence.ClipFrameLength * sequence.Scale) + 1);
            }
            else
            {
                repeat = sequence.Repeat;
            }

            // One cycle in frames is the length times the scale. For example, 30 × 1.5 = 45, and
            // with 2 repeats WidthFrame is 90. With start 10 and width 6, Right is (10+90)×6 =
            // 600.
            frame = this.sequence.ClipFrameLength * this.sequence.Scale;
            this.WidthFrame = frame * repeat;
            this.Right = (this.Sequence.StartClipFrame + this.WidthFrame) * SequenceControl.KeyFrameSize.Width;
            
        }

        public virtual void OnPaint(Graphics g, long leftframe, long rightframe, int parentwidth)
        {
            float frame;
            int repeat;

            this.UpdateFrame(leftframe, rightframe, parentwidth, out frame, out repeat);

            // The clip is skipped when it ends more than one frame before the visible left edge or
            // starts after the right edge. Painted false also leaves rect and the marker
            // rectangles as they were at the last paint.
            if (sequence.StartClipFrame + this.WidthFrame + 1 < leftframe || rightframe < sequence.StartClipFrame)
            {
                this.Painted = false;
                return;
            }
            else
            {
                this.Painted = true;
            }

            float width = frame * SequenceControl.KeyFrameSize.Width;
            this.EntireWidth = this.WidthFrame * SequenceControl.KeyFrameSize.Width;

            g.FillRectangle(itemBrush, 0, 0, width, this.Height);

            // Repeats after the first use the lighter brush. Each one gets a separator line one
            // pixel left of its boundary.
            for (int i = 1; i < repeat; i++)
            {
                g.FillRectangle(repeatBrush, width * i, 0, width, this.Height);
                g.DrawLine(Pens.SteelBlue, width * i - 1, 1, width * i - 1, this.Height);
            }

            // The width is clipped to the parent width, so the open and time-warp markers and the
            // name are laid out in the visible span only.
            float entirewidth = EntireWidth;
            if (EntireWidth > parentwidth)
            {
                entirewidth = parentwidth;
            }
                  
            // The open marker sits at x 4 and is 20 wide, so it needs more than 24 pixels.
            if (entirewidth > 24)
            {
                this.OpenRect = new RectangleF(4, this.Height - 22, MotionClip.BlendMarkerWidth, MotionClip.BlendMarkerWidth);
                g.DrawImage(Properties.Resources.OpenMotionClip, OpenRect.X, OpenRect.Y);
            }
            else
            {
                this.OpenRect = new RectangleF(0, 0, 0, 0);
            }

            // The blend marker sits at the right end of the full, unclipped width. It needs a
            // positive length, so open-ended and zero-length clips get none.
            if (EntireWidth > 48 && sequence.ClipFrameLength > 0)
            {
                this.BlendRect = new RectangleF(EntireWidth - 22, this.Height - 22, MotionClip.BlendMarkerWidth, MotionClip.BlendMarkerWidth);
                g.DrawImage(Properties.Resources.MotionBlend, BlendRect.X, BlendRect.Y);
            }
            else
            {
                this.BlendRect = new RectangleF(0, 0, 0, 0);
            }

            // The time-warp marker sits at x 26, next to the open marker. It needs more than 72
            // visible pixels.
            if (this.Sequence.ClipFrameLength > 0 && entirewidth > 72)
            {
                this.TimeWarpRect = new RectangleF(26, this.Height - 22, MotionClip.BlendMarkerWidth, MotionClip.BlendMarkerWidth);
                g.DrawImage(Properties.Resources.TimeWarp, TimeWarpRect.X, TimeWarpRect.Y);
            }
            else
            {
                this.TimeWarpRect = new RectangleF(0, 0, 0, 0);
            }
        

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            SizeF size = g.MeasureString(sequence.ClipName, this.Parent.Font);

            // The name is centred in the visible width and drawn only with 76 pixels to spare
            // beside it.
            if (size.Width < entirewidth - 76)
            {
                g.DrawString(sequence.ClipName, this.Parent.Font, MotionClip.textBrush, new PointF((entirewidth - size.Width) / 2, (this.Height - size.Height) / 2));
            }
     
            // Light top and left edges and dark bottom and right edges give the bar a raised
            // border.
            g.DrawLine(Pens.WhiteSmoke, 1, 0, width * repeat - 2, 0);
            g.DrawLine(Pens.WhiteSmoke, 1, 0, 1, this.Height - 1);
            g.DrawLine(Pens.DarkBlue, 1, this.Height, width * repeat - 2, this.Height);
            g.DrawLine(Pens.DarkBlue, width * repeat - 1, 0, width * repeat - 1, this.Height);

            // Hit area for Contains, in clip-local coordinates and spanning all repeats.
            this.rect = new RectangleF(0, 0, width * repeat, this.Height);
        }

        /// <summary>
        /// Draws "length F x scale" at the top right, for example "30.00F x 1.000", and the start
        /// frame at the top left. The start text is drawn only when both texts fit together.
        /// </summary>
        public virtual void OnPaintText(Graphics g, int parentwidth)
        {
            if (!this.Painted)
            {
                return;
            }

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            string frametext = this.Sequence.ClipFrameLength.ToString("0.00") + "F x " + this.Sequence.Scale.ToString("0.000");
            string startText = this.Sequence.StartClipFrame.ToString("0.00") + "F";

            SizeF endFrameSize = g.MeasureString(frametext, this.Parent.Font);
            SizeF startFrameSize = g.MeasureString(startText, this.Parent.Font);

            if (endFrameSize.Width + 2 < EntireWidth)
            {
                g.DrawString(frametext, this.Parent.Font, MotionClip.textBrush, new PointF(EntireWidth - endFrameSize.Width - 2, 1));
            }

            if (endFrameSize.Width + startFrameSize.Width + 4 < EntireWidth)
            {
                g.DrawString(startText, this.Parent.Font, MotionClip.textBrush, new PointF(2, 1));
            }
        }

        public void MoveStart()
        {
            MoveStartX = this.Sequence.StartClipFrame;
            MoveStartY = this.TrackIndex;
        }

        /// <summary>
        /// x is a frame offset from the MoveStart snapshot, and the result is clamped at 0.
        /// MoveStartX 10 with x -15 gives 0.
        /// </summary>
        public void Move(float x)
        {
            this.Sequence.StartClipFrame = MoveStartX + x;

            if (this.Sequence.StartClipFrame < 0)
            {
                this.Sequence.StartClipFrame = 0;
            }
        }

        /// <summary>
        /// Uses the rectangle from the last OnPaint. Before the first paint it is empty, so the
        /// test is false.
        /// </summary>
        public virtual bool Contains(Point p)
        {
            return rect.Contains(p);
        }

        public virtual bool Contains(float x, float y)
        {
            return rect.Contains(x, y);
        }

        /// <summary>
        /// Frame-space bounds with X at the start frame and Y at the track index. Start 10, length
        /// 30, scale 0.5 and repeat 3 give width 45. A repeat of 0 gives width 0 here.
        /// </summary>
        public RectangleF GetFrameRectangle()
        {
            float width = 0.0f;
            if (Sequence.Repeat < 0 || Sequence.ClipFrameLength < 0)
            {
                width = float.MaxValue;
            }
            else
            {
                width = Sequence.ClipFrameLength * Sequence.Scale * Sequence.Repeat;
            }
            return new RectangleF(
                    Sequence.StartClipFrame,
                    TrackIndex,
                    width,
                    TrackIndex);
        }

        protected virtual void OnSelectedChanged()
        {
            if (this.SelectedChanged != null)
            {
                this.SelectedChanged(this);
            }
        }

        /// <summary>
        /// Acts only on a real change: it swaps both brushes and then raises SelectedChanged.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                if (this.selected != value)
                {
                    this.selected = value;

                    if (this.selected)
                    {
                        this.itemBrush = selectedItemBrush;
                        this.repeatBrush = selectedItemRepeatBrush;
                    }
                    else
                    {
                        this.itemBrush = itemNormalBrush;
                        this.repeatBrush = itemRepeatNormalBrush;
                    }
                    this.OnSelectedChanged();
                }
            }
        }

        public virtual int Height { get; set; }

        public bool Disposed { get; protected set; }

        /// <summary>
        /// Only sets the flag. The brushes are static and shared, so none are disposed here.
        /// </summary>
        public void Dispose()
        {
            this.Disposed = true;
        }
    }
}
