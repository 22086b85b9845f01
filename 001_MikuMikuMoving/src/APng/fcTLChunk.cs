    
    /*
     * Parses the fcTL chunk that opens each animation frame, giving APNG.Load the sequence number
     * used to order frames and the delay fraction used to time them.
     */
    namespace MikuMikuMoving.APng {
        internal class fcTLChunk : APNGChunk {
            public new const string NAME = "fcTL";
    
            public int SequenceNumber { get; protected set; }
            public int Width { get; protected set; }
            public int Height { get; protected set; }
            public int Xoffset { get; protected set; }
            public int Yoffset { get; protected set; }
            public int Delay_num { get; protected set; }
            public int Delay_den { get; protected set; }
            public ApngDisposeOperation Dispose_op { get; protected set; }
            public ApngBlendOperation Blend_op { get; protected set; }
    
            public fcTLChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
    
            protected override void ParseData(byte[] chunkData) {
                int offset = 0;
                // Data shorter than 26 bytes is ignored and every property stays 0. Layout: five
                // four-byte values at offsets 0 to 19, a two-byte delay numerator at 20 and
                // denominator at 22, then the dispose and blend bytes at 24 and 25.
                if (chunkData.Length >= 26) {
                    SequenceNumber = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                    Width = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                    Height = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                    Xoffset = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                    Yoffset = (int)Utils.ParseUint(chunkData, sizeof(int), ref offset);
                    Delay_num = (int)Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                    Delay_den = (int)Utils.ParseUint(chunkData, sizeof(ushort), ref offset);
                    Dispose_op = (ApngDisposeOperation)chunkData[offset];
                    Blend_op = (ApngBlendOperation)chunkData[offset + 1];
    
                    // Delay defaults: a denominator of 0 becomes 100, and a zero numerator
                    // overrides both to 1/30 s. Example: 0/0 ends as 1/30, while 5/0 becomes 5/100
                    // = 0.05 s.
                    if (Delay_den == 0) {
                        Delay_den = 100;
                    }
                    if (Delay_num == 0) {
                        Delay_num = 1;
                        Delay_den = 30;
                    }
                }
            }
    
            public bool IsEmpty() {
                return ChunkLength == 0;
            }
        }
    }
