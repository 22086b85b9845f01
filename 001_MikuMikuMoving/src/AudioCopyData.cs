/*
 * Serializable holder that keeps a long time value and a list of media files together; the
 * constructor stores both references as given.
 */
using System;
using System.Collections.Generic;

namespace MikuMikuMoving
{
    [Serializable]
    class AudioCopyData
    {
        public long mintime;
        public List<MediaFile> medialist;

        public AudioCopyData(long _mintime, List<MediaFile> _medialist)
        {
            this.mintime = _mintime;
            this.medialist = _medialist;
        }
    }
}
