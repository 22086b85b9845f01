using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// One "[name]" section of the song text: rows "key=data" up to the next "[" line.
    /// </summary>
    internal class Section
    {
        public void Read(StringReader sr)
        {
            while (sr.Peek() >= 0 && sr.Peek() != '[')
            {
                string line = sr.ReadLine();
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    ReadRowInfo(sr, line.Substring(0, eq), line.Substring(eq + 1));
                }
            }
        }

        protected virtual void ReadRowInfo(StringReader sr, string key, string data)
        {
        }
    }
}
