    
    /*
     * Parses the IHDR chunk data into the image header fields, read in big-endian order.
     */
    namespace MikuMikuMoving.APng {
        internal class IHDRChunk : APNGChunk {
            public new const string NAME = "IHDR";
            private uint width;
            private uint height;
            private uint bitDepth;
            private uint colorType;
            private uint compressionMethod;
            private uint filterMethod;
            private uint interlaceMethod;
    
            public IHDRChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
    
            protected override void ParseData(byte[] chunkData) {
                int offset = 0;
                // Layout is two four-byte values (width at 0, height at 4), then five single bytes
                // at offsets 8 to 12, 13 bytes in all; shorter data makes ParseUint throw
                // ArgumentException.
                width = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
                height = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
                bitDepth = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                colorType = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                compressionMethod = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                filterMethod = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                interlaceMethod = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
            }
        }
    }
