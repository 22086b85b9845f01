// Stand-in for SlimDX (Direct3D9 part): image file reading and writing for textures and surfaces (GDI+ and plain DDS).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SlimDX.Direct3D9
{
	internal static class Images
	{
		const int InvalidData = unchecked((int)0x88760B59);

		public static byte[] Read(string fileName)
		{
			try { return File.ReadAllBytes(fileName); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{ throw new Direct3D9Exception(new Result(unchecked((int)0x80070002))); }
		}
		public static byte[] Read(Stream s)
		{
			using (var m = new MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
		}

		static bool IsDds(byte[] b) => b != null && b.Length >= 128 && b[0] == 'D' && b[1] == 'D' && b[2] == 'S' && b[3] == ' ';

		static Format DdsFormat(byte[] b)
		{
			int flags = BitConverter.ToInt32(b, 80), fourCC = BitConverter.ToInt32(b, 84), bits = BitConverter.ToInt32(b, 88);
			if ((flags & 4) != 0) return Enum.IsDefined(typeof(Format), fourCC) ? (Format)fourCC : Format.A8R8G8B8;
			// Without a FourCC only the bit count is read, so a 16-bit file is always R5G6B5; D3DX
			// also reads the channel masks to tell formats apart.
			return bits == 32 ? ((flags & 1) != 0 ? Format.A8R8G8B8 : Format.X8R8G8B8) : bits == 16 ? Format.R5G6B5 : bits == 8 ? Format.L8 : Format.R8G8B8;
		}

		public static void Info(byte[] data, out int width, out int height, out int depth, out Format format, out int levels)
		{
			if (IsDds(data))
			{
				height = BitConverter.ToInt32(data, 12); width = BitConverter.ToInt32(data, 16);
				depth = Math.Max(1, BitConverter.ToInt32(data, 24)); levels = Math.Max(1, BitConverter.ToInt32(data, 28));
				format = DdsFormat(data);
				return;
			}
			using (Bitmap bmp = Decode(data))
			{
				// Every non-DDS image reports A8R8G8B8, whereas D3DX reports the pixel format of
				// the file itself.
				width = bmp.Width; height = bmp.Height; depth = 1; levels = 0; format = Format.A8R8G8B8;
			}
		}

		static Bitmap Decode(byte[] data)
		{
			try
			{
				var bmp = new Bitmap(new MemoryStream(data));
				if (bmp.Width > 0 && bmp.Height > 0) return bmp;
			}
			catch (Exception e) when (e is ArgumentException || e is System.Runtime.InteropServices.ExternalException || e is OutOfMemoryException) { }
			return Tga(data) ?? throw new Direct3D9Exception(new Result(InvalidData));
		}

		// Truecolour and greyscale TGA (plain or RLE), which GDI+ does not read.
		static unsafe Bitmap Tga(byte[] b)
		{
			if (b == null || b.Length < 18 || b[1] != 0) return null;
			int type = b[2], w = BitConverter.ToUInt16(b, 12), h = BitConverter.ToUInt16(b, 14), bpp = b[16], bytes = bpp / 8;
			if ((type != 2 && type != 3 && type != 10 && type != 11) || w == 0 || h == 0 || (bpp != 8 && bpp != 16 && bpp != 24 && bpp != 32)) return null;
			int pos = 18 + b[0], n = w * h;
			int[] px = new int[n];
			int Pixel(int o)
			{
				if (bytes == 1) return unchecked((int)0xFF000000) | b[o] * 0x10101;
				if (bytes == 2) { int v = b[o] | (b[o + 1] << 8); return ((v & 0x8000) != 0 ? unchecked((int)0xFF000000) : 0) | (((v >> 10) & 31) * 255 / 31 << 16) | (((v >> 5) & 31) * 255 / 31 << 8) | ((v & 31) * 255 / 31); }
				return (bytes == 4 ? b[o + 3] << 24 : unchecked((int)0xFF000000)) | (b[o + 2] << 16) | (b[o + 1] << 8) | b[o];
			}
			try
			{
				for (int i = 0; i < n;)
				{
					if (type < 9) { px[i++] = Pixel(pos); pos += bytes; continue; }
					int c = b[pos++], count = (c & 127) + 1;
					if ((c & 128) != 0) { int v = Pixel(pos); pos += bytes; for (int k = 0; k < count && i < n; k++) px[i++] = v; }
					else for (int k = 0; k < count && i < n; k++) { px[i++] = Pixel(pos); pos += bytes; }
				}
			}
			catch (IndexOutOfRangeException) { return null; }
			bool top = (b[17] & 0x20) != 0;
			Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
			BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < h; y++)
				System.Runtime.InteropServices.Marshal.Copy(px, (top ? y : h - 1 - y) * w, bd.Scan0 + y * bd.Stride, w);
			bmp.UnlockBits(bd);
			return bmp;
		}

		static int Pow2(int v) { int p = 1; while (p < v) p <<= 1; return p; }
		static int Size(int requested, int actual) => requested == -2 || requested == -3 ? actual : requested <= 0 ? Pow2(actual) : requested;

		public static unsafe Texture Load(Device device, byte[] data, int width, int height, int levels, Usage usage, Format format, Pool pool)
		{
			if (IsDds(data))
			{
				Info(data, out int w, out int h, out int d, out Format f, out int lv);
				if (format == Format.Unknown) format = f;
				Texture t = new Texture(device, Size(width, w), Size(height, h), levels == -1 || levels == 0 ? lv : levels, usage, format, pool);
				// When the requested format differs from the file's, the texture stays unfilled,
				// where D3DX converts the pixels.
				if (format == f)
				{
					DataRectangle r = t.LockRectangle(0, LockFlags.None);
					long n = Math.Min(r.Data.Length, data.Length - 128);
					if (n > 0) r.Data.Write(data, 128, (int)n);
					t.UnlockRectangle(0);
				}
				return t;
			}
			using (Bitmap src = Decode(data))
			{
				int w = Size(width, src.Width), h = Size(height, src.Height);
				if (format == Format.Unknown) format = Format.A8R8G8B8;
				Texture t = new Texture(device, w, h, levels == -1 ? 0 : levels, usage, format, pool);
				// Other formats return an unfilled texture; D3DX converts the image into them.
				if (format != Format.A8R8G8B8 && format != Format.X8R8G8B8) return t;
				using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
						g.DrawImage(src, new Rectangle(0, 0, w, h));
					}
					for (int level = 0; level < t.LevelCount; level++)
					{
						SurfaceDescription desc = t.GetLevelDescription(level);
						using (Bitmap lb = level == 0 ? (Bitmap)bmp.Clone() : new Bitmap(bmp, desc.Width, desc.Height))
						{
							BitmapData bd = lb.LockBits(new Rectangle(0, 0, desc.Width, desc.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
							DataRectangle r = t.LockRectangle(level, LockFlags.None);
							for (int y = 0; y < desc.Height; y++)
								Mem.Copy(bd.Scan0 + y * bd.Stride, r.Data.DataPointer + y * r.Pitch, desc.Width * 4);
							t.UnlockRectangle(level);
							lb.UnlockBits(bd);
						}
					}
				}
				return t;
			}
		}

		public static unsafe byte[] Encode(Surface s, ImageFileFormat format)
		{
			SurfaceDescription d = s.Description;
			bool rgb = d.Format == Format.A8R8G8B8 || d.Format == Format.X8R8G8B8;
			if (format == ImageFileFormat.Dds) return EncodeDds(s, rgb);
			using (Bitmap bmp = new Bitmap(d.Width, d.Height, PixelFormat.Format32bppArgb))
			{
				// Surfaces in other formats give a blank image here, while D3DX converts them on
				// save.
				if (rgb && s.Memory.Allocated)
				{
					BitmapData bd = bmp.LockBits(new Rectangle(0, 0, d.Width, d.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
					for (int y = 0; y < d.Height; y++)
					{
						IntPtr row = bd.Scan0 + y * bd.Stride;
						Mem.Copy(s.Memory.Pointer + y * s.Pitch, row, d.Width * 4);
						if (d.Format == Format.X8R8G8B8)
							for (int x = 0; x < d.Width; x++) ((byte*)row)[x * 4 + 3] = 255;
					}
					bmp.UnlockBits(bd);
				}
				ImageFormat f = format == ImageFileFormat.Png ? ImageFormat.Png : format == ImageFileFormat.Jpg ? ImageFormat.Jpeg : ImageFormat.Bmp;
				using (var m = new MemoryStream())
				{
					if (f == ImageFormat.Bmp)
						using (Bitmap b24 = bmp.Clone(new Rectangle(0, 0, d.Width, d.Height), d.Format == Format.A8R8G8B8 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb)) b24.Save(m, f);
					else bmp.Save(m, f);
					return m.ToArray();
				}
			}
		}

		static byte[] EncodeDds(Surface s, bool rgb)
		{
			SurfaceDescription d = s.Description;
			using (var m = new MemoryStream())
			using (var w = new BinaryWriter(m))
			{
				w.Write(0x20534444); w.Write(124); w.Write(0x100F); w.Write(d.Height); w.Write(d.Width); w.Write(s.Pitch);
				w.Write(0); w.Write(1);
				for (int i = 0; i < 11; i++) w.Write(0);
				w.Write(32);
				if (rgb) { w.Write(d.Format == Format.A8R8G8B8 ? 0x41 : 0x40); w.Write(0); w.Write(32); w.Write(0xFF0000); w.Write(0xFF00); w.Write(0xFF); w.Write(d.Format == Format.A8R8G8B8 ? unchecked((int)0xFF000000) : 0); }
				else { w.Write(4); w.Write((int)d.Format); for (int i = 0; i < 5; i++) w.Write(0); }
				w.Write(0x1000); for (int i = 0; i < 4; i++) w.Write(0);
				byte[] px = new byte[s.Memory.Size];
				if (s.Memory.Allocated) System.Runtime.InteropServices.Marshal.Copy(s.Memory.Pointer, px, 0, px.Length);
				w.Write(px);
				w.Flush();
				return m.ToArray();
			}
		}
	}
}
