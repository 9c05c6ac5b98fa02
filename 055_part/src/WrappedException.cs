/*
 * Wraps an exception, copying its message and keeping it as the inner exception.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class WrappedException : LegacyApplicationException
{
    /// <summary>
    /// Reads innerException.Message, so a null argument throws NullReferenceException.
    /// </summary>
    public WrappedException(Exception innerException) : base(innerException.Message, innerException)
    {
    }

    private WrappedException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
