    
    /*
     * Parses the acTL chunk; its first two four-byte big-endian values are exposed as FrameWidth
     * and FrameHeight.
     */
    namespace MikuMikuMoving.APng {
        internal class acTLChunk : APNGChunk {
            public new const string NAME = "acTL";
            private uint frameWidth;
            private uint frameHeight;
    
            public acTLChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
    
            public uint FrameWidth {
                get { return frameWidth; }
            }
    
            public uint FrameHeight {
                get { return frameHeight; }
            }
    
            protected override void ParseData(byte[] chunkData) {
                // Needs at least eight bytes of data, otherwise ParseUint throws
                // ArgumentException.
                int offset = 0;
                frameWidth = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
                frameHeight = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
            }
        }
    }
