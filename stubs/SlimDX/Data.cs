// Stand-in for SlimDX (core part): streams over real unmanaged memory, results and exceptions.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX
{
	public class DataStream : Stream
	{
		IntPtr ptr;
		long size, pos;
		bool owns, canRead, canWrite;
		object keep;

		// Over memory that 'owner' keeps alive.
		internal DataStream(IntPtr buffer, long sizeInBytes, object owner) { ptr = buffer; size = sizeInBytes; keep = owner; canRead = canWrite = true; }
		// Over a copy of 'data', in memory of its own.
		internal DataStream(byte[] data, bool canRead, bool canWrite)
		{
			size = data.Length; owns = true; this.canRead = canRead; this.canWrite = canWrite;
			ptr = Marshal.AllocHGlobal(Math.Max(1, data.Length));
			Marshal.Copy(data, 0, ptr, data.Length);
		}

		public IntPtr DataPointer => ptr;
		public override bool CanRead => canRead;
		public override bool CanWrite => canWrite;
		public override bool CanSeek => true;
		public override long Length => size;
		public override long Position
		{
			get { return pos; }
			set { Seek(value, SeekOrigin.Begin); }
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			long p = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? pos + offset : size - offset;
			if (p < 0 || p > size) throw new ArgumentOutOfRangeException(nameof(offset));
			return pos = p;
		}
		public override void Flush() { }
		public override void SetLength(long value) { throw new NotSupportedException(); }

		void Need(long n)
		{
			if (pos + n > size) throw new EndOfStreamException();
		}
		/// <summary>
		/// CanRead is not checked in this stub, so a write-only stream still reads, whereas SlimDX
		/// throws NotSupportedException.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int n = (int)Math.Min(count, size - pos);
			if (n <= 0) return 0;
			Marshal.Copy(ptr + (int)pos, buffer, offset, n);
			pos += n;
			return n;
		}
		/// <summary>
		/// CanWrite is not checked in this stub, so a stream made read-only still accepts writes,
		/// whereas SlimDX throws NotSupportedException.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			Need(count);
			Marshal.Copy(buffer, offset, ptr + (int)pos, count);
			pos += count;
		}
		public T Read<T>() where T : struct
		{
			Need(Mem.SizeOf<T>());
			return ReadRange<T>(1)[0];
		}
		// Reads only the whole elements left (the rest stay default), as the library does.
		public T[] ReadRange<T>(int count) where T : struct
		{
			T[] a = new T[count];
			int n = Mem.SizeOf<T>(), m = (int)Math.Min(count, (size - pos) / n);
			Mem.FromPtr(ptr + (int)pos, a, 0, m);
			pos += (long)n * m;
			return a;
		}
		public void Write<T>(T value) where T : struct => WriteRange(new[] { value });
		public void WriteRange(IntPtr source, long count)
		{
			Need(count);
			Mem.Copy(source, ptr + (int)pos, count);
			pos += count;
		}
		public void WriteRange<T>(T[] data) where T : struct
		{
			int n = Mem.SizeOf<T>();
			Need((long)n * data.Length);
			Mem.ToPtr(data, 0, data.Length, ptr + (int)pos);
			pos += (long)n * data.Length;
		}

		protected override void Dispose(bool disposing)
		{
			if (owns && ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
			if (owns) ptr = IntPtr.Zero;
			keep = null;
			base.Dispose(disposing);
		}
	}

	// Raw memory helpers shared by DataStream and the Direct3D9 resources.
	internal static unsafe class Mem
	{
		public static void Copy(IntPtr src, IntPtr dst, long n) { if (n > 0) Buffer.MemoryCopy((void*)src, (void*)dst, n, n); }
		public static void Clear(IntPtr p, long n) { byte* b = (byte*)p; for (long i = 0; i < n; i++) b[i] = 0; }
		public static int SizeOf<T>() => typeof(T) == typeof(bool) ? 1 : typeof(T) == typeof(char) ? 2 : Marshal.SizeOf(typeof(T));
		public static void ToPtr<T>(T[] src, int index, int count, IntPtr dst)
		{
			int size = SizeOf<T>();
			if (count <= 0) return;
			if (typeof(T) == typeof(bool)) { for (int i = 0; i < count; i++) ((byte*)dst)[i] = (bool)(object)src[index + i] ? (byte)1 : (byte)0; return; }
			GCHandle h;
			try { h = GCHandle.Alloc(src, GCHandleType.Pinned); }
			catch (ArgumentException)
			{
				for (int i = 0; i < count; i++) Marshal.StructureToPtr(src[index + i], dst + i * size, false);
				return;
			}
			try { Copy(Marshal.UnsafeAddrOfPinnedArrayElement(src, index), dst, (long)size * count); } finally { h.Free(); }
		}
		public static void FromPtr<T>(IntPtr src, T[] dst, int index, int count)
		{
			int size = SizeOf<T>();
			if (count <= 0) return;
			if (typeof(T) == typeof(bool)) { for (int i = 0; i < count; i++) dst[index + i] = (T)(object)(((byte*)src)[i] != 0); return; }
			GCHandle h;
			try { h = GCHandle.Alloc(dst, GCHandleType.Pinned); }
			catch (ArgumentException)
			{
				for (int i = 0; i < count; i++) dst[index + i] = (T)Marshal.PtrToStructure(src + i * size, typeof(T));
				return;
			}
			try { Copy(src, Marshal.UnsafeAddrOfPinnedArrayElement(dst, index), (long)size * count); } finally { h.Free(); }
		}
	}

	public class DataRectangle
	{
		public DataRectangle(int pitch, DataStream data) { Pitch = pitch; Data = data; }
		public int Pitch { get; set; }
		public DataStream Data { get; set; }
	}

	public struct Result
	{
		internal Result(int code) { Code = code; }
		internal int Code { get; }
		public bool IsSuccess => Code >= 0;
		public static bool operator ==(Result a, Result b) => a.Code == b.Code;
		public static bool operator !=(Result a, Result b) => a.Code != b.Code;
		public override bool Equals(object o) => o is Result r && r.Code == Code;
		public override int GetHashCode() => Code;
		public override string ToString() => "HRESULT: [0x" + Code.ToString("X") + "]";
	}

	public class SlimDXException : Exception
	{
		internal SlimDXException(string message) : base(message) { }
		internal SlimDXException(Result result) : base(result.ToString()) { ResultCode = result; }
		public Result ResultCode { get; }
	}

	public class CompilationException : SlimDXException
	{
		internal CompilationException(string message) : base(message) { }
	}

	public abstract class ComObject : IDisposable
	{
		public bool Disposed { get; private set; }
		public IntPtr ComPointer { get; protected set; }
		public void Dispose() { if (!Disposed) { Disposed = true; OnDispose(); } }
		protected virtual void OnDispose() { }
	}
}
