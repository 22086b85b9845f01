    /*
     * Typed wrapper for IDAT chunks, the image data grouped into each frame's reassembled PNG.
     */
    namespace MikuMikuMoving.APng
    {
        internal class IDATChunk : APNGChunk
        {
            public new const string NAME = "IDAT";
    
            public IDATChunk(APNGChunk chunk)
                : base(chunk, NAME)
            {
            }
        }
    }
