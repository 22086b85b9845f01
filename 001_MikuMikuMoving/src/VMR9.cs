/*
 * Windows Forms control that drives a DirectShow filter graph. Run, Seek and Stop act only when
 * the graph exists. WndProc drains queued graph events when the notify message arrives, and
 * Dispose detaches notification, stops the graph and releases the allocator, filter and graph.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DirectShowLib;
using SlimDX.Direct3D9;
using System.Drawing;

namespace MikuMikuMoving
{
	class VMR9 : Control
	{
		Device device;
		IFilterGraph2 graphBuilder;
		DsROTEntry rot;
		IBaseFilter vmr9;
		Allocator allocator;

		public void Run()
		{
			if ( this.graphBuilder != null )
			{
				int result = ( (IMediaControl)graphBuilder ).Run();
				DsError.ThrowExceptionForHR( result );
			}
		}

		public void Seek( long location )
		{
			if ( this.graphBuilder != null )
			{
				// The position is absolute and the stop position is left unchanged.
				int result = ( (IMediaSeeking)graphBuilder ).SetPositions( location, AMSeekingSeekingFlags.AbsolutePositioning, 0, AMSeekingSeekingFlags.NoPositioning );
				DsError.ThrowExceptionForHR( result );
				// StopWhenReady cues the frame at the new position and then leaves the graph
				// stopped.
				result = ( (IMediaControl)graphBuilder ).StopWhenReady();
				DsError.ThrowExceptionForHR( result );
			}
		}

		public void Stop()
		{
			if ( this.graphBuilder != null )
			{
				( (IMediaControl)graphBuilder ).StopWhenReady();
				( (IMediaControl)graphBuilder ).Stop();
			}
		}

		public const int WM_GRAPHNOTIFY = 0x407B;

		public Texture Texture
		{
			get { return this.allocator.Texture; }
		}

		public Size TextureSize
		{
			get { return allocator.TextureSize; }
		}

		public Size VideoSize
		{
			get { return allocator.VideoSize; }
		}

		protected override void WndProc( ref Message m )
		{
			if ( m.Msg == WM_GRAPHNOTIFY )
			{
				IMediaEventEx ev = (IMediaEventEx)graphBuilder;
				EventCode code;
				IntPtr param1;
				IntPtr param2;

				// GetEvent with a zero timeout returns nonzero once the queue is empty; each
				// event's parameters must be freed.
				while ( ev.GetEvent( out code, out param1, out param2, 0 ) == 0 )
				{
					ev.FreeEventParams( code, param1, param2 );
				}
			}

			base.WndProc( ref m );
		}

		public void Dispose()
		{
			if (rot != null)
				rot.Dispose();

			if ( this.graphBuilder != null )
			{
				(graphBuilder as IMediaEventEx).SetNotifyWindow(IntPtr.Zero, 0, IntPtr.Zero);
			(graphBuilder as IMediaControl).StopWhenReady();
			(graphBuilder as IMediaControl).Stop();
			
			this.allocator.Dispose();
			Marshal.ReleaseComObject(vmr9);
			Marshal.ReleaseComObject( graphBuilder );
			// Clearing the field makes a second Dispose skip the release block.
			graphBuilder = null;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
				Dispose();
			base.Dispose( disposing );
		}
	}
}
