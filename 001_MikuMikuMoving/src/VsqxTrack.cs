/*
 * Holds one track's number, name, comment and events; VsqxFile replaces the constructor's empty
 * tempo list with the file's shared one.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    internal class VsqxTrack : VocaloidTrack
    {
        public int TrackNo { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public List<TempoData> TempoList { get; set; }
        public List<vsqEvent> events { get; set; }

        public VsqxTrack()
        {
            TempoList = new List<TempoData>();
            events = new List<vsqEvent>();
        }
    }
}
