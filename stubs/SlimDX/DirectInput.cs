// Stand-in for SlimDX (DirectInput part): plain input devices; nothing moves and no key is pressed.
namespace SlimDX.DirectInput
{
	public class DirectInput : ComObject { }

	public class MouseState
	{
		public int X { get; }
		public int Y { get; }
	}

	public class Mouse : ComObject
	{
		public Mouse(DirectInput directInput) { }
		public Result Acquire() => new Result(0);
		public Result Unacquire() => new Result(0);
		public MouseState GetCurrentState() => new MouseState();
	}
}
