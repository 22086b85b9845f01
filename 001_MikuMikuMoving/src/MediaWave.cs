/*
 * Draws an audio sample array as a strip of waveform bitmaps for the sequence view, each
 * OneImageWidth pixels wide and 50 high. The strip's total width comes from the clip length in
 * seconds, the frame rate and the key-frame width. RefreshWaveGraph redraws it when forced or when
 * the frame rate has changed since the last drawing. Callers read images and ImageCount, and
 * Dispose frees the bitmaps.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class MediaWave
    {
        private float[] data;
        public System.Drawing.Image[] images;
        public MediaWaveFormat WaveFormat { get; protected set; }
        private double Seconds;
        private int nSamplesPerSec;
        public const int OneImageWidth = 4096;
        public const int BaseWidth = 12;
        int SequenceWidth;
        public int ImageCount { get; protected set; }
        /// <summary>
        /// Frame rate the current images were drawn at, compared on each refresh.
        /// </summary>
        private float FpsWhenRefresh = 0;
        public float ZoomHeight { get; set; }
        int height = 50;

        public MediaWave(float[] _data, double _sec, int _nSamplesPerSec, float zoom, MediaWaveFormat waveformat)
        {
            data = _data;
            Seconds = _sec;
            nSamplesPerSec = _nSamplesPerSec;
            ZoomHeight = zoom;
            WaveFormat = waveformat;
            if (data != null)
            {
                // Width in pixels of the whole clip; for example, 10,000 pixels gives 10000 / 4096
                // + 1 = 3 images, the last drawn up to column 1808. With null data no images are
                // made and ImageCount stays 0.
                SequenceWidth = (int)(SequenceControl.KeyFrameSize.Width * SystemController.FPS * Seconds);
                ImageCount = SequenceWidth / OneImageWidth + 1;

                FpsWhenRefresh = 0f;
                RefreshWaveGraph(true);
            }
        }

        public void RefreshWaveGraph(bool force)
        {
            if (FpsWhenRefresh != SystemController.FPS || force)
            {
                Bitmap bmp;

                if (images != null)
                {
                    foreach (Image im in images)
                    {
                        if (im != null)
                            im.Dispose();
                    }
                }
                SequenceWidth = (int)(SequenceControl.KeyFrameSize.Width * SystemController.FPS * Seconds);
                ImageCount = SequenceWidth / OneImageWidth + 1;
                images = new Image[ImageCount];
                int pos = 0;
                for (int index = 0; index < ImageCount; index++)
                {
                    bmp = new Bitmap(OneImageWidth, height);
                    Graphics g = Graphics.FromImage(bmp);
                    g.FillRectangle(Brushes.Transparent, 0, 0, bmp.Width, bmp.Height);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    // 線を描く
                    float max, min;
                    // Columns past SequenceWidth stay blank, which can only happen in the last
                    // image.
                    for (int i = 0; i < OneImageWidth && OneImageWidth * index + i < SequenceWidth; i++)
                    {
                        max = 0f;
                        min = 0f;
                        // pos carries over between columns and images, so each sample is read
                        // once; column x takes samples up to x * nSamplesPerSec / FPS / BaseWidth
                        // / 10. Example: 44100 samples per second at 30 fps gives 44100 / 30 / 12
                        // / 10 = 12.25 samples per column.
                        for (; (pos < (OneImageWidth * index + i) * ((float)nSamplesPerSec / SystemController.FPS / BaseWidth / 10) && pos < data.Length) ; pos++)
                        {
                            if (data[pos] > max)
                                max = data[pos];
                            if (data[pos] < min)
                                min = data[pos];
                        }
                        // max and min start at 0, so every line touches the centre. With
                        // ZoomHeight 1, a sample of 1.0 reaches the top (y 0) and -1.0 the bottom
                        // (y 50).
                        g.DrawLine(Pens.CornflowerBlue, i, height / 2 - max * height * ZoomHeight / 2, i, height / 2 - min * height * ZoomHeight / 2);
                    }

                    g.DrawLine(WavePanel.CenterLinePen, 0, bmp.Height / 2, bmp.Width, bmp.Height / 2);
                    images[index] = bmp;
                    g.Dispose();
                }

                FpsWhenRefresh = SystemController.FPS;
            }
        }

        /// <summary>
        /// Relies on every image slot being filled, which a completed RefreshWaveGraph does.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; images != null && i < images.Length; i++)
            {
                images[i].Dispose();
            }
            data = null;
        }
    }
}
