/*
 * Draws and edits one horizontal row of audio items in a sequence panel. The row has a title
 * column left of SplitterDistance and, to its right, one box per MediaFile showing its volume
 * envelope, waveform image tiles and frame-number labels. OnPaintBackground records PositionY, and
 * getMediaFileRectangle, Contains and all hit-testing depend on that value, so painting must run
 * before mouse handling can use the current layout. Mouse handling works as a small state machine:
 * OnMouseMove arms a left-edge trim when the cursor hovers there, OnMouseDown turns the armed
 * state into a drag, and OnMouseUp clears it. Times are long counts at 10,000,000 per second;
 * frames come from dividing by that and multiplying by SystemController.FPS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    class AudioSequenceTrack
    {
        public AudioSequencePanel Parent { get; protected set; }
        public int Index { get; protected set; }
        public int Height { get; protected set; }
        public int Width { get { return Parent.Width; } }
        public int PositionY { get; protected set; }

        /// <summary>
        /// Kept ordered by StartTime by AddMediaFile and SortMediaItem. selectedItems holds
        /// positions in this list, so any reordering changes what those positions point to.
        /// </summary>
        public List<MediaFile> mediaList;
        /// <summary>
        /// Horizontal scroll offset in pixels. getMediaFileRectangle subtracts it and the waveform
        /// tile math adds it. It is written through Position, which clamps it at zero.
        /// </summary>
        protected long position;

        /// <summary>
        /// Set by OnMouseMove when the cursor hovers over an item's left edge, read by OnMouseDown
        /// to start a drag, and reset by OnMouseUp.
        /// </summary>
        protected MouseOperationType operation = MouseOperationType.None;
        protected int targetIndex = -1;
        protected bool dragging;
        protected Point mouseDownPos;
        /// <summary>
        /// Snapshots taken at the start of a drag. OnMouseMove adds the total mouse delta since the
        /// press to these values, so each move recomputes from the press instead of accumulating.
        /// </summary>
        protected long valueWhenMouseDown;
        protected double startValWhenMouseDown;

        protected Font font;
        protected Brush textBrush;
        protected Pen textPen;
        /// <summary>
        /// Indices into mediaList, not MediaFile references. SelectRange and OnMouseDown append to
        /// it, and ClearSelections empties it.
        /// </summary>
        public List<int> selectedItems;
        public Color BackColor { get; set; }
        public Color TitleBackColor { get; set; }
        public Color NormalTitleColor;
        public Color NormalTrackColor;
        public virtual int SplitterDistance { get; set; }
        protected static readonly Brush normalTextBrush = Brushes.Black;
        protected static readonly Brush selectedTextBrush = Brushes.Black;

        protected static readonly LinearGradientBrush normalItemBrush;
        protected static readonly LinearGradientBrush selectedItemBrush;

        protected static readonly LinearGradientBrush volumeBrush;
        protected static readonly LinearGradientBrush selectedVolumeBrush;

        protected static readonly Color selectedTitleColor = Color.LightPink;
        protected static readonly Color selectedTrackColor = Color.FromArgb(100, 80, 80);

        protected static readonly Pen normalPen = new Pen(Color.WhiteSmoke, 1);
        protected static readonly Pen selectedPen = new Pen(Color.LightCoral, 1.6f);

        /// <summary>
        /// The static constructor reads this once to size the gradient brushes. Later changes alter
        /// new tracks' Height but not the brushes' gradient span.
        /// </summary>
        public static int AudioHeight = 30;

        /// <summary>
        /// Builds vertical gradients from y = 0 to AudioHeight. All tracks share these brushes, and
        /// gamma correction is enabled on each.
        /// </summary>
        static AudioSequenceTrack()
        {
            normalItemBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, AudioHeight),
                Color.FromArgb(240, 240, 255), Color.FromArgb(220, 220, 250));
            normalItemBrush.GammaCorrection = true;

            selectedItemBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, AudioHeight),
                Color.FromArgb(230, 230, 255), Color.FromArgb(210, 210, 250));
            selectedItemBrush.GammaCorrection = true;

            volumeBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, AudioHeight),
                Color.FromArgb(220, 220, 240), Color.FromArgb(210, 210, 235));
            volumeBrush.GammaCorrection = true;

            selectedVolumeBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, AudioHeight),
                Color.FromArgb(190, 190, 220), Color.FromArgb(180, 180, 210));
            selectedVolumeBrush.GammaCorrection = true;
        }

        public AudioSequenceTrack(int index, AudioSequencePanel parent, Color titleBg, Color trackBg)
        {
            this.Index = index;
            this.Parent = parent;
            textBrush = normalTextBrush;
            textPen = normalPen;
            Height = AudioHeight;
            font = new Font(Properties.Resources.FontFamilyName, 9);
            mediaList = new List<MediaFile>();
            selectedItems = new List<int>();
            NormalTrackColor = trackBg;
            NormalTitleColor = titleBg;
            BackColor = NormalTrackColor;
            TitleBackColor = NormalTitleColor;
        }

        /// <summary>
        /// Re-sorts the whole list by StartTime after every add. selectedItems is left untouched,
        /// so its indices then refer to positions in the re-sorted list.
        /// </summary>
        public void AddMediaFile(MediaFile mediafile)
        {
            mediaList.Add(mediafile);
            mediaList.Sort(new MediaFileComparer_StartTime());
        }
        public void AddMediaFile(string fname, long position)
        {
            AddMediaFile(new MediaFile(fname, position));
        }
        /// <summary>
        /// Pairs each item with its current index, sorts the pairs by StartTime, writes the items
        /// back, then maps each selected old index to its new position. Example: the list is [B at
        /// 5, A at 2] with selection [0]; after sorting it is [A, B], B's old index 0 is found at
        /// position 1, and the selection becomes [1].
        /// </summary>
        public void SortMediaItem()
        {
            List<SortMediaItem> list = new List<SortMediaItem>(mediaList.Count);
            for (int i = 0; i < mediaList.Count; i++)
            {
                list.Add(new SortMediaItem(i, mediaList[i]));
            }
            list.Sort(new SortMediaItemComparer_StartTime());
            for (int i = 0; i < mediaList.Count; i++)
            {
                mediaList[i] = list[i].Media;
            }
            for (int i = 0; i < selectedItems.Count; i++)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (selectedItems[i] == list[j].Index)
                    {
                        selectedItems[i] = j;
                        break;
                    }
                }
            }
        }

        public void ClearSelections()
        {
            selectedItems.Clear();
        }

        /// <summary>
        /// Records this row's top edge for later hit-testing and fills only the area right of the
        /// title column. The returned Height lets the caller advance posY to the next row.
        /// </summary>
        internal int OnPaintBackground(PaintEventArgs e, int posY)
        {
            this.PositionY = posY;
            e.Graphics.FillRectangle(new SolidBrush(BackColor),
                SplitterDistance, posY, Width - SplitterDistance, Height);
            return Height;
        }

        /// <summary>
        /// Returns at once when there is no title column. Otherwise it renders the title into an
        /// offscreen bitmap of SplitterDistance by Height: the text is drawn 6 px from the left and
        /// centred vertically, with a left border line. The bitmap is then drawn at posY with
        /// bottom and right borders.
        /// </summary>
        public int OnPaintTitle(PaintEventArgs e, int posY)
        {
            if (SplitterDistance <= 0) return Height;

            Bitmap bmp = new Bitmap(SplitterDistance, Height);
            Graphics bmpg = Graphics.FromImage(bmp);

            bmpg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            bmpg.FillRectangle(new SolidBrush(TitleBackColor), 0, 0, SplitterDistance, Height);
            SizeF strsize = bmpg.MeasureString(this.Text, font);
            bmpg.DrawString(this.Text, font, textBrush, new PointF(6, (Height - strsize.Height) / 2));
            bmpg.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
            bmpg.Dispose();

            e.Graphics.TranslateTransform(0, posY);
            e.Graphics.DrawImage(bmp, 0, 0);
            e.Graphics.DrawLine(Pens.DimGray, 0, Height - 1, SplitterDistance - 1, Height - 1);
            e.Graphics.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);
            e.Graphics.ResetTransform();
            bmp.Dispose();
            return Height;
        }

        /// <summary>
        /// Draws every item whose rectangle meets the clip area. The transform is moved to the
        /// item's top-left so all drawing below uses item-local coordinates.
        /// </summary>
        internal int OnPaintMediaItem(PaintEventArgs e, int posY)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < mediaList.Count; i++)
            {
                Rectangle rect = getMediaFileRectangle(i);
                if (e.ClipRectangle.IntersectsWith(rect) || e.ClipRectangle.Contains(rect))
                {
                    e.Graphics.TranslateTransform(rect.X, rect.Y);
                    // Builds the volume polygon. x converts each envelope point's time to pixels
                    // (time / 1e7 × FPS × keyframe width), and y is (1 − envelope × Volume) ×
                    // height, so full volume is at the top. Example: FPS 30 and width 4 put a
                    // point at 20,000,000 at x = 240; volume 0.5 with Volume 1 and height 30 gives
                    // y = 15.
                    Point[] volumePoints;
                    if (mediaList[i].volumeList.Length >= 4)
                    {
                        volumePoints = new Point[mediaList[i].volumeList.Length];
                        for (int j = 0; j < volumePoints.Length; j++)
                        {
                            volumePoints[j] = new Point(
                                (int)(mediaList[i].volumeList[j].position / 10000000.0 * SystemController.FPS * SequenceControl.KeyFrameSize.Width),
                                (int)((1f - mediaList[i].volumeList[j].volume * mediaList[i].Volume) * rect.Height));
                        }
                    }
                    else if (mediaList[i].volumeList.Length == 3)
                    {
                        // Three envelope points form an open shape, so a fourth closing corner is
                        // added. If the third point lies on the bottom edge (a fade-out ending at
                        // zero), the shape closes at bottom-left; otherwise it closes at
                        // bottom-right.
                        volumePoints = new Point[4];

                        for (int j = 0; j < 3; j++)
                        {
                            volumePoints[j] = new Point(
                                (int)(mediaList[i].volumeList[j].position / 10000000.0 * SystemController.FPS * SequenceControl.KeyFrameSize.Width),
                                (int)((1f - mediaList[i].volumeList[j].volume * mediaList[i].Volume) * rect.Height));
                        }
                        if (volumePoints[2].Y == rect.Height)
                        {
                            volumePoints[3] = new Point(0, rect.Height);
                        }
                        else
                        {
                            volumePoints[3] = new Point(rect.Width, rect.Height);
                        }
                    }
                    else
                    {
                        // With fewer than three envelope points, the polygon is a flat band at
                        // Volume across the whole item width.
                        volumePoints = new Point[4];
                        volumePoints[0] = new Point(0, rect.Height);
                        volumePoints[1] = new Point(0, (int)((1.0 - mediaList[i].Volume) * rect.Height));
                        volumePoints[2] = new Point(rect.Width, (int)((1.0 - mediaList[i].Volume) * rect.Height));
                        volumePoints[3] = new Point(rect.Width, rect.Height);
                    }
                    // Selection picks both the box brush and the envelope brush. The box stops 2
                    // px short of the bottom edge.
                    if (selectedItems.Contains(i))
                    {
                        e.Graphics.FillRectangle(selectedItemBrush, 0, 0, rect.Width, rect.Height - 2);
                        e.Graphics.FillPolygon(selectedVolumeBrush, volumePoints);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(normalItemBrush, 0, 0, rect.Width, rect.Height - 2);
                        e.Graphics.FillPolygon(volumeBrush, volumePoints);
                    }

                    // Each waveform image spans 4096 source pixels. divider is 12 / keyframe
                    // width, so widthStep is one tile's on-screen width, and tiles are drawn 1:1
                    // only at 12 px per frame. Example: keyframe width 6 gives divider 2 and
                    // widthStep 2048.
                    float divider = 12f / SequenceControl.KeyFrameSize.Width;
                    float widthStep = 4096f / divider;
                    // Both values are pixel positions shifted by one keyframe. offset is where the
                    // item starts on the timeline; audioOffset is how far into the audio the
                    // trimmed start lies.
                    double offset = mediaList[i].StartFrame * SequenceControl.KeyFrameSize.Width + SequenceControl.KeyFrameSize.Width;
                    double audioOffset = mediaList[i].LocalStartFrame * SequenceControl.KeyFrameSize.Width + SequenceControl.KeyFrameSize.Width;

                    // loopStartIndex is the tile that holds the trim point. startIndex and
                    // endIndex are the tiles under the clip's left and right edges, found by
                    // dividing track-space pixels by widthStep with truncation toward zero.
                    int loopStartIndex = (int)Math.Floor(mediaList[i].LocalStartFrame * SequenceControl.KeyFrameSize.Width / widthStep);
                    int startIndex = (int)Math.Truncate((position + e.ClipRectangle.Left - offset + audioOffset) / widthStep);
                    int endIndex = (int)Math.Truncate((position + e.ClipRectangle.Right - offset + audioOffset) / widthStep) + 1;

                    // drawFrames is the part of the trim-point tile hidden by the trim, and
                    // restFrames is its visible rest. drawX and restX scale both to source pixels.
                    // Example: width 12 and LocalStartFrame 400 give 4800 px, so loopStartIndex is
                    // 1, drawFrames 704, restFrames 3392, drawX 704 and restX 3392.
                    int posX = (int)(e.ClipRectangle.Left + widthStep * startIndex);
                    int drawFrames = (int)(mediaList[i].LocalStartFrame * SequenceControl.KeyFrameSize.Width % widthStep);
                    int restFrames = (int)(widthStep - drawFrames);
                    int drawX = (int)(drawFrames * divider);
                    int restX = (int)(restFrames * divider);

                    // Waveform drawing is skipped when there is no wave data or either tile index
                    // is negative.
                    if (startIndex >= 0 && endIndex >= 0 && mediaList[i].WaveData != null)
                    {
                        if (startIndex < mediaList[i].WaveData.images.Length)
                        {
                            // The tile holding the trim point is drawn cropped from drawX. Any
                            // other first tile is drawn whole, shifted left by drawFrames so it
                            // lines up with the tiles after it.
                            if (startIndex == loopStartIndex)
                            {
                                e.Graphics.DrawImage(mediaList[i].WaveData.images[startIndex],
                                    new Rectangle(posX, 0, restFrames, rect.Height),
                                    new Rectangle(drawX, 0, restX, mediaList[i].WaveData.images[startIndex].Height),
                                    GraphicsUnit.Pixel);
                            }
                            else
                            {
                                e.Graphics.DrawImage(mediaList[i].WaveData.images[startIndex],
                                    new Rectangle(posX - drawFrames, 0, (int)widthStep, rect.Height),
                                    new Rectangle(0, 0, 4096, mediaList[i].WaveData.images[startIndex].Height),
                                    GraphicsUnit.Pixel);
                            }
                        }
                        // Draws the following tiles, one widthStep apart, up to endIndex or the
                        // last available image, whichever comes first.
                        for (int j = startIndex + 1; j <= endIndex
                            && j < mediaList[i].WaveData.images.Length
                            ; j++)
                        {
                            e.Graphics.DrawImage(mediaList[i].WaveData.images[j],
                                new Rectangle((int)(posX - drawFrames + widthStep * (j - startIndex)), 0, (int)widthStep, rect.Height),
                                new Rectangle(0, 0, 4096, mediaList[i].WaveData.images[startIndex].Height),
                                GraphicsUnit.Pixel);
                        }

                    }

                    // Frame labels go every 5 frames, measured from the item's start. When the
                    // item is scrolled partly off the left edge (rect.X negative), labelling
                    // begins at the next multiple of 5 past the hidden part. Example: rect.X −100
                    // with width 4 gives 100 / 4 / 5 = 5, so labels start at 30.
                    int startFrame = (int)((-rect.X / SequenceControl.KeyFrameSize.Width / 5f)) * 5 + 5;
                    int endFrame;
                    // An item that ends inside the row is labelled up to its own length rounded
                    // down to a multiple of 5. Otherwise labels run from startFrame for as many
                    // frames as fit in the row width.
                    if (rect.Width + rect.X < Width)
                    {
                        endFrame = (int)(rect.Width / SequenceControl.KeyFrameSize.Width / 5f) * 5;
                    }
                    else
                    {
                        endFrame = (int)(startFrame + Width / SequenceControl.KeyFrameSize.Width);
                    }
                    // Keeps the first label at frame 5 or later, so no label is drawn at frame 0.
                    if (startFrame < 5) startFrame = 5;


                    // The label step is 5 frames, widened to a larger multiple of 5 when keyframes
                    // are narrower than 12 px so labels do not crowd. Example: width 3 gives
                    // floor(4) × 5 = 20; width 12 or more gives 5.
                    int timelineSkip = (int)Math.Max(Math.Floor((double)(12f / SequenceControl.KeyFrameSize.Width)), 1) * 5;
                    for (int j = startFrame; j < endFrame; j += timelineSkip)
                    {
                        // Each label is centred horizontally on its frame's x position and
                        // vertically within the row.
                        SizeF strsize = e.Graphics.MeasureString(j.ToString(), font);

                        e.Graphics.DrawString(j.ToString(), font, Brushes.DarkBlue,
                            new PointF(j * SequenceControl.KeyFrameSize.Width - strsize.Width / 2, (Height - strsize.Height) / 2));

                    }

                    // Bevel edges: light lines on the top and left, dark lines on the bottom and
                    // right.
                    e.Graphics.DrawLine(Pens.WhiteSmoke, 1, 1, rect.Width - 2, 1);
                    e.Graphics.DrawLine(Pens.WhiteSmoke, 1, 1, 1, rect.Height - 3);
                    e.Graphics.DrawLine(Pens.DarkBlue, 1, rect.Height - 1, rect.Width - 2, rect.Height - 1);
                    e.Graphics.DrawLine(Pens.DarkBlue, rect.Width - 1, 1, rect.Width - 1, rect.Height - 1);
                }
                // Runs for every item, including those outside the clip, so the transform never
                // carries over to the next item.
                e.Graphics.ResetTransform();
            }
            return Height;
        }

        /// <summary>
        /// Tests only the vertical band, with both ends inclusive, using PositionY from the last
        /// background paint.
        /// </summary>
        public virtual bool Contains(Point location)
        {
            return location.Y >= PositionY
                && location.Y <= PositionY + Height;
        }
        /// <summary>
        /// Applies the same values to every selected item, converting seconds to ticks by
        /// multiplying by 1e7. The volume envelope is rebuilt with 2 to 4 points depending on which
        /// fades are nonzero. Any combination not matched earlier, including negative values, takes
        /// the four-point branch. Example: Duration 1e8 with fade-in 1 and fade-out 2 gives [0:0],
        /// [1e7:1], [8e7:1], [1e8:0].
        /// </summary>
        public void SetSelectedAudioProperty(double startFrame, double localStartTime, float volume, float fadeinSec, float fadeoutSec)
        {
            for (int i = 0; i < selectedItems.Count; i++)
            {
                mediaList[selectedItems[i]].StartFrame = startFrame;
                mediaList[selectedItems[i]].LocalStartTime = (long)(localStartTime * 10000000);
                mediaList[selectedItems[i]].Volume = volume;
                if (fadeinSec == 0 && fadeoutSec == 0)
                {
                    mediaList[selectedItems[i]].volumeList = new VolumeFrame[2];
                    mediaList[selectedItems[i]].volumeList[0] = new VolumeFrame(0, 1);
                    mediaList[selectedItems[i]].volumeList[1] = new VolumeFrame(mediaList[selectedItems[i]].Duration, 1);
                }
                else if (fadeinSec == 0 && fadeoutSec > 0)
                {
                    mediaList[selectedItems[i]].volumeList = new VolumeFrame[3];
                    mediaList[selectedItems[i]].volumeList[0] = new VolumeFrame(0, 1);
                    mediaList[selectedItems[i]].volumeList[1] = new VolumeFrame(mediaList[selectedItems[i]].Duration - (long)(fadeoutSec * 10000000), 1);
                    mediaList[selectedItems[i]].volumeList[2] = new VolumeFrame(mediaList[selectedItems[i]].Duration, 0);
                }
                else if (fadeinSec > 0 && fadeoutSec == 0)
                {
                    mediaList[selectedItems[i]].volumeList = new VolumeFrame[3];
                    mediaList[selectedItems[i]].volumeList[0] = new VolumeFrame(0, 0);
                    mediaList[selectedItems[i]].volumeList[1] = new VolumeFrame((long)(fadeinSec * 10000000), 1);
                    mediaList[selectedItems[i]].volumeList[2] = new VolumeFrame(mediaList[selectedItems[i]].Duration, 1);
                }
                else
                {
                    mediaList[selectedItems[i]].volumeList = new VolumeFrame[4];
                    mediaList[selectedItems[i]].volumeList[0] = new VolumeFrame(0, 0);
                    mediaList[selectedItems[i]].volumeList[1] = new VolumeFrame((long)(fadeinSec * 10000000), 1);
                    mediaList[selectedItems[i]].volumeList[2] = new VolumeFrame(mediaList[selectedItems[i]].Duration - (long)(fadeoutSec * 10000000), 1);
                    mediaList[selectedItems[i]].volumeList[3] = new VolumeFrame(mediaList[selectedItems[i]].Duration, 0);
                }
            }
        }


        /// <summary>
        /// Adds every item whose box touches rect, keeping any earlier selection. Returns true if
        /// at least one item was hit.
        /// </summary>
        public bool SelectRange(Rectangle rect)
        {
            bool check = false;
            for (int i = 0; i < mediaList.Count; i++)
            {
                Rectangle rectMedia = getMediaFileRectangle(i);
                if (rect.IntersectsWith(rectMedia)
                    || rect.Contains(rectMedia))
                {
                    selectedItems.Add(i);
                    check = true;
                }
            }
            return check;
        }

        /// <summary>
        /// x is StartFrame × keyframe width, minus the scroll Position, plus the title width and
        /// one keyframe. Width is the duration in pixels, but never less than one keyframe.
        /// Example: StartFrame 10, width 4, Position 20 and splitter 100 give x = 124.
        /// </summary>
        public Rectangle getMediaFileRectangle(int index)
        {
            int m_width = (int)Math.Max(mediaList[index].DurationFrame * SequenceControl.KeyFrameSize.Width, SequenceControl.KeyFrameSize.Width);

            return new Rectangle((int)(mediaList[index].StartFrame * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance + SequenceControl.KeyFrameSize.Width), PositionY, m_width, Height);
        }

        /// <summary>
        /// A click in the title column raises TitleMouseDown and returns. If hovering has armed an
        /// edge, the press snapshots the values the drag will change, then falls through to raise
        /// MouseDown. Otherwise the first item under the cursor is reported as already selected, or
        /// is added to the selection without clearing others.
        /// </summary>
        public virtual MouseDownInfo OnMouseDown(MouseEventArgs e)
        {
            if (e.X < SplitterDistance)
            {
                if (TitleMouseDown != null)
                {
                    TitleMouseDown(this, e);
                }
                return new MouseDownInfo(SequenceMouseDownType.Title, true, true);
            }
            if (targetIndex >= 0 && operation != MouseOperationType.None)
            {
                dragging = true;
                mouseDownPos = e.Location;
                switch (operation)
                {
                    case MouseOperationType.AudioStart:
                        valueWhenMouseDown = mediaList[targetIndex].LocalStartTime;
                        startValWhenMouseDown = mediaList[targetIndex].StartFrame;
                        break;
                    case MouseOperationType.AudioEnd:
                        valueWhenMouseDown = mediaList[targetIndex].LocalEndTime;
                        break;
                }
            }
            else
            {
                for (int i = 0; i < mediaList.Count; i++)
                {
                    Rectangle rect = getMediaFileRectangle(i);
                    if (rect.Contains(e.Location))
                    {
                        if (selectedItems.Contains(i))
                        {
                            return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                        }
                        else
                        {
                            selectedItems.Add(i);
                            return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                        }
                    }
                }
            }
            if (MouseDown != null)
            {
                MouseDown(this, e);
            }
            return new MouseDownInfo(SequenceMouseDownType.Sequence, false, true);
        }

        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            if (dragging)
            {
                // Converts the pixel delta to ticks: dx × 1e7 / (FPS × keyframe width). Example:
                // dx 8, FPS 30 and width 4 give 666,666 ticks, about two frames.
                long offset = (long)((e.Location.X - mouseDownPos.X) * 10000000L
                    / (SystemController.FPS * SequenceControl.KeyFrameSize.Width));

                switch (operation)
                {
                    case MouseOperationType.AudioStart:
                        Cursor.Current = Cursors.SizeWE;
                        // The same mouse delta expressed in timeline frames, which moves
                        // StartFrame in step with the trim.
                        double startofs = (e.Location.X - mouseDownPos.X) / SequenceControl.KeyFrameSize.Width;

                        // Stops LocalStartTime going below zero. The frame shift is then
                        // recomputed from the clamped tick offset so the timeline start moves by
                        // exactly the same amount.
                        if (valueWhenMouseDown + offset < 0)
                        {
                            offset = -valueWhenMouseDown;
                            startofs = offset * SystemController.FPS / 10000000f;
                        }

                        // Stops StartFrame going below zero.
                        if (startValWhenMouseDown + startofs < 0)
                        {
                            startofs = -startValWhenMouseDown;
                        }

                        // The change is applied only if at least one second (1e7 ticks) remains
                        // before LocalEndTime; otherwise the item keeps its last accepted values.
                        if (valueWhenMouseDown + offset < mediaList[targetIndex].LocalEndTime - 10000000)
                        {
                            mediaList[targetIndex].LocalStartTime = valueWhenMouseDown + offset;
                            mediaList[targetIndex].StartFrame = startValWhenMouseDown + startofs;

                            Parent.Invalidate();
                        }
                        break;
                    case MouseOperationType.AudioEnd:
                        Cursor.Current = Cursors.SizeWE;
                        // Same rule for the end: it must stay more than one second after
                        // LocalStartTime.
                        if (valueWhenMouseDown + offset > mediaList[targetIndex].LocalStartTime + 10000000)
                        {
                            mediaList[targetIndex].LocalEndTime = valueWhenMouseDown + offset;
                            Parent.Invalidate();
                        }
                        break;
                    default:
                        return false;
                }
                return true;
            }
            else
            {
                // Clears the armed state on every non-drag move. It then arms AudioStart for the
                // first item whose row contains the cursor and whose left edge is within 4 px of
                // it.
                targetIndex = -1;
                operation = MouseOperationType.None;
                for (int i = 0; i < mediaList.Count; i++)
                {
                    Rectangle rect = getMediaFileRectangle(i);
                    if (rect.Top <= e.Location.Y && rect.Bottom >= e.Location.Y)
                    {
                        if (Math.Abs(rect.Left - e.Location.X) < 5)
                        {
                            Cursor.Current = Cursors.SizeWE;
                            targetIndex = i;
                            operation = MouseOperationType.AudioStart;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Ends any drag and clears the armed edge, so the next move starts hover detection again.
        /// </summary>
        public virtual void OnMouseUp(MouseEventArgs e)
        {
            targetIndex = -1;
            operation = MouseOperationType.None;
            dragging = false;
        }
        internal event EventHandler MovePosition;
        internal event MouseEventHandler MouseDown;
        internal event MouseEventHandler TitleMouseDown;

        protected virtual void OnMovePosition()
        {
            if (MovePosition != null) MovePosition(this, new EventArgs());
        }
        public string Text
        {
            get
            {
                return "Track " + Index.ToString();
            }
        }
        /// <summary>
        /// Negative values are clamped to 0, and MovePosition is raised only when the stored value
        /// actually changes.
        /// </summary>
        public virtual long Position
        {
            get
            {
                return position;
            }
            set
            {
                if (value < 0)
                    value = 0;
                if (position != value)
                {
                    position = value;
                    OnMovePosition();
                }
            }
        }
    }
    /// <summary>
    /// Orders media files by StartTime; used to keep mediaList sorted in AddMediaFile.
    /// </summary>
    class MediaFileComparer_StartTime : IComparer<MediaFile>
    {
        public int Compare(MediaFile d1, MediaFile d2)
        {
            return d1.StartTime.CompareTo(d2.StartTime);
        }
    }
    /// <summary>
    /// Pairs a media file with its index before sorting, so SortMediaItem can remap selectedItems
    /// afterwards.
    /// </summary>
    class SortMediaItem
    {
        public int Index;
        public MediaFile Media;

        public SortMediaItem(int _index, MediaFile _media)
        {
            Index = _index;
            Media = _media;
        }
    }

    class SortMediaItemComparer_StartTime : IComparer<SortMediaItem>
    {
        public int Compare(SortMediaItem d1, SortMediaItem d2)
        {
            return d1.Media.StartTime.CompareTo(d2.Media.StartTime);
        }
    }

}
