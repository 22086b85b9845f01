    /*
     * Loads an animated PNG file into decoded frame bitmaps and picks the frame to show at a given
     * time. Load checks the signature, then reads chunks until IEND, wrapping each known type and
     * grouping them into per-frame PNG objects: an fcTL opens a frame, following IDAT or fdAT data
     * joins it, and the single IEND is attached to all frames. Frames are then sorted by sequence
     * number, rebuilt as standalone PNG streams, decoded and given a delay in seconds. GetFrame
     * and the indexer read the images and DelayList that Load fills, so Load must run first.
     */
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text;
    using System.Drawing;
    
    namespace MikuMikuMoving.APng
    {
        internal class APNG : AnimatedImage
        {
            /// <summary>
            /// Every chunk read, in file order, including types with no special handling; ToString
            /// lists their types.
            /// </summary>
            private List<APNGChunk> chunks;
            private List<PNG> pngs;
            /// <summary>
            /// The single acTL chunk; a second one during loading makes Load throw.
            /// </summary>
            private acTLChunk headerChunk;
            protected List<Bitmap> images;
            /// <summary>
            /// Display time of each frame in seconds, indexed like images; SumTime is their total,
            /// the length of one loop.
            /// </summary>
            protected float[] DelayList;
            protected float SumTime;
            /// <summary>
            /// Most recent IHDR read; copied into each frame created by a later fcTL.
            /// </summary>
            IHDRChunk ihdrChunk;
            public int NumEmbeddedPNG { get { return pngs.Count; } }
            public Bitmap this[int Index] { get { return images[Index]; } }
    
            /// <summary>
            /// Builds a fresh bitmap by decoding the frame's reassembled PNG stream, separate from
            /// the bitmap cached in images.
            /// </summary>
            public Bitmap ToBitmap(int index) {
                if (index > NumEmbeddedPNG) {
                    throw new ArgumentException(string.Format("Embedded PNG index must be between 0 and {0}", NumEmbeddedPNG - 1));
                }
    
                return (Bitmap)Image.FromStream(pngs[index].ToStream());
            }
    
            /// <summary>
            /// Wraps time into one loop with %, then walks cumulative delays to find the frame
            /// whose interval holds it. Example: delays 0.1 and 0.2 give SumTime 0.3; time 0.45
            /// wraps to 0.15, which is at least 0.1 and below 0.3, so frame 1 is returned. With no
            /// frames, or a negative time (which % leaves negative), no interval matches and null
            /// is returned.
            /// </summary>
            public override Bitmap GetFrame(float time) {
                Bitmap image = null;
                float TimeScaled = time % SumTime;
                float SumDelay = 0;
                for (int i = 0; i < DelayList.Length; i++) {
                    if (SumDelay <= TimeScaled && TimeScaled < SumDelay + DelayList[i]) {
                        image = images[i];
                        break;
                    }
                    SumDelay += DelayList[i];
                }
                return image;
            }
    
            public override string ToString() {
                StringBuilder sb = new StringBuilder();
                foreach (APNGChunk chunk in chunks) {
                    sb.AppendLine(chunk.ChunkType);
                }
                return sb.ToString();
            }
    
            public override void Load(string filename) {
                this.chunks = new List<APNGChunk>();
                this.pngs = new List<PNG>();
    
                // Closed by hand when a header or chunk read throws, and after the IEND chunk has
                // been read.
                Stream stream = File.OpenRead(filename);
    
                APNGHeader header = new APNGHeader();
                try {
                    header.Read(stream);
                } catch (Exception) {
                    stream.Close();
                    throw;
                }
    
                APNGChunk lastChunk;
                PNG png = null;
    
                do {
                    lastChunk = new APNGChunk();
    
                    try {
                        lastChunk.Read(stream);
                    } catch (Exception) {
                        stream.Close();
                        throw;
                    }
    
    
                    // Known types are replaced by their typed wrapper so the object stored in
                    // chunks is the specific class; unknown types fall through and are kept as
                    // plain APNGChunk.
                    switch (lastChunk.ChunkType) {
                        case acTLChunk.NAME:
                            if (headerChunk != null) {
                                throw new ApplicationException(string.Format("Only one chunk of type {0} is allowed", lastChunk.ChunkType));
                            }
                            lastChunk = headerChunk = new acTLChunk(lastChunk);
                            break;
                        case MENDChunk.NAME:
                            lastChunk = new MENDChunk(lastChunk);
                            break;
                        case TERMChunk.NAME:
                            lastChunk = new TERMChunk(lastChunk);
                            break;
                        case BACKChunk.NAME:
                            lastChunk = new BACKChunk(lastChunk);
                            break;
                        case BKGDChunk.NAME:
                            lastChunk = new BKGDChunk(lastChunk);
                            break;
                        case fcTLChunk.NAME:
                            lastChunk = new fcTLChunk(lastChunk);
                            // The new frame carries the latest IHDR, and IDAT and fdAT chunks that
                            // follow attach to it until the next fcTL.
                            png = new PNG();
                            png.FCTL = lastChunk as fcTLChunk;
                            png.IHDR = ihdrChunk;
                            pngs.Add(png);
                            break;
                        case IHDRChunk.NAME:
                            lastChunk = new IHDRChunk(lastChunk);
                            ihdrChunk = lastChunk as IHDRChunk;
                            break;
                        case IDATChunk.NAME:
                            lastChunk = new IDATChunk(lastChunk);
                            // IDAT before any fcTL has no frame to join and is only recorded in
                            // chunks.
                            if (png != null) {
                                png.IDAT = lastChunk as IDATChunk;
                            }
                            break;
                        case fdATChunk.NAME:
                            lastChunk = new fdATChunk(lastChunk);
                            //アニメーションPNGのfdATチャンクのシーケンス番号は偶数なのでIDATに変換
                            if (png != null) {
                                // Renaming the type also changes what ToString lists for this
                                // chunk.
                                lastChunk.ChunkType = IDATChunk.NAME;
                                png.IDAT = new IDATChunk(lastChunk);
                            }
                            break;
                        case IENDChunk.NAME:
                            lastChunk = new IENDChunk(lastChunk);
                            // The one IEND is given to every frame so each frame's ToStream can
                            // append it.
                            for (int i = 0; i < pngs.Count; i++) {
                                pngs[i].IEND = lastChunk as IENDChunk;
                            }
                            break;
                    }
    
                    chunks.Add(lastChunk);
                } while (lastChunk.ChunkType != IENDChunk.NAME);
                stream.Close();
    
                // File order of fcTL chunks is replaced by sequence-number order before frames are
                // decoded.
                pngs.Sort(CompareByFrame);
    
                images = new List<Bitmap>();
                DelayList = new float[pngs.Count];
                SumTime = 0;
                int width = 0;
                int height = 0;
                for (int i = 0; i < pngs.Count; i++) {
                    images.Add(this.ToBitmap(i));
                    // Delay is numerator over denominator in seconds, with a zero denominator read
                    // as 100; for example 3/100 gives 0.03 s.
                    DelayList[i] = (float)pngs[i].FCTL.Delay_num / (pngs[i].FCTL.Delay_den == 0 ? 100f : (float)pngs[i].FCTL.Delay_den);
                    SumTime += DelayList[i];
                    width = Math.Max(images[i].Width, width);
                    height = Math.Max(images[i].Height, height);
                }
                // Size covers the largest decoded frame in each dimension.
                Size = new Size(width, height);
            }
    
            /// <summary>
            /// Orders frames by ascending fcTL sequence number, for List.Sort.
            /// </summary>
            public static int CompareByFrame(PNG left, PNG right) {
                if (left.FCTL.SequenceNumber == right.FCTL.SequenceNumber) {
                    return 0;
                }
                return left.FCTL.SequenceNumber < right.FCTL.SequenceNumber ? -1 : +1;
            }
    
            /// <summary>
            /// Releases the cached frame bitmaps; bitmaps returned by ToBitmap are not in images
            /// and belong to the caller.
            /// </summary>
            public override void Dispose() {
                if (images != null)
                    for (int i = 0; i < images.Count; i++) {
                        images[i].Dispose();
                    }
            }
        }
    
    }
