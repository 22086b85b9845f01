using System;
using System.IO;
using System.Text;

namespace MikuMikuMoving.APng {
    /// <summary>
    /// A raw PNG chunk: big-endian length, four-letter type, data and CRC. Chunk holds all of
    /// it, so a chunk can be written back to a PNG stream as it is. Subclasses parse the data.
    /// </summary>
    internal class APNGChunk {
        public const string NAME = "";
        private static uint[] crcTable;
        protected uint length;
        protected string chunkType;
        protected byte[] chunkData;
        protected uint crc;

        public APNGChunk() {
            chunkType = NAME;
            chunkData = new byte[0];
        }

        /// <summary>
        /// Takes over a chunk read by the base class; name must match its type.
        /// </summary>
        public APNGChunk(APNGChunk chunk, string name) {
            if (chunk.ChunkType != name) {
                throw new ArgumentException(string.Format("Chunk type {0} is not {1}", chunk.ChunkType, name));
            }
            length = chunk.length;
            chunkType = chunk.chunkType;
            chunkData = chunk.chunkData;
            crc = chunk.crc;
            ParseData(chunkData);
        }

        public void Read(Stream stream) {
            if (!stream.CanRead) {
                throw new ArgumentException("Stream is not readable");
            }
            // A file cut short would otherwise read zero-filled chunks forever.
            if (stream.Length - stream.Position < 12) {
                throw new EndOfStreamException("PNG chunk expected");
            }
            byte[] head = Utils.ReadStream(stream, 8);
            length = Utils.ParseUint(head, 4);
            chunkType = Encoding.ASCII.GetString(head, 4, 4);
            if (length > stream.Length - stream.Position - 4) {
                throw new EndOfStreamException(string.Format("Chunk {0} runs past the end of the stream", chunkType));
            }
            chunkData = Utils.ReadStream(stream, length);
            crc = Utils.ParseUint(Utils.ReadStream(stream, 4), 4);
        }

        /// <summary>
        /// Renaming an fdAT chunk to IDAT drops its sequence number, so the data becomes
        /// plain image data again. The CRC is recomputed.
        /// </summary>
        public string ChunkType {
            get { return chunkType; }
            set {
                if (chunkType == "fdAT" && value == "IDAT" && chunkData.Length >= 4) {
                    byte[] data = new byte[chunkData.Length - 4];
                    Array.Copy(chunkData, 4, data, 0, data.Length);
                    chunkData = data;
                    length = (uint)data.Length;
                }
                chunkType = value;
                crc = Crc(Encoding.ASCII.GetBytes(chunkType), chunkData);
            }
        }

        public uint ChunkLength {
            get { return length; }
        }

        public byte[] Chunk {
            get {
                byte[] buf = new byte[12 + chunkData.Length];
                PutUint(buf, 0, length);
                Encoding.ASCII.GetBytes(chunkType, 0, 4, buf, 4);
                Array.Copy(chunkData, 0, buf, 8, chunkData.Length);
                PutUint(buf, 8 + chunkData.Length, crc);
                return buf;
            }
        }

        protected virtual void ParseData(byte[] chunkData) {
        }

        private static void PutUint(byte[] buf, int offset, uint value) {
            buf[offset] = (byte)(value >> 24);
            buf[offset + 1] = (byte)(value >> 16);
            buf[offset + 2] = (byte)(value >> 8);
            buf[offset + 3] = (byte)value;
        }

        private static uint Crc(byte[] type, byte[] data) {
            if (crcTable == null) {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++) {
                    uint c = n;
                    for (int k = 0; k < 8; k++) {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in type) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }
}
