/*
 * Exports the 3D scene to an AVI file by building a DirectShow Editing Services timeline and
 * letting its render engine pull video frames through a sample grabber. Render resizes the render
 * panel to the output size, builds a video group holding one source that spans from 0 to the end
 * time, optionally adds an audio group built from the audio sequence, wires the filter graph in
 * InitRenderEngine, then runs the graph while pumping UI messages. For each video sample the graph
 * calls BufferCB, which draws the scene at that sample's time, reads the result back to system
 * memory and copies it, flipped vertically, into the sample buffer. The frame and time fields are
 * written by BufferCB and read by Render's loop, which uses them to stop and to seek the
 * background movie. Afterwards the panel's size, present settings and background color are
 * restored and the COM objects are released.
 */
using DirectShowLib;
using DirectShowLib.DES;
using SlimDX;
using SlimDX.Direct3D9;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    class VideoRenderer : ISampleGrabberCB
    {
        protected IAMTimeline TimeLine = null;      // Controls a timeline
        protected IAMTimelineGroup VideoGroup = null;// A video group in the timeline
        protected IAMTimelineTrack VideoTrack = null;// A video track in the group
        protected IAMTimelineSrc VideoSource = null; // A source for a track

        public MediaGroup AudioGroup;// An audio source built using the base classes

        IRenderEngine RenderEngine = null;    // Renders a timeline
        IGraphBuilder FilterGraph = null;     // Controls a filter graph

        IMediaControl MediaControl = null;

        /// <summary>
        /// Output frame size in pixels; it sizes the back buffer, both readback surfaces, the video
        /// media type and the row copy in BufferCB.
        /// </summary>
        int Width, Height;
        /// <summary>
        /// Project frame at which export begins; BufferCB adds it to each sample's time to get the
        /// project frame it draws.
        /// </summary>
        long StartFrame;

        RenderPanel renderpanel;

        public event IntValueEventHandler RenderFrame;
        /// <summary>
        /// SampleTime of the previous sample, in seconds, so BufferCB can pass the time elapsed
        /// since the last frame to the panel.
        /// </summary>
        double time = 0;
        /// <summary>
        /// Count of samples BufferCB has delivered; Render's loop reads it to seek and to decide
        /// when export is complete.
        /// </summary>
        int frame = 0;
        /// <summary>
        /// Output frames per project frame, info.Fps / SystemController.FPS; for example, 60 / 30
        /// gives 2.
        /// </summary>
        double framerate = 0;

        // Create a RenderEngine
        public void Render(RenderPanel _renderpanel, RenderAviFileInfo info, AudioSequencePanel audiosequence)
        {
            // The panel is kept in a field because BufferCB, which runs during MediaControl.Run,
            // draws through it.
            renderpanel = _renderpanel;

            Width = info.Width;
            Height = info.Height;

            StartFrame = info.StartFrame;

            if (info.updateFrame != null)
            {
                // The handler is added to RenderFrame and never removed here, so calling Render
                // again with the same info adds it a second time.
                RenderFrame += info.updateFrame;
            }

            // The previous background color is kept in tmp so that both the success path and the
            // catch block can put it back.
            Color4 tmp = renderpanel.BackgroundColor;
            renderpanel.BackgroundColor = info.BackGroundColor;

            // Saves the panel's current present parameters; both exit paths use them to restore
            // the back buffer size, interval and format.
            pp = renderpanel.PresentParameters.Clone();

            // The back buffer becomes exactly Width by Height in A8R8G8B8, which is 4 bytes per
            // pixel and matches the ARGB32 sample layout that BufferCB copies row by row.
            renderpanel.ChangeRenderParameters(Width, Height, PresentInterval.Immediate, Format.A8R8G8B8);
            renderpanel.backgroundImageControl.ScreenSizeChanged(new Size(Width, Height));
            renderpanel.backgroundMovieControl.ScreenSizeChanged(new Size(Width, Height));

            // Default-pool render-target texture; BufferCB stretches the current render target
            // into its top level before reading it back.
            resolvedSurface = new Texture(renderpanel.Device, Width, Height, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
            // System-memory surface of the same size and format, which GetRenderTargetData needs
            // as its destination so that BufferCB can lock it for reading.
            renderSurface = Surface.CreateOffscreenPlain(renderpanel.Device, Width, Height, Format.A8R8G8B8, Pool.SystemMemory);

            // Matches the camera to the output shape; for example, 1920 / 1080 gives about 1.778.
            renderpanel.camera.Aspect = (float)Width / (float)Height;

            int hr;
            IAMTimelineObj pSourceObj = null;
            IAMTimelineObj pTrackObj = null;
            IAMTimelineComp pComp = null;
            IAMTimelineObj pSourceObj2 = null;
            try
            {
                TimeLine = (IAMTimeline)new AMTimeline();

                TimeLine.SetDefaultFPS(info.Fps);

                // The first node created is the video group; the same object is later viewed as
                // IAMTimelineGroup and as IAMTimelineComp.
                hr = TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Group);
                DESError.ThrowExceptionForHR(hr);

                VideoGroup = pSourceObj as IAMTimelineGroup;

                // 32 bits per pixel selects ARGB32 in GetVideoMediaType, the same subtype the
                // sample grabber is set to accept.
                AMMediaType mediaType = GetVideoMediaType(32, Width, Height);

                hr = VideoGroup.SetMediaType(mediaType);
                DESError.ThrowExceptionForHR(hr);

                // Frees the format block that GetVideoMediaType allocated with AllocCoTaskMem,
                // once SetMediaType has been called with it.
                DsUtils.FreeAMMediaType(mediaType);
                TimeLine.AddGroup(pSourceObj);

                hr = TimeLine.CreateEmptyNode(out pTrackObj, TimelineMajorType.Track);
                DESError.ThrowExceptionForHR(hr);

                pComp = pSourceObj as IAMTimelineComp;

                // Inserts the new track into the video group at priority 0.
                hr = pComp.VTrackInsBefore(pTrackObj, 0);
                DESError.ThrowExceptionForHR(hr);

                VideoTrack = pTrackObj as IAMTimelineTrack;

                // Add a source for a video track.
                hr = TimeLine.CreateEmptyNode(out pSourceObj2, TimelineMajorType.Source);
                DESError.ThrowExceptionForHR(hr);


                // Converts project frames to seconds; for example, frame 60 at 30 project fps
                // gives 2.0 s.
                double start = (double)info.StartFrame / SystemController.FPS;
                // Adds half an output-frame interval to the end time; for example, EndfFame 300 at
                // 30 fps with info.Fps 60 gives 10 + 0.0083 = 10.0083 s.
                double end = (double)info.EndfFame / SystemController.FPS + 0.5 / info.Fps;

                // The source spans the timeline from 0 to end seconds.
                hr = pSourceObj2.SetStartStop2(0, end);
                DESError.ThrowExceptionForHR(hr);

                VideoSource = pSourceObj2 as IAMTimelineSrc;

                VideoTrack.SrcAdd(pSourceObj2);

                sampleGrabber = (ISampleGrabber)new SampleGrabber();
                ConfigureSampleGrabber(sampleGrabber);

                {
                    // The audio group is added to the same timeline before InitRenderEngine runs,
                    // so InitRenderEngine's loop over groups routes it straight to the AVI writer.
                    if (info.OutputWave)
                        SetAudioSequene(audiosequence.Tracks, start, end);
                }

                // Create a render engine
                InitRenderEngine(info);
                // Seconds converted to 100-nanosecond reference time units; for example, 2.5 s
                // gives 25,000,000.
                long inFrame = (long)(start * 10000000);
                long outFrame = (long)(end * 10000000);
                RenderEngine.SetRenderRange(inFrame, outFrame);

                // ConnectFrontEnd to build a filtergraph based on the source and track info
                hr = RenderEngine.ConnectFrontEnd();

                // We are delete old file if exist.
                if (System.IO.File.Exists(info.Filename))
                {
                    // Any existing output file is removed before the graph starts writing to that
                    // path.
                    System.IO.File.Delete(info.Filename);
                }

                int oldframe = -1;
                time = 0;
                frame = 0;
                framerate = info.Fps / SystemController.FPS;
                // MediaControl is the same graph object that InitRenderEngine obtained, viewed
                // through IMediaControl.
                MediaControl = FilterGraph as IMediaControl;
                hr = MediaControl.Run();
                // This specific HRESULT, which the Japanese comment identifies as the file being
                // in use by another process, is reported to the user as a warning instead of being
                // thrown.
                if (hr == -2147024864)// 使用中のため、プロセスはファイルにアクセスできません
                {
                    MessageBox.Show(this.renderpanel, Resources.UsingOtherProcessMessage, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    DESError.ThrowExceptionForHR(hr);
                    // Run returns while the graph streams on its own thread; this loop only waits,
                    // pumps messages so the UI and cancel check stay live, and reacts to the frame
                    // counter that BufferCB advances.
                    while (true)
                    {

                        // Stops after the expected number of output frames; for example, 300
                        // project frames with framerate 2 gives 600 samples.
                        if (frame >= (info.EndfFame - info.StartFrame) * framerate)
                            break;


                        Application.DoEvents();
                        Thread.Sleep(0);
                        // frame is sampled once, so the seek and the event both use the same value
                        // even if BufferCB advances it in the meantime.
                        int currentframe = (int)frame;
                        if (oldframe != currentframe)
                        {
                            // The background movie position is in output-frame units: the start
                            // frame scaled by framerate, plus the frames delivered so far.
                            renderpanel.backgroundMovieControl.Seek(info.StartFrame * framerate + currentframe);
                            // Passes how many frames were delivered since the last report; the
                            // first report, with oldframe at -1 and currentframe at 0, passes 1.
                            OnRenderFrame(currentframe - oldframe);
                        }

                        if (info.CheckCancel())
                            break;

                        oldframe = currentframe;
                    }
                    // The graph is stopped on both normal completion and cancellation.
                    hr = MediaControl.Stop();
                    DESError.ThrowExceptionForHR(hr);
                }

                if (renderSurface != null)
                    if (!renderSurface.Disposed)
                        renderSurface.Dispose();

                if (resolvedSurface != null)
                    if (!resolvedSurface.Disposed)
                        resolvedSurface.Dispose();

                // Puts back the size, present interval and format saved in pp, and tells both
                // background controls about the restored size.
                renderpanel.ChangeRenderParameters(pp.BackBufferWidth, pp.BackBufferHeight, pp.PresentationInterval, pp.BackBufferFormat);
                renderpanel.backgroundImageControl.ScreenSizeChanged(new Size(pp.BackBufferWidth, pp.BackBufferHeight));
                renderpanel.backgroundMovieControl.ScreenSizeChanged(new Size(pp.BackBufferWidth, pp.BackBufferHeight));

                renderpanel.BackgroundColor = tmp;
            }
            catch (Exception ex)
            {
                // Performs the same surface disposal and panel restoration as the success path,
                // then shows the exception text instead of rethrowing it.
                if (renderSurface != null && !renderSurface.Disposed)
                    renderSurface.Dispose();
                if (resolvedSurface != null && !resolvedSurface.Disposed)
                    resolvedSurface.Dispose();
                renderpanel.ChangeRenderParameters(pp.BackBufferWidth, pp.BackBufferHeight, pp.PresentationInterval, pp.BackBufferFormat);
                renderpanel.backgroundImageControl.ScreenSizeChanged(new Size(pp.BackBufferWidth, pp.BackBufferHeight));
                renderpanel.backgroundMovieControl.ScreenSizeChanged(new Size(pp.BackBufferWidth, pp.BackBufferHeight));
                renderpanel.BackgroundColor = tmp;
                MessageBox.Show(this.renderpanel, ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The local timeline nodes are released whether or not rendering succeeded; the
                // graph and engine fields are also released and set to null, so a later Dispose
                // skips them.
                if (pSourceObj != null)
                {
                    Marshal.ReleaseComObject(pSourceObj); pSourceObj = null;
                }

                if (pTrackObj != null)
                {
                    Marshal.ReleaseComObject(pTrackObj); pTrackObj = null;
                }
                if (pComp != null)
                {
                    Marshal.ReleaseComObject(pComp); pComp = null;
                }
                if (pSourceObj2 != null)
                {
                    Marshal.ReleaseComObject(pSourceObj2); pSourceObj2 = null;
                }

                MediaControl = null;

                if (FilterGraph != null)
                {
                    Marshal.ReleaseComObject(FilterGraph); FilterGraph = null;
                }
                if (RenderEngine != null)
                {
                    Marshal.ReleaseComObject(RenderEngine); RenderEngine = null;
                }
            }
        }

        /// <summary>
        /// Converts a 0–100 percentage to the hundredths of a decibel that IBasicAudio.put_Volume
        /// expects, and does nothing when no graph exists.
        /// </summary>
        public void SetVolume(int volume)
        {

            if (FilterGraph != null)
            {
                // Uses 2000 * log10(volume / 100); for example, 100 gives 0, 50 gives about -602,
                // and 0 gives negative infinity, which Math.Max clamps to the floor of -10000.
                volume = (int)(Math.Max(-10000, 2000 * Math.Log10(volume / 100.0)));
                DsError.ThrowExceptionForHR((FilterGraph as IBasicAudio).put_Volume(volume));
            }

        }


        /// <summary>
        /// Adds an audio group to TimeLine with one track for each AudioSequenceTrack; Render calls
        /// it after creating the timeline and before InitRenderEngine.
        /// </summary>
        public void SetAudioSequene(List<AudioSequenceTrack> Tracks, double start, double end)
        {
            IAMTimelineObj pSourceObj = null;
            IAMTimelineObj pTrackObj = null;

            try
            {
                AMMediaType mediaType0 = new AMMediaType();
                // Only the major type is set; no subtype or format block is given for the audio
                // group.
                mediaType0.majorType = MediaType.Audio;

                {
                    DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pSourceObj, TimelineMajorType.Group));

                    DESError.ThrowExceptionForHR((pSourceObj as IAMTimelineGroup).SetMediaType(mediaType0));
                    DsUtils.FreeAMMediaType(mediaType0);


                    // Sets the audio group's output rate to 10 and turns off preview mode, so the
                    // group is rendered for file output and not for real-time playback.
                    DESError.ThrowExceptionForHR((pSourceObj as IAMTimelineGroup).SetOutputFPS(10));
                    DESError.ThrowExceptionForHR((pSourceObj as IAMTimelineGroup).SetPreviewMode(false));

                    DESError.ThrowExceptionForHR(TimeLine.AddGroup(pSourceObj));
                }

                IAMTimelineComp pComp = pSourceObj as IAMTimelineComp;
                {
                    for (int i = 0; i < Tracks.Count; i++)
                    {
                        DESError.ThrowExceptionForHR(TimeLine.CreateEmptyNode(out pTrackObj, TimelineMajorType.Track));
                        // An index of -1 appends each new track after the existing ones, so tracks
                        // keep the order of the Tracks list.
                        DESError.ThrowExceptionForHR(pComp.VTrackInsBefore(pTrackObj, -1));
                        IAMTimelineTrack VideoTrack = pTrackObj as IAMTimelineTrack;

                        for (int j = 0; j < Tracks[i].mediaList.Count; j++)
                        {
                            // Each media item of the track is placed on it by
                            // MediaTimeLine.AddMediaFile.
                            MediaTimeLine.AddMediaFile(TimeLine, VideoTrack, Tracks[i].mediaList[j]);
                        }

                        // The track node is released at the end of each iteration because
                        // pTrackObj is reused for the next track.
                        Marshal.ReleaseComObject(pTrackObj);
                        Marshal.ReleaseComObject(VideoTrack);
                    }
                }
            }
            finally
            {
                if (pSourceObj != null)
                {
                    Marshal.ReleaseComObject(pSourceObj);
                }
            }
        }

        /// <summary>
        /// Releases the readback surfaces, the audio group, the graph and the render engine,
        /// checking each one first so that objects Render already released are skipped.
        /// </summary>
        public void Dispose()
        {
            if (renderSurface != null)
                if (!renderSurface.Disposed)
                    renderSurface.Dispose();

            if (resolvedSurface != null)
                if (!resolvedSurface.Disposed)
                    resolvedSurface.Dispose();

            if (AudioGroup != null)
            {
                AudioGroup.Dispose();
            }

            MediaControl = null;
            if (FilterGraph != null)
            {
                Marshal.ReleaseComObject(FilterGraph); FilterGraph = null;
            }
            if (RenderEngine != null)
            {
                Marshal.ReleaseComObject(RenderEngine); RenderEngine = null;
            }
        }

        /// <summary>
        /// Creates the render engine for TimeLine and builds the output graph: each group's output
        /// pin is connected to the AVI writer, and only the video group is routed through the
        /// sample grabber and, when one is chosen, a compressor.
        /// </summary>
        void InitRenderEngine(RenderAviFileInfo info)
        {
            RenderEngine = (IRenderEngine)new RenderEngine();

            DESError.ThrowExceptionForHR(RenderEngine.SetTimelineObject(TimeLine));
            DESError.ThrowExceptionForHR(RenderEngine.ConnectFrontEnd());
            // FilterGraph is stored in the field that Render, SetVolume and Dispose use later.
            DESError.ThrowExceptionForHR(RenderEngine.GetFilterGraph(out FilterGraph));

            ICaptureGraphBuilder2 icaptureGraphBuilder2 = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
            icaptureGraphBuilder2.SetFiltergraph(FilterGraph);

            // Create destination filter
            IBaseFilter baseFilterDest;
            IFileSinkFilter fileSinkFilterDest;
            // Using the Avi subtype makes the capture graph builder add an AVI multiplexer and a
            // file writer for info.Filename; baseFilterDest is the multiplexer, which every
            // group's stream ends at.
            icaptureGraphBuilder2.SetOutputFileName(MediaSubType.Avi, info.Filename, out baseFilterDest, out fileSinkFilterDest);

            // The grabber must be in the graph before RenderStream can use it as the intermediate
            // filter on the video path.
            DsError.ThrowExceptionForHR(FilterGraph.AddFilter(sampleGrabber as IBaseFilter, "Render Grabber"));

            // Create compressor filter

            IBaseFilter baseFilterCompressor = GetFilter(info.VideoCompressFilter.moniker);
            // GetFilter returns null when no compressor moniker was chosen, and that case selects
            // the uncompressed branch below.
            if (baseFilterCompressor != null)
            {


                IPin pin;
                IAMTimelineObj group;
                int hr;
                int amountOfGroups;
                hr = TimeLine.GetGroupCount(out amountOfGroups);
                for (int i = 0; i < amountOfGroups; i++)
                {
                    hr = RenderEngine.GetGroupOutputPin(i, out pin);
                    DsError.ThrowExceptionForHR(hr);
                    hr = TimeLine.GetGroup(out group, i);
                    DsError.ThrowExceptionForHR(hr);

                    // The video group's pin passes through the sample grabber into the compressor;
                    // the compressor's output is then connected to the multiplexer in a separate
                    // call.
                    if (group == VideoGroup)
                    {
                        // Add the compressor filter to the graph
                        hr = FilterGraph.AddFilter(baseFilterCompressor, "Video Compressor");
                        DsError.ThrowExceptionForHR(hr);

                        hr = icaptureGraphBuilder2.RenderStream(null, null, pin, sampleGrabber as IBaseFilter, baseFilterCompressor);
                        DsError.ThrowExceptionForHR(hr);

                        // Connects the compressor's first output pin, as found by GetPin, to the
                        // multiplexer.
                        IPin compressorOutPin = GetPin(baseFilterCompressor, PinDirection.Output);
                        hr = icaptureGraphBuilder2.RenderStream(null, null, compressorOutPin, null, baseFilterDest);
                        DsError.ThrowExceptionForHR(hr);
                    }
                    else
                    {
                        // Any group other than the video group, such as the audio group, goes
                        // straight to the multiplexer with no intermediate filter.
                        hr = icaptureGraphBuilder2.RenderStream(null, null, pin, null, baseFilterDest);
                        DsError.ThrowExceptionForHR(hr);
                    }

                    Marshal.ReleaseComObject(pin);
                }
            }
            else
            {
                IPin pin;
                IAMTimelineObj group;
                int hr;
                int amountOfGroups;
                hr = TimeLine.GetGroupCount(out amountOfGroups);
                for (int i = 0; i < amountOfGroups; i++)
                {
                    hr = RenderEngine.GetGroupOutputPin(i, out pin);
                    DsError.ThrowExceptionForHR(hr);
                    hr = TimeLine.GetGroup(out group, i);
                    DsError.ThrowExceptionForHR(hr);

                    if (group == VideoGroup)
                    {
                        // Without a compressor, the grabber's ARGB32 output is written to the AVI
                        // unchanged.
                        hr = icaptureGraphBuilder2.RenderStream(null, null, pin, sampleGrabber as IBaseFilter, baseFilterDest);
                        DsError.ThrowExceptionForHR(hr);
                    }
                    else
                    {
                        hr = icaptureGraphBuilder2.RenderStream(null, null, pin, null, baseFilterDest);
                        DsError.ThrowExceptionForHR(hr);
                    }

                    Marshal.ReleaseComObject(pin);
                }
            }

            Marshal.ReleaseComObject(icaptureGraphBuilder2);

        }

        /// <summary>
        /// Limits the grabber to ARGB32 video and registers this object as its callback.
        /// </summary>
        private void ConfigureSampleGrabber(ISampleGrabber sampGrabber)
        {
            AMMediaType media = new AMMediaType();

            // Set the media type to Video/ARBG32
            media.majorType = MediaType.Video;
            media.subType = MediaSubType.ARGB32;
            media.formatType = FormatType.VideoInfo;
            DsError.ThrowExceptionForHR(sampGrabber.SetMediaType(media));

            DsUtils.FreeAMMediaType(media);
            media = null;


            // Configure the samplegrabber callback
            DsError.ThrowExceptionForHR(sampGrabber.SetCallback(this, 1));
        }

        ISampleGrabber sampleGrabber;      // Controls SampleGrabber
        Texture resolvedSurface;
        Surface renderSurface;
        PresentParameters pp;

        /// <summary>
        /// Runs on the graph's streaming thread for each video sample, so it draws through the same
        /// panel and device that Render's loop uses on the UI thread.
        /// </summary>
        int ISampleGrabberCB.BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen)
        {

            lock (this)
            {

                // Time elapsed since the previous sample, in seconds, passed to the panel as both
                // of its time arguments.
                float sec = (float)(SampleTime - time);

                // Converts sample time to a project frame; for example, 0.5 s at 30 fps with
                // StartFrame 100 gives 115.
                renderpanel.Update(sec, sec, Math.Round(SampleTime * SystemController.FPS + StartFrame, 5));

                // Alpha is blended separately with the Maximum operation and blend factors
                // One/One, so each pixel's output alpha is the larger of the source and
                // destination alpha.
                renderpanel.Device.SetRenderState(RenderState.SeparateAlphaBlendEnable, true);
                renderpanel.Device.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Maximum);
                renderpanel.Device.SetRenderState(RenderState.SourceBlendAlpha, Blend.One);
                renderpanel.Device.SetRenderState(RenderState.DestinationBlendAlpha, Blend.One);
                renderpanel.Render(sec, sec, true);
                renderpanel.Device.SetRenderState(RenderState.AlphaBlendEnable, true);

                // Copies copiedMotionvalues back into motionvalues after each frame; this requires
                // CurrentSequence to be a CameraSequence, and copiedMotionvalues to have at least
                // as many elements as motionvalues.
                for (int i = 0; i < renderpanel.CameraObject.CurrentSequence.motionvalues.Length; i++)
                {
                    renderpanel.CameraObject.CurrentSequence.motionvalues[i] = (renderpanel.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];
                }

                Surface tmpSurface = renderpanel.Device.GetRenderTarget(0);
                Surface resolvedSurface = (Surface)this.resolvedSurface.GetSurfaceLevel(0);
                // Copies the current render target into the texture's top-level surface;
                // GetRenderTargetData then reads that surface into the system-memory surface.
                renderpanel.Device.StretchRectangle(tmpSurface, resolvedSurface, TextureFilter.None);
                tmpSurface.Dispose();
                tmpSurface = resolvedSurface;
                renderpanel.Device.GetRenderTargetData(tmpSurface, renderSurface);

                DataRectangle rect = renderSurface.LockRectangle(LockFlags.ReadOnly);

                // The buffer rows are packed at Width*4 bytes, while source rows are read at the
                // locked Pitch, and source row Height-1-h goes to buffer row h; with Height 1080,
                // buffer row 0 receives source row 1079, which matches the positive
                // BitmapInfoHeader height set in GetVideoMediaType.
                for (int height = 0; height < Height; height++)
                    CopyMemory(pBuffer + height * Width * 4, rect.Data.DataPointer + (Height - height - 1) * rect.Pitch, (uint)(Width * 4));

                renderSurface.UnlockRectangle();
                tmpSurface.Dispose();
            }

            // time and frame are updated after the lock is released; Render's loop reads frame to
            // detect progress.
            time = SampleTime;
            frame++;
            return 0;
        }

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory_Kernel32(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] uint Length);
        /// <summary>
        /// Copies size bytes from src to dst through the Kernel32 RtlMoveMemory export.
        /// </summary>
        private static void CopyMemory(IntPtr dst, IntPtr src, uint size)
        {
            CopyMemory_Kernel32(dst, src, size);
        }

        /// <summary>
        /// Releases the sample and returns 0 without reading its data.
        /// </summary>
        int ISampleGrabberCB.SampleCB(double SampleTime, IMediaSample pSample)
        {
            Marshal.ReleaseComObject(pSample);
            return 0;
        }

        /// <summary>
        /// Builds an uncompressed video media type for the timeline group, with a VideoInfoHeader
        /// allocated in COM task memory that the caller must free with FreeAMMediaType.
        /// </summary>
        AMMediaType GetVideoMediaType(short BitCount, int Width, int Height)
        {
            Guid SubType;
            switch (BitCount)
            {
                case 16:
                    SubType = MediaSubType.RGB555;
                    break;

                case 24:
                    SubType = MediaSubType.RGB24;
                    break;

                case 32:
                    SubType = MediaSubType.ARGB32;
                    break;

                default:
                    // Any bit count other than 16, 24 or 32 has no subtype and is rejected.
                    throw new Exception("Unrecognized bit format");
            }

            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Video;
            mediaType.subType = SubType;
            mediaType.formatType = FormatType.VideoInfo;
            mediaType.fixedSizeSamples = true;
            mediaType.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));

            VideoInfoHeader videoInfo = new VideoInfoHeader();
            videoInfo.BmiHeader = new BitmapInfoHeader();
            videoInfo.BmiHeader.Size = Marshal.SizeOf(typeof(BitmapInfoHeader));
            videoInfo.BmiHeader.Compression = 0;
            videoInfo.BmiHeader.BitCount = BitCount;
            videoInfo.BmiHeader.Width = Width;
            videoInfo.BmiHeader.Height = Height;
            videoInfo.BmiHeader.Planes = 1;
            // The image size is width × height × bytes per pixel; for example, 1920 × 1080 at 32
            // bits gives 8,294,400 bytes.
            int size = videoInfo.BmiHeader.Width * videoInfo.BmiHeader.Height * (videoInfo.BmiHeader.BitCount / 8);
            videoInfo.BmiHeader.ImageSize = size;
            mediaType.sampleSize = size;

            mediaType.formatPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<VideoInfoHeader>(videoInfo));
            Marshal.StructureToPtr<VideoInfoHeader>(videoInfo, mediaType.formatPtr, false);

            return mediaType;
        }

        /// <summary>
        /// Returns the first pin of the filter whose direction matches PinDir, or null if none
        /// does.
        /// </summary>
        public static IPin GetPin(IBaseFilter filter, PinDirection PinDir)
        {
            int hr;
            bool found = false;
            IEnumPins pinEnum;
            IPin[] pPins = new IPin[1];

            hr = filter.EnumPins(out pinEnum);
            DsError.ThrowExceptionForHR(hr);

            while (pinEnum.Next(1, pPins, IntPtr.Zero) == 0)
            {
                PinDirection pinDir;

                pPins[0].QueryDirection(out pinDir);
                DsError.ThrowExceptionForHR(hr);

                found = (PinDir == pinDir);
                if (found)
                    break;
            }

            if (!found)
                return null;

            return pPins[0];
        }

        /// <summary>
        /// Binds a device moniker to its filter object, returning null for a null moniker or when
        /// the bound object is not an IBaseFilter.
        /// </summary>
        public IBaseFilter GetFilter(System.Runtime.InteropServices.ComTypes.IMoniker moniker)
        {
            if (moniker == null)
                return null;
            Guid baseFilterUID = typeof(IBaseFilter).GUID;
            object source = null;
            moniker.BindToObject((System.Runtime.InteropServices.ComTypes.IBindCtx)null, (System.Runtime.InteropServices.ComTypes.IMoniker)null, ref baseFilterUID, out source);
            return source as IBaseFilter;
        }


        /// <summary>
        /// Raises RenderFrame with the frame count passed by Render's loop, if any handler is
        /// attached.
        /// </summary>
        protected virtual void OnRenderFrame(int frame)
        {
            if (RenderFrame != null)
                RenderFrame(frame);
        }
    }
}
