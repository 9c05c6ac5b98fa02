/*
 * Defines a serializable exception on LegacyApplicationException whose constructors forward to the
 * matching base constructors.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class StateFormatException : LegacyApplicationException
{
    /// <summary>
    /// Without arguments, the message comes from ResourceStrings.gle with a fixed key instead of
    /// being null.
    /// </summary>
    public StateFormatException() : base(ResourceStrings.gle(-417455255))
    {
    }

    public StateFormatException(string message) : base(message)
    {
    }

    public StateFormatException(string message, Exception innerException) : base(message, innerException)
    {
    }

    private StateFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
