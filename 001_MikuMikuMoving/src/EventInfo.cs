/*
 * Parses key/data rows of an event section into typed fields. ReadRowInfo overrides Section's row
 * handler and matches each key by exact name, and it ignores keys it does not know. Numeric keys
 * go through int.Parse. The L0 row is split into lyric, phonetic text, phonemes and trailing
 * numbers. VsqxFile also fills Lyric, Phonetic, Vowel, Consonant and Voiceless directly, without
 * going through this parser.
 */
using System.IO;

namespace MikuMikuMoving
{
    internal class EventInfo : Section
    {
        public string IconID;
        public string IDS;
        public int Original;
        public string Caption;
        public int Length;
        public int Language;
        public int Program;
        public string Lyric;
        public string Phonetic;
        public float data3;
        public int data4;
        public int data5;
        public bool Protect;
        public string Vowel;
        public string Consonant;
        public bool Voiceless;
        public int StartDepth;
        public int DepthBPNum;
        public int StartRate;
        public int RateBPNum;

        protected override void ReadRowInfo(StringReader sr, string key, string data)
        {
            switch (key)
            {
                case "IconID":
                    IconID = data;
                    break;
                case "IDS":
                    IDS = data;
                    break;
                case "Original":
                    // int.Parse throws on text that is not an integer, so one bad numeric row
                    // stops parsing with an exception.
                    Original = int.Parse(data);
                    break;
                case "Caption":
                    Caption = data;
                    break;
                case "Length":
                    Length = int.Parse(data);
                    break;
                case "Language":
                    Language = int.Parse(data);
                    break;
                case "Program":
                    Program = int.Parse(data);
                    break;
                case "L0":
                    {
                        // A row with fewer than five comma-separated items is ignored and leaves
                        // every field unchanged.
                        string[] items = data.Split(',');
                        if (items.Length < 5)
                        {
                            return;
                        }
                        // The first and last characters of each of the first two items are
                        // dropped; an item shorter than two characters makes Substring throw.
                        Lyric = items[0].Substring(1, items[0].Length - 2);
                        Phonetic = items[1].Substring(1, items[1].Length - 2);
                        // Two space-separated phonemes give consonant then vowel, one phoneme
                        // gives only a vowel, and three or more set neither field.
                        string[] phonemes = Phonetic.Split(' ');
                        if (phonemes.Length == 2)
                        {
                            Vowel = phonemes[1];
                            Consonant = phonemes[0];
                        }
                        else if (phonemes.Length == 1)
                        {
                            Vowel = phonemes[0];
                        }
                        // float.Parse uses the current culture, so the decimal separator in the
                        // row must match it.
                        data3 = float.Parse(items[2]);
                        // A six-item row carries data4 at index 3. A five-item row has no data4,
                        // so data4 becomes 0 and the last two items shift down by one. For
                        // example, "x","x",0,64,1 gives data5 64 and Protect true.
                        if (items.Length >= 6)
                        {
                            data4 = int.Parse(items[3]);
                            data5 = int.Parse(items[4]);
                            // Protect is true only for the value 1; any other integer gives false.
                            Protect = int.Parse(items[5]) == 1;
                        }
                        else
                        {
                            data4 = 0;
                            data5 = int.Parse(items[3]);
                            Protect = int.Parse(items[4]) == 1;
                        }
                    }
                    break;
                case "StartDepth":
                    StartDepth = int.Parse(data);
                    break;
                case "DepthBPNum":
                    DepthBPNum = int.Parse(data);
                    break;
                case "StartRate":
                    StartRate = int.Parse(data);
                    break;
                case "RateBPNum":
                    RateBPNum = int.Parse(data);
                    break;
            }
        }

        public EventInfo()
        {
        }
    }
}
