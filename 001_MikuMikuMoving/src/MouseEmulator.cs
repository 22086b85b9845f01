/*
 * Simulates left and right mouse button presses and releases at the current cursor position by
 * calling the Win32 mouse_event function, and exposes SetCapture and ReleaseCapture so a window
 * can capture and then release mouse input. Each public button method sends exactly one down or up
 * event, so a full click needs the matching down and up calls in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    public class MouseEmulator
    {
        /// <summary>
        /// 指定したウィンドウでマウスをキャプチャする。
        /// </summary>
        /// <param name="hWnd">
        /// マウスのキャプチャを設定するウィンドウ
        /// </param>
        [DllImport("User32.dll")]
        public static extern bool SetCapture(IntPtr hWnd);


        /// <summary>
        /// マウスキャプチャを解放し、通常のマウス入力処理に戻す。
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool ReleaseCapture();





        /// <summary>
        /// Holds the user32 imports and the button flag values that the public methods pass as
        /// dwFlags.
        /// </summary>
        internal class NativeMethods
        {
            /// <summary>
            /// Each flag stands for one button transition, and each public method below passes
            /// exactly one of them.
            /// </summary>
            public const int MOUSEEVENTF_LEFTDOWN = 0x02;
            public const int MOUSEEVENTF_LEFTUP = 0x04;
            public const int MOUSEEVENTF_RIGHTDOWN = 0x08;
            public const int MOUSEEVENTF_RIGHTUP = 0x10;

            /// <summary>
            /// Every caller passes 0 for dx, dy and dwData and sets no move flag, so the event
            /// takes effect at the cursor's current position.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern void mouse_event(
                    int dwFlags,
                    int dx,
                    int dy,
                    int dwData,
                    int dwExtraInfo);

            /// <summary>
            /// Its result is passed as dwExtraInfo, so the synthesized event carries the calling
            /// thread's current extra message information.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern int GetMessageExtraInfo();
        }

        /// <summary>
        /// Presses the left button without releasing it, so SetMouseLButtonUp must follow or the
        /// system still sees the button as held.
        /// </summary>
        public static void SetMouseLButtonDown()
        {
            MouseEmulator.NativeMethods.mouse_event(MouseEmulator.NativeMethods.MOUSEEVENTF_LEFTDOWN,
            0,
            0,
            0,
            MouseEmulator.NativeMethods.GetMessageExtraInfo());
        }

        public static void SetMouseLButtonUp()
        {
            MouseEmulator.NativeMethods.mouse_event(MouseEmulator.NativeMethods.MOUSEEVENTF_LEFTUP,
            0,
            0,
            0,
            MouseEmulator.NativeMethods.GetMessageExtraInfo());
        }

        /// <summary>
        /// Presses the right button only, so SetMouseRButtonUp must follow to complete the click.
        /// </summary>
        public static void SetMouseRButtonDown()
        {
            MouseEmulator.NativeMethods.mouse_event(MouseEmulator.NativeMethods.MOUSEEVENTF_RIGHTDOWN,
            0,
            0,
            0,
            MouseEmulator.NativeMethods.GetMessageExtraInfo());
        }

        public static void SetMouseRButtonUp()
        {
            MouseEmulator.NativeMethods.mouse_event(MouseEmulator.NativeMethods.MOUSEEVENTF_RIGHTUP,
            0,
            0,
            0,
            MouseEmulator.NativeMethods.GetMessageExtraInfo());
        }
    }
}
