/*
 * Wraps one timeline track inside a given group and maps each MediaFile to the source node placed
 * for it, so single clips can be removed later. The timeline and group must exist before
 * construction, and the track is appended after the group's existing tracks. Clips are placed
 * either at their absolute StartTime or relative to a window start. Dispose releases every node
 * still in the map and then the track.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DirectShowLib.DES;

namespace MikuMikuMoving
{
    class MediaTrack
    {
        IAMTimeline TimeLine;
        internal IAMTimelineObj Track;
        /// <summary>
        /// Adding a MediaFile that is already a key throws ArgumentException.
        /// </summary>
        internal Dictionary<MediaFile, IAMTimelineObj> sourcelist;
        public MediaTrack(IAMTimeline _timeline, IAMTimelineObj _group)
        {
            TimeLine = _timeline;
            DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out Track, TimelineMajorType.Track));
            IAMTimelineComp pGroupComp = _group as IAMTimelineComp;
            DESError.ThrowExceptionForHR(pGroupComp.VTrackInsBefore(Track, -1));
            sourcelist = new Dictionary<MediaFile, IAMTimelineObj>();
        }

        /// <summary>
        /// Removes the clip from the timeline, fully releases its node and forgets it; a file not
        /// in the map is ignored.
        /// </summary>
        public void RemoveMediaFile(MediaFile mf)
        {
            if (sourcelist.ContainsKey(mf))
            {
                DESError.ThrowExceptionForHR(sourcelist[mf].RemoveAll());
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(sourcelist[mf]);
                sourcelist.Remove(mf);
            }
        }

        /// <summary>
        /// Removes every child of the track and clears the map, so a later Dispose releases only
        /// the track.
        /// </summary>
        public void RemoveAllMediaFile()
        {
            DESError.ThrowExceptionForHR(Track.RemoveAll());
            sourcelist.Clear();
        }

        /// <summary>
        /// Places the clip at StartTime to StartTime + Duration on the timeline, playing from
        /// LocalStartTime in the file; the node is kept in the map rather than released.
        /// </summary>
        public void AddMediaFile(MediaFile mf)
        {
            IAMTimelineObj pSourceObj;    // The clip
            DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Source));

            // Set clip properties: file, start & stop; default speed
            DESError.ThrowExceptionForHR(pSourceObj.SetStartStop(mf.StartTime, mf.StartTime + mf.Duration));
            IAMTimelineSrc to = pSourceObj as IAMTimelineSrc;
            DESError.ThrowExceptionForHR(to.SetMediaName(mf.FilePath));
            DESError.ThrowExceptionForHR(to.SetMediaTimes(mf.LocalStartTime, mf.LocalStartTime + mf.Duration));

            DESError.ThrowExceptionForHR((Track as IAMTimelineTrack).SrcAdd(pSourceObj));
            sourcelist.Add(mf, pSourceObj);
        }
        /// <summary>
        /// Adds a blank clip spanning 0 to length, keyed by a new MediaFile so Dispose releases it
        /// with the others; on failure the node is released and the exception rethrown.
        /// </summary>
        public void AddEmpty(long length)
        {
            IAMTimelineObj pSourceObj;    // The clip
            DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Source));
            try
            {
                // Set default clip properties
                DESError.ThrowExceptionForHR(pSourceObj.SetStartStop(0, length));
                DESError.ThrowExceptionForHR((pSourceObj as IAMTimelineSrc).SetMediaTimes(0, length));

                DESError.ThrowExceptionForHR((Track as IAMTimelineTrack).SrcAdd(pSourceObj));
                sourcelist.Add(new MediaFile(), pSourceObj);
            }
            catch
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pSourceObj);
                throw;
            }
        }



        // Helper routine that defines the source clip
        public void AddMediaFile(MediaFile mf, long start, long end)
        {
            IAMTimelineObj pSourceObj;    // The clip
            DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Source));

            // Set clip properties: file, start & stop; default speed
            long startpos, endpos, mediastart, mediaend;
            // Same placement arithmetic as MediaTimeLine.AddMediaFile, but the media times here
            // count from the start of the file without LocalStartTime. Example: StartTime 5,
            // Duration 10, start 8 gives timeline 0–7 and media 3–10; start 2 gives timeline 3–13
            // and media 0–10.
            if (start <= mf.StartTime)
            {
                startpos = mf.StartTime - start;
                endpos = Math.Min(end, mf.StartTime + mf.Duration) - start;
                mediastart = 0;
                mediaend = endpos - startpos;
            }
            else
            {
                startpos = 0;
                endpos = Math.Min(end, mf.StartTime + mf.Duration) - start;
                mediastart = start - mf.StartTime;
                mediaend = endpos + mediastart;
            }

            DESError.ThrowExceptionForHR(pSourceObj.SetStartStop(startpos, endpos));
            IAMTimelineSrc to = pSourceObj as IAMTimelineSrc;
            DESError.ThrowExceptionForHR(to.SetMediaName(mf.FilePath));
            DESError.ThrowExceptionForHR(to.SetMediaTimes(mediastart, mediaend));

            DESError.ThrowExceptionForHR((Track as IAMTimelineTrack).SrcAdd(pSourceObj));
            sourcelist.Add(mf, pSourceObj);
        }

        /// <summary>
        /// Releases each stored source node once, then the track; the timeline passed to the
        /// constructor is not released here.
        /// </summary>
        public void Dispose() {
            foreach (IAMTimelineObj track in sourcelist.Values)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(track);
            }
            if (Track != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(Track);
                Track = null;
            }
        }
    }
}
