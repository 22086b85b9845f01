/*
 * Parses the rows of one event section: each recognised key stores its value in the matching
 * field, and any other key is ignored, so its field keeps its default.
 */
using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// An "[ID#nnnn]" event section: the note (Type=Anote) or singer with its length and handles.
    /// </summary>
    internal class EventSection : Section
    {
        public string Type;
        public int Length;
        public int Note;
        public string LyricHandle;
        public string VibratoHandle;

        public EventSection()
        {
        }

        protected override void ReadRowInfo(StringReader sr, string key, string data)
        {
            switch (key)
            {
                case "Type":
                    Type = data;
                    break;
                case "Length":
                    // Length and Note# use int.Parse, so a non-numeric value throws a
                    // FormatException out of the section read.
                    Length = int.Parse(data);
                    break;
                case "Note#":
                    Note = int.Parse(data);
                    break;
                case "LyricHandle":
                    LyricHandle = data;
                    break;
                case "VibratoHandle":
                    VibratoHandle = data;
                    break;
            }
        }
    }
}
