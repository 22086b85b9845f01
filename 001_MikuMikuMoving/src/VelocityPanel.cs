/*
 * Draws a scrollable timeline strip of tracks. Each track shows a motion's keyframes as diamonds
 * over per-frame grid lines, plus a line that climbs by a fixed step each frame and drops back at
 * every keyframe. VelocityPanel holds the tracks, docked at the top, and forwards Zoom,
 * SequenceWidth and Position to each of them. A VelocityTrack maps a frame number to a pixel
 * column as frame times Zoom minus Position. SetMotionData hands a keyframe list to one track,
 * which repaints at once.
 */
using SlimDX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    class VelocityPanel : Panel
    {
        private List<VelocityTrack> tracks;

        /// <summary>
        /// Horizontal scroll offset in pixels, kept between 0 and SequenceWidth minus Width by the
        /// Position setter.
        /// </summary>
        private int position;

        public int sequenceWidth;
        private float zoom;
        public float TimeLineInterval
        {
            get;
            set;
        }

        public VelocityPanel()
        {
            this.DoubleBuffered = true;
            this.BackColor = Color.DimGray;

            tracks = new List<VelocityTrack>();

            // The panel starts with one track, so SetMotionData with index 0 works right after
            // construction.
            AddNewTrack();
        }

        public void AddNewTrack()
        {
            VelocityTrack track = new VelocityTrack();
            tracks.Add(track);
            this.Controls.Add(track);
            track.Dock = DockStyle.Top;
        }

        /// <summary>
        /// An index with no track only trips a debug assertion; in a release build the data is
        /// dropped.
        /// </summary>
        public void SetMotionData(int index, List<MotionFrameData> framedata)
        {
            if (index < tracks.Count)
            {
                tracks[index].SetMotionData(framedata);
            }
            else
            {
                //トラック数不足はエラー
                System.Diagnostics.Debug.Assert(false);
            }
        }

        public float Zoom
        {
            get { return this.zoom; }
            set
            {
                this.zoom = value;
                foreach (VelocityTrack track in tracks)
                {
                    track.Zoom = value;
                }
            }
        }

        #region プロパティ

        public int SequenceWidth
        {
            get { return this.sequenceWidth; }
            set
            {
                this.sequenceWidth = value;
                //キートラックスクロール
                foreach (VelocityTrack track in tracks)
                {
                    track.SequenceWidth = value;
                }
            }
        }

        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                if (value < 0) { value = 0; }
                // Clamps so the view never scrolls past the end. With SequenceWidth 1000 and Width
                // 300, a request for 900 becomes 700; if the sequence is narrower than the panel,
                // the offset becomes 0.
                if (value + this.Width > SequenceWidth)
                {
                    if ((SequenceWidth - this.Width) > 0)
                    {
                        value = SequenceWidth - this.Width;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                // Tracks are updated and the panel repainted only when the clamped offset really
                // changes; each track clamps again against its own Width.
                if (this.position != value)
                {
                    this.position = value;
                    //キートラックスクロール
                    foreach (VelocityTrack track in tracks)
                    {
                        track.Position = value;
                    }
                    this.Refresh();
                }
            }
        }

        #endregion
    }


    class VelocityTrack : Panel
    {
        private List<MotionFrameData> framedata;

        public int SequenceWidth
        {
            get;
            set;
        }
        public float TimeLineInterval
        {
            get;
            set;
        }

        public void SetMotionData(List<MotionFrameData> _framedata)
        {
            framedata = _framedata;
            Refresh();
        }

        private float zoom;

        //グラフィックパス
        private GraphicsPath keyframePath;

        //ブラシ
        private Brush keyframeBrush;

        //ペン
        private Pen keyframePen;
        private Pen framelinePen;
        private Pen velocitylinePen;

        private int position;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VelocityTrack()
        {
            //ダブルバッファ
            this.DoubleBuffered = true;

            //高さ
            this.Height = 128;
            
            //背景色
            this.BackColor = Color.DimGray;
            
            //キーフレームグラフィックパス作成
            keyframePath = new GraphicsPath();
            // The diamond is 12 pixels tall and 12 wide, with its top tip at the path origin, so
            // translating to a point puts the diamond just below that point.
            int size = 12;
            keyframePath.Reset();
            keyframePath.StartFigure();
            keyframePath.AddLines(new Point[]
            {
                //パスリスト（ひし形）
                new Point( 0,     0),
                new Point( size/2,  size/2),
                new Point( 0,     size),
                new Point(-size/2,  size/2)
            });
            keyframePath.CloseFigure();

            //ブラシ
            this.keyframeBrush = Brushes.WhiteSmoke;
            this.keyframePen = Pens.Black;

            //ペン
            this.framelinePen = Pens.LightGray;
            this.velocitylinePen = Pens.LightSkyBlue;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            

            float x;
            // Visible frame range, widened by one frame on each side so that partly visible frames
            // are drawn. For example, Position 200, Width 300 and Zoom 10 give x_start 19 and
            // x_end 51.
            int x_start = (int)Math.Max(Position / Zoom - 1, 0);
            int x_end = (int)((Position + this.Width) / Zoom + 1);

            e.Graphics.FillRectangle(Brushes.WhiteSmoke, 0, 2, Width, Height - 4);

            for (int f = x_start; f < x_end; f++)
            {
                x = f * Zoom - Position;
                e.Graphics.DrawLine(framelinePen, x, 2, x, Height -4);
            }

            if (framedata == null || framedata.Count == 0)
            {
                return;
            }

            int keyframe_start = 0;
            // Keys are taken as sorted by frameNumber. keyframe_start becomes the last key whose
            // successor is not before x_start, so a segment entering from the left edge keeps its
            // left key. keyframe_end is the first key at or past x_end, clamped to the last key.
            // With keys at 0, 30, 60 and 90 and the range 19 to 51, keys 0 to 2 are used.
            while ((keyframe_start + 1 < framedata.Count) && (framedata[keyframe_start + 1].frameNumber < x_start))
            {
                keyframe_start++;
            }

            int keyframe_end = keyframe_start;
            while ((keyframe_end < framedata.Count) && (framedata[keyframe_end].frameNumber < x_end))
            {
                keyframe_end++;
            }
            if (keyframe_end >= framedata.Count)
            {
                keyframe_end = framedata.Count - 1;
            }

            //velocity線計算
            if (keyframe_start != keyframe_end)
            {
                float y;
                float prvy = 0;
                // One point per frame between the first and last key used; for example, keys at 0
                // and 60 give 60 points.
                PointF[] velocitypoints = new PointF[framedata[keyframe_end].frameNumber - framedata[keyframe_start].frameNumber];
                int velocitycounter = 0;
                for (int i = keyframe_start; i < keyframe_end; i++)
                {
                    y = 0;
                    int iEnd = (int)(framedata[i + 1].frameNumber - framedata[i].frameNumber);
                    // The angle between neighbouring rotations serves here only as a test: a
                    // segment whose Acos gives NaN adds no points.
                    double rad = Math.Acos(Quaternion.Dot(framedata[i].quaternion, framedata[i + 1].quaternion));
                    
                    if (double.IsNaN(rad) != true)
                    {
                        // Points start at the frame after key i and run through key i+1. y falls
                        // by Sequencer.Range per frame and starts again at 0 for the next segment.
                        // x is in sequence space, as frame times Zoom.
                        for (int j = 1; j <= iEnd; j++)
                        {
                            velocitypoints[velocitycounter] = new PointF((framedata[i].frameNumber + j) * Zoom, y);
                            velocitycounter++;
                            y -= Sequencer.Range;
                        }
                    }
                    
                }
                // Shifts by the scroll offset and moves the origin near the bottom edge, so
                // negative y values draw upward.
                e.Graphics.TranslateTransform(-Position, Height - 2);
                // DrawLines needs at least two points.
                if (velocitypoints.Length >= 2)
                {
                    e.Graphics.DrawLines(velocitylinePen, velocitypoints);
                }
                e.Graphics.ResetTransform();
            }

            for (int i = keyframe_start; i <= keyframe_end; i++)
            {
                // Each key's diamond hangs from mid-height at its frame's pixel column. The
                // transform is reset after each key so the offsets do not add up.
                e.Graphics.TranslateTransform(framedata[i].frameNumber * Zoom - Position, Height / 2f);
                e.Graphics.FillPath(keyframeBrush, keyframePath);
                e.Graphics.DrawPath(keyframePen, keyframePath);
                e.Graphics.ResetTransform();
            }
            return;
        }

        #region プロパティ

        public float Zoom
        {
            get { return this.zoom; }
            set { this.zoom = value; }
        }

        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                if (value < 0) { value = 0; }
                if (value + this.Width > SequenceWidth)
                {
                    if ((SequenceWidth - this.Width) > 0)
                    {
                        value = SequenceWidth - this.Width;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                // Same clamp as the panel's, but against this track's own Width; the track
                // repaints only when the value changes.
                if (this.position != value)
                {
                    this.position = value;
                    this.Refresh();
                }
            }
        }

        #endregion
    }
}
