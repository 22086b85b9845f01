// Stand-in for SlimDX (Direct3D9 part): text, line and sprite helpers; they draw nothing.
namespace SlimDX.Direct3D9
{
	public class Sprite : ComObject { }

	public class Font : ComObject
	{
		public Font(Device device, System.Drawing.Font font) { }
		/// <summary>
		/// Draws nothing and returns 0, unlike SlimDX, which returns the height of the drawn text.
		/// </summary>
		public int DrawString(Sprite sprite, string text, int x, int y, Color4 color) => 0;
		public Result OnLostDevice() => ResultCode.Success;
		public Result OnResetDevice() => ResultCode.Success;
	}

	public class Line : ComObject
	{
		public Line(Device device) { }
		public float Width { get; set; } = 1;
		public int Pattern { get; set; } = -1;
		public float PatternScale { get; set; } = 1;
		public Result Begin() => ResultCode.Success;
		public Result End() => ResultCode.Success;
		public Result Draw(Vector2[] vertexList, Color4 color) => ResultCode.Success;
		public Result OnLostDevice() => ResultCode.Success;
		public Result OnResetDevice() => ResultCode.Success;
	}
}
