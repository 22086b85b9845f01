/*
 * Settings bundle for rendering frames to a video file: output name, size, frame rate, frame
 * range, wave flag, background colour, compressor and two callbacks.
 */
namespace MikuMikuMoving
{
    using SlimDX;

    internal struct RenderAviFileInfo
    {
        public MikuMikuMoving.VideoCompressorFilter VideoCompressFilter;
        public CheckCancelEventHandler CheckCancel;
        public IntValueEventHandler updateFrame;
        public string Filename;
        public int Width;
        public int Height;
        public double Fps;
        public long StartFrame;
        public long EndfFame;
        public bool OutputWave;
        public Color4 BackGroundColor;
    }
}
