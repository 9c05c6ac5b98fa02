// Stands in for the CommonWin32 library (managed wrappers of the Windows user32/gdi32 API, CommonWin32.API.User32
// and the rest), which no registry here serves. Only the members the code calls; there is no Win32 window manager under Mono,
// so the calls act on nothing: messages are not sent, window rectangles are not known.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CommonWin32
{
    public static class BasicValues
    {
        public static readonly IntPtr TRUE = new IntPtr(1);
        public static readonly IntPtr FALSE = IntPtr.Zero;
    }
}

namespace CommonWin32.API
{
    public static class User32
    {
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam) => IntPtr.Zero;

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) => IntPtr.Zero;

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, Windows.SetWindowPosOptions flags) => false;

        public static bool GetWindowRect(IntPtr hWnd, ref Rectangles.RECT rect) => false;

        /// <summary>No keyboard state reaches the stand-in: no key counts as pressed.</summary>
        public static short GetAsyncKeyState(System.Windows.Forms.Keys key) => 0;

        public static IntPtr GetForegroundWindow() => IntPtr.Zero;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    public static class Win32Wrappers
    {
        public static IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, uint flags) => IntPtr.Zero;

        public static IntPtr GetWindowDC(IntPtr hWnd) => IntPtr.Zero;

        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) => 0;
    }
}

namespace CommonWin32.Rectangles
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public static explicit operator Rectangle(RECT r) => Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NCCALCSIZE_PARAMS
    {
        public RECT rectProposed;
        public RECT rectBeforeMove;
        public RECT rectClientBeforeMove;
        public IntPtr lppos;
    }

    public static class RectangleExtensions
    {
        public static RECT toRECT(this Rectangle r) => new RECT { left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom };
    }
}

namespace CommonWin32.Windows
{
    [Flags]
    public enum SetWindowPosOptions : uint
    {
        IgnoreResize = 0x0001,
        IgnoreMove = 0x0002,
        IgnoreZOrder = 0x0004,
        FrameChanged = 0x0020,
        DoNotChangeOwnerZOrder = 0x0200,
        DoNotSendChangingEvent = 0x0400,
    }

    public enum WindowMessage : uint
    {
        SETTEXT = 0x000C,
        NC_CALCSIZE = 0x0083,
        NC_PAINT = 0x0085,
    }
}
