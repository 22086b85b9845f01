/*
 * Copies the seven fixed fields of a DirectShow WaveFormatEx into a plain value struct. Any extra
 * format bytes counted by cbSize are not carried over. For 16-bit stereo PCM at 44100 Hz, the
 * source would give nBlockAlign 4 and nAvgBytesPerSec 176400.
 */
using DirectShowLib;

namespace MikuMikuMoving
{
    internal struct MediaWaveFormat
    {
        public short cbSize;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short nChannels;
        public int nSamplesPerSec;
        public short wBitsPerSample;
        public short wFormatTag;

        /// <summary>
        /// Each field is copied by value, so later changes to the source format do not reach this
        /// struct.
        /// </summary>
        public MediaWaveFormat(WaveFormatEx format)
        {
            this.cbSize = format.cbSize;
            this.nAvgBytesPerSec = format.nAvgBytesPerSec;
            this.nBlockAlign = format.nBlockAlign;
            this.nChannels = format.nChannels;
            this.nSamplesPerSec = format.nSamplesPerSec;
            this.wBitsPerSample = format.wBitsPerSample;
            this.wFormatTag = format.wFormatTag;
        }
    }
}
