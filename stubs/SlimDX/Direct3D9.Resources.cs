// Stand-in for SlimDX (Direct3D9 part): resources that keep their sizes, formats and the bytes written to them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX.Direct3D9
{
	// Memory of one surface or buffer; allocated on first use, freed with the last reference.
	internal sealed class Block
	{
		IntPtr ptr;
		public readonly long Size;
		public Block(long size) { Size = Math.Max(0, size); }
		int? fill;
		public bool Allocated => ptr != IntPtr.Zero || fill.HasValue;
		// A clear to one 32-bit colour is only recorded; it is written when the memory is next used.
		public void Fill(int value) { if (ptr != IntPtr.Zero || value != 0) fill = value; }
		public unsafe IntPtr Pointer
		{
			get
			{
				if (ptr == IntPtr.Zero)
				{
					ptr = Marshal.AllocHGlobal((IntPtr)Math.Max(1, Size));
					Mem.Clear(ptr, Size);
					if (Size > 0) GC.AddMemoryPressure(Size);
				}
				if (fill.HasValue)
				{
					int v = fill.Value;
					int* p = (int*)ptr;
					fill = null;
					for (long i = 0, n = Size / 4; i < n; i++) p[i] = v;
				}
				return ptr;
			}
		}
		public DataStream Stream(long offset, long length) => new DataStream(Pointer + (int)offset, length <= 0 ? Size - offset : Math.Min(length, Size - offset), this);
		~Block()
		{
			if (ptr == IntPtr.Zero) return;
			Marshal.FreeHGlobal(ptr);
			if (Size > 0) GC.RemoveMemoryPressure(Size);
		}
	}

	public abstract class Resource : ComObject
	{
		static int lastPointer = 0x1000000;
		protected Resource(Device device) { Device = device; ComPointer = (IntPtr)System.Threading.Interlocked.Add(ref lastPointer, 0x10); }
		public Device Device { get; }
	}

	public abstract class BaseTexture : Resource
	{
		protected BaseTexture(Device device) : base(device) { }
		internal int LevelCount { get; set; } = 1;
		internal static int Levels(int levels, int w, int h, int d, Usage usage)
		{
			if ((usage & Usage.AutoGenerateMipMap) != 0) return 1;
			int full = 1;
			for (int m = Math.Max(w, Math.Max(h, d)); m > 1; m >>= 1) full++;
			return levels <= 0 ? full : Math.Min(levels, full);
		}
		internal static int BytesPerPixel(Format f)
		{
			switch (f)
			{
				case Format.A8: case Format.L8: case Format.P8: case Format.R3G3B2: case Format.A4L4: case Format.S8Lockable: return 1;
				case Format.R5G6B5: case Format.X1R5G5B5: case Format.A1R5G5B5: case Format.A4R4G4B4: case Format.A8R3G3B2:
				case Format.X4R4G4B4: case Format.A8P8: case Format.A8L8: case Format.V8U8: case Format.L6V5U5: case Format.D16:
				case Format.D16Lockable: case Format.D15S1: case Format.L16: case Format.R16F: case Format.Index16: case Format.UYVY:
				case Format.YUY2: case Format.R8G8_B8G8: case Format.G8R8_G8B8: case Format.CxV8U8: return 2;
				case Format.R8G8B8: return 3;
				case Format.A16B16G16R16: case Format.Q16W16V16U16: case Format.G32R32F: case Format.A16B16G16R16F: return 8;
				case Format.A32B32G32R32F: return 16;
				default: return 4;
			}
		}
		internal static bool Compressed(Format f) => f >= Format.Dxt1 && f <= Format.Dxt5 && (f == Format.Dxt1 || f == Format.Dxt2 || f == Format.Dxt3 || f == Format.Dxt4 || f == Format.Dxt5);
		internal static int Pitch(Format f, int w) => Compressed(f) ? Math.Max(1, (w + 3) / 4) * (f == Format.Dxt1 ? 8 : 16) : w * BytesPerPixel(f);
		internal static int Rows(Format f, int h) => Compressed(f) ? Math.Max(1, (h + 3) / 4) : h;
	}

	public struct SurfaceDescription
	{
		public Format Format;
		public Usage Usage;
		public Pool Pool;
		public MultisampleType MultisampleType;
		public int MultisampleQuality, Width, Height;
	}

	public struct VolumeDescription
	{
		public Format Format;
		public int Width, Height, Depth;
	}

	public class Surface : Resource
	{
		internal readonly Block Memory;
		internal Surface(Device device, int width, int height, Format format, Usage usage, Pool pool, MultisampleType ms, int quality, Block memory = null) : base(device)
		{
			width = Math.Max(1, width); height = Math.Max(1, height);
			Description = new SurfaceDescription { Width = width, Height = height, Format = format, Usage = usage, Pool = pool, MultisampleType = ms, MultisampleQuality = quality };
			Pitch = BaseTexture.Pitch(format, width);
			Memory = memory ?? new Block((long)Pitch * BaseTexture.Rows(format, height));
		}
		internal int Pitch { get; }
		public SurfaceDescription Description { get; }

		/// <summary>
		/// lockable is ignored here, so any render target can be locked, while Direct3D refuses to
		/// lock a render target created with lockable set to false.
		/// </summary>
		public static Surface CreateRenderTarget(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool lockable) =>
			new Surface(device, width, height, format, Usage.RenderTarget, Pool.Default, multisampleType, multisampleQuality);
		/// <summary>
		/// discard is ignored here, so the depth data is kept as written, while Direct3D may throw
		/// away the contents of a discardable depth buffer.
		/// </summary>
		public static Surface CreateDepthStencil(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool discard) =>
			new Surface(device, width, height, format, Usage.DepthStencil, Pool.Default, multisampleType, multisampleQuality);
		public static Surface CreateOffscreenPlain(Device device, int width, int height, Format format, Pool pool) =>
			new Surface(device, width, height, format, Usage.None, pool, MultisampleType.None, 0);

		/// <summary>
		/// The flags are ignored in this stub, and the stream always spans the whole surface and
		/// writes straight into the bytes the surface keeps.
		/// </summary>
		public DataRectangle LockRectangle(LockFlags flags) => new DataRectangle(Pitch, Memory.Stream(0, 0));
		/// <summary>
		/// Unlocking does nothing here, so a second lock before an unlock still succeeds, while
		/// Direct3D fails it.
		/// </summary>
		public Result UnlockRectangle() => ResultCode.Success;

		internal void Fill(Color4 color)
		{
			if (Description.Format == Format.A8R8G8B8 || Description.Format == Format.X8R8G8B8) Memory.Fill(color.ToArgb());
		}
		// Same-format copy, scaled by nearest pixel; other formats are left as they are.
		internal static unsafe void Copy(Surface src, Surface dst)
		{
			if (src == null || dst == null || src == dst || !src.Memory.Allocated) return;
			SurfaceDescription s = src.Description, d = dst.Description;
			if (s.Format != d.Format && !(IsRgb32(s.Format) && IsRgb32(d.Format))) return;
			if (BaseTexture.Compressed(s.Format)) { if (s.Width == d.Width && s.Height == d.Height) Mem.Copy(src.Memory.Pointer, dst.Memory.Pointer, Math.Min(src.Memory.Size, dst.Memory.Size)); return; }
			int bpp = BaseTexture.BytesPerPixel(s.Format);
			byte* sp = (byte*)src.Memory.Pointer, dp = (byte*)dst.Memory.Pointer;
			for (int y = 0; y < d.Height; y++)
			{
				int sy = (int)((long)y * s.Height / d.Height);
				for (int x = 0; x < d.Width; x++)
				{
					int sx = (int)((long)x * s.Width / d.Width);
					Buffer.MemoryCopy(sp + (long)sy * src.Pitch + sx * bpp, dp + (long)y * dst.Pitch + x * bpp, bpp, bpp);
				}
			}
		}
		static bool IsRgb32(Format f) => f == Format.A8R8G8B8 || f == Format.X8R8G8B8;

		/// <summary>
		/// filter and colorKey are ignored here. Only pairs of the same format, or pairs of 32-bit
		/// RGB formats, are copied, by nearest pixel. D3DX instead converts between formats,
		/// filters, and can make the color-key color transparent.
		/// </summary>
		public static Result FromSurface(Surface destination, Surface source, Filter filter, int colorKey) { Copy(source, destination); return ResultCode.Success; }
		public static Result ToFile(Surface surface, string fileName, ImageFileFormat format)
		{
			File.WriteAllBytes(fileName, Images.Encode(surface, format));
			return ResultCode.Success;
		}
	}

	public class Texture : BaseTexture
	{
		readonly Surface[] levels;
		static readonly Dictionary<IntPtr, WeakReference> byPointer = new Dictionary<IntPtr, WeakReference>();

		public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool) : base(device)
		{
			width = Math.Max(1, width); height = Math.Max(1, height);
			LevelCount = Levels(levelCount, width, height, 1, usage);
			levels = new Surface[LevelCount];
			for (int i = 0; i < LevelCount; i++)
				levels[i] = new Surface(device, Math.Max(1, width >> i), Math.Max(1, height >> i), format, usage, pool, MultisampleType.None, 0);
			lock (byPointer) byPointer[ComPointer] = new WeakReference(this);
		}

		public SurfaceDescription GetLevelDescription(int level) => levels[level].Description;
		public Surface GetSurfaceLevel(int level)
		{
			Surface s = levels[level];
			return new Surface(Device, s.Description.Width, s.Description.Height, s.Description.Format, s.Description.Usage, s.Description.Pool, MultisampleType.None, 0, s.Memory);
		}
		public DataRectangle LockRectangle(int level, LockFlags flags) => levels[level].LockRectangle(flags);
		public DataRectangle LockRectangle(int level, Rectangle rect, LockFlags flags)
		{
			Surface s = levels[level];
			long off = (long)Rows(s.Description.Format, rect.Top) * s.Pitch + Pitch(s.Description.Format, rect.Left);
			return new DataRectangle(s.Pitch, s.Memory.Stream(off, 0));
		}
		public Result UnlockRectangle(int level) => ResultCode.Success;

		/// <summary>
		/// A pointer that this class did not hand out gives a new 1x1 A8R8G8B8 texture here, while
		/// SlimDX wraps the native texture found at that pointer.
		/// </summary>
		public static Texture FromPointer(IntPtr pointer)
		{
			lock (byPointer)
				if (byPointer.TryGetValue(pointer, out WeakReference w) && w.Target is Texture t) return t;
			return new Texture(null, 1, 1, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
		}
		public static Texture FromFile(Device device, string fileName, Usage usage, Pool pool) => Images.Load(device, Images.Read(fileName), -1, -1, -1, usage, Format.Unknown, pool);
		/// <summary>
		/// filter, mipFilter and colorKey are ignored here, and in FromStream below, while D3DX
		/// applies them while loading.
		/// </summary>
		public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) =>
			Images.Load(device, Images.Read(fileName), width, height, levelCount, usage, format, pool);
		public static Texture FromStream(Device device, Stream stream, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) =>
			Images.Load(device, Images.Read(stream), width, height, levelCount, usage, format, pool);
		public static Texture FromMemory(Device device, byte[] memory) => Images.Load(device, memory, -1, -1, -1, Usage.None, Format.Unknown, Pool.Managed);

		public static DataStream ToStream(Texture texture, ImageFileFormat format) => new DataStream(Images.Encode(texture.levels[0], format), true, false);
	}

	public class CubeTexture : BaseTexture
	{
		readonly SurfaceDescription desc;
		/// <summary>
		/// Only the image's size, format and level count are kept, and the faces hold no pixel data
		/// here, unlike D3DX, which loads all six faces into the texture.
		/// </summary>
		CubeTexture(Device device, byte[] data, Usage usage, Pool pool) : base(device)
		{
			Images.Info(data, out int w, out int h, out int d, out Format f, out int lv);
			desc = new SurfaceDescription { Width = w, Height = h, Format = f, Usage = usage, Pool = pool };
			LevelCount = Levels(lv, w, h, 1, usage);
		}
		public SurfaceDescription GetLevelDescription(int level) { SurfaceDescription d = desc; d.Width = Math.Max(1, d.Width >> level); d.Height = Math.Max(1, d.Height >> level); return d; }
		public static CubeTexture FromFile(Device device, string fileName, Usage usage, Pool pool) => new CubeTexture(device, Images.Read(fileName), usage, pool);
	}

	public class VolumeTexture : BaseTexture
	{
		readonly VolumeDescription desc;
		/// <summary>
		/// Only the image's size, depth, format and level count are kept, and no voxel data is held
		/// here, unlike D3DX, which loads the volume's contents.
		/// </summary>
		VolumeTexture(Device device, byte[] data, Usage usage, Pool pool) : base(device)
		{
			Images.Info(data, out int w, out int h, out int d, out Format f, out int lv);
			desc = new VolumeDescription { Width = w, Height = h, Depth = d, Format = f };
			LevelCount = Levels(lv, w, h, d, usage);
		}
		public VolumeDescription GetLevelDescription(int level) =>
			new VolumeDescription { Width = Math.Max(1, desc.Width >> level), Height = Math.Max(1, desc.Height >> level), Depth = Math.Max(1, desc.Depth >> level), Format = desc.Format };
		public static VolumeTexture FromFile(Device device, string fileName, Usage usage, Pool pool) => new VolumeTexture(device, Images.Read(fileName), usage, pool);
	}

	public class VertexBuffer : Resource
	{
		internal readonly Block Memory;
		public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool) : base(device)
		{
			Memory = new Block(sizeInBytes);
		}
		/// <summary>
		/// The flags are ignored. Discard keeps the old contents in this stub, while Direct3D may
		/// hand back fresh memory.
		/// </summary>
		public DataStream Lock(int offset, int size, LockFlags flags) => Memory.Stream(offset, size);
		public Result Unlock() => ResultCode.Success;
	}

	public class IndexBuffer : Resource
	{
		internal readonly Block Memory;
		internal IndexBuffer(Device device, int sizeInBytes) : base(device) { Memory = new Block(sizeInBytes); }
		public DataStream Lock(int offset, int size, LockFlags flags) => Memory.Stream(offset, size);
		public Result Unlock() => ResultCode.Success;
	}

	public struct VertexElement
	{
		public short Stream, Offset;
		public DeclarationType Type;
		public DeclarationMethod Method;
		public DeclarationUsage Usage;
		public byte UsageIndex;
		public VertexElement(int stream, int offset, DeclarationType declarationType, DeclarationMethod declarationMethod, DeclarationUsage declarationUsage, int usageIndex)
		{
			Stream = (short)stream; Offset = (short)offset; Type = declarationType; Method = declarationMethod; Usage = declarationUsage; UsageIndex = (byte)usageIndex;
		}
		public static VertexElement VertexDeclarationEnd => new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, 0, 0);

		internal static int SizeOf(DeclarationType t) =>
			t == DeclarationType.Float2 ? 8 : t == DeclarationType.Float3 ? 12 : t == DeclarationType.Float4 ? 16 : t == DeclarationType.Unused ? 0 : 4;
		internal static int Stride(VertexElement[] elements)
		{
			int s = 0;
			foreach (VertexElement e in elements)
				if (e.Stream == 0 && e.Type != DeclarationType.Unused) s = Math.Max(s, e.Offset + SizeOf(e.Type));
			return s;
		}
		internal static VertexElement[] FromFormat(VertexFormat f)
		{
			var l = new List<VertexElement>();
			int off = 0;
			void Add(DeclarationType t, DeclarationUsage u, int i) { l.Add(new VertexElement(0, off, t, DeclarationMethod.Default, u, i)); off += SizeOf(t); }
			if ((f & VertexFormat.Position) != 0) Add(DeclarationType.Float3, DeclarationUsage.Position, 0);
			if ((f & VertexFormat.Normal) != 0) Add(DeclarationType.Float3, DeclarationUsage.Normal, 0);
			if ((f & VertexFormat.Diffuse) != 0) Add(DeclarationType.Color, DeclarationUsage.Color, 0);
			for (int i = 0, n = ((int)f >> 8) & 0xF; i < n; i++) Add(DeclarationType.Float2, DeclarationUsage.TextureCoordinate, i);
			l.Add(VertexDeclarationEnd);
			return l.ToArray();
		}
		// The FVF code of a declaration in FVF order; None when the declaration has no FVF equivalent.
		internal static VertexFormat ToFormat(VertexElement[] elements)
		{
			VertexFormat f = VertexFormat.None;
			int off = 0, tex = 0;
			foreach (VertexElement e in elements)
			{
				if (e.Type == DeclarationType.Unused) break;
				VertexFormat bit = e.Usage == DeclarationUsage.Position && e.Type == DeclarationType.Float3 ? VertexFormat.Position
					: e.Usage == DeclarationUsage.Normal && e.Type == DeclarationType.Float3 ? VertexFormat.Normal
					: e.Usage == DeclarationUsage.Color && e.Type == DeclarationType.Color && e.UsageIndex == 0 ? VertexFormat.Diffuse
					: e.Usage == DeclarationUsage.TextureCoordinate && e.Type == DeclarationType.Float2 && e.UsageIndex == tex ? (VertexFormat)0x100 : VertexFormat.None;
				if (bit == VertexFormat.None || e.Stream != 0 || e.Offset != off || (bit != (VertexFormat)0x100 && (int)bit <= (int)f) || (bit != (VertexFormat)0x100 && tex > 0)) return VertexFormat.None;
				if (bit == (VertexFormat)0x100) tex++; else f |= bit;
				off += SizeOf(e.Type);
			}
			return f | (VertexFormat)(tex << 8);
		}
	}
}
