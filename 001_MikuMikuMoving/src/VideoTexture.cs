/*
 * Grabs single video frames from a movie file into a Direct3D texture. OpenMovieFile builds a
 * DirectShow graph from the file source through a sample grabber to a null renderer. It reads the
 * negotiated frame size, creates a managed texture and an unmanaged frame buffer, and leaves the
 * graph paused. UpdateTexture seeks to a time, runs the graph until one sample is grabbed and
 * copies that frame into the texture. Dispose frees the texture, buffer and COM objects, and
 * errors in opening or updating are swallowed.
 */
using System;
using System.Runtime.InteropServices;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	class VideoTexture : DirectShowLib.ISampleGrabberCB
	{
		DirectShowLib.DES.IRenderEngine RenderEngine;
		DirectShowLib.IGraphBuilder FilterGraph;
		DirectShowLib.IMediaControl MediaControl;
		internal int Width;
		internal int Height;
		int buffersize;
		IntPtr bufferPointer = IntPtr.Zero;
		/// <summary>
		/// Starts at -1 so the first UpdateTexture call always fetches a frame.
		/// </summary>
		long currenttime = -1;

// ReSharper disable once InconsistentNaming
		public Texture Texture;
		DirectShowLib.ISampleGrabber sampleGrabber;
		/// <summary>
		/// RtlMoveMemory copies raw bytes between unmanaged pointers for the row copy in
		/// UpdateTexture.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
		static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] uint Length);

		public void OpenMovieFile( Device device, string filename )
		{
			try
			{
				this.FilterGraph = (new DirectShowLib.FilterGraph() as DirectShowLib.IFilterGraph2);

				this.sampleGrabber = (new DirectShowLib.SampleGrabber() as DirectShowLib.ISampleGrabber);

				// The grabber's media type must be set before the graph is connected so
				// RenderStream negotiates ARGB32 frames.
				ConfigureSampleGrabber( sampleGrabber );

				DirectShowLib.IBaseFilter pSource = null;

				int result = FilterGraph.AddSourceFilter( filename, filename, out pSource );
				DirectShowLib.DsError.ThrowExceptionForHR( result );

				DirectShowLib.ICaptureGraphBuilder2 captureGraph = (new DirectShowLib.CaptureGraphBuilder2() as DirectShowLib.ICaptureGraphBuilder2);
				captureGraph.SetFiltergraph( FilterGraph );

				DirectShowLib.NullRenderer nullRenderer = new DirectShowLib.NullRenderer();
				result = FilterGraph.AddFilter( (DirectShowLib.IBaseFilter)nullRenderer, "Null Renderer" );
				DirectShowLib.DsError.ThrowExceptionForHR( result );

				result = FilterGraph.AddFilter( (DirectShowLib.IBaseFilter)sampleGrabber, "Render Grabber" );
				DirectShowLib.DsError.ThrowExceptionForHR( result );

				result = sampleGrabber.SetBufferSamples( true );
				DirectShowLib.DsError.ThrowExceptionForHR( result );

				// Connecting through the null renderer means frames pass the grabber and are never
				// displayed.
				result = captureGraph.RenderStream( null, null, pSource, (DirectShowLib.IBaseFilter)sampleGrabber, (DirectShowLib.IBaseFilter)nullRenderer );
				DirectShowLib.DsError.ThrowExceptionForHR( result );

				this.MediaControl = FilterGraph as DirectShowLib.IMediaControl;

				DirectShowLib.AMMediaType mt = new DirectShowLib.AMMediaType();
				mt.majorType = DirectShowLib.MediaType.Video;
				mt.subType = DirectShowLib.MediaSubType.RGB24;
				mt.formatType = DirectShowLib.FormatType.VideoInfo;

				// The fields set above are overwritten with the negotiated type, whose format
				// block holds the frame header.
				sampleGrabber.GetConnectedMediaType( mt );

				DirectShowLib.VideoInfoHeader v = new DirectShowLib.VideoInfoHeader();
				Marshal.PtrToStructure( mt.formatPtr, v );

				Width = v.BmiHeader.Width;
				Height = v.BmiHeader.Height;
				// ImageSize is the byte count of one frame; it sizes the buffer and later rejects
				// frames of a different size.
				buffersize = v.BmiHeader.ImageSize;
				DirectShowLib.DsUtils.FreeAMMediaType( mt );

				this.Texture = new Texture( device, Width, Height, 1, Usage.None, SlimDX.Direct3D9.Format.A8R8G8B8, Pool.Managed );

				bufferPointer = Marshal.AllocCoTaskMem( buffersize );

				// Pausing leaves the graph cued without playing.
				result = MediaControl.Pause();
				DirectShowLib.DES.DESError.ThrowExceptionForHR( result );
			}
			catch ( Exception )
			{
			}
		}

		public void UpdateTexture( long time) {
			// Locking on the instance serialises concurrent updates that share the buffer and
			// texture.
			lock (this)
			{
				if (this.FilterGraph != null)
				{
					// Asking for the same time again does nothing, so the texture keeps its last
					// frame.
					if (currenttime != time && MediaControl != null)
					{
						try
						{
							int result = sampleGrabber.SetBufferSamples( true );
							DirectShowLib.DsError.ThrowExceptionForHR( result );
							// One-shot mode makes the graph stop after one sample, which lets
							// WaitForCompletion return once a frame arrives.
							result = sampleGrabber.SetOneShot( true );
							DirectShowLib.DsError.ThrowExceptionForHR( result );

							long start;
							long stop;
							result = (this.FilterGraph as DirectShowLib.IMediaSeeking).GetPositions( out start, out stop );

							MediaControl.Run();
							result = ( this.FilterGraph as DirectShowLib.IMediaSeeking ).SetPositions( time, DirectShowLib.AMSeekingSeekingFlags.AbsolutePositioning, null, DirectShowLib.AMSeekingSeekingFlags.NoPositioning );
							DirectShowLib.DsError.ThrowExceptionForHR( result );
							DirectShowLib.FilterState state;
							// Polls, 100 ms first and then 10 ms at a time, until the graph
							// reports Running or GetState returns 0; failure codes throw.
							result = MediaControl.GetState( 100, out state );
							while (state != DirectShowLib.FilterState.Running && result != 0)
							{
								DirectShowLib.DsError.ThrowExceptionForHR( result );
								result = MediaControl.GetState( 10, out state );
							}

							DirectShowLib.EventCode evCode;
							// A timeout of -1 waits with no limit for the one-shot stop.
							result = ( this.FilterGraph as DirectShowLib.IMediaEventEx ).WaitForCompletion( -1, out evCode );
							DirectShowLib.DsError.ThrowExceptionForHR( result );

							result = (this.FilterGraph as DirectShowLib.IMediaSeeking).GetPositions( out start, out stop );

							int bufferSize = 0;
							// Passing a zero pointer only asks for the size of the grabbed sample.
							result = sampleGrabber.GetCurrentBuffer( ref bufferSize, IntPtr.Zero );
							DirectShowLib.DsError.ThrowExceptionForHR( result );
							if ( bufferSize != buffersize )
							{
								// This return skips the update of currenttime, so a later call
								// with the same time tries again.
								return;
							}
							result = sampleGrabber.GetCurrentBuffer( ref buffersize, bufferPointer );
							DirectShowLib.DsError.ThrowExceptionForHR( result );

							SlimDX.DataRectangle rect = Texture.LockRectangle( 0, LockFlags.None );
							// The frame rows are stored bottom-up, so texture row i comes from
							// buffer row Height - 1 - i; with Height 480, row 0 reads buffer row
							// 479. The source stride is Width * 4 bytes, while the texture uses
							// its own pitch.
							for ( int i = 0; i < Height; i++ )
								CopyMemory( rect.Data.DataPointer + i * rect.Pitch, bufferPointer + ( Height - i - 1 ) * ( Width * 4 ), (uint)( Width * 4 ) );
							Texture.UnlockRectangle( 0 );
						}
						catch ( Exception )
						{
						}
						 // currenttime is set even after a swallowed exception, so that time is
						 // not retried.
						 currenttime = time;
					 }
				}
			}
		}

		public void Dispose()
		{
			if (Texture != null)
				if (!Texture.Disposed)
					Texture.Dispose();
			// The pointer is reset after freeing so a second Dispose does not free it again.
			if ( bufferPointer != IntPtr.Zero )
			{
				Marshal.FreeCoTaskMem( bufferPointer );
				bufferPointer = IntPtr.Zero;
			}
			this.MediaControl = null;
			if ( this.FilterGraph != null )
			{
				Marshal.ReleaseComObject( this.FilterGraph );
				FilterGraph = null;
			}

			if ( this.RenderEngine != null )
			{
				Marshal.ReleaseComObject( this.RenderEngine );
				this.RenderEngine = null;
			}

			if ( this.sampleGrabber != null )
			{
				Marshal.ReleaseComObject( this.sampleGrabber );
				this.sampleGrabber = null;
			}
		}

		void ConfigureSampleGrabber( DirectShowLib.ISampleGrabber sampGrabber )
		{
			DirectShowLib.AMMediaType media = new DirectShowLib.AMMediaType();
			media.majorType = DirectShowLib.MediaType.Video;
			media.subType = DirectShowLib.MediaSubType.ARGB32;
			media.formatType = DirectShowLib.FormatType.VideoInfo;
			int result = sampGrabber.SetMediaType( media );
			DirectShowLib.DsError.ThrowExceptionForHR( result );

			DirectShowLib.DsUtils.FreeAMMediaType( media );
			media = null;
		}

		/// <summary>
		/// Both callback entry points return 0 without using the frame data.
		/// </summary>
		int DirectShowLib.ISampleGrabberCB.BufferCB( double SampleTime, IntPtr pBuffer, int BufferLen )
		{
			return 0;
		}

		int DirectShowLib.ISampleGrabberCB.SampleCB( double SampleTime, DirectShowLib.IMediaSample pSample )
		{
			// SampleCB releases the COM sample it receives before returning.
			Marshal.ReleaseComObject( pSample );
			return 0;
		}
	}

}
