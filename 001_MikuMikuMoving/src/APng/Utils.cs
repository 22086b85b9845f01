    /*
     * Low-level helpers for chunk parsing: reading a fixed-size buffer from a stream and decoding
     * big-endian unsigned integers of one to four bytes.
     */
    using System;
    using System.IO;
    
    namespace MikuMikuMoving.APng {
        internal class Utils {
            /// <summary>
            /// Allocates count bytes and fills them with a single Read call; IOExceptions
            /// propagate.
            /// </summary>
            public static byte[] ReadStream(Stream stream, uint count) {
                byte[] buffer = new byte[count];
    
                try {
                    stream.Read(buffer, 0, (int)count);
                } catch (IOException) {
                    throw;
                }
    
                return buffer;
            }
    
            /// <summary>
            /// Same as the ref overload, starting at index 0 and discarding the advanced offset.
            /// </summary>
            public static uint ParseUint(byte[] buffer, int uintLengthInBytes) {
                int offset = 0;
                return ParseUint(buffer, uintLengthInBytes, ref offset);
            }
    
            /// <summary>
            /// Combines bytes most significant first: the last byte gets shift 0, the one before it
            /// shift 8, and so on. Example: bytes 01 02 at offset 0 with length 2 give 0x0102 = 258
            /// and leave offset at 2. A length above four, or too few remaining bytes, throws
            /// ArgumentException; length 0 returns 0.
            /// </summary>
            public static uint ParseUint(byte[] buffer, int uintLengthInBytes, ref int offset) {
                uint result = 0;
    
                if (uintLengthInBytes > sizeof(uint)) {
                    throw new ArgumentException(string.Format("Function can only be used to parse up to {0} bytes from the buffer", sizeof(uint)));
                }
    
                if ((buffer.Length - offset) < uintLengthInBytes) {
                    throw new ArgumentException(string.Format("buffer is not long enough to extract {0} bytes at offset {1}", sizeof(uint), offset));
                }
    
                // bit fields are currently not supported so we have to work our way around!
                int i = (offset + uintLengthInBytes) - 1;
                int j = 0;
                while (i >= offset) {
                    result |= (uint)buffer[i] << (8 * j);
                    i--;
                    j++;
                }
    
                // advance the offset to the next element
                offset += uintLengthInBytes;
    
                return result;
            }
        }
    
    
    }
