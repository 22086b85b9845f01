/*
 * Two plain value pairs tie an integer to a time: EventData holds an id, and TempoData holds a
 * tempo value that VsqxFile computes from tempo nodes.
 */
namespace MikuMikuMoving
{
    internal struct EventData
    {
        public int time;
        public int id;

        public EventData(int _time, int _id)
        {
            time = _time;
            id = _id;
        }
    }

    internal struct TempoData
    {
        public int time;
        public int tempo;

        public TempoData(int _time, int _tempo)
        {
            time = _time;
            tempo = _tempo;
        }
    }
}
