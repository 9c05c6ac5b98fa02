/*
 * Gives a native exception_ptr a 16-byte layout, and its copy and destroy calls go to Module1's
 * native functions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr
    {
        private long data;

        [SpecialName]
        public static unsafe void Copy(exception_ptr* target, exception_ptr* source)
        {
            // A null target skips the copy; Destroy has no such check.
            if (target != null)
            {
                Module1.__ExceptionPtrCopy(target, source);
            }
        }

        [SpecialName]
        public static unsafe void Destroy(exception_ptr* target)
        {
            Module1.__ExceptionPtrDestroy(target);
        }
    }
}
