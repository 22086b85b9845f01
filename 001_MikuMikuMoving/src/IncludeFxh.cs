/*
 * Two SlimDX Include handlers for effect compilation. The first opens included files relative to a
 * base path; the second answers every include with a built-in header resource, whatever file name
 * is requested.
 */
using SlimDX.Direct3D9;
using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// For proceed header file
    /// </summary>
    class IncludeFxh : Include
    {
        public string Path { get; set; }

        public void Open(IncludeType includeType, string fileName, Stream s, out Stream stream)
        {
            // Plain concatenation, so Path must already end with a directory separator; nothing is
            // inserted between it and the file name.
            string str = Path + fileName;

            if (File.Exists(str))
            {
                stream = new FileStream(str, FileMode.Open, FileAccess.Read);
                return;
            }

            // A missing file yields a null stream rather than an exception.
            stream = null;
        }

        public void Close(Stream stream)
        {
            stream.Close();
        }
    }

    /// <summary>
    /// For proceed "MMM_Effect.fxh"
    /// </summary>
    class IncludeEffectFxh : Include
    {
        public void Open(IncludeType includeType, string fileName, Stream s, out Stream stream)
        {
            // fileName is ignored, and the resource bytes are wrapped read-only (writable false).
            stream = new MemoryStream(MikuMikuMoving.Properties.Resources.MMM_EffectHeader, false);
        }

        public void Close(Stream stream)
        {
            stream.Close();
        }
    }

}
