    
    /*
     * Typed wrapper for fdAT frame-data chunks. It reads the leading four-byte sequence number
     * when the data has at least four bytes, and APNG.Load turns it into an IDAT chunk of the
     * current frame.
     */
    namespace MikuMikuMoving.APng {
        /// <summary>
        /// Frame Data
        /// </summary>
        internal class fdATChunk : APNGChunk {
            public new const string NAME = "fdAT";
            public int SequenceNumber { get; protected set; }
            public int Width { get; protected set; }
    
            public fdATChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
    
            protected override void ParseData(byte[] chunkData) {
                int offset = 0;
                if (chunkData.Length >= 4) {
                    SequenceNumber = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                }
            }
        }
    }
