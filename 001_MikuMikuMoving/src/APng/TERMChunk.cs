    
    /*
     * Parses a TERM chunk's big-endian data into its termination settings.
     */
    namespace MikuMikuMoving.APng
    {
        /// <summary>
        /// Implements a TERM chunk as described in the W3C PNG-Extensions Draft v0.11 (2014-09-05)
        /// </summary>
        internal class TERMChunk : APNGChunk
        {
            public new const string NAME = "TERM";
            private uint terminationAction;
            private uint actionAfterTermination;
            private uint delay; // in 1/100th sec
            private uint iterationMax;
    
            public TERMChunk(APNGChunk chunk)
                : base(chunk, NAME)
            {
            }
    
            protected override void ParseData(byte[] chunkData)
            {
                int offset = 0;
    
                terminationAction = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                // One byte of data holds only the termination action. Longer data is read as two
                // single bytes, then two four-byte values at offsets 2 and 6, ten bytes in all.
                if (chunkData.Length > 1)
                {
                    actionAfterTermination = Utils.ParseUint(chunkData, sizeof(byte), ref offset);
                    delay = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
                    iterationMax = Utils.ParseUint(chunkData, sizeof(uint), ref offset);
                }
            }
        }
    }
