/*
 * Wraps a DirectShow Editing Services group node on a timeline supplied by the caller, and holds
 * the COM references to it. The constructor creates the group, sets its media type and adds it to
 * that timeline. Dispose disposes each track in Tracks and then releases the timeline, group and
 * composition references.
 */
using System;
using System.Collections.Generic;
using DirectShowLib.DES;
using System.Runtime.InteropServices;
using DirectShowLib;

namespace MikuMikuMoving
{
    class MediaGroup : IDisposable
    {
        private IAMTimeline TimeLine = null;
        internal IAMTimelineObj Group = null;
        internal IAMTimelineObj Comp = null;

        public List<MediaTrack> Tracks = new List<MediaTrack>();
        private long length = 0;

        public MediaGroup(AMMediaType mType, IAMTimeline _timeline)
        {
            this.TimeLine = _timeline;
            // create a empty group with correct media type
            DESError.ThrowExceptionForHR(this.TimeLine.CreateEmptyNode(out Group, TimelineMajorType.Group));
            DESError.ThrowExceptionForHR(((IAMTimelineGroup)Group).SetMediaType(mType));
            // The caller's media type is freed as soon as the group has taken it, so the caller
            // must not read or free mType again after construction.
            DsUtils.FreeAMMediaType(mType);
            // inset the group to timeline
            DESError.ThrowExceptionForHR(TimeLine.AddGroup(Group));
        }
        public int TrackCount { get { return this.Tracks.Count; } }
        public long Length { get { return this.length; } }
        public void Dispose()
        {
            foreach (MediaTrack mt in Tracks)
            {
                mt.Dispose();
            }
            // The timeline handed to the constructor is released here too, so disposing the group
            // gives up that reference; each reference is nulled, so a second Dispose skips these
            // releases.
            if (TimeLine != null)
            {
                Marshal.ReleaseComObject(TimeLine);
                TimeLine = null;
            }

            if (Group != null)
            {
                Marshal.ReleaseComObject(Group);
                Group = null;
            }
            if (Comp != null)
            {
                Marshal.ReleaseComObject(Comp);
                Comp = null;
            }
            this.length = 0;
        }
    }
}
