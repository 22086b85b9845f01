/*
 * Bundles a long minimum time with a list of CaptionData in one serializable object; the
 * constructor stores both references as given.
 */
using System;
using System.Collections.Generic;

namespace MikuMikuMoving
{
    [Serializable]
    class CaptionCopyData
    {
        public long mintime;
        public List<CaptionData> captionlist;

        public CaptionCopyData(long _mintime, List<CaptionData> _captionlist)
        {
            this.mintime = _mintime;
            this.captionlist = _captionlist;
        }
    }
}
