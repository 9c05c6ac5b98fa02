/*
 * Exception whose message text embeds a caller's message and an integer code, joined by resource
 * strings.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class CodedException : LegacyApplicationException
{
    /// <summary>
    /// The code is kept only as text inside the message, not as a separate property.
    /// </summary>
    public CodedException(string message, int code) : base(ResourceStrings.gle(-417453693) + message + ResourceStrings.gle(-417453609) + code.ToString())
    {
    }
    /// <summary>
    /// Rebuilds the exception from serialized data through the base class.
    /// </summary>
    protected CodedException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
