/*
 * Keeps one MediaWave per file path. AddMediaWave ignores a path that is already present, so the
 * first wave stays, GetMediaWave returns null for an unknown path, and RefreshWaveGraph passes the
 * force flag to each stored wave.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    class MediaWaveManager
    {
        public Dictionary<string, MediaWave> mediaWaveList;

        public MediaWaveManager()
        {
            mediaWaveList = new Dictionary<string, MediaWave>();
        }

        public void AddMediaWave(string filepath, MediaWave mwave)
        {
            if (!mediaWaveList.ContainsKey(filepath))
            {
                mediaWaveList.Add(filepath, mwave);
            }
        }

        public MediaWave GetMediaWave(string filepath)
        {
            if (mediaWaveList.ContainsKey(filepath))
            {
                return mediaWaveList[filepath];
            }

            return null;
        }

        public void RefreshWaveGraph(bool force)
        {
            // The loop only calls the stored waves and never changes the dictionary while
            // iterating.
            foreach (string actPath in mediaWaveList.Keys)
            {
                mediaWaveList[actPath].RefreshWaveGraph(force);
            }
        }
    }
}
