using System;
using System.Text;

namespace MikuMikuMoving
{
    /// <summary>
    /// Fixed-width Shift_JIS string fields of the VMD and MVD files.
    /// </summary>
    static class DataFile
    {
        static readonly Encoding enc = Encoding.GetEncoding("Shift_JIS");

        /// <summary>Reads count bytes from start, up to the first NUL.</summary>
        public static string GetString(byte[] buf, int start, int count)
        {
            int len = 0;
            while (len < count && buf[start + len] != 0) len++;
            return enc.GetString(buf, start, len);
        }

        /// <summary>Writes text into buf[0..count), cut to count bytes and padded with zeros.</summary>
        public static void GetStringByte(byte[] buf, string text, int count)
        {
            byte[] b = enc.GetBytes(text ?? "");
            int n = Math.Min(b.Length, count);
            Array.Copy(b, buf, n);
            Array.Clear(buf, n, count - n);
        }
    }
}
