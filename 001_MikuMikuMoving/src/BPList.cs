/*
 * Stores clock-to-value rows under a name, parsing each row's key and data as integers with
 * int.Parse.
 */
using System.Collections.Generic;
using System.IO;

namespace MikuMikuMoving
{
    internal class BPList : Section
    {
        public string Name;
        public Dictionary<int, int> BPs = new Dictionary<int, int>();

        public BPList(string name)
        {
            Name = name;
        }

        protected override void ReadRowInfo(StringReader sr, string key, string data)
        {
            int clock = int.Parse(key);
            int value = int.Parse(data);
            // A clock that repeats makes Dictionary.Add throw.
            BPs.Add(clock, value);
        }
    }
}
