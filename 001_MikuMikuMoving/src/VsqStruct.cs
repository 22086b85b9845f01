/*
 * Two plain value types: one record per item holding names, timing values and vowel and consonant
 * strings, and one pairing a morph name with a float weight.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    struct vsqItemData
    {
        public string Name;
        public string EnglishName;
        public long Position;
        public long Width;
        public long Start;
        public long End;
        public string vowel;
        public string consonant;
        /// <summary>
        /// Copies each argument into its matching field, in declaration order.
        /// </summary>
        public vsqItemData(string _name, string _engname, long _pos, long _width, long _start, long _end, string _vowel, string _consonant)
        {
            Name = _name;
            EnglishName = _engname;
            Position = _pos;
            Width = _width;
            Start = _start;
            End = _end;
            vowel = _vowel;
            consonant = _consonant;
        }
    }
    struct vsqMorphData
    {
        public string Name;
        public float Weight;
        public vsqMorphData(string _name, float _weight)
        {
            Name = _name;
            Weight = _weight;
        }
    }
}
