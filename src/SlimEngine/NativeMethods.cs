using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SlimEngine
{
    /// <summary>
    /// user32's PeekMessage, which Framework.AppStillIdle calls to see whether the message queue is empty.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 MSG, filled in by PeekMessage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Message
        {
            public IntPtr hWnd;
            public uint msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public Point p;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PeekMessage(out Message msg, IntPtr hWnd, uint messageFilterMin, uint messageFilterMax, uint flags);
    }
}
