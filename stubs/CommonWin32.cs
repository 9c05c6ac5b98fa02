// Stands in for the CommonWin32 library's Win32 API wrapper (CommonWin32.API.User32): the calls
// the code makes, declared straight against user32.dll.
using System;
using System.Runtime.InteropServices;

namespace CommonWin32.API
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
