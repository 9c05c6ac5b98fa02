using System;
using System.Runtime.Serialization;

/// <summary>
/// Base of the exceptions that carry a fixed error code beside their message.
/// </summary>
[Serializable]
public class CodedException2 : LegacyApplicationException
{
	public CodedException2(int code, string message, Exception innerException) : base(message, innerException)
	{
		Code = code;
	}

	protected CodedException2(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public int Code { get; }
}
