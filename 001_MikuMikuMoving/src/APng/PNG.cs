    /*
     * Holds the chunks of one animation frame and rebuilds them into a standalone PNG byte stream:
     * signature, IHDR, each IDAT in the order added, then IEND. The fcTL chunk is kept for timing
     * and ordering but is not written.
     */
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    
    namespace MikuMikuMoving.APng {
        internal class PNG {
            static byte[] header = new byte[8] { 137, 80, 78, 71, 13, 10, 26, 10 };
            IHDRChunk ihdr;
            fcTLChunk plte;
            List<IDATChunk> idats;
            IENDChunk iend;
    
            public PNG() {
                idats = new List<IDATChunk>();
            }
    
            public MemoryStream ToStream() {
                // The returned stream is left positioned at its end; SaveFile rewinds it before
                // copying. IHDR and IEND must be set first, or this throws NullReferenceException.
                MemoryStream s = new MemoryStream();
                s.Write(header, 0, header.Length);
                s.Write(ihdr.Chunk, 0, ihdr.Chunk.Length);
                foreach (var idat in idats) {
                    s.Write(idat.Chunk, 0, idat.Chunk.Length);
                }
                s.Write(iend.Chunk, 0, iend.Chunk.Length);
                return s;
            }
    
            public void SaveFile(string FileName) {
                using (FileStream fs = new FileStream(FileName, FileMode.Create)) {
                    MemoryStream ms = this.ToStream();
                    ms.Position = 0;
                    byte[] bt = new byte[ms.Length];
                    ms.Read(bt, 0, bt.Length);
                    fs.Write(bt, 0, bt.Length);
                    fs.Close();
                }
            }
    
            public IHDRChunk IHDR { get { return ihdr; } set { ihdr = value; } }
            public fcTLChunk FCTL { get { return plte; } set { plte = value; } }
            public IENDChunk IEND { get { return iend; } set { iend = value; } }
            public List<IDATChunk> IDATS { get { return idats; } }
            /// <summary>
            /// Setting appends to the list, so each assignment adds another data chunk rather than
            /// replacing the previous one.
            /// </summary>
            public IDATChunk IDAT { set { idats.Add(value); } }
        }
    }
