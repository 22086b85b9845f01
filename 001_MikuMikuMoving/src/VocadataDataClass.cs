/*
 * Interfaces: a file exposes timing values and a track list; a track has a name plus settable
 * tempo and event lists.
 */
namespace MikuMikuMoving
{
    using System.Collections.Generic;

    internal interface VocaloidFile
    {
        int TimeDivision { get; }

        int Numer { get; }

        int Denom { get; }

        List<VocaloidTrack> Tracks { get; }
    }

    internal interface VocaloidTrack
    {
        string Name { get; }

        List<TempoData> TempoList { get; set; }

        List<vsqEvent> events { get; set; }
    }
}
