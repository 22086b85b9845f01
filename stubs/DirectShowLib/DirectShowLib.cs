// Stand-in for DirectShowLib: a plain media-graph stand-in. Graphs, filters, pins, timeline and render engine keep what
// they are given and report success (a file is rendered only if it is WAV or MP3); a WAV file's length is read from
// its header; no media is decoded or written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DirectShowLib
{
	/// <summary>
	/// FilterGraph keeps its filters, a play state and a position. Its length comes from a WAV
	/// header read by AddSourceFilter or, for a graph made by the render engine, from that engine's
	/// timeline. Run starts a background thread that feeds a sample grabber's BufferCB until the
	/// graph stops running or the render range ends. Each object handed out passes through
	/// ComStandIn.Lend first.
	/// </summary>
	public enum PinDirection { Input, Output }
	public enum FilterState { Stopped, Paused, Running }
	public enum EventCode { Complete = 1, UserAbort = 2, ErrorAbort = 3 }
	[Flags] public enum AMSeekingSeekingFlags { NoPositioning = 0, AbsolutePositioning = 1, RelativePositioning = 2, IncrementalPositioning = 3 }

	public static class MediaType
	{
		public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00aa00389b71");
		public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00aa00389b71");
	}

	public static class MediaSubType
	{
		public static readonly Guid RGB555 = new Guid("e436eb7c-524f-11ce-9f53-0020af0ba770");
		public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
		public static readonly Guid ARGB32 = new Guid("773c9ac0-3274-11d0-b724-00aa006c1a01");
		public static readonly Guid Avi = new Guid("e436eb88-524f-11ce-9f53-0020af0ba770");
	}

	public static class FormatType
	{
		public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
	}

	[StructLayout(LayoutKind.Sequential)]
	public class AMMediaType
	{
		public Guid majorType, subType;
		[MarshalAs(UnmanagedType.Bool)] public bool fixedSizeSamples, temporalCompression;
		public int sampleSize;
		public Guid formatType;
		public IntPtr unkPtr;
		public int formatSize;
		public IntPtr formatPtr;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class DsRect { public int left, top, right, bottom; }

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class BitmapInfoHeader
	{
		public int Size, Width, Height;
		public short Planes, BitCount;
		public int Compression, ImageSize, XPelsPerMeter, YPelsPerMeter, ClrUsed, ClrImportant;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class VideoInfoHeader
	{
		public DsRect SrcRect = new DsRect(), TargetRect = new DsRect();
		public int BitRate, BitErrorRate;
		public long AvgTimePerFrame;
		public BitmapInfoHeader BmiHeader = new BitmapInfoHeader();
	}

	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class WaveFormatEx
	{
		public short wFormatTag, nChannels;
		public int nSamplesPerSec, nAvgBytesPerSec;
		public short nBlockAlign, wBitsPerSample, cbSize;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class DsLong
	{
		private long Value;
		public DsLong(long Value) { this.Value = Value; }
		public static implicit operator long(DsLong l) { return l.Value; }
		public static implicit operator DsLong(long l) { return new DsLong(l); }
	}

	public static class DsError
	{
		/// <summary>
		/// Every failure gets the same message, while DirectShowLib's DsError looks up the error
		/// text for the code.
		/// </summary>
		public static void ThrowExceptionForHR(int hr) { if (hr < 0) throw new COMException("DirectShow call failed", hr); }
	}

	public static class DsUtils
	{
		public static void FreeAMMediaType(AMMediaType mt)
		{
			if (mt == null) return;
			if (mt.formatPtr != IntPtr.Zero) Marshal.FreeCoTaskMem(mt.formatPtr);
			mt.formatPtr = IntPtr.Zero;
			mt.formatSize = 0;
		}
	}

	/// <summary>
	/// Takes no graph and registers nothing, so Dispose has nothing to remove, whereas
	/// DirectShowLib's DsROTEntry adds a graph to the Running Object Table and removes it on
	/// Dispose.
	/// </summary>
	public class DsROTEntry : IDisposable
	{
		public void Dispose() { }
	}

	public interface IMediaSample { }
	public interface IFileSinkFilter { }

	public interface ISampleGrabberCB
	{
		int SampleCB(double SampleTime, IMediaSample pSample);
		int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
	}

	public interface IPin { int QueryDirection(out PinDirection pPinDir); }
	public interface IEnumPins { int Next(int cPins, IPin[] ppPins, IntPtr pcFetched); }
	public interface IBaseFilter { int EnumPins(out IEnumPins ppEnum); }
	public interface IFilterGraph { int AddFilter(IBaseFilter pFilter, string pName); }
	public interface IGraphBuilder : IFilterGraph { int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter); }
	public interface IFilterGraph2 : IGraphBuilder { }

	public interface IMediaControl
	{
		int Run();
		int Pause();
		int Stop();
		int GetState(int msTimeout, out FilterState pfs);
		int RenderFile(string strFilename);
		int StopWhenReady();
	}

	public interface IMediaEventEx
	{
		int WaitForCompletion(int msTimeout, out EventCode pEvCode);
		int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);
		int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);
		int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
	}

	public interface IMediaSeeking
	{
		int GetDuration(out long pDuration);
		int GetCurrentPosition(out long pCurrent);
		int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
		int GetPositions(out long pCurrent, out long pStop);
	}

	public interface IBasicAudio
	{
		int put_Volume(int lVolume);
		int get_Volume(out int plVolume);
	}

	public interface ISampleGrabber
	{
		int SetOneShot(bool OneShot);
		int SetMediaType(AMMediaType pmt);
		int GetConnectedMediaType(AMMediaType pmt);
		int SetBufferSamples(bool BufferThem);
		int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer);
		int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
	}

	public interface ICaptureGraphBuilder2
	{
		int SetFiltergraph(IGraphBuilder pfg);
		int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink);
		int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
	}

	public class DsGuid
	{
		private Guid guid;
		public DsGuid(Guid g) { guid = g; }
		public static implicit operator Guid(DsGuid g) { return g.guid; }
		public static implicit operator DsGuid(Guid g) { return new DsGuid(g); }
	}

	// Base of the stand-in's graph objects: a COM-imported class whose instances are made by the creation callback of
	// ComStandIn (a minimal IUnknown per object), so Marshal.ReleaseComObject accepts them as it does on Windows.
	[ComImport, Guid("5a2f1c44-9d0e-4e39-9b1a-0d5c1b7e2f61")]
	public class DsComObject { }

	// The one constructor that calls the imported base (Mono logs a line the first time it meets that call).
	public abstract class DsStandInObject : DsComObject
	{
		protected DsStandInObject() { }
		internal bool Lent { get; set; }
	}

	internal static class ComStandIn
	{
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int QIFn(IntPtr self, ref Guid iid, out IntPtr obj);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int RefFn(IntPtr self);
		private static readonly QIFn qi = QueryInterface;
		private static readonly RefFn addRef = AddRef, release = Release;
		private static readonly object sync = new object();
		private static IntPtr vtbl;
		internal static readonly ObjectCreationDelegate Create = CreateUnknown;
		private static readonly System.Reflection.FieldInfo monoCount = typeof(System.Runtime.Remoting.Proxies.RealProxy).Assembly
			.GetType("Mono.Interop.ComInteropProxy")?.GetField("ref_count", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

		private static IntPtr CreateUnknown(IntPtr aggregator)
		{
			lock (sync)
			{
				if (vtbl == IntPtr.Zero)
				{
					vtbl = Marshal.AllocHGlobal(3 * IntPtr.Size);
					Marshal.WriteIntPtr(vtbl, 0, Marshal.GetFunctionPointerForDelegate(qi));
					Marshal.WriteIntPtr(vtbl, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(addRef));
					Marshal.WriteIntPtr(vtbl, 2 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(release));
				}
			}
			// An IUnknown: vtable, count, and (once lent) a weak handle to the object.
			IntPtr p = Marshal.AllocHGlobal(3 * IntPtr.Size);
			Marshal.WriteIntPtr(p, vtbl);
			Marshal.WriteIntPtr(p, IntPtr.Size, (IntPtr)1);
			Marshal.WriteIntPtr(p, 2 * IntPtr.Size, IntPtr.Zero);
			return p;
		}

		// Hands an object out as DirectShow hands out an interface pointer. Mono's FinalReleaseComObject repeats
		// ReleaseComObject until it returns 0, but once an object's count is 0 that returns -1, and the program releases
		// some objects again after a final release (.NET lets that pass). So Mono is lent the object's IDispatch, which
		// Mono releases when the object's count reaches 0; that Release (below) sets the count back to 1.
		internal static T Lend<T>(T o)
		{
			DsStandInObject s = o as DsStandInObject;
			if (s != null && !s.Lent && monoCount != null)
			{
				s.Lent = true;
				IntPtr unk = Marshal.GetIUnknownForObject(s);
				Marshal.WriteIntPtr(unk, 2 * IntPtr.Size, GCHandle.ToIntPtr(GCHandle.Alloc(s, GCHandleType.Weak)));
				Marshal.Release(Marshal.GetIDispatchForObject(s));
				Marshal.Release(unk);
			}
			return o;
		}

		private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-c000-000000000046");
		private static readonly Guid IID_IDispatch = new Guid("00020400-0000-0000-c000-000000000046");

		private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr obj)
		{
			obj = iid == IID_IUnknown || iid == IID_IDispatch ? self : IntPtr.Zero;
			if (obj == IntPtr.Zero) return unchecked((int)0x80004002);
			AddRef(self);
			return 0;
		}
		private static int AddRef(IntPtr self) { lock (sync) { int n = (int)Marshal.ReadIntPtr(self, IntPtr.Size) + 1; Marshal.WriteIntPtr(self, IntPtr.Size, (IntPtr)n); return n; } }
		private static int Release(IntPtr self)
		{
			lock (sync)
			{
				int n = (int)Marshal.ReadIntPtr(self, IntPtr.Size) - 1;
				Marshal.WriteIntPtr(self, IntPtr.Size, (IntPtr)n);
				if (n == 0)
				{
					IntPtr h = Marshal.ReadIntPtr(self, 2 * IntPtr.Size);
					object o = h != IntPtr.Zero ? GCHandle.FromIntPtr(h).Target : null;
					if (o != null) monoCount.SetValue(System.Runtime.Remoting.RemotingServices.GetRealProxy(o), 1);
					if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
					Marshal.FreeHGlobal(self);
				}
				return n;
			}
		}
	}

	internal class StandInPin : DsStandInObject, IPin
	{
		static StandInPin() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private readonly PinDirection dir;
		internal StandInPin(PinDirection dir) { this.dir = dir; }
		public int QueryDirection(out PinDirection pPinDir) { pPinDir = dir; return 0; }
	}

	internal class StandInEnumPins : DsStandInObject, IEnumPins
	{
		static StandInEnumPins() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private int next;
		/// <summary>
		/// Every filter lists exactly two pins, an input and then an output. Fetching one at a time
		/// gives Input, then Output, then 1 (S_FALSE) with none fetched, while a real filter lists
		/// its own pins.
		/// </summary>
		public int Next(int cPins, IPin[] ppPins, IntPtr pcFetched)
		{
			int n = 0;
			while (n < cPins && next < 2) ppPins[n++] = ComStandIn.Lend<IPin>(new StandInPin(next++ == 0 ? PinDirection.Input : PinDirection.Output));
			if (pcFetched != IntPtr.Zero) Marshal.WriteInt32(pcFetched, n);
			return n == cPins ? 0 : 1;
		}
	}

	public class StandInFilter : DsStandInObject, IBaseFilter, IFileSinkFilter
	{
		static StandInFilter() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		public int EnumPins(out IEnumPins ppEnum) { ppEnum = ComStandIn.Lend(new StandInEnumPins()); return 0; }
	}

	public class NullRenderer : StandInFilter
	{
		static NullRenderer() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
	}

	public class SampleGrabber : StandInFilter, ISampleGrabber
	{
		static SampleGrabber() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		// Members read by other stand-in objects are properties: on Mono, fields of these COM-style objects cannot be reached from outside.
		internal AMMediaType mediaType { get; private set; } = new AMMediaType();
		internal ISampleGrabberCB callback { get; private set; }
		internal int callbackMethod { get; private set; }
		private const int Side = 16;

		public int SetOneShot(bool OneShot) { return 0; }
		public int SetBufferSamples(bool BufferThem) { return 0; }
		public int SetMediaType(AMMediaType pmt) { mediaType = new AMMediaType { majorType = pmt.majorType, subType = pmt.subType, formatType = pmt.formatType, sampleSize = pmt.sampleSize }; return 0; }
		public int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback) { callback = pCallback; callbackMethod = WhichMethodToCallback; return 0; }

		// The stand-in source delivers blank 16x16 frames of the requested RGB format.
		internal int BitCount => mediaType.subType == MediaSubType.RGB24 ? 24 : mediaType.subType == MediaSubType.RGB555 ? 16 : 32;
		internal int FrameSize => Side * Side * BitCount / 8;

		/// <summary>
		/// Reports this 16x16 video type even when nothing is connected, while the real grabber
		/// then fails with VFW_E_NOT_CONNECTED.
		/// </summary>
		public int GetConnectedMediaType(AMMediaType pmt)
		{
			VideoInfoHeader v = new VideoInfoHeader();
			v.BmiHeader.Size = Marshal.SizeOf(typeof(BitmapInfoHeader));
			v.BmiHeader.Width = v.BmiHeader.Height = Side;
			v.BmiHeader.Planes = 1;
			v.BmiHeader.BitCount = (short)BitCount;
			v.BmiHeader.ImageSize = FrameSize;
			pmt.majorType = MediaType.Video;
			pmt.subType = mediaType.subType;
			pmt.formatType = FormatType.VideoInfo;
			pmt.sampleSize = FrameSize;
			pmt.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
			pmt.formatPtr = Marshal.AllocCoTaskMem(pmt.formatSize);
			Marshal.StructureToPtr(v, pmt.formatPtr, false);
			return 0;
		}

		public int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer)
		{
			// Gives back zeros, at most FrameSize bytes, whatever SetBufferSamples was given,
			// while the real grabber copies its last buffered sample and fails if none was
			// buffered.
			if (pBuffer == IntPtr.Zero) { pBufferSize = FrameSize; return 0; }
			Marshal.Copy(new byte[Math.Min(pBufferSize, FrameSize)], 0, pBuffer, Math.Min(pBufferSize, FrameSize));
			return 0;
		}
	}

	public class CaptureGraphBuilder2 : DsStandInObject, ICaptureGraphBuilder2
	{
		static CaptureGraphBuilder2() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private IGraphBuilder graph;
		public int SetFiltergraph(IGraphBuilder pfg) { graph = pfg; return 0; }
		public int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink)
		{
			StandInFilter f = ComStandIn.Lend(new StandInFilter());
			ppbf = f;
			ppSink = f;
			graph?.AddFilter(f, lpstrFile);
			return 0;
		}
		public int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer) { return 0; }
	}

	public class FilterGraph : DsStandInObject, IFilterGraph2, IMediaControl, IMediaSeeking, IMediaEventEx, IBasicAudio
	{
		static FilterGraph() { ExtensibleClassFactory.RegisterObjectCreationCallback(ComStandIn.Create); }
		private readonly List<IBaseFilter> filters = new List<IBaseFilter>();
		private FilterState state = FilterState.Stopped;
		private long duration, position, stop = -1, runStartTicks;
		private int volume;
		private Thread pump;
		internal DES.AMTimeline Timeline { get; set; }
		internal long RenderStart { get; set; }
		internal long RenderStop { get; set; } = -1;
		internal double Fps { get; set; } = 30;

		public int AddFilter(IBaseFilter pFilter, string pName) { filters.Add(pFilter); return 0; }

		public int AddSourceFilter(string lpcwstrFileName, string lpcwstrFilterName, out IBaseFilter ppFilter)
		{
			ppFilter = null;
			if (!File.Exists(lpcwstrFileName)) return unchecked((int)0x80070002);
			// MP3 files get a duration of 0, since only a WAV header is read, while DirectShow
			// reports their playing time.
			duration = WavDuration(lpcwstrFileName);
			ppFilter = ComStandIn.Lend(new StandInFilter());
			filters.Add(ppFilter);
			return 0;
		}

		// As DirectShow, a file is rendered only when its header is one of a format it reads (RIFF/WAVE, MP3 with or
		// without an ID3 tag); otherwise nothing is rendered (VFW_E_UNSUPPORTED_STREAM) and the graph has no duration.
		public int RenderFile(string strFilename) { return !File.Exists(strFilename) || IsAudio(strFilename) ? AddSourceFilter(strFilename, strFilename, out _) : unchecked((int)0x80040265); }

		private static bool IsAudio(string path)
		{
			byte[] h = new byte[12];
			using (FileStream f = File.OpenRead(path)) f.Read(h, 0, h.Length);
			string a = System.Text.Encoding.ASCII.GetString(h);
			return a.StartsWith("RIFF") && a.EndsWith("WAVE") || a.StartsWith("ID3") || h[0] == 0xFF && (h[1] & 0xE0) == 0xE0;
		}

		// Length in 100 ns units from a RIFF/WAVE header (byte rate of "fmt ", size of "data"); 0 for other files.
		internal static long WavDuration(string path)
		{
			try
			{
				using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
				{
					if (new string(r.ReadChars(4)) != "RIFF") return 0;
					r.ReadInt32();
					if (new string(r.ReadChars(4)) != "WAVE") return 0;
					long byteRate = 0;
					while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
					{
						string id = new string(r.ReadChars(4));
						long size = r.ReadUInt32();
						long next = r.BaseStream.Position + size + (size & 1);
						if (id == "fmt " && size >= 12) { r.ReadInt32(); r.ReadInt32(); byteRate = r.ReadUInt32(); }
						else if (id == "data")
						{
							size = Math.Min(size, r.BaseStream.Length - r.BaseStream.Position);
							return byteRate > 0 ? size * 10000000L / byteRate : 0;
						}
						r.BaseStream.Position = next;
					}
				}
			}
			catch (IOException) { }
			return 0;
		}

		private long Duration => Timeline != null ? Timeline.Duration() : duration;
		private long End => stop >= 0 ? stop : Duration;

		/// <summary>
		/// Position advances with the wall clock from Run or the last SetPositions and is capped at
		/// the stop time or duration, instead of following played media.
		/// </summary>
		private long Now()
		{
			if (state != FilterState.Running) return position;
			return Math.Min(position + (DateTime.UtcNow.Ticks - runStartTicks), Math.Max(End, position));
		}

		public int Run()
		{
			if (state == FilterState.Running) return 0;
			runStartTicks = DateTime.UtcNow.Ticks;
			state = FilterState.Running;
			StartPump();
			return 0;
		}

		public int Pause() { position = Now(); state = FilterState.Paused; return 0; }
		public int Stop() { position = Now(); state = FilterState.Stopped; Thread t = pump; pump = null; if (t != null && t != Thread.CurrentThread) t.Join(5000); return 0; }
		public int StopWhenReady() { return Stop(); }
		public int GetState(int msTimeout, out FilterState pfs) { pfs = state; return 0; }

		// While running, each sample grabber with a BufferCB callback gets one blank frame per output frame of the
		// render range, with sample times from 0, as the render engine delivers them. As with COM callbacks, an exception
		// thrown by the callback ends the stream instead of the process.
		private void StartPump()
		{
			// Only the first grabber whose callback uses BufferCB (method 1) is fed, and a grabber
			// set for SampleCB (method 0) gets no calls, unlike DirectShow.
			SampleGrabber grabber = filters.Find(f => f is SampleGrabber g && g.callback != null && g.callbackMethod == 1) as SampleGrabber;
			if (grabber == null) return;
			// Frames come in the size of the timeline's video group (the engine's output), else of the grabber's type.
			int size = Timeline != null ? Timeline.VideoSampleSize() : 0;
			if (size <= 0) size = grabber.mediaType.sampleSize > 0 ? grabber.mediaType.sampleSize : grabber.FrameSize;
			pump = new Thread(() =>
			{
				IntPtr buf = Marshal.AllocCoTaskMem(size);
				try
				{
					for (long n = 0; state == FilterState.Running; n++)
					{
						double t = n / Fps;
						if (RenderStop >= 0 && RenderStart + (long)(t * 10000000) >= RenderStop) break;
						grabber.callback.BufferCB(t, buf, size);
					}
				}
				catch (Exception) { }
				finally { Marshal.FreeCoTaskMem(buf); }
			}) { IsBackground = true };
			pump.Start();
		}

		public int GetDuration(out long pDuration) { pDuration = Duration; return filters.Count == 0 && Timeline == null ? unchecked((int)0x80004001) : 0; }
		public int GetCurrentPosition(out long pCurrent) { pCurrent = Now(); return 0; }
		public int GetPositions(out long pCurrent, out long pStop) { pCurrent = Now(); pStop = End; return 0; }

		public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
		{
			runStartTicks = DateTime.UtcNow.Ticks;
			// Only AbsolutePositioning is applied, and other flags leave the value unchanged,
			// while DirectShow also seeks relative to the current position.
			if (pCurrent != null && (dwCurrentFlags & AMSeekingSeekingFlags.IncrementalPositioning) == AMSeekingSeekingFlags.AbsolutePositioning) position = pCurrent;
			if (pStop != null && (dwStopFlags & AMSeekingSeekingFlags.IncrementalPositioning) == AMSeekingSeekingFlags.AbsolutePositioning) stop = pStop;
			return 0;
		}

		/// <summary>
		/// Returns Complete at once whatever the state or timeout, while DirectShow waits until
		/// playback ends or the timeout passes.
		/// </summary>
		public int WaitForCompletion(int msTimeout, out EventCode pEvCode) { pEvCode = EventCode.Complete; return 0; }
		public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
		{
			lEventCode = 0; lParam1 = lParam2 = IntPtr.Zero;
			return unchecked((int)0x80004004);
		}
		public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2) { return 0; }
		public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData) { return 0; }

		/// <summary>
		/// Stores any value and changes no sound, while DirectShow accepts only -10000 to 0.
		/// </summary>
		public int put_Volume(int lVolume) { volume = lVolume; return 0; }
		public int get_Volume(out int plVolume) { plVolume = volume; return 0; }
	}
}
