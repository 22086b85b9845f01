// Stand-in for ComponentAce.Compression.Libs.zlib: a working replacement that hands deflate/inflate to DotNetZip's Ionic.Zlib codec.
using System;
using System.IO;
using Ionic.Zlib;

namespace ComponentAce.Compression.Libs.zlib
{
	public static class zlibConst
	{
		public const int Z_OK = 0, Z_STREAM_END = 1, Z_FINISH = 4, Z_DEFAULT_COMPRESSION = -1;
	}

	public class ZStream
	{
		public byte[] next_in;
		public int avail_in, next_in_index;
		public byte[] next_out;
		public int avail_out, next_out_index;
		private ZlibCodec codec;

		public int deflateInit(int level)
		{
			codec = new ZlibCodec();
			// In this stub, levels above 9 are clamped to 9 and any negative level becomes the
			// default, whereas ComponentAce zlib's deflateInit returns Z_STREAM_ERROR for a level
			// outside -1 to 9.
			return codec.InitializeDeflate(level < 0 ? CompressionLevel.Default : (CompressionLevel)Math.Min(level, 9));
		}

		public int deflate(int flush)
		{
			codec.InputBuffer = next_in;
			codec.NextIn = next_in_index;
			codec.AvailableBytesIn = avail_in;
			codec.OutputBuffer = next_out;
			codec.NextOut = next_out_index;
			codec.AvailableBytesOut = avail_out;
			int rc = codec.Deflate((FlushType)flush);
			next_in_index = codec.NextIn;
			avail_in = codec.AvailableBytesIn;
			next_out_index = codec.NextOut;
			avail_out = codec.AvailableBytesOut;
			return rc;
		}

		public int deflateEnd() { return codec == null ? -2 : codec.EndDeflate(); }

		public void free() { codec = null; }
	}

	// Inflates what is written to it into the given stream; Close finishes and closes that stream.
	public class ZOutputStream : Stream
	{
		private readonly ZlibStream z;

		public ZOutputStream(Stream out_Renamed) { z = new ZlibStream(out_Renamed, CompressionMode.Decompress); }

		public override bool CanRead => false;
		public override bool CanSeek => false;
		public override bool CanWrite => true;
		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public override void Flush() { z.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { z.Write(buffer, offset, count); }
		public override void Close() { z.Close(); base.Close(); }
	}
}
