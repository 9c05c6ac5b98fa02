/*
 * Sealed exception that passes its message, and optionally an inner exception, straight to the
 * base constructors.
 */
using System;

public sealed class MessageException : LegacyApplicationException
{
    public MessageException(String s) : base(s) { }
    public MessageException(String s, Exception ex) : base(s, ex) { }
}
