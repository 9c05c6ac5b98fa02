/*
 * Exception with a caller-supplied message that can wrap an inner exception; the private
 * constructor rebuilds it from serialization data.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class LoadFailureException : LegacyApplicationException
{
	// Methods
	public LoadFailureException(string message) : base(message)
	{
	}

	public LoadFailureException(string message, Exception innerException) : base(message, innerException)
	{
	}

	private LoadFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
