    /*
     * Typed wrapper for MEND chunks; APNG.Load only records it in its chunk list.
     */
    namespace MikuMikuMoving.APng {
        internal class MENDChunk : APNGChunk {
            public new const string NAME = "MEND";
    
            public MENDChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
        }
    }
