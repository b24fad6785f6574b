/*
 * P/Invoke declarations for user32 monitor lookup, plus the managed layouts of the structures
 * Windows fills in for monitor information and the WM_GETMINMAXINFO window-sizing message.
 * MonitorFromWindow returns a monitor handle; passing that handle to GetMonitorInfo fills a
 * MONITORINFO.
 */
using System;
using System.Runtime.InteropServices;

namespace System.Win32
{
    internal class NativeMethods
    {
        /// <summary>
        /// Flag for MonitorFromWindow: if the window touches no monitor, the nearest monitor's
        /// handle is returned instead of null.
        /// </summary>
        public const int MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("user32.dll", ExactSpelling = true)]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

        [DllImport("user32.dll")]
        public static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out] MONITORINFO info);

        public const int WM_GETMINMAXINFO = 0x24;

        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            /// <summary>
            /// GetMonitorInfo reads cbSize to decide which structure layout to fill, so it must
            /// hold the full marshalled size before the call.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT monitor;
            public RECT rcWork;
            public int flags;
            /// <summary>
            /// Marshalled as a fixed 32-character inline buffer, so the array must have exactly
            /// that length whenever the structure is sent to native code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x20)]
            public char[] szDevice;
        }

        public struct POINT
        {
            public int x;
            public int y;
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        public struct MINMAXINFO
        {
            /// <summary>
            /// Field order must match the native MINMAXINFO layout, because Windows reads and
            /// writes these five points by position.
            /// </summary>
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
