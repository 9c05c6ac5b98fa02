/*
 * Defines an exception type whose public constructors all chain to one that passes the fixed code
 * 1615 to CodedException2.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class FixedCodeException2:
	CodedException2
{
	public FixedCodeException2(string message, Exception innerException) : base(1615, message, innerException)
	{
	}

	public FixedCodeException2(string message) : this(message, null)
	{
	}

	public FixedCodeException2() : this(null, null)
	{
	}

	/// <summary>
	/// Deserialization goes straight to the base class and skips the fixed-code constructor.
	/// </summary>
	protected FixedCodeException2(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
