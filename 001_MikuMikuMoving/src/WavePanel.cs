using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// The audio waveform strip under the frame ruler. Every clip of every audio track is drawn
    /// from its MediaWave images, where one frame is MediaWave.BaseWidth image pixels. Timeline
    /// frame f is at x = (f + 1) * KeyFrameSize.Width - Position, and OffsetFrame shifts the audio
    /// (the start frame of an open motion clip).
    /// </summary>
    class WavePanel : Panel
    {
        public static Pen CenterLinePen = new Pen(Color.FromArgb(128, Color.SteelBlue), 1f);

        private AudioSequencePanel audioSequence;
        private long position;

        public float OffsetFrame { get; set; }

        public long Position
        {
            get { return position; }
            set { position = value < 0 ? 0 : value; }
        }

        public WavePanel(AudioSequencePanel audio)
        {
            audioSequence = audio;
            this.BackColor = Color.White;
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.DrawLine(CenterLinePen, 0, Height / 2, Width, Height / 2);
            if (audioSequence == null || audioSequence.Tracks == null) return;

            float w = SequenceControl.KeyFrameSize.Width;
            // Screen width of one wave image at the current zoom.
            float imageStep = (float)MediaWave.OneImageWidth / MediaWave.BaseWidth * w;
            foreach (AudioSequenceTrack track in audioSequence.Tracks)
            {
                foreach (MediaFile media in track.mediaList)
                {
                    if (media.WaveData == null || media.WaveData.images == null) continue;
                    float clipLeft = (float)((media.StartFrame - OffsetFrame + 1) * w - position);
                    float clipRight = clipLeft + (float)(media.DurationFrame * w);
                    if (clipRight < 0 || clipLeft > Width) continue;
                    // x where the media's own frame 0 would be.
                    float origin = clipLeft - (float)(media.LocalStartFrame * w);
                    g.SetClip(new RectangleF(clipLeft, 0, clipRight - clipLeft, Height));
                    for (int i = 0; i < media.WaveData.images.Length; i++)
                    {
                        float x = origin + imageStep * i;
                        if (x + imageStep < 0 || x > Width) continue;
                        Image im = media.WaveData.images[i];
                        g.DrawImage(im, new RectangleF(x, 0, imageStep, Height), new RectangleF(0, 0, im.Width, im.Height), GraphicsUnit.Pixel);
                    }
                    g.ResetClip();
                }
            }
        }
    }
}
