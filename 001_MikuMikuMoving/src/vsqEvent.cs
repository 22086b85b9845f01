namespace MikuMikuMoving
{
    /// <summary>
    /// One note: its clock, its event section (Length) and its lyric handle (Lyric, Vowel).
    /// </summary>
    internal class vsqEvent
    {
        public int time;
        public EventSection info;
        public EventInfo lyric;
        public EventInfo vibrato;

        public vsqEvent(int _time, EventSection _info, EventInfo _lyric, EventInfo _vibrato)
        {
            time = _time;
            info = _info;
            lyric = _lyric;
            vibrato = _vibrato;
        }
    }
}
