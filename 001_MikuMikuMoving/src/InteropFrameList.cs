/*
 * Presents a motion or a camera keyframe list through one FrameData view, so the interpolation
 * track can look up, count and index keyframes without knowing which kind it holds. Each subclass
 * keeps a reference to the caller's list rather than a copy, so later changes to that list show
 * through. GetIndex passes the lookup to Sequencer.GetFrameNumber with that list.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
	/// <summary>
	/// GetFrameData and the indexer return the same element in both subclasses.
	/// </summary>
	abstract class InteropFrameList
	{
		/// <summary>
		/// Maps a frame number to a list position; UpdateInterop treats the result as the index of
		/// a key at the edge of the visible range.
		/// </summary>
		public abstract int GetIndex(long frame);
		public abstract FrameData GetFrameData(int index);
		public abstract int Count { get; }
		public abstract FrameData this[int index] { get; }
	}

	class InteropMotionFrame : InteropFrameList
	{
		protected List<MotionFrameData> framedata;

		public InteropMotionFrame(List<MotionFrameData> _framedata)
		{
			this.SetFrameData(_framedata);
		}

		public void SetFrameData(List<MotionFrameData> _framedata)
		{
			framedata = _framedata;
		}

		public override int GetIndex(long frame)
		{
			return Sequencer.GetFrameNumber(framedata, frame);
		}

		public override FrameData GetFrameData(int index)
		{
			return framedata[index];
		}

		public override int Count
		{
			get
			{
				return framedata.Count;
			}
		}

		public override FrameData this[int index]
		{
			get
			{
				return framedata[index];
			}
		}
	}

	class InteropCameraFrame : InteropFrameList
	{
		protected List<CameraFrameData> framedata;

		public InteropCameraFrame(List<CameraFrameData> _framedata)
		{
			this.SetFrameData(_framedata);
		}

		public void SetFrameData(List<CameraFrameData> _framedata)
		{
			framedata = _framedata;
		}

		public override int GetIndex(long frame)
		{
			return Sequencer.GetFrameNumber(framedata, frame);
		}

		public override FrameData GetFrameData(int index)
		{
			return framedata[index];
		}

		public override int Count
		{
			get
			{
				return framedata.Count;
			}
		}

		public override FrameData this[int index]
		{
			get
			{
				return framedata[index];
			}
		}
	}

}
