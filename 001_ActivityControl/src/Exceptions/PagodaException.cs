/*
 * Sealed exception that always takes a message and may wrap an inner exception; it has no
 * parameterless constructor.
 */
using System;

namespace ActivityControl.Exceptions
{
    public sealed class PagodaException : Exception
    {
        public PagodaException(string message) : base(message)
        {
        }

        public PagodaException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
