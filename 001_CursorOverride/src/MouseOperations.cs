using System.Runtime.InteropServices;

namespace CursorOverride
{
    /// <summary>
    /// Reads the pointer position on the desktop through user32.
    /// </summary>
    public static class MouseOperations
    {
        /// <summary>
        /// Sequential layout keeps X then Y as two 32-bit ints, the shape of the Win32 POINT that
        /// GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MousePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out MousePoint lpMousePoint);

        public static MousePoint GetCursorPosition()
        {
            MousePoint currentMousePoint;
            GetCursorPos(out currentMousePoint);
            return currentMousePoint;
        }
    }
}
