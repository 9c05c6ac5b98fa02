using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BelvoVex
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static partial class Files
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr module);

        private delegate int DllRegisterServerFunction();

        /// <summary>
        /// Registers the COM server in the given DLL or OCX by calling its DllRegisterServer, as
        /// regsvr32 does. Throws when the file cannot be loaded or the registration fails.
        /// </summary>
        public static void DllRegisterServer(string path)
        {
            IntPtr module = LoadLibrary(path);
            if (module == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Cannot load " + path);
            try
            {
                IntPtr function = GetProcAddress(module, "DllRegisterServer");
                if (function == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error(), path + " has no DllRegisterServer");
                int result = Marshal.GetDelegateForFunctionPointer<DllRegisterServerFunction>(function)();
                if (result != 0)
                    Marshal.ThrowExceptionForHR(result);
            }
            finally
            {
                FreeLibrary(module);
            }
        }

        /// <summary>
        /// The lines of a text file, or null when the file does not exist.
        /// </summary>
        public static string[] GetTextFileArray(string path)
        {
            return System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path) : null;
        }

        public static void RemoveReadOnlyAttribute(string path)
        {
            var attributes = System.IO.File.GetAttributes(path);
            System.IO.File.SetAttributes(path, attributes & ~System.IO.FileAttributes.ReadOnly);
        }
    }
}
