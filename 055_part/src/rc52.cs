/*
 * Declares two serializable exception types: one that always reports a fixed code to its base, and
 * one built on ApplicationException.
 */
using System;

[Serializable]
public sealed class FixedCodeException : CodedException2
{
    #region Construction

    /// <summary>
    /// Every other constructor chains here, so the code passed to the base is always 6, whatever
    /// the message.
    /// </summary>
    public FixedCodeException(string message, System.Exception ex)
        : base(6, message, ex)
    {
    }

    public FixedCodeException(string message)
        : this(message, (System.Exception)null)
    {
    }

    public FixedCodeException()
        : this((string)null, (System.Exception)null)
    {
    }

    /// <summary>
    /// Private is enough because the class is sealed and no subclass needs to chain to it.
    /// </summary>
    private FixedCodeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    #endregion
}

[Serializable]
public class LegacyApplicationException : System.ApplicationException
{
    #region Construction

    public LegacyApplicationException(string message)
        : base(message)
    {
    }

    public LegacyApplicationException(string message, System.Exception ex)
        : base(message, ex)
    {
    }

    /// <summary>
    /// Protected so that derived classes can chain to it when they are deserialized.
    /// </summary>
    protected LegacyApplicationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    #endregion
}
