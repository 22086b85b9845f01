    namespace MikuMikuMoving.APng {
        /// <summary>
        /// Implements a bKGD chunk as described in the W3C PNG Specification Version 1.2 (12 June 2003) http://www.w3.org/TR/PNG/
        /// </summary>
        internal class BKGDChunk : APNGChunk {
            /// <summary>
            /// Stored without parsing its data; only the type name is used.
            /// </summary>
            public new const string NAME = "bKGD";
    
            public BKGDChunk(APNGChunk chunk)
                : base(chunk, NAME) {
            }
        }
    }
