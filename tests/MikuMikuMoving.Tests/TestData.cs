/*
 * Writes the small binary inputs the tests load, each into a folder made by NewFolder: a PMX
 * model, a VMD motion and a WAV sound. The helpers Text, V and Fixed write PMX length-prefixed
 * strings, runs of floats, and zero-padded fixed byte fields. The model's bone 頭 and morph あ are
 * the names the motion keys target, so a loaded motion finds both.
 */
using System;
using System.IO;
using System.Text;

namespace MikuMikuMoving.Tests
{
    /// <summary>Small input files written by the tests themselves: a PMX model, a VMD motion and a WAV sound.</summary>
    public static class TestData
    {
        /// <summary>
        /// Code page 932, used for the fixed-size names in the VMD.
        /// </summary>
        static readonly Encoding Sjis = Encoding.GetEncoding(932);

        public static string NewFolder()
        {
            // A new folder under the temp path with a GUID name, so each call gets its own empty
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "mmmtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A PMX text is the UTF-16 byte count as an int followed by the bytes; "頭" gives a count
        /// of 2.
        /// </summary>
        static void Text(BinaryWriter w, string s) { byte[] b = Encoding.Unicode.GetBytes(s); w.Write(b.Length); w.Write(b); }
        static void V(BinaryWriter w, params float[] f) { foreach (float x in f) w.Write(x); }

        /// <summary>A PMX 2.0 model: one triangle, one material, bones センター and 頭 (child), one vertex morph あ.</summary>
        public static string Pmx(string dir, string name = "model")
        {
            string path = Path.Combine(dir, name + ".pmx");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("PMX ")); w.Write(2.0f);
                w.Write((byte)8); w.Write(new byte[] { 0, 0, 4, 4, 4, 4, 4, 4 });
                Text(w, name); Text(w, name); Text(w, ""); Text(w, "");
                // Three vertices, each with its position, a normal facing -Z, and its x,y as
                // texture coordinates.
                w.Write(3);
                float[][] pos = { new[] { 0f, 0f, 0f }, new[] { 1f, 0f, 0f }, new[] { 0f, 1f, 0f } };
                foreach (var p in pos) { V(w, p); V(w, 0, 0, -1); V(w, p[0], p[1]); w.Write((byte)0); w.Write(0); w.Write(1f); }
                // Three indices form the one triangle.
                w.Write(3); w.Write(0); w.Write(1); w.Write(2);
                w.Write(0);
                w.Write(1);
                Text(w, "mat"); Text(w, "mat"); V(w, 1, 1, 1, 1); V(w, 0, 0, 0); w.Write(5f); V(w, 0.5f, 0.5f, 0.5f);
                w.Write((byte)0); V(w, 0, 0, 0, 1); w.Write(1f); w.Write(-1); w.Write(-1); w.Write((byte)0); w.Write((byte)1); w.Write((byte)0);
                Text(w, ""); w.Write(3);
                // Two bones: センター first, then 頭 at height 1 with parent index 0.
                w.Write(2);
                Text(w, "センター"); Text(w, "center"); V(w, 0, 0, 0); w.Write(-1); w.Write(0); w.Write((ushort)0x1F); w.Write(1);
                Text(w, "頭"); Text(w, "head"); V(w, 0, 1, 0); w.Write(0); w.Write(0); w.Write((ushort)0x1A); V(w, 0, 0.5f, 0);
                // One morph, あ, moving vertex 2 by (0, 0.5, 0).
                w.Write(1);
                Text(w, "あ"); Text(w, "a"); w.Write((byte)3); w.Write((byte)1); w.Write(1); w.Write(2); V(w, 0, 0.5f, 0);
                // Two display frames, Root and 表情, each with one entry.
                w.Write(2);
                Text(w, "Root"); Text(w, "Root"); w.Write((byte)1); w.Write(1); w.Write((byte)0); w.Write(0);
                Text(w, "表情"); Text(w, "Exp"); w.Write((byte)1); w.Write(1); w.Write((byte)1); w.Write(0);
                w.Write(0);
                w.Write(0);
            }
            return path;
        }

        /// <summary>
        /// Copies the encoded string into an n-byte zero-filled field, cut at n bytes; "model" in
        /// 20 bytes gives 5 text bytes and 15 zeros.
        /// </summary>
        static void Fixed(BinaryWriter w, string s, int n) { byte[] b = new byte[n]; byte[] t = Sjis.GetBytes(s); Array.Copy(t, b, Math.Min(n, t.Length)); w.Write(b); }

        /// <summary>A VMD motion: key frames of bone 頭 at frames 0 and 10 (moved up by 1 at 10) and morph あ at frame 5.</summary>
        public static string Vmd(string dir, string name = "motion")
        {
            string path = Path.Combine(dir, name + ".vmd");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                Fixed(w, "Vocaloid Motion Data 0002", 30); Fixed(w, "model", 20);
                // Two key frames of 頭: frame 0 at rest and frame 10 moved to Y 1, each followed by
                // the same 64-byte interpolation block.
                w.Write(2);
                foreach (int f in new[] { 0, 10 })
                {
                    Fixed(w, "頭", 15); w.Write(f); V(w, 0, f == 10 ? 1f : 0f, 0); V(w, 0, 0, 0, 1);
                    byte[] ip = new byte[64]; for (int i = 0; i < 64; i++) ip[i] = (byte)((i % 16) < 8 ? 20 : 107); w.Write(ip);
                }
                // One morph key, あ at frame 5 with weight 1; the four zero counts after it leave
                // the remaining sections empty.
                w.Write(1); Fixed(w, "あ", 15); w.Write(5); w.Write(1f);
                w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            }
            return path;
        }

        /// <summary>A 16-bit mono PCM WAV of the given length in seconds.</summary>
        public static string Wav(string dir, double seconds = 1.0, string name = "sound")
        {
            string path = Path.Combine(dir, name + ".wav");
            // n samples of 2 bytes each; for example, 2.0 s gives 88200 samples.
            int rate = 44100, n = (int)(rate * seconds);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size is 36 plus the data bytes; for 2.0 s that is 36 + 176400 = 176436.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n * 2);
                // A 440 Hz sine wave at amplitude 8000.
                for (int i = 0; i < n; i++) w.Write((short)(Math.Sin(i * 2 * Math.PI * 440 / rate) * 8000));
            }
            return path;
        }
    }
}
