// Stand-in for DirectShowLib.DES: a plain editing-timeline and render-engine stand-in. Nodes keep their times and
// children; the render engine's graph reports the timeline's length and hands blank frames to sample grabbers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DirectShowLib.DES
{
	/// <summary>
	/// AMTimeline.CreateEmptyNode makes nodes that VTrackInsBefore and SrcAdd link into a tree, and
	/// the timeline's length is the latest source stop time under any group. RenderEngine builds a
	/// FilterGraph on the first ConnectFrontEnd or GetFilterGraph, and again after ScrapIt, tying
	/// it to the timeline set at that moment. It copies the frame rate and render range onto the
	/// graph on every such call.
	/// </summary>
	public enum TimelineMajorType { Composite = 1, Track = 2, Source = 4, Transition = 8, Effect = 16, Group = 128 }
	[Flags] public enum ConnectFDynamic { None = 0, Sources = 1, Effects = 2 }

	public static class DESError
	{
		public static void ThrowExceptionForHR(int hr) { DsError.ThrowExceptionForHR(hr); }
	}

	public interface IAMTimelineObj
	{
		int SetStartStop(long Start, long Stop);
		int SetStartStop2(double Start, double Stop);
		int RemoveAll();
	}
	public interface IAMTimelineGroup
	{
		int SetMediaType(AMMediaType pmt);
		int SetOutputFPS(double FPS);
		int SetPreviewMode(bool fPreview);
	}
	public interface IAMTimelineComp { int VTrackInsBefore(IAMTimelineObj pVirtualTrack, int Priority); }
	public interface IAMTimelineTrack { int SrcAdd(IAMTimelineObj pSource); }
	public interface IAMTimelineSrc
	{
		int SetMediaTimes(long Start, long Stop);
		int SetMediaName(string pVal);
		int FixMediaTimes(ref long pStart, ref long pStop);
	}

	public interface IAMTimeline
	{
		int CreateEmptyNode(out IAMTimelineObj ppObj, TimelineMajorType Type);
		int AddGroup(IAMTimelineObj pGroup);
		int GetGroupCount(out int pCount);
		int GetGroup(out IAMTimelineObj ppGroup, int WhichGroup);
		int ClearAllGroups();
		int SetDefaultFPS(double FPS);
	}

	public interface IRenderEngine
	{
		int SetTimelineObject(IAMTimeline pTimeline);
		int ConnectFrontEnd();
		int SetDynamicReconnectLevel(ConnectFDynamic Level);
		int GetFilterGraph(out IGraphBuilder ppFG);
		int RenderOutputPins();
		int SetRenderRange(long Start, long End);
		int GetGroupOutputPin(int Group, out IPin ppRenderPin);
		int ScrapIt();
	}

	internal class TimelineNode : DsStandInObject, IAMTimelineObj, IAMTimelineGroup, IAMTimelineComp, IAMTimelineTrack, IAMTimelineSrc
	{
		static TimelineNode() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private readonly TimelineMajorType type;
		private readonly List<TimelineNode> children = new List<TimelineNode>();
		private long start, stop, mediaStart, mediaStop;
		private string mediaName;
		private double outputFps;
		private AMMediaType mediaType;

		internal TimelineNode(TimelineMajorType type) { this.type = type; }

		// Latest stop time of this node and the sources below it, in 100 ns units.
		internal long End()
		{
			long end = type == TimelineMajorType.Source ? stop : 0;
			foreach (TimelineNode c in children) end = Math.Max(end, c.End());
			return end;
		}
		internal double OutputFps() { return outputFps; }
		internal int VideoSampleSize() { return mediaType != null && mediaType.majorType == MediaType.Video ? mediaType.sampleSize : 0; }

		public int SetStartStop(long Start, long Stop) { start = Start; stop = Stop; return 0; }
		public int SetStartStop2(double Start, double Stop) { return SetStartStop((long)(Start * 10000000), (long)(Stop * 10000000)); }
		public int RemoveAll() { children.Clear(); return 0; }
		public int SetMediaType(AMMediaType pmt) { mediaType = new AMMediaType { majorType = pmt.majorType, subType = pmt.subType, sampleSize = pmt.sampleSize }; return 0; }
		public int SetOutputFPS(double FPS) { outputFps = FPS; return 0; }
		public int SetPreviewMode(bool fPreview) { return 0; }
		public int VTrackInsBefore(IAMTimelineObj pVirtualTrack, int Priority)
		{
			TimelineNode n = (TimelineNode)pVirtualTrack;
			if (Priority < 0 || Priority > children.Count) children.Add(n); else children.Insert(Priority, n);
			return 0;
		}
		public int SrcAdd(IAMTimelineObj pSource) { children.Add((TimelineNode)pSource); return 0; }
		public int SetMediaTimes(long Start, long Stop) { mediaStart = Start; mediaStop = Stop; return 0; }
		public int SetMediaName(string pVal) { mediaName = pVal; return 0; }
		public int FixMediaTimes(ref long pStart, ref long pStop) { return 0; }
	}

	public class AMTimeline : DsStandInObject, IAMTimeline
	{
		static AMTimeline() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private readonly List<IAMTimelineObj> groups = new List<IAMTimelineObj>();
		private double defaultFps = 30;

		public int CreateEmptyNode(out IAMTimelineObj ppObj, TimelineMajorType Type) { ppObj = ComStandIn.Lend(new TimelineNode(Type)); return 0; }
		public int AddGroup(IAMTimelineObj pGroup) { groups.Add(pGroup); return 0; }
		public int GetGroupCount(out int pCount) { pCount = groups.Count; return 0; }
		public int GetGroup(out IAMTimelineObj ppGroup, int WhichGroup)
		{
			ppGroup = WhichGroup >= 0 && WhichGroup < groups.Count ? ComStandIn.Lend(groups[WhichGroup]) : null;
			return ppGroup != null ? 0 : unchecked((int)0x80070057);
		}
		public int ClearAllGroups() { groups.Clear(); return 0; }
		public int SetDefaultFPS(double FPS) { defaultFps = FPS; return 0; }

		internal double DefaultFps() { return defaultFps; }
		internal int VideoSampleSize()
		{
			foreach (IAMTimelineObj g in groups) { int size = ((TimelineNode)g).VideoSampleSize(); if (size > 0) return size; }
			return 0;
		}
		internal long Duration()
		{
			long end = 0;
			foreach (IAMTimelineObj g in groups) end = Math.Max(end, ((TimelineNode)g).End());
			return end;
		}
	}

	public class RenderEngine : DsStandInObject, IRenderEngine
	{
		static RenderEngine() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private AMTimeline timeline;
		private FilterGraph graph;
		private long renderStart, renderStop = -1;

		public int SetTimelineObject(IAMTimeline pTimeline) { timeline = pTimeline as AMTimeline; return 0; }

		public int ConnectFrontEnd()
		{
			if (graph == null)
			{
				graph = new FilterGraph();
				graph.Timeline = timeline;
			}
			if (timeline != null) graph.Fps = timeline.DefaultFps();
			graph.RenderStart = renderStart;
			graph.RenderStop = renderStop;
			return 0;
		}

		public int SetDynamicReconnectLevel(ConnectFDynamic Level) { return 0; }
		public int GetFilterGraph(out IGraphBuilder ppFG) { ConnectFrontEnd(); ppFG = ComStandIn.Lend(graph); return 0; }
		/// <summary>
		/// Returns success without adding renderers, whereas the real engine connects a renderer to
		/// each group's output.
		/// </summary>
		public int RenderOutputPins() { return 0; }
		public int SetRenderRange(long Start, long End) { renderStart = Start; renderStop = End; return 0; }
		public int GetGroupOutputPin(int Group, out IPin ppRenderPin) { ppRenderPin = ComStandIn.Lend(new StandInPin(PinDirection.Output)); return 0; }
		public int ScrapIt() { graph = null; return 0; }
	}
}
