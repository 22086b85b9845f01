// Stand-in for SlimDX (Windows part): the message pump that drives the program's frame loop.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SlimDX.Windows
{
	public delegate void MainLoop();

	public static class MessagePump
	{
		[StructLayout(LayoutKind.Sequential)]
		struct Msg { public IntPtr hWnd; public uint msg; public IntPtr wParam, lParam; public uint time; public int x, y; }
		[DllImport("user32.dll")]
		static extern bool PeekMessage(out Msg msg, IntPtr hWnd, uint filterMin, uint filterMax, uint remove);

		static readonly bool win32 = Environment.OSVersion.Platform == PlatformID.Win32NT && Type.GetType("Mono.Runtime") == null;
		static bool QueueEmpty() { try { return win32 && !PeekMessage(out Msg m, IntPtr.Zero, 0, 0, 0); } catch (Exception) { return false; } }

		// Shows the form (Application.Run) and calls mainLoop while the form is open and no messages wait.
		// Where the message queue cannot be peeked (Mono), a 1 ms timer keeps idle events coming.
		public static void Run(Form form, MainLoop mainLoop)
		{
			bool running = false;
			System.Threading.Thread owner = System.Threading.Thread.CurrentThread;
			void Step()
			{
				if (running || form.IsDisposed || System.Threading.Thread.CurrentThread != owner) return;
				running = true;
				try { do mainLoop(); while (!form.IsDisposed && QueueEmpty()); }
				finally { running = false; }
			}
			EventHandler idle = (s, e) => Step();
			using (Timer timer = new Timer { Interval = 1 })
			{
				timer.Tick += (s, e) => Step();
				Application.Idle += idle;
				form.HandleCreated += (s, e) => timer.Start();
				if (form.IsHandleCreated) timer.Start();
				try { Application.Run(form); }
				finally { Application.Idle -= idle; timer.Stop(); }
			}
		}
	}
}
