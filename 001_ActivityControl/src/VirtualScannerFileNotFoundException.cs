/*
 * Declares a sealed exception type whose constructors pass any given message and inner exception
 * straight to Exception.
 */
using System;

namespace ActivityControl
{
    public sealed class VirtualScannerFileNotFoundException : Exception
    {
        public VirtualScannerFileNotFoundException()
        {
        }

        public VirtualScannerFileNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps the causing exception, which stays reachable as InnerException.
        /// </summary>
        public VirtualScannerFileNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }



}
