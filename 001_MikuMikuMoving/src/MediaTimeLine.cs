/*
 * Builds a DirectShow Editing Services timeline from the sequence's audio tracks. It renders that
 * timeline through a render engine into a filter graph, then drives the graph for playback,
 * seeking and volume. RefreshAudioSequence must run first: it tears down any previous engine,
 * graph and timeline and creates the graph whose control, seeking and audio interfaces the
 * playback methods use; without a graph those methods do nothing or return 0. Separately, Update
 * keeps per-track lists of MediaFile objects, which Sound uses to play a short stretch from one
 * file directly and which SetVolume also adjusts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DirectShowLib;
using DirectShowLib.DES;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    partial class MediaTimeLine
    {
        protected IAMTimeline TimeLine;
        /// <summary>
        /// One list per sequence track, filled by Update and scanned by Sound and SetVolume.
        /// </summary>
        protected List<MediaFile>[] mediafiles;
        /// <summary>
        /// The file last started by Sound, or null; GetPlayingSoundPosition and Stop act on it.
        /// </summary>
        protected MediaFile playingMF;
        /// <summary>
        /// Obtained from the render engine; MediaControl, MediaSeeking and BasicAudio below are
        /// casts of this same graph object.
        /// </summary>
        private IGraphBuilder FilterGraph = null;
        private IMediaControl MediaControl = null;
        private IMediaSeeking MediaSeeking;
        private IBasicAudio BasicAudio;
        private IRenderEngine RenderEngine = null;

        public const long MILLISECONDS = 1000;			// 10 ^ 3
        public const long NANOSECONDS = 1000000000;		// 10 ^ 9
        /// <summary>
        /// Reference-time units per second, one unit being 100 nanoseconds; positions and lengths
        /// given to the timeline and graph use these units.
        /// </summary>
        public const long UNITS = 10000000;				// 10 ^ 7
        internal const EventCode EC_VideoFileComplete = (EventCode)32768;
        internal const EventCode EC_AudioFileComplete = (EventCode)32769;

        // Destructor.
        ~MediaTimeLine()
        {
            // Releases the COM objects if Dispose was never called; Dispose suppresses this
            // finalizer once it has run.
            Dispose();
        }

        /// <summary>
        /// Returns true once the graph is built and its render range set. Returns false after a
        /// failure in the engine stage, which also shows an error box and clears Enable. Exceptions
        /// while building the timeline itself are not caught here and reach the caller.
        /// </summary>
        public bool RefreshAudioSequence(List<AudioSequenceTrack> Tracks, long startposition, long endposition, long lastframe)
        {
            // Tear down the previous build in the order engine, graph, timeline, so repeated calls
            // start from an empty timeline.
            if (RenderEngine != null)
            {
                DESError.ThrowExceptionForHR(RenderEngine.ScrapIt());
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(RenderEngine);
                RenderEngine = null;
            }
            if (FilterGraph != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(FilterGraph);
                FilterGraph = null;
            }
            if (TimeLine != null)
            {
                DESError.ThrowExceptionForHR(TimeLine.ClearAllGroups());
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(TimeLine);
            }
            TimeLine = (IAMTimeline)new AMTimeline();

            IAMTimelineObj pGroupObj = null; // The group
            IAMTimelineObj pTrackObj = null; // The track, if needed
            try
            {
                // TipGrp:  Specify the base media type for the group or the project
                AMMediaType mt = new AMMediaType();
                mt.majorType = DirectShowLib.MediaType.Audio;
                // A single audio-only group holds every track; the media type is freed once the
                // group has been given it.
                DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pGroupObj, TimelineMajorType.Group));
                DESError.ThrowExceptionForHR((pGroupObj as IAMTimelineGroup).SetMediaType(mt));

                DsUtils.FreeAMMediaType(mt);

                // TipGrp:  Specify the default output frame rate for the group
                DESError.ThrowExceptionForHR((pGroupObj as IAMTimelineGroup).SetOutputFPS(10.0));

                // TipGrp:  In this example, the preview mode is disabled.  When Preview mode is disabled,
                // the rendering engine renders at the same frame rate that it captured, so 
                // SetOutputBuffering and SetInputBuffering methods are ignored.  To disable the preview mode,
                // call SetPreviewMode again, passing in false
                DESError.ThrowExceptionForHR((pGroupObj as IAMTimelineGroup).SetPreviewMode(false));

                // TipGrp:  Add the group to the timeline
                DESError.ThrowExceptionForHR(TimeLine.AddGroup(pGroupObj));

                IAMTimelineComp pGroupComp = (pGroupObj as IAMTimelineComp);
                // TipGrp:  Create a basic track
                DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pTrackObj, TimelineMajorType.Track));
                // Index -1 appends the track after any tracks already in the group.
                DESError.ThrowExceptionForHR(pGroupComp.VTrackInsBefore(pTrackObj, -1));

                // The first track holds only a blank clip of lastframe frames plus one second, so
                // the timeline covers the whole sequence even where no audio sits. Example:
                // lastframe 300 at 30 fps gives (300 + 30) * 10^7 / 30 = 110,000,000 units, eleven
                // seconds.
                AddEmpty(pTrackObj, (long)((lastframe + SystemController.FPS) * UNITS / SystemController.FPS));

                System.Runtime.InteropServices.Marshal.ReleaseComObject(pTrackObj);


                for (int i = 0; i < Tracks.Count; i++)
                {
                    if (Tracks[i].mediaList.Count > 0)
                    {
                        DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pTrackObj, TimelineMajorType.Track));
                        DESError.ThrowExceptionForHR(pGroupComp.VTrackInsBefore(pTrackObj, -1));
                        IAMTimelineTrack track = pTrackObj as IAMTimelineTrack;

                        for (int j = 0; j < Tracks[i].mediaList.Count; j++)
                        {
                            // Called with the default window, so each clip lands at its own
                            // StartTime on the sequence timeline.
                            AddMediaFile(TimeLine, track, Tracks[i].mediaList[j]);
                        }

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pTrackObj);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(track);
                    }

                }
                if (pGroupComp != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pGroupComp);
                }
            }
            finally
            {
                if (pGroupObj != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(pGroupObj);
                }
            }
            // The engine stage has its own catch: any failure from here on becomes a false return
            // instead of an exception.
            RenderEngine = new RenderEngine() as IRenderEngine;
            try
            {
                // Connecting the front end builds the graph from the timeline; the interfaces
                // taken below belong to that graph.
                DESError.ThrowExceptionForHR(RenderEngine.SetTimelineObject(this.TimeLine));
                DESError.ThrowExceptionForHR(RenderEngine.ConnectFrontEnd());
                DESError.ThrowExceptionForHR(RenderEngine.SetDynamicReconnectLevel(ConnectFDynamic.None));
                DESError.ThrowExceptionForHR(RenderEngine.GetFilterGraph(out FilterGraph));
                MediaControl = FilterGraph as IMediaControl;
                MediaSeeking = FilterGraph as IMediaSeeking;
                BasicAudio = FilterGraph as IBasicAudio;

                // Tell the graph we're done adding groups of filters
                // we don't want insert range to Rebuild
                DESError.ThrowExceptionForHR(RenderEngine.RenderOutputPins());

                // A start after the end is reset to 0 rather than rejected.
                if (startposition > endposition)
                    startposition = 0;

                // Enable follows the requested end before the duration replaces it below, so a
                // call with endposition 0 leaves Enable false even though the graph is built.
                this.Enable = endposition > 0;

                // Set position at the timeline start
                DESError.ThrowExceptionForHR(MediaSeeking.SetPositions(new DsLong(0), 
                    AMSeekingSeekingFlags.AbsolutePositioning, null, AMSeekingSeekingFlags.NoPositioning));

                // A non-positive end means render to the end of the timeline, taken from the
                // graph's duration.
                if (endposition <= 0)
                {
                    long duration;
                    DESError.ThrowExceptionForHR(MediaSeeking.GetDuration(out duration));
                    endposition = duration;
                }
                // Set the end position
                DESError.ThrowExceptionForHR(RenderEngine.SetRenderRange(startposition, endposition + UNITS));
                // Force a reconnect
                int hr = RenderEngine.ConnectFrontEnd();
                // TipUseReconnect:  If ConnectFrontEnd() cannot pass the change range parameters to a filter, it 
                // will return VFW_E_RENDER_ENGINE_IS_BROKEN. To recover, the timeline object must be rebuilt
                // and the filter graph can be rerendered.
                DESError.ThrowExceptionForHR(hr);
                if (hr == 40404)
                {  
                    // Tell the graph we're done adding groups of filters
                    DESError.ThrowExceptionForHR(RenderEngine.RenderOutputPins());
                }

            }
            catch (Exception)
            {
                // Failure path: disable playback, scrap the engine and report through the resource
                // strings.
                this.Enable = false;
                DESError.ThrowExceptionForHR(RenderEngine.ScrapIt());
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(RenderEngine);
                RenderEngine = null;

                MessageBox.Show(null, Resources.DirectShowFatalErrorMessage, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a source clip with no media name covering 0 to length on the given track; the local
        /// node reference is released once the track holds it.
        /// </summary>
        public void AddEmpty(IAMTimelineObj track, long length)
        {
            IAMTimelineObj pSourceObj;    // The clip
            DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Source));
            try
            {
                // Set default clip properties
                DESError.ThrowExceptionForHR(pSourceObj.SetStartStop(0, length));
                IAMTimelineSrc to = pSourceObj as IAMTimelineSrc;
                DESError.ThrowExceptionForHR(to.SetMediaTimes(0, length));

                DESError.ThrowExceptionForHR((track as IAMTimelineTrack).SrcAdd(pSourceObj));

                // TrickTime: Grrr . . . There are some issues with the render engine
                // and the newly created sizeless video clips.  As a g98 platform issue, it gets translated
                // from ticks to GDI.  When that gets done, it gets exact which gives an offset of 1 
                // (ie 714999/715000).
                // The cheap solutions are to:
                //  1.  Tell the RE that we care about zero frames:  SetRenderRange(0, fake_length - tick);
                //  2.  Tell the RE that we don't care "too much" about end frames:  
                //      SetInputCompression(.5) (on the video group).
                //  3.  Expose & whack the video stretch objects.
                long stop = 0;
                long start = length;
                DESError.ThrowExceptionForHR(to.FixMediaTimes(ref stop, ref start));
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pSourceObj);
            }
        }

        // Helper routine that defines the source clip
        public static void AddMediaFile(IAMTimeline timeline, IAMTimelineTrack track, MediaFile mf, long start = 0, long end = long.MaxValue)
        {
            IAMTimelineObj pSourceObj;    // The clip
            DESError.ThrowExceptionForHR(timeline.CreateEmptyNode(out pSourceObj, TimelineMajorType.Source));
            try
            {
                // Set clip properties: file, start & stop; default speed
                long startpos, endpos, mediastart, mediaend;
                // Maps a file onto a window of the timeline from start to end. If the clip begins
                // inside the window, it is placed at its offset and plays from LocalStartTime;
                // otherwise it is cut to begin at 0, and the media start skips the part before the
                // window. Example: StartTime 5, Duration 10, LocalStartTime 2, start 8, end
                // unbounded gives timeline 0–7 and media 5–12. With the defaults and a
                // non-negative StartTime, the clip sits at StartTime to StartTime + Duration.
                if (start <= mf.StartTime)
                {
                    startpos = mf.StartTime - start;
                    endpos = Math.Min(end, mf.StartTime + mf.Duration) - start;
                    mediastart = mf.LocalStartTime;
                    mediaend = endpos - startpos + mediastart;
                }
                else
                {
                    startpos = 0;
                    endpos = Math.Min(end, mf.StartTime + mf.Duration) - start;
                    mediastart = start - mf.StartTime + mf.LocalStartTime;
                    mediaend = endpos + mediastart;
                }

                DESError.ThrowExceptionForHR(pSourceObj.SetStartStop(startpos, endpos));
                IAMTimelineSrc to = pSourceObj as IAMTimelineSrc;
                DESError.ThrowExceptionForHR(to.SetMediaName(mf.FilePath));
                DESError.ThrowExceptionForHR(to.SetMediaTimes(mediastart, mediaend));

                DESError.ThrowExceptionForHR((track as IAMTimelineTrack).SrcAdd(pSourceObj));
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pSourceObj);
            }
        }

        /// <summary>
        /// Replaces the per-track lists with copies of each track's media list, in the same order;
        /// an element that is not a MediaFile makes the cast throw InvalidCastException.
        /// </summary>
        public void Update(List<AudioSequenceTrack> Tracks)
        {
            if (mediafiles != null)
            {
                for (int i = 0; i < mediafiles.Length; i++)
                {
                    mediafiles[i].Clear();
                }
            }
            mediafiles = new List<MediaFile>[Tracks.Count];
            for (int i = 0; i < Tracks.Count; i++)
            {
                mediafiles[i] = new List<MediaFile>(Tracks[i].mediaList.Count);
                for (int j = 0; j < Tracks[i].mediaList.Count; j++)
                {
                    mediafiles[i].Add((MediaFile)Tracks[i].mediaList[j]);
                }
            }
        }

        /// <summary>
        /// Plays from the first file, searched track by track, whose span covers all of start to
        /// start + duration; a window crossing a clip boundary plays nothing. Example: a clip at 10
        /// with Duration 20 accepts start 12, duration 5, but not start 28, duration 5. A negative
        /// start is clamped to 0, and the result tells whether a file was found.
        /// </summary>
        public bool Sound(long start, long duration)
        {
            playingMF = null;
            start = Math.Max(0, start);
            if(mediafiles != null)
            {
                for (int i = 0; i < mediafiles.Length; i++)
                {
                    for (int j = 0; j < mediafiles[i].Count; j++)
                    {
                        if (mediafiles[i][j].StartTime <= start && mediafiles[i][j].StartTime + mediafiles[i][j].Duration >= start + duration)
                        {
                            mediafiles[i][j].Sound(start, duration);
                            playingMF = mediafiles[i][j];
                            break;
                        }
                    }
                    // Stops at the first match across all tracks, not just within the current one.
                    if (playingMF != null)
                        break;
                }
            }
            return playingMF != null;
        }

        /// <summary>
        /// Returns -1 when Sound found nothing, which sets it apart from a real position of 0.
        /// </summary>
        public long GetPlayingSoundPosition()
        {
            if (playingMF != null)
                return playingMF.GetCurrentPosition();
            else
                return -1;
        }

        /// <summary>
        /// Affects only the file started by Sound, not the rendered graph.
        /// </summary>
        public void Stop()
        {
            if (playingMF != null)
            {
                playingMF.Stop();
                
            }
            playingMF = null;
        }

        //シークする
        public void Seek(long position)
        {
            // Seeks the graph to position (clamped to 0) and moves the stop point to 1000 seconds
            // (UNITS * 1000) after it. Does nothing before RefreshAudioSequence has built a graph.
            if (FilterGraph != null)
            {
                if (position < 0)
                    position = 0;
                DsError.ThrowExceptionForHR(MediaSeeking.SetPositions(new DsLong(position),
                    AMSeekingSeekingFlags.AbsolutePositioning,
                    new DsLong(position + UNITS * 1000),
                    AMSeekingSeekingFlags.AbsolutePositioning));
            }
        }

        //再生する
        public void StartRendering()
        {
            // Starts the graph, then waits: one GetState with a 100 ms timeout, then 10 ms polls
            // until the state reads Running or GetState returns S_OK (0).
            if (RenderEngine != null && FilterGraph != null)
            {
                int hr = MediaControl.Run();
                DESError.ThrowExceptionForHR(hr);
                FilterState state;
                hr = MediaControl.GetState(100, out state);
                while (state != FilterState.Running && hr != 0)
                    hr = MediaControl.GetState(10, out state);
            }
        }

        //停止する
        public long StopRendering()
        {
            // Reads the current position before stopping, so the returned value is where playback
            // was. It then stops the graph and polls the state as StartRendering does, and returns
            // 0 when no graph exists.
            if (RenderEngine != null && FilterGraph != null)
            {
                long position = 0;
                long stop = 0;
                int hr = MediaSeeking.GetPositions(out position, out stop);
                    DESError.ThrowExceptionForHR(hr);
                    hr = MediaControl.Stop();
                DESError.ThrowExceptionForHR(hr);
                FilterState state;
                hr = MediaControl.GetState(100, out state);
                while (state != FilterState.Stopped && hr != 0)
                    hr = MediaControl.GetState(10, out state);

                return position;
            }
            return 0;
        }

        public long GetCurrentPosition()
        {
            if (FilterGraph != null)
            {
                long currlent;
                DESError.ThrowExceptionForHR(MediaSeeking.GetCurrentPosition(out currlent));
                return currlent;
            }
            else
                return 0;
        }

        //ボリューム変更
        public void SetVolume(int volume)
        {
            // Treats volume as a percentage and converts it to hundredths of a decibel, floored at
            // -10000 (silence). Examples: 100 gives 0, 50 gives 2000 * log10(0.5) ≈ -602, and 0
            // gives negative infinity, clamped to -10000. The converted value goes both to the
            // graph and to every MediaFile.
            volume = (int)Math.Max(-10000, 2000 * Math.Log10((double)volume / 100));
            if (BasicAudio != null)
                DsError.ThrowExceptionForHR(BasicAudio.put_Volume(volume));
            if (mediafiles != null)
            {
                for (int i = 0; i < mediafiles.Length; i++)
                {
                    for (int j = 0; j < mediafiles[i].Count; j++)
                    {
                        mediafiles[i][j].SetSoundVolume(volume);
                    }
                }
            }
        }

        //現在のボリュームを調べる
        public int GetVolume()
        {
            // Returns the graph's volume in hundredths of a decibel, not the percentage given to
            // SetVolume; returns 0 without a graph.
            if (BasicAudio != null)
            {
                int volume;
                DsError.ThrowExceptionForHR(BasicAudio.get_Volume(out volume));
                return volume;
            }
            else
                return 0;
        }

        /// <summary>
        /// RefreshAudioSequence sets it true after a build with a positive endposition and false
        /// after an engine failure.
        /// </summary>
        public bool Enable { get; protected set; }

        // Rendering Helper
        // icgb - The CaptureGraphBuilder
        // sType - Video or Audio to help diferentiate the renderers
        // pPin - Pin to render
        // ibfRenderer - An instance of the prefered renderer
        private void RenderWindowHelper(ICaptureGraphBuilder2 icgb, String sType, IPin pPin, IBaseFilter ibfRenderer)
        {
            // Adds the given renderer to the graph under a name built from sType, then connects
            // the pin straight to it with no compressor.
            DESError.ThrowExceptionForHR(FilterGraph.AddFilter(ibfRenderer, sType + " Renderer"));
            RenderHelper(icgb, sType, pPin, null, ibfRenderer);
        }

        /// <summary>
        /// Routes pPin through ibfCompressor into pOutput when a compressor is given, adding the
        /// compressor to the graph first; otherwise it connects pPin directly to pOutput.
        /// </summary>
        private void RenderHelper(ICaptureGraphBuilder2 icgb, string sType, IPin pPin, IBaseFilter ibfCompressor, IBaseFilter pOutput)
        {
            IBaseFilter pIPOutput = null;

            try
            {
                if (ibfCompressor != null)
                {
                    DESError.ThrowExceptionForHR(FilterGraph.AddFilter(ibfCompressor, sType + " Compressor"));
                    DESError.ThrowExceptionForHR(icgb.RenderStream(null, null, pPin, pIPOutput, ibfCompressor));
                    DESError.ThrowExceptionForHR(icgb.RenderStream(null, null, ibfCompressor, null, pOutput));
                }
                else
                {
                    DESError.ThrowExceptionForHR(icgb.RenderStream(null, null, pPin, pIPOutput, pOutput));
                }
            }
            finally
            {
                if (pIPOutput != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pIPOutput);
                }
            }

        }

        /// <summary>
        /// Stops the graph before scrapping the engine, then releases the timeline and graph. Each
        /// field is nulled, so a second call finds nothing left to release. Unlike the refresh
        /// path, the results of Stop and ScrapIt are not checked.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (MediaControl != null)
            {
                MediaControl.Stop();
                MediaControl = null;
            }
            if (RenderEngine != null)
            {
                RenderEngine.ScrapIt();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(RenderEngine);
                RenderEngine = null;
            }
            if (TimeLine != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(TimeLine);
                TimeLine = null;
            }
            if (FilterGraph != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(FilterGraph);
                FilterGraph = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
