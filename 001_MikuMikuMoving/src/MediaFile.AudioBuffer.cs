/*
 * Walks the RIFF chunks of a WAVE file, fills the format from the fmt chunk and returns the bytes
 * of the first data chunk that comes after it.
 */
using System;
using System.IO;
using System.Text;

namespace MikuMikuMoving
{
    partial class MediaFile
    {
        /// <summary>
        /// 音声ファイル(RIFF WAVE)のPCMデータと形式を返す。WAVEでなければnull。
        /// </summary>
        public static byte[] GetAudioBuffer(string path, out MediaWaveFormat format)
        {
            format = new MediaWaveFormat();
            if (!File.Exists(path)) return null;
            using (BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                Stream s = br.BaseStream;
                if (s.Length < 12 || Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF") return null;
                // Skips the RIFF size field; the loop is bounded by the stream length instead.
                br.ReadInt32();
                if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "WAVE") return null;
                bool hasFormat = false;
                while (s.Position + 8 <= s.Length)
                {
                    string id = Encoding.ASCII.GetString(br.ReadBytes(4));
                    long size = br.ReadUInt32();
                    // Chunks are padded to an even length, so a 7-byte chunk advances 8 bytes past
                    // its header.
                    long next = s.Position + size + (size & 1);
                    if (id == "fmt " && size >= 16)
                    {
                        format.wFormatTag = br.ReadInt16();
                        format.nChannels = br.ReadInt16();
                        format.nSamplesPerSec = br.ReadInt32();
                        format.nAvgBytesPerSec = br.ReadInt32();
                        format.nBlockAlign = br.ReadInt16();
                        format.wBitsPerSample = br.ReadInt16();
                        // cbSize is read only when the fmt chunk is at least 18 bytes; any further
                        // extension bytes are passed over by the seek to next.
                        format.cbSize = size >= 18 ? br.ReadInt16() : (short)0;
                        hasFormat = true;
                    }
                    else if (id == "data" && hasFormat)
                    {
                        // The read is clamped to what remains in the file, so a truncated data
                        // chunk returns only the bytes that are present.
                        return br.ReadBytes((int)Math.Min(size, s.Length - s.Position));
                    }
                    s.Position = next;
                }
            }
            return null;
        }
    }
}
