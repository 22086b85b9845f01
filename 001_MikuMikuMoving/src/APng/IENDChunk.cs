    /*
     * Typed wrapper for the IEND chunk, which ends APNG.Load's chunk loop.
     */
    namespace MikuMikuMoving.APng {
        internal class IENDChunk : APNGChunk {
            public new const string NAME = "IEND";
    
            public IENDChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
        }
    }
