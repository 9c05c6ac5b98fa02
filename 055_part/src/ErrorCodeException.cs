/*
 * Defines a serializable exception that always hands the fixed code 1602 to CodedException2, with
 * the shorter constructors chaining into the two-argument one.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class ErrorCodeException : CodedException2
{
    public ErrorCodeException(string message, Exception innerException) : base(1602, message, innerException)
    {
    }

    public ErrorCodeException(string message) : this(message, (Exception)null)
    {
    }

    public ErrorCodeException() : this((string)null, (Exception)null)
    {
    }

    /// <summary>
    /// Private deserialization constructor; restoring state is left to the base class.
    /// </summary>
    private ErrorCodeException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
