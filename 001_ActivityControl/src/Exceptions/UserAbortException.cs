/*
 * Sealed exception that can be built with no arguments, with a message, or with a message and an
 * inner exception.
 */
using System;

namespace ActivityControl.Exceptions
{
    public sealed class UserAbortException : Exception
    {
        public UserAbortException() { }
        public UserAbortException(String message) : base(message) { }
        public UserAbortException(string message, Exception innerException) : base(message, innerException) { }
    }
}
