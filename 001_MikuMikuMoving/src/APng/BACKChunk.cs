    /*
     * Parses a BACK chunk's big-endian data: three 16-bit colour values, followed by optional
     * fields that are read only when the data is long enough to reach them.
     */
    namespace MikuMikuMoving.APng {
        /// <summary>
        /// Implements a BACK chunk as described in the W3C PNG-Extensions Draft v0.11 (2014-09-05)
        /// </summary>
        internal class BACKChunk : APNGChunk {
            public new const string NAME = "BACK";
            private uint redBackground;
            private uint greenBackground;
            private uint blueBackground;
            private uint mandatoryBackground;
            private uint backgroundImageId;
            private uint backgroundTiling;
    
            public BACKChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
    
            protected override void ParseData(byte[] chunkData) {
                int offset = 0;
                redBackground = Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                greenBackground = Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                blueBackground = Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                // Optional fields sit at fixed offsets: a one-byte flag at 6, a two-byte image id
                // at 7 and 8, and a one-byte tiling value at 9. A 10-byte chunk fills all six
                // fields, while fields that are not present keep 0.
                if (chunkData.Length > 6) {
                    mandatoryBackground = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                }
                if (chunkData.Length > 7) {
                    backgroundImageId = Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                }
                if (chunkData.Length > 9) {
                    backgroundTiling = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                }
            }
        }
    }
