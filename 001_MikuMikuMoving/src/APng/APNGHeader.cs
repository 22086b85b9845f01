    /*
     * Checks that a stream starts with the expected eight-byte signature before chunk reading
     * begins, consuming those bytes.
     */
    using System;
    using System.IO;
    
    namespace MikuMikuMoving.APng {
        internal class APNGHeader {
            private static byte[] expectedSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            private byte[] signature;
    
            public APNGHeader() {
                signature = null;
            }
    
            public void Read(Stream stream) {
                if (!stream.CanRead) {
                    throw new ArgumentException("Stream is not readable");
                }
    
                try {
                    // Takes an eight-byte buffer from the current position, so the stream must be
                    // at its start.
                    signature = Utils.ReadStream(stream, 8);
                } catch (Exception) {
                    throw;
                }
    
                // Any mismatched byte, or a buffer of a different length, throws
                // ApplicationException.
                if (signature.Length == expectedSignature.Length) {
                    for (int i = 0; i < expectedSignature.Length; i++) {
                        if (expectedSignature[i] != signature[i]) {
                            throw new ApplicationException("APNG signature not found.");
                        }
                    }
                }
                else {
                    throw new ApplicationException("APNG signature not found.");
                }
            }
        }
    }
